/*
 * Tests the help screen's four tabs: strategy pages, weapon demos with stat bars, the rabbit demo
 * with its buttons, and the about page. It also checks that Back returns to whichever screen
 * opened help. Open starts a new Game and enters help from home. Bar reads a stat bar's fill from
 * a clipped sprite's right edge. ActiveBullets counts the bullet objects the current tower demo
 * has turned on.
 */
using UnityEngine;
using Xunit;

public class HelpTests {
    const string Help = "HelpUI(Clone)/";

    /// <summary>
    /// The Game is returned to the caller, who must dispose it, as each using block does, so that
    /// its prefs folder is deleted.
    /// </summary>
    static Game Open() {
        Game game = new Game();
        game.host.Tap("homeUI(Clone)/Libao(Clone)/Close");
        game.host.Tap("homeUI(Clone)/Help");
        return game;
    }

    static string Sprite(string path) {
        return Game.Sprite(Help + path);
    }

    /// <summary>
    /// The clip's right edge is the fill fraction. The speed bar "sd" at 25/40 reads 0.625.
    /// </summary>
    static float Bar(string name) {
        return Game.Find(Help + "Weapon/Textword/" + name).GetComponent<tk2dClippedSprite>().clipTopRight.x;
    }

    static int ActiveBullets() {
        int n = 0;
        // Counts direct children only, and activeSelf ignores whether a parent is active.
        foreach (Transform b in Game.Find(Help + "Weapon/Demos/Bullets").transform) {
            if (b.gameObject.activeSelf) n++;
        }
        return n;
    }

    [Fact]
    public void StrategyPagesSwipeWithinFourAndTabsSwitchTitlesThenBackReturnsHome() {
        using (Game game = Open()) {
            // A +300 drag on the first page stays on 1/4. Four −300 drags stop at 4/4, with one
            // drag to spare.
            game.host.Drag(Help + "Strategy/Pages", 300, 0);
            Assert.Equal("1/4", Game.Find(Help + "Strategy/PageNumber").GetComponent<tk2dTextMesh>().text);
            for (int i = 0; i < 4; i++) {
                game.host.Drag(Help + "Strategy/Pages", -300, 0);
            }
            Assert.Equal("4/4", Game.Find(Help + "Strategy/PageNumber").GetComponent<tk2dTextMesh>().text);
            // Each page is 960 wide, so page 4 sits at 3 × −960 = −2880.
            Assert.Equal(-2880f, Game.Find(Help + "Strategy/Pages").transform.localPosition.x);

            // The About tab replaces Strategy and shows its own selected title sprites. The first
            // tab brings Strategy back.
            game.host.Tap(Help + "TextTitle/title4");
            Assert.NotNull(Game.Find(Help + "AboutUs"));
            Assert.Null(Game.Find(Help + "Strategy"));
            Assert.Equal("blue_3", Sprite("TextTitle/title4"));
            Assert.Equal("aboutus1", Sprite("TextTitle/title4/titlename4"));
            game.host.Tap(Help + "TextTitle/title1");
            Assert.NotNull(Game.Find(Help + "Strategy"));
            Assert.Null(Game.Find(Help + "AboutUs"));

            game.host.Tap(Help + "Back");
            Assert.Null(Game.Find("HelpUI(Clone)"));
            Assert.NotNull(Game.Find("homeUI(Clone)/Help"));
            Assert.Empty(Debug.errors);
        }
    }

    [Fact]
    public void WeaponsShowEachTowersDemoAndStatsAndPageWithinFive() {
        using (Game game = Open()) {
            game.host.Tap(Help + "TextTitle/title2");
            Assert.Null(Game.Find(Help + "BlueBackground"));
            // The first tower's demo starts with speed 25/40, attack 10/60 and one bullet.
            Assert.Equal(25 / 40f, Bar("sd"));
            Assert.Equal(10 / 60f, Bar("gj"));
            Assert.Equal(1, ActiveBullets());

            game.host.Tap(Help + "Weapon/Pages/Page1/Octopus_2");
            Assert.Equal(8, ActiveBullets());
            Assert.Equal("weanponname_2", Sprite("Weapon/Textword/whichTowerName"));
            // Boomerangs fly in two directions, whatever the tower before left.
            game.host.Tap(Help + "Weapon/Pages/Page3/BoomerangLauncher_6");
            // The boomerang demo shows 2 active bullets, even though the octopus before it left 8.
            Assert.Equal(2, ActiveBullets());

            game.host.Tap(Help + "Weapon/Pages/Page2/RedBull_3");
            // RedBull fires no bullets and its attack bar is empty.
            Assert.Equal(0, ActiveBullets());
            Assert.Equal(0f, Bar("gj"));
            Assert.Equal("RedBullCommon", Game.Find(Help + "Weapon/Demos/Tower").GetComponent<tk2dSpriteAnimator>().CurrentClip.name);
            game.host.Tap(Help + "Weapon/Pages/Page4/Generator_7");
            // After 100 frames the generator demo is playing Lightning, and its attack reads
            // 40/60.
            game.host.Wait(100);
            Assert.True(Game.Find(Help + "Weapon/Demos/AttackEffect").GetComponent<tk2dSpriteAnimator>().IsPlaying("Lightning"));
            Assert.Equal(40 / 60f, Bar("gj"));

            // On the first page there is no Left arrow. After four Right taps the last page (−3840
            // = 4 × −960) hides the Right arrow.
            Assert.Null(Game.Find(Help + "Weapon/Left"));
            for (int i = 0; i < 4; i++) {
                game.host.Tap(Help + "Weapon/Right");
            }
            Assert.Null(Game.Find(Help + "Weapon/Right"));
            Assert.Equal(-3840f, Game.Find(Help + "Weapon/Pages").transform.localPosition.x);
            // Dragging back one page moves Pages to −2880 and shows Right again.
            game.host.Drag(Help + "Weapon/Pages", 300, 0);
            Assert.NotNull(Game.Find(Help + "Weapon/Right"));
            Assert.Equal(-2880f, Game.Find(Help + "Weapon/Pages").transform.localPosition.x);
            Assert.Empty(Debug.errors);
        }
    }

    [Fact]
    public void TheLandmineDemoLoopsRestartsOnATapAndThunderStopsIt() {
        using (Game game = Open()) {
            game.host.Tap(Help + "TextTitle/title3");
            // The rabbit tab has no enemy until a demo button is pressed. A second press restarts
            // the landmine run.
            Assert.Null(Game.Find(Help + "Rabbit/Demos/Enemy"));
            game.host.Tap(Help + "Rabbit/LandmineButton");
            Transform enemy = Game.Find(Help + "Rabbit/Demos/Enemy").transform;
            game.host.Tap(Help + "Rabbit/LandmineButton");
            // Restarted from -210 with one loop: 2.1 a frame.
            Assert.Equal(-210f + 2.1f * 27, enemy.localPosition.x, 2);
            // After 80 frames the enemy is hidden and an explosion shows. After 50 more the loop
            // has brought the enemy back.
            game.host.Wait(80);
            Assert.False(enemy.gameObject.activeSelf);
            Assert.NotNull(Game.Find(Help + "Rabbit/Demos/Explosion"));
            game.host.Wait(50);
            Assert.True(enemy.gameObject.activeSelf);

            // After Thunder the enemy stays at the same x over 20 frames.
            game.host.Tap(Help + "Rabbit/ThunderButton");
            float x = enemy.localPosition.x;
            game.host.Wait(20);
            Assert.Equal(x, enemy.localPosition.x);
            Assert.Empty(Debug.errors);
        }
    }

    [Fact]
    public void BackFromHelpOpenedOnTheStagesOrLevelsReturnsThere() {
        using (Game game = new Game()) {
            game.host.Tap("homeUI(Clone)/Libao(Clone)/Close");
            game.host.Tap("homeUI(Clone)/Theme");
            game.host.Tap("themUI(Clone)/Help");
            // Help opened from the stage list closes back to that list, not to home.
            game.host.Key("Escape");
            Assert.Null(Game.Find("HelpUI(Clone)"));
            Assert.NotNull(Game.Find("themUI(Clone)"));
            Assert.Null(Game.Find("homeUI(Clone)"));

            game.host.Tap("themUI(Clone)/thems/StageRainforest");
            game.host.Tap("themlevelUI(Clone)/Help");
            // Help opened from a level list returns to that list.
            game.host.Tap(Help + "Back");
            Assert.Null(Game.Find("HelpUI(Clone)"));
            Assert.NotNull(Game.Find("themlevelUI(Clone)/levels/level0"));
            Assert.Empty(Debug.errors);
        }
    }
}
