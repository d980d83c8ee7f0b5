/*
 * Plays a Snowfield level up to the fox king and checks both kinds of boss visit. ToTheBoss edits
 * the shared profile before entering the level, builds towers on fixed cells, speeds the game up
 * and polls until GameManager has a boss. The tests then hit the boss with drags from one scene
 * cell and follow its hit points, flash mode, banner, music and the level summary. Each test ends
 * with a Restart, so the profile it checks is the one reloaded from the saved prefs.
 */
using UnityEngine;
using Xunit;

public class BossTests {
    /// <summary>
    /// Every swipe starts on this cell. A drag of (1800, 0) from it hits the boss, and a drag of
    /// (1800, 300) does not.
    /// </summary>
    const string Swipe = "BattleMain/Scene/Cell0004";

    // Snowfield bought and, with a generator, that tower too, as a saved game has them; towers
    // hold the first two waves of Snowfield's first level, and the fox king comes with the last.
    static GameManager ToTheBoss(Game game, bool generator) {
        // The profile is changed before EnterLevel, so the unlocked stage and, with the generator
        // flag, the generator tower are in place when the stage and tower screens are tapped
        // through.
        Profile profile = UIMidlt.myMidlt.getProfile();
        profile.levelProgress[0][1] = 1;
        profile.chargeTowerUnlocked[4] = generator;
        game.EnterLevel(1, "level0", generator ? new[] { "Tower0_Eggplant", "Tower2_Generator" } : new[] { "Tower0_Eggplant" });
        // Build adds the Cell prefix itself. Only cell 0904 gets the Generator, so the run without
        // a generator builds four Eggplants instead.
        foreach (string cell in generator ? new[] { "0904", "0304", "0503" } : new[] { "0304", "0503", "0306", "0603" }) {
            game.Build(cell, cell == "0904" ? "Generator" : "Eggplant");
        }
        game.host.Tap("BattleMain/TopBar/SpeedBar/SpeedButton");
        GameManager gm = GameManager.GetInstance();
        // Polls in 20-frame steps for at most 100 rounds, so at most 2000 frames. If the boss
        // never comes, the loop just ends and the wave assert below still runs.
        for (int i = 0; i < 100 && gm.boss == null; i++) {
            game.host.Wait(20);
        }
        // This ties the boss's arrival to GetWave returning 2.
        Assert.Equal(2, gm.GetWave());
        return gm;
    }

    /// <summary>
    /// Returns the name of the clip on the Audios/Background source. This throws if that object is
    /// not active.
    /// </summary>
    static string Music() {
        return Game.Find("Audios/Background").GetComponent<AudioSource>().clip.name;
    }

    [Fact]
    public void FirstVisitFloatsInSwipesAndTowersHurtItAndItRetreatsAtItsShare() {
        using (Game game = new Game()) {
            GameManager gm = ToTheBoss(game, true);
            Boss boss = gm.boss;
            // A first visit starts at 1000 hit points, with the boss still to the right of x 1536.
            Assert.Equal(1000, boss.GetHitPoint());
            Assert.True(boss.GetPosition().x > 1536);
            Assert.Contains("BattleMain/BossLayer/FoxKing/Tail_0", game.Screen);
            Assert.Equal("BG_Boss", Music());

            game.host.Drag(Swipe, 1800, 0);
            // One hitting swipe takes 20 hit points, from 1000 to 980.
            Assert.Equal(980, boss.GetHitPoint());
            game.host.Drag(Swipe, 1800, 300);
            // Hit points stay unchanged because the drag with a 300 offset on its second axis
            // misses.
            Assert.Equal(980, boss.GetHitPoint());
            game.host.Tap("BattleMain/Scene/Cell0901");
            // While the boss is out, tapping an empty cell opens no build menu.
            Assert.DoesNotContain("BuildMenu/Build_", game.Screen);

            // 150 frames of tower fire are enough to bring the boss below 980 without any swipe.
            game.host.Wait(150);
            Assert.True(boss.GetHitPoint() < 980);
            // Swipes at most ten times and stops as soon as flash mode ends.
            for (int i = 0; i < 10 && gm.IsFlashMode(); i++) {
                game.host.Drag(Swipe, 1800, 0);
            }
            Assert.False(gm.IsFlashMode());
            Assert.True(boss.IsDead());
            // IsDead is true while hit points stay between 1 and 800. The boss has left with at
            // least 200 taken, and the clear banner is not shown.
            Assert.InRange(boss.GetHitPoint(), 1, 800);
            Assert.DoesNotContain("FoxKingClear", game.Screen);
            // Waits at most 50 × 20 frames for the summary. The boss reference is cleared by the
            // time it appears.
            for (int i = 0; i < 50 && Game.Find("Summary(Clone)") == null; i++) {
                game.host.Wait(20);
            }
            Assert.Null(gm.boss);
            Assert.Contains("Summary(Clone)/Title", game.Screen);
            Assert.Empty(Debug.errors);

            // Restart saves PlayerPrefs and boots again on the same folder, so these values are
            // the saved ones.
            game.Restart();
            Assert.Equal(4, UIMidlt.myMidlt.getProfile().bossChallengeCounter[1][0]);
            Assert.False(UIMidlt.myMidlt.getProfile().bossConquer[0]);
        }
    }

    [Fact]
    public void LastVisitKillsItWithTheBannerAndTheSavedBadgeAndTheLevelWaitsForIt() {
        using (Game game = new Game()) {
            // Presetting this counter to 1 gives the boss 200 hit points instead of 1000.
            UIMidlt.myMidlt.getProfile().bossChallengeCounter[1][0] = 1;
            GameManager gm = ToTheBoss(game, false);
            Boss boss = gm.boss;
            Assert.Equal(200, boss.GetHitPoint());
            // Waits at most 1000 frames for the ordinary enemies to be gone. Then 400 more frames
            // pass with no summary, because the level does not end while the boss is alive.
            for (int i = 0; i < 50 && gm.enemys.Count > 0; i++) {
                game.host.Wait(20);
            }
            game.host.Wait(400);
            Assert.Null(Game.Find("Summary(Clone)"));

            // Nine hits take 9 × 20 = 180 of the 200 hit points. The boss's closing line then
            // shows before the last hit.
            for (int i = 0; i < 9; i++) {
                game.host.Drag(Swipe, 1800, 0);
            }
            Assert.Contains("text \"想我小狐仙居然\\n被这样打败了。\"", game.Screen);
            // The tenth hit brings 200 down to 0. That ends flash mode and shows the FoxKingClear
            // banner at (768,448).
            game.host.Drag(Swipe, 1800, 0);
            Assert.Equal(0, boss.GetHitPoint());
            Assert.False(gm.IsFlashMode());
            Assert.Contains("BattleMain/FoxKingClear (768,448): sprite CenterFoxKingClear", game.Screen);
            // After 190 frames the boss and its layer are gone. After 400 more the summary is up
            // and the stage music is back.
            game.host.Wait(190);
            Assert.Null(gm.boss);
            Assert.DoesNotContain("BossLayer/FoxKing", game.Screen);
            game.host.Wait(400);
            Assert.Contains("Summary(Clone)/Title", game.Screen);
            Assert.Equal("BG_Snowfield", Music());
            Assert.Empty(Debug.errors);

            // After the kill the saved profile marks the boss conquered, resets the counter to 0
            // and shows the FoxKing badge on the Snowfield stage card.
            game.Restart();
            Assert.True(UIMidlt.myMidlt.getProfile().bossConquer[0]);
            Assert.Equal(0, UIMidlt.myMidlt.getProfile().bossChallengeCounter[1][0]);
            game.host.Tap("homeUI(Clone)/Libao(Clone)/Close");
            game.host.Tap("homeUI(Clone)/Theme");
            Assert.Contains("StageSnowfield/BadgeFoxKing", game.Screen);
        }
    }
}
