// The start: builds the Game scene, loads it and plays it from typed lines.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Game
{
    /// <summary>
    /// Set by Build on each load of the Game scene and read by Status.
    /// </summary>
    static Image p1, p2, p1antenna, p2antenna;
    static Text winnerText;
    static GameObject gameoverPanel;
    static Loader loader;

    public static void Main(string[] args)
    {
        // A seed makes Random's draws repeatable; it is parsed outside the try, so a non-number
        // stops Main.
        if (args.Length > 0) UnityEngine.Random.generator = new(int.Parse(args[0]));
        Host.scenes["Game"] = Build;
        Host.Load("Game");
        // Runs until input ends or Application.quit is set; an unreadable line prints the status
        // and the loop goes on.
        for (string line; !Application.quit && (line = Console.ReadLine()) != null; )
            try { Console.WriteLine(Play(line)); }
            catch (FormatException) { Console.WriteLine($"can't read '{line}'\n{Status()}"); }
    }

    // SECONDS [AXIS=VALUE]... [BUTTON]..., load SCENE or quit; gives the status after it.
    public static string Play(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Axes last only for this line; Host.Frame clears pressed buttons, so a button is down in
        // the first frame alone.
        Input.axes.Clear();
        if (words is ["quit"]) loader.Quit();
        else if (words is ["load", var scene])
        {
            loader.LoadScene(scene);
            // SceneManager.LoadScene only records the scene and Host.Frame loads it at the frame's
            // end, so one frame runs.
            Host.Frame();
        }
        else
        {
            // An empty line throws FormatException here, as do quit or load with extra words.
            float seconds = float.Parse(words.FirstOrDefault() ?? "");
            foreach (var word in words.Skip(1))
                if (word.Split('=') is [var axis, var value]) Input.axes[axis] = float.Parse(value);
                else Input.pressed.Add(word);
            // Frames are 0.02 s: "0.5" runs 25 frames, "0" none.
            for (int i = 0; i < Math.Round(seconds / Host.frame); i++) Host.Frame();
        }
        return Status();
    }

    /// <summary>
    /// Ends with the winner text once the game-over panel is active; icon names the enabled antenna
    /// icon, with p1 checked first.
    /// </summary>
    static string Status() => $"t={Host.scaled:F2}" + string.Concat(Object.FindObjectsOfType<PlayerMovement>().Select(p =>
        $" {p.player} {p.transform.position}{(p.holdingAntenna ? " holding" : "")}")) +
        $" bars {p1.fillAmount:F1} {p2.fillAmount:F1} icon {(p1antenna.enabled ? "p1" : p2antenna.enabled ? "p2" : "none")}" +
        $" antennas {Object.FindObjectsOfType<Antenna>().Length} powerups {Object.FindObjectsOfType<Powerup>().Length}" +
        (gameoverPanel.activeSelf ? " | " + winnerText.text : "");

    /// <summary>
    /// Runs after Host.Load cleared the scene; Host.Prefab keeps the antenna and powerup out of the
    /// live objects, so they serve as templates only.
    /// </summary>
    public static void Build()
    {
        Place(0, -0.5f, 0, "Ground").transform.localScale = new(20, 1, 20);
        var antenna = Host.Prefab(Place(0, 0, 0, "Antenna"));
        antenna.AddComponent<Antenna>();
        var powerup = Host.Prefab(Place(0, 0, 0, "Untagged"));
        powerup.GetComponent<Collider>().isTrigger = true;
        // Fields are set by name; powerupLocations are the four points (±6, 0.5, ±6), and the
        // panels start inactive.
        Set(New<GameManager>(), ("chargePerSecond", 0.1f), ("centerAntennaPoint", Place(0, 0, 0).transform),
            ("powerupLocations", new[] { 6, -6 }.SelectMany(x => new[] { 6, -6 }.Select(z => Place(x, 0.5f, z).transform)).ToArray()),
            ("p1", p1 = New<Image>()), ("p2", p2 = New<Image>()), ("p1antenna", p1antenna = New<Image>()),
            ("p2antenna", p2antenna = New<Image>()), ("winnerText", winnerText = New<Text>()),
            ("gameoverPanel", gameoverPanel = new GameObject { activeSelf = false }),
            ("p1Win", new GameObject { activeSelf = false }), ("p2Win", new GameObject { activeSelf = false }),
            ("addsignalSound", New<AudioSource>()), ("antenna", antenna), ("powerup", powerup.AddComponent<Powerup>()));

        var spawner = New<SpawnPowerUps>();
        (spawner.SpawnLocation = Place(0, 0, 0)).transform.localScale = new(20, 1, 20);
        spawner.PlayersLocation = new[] { Place(-4, 0.5f, 0), Place(4, 0.5f, 0) };
        spawner.PlayersSelect = new[] { Player(PlayerMovement.Player.playerOne), Player(PlayerMovement.Player.playerTwo) };
        (spawner.Antenas, spawner.TimeForAntenas, spawner.Limit) = (antenna, 5, 3);
        loader = New<Loader>();
    }

    static GameObject Player(PlayerMovement.Player player)
    {
        var prefab = Host.Prefab(Place(0, 0, 0, "Player"));
        // At time scale 1 each 0.02 s frame keeps 80% of the velocity (1 − 10 × 0.02).
        prefab.AddComponent<Rigidbody>().drag = 10;
        // GetComponent<ParticleSystem> finds dashParticle, the first of the two added.
        Set(prefab.AddComponent<PlayerMovement>(), ("player", player), ("dashParticle", prefab.AddComponent<ParticleSystem>()),
            ("speedParticles", prefab.AddComponent<ParticleSystem>()), ("animator", prefab.AddComponent<Animator>()),
            ("boost", prefab.AddComponent<AudioSource>()));
        return prefab;
    }

    // A marker, or with a tag a box with a collider.
    static GameObject Place(float x, float y, float z, string tag = null)
    {
        // Without a tag it has no Collider, so Physics never sees it.
        var thing = new GameObject { tag = tag };
        thing.transform.position = new(x, y, z);
        if (tag != null) thing.AddComponent<Collider>();
        return thing;
    }

    static T New<T>() where T : Component, new() => new GameObject().AddComponent<T>();

    static void Set(object target, params (string field, object value)[] fields)
    {
        // A name matching no instance field makes GetField return null and SetValue throw.
        foreach (var (field, value) in fields) target.GetType().GetField(field, Host.all).SetValue(target, value);
    }
}
