using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from an empty scene, a fixed seed and its own PlayerPrefs file.</summary>
public abstract class HostTest
{
    protected HostTest()
    {
        Host.Clear();
        UnityEngine.Random.InitState(3);
        Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS", Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".txt"));
    }

    /// <summary>Runs frames for the time given, or until the condition holds after a frame.</summary>
    protected static void Run(float seconds, Func<bool> until = null)
    {
        for (float t = 0; t < seconds; t += Program.DeltaTime)
        {
            Host.Frame(Program.DeltaTime);
            if (until != null && until())
                return;
        }
    }

    protected static string Capture(Action action)
    {
        var previous = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(previous);
        }
        return output.ToString();
    }
}
