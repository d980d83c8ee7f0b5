/*
 * Base for every 2D collider: a center position, an enabled flag that starts true, and a vertex
 * array that subclasses fill and keep matched to the position.
 */
using UnityEngine;

public abstract class Collider2D
{
	protected bool enable;

	protected Vector2 position;

	protected Vector2[] vertices;

	protected LineRenderer renderer;

	public Collider2D(Vector2 position)
	{
		enable = true;
		this.position = position;
	}

	public Vector2 GetPosition()
	{
		return position;
	}

	public virtual void SetPosition(Vector2 position)
	{
		this.position = position;
	}

	public void SetEnable(bool enable)
	{
		this.enable = enable;
	}

	public bool IsEnable()
	{
		return enable;
	}

	public void Destroy()
	{
	}
}
