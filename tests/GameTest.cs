/*
 * Each test gets its own temporary save folder, a log subscription and a started game; Dispose
 * undoes both after the test. The helpers find scene objects, resolve bindings from
 * Game.Container, run script lines and read saved files. Parallel runs are off because the tests
 * share static game and application state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;
using Template.Helpers;
using Template.Nordemex;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the example does (scene, installer, first frame) in a new save folder for each test
/// </summary>
public abstract class GameTest : IDisposable
{
    /// <summary>
    /// Every log message received since the constructor subscribed, in arrival order, so tests can
    /// assert on warnings.
    /// </summary>
    protected readonly List<string> logs = new List<string>();

    protected GameTest()
    {
        // Set before Game.Start, so anything the game saves or loads at startup uses this test's
        // folder.
        Application.persistentDataPath = Directory.CreateTempSubdirectory("nordemex").FullName;
        Application.logMessageReceived += Log;
        Game.Start();
    }

    public void Dispose()
    {
        Application.logMessageReceived -= Log;
        // Recursive delete, so the files the test made go with the folder.
        Directory.Delete(Application.persistentDataPath, true);
    }

    private void Log(string condition, string stackTrace, LogType type)
    {
        logs.Add(condition);
    }

    protected static T Find<T>() where T : Component
    {
        // The true argument also finds inactive objects, which the tests need to check that a
        // panel is hidden.
        return Object.FindObjectOfType<T>(true);
    }

    protected static T Resolve<T>()
    {
        return Game.Container.Resolve<T>();
    }

    protected static GameObject Panel(string description)
    {
        // The panel is found by the name MenuManager knows it by; tests then read its activeSelf.
        return Find<MenuManager>().ReturnMenuPanel(description).gameObject;
    }

    protected static void Run(params string[] lines)
    {
        // The lines go to Game.Execute one after another in the given order, each a member name
        // followed by its arguments or a wait.
        foreach (string line in lines) Game.Execute(line);
    }

    protected static SceneStates State => Find<SceneStateManager>().currentSceneState;

    protected static string SavedFile(string fileName)
    {
        // Throws if the game has not written the file in this test's folder.
        return File.ReadAllText(Path.Combine(Application.persistentDataPath, fileName));
    }
}
