using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The engine stand-in is one world per process
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Runs the example's scenes frame by frame, as the start does.</summary>
static class Game
{
    public const float Frame = 1 / 30f;

    /// <summary>The port of SCORES_URL, where only the sync test starts the scores backend.</summary>
    public static int Port { get; private set; }

    [ModuleInitializer]
    internal static void Init()
    {
        var free = new TcpListener(IPAddress.Loopback, 0);
        free.Start();
        Port = ((IPEndPoint)free.LocalEndpoint).Port;
        free.Stop();
        Environment.SetEnvironmentVariable("SCORES_URL", $"http://127.0.0.1:{Port}/games/");
        Scenes.Register();
    }

    /// <summary>Builds the scene with nothing saved; its scripts start at the next frame, so fields can be tuned first.</summary>
    public static void Load(string scene)
    {
        PlayerPrefs.DeleteAll();
        ScoreManager.scoreList = new List<Score>();
        Next(scene);
    }

    /// <summary>Loads the scene as a restart does, keeping what is saved.</summary>
    public static void Next(string scene)
    {
        SceneManager.LoadScene(scene);
        Engine.Step(Frame);
    }

    public static void Run(float seconds, params string[] keys)
    {
        for (int i = 0; i < Math.Round(seconds / Frame); i++)
            Engine.Step(Frame, keys);
    }

    public static T Get<T>(string name) => GameObject.Find(name).GetComponent<T>();

    public static Player Player => Get<Player>("Player");
    public static UIManager UI => Get<UIManager>("Canvas");
    public static ScoreManager Scores => Get<ScoreManager>("ScoreManager");
    public static SpawnManager Poops => Get<SpawnManager>("PoopManager");
    public static SpawnManager Fissures => Get<SpawnManager>("FissureManager");

    /// <summary>Stops the spawners, so that the player meets only what a test puts down.</summary>
    public static void Quiet() => Poops.resetTimer = Fissures.resetTimer = 1000;

    /// <summary>A copy of the prefab under a rotator in WorldObjects, as SpawnManager leaves it, where the player is.</summary>
    public static GameObject AtPlayer(GameObject prefab)
    {
        var rotator = UnityEngine.Object.Instantiate(Poops.rotator);
        rotator.transform.parent = GameObject.Find("WorldObjects").transform;
        var item = UnityEngine.Object.Instantiate(prefab);
        item.transform.SetParent(rotator.transform, false);
        item.transform.localPosition = new Vector3(0, 5, 0);
        rotator.transform.rotation = GameObject.Find("PlayerSphere").transform.rotation;
        return item;
    }

    /// <summary>The player runs into a fissure.</summary>
    public static void Die()
    {
        AtPlayer(Fissures.spawnObject);
        Run(2 * Frame);
    }

    /// <summary>The texts of the high score table's rows: rank, score, and whether it is highlighted.</summary>
    public static string[] Rows() => UI.highScoreContainer.transform.Cast<Transform>()
        .Select(row => row.Find("Rank").GetComponent<Text>().text + " " + row.Find("Score").GetComponent<Text>().text
            + (row.Find("Score").GetComponent<Text>().color.Equals(new Color(1, 1, 1)) ? "" : " gold"))
        .ToArray();

    /// <summary>What the console shows while act runs.</summary>
    public static string Output(Action act)
    {
        var screen = new StringWriter();
        var old = Console.Out;
        Console.SetOut(screen);
        try
        {
            act();
        }
        finally
        {
            Console.SetOut(old);
        }
        return screen.ToString();
    }

    public static int Count(string output, string text) => output.Split('\n').Count(line => line.Contains(text));
}
