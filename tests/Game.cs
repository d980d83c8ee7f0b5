// Starts the game for a test through the start example's code, with its own prefs folder.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class Game : IDisposable {
    public readonly string prefs = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
    public GameHost host;

    public Game() {
        com.unity3d.player.UnityPlayerActivity.answerPaidForTest = false;
        host = GameHost.Boot(prefs);
    }

    /// <summary>Starts the game again on the same prefs, as a new run of the program.</summary>
    public void Restart() {
        PlayerPrefs.Save();
        host = GameHost.Boot(prefs);
    }

    public string Screen { get { return host.Show(); } }

    public static GameObject Find(string path) { return GameObject.Find(path); }

    public void Dispose() {
        com.unity3d.player.UnityPlayerActivity.answerPaidForTest = false;
        if (Directory.Exists(prefs)) {
            Directory.Delete(prefs, true);
        }
    }
}
