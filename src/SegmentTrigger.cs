/*
 * Line-segment trigger from its position to a separate end point, tested against
 * RectangleImpactor; SetPosition moves only the start and SetEnd only the end, so moving the whole
 * segment takes both calls.
 */
using UnityEngine;

public class SegmentTrigger : Trigger
{
	private Vector2 end;

	public SegmentTrigger(Vector2 start, Vector2 end)
		: base(start)
	{
		this.end = end;
	}

	public void SetEnd(Vector2 end)
	{
		this.end = end;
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
			if (ToolSet.AreCollidedRectangleAndSegment2D(rectangleImpactor.GetPosition(), rectangleImpactor.GetLength(), rectangleImpactor.GetWidth(), position, end))
			{
				return true;
			}
		}
		return false;
	}
}
