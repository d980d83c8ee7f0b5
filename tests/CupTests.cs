/*
 * Checks the cup screen, which is built from saved progress. Each cup gets a grade sprite from
 * cuplevel_1 to cuplevel_4, and cups without a grade are removed from the Cups list. Progress is
 * stored as levelProgress[mode][stage] and levelStars and levelObstacleClear as
 * [mode][stage][level]. The tests also switch the help and cup tabs, share through ShareSDK, and
 * leave by Back or the back key without opening home's quit prompt.
 */
using cn.sharesdk.unity3d;
using UnityEngine;
using Xunit;

public class CupTests {
    const string Cup = "cupUI(Clone)/";

    /// <summary>
    /// Returns null when no active object is at the path, which is how a removed cup is checked.
    /// </summary>
    static string Sprite(string path) {
        return Game.Sprite(Cup + path);
    }

    [Fact]
    public void EachCupShowsItsGradeOfFourStepsAndUngradedCupsAreRemoved() {
        using (Game game = new Game()) {
            Profile p = UIMidlt.myMidlt.getProfile();
            // Rainforest (14 levels): every step. Snowfield: one star only. Challenge (27): a star
            // and full progress. Minute (20): all levels reached but no star.
            p.levelProgress[0][0] = 14;
            for (int i = 0; i < 14; i++) {
                p.levelStars[0][0][i] = 3;
                p.levelObstacleClear[0][0][i] = true;
            }
            p.levelStars[0][1][5] = 1;
            p.levelProgress[1][0] = 27;
            p.levelStars[1][0][26] = 2;
            p.levelProgress[2][0] = 20;
            game.host.Tap("homeUI(Clone)/Libao(Clone)/Close");
            game.host.Tap("homeUI(Clone)/Cup");
            // Full stars and cleared obstacles on every Rainforest level give the top grade. A
            // single Snowfield star gives the lowest.
            Assert.Equal("cuplevel_4", Sprite("CupShow/Cups/cup_1"));
            Assert.Equal("cuplevel_1", Sprite("CupShow/Cups/cup_2"));
            // The third cup has nothing set, so it is gone. Only cups 1, 2, 7 and 8 remain, which
            // is the 4 children counted below.
            Assert.Null(Sprite("CupShow/Cups/cup_3"));
            Assert.Equal("cuplevel_2", Sprite("CupShow/Cups/cup_7"));
            // Reaching all 20 Minute levels with no star still earns the first grade.
            Assert.Equal("cuplevel_1", Sprite("CupShow/Cups/cup_8"));
            Assert.Equal(4, Game.Find(Cup + "CupShow/Cups").transform.childCount);

            // The back key closes the cup screen and returns home without also opening the quit
            // confirmation.
            game.host.Key("Escape");
            Assert.Null(Game.Find("cupUI(Clone)"));
            Assert.NotNull(Game.Find("homeUI(Clone)/Cup"));
            Assert.Null(Game.Find("homeUI(Clone)/QuitConfirm"));
            Assert.Empty(Debug.errors);
        }
    }

    [Fact]
    public void AFreshPlayerHasNoCupsAndCanReadHelpShareAndGoBack() {
        using (Game game = new Game()) {
            game.host.Tap("homeUI(Clone)/Libao(Clone)/Close");
            game.host.Tap("homeUI(Clone)/Cup");
            // A fresh profile grades no cup, so the list has no children left.
            Assert.Equal(0, Game.Find(Cup + "CupShow/Cups").transform.childCount);
            Assert.Null(Game.Find(Cup + "ShareResult"));

            // The two tabs swap which panel exists: only one of CupHelp and CupShow is active at a
            // time.
            game.host.Tap(Cup + "HelpTab");
            Assert.NotNull(Game.Find(Cup + "CupHelp"));
            Assert.Null(Game.Find(Cup + "CupShow"));
            game.host.Tap(Cup + "CupTab");
            Assert.NotNull(Game.Find(Cup + "CupShow"));
            Assert.Null(Game.Find(Cup + "CupHelp"));

            // lastShared is cleared first, so the asserts read this share's data and not an
            // earlier one.
            ShareSDK.lastShared = null;
            game.host.Tap(Cup + "Share");
            Assert.Equal("守卫贱小兔", ShareSDK.lastShared["title"]);
            Assert.Equal("分享成功！", Game.Text(Cup + "ShareResult/Content"));
            // The share result comes with a mask. OK removes both.
            Assert.NotNull(Game.Find(Cup + "Mask"));
            game.host.Tap(Cup + "ShareResult/OK");
            Assert.Null(Game.Find(Cup + "ShareResult"));
            Assert.Null(Game.Find(Cup + "Mask"));

            game.host.Tap(Cup + "Back");
            Assert.Null(Game.Find("cupUI(Clone)"));
            Assert.NotNull(Game.Find("homeUI(Clone)/Cup"));

            // A back key held over frames leaves for home, whose quit prompt stays shut.
            game.host.Tap("homeUI(Clone)/Cup");
            // The back key is held for five frames, so more than one Escape is seen.
            game.host.Key("Escape", 5);
            Assert.NotNull(Game.Find("homeUI(Clone)/Cup"));
            Assert.Null(Game.Find("homeUI(Clone)/QuitConfirm"));
            Assert.Empty(Debug.errors);
        }
    }
}
