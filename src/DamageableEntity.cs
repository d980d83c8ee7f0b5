/*
 * Base for anything with hit points: it keeps current and maximum HP, a collider, an HP bar and a
 * lock-on button. The public constructor borrows the bar and button from GameObjectPool,
 * instantiating new ones when the pool has none, and hooks the button's click to report this
 * entity to GameManager; Destroy unhooks it and returns both to the pool. Damage, poison and
 * SetHitPoint clamp HP at zero and call the subclass's Die there; otherwise they show the new
 * fraction on the bar.
 */
using UnityEngine;

public abstract class DamageableEntity : GameEntity
{
	protected int hitPoint;
	protected int maxHitPoint; 
	protected int compensation;
	protected Impactor collider;
	protected GameObject hitPointBar;
	protected GameObject lockOnButton;

	public DamageableEntity(string type, Vector2 position) : base(type, 0, position) 
	{	
		hitPointBar = GameObjectPool.GetInstance().Borrow("HPBar");
		if(hitPointBar == null) {
			hitPointBar = (GameObject)GameObject.Instantiate(ResAndObj.HPBar);
			hitPointBar.transform.parent = ResAndObj.HPBars;
		}
		hitPointBar.GetComponent<FollowEntity>().enable = false;
		lockOnButton = GameObjectPool.GetInstance().Borrow("LockOnButton");
		if(lockOnButton == null) {
			lockOnButton = (GameObject)GameObject.Instantiate(ResAndObj.lockOnButton);
			lockOnButton.transform.parent = ResAndObj.lockOnButtons.transform;
		}
		lockOnButton.GetComponent<tk2dUIItem>().OnClick += OnLockOnClicked;
		lockOnButton.collider.enabled = true;
	}

	/// <summary>
	/// Allocates no bar or button, so a subclass using it has to create its own and clean them up
	/// without the base Destroy, which returns both to the pool.
	/// </summary>
	protected DamageableEntity(string type) : base(type, 0, Vector2.zero)
	{
	}

	public override void Destroy() 
	{
		GameManager.GetInstance().OnDamageableDestroy(this);
		collider.Destroy();
		hitPointBar.GetComponent<ValueBarController>().Hide();
		hitPointBar.GetComponent<FollowEntity>().enable = false;
		lockOnButton.GetComponent<FollowEntity>().enable = false;
		lockOnButton.GetComponent<tk2dUIItem>().OnClick -= OnLockOnClicked;
		GameObjectPool.GetInstance().Return("HPBar", hitPointBar);
		GameObjectPool.GetInstance().Return("LockOnButton", lockOnButton);
		base.Destroy();
	}

	public void SetHitPoint(int hitPoint)
	{
		// The bar is drawn from the clamped value, so its percent never goes above 1.
		if(hitPoint > maxHitPoint) {
			this.hitPoint = maxHitPoint;
			if(hitPointBar != null) {
				float percent = (float)this.hitPoint / maxHitPoint;
				hitPointBar.GetComponent<ValueBarController>().Show(percent, Constant.HP_Bar_Display_Delay);
			}
		} else if(hitPoint <= 0) {
			this.hitPoint = 0;
			Die();
		} else {
			this.hitPoint = hitPoint;
			if(hitPointBar != null) {
				float percent = (float)hitPoint / maxHitPoint;
				hitPointBar.GetComponent<ValueBarController>().Show(percent, Constant.HP_Bar_Display_Delay);
			}
		}
	}

	public int GetHitPoint()
	{
		return hitPoint;
	}

	public int GetMaxHitPoint() 
	{
		return maxHitPoint;
	}

	public Impactor GetCollider()
	{
		return collider;
	}

	public virtual void BeDamaged(int damage)
	{
		hitPoint -= damage;
		if(hitPoint <= 0) {
			hitPoint = 0;
			Die();
		} else if(hitPointBar != null) {
			float percent = (float)hitPoint / (maxHitPoint);
			hitPointBar.GetComponent<ValueBarController>().Show(percent, Constant.HP_Bar_Display_Delay);
		}
	}

	public override void DoBuffs()
	{
		if(buffs != null) {
			foreach(Buff buff in buffs) {
				// Poison deals its value whenever the buff's time is a multiple of
				// Poison_Interval, e.g. times 0, 30 and 60 for an interval of 30, before
				// base.DoBuffs runs.
				if(buff.GetBuffType() == Constant.Buff_Type_Poison && buff.GetTime() % Constant.Poison_Interval == 0) {
					BeDamaged(buff.GetValue());
				}		
			}
		}
		base.DoBuffs();
	}
	
	public abstract void Die();

	public virtual bool IsDead()
	{
		// An object that is missing or deactivated also reads as dead, whatever its HP.
		return gameObject == null || !gameObject.activeSelf || !(hitPoint > 0);
	}

	public void OnLockOnClicked() 
	{
		GameManager.GetInstance().buic.OnDamageableClicked(this);
	}
}
