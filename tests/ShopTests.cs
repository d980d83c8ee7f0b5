/*
 * Walks the shop's tabs and purchases: tower, skill, gift, material and golden rabbit buys. These
 * are paid either with golden rabbits set directly on the profile or with money, whose answer the
 * test fixes through UnityPlayerActivity.answerPaidForTest. Open closes the pack dialog, enters
 * the shop and only then sets the billing answer; the caller must dispose the Game it returns. Buy
 * taps its paths, confirms, reads the dialog's text and closes the dialog with OK. Goods names the
 * most recent money request.
 */
using com.unity3d.player;
using UnityEngine;
using Xunit;

public class ShopTests {
    const string S = "ShopUI(Clone)/";

    static Game Open(bool paid) {
        Game game = new Game();
        game.host.Tap("homeUI(Clone)/Libao(Clone)/Close");
        game.host.Tap("homeUI(Clone)/Shop");
        // Set after the shop opens, and tests may change it later, as the tower test does before
        // the Battery unlock.
        UnityPlayerActivity.answerPaidForTest = paid;
        return game;
    }

    static Profile P { get { return UIMidlt.myMidlt.getProfile(); } }
    static string Text(string path) { return Game.Text(S + path); }
    static string Sprite(string path) { return Game.Sprite(S + path); }
    /// <summary>
    /// Count - 1 selects the last request, so at least one money request must exist before Goods is
    /// read.
    /// </summary>
    static string Goods { get { return UnityPlayerActivity.payRequests[UnityPlayerActivity.payRequests.Count - 1].goods; } }

    // Taps the given paths, confirms, reads the answer and closes the dialog with OK.
    static string Buy(Game game, params string[] taps) {
        foreach (string t in taps) {
            game.host.Tap(S + t);
        }
        game.host.Tap(S + "Dialog/ConfirmButton");
        string answer = Text("Dialog/Content");
        game.host.Tap(S + "Dialog/OKButton");
        // The mask must be gone after OK, which shows the dialog has fully closed.
        Assert.Null(Game.Find(S + "Mask"));
        return answer;
    }

    [Fact]
    public void TabsShowTheirListsAndBackReturnsHome() {
        using (Game game = Open(false)) {
            Assert.Equal("红牛", Text("Text/Title"));
            game.host.Tap(S + "Tabs/Skill");
            Assert.Equal("TabShortDark", Sprite("Tabs/Tower"));
            Assert.Null(Game.Find(S + "List/Tower"));
            Assert.Equal("ThunderGray", Sprite("List/Skill/Thunder/Button"));
            game.host.Tap(S + "Tabs/Gift");
            Assert.Equal("15 元", Text("BuyGiftRMBButton/Price"));
            Assert.Equal("GiftTextDaily", Sprite("Board/Title"));
            game.host.Tap(S + "Tabs/Material");
            Assert.Equal("x10", Text("Text/Number"));
            game.host.Tap(S + "List/Material/Package0/Button");
            Assert.Equal("588", Text("BuyMaterialButton/Price"));
            Assert.Null(Game.Find(S + "Display"));
            Assert.NotNull(Game.Find(S + "Items/Package0"));
            game.host.Tap(S + "Back");
            Assert.Null(Game.Find("ShopUI(Clone)"));
            Assert.NotNull(Game.Find("homeUI(Clone)/Shop"));
            Assert.Empty(Debug.errors);
        }
    }

    [Fact]
    public void TowerUnlocksWith300GoldenRabbitsOrMoney() {
        using (Game game = Open(false)) {
            // An unpaid money unlock fails but still records a request, and the next line checks
            // that request's goods.
            Assert.Equal("解锁失败", Buy(game, "List/Tower/Laser/Button", "UnlockTowerRMBButton"));
            Assert.Equal("激光炮塔", Goods);
            Assert.Equal("金币兔不足", Buy(game, "UnlockTowerButton"));
            Assert.Equal("LaserGray", Sprite("List/Tower/Laser/Button"));
            // 350 minus the 300 unlock cost leaves the 50 checked below.
            P.goldenRabbit = 350;
            Assert.Equal("购买成功！", Buy(game, "UnlockTowerButton"));
            Assert.Equal("50", Text("GoldenRabbitBar/Number"));
            Assert.Equal("Laser", Sprite("List/Tower/Laser/Button"));
            Assert.Null(Game.Find(S + "UnlockTowerRMBButton"));
            // The unlock is kept in PlayerPrefs under the key TowerLock|2 with the value 1.
            Assert.Equal(1, PlayerPrefs.GetInt("TowerLock|2"));
            UnityPlayerActivity.answerPaidForTest = true;
            Assert.Equal("解锁成功！", Buy(game, "List/Tower/Battery/Button", "UnlockTowerRMBButton"));
            Assert.Equal("Battery", Sprite("List/Tower/Battery/Button"));

            // Billing answers after the dialog was cancelled and the tab changed, all in one frame.
            game.host.Tap(S + "List/Tower/RedBull/Button");
            game.host.Tap(S + "UnlockTowerRMBButton");
            // Press and Release are called directly, so confirm, cancel and the tab change all
            // happen before any wait. The paid answer, handled during the wait of 5, must still
            // set chargeTowerUnlocked[0].
            foreach (string path in new string[] { "Dialog/ConfirmButton", "Dialog/CancelButton", "Tabs/Skill" }) {
                tk2dUIItem item = Game.Find(S + path).GetComponent<tk2dUIItem>();
                item.Press();
                item.Release(true);
            }
            game.host.Wait(5);
            Assert.True(P.chargeTowerUnlocked[0]);
            Assert.Empty(Debug.errors);
        }
    }

    [Fact]
    public void PaidSkillUnlockThenChargesCostGoldenRabbits() {
        using (Game game = Open(true)) {
            game.host.Tap(S + "Tabs/Skill");
            // The paid unlock leaves 2 Freeze. Each further Freeze costs 15, so 15 rabbits buy the
            // third and leave 0.
            Assert.Equal("解锁成功！", Buy(game, "List/Skill/Freeze/Button", "UnlockSkillRMBButton"));
            Assert.Equal("Freeze", Sprite("List/Skill/Freeze/Button"));
            Assert.Equal("2", Text("List/Skill/Freeze/NumberBar/Number"));
            Assert.Equal("15", Text("BuySkillButton/Price"));
            Assert.Equal("金币兔不足", Buy(game, "BuySkillButton"));
            P.goldenRabbit = 15;
            Assert.Equal("购买成功！", Buy(game, "BuySkillButton"));
            Assert.Equal("3", Text("List/Skill/Freeze/NumberBar/Number"));
            Assert.Equal("0", Text("GoldenRabbitBar/Number"));
            Assert.Empty(Debug.errors);
        }
    }

    [Fact]
    public void UnlockAllAsksForAllSkillsUnlessCancelled() {
        using (Game game = Open(true)) {
            game.host.Tap(S + "Tabs/Skill");
            game.host.Tap(S + "UnlockAllSkillRMBButton");
            // After the unlock-all dialog is cancelled, the next single unlock asks for the
            // selected skill's goods, not the all-skills goods, and skillUnlocked[1] stays false.
            game.host.Tap(S + "Dialog/CancelButton");
            Buy(game, "UnlockSkillRMBButton");
            Assert.Equal("雷电技能", Goods);
            Assert.False(P.skillUnlocked[1]);
            Assert.Equal("解锁成功！", Buy(game, "List/Skill/Landmine/Button", "UnlockAllSkillRMBButton"));
            Assert.Equal("解锁所有技能", Goods);
            // After unlock-all, every entry of skillUnlocked must be true.
            Assert.All(P.skillUnlocked, Assert.True);
            Assert.Equal("Super", Sprite("List/Skill/Super/Button"));
            Assert.Empty(Debug.errors);
        }
    }

    [Fact]
    public void GiftPacksAreBoughtWithMoney() {
        using (Game game = Open(true)) {
            game.host.Tap(S + "Tabs/Gift");
            Assert.Equal("购买成功！", Buy(game, "BuyGiftRMBButton"));
            // The default gift sets 1000 rabbits and 140 bread. The skill gift, bought next, sets
            // 20 landmines.
            Assert.Equal("1000", Text("GoldenRabbitBar/Number"));
            Assert.Equal(140, P.bread);
            Assert.Equal("购买成功！", Buy(game, "List/Gift/Skill/Button", "BuyGiftRMBButton"));
            Assert.Equal("道具礼包", Goods);
            Assert.Equal(20, P.landmine);
            Assert.Empty(Debug.errors);
        }
    }

    [Fact]
    public void MaterialsAndPacksCostGoldenRabbits() {
        using (Game game = Open(false)) {
            game.host.Tap(S + "Tabs/Material");
            P.goldenRabbit = 640;
            // Starting from 640 rabbits: the key buy makes 5 keys, Package0 adds 5 more keys and
            // gives 240 milk, and the bread buy then fails. That leaves 2 rabbits, so 638 were
            // spent, and bread stays at 240.
            Assert.Equal("购买成功！", Buy(game, "List/Material/Key/Button", "BuyMaterialButton"));
            Assert.Equal("5", Text("List/Material/Key/NumberBar/Number"));
            Assert.Equal("购买成功！", Buy(game, "List/Material/Package0/Button", "BuyMaterialButton"));
            Assert.Equal("240", Text("List/Material/Milk/NumberBar/Number"));
            Assert.Equal("10", Text("List/Material/Key/NumberBar/Number"));
            Assert.Equal("金币兔不足", Buy(game, "List/Material/Bread/Button", "BuyMaterialButton"));
            Assert.Equal("2", Text("GoldenRabbitBar/Number"));
            Assert.Equal(240, P.bread);
            Assert.Empty(Debug.errors);
        }
    }

    [Fact]
    public void GoldenRabbitPageTopsUpWithMoneyOnAnyTab() {
        using (Game game = Open(true)) {
            // The Add button opens the top-up page. Extra buys 360 rabbits with money and must not
            // unlock chargeTowerUnlocked[0]. Escape then leaves the shop without the quit confirm.
            game.host.Tap(S + "GoldenRabbitBar/Add");
            Assert.Equal("购买成功！", Buy(game, "GoldenRabbitPage/Extra"));
            Assert.Equal("360兔子", Goods);
            Assert.Equal("360", Text("GoldenRabbitBar/Number"));
            Assert.False(P.chargeTowerUnlocked[0]);
            game.host.Tap(S + "GoldenRabbitPage/Close");
            Assert.Null(Game.Find(S + "GoldenRabbitPage"));
            game.host.Key("Escape");
            Assert.Null(Game.Find("ShopUI(Clone)"));
            Assert.Null(Game.Find("homeUI(Clone)/QuitConfirm"));
            Assert.Empty(Debug.errors);
        }
    }
}
