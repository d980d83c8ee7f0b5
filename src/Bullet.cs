/*
 * A projectile configured from the bullet XML by type and level: speed, spin, whether its first
 * hit spends it, how many edge bounces it gets, and whether its texture is animated. Each Update
 * flies it along toward, bounces it off the play-area edges while bounces remain, and tests its
 * trigger against every enemy and obstacle that is not ignored or excluded. A hit queues single or
 * area attacks, may fire child bullets, and then either marks the bullet for destruction or
 * excludes the target. A marked bullet lives until its queued attacks are gone.
 */
using UnityEngine;
using System.Collections.Generic;

public class Bullet : InvasiveEntity
{
	/// <summary>
	/// Grows with each bullet so each GameObject gets a distinct name suffix.
	/// </summary>
	public static int count = 0;
	protected int speed;
	/// <summary>
	/// True when the type has a Disposable node; such a bullet is marked for destruction on its
	/// first hit.
	/// </summary>
	protected bool disposable;
	/// <summary>
	/// Edge bounces left; 0 unless Rebound is configured.
	/// </summary>
	protected int rebound;
	/// <summary>
	/// Degrees of spin added each frame; Fly cancels the object's rotation, so the spin does not
	/// change the path.
	/// </summary>
	protected float rotation;
	protected bool animation;
	/// <summary>
	/// Set when the bullet leaves the bounds or a disposable bullet hits; after that it stops
	/// flying and hitting and waits for queued attacks.
	/// </summary>
	protected bool toDestroy;

	public Bullet(string type, int level, Vector2 position, float toward) : base(type, level, position) 
	{
		DataDictionary dd = DataDictionary.GetInstance();
		string levelStr = "Level" + level;

		this.toward = toward;
		speed = dd.GetInt(GameManager.GetInstance().bulletXml, new string[]{"Speed", levelStr, type});
		disposable = dd.IsNodeExist(GameManager.GetInstance().bulletXml, new string[]{"Disposable", type});
		if(dd.IsIntExist(GameManager.GetInstance().bulletXml, new string[]{"Rebound", type})) {
			rebound = dd.GetInt(GameManager.GetInstance().bulletXml, new string[]{"Rebound", type});
		}
		rotation = 0;
		if(dd.IsFloatExist(GameManager.GetInstance().bulletXml, new string[]{"Rotation", type})) {
			rotation = dd.GetFloat(GameManager.GetInstance().bulletXml, new string[]{"Rotation", type});
		}
		animation = false;
		if(dd.IsNodeExist(GameManager.GetInstance().bulletXml, new string[]{"Animation", type})) {
			animation = true;
		}

		toDestroy = false;

		gameObject.name = type + count++;
		gameObject.transform.parent = ResAndObj.bulletLayer;
		gameObject.transform.localPosition = new Vector3(gameObject.transform.localPosition.x, 
														 gameObject.transform.localPosition.y, 0);
		gameObject.transform.localRotation = Quaternion.Euler(0, 0, toward);

        // The Texture child holds the sprite. Animated types start on frame type+"00" and play the
        // clip named after the type.
        Transform texture = gameObject.transform.FindChild("Texture");
        if(animation) {
        	texture.GetComponent<tk2dSprite>().SetSprite(ResAndObj.bulletCollection, type + "00"); 
        	tk2dSpriteAnimator ta = texture.GetComponent<tk2dSpriteAnimator>();
        	ta.Library = ResAndObj.bulletAnimation;
        	ta.Play(type);
        } else {
        	texture.GetComponent<tk2dSprite>().SetSprite(ResAndObj.bulletCollection, type);
        }
		// The trigger is a circle of radius range × Grid_Padding, created only when the level
		// defines Range.
		if(dd.IsFloatExist(GameManager.GetInstance().bulletXml, new string[]{"Range", levelStr, type})) {
			trigger = new RoundTrigger(gameObject.transform.localPosition, range * Constant.Grid_Padding);
		}
		// Registers in GameManager.bullets; Destroy removes it.
		GameManager.GetInstance().bullets.Add(this);
	}

	public override void Update() 
	{
		base.Update();
		// A marked bullet waits until toAttackList is empty so that queued attacks still land,
		// then destroys itself.
		if(toDestroy) {
			if(toAttackList == null || toAttackList.Count <= 0) {
				Destroy();
			}
			return;
		}
		if(!toDestroy) {
			Fly();
		}	
		// ignoreType lets a bullet pass through all enemies or all obstacles. The !toDestroy check
		// inside the loops stops a disposable bullet from hitting a second target in the same
		// frame.
		if(ignoreType != IgnoreTypes.Enemy) {
			foreach(Enemy e in GameManager.GetInstance().enemys) {
				if(!toDestroy && !IsExclude(e) && trigger.CollideBy(e.GetCollider())) {
					AttackAndFire(e);
				}
			}
		}
		if(ignoreType != IgnoreTypes.Obstacle) {
			foreach(Obstacle o in GameManager.GetInstance().obstacles) {
				if(!toDestroy && !IsExclude(o) && trigger.CollideBy(o.GetCollider())) {
					AttackAndFire(o);
				}
			}
		}
		if(!toDestroy) {
			DoBuffs();
		}
	}

	public void Destroy()
	{
		GameManager.GetInstance().bullets.Remove(this);
		base.Destroy();
	}
	
	/// <summary>
	/// Moves speed × 1.6 along (cos, sin) of toward in world axes. InverseTransformDirection undoes
	/// the object's own rotation, so the spin does not bend the path. For example, speed 10 at
	/// toward 90 moves 16 units up.
	/// </summary>
	private void Fly()
	{
		float stepX = Mathf.Cos(toward * Mathf.Deg2Rad) * speed * 1.6f;
		float stepY = Mathf.Sin(toward * Mathf.Deg2Rad) * speed * 1.6f;
		gameObject.transform.Translate(gameObject.transform.InverseTransformDirection(stepX, stepY, 0)); 	
		gameObject.transform.Rotate(0, 0, rotation);
		// Past the left or right limit the heading mirrors as 180 - toward, and past the top or
		// bottom as -toward; only one axis bounces per frame. For example, 30 at the right edge
		// becomes 150. Clearing the exclude list lets targets already hit be hit again after a
		// bounce.
		if(rebound > 0) {
			if(gameObject.transform.localPosition.x < -128
			|| gameObject.transform.localPosition.x > 1664) {
				toward = 180 - toward;
				if(excludeList != null) {
					excludeList.Clear();
				}
				rebound --;
			} else if (gameObject.transform.localPosition.y < 0
			|| gameObject.transform.localPosition.y > 896) {
				toward = 0 - toward;
				if(excludeList != null) {
					excludeList.Clear();
				}
				rebound --;
			}
		}
		// These destroy bounds lie beyond the bounce limits, so a bullet with bounces left turns
		// back before reaching them.
		if(gameObject.transform.localPosition.x < 0 - 256
		|| gameObject.transform.localPosition.x > 1664 + 128
		|| gameObject.transform.localPosition.y < 0 - 128 
		|| gameObject.transform.localPosition.y > 896 + 256) {
			toDestroy = true;
		}
		trigger.SetPosition(gameObject.transform.localPosition);
	}
	
	/// <summary>
	/// A single attack queues a hit on target with no delay. An area attack builds a temporary
	/// trigger and queues a hit with delay 4 on every enemy and obstacle inside it, which may
	/// include target. Child bullets use sBulletType when Random.value is at most
	/// sBulletProbability × One_Percent, otherwise bulletType, and are given the current exclude
	/// list.
	/// </summary>
	private void AttackAndFire(DamageableEntity target)
	{
		if(singleAttack) {
			ToAttackDelay(target, 0);
		}
		if(areaAttack) {
			Trigger tempTrigger = GenerateAttackArea();
			foreach(Enemy e in GameManager.GetInstance().enemys) {
				if(tempTrigger.CollideBy(e.GetCollider())) {
					ToAttackDelay(e, 4);
				}
			}
			foreach(Obstacle o in GameManager.GetInstance().obstacles) {
				if(tempTrigger.CollideBy(o.GetCollider())) {
					ToAttackDelay(o, 4);
				}
			}
			tempTrigger.Destroy();
		}
		if(bulletNumber > 0) {
			string firebullet = sBulletProbability * Constant.One_Percent < Random.value 
								? bulletType : sBulletType; 	
			List<Bullet> bullets =  FireBullet(firebullet, bulletNumber, bulletAngleRandom,
										  	   bulletAngleInterval, bulletAngleOffset);
			foreach(Bullet b in bullets) {
				b.AddExcludeList(excludeList);
			}
		}
		
		// A disposable bullet is spent by its first hit; any other bullet excludes the target so
		// it hits it only once until a bounce clears the list.
		if(disposable) {
			toDestroy = true;
		} else {
			AddExclude(target);
		}
	}

	/// <summary>
	/// Queries the bullet XML paths for a type and level through DataDictionary, following the same
	/// optional-node structure the XML uses, without creating a bullet; the results are discarded.
	/// </summary>
	public static void LoadData(string type, int level)
	{
		DataDictionary dd = DataDictionary.GetInstance();
		XmlReader bulletXml = GameManager.GetInstance().bulletXml;
		string levelStr = "Level" + level;
		dd.IsFloatExist(bulletXml, new string[]{"Range", levelStr, type});
		dd.IsIntExist(bulletXml, new string[]{"Damage", levelStr, type});
		dd.IsStringExist(bulletXml, new string[]{"HitEffect", levelStr, type});
		if(dd.IsNodeExist(bulletXml, new string[]{"AttackSingle", levelStr, type})) {
			dd.IsStringExist(bulletXml, new string[]{"Effect", "AttackSingle", levelStr, type});
		}
		if(dd.IsNodeExist(bulletXml, new string[]{"AttackArea", levelStr, type})) {
			dd.IsStringExist(bulletXml, new string[]{"Type", "AttackArea", levelStr, type});
			dd.IsFloatExist(bulletXml, new string[]{"Size", "AttackArea", levelStr, type});
			dd.IsStringExist(bulletXml, new string[]{"Effect", "AttackArea", levelStr, type});
		}
		if(dd.IsNodeExist(bulletXml, new string[]{"Bullet", type})) {
			dd.IsIntExist(bulletXml, new string[]{"Number", "Bullet", type});
			dd.IsStringExist(bulletXml, new string[]{"Type", "Bullet", type});
			// Interval and Offset are queried only for a fixed Angle, not when Angle has a Random
			// node.
			if(dd.IsNodeExist(bulletXml, new string[]{"Angle", "Bullet", type}) 
			&& !dd.IsNodeExist(bulletXml, new string[]{"Random", "Angle", "Bullet", type})) {
				dd.IsFloatExist(bulletXml, new string[]{"Interval", "Angle", "Bullet", type});
				dd.IsFloatExist(bulletXml, new string[]{"Offset", "Angle", "Bullet", type});
			}
			if(dd.IsFloatExist(bulletXml, new string[]{"SBulletProbability", "Bullet", type})) {
				dd.IsStringExist(bulletXml, new string[]{"SBulletType", "Bullet", type});
			}
		}
		if(dd.IsNodeExist(bulletXml, new string[]{"Buff", levelStr, type})) {
			dd.IsIntExist(bulletXml, new string[]{"Type", "Buff", levelStr, type});
			dd.IsIntExist(bulletXml, new string[]{"Duration", "Buff", levelStr, type});
			dd.IsIntExist(bulletXml, new string[]{"Value", "Buff", levelStr, type});
			dd.IsStringExist(bulletXml, new string[]{"Effect", "Buff", levelStr, type});
			dd.IsIntExist(bulletXml, new string[]{"Position", "Buff", levelStr, type});
		}
		dd.IsIntExist(bulletXml, new string[]{"Speed", levelStr, type});
		dd.IsIntExist(bulletXml, new string[]{"IgnoreType", type});
		dd.IsNodeExist(bulletXml, new string[]{"Disposable", type});
		dd.IsIntExist(bulletXml, new string[]{"Rebound", type});
		dd.IsFloatExist(bulletXml, new string[]{"Rotation", type});
		dd.IsNodeExist(bulletXml, new string[]{"Animation", type});
	}
}
