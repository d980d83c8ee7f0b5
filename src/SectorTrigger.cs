/*
 * Models a 90-degree wedge of a circle, centered on the heading toward, as a trigger for
 * RectangleImpactor. Its corners are the apex and the two rim points at toward ± 45 degrees,
 * rebuilt in place on each move.
 */
using UnityEngine;

public class SectorTrigger : Trigger
{
	private float radius;

	private float toward;

	public SectorTrigger(Vector2 position, float radius, float toward)
		: base(position)
	{
		this.radius = radius;
		// Normalizes the heading into [0, 360) in the same way as ElongatedTrigger.
		if (toward >= Constant.One_Round)
		{
			toward %= Constant.One_Round;
		}
		else
		{
			while (toward < 0f)
			{
				toward += Constant.One_Round;
			}
		}
		this.toward = toward;
		vertices = new Vector2[3];
		vertices[0] = position;
		vertices[1] = new Vector2(position.x + radius * Mathf.Cos((toward - 45f) * Mathf.PI / 180f), position.y + radius * Mathf.Sin((toward - 45f) * Mathf.PI / 180f));
		vertices[2] = new Vector2(position.x + radius * Mathf.Cos((toward + 45f) * Mathf.PI / 180f), position.y + radius * Mathf.Sin((toward + 45f) * Mathf.PI / 180f));
	}

	public override void SetPosition(Vector2 position)
	{
		base.SetPosition(position);
		vertices[0].Set(position.x, position.y);
		vertices[1].Set(position.x + radius * Mathf.Cos((toward - 45f) * Mathf.PI / 180f), position.y + radius * Mathf.Sin((toward - 45f) * Mathf.PI / 180f));
		vertices[2].Set(position.x + radius * Mathf.Cos((toward + 45f) * Mathf.PI / 180f), position.y + radius * Mathf.Sin((toward + 45f) * Mathf.PI / 180f));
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
			// Completes the two radius edges into a parallelogram; with the edges 90 degrees apart
			// it is a square of side radius whose overlap with the circle is the wedge, so a hit
			// needs the box to meet both the circle and the square.
			Vector2[] parallelogram = new Vector2[4];
			parallelogram[0] = vertices[0];
			parallelogram[1] = vertices[1];
			// The fourth corner is vertices[1] + vertices[2] minus the apex; for apex (0,0),
			// radius 100 and toward 45 it is (100,0) + (0,100) = (100,100).
			parallelogram[2] = new Vector2(vertices[1].x + vertices[2].x - position.x, vertices[1].y + vertices[2].y - position.y);
			parallelogram[3] = vertices[2];
			if (ToolSet.AreCollidedRectangleAndRound2D(rectangleImpactor.GetPosition(), rectangleImpactor.GetLength(), rectangleImpactor.GetWidth(), position, radius) && ToolSet.AreCollidedRectangleAndConvex2D(rectangleImpactor.GetPosition(), rectangleImpactor.GetLength(), rectangleImpactor.GetWidth(), parallelogram))
			{
				return true;
			}
		}
		return false;
	}
}
