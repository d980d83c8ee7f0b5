/*
 * Circular trigger of fixed radius around its position; it keeps no vertices, so moving it only
 * updates the center, and only a RectangleImpactor can hit it.
 */
using UnityEngine;

public class RoundTrigger : Trigger
{
	private float radius;

	public RoundTrigger(Vector2 position, float radius)
		: base(position)
	{
		this.radius = radius;
	}

	public override void SetPosition(Vector2 position)
	{
		base.SetPosition(position);
	}

	public override bool CollideBy(Impactor impactor)
	{
		if (!base.CollideBy(impactor))
		{
			return false;
		}
		if (impactor is RectangleImpactor)
		{
			RectangleImpactor rectangleImpactor = (RectangleImpactor)impactor;
			return ToolSet.AreCollidedRectangleAndRound2D(rectangleImpactor.GetPosition(), rectangleImpactor.GetLength(), rectangleImpactor.GetWidth(), position, radius);
		}
		return false;
	}
}
