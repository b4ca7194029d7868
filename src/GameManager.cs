/*
 * Runs one match: it spawns the antenna at the center and powerups at random points, and turns
 * antenna pickups into charge on each player's signal bar. PlayerMovement calls AddAntennaSignal
 * when a player takes the antenna, which restarts the AddSignal coroutine for that player. The
 * first bar to fill calls GameOver, which stops time and shows the winner panels.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class GameManager : MonoBehaviour
{
    public static GameManager Instance = null;
    [SerializeField] Transform[] powerupLocations;
    [SerializeField] Transform centerAntennaPoint;
    [SerializeField] GameObject antenna;
    static bool gameOver = false;
    [SerializeField] float chargePerSecond;
    [SerializeField] Image p1, p2;
    [SerializeField] Text gameOverText;
    [SerializeField] GameObject gameoverPanel;
    [SerializeField] GameObject p1Win;
    [SerializeField] GameObject p2Win;
    [SerializeField] Powerup powerup;
    [SerializeField] Text winnerText;
    [SerializeField] AudioSource addsignalSound;

    [SerializeField] Image p1antenna, p2antenna;

    private void Awake()
    {
        // Set in Awake so collision handlers in other scripts can reach it once play starts; with
        // several instances the last one to wake wins.
        Instance = this;
        p1antenna.enabled = false;
        p2antenna.enabled = false;
        print(p1antenna);
    }

    private void Start()
    {
        p1.fillAmount = 0;
        p2.fillAmount = 0;
        // Replaces the prefab reference with the spawned clone, placed one unit above the center
        // point.
        antenna = Instantiate(antenna, centerAntennaPoint.position + Vector3.up, Quaternion.identity);
        // First powerup after 5 seconds, then one every 10 seconds of scaled time.
        InvokeRepeating("SpawnPowerup", 5, 10);
    }
    public void AddAntennaSignal(PlayerMovement.Player player)
    {
        // Only one charging loop runs at a time: a new holder stops the previous loop, and the bar
        // that loop filled keeps its value.
        StopAllCoroutines();
        StartCoroutine(AddSignal(player));
    }

    void SpawnPowerup()
    {
        int randomLocation = Random.Range(0, powerupLocations.Length);
        Instantiate(powerup.gameObject, powerupLocations[randomLocation].position, Quaternion.identity);
    }
    IEnumerator AddSignal(PlayerMovement.Player player)
    {
        addsignalSound.Play();
        // Runs until a bar is full; the realtime wait would go on past the frozen time of GameOver.
        while (p1.fillAmount < 1 && p2.fillAmount < 1)
        {
            if (player.Equals(PlayerMovement.Player.playerOne))
            {
                // With chargePerSecond at 0.1, an empty bar takes ten passes, about ten seconds,
                // to reach 1.
                p1.fillAmount += chargePerSecond;
                p1antenna.enabled = true;
                p2antenna.enabled = false;

            }
            else
            {
                p2.fillAmount += chargePerSecond;
                p1antenna.enabled = false;
                p2antenna.enabled = true;
            }
            yield return new WaitForSecondsRealtime(1);
            if (p1.fillAmount >= 1)
            {
                GameOver(player);
            }
            else if (p2.fillAmount >= 1)
            {
                GameOver(player);
            }

        }
    }

    void GameOver(PlayerMovement.Player player)
    {
        print(player);
        Time.timeScale = 0;
        winnerText.text = player + " made the call";
        gameoverPanel.SetActive(true);
        gameOver = true;
        if (player.Equals(PlayerMovement.Player.playerOne))
        {
            p1Win.SetActive(true);
        }
        else
        {
            p2Win.SetActive(true);
        }
    }
}
