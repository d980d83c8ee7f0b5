/*
 * GameManager is a MonoBehaviour singleton. It loads the XML data, builds the board from routes
 * and, each fixed step, updates routes, enemies, obstacles, towers, bullets, bombs and the boss
 * before checking the waves or the minute clock. GameEntity gives every board entity a pooled
 * GameObject, a buff list and the pooled effect helpers. Enemy reads its stats from XML keyed by
 * class letter, stage and mode, adds itself to GameManager.enemys and walks its Route cell by
 * cell. On death or escape it calls back into GameManager for gold, score, items and lives. All
 * shared state goes through GameManager.GetInstance(), so Awake must have run before any entity is
 * built.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Xml;

/// <summary>
/// An enemy bound to one Route. The constructor reads its stats from enemyXml under key paths of
/// the form {field, class letter, stage, "Theme" or "Minute"}, places the enemy at the route's
/// start and adds it to GameManager.enemys. Each tick, Update runs its buffs, hit-point bar and
/// Walk. Letters above 'F' make an elite. 'S' also carries a speech bubble and stands still while a
/// line shows.
/// </summary>
public class Enemy : DamageableEntity {
    /// <summary>
    /// Running number of enemies built, added to each GameObject's name and used for its depth.
    /// SetUpLevel resets Route.count and Obstacle.count but not this one, so the numbers keep
    /// growing across waves and restarts.
    /// </summary>
    public static int count;
    protected char classification;
    protected float speed;
    /// <summary>
    /// Holds the walking speed while speed is 0 during a speech; Update copies it back when
    /// speakCounter reaches 0.
    /// </summary>
    protected float tempSpeed;
    protected int score;
    protected int penalty;
    protected bool elite;
    /// <summary>
    /// Index into eliteBoundary and into the columns of eliteSpeakStrings. It starts at 0 and only
    /// rises, as BeDamaged passes boundaries.
    /// </summary>
    protected int eliteState;
    /// <summary>
    /// Progress measure that starts at minus 128 per route cell and grows by the distance walked
    /// each tick. A 10-cell route starts at -1280, so enemies on shorter routes or further down
    /// theirs hold higher values.
    /// </summary>
    protected float priority;
    protected Route route;
    /// <summary>
    /// The cell last reached. Walk changes it in place by one cell on each arrival, keeping it
    /// equal to the route position at gridIndex.
    /// </summary>
    protected Integer2 grid;
    /// <summary>
    /// Direction of the current leg as a Constant.Direction_* value; Walk heads for route position
    /// gridIndex + 1 and reads the next direction on arrival.
    /// </summary>
    protected int direction;
    protected int gridIndex;
    /// <summary>
    /// True between two portals: the enemy walks hidden, cannot be hit through its collider or
    /// lock-on button, keeps its bar hidden and passes over landmines.
    /// </summary>
    protected bool underground;
    protected GameObject speak;
    /// <summary>
    /// Ticks left for the current speech line. Update counts it down, and once it has passed 0 it
    /// sits at -1 until BeDamaged starts another line.
    /// </summary>
    protected int speakCounter;

    /// <summary>
    /// The base call starts the enemy at Vector2.zero; the real position comes below from the
    /// route's start cell. An unknown mode logs and returns before any stat is read or the enemy is
    /// registered.
    /// </summary>
    public Enemy(char classification, string stage, int maxHitPoint, Route route) : base("Enemy", Vector2.zero) {

        DataDictionary dataDictionary = DataDictionary.GetInstance();
        XmlReader enemyXmlReader = GameManager.GetInstance().enemyXml;
        string classificationString = classification.ToString();
        int mode = GameManager.GetInstance().GetMode();
        string typeString = string.Empty;
        if (mode == Constant.Game_Mode_Theme || mode == Constant.Game_Mode_Challenge) {
            typeString = "Theme";
        } else if (mode == Constant.Game_Mode_Minute) {
            typeString = "Minute";
        } else {
            Debug.LogError("Invalid game mode: " + mode);
            return;
        }

        // Size is optional in the data. Without it, size keeps the value the base constructors
        // left; GameEntity sets 1.
        if (dataDictionary.IsFloatExist(enemyXmlReader, new string[] { "Size", classificationString, stage, typeString })) {
            size = dataDictionary.GetFloat(enemyXmlReader, new string[] { "Size", classificationString, stage, typeString });
        }
        type = dataDictionary.GetString(enemyXmlReader, new string[] { "Type", classificationString, stage, typeString });
        this.maxHitPoint = maxHitPoint;
        this.hitPoint = maxHitPoint;
        this.compensation = dataDictionary.GetInt(enemyXmlReader, new string[] { "Compensation", classificationString, stage, typeString });
        this.classification = classification;
        score = 0;
        penalty = 0;
        // Minute mode leaves score and penalty at 0, since only theme and challenge modes read
        // them. A missing Penalty node means one life lost per escape.
        if (mode == Constant.Game_Mode_Theme || mode == Constant.Game_Mode_Challenge) {
            score = dataDictionary.GetInt(enemyXmlReader, new string[] { "Score", classificationString, stage, typeString });
            penalty = 1;
            if (dataDictionary.IsIntExist(enemyXmlReader, new string[] { "Penalty", classificationString, stage, typeString })) {
                penalty = dataDictionary.GetInt(enemyXmlReader, new string[] { "Penalty", classificationString, stage, typeString });
            }
        }
        // Elite status comes from character order: 'G' and later letters, 'S' among them, are
        // elites, and 'A' to 'F' are ordinary.
        elite = classification > 'F';
        speed = dataDictionary.GetFloat(enemyXmlReader, new string[] { "Speed", classificationString, stage, typeString });
        // An 'S' enemy starts standing: its speed is parked in tempSpeed and speakCounter times
        // the first line, which Update ends.
        if (classification == 'S') {
            tempSpeed = speed;
            speed = 0f;
            speakCounter = Constant.Speak_Delay;
        }
        eliteState = 0;
        priority = -route.GetLength() * 128;
        this.route = route;
        grid = route.GetStartGrid();
        direction = route.GetDirection(0);
        gridIndex = 0;
        underground = false;

        /** name */
        gameObject.name = type + count++;
        /** 设置父物体 */
        gameObject.transform.parent = ResAndObj.enemyLayer;
        /** 位置设置 */
        Vector3 position = Map.GetPositionByGrid(route.GetStartGrid());
        // Elites sit at z -30, apart from the rest. Others get count × 0.0001 with count already
        // raised, so the 25th enemy built sits at 0.0025 and no two ordinary enemies share a
        // depth.
        if (elite) {
            position.z = -30;
        } else {
            position.z = count * 0.0001f;
        }
        gameObject.transform.localPosition = position;
        /** 大小设置 */
        if (mode == Constant.Game_Mode_Minute && classification >= 'G') {
            gameObject.transform.localScale = new Vector3(size * 1.5f, size * 1.5f, 1);
        } else {
            gameObject.transform.localScale = new Vector3(size, size, 1);
        }
        /** 贴图转向 */
        Transform textureTF = gameObject.transform.FindChild("Texture");
        // The texture faces left unturned; a right-facing start flips it 180° about y, and Walk
        // repeats this at each turn.
        if (direction == Constant.Direction_Right) {
            textureTF.localRotation = Quaternion.Euler(0, 180, 0);
        }
        /** 图 */
        tk2dSpriteAnimator spriteAnimator = textureTF.GetComponent<tk2dSpriteAnimator>();
        spriteAnimator.Library = ResAndObj.stageAnimation;
        // 'S' starts on its Stand clip to match its zero speed; Update switches it to Walk when
        // the first line ends.
        if (classification == 'S') {
            textureTF.GetComponent<tk2dSprite>().SetSprite(ResAndObj.stageEnemyCollection, type + "Stand00");
            spriteAnimator.Play(type + "Stand");
        } else {
            textureTF.GetComponent<tk2dSprite>().SetSprite(ResAndObj.stageEnemyCollection, type + "00");
            spriteAnimator.Play(type);
        }

        /** HPBar */
        hitPointBar.name = "HPBar (" + gameObject.name + ")";
        // The bar and the lock-on button both follow this enemy through FollowEntity. Elites get
        // the larger bar offset and a 200 by 200 button instead of 100 by 100.
        FollowEntity follow = hitPointBar.GetComponent<FollowEntity>();
        follow.target = this;
        if (elite) {
            follow.offset = new Vector3(0, Constant.Elite_HP_Bar_Offset, 0);
        } else {
            follow.offset = new Vector3(0, Constant.HP_Bar_Offset, 0);
        }
        follow.enable = true;
        /** LockOnButton */
        lockOnButton.name = "LockOnButton (" + gameObject.name + ")";
        if (elite) {
            lockOnButton.GetComponent<BoxCollider>().size = new Vector3(200, 200, 1);
        } else {
            lockOnButton.GetComponent<BoxCollider>().size = new Vector3(100, 100, 1);
        }
        follow = lockOnButton.GetComponent<FollowEntity>();
        follow.target = this;
        follow.enable = true;
        /** Speak */
        if (classification == 'S') {
            // Only 'S' gets a speech bubble, built from the speak prefab. It starts on column 0 of
            // its stage's lines and follows the enemy at a fixed offset.
            speak = UnityEngine.Object.Instantiate(ResAndObj.speak) as GameObject;
            speak.name = "Speak (" + gameObject.name + ")";
            speak.transform.parent = ResAndObj.speaks;
            tk2dTextMesh textMesh = speak.GetComponentInChildren<tk2dTextMesh>();
            textMesh.text = eliteSpeakStrings[GameManager.GetInstance().GetStageNumber(), 0];
            textMesh.Commit();
            FollowEntity followSpeak = speak.GetComponent<FollowEntity>();
            followSpeak.target = this;
            followSpeak.offset = new Vector3(300, 200, 30);
            followSpeak.speakShift = true;
        }

        /** Collider */
        float width = 0;
        // The impact rectangle is 64 units square for elites and 32 otherwise. It starts on the
        // spawn position, and Update moves it after each Walk.
        if (elite) {
            width = 64;
        } else {
            width = 32;
        }
        collider = new RectangleImpactor(gameObject.transform.localPosition, width, width);
        
        GameObject effect = GenerateEffect("EscapeSmoke", position, size, true);
        effect.name = effect.name + " (" + gameObject.name + ")";

        // GameManager.OnDamageableDestroy is where an enemy leaves this list again.
        GameManager.GetInstance().enemys.Add(this);
    }

    /// <summary>
    /// Hit-point percentages at which an 'S' speaks again, indexed by eliteState. For example, from
    /// state 0 a hit down to 75% passes 90 and 80 but not 60, so the state becomes 2.
    /// </summary>
    public static int[] eliteBoundary = { 90, 80, 60, 40, 20, 10, 0 };

    /// <summary>
    /// One row per stage number and seven columns, one per eliteState from 0 to 6; column 0 is
    /// shown at spawn. With six rows, an 'S' enemy needs a stage number from 0 to 5.
    /// </summary>
    public static string[,] eliteSpeakStrings = {
        { "我的蛋碎了一地，\n我要你以身相许\n来赔偿。", "我出生的时候\n你们还在冬眠吧？", "我才是这片土地的\n占有者！", "丛林狼告诉我\n你要来侵占领地。", "我是不会\n让你得逞的！", "我可能要\n休息一下。", "别得意，我吃饱了\n还会回来的。" },
        { "这么洁净的\n一片领地，为什么\n你们会到来。", "哼哼，有人就要\n看不到明天的\n太阳了。", "有什么遗言\n要说么？", "别害怕，\n你死后我就当你\n没来过。", "我不曾欺凌弱小，\n但是这是\n我的地盘。", "我随时可以消失，\n但我不会，\n我要抗争。", "请善待\n最后的净土。" },
        { "唯我独尊。", "天都奈何不了我。", "妈妈说\n待人要热情。", "我内心的炽热\n足以融化你。", "看看我这一身\n铜墙铁壁！", "我就快成功了。", "一步之遥，\n折戟沉沙。" },
        { "这么大的太阳\n真不愿意出来。", "老婆都\n不愿意抱我。", "你可以\n给我个拥抱吗？", "我只是路过，\n没有要伤害你。", "难道被他\n识破了么？", "绿洲？嗯？\n眼花了？", "怎么开始\n流汗了呢？" },
        { "这里是\n我们的世界。", "是不是被我强大的\n气场压得\n喘不过气？", "呼吸要均匀吆。", "准备一下\n办丧礼吧。", "路在哪？我尼玛\n怎么还没到。", "什么？鲸鱼大哥\n败下阵了？", "顶不住了，\n我也先走一步。" },
        { "忍无可忍了，\n我要为我的蛋\n讨个说法。", "我的蛋都被你\n弄碎了，我还要命\n干什么？", "我和你拼啦！", "都说我残暴，\n其实那只是\n我的外表。", "我曾经下决心\n要做个好人...", "我就这样带着\n遗憾离开了吗？", "我曾是那么\n坚强过。" }
    };

    /// <summary>
    /// Buffs count down before the hit-point check, so they run even on a dead enemy. After that
    /// the order is bar, Walk, collider, speech. Walk can destroy the enemy on an escape or a
    /// landmine, which nulls gameObject, hence the check before the collider moves.
    /// </summary>
    public override void Update() {
        DoBuffs();
        if (hitPoint <= 0) return;
        /** 生命值显示 */
        hitPointBar.GetComponent<ValueBarController>().Count();
        /** 移动 */
        Walk();
        /** 碰撞区域更新 */
        if (gameObject != null) {
            collider.SetPosition(gameObject.transform.localPosition);
        }
        /** Elite Speak */
        if (classification == 'S' && speakCounter >= 0) {
            // At 0 the line ends: speed returns from tempSpeed, the Walk clip plays and the bubble
            // hides. The counter then drops to -1, so this block stops running.
            if (speakCounter == 0) {
                speed = tempSpeed;
                gameObject.transform.FindChild("Texture").GetComponent<tk2dSpriteAnimator>().Play(type + "Walk");
                speak.SetActive(false);
            }
            speakCounter--;
        }
    }

    /// <summary>
    /// Rewards and clean-up for a kill: smoke only when above ground, then drops, the compensation
    /// as floating gold, the score, a random enemy sound and finally Destroy. Landmines, Thunder,
    /// Revive and bombs all reach this method, so each of them pays out.
    /// </summary>
    public override void Die() {
        if (!underground) {
            GameObject effect = GenerateEffect("AppearSmoke", gameObject.transform.position, size, true);
            effect.name = effect.name + " (" + gameObject.name + ")";
        }

        if (classification == 'S') {
            // 'S' always scatters ten GoldenRabbit items worth 1 each; other enemies roll
            // DropItem's small chances instead.
            GameManager.GetInstance().ItemFireWork("GoldenRabbit", 10, 1, gameObject.transform.localPosition);
        } else {
            GameManager.GetInstance().DropItem(gameObject.transform.localPosition);
        }
        
        GameManager.GetInstance().PickUpItem(gameObject.transform.localPosition, compensation, "PickUpGold");
        GameManager.GetInstance().AddScore(score);
        GameManager.GetInstance().ac.PlaySound(ResAndObj.audioEnemys[UnityEngine.Random.Range(0, ResAndObj.audioEnemys.Count)]);

        Destroy();
    }

    public override void Destroy() {
        // The speech bubble is a separate instantiated object, so it is destroyed here before the
        // base Destroy runs.
        if (speak != null) {
            UnityEngine.Object.Destroy(speak);
        }
        base.Destroy();
    }

    /// <summary>
    /// Hit points stop at 0, and the kill runs through Die. A surviving 'S' may move on to a later
    /// line, and any surviving enemy above ground shows its bar at the new ratio; for example, 300
    /// of 400 shows 0.75.
    /// </summary>
    public override void BeDamaged(int damage) {
        hitPoint -= damage;
        if (hitPoint <= 0) {
            hitPoint = 0;
            Die();
        } else {
            if (classification == 'S') {
                float percent = (float)hitPoint / maxHitPoint * 100;
                bool hasSpeak = false;
                // Several boundaries can pass in one hit, and only the last line reached is shown.
                // The break stops at 6, the last column. Boundary 0 is never reached while the
                // enemy is alive, since hit points stay above 0 here.
                while (percent <= eliteBoundary[eliteState]) {
                    hasSpeak = true;
                    eliteState++;
                    if (eliteState >= eliteBoundary.Length - 1) break;
                }
                if (hasSpeak) {
                    speak.SetActive(true);
                    tk2dTextMesh textMesh = speak.GetComponentInChildren<tk2dTextMesh>();
                    textMesh.text = eliteSpeakStrings[GameManager.GetInstance().GetStageNumber(), eliteState];
                    textMesh.Commit();
                    // Speed is stashed only when the boss is not already standing; if a line is
                    // still showing, or the counter is at zero and Update has yet to restore the
                    // speed, tempSpeed already holds the real speed and must not be overwritten.
                    if (speakCounter < 0) {
                        tempSpeed = speed;
                        speed = 0;
                        gameObject.transform.FindChild("Texture").GetComponent<tk2dSpriteAnimator>().Play(type + "Stand");
                    }
                    // Each new line restarts the full delay, so the enemy stands for Speak_Delay
                    // ticks after the latest line.
                    speakCounter = Constant.Speak_Delay;
                }
            }

            if (!underground) {
                float ratio = (float)hitPoint / maxHitPoint;
                hitPointBar.GetComponent<ValueBarController>().Show(ratio, Constant.HP_Bar_Display_Delay);
            }
        }
    }

    /// <summary>
    /// Read by other code to compare enemies; see the priority field for how it grows.
    /// </summary>
    public float GetPriority() {
        return priority;
    }

    public bool IsUnderground() {
        return underground;
    }

    public bool IsElite() {
        return elite;
    }

    /// <summary>
    /// Moves one tick along the route. A step that falls short of the next cell's centre just
    /// translates. Otherwise the enemy arrives: it runs the rabbit, landmine and portal checks in
    /// that order, snaps to the cell, turns, and spends the rest of the step on the new leg.
    /// </summary>
    private void Walk() {
        float walkSpeed = speed;
        if (buffs != null) {
            foreach (Buff buff in buffs) {
                // Buff types 1 (Freeze) and 8 (Shackles) both scale speed by (1 - value ×
                // One_Percent). When both are present they multiply.
                if (buff.GetBuffType() == 1) {
                    walkSpeed *= (1 - buff.GetValue() * Constant.One_Percent);
                } else if (buff.GetBuffType() == 8) {
                    walkSpeed *= (1 - buff.GetValue() * Constant.One_Percent);
                }
            }
        }

        // Step length this tick is Base_Walk_Speed times the slowed speed; a standing 'S' has
        // speed 0 and stays put.
        float moveDistance = Constant.Base_Walk_Speed * walkSpeed;
        Vector2 nowVectorPosition = gameObject.transform.localPosition;
        Vector2 targetVectorPosition = Map.GetPositionByGrid(route.GetPosition(gridIndex + 1));
        bool atTargetGrid = false;


        switch (direction) {
            case Constant.Direction_Left:
                // The strict comparison counts landing exactly on the centre as arriving, so the
                // cell change and leftover handling run in that case too.
                if (nowVectorPosition.x - moveDistance > targetVectorPosition.x) {
                    gameObject.transform.Translate(-moveDistance, 0, 0);
                } else {
                    grid.x--;
                    atTargetGrid = true;
                }
                break;
            case Constant.Direction_Right:
                if (nowVectorPosition.x + moveDistance < targetVectorPosition.x) {
                    gameObject.transform.Translate(moveDistance, 0, 0);
                } else {
                    grid.x++;
                    atTargetGrid = true;
                }
                break;
            case Constant.Direction_Down:
                if (nowVectorPosition.y - moveDistance > targetVectorPosition.y) {
                    gameObject.transform.Translate(0, -moveDistance, 0);
                } else {
                    grid.y--;
                    atTargetGrid = true;
                }
                break;
            case Constant.Direction_Up:
                if (nowVectorPosition.y + moveDistance < targetVectorPosition.y) {
                    gameObject.transform.Translate(0, moveDistance, 0);
                } else {
                    grid.y++;
                    atTargetGrid = true;
                }
                break;
            default:
                Debug.LogError("Invalid direction: " + direction);
                break;
        }

        if (atTargetGrid) {
            // Reaching a rabbit cell costs penalty lives, in theme and challenge modes only. The
            // enemy vanishes in smoke without Die's rewards, and Walk returns at once because
            // gameObject is now null.
            if (GameManager.GetInstance().GetMode() == Constant.Game_Mode_Theme || GameManager.GetInstance().GetMode() == Constant.Game_Mode_Challenge) {
                if (GameManager.GetInstance().map.IsRabbit(grid)) {
                    //break the rabbit
                    GameManager.GetInstance().LossLife(penalty);
                    GameObject effect = GenerateEffect("EscapeSmoke", gameObject.transform.position, size, true);
                    effect.name = effect.name + " (" + gameObject.name + ")";
                    Destroy();
                    return;
                }
            }

            // An ordinary enemy above ground sets a mine off: IfStepLandmine removes the mine,
            // then Die pays out. Elites and underground enemies walk over the mine and leave it in
            // place.
            if (!elite && !underground && GameManager.GetInstance().IfStepLandmine(grid)) {
                GenerateEffect("LandmineExplosion", gameObject.transform.localPosition, 1.0f, true);
                Die();
                GameManager.GetInstance().StartRabbitSpeak(Constant.Rabbit_Speak_Type_Skill);
                GameManager.GetInstance().ac.PlaySound(ResAndObj.audioLandmine);
                return;
            }

            // Each portal cell toggles underground, so portals work in pairs along a route: the
            // first hides the enemy and the next brings it back.
            if (GameManager.GetInstance().map.IsPortal(grid)) {
                if (underground) {
                    underground = false;
                    gameObject.transform.FindChild("Texture").renderer.enabled = true;
                    collider.SetEnable(true);
                    lockOnButton.collider.enabled = true;
                    if (buffs != null) {
                        foreach (Buff buff in buffs) {
                            buff.ShowEffect(true);
                        }
                    }
                    if (speak != null) {
                        speak.SetActive(true);
                    }
                } else {
                    // Going under removes every way to see or target the enemy: texture, collider,
                    // lock-on button, any active lock-on, the bar, buff effects and the speech
                    // bubble.
                    underground = true;
                    gameObject.transform.FindChild("Texture").renderer.enabled = false;
                    collider.SetEnable(false);
                    lockOnButton.collider.enabled = false;
                    if (GameManager.GetInstance().IsLockOn(this)) {
                        GameManager.GetInstance().ClearLockOn();
                    }
                    hitPointBar.GetComponent<ValueBarController>().Hide();
                    if (buffs != null) {
                        foreach (Buff buff in buffs) {
                            buff.ShowEffect(false);
                        }
                    }
                    if (speak != null) {
                        speak.SetActive(false);
                    }
                }
                GameObject effect = GenerateEffect("EscapeSmoke", gameObject.transform.position, size, true);
                effect.name = effect.name + " (" + gameObject.name + ")";
            }

            // Leftover step after arrival. For example, a step of 5 from x 103 toward a target at
            // x 100 going left arrives (98 is not greater than 100), leaving 5 - 3 = 2 for the new
            // leg.
            float overDistance = moveDistance;
            if (direction == Constant.Direction_Left || direction == Constant.Direction_Right) {
                overDistance -= Mathf.Abs(nowVectorPosition.x - targetVectorPosition.x);
            } else {
                overDistance -= Mathf.Abs(nowVectorPosition.y - targetVectorPosition.y);
            }
            gameObject.transform.localPosition = new Vector3(
                targetVectorPosition.x,
                targetVectorPosition.y,
                gameObject.transform.localPosition.z
            );
            // The next leg's direction comes from the route at the new index. Left and right also
            // reset the texture's facing; up and down keep the last one.
            gridIndex++;
            direction = route.GetDirection(gridIndex);
            Transform textureTF = gameObject.transform.FindChild("Texture");
            if (direction == Constant.Direction_Left) {
                textureTF.localRotation = Quaternion.Euler(0, 0, 0);
            } else if (direction == Constant.Direction_Right) {
                textureTF.localRotation = Quaternion.Euler(0, 180, 0);
            }
            WalkCorrection(direction, overDistance);
        }

        // priority grows by the full step even when part of it was spent after a turn, so it
        // tracks the total distance walked.
        priority += moveDistance;
    }

    /// <summary>
    /// The leftover, positive or zero, is applied along the new direction.
    /// </summary>
    private void WalkCorrection(int direction, float distance) {
        // Uses the same direction values as Walk. The leftover is not checked against the
        // following cell, so this assumes a step shorter than one cell; an unknown direction logs
        // and leaves the enemy on the cell.
        switch (direction) {
            case Constant.Direction_Left:
                gameObject.transform.Translate(-distance, 0, 0);
                break;
            case Constant.Direction_Right:
                gameObject.transform.Translate(distance, 0, 0);
                break;
            case Constant.Direction_Down:
                gameObject.transform.Translate(0, -distance, 0);
                break;
            case Constant.Direction_Up:
                gameObject.transform.Translate(0, distance, 0);
                break;
            default:
                Debug.LogError("Invalid direction: " + direction);
                break;
        }
    }

    /// <summary>
    /// 仅用于检查数据
    /// </summary>
    public static void LoadData(char classification, string stage) {
        // Makes the same mode choice and probes the same key paths as the constructor, but keeps
        // none of the answers.
        DataDictionary dataDictionary = DataDictionary.GetInstance();
        XmlReader enemyXmlReader = GameManager.GetInstance().enemyXml;
        string classificationString = classification.ToString();
        int mode = GameManager.GetInstance().GetMode();
        string typeString = string.Empty;
        if (mode == Constant.Game_Mode_Theme || mode == Constant.Game_Mode_Challenge) {
            typeString = "Theme";
        } else if (mode == Constant.Game_Mode_Minute) {
            typeString = "Minute";
        } else {
            Debug.LogError("Invalid game mode: " + mode);
            return;
        }

        dataDictionary.IsFloatExist(enemyXmlReader, new string[] { "Size", classificationString, stage, typeString });
        dataDictionary.IsStringExist(enemyXmlReader, new string[] { "Type", classificationString, stage, typeString });
        dataDictionary.IsFloatExist(enemyXmlReader, new string[] { "Speed", classificationString, stage, typeString });
        dataDictionary.IsIntExist(enemyXmlReader, new string[] { "Compensation", classificationString, stage, typeString });
        dataDictionary.IsIntExist(enemyXmlReader, new string[] { "Score", classificationString, stage, typeString });
        dataDictionary.IsIntExist(enemyXmlReader, new string[] { "Penalty", classificationString, stage, typeString });
    }
}

/// <summary>
/// Base of the board's entities: it holds a pooled GameObject, a type string, a level, a size and
/// an optional buff list, and it provides the static GenerateEffect helpers that enemies and
/// GameManager use.
/// </summary>
public abstract class GameEntity {
    public GameObject gameObject;
    protected string type;
    protected int level;
    protected float size;
    protected List<Buff> buffs;

    /// <summary>
    /// size is set to 1 before GenerateGameEntity so the object starts unscaled; subclasses set
    /// size afterwards and rescale.
    /// </summary>
    public GameEntity(string type, int level, Vector2 position) {
        this.type = type;
        this.level = level;
        size = 1;
        GenerateGameEntity(position, size);
    }

    public abstract void Update();

    /// <summary>
    /// Buffs go first; then the animator stops so a pooled object is not left playing, and the
    /// object returns to the pool under "GameEntity". gameObject is nulled, so GetName, GetPosition
    /// and anything else that reads it must not run after Destroy.
    /// </summary>
    public virtual void Destroy() {
        if (buffs != null) {
            foreach (Buff buff in buffs) {
                buff.Destroy();
            }
        }
        gameObject.transform.GetComponentInChildren<tk2dSpriteAnimator>().Stop();
        GameObjectPool.GetInstance().Return("GameEntity", gameObject);
        gameObject = null;
    }

    public string GetEntityType() {
        return type;
    }

    public string GetName() {
        return gameObject.name;
    }

    public int GetLevel() {
        return level;
    }

    public Vector3 GetPosition() {
        return new Vector3(
            gameObject.transform.localPosition.x,
            gameObject.transform.localPosition.y,
            gameObject.transform.localPosition.z
        );
    }

    public float GetSize() {
        return size;
    }

    /// <summary>
    /// Walks backwards so that RemoveAt does not skip the next buff. A buff with 0 or less time
    /// left is destroyed and dropped; any other counts down one tick.
    /// </summary>
    public virtual void DoBuffs() {
        if (buffs != null) {
            for (int i = buffs.Count - 1; i >= 0; i--) {
                if (buffs[i].GetTime() <= 0) {
                    buffs[i].Destroy();
                    buffs.RemoveAt(i);
                } else {
                    buffs[i].Count();
                }
            }
        }
    }
    
    /// <summary>
    /// Refreshes the first buff of the same type with the new time and value and returns true. With
    /// no list or no match it changes nothing and returns false, leaving the caller to add the
    /// buff.
    /// </summary>
    public bool UpdateBuff(Buff buff) {
        if (buffs != null) {
            foreach (Buff oldBuff in buffs) {
                if (oldBuff.GetBuffType() == buff.GetBuffType()) {
                    oldBuff.SetTime(buff.GetTime());
                    oldBuff.SetValue(buff.GetValue());
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// The list is made on first use, which is why every reader checks buffs for null.
    /// </summary>
    public void AddBuff(Buff buff) {
        if (buffs == null) {
            buffs = new List<Buff>();
        }
        buffs.Add(buff);
    }

    /// <summary>
    /// Borrows an "Effect" object from the pool, or instantiates one, then places it in the front
    /// or back effect layer, rotates it by toward degrees about z and scales it. With a host it
    /// follows that entity at zero offset; without one it stays where it was put.
    /// </summary>
    public static GameObject GenerateEffect(string type, Vector2 position, float toward, Vector3 scale, bool front, GameEntity host) {
        GameObject effect = GameObjectPool.GetInstance().Borrow("Effect");
        if (effect == null) {
            effect = UnityEngine.Object.Instantiate(ResAndObj.effect) as GameObject;
        }
        effect.name = type;
        if (front) {
            effect.transform.parent = ResAndObj.frontEffectLayer;
        } else {
            effect.transform.parent = ResAndObj.backEffectLayer;
        }
        effect.transform.localPosition = position;
        effect.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, toward));
        effect.transform.localScale = scale;
        FollowEntity followEntity = effect.GetComponent<FollowEntity>();
        if (host != null) {
            followEntity.enable = true;
            followEntity.offset = Vector3.zero;
            followEntity.target = host;
        } else {
            followEntity.enable = false;
        }

        tk2dSpriteAnimator spriteAnimator = effect.GetComponent<tk2dSpriteAnimator>();
        spriteAnimator.Play(type);
        // Assigning the handler replaces whatever a reused effect had, so the completed clip
        // returns the effect to the pool once. The caller must not hold on to the object after
        // that.
        spriteAnimator.AnimationCompleted = delegate(tk2dSpriteAnimator arg1, tk2dSpriteAnimationClip arg2) {
            /** 加入缓冲池 */
            GameObjectPool.GetInstance().Return("Effect", effect);
        };

        return effect;
    }

    /// <summary>
    /// The shorter overloads fill in a uniform scale (size, size, 1), a rotation of 0 or no host,
    /// and all of them end in the full version.
    /// </summary>
    public static GameObject GenerateEffect(string type, Vector2 position, float toward, float size, bool front, GameEntity host) {
        return GenerateEffect(type, position, toward, new Vector3(size, size, 1), front, host);
    }

    public static GameObject GenerateEffect(string type, Vector2 position, float toward, float size, bool front) {
        return GenerateEffect(type, position, toward, new Vector3(size, size, 1), front, null);
    }

    public static GameObject GenerateEffect(string type, Vector2 position, float size, bool front, GameEntity host) {
        return GenerateEffect(type, position, 0, new Vector3(size, size, 1), front, host);
    }

    public static GameObject GenerateEffect(string type, Vector2 position, float size, bool front) {
        return GenerateEffect(type, position, 0, new Vector3(size, size, 1), front, null);
    }

    /// <summary>
    /// Resets everything a pooled object might carry over from its last use. Walk hides the texture
    /// underground and Enemy flips it for right-facing starts, so the renderer is re-enabled and
    /// the rotation and scale are restored.
    /// </summary>
    private void GenerateGameEntity(Vector2 position, float size) {
        /** 创建Entity实例 */
        gameObject = GameObjectPool.GetInstance().Borrow("GameEntity");
        if (gameObject == null) {
            gameObject = UnityEngine.Object.Instantiate(ResAndObj.entity) as GameObject;
        }
        /** 设置gameObject信息 */
        gameObject.name = type;
        gameObject.transform.localPosition = position;
        gameObject.transform.localRotation = Quaternion.identity;
        gameObject.transform.localScale = new Vector3(size, size, 1);
        // LevelMark starts hidden for every entity.
        gameObject.transform.FindChild("LevelMark").renderer.enabled = false;
        Transform textureTF = gameObject.transform.FindChild("Texture");
        textureTF.renderer.enabled = true;
        textureTF.localRotation = Quaternion.identity;
        textureTF.localScale = Vector3.one;
    }
}

/// <summary>
/// The battle's brain, on BattleMain: it sets the level up from MapData, runs the tick (enemies,
/// towers and bullets are plain classes that it updates), and keeps gold, lives, waves, score,
/// skills, items and the result.
/// </summary>
public class GameManager : MonoBehaviour {
    /// <summary>
    /// TowerSlots is the default number of towers to pick and the size of selectedTowers. A level's
    /// TowerNumber can change the count but not the array's size.
    /// </summary>
    private const int TowerSlots = 4;
    private const int BombDamage = 200;
    /// <summary>
    /// BossVisits minus the visits left gives a boss's status: 5 left gives status 0 and 1 left
    /// gives status 4.
    /// </summary>
    private const int BossVisits = 5;
    private const int FlashDamage = 20;
    private const int FlashFadeFrames = 10;
    /// <summary>
    /// Indexed by the Rabbit_Speak_Type constants passed to StartRabbitSpeak; with five lines, a
    /// type must lie between 0 and 4.
    /// </summary>
    private static readonly string[] rabbitSpeakStrings = {
        "怪物来啦！", "好痛！", "快用技能！", "这一波挡住了！", "干得漂亮！"
    };

    /// <summary>
    /// Set in Awake and returned by GetInstance; it stays null until Awake runs.
    /// </summary>
    private static GameManager instance;

    /// <summary>
    /// Readers for the data files, loaded in Start. Enemy, Tower and the other entities read them
    /// through GetInstance().
    /// </summary>
    public XmlReader enemyXml;
    public XmlReader enemyComboXml;
    public XmlReader towerXml;
    public XmlReader bulletXml;
    public XmlReader obstacleXml;
    public XmlReader mapXml;
    /// <summary>
    /// Enemies join enemys in their constructor and leave through OnDamageableDestroy.
    /// </summary>
    public List<Enemy> enemys = new List<Enemy>();
    public List<Tower> towers = new List<Tower>();
    public List<Obstacle> obstacles = new List<Obstacle>();
    public List<Bullet> bullets = new List<Bullet>();
    public Map map = new Map();
    public AudioController ac;
    public PurchaseController pc;
    public BattleUIController buic;
    public Profile profile;
    public Boss boss;

    /// <summary>
    /// playing gates the tick and is set by GamePause. ended latches when GameOver or GameClear
    /// runs and is reset only by SetUpLevel.
    /// </summary>
    private bool playing;
    private bool ended;
    private float gameSpeed = 1;
    private bool guideMode;
    private int stageNumber;
    private int level;
    private int gold;
    private int score;
    private int lives;
    private int wave;
    private int waveNumber;
    /// <summary>
    /// Ticks since the current wave was fully let out and the board emptied; UpdateWave bases the
    /// rabbit speech, the next wave and the clear on it.
    /// </summary>
    private int waveOverCounter;
    /// <summary>
    /// Number of routes that have finished letting out this wave's enemies, raised and lowered
    /// through IncubateNumberIncrease and IncubateNumberDecrease.
    /// </summary>
    private int incubateNumber;
    /// <summary>
    /// Both are counted in fixed-update ticks, not seconds; outside minute mode both stay 0.
    /// </summary>
    private int timeLimit;
    private int timeLeft;
    private int towerNumber = TowerSlots;
    private string[] selectedTowers = new string[TowerSlots];
    /// <summary>
    /// One reader per wave and one per route; routeReaders stays in step, by index, with the first
    /// entries of routes.
    /// </summary>
    private List<XmlReader> waves;
    private List<XmlReader> routeReaders;
    /// <summary>
    /// One enemy list per minute-mode route that got enemies. UpdateMinute treats any list with
    /// entries as enemies still to come.
    /// </summary>
    private List<List<char>> minuteQueues = new List<List<char>>();
    private int waveTimer;
    /// <summary>
    /// Filled in step by index in SetUpLevel. Minute mode appends more routes without adding
    /// routeHasWave entries.
    /// </summary>
    private List<Route> routes = new List<Route>();
    private List<bool> routeHasWave = new List<bool>();
    private List<GameObject> levelObjects = new List<GameObject>();
    private List<GameObject> itemObjects = new List<GameObject>();
    /// <summary>
    /// Buried mines by cell, each with its scene object; IfStepLandmine removes an entry when an
    /// enemy steps on it.
    /// </summary>
    private Dictionary<Integer2, GameObject> landmines = new Dictionary<Integer2, GameObject>();
    private DamageableEntity lockOn;
    private Vector3 rabbitPosition;
    private bool hasRabbit;
    private GameObject rabbitSpeak;
    private int rabbitSpeakCounter;
    /// <summary>
    /// Parallel lists: bombDelays[i] is the number of ticks before bombs[i] goes off.
    /// </summary>
    private List<Trigger> bombs = new List<Trigger>();
    private List<int> bombDelays = new List<int>();
    /// <summary>
    /// flashMode is on while a boss visit lasts, and flash is the swipe line currently drawn, if
    /// any.
    /// </summary>
    private bool flashMode;
    private GameObject flash;

    /// <summary>
    /// Sets the singleton before any Start runs, since every entity built later finds the manager
    /// through GetInstance.
    /// </summary>
    void Awake() {
        instance = this;
    }

    /// <summary>Runs once BattleMain has its name and every scene object can be found.</summary>
    void Start() {
        // Order matters: the XML must be loaded and profile, ac and buic set before SetUpLevel,
        // which reads mapXml and calls the UI and audio.
        ResAndObj.InitBattle();
        profile = UIMidlt.myMidlt.getProfile();
        ac = UIMidlt.myMidlt.getAudioController();
        pc = UIMidlt.myMidlt.getPurchaseController();
        buic = GetComponent<BattleUIController>();
        towerXml = XmlReader.ReadFrom("TowerData");
        bulletXml = XmlReader.ReadFrom("BulletData");
        enemyXml = XmlReader.ReadFrom("EnemyData");
        enemyComboXml = XmlReader.ReadFrom("EnemyComboData");
        obstacleXml = XmlReader.ReadFrom("ObstacleData");
        mapXml = XmlReader.ReadFrom("MapData");
        SetUpLevel();
        buic.ShowTowerSelectDialog();
    }

    public static GameManager GetInstance() {
        return instance;
    }

    // ---- Mode, stage and level ----

    public int GetMode() {
        // gkstate[0] holds the mode, gkstate[1] the stage and gkstate[2] the level, as
        // ResolveLevel reads them.
        return UIMidlt.myMidlt.gkstate[0];
    }

    public string GetModeStr() {
        return UIMidlt.myMidlt.modeStrs[GetMode()];
    }

    public int GetStageNumber() {
        return stageNumber;
    }

    public string GetStage() {
        return UIMidlt.myMidlt.stageStrs[stageNumber];
    }

    public int GetLevel() {
        return level;
    }

    public string GetLevelStr() {
        return "Level" + level;
    }

    /// <summary>
    /// Theme mode names stage and level in gkstate; challenge and minute modes keep one flat level
    /// index over all their stages, which is split here into stage and level.
    /// </summary>
    private void ResolveLevel() {
        // For example, with levelCount[mode] starting {10, 12} and a flat level of 15, stage 0 is
        // passed (15 ≥ 10), leaving stage 1, level 5. The last stage takes any remainder, because
        // the loop stops there.
        int mode = GetMode();
        stageNumber = UIMidlt.myMidlt.gkstate[1];
        level = UIMidlt.myMidlt.gkstate[2];
        if (mode != Constant.Game_Mode_Theme) {
            stageNumber = 0;
            while (stageNumber < UIMidlt.myMidlt.stageCount - 1 && level >= UIMidlt.myMidlt.levelCount[mode][stageNumber]) {
                level -= UIMidlt.myMidlt.levelCount[mode][stageNumber];
                stageNumber++;
            }
        }
    }

    /// <summary>The level's index in Profile: within its stage in theme mode, flat otherwise.</summary>
    private int ProfileLevel() {
        return GetMode() == Constant.Game_Mode_Theme ? level : UIMidlt.myMidlt.gkstate[2];
    }

    private int ProfileStage() {
        return GetMode() == Constant.Game_Mode_Theme ? stageNumber : 0;
    }

    /// <summary>
    /// Builds a key path innermost first, in the same order as Enemy's paths. At level 3,
    /// LevelScope("Gold") gives {"Gold", "Level3", stage name, mode name}, and LevelScope() gives
    /// just the level, stage and mode.
    /// </summary>
    private string[] LevelScope(params string[] inner) {
        List<string> scopes = new List<string>(inner);
        scopes.Add(GetLevelStr());
        scopes.Add(GetStage());
        scopes.Add(GetModeStr());
        return scopes.ToArray();
    }

    // ---- Set-up ----

    private void SetUpLevel() {
        // Resets the per-level state and rebuilds the board from MapData. routes, routeHasWave and
        // levelObjects are appended to, not cleared, so ClearBattle must have emptied them.
        // playing stays false, so the first wave is queued but nothing moves until
        // GamePause(false).
        ResolveLevel();
        ResAndObj.ReloadBattle();
        Route.count = 0;
        Obstacle.count = 0;
        map = new Map();
        playing = false;
        ended = false;
        score = 0;
        lives = Constant.Life_Number;
        wave = 0;
        lockOn = null;
        SetGameSpeed(1);
        gold = mapXml.ReadInt(LevelScope("Gold"));
        // TowerNumber is optional per level; without it the pick offers TowerSlots towers.
        towerNumber = mapXml.IsNodeExist("TowerNumber", LevelScope()) ? mapXml.ReadInt(LevelScope("TowerNumber")) : TowerSlots;
        // Minute mode counts its limit (seconds in the data) in fixed steps.
        timeLimit = GetMode() == Constant.Game_Mode_Minute ? Mathf.RoundToInt(mapXml.ReadInt(LevelScope("TimeLimit")) / Time.fixedDeltaTime) : 0;
        // For example, a TimeLimit of 60 with a fixed step of 0.02 s gives 3000 ticks.
        timeLeft = timeLimit;
        waveTimer = 0;
        minuteQueues.Clear();
        routeReaders = mapXml.ReadList(LevelScope("Routes"));
        foreach (XmlReader reader in routeReaders) {
            routes.Add(ReadRoute(reader));
            routeHasWave.Add(false);
        }
        // BuildMap reads every route, so it follows the loop above; StartWave(0) needs waves and
        // waveNumber set first.
        BuildMap();
        AddObstacles();
        waves = mapXml.ReadList(LevelScope("Waves"));
        waveNumber = waves.Count;
        StartWave(0);
        buic.InitDialog();
        buic.ResetTopBar();
        buic.ResetSkillBar();
        buic.SkillMenuClose();
        ac.PlayBackground(ResAndObj.audioBGStage);
    }

    /// <summary>
    /// A route: its start cell (x, y) and its phases, e.g. "R3 U2~ @L4": a direction letter (L, R,
    /// D, U), the steps, "~" for underground, and "@" where the loop starts.
    /// </summary>
    private Route ReadRoute(XmlReader reader) {
        // For example, the token "U2~" becomes "U2": direction "LRDU".IndexOf('U') = 3, 2 steps,
        // underground. "@L4" becomes direction 0 with 4 steps and marks the loop start. A route
        // counts as a lair route when it has a Lair node.
        Route route = new Route(new Integer2(reader.ReadInt("x"), reader.ReadInt("y")), reader.IsNodeExist("Lair"));
        foreach (string token in reader.ReadString("Phases").Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)) {
            string phase = token.TrimStart('@').TrimEnd('~');
            route.AddPhase("LRDU".IndexOf(phase[0]), int.Parse(phase.Substring(1)), token.EndsWith("~"), token.StartsWith("@"));
        }
        return route;
    }

    /// <summary>
    /// Merges every route's road into one grid of side masks and marks portals, start points and
    /// rabbit cells. It then draws a road piece for each non-zero cell and centres the stage
    /// background on the board.
    /// </summary>
    private void BuildMap() {
        int[,] road = new int[Map.Width, Map.Height];
        foreach (Route route in routes) {
            road = route.AddRoadToGridMap(road, false);
        }
        map.SetRoad(road);
        foreach (Route route in routes) {
            List<Map.PortalValue> portals = new List<Map.PortalValue>();
            route.AddPortalValueToList(portals);
            foreach (Map.PortalValue portal in portals) {
                map.SetGridType(portal.grid, Map.GridType.PORTAL);
                AddLevelObject(ResAndObj.portal, ResAndObj.roadLayer, portal.grid, ResAndObj.mapCollection, "Portal", DirectionAngle(portal.direction));
            }
            Integer2 start = route.GetStartGrid();
            // Lair routes get no start marker; their entry is the lair that AddObstacles builds.
            if (!route.IsLairRoute()) {
                map.SetGridType(start, Map.GridType.START_POINT);
                AddLevelObject(ResAndObj.startPoint, ResAndObj.roadLayer, start, ResAndObj.mapCollection, "StartPoint", DirectionAngle(route.GetDirection(0)));
            }
            // Only routes that do not loop end on a rabbit, and routes ending on the same cell
            // share one rabbit. rabbitPosition keeps the last rabbit placed, which is where
            // StartRabbitSpeak puts the bubble.
            if (!route.IsLoop()) {
                Integer2 end = route.GetPosition(route.GetLength() - 1);
                if (!map.IsRabbit(end)) {
                    map.SetGridType(end, Map.GridType.RABBIT);
                    rabbitPosition = AddLevelObject(ResAndObj.rabbit, ResAndObj.frontMapLayer, end, ResAndObj.mapCollection, "Rabbit", 0).transform.localPosition;
                    hasRabbit = true;
                }
            }
        }
        for (int x = 0; x < Map.Width; x++) {
            for (int y = 0; y < Map.Height; y++) {
                if (road[x, y] != 0) {
                    AddRoad(new Integer2(x, y), road[x, y]);
                }
            }
        }
        GameObject background = Instantiate(ResAndObj.background) as GameObject;
        background.name = "Background";
        background.transform.parent = ResAndObj.backgroundLayer;
        // Centre of the board in local units: half of Width × CellSize across and half of Height ×
        // CellSize up.
        background.transform.localPosition = new Vector3(Map.Width * Map.CellSize / 2, Map.Height * Map.CellSize / 2, 0);
        background.GetComponent<tk2dSprite>().SetSprite(ResAndObj.stageMapCollection, "Background");
        levelObjects.Add(background);
    }

    /// <summary>The z rotation of something facing a direction (0 left, 1 right, 2 down, 3 up).</summary>
    private static float DirectionAngle(int direction) {
        // Left faces 180°, right 0°, down 270° and up 90°; an index outside 0 to 3 throws
        // IndexOutOfRangeException.
        return new float[] { 180, 0, 270, 90 }[direction];
    }

    // Road pieces by the sides they open to, in turning order (right, up, left, down), as drawn
    // unturned; a cell's piece is the one that, turned by a quarter some times, fits its sides.
    private static readonly string[] roadSprites = { "RoadEnd", "RoadStraight", "RoadCorner", "RoadFork", "RoadCross" };
    private static readonly int[][] roadSides = { new int[] { 0 }, new int[] { 0, 2 }, new int[] { 0, 1 }, new int[] { 0, 1, 3 }, new int[] { 0, 1, 2, 3 } };
    /// <summary>
    /// Maps a side in turning order to its bit in the road mask: right to 1, up to 3, left to 0 and
    /// down to 2. The bits therefore follow the direction indices (left 0, right 1, down 2, up 3).
    /// </summary>
    private static readonly int[] sideBits = { 1, 3, 0, 2 };

    /// <summary>
    /// Tries each piece at each quarter turn until the turned sides match the cell's mask. A
    /// left–right road has mask 3: RoadEnd never gives 3, but RoadStraight does at turn 0, so it is
    /// drawn unrotated. An up–down road, mask 12, is RoadStraight at 90°. A mask that no pair
    /// matches draws nothing.
    /// </summary>
    private void AddRoad(Integer2 grid, int bits) {
        for (int piece = 0; piece < roadSprites.Length; piece++) {
            for (int turn = 0; turn < 4; turn++) {
                int mask = 0;
                foreach (int side in roadSides[piece]) {
                    mask |= 1 << sideBits[(side + turn) % 4];
                }
                if (mask == bits) {
                    AddLevelObject(ResAndObj.road, ResAndObj.roadLayer, grid, ResAndObj.stageMapCollection, roadSprites[piece], turn * 90);
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Names the object by sprite and two-digit cell, e.g. "Portal0604" for cell (6, 4).
    /// levelObjects keeps it so ClearBattle can destroy it.
    /// </summary>
    private GameObject AddLevelObject(GameObject prefab, Transform layer, Integer2 grid, tk2dSpriteCollectionData collection, string sprite, float angle) {
        GameObject go = Instantiate(prefab) as GameObject;
        go.name = sprite + grid.x.ToString("00") + grid.y.ToString("00");
        go.transform.parent = layer;
        go.transform.localPosition = Map.GetPositionByGrid(grid);
        go.transform.localRotation = Quaternion.Euler(0, 0, angle);
        go.GetComponent<tk2dSprite>().SetSprite(collection, sprite);
        levelObjects.Add(go);
        return go;
    }

    // A lair route's lair: <Lair><x>10</x><y>5</y></Lair> in the route, its lower left cell; it faces
    // the route's way out. The level's obstacles: <Obstacles><Obstacle><Class>A</Class><x>6</x><y>4</y>
    // and, optionally, <Compensation> (50 gold a step), <Time> (seconds), <Bomb/>, and towers built
    // on it when it falls, <Tower><Type>Eggplant</Type><Level>1</Level><x>0</x><y>0</y></Tower> (x, y
    // inside it).
    private void AddObstacles() {
        // Lairs come first, one per lair route, each read from the matching routeReaders entry and
        // facing the route's first direction; the built objects are not kept here. Obstacles are
        // optional. Each obstacle's child nodes are scanned, and only those named Tower add a
        // tower to raise when it falls.
        for (int i = 0; i < routes.Count; i++) {
            if (routes[i].IsLairRoute()) {
                new Lair(new Integer2(routeReaders[i].ReadInt("x", "Lair"), routeReaders[i].ReadInt("y", "Lair")), routes[i], routes[i].GetDirection(0));
            }
        }
        if (!mapXml.IsNodeExist("Obstacles", LevelScope())) {
            return;
        }
        foreach (XmlReader reader in mapXml.ReadList(LevelScope("Obstacles"))) {
            Obstacle obstacle = new Obstacle(new Integer2(reader.ReadInt("x"), reader.ReadInt("y")), reader.ReadChar("Class"));
            if (reader.IsNodeExist("Compensation")) {
                obstacle.SetCompensation(reader.ReadInt("Compensation"));
            }
            if (reader.IsNodeExist("Time")) {
                obstacle.SetCompensateTime(reader.ReadInt("Time"));
            }
            obstacle.SetBomb(reader.IsNodeExist("Bomb"));
            foreach (XmlReader tower in reader.ReadList()) {
                if (tower.NodeName() == "Tower") {
                    obstacle.AddCompensateTower(tower.ReadString("Type"), tower.ReadInt("Level"), new Integer2(tower.ReadInt("x"), tower.ReadInt("y")));
                }
            }
        }
    }

    // ---- The tick ----

    void FixedUpdate() {
        // Nothing moves while paused or after the result. Fixed steps are the game's tick, so with
        // Time.timeScale the game runs faster or slower in real time.
        if (!playing || ended) {
            return;
        }
        // Entities add and remove themselves while these run, so each walks a copy and skips
        // the ones that have gone meanwhile.
        foreach (Route route in routes.ToArray()) {
            route.Update();
        }
        foreach (Enemy enemy in enemys.ToArray()) {
            // playing is checked again for each enemy because an escape can take the last life,
            // and LossLife then pauses; the remaining enemies wait from that same tick.
            if (playing && enemys.Contains(enemy)) {
                enemy.Update();
            }
        }
        foreach (Obstacle obstacle in obstacles.ToArray()) {
            if (obstacles.Contains(obstacle)) {
                obstacle.Update();
            }
        }
        foreach (Tower tower in towers.ToArray()) {
            if (towers.Contains(tower)) {
                tower.Update();
            }
        }
        foreach (Bullet bullet in bullets.ToArray()) {
            if (bullets.Contains(bullet)) {
                bullet.Update();
            }
        }
        // Bombs, the boss and then the wave or clock check run after all movement, so a wave can
        // only end on a board already updated this tick.
        UpdateBombs();
        if (boss != null) {
            boss.Update();
        }
        if (GetMode() == Constant.Game_Mode_Minute) {
            UpdateMinute();
        } else {
            UpdateWave();
        }
        // Counts the rabbit's line down and hides it on the tick the counter reaches 0; a counter
        // already at 0 does nothing.
        if (rabbitSpeakCounter > 0 && --rabbitSpeakCounter == 0) {
            rabbitSpeak.SetActive(false);
        }
    }

    // ---- Waves ----

    /// <summary>
    /// Hands each route its enemies of this wave: "AAB|CC" gives route 0 "AAB" and route 1 "CC".
    /// In minute mode a route ends once it has let its enemies out, so each later wave walks new
    /// routes laid along the level's.
    /// </summary>
    private void StartWave(int index) {
        // Routes past the end of the '|' list get an empty string, so they have no enemies this
        // wave. scope is passed only to theme and challenge routes, and a boss comes only in theme
        // mode.
        incubateNumber = 0;
        waveOverCounter = 0;
        int scope = waves[index].ReadInt("Scope");
        string[] lists = waves[index].ReadString("Enemies").Split('|');
        if (GetMode() == Constant.Game_Mode_Theme && waves[index].IsNodeExist("Boss")) {
            StartBoss(waves[index].ReadString("Boss"));
        }
        for (int i = 0; i < routeReaders.Count; i++) {
            List<char> classifications = new List<char>(i < lists.Length ? lists[i].Trim() : "");
            if (GetMode() == Constant.Game_Mode_Minute) {
                if (classifications.Count > 0) {
                    // Wave 0 reuses the routes SetUpLevel built. Later minute waves read a fresh
                    // Route from the same reader and append it, leaving older routes to work
                    // through their own lists.
                    Route route = index == 0 ? routes[i] : ReadRoute(routeReaders[i]);
                    route.ToIncubateEnemyMinute(classifications);
                    minuteQueues.Add(classifications);
                    if (index > 0) {
                        routes.Add(route);
                    }
                }
                continue;
            }
            // In theme and challenge modes a route counts for the wave only if it has enemies and
            // is active; inactive routes are neither fed nor waited on.
            routeHasWave[i] = classifications.Count > 0;
            if (routeHasWave[i] && routes[i].IsActive()) {
                routes[i].ToIncubateEnemyTheme(classifications, scope);
            }
        }
        // The last-wave banner and sound play for the final wave only when the level has more than
        // one wave.
        if (index > 0 && index == waveNumber - 1) {
            buic.StartCoroutine("ShowCenterLast");
            ac.PlaySound(ResAndObj.audioLast);
        }
        buic.ResetTopWave();
    }

    public void IncubateNumberIncrease(int routeIndex) {
        incubateNumber++;
    }

    public void IncubateNumberDecrease(int routeIndex) {
        incubateNumber--;
    }

    /// <summary>Every active route that had enemies this wave has let them all out.</summary>
    private bool IsWaveIncubated() {
        // For example, three routes with enemies this wave, one of them inactive, need an
        // incubateNumber of at least 2.
        int active = 0;
        for (int i = 0; i < routes.Count; i++) {
            if (routeHasWave[i] && routes[i].IsActive()) {
                active++;
            }
        }
        return incubateNumber >= active;
    }

    private void UpdateWave() {
        // Any enemy on the board, or any route still letting enemies out, resets the counter, so
        // the delays below count unbroken quiet ticks. On tick 1 the rabbit speaks, and at
        // Wave_Over_Delay the next wave starts.
        if (!IsWaveIncubated() || enemys.Count > 0) {
            waveOverCounter = 0;
            return;
        }
        waveOverCounter++;
        if (wave >= waveNumber - 1) {
            // The last wave is over and its boss gone: a while to pick up what lies around, then
            // the victory.
            if (waveOverCounter >= Constant.Game_Clear_Pick_Delay && boss == null) {
                GameClear();
            }
        } else if (waveOverCounter == 1) {
            StartRabbitSpeak(Constant.Rabbit_Speak_Type_Wave_Over);
        } else if (waveOverCounter >= Constant.Wave_Over_Delay) {
            wave++;
            StartWave(wave);
            StartRabbitSpeak(Constant.Rabbit_Speak_Type_Incubate);
        }
    }

    /// <summary>
    /// Minute mode: the clock runs down, a wave comes every 625 steps, and the level is won once
    /// the last wave is out and every enemy is gone; the clock at 0 loses it.
    /// </summary>
    private void UpdateMinute() {
        // A new wave starts every Minute_Wave_Interval ticks until the last one. Only after that
        // can the level clear, and a clear returns before the clock check, so clearing on the tick
        // the time runs out still wins.
        timeLeft--;
        buic.ResetTopTime();
        if (wave < waveNumber - 1) {
            if (++waveTimer >= Constant.Minute_Wave_Interval) {
                waveTimer = 0;
                wave++;
                StartWave(wave);
            }
        } else if (enemys.Count == 0 && !minuteQueues.Exists(queue => queue.Count > 0)) {
            GameClear();
            return;
        }
        if (timeLeft <= 0) {
            GameOver();
        }
    }

    public int GetWave() {
        return wave;
    }

    public int GetWaveNumber() {
        return waveNumber;
    }

    // ---- Gold, score, lives ----

    public int GetGold() {
        return gold;
    }

    public void AddGold(int gold) {
        this.gold += gold;
        OnGoldChanged();
    }

    /// <summary>
    /// All or nothing: if gold is short of the price it returns false and leaves gold alone;
    /// otherwise it pays and refreshes the UI and the upgrade hints.
    /// </summary>
    public bool Cost(int price) {
        if (gold < price) {
            return false;
        }
        gold -= price;
        OnGoldChanged();
        return true;
    }

    /// <summary>
    /// Each tower below level 3 shows a hint when gold covers the next level's Price, read under
    /// {"Price", "Level" + next level, tower type}; a level-1 tower checks "Level2".
    /// </summary>
    private void OnGoldChanged() {
        buic.OnGoldChanged();
        foreach (Tower tower in towers) {
            tower.ShowUpgradeHint(tower.GetLevel() < 3 && gold >= DataDictionary.GetInstance().GetInt(towerXml, "Price", "Level" + (tower.GetLevel() + 1), tower.GetEntityType()));
        }
    }

    public void AddScore(int score) {
        this.score += score;
    }

    public int GetScore() {
        return score;
    }

    public int GetLives() {
        return lives;
    }

    public void LossLife(int penalty) {
        // Lives never go below 0. With more than 3 left the rabbit plays the Escape line,
        // otherwise the Escape_Skill one. At 0, theme and challenge modes pause and offer a
        // revive; minute mode plays on, since only its clock ends it.
        lives = Mathf.Max(lives - penalty, 0);
        buic.ResetTopLife();
        ac.PlaySound(ResAndObj.audioEscape);
        StartRabbitSpeak(lives > 3 ? Constant.Rabbit_Speak_Type_Escape : Constant.Rabbit_Speak_Type_Escape_Skill);
        if (lives <= 0 && GetMode() != Constant.Game_Mode_Minute) {
            GamePause(true);
            buic.ShowReviveDialog();
        }
    }

    /// <summary>A bought revive: every rabbit life back, and every enemy on the board killed.</summary>
    public void Revive() {
        // Each enemy dies through Die, so a revive also pays out their gold, score and drops. It
        // does not unpause; that is left to the caller.
        lives = Constant.Life_Number;
        foreach (Enemy enemy in enemys.ToArray()) {
            if (enemys.Contains(enemy)) {
                enemy.Die();
            }
        }
        buic.ResetTopLife();
    }

    public int GetTimeLeft() {
        return timeLeft;
    }

    public int GetTimeLimit() {
        return timeLimit;
    }

    // ---- The result ----

    public void GameOver() {
        // ended makes the result happen once per level: whichever of GameOver and GameClear comes
        // first wins, and the other then returns.
        if (ended) {
            return;
        }
        ended = true;
        playing = false;
        buic.ShowFailed();
        ac.PlaySound(ResAndObj.audioFailed);
    }

    public void GameClear() {
        if (ended) {
            return;
        }
        ended = true;
        playing = false;
        // The summary compares the result with the saved records, so it is shown first.
        buic.ShowVictory();
        ac.PlaySound(ResAndObj.audioVictory);
        SaveResult();
    }

    /// <summary>
    /// Stars by the share kept, in percent: of the lives in theme mode (all of them for three
    /// stars), of the lives in challenge mode (40), of the time in minute mode (70); half of that
    /// share gives two stars, less one.
    /// </summary>
    public int GetStarNumber() {
        // Percentages truncate, so 2999 ticks of 3000 gives 99. With a full share of 70, keeping
        // 40% gives 2 stars (80 ≥ 70) and keeping 30% gives 1 (60 < 70).
        int kept = GetMode() == Constant.Game_Mode_Minute ? timeLeft * 100 / timeLimit : lives * 100 / Constant.Life_Number;
        int full = GetMode() == Constant.Game_Mode_Theme ? 100 : (GetMode() == Constant.Game_Mode_Challenge ? Constant.Required_Full_Star_Challange : Constant.Required_Full_Star_Minute);
        if (kept >= full) {
            return 3;
        }
        return kept * 2 >= full ? 2 : 1;
    }

    /// <summary>The result a minute level keeps: whole seconds left, as the summary shows them.</summary>
    private int SecondsLeft() {
        // Rounds up, so a part second counts: 1 tick left at a 0.02 s step counts as 1 second.
        return Mathf.CeilToInt(timeLeft * Time.fixedDeltaTime);
    }

    /// <summary>
    /// Writes progress, stars and best result into Profile under the indices from ProfileStage and
    /// ProfileLevel, saves once, and then starts an upload if a record was set.
    /// </summary>
    private void SaveResult() {
        int mode = GetMode();
        int stageIndex = ProfileStage();
        int levelIndex = ProfileLevel();
        int count = profile.levelStars[mode][stageIndex].Length;
        // Progress opens the level after the one cleared: clearing index 3 sets it to at least 5,
        // capped at the stage's level count, and it never falls. Stars likewise keep the best.
        profile.levelProgress[mode][stageIndex] = Mathf.Max(profile.levelProgress[mode][stageIndex], Mathf.Min(levelIndex + 2, count));
        profile.levelStars[mode][stageIndex][levelIndex] = Mathf.Max(profile.levelStars[mode][stageIndex][levelIndex], GetStarNumber());
        int result = mode == Constant.Game_Mode_Minute ? SecondsLeft() : score;
        int uploadType = Constant.Highscore_Type_None;
        // The best result is the seconds left in minute mode and the score otherwise; only a
        // better minute result asks for a time upload.
        if (result > profile.levelBestResult[mode][stageIndex][levelIndex]) {
            profile.levelBestResult[mode][stageIndex][levelIndex] = result;
            if (mode == Constant.Game_Mode_Minute) {
                uploadType = Constant.Highscore_Type_Time;
            }
        }
        // Outside minute mode the overall highscore is checked too, and a new one asks for a score
        // upload.
        if (mode != Constant.Game_Mode_Minute && score > profile.highscore) {
            profile.highscore = score;
            uploadType = Constant.Highscore_Type_Score;
        }
        profile.SaveAll();
        // A new record goes to the leaderboard: the score, or the sum of the best times.
        if (uploadType != Constant.Highscore_Type_None) {
            UIMidlt.myMidlt.uploadType = uploadType;
            UIMidlt.myMidlt.StartCoroutine("UploadHighscore");
        }
    }

    // ---- Pause, speed, guide, tower pick ----

    public void GamePause(bool pause) {
        // Only gates FixedUpdate; Time.timeScale and coroutines keep running.
        playing = !pause;
    }

    public bool IsGamePlaying() {
        return playing;
    }

    public void SetGameSpeed(float speed) {
        // Time.timeScale is global, so this changes the rate of every fixed step and every scaled
        // timer; Quit sets it back to 1.
        gameSpeed = speed;
        Time.timeScale = speed;
    }

    public float GetGameSpeed() {
        return gameSpeed;
    }

    public bool IsGuideMode() {
        return guideMode;
    }

    public void SetGuideMode(bool guide) {
        guideMode = guide;
    }

    public int GetTowerNumber() {
        return towerNumber;
    }

    public string[] GetSelectedTowers() {
        return selectedTowers;
    }

    // ---- Restart, next level, back to the levels ----

    private void ClearBattle() {
        // Tears down everything SetUpLevel and play created. It walks copies of the lists, since
        // Destroy calls take entries out; destroys scene objects; empties the lists; stops the
        // boss and the swipe; and clears the UI's menus and lock-on marker, leaving the manager
        // ready for SetUpLevel.
        foreach (Enemy enemy in enemys.ToArray()) {
            enemy.Destroy();
        }
        foreach (Bullet bullet in bullets.ToArray()) {
            bullet.Destroy();
        }
        foreach (Tower tower in towers.ToArray()) {
            tower.Destroy();
        }
        foreach (Obstacle obstacle in obstacles.ToArray()) {
            obstacle.Destroy();
        }
        foreach (GameObject go in levelObjects) {
            Destroy(go);
        }
        foreach (GameObject go in itemObjects) {
            Destroy(go);
        }
        foreach (GameObject go in landmines.Values) {
            Destroy(go);
        }
        levelObjects.Clear();
        itemObjects.Clear();
        bombs.Clear();
        bombDelays.Clear();
        landmines.Clear();
        StopCoroutine("OnBossDie");
        if (boss != null) {
            boss.Destroy();
        }
        flashMode = false;
        Destroy(flash);
        routes.Clear();
        routeHasWave.Clear();
        hasRabbit = false;
        rabbitSpeakCounter = 0;
        if (rabbitSpeak != null) {
            rabbitSpeak.SetActive(false);
        }
        buic.ClearActionMenu();
        buic.ClearCenterBar();
        buic.HideLockOnIndicator();
    }

    /// <summary>The same level again; the tower pick that the UI shows again keeps its choice.</summary>
    public IEnumerator GameRestart() {
        // The clear and the new set-up both happen before the single yield; selectedTowers is left
        // untouched.
        ClearBattle();
        SetUpLevel();
        yield return 0;
    }

    public IEnumerator GameNext() {
        ClearBattle();
        // gkstate[2] is the level number ResolveLevel reads, so raising it moves to the next
        // level; the tower choice is cleared and asked for again.
        UIMidlt.myMidlt.gkstate[2]++;
        Array.Clear(selectedTowers, 0, selectedTowers.Length);
        SetUpLevel();
        buic.ShowTowerSelectDialog();
        yield return 0;
    }

    public void Quit() {
        // Resets the global time scale and empties the object pool before this manager goes and
        // the level screen loads.
        Time.timeScale = 1;
        GameObjectPool.GetInstance().Clear();
        Destroy(gameObject);
        UIMidlt.myMidlt.StartCoroutine("LoadLevel");
    }

    // ---- Lock-on ----

    public void SetLockOn(DamageableEntity entity) {
        lockOn = entity;
        buic.SetLockOnIndicator(entity);
    }

    public DamageableEntity GetLockOn() {
        return lockOn;
    }

    public bool IsLockOn(DamageableEntity entity) {
        // A null entity is never reported as locked on, even when nothing is locked.
        return lockOn != null && lockOn == entity;
    }

    public void ClearLockOn() {
        lockOn = null;
        buic.HideLockOnIndicator();
    }

    public void OnDamageableDestroy(DamageableEntity entity) {
        // Drops the lock-on first so the indicator does not point at a removed entity, then takes
        // an enemy or obstacle out of its list; other entity kinds only lose the lock-on here.
        if (IsLockOn(entity)) {
            ClearLockOn();
        }
        if (entity is Enemy) {
            enemys.Remove((Enemy)entity);
        } else if (entity is Obstacle) {
            obstacles.Remove((Obstacle)entity);
            // The last obstacle falling clears the level's obstacles; ClearBattle's ones stand.
            if (obstacles.Count == 0 && ((Obstacle)entity).GetHitPoint() <= 0) {
                buic.StartCoroutine("ShowCenterObstacleClear");
                profile.levelObstacleClear[GetMode()][ProfileStage()][ProfileLevel()] = true;
                profile.SaveAll();
            }
        }
    }

    // ---- Items and pick-ups ----

    public void PickUpItem(Vector2 position, int number, string type) {
        // A zero or negative amount shows nothing. Gold and clock time live only in the battle;
        // the other items go into Profile and are saved at once. An unknown type changes nothing
        // but is still saved and shown.
        if (number <= 0) {
            return;
        }
        switch (type) {
            case "PickUpGold":
                AddGold(number);
                break;
            case "Clock":
                // number is in seconds, timeLeft in ticks.
                timeLeft = Mathf.Min(timeLeft + Mathf.RoundToInt(number / Time.fixedDeltaTime), timeLimit);
                break;
            case "GoldenRabbit":
                profile.goldenRabbit += number;
                break;
            case "Bread":
                profile.bread += number;
                break;
            case "Milk":
                profile.milk += number;
                break;
            case "Key":
                profile.key += number;
                break;
        }
        if (type != "PickUpGold" && type != "Clock") {
            profile.SaveItem();
        }
        GameObject pickUp = Instantiate(ResAndObj.pickUp) as GameObject;
        pickUp.name = type + "_" + number;
        pickUp.transform.parent = ResAndObj.pickUps;
        pickUp.transform.localPosition = position;
        pickUp.GetComponent<tk2dSprite>().SetSprite(type);
        StartCoroutine(RisePickUp(pickUp));
        ac.PlaySound(ResAndObj.audioPickUp);
    }

    /// <summary>A pick-up rises for 50 frames, fading over the last 30, and goes.</summary>
    private IEnumerator RisePickUp(GameObject pickUp) {
        tk2dSprite sprite = pickUp.GetComponent<tk2dSprite>();
        for (int t = 0; t < 50 && pickUp != null; t++) {
            pickUp.transform.Translate(0, 1f, 0);
            if (t >= 20) {
                Color color = sprite.color;
                // Alpha falls linearly over the last 30 frames: at t 35 it is 1 - 15/30 = 0.5, and
                // at t 49 about 0.03.
                color.a = 1f - (t - 20) / 30f;
                sprite.color = color;
            }
            yield return 0;
        }
        Destroy(pickUp);
    }

    public void DropItem(Vector2 position) {
        // One roll per kill: below 0.005 gives a GoldenRabbit, below 0.015 Milk and below 0.025
        // Bread. That is 0.5%, 1% and 1%, with nothing the other 97.5% of the time.
        float chance = UnityEngine.Random.value;
        if (chance < 0.005f) {
            ItemFireWork("GoldenRabbit", 1, 1, position);
        } else if (chance < 0.015f) {
            ItemFireWork("Milk", 1, 1, position);
        } else if (chance < 0.025f) {
            ItemFireWork("Bread", 1, 1, position);
        }
    }

    /// <summary>Scatters count items of the type around the position, each worth value; a tap picks one up.</summary>
    public void ItemFireWork(string type, int count, int value, Vector2 position) {
        for (int i = 0; i < count; i++) {
            GameObject item = GameObjectPool.GetInstance().Borrow("Item");
            if (item == null) {
                item = Instantiate(ResAndObj.item) as GameObject;
            }
            item.name = type + "_" + value;
            item.transform.parent = ResAndObj.items;
            float angle = UnityEngine.Random.value * 2 * Mathf.PI;
            // A single item lands on the spot; several spread 30 to 120 units out in random
            // directions. itemObjects tracks each one so ClearBattle can remove any left behind.
            float distance = count > 1 ? 30f + UnityEngine.Random.value * 90f : 0f;
            item.transform.localPosition = new Vector3(position.x + Mathf.Cos(angle) * distance, position.y + Mathf.Sin(angle) * distance, -1);
            item.GetComponent<tk2dSprite>().SetSprite(type);
            item.GetComponent<tk2dUIItem>().OnClickUIItem += buic.OnItemClicked;
            itemObjects.Add(item);
        }
    }

    public void RemoveItemObject(GameObject item) {
        // Stops tracking an item, so ClearBattle leaves it alone.
        itemObjects.Remove(item);
    }

    // ---- Skills ----

    public void ThunderAttack() {
        // Each enemy hit goes through Die, so it still pays its gold, score and drops.
        profile.thunder--;
        profile.SaveItem();
        ShowSkill(ResAndObj.thunder);
        // Every ordinary enemy above ground falls; elites stand.
        foreach (Enemy enemy in enemys.ToArray()) {
            if (enemys.Contains(enemy) && !enemy.IsElite() && !enemy.IsUnderground()) {
                enemy.Die();
            }
        }
        StartRabbitSpeak(Constant.Rabbit_Speak_Type_Skill);
    }

    public void FreezeAttack() {
        // Freeze is buff type 1 and Shackles type 8, the two types Enemy.Walk slows by. Both go to
        // every enemy; underground ones get the buff without a visible effect.
        profile.freeze--;
        profile.SaveItem();
        ShowSkill(ResAndObj.freeze);
        BuffEnemies(1, Constant.Freeze_Duration, Constant.Freeze_Value, "Frost");
    }

    public void ShacklesAttack() {
        profile.shackles--;
        profile.SaveItem();
        ShowSkill(ResAndObj.shackles);
        BuffEnemies(8, Constant.Shackles_Duration, Constant.Shackles_Value, "MudSlow");
    }

    public void SuperAttack() {
        profile.super--;
        profile.SaveItem();
        foreach (Tower tower in towers) {
            // Each tower gets an attack buff and a speed buff with the same length and value; only
            // the attack one brings the Super effect, so each tower shows one effect.
            AddBuff(tower, new Buff(Buff.BuffType.ATTACK, Constant.Super_Duration, Constant.Super_Value), "Super");
            AddBuff(tower, new Buff(Buff.BuffType.SPEED, Constant.Super_Duration, Constant.Super_Value), null);
        }
        StartRabbitSpeak(Constant.Rabbit_Speak_Type_Skill);
    }

    private void BuffEnemies(int type, int duration, int value, string effect) {
        // AddBuff does not change enemys, so this loop walks the list directly.
        foreach (Enemy enemy in enemys) {
            AddBuff(enemy, new Buff(type, duration, value), enemy.IsUnderground() ? null : effect);
        }
        StartRabbitSpeak(Constant.Rabbit_Speak_Type_Skill);
    }

    /// <summary>A buff of a type the entity holds only refreshes it; a new one brings its effect.</summary>
    private void AddBuff(GameEntity entity, Buff buff, string effect) {
        // Refreshing keeps the old buff and its effect, so repeated casts do not stack effects. A
        // new buff gets an effect that follows the entity, handed to the buff before the buff is
        // added.
        if (entity.UpdateBuff(buff)) {
            return;
        }
        if (effect != null) {
            GameObject effectObject = GameEntity.GenerateEffect(effect, entity.GetPosition(), entity.GetSize(), true, entity);
            effectObject.name = effectObject.name + " (" + entity.GetName() + ")";
            buff.SetEffect(effectObject);
        }
        entity.AddBuff(buff);
    }

    /// <summary>A skill's picture over the board for a moment.</summary>
    private void ShowSkill(GameObject prefab) {
        // Placed at the board's centre at z -5 and destroyed 50 frames later.
        GameObject skill = Instantiate(prefab) as GameObject;
        skill.transform.parent = ResAndObj.frontEffectLayer;
        skill.transform.localPosition = new Vector3(Map.Width * Map.CellSize / 2, Map.Height * Map.CellSize / 2, -5);
        StartCoroutine(DestroyLater(skill, 50));
    }

    private IEnumerator DestroyLater(GameObject go, int frames) {
        // Counts rendered frames with yield return 0, so its length in seconds follows the frame
        // rate, not Time.timeScale.
        for (int i = 0; i < frames; i++) {
            yield return 0;
        }
        Destroy(go);
    }

    public void BuriedLandmine(Integer2 grid) {
        // Uses one landmine from the profile and saves it, marks the cell LANDMINE, and stores the
        // mine by cell for IfStepLandmine.
        profile.landmine--;
        profile.SaveItem();
        GameObject landmine = Instantiate(ResAndObj.landmine) as GameObject;
        landmine.name = "Landmine" + grid.x.ToString("00") + grid.y.ToString("00");
        landmine.transform.parent = ResAndObj.backMapLayer;
        landmine.transform.localPosition = Map.GetPositionByGrid(grid);
        map.SetGridType(grid, Map.GridType.LANDMINE);
        // A clone keeps the key fixed even if the caller's Integer2 changes later; the lookup
        // needs Integer2 keys that compare by x and y.
        landmines[grid.Clone()] = landmine;
    }

    public bool IfStepLandmine(Integer2 grid) {
        // A mine goes off once: it is removed, destroyed and its cell set back to EMPTY, and true
        // tells the enemy to die.
        GameObject landmine;
        if (!landmines.TryGetValue(grid, out landmine)) {
            return false;
        }
        landmines.Remove(grid);
        Destroy(landmine);
        map.SetGridType(grid, Map.GridType.EMPTY);
        return true;
    }

    public void StartRabbitSpeak(int type) {
        // hasRabbit is set only by BuildMap for a route that does not loop, so a level whose
        // routes all loop shows no rabbit speech.
        if (!hasRabbit) {
            return;
        }
        if (rabbitSpeak == null) {
            rabbitSpeak = Instantiate(ResAndObj.speak) as GameObject;
            rabbitSpeak.name = "Speak (Rabbit)";
            rabbitSpeak.transform.parent = ResAndObj.speaks;
            rabbitSpeak.GetComponent<FollowEntity>().enable = false;
        }
        rabbitSpeak.SetActive(true);
        // A rabbit left of x 768 gets its bubble 200 to the right, otherwise 200 to the left;
        // below y 448 it goes 200 up, otherwise 200 down. A rabbit at (1200, 300) gets (-200,
        // +200), at z -5.
        rabbitSpeak.transform.localPosition = rabbitPosition + new Vector3(rabbitPosition.x < 768 ? 200 : -200, rabbitPosition.y < 448 ? 200 : -200, -5);
        tk2dTextMesh text = rabbitSpeak.GetComponentInChildren<tk2dTextMesh>();
        text.text = rabbitSpeakStrings[type];
        text.Commit();
        rabbitSpeakCounter = Constant.Rabbit_Speak_Delay;
    }

    /// <summary>Every pet is grown: towers hit a fifth harder.</summary>
    public bool IsCultComplete() {
        // With no pets counted the loop never runs, and the method returns true.
        for (int i = 0; i < UIMidlt.myMidlt.culPetCount; i++) {
            if (profile.culPetState[i, 0] != 2) {
                return false;
            }
        }
        return true;
    }

    // ---- Obstacles, bombs, bosses and the swipe ----

    // A fallen bomb goes off Constant.Bomb_Delay ticks later: BombDamage to every enemy above ground and obstacle within one cell of its cells.
    public void AddBomb(Integer2 grid, Integer2 across) {
        // across is the obstacle's size in cells. The centre shifts half a cell per extra cell,
        // and each size adds one cell per side: a 2 by 2 obstacle passes 4 × CellSize / 2 each
        // way.
        Vector2 centre = Map.GetPositionByGrid(grid) + new Vector2((across.x - 1) * Map.CellSize / 2, (across.y - 1) * Map.CellSize / 2);
        bombs.Add(new RectangleTrigger(centre, (across.x + 2) * Map.CellSize / 2, (across.y + 2) * Map.CellSize / 2));
        bombDelays.Add(Constant.Bomb_Delay);
    }

    private void UpdateBombs() {
        // Runs backwards so that removing a fired bomb keeps the rest in place. The delay drops
        // before the test, so a delay of 1 fires on the next tick. Bombs that obstacles add while
        // taking damage here land past the current index and wait until the next tick.
        for (int i = bombs.Count - 1; i >= 0; i--) {
            if (--bombDelays[i] > 0) {
                continue;
            }
            Trigger area = bombs[i];
            bombs.RemoveAt(i);
            bombDelays.RemoveAt(i);
            ac.PlaySound(ResAndObj.audioBomb);
            foreach (Enemy enemy in enemys.ToArray()) {
                if (enemys.Contains(enemy) && area.CollideBy(enemy.GetCollider())) {
                    enemy.BeDamaged(BombDamage);
                }
            }
            foreach (Obstacle obstacle in obstacles.ToArray()) {
                if (obstacles.Contains(obstacle) && area.CollideBy(obstacle.GetCollider())) {
                    obstacle.BeDamaged(BombDamage);
                }
            }
        }
    }

    /// <summary>
    /// The stage's boss comes with the wave that names it, on each play of the level until its
    /// visits there are spent; each visit gone starts it a fifth of its hit points lower (its
    /// status). Towers lock on to it, and swipes take over the board's taps.
    /// </summary>
    private void StartBoss(string type) {
        // The visits left come from the profile for this stage and level, and at 0 the wave runs
        // without a boss. SetLockOn reads the boss field just after construction, so the new Boss
        // must be there by then; flashMode sends swipes to it.
        int visits = profile.bossChallengeCounter[stageNumber][level];
        if (visits <= 0) {
            return;
        }
        new Boss(type, BossVisits - visits);
        flashMode = true;
        SetLockOn(boss);
        ac.PlayBackground(ResAndObj.audioBGBoss);
    }

    public bool IsFlashMode() {
        return flashMode;
    }

    /// <summary>The swipe so far: a flash from where it started to where the finger is.</summary>
    public void SetFlash(Vector2 start, Vector2 end) {
        // Ignored while paused. The flash is centred between the two points, turned to their angle
        // and stretched to their length in cells, so a swipe two cells long gets x scale 2.
        if (!playing) {
            return;
        }
        if (flash == null) {
            flash = Instantiate(ResAndObj.flash) as GameObject;
            flash.transform.parent = ResAndObj.flashes;
        }
        flash.transform.localPosition = (start + end) / 2;
        flash.transform.localRotation = Quaternion.Euler(0, 0, ToolSet.AngleOfPoints2D(start, end));
        flash.transform.localScale = new Vector3((end - start).magnitude / Map.CellSize, 1, 1);
    }

    /// <summary>A finished swipe hurts the boss once when its line crosses the boss; its flash goes soon after.</summary>
    public void EndFlash(Vector2 start, Vector2 end) {
        // No flash means no swipe drew one, so nothing happens. The flash is handed to
        // DestroyLater and forgotten, so the next swipe makes a new one; the boss takes
        // FlashDamage at most once per swipe.
        if (flash == null) {
            return;
        }
        StartCoroutine(DestroyLater(flash, FlashFadeFrames));
        flash = null;
        if (boss != null && !boss.IsDead() && new SegmentTrigger(start, end).CollideBy(boss.GetCollider())) {
            boss.BeDamaged(FlashDamage);
        }
    }

    /// <summary>
    /// The boss has spent this visit's share of hit points (it retreats) or its last (it dies):
    /// the swipe ends, towers let it go, and the level has one visit less, saved.
    /// </summary>
    public void EndFlashMode() {
        // The visit is used up here whether the boss retreats or dies, and it is saved at once.
        flashMode = false;
        Destroy(flash);
        if (IsLockOn(boss)) {
            ClearLockOn();
        }
        profile.bossChallengeCounter[stageNumber][level]--;
        profile.SaveBoss();
    }

    /// <summary>The boss has died: its banner, the stage's music back, and it goes with the banner.</summary>
    public IEnumerator OnBossDie(int bossIndex) {
        // ClearBattle stops this coroutine by name; otherwise the boss is destroyed after
        // Boss_Delay frames while its banner shows.
        buic.StartCoroutine("ShowBossClear", bossIndex);
        ac.StartCoroutine("FadeOutToBackground", ResAndObj.audioBGStage);
        for (int i = 0; i < Constant.Boss_Delay; i++) {
            yield return 0;
        }
        boss.Destroy();
    }
}
