/*
 * Models a plus-shaped hit area around a point, a Trigger that reports whether a RectangleImpactor
 * overlaps it. A reach of 64 or less collapses to a square; a longer reach becomes two bars 128
 * wide (64, half of Grid_Padding, to each side) crossing at the center. The constructor builds a
 * vertex outline and SetPosition rewrites it in place, while the collision test uses the bar sizes
 * directly rather than the vertices.
 */
using UnityEngine;

public class CrossTrigger : Trigger
{
	private float length;

	public CrossTrigger(Vector2 position, float length)
		: base(position)
	{
		this.length = length;
		// This branch fixes the vertex count at 4 or 12 for the object's lifetime, since length
		// never changes after construction; SetPosition takes the same branch, so its indexes stay
		// within the array.
		if (length <= 64f)
		{
			vertices = new Vector2[4];
			vertices[0] = new Vector2(position.x - length, position.y - length);
			vertices[1] = new Vector2(position.x + length, position.y - length);
			vertices[2] = new Vector2(position.x + length, position.y + length);
			vertices[3] = new Vector2(position.x - length, position.y + length);
		}
		else
		{
			// Twelve corners walked counterclockwise around the plus; for length 192 at the origin
			// the arms reach ±192 along each axis and span ±64 across.
			vertices = new Vector2[12];
			vertices[0] = new Vector2(position.x - 64f, position.y - 64f);
			vertices[1] = new Vector2(position.x - 64f, position.y - length);
			vertices[2] = new Vector2(position.x + 64f, position.y - length);
			vertices[3] = new Vector2(position.x + 64f, position.y - 64f);
			vertices[4] = new Vector2(position.x + length, position.y - 64f);
			vertices[5] = new Vector2(position.x + length, position.y + 64f);
			vertices[6] = new Vector2(position.x + 64f, position.y + 64f);
			vertices[7] = new Vector2(position.x + 64f, position.y + length);
			vertices[8] = new Vector2(position.x - 64f, position.y + length);
			vertices[9] = new Vector2(position.x - 64f, position.y + 64f);
			vertices[10] = new Vector2(position.x - length, position.y + 64f);
			vertices[11] = new Vector2(position.x - length, position.y - 64f);
		}
	}

	public override void SetPosition(Vector2 position)
	{
		base.SetPosition(position);
		// Vector2 is a struct, so Set on an array element rewrites that stored corner directly,
		// with no new allocation.
		if (length <= 64f)
		{
			vertices[0].Set(position.x - length, position.y - length);
			vertices[1].Set(position.x + length, position.y - length);
			vertices[2].Set(position.x + length, position.y + length);
			vertices[3].Set(position.x - length, position.y + length);
		}
		else
		{
			vertices[0].Set(position.x - 64f, position.y - 64f);
			vertices[1].Set(position.x - 64f, position.y - length);
			vertices[2].Set(position.x + 64f, position.y - length);
			vertices[3].Set(position.x + 64f, position.y - 64f);
			vertices[4].Set(position.x + length, position.y - 64f);
			vertices[5].Set(position.x + length, position.y + 64f);
			vertices[6].Set(position.x + 64f, position.y + 64f);
			vertices[7].Set(position.x + 64f, position.y + length);
			vertices[8].Set(position.x - 64f, position.y + length);
			vertices[9].Set(position.x - 64f, position.y + 64f);
			vertices[10].Set(position.x - length, position.y + 64f);
			vertices[11].Set(position.x - length, position.y - 64f);
		}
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
			if (length <= 64f)
			{
				return ToolSet.AreCollidedRectangleAndRectangle2D(rectangleImpactor.GetPosition(), rectangleImpactor.GetLength(), rectangleImpactor.GetWidth(), position, length, length);
			}
			// A long cross is tested as two bars, with half-extents (64, length) and (length, 64)
			// passed to ToolSet, and a hit on either bar counts.
			return ToolSet.AreCollidedRectangleAndRectangle2D(rectangleImpactor.GetPosition(), rectangleImpactor.GetLength(), rectangleImpactor.GetWidth(), position, 64f, length) || ToolSet.AreCollidedRectangleAndRectangle2D(rectangleImpactor.GetPosition(), rectangleImpactor.GetLength(), rectangleImpactor.GetWidth(), position, length, 64f);
		}
		// Only RectangleImpactor is handled; any other Impactor type reports no hit.
		return false;
	}
}
