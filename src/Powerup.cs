/*
 * Speeds up the first player to enter this trigger: its speed is multiplied by speedFactor for
 * duration seconds of scaled time, then set back to the value saved at entry, and the powerup is
 * destroyed; used blocks a second boost.
 */
using UnityEngine;
using System.Collections;

public class Powerup : MonoBehaviour
{
    [SerializeField] float speedFactor = 2f;
    [SerializeField] float duration = 3f;
    bool used;

    private void OnTriggerEnter(Collider other)
    {
        PlayerMovement player = other.GetComponent<PlayerMovement>();
        if (player && !used)
        {
            used = true;
            StartCoroutine(SpeedUp(player));
        }
    }

    IEnumerator SpeedUp(PlayerMovement player)
    {
        float normalSpeed = player.speed;
        player.speed *= speedFactor;
        player.PlaySpeedParticles();
        yield return new WaitForSeconds(duration);
        player.speed = normalSpeed;
        player.StopPlayParticles();
        Destroy(gameObject);
    }
}
