/*
 * A boss enemy built from the enemy XML. The constructor reads size, hit points, width, index and
 * collider, spawns a sprite child for each configured part position (shared parts, then parts for
 * the current status), and attaches an HP bar and a speech bubble that follow it. Update runs a
 * movement state machine (enter, circle, escape, stay), starts delayed part animations, and hides
 * the bubble when its timer runs out. BeDamaged checks HP against a floor set per status: reaching
 * that floor makes the boss escape, reaching zero calls Die, and otherwise crossing a speakLimit
 * threshold shows that threshold's line.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Boss : DamageableEntity
{
	/// <summary>
	/// HP fractions in falling order at which the boss speaks; index i also selects column i of
	/// speakStrings. A hit that moves the fraction from at or above a value to below it shows that
	/// line, e.g. 0.90 to 0.80 crosses 0.85, index 1.
	/// </summary>
	public static float[] speakLimit = new float[] {0.95f, 0.85f, 0.75f, 0.65f, 0.55f,
													0.45f, 0.34f, 0.25f, 0.15f, 0.05f};
	/// <summary>
	/// Speech lines indexed by [bossIndex, threshold index]: three rows of ten, so bossIndex from
	/// the XML has to be 0 to 2 and each row has to match speakLimit.Length. The \n breaks wrap the
	/// text inside the bubble.
	/// </summary>
	public static string[,] speakStrings = new string[,] { 
		{"呀？这里好像\n蛮冷的，不过幸好\n我带了保暖内衣。",
		"大王派我来巡山，\n巡完南山呀\n巡北山。", 
		"我是来自大都市\n上海的，我是善良\n的狐狸。",
		"在我身上摸来\n摸去的，你是不是\n也喜欢我呀。",
		"凭我小狐仙的\n智慧，你怎么可能\n战胜我。",
		"可恶的狼大王，\n自己在家烤火炉，\n派我来抓兔子。",
		"想不到现在\n高手这么多，\n我有点慌了。",
		"我是给那个坏狼\n打工的，美女\n手下留情呀。",
		"我把坏狼的计划\n都告诉你好不好？",
		"想我小狐仙居然\n被这样打败了。"},{
		"我一点也不讨厌\n别人在我身上\n划来划去。",
		"你是造了什么孽，\n要在这里遇见我。",
		"你是在玩游戏吗？\n请求你用点力\n好不好。",
		"你的攻击对我来说\n无关痛痒，\n快放弃吧！",
		"难道我会告诉你\n我现在很不\n舒服吗？",
		"我要生气了，\n你看我的样子像\n是在开玩笑吗？",
		"我在前线冲锋\n陷阵，小的们可别\n偷懒呀！",
		"谁在流血呀，\n我好像有点晕。",
		"不怕神一样的\n对手，就怕猪一样\n的队友！",
		"如果我挂了，\n请千万不要糟蹋\n了我的海域。"},{

		"没用的废物，\n还要本大王\n亲自出手。",
		"不要害怕，\n我是不会伤害\n美女的。",
		"我不会轻轻地伤害\n你们，只会吃掉\n你们的，哼哼。",
		"不要哀求我，\n我不会放过\n你们的。",
		"你以为你真的\n伤害的了我吗？\n我只是有点饿了。",
		"居然开始体力\n不支了，这是\n怎么回事？",
		"虽然我很疼，\n我不说应该没人\n知道吧？",
		"不管怎样，\n一定不能让他们\n看出我的疲惫。",
		"难道就这样\n被打败了吗？\n这是真的吗？",
		"啊啊啊，我还会\n再回来的..."}};
	
	/// <summary>
	/// Read from XML; the constructor uses it to place the boss half its width beyond x 1664 at
	/// spawn.
	/// </summary>
	protected int width;
	/// <summary>
	/// Current phase of Floating's state machine, one of the Constant.Boss_Move_Status values; it
	/// starts at Enter.
	/// </summary>
	protected int moveStatus;
	/// <summary>
	/// Step within the 1250-step circling cycle; set to 312 when circling begins.
	/// </summary>
	protected int circleCounter;
	protected int bossIndex;
	/// <summary>
	/// HP floor for this status; dropping to or below it makes the boss escape instead of dying.
	/// </summary>
	protected int hpLimit;
	protected List<GameObject> parts;
	protected GameObject speak;
	/// <summary>
	/// Frames left before the speech bubble hides. It starts at 0, so the first Update hides the
	/// bubble, and it then rests at -1 until the next line is spoken.
	/// </summary>
	protected int speakCounter;
	/// <summary>
	/// Part animations waiting for a delayed start; null until a part with a delayed start is
	/// loaded.
	/// </summary>
	protected List<AnimationStarter> animationStarters;

	/// <summary>
	/// status chooses which fifth of the HP pool this encounter covers. hitPoint starts at (1 - 0.2
	/// × status) × max, and hpLimit is one fifth lower. With max 1000 and status 1, the boss starts
	/// at 800 and escapes at 600. With status 4 the limit is 0, so the boss can only die.
	/// </summary>
	public Boss(string type, int status) : base(type)
	{
		XmlReader xr = GameManager.GetInstance().enemyXml;
		size = 1;
		// Size is optional and defaults to 1; it scales the whole boss object.
		if(xr.IsNodeExist("Size", new string[]{type, "Boss"})) {
			size = xr.ReadFloat(new string[]{"Size", type, "Boss"});
		}
		maxHitPoint = xr.ReadInt(new string[]{"HitPoint", type, "Boss"});
		width = xr.ReadInt(new string[]{"Width", type, "Boss"});
		moveStatus = Constant.Boss_Move_Status_Enter;
		circleCounter = 0;
		bossIndex = xr.ReadInt(new string[]{"Index", type, "Boss"});
		hitPoint = Mathf.RoundToInt(maxHitPoint * (1 - status * 0.2f));
		hpLimit = Mathf.RoundToInt(maxHitPoint * (1 - (status + 1) * 0.2f));

		gameObject.name = type;
		gameObject.transform.parent = ResAndObj.bossLayer;
		// Spawns at x 1664 + width/2 at a fixed height; Floating moves it left while in Enter.
		gameObject.transform.localPosition = new Vector3(1024 + 640 + width * 0.5f, 612, 0);
		gameObject.transform.localScale = new Vector3(size, size, 1);

		// Removes any children already on the object before the configured parts are added.
		for(int i = gameObject.transform.childCount - 1; i >= 0; i --) {
			GameObject.Destroy(gameObject.transform.GetChild(i).gameObject);
		}
		List<XmlReader> partNodes = xr.ReadList(new string[]{"Parts", type, "Boss"});
		foreach(XmlReader part in partNodes) {
			int j = 0;
			string nodeName = part.NodeName();
			// Each part node gives one sprite per PositionN. Index 0 is always built, and its
			// Position0 is read without an existence check; later indices are built only while
			// PositionN exists.
			while(j == 0 || xr.IsNodeExist("Position" + j, new string[]{nodeName, "Parts", type, "Boss"})) {
				Transform bp = ((GameObject)GameObject.Instantiate(ResAndObj.bossPart)).transform;
				bp.name = nodeName + "_" + j;
				bp.parent = gameObject.transform;
				float x = xr.ReadFloat(new string[]{"x", "Position" + j, nodeName, "Parts", type, "Boss"});
				float y = xr.ReadFloat(new string[]{"y", "Position" + j, nodeName, "Parts", type, "Boss"});
				float z = xr.ReadFloat(new string[]{"z", "Position" + j, nodeName, "Parts", type, "Boss"});
				bp.localPosition = new Vector3(x, y, z);
				float r = 0;
				if(xr.IsNodeExist("Rotation" + j, new string[]{nodeName, "Parts", type, "Boss"})) {
					r = xr.ReadFloat(new string[]{"Rotation" + j, nodeName, "Parts", type, "Boss"});
				}
				// A rotation of 0 leaves the instantiated rotation as it is.
				if(r != 0) {
					bp.localRotation = Quaternion.Euler(new Vector3(0, 0, r));
				}
				bp.transform.localScale = Vector3.one;
				// With Tk2dAnimation, the sprite starts on frame type+part+"00" and plays the
				// named clip; otherwise the static sprite type+part is used.
				if(xr.IsNodeExist("Tk2dAnimation", new string[]{nodeName, "Parts", type, "Boss"})) {
					bp.GetComponent<tk2dSprite>().SetSprite(ResAndObj.stageEnemyCollection, type + nodeName + "00");
					tk2dSpriteAnimator stageEnemy = bp.GetComponent<tk2dSpriteAnimator>();
					stageEnemy.Library = ResAndObj.stageAnimation;
					stageEnemy.Play(xr.ReadString(new string[]{"Tk2dAnimation", nodeName, "Parts", type, "Boss"}));
				} else {
					bp.GetComponent<tk2dSprite>().SetSprite(ResAndObj.stageEnemyCollection, type + nodeName);
				}
				if(xr.IsNodeExist("Animation", new string[]{nodeName, "Parts", type, "Boss"})) {
					UnityEngine.Animation animation = bp.GetComponent<UnityEngine.Animation>();
					string fileName = xr.ReadString(new string[]{"Type", "Animation", nodeName, "Parts", type, "Boss"});
					int startTime = 0;
					if(xr.IsNodeExist("StartTime", new string[]{"Animation", nodeName, "Parts", type, "Boss"})) {
						startTime = xr.ReadInt(new string[]{"StartTime", "Animation", nodeName, "Parts", type, "Boss"});
					}
					AnimationClip clip = Resources.Load(fileName) as AnimationClip;
					animation.AddClip(clip, fileName);
					animation.clip = clip;
					// A positive StartTime defers Play by that many Update calls through
					// animationStarters; otherwise the clip plays at once.
					if(startTime > 0) {
						if(animationStarters == null) {
							animationStarters = new List<AnimationStarter>();
						}
						animationStarters.Add(new AnimationStarter() {counter = startTime, animation = animation});
					} else {
						animation.Play();
					}
				}
				// Post-increment compares j before it grows, so the loop breaks after index 10,
				// giving at most eleven sprites per part.
				if(j++ > 9) break;
			}
		}
		List<XmlReader> statusPartNodes = null; 
		// Extra parts for the current status sit under Status/StatusN and are built the same way
		// as the shared parts.
		if(xr.IsNodeExist("Parts", new string[]{"Status" + status, "Status", type, "Boss"})) {
			statusPartNodes = xr.ReadList(new string[]{"Parts", "Status" + status, "Status", type, "Boss"});
		}
		if(statusPartNodes != null) {
			foreach (XmlReader part in statusPartNodes) {
				int j = 0;
				string nodeName = part.NodeName();
				while(j == 0 || xr.IsNodeExist("Position" + j, new string[]{nodeName, "Parts", "Status" + status, "Status", type, "Boss"})) {
					Transform bp = ((GameObject)GameObject.Instantiate(ResAndObj.bossPart)).transform;
					bp.name = nodeName + "_" + j;
					bp.parent = gameObject.transform;
					float x = xr.ReadFloat(new string[]{"x", "Position" + j, nodeName, "Parts", "Status" + status, "Status", type, "Boss"});
					float y = xr.ReadFloat(new string[]{"y", "Position" + j, nodeName, "Parts", "Status" + status, "Status", type, "Boss"});
					float z = xr.ReadFloat(new string[]{"z", "Position" + j, nodeName, "Parts", "Status" + status, "Status", type, "Boss"});
					bp.localPosition = new Vector3(x, y, z);
					float r = 0;
					if(xr.IsNodeExist("Rotation" + j, new string[]{nodeName, "Parts", "Status" + status, "Status", type, "Boss"})) {
						r = xr.ReadFloat(new string[]{"Rotation" + j, nodeName, "Parts", "Status" + status, "Status", type, "Boss"});
					}
					if(r != 0) {
						bp.localRotation = Quaternion.Euler(new Vector3(0, 0, r));
					}
					bp.transform.localScale = Vector3.one;
					if(xr.IsNodeExist("Tk2dAnimation", new string[]{nodeName, "Parts", "Status" + status, "Status", type, "Boss"})) {
						bp.GetComponent<tk2dSprite>().SetSprite(ResAndObj.stageEnemyCollection, type + nodeName + "00");
						tk2dSpriteAnimator stageEnemy = bp.GetComponent<tk2dSpriteAnimator>();
						stageEnemy.Library = ResAndObj.stageAnimation;
						stageEnemy.Play(xr.ReadString(new string[]{"Tk2dAnimation", nodeName, "Parts", "Status" + status, "Status", type, "Boss"}));
					} else {
						bp.GetComponent<tk2dSprite>().SetSprite(ResAndObj.stageEnemyCollection, type + nodeName);
					}
					if(xr.IsNodeExist("Animation", new string[]{nodeName, "Parts", "Status" + status, "Status", type, "Boss"})) {
						UnityEngine.Animation animation = bp.GetComponent<UnityEngine.Animation>();
						string fileName = xr.ReadString(new string[]{"Type", "Animation", nodeName, "Parts", "Status" + status, "Status", type, "Boss"});
						int startTime = xr.ReadInt(new string[]{"StartTime", "Animation", nodeName, "Parts", "Status" + status, "Status", type, "Boss"});
						AnimationClip clip = Resources.Load(fileName) as AnimationClip;
						animation.AddClip(clip, fileName);
						animation.clip = clip;
						// Here the delay depends on whether StartTime exists, not on its value, so
						// a StartTime of 0 still goes through animationStarters and plays on the
						// next Update.
						if(xr.IsNodeExist("StartTime", new string[]{"Animation", nodeName, "Parts", "Status" + status, "Status", type, "Boss"})) {
							if(animationStarters == null) {
								animationStarters = new List<AnimationStarter>();
							}
							animationStarters.Add(new AnimationStarter() {counter = startTime, animation = animation});
						} else {
							animation.Play();
						}
					}
					if(j++ > 9) break;
				}
			}
		}
		// The protected base constructor allocates no bar or button, so the boss instantiates its
		// own HP bar here.
		hitPointBar = (GameObject)GameObject.Instantiate(ResAndObj.bossHPBar);
		hitPointBar.transform.parent = ResAndObj.HPBars;
		hitPointBar.name = "BossHPBar (" + gameObject.name + ")";
		hitPointBar.GetComponent<ValueBarController>().width = 190;
		FollowEntity hpBarFollow = hitPointBar.GetComponent<FollowEntity>();
		hpBarFollow.target = this;
		hpBarFollow.offset = new Vector3(0, Constant.Boss_HP_Bar_Offset, -20);
		hpBarFollow.enable = true;
		// The bubble follows the boss at a fixed offset. BeDamaged shows it and speakCounter hides
		// it.
		speak = (GameObject)GameObject.Instantiate(ResAndObj.speak);
		speak.name = "Speak (" + gameObject.name + ")";
		speak.transform.parent = ResAndObj.speaks;
		FollowEntity speakFollow = speak.GetComponent<FollowEntity>();
		speakFollow.target = this;
		speakFollow.offset = new Vector3(200, 200, -40);

		float colliderLength = xr.ReadFloat(new string[]{"x", "Collider", type, "Boss"});
		float colliderWidth = xr.ReadFloat(new string[]{"y", "Collider", type, "Boss"});
		// The collider rectangle is sized from Collider x/y and starts at the spawn point; Update
		// keeps it on the boss while it is enabled.
		collider = new RectangleImpactor(gameObject.transform.localPosition, colliderLength, colliderWidth);
		// Registers this as the current boss; Destroy sets it back to null.
		GameManager.GetInstance().boss = this;
	}

	/// <summary>
	/// Runs once per frame: steps the HP bar, moves the boss, syncs the collider, ticks delayed
	/// animations and counts down the speech timer.
	/// </summary>
	public override void Update() 
	{
		hitPointBar.GetComponent<ValueBarController>().Count();
		Floating();
		if(collider.IsEnable()) {
			collider.SetPosition(gameObject.transform.localPosition);
		}
		if(animationStarters != null) {
			// Iterates backward so that RemoveAt skips no entries. A counter of N plays on the
			// (N+1)th call after being added, then drops to -1 and is removed on the call after
			// that.
			for(int i = animationStarters.Count - 1; i >= 0; i--) {
				if(animationStarters[i].counter >= 0) {
					if(animationStarters[i].counter == 0) {
						animationStarters[i].animation.Play();
					}
					// AnimationStarter is a struct, so the list element is replaced with a new
					// value instead of being changed in place.
					animationStarters[i] = new AnimationStarter() {counter = animationStarters[i].counter - 1, animation = animationStarters[i].animation};
				} else {
					animationStarters.RemoveAt(i);
				}
			}
		}
		if(speakCounter >= 0) {
			if(speakCounter == 0) {
				speak.SetActive(false);
			}
			speakCounter --;
		}
	}

	/// <summary>
	/// Stops movement and starts GameManager's OnBossDie coroutine with this boss's index. The
	/// profile is saved only when this is the first recorded defeat of that index.
	/// </summary>
	public override void Die()
	{
		moveStatus = Constant.Boss_Move_Status_Stay;
		GameManager.GetInstance().StartCoroutine("OnBossDie", bossIndex);
		if(!GameManager.GetInstance().profile.bossConquer[bossIndex]) {
			GameManager.GetInstance().profile.bossConquer[bossIndex] = true;
			GameManager.GetInstance().profile.SaveBoss();
		}
	}

	/// <summary>
	/// Does not call the base cleanup: the bar and bubble were instantiated here, not borrowed, so
	/// they are destroyed instead of returned to the pool.
	/// </summary>
	public override void Destroy()
	{
		GameManager.GetInstance().boss = null;
		collider.Destroy();
		hitPointBar.GetComponent<FollowEntity>().enable = false;
		hitPointBar.GetComponent<ValueBarController>().Hide();
		GameObject.Destroy(hitPointBar);
		GameObject.Destroy(gameObject);
		GameObject.Destroy(speak);
	}

	public override void BeDamaged(int damage)
	{
		// The fraction before the hit, needed to detect which thresholds this hit crosses.
		float before_percent = (float)hitPoint / (float)maxHitPoint;
		hitPoint -= damage;
		if(hitPoint <= 0) {
			hitPoint = 0;
			Die();
			GameManager.GetInstance().EndFlashMode();
		} else {
			float percent = (float)hitPoint / (float)maxHitPoint;
			hitPointBar.GetComponent<ValueBarController>().Show(percent, Constant.HP_Bar_Display_Delay);
			if(hitPoint <= hpLimit) {
				collider.SetEnable(false);
				moveStatus = Constant.Boss_Move_Status_Escape;
				GameManager.GetInstance().EndFlashMode();
				GameManager.GetInstance().ac.StartCoroutine("FadeOutToBackground", ResAndObj.audioBGStage);
			} else {
				for(int i = 0; i < speakLimit.Length; i++) {
					if(percent < speakLimit[i] && before_percent >= speakLimit[i]) {
						speak.SetActive(true);
						tk2dTextMesh speakText = speak.GetComponentInChildren<tk2dTextMesh>();
						speakText.text = speakStrings[bossIndex, i];
						speakText.Commit();
						speakCounter = Constant.Speak_Delay;
						break;
					}
				}
			}
		}
	}

	/// <summary>
	/// An escaping boss reports dead just like a defeated one, though its object lives on until
	/// Floating calls Destroy.
	/// </summary>
	public override bool IsDead()
	{	
		return hitPoint <= 0 || moveStatus == Constant.Boss_Move_Status_Escape;
	}

	/// <summary>
	/// Enter moves left by Boss_Float_Speed until x - 768 falls below that speed, then switches to
	/// Cycling at counter 312. Cycling turns the heading 360/1250 degrees per frame, tracing a
	/// circle over 1250 frames; counter 312 gives about 179.9°, so the circle starts by moving
	/// left. Escape moves by (-8, -1.6) per frame and calls Destroy once x reaches -768. Stay does
	/// nothing.
	/// </summary>
	private void Floating()
	{
		if(moveStatus == Constant.Boss_Move_Status_Enter) {
			if(gameObject.transform.localPosition.x - 1024 + 256 < Constant.Boss_Float_Speed) {
				moveStatus = Constant.Boss_Move_Status_Cycling;
				circleCounter = 312;
			}
			float x = Mathf.Cos(0 * Mathf.Deg2Rad) * (-Constant.Boss_Float_Speed);
			gameObject.transform.Translate(x, 0, 0, Space.Self);
		} else if(moveStatus == Constant.Boss_Move_Status_Cycling) {
			float toward = (360 * circleCounter / 1250f + 90f) * Mathf.Deg2Rad;
			gameObject.transform.Translate(Constant.Boss_Float_Speed * Mathf.Cos(toward), Constant.Boss_Float_Speed * Mathf.Sin(toward), 0, Space.Self);
			circleCounter = (circleCounter + 1) % 1250;
		} else if(moveStatus == Constant.Boss_Move_Status_Escape) {
			if(gameObject.transform.localPosition.x <= -1024 + 256) {
				Destroy();
			} else {
				gameObject.transform.Translate(-8, -1.6f, 0, Space.Self);
			}
		} else if(moveStatus != Constant.Boss_Move_Status_Stay) {
			// Any status outside the four known ones is logged as an error and causes no movement.
			Debug.LogError("Invalid boss move status: " + moveStatus);
		}
	}

	/// <summary>
	/// Pairs a part's Animation with the number of Update calls left before Play.
	/// </summary>
	protected struct AnimationStarter 
	{
		public int counter;
		public Animation animation;
	}
}
