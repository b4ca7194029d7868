/*
 * Runs the example game end to end: the constructor loads a fresh Game scene through Game.Main
 * with seed 1 and no input, and each test feeds Game.Play lines and checks the status text or stub
 * component fields. Host.Load empties the scene's objects and coroutines but itself resets neither
 * Host's clocks nor Time.timeScale.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

// One class, as the stand-in's state is static.
public class GameTests
{
    readonly PlayerMovement one;

    public GameTests()
    {
        // With no lines to read, Main returns right after loading.
        Console.SetIn(new StringReader(""));
        Game.Main(new[] { "1" });
        one = All<PlayerMovement>()[0];
    }

    static T[] All<T>() where T : Component => UnityEngine.Object.FindObjectsOfType<T>();

    [Fact]
    public void Start()
    {
        // nonsense is reported and skipped; Play("0") runs no frames and only reads the status.
        Console.SetIn(new StringReader("1 Horizontal1=1\nnonsense\nquit\n1 Horizontal1=1\n"));
        Game.Main(new[] { "1" });
        Assert.Contains("playerOne (1.40, 0.50, 0.00) holding", Game.Play("0")); // not the line after quit
    }

    [Fact]
    public void Move()
    {
        // 25 frames; playerTwo stays put, as Horizontal2 reads 0.
        Assert.Contains("playerOne (-1.60, 0.50, 0.00) playerTwo (4.00, 0.50, 0.00)", Game.Play("0.5 Horizontal1=1"));
        Assert.True(one.transform.forward.x > 0.9f && one.GetComponent<Animator>().state["Walking"]);
    }

    [Fact]
    public void Dash()
    {
        // Two frames, with Attack1 down in the first.
        Game.Play("0.04 Attack1");
        Assert.True(one.GetComponent<Rigidbody>().velocity.z > 50 && one.GetComponent<Animator>().state["Attack"]);
        Assert.True(one.GetComponent<ParticleSystem>().isPlaying && one.GetComponent<AudioSource>().isPlaying);
    }

    [Fact]
    public void PickUp()
    {
        one.transform.position = new(-2, 0.5f, 0);
        Assert.Contains("holding playerTwo (4.00, 0.50, 0.00) bars 0.1", Game.Play("0.5 Horizontal1=1"));
        Assert.True(one.holdingAntenna.transform.parent == one.transform && one.holdingAntenna.GetComponent<Collider>().isTrigger);
    }

    [Fact]
    public void Steal()
    {
        var two = All<PlayerMovement>()[1];
        one.transform.position = new(0, 0.5f, 0);
        Game.Play("0.1");
        (one.transform.position, two.transform.position) = (new(5, 0.5f, 0), new(5, 0.5f, -0.5f)); // touching, away from the centre
        Game.Play("0.1");
        // Three units apart the boxes stop overlapping, so a later touch counts as a new entry.
        two.transform.position = new(5, 0.5f, -3);
        Assert.Contains("holding playerTwo (5.00, 0.50, -3.00) bars", Game.Play("0.1"));
        Assert.Contains("playerTwo (5.00, 0.50, 2.54) holding bars 0.1 0.1 icon p2", Game.Play("0.2 Attack2"));
        Assert.True((two.holdingAntenna.transform.position - two.transform.position).magnitude < 3);
    }

    [Fact]
    public void ChargeAndWin()
    {
        one.transform.position = new(0, 0.5f, 0);
        Assert.Contains("bars 0.4 0.0 icon p1", Game.Play("3.1"));
        Assert.EndsWith(" | playerOne made the call", Game.Play("7"));
        // At time scale 0 frames skip FixedUpdate and physics.
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void Powerup()
    {
        Game.Play("5");
        // Putting one on the spawned powerup makes their boxes overlap in the next frame's
        // physics.
        Assert.Equal(new(-6, 0.5f, 6), one.transform.position = All<Powerup>()[0].transform.position);
        Game.Play("0.1");
        // 3 is the normal 1.5 times speedFactor 2.
        Assert.True(one.speed == 3 && one.GetComponent<AudioSource>().isPlaying);
        // After the 3 s duration the powerup destroys itself.
        Assert.EndsWith("powerups 0", Game.Play("3"));
        Assert.True(one.speed == 1.5f && !one.GetComponent<AudioSource>().isPlaying);
    }

    [Fact]
    public void Spawner()
    {
        Assert.Contains("playerOne (-4.00, 0.50, 0.00) playerTwo (4.00, 0.50, 0.00) bars 0.0 0.0 icon none antennas 2", Game.Play("0"));
        Assert.Contains("antennas 4", Game.Play("16"));
        Assert.All(All<Antenna>(), a => Assert.True(Math.Abs(a.transform.position.x) <= 10 && Math.Abs(a.transform.position.z) <= 10));
    }

    [Fact]
    public void Loader()
    {
        one.transform.position = new(0, 0.5f, 0);
        Game.Play("10.1");
        // An unregistered name leaves the finished game in place.
        Assert.EndsWith("playerOne made the call", Game.Play("load Nowhere"));
        Game.Play("load Game");
        // Both players move 2.4 in x from the start points -4 and 4.
        Assert.EndsWith("(-1.60, 0.50, 0.00) playerOne (6.40, 0.50, 0.00) bars 0.0 0.0 icon none antennas 2 powerups 0", Game.Play("0.5 Horizontal1=1 Horizontal2=1"));
    }
}
