using UnityEngine;

// Held by a player to charge its signal; PlayerMovement and GameManager do the rest.
public class Antenna : MonoBehaviour
{
}
