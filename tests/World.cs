using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The game's world is static, as in Unity: every test runs in one sequence on the scenes that
// host/ builds.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class World
{
    static World()
    {
        Scenes.Register();
    }

    /// <summary>Loads the title scene as the player does, keeping the one GameManager.</summary>
    public static void Title()
    {
        if (GameManager.Instacne) GameManager.Instacne.StopAllCoroutines();
        SceneManager.LoadScene(0);
        Player.Wait(0.04f);
    }

    public static void Click(string name)
    {
        Assert.True(Player.Click(name), "no active button " + name);
    }

    public static void WaitUntil(Func<bool> done, float seconds = 60)
    {
        for (float t = 0; !done(); t += 0.1f)
        {
            Assert.True(t < seconds, "timed out");
            Player.Wait(0.1f);
        }
    }

    /// <summary>What the game printed while the action ran.</summary>
    public static string Output(Action action)
    {
        TextWriter old = Console.Out;
        var writer = new StringWriter();
        Console.SetOut(writer);
        try { action(); }
        finally { Console.SetOut(old); }
        return writer.ToString();
    }
}
