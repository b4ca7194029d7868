/*
 * Places two randomly chosen character prefabs at the two player points and scatters antenna
 * prefabs over an area taken from the SpawnLocation object's scale. One antenna appears in Start,
 * then Update spawns another each time the timer passes TimeForAntenas, until AntenasCount reaches
 * Limit.
 */
using UnityEngine;

public class SpawnPowerUps : MonoBehaviour
{
    public Vector3 SpawnLocations;
    public Vector3 PlayersLocation1;
    public Vector3 PlayersLocation2;
    public GameObject SpawnLocation;
    public GameObject[] PlayersSelect;
    public GameObject[] PlayersLocation;
    public GameObject Antenas;
    public float TimeForAntenas;
    public float TimeOfAntenas;
    public int Limit;
    private int MaxP;
    private int RandomPlayer1;
    private int RandomPlayer2;
    public int AntenasCount;

    // Start is called before the first frame update
    void Start()
    {
        MaxP = PlayersSelect.Length;
        // Half the scale, halved again in Spawn: a scale of 20 on x gives spawn x between -5 and
        // 5, centered on the world origin.
        SpawnLocations = SpawnLocation.transform.localScale / 2;
        PlayersLocation1 = PlayersLocation[0].transform.position;
        PlayersLocation2 = PlayersLocation[1].transform.position;
        Spawn();
        SpawnCharacters();
    }

    // Update is called once per frame
    void Update()
    {
        TimeOfAntenas += Time.deltaTime;
        if (TimeOfAntenas > TimeForAntenas)
        {
            PowerUpTime();
            TimeOfAntenas = 0;
        }
    }

    private void PowerUpTime()
    {
        // The timer check always holds when called from Update, since the reset comes after this
        // call.
        if (AntenasCount < Limit && TimeOfAntenas > TimeForAntenas)
        {
            Spawn();
        }
    }

    private void Spawn()
    {
        Vector3 spawnLocation = new Vector3(Random.Range(-SpawnLocations.x / 2, SpawnLocations.x / 2), 1, Random.Range(-SpawnLocations.z / 2, SpawnLocations.z / 2));
        Instantiate(Antenas, spawnLocation, transform.rotation);
        AntenasCount++;
    }

    private void SpawnCharacters()
    {
        // Picked independently, so both players can get the same prefab.
        RandomPlayer1 = Random.Range(0, MaxP);
        RandomPlayer2 = Random.Range(0, MaxP);
        Instantiate(PlayersSelect[RandomPlayer1], PlayersLocation1, transform.rotation);
        Instantiate(PlayersSelect[RandomPlayer2], PlayersLocation2, transform.rotation);
    }
}
