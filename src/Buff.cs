using UnityEngine;

/// <summary>
/// A timed effect on a unit: type, remaining ticks and strength, plus an optional pooled visual
/// effect object.
/// </summary>
public class Buff
{
	/// <summary>
	/// The buff types that towers hand on or take: more damage (ATTACK, SHOCK) and faster attacks
	/// (HASTE, SPEED). Types 1 and 8 slow an enemy, 2 poisons and 5 drops gold.
	/// </summary>
	public static class BuffType
	{
		public const int ATTACK = 3;
		public const int HASTE = 4;
		public const int SPEED = 6;
		public const int SHOCK = 7;
	}

	protected int type;

	protected int time;

	protected int value;

	protected GameObject effect;

	public Buff(int type, int time, int value)
	{
		this.type = type;
		this.time = time;
		this.value = value;
	}

	/// <summary>
	/// Called once per tick; time may go below zero, so callers decide when the buff has expired.
	/// </summary>
	public void Count()
	{
		time--;
	}

	/// <summary>
	/// Gives the effect object back to the "Effect" pool; the field is not cleared, so a second
	/// call returns it again.
	/// </summary>
	public void Destroy()
	{
		if (effect != null)
		{
			GameObjectPool.GetInstance().Return("Effect", effect);
		}
	}

	public int GetBuffType()
	{
		return type;
	}

	public int GetTime()
	{
		return time;
	}

	public void SetTime(int time)
	{
		this.time = time;
	}

	public int GetValue()
	{
		return value;
	}

	public void SetValue(int value)
	{
		this.value = value;
	}

	/// <summary>
	/// Returns any previous effect to the pool before replacing it, so swapping effects never leaks
	/// a pooled object.
	/// </summary>
	public void SetEffect(GameObject effect)
	{
		if (this.effect != null)
		{
			GameObjectPool.GetInstance().Return("Effect", this.effect);
		}
		this.effect = effect;
	}

	/// <summary>
	/// Requires an effect to have been set; with none this throws.
	/// </summary>
	public void ShowEffect(bool show)
	{
		effect.SetActive(show);
	}

	/// <summary>
	/// Copies type, time and value only; the clone has no effect object attached.
	/// </summary>
	public Buff Clone()
	{
		return new Buff(type, time, value);
	}
}
