/*
 * Checks obstacles in Rainforest levels: towers locked onto a stump, bush or lair, the gold this
 * pays, the cell it frees, the timing of a bomb's chain, and the all-cleared banner and card
 * badge. StartLevel writes levelProgress[0][0] before EnterLevel so that the chosen level card is
 * the latest one. LockOn taps the obstacle's lock-on button, and the speed button then hurries the
 * towers. WaitGone polls until the obstacle's object has left the scene.
 */
using UnityEngine;
using Xunit;

public class ObstacleTests {
    const string Battle = "BattleMain/";
    const string Layer = Battle + "BackMapLayer/";

    static GameManager Gm { get { return GameManager.GetInstance(); } }

    /// <summary>Rainforest with the given progress, whose latest card is the level, played with Eggplant.</summary>
    static void StartLevel(Game game, int progress, string level) {
        UIMidlt.myMidlt.getProfile().levelProgress[0][0] = progress;
        game.EnterLevel(0, level);
    }

    static void LockOn(Game game, string name) {
        game.host.Tap(Battle + "LockOnButtons/LockOnButton (" + name + ")");
    }

    /// <summary>
    /// Polls at most 200 times, waiting 1 each time, and then asserts. An obstacle that never falls
    /// therefore fails the test instead of hanging it.
    /// </summary>
    static void WaitGone(Game game, string path) {
        for (int i = 0; i < 200 && Game.Find(path) != null; i++) {
            game.host.Wait(1);
        }
        Assert.Null(Game.Find(path));
    }

    [Fact]
    public void LockedOnStumpFallsPaysAndFreesItsCell() {
        using (Game game = new Game()) {
            StartLevel(game, 2, "level1");
            game.Build("0605");
            LockOn(game, "Stump0");
            game.host.Tap(Battle + "TopBar/SpeedBar/SpeedButton");
            WaitGone(game, Layer + "Stump0");
            // Expects 400 - 100 + 150 = 450 gold. BigTree5 must still stand, and no clear banner
            // may show while other obstacles remain.
            Assert.Equal(400 - 100 + 150, Gm.GetGold());
            Assert.NotNull(Game.Find(Layer + "BigTree5"));
            Assert.Null(Game.Find(Battle + "ObstacleClear"));
            // Tapping cell 0705 must open the build menu, which shows the stump no longer holds
            // that cell.
            game.host.Tap(Battle + "Scene/Cell0705");
            Assert.NotNull(Game.Find(Battle + "BuildMenu/Build_Eggplant"));
            Assert.Empty(Debug.errors);
        }
    }

    [Fact]
    public void BombHitsItsNeighboursAfterTheDelayOnly() {
        using (Game game = new Game()) {
            StartLevel(game, 2, "level1");
            game.Build("0202");
            LockOn(game, "Bush1");
            game.host.Tap(Battle + "TopBar/SpeedBar/SpeedButton");
            WaitGone(game, Layer + "Bush1");
            // Stump2 must still stand 27 after Bush1 goes and be gone 5 later, which places the
            // bomb's delay between those two points. Log4 survives the blast.
            game.host.Wait(27);
            Assert.NotNull(Game.Find(Layer + "Stump2"));
            game.host.Wait(5);
            Assert.Null(Game.Find(Layer + "Stump2"));
            Assert.Null(Game.Find(Layer + "Bush3"));
            Assert.NotNull(Game.Find(Layer + "Log4"));
            // Expects 300 + 100 + 50 + 100 = 550 gold.
            Assert.Equal(300 + 100 + 50 + 100, Gm.GetGold());
            Assert.Empty(Debug.errors);
        }
    }

    [Fact]
    public void DestroyedLairFeedsItsRouteNoMore() {
        using (Game game = new Game()) {
            // Enemies from the lair are picked out only by position: x above 1100 and y above 600.
            System.Predicate<Enemy> fromLair = e => e.GetPosition().x > 1100 && e.GetPosition().y > 600;
            StartLevel(game, 3, "level2");
            Assert.True(Gm.enemys.Exists(fromLair));
            foreach (string cell in new string[] { "0904", "1004", "1104", "0906" }) {
                game.Build(cell);
            }
            LockOn(game, "Lair0");
            game.host.Tap(Battle + "TopBar/SpeedBar/SpeedButton");
            WaitGone(game, Layer + "Lair0");
            // Once the lair is gone, checks every 2 until wave 2 begins that no enemy is in the
            // lair's area. The loop is capped at 1000 passes, after which the wave must be 2.
            game.host.Wait(60);
            for (int i = 0; i < 1000 && Gm.GetWave() < 2; i++) {
                Assert.False(Gm.enemys.Exists(fromLair));
                game.host.Wait(2);
            }
            Assert.Equal(2, Gm.GetWave());
            Assert.Empty(Debug.errors);
        }
    }

    [Fact]
    public void LastObstacleShowsTheBannerAndTheCardBadgeAfterARestart() {
        using (Game game = new Game()) {
            StartLevel(game, 4, "level3");
            game.Build("0203");
            LockOn(game, "Stump0");
            game.host.Tap(Battle + "TopBar/SpeedBar/SpeedButton");
            WaitGone(game, Layer + "Stump0");
            // Clearing Stump0 alone shows no banner. ObstacleClear appears only after Stump1, the
            // last obstacle, also falls.
            game.host.Wait(2);
            Assert.Null(Game.Find(Battle + "ObstacleClear"));
            LockOn(game, "Stump1");
            WaitGone(game, Layer + "Stump1");
            game.host.Wait(2);
            Assert.NotNull(Game.Find(Battle + "ObstacleClear"));

            // After a restart the Pre_clearall badge must be on level3's card only, not on
            // level2's.
            game.Restart();
            game.host.Tap("homeUI(Clone)/Libao(Clone)/Close");
            game.host.Tap("homeUI(Clone)/Theme");
            game.host.Tap("themUI(Clone)/thems/StageRainforest");
            Assert.NotNull(Game.Find("themlevelUI(Clone)/levels/level3/Pre_clearall(Clone)"));
            Assert.Null(Game.Find("themlevelUI(Clone)/levels/level2/Pre_clearall(Clone)"));
            Assert.Empty(Debug.errors);
        }
    }
}
