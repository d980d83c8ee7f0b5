/*
 * Plays the paid Challenge and Minute modes end to end through the Game harness. It checks the
 * mode state on GameManager, the summary screen, what the profile records and what reaches the
 * rank service. Each mode test pays for its mode through StartBoughtMode, builds towers by cell
 * code and then drives the game with host taps, keys and waits. The Gm and Profile properties look
 * up their singletons on every read, so they follow whichever game is running. The upload test
 * turns off the shared static DataHandle.connected flag and restores it in a finally block.
 */
using UnityEngine;
using Xunit;

public class ModeTests {
    const string Main = "BattleMain/";

    static GameManager Gm { get { return GameManager.GetInstance(); } }

    static Profile Profile { get { return UIMidlt.myMidlt.getProfile(); } }

    /// <summary>From home, buys the mode (a test's paid answer), opens it and starts its first level.</summary>
    static void StartBoughtMode(Game game, string button) {
        // Set before the first Buy tap so the billing answer comes back paid. The button is tapped
        // twice: the first tap goes through the Libao Buy and PayResult dialogs, and the second
        // opens themlevelUI.
        com.unity3d.player.UnityPlayerActivity.answerPaidForTest = true;
        game.host.Tap("homeUI(Clone)/Libao(Clone)/Close");
        game.host.Tap("homeUI(Clone)/" + button);
        game.host.Tap("homeUI(Clone)/Libao(Clone)/Buy");
        game.host.Tap("homeUI(Clone)/PayResult(Clone)/Close");
        game.host.Tap("homeUI(Clone)/" + button);
        game.host.Tap("themlevelUI(Clone)/levels/level0");
        game.host.Wait(5);
        game.host.Tap("TowerSelectDialog/TowerList/Tower0_Eggplant");
        game.host.Tap("TowerSelectDialog/StartButton");
    }

    /// <summary>
    /// Returns the best value the rank service holds for a board, where 1 is used for score and 2
    /// for time below. A null answer means there is no row and counts as 0. Otherwise element 1 is
    /// parsed, so text that is not a number makes int.Parse throw.
    /// </summary>
    static int Best(int type) {
        string[] rank = UIMidlt.myMidlt.getNetUntils().GetRankAndScore(type);
        return rank == null ? 0 : int.Parse(rank[1]);
    }

    [Fact]
    public void AChallengeLevelPlaysToItsScoreAndTheNewHighScoreIsUploaded() {
        using (Game game = new Game()) {
            StartBoughtMode(game, "Challenge");
            Assert.Equal(1, Gm.GetMode());
            Assert.Equal("Challenge", Gm.GetModeStr());
            foreach (string cell in new string[] { "0202", "0502", "0804", "0404" }) {
                game.Build(cell);
            }
            Assert.True(game.WaitFor(() => Gm.GetScore() > 0, 3000));
            // Zeroed first so the next assertions prove that the summary writes this run's score
            // into highscore, not a value left from an earlier run.
            Profile.highscore = 0;
            game.host.Key("P");
            game.host.Wait(5);
            Assert.Contains("Summary(Clone)/ScoreTimeBar/Title (648,388): text \"得分：\"", game.Screen);
            Assert.Equal(Gm.GetScore(), Profile.highscore);
            Assert.Equal(Gm.GetScore(), Profile.levelBestResult[1][0][0]);
            Assert.Equal(2, Profile.levelProgress[1][0]);
            Assert.Equal(3, Profile.levelStars[1][0][0]);
            Assert.Equal(1, UIMidlt.myMidlt.uploadType);
            // Uses >= because the rank server is shared by the whole run and keeps the best value,
            // so an earlier, higher upload may still stand.
            Assert.True(Best(1) >= Gm.GetScore());
            Assert.Contains("UploadBar (768,", game.Screen);
            Assert.Contains(": sprite UploadBarSuccess", game.Screen);

            // Leaves the summary for home and opens the rank screen, which must show rank 1 and
            // the same value that Best reports.
            game.host.Tap("Summary(Clone)/LevelButton");
            game.host.Tap("themlevelUI(Clone)/Back");
            game.host.Tap("homeUI(Clone)/Rank");
            game.host.Wait(20);
            Assert.Contains("text \"我的排名：1\"", game.Screen);
            Assert.Contains("text \"积分：" + Best(1) + "\"", game.Screen);
            Assert.Empty(Debug.errors);
        }
    }

    [Fact]
    public void AMinuteLevelIsWonInTimeAndKeepsTheBestTime() {
        using (Game game = new Game()) {
            StartBoughtMode(game, "Minute");
            Assert.Equal(2, Gm.GetMode());
            Assert.Equal(4500, Gm.GetTimeLimit());
            foreach (string cell in new string[] { "0305", "0805", "0802", "0302" }) {
                game.Build(cell);
            }
            Assert.True(Gm.GetTimeLeft() < Gm.GetTimeLimit());
            // In Minute mode the top bar has a time bar and no wave bar.
            Assert.Null(Game.Find(Main + "TopBar/WaveBar"));
            Assert.NotNull(Game.Find(Main + "TopBar/TimeBar"));
            // The speed button lets wave 2 end within the 6000 limit that WaitFor allows.
            game.host.Tap(Main + "TopBar/SpeedBar/SpeedButton");
            Assert.True(game.WaitFor(() => Game.Find("Summary(Clone)") != null, 6000));
            Assert.Equal(2, Gm.GetWave());
            Assert.Contains("Summary(Clone)/Title (768,768): sprite SummarySuccess", game.Screen);
            Assert.Contains("text \"剩余时间：\"", game.Screen);
            // Treats timeLeft as a count of fixed steps, converts it to seconds and rounds up, so
            // any partial second counts as a whole one. This value is what the profile must store
            // as mode 2's best result.
            int seconds = Mathf.CeilToInt(Gm.GetTimeLeft() * Time.fixedDeltaTime);
            Assert.True(seconds > 0 && seconds < 90);
            Assert.Equal(seconds, Profile.levelBestResult[2][0][0]);
            Assert.Equal(2, UIMidlt.myMidlt.uploadType);
            Assert.True(Best(2) >= seconds);
        }
    }

    [Fact]
    public void AMinuteLevelIsLostWhenTheTimeRunsOut() {
        using (Game game = new Game()) {
            StartBoughtMode(game, "Minute");
            // After V the summary shows failure with zero time left, and the stored best result
            // for mode 2 stays 0.
            game.host.Key("V");
            Assert.True(game.WaitFor(() => Game.Find("Summary(Clone)") != null, 6000));
            Assert.Contains("Summary(Clone)/Title (768,768): sprite SummaryFailed", game.Screen);
            Assert.Equal(0, Gm.GetTimeLeft());
            Assert.Equal(0, Profile.levelBestResult[2][0][0]);
        }
    }

    [Fact]
    public void AFailedUploadOffersRetryAndCancel() {
        using (Game game = new Game()) {
            // Plays ordinary level 0 rather than a bought mode, so only the upload path is under
            // test.
            game.EnterLevel(0, "level0");
            game.Build("0202");
            Assert.True(game.WaitFor(() => GameManager.GetInstance().GetScore() > 0, 3000));
            // With the connection off, the upload started by P shows the failed bar. Reconnecting
            // before Retry lets the retry succeed, and the cancel button is then gone. The finally
            // block restores the static flag even if an assertion throws, so later tests still
            // have a connection.
            com.httpservices.service.DataHandle.connected = false;
            try {
                game.host.Key("P");
                game.host.Wait(120);
                Assert.Contains(": sprite UploadBarFailed", game.Screen);
                com.httpservices.service.DataHandle.connected = true;
                game.host.Tap("UploadBar/RetryUploadButton");
                game.host.Wait(120);
                Assert.Contains(": sprite UploadBarSuccess", game.Screen);
                Assert.Null(Game.Find("UploadBar/CancelUploadButton"));
            } finally {
                com.httpservices.service.DataHandle.connected = true;
            }
        }
    }
}
