using System;
using UnityEngine;

/// <summary>
/// Beam area starting at the position and running 2560 units along the angle toward, with
/// half-width width either side.
/// </summary>
public class ElongatedTrigger : Trigger
{
	private float width;

	private float toward;

	public ElongatedTrigger(Vector2 position, float width, float toward)
		: base(position)
	{
		this.width = width;
		// Normalises toward into [0, 360); for example 450 becomes 90 and -30 becomes 330. The
		// quadrant choice in CollideBy depends on this.
		if (toward >= 360f)
		{
			toward %= 360f;
		}
		else
		{
			while (toward < 0f)
			{
				toward += 360f;
			}
		}
		this.toward = toward;
		float num = Mathf.Sin(toward * (float)Math.PI / 180f);
		float num2 = Mathf.Cos(toward * (float)Math.PI / 180f);
		vertices = new Vector2[4];
		// Vertices 0 and 3 sit at the start, offset along the normal (sin, -cos); vertices 1 and 2
		// are the same points moved 2560 along the direction (cos, sin).
		vertices[0] = new Vector2(position.x + this.width * num, position.y - this.width * num2);
		vertices[1] = new Vector2(position.x + 2560f * num2 + this.width * num, position.y + 2560f * num - this.width * num2);
		vertices[2] = new Vector2(position.x + 2560f * num2 - this.width * num, position.y + 2560f * num + this.width * num2);
		vertices[3] = new Vector2(position.x - this.width * num, position.y + this.width * num2);
	}

	public override void SetPosition(Vector2 position)
	{
		base.SetPosition(position);
		float num = Mathf.Sin(toward * (float)Math.PI / 180f);
		float num2 = Mathf.Cos(toward * (float)Math.PI / 180f);
		vertices[0].Set(position.x + width * num, position.y - width * num2);
		vertices[1].Set(position.x + 2560f * num2 + width * num, position.y + 2560f * num - width * num2);
		vertices[2].Set(position.x + 2560f * num2 - width * num, position.y + 2560f * num + width * num2);
		vertices[3].Set(position.x - width * num, position.y + width * num2);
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
			float num = 0f;
			float num2 = 0f;
			float num3 = 0f;
			float num4 = 0f;
			// Picks which vertices give the min/max x and y of the rotated beam for the current
			// quadrant, forming an axis-aligned bounding box.
			if (toward <= 90f)
			{
				num = vertices[3].x;
				num2 = vertices[1].x;
				num3 = vertices[0].y;
				num4 = vertices[2].y;
			}
			else if (toward <= 180f)
			{
				num = vertices[2].x;
				num2 = vertices[0].x;
				num3 = vertices[3].y;
				num4 = vertices[1].y;
			}
			else if (toward <= 270f)
			{
				num = vertices[1].x;
				num2 = vertices[3].x;
				num3 = vertices[2].y;
				num4 = vertices[0].y;
			}
			else
			{
				num = vertices[0].x;
				num2 = vertices[2].x;
				num3 = vertices[1].y;
				num4 = vertices[3].y;
			}
			// A cheap bounding-box check first; the exact convex test only runs when the boxes
			// overlap.
			if (!ToolSet.AreCollidedRectangleAndRectangle2D(rectangleImpactor.GetPosition(), rectangleImpactor.GetLength(), rectangleImpactor.GetWidth(), num, num2, num3, num4))
			{
				return false;
			}
			return ToolSet.AreCollidedRectangleAndConvex2D(rectangleImpactor.GetPosition(), rectangleImpactor.GetLength(), rectangleImpactor.GetWidth(), vertices);
		}
		return false;
	}
}
