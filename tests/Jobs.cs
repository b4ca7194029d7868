using System;
using System.IO;
using UnityEngine;
using Xunit;

// One class, as the stand-in's state is static.
public class Jobs
{
    readonly PlayerMovement one, two;

    public Jobs()
    {
        UnityEngine.Random.generator = new(1);
        Host.scenes["Game"] = Game.Build;
        Host.Load("Game");
        (one, two) = (All<PlayerMovement>()[0], All<PlayerMovement>()[1]);
    }

    static T[] All<T>() where T : Component => UnityEngine.Object.FindObjectsOfType<T>();

    static string Play(string line)
    {
        Game.Play(line);
        return Game.Status();
    }

    [Fact]
    public void Start()
    {
        var output = new StringWriter();
        Console.SetOut(output);
        Console.SetIn(new StringReader("1 Horizontal1=1\nnonsense\nquit\n1\n"));
        Game.Main(new[] { "1" });
        Assert.Equal(4, $"{output}".Split("t=").Length);
        Assert.Contains("playerOne (1.40, 0.50, 0.00) holding", $"{output}");
        Assert.Contains("can't read 'nonsense'", $"{output}");
    }

    [Fact]
    public void Move()
    {
        Assert.Contains("playerOne (-1.60, 0.50, 0.00) playerTwo (4.00, 0.50, 0.00)", Play("0.5 Horizontal1=1"));
        Assert.True(one.transform.forward.x > 0.9f && one.GetComponent<Animator>().bools["Walking"]);
        Play("2");
        Assert.False(one.GetComponent<Animator>().bools["Walking"]);
    }

    [Fact]
    public void Dash()
    {
        Play("0.02 Attack1");
        Assert.True(one.GetComponent<Rigidbody>().velocity.z > 50 && one.GetComponent<Animator>().trigger == "Attack");
        Assert.True(one.GetComponent<ParticleSystem>().isPlaying && one.GetComponent<AudioSource>().isPlaying); // the dash particles come first
    }

    [Fact]
    public void PickUp()
    {
        one.transform.position = new(-2, 0.5f, 0);
        Assert.Contains("holding playerTwo (4.00, 0.50, 0.00) bars 0.1 0.0 icon p1", Play("0.5 Horizontal1=1"));
        Assert.True(one.holdingAntenna.transform.parent == one.transform && one.holdingAntenna.GetComponent<Collider>().isTrigger);
    }

    [Fact]
    public void Steal()
    {
        one.transform.position = new(0, 0.5f, 0); // on the centre antenna
        two.transform.position = new(0, 0.5f, -0.5f); // touching, without a dash
        Play("0.1");
        two.transform.position = new(0, 0.5f, -3);
        Assert.Contains("holding playerTwo (0.00, 0.50, -3.00) bars", Play("0.1"));
        Assert.Contains("playerTwo (0.00, 0.50, 2.71) holding bars 0.1 0.1 icon p2", Play("0.2 Attack2"));
        Assert.True((two.holdingAntenna.transform.position - two.transform.position).magnitude < 3);
    }

    [Fact]
    public void ChargeAndWin()
    {
        one.transform.position = new(0, 0.5f, 0);
        Assert.Contains("bars 0.4 0.0 icon p1", Play("3.1"));
        Assert.EndsWith(" | playerOne made the call", Play("7"));
        Assert.True(Time.timeScale == 0 && ((GameObject)typeof(GameManager).GetField("p1Win", Host.all).GetValue(GameManager.Instance)).activeSelf);
    }

    [Fact]
    public void Powerup()
    {
        Play("5");
        one.transform.position = All<Powerup>()[0].transform.position;
        Assert.Equal(new(-6, 0.5f, 6), one.transform.position);
        Play("0.1");
        Assert.True(one.speed == 3 && one.GetComponent<AudioSource>().isPlaying && Array.Exists(All<ParticleSystem>(), p => p.isPlaying));
        Assert.EndsWith("powerups 0", Play("3"));
        Assert.True(one.speed == 1.5f && !Array.Exists(All<ParticleSystem>(), p => p.isPlaying));
    }

    [Fact]
    public void Spawner()
    {
        Assert.Contains("playerOne (-4.00, 0.50, 0.00) playerTwo (4.00, 0.50, 0.00) bars 0.0 0.0 icon none antennas 2", Game.Status());
        Assert.Contains("antennas 4", Play("16"));
        Assert.All(All<Antenna>(), a => Assert.True(Math.Abs(a.transform.position.x) <= 10 && Math.Abs(a.transform.position.z) <= 10));
    }

    [Fact]
    public void Loader()
    {
        one.transform.position = new(0, 0.5f, 0);
        Play("10.1");
        Assert.EndsWith("playerOne made the call", Play("load Nowhere"));
        Play("load Game");
        Assert.Contains("(-1.60, 0.50, 0.00) playerOne (6.40, 0.50, 0.00) bars 0.0 0.0 icon none", Play("0.5 Horizontal1=1 Horizontal2=1"));
    }
}
