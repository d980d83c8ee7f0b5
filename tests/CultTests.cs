/*
 * Tests the pet screen: unlocking with keys, going to the shop with none, feeding and growing,
 * paired pets, page swipes, entry from a hidden level, and the help, home and back buttons. Each
 * test sets profile fields before Open, and the screen then shows them. The pet on page item pet_n
 * is stored at culPetState[n-1, …], for example pet_6 at [5, 0]. The Text and Sprite helpers
 * prefix paths with the cult screen root. PetScale looks up its PetAnimate object by bare name and
 * reads the tk2dSprite scale.
 */
using UnityEngine;
using Xunit;

public class CultTests {
    const string Cult = "cultUI(Clone)/";

    /// <summary>
    /// Looked up through getProfile on every use rather than stored, so after a Restart it gives
    /// whatever profile that call then returns.
    /// </summary>
    static Profile Profile { get { return UIMidlt.myMidlt.getProfile(); } }

    static void Open(Game game) {
        // The gift pack shown at start is closed first, before tapping into the cult screen.
        game.host.Tap("homeUI(Clone)/Libao(Clone)/Close");
        game.host.Tap("homeUI(Clone)/Cult");
    }

    /// <summary>
    /// Text throws when the path has no active object, but Sprite returns null.
    /// </summary>
    static string Text(string path) { return Game.Text(Cult + path); }
    static string Sprite(string path) { return Game.Sprite(Cult + path); }
    /// <summary>
    /// The name has no slash or prefix, so GameObject.Find returns an active object with that name
    /// from anywhere in the scene.
    /// </summary>
    static Vector3 PetScale(int n) { return Game.Find("PetAnimate_" + n).GetComponent<tk2dSprite>().scale; }

    [Fact]
    public void AKeyUnlocksAPetThatStaysUnlockedAndUngrownAfterARestart() {
        using (Game game = new Game()) {
            Open(game);
            // A fresh profile shows 4 keys, and pet_1's lock asks for 1.
            Assert.Equal("4", Text("Text/TextMesh_3"));
            Assert.Equal("1", Text("Pages/pet_1/petlocked_1/Number"));
            // The first tap opens the unlock tip and Close dismisses it. The second tap reopens it
            // and Open spends the key.
            game.host.Tap(Cult + "Pages/pet_1");
            game.host.Tap(Cult + "OpenTip/Close");
            game.host.Tap(Cult + "Pages/pet_1");
            game.host.Tap(Cult + "OpenTip/Open");
            Assert.Null(Game.Find("petlocked_1"));
            // An unlocked but ungrown pet keeps scale one, and it is still at scale one after the
            // restart.
            Assert.Equal(Vector3.one, PetScale(1));

            game.Restart();
            Open(game);
            Assert.NotNull(Game.Find(Cult + "Pages/pet_1/petunlocked(Clone)"));
            Assert.Equal(Vector3.one, PetScale(1));
            // The restart shows 4 − 1 = 3 keys, so the spent key was saved.
            Assert.Equal("3", Text("Text/TextMesh_3"));
            Assert.Empty(Debug.errors);
        }
    }

    [Fact]
    public void WithoutKeysUnlockGoesToTheShop() {
        using (Game game = new Game()) {
            // With no keys, Open leaves the cult screen. Pet_2's state at [1, 0] stays 0 and the
            // menu music plays.
            Profile.key = 0;
            Open(game);
            game.host.Tap(Cult + "Pages/pet_2");
            game.host.Tap(Cult + "OpenTip/Open");
            Assert.Null(Game.Find("cultUI(Clone)"));
            Assert.Equal(0, Profile.culPetState[1, 0]);
            Assert.Equal("BG_Menu", Game.Find("Audios/Background").GetComponent<AudioSource>().clip.name);
            Assert.Empty(Debug.errors);
        }
    }

    [Fact]
    public void FeedingPaysInPartThenGrowsThePetOpensItsLandAndUnlocksTheTower() {
        using (Game game = new Game()) {
            // Pets 1 to 5 are grown (state 2), pet 6 is unlocked (state 1), and 4 bread are on
            // hand.
            for (int i = 0; i < 5; i++) Profile.culPetState[i, 0] = 2;
            Profile.culPetState[5, 0] = 1;
            Profile.bread = 4;
            Open(game);
            game.host.Tap(Cult + "Pages/pet_6");
            // Feeding with only 4 bread spends them all, so the bread count reads 0.
            game.host.Tap(Cult + "Feed/BreadButton");
            Assert.Equal("0", Text("Text/TextMesh_1"));
            game.host.Tap(Cult + "Pages/pet_6");
            // Reopening pet 6 shows the bread_2 button, whose number now reads 6.
            Assert.Equal("bread_2", Sprite("Feed/BreadButton"));
            Assert.Equal("6", Text("Feed/BreadButton/Number"));
            game.host.Tap(Cult + "Feed/MilkButton");
            // Milk brings pet 6 to scale 3. A grown pet is at scale 5, as the next step shows.
            Assert.Equal(new Vector3(3, 3, 1), PetScale(6));

            Profile.bread = 20;
            game.host.Tap(Cult + "Pages/pet_6");
            // At this point the milk button is hidden by a zero scale.
            Assert.Equal(Vector3.zero, Game.Find(Cult + "Feed/MilkButton").transform.localScale);
            game.host.Tap(Cult + "Feed/BreadButton");
            // With 20 bread the pet grows to state 2 and scale 5. The NewLand panel then opens
            // with the snow theme and 13, and the tower in slot 0 is unlocked.
            Assert.Equal(new Vector3(5, 5, 1), PetScale(6));
            Assert.Equal(2, Profile.culPetState[5, 0]);
            Assert.Equal("them_snow", Sprite("NewLand/them_pic"));
            Assert.Equal("13", Text("NewLand/Level"));
            Assert.True(Profile.chargeTowerUnlocked[0]);
            game.host.Tap(Cult + "NewLand/Close");
            Assert.Null(Game.Find(Cult + "Mask"));
            Assert.Empty(Debug.errors);
        }
    }

    [Fact]
    public void AGrownPetOfAPairAsksForItsPartnerAndAGrownPetTalks() {
        using (Game game = new Game()) {
            // Pet 5 is unlocked and its entry at [4, 2] is zeroed before the screen opens.
            Profile.culPetState[4, 0] = 1;
            Profile.culPetState[4, 2] = 0;
            Open(game);
            game.host.Tap(Cult + "Pages/pet_5");
            // Milk on pet 5 opens NeedAnotherTip instead of feeding. The tip shows a Tyrannosaurus
            // image and the number 37.
            game.host.Tap(Cult + "Feed/MilkButton");
            Assert.Equal("TyrannosaurusWalk00", Sprite("NeedAnotherTip(Clone)/Pet/Image"));
            Assert.Equal("37", Text("NeedAnotherTip(Clone)/Pet/Number"));
            game.host.Tap(Cult + "NeedAnotherTip(Clone)/Close");
            Assert.Null(Game.Find(Cult + "Mask"));

            // Tapping pet 5 again makes it talk. The bubble is gone after 200 frames.
            game.host.Tap(Cult + "Pages/pet_5");
            Assert.Equal("如果有来生的话，我\n想变得漂亮一点..\n.", Text("Pages/pet_5/PetAnimate_5/CultTalk(Clone)/Text"));
            game.host.Wait(200);
            Assert.Null(Game.Find("CultTalk(Clone)"));
            Assert.Empty(Debug.errors);
        }
    }

    [Fact]
    public void SwipesTurnPagesUpToTheLastBossWhoTalksThere() {
        using (Game game = new Game()) {
            // Pet 45 is grown, so tapping it on the last page makes it talk.
            Profile.culPetState[44, 0] = 2;
            Open(game);
            // A +300 drag on the first page and a −20 drag both leave the screen on page 0.
            game.host.Drag(Cult + "Drag", 300, 0);
            game.host.Drag(Cult + "Drag", -20, 0);
            Assert.Equal("level_open", Sprite("points/point_0"));
            // Ten −300 drags stop at page 9. Pages sit at x = 480 − 960 × page, so page 9 gives
            // 480 − 8640 = −8160.
            for (int i = 0; i < 10; i++) game.host.Drag(Cult + "Drag", -300, 0);
            Assert.Equal("level_open", Sprite("points/point_9"));
            Assert.Equal(new Vector3(-8160, 320, 0), Game.Find(Cult + "Pages").transform.localPosition);
            game.host.Tap(Cult + "Pages/pet_45");
            Transform talk = Game.Find("CultTalk(Clone)").transform;
            // This talk bubble is drawn at three times normal size.
            Assert.Equal(Vector3.one * 3, talk.localScale);
            Assert.Equal("王者的世界注定是孤\n独的，但我却是注定\n的王者。", talk.GetComponentInChildren<tk2dTextMesh>().text);
            Assert.Empty(Debug.errors);
        }
    }

    [Fact]
    public void AHiddenLevelsPetOpensItsPage() {
        using (Game game = new Game()) {
            // Snowfield progress is set so that its level list, with the hidden level on card
            // level11, can be opened.
            Profile.levelProgress[0][1] = 1;
            game.host.Tap("homeUI(Clone)/Libao(Clone)/Close");
            game.host.Tap("homeUI(Clone)/Theme");
            game.host.Tap("themUI(Clone)/Right");
            game.host.Tap("themUI(Clone)/thems/StageSnowfield");
            // The pet badge on a hidden level opens the cult screen at page 6: 480 − 960 × 6 =
            // −5280. Pet 37 there is still locked, so tapping it offers an unlock.
            game.host.Tap("themlevelUI(Clone)/levels/level11/Pre_hidelevel(Clone)/Pet2/petbg_37");
            Assert.Equal("level_open", Sprite("points/point_6"));
            Assert.Equal(new Vector3(-5280, 320, 0), Game.Find(Cult + "Pages").transform.localPosition);
            game.host.Tap(Cult + "Pages/pet_37");
            Assert.NotNull(Game.Find(Cult + "OpenTip"));
            Assert.Empty(Debug.errors);
        }
    }

    [Fact]
    public void HelpOpensAndClosesAndHomeAndBackLeave() {
        using (Game game = new Game()) {
            Open(game);
            // Help opens the CultHelpPage sprite and Close removes it. Home and the back key each
            // return to the home screen.
            game.host.Tap(Cult + "Help");
            Assert.Equal("CultHelpPage", Sprite("HelpPage"));
            game.host.Tap(Cult + "HelpPage/Close");
            Assert.Null(Game.Find(Cult + "HelpPage"));
            game.host.Tap(Cult + "Home");
            game.host.Tap("homeUI(Clone)/Cult");
            game.host.Key("Escape");
            Assert.NotNull(Game.Find("homeUI(Clone)/Cult"));
            Assert.Null(Game.Find("cultUI(Clone)"));
            Assert.Empty(Debug.errors);
        }
    }
}
