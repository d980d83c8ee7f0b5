/*
 * Tests the stage carousel and the level cards. A stage is opened by a tap, which may drift
 * slightly, or bought through its offer. Cards are laid out at x = 480 + 700 × card number, so
 * level13 sits at 9580 and level14 at 10280. Locked cards carry Pre_lock, and hidden levels carry
 * a pet badge. One card is entered under a German culture to check that level data is read the
 * same with a comma decimal separator. Challenge mode's hidden card stays disabled until the right
 * pets are grown.
 */
using System.Globalization;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class LevelSelectTests {
    const string Levels = "themlevelUI(Clone)/levels/";

    [Fact]
    public void HomeToStagesLockedOfferUnpaidThenRainforestCardsSwipeAndBattle() {
        using (Game game = new Game()) {
            game.host.Tap("homeUI(Clone)/Libao(Clone)/Close");
            game.host.Tap("homeUI(Clone)/Theme");
            // A drag on the Rainforest card moves the carousel, so the Snowfield card can then be
            // tapped.
            game.host.Drag("themUI(Clone)/thems/StageRainforest", -300, 0);
            game.host.Tap("themUI(Clone)/thems/StageSnowfield");
            // Without a paid answer the Snowfield offer fails and its lock stays.
            game.host.Tap("themUI(Clone)/Libao(Clone)/Buy");
            string screen = game.Screen;
            Assert.Contains("PayResult(Clone)/Content (475,292): text \"购买失败\"", screen);
            Assert.Contains("StageSnowfield/Lock (480,340)", screen);

            game.host.Tap("themUI(Clone)/PayResult(Clone)/Close");
            game.host.Tap("themUI(Clone)/Left");
            // A press and release that drift by 2 still count as a tap.
            game.TapDrifting("themUI(Clone)/thems/StageRainforest", 2);
            screen = game.Screen;
            Assert.Contains(Levels + "level0/Background (480,320): sprite RainforestBackground", screen);
            Assert.Contains(Levels + "level13/Thumbnail (9580,320): sprite Thumbnail0_0_13", screen);
            // Rainforest has cards level0 to level13. Every card except level0 is locked, which
            // gives 13 locks.
            Assert.DoesNotContain("level14", screen);
            Assert.DoesNotContain("level0/Pre_lock", screen);
            Assert.Equal(13, Regex.Matches(screen, "Pre_lock").Count);
            Assert.Contains("level10/Pre_hidelevel(Clone)/Pet1/petbg_1", screen);

            // A −300 drag centres level1. Tapping that locked card keeps the level list open.
            game.host.Drag(Levels + "level0", -300, 0);
            Assert.Contains(Levels + "level1/Background (480,320)", game.Screen);
            game.host.Tap(Levels + "level1");
            Assert.NotNull(Game.Find("themlevelUI(Clone)"));

            game.host.Drag(Levels + "level1", 300, 0);
            // The level's data is read the same on a device whose decimal separator is a comma.
            CultureInfo culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try {
                game.TapDrifting(Levels + "level0", -2);
                // The hollow mask's 1.5 scale comes from level data. A German culture would parse
                // it wrongly if the current culture were used.
                Assert.Equal(new Vector3(1.5f, 1.5f, 1f), Game.Find("BattleMain/Guide/HollowMask").transform.localScale);
            } finally {
                // The culture is restored in finally, so a failed assert cannot leave it changed
                // for later tests.
                CultureInfo.CurrentCulture = culture;
            }
            Assert.Null(Game.Find("themlevelUI(Clone)"));
            Assert.False(UIMidlt.myMidlt.toLatestLevel);
            Assert.Empty(Debug.errors);
        }
    }

    [Fact]
    public void PaidStageOfferOpensTheStage() {
        using (Game game = new Game()) {
            game.host.Tap("homeUI(Clone)/Libao(Clone)/Close");
            game.host.Tap("homeUI(Clone)/Theme");
            game.host.Tap("themUI(Clone)/Right");
            // The paid answer is switched on only after the carousel has moved to Snowfield.
            com.unity3d.player.UnityPlayerActivity.answerPaidForTest = true;
            game.host.Tap("themUI(Clone)/thems/StageSnowfield");
            game.host.Tap("themUI(Clone)/Libao(Clone)/Buy");
            Assert.Contains("text \"购买成功！\"", game.Screen);
            Assert.DoesNotContain("StageSnowfield/Lock", game.Screen);

            game.host.Tap("themUI(Clone)/PayResult(Clone)/Close");
            game.host.Tap("themUI(Clone)/thems/StageSnowfield");
            string screen = game.Screen;
            // The bought stage opens on level14 at 480 + 14 × 700 = 10280, with no level15
            // present.
            Assert.Contains(Levels + "level14/Background (10280,320): sprite SnowfieldBackground", screen);
            Assert.DoesNotContain("level15", screen);
            Assert.Empty(Debug.errors);
        }
    }

    [Fact]
    public void BoughtChallengeCard21WaitsForPets42And43NotPet25() {
        using (Game game = new Game()) {
            game.host.Tap("homeUI(Clone)/Libao(Clone)/Close");
            com.unity3d.player.UnityPlayerActivity.answerPaidForTest = true;
            game.host.Tap("homeUI(Clone)/Challenge");
            game.host.Tap("homeUI(Clone)/Libao(Clone)/Buy");
            game.host.Tap("homeUI(Clone)/PayResult(Clone)/Close");
            Profile profile = UIMidlt.myMidlt.getProfile();
            // Growing pet 25 ([24, 0]) does not open challenge card 20.
            profile.culPetState[24, 0] = 2;
            game.host.Tap("homeUI(Clone)/Challenge");
            string screen = game.Screen;
            Assert.Contains(Levels + "level26/Background", screen);
            Assert.Contains("level20/Pre_hidelevel(Clone)/Pet2/petbg_43", screen);
            // Card 20 shows pet 43's badge and its collider is off, so it cannot be tapped.
            Assert.False(Game.Find(Levels + "level20").collider.enabled);

            profile.culPetState[41, 0] = 2;
            profile.culPetState[42, 0] = 2;
            // With pets 42 and 43 grown ([41, 0] and [42, 0]), ishidegk for mode 1, stage 0, card
            // 20 returns true.
            Assert.True(UIMidlt.myMidlt.ishidegk(1, 0, 20));

            // Back from the challenge level list returns to home.
            game.host.Tap("themlevelUI(Clone)/Back");
            Assert.NotNull(Game.Find("homeUI(Clone)"));
            Assert.Empty(Debug.errors);
        }
    }
}
