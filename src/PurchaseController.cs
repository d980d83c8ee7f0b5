/*
 * Starts paid purchases through AndroidTool and applies their results to the shared player
 * profile. Each public Unlock or Buy method passes PayHotGame four things: this GameObject's name,
 * the name of a matching ResultHandler method in this class, a numeric string and a label. The
 * method returns right away without a result. The matching handler takes one string and treats
 * exactly "0" as success. Only on success does it change the profile reached through
 * UIMidlt.myMidlt.getProfile() and save it. Whatever the outcome, the handler then looks up open
 * screens by GameObject name and passes them the boolean so they can update.
 */
using UnityEngine;

/// <summary>
/// As a MonoBehaviour this must sit on a GameObject, and gameObject.name is read at each call, so
/// renaming that object changes what every purchase passes to PayHotGame.
/// </summary>
public class PurchaseController : MonoBehaviour
{
    /// <summary>
    /// Each starter is tied to its handler only by a string literal. The second argument must equal
    /// a public method name below exactly, so renaming a handler without changing this string
    /// breaks the pairing, and the compiler will not catch it.
    /// </summary>
    public void UnlockChallenge()
    {
        AndroidTool.Instance.PayHotGame(gameObject.name, "UnlockChallengeResultHandler", "10", "挑战模式");
    }

    public void UnlockMinute()
    {
        AndroidTool.Instance.PayHotGame(gameObject.name, "UnlockMinuteResultHandler", "10", "时间模式");
    }

    /// <summary>
    /// The five level starters pass the same numeric string and differ only in handler and label.
    /// Their handlers write levelProgress[0][1] through [0][5] in this order.
    /// </summary>
    public void UnlockSnowfield()
    {
        AndroidTool.Instance.PayHotGame(gameObject.name, "UnlockSnowfieldResultHandler", "6", "雪原关卡");
    }

    public void UnlockVolcano()
    {
        AndroidTool.Instance.PayHotGame(gameObject.name, "UnlockVolcanoResultHandler", "6", "火山关卡");
    }

    public void UnlockDesert()
    {
        AndroidTool.Instance.PayHotGame(gameObject.name, "UnlockDesertResultHandler", "6", "沙漠关卡");
    }

    public void UnlockSeabed()
    {
        AndroidTool.Instance.PayHotGame(gameObject.name, "UnlockSeabedResultHandler", "6", "海底关卡");
    }

    public void UnlockSwamp()
    {
        AndroidTool.Instance.PayHotGame(gameObject.name, "UnlockSwampResultHandler", "6", "沼泽关卡");
    }

    /// <summary>
    /// The five single-skill starters map to skillUnlocked indices 0 to 4, in the order Thunder,
    /// Landmine, Freeze, Shackles, Super, as set in their handlers.
    /// </summary>
    public void UnlockThunder()
    {
        AndroidTool.Instance.PayHotGame(gameObject.name, "UnlockThunderResultHandler", "4", "雷电技能");
    }

    public void UnlockLandmine()
    {
        AndroidTool.Instance.PayHotGame(gameObject.name, "UnlockLandmineResultHandler", "4", "地雷技能");
    }

    public void UnlockFreeze()
    {
        AndroidTool.Instance.PayHotGame(gameObject.name, "UnlockFreezeResultHandler", "4", "冰冻技能");
    }

    public void UnlockShackles()
    {
        AndroidTool.Instance.PayHotGame(gameObject.name, "UnlockShacklesResultHandler", "4", "减速技能");
    }

    public void UnlockSuper()
    {
        AndroidTool.Instance.PayHotGame(gameObject.name, "UnlockSuperResultHandler", "4", "极限攻击技能");
    }

    /// <summary>
    /// Pairs with a handler that sets every skill flag up to skillCount instead of a single index.
    /// </summary>
    public void UnlockAllSkill()
    {
        AndroidTool.Instance.PayHotGame(gameObject.name, "UnlockAllSkillResultHandler", "10", "解锁所有技能");
    }

    /// <summary>
    /// Tower starters map to chargeTowerUnlocked indices 0 to 5 in declaration order, RedBull first
    /// and CoinTree last.
    /// </summary>
    public void UnlockRedBull()
    {
        AndroidTool.Instance.PayHotGame(gameObject.name, "UnlockRedBullResultHandler", "4", "红牛炮塔");
    }

    public void UnlockBattery()
    {
        AndroidTool.Instance.PayHotGame(gameObject.name, "UnlockBatteryResultHandler", "4", "电池炮塔");
    }

    public void UnlockLaser()
    {
        AndroidTool.Instance.PayHotGame(gameObject.name, "UnlockLaserResultHandler", "4", "激光炮塔");
    }

    public void UnlockBoomerangLauncher()
    {
        AndroidTool.Instance.PayHotGame(gameObject.name, "UnlockBoomerangLauncherResultHandler", "4", "回旋镖炮塔");
    }

    public void UnlockGenerator()
    {
        AndroidTool.Instance.PayHotGame(gameObject.name, "UnlockGeneratorResultHandler", "4", "发电机炮塔");
    }

    public void UnlockCoinTree()
    {
        AndroidTool.Instance.PayHotGame(gameObject.name, "UnlockCoinTreeResultHandler", "4", "摇钱树炮塔");
    }

    /// <summary>
    /// The daily handler is the only one that notifies both the shop and the home screen.
    /// </summary>
    public void BuyDaily()
    {
        AndroidTool.Instance.PayHotGame(gameObject.name, "BuyDailyResultHandler", "15", "每日礼包");
    }

    public void BuySkill()
    {
        AndroidTool.Instance.PayHotGame(gameObject.name, "BuySkillResultHandler", "6", "道具礼包");
    }

    /// <summary>
    /// The four GoldenRabbit packs differ only in the amount their handlers add: 40, 85, 180 and
    /// 360.
    /// </summary>
    public void BuyGoldenRabbitSmall()
    {
        AndroidTool.Instance.PayHotGame(gameObject.name, "BuyGoldenRabbitSmallResultHandler", "2", "40兔子");
    }

    public void BuyGoldenRabbitMiddle()
    {
        AndroidTool.Instance.PayHotGame(gameObject.name, "BuyGoldenRabbitMiddleResultHandler", "4", "85兔子");
    }

    public void BuyGoldenRabbitLarge()
    {
        AndroidTool.Instance.PayHotGame(gameObject.name, "BuyGoldenRabbitLargeResultHandler", "8", "180兔子");
    }

    public void BuyGoldenRabbitExtra()
    {
        AndroidTool.Instance.PayHotGame(gameObject.name, "BuyGoldenRabbitExtraResultHandler", "15", "360兔子");
    }

    /// <summary>
    /// The revive handler changes no profile field; only the battle screen acts on its result.
    /// </summary>
    public void BuyRevive()
    {
        AndroidTool.Instance.PayHotGame(gameObject.name, "BuyReviveResultHandler", "2", "复活游戏");
    }

    /// <summary>
    /// Only the exact string "0" counts as success. Any other value, null included, skips the
    /// grants and the save, but the home screen is still told so it can react to the failure.
    /// </summary>
    public void UnlockChallengeResultHandler(string result)
    {
        bool success = false;
        if (result == "0")
        {
            success = true;
            // Setting levelProgress[1][0] to 1 marks the first entry of row 1 as open. The grants
            // below add to existing totals, so a profile holding 300 goldenRabbit ends with 500.
            UIMidlt.myMidlt.getProfile().levelProgress[1][0]=1;
            UIMidlt.myMidlt.getProfile().goldenRabbit += 200;
            UIMidlt.myMidlt.getProfile().bread += 50;
            UIMidlt.myMidlt.getProfile().milk += 50;
            UIMidlt.myMidlt.getProfile().key += 4;
            // SaveAll comes after every field change, so the save sees the whole grant at once.
            UIMidlt.myMidlt.getProfile().SaveAll();
        }
        // GameObject.Find matches by name and returns only active objects, and "(Clone)" is the
        // suffix Unity gives to instantiated copies. If that screen is not open, the notice is
        // dropped while the profile change stands.
        GameObject homectl = GameObject.Find("homeUI(Clone)");
        if (homectl != null)
        {
            homecontral contral = homectl.GetComponent<homecontral>();
            contral.OnBuyResult(success);
        }
    }

    /// <summary>
    /// Same flow as the challenge handler, but it opens levelProgress[2][0] and grants the same
    /// 200, 50, 50 and 4 bundle.
    /// </summary>
    public void UnlockMinuteResultHandler(string result)
    {
        bool success = false;
        if (result == "0")
        {
            success = true;
            UIMidlt.myMidlt.getProfile().levelProgress[2][0] = 1;
            UIMidlt.myMidlt.getProfile().goldenRabbit += 200;
            UIMidlt.myMidlt.getProfile().bread += 50;
            UIMidlt.myMidlt.getProfile().milk += 50;
            UIMidlt.myMidlt.getProfile().key += 4;
            UIMidlt.myMidlt.getProfile().SaveAll();
        }
        GameObject homectl = GameObject.Find("homeUI(Clone)");
        if (homectl != null)
        {
            homecontral contral = homectl.GetComponent<homecontral>();
            contral.OnBuyResult(success);
        }
    }

    /// <summary>
    /// Level handlers open an entry in row 0 of levelProgress, index 1 here. They grant a smaller
    /// bundle of 25 bread, 25 milk and 2 key with no goldenRabbit, and report to the themUI screen
    /// instead of home.
    /// </summary>
    public void UnlockSnowfieldResultHandler(string result)
    {
        bool success = false;
        if (result == "0")
        {
            success = true;
            UIMidlt.myMidlt.getProfile().levelProgress[0][1] = 1;
            UIMidlt.myMidlt.getProfile().bread += 25;
            UIMidlt.myMidlt.getProfile().milk += 25;
            UIMidlt.myMidlt.getProfile().key += 2;
            UIMidlt.myMidlt.getProfile().SaveAll();
        }
        // When the theme screen is not open, success is shown nowhere, but the level stays
        // unlocked in the saved profile.
        GameObject thmectl = GameObject.Find("themUI(Clone)");
        if (thmectl != null)
        {
            themscontral contral = thmectl.GetComponent<themscontral>();
            contral.OnBuyResult(success);
        }
    }

    /// <summary>
    /// Opens levelProgress[0][2] with the same 25, 25 and 2 grant and reports to the theme screen.
    /// </summary>
    public void UnlockVolcanoResultHandler(string result)
    {
        bool success = false;
        if (result == "0")
        {
            success = true;
            UIMidlt.myMidlt.getProfile().levelProgress[0][2] = 1;
            UIMidlt.myMidlt.getProfile().bread += 25;
            UIMidlt.myMidlt.getProfile().milk += 25;
            UIMidlt.myMidlt.getProfile().key += 2;
            UIMidlt.myMidlt.getProfile().SaveAll();
        }
        GameObject thmectl = GameObject.Find("themUI(Clone)");
        if (thmectl != null)
        {
            themscontral contral = thmectl.GetComponent<themscontral>();
            contral.OnBuyResult(success);
        }
    }

    /// <summary>
    /// Opens levelProgress[0][3] with the same grant as the other level handlers.
    /// </summary>
    public void UnlockDesertResultHandler(string result)
    {
        bool success = false;
        if (result == "0")
        {
            success = true;
            UIMidlt.myMidlt.getProfile().levelProgress[0][3] = 1;
            UIMidlt.myMidlt.getProfile().bread += 25;
            UIMidlt.myMidlt.getProfile().milk += 25;
            UIMidlt.myMidlt.getProfile().key += 2;
            UIMidlt.myMidlt.getProfile().SaveAll();
        }
        GameObject thmectl = GameObject.Find("themUI(Clone)");
        if (thmectl != null)
        {
            themscontral contral = thmectl.GetComponent<themscontral>();
            contral.OnBuyResult(success);
        }
    }

    /// <summary>
    /// Opens levelProgress[0][4] with the same grant as the other level handlers.
    /// </summary>
    public void UnlockSeabedResultHandler(string result)
    {
        bool success = false;
        if (result == "0")
        {
            success = true;
            UIMidlt.myMidlt.getProfile().levelProgress[0][4] = 1;
            UIMidlt.myMidlt.getProfile().bread += 25;
            UIMidlt.myMidlt.getProfile().milk += 25;
            UIMidlt.myMidlt.getProfile().key += 2;
            UIMidlt.myMidlt.getProfile().SaveAll();
        }
        GameObject thmectl = GameObject.Find("themUI(Clone)");
        if (thmectl != null)
        {
            themscontral contral = thmectl.GetComponent<themscontral>();
            contral.OnBuyResult(success);
        }
    }

    /// <summary>
    /// Opens levelProgress[0][5], the highest index in row 0 that this class sets.
    /// </summary>
    public void UnlockSwampResultHandler(string result)
    {
        bool success = false;
        if (result == "0")
        {
            success = true;
            UIMidlt.myMidlt.getProfile().levelProgress[0][5] = 1;
            UIMidlt.myMidlt.getProfile().bread += 25;
            UIMidlt.myMidlt.getProfile().milk += 25;
            UIMidlt.myMidlt.getProfile().key += 2;
            UIMidlt.myMidlt.getProfile().SaveAll();
        }
        GameObject thmectl = GameObject.Find("themUI(Clone)");
        if (thmectl != null)
        {
            themscontral contral = thmectl.GetComponent<themscontral>();
            contral.OnBuyResult(success);
        }
    }

    /// <summary>
    /// Marks skillUnlocked[0], adds one thunder, then saves with SaveItem rather than SaveAll. Both
    /// the battle screen and the shop are notified, each only if it is currently found.
    /// </summary>
    public void UnlockThunderResultHandler(string result)
    {
        bool success = false;
        if (result == "0")
        {
            success = true;
            UIMidlt.myMidlt.getProfile().skillUnlocked[0]=true;
            // Thunder rises by one, while the other single-skill handlers add three or two of
            // their item.
            UIMidlt.myMidlt.getProfile().thunder++;
            UIMidlt.myMidlt.getProfile().SaveItem();
        }
        GameObject bgm = GameObject.Find("BattleMain");
        if (bgm != null)
        {
            BattleUIController bgmCtl = bgm.GetComponent<BattleUIController>();
            bgmCtl.OnSkillUnlockResult(success);
        }
        GameObject shop = GameObject.Find("ShopUI(Clone)");
        if (shop != null)
        {
            ShopControl ctl = shop.GetComponent<ShopControl>();
            ctl.OnSkillUnlockResult(success);
        }
    }

    /// <summary>
    /// Sets index 1 and adds three landmines, the same count the all-skill handler gives.
    /// </summary>
    public void UnlockLandmineResultHandler(string result)
    {
        bool success = false;
        if (result == "0")
        {
            success = true;
            UIMidlt.myMidlt.getProfile().skillUnlocked[1] = true;
            UIMidlt.myMidlt.getProfile().landmine+=3;
            UIMidlt.myMidlt.getProfile().SaveItem();
        }
        GameObject bgm = GameObject.Find("BattleMain");
        if (bgm != null)
        {
            BattleUIController bgmCtl = bgm.GetComponent<BattleUIController>();
            bgmCtl.OnSkillUnlockResult(success);
        }
        GameObject shop = GameObject.Find("ShopUI(Clone)");
        if (shop != null)
        {
            ShopControl ctl = shop.GetComponent<ShopControl>();
            ctl.OnSkillUnlockResult(success);
        }
    }

    /// <summary>
    /// Sets index 2 and adds two freeze.
    /// </summary>
    public void UnlockFreezeResultHandler(string result)
    {
        bool success = false;
        if (result == "0")
        {
            success = true;
            UIMidlt.myMidlt.getProfile().skillUnlocked[2] = true;
            UIMidlt.myMidlt.getProfile().freeze+=2;
            UIMidlt.myMidlt.getProfile().SaveItem();
        }
        GameObject bgm = GameObject.Find("BattleMain");
        if (bgm != null)
        {
            BattleUIController bgmCtl = bgm.GetComponent<BattleUIController>();
            bgmCtl.OnSkillUnlockResult(success);
        }
        GameObject shop = GameObject.Find("ShopUI(Clone)");
        if (shop != null)
        {
            ShopControl ctl = shop.GetComponent<ShopControl>();
            ctl.OnSkillUnlockResult(success);
        }
    }

    /// <summary>
    /// Sets index 3 and adds two shackles.
    /// </summary>
    public void UnlockShacklesResultHandler(string result)
    {
        bool success = false;
        if (result == "0")
        {
            success = true;
            UIMidlt.myMidlt.getProfile().skillUnlocked[3] = true;
            UIMidlt.myMidlt.getProfile().shackles+=2;
            UIMidlt.myMidlt.getProfile().SaveItem();
        }
        GameObject bgm = GameObject.Find("BattleMain");
        if (bgm != null)
        {
            BattleUIController bgmCtl = bgm.GetComponent<BattleUIController>();
            bgmCtl.OnSkillUnlockResult(success);
        }
        GameObject shop = GameObject.Find("ShopUI(Clone)");
        if (shop != null)
        {
            ShopControl ctl = shop.GetComponent<ShopControl>();
            ctl.OnSkillUnlockResult(success);
        }
    }

    /// <summary>
    /// Sets index 4 and adds two super, then reports to the same two screens as the other skill
    /// handlers.
    /// </summary>
    public void UnlockSuperResultHandler(string result)
    {
        bool success = false;
        if (result == "0")
        {
            success = true;
            UIMidlt.myMidlt.getProfile().skillUnlocked[4] = true;
            UIMidlt.myMidlt.getProfile().super+=2;
            UIMidlt.myMidlt.getProfile().SaveItem();
        }
        GameObject bgm = GameObject.Find("BattleMain");
        if (bgm != null)
        {
            BattleUIController bgmCtl = bgm.GetComponent<BattleUIController>();
            bgmCtl.OnSkillUnlockResult(success);
        }
        GameObject shop = GameObject.Find("ShopUI(Clone)");
        if (shop != null)
        {
            ShopControl ctl = shop.GetComponent<ShopControl>();
            ctl.OnSkillUnlockResult(success);
        }
    }

    /// <summary>
    /// The item amounts match the five single handlers combined: 1 thunder, 3 landmine and 2 each
    /// of freeze, shackles and super. One purchase here thus equals buying each skill once.
    /// </summary>
    public void UnlockAllSkillResultHandler(string result)
    {
        bool success = false;
        if (result == "0")
        {
            success = true;
            // The loop bound is UIMidlt.myMidlt.skillCount, not the array length, so skillUnlocked
            // must hold at least that many entries. With skillCount 5 it sets indices 0 to 4.
            for(int i=0;i<UIMidlt.myMidlt.skillCount;i++)
            {
                UIMidlt.myMidlt.getProfile().skillUnlocked[i] = true;
            }
            UIMidlt.myMidlt.getProfile().thunder+=1;
            UIMidlt.myMidlt.getProfile().landmine+=3;
            UIMidlt.myMidlt.getProfile().freeze+=2;
            UIMidlt.myMidlt.getProfile().shackles+=2;
            UIMidlt.myMidlt.getProfile().super+=2;
            UIMidlt.myMidlt.getProfile().SaveItem();
        }
        // Only the shop is notified; this handler does not look up the battle screen.
        GameObject shop = GameObject.Find("ShopUI(Clone)");
        if (shop != null)
        {
            ShopControl ctl = shop.GetComponent<ShopControl>();
            ctl.OnSkillUnlockResult(success);
        }
    }

    /// <summary>
    /// Tower handlers flip one chargeTowerUnlocked flag, index 0 here, and save with SaveItem. They
    /// grant no items and report through OnTowerUnlockResult.
    /// </summary>
    public void UnlockRedBullResultHandler(string result)
    {
        bool success = false;
        if (result == "0")
        {
            success = true;
			UIMidlt.myMidlt.getProfile().chargeTowerUnlocked[0]=true;
            UIMidlt.myMidlt.getProfile().SaveItem();
        }
        GameObject shop = GameObject.Find("ShopUI(Clone)");
        if (shop != null)
        {
            ShopControl ctl = shop.GetComponent<ShopControl>();
            ctl.OnTowerUnlockResult(success);
        }
    }

    /// <summary>
    /// Sets chargeTowerUnlocked[1].
    /// </summary>
    public void UnlockBatteryResultHandler(string result)
    {
        bool success = false;
        if (result == "0")
        {
            success = true;
            UIMidlt.myMidlt.getProfile().chargeTowerUnlocked[1]=true;
            UIMidlt.myMidlt.getProfile().SaveItem();
        }
        GameObject shop = GameObject.Find("ShopUI(Clone)");
        if (shop != null)
        {
            ShopControl ctl = shop.GetComponent<ShopControl>();
            ctl.OnTowerUnlockResult(success);
        }
    }

    /// <summary>
    /// Sets chargeTowerUnlocked[2].
    /// </summary>
    public void UnlockLaserResultHandler(string result)
    {
        bool success = false;
        if (result == "0")
        {
            success = true;
            UIMidlt.myMidlt.getProfile().chargeTowerUnlocked[2]=true;
            UIMidlt.myMidlt.getProfile().SaveItem();
        }
        GameObject shop = GameObject.Find("ShopUI(Clone)");
        if (shop != null)
        {
            ShopControl ctl = shop.GetComponent<ShopControl>();
            ctl.OnTowerUnlockResult(success);
        }
    }

    /// <summary>
    /// Sets chargeTowerUnlocked[3].
    /// </summary>
    public void UnlockBoomerangLauncherResultHandler(string result)
    {
        bool success = false;
        if (result == "0")
        {
            success = true;
            UIMidlt.myMidlt.getProfile().chargeTowerUnlocked[3]=true;
            UIMidlt.myMidlt.getProfile().SaveItem();
        }
        GameObject shop = GameObject.Find("ShopUI(Clone)");
        if (shop != null)
        {
            ShopControl ctl = shop.GetComponent<ShopControl>();
            ctl.OnTowerUnlockResult(success);
        }
    }

    /// <summary>
    /// Sets chargeTowerUnlocked[4].
    /// </summary>
    public void UnlockGeneratorResultHandler(string result)
    {
        bool success = false;
        if (result == "0")
        {
            success = true;
            UIMidlt.myMidlt.getProfile().chargeTowerUnlocked[4]=true;
            UIMidlt.myMidlt.getProfile().SaveItem();
        }
        GameObject shop = GameObject.Find("ShopUI(Clone)");
        if (shop != null)
        {
            ShopControl ctl = shop.GetComponent<ShopControl>();
            ctl.OnTowerUnlockResult(success);
        }
    }

    /// <summary>
    /// Sets chargeTowerUnlocked[5], the highest tower index this class writes.
    /// </summary>
    public void UnlockCoinTreeResultHandler(string result)
    {
        bool success = false;
        if (result == "0")
        {
            success = true;
            UIMidlt.myMidlt.getProfile().chargeTowerUnlocked[5]=true;
            UIMidlt.myMidlt.getProfile().SaveItem();
        }
        GameObject shop = GameObject.Find("ShopUI(Clone)");
        if (shop != null)
        {
            ShopControl ctl = shop.GetComponent<ShopControl>();
            ctl.OnTowerUnlockResult(success);
        }
    }

    /// <summary>
    /// Grants 1000 goldenRabbit, 100 bread, 100 milk and 8 key. The mode and level bundles touch
    /// the same fields but save with SaveAll, while this one saves with SaveItem.
    /// </summary>
    public void BuyDailyResultHandler(string result)
    {
        bool success = false;
        if (result == "0")
        {
            success = true;
            UIMidlt.myMidlt.getProfile().goldenRabbit+=1000;
            UIMidlt.myMidlt.getProfile().bread+=100;
            UIMidlt.myMidlt.getProfile().milk+=100;
            UIMidlt.myMidlt.getProfile().key+=8;
            UIMidlt.myMidlt.getProfile().SaveItem();
        }
        // The shop and the home screen are looked up independently, so either may be absent and
        // the other still gets the result.
        GameObject shop = GameObject.Find("ShopUI(Clone)");
        if (shop != null)
        {
            ShopControl ctl = shop.GetComponent<ShopControl>();
            ctl.OnDailyBuyResult(success);
        }
        GameObject homectl = GameObject.Find("homeUI(Clone)");
        if (homectl != null)
        {
            homecontral contral = homectl.GetComponent<homecontral>();
            contral.OnBuyResult(success);
        }
    }

    /// <summary>
    /// Adds item stock only and leaves the skillUnlocked flags untouched. For example, a landmine
    /// count of 3 becomes 23.
    /// </summary>
    public void BuySkillResultHandler(string result)
    {
        bool success = false;
        if (result == "0")
        {
            success = true;
            UIMidlt.myMidlt.getProfile().thunder+=5;
            UIMidlt.myMidlt.getProfile().landmine+=20;
            UIMidlt.myMidlt.getProfile().freeze+=10;
            UIMidlt.myMidlt.getProfile().shackles+=10;
            UIMidlt.myMidlt.getProfile().super+=10;
            UIMidlt.myMidlt.getProfile().SaveItem();
        }
        GameObject shop = GameObject.Find("ShopUI(Clone)");
        if (shop != null)
        {
            ShopControl ctl = shop.GetComponent<ShopControl>();
            ctl.OnSkillBuyResult(success);
        }
    }

    /// <summary>
    /// Adds 40 goldenRabbit, so a balance of 10 becomes 50, then reports through
    /// OnGoldenRabbitBuyResult.
    /// </summary>
    public void BuyGoldenRabbitSmallResultHandler(string result)
    {
        bool success = false;
        if (result == "0")
        {
            success = true;
            UIMidlt.myMidlt.getProfile().goldenRabbit+=40;
            UIMidlt.myMidlt.getProfile().SaveItem();
        }
        GameObject shop = GameObject.Find("ShopUI(Clone)");
        if (shop != null)
        {
            ShopControl ctl = shop.GetComponent<ShopControl>();
            ctl.OnGoldenRabbitBuyResult(success);
        }
    }

    /// <summary>
    /// Same shape as the small pack with 85 added.
    /// </summary>
    public void BuyGoldenRabbitMiddleResultHandler(string result)
    {
        bool success = false;
        if (result == "0")
        {
            success = true;
            UIMidlt.myMidlt.getProfile().goldenRabbit+=85;
            UIMidlt.myMidlt.getProfile().SaveItem();
        }
        GameObject shop = GameObject.Find("ShopUI(Clone)");
        if (shop != null)
        {
            ShopControl ctl = shop.GetComponent<ShopControl>();
            ctl.OnGoldenRabbitBuyResult(success);
        }
    }

    /// <summary>
    /// Same shape with 180 added.
    /// </summary>
    public void BuyGoldenRabbitLargeResultHandler(string result)
    {
        bool success = false;
        if (result == "0")
        {
            success = true;
            UIMidlt.myMidlt.getProfile().goldenRabbit+=180;
            UIMidlt.myMidlt.getProfile().SaveItem();
        }
        GameObject shop = GameObject.Find("ShopUI(Clone)");
        if (shop != null)
        {
            ShopControl ctl = shop.GetComponent<ShopControl>();
            ctl.OnGoldenRabbitBuyResult(success);
        }
    }

    /// <summary>
    /// Same shape with 360 added, the largest of the four packs.
    /// </summary>
    public void BuyGoldenRabbitExtraResultHandler(string result)
    {
        bool success = false;
        if (result == "0")
        {
            success = true;
            UIMidlt.myMidlt.getProfile().goldenRabbit+=360;
            UIMidlt.myMidlt.getProfile().SaveItem();
        }
        GameObject shop = GameObject.Find("ShopUI(Clone)");
        if (shop != null)
        {
            ShopControl ctl = shop.GetComponent<ShopControl>();
            ctl.OnGoldenRabbitBuyResult(success);
        }
    }

    /// <summary>
    /// Success only sets the flag and nothing in the profile changes or is saved. The battle
    /// screen's OnReviveBuyResult is the only effect, and if BattleMain is not found the result
    /// does nothing.
    /// </summary>
    public void BuyReviveResultHandler(string result)
    {
        bool success = false;
        if (result == "0")
        {
            success = true;
        }
        GameObject bgm = GameObject.Find("BattleMain");
        if (bgm != null)
        {
            BattleUIController bgmCtl = bgm.GetComponent<BattleUIController>();
            bgmCtl.OnReviveBuyResult(success);
        }
    }
}
