/*
 * Base for entities whose combat settings come from the tower or bullet XML: it loads them, queues
 * targets for delayed single attacks, and builds area triggers and bullet volleys. The constructor
 * calls SetData, which fills the attack, area, bullet and buff fields from the reader chosen by
 * the runtime type. Each Update drains the delayed-attack queue through Attack, which applies
 * buffs, spawns effects and deals damage. Update then turns any gold gathered by those attacks
 * into a single pick-up. The Has* queries report which attack kinds the loaded data enabled, and
 * the exclude list records targets to skip.
 */
using UnityEngine;
using System;
using System.Text;
using System.Xml;
using System.Xml.XPath;
using System.Collections.Generic;

public abstract class InvasiveEntity : GameEntity
{
	/// <summary>
	/// Values are cast straight from the integer IgnoreType entry in SetData, so the XML number
	/// must match the declared order: 0 None, 1 Enemy, 2 Obstacle.
	/// </summary>
	protected enum IgnoreTypes{
		None, Enemy, Obstacle
	};
	
	protected IgnoreTypes ignoreType;
	
	// float
	protected float range;
	/// <summary>
	/// Facing in degrees; it is converted with PI/180 wherever it positions Sector and Elongated
	/// areas and effects.
	/// </summary>
	protected float toward;
	
	// Trigger
	protected Trigger trigger;
	

	//------------------- Attack ------------------

	// Single attack
	protected int damage;
	protected string hitEffect;

	protected bool singleAttack;
	protected string singleEffect;

	// Area attack
	protected bool areaAttack;
	protected string areaType;
	protected float areaSize;
	protected string areaEffect;

	// Buff
	protected int buffType;
	protected int buffDuration;
	protected int buffValue;
	protected string buffEffect;
	/// <summary>
	/// 1 lifts the buff effect by the head offset, 2 and 3 by the foot offset, and 3 also leaves
	/// the effect unattached to the target.
	/// </summary>
	protected int buffPosition;

	// Bullet
	protected int bulletNumber;
	protected string bulletType;
	protected bool bulletAngleRandom;
	protected float bulletAngleOffset;
	protected float bulletAngleInterval;
	
	// Super bullet
	protected float sBulletProbability;
	protected string sBulletType;
	
	// data
	protected List<ToAttackValue> toAttackList;

	// deal
	protected List<DamageableEntity> excludeList;

	/// <summary>
	/// Gold summed by Add_Gold buff hits between Updates, so several hits in one frame produce one
	/// pick-up.
	/// </summary>
	protected int pickUpCounter = 0;
	//-------------------- Function ----------------

	public InvasiveEntity(string type, int level, Vector2 position) : base(type, level, position)
	{
		toward = 0;
		// SetData reads this.type and this.level, so it relies on the base constructor having set
		// them first.
		SetData();
	}
	
	public override void Update(){
		AttackDelayedTarget();
		// Runs after the delayed attacks so gold earned by this frame's hits is collected in the
		// same Update.
		if(pickUpCounter > 0){
			GameManager.GetInstance().PickUpItem(this.gameObject.transform.localPosition, this.pickUpCounter, "PickUpGold");
			this.pickUpCounter = 0;
		}
	}

	public override void Destroy(){
		trigger.Destroy();
		base.Destroy();
	}
	
	/// <summary>
	/// The target is struck once delay reaches zero; see AttackDelayedTarget for how the count runs
	/// down.
	/// </summary>
	public virtual void ToAttackDelay(DamageableEntity targetEntity, int delayTime){
		if(toAttackList == null){
			toAttackList = new List<ToAttackValue>();
		}
		toAttackList.Add(new ToAttackValue{target = targetEntity, delay = delayTime});
		return;
	}

	/// <summary>
	/// A struct, so list entries are copies and must be written back to change their delay.
	/// </summary>
	protected struct ToAttackValue{
		public DamageableEntity target;
		public int delay;
	}

	public float GetRange(){
		return range;
	}

	public bool HasSingleAttack(){
		return singleAttack;
	}

	public bool HasAreaAttack(){
		return areaAttack;
	}
	
	public bool HasBullet(){
		return bulletNumber > 0;
	}

	/// <summary>
	/// Duplicates are ignored, so a target appears at most once when added this way.
	/// </summary>
	public void AddExclude(DamageableEntity target){
		if(excludeList == null){
			excludeList = new List<DamageableEntity>();
		}
		if(!excludeList.Contains(target)){
			excludeList.Add(target);
		}
		return;
	}

	/// <summary>
	/// With no list yet the given list object itself becomes the exclude list, and later AddExclude
	/// calls add to it.
	/// </summary>
	public void AddExcludeList(List<DamageableEntity> list){
		if(excludeList == null){
			excludeList = list;
		}else{
			excludeList.AddRange(list);
		}
		return;
	}

	/// <summary>
	/// Matching uses Equals; with no list every target is reported as not excluded.
	/// </summary>
	public bool IsExclude(DamageableEntity target){
		if(excludeList != null){
			foreach (DamageableEntity element in excludeList) {
				if(target.Equals(element)){
					return true;
				}
			}
		}
		return false;
	}

	public Trigger GetTrigger(){
		return this.trigger;
	}

	protected void AttackDelayedTarget(){
		if(toAttackList != null){
			// Walking backwards lets entries be removed without skipping the next one. A delay of
			// 2 is cut to 1, then 0, and the attack happens on the third pass.
			for(int i = toAttackList.Count - 1; i >= 0; --i){
				ToAttackValue entity = toAttackList[i];
				if(entity.delay <= 0){
					// A target that died while waiting is dropped without being attacked.
					if(!entity.target.IsDead()){
						Attack(entity.target);
					}
					toAttackList.Remove(entity);
				}else{
					// Writes a new value back because changing the copied struct would not update
					// the list.
					toAttackList[i] = new ToAttackValue{target = entity.target, delay = entity.delay - 1};
				}
			}
		}
	}

	/// <summary>
	/// Returns null rather than an empty list when number is 0 or less. Each bullet starts at this
	/// entity's position and level.
	/// </summary>
	protected List<Bullet> FireBullet(string type, int number, bool randomToward, float angleInterval, float baseToward){
		// generate bullets
		List<Bullet> bullets = null;
		for(int i = 0; i < number; i++){
			float toward = 0;
			if(randomToward){
				// Random mode ignores baseToward and angleInterval, giving each bullet an
				// independent facing up to One_Round.
				toward = UnityEngine.Random.value * Constant.One_Round;
				
			}else{
				// Fixed mode takes bullet i's facing from ToolSet.PointInPointSequence1D, using
				// the index, the count, baseToward and angleInterval.
				toward = ToolSet.PointInPointSequence1D(i, number, baseToward, angleInterval);		
			}
			Bullet bullet = new Bullet(type, this.level, this.gameObject.transform.localPosition, toward);
			if(bullets == null){
				bullets = new List<Bullet>();
			}
			bullets.Add(bullet);
		}
		return bullets;
	}

	/// <summary>
	/// Returns null after logging when areaType is not one of the four known names, so callers must
	/// handle a missing trigger. The trigger and its visual effect are both built at the current
	/// position.
	/// </summary>
	protected Trigger GenerateAttackArea(){
		Trigger trigger = null;
		if(this.areaType == "Round"){
			trigger = new RoundTrigger(this.gameObject.transform.localPosition, this.areaSize * Constant.Grid_Padding);
		}else if(this.areaType == "Sector"){
			trigger = new SectorTrigger(this.gameObject.transform.localPosition, this.areaSize * Constant.Grid_Padding, this.toward);
		}else if(this.areaType == "Cross"){
			trigger = new CrossTrigger(this.gameObject.transform.localPosition, this.areaSize * Constant.Grid_Padding);
		}else if(this.areaType == "Elongated"){
			// Elongated scales its size by 50 instead of Grid_Padding and also passes the facing.
			trigger = new ElongatedTrigger(this.gameObject.transform.localPosition, this.areaSize*50, this.toward);
		}else{
			Debug.LogError("Invalid attack area type: " + this.areaType);
			return null;
		}
		
		// Generate attack effect
		GameObject effectObj = null;
		if(this.areaType == "Round"){
			effectObj = GenerateEffect(this.areaEffect, this.gameObject.transform.localPosition, areaSize, false);
		}else if(this.areaType == "Sector"){
			Vector2 viewPos = this.gameObject.transform.localPosition;
			// The sector effect is pushed Effect_Sector_Distance along the facing so it appears in
			// front of the entity.
			viewPos += new Vector2(Constant.Effect_Sector_Distance * Mathf.Cos(this.toward/180*Mathf.PI), Constant.Effect_Sector_Distance * Mathf.Sin(this.toward/180*Mathf.PI));
			effectObj = GenerateEffect(this.areaEffect, viewPos, this.toward, areaSize, false);
		}else if(this.areaType == "Cross"){
			effectObj = GenerateEffect(this.areaEffect, this.gameObject.transform.localPosition, areaSize, false);
		}else if(this.areaType == "Elongated"){
			// The elongated effect has a fixed length of 20 grid paddings. Its centre moves half
			// of (length + 100) along the facing, and its scale divides length and areaSize × 500
			// by 128.
			float length = 20 * Constant.Grid_Padding;
			Vector2 viewPos = this.gameObject.transform.localPosition;
			viewPos.x += (length+100) * Mathf.Cos(this.toward*Mathf.PI/180)/2;
			viewPos.y += (length+100) * Mathf.Sin(this.toward*Mathf.PI/180)/2;
			Vector2 v = new Vector2(length/128, this.areaSize * 500 /128);
			effectObj = GenerateEffect(this.areaEffect, viewPos, this.toward, v, false, null);
		}else{
			Debug.LogError("Invalid attack area type: " + this.areaType);
			return null;
		}
		// Tags the effect object with this entity's name so it can be found in the scene
		// hierarchy.
		effectObj.name += " (" + GetName() + ")";

		return trigger;
	}

	/// <summary>
	/// Reads the settings from the XML reader for the runtime type, Tower or Bullet. For any other
	/// type it logs and returns, leaving every field at its default. Range, damage, hit effect,
	/// attacks and buff are read under the level node, while IgnoreType and Bullet are read under
	/// the type alone.
	/// </summary>
	protected void SetData(){
		DataDictionary dictionary = DataDictionary.GetInstance();
		XmlReader reader = null;
		if(this is Tower){
			reader = GameManager.GetInstance().towerXml;
		}else if(this is Bullet){
			reader = GameManager.GetInstance().bulletXml;
		}else{
			Debug.LogError("Invalid class type: " + this + "[" + this.GetType() + "]");
			return;
		}
		// Level 3 gives "Level3", the node that holds the per-level entries.
		string levelStr = "Level" + this.level;

		// ------------ Base Properties ------------------ //
		ignoreType = IgnoreTypes.None;
		if(dictionary.IsIntExist(reader, "IgnoreType", this.type)){
			ignoreType = (IgnoreTypes)dictionary.GetInt(reader,  "IgnoreType", this.type);
		}
		// The XML stores range in hundredths, so 250 becomes 2.5.
		this.range = dictionary.GetFloat(reader, "Range", levelStr, this.type)/100;

		damage = 0;
		if(dictionary.IsIntExist(reader, "Damage", levelStr, this.type)){
			this.damage = dictionary.GetInt(reader, "Damage", levelStr, this.type);
		}

		// cult talent
		if(GameManager.GetInstance().IsCultComplete()){
			// When the cult talent is complete, damage is scaled by 1.2 and rounded up, so 11
			// becomes 14.
			damage = (int)Mathf.Ceil(damage*1.2f);
		}

		if(dictionary.IsStringExist(reader, "HitEffect", levelStr, this.type)){
			this.hitEffect = dictionary.GetString(reader, "HitEffect", levelStr, this.type);
		}

		// ------------ Single Attack -------------- //
		singleAttack = dictionary.IsNodeExist(reader, "AttackSingle", levelStr, this.type);
		// The single-attack effect is only read when the AttackSingle node exists, and otherwise
		// stays null.
		if(this.singleAttack && dictionary.IsStringExist(reader, "Effect", "AttackSingle", levelStr, this.type)){
			this.singleEffect = dictionary.GetString(reader, "Effect", "AttackSingle", levelStr, this.type);
		}

		// ------------ Area Attack -------------- //
		areaAttack = dictionary.IsNodeExist(reader, "AttackArea", levelStr, this.type);
		if(areaAttack){
			this.areaType = dictionary.GetString(reader, "Type", "AttackArea", levelStr, this.type);
			// Area size is also stored in hundredths and scaled again in GenerateAttackArea.
			this.areaSize = dictionary.GetFloat(reader, "Size", "AttackArea", levelStr, this.type)/100;
			this.areaEffect = dictionary.GetString(reader, "Effect", "AttackArea", levelStr, this.type);
		}
		
		// ------------ Bullet -----------------//
		bulletNumber = 0;
		if(dictionary.IsNodeExist(reader, "Bullet", this.type)){
			// A Bullet node with no Number entry means one bullet.
			bulletNumber = 1;
			if(dictionary.IsIntExist(reader, "Number", "Bullet", this.type)){
				bulletNumber = dictionary.GetInt(reader, "Number", "Bullet", this.type);
			}
			bulletType = dictionary.GetString(reader, "Type", "Bullet", this.type);
			
			bulletAngleRandom = false;
			bulletAngleOffset = 0;
			bulletAngleInterval = 0;
			if(dictionary.IsNodeExist(reader, "Angle", "Bullet", this.type)){
				// A Random node takes precedence; Interval and Offset are then not read and stay
				// 0.
				if(dictionary.IsNodeExist(reader, "Random", "Angle", "Bullet", this.type)){
					bulletAngleRandom = true;
				}else{
					if(dictionary.IsFloatExist(reader, "Interval", "Angle", "Bullet", this.type)){
						bulletAngleInterval = dictionary.GetFloat(reader, "Interval", "Angle", "Bullet", this.type);
					}
					if(dictionary.IsFloatExist(reader, "Offset", "Angle", "Bullet", this.type)){
						bulletAngleOffset = dictionary.GetFloat(reader, "Offset", "Angle", "Bullet", this.type);
					}
				}
			}
			
			// super bullet
			this.sBulletProbability = 0;
			// The super bullet type is read only when a probability is given, so the probability
			// is 0 whenever sBulletType is unset.
			if(dictionary.IsFloatExist(reader, "SBulletProbability", "Bullet", this.type)){
				this.sBulletProbability = dictionary.GetFloat(reader, "SBulletProbability", "Bullet", this.type);
				this.sBulletType = dictionary.GetString(reader, "SBulletType", "Bullet", this.type);
			}
		}

		// ------------ Buff -------------- //
		// Tower buff
		if(dictionary.IsNodeExist(reader, "Buff", levelStr, this.type)){
			// Type and Duration are required inside a Buff node, while Value and Position keep
			// their earlier values when absent.
			this.buffType = dictionary.GetInt(reader, "Type", "Buff", levelStr, this.type);
			this.buffDuration = dictionary.GetInt(reader, "Duration", "Buff", levelStr, this.type);
			if(dictionary.IsIntExist(reader,"Value", "Buff", levelStr, this.type)){
				this.buffValue = dictionary.GetInt(reader, "Value", "Buff", levelStr, this.type);
			}
			this.buffEffect = dictionary.GetString(reader, "Effect", "Buff", levelStr, this.type);

			// buff position
			if(dictionary.IsIntExist(reader, "Position", "Buff", levelStr, this.type)){
				this.buffPosition = dictionary.GetInt(reader, "Position", "Buff", levelStr, this.type);
			}
		}
	}

	// Do the single attack
	private void Attack(DamageableEntity target){
		// Attack
		if(target == null){
			// A null target is skipped before any buff, effect or damage work.
			return;
		}

		// Buff
		if(this.buffType == Constant.Buff_Type_Add_Gold){ // pick up(gold) enabler
			// The gold is not paid here; Update turns the running total into a pick-up.
			this.pickUpCounter += this.buffValue;
			GameObject effectObj = GenerateEffect(buffEffect, target.GetPosition(), target.GetSize(), true, target);
			effectObj.name += " (" + target.GetName() + ")";
		}
		// Buff types 1 and 8 apply only to Enemy targets, and type 2 applies to any target.
		if((this.buffType == 1 && target is Enemy) || (this.buffType == 8 && target is Enemy || (this.buffType == 2))){// slow-down & poison enabler
			Buff buff = new Buff(this.buffType, this.buffDuration, this.buffValue);
			bool updateSuccess = target.UpdateBuff(buff);
			// When UpdateBuff returns false the buff is attached as new, with its own effect;
			// otherwise no extra effect is created.
			if(!updateSuccess){ // new added
				// Position 3 leaves the effect unattached to the target, while other positions
				// stick it on.
				bool stickOnObj = this.buffPosition != 3; 
				GameObject effectObj = GenerateEffect(buffEffect, target.GetPosition(), target.GetSize(), stickOnObj, target);
				effectObj.name += " (" + target.GetName() + ")";
				Vector3 offset = Vector3.zero;
				if(this.buffPosition == 1){ // head(top)
					offset = new Vector3(0,Constant.Buff_Position_Head_Offset,0);
				}else if(this.buffPosition == 2 || this.buffPosition == 3){ // center of body
					offset = new Vector3(0,Constant.Buff_Position_Foot_Offset,0);
				}
				// The effect must carry a FollowEntity component. The offset is stored there and
				// also applied once with Translate, so the effect starts at the offset spot.
				effectObj.GetComponent<FollowEntity>().offset = offset;
				effectObj.transform.Translate(offset); // set its position
				buff.SetEffect(effectObj);
				target.AddBuff(buff);
			}			
		}

		// Hit effect
		string attackEffect = "CommonSplash";
		// "CommonSplash" is used when no HitEffect was loaded.
		if(this.hitEffect != null){
			attackEffect = this.hitEffect;
		}
		GameObject attackEffectObj = GenerateEffect(attackEffect, target.GetPosition(), target.GetSize(), true, target);
		attackEffectObj.name += " (" + target.GetName() + ")";

		// deal damage
		int damageTemp = this.damage;
		// Each attack-damage buff on this attacker multiplies the running damage by (1 + value ×
		// One_Percent) and floors it. Several buffs therefore compound, each one working on the
		// already floored result.
		if(this.buffs != null){
			foreach(Buff buff in this.buffs){ // add buff
				if(buff.GetBuffType() == Constant.Buff_Type_Attack_Damage){
					damageTemp = Mathf.FloorToInt((damageTemp * (1 + buff.GetValue()*Constant.One_Percent)));
				}else if(buff.GetBuffType() == Constant.Buff_Type_Attack_Damage_Extend){
					damageTemp = Mathf.FloorToInt((damageTemp * (1 + buff.GetValue()*Constant.One_Percent)));
				}
			}
		}
		// Receives the damage after the cult bonus from SetData and the buffs above.
		target.BeDamaged(damageTemp);

		return;
	}
}
