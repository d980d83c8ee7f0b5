/*
 * Plays level 0 of the game end to end through a test host that taps UI objects by their scene
 * path, presses keys and advances frames, then checks the game manager's gold, lives, stars,
 * towers and time scale, the saved profile and the text or sprite shown at given screen points.
 * Each test makes its own Game inside a using block, enters level 0 and drives it from there.
 * Several tests start waves with the speed button and use WaitFor with a limit to wait until a
 * screen such as the summary or the confirm dialog appears.
 */
using UnityEngine;
using Xunit;

public class BattleTests {
    /// <summary>
    /// Prefix for paths under the battle scene's root; the summary, tower select and level screens
    /// are found from the top without it.
    /// </summary>
    const string Main = "BattleMain/";

    /// <summary>
    /// Looked up on each use, so after game.Restart or a change of level it gives whatever instance
    /// GetInstance returns at that moment.
    /// </summary>
    static GameManager Gm { get { return GameManager.GetInstance(); } }

    static bool Shown(string path) {
        return Game.Find(path) != null;
    }

    [Fact]
    public void TowersKillTheWavesAndTheVictoryIsSavedAndOpensTheNextLevel() {
        using (Game game = new Game()) {
            game.EnterLevel(0, "level0");
            game.Build("0202");
            game.Build("0502");
            game.Build("0804");
            game.host.Tap(Main + "TopBar/SpeedBar/SpeedButton");
            // Three towers with the sped-up waves must bring up the summary within the 6000
            // allowed to WaitFor; Screen lines read "path (x,y): sprite Name".
            Assert.True(game.WaitFor(() => Shown("Summary(Clone)"), 6000));
            Assert.Contains("Summary(Clone)/Title (768,768): sprite SummarySuccess", game.Screen);
            // No enemy got through: 10 lives left and the full 3 stars.
            Assert.Equal(10, Gm.GetLives());
            Assert.Equal(3, Gm.GetStarNumber());
            Assert.True(Gm.GetScore() > 0);

            // The profile is read after a restart, so these values show what the victory saved:
            // progress 2 opens the next level and the stars for level 0 are recorded as 3.
            game.Restart();
            Profile profile = UIMidlt.myMidlt.getProfile();
            Assert.Equal(2, profile.levelProgress[0][0]);
            Assert.Equal(3, profile.levelStars[0][0][0]);
            Assert.True(profile.highscore > 0);
            Assert.Empty(Debug.errors);
        }
    }

    [Fact]
    public void EscapedEnemiesCostLivesUntilTheUnpaidReviveOfferEndsInFailure() {
        using (Game game = new Game()) {
            game.EnterLevel(0, "level0");
            game.host.Tap(Main + "TopBar/SpeedBar/SpeedButton");
            // On the straight road an enemy goes as far each frame, over a cell's centre too.
            Assert.True(game.WaitFor(() => Gm.enemys.Count > 0, 500));
            Enemy first = Gm.enemys[0];
            float x = first.GetPosition().x, step = 0;
            // One frame per pass for as long as the first enemy is alive; step is fixed from the
            // first nonzero move, and each later frame's move must match it within 0.01.
            for (game.host.Wait(1); Gm.enemys.Contains(first); game.host.Wait(1)) {
                step = step == 0 ? first.GetPosition().x - x : step;
                Assert.True(Mathf.Abs(first.GetPosition().x - x - step) < 0.01f, (first.GetPosition().x - x) + " != " + step);
                x = first.GetPosition().x;
            }
            // With no towers every enemy escapes, lives reach 0, play stops and the revive offer
            // appears.
            Assert.True(game.WaitFor(() => Shown(Main + "ConfirmDialog"), 6000));
            Assert.Equal(0, Gm.GetLives());
            Assert.False(Gm.IsGamePlaying());
            // The unlock tap is expected to fail here, and the dialog's content shows the failure
            // text; OK then leads to the failed summary.
            game.host.Tap(Main + "ConfirmDialog/UnlockButton");
            Assert.Contains("ConfirmDialog/Content (768,498): text \"购买失败！\"", game.Screen);
            game.host.Tap(Main + "ConfirmDialog/OkButton");
            Assert.Contains("Summary(Clone)/Title (768,768): sprite SummaryFailed", game.Screen);
            // Progress stays 1 after the failure, where the first test's victory gives 2.
            Assert.Equal(1, UIMidlt.myMidlt.getProfile().levelProgress[0][0]);

            game.host.Tap("Summary(Clone)/ShareButton");
            // The share button hands its content to the ShareSDK class, whose last shared entry
            // holds the title checked here.
            Assert.Equal("守卫贱小兔", cn.sharesdk.unity3d.ShareSDK.lastShared["title"]);
            Assert.Equal("分享成功！", Game.Text("Summary(Clone)/ShareResult/Content"));
            game.host.Tap("Summary(Clone)/ShareResult/OKButton");
            // Tapping OK on the share result removes both the result box and its mask.
            Assert.Null(Game.Find("Summary(Clone)/ShareResult"));
            Assert.Null(Game.Find("Summary(Clone)/Mask"));
        }
    }

    [Fact]
    public void PaidReviveBringsTheLivesBackAndClearsTheBoard() {
        using (Game game = new Game()) {
            game.EnterLevel(0, "level0");
            game.host.Tap(Main + "TopBar/SpeedBar/SpeedButton");
            Assert.True(game.WaitFor(() => Shown(Main + "ConfirmDialog"), 6000));
            // Set before the unlock tap so that the purchase answers as paid; then lives return to
            // 10, enemies are cleared and play resumes without a summary.
            com.unity3d.player.UnityPlayerActivity.answerPaidForTest = true;
            game.host.Tap(Main + "ConfirmDialog/UnlockButton");
            game.host.Tap(Main + "ConfirmDialog/OkButton");
            Assert.Equal(10, Gm.GetLives());
            Assert.Empty(Gm.enemys);
            Assert.True(Gm.IsGamePlaying());
            Assert.Null(Game.Find("Summary(Clone)"));
        }
    }

    [Fact]
    public void BuildUpgradeAndSellFollowTheGoldAndTheRoad() {
        using (Game game = new Game()) {
            game.EnterLevel(0, "level0");
            game.host.Tap(Main + "TopBar/PauseButton");
            // Paused first, so no wave moves while gold is counted; tapping cell 0303 must offer
            // no Eggplant build.
            game.host.Tap(Main + "Scene/Cell0303");
            Assert.False(Shown(Main + "BuildMenu/Build_Eggplant"));
            Assert.Equal(400, Gm.GetGold());

            game.Build("0202");
            // Gold traced from 400: a build costs 100 (300), the upgrade 80 (220), selling gives
            // back 90 (310), and three more builds leave 10.
            Assert.Equal(300, Gm.GetGold());
            // The tower's button is found by a path built from that tower's name.
            game.host.Tap(Main + "TowerButtons/TowerButton (" + Gm.towers[0].GetName() + ")");
            game.host.Tap(Main + "TowerMenu/Upgrade");
            Assert.Equal(220, Gm.GetGold());
            Assert.Equal(1, Gm.towers[0].GetLevel());
            game.host.Tap(Main + "TowerButtons/TowerButton (" + Gm.towers[0].GetName() + ")");
            game.host.Tap(Main + "TowerMenu/Sell");
            Assert.Equal(310, Gm.GetGold());
            Assert.Empty(Gm.towers);

            game.Build("0202");
            game.Build("0502");
            game.Build("0802");
            Assert.Equal(10, Gm.GetGold());
            game.host.Tap(Main + "Scene/Cell0902");
            string error;
            // With 10 gold the Eggplant build item is not expected to be found as tappable on
            // another cell, so FindItem gives null.
            Assert.Null(game.host.FindItem(Main + "BuildMenu/Build_Eggplant", out error));
        }
    }

    [Fact]
    public void PauseContinueSpeedRestartNextLevelAndBackToTheLevels() {
        using (Game game = new Game()) {
            game.EnterLevel(0, "level0");
            game.Build("0202");
            game.host.Tap(Main + "TopBar/MenuButton");
            Assert.False(Gm.IsGamePlaying());
            game.host.Tap(Main + "PauseDialog/Continue");
            Assert.True(Gm.IsGamePlaying());
            game.host.Tap(Main + "TopBar/SpeedBar/SpeedButton");
            // The speed button doubles the time scale; the restart below puts it back to 1 and
            // clears the towers and gold spent.
            Assert.Equal(2f, Time.timeScale);
            game.host.Tap(Main + "TopBar/PauseButton");
            Assert.False(Gm.IsGamePlaying());

            // A back key held over frames opens the pause dialog and no more.
            game.host.Key("Escape", 5);
            // The battle scene stays loaded behind the dialog: Escape does not leave the level.
            Assert.True(Shown(Main + "PauseDialog"));
            Assert.True(Shown("BattleMain"));
            game.host.Tap(Main + "PauseDialog/Restart");
            Assert.Empty(Gm.towers);
            Assert.Equal(400, Gm.GetGold());
            Assert.Equal(1f, Time.timeScale);
            game.host.Tap("TowerSelectDialog/StartButton");
            Assert.True(Gm.IsGamePlaying());

            game.host.Key("P");
            // The P key is expected to finish the level, and the summary's next button must appear
            // within the 200 allowed to WaitFor.
            Assert.True(game.WaitFor(() => Shown("Summary(Clone)/NextButton"), 200));
            game.host.Tap("Summary(Clone)/NextButton");
            // Next level moves to level 1, whose tower select shows an Eggplant entry to pick
            // before starting.
            Assert.Equal(1, Gm.GetLevel());
            Assert.True(Shown("TowerSelectDialog/TowerList/Tower0_Eggplant"));
            game.host.Tap("TowerSelectDialog/TowerList/Tower0_Eggplant");
            game.host.Tap("TowerSelectDialog/StartButton");

            game.host.Tap(Main + "TopBar/MenuButton");
            game.host.Tap(Main + "PauseDialog/Level");
            // Going back to the levels unloads the battle scene and shows the level list with
            // level 1 in it.
            Assert.Null(Game.Find("BattleMain"));
            Assert.True(Shown("themlevelUI(Clone)/levels/level1"));
            Assert.Empty(Debug.errors);
        }
    }

    [Fact]
    public void DebugKeysSetTheSpeedAndPause() {
        using (Game game = new Game()) {
            game.EnterLevel(0, "level0");
            // Z and V set the time scale to 0.5 and 4, and Space pauses play.
            game.host.Key("Z");
            Assert.Equal(0.5f, Time.timeScale);
            game.host.Key("V");
            Assert.Equal(4f, Time.timeScale);
            game.host.Key("Space");
            Assert.False(Gm.IsGamePlaying());
        }
    }
}
