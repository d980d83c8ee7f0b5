/*
 * A tower placed on a map grid cell. The constructor reads its level stats from the tower XML,
 * builds its sprite, a clickable button, an upgrade hint, a collider and a range trigger, marks
 * the cell as TOWER and registers the tower in GameManager.towers. Update runs every frame. Assist
 * towers periodically buff the non-assist towers inside their area. All other towers pick a target
 * with SelectTarget, then fire single, area and/or bullet attacks and reset a frame cooldown
 * derived from attack speed and buffs. Upgrade re-reads level data through SetData, and Destroy
 * undoes the registration and frees the cell.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml;

public class Tower : InvasiveEntity {
	/// <summary>
	/// Shared counter appended to each GameObject name so towers of the same type get distinct
	/// names. Nothing shown resets it.
	/// </summary>
	public static int count = 0;
	protected bool assist;
	protected int attackSpeed;
	protected bool towardTarget;

	protected Integer2 grid;
	/// <summary>
	/// Frames left until the next attack. It is counted down by one per frame and refilled from
	/// attack speed after each attack.
	/// </summary>
	protected int cooldown;
	protected DamageableEntity currentTarget;
	protected Impactor collider;
	protected tk2dSpriteAnimator animator;
	protected GameObject singleEffectObject;
	protected GameObject towerButton;
	protected GameObject upgradeHint;

	public Tower (string type, int level, Integer2 grid) : base (type, level, Vector2.zero) {
		DataDictionary dd = DataDictionary.GetInstance ();
		XmlReader xr = GameManager.GetInstance ().towerXml;
		string lev = "Level" + level;
		
		// Sprite scale grows by 0.1 per level, for example level 1 gives 1.0 and level 3 gives
		// 1.2.
		size = 0.9f + level * 0.1f;
		assist = dd.IsNodeExist (xr, "Assist", type);
		attackSpeed = dd.GetInt (xr, "AttackSpeed", lev, type);
		towardTarget = dd.IsNodeExist (xr, "TowardTarget", type);

		this.grid = grid;
		cooldown = 0;
		currentTarget = null;

		//初始化炮塔GameObject
		gameObject.name = type + (count++);
		gameObject.transform.parent = ResAndObj.towerLayer;
		gameObject.transform.localPosition = Map.GetPositionByGrid (grid);

		Transform tex = gameObject.transform.FindChild ("Texture");
		tex.localScale = new Vector3 (size, size, 1.0f);
		tex.GetComponent<tk2dSprite> ().SetSprite (ResAndObj.towerCollection, type + "0000");
		animator = tex.GetComponent<tk2dSpriteAnimator> ();
		animator.Library = ResAndObj.towerAnimation;
		animator.Play (type + "Common");

		//炮塔按钮初始化
		towerButton = UnityEngine.Object.Instantiate(ResAndObj.towerButton) as GameObject;
		towerButton.transform.parent = ResAndObj.towerButtons;
		towerButton.name = "TowerButton (" + gameObject.name + ")";
		towerButton.transform.localPosition = gameObject.transform.localPosition;
		towerButton.GetComponent<tk2dUIItem> ().OnClick += OnTowerButtonClicked;

		GameObject levelMark = gameObject.transform.FindChild("LevelMark").gameObject;
		levelMark.GetComponent<tk2dSprite> ().SetSprite (ResAndObj.battleUICollection, "LevelMark" + level);
		levelMark.renderer.enabled = true;

		//升级提示初始化
		upgradeHint = UnityEngine.Object.Instantiate (ResAndObj.upgradeHint) as GameObject;
		upgradeHint.name = "UpgradeHint (" + gameObject.name + ")";
		upgradeHint.transform.parent = ResAndObj.hintPanel;
		// Towers above y 704 get the mirrored hint placed 90 below instead of 90 above, the same
		// threshold FollowEntity uses for flipping.
		if (gameObject.transform.localPosition.y <= 704f) {
			upgradeHint.GetComponent<tk2dSprite>().SetSprite ("UpgradeHint");
			upgradeHint.transform.localPosition = new Vector3(gameObject.transform.localPosition.x, gameObject.transform.localPosition.y + 90f, 0);
		}else{
			upgradeHint.GetComponent<tk2dSprite>().SetSprite ("UpgradeHintMirror");
			upgradeHint.transform.localPosition = new Vector3(gameObject.transform.localPosition.x, gameObject.transform.localPosition.y - 90f, 0);
		}
		// The hint shows only when current gold covers the Price of the next level. Level 3 is the
		// cap, so it is always hidden there.
		if (level < 3) {
			if(GameManager.GetInstance().GetGold() >= dd.GetInt(GameManager.GetInstance().towerXml, "Price", "Level"+(level+1), type)){
				upgradeHint.SetActive (true);
			}else{
				upgradeHint.SetActive (false);
			}
		}else{
			upgradeHint.SetActive (false);
		}

		//设置炮塔碰撞box与搜索范围
		collider = new RectangleImpactor((Vector2)gameObject.transform.localPosition, 32f, 32f);
		trigger = new RoundTrigger ((Vector2)gameObject.transform.localPosition, range*Constant.Grid_Padding);

		// An occupied or road cell only logs an error; the tower is still built and added to the
		// list.
		if (GameManager.GetInstance ().map.IsEmpty (grid) && !GameManager.GetInstance ().map.IsRoad (grid)) {
			GameManager.GetInstance ().map.SetGridType (grid, Map.GridType.TOWER);
		} else {
			Debug.LogError ("Grid("+ grid.x +", "+ grid.y +") is not empty");
		}
		GameManager.GetInstance ().towers.Add (this);
	}

	public override void Update () {
		base.Update ();

		if (assist) {
			//辅助炮塔搜敌
			if (cooldown <= 0) {
				//范围型攻击
				if (areaAttack) {
					// The area trigger is temporary and is destroyed after the scan so it does not
					// linger among the colliders.
					Trigger t = GenerateAttackArea ();
					if (buffType == Buff.BuffType.ATTACK || buffType == Buff.BuffType.HASTE){//施加增益buff
						foreach (Tower o in GameManager.GetInstance().towers) {
							if (!o.assist && t.CollideBy(o.GetCollider())) {
								Buff b = new Buff(buffType, buffDuration, buffValue);
								// Only when UpdateBuff returns false is a new effect spawned and
								// the buff attached. Otherwise the tower keeps the effect it
								// already has.
								if (!o.UpdateBuff(b)){//已有buff不需要加载特效
									// Position 1 lifts the effect to the head offset, 2 and 3 drop
									// it to the foot offset, and only 3 is drawn unmirrored.
									bool mirror = (buffPosition != 3);
									GameObject e = GenerateEffect (buffEffect, o.GetPosition(), o.GetSize(), mirror, null);
									e.name = e.name + " (" + o.GetName() + ")";
									Vector3 offset = Vector3.zero;
									if (buffPosition == 1) {
										offset.y = Constant.Buff_Position_Head_Offset;
									}else if (buffPosition == 2 || buffPosition == 3) {
										offset.y = Constant.Buff_Position_Foot_Offset;
									}
									e.transform.Translate (offset);
									b.SetEffect (e);
									o.AddBuff (b);
								}
							}
						}
					}
					t.Destroy ();

					GameManager.GetInstance ().ac.PlaySound(ResAndObj.audioTowers[type]);//音效

					int ats = attackSpeed;
					if (buffs != null) {
						foreach (Buff b in buffs) {
							if (b.GetBuffType() == Buff.BuffType.HASTE) {
								// Here HASTE scales speed down to its percentage, for example ats
								// 4 with value 50 gives floor(2.0) = 2. The floor of 1 keeps the
								// division below from hitting zero.
								ats = Mathf.Max(Mathf.FloorToInt(ats*b.GetValue()*Constant.One_Percent), 1);
							}
						}
					}
					// Integer division in frames. The cooldown is only refilled when the area
					// branch ran, so an assist tower without areaAttack keeps cooldown at 0.
					cooldown = Constant.Attack_Base_Interval / ats;//攻击cooldown，等于攻击速度的倒数（单位换算：秒——>帧）
				}
			}else{
				cooldown--;
			}

			DoBuffs ();//buff计算
			return;
		}

		SelectTarget ();

		//有效攻击目标存在
		if (currentTarget != null) {
			// toward is refreshed every frame while a target exists, even when the sprite does not
			// rotate.
			toward = ToolSet.AngleOfPoints2D ((Vector2)gameObject.transform.localPosition, (Vector2)currentTarget.GetPosition ());//调整朝向
			//看向目标
			if (towardTarget) {
				gameObject.transform.FindChild("Texture").localRotation = Quaternion.Euler(0, 0, toward);
			}

			if (cooldown <= 0) {			
				//单体kill型攻击
				if (singleAttack) {
					animator.Stop ();
					animator.Play (type + "Attack");
					// Assigning rather than adding replaces any earlier handler, so after each
					// attack exactly one callback returns the sprite to its Common loop.
					animator.AnimationCompleted = delegate(tk2dSpriteAnimator arg1, tk2dSpriteAnimationClip arg2) {
						animator.Play (type + "Common");
					};

					// The single-attack effect is created once, hides itself when its animation
					// completes, and on later attacks is reactivated and replayed from frame 0.
					if(singleEffectObject != null){
						singleEffectObject.SetActive(true);
						singleEffectObject.GetComponent<tk2dSpriteAnimator>().PlayFromFrame(0);
					}else if(singleEffect != null){
						singleEffectObject = GenerateEffect(singleEffect, (Vector2)gameObject.transform.localPosition, areaSize, true);
						singleEffectObject.name += " (" + GetName() + ")";
						singleEffectObject.GetComponent<tk2dSpriteAnimator>().AnimationCompleted = delegate(tk2dSpriteAnimator a, tk2dSpriteAnimationClip b) {
							singleEffectObject.SetActive(false);
						};
					}

					GameManager.GetInstance ().ac.PlaySound(ResAndObj.audioTowers[type]);//音效

					// Single attacks hit with no delay, while area hits below use Attack_Delay.
					ToAttackDelay(currentTarget, 0);
				}
			
				//范围型攻击
				if (areaAttack) {
					animator.Stop ();
					animator.Play (type + "Attack");
					animator.AnimationCompleted = delegate(tk2dSpriteAnimator arg1, tk2dSpriteAnimationClip arg2) {
						animator.Play (type + "Common");
					};

					Trigger t = GenerateAttackArea ();
					// ignoreType lets a tower skip enemies or obstacles entirely when collecting
					// area victims.
					if (ignoreType != IgnoreTypes.Enemy) {
						foreach (Enemy o in GameManager.GetInstance().enemys) {
							if (t.CollideBy (o.GetCollider())) {
								ToAttackDelay (o,Constant.Attack_Delay);//12frame延迟，0.2s
							}
						}
					}
					if (ignoreType != IgnoreTypes.Obstacle) {
						foreach (Obstacle o in GameManager.GetInstance().obstacles) {
							if (t.CollideBy (o.GetCollider())) {
								ToAttackDelay (o,Constant.Attack_Delay);//12frame延迟，0.2s
							}
						}
					}
					t.Destroy ();

					GameManager.GetInstance ().ac.PlaySound(ResAndObj.audioTowers[type]);//音效
				}
			
				//子弹类型攻击
				if (bulletNumber > 0) {
					animator.Stop ();
					animator.Play (type + "Attack");
					animator.AnimationCompleted = delegate(tk2dSpriteAnimator arg1, tk2dSpriteAnimationClip arg2) {
						animator.Play (type + "Common");
					};

					// The aim angle toward the target is shifted by bulletAngleOffset before
					// FireBullet spreads the bullets.
					float direction = ToolSet.AngleOfPoints2D(gameObject.transform.localPosition, currentTarget.GetPosition()) + bulletAngleOffset;
					List<Bullet> bs = null;
					// sBulletProbability is a percentage. For example 30 becomes 0.3, so a random
					// value of 0.5 fires normal bullets and 0.2 fires the sub-bullet type.
					if (sBulletProbability*Constant.One_Percent < UnityEngine.Random.value) {
						bs = FireBullet (bulletType, bulletNumber, bulletAngleRandom, bulletAngleInterval, direction);
					}else{
						bs = FireBullet (sBulletType, bulletNumber, bulletAngleRandom, bulletAngleInterval, direction);
					}
					//debuff挂载
					if (bs != null) {
						foreach(Bullet bu in bs){
							// Each bullet takes the tower's exclude list and its own clone of
							// every ATTACK and SHOCK buff, so bullets do not share buff instances
							// with the tower.
							bu.AddExcludeList(excludeList);
							if (buffs != null) {
								foreach (Buff b in buffs) {
									if (b.GetBuffType() == Buff.BuffType.ATTACK) {
										bu.AddBuff(b.Clone());
									}else if (b.GetBuffType() == Buff.BuffType.SHOCK) {
										bu.AddBuff(b.Clone());
									}
								}
							}
						}
					}

					GameManager.GetInstance ().ac.PlaySound(ResAndObj.audioTowers[type]);//音效
				}

				// One cooldown covers every attack type fired this frame. HASTE and SPEED each add
				// their percentage and compound, for example ats 4 with HASTE 50 gives 6, then
				// SPEED 50 gives 9.
				int ats = attackSpeed;
				if (buffs != null) {
					foreach (Buff b in buffs) {
						if (b.GetBuffType() == Buff.BuffType.HASTE) {//急速buff
							ats = Mathf.FloorToInt(ats*(1.0f+b.GetValue()*Constant.One_Percent));
						}else if (b.GetBuffType() == Buff.BuffType.SPEED) {//攻速buff
							ats = Mathf.FloorToInt(ats*(1.0f+b.GetValue()*Constant.One_Percent));
						}
					}
				}
				cooldown = Constant.Attack_Base_Interval / ats;//攻击cooldown，等于攻击速度的倒数（单位换算：秒——>帧）
			}else{
				cooldown--;
			}

			//调整kill型攻击特效
			if (singleEffectObject != null && singleEffectObject.activeSelf) {
				Vector2 towerPos = (Vector2)gameObject.transform.localPosition;
				Vector2 targetPos = (Vector2)currentTarget.GetPosition();
				float distanceInCells = Mathf.Pow(Mathf.Pow((targetPos.x-towerPos.x),2) + Mathf.Pow((targetPos.y-towerPos.y),2), 0.5f) / Constant.Grid_Padding;
				singleEffectObject.transform.localPosition = (towerPos + targetPos) / 2;
				singleEffectObject.transform.localScale = new Vector3(distanceInCells, 1.0f, 1.0f);
				singleEffectObject.transform.localRotation = Quaternion.Euler(0, 0, ToolSet.AngleOfPoints2D(targetPos, towerPos));
			}
		}else{//没有攻击目标
			// Without a target the cooldown still runs down but stays at 0, so the tower can fire
			// as soon as it acquires a target.
			if (cooldown > 0) {
				cooldown--;
			}
		}

		DoBuffs ();//buff计算
	}

	/// <summary>
	/// Unsubscribes from the button before destroying it, removes the tower from the shared list,
	/// and marks the cell as PATH so it can be built on again.
	/// </summary>
	public void Destroy () {//游戏结束时调用
		collider.Destroy ();
		towerButton.GetComponent<tk2dUIItem> ().OnClick -= OnTowerButtonClicked;
		UnityEngine.Object.Destroy(towerButton);
		UnityEngine.Object.Destroy(upgradeHint);
		GameManager.GetInstance ().towers.Remove (this);
		GameManager.GetInstance ().map.SetGridType (grid, Map.GridType.PATH);
		base.Destroy ();
	}

	public void Upgrade () {//升级
		// Levels stop at 3. At level 3 this call does nothing and SetData is skipped.
		if (level < 3) {
			level++;
			SetData ();
		}
	}

	public Integer2 GetGrid () {
		return grid;
	}

	public Impactor GetCollider () {
		return collider;
	}
	
	public void ShowUpgradeHint (bool show) {
		upgradeHint.SetActive (show);
	}

	/// <summary>
	/// Re-applies everything that depends on level: attack speed, sprite scale, level mark, upgrade
	/// hint visibility, and a rebuilt trigger so the current range takes effect.
	/// </summary>
	protected void SetData () {
		base.SetData ();
		DataDictionary dd = DataDictionary.GetInstance ();
		XmlReader xr = GameManager.GetInstance ().towerXml;
		string lev = "Level" + level;

		attackSpeed = dd.GetInt (xr, "AttackSpeed", lev, type);//射速

		//贴图及碰撞区域改变
		size = 0.9f + level * 0.1f;
		gameObject.transform.FindChild("Texture").localScale = new Vector3 (size, size, 1.0f);
		GameObject levelMark = gameObject.transform.FindChild("LevelMark").gameObject;
		levelMark.GetComponent<tk2dSprite> ().SetSprite (ResAndObj.battleUICollection, "LevelMark" + level);
		levelMark.renderer.enabled = true;

		GameManager gm = GameManager.GetInstance ();
		if (level < 3) {
			if(gm.GetGold() >= dd.GetInt(gm.towerXml, "Price", "Level"+(level+1), type)){
				upgradeHint.SetActive (true);
			}else{
				upgradeHint.SetActive (false);
			}
		}else{
			upgradeHint.SetActive (false);
		}

		trigger.Destroy();
		trigger = new RoundTrigger ((Vector2)gameObject.transform.localPosition, range*Constant.Grid_Padding);
	}

	/// <summary>
	/// The global lock-on target wins whenever it is in range and not excluded, even for towers
	/// ignoring enemies. Next, an enemy already targeted is kept while it is alive, not underground
	/// and in range. Otherwise the highest-priority enemy in range is chosen, and ties keep the
	/// first one found.
	/// </summary>
	private void SelectTarget () {//优先攻击当前锁定目标，然后攻击范围内生命最多的敌人
		DamageableEntity t = GameManager.GetInstance ().GetLockOn ();
		if (t != null && !IsExclude(t) && trigger.CollideBy (t.GetCollider ())) {
			currentTarget = t;
			return;
		}

		if (ignoreType != IgnoreTypes.Enemy) {
			if (currentTarget is Enemy && !((Enemy)currentTarget).IsDead () && !IsExclude(currentTarget) && !((Enemy)currentTarget).IsUnderground() && trigger.CollideBy (currentTarget.GetCollider ())) {		
				return;
			}

			currentTarget = null;
			Enemy target = null;
			foreach (Enemy enemy in GameManager.GetInstance().enemys) {
				if (!IsExclude(enemy) && trigger.CollideBy (enemy.GetCollider ())) {
					if(target == null || enemy.GetPriority() > target.GetPriority()){
						target = enemy;
					}
				}
			}
			if (target != null) {
				currentTarget = target;
			}
		}else{
			currentTarget = null;
		}
	}

	public void OnTowerButtonClicked() {
		GameManager.GetInstance ().buic.OnTowerClicked (this);
	}

	/// <summary>
	/// Walks every expected node for one type and level through DataDictionary existence checks.
	/// Results are used only to decide whether to descend into optional sections such as
	/// AttackSingle, AttackArea, Bullet and Buff.
	/// </summary>
	public static void LoadData (string type, int level) {
		DataDictionary dd = DataDictionary.GetInstance ();
		XmlReader xr = GameManager.GetInstance ().towerXml;
		string lev = "Level" + level;
		//AttackSingle
		dd.IsFloatExist (xr, "Range", lev, type);
		dd.IsIntExist (xr, "Damage", lev, type);
		dd.IsStringExist (xr, "HitEffect", lev, type);
		if (dd.IsNodeExist (xr, "AttackSingle", lev, type)) {//Optional
			dd.IsStringExist (xr, "Effect", "AttackSingle", lev, type);//Optional
		}
		//AttackArea
		if (dd.IsNodeExist (xr, "AttackArea", lev, type)) {//Optional
			dd.IsStringExist (xr, "Type", "AttackArea", lev, type);
			dd.IsFloatExist (xr, "Size", "AttackArea", lev, type);
			dd.IsStringExist (xr, "Effect", "AttackArea", lev, type);//Optional
		}
		//Bullet
		if (dd.IsNodeExist (xr, "Bullet", type)) {//Optional
			dd.IsIntExist (xr, "Number", "Bullet", type);
			dd.IsStringExist (xr, "Type", "Bullet", type);
			//射击角度 Sector || Uniform || No
			if (dd.IsNodeExist (xr, "Angle", "Bullet", type) && !dd.IsNodeExist (xr, "Random", "Angle", "Bullet", type)) {//角度随机定义为true时，无视角度间隔，并以offset为随机上限
				dd.IsFloatExist (xr, "Interval", "Angle", "Bullet", type);
				dd.IsFloatExist (xr, "Offset", "Angle", "Bullet", type);
			}
			//SubBullet
			if (dd.IsFloatExist (xr, "SBulletProbability", "Bullet", type)) {
				dd.IsStringExist (xr, "SBulletType", "Bullet", type);
			}
		}
		//Buff
		if (dd.IsNodeExist (xr, "Buff", lev, type)) {//Optional
			dd.IsIntExist (xr, "Type", "Buff", lev, type);
			dd.IsIntExist (xr, "Duration", "Buff", lev, type);
			dd.IsIntExist (xr, "Value", "Buff", lev, type);
			dd.IsStringExist (xr, "Effect", "Buff", lev, type);
			dd.IsIntExist (xr, "Position", "Buff", lev, type);
		}
		//Assist
		dd.IsNodeExist (xr, "Assist", type);//Optional
		dd.IsIntExist (xr, "IgnoreType", type);
		//Common
		dd.IsIntExist (xr, "AttackSpeed", lev, type);
		dd.IsNodeExist (xr, "TowardTarget", type);//Optional
		dd.IsIntExist(xr, "Price", lev, type);
	}
}
