/*
 * Models a straight beam of half-width width that starts at a point and runs 2560 units along the
 * heading toward, in degrees. The constructor normalizes the heading once, SetPosition recomputes
 * the four corners from it, and collision first rejects with an axis-aligned bounding box before a
 * convex-polygon test.
 */
using UnityEngine;

public class ElongatedTrigger : Trigger
{
	private float width;

	private float toward;

	public ElongatedTrigger(Vector2 position, float width, float toward)
		: base(position)
	{
		this.width = width;
		// Wraps the heading into [0, 360): 450 becomes 90 and -90 becomes 270, so the quadrant
		// checks in CollideBy see exactly one of four ranges.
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
		float sin = Mathf.Sin(toward * Mathf.PI / 180f);
		float cos = Mathf.Cos(toward * Mathf.PI / 180f);
		vertices = new Vector2[4];
		vertices[0] = new Vector2(position.x + this.width * sin, position.y - this.width * cos);
		// Corners 0 and 3 sit on the start edge and 1 and 2 on the far edge; 2560 is longer than
		// the 1536 by 1024 screen's diagonal of about 1846.
		vertices[1] = new Vector2(position.x + 2560f * cos + this.width * sin, position.y + 2560f * sin - this.width * cos);
		vertices[2] = new Vector2(position.x + 2560f * cos - this.width * sin, position.y + 2560f * sin + this.width * cos);
		vertices[3] = new Vector2(position.x - this.width * sin, position.y + this.width * cos);
	}

	public override void SetPosition(Vector2 position)
	{
		base.SetPosition(position);
		float sin = Mathf.Sin(toward * Mathf.PI / 180f);
		float cos = Mathf.Cos(toward * Mathf.PI / 180f);
		vertices[0].Set(position.x + width * sin, position.y - width * cos);
		vertices[1].Set(position.x + 2560f * cos + width * sin, position.y + 2560f * sin - width * cos);
		vertices[2].Set(position.x + 2560f * cos - width * sin, position.y + 2560f * sin + width * cos);
		vertices[3].Set(position.x - width * sin, position.y + width * cos);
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
			float left = 0f;
			float right = 0f;
			float bottom = 0f;
			float top = 0f;
			// For each quadrant, picks the corner that bounds each side; for toward 0 to 90,
			// corner 3 is leftmost, 1 rightmost, 0 lowest and 2 highest.
			if (toward <= Constant.Quarter_Round)
			{
				left = vertices[3].x;
				right = vertices[1].x;
				bottom = vertices[0].y;
				top = vertices[2].y;
			}
			else if (toward <= Constant.Half_Round)
			{
				left = vertices[2].x;
				right = vertices[0].x;
				bottom = vertices[3].y;
				top = vertices[1].y;
			}
			else if (toward <= Constant.Three_Quarters_Round)
			{
				left = vertices[1].x;
				right = vertices[3].x;
				bottom = vertices[2].y;
				top = vertices[0].y;
			}
			else
			{
				left = vertices[0].x;
				right = vertices[2].x;
				bottom = vertices[1].y;
				top = vertices[3].y;
			}
			if (!ToolSet.AreCollidedRectangleAndRectangle2D(rectangleImpactor.GetPosition(), rectangleImpactor.GetLength(), rectangleImpactor.GetWidth(), left, right, bottom, top))
			{
				return false;
			}
			return ToolSet.AreCollidedRectangleAndConvex2D(rectangleImpactor.GetPosition(), rectangleImpactor.GetLength(), rectangleImpactor.GetWidth(), vertices);
		}
		return false;
	}
}
