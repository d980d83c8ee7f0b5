/*
 * Fixed shapes that Impactor colliders are tested against; both must be enabled before any
 * subclass geometry runs.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class Trigger : Collider2D
{
	private List<Impactor> collisionList;

	public Trigger(Vector2 position)
		: base(position)
	{
	}

	public virtual bool CollideBy(Impactor impactor)
	{
		if (!enable || !impactor.IsEnable())
		{
			return false;
		}
		return true;
	}
}
