using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The game started through the host, with its own data folder, driven by the host's typed
/// commands. A script's exception fails the test instead of being only logged.
/// </summary>
public sealed class GameSession : IDisposable
{
    public readonly string Data;
    public readonly StringBuilder Log = new StringBuilder();
    private readonly string[] options;
    public Host Host { get; private set; }

    public GameSession(params string[] options)
    {
        Data = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        this.options = options;
        Start();
    }

    /// <summary>Starts (or restarts) the game on the same data folder.</summary>
    public void Start()
    {
        Debug.throwOnException = true;
        Debug.output = line => Log.AppendLine(line);
        Host = new Host(new[] { "--data", Data }.Concat(options).ToArray());
        Host.Frames(1);
    }

    /// <summary>Runs host commands, one a line, and returns what they print.</summary>
    public string Run(params string[] commands)
    {
        StringBuilder output = new StringBuilder();
        foreach (string command in commands)
        {
            output.Append(Host.Execute(command));
        }
        return output.ToString();
    }

    /// <summary>Closes the daily reward that opens on a first start.</summary>
    public GameSession PastDailyReward()
    {
        Run("wait 1", "tap buttonOk", "wait 1");
        return this;
    }

    /// <summary>A tap on the named object with the back key pressed in the same frame as the press, or as the release.</summary>
    public void TapWithBack(string name, bool backOnRelease)
    {
        Vector3 at = Host.FindVisible(name).transform.position;
        Input.SetKey("escape", !backOnRelease);
        Host.Press(at.x, at.y, true);
        Input.SetKey("escape", backOnRelease);
        Host.Press(at.x, at.y, false);
        Input.SetKey("escape", false);
        Host.Frames(1);
    }

    public List<string> Stack { get { return Host.States().ConvertAll(t => t.name); } }
    public string Top { get { return Stack.LastOrDefault(); } }
    public GameData Saved { get { return GameData.GetInstance(); } }

    public void Dispose()
    {
        Debug.output = Console.WriteLine;
        Debug.throwOnException = false;
        if (Directory.Exists(Data))
        {
            Directory.Delete(Data, true);
        }
    }
}
