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

    /// <summary>The sprite name of the active object at path; null when there is none.</summary>
    public static string Sprite(string path) {
        GameObject go = Find(path);
        return go == null ? null : go.GetComponent<tk2dSprite>().spriteName;
    }

    public static string Text(string path) {
        return Find(path).GetComponent<tk2dTextMesh>().text;
    }

    /// <summary>From home into a theme level (stage by its page, card by name), with these towers picked and started.</summary>
    public void EnterLevel(int stage, string card, params string[] towers) {
        host.Tap("homeUI(Clone)/Libao(Clone)/Close");
        host.Tap("homeUI(Clone)/Theme");
        for (int i = 0; i < stage; i++) {
            host.Tap("themUI(Clone)/Right");
        }
        host.Tap("themUI(Clone)/thems/Stage" + UIMidlt.myMidlt.stageStrs[stage]);
        host.Tap("themlevelUI(Clone)/levels/" + card);
        host.Wait(5);
        foreach (string tower in towers.Length > 0 ? towers : new string[] { "Tower0_Eggplant" }) {
            host.Tap("TowerSelectDialog/TowerList/" + tower);
        }
        host.Tap("TowerSelectDialog/StartButton");
    }

    public void Build(string cell, string tower = "Eggplant") {
        host.Tap("BattleMain/Scene/Cell" + cell);
        host.Tap("BattleMain/BuildMenu/Build_" + tower);
    }

    /// <summary>A tap whose finger drifts by dx between press and release, still over the item.</summary>
    public void TapDrifting(string path, float dx) {
        host.Release(host.Press(path) + new Vector3(dx, 0, 0), true);
    }

    /// <summary>Runs frames until the condition holds; false if it never did.</summary>
    public bool WaitFor(Func<bool> condition, int frames) {
        for (int i = 0; i < frames && !condition(); i += 50) {
            host.Wait(50);
        }
        return condition();
    }

    public void Dispose() {
        com.unity3d.player.UnityPlayerActivity.answerPaidForTest = false;
        if (Directory.Exists(prefs)) {
            Directory.Delete(prefs, true);
        }
    }
}
