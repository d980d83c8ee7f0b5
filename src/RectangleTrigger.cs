/*
 * Axis-aligned box trigger whose length and width are half-extents in x and y, with the same
 * corner layout as RectangleImpactor; it tests overlap only against a RectangleImpactor.
 */
using UnityEngine;

public class RectangleTrigger : Trigger
{
	private float length;

	private float width;

	public RectangleTrigger(Vector2 position, float length, float width)
		: base(position)
	{
		this.length = length;
		this.width = width;
		vertices = new Vector2[4];
		vertices[0] = new Vector2(position.x - length, position.y - width);
		vertices[1] = new Vector2(position.x + length, position.y - width);
		vertices[2] = new Vector2(position.x + length, position.y + width);
		vertices[3] = new Vector2(position.x - length, position.y + width);
	}

	public override void SetPosition(Vector2 position)
	{
		base.SetPosition(position);
		vertices[0].Set(position.x - length, position.y - width);
		vertices[1].Set(position.x + length, position.y - width);
		vertices[2].Set(position.x + length, position.y + width);
		vertices[3].Set(position.x - length, position.y + width);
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
			// Both boxes go to ToolSet as centers and half-extents, so the vertex array plays no
			// part in this test.
			return ToolSet.AreCollidedRectangleAndRectangle2D(rectangleImpactor.GetPosition(), rectangleImpactor.GetLength(), rectangleImpactor.GetWidth(), position, length, width);
		}
		// Any other Impactor kind always reports no hit.
		return false;
	}
}
