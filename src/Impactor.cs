using UnityEngine;

/// <summary>
/// Base for colliders tested by Trigger.CollideBy; adds no state.
/// </summary>
public abstract class Impactor : Collider2D
{
	public Impactor(Vector2 position)
		: base(position)
	{
	}
}
