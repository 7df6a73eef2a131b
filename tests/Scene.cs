using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Builds a scene for a test with the host's own builders, from fresh prefs, and runs the host's
/// commands on it.
/// </summary>
public static class Scene
{
    /// <summary> Before any test: the tests keep their prefs in a file of their own, beside their build, never the player's. </summary>
    [ModuleInitializer]
    internal static void OwnPrefs()
    {
        Environment.SetEnvironmentVariable("FLIGHTSIM_PREFS", Path.Combine(AppContext.BaseDirectory, "prefs.txt"));
    }

    public static void Load(string scene, params (string key, object value)[] prefs)
    {
        EngineLoop.Reset();
        PlayerPrefs.DeleteAll();
        foreach (var (key, value) in prefs)
        {
            if (value is int i) PlayerPrefs.SetInt(key, i);
            else if (value is float f) PlayerPrefs.SetFloat(key, f);
            else PlayerPrefs.SetString(key, (string)value);
        }
        GameManager.MenuConfigs = new GameManager.MenuConfiguration();
        HostSetup.Register();
        EngineLoop.LoadScene(scene);
        EngineLoop.Step();
        NoErrors();
    }

    /// <summary> Runs a host command as typed and returns what the host prints. </summary>
    public static string Do(string command)
    {
        return HostCommands.Run(command);
    }

    /// <summary> Runs host commands as typed; each must have found and done what it names. </summary>
    public static void DoAll(params string[] commands)
    {
        foreach (string command in commands)
            Assert.DoesNotMatch("^(error|inactive|not interactable|nothing)", Do(command));
    }

    /// <summary> Records ownership of a store product, as only a test may. </summary>
    public static void Grant(string bundle)
    {
        TGTools.Billing.SetPurchasedInApp(Array.Find(TGInApps.INAPPS, p => p.bundle == bundle));
    }

    public static string Text(string path) { return Find<TMPro.TextMeshProUGUI>(path).text; }

    public static bool Active(string path) { return HostCommands.Find(path).activeInHierarchy; }

    public static T Find<T>(string path) where T : Component
    {
        return HostCommands.Find(path).GetComponent<T>();
    }

    /// <summary> Fails on any exception the game's code threw since the last check. </summary>
    public static void NoErrors()
    {
        var errors = EngineLoop.Exceptions.ToList();
        EngineLoop.Exceptions.Clear();
        Assert.True(errors.Count == 0, string.Join("\n", errors.Select(e => e.ToString())));
    }
}
