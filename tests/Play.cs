using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the program as example/ does, on a fresh engine, and plays it through the example's input.
/// </summary>
public static class Play
{
    public static void Start(string prefsFile = null, int seed = 1)
    {
        Engine.Reset();
        Random.InitState(seed);
        Championship.lastPlayersMatch = MatchResult.None;
        Championship.playersTeam = Championship.opponentTeam = null;
        Championship.currentStage = Championship.lastPlayersMatchStage = 0;
        MissionManager.difficulty = MissionManager.trainingIndex = 0;
        PlayerPrefs.Open(prefsFile);
        Scenes.Register();
        SceneManager.LoadScene("Menu");
        Engine.Step();
    }

    public static string TempPrefs()
    {
        var path = Path.GetTempFileName();
        File.Delete(path);
        return path;
    }

    public static void Click(string name) { Program.Click(name); }
    public static void Wait(float seconds) { Program.Wait(seconds); }
    public static string Scene { get { return SceneManager.GetActiveScene().name; } }
    public static GameObject Find(string name) { return Engine.Find(name); }
    public static T Find<T>(string name) { return Engine.Find(name).GetComponent<T>(); }
    public static string Text(string name) { return Find<UnityEngine.UI.Text>(name).text; }
    public static bool Shown(string name) { return Find(name) != null && Find(name).activeInHierarchy; }

    /// <summary>From the menu: clicks the mode's buttons, waits for the Game scene, kicks off.</summary>
    public static void ToGame(params string[] buttons)
    {
        foreach (var button in buttons) Click(button);
        Wait(1);
        Assert.Equal("Game", Scene);
        Click("KickOff");
    }

    /// <summary>A swipe from the ball; straight up the screen is a shot on goal.</summary>
    public static void Shoot(float toX = 540, float toY = 1100, int frames = 8, float wait = 5)
    {
        Program.Swipe(540, 552, toX, toY, frames);
        Wait(wait);
    }

    public static void Miss() { Shoot(540, 700, 20); }
}
