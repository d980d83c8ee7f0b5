/*
 * Axis-aligned box collider whose length and width are half-extents in x and y, so length 30 and
 * width 20 at the origin span (-30,-20) to (30,20).
 */
using UnityEngine;

public class RectangleImpactor : Impactor
{
	private float length;

	private float width;

	public RectangleImpactor(Vector2 position, float length, float width)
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

	public float GetLength()
	{
		return length;
	}

	public float GetWidth()
	{
		return width;
	}

	/// <summary>
	/// Rewrites the corners in place, because Vector2 is a struct stored in the array.
	/// </summary>
	public override void SetPosition(Vector2 position)
	{
		base.SetPosition(position);
		vertices[0].Set(position.x - length, position.y - width);
		vertices[1].Set(position.x + length, position.y - width);
		vertices[2].Set(position.x + length, position.y + width);
		vertices[3].Set(position.x - length, position.y + width);
	}
}
