/*
 * Keeps one global registry of scene objects, tk2d sprite data, prefabs and audio clips, so other
 * code can reach them through public static fields instead of searching for them again. Init runs
 * first: it caches the persistent Manager and Audios objects and loads the region map collections,
 * shared prefabs and every sound clip. InitBattle must run after the battle scene is loaded,
 * because it finds battle layers, the build-indicator grid, HUD bars and dialogs by name, then
 * loads the battle prefabs. ReloadMainMenu and ReloadBattle each reload only the collections and
 * clips that depend on the current screen or stage.
 */
using System.Collections.Generic;
using UnityEngine;

public class ResAndObj
{
    /// <summary>
    /// Set once in Init and kept across scene loads, so the reference stays valid after battle
    /// scenes are swapped in and out.
    /// </summary>
    public static Transform manager;
    public static Transform battleMain;
    /// <summary>
    /// Parent of the Background and Sound children cached below; like manager, it is kept across
    /// scene loads by Init.
    /// </summary>
    public static Transform audios;
    public static Transform backgroundAudio;
    public static Transform soundAudio;
    public static Transform uploadBar;
    public static Transform uploadBarRetryButton;
    public static Transform uploadBarCancelButton;
    public static Transform towerLayer;
    public static Transform bulletLayer;
    public static Transform enemyLayer;
    public static Transform frontEffectLayer;
    public static Transform backEffectLayer;
    public static Transform frontMapLayer;
    public static Transform backMapLayer;
    public static Transform roadLayer;
    public static Transform backgroundLayer;
    public static Transform bossLayer;
    public static Transform assistLayer;
    /// <summary>
    /// Indexed [x, y] with bounds Constant.Map_Size_X by Constant.Map_Size_Y; a cell holds null
    /// when the scene has no child with the matching BuildIndicator name.
    /// </summary>
    public static Transform[,] buildIndicators;
    public static Transform rangeIndicator;
    public static Transform lockOnIndicator;
    public static Transform invalidIndicator;
    public static Transform towerButtons;
    public static Transform HPBars;
    public static Transform lockOnButtons;
    public static Transform hintPanel;
    public static Transform buildMenu;
    public static Transform towerMenu;
    public static Transform landmineShadow;
    public static Transform flashes;
    public static Transform items;
    public static Transform pickUps;
    public static Transform centerObstacleClear;
    public static Transform centerFoxKingClear;
    public static Transform centerWhaleClear;
    public static Transform centerWorfKingClear;
    public static Transform centerLast;
    public static Transform speaks;
    public static Transform mask;
    public static Transform guide;
    public static Transform topBarGoldBar;
    public static Transform topBarWaveBar;
    public static Transform topBarWave;
    public static Transform topBarWaveNumber;
    public static Transform topBarLifeBar;
    public static Transform topBarTimeBar;
    public static Transform topBarSpeedButton;
    public static Transform topBarSpeedText;
    public static Transform topBarSpeedNumber;
    public static Transform topBarPauseButton;
    public static Transform skillBarMenu;
    public static Transform skillBarMenuBackground;
    public static Transform skillBarPopUp;
    public static Transform skillBarRetract;
    public static Transform skillBarThunder;
    public static Transform skillBarLandmine;
    public static Transform skillBarFreeze;
    public static Transform skillBarShackles;
    public static Transform skillBarSuper;
    public static Transform pauseDialog;
    public static Transform pauseDialogMode;
    public static Transform pauseDialogStage;
    public static Transform pauseDialogLevel;
    public static Transform confirmDialog;
    public static Transform confirmDialogUnlockButton;
    public static Transform confirmDialogCancelButton;
    public static Transform confirmDialogOkButton;
    public static Transform confirmDialogContent;
    /// <summary>
    /// The tower and bullet animations come from InitBattle; stageAnimation comes from ReloadBattle
    /// and changes with the stage.
    /// </summary>
    public static tk2dSpriteAnimation towerAnimation;
    public static tk2dSpriteAnimation bulletAnimation;
    public static tk2dSpriteAnimation stageAnimation;
    public static tk2dSpriteCollectionData towerCollection;
    public static tk2dSpriteCollectionData bulletCollection;
    public static tk2dSpriteCollectionData obstacleCollection;
    /// <summary>
    /// These two collections are loaded per stage by ReloadBattle, not by InitBattle.
    /// </summary>
    public static tk2dSpriteCollectionData stageEnemyCollection;
    public static tk2dSpriteCollectionData mapCollection;
    public static tk2dSpriteCollectionData stageMapCollection;
    public static tk2dSpriteCollectionData battleUICollection;
    /// <summary>
    /// The six region map collections are loaded by Init and ReloadMainMenu and set to null by
    /// InitBattle, so they can be null during a battle.
    /// </summary>
    public static tk2dSpriteCollectionData rainforestMapCollection;
    public static tk2dSpriteCollectionData snowfieldMapCollection;
    public static tk2dSpriteCollectionData volcanoMapCollection;
    public static tk2dSpriteCollectionData desertMapCollection;
    public static tk2dSpriteCollectionData seabedMapCollection;
    public static tk2dSpriteCollectionData swampMapCollection;
    public static GameObject uploadBarObj;
    public static GameObject entity;
    public static GameObject effect;
    public static GameObject rabbit;
    public static GameObject startPoint;
    public static GameObject road;
    public static GameObject portal;
    public static GameObject background;
    public static GameObject actionButton;
    public static GameObject towerButton;
    public static GameObject HPBar;
    public static GameObject bossHPBar;
    public static GameObject lockOnButton;
    public static GameObject upgradeHint;
    public static GameObject thunder;
    public static GameObject landmine;
    public static GameObject freeze;
    public static GameObject shackles;
    public static GameObject item;
    public static GameObject pickUp;
    public static GameObject flash;
    public static GameObject towerSelectItem;
    public static GameObject bossPart;
    public static GameObject speak;
    public static GameObject towerSelectDialog;
    public static GameObject guideFullMask;
    public static GameObject guideHollowMask;
    public static GameObject guideText;
    public static GameObject guideArraw;
    public static GameObject starPartical;
    public static AudioClip audioBGBoss;
    public static AudioClip audioBGStage;
    public static AudioClip audioBGLevel;
    public static AudioClip audioBGMenu;
    public static AudioClip audioBGRanking;
    public static AudioClip audioBack;
    public static AudioClip audioBomb;
    public static AudioClip audioBuild;
    public static AudioClip audioButton;
    public static AudioClip audioEnter;
    public static AudioClip audioEscape;
    public static AudioClip audioFailed;
    public static AudioClip audioIncubate;
    public static AudioClip audioInvalid;
    public static AudioClip audioLandmine;
    public static AudioClip audioLast;
    public static AudioClip audioLogo;
    public static AudioClip audioNext;
    public static AudioClip audioObstacleClear;
    public static AudioClip audioObstacleDie;
    public static AudioClip audioPickUp;
    public static AudioClip audioPurchase;
    public static AudioClip audioSell;
    public static AudioClip audioStar;
    public static AudioClip audioUpgrade;
    public static AudioClip audioVictory;
    /// <summary>
    /// Holds eleven entries, Enemy_A through Enemy_K, in that order, so index 0 is A and index 10
    /// is K; a missing clip still adds a null entry, which keeps the indexes aligned.
    /// </summary>
    public static List<AudioClip> audioEnemys;
    /// <summary>
    /// Keyed by the node names read from TowerData, with one clip per tower node.
    /// </summary>
    public static Dictionary<string, AudioClip> audioTowers;

    /// <summary>
    /// Startup loader that must run before the other methods, because it creates audioEnemys and
    /// audioTowers and caches the persistent objects that later scenes rely on.
    /// </summary>
    public static void Init()
    {
        manager = GameObject.Find("Manager").transform;
        // Marks the Manager object to survive scene loads; GameObject.Find returns null if Manager
        // is missing or inactive, and the .transform access on the line above then throws.
        Object.DontDestroyOnLoad(manager);
        audios = GameObject.Find("Audios").transform;
        // FindChild returns null when no child has this name, so a renamed child leaves the field
        // null without any error here.
        backgroundAudio = audios.FindChild("Background");
        soundAudio = audios.FindChild("Sound");
        Object.DontDestroyOnLoad(audios);

        // Passing the type makes Resources.Load return only an asset of that type; the as cast
        // yields null if the asset is absent.
        rainforestMapCollection = Resources.Load("RainforestMapCollection", typeof(tk2dSpriteCollectionData)) as tk2dSpriteCollectionData;
        snowfieldMapCollection = Resources.Load("SnowfieldMapCollection", typeof(tk2dSpriteCollectionData)) as tk2dSpriteCollectionData;
        volcanoMapCollection = Resources.Load("VolcanoMapCollection", typeof(tk2dSpriteCollectionData)) as tk2dSpriteCollectionData;
        desertMapCollection = Resources.Load("DesertMapCollection", typeof(tk2dSpriteCollectionData)) as tk2dSpriteCollectionData;
        seabedMapCollection = Resources.Load("SeabedMapCollection", typeof(tk2dSpriteCollectionData)) as tk2dSpriteCollectionData;
        swampMapCollection = Resources.Load("SwampMapCollection", typeof(tk2dSpriteCollectionData)) as tk2dSpriteCollectionData;
        
        // These prefabs are loaded only here, so they stay cached through battles, and InitBattle
        // never replaces them.
        background = Resources.Load("Background") as GameObject;
        road = Resources.Load("Road") as GameObject;
        uploadBarObj = Resources.Load("UploadBar") as GameObject;
        
        // The stage background clip is not loaded here; ReloadBattle picks it by stage name.
        audioBGBoss = Resources.Load("BG_Boss") as AudioClip;
        audioBGLevel = Resources.Load("BG_Level") as AudioClip;
        audioBGMenu = Resources.Load("BG_Menu") as AudioClip;
        audioBGRanking = Resources.Load("BG_Ranking") as AudioClip;

        audioBack = Resources.Load("Sound_Back") as AudioClip;
        audioBomb = Resources.Load("Sound_Bomb") as AudioClip;
        audioBuild = Resources.Load("Sound_Build") as AudioClip;
        audioButton = Resources.Load("Sound_Button") as AudioClip;
        audioEnter = Resources.Load("Sound_Enter") as AudioClip;
        audioEscape = Resources.Load("Sound_Escape") as AudioClip;
        audioFailed = Resources.Load("Sound_Failed") as AudioClip;
        audioIncubate = Resources.Load("Sound_Incubate") as AudioClip;
        audioInvalid = Resources.Load("Sound_Invalid") as AudioClip;
        audioLandmine = Resources.Load("Sound_Landmine") as AudioClip;
        audioLast = Resources.Load("Sound_Last") as AudioClip;
        audioLogo = Resources.Load("Sound_Logo") as AudioClip;
        audioNext = Resources.Load("Sound_Next") as AudioClip;
        audioObstacleClear = Resources.Load("Sound_ObstacleClear") as AudioClip;
        audioObstacleDie = Resources.Load("Sound_ObstacleDie") as AudioClip;
        audioPickUp = Resources.Load("Sound_PickUp") as AudioClip;
        audioPurchase = Resources.Load("Sound_Purchase") as AudioClip;
        audioSell = Resources.Load("Sound_Sell") as AudioClip;
        audioStar = Resources.Load("Sound_Star") as AudioClip;
        audioUpgrade = Resources.Load("Sound_Upgrade") as AudioClip;
        audioVictory = Resources.Load("Sound_Victory") as AudioClip;
        audioEnemys = new List<AudioClip>();
        // Loops over chars from 'A' to 'K' inclusive, which is eleven passes, and concatenation
        // appends the letter itself, giving "Enemy_A" through "Enemy_K".
        for (var i = 'A'; i <= 'K'; i++)
        {
            audioEnemys.Add(Resources.Load("Enemy_" + i) as AudioClip);
        }
        // Tower sounds are driven by the TowerData list, so adding a tower node there adds a
        // matching Tower_ clip lookup without code changes.
        var towerData = XmlReader.ReadFrom("TowerData");
        audioTowers = new Dictionary<string, AudioClip>();
        var towerNodes = towerData.ReadList(new string[0]);
        for (var i = 0; i < towerNodes.Count; i++)
        {
            var name = towerNodes[i].NodeName();
            // Dictionary.Add throws ArgumentException on a repeated key, so node names in
            // TowerData must be unique; a missing Tower_ clip is stored as a null value.
            audioTowers.Add(name, Resources.Load("Tower_" + name) as AudioClip);
        }
    }

    /// <summary>
    /// Restores the six region map collections that InitBattle sets to null, using the same loads
    /// as Init, so menu code can use them again after a battle.
    /// </summary>
    public static void ReloadMainMenu()
    {
        rainforestMapCollection = Resources.Load("RainforestMapCollection", typeof(tk2dSpriteCollectionData)) as tk2dSpriteCollectionData;
        snowfieldMapCollection = Resources.Load("SnowfieldMapCollection", typeof(tk2dSpriteCollectionData)) as tk2dSpriteCollectionData;
        volcanoMapCollection = Resources.Load("VolcanoMapCollection", typeof(tk2dSpriteCollectionData)) as tk2dSpriteCollectionData;
        desertMapCollection = Resources.Load("DesertMapCollection", typeof(tk2dSpriteCollectionData)) as tk2dSpriteCollectionData;
        seabedMapCollection = Resources.Load("SeabedMapCollection", typeof(tk2dSpriteCollectionData)) as tk2dSpriteCollectionData;
        swampMapCollection = Resources.Load("SwampMapCollection", typeof(tk2dSpriteCollectionData)) as tk2dSpriteCollectionData;
    }

    /// <summary>
    /// Must run once the battle scene is active, because every GameObject.Find here only sees
    /// active objects in loaded scenes, and a missing name throws on .transform.
    /// </summary>
    public static void InitBattle()
    {
        battleMain = GameObject.Find("BattleMain").transform;
        towerLayer = GameObject.Find("TowerLayer").transform;
        bulletLayer = GameObject.Find("BulletLayer").transform;
        enemyLayer = GameObject.Find("EnemyLayer").transform;
        frontEffectLayer = GameObject.Find("FrontEffectLayer").transform;
        backEffectLayer = GameObject.Find("BackEffectLayer").transform;
        frontMapLayer = GameObject.Find("FrontMapLayer").transform;
        backMapLayer = GameObject.Find("BackMapLayer").transform;
        roadLayer = GameObject.Find("RoadLayer").transform;
        backgroundLayer = GameObject.Find("BackgroundLayer").transform;
        bossLayer = GameObject.Find("BossLayer").transform;
        assistLayer = GameObject.Find("AssistLayer").transform;
        // Allocates a new grid on each call, so indicators cached from a previous battle scene are
        // dropped instead of reused.
        buildIndicators = new Transform[Constant.Map_Size_X, Constant.Map_Size_Y];
        var buildIndicatorsParent = GameObject.Find("BuildIndicators").transform;
        for (var i = 0; i < Constant.Map_Size_X; i++)
        {
            for (var j = 0; j < Constant.Map_Size_Y; j++)
            {
                // Builds a zero-padded name from the column and row; for i = 3, j = 7: "7" becomes
                // "07", then "307", which is padded to "0307", giving "BuildIndicator0307".
                var name = j + string.Empty;
                if (name.Length <= 1)
                {
                    name = "0" + name;
                }
                // For i = 12, j = 15 the text is "1215", which is four characters, so no padding
                // is added; the name stays four digits only while both indexes are below 100.
                name = i + name;
                if (name.Length <= 3)
                {
                    name = "0" + name;
                }
                name = "BuildIndicator" + name;
                // Searches only the direct children of BuildIndicators, so the indicators must sit
                // straight under that parent.
                buildIndicators[i, j] = buildIndicatorsParent.FindChild(name);
            }
        }
        rangeIndicator = GameObject.Find("RangeIndicator").transform;
        lockOnIndicator = GameObject.Find("LockOnIndicator").transform;
        invalidIndicator = GameObject.Find("InvalidIndicator").transform;
        towerButtons = GameObject.Find("TowerButtons").transform;
        HPBars = GameObject.Find("HPBars").transform;
        lockOnButtons = GameObject.Find("LockOnButtons").transform;
        hintPanel = GameObject.Find("HintPanel").transform;
        buildMenu = GameObject.Find("BuildMenu").transform;
        towerMenu = GameObject.Find("TowerMenu").transform;
        landmineShadow = GameObject.Find("LandmineShadow").transform;
        flashes = GameObject.Find("Flashes").transform;
        items = GameObject.Find("Items").transform;
        pickUps = GameObject.Find("PickUps").transform;
        centerObstacleClear = GameObject.Find("ObstacleClear").transform;
        centerFoxKingClear = GameObject.Find("FoxKingClear").transform;
        centerWhaleClear = GameObject.Find("WhaleClear").transform;
        centerWorfKingClear = GameObject.Find("WorfKingClear").transform;
        centerLast = GameObject.Find("Last").transform;
        speaks = GameObject.Find("Speaks").transform;
        mask = GameObject.Find("Mask").transform;
        guide = GameObject.Find("Guide").transform;

        var topBar = GameObject.Find("TopBar").transform;
        topBarGoldBar = topBar.FindChild("GoldBar");
        topBarWaveBar = topBar.FindChild("WaveBar");
        topBarWave = topBarWaveBar.FindChild("Wave");
        topBarWaveNumber = topBarWaveBar.FindChild("WaveNumber");
        // Calling .transform on a Transform returns the same Transform, so this line works like
        // the plain FindChild calls around it.
        topBarLifeBar = topBar.FindChild("LifeBar").transform;
        topBarTimeBar = topBar.FindChild("TimeBar").transform;
        // A slash path makes FindChild descend through SpeedBar to its child, so a null result at
        // any level yields null.
        topBarSpeedButton = topBar.FindChild("SpeedBar/SpeedButton");
        topBarSpeedText = topBar.FindChild("SpeedBar/SpeedText");
        topBarSpeedNumber = topBar.FindChild("SpeedBar/SpeedText/SpeedNumber");
        topBarPauseButton = topBar.FindChild("PauseButton");
        // GameObject.Find with a path matches SkillBar, then its Menu child, and the inner PopUp
        // path needs the same nesting.
        skillBarMenu = GameObject.Find("SkillBar/Menu").transform;
        skillBarPopUp = GameObject.Find("SkillBar/PopUp/PopUp").transform;
        // Relies on skillBarMenu from two lines above, so this block must keep its order.
        skillBarMenuBackground = skillBarMenu.FindChild("Background").transform;
        skillBarRetract = skillBarMenu.FindChild("Retract");
        skillBarThunder = skillBarMenu.FindChild("Thunder");
        skillBarLandmine = skillBarMenu.FindChild("Landmine");
        skillBarFreeze = skillBarMenu.FindChild("Freeze");
        skillBarShackles = skillBarMenu.FindChild("Shackles");
        skillBarSuper = skillBarMenu.FindChild("Super");

        pauseDialog = GameObject.Find("PauseDialog").transform;
        // Each pause-dialog field points to the Content child inside its bar, not to the bar
        // itself.
        pauseDialogMode = pauseDialog.FindChild("ModeBar/Content");
        pauseDialogStage = pauseDialog.FindChild("StageBar/Content");
        pauseDialogLevel = pauseDialog.FindChild("LevelBar/Content");

        confirmDialog = GameObject.Find("ConfirmDialog").transform;
        confirmDialogCancelButton = confirmDialog.FindChild("CancelButton");
        confirmDialogOkButton = confirmDialog.FindChild("OkButton");
        confirmDialogUnlockButton = confirmDialog.FindChild("UnlockButton");
        confirmDialogContent = confirmDialog.FindChild("Content");

        // Drops the region map collections for the duration of the battle; ReloadMainMenu loads
        // them again, so menu code must not read them before that call.
        rainforestMapCollection = null;
        snowfieldMapCollection = null;
        volcanoMapCollection = null;
        desertMapCollection = null;
        seabedMapCollection = null;
        swampMapCollection = null;

        // Battle-wide sprite data and prefabs are loaded on every InitBattle call, while
        // stage-specific data is left to ReloadBattle.
        towerAnimation = Resources.Load("TowerAnimation", typeof(tk2dSpriteAnimation)) as tk2dSpriteAnimation;
        bulletAnimation = Resources.Load("BulletAnimation", typeof(tk2dSpriteAnimation)) as tk2dSpriteAnimation;
        towerCollection = Resources.Load("TowerCollection", typeof(tk2dSpriteCollectionData)) as tk2dSpriteCollectionData;
        bulletCollection = Resources.Load("BulletCollection", typeof(tk2dSpriteCollectionData)) as tk2dSpriteCollectionData;
        obstacleCollection = Resources.Load("ObstacleCollection", typeof(tk2dSpriteCollectionData)) as tk2dSpriteCollectionData;
        mapCollection = Resources.Load("MapCollection", typeof(tk2dSpriteCollectionData)) as tk2dSpriteCollectionData;
        battleUICollection = Resources.Load("BattleUICollection", typeof(tk2dSpriteCollectionData)) as tk2dSpriteCollectionData;
        entity = Resources.Load("Entity") as GameObject;
        effect = Resources.Load("Effect") as GameObject;
        rabbit = Resources.Load("Rabbit") as GameObject;
        startPoint = Resources.Load("StartPoint") as GameObject;
        portal = Resources.Load("Portal") as GameObject;
        actionButton = Resources.Load("ActionButton") as GameObject;
        towerButton = Resources.Load("TowerButton") as GameObject;
        HPBar = Resources.Load("HPBar") as GameObject;
        bossHPBar = Resources.Load("BossHPBar") as GameObject;
        lockOnButton = Resources.Load("LockOnButton") as GameObject;
        upgradeHint = Resources.Load("UpgradeHint") as GameObject;
        thunder = Resources.Load("Thunder") as GameObject;
        landmine = Resources.Load("Landmine") as GameObject;
        freeze = Resources.Load("Freeze") as GameObject;
        shackles = Resources.Load("Shackles") as GameObject;
        flash = Resources.Load("Flash") as GameObject;
        item = Resources.Load("Item") as GameObject;
        pickUp = Resources.Load("PickUp") as GameObject;
        towerSelectItem = Resources.Load("TowerSelectItem") as GameObject;
        bossPart = Resources.Load("BossPart") as GameObject;
        speak = Resources.Load("Speak") as GameObject;
        towerSelectDialog = Resources.Load("TowerSelectDialog") as GameObject;
        guideFullMask = Resources.Load("GuideFullMask") as GameObject;
        guideHollowMask = Resources.Load("GuideHollowMask") as GameObject;
        guideText = Resources.Load("GuideText") as GameObject;
        guideArraw = Resources.Load("GuideArraw") as GameObject;
        starPartical = Resources.Load("StarPartical") as GameObject;
    }

    /// <summary>
    /// Loads assets named after the current stage; for a stage value S, the names are
    /// "SMapCollection", "SEnemyCollection", "SAnimation" and "BG_S", and any missing one leaves
    /// its field null.
    /// </summary>
    public static void ReloadBattle()
    {
        var stage = GameManager.GetInstance().GetStage();
        stageMapCollection = Resources.Load(stage + "MapCollection", typeof(tk2dSpriteCollectionData)) as tk2dSpriteCollectionData;
        stageEnemyCollection = Resources.Load(stage + "EnemyCollection", typeof(tk2dSpriteCollectionData)) as tk2dSpriteCollectionData;
        stageAnimation = Resources.Load(stage + "Animation", typeof(tk2dSpriteAnimation)) as tk2dSpriteAnimation;
        // This is the only place audioBGStage is set, so it is null until ReloadBattle runs for
        // the first time.
        audioBGStage = Resources.Load("BG_" + stage) as AudioClip;
    }
}
