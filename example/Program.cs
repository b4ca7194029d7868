// The start, doing the engine's part: builds the Game scene in code, loads it and plays it from typed lines.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Game
{
    public static Image p1, p2, p1antenna, p2antenna;
    public static Text winnerText;
    public static GameObject gameoverPanel;
    public static Loader loader;

    public static void Main(string[] args)
    {
        if (args.Length > 0) UnityEngine.Random.generator = new(int.Parse(args[0]));
        Host.scenes["Game"] = Build;
        Host.Load("Game");
        for (string line; !Application.quit && (line = Console.ReadLine()) != null; Console.WriteLine(Status()))
            try { Play(line); }
            catch (FormatException) { Console.WriteLine($"can't read '{line}'"); }
    }

    // One typed line: SECONDS [AXIS=VALUE]... [BUTTON]..., load SCENE or quit.
    public static void Play(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        Input.axes.Clear();
        if (words is ["quit"]) loader.Quit();
        else if (words is ["load", var scene])
        {
            loader.LoadScene(scene);
            Host.Frame(); // which loads it at its end
        }
        else
        {
            float seconds = float.Parse(words.FirstOrDefault() ?? "");
            foreach (var word in words.Skip(1))
                if (word.Split('=') is [var axis, var value]) Input.axes[axis] = float.Parse(value);
                else Input.pressed.Add(word);
            for (int i = 0; i < Math.Round(seconds / Host.frame); i++) Host.Frame();
        }
    }

    public static string Status() => $"t={Time.time:F2}" + string.Concat(Object.FindObjectsOfType<PlayerMovement>().Select(p =>
        $" {p.player} {p.transform.position}{(p.holdingAntenna ? " holding" : "")}")) +
        $" bars {p1.fillAmount:F1} {p2.fillAmount:F1} icon {(p1antenna.enabled ? "p1" : p2antenna.enabled ? "p2" : "none")}" +
        $" antennas {Object.FindObjectsOfType<Antenna>().Length} powerups {Object.FindObjectsOfType<Powerup>().Length}" +
        (gameoverPanel.activeSelf ? " | " + winnerText.text : "");

    public static void Build()
    {
        var ground = Box("Ground").transform;
        (ground.position, ground.localScale) = (new(0, -0.5f, 0), new(20, 1, 20));
        var antenna = Host.Prefab(Box("Antenna"));
        antenna.AddComponent<Antenna>();
        var powerup = Host.Prefab(Box("Untagged"));
        powerup.GetComponent<Collider>().isTrigger = true;
        Set(New<GameManager>(), ("chargePerSecond", 0.1f), ("centerAntennaPoint", Marker(0, 0, 0).transform),
            ("powerupLocations", new[] { 6, -6 }.SelectMany(x => new[] { 6, -6 }.Select(z => Marker(x, 0.5f, z).transform)).ToArray()),
            ("p1", p1 = New<Image>()), ("p2", p2 = New<Image>()), ("p1antenna", p1antenna = New<Image>()),
            ("p2antenna", p2antenna = New<Image>()), ("winnerText", winnerText = New<Text>()),
            ("gameoverPanel", gameoverPanel = new GameObject { activeSelf = false }),
            ("p1Win", new GameObject { activeSelf = false }), ("p2Win", new GameObject { activeSelf = false }),
            ("addsignalSound", New<AudioSource>()), ("antenna", antenna), ("powerup", powerup.AddComponent<Powerup>()));

        var spawner = New<SpawnPowerUps>();
        (spawner.SpawnLocation = Marker(0, 0, 0)).transform.localScale = new(20, 1, 20);
        spawner.PlayersLocation = new[] { Marker(-4, 0.5f, 0), Marker(4, 0.5f, 0) };
        spawner.PlayersSelect = new[] { Player(PlayerMovement.Player.playerOne), Player(PlayerMovement.Player.playerTwo) };
        (spawner.Antenas, spawner.TimeForAntenas, spawner.Limit) = (antenna, 5, 3);
        loader = New<Loader>();
    }

    static GameObject Player(PlayerMovement.Player player)
    {
        var prefab = Host.Prefab(Box("Player"));
        prefab.AddComponent<Rigidbody>().drag = 10;
        Set(prefab.AddComponent<PlayerMovement>(), ("player", player), ("dashParticle", prefab.AddComponent<ParticleSystem>()),
            ("speedParticles", prefab.AddComponent<ParticleSystem>()), ("animator", prefab.AddComponent<Animator>()),
            ("boost", prefab.AddComponent<AudioSource>()));
        return prefab;
    }

    static GameObject Marker(float x, float y, float z)
    {
        var marker = new GameObject();
        marker.transform.position = new(x, y, z);
        return marker;
    }

    static GameObject Box(string tag)
    {
        var box = new GameObject { tag = tag };
        box.AddComponent<Collider>();
        return box;
    }

    static T New<T>() where T : Component, new() => new GameObject().AddComponent<T>();

    // As Unity's inspector sets serialized fields.
    static void Set(object target, params (string field, object value)[] fields)
    {
        foreach (var (field, value) in fields) target.GetType().GetField(field, Host.all).SetValue(target, value);
    }
}
