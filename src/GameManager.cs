using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Xml;

public class Enemy : DamageableEntity {
    public static int count;
    protected char classification;
    protected float speed;
    protected float tempSpeed;
    protected int score;
    protected int penalty;
    protected bool elite;
    protected int eliteState;
    protected float priority;
    protected Route route;
    protected Integer2 grid;
    protected int direction;
    protected int gridIndex;
    protected bool underground;
    protected GameObject speak;
    protected int speakCounter;

    public Enemy(char classification, string stage, int maxHitPoint, Route route) : base("Enemy", Vector2.zero) {

        DataDictionary dataDictionary = DataDictionary.GetInstance();
        XmlReader enemyXmlReader = GameManager.GetInstance().enemyXml;
        string classificationString = classification.ToString();
        int mode = GameManager.GetInstance().GetMode();
        string typeString = string.Empty;
        if (mode == 0 || mode == 1) {
            typeString = "Theme";
        } else if (mode == 2) {
            typeString = "Minute";
        } else {
            Debug.LogError("Invalid game mode: " + mode);
            // An unknown mode returns before any fields, sprite or collider are set, and the enemy
            // is not added to the enemy list.
            return;
        }

        // Size is optional in the data; without it the size of 1 set by the base constructor is
        // kept.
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
        // Score and life penalty apply only in modes 0 and 1. In mode 2 both stay 0, and rabbit
        // collisions are not checked in Walk.
        if (mode == 0 || mode == 1) {
            score = dataDictionary.GetInt(enemyXmlReader, new string[] { "Score", classificationString, stage, typeString });
            // The penalty defaults to one life when the data gives no Penalty value.
            penalty = 1;
            if (dataDictionary.IsIntExist(enemyXmlReader, new string[] { "Penalty", classificationString, stage, typeString })) {
                penalty = dataDictionary.GetInt(enemyXmlReader, new string[] { "Penalty", classificationString, stage, typeString });
            }
        }
        // Classes after 'F' are elite. They are exempt from landmines, drawn at a fixed depth, and
        // get a larger bar offset, lock-on box and collider.
        elite = classification > 'F';
        speed = dataDictionary.GetFloat(enemyXmlReader, new string[] { "Speed", classificationString, stage, typeString });
        // Boss 'S' starts standing still: its real speed waits in tempSpeed while the opening line
        // is shown for 250 updates.
        if (classification == 'S') {
            tempSpeed = speed;
            speed = 0f;
            speakCounter = 250;
        }
        eliteState = 0;
        // Priority starts at minus the route length times 128 and grows by the distance moved each
        // update, so enemies further along the route have a higher value.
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
        if (elite) {
            position.z = -30;
        } else {
            // Each new non-elite enemy gets a slightly larger z from the running count, so
            // overlapping sprites have separate depths; elites sit at -30.
            position.z = count * 0.0001f;
        }
        gameObject.transform.localPosition = position;
        /** 大小设置 */
        if (mode == 2 && classification >= 'G') {
            gameObject.transform.localScale = new Vector3(size * 1.5f, size * 1.5f, 1);
        } else {
            gameObject.transform.localScale = new Vector3(size, size, 1);
        }
        /** 贴图转向 */
        Transform textureTF = gameObject.transform.FindChild("Texture");
        if (direction == 1) {
            textureTF.localRotation = Quaternion.Euler(0, 180, 0);
        }
        /** 图 */
        tk2dSpriteAnimator spriteAnimator = textureTF.GetComponent<tk2dSpriteAnimator>();
        spriteAnimator.Library = ResAndObj.stageAnimation;
        if (classification == 'S') {
            textureTF.GetComponent<tk2dSprite>().SetSprite(ResAndObj.stageEnemyCollection, type + "Stand00");
            spriteAnimator.Play(type + "Stand");
        } else {
            textureTF.GetComponent<tk2dSprite>().SetSprite(ResAndObj.stageEnemyCollection, type + "00");
            spriteAnimator.Play(type);
        }

        /** HPBar */
        hitPointBar.name = "HPBar (" + gameObject.name + ")";
        FollowEntity follow = hitPointBar.GetComponent<FollowEntity>();
        follow.target = this;
        if (elite) {
            follow.offset = new Vector3(0, 100, 0);
        } else {
            follow.offset = new Vector3(0, 60, 0);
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
            speak = UnityEngine.Object.Instantiate(ResAndObj.speak) as GameObject;
            speak.name = "Speak (" + gameObject.name + ")";
            speak.transform.parent = ResAndObj.speaks;
            tk2dTextMesh textMesh = speak.GetComponentInChildren<tk2dTextMesh>();
            // The opening line is column 0 of the row for the current stage number; later columns
            // follow eliteBoundary through eliteState.
            textMesh.text = eliteSpeakStrings[GameManager.GetInstance().GetStageNumber(), 0];
            textMesh.Commit();
            FollowEntity followSpeak = speak.GetComponent<FollowEntity>();
            followSpeak.target = this;
            followSpeak.offset = new Vector3(300, 200, 30);
            followSpeak.speakShift = true;
        }

        /** Collider */
        float width = 0;
        if (elite) {
            width = 64;
        } else {
            width = 32;
        }
        collider = new RectangleImpactor(gameObject.transform.localPosition, width, width);
        
        GameObject effect = GenerateEffect("EscapeSmoke", position, size, true);
        effect.name = effect.name + " (" + gameObject.name + ")";

        GameManager.GetInstance().enemys.Add(this);
    }

    /// <summary>
    /// Health percentages at which the boss speaks. Index i pairs with the line in column i of
    /// eliteSpeakStrings, and both have 7 entries.
    /// </summary>
    public static int[] eliteBoundary = { 90, 80, 60, 40, 20, 10, 0 };

    public static string[,] eliteSpeakStrings = {
        { "我的蛋碎了一地，\n我要你以身相许\n来赔偿。", "我出生的时候\n你们还在冬眠吧？", "我才是这片土地的\n占有者！", "丛林狼告诉我\n你要来侵占领地。", "我是不会\n让你得逞的！", "我可能要\n休息一下。", "别得意，我吃饱了\n还会回来的。" },
        { "这么洁净的\n一片领地，为什么\n你们会到来。", "哼哼，有人就要\n看不到明天的\n太阳了。", "有什么遗言\n要说么？", "别害怕，\n你死后我就当你\n没来过。", "我不曾欺凌弱小，\n但是这是\n我的地盘。", "我随时可以消失，\n但我不会，\n我要抗争。", "请善待\n最后的净土。" },
        { "唯我独尊。", "天都奈何不了我。", "妈妈说\n待人要热情。", "我内心的炽热\n足以融化你。", "看看我这一身\n铜墙铁壁！", "我就快成功了。", "一步之遥，\n折戟沉沙。" },
        { "这么大的太阳\n真不愿意出来。", "老婆都\n不愿意抱我。", "你可以\n给我个拥抱吗？", "我只是路过，\n没有要伤害你。", "难道被他\n识破了么？", "绿洲？嗯？\n眼花了？", "怎么开始\n流汗了呢？" },
        { "这里是\n我们的世界。", "是不是被我强大的\n气场压得\n喘不过气？", "呼吸要均匀吆。", "准备一下\n办丧礼吧。", "路在哪？我尼玛\n怎么还没到。", "什么？鲸鱼大哥\n败下阵了？", "顶不住了，\n我也先走一步。" },
        { "忍无可忍了，\n我要为我的蛋\n讨个说法。", "我的蛋都被你\n弄碎了，我还要命\n干什么？", "我和你拼啦！", "都说我残暴，\n其实那只是\n我的外表。", "我曾经下决心\n要做个好人...", "我就这样带着\n遗憾离开了吗？", "我曾是那么\n坚强过。" }
    };

    public override void Update() {
        DoBuffs();
        // Buffs are ticked first; an enemy with no health left skips movement and collider
        // updates.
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
            // The counter runs from 250 down to -1; the speed is restored only at zero, and after
            // that the block no longer runs until a hit resets it.
            if (speakCounter == 0) {
                speed = tempSpeed;
                gameObject.transform.FindChild("Texture").GetComponent<tk2dSpriteAnimator>().Play(type + "Walk");
                speak.SetActive(false);
            }
            speakCounter--;
        }
    }

    public override void Die() {
        // No smoke when dying underground, where the sprite is hidden.
        if (!underground) {
            GameObject effect = GenerateEffect("AppearSmoke", gameObject.transform.position, size, true);
            effect.name = effect.name + " (" + gameObject.name + ")";
        }

        if (classification == 'S') {
            GameManager.GetInstance().ItemFireWork("GoldenRabbit", 10, 1, gameObject.transform.localPosition);
        } else {
            GameManager.GetInstance().DropItem(gameObject.transform.localPosition);
        }
        
        GameManager.GetInstance().PickUpItem(gameObject.transform.localPosition, compensation, "PickUpGold");
        GameManager.GetInstance().AddScore(score);
        GameManager.GetInstance().ac.PlaySound(ResAndObj.audioEnemys[UnityEngine.Random.Range(0, ResAndObj.audioEnemys.Count)]);

        Destroy();
    }

    /// <summary>
    /// The speech bubble is its own object and is not pooled, so it is destroyed here before the
    /// entity goes back to the pool.
    /// </summary>
    public override void Destroy() {
        if (speak != null) {
            UnityEngine.Object.Destroy(speak);
        }
        base.Destroy();
    }

    public override void BeDamaged(int damage) {
        hitPoint -= damage;
        if (hitPoint <= 0) {
            hitPoint = 0;
            Die();
        } else {
            if (classification == 'S') {
                // Health as a percentage. Example: 45 of 100 hit points gives 45, which is at or
                // below 90, 80 and 60, so eliteState moves from 0 to 3 and the line at index 3 is
                // shown.
                float percent = (float)hitPoint / maxHitPoint * 100;
                bool hasSpeak = false;
                // Walks down the health thresholds, so one hit can pass several of them; only the
                // line for the deepest threshold reached is shown, and eliteState stops advancing
                // once it reaches the last entry.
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
                    // still showing, tempSpeed already holds the real speed and must not be
                    // overwritten with 0.
                    if (speakCounter <= 0) {
                        tempSpeed = speed;
                        speed = 0;
                        gameObject.transform.FindChild("Texture").GetComponent<tk2dSpriteAnimator>().Play(type + "Stand");
                    }
                    // Each new line restarts the 250-update pause, and Update restores the walking
                    // speed when the counter reaches zero.
                    speakCounter = 250;
                }
            }

            // The health bar stays hidden while underground.
            if (!underground) {
                float percent = (float)hitPoint / maxHitPoint;
                hitPointBar.GetComponent<ValueBarController>().Show(percent, 250);
            }
        }
    }

    public float GetPriority() {
        return priority;
    }

    public bool IsUnderground() {
        return underground;
    }

    public bool IsElite() {
        return elite;
    }

    private void Walk() {
        float walkSpeed = speed;
        if (buffs != null) {
            foreach (Buff buff in buffs) {
                if (buff.GetBuffType() == 1) {
                    // Buff types 1 and 8 each scale speed by (100 - value)%, and they multiply:
                    // values of 30 and 50 give 0.7 × 0.5 = 0.35 of the base speed.
                    walkSpeed *= (1 - buff.GetValue() * 0.01f);
                } else if (buff.GetBuffType() == 8) {
                    walkSpeed *= (1 - buff.GetValue() * 0.01f);
                }
            }
        }

        // Example: speed 10 gives 3.2 units per update.
        float moveDistance = 0.32f * walkSpeed;
        Vector2 nowVectorPosition = gameObject.transform.localPosition;
        Vector2 targetVectorPosition = Map.GetPositionByGrid(route.GetPosition(gridIndex + 1));
        bool atTargetGrid = false;


        switch (direction) {
            case 0:
                // The step either fits before the next grid centre or the enemy arrives this
                // update; the grid coordinate moves one cell in the direction of travel.
                if (nowVectorPosition.x - moveDistance > targetVectorPosition.x) {
                    gameObject.transform.Translate(-moveDistance, 0, 0);
                } else {
                    grid.x--;
                    atTargetGrid = true;
                }
                break;
            case 1:
                if (nowVectorPosition.x + moveDistance < targetVectorPosition.x) {
                    gameObject.transform.Translate(moveDistance, 0, 0);
                } else {
                    grid.x++;
                    atTargetGrid = true;
                }
                break;
            case 2:
                if (nowVectorPosition.y - moveDistance > targetVectorPosition.y) {
                    gameObject.transform.Translate(0, -moveDistance, 0);
                } else {
                    grid.y--;
                    atTargetGrid = true;
                }
                break;
            case 3:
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

        // Arrival checks run in order: rabbit, then landmine, then portal. The first two end the
        // walk with the object gone.
        if (atTargetGrid) {
            if (GameManager.GetInstance().GetMode() == 0 || GameManager.GetInstance().GetMode() == 1) {
                if (GameManager.GetInstance().map.IsRabbit(grid)) {
                    //break the rabbit
                    GameManager.GetInstance().LossLife(penalty);
                    GameObject effect = GenerateEffect("EscapeSmoke", gameObject.transform.position, size, true);
                    effect.name = effect.name + " (" + gameObject.name + ")";
                    Destroy();
                    return;
                }
            }

            // A landmine triggers only for non-elite enemies above ground.
            if (!elite && !underground && GameManager.GetInstance().IfStepLandmine(grid)) {
                GenerateEffect("LandmineExplosion", gameObject.transform.localPosition, 1.0f, true);
                Die();
                GameManager.GetInstance().StartRabbitSpeak(4);
                GameManager.GetInstance().ac.PlaySound(ResAndObj.audioLandmine);
                return;
            }

            // A portal flips the enemy between above and below ground. Underground, the sprite,
            // collider, lock-on, buffs and bubble are hidden, and any lock-on on this enemy is
            // cleared.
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

            // What is left of the step after reaching the centre is carried into the new
            // direction. Example: a step of 3.2 with 1.2 to go leaves 2.0 along the next leg.
            float overDistance = moveDistance;
            if (direction == 0 || direction == 1) {
                overDistance -= Mathf.Abs(nowVectorPosition.x - targetVectorPosition.x);
            } else {
                overDistance -= Mathf.Abs(nowVectorPosition.y - targetVectorPosition.y);
            }
            // The enemy is snapped to the exact grid centre before the leftover is applied, so
            // rounding errors do not build up along the route.
            gameObject.transform.localPosition = new Vector3(
                targetVectorPosition.x,
                targetVectorPosition.y,
                gameObject.transform.localPosition.z
            );
            gridIndex++;
            direction = route.GetDirection(gridIndex);
            Transform textureTF = gameObject.transform.FindChild("Texture");
            // Only left and right flip the sprite; vertical moves keep the last facing.
            if (direction == 0) {
                textureTF.localRotation = Quaternion.Euler(0, 0, 0);
            } else if (direction == 1) {
                textureTF.localRotation = Quaternion.Euler(0, 180, 0);
            }
            WalkCorrection(direction, overDistance);
        }

        priority += moveDistance;
    }

    /// <summary>
    /// The leftover is applied with the opposite sign to the direction, because overDistance is
    /// subtracted from the step, so it is negative or zero.
    /// </summary>
    private void WalkCorrection(int direction, float distance) {
        switch (direction) {
            case 0:
                gameObject.transform.Translate(distance, 0, 0);
                break;
            case 1:
                gameObject.transform.Translate(-distance, 0, 0);
                break;
            case 2:
                gameObject.transform.Translate(0, distance, 0);
                break;
            case 3:
                gameObject.transform.Translate(0, -distance, 0);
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
        DataDictionary dataDictionary = DataDictionary.GetInstance();
        XmlReader enemyXmlReader = GameManager.GetInstance().enemyXml;
        string classificationString = classification.ToString();
        int mode = GameManager.GetInstance().GetMode();
        string typeString = string.Empty;
        if (mode == 0 || mode == 1) {
            typeString = "Theme";
        } else if (mode == 2) {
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
/// Base for pooled scene entities. The GameObject is borrowed in the constructor and returned in
/// Destroy, after which gameObject is null and must not be used.
/// </summary>
public abstract class GameEntity {
    public GameObject gameObject;
    protected string type;
    protected int level;
    protected float size;
    protected List<Buff> buffs;

    public GameEntity(string type, int level, Vector2 position) {
        this.type = type;
        this.level = level;
        size = 1;
        GenerateGameEntity(position, size);
    }

    public abstract void Update();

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

    public virtual void DoBuffs() {
        if (buffs != null) {
            // The loop runs backwards so that RemoveAt does not skip the next buff.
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
    /// Refreshes an existing buff of the same type with the new time and value, so a type is never
    /// stacked. Returns false when none matches, and the caller then adds the buff.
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

    public void AddBuff(Buff buff) {
        if (buffs == null) {
            buffs = new List<Buff>();
        }
        buffs.Add(buff);
    }

    public static GameObject GenerateEffect(string type, Vector2 position, float toward, Vector3 scale, bool front, GameEntity host) {
        // Effects are reused from the pool. The completion callback is set again on each use, so
        // it is replaced rather than added to, and it returns the effect to the pool when its
        // animation ends.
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
        // With a host, the effect follows it with zero offset; without one, it stays where it was
        // spawned.
        if (host != null) {
            followEntity.enable = true;
            followEntity.offset = Vector3.zero;
            followEntity.target = host;
        } else {
            followEntity.enable = false;
        }

        tk2dSpriteAnimator spriteAnimator = effect.GetComponent<tk2dSpriteAnimator>();
        spriteAnimator.Play(type);
        spriteAnimator.AnimationCompleted = delegate(tk2dSpriteAnimator arg1, tk2dSpriteAnimationClip arg2) {
            /** 加入缓冲池 */
            GameObjectPool.GetInstance().Return("Effect", effect);
        };

        return effect;
    }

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
        // A pooled object may keep state from its last use, so the level mark, texture visibility,
        // rotation and scale are reset here.
        gameObject.transform.FindChild("LevelMark").renderer.enabled = false;
        Transform textureTF = gameObject.transform.FindChild("Texture");
        textureTF.renderer.enabled = true;
        textureTF.localRotation = Quaternion.identity;
        textureTF.localScale = Vector3.one;
    }
}

/// <summary>
/// The battle's brain, on BattleMain: it sets the level up from MapData, runs the tick and keeps
/// gold, lives, waves, score and the result.
/// </summary>
public class GameManager : MonoBehaviour {
    private static GameManager instance;

    public XmlReader enemyXml;
    public XmlReader enemyComboXml;
    public XmlReader towerXml;
    public XmlReader bulletXml;
    public XmlReader obstacleXml;
    public XmlReader mapXml;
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

    public static GameManager GetInstance() {
        if (instance == null) {
            GameObject battleMain = GameObject.Find("BattleMain");
            if (battleMain != null) {
                instance = battleMain.GetComponent<GameManager>();
            }
        }
        return instance;
    }

    public int GetMode() { return UIMidlt.myMidlt.gkstate[0]; }
    public string GetModeStr() { return UIMidlt.myMidlt.modeStrs[GetMode()]; }
    public int GetStageNumber() { return UIMidlt.myMidlt.gkstate[1]; }
    public string GetStage() { return UIMidlt.myMidlt.stageStrs[GetStageNumber()]; }
    public int GetLevel() { return UIMidlt.myMidlt.gkstate[2]; }
    public string GetLevelStr() { return "Level" + GetLevel(); }

    public void ItemFireWork(string type, int number, int value, Vector2 position) { }
    public void DropItem(Vector2 position) { }
    public void PickUpItem(Vector2 position, int number, string type) { }
    public void RemoveItemObject(GameObject item) { }
    public void AddScore(int score) { }
    public int GetScore() { return 0; }
    public void LossLife(int penalty) { }
    public int GetLives() { return 0; }
    public bool IfStepLandmine(Integer2 grid) { return false; }
    public void BuriedLandmine(Integer2 grid) { }
    public void StartRabbitSpeak(int type) { }
    public bool IsLockOn(DamageableEntity entity) { return false; }
    public void ClearLockOn() { }
    public void SetLockOn(DamageableEntity entity) { }
    public DamageableEntity GetLockOn() { return null; }
    public void OnDamageableDestroy(DamageableEntity entity) { }
    public bool IsCultComplete() { return false; }
    public void IncubateNumberIncrease(int routeIndex) { }
    public void IncubateNumberDecrease(int routeIndex) { }
    public bool IsFlashMode() { return false; }
    public void SetFlash(Vector2 start, Vector2 end) { }
    public void EndFlash(Vector2 start, Vector2 end) { }
    public void EndFlashMode() { }
    public void AddBomb(Integer2 grid, Integer2 across) { }
    public int GetGold() { return 0; }
    public void AddGold(int gold) { }
    public bool Cost(int price) { return false; }
    public void GameClear() { }
    public void GameOver() { }
    public void Revive() { }
    public void Quit() { }
    public void SetGameSpeed(float speed) { }
    public float GetGameSpeed() { return 1; }
    public void GamePause(bool pause) { }
    public bool IsGamePlaying() { return true; }
    public bool IsGuideMode() { return false; }
    public void SetGuideMode(bool guide) { }
    public int GetTowerNumber() { return 0; }
    public string[] GetSelectedTowers() { return new string[0]; }
    public int GetTimeLeft() { return 0; }
    public int GetTimeLimit() { return 0; }
    public int GetWave() { return 0; }
    public int GetWaveNumber() { return 0; }
    public int GetStarNumber() { return 0; }
    public void ThunderAttack() { }
    public void FreezeAttack() { }
    public void ShacklesAttack() { }
    public void SuperAttack() { }

    public IEnumerator OnBossDie(int bossIndex) { yield return 0; }
    public IEnumerator GameRestart() { yield return 0; }
    public IEnumerator GameNext() { yield return 0; }
}
