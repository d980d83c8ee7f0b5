/*
 * Static helpers for 2D geometry: angles, evenly spaced offsets, direction reversal, and overlap
 * tests between axis-aligned rectangles, circles, segments and convex polygons. It also has a
 * coroutine that tweens a Transform and two routines that insert line breaks into strings.
 * Rectangles are passed as a center plus half extents, so their edges lie at position ± length on
 * x and position ± width on y. The overlap tests use inclusive comparisons, so shapes that only
 * touch count as colliding. The polygon and segment tests are built on AreSegmentIntersected2D,
 * which relies on the sign from PointSideToSegment2D, while IsPointInRectangle2D handles one shape
 * lying wholly inside the other.
 */
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

public class ToolSet {
	/********************************************
	 * public static method
	 * 
	 * 
	 * 
	 * *******************************************/
	//Calculate the Angle of two  vector2D points
	public static float AngleOfPoints2D(Vector2 point1,Vector2 point2){
		// Atan2 gives the angle of the vector from point1 to point2 in radians, and the factor
		// 180/PI turns it into degrees in (-180, 180]; e.g. (0,0) to (0,1) gives 90 and (0,0) to
		// (-1,0) gives 180.
		float angle = Mathf.Atan2(point2.y - point1.y, point2.x - point1.x) * 180/Mathf.PI;
		return angle;
	}
	
	//Calculate the Angle of two vector2D points and return is radian
	public static float AngleOfPointsRadian2D(Vector2 point1, Vector2 point2) {
        // Same angle as AngleOfPoints2D but left in radians, in (-PI, PI].
        float angle = Mathf.Atan2(point2.y - point1.y, point2.x - point1.x);
        return angle;
    }
	
	//Calculate the index-th of number points with the centerOffset and interval
	//it's used for 1D
	public static float PointInPointSequence1D(int index,int number,float centerOffset,float interval){
		// Spaces number points interval apart, centered on centerOffset, with index zero-based;
		// (number + 1) / 2.0f is the middle rank. With number 3, interval 2 and offset 0, indices
		// 0, 1, 2 give -2, 0, 2; with number 2 they give -1 and 1.
		float point = centerOffset + ((index + 1) - ((number + 1) / 2.0f))*interval;
		return point;
	}
	
	//Reverse four direction
	//0 right
	//1 left
	//2 up
	//3 down
	public static int ReverseDirection(int direction){
		// Any value outside 0 to 3 matches no branch and returns 0 (right).
		int resultDirection = 0;
        if (direction == 0) {
           resultDirection = 1;
        } else if (direction == 1) {
           resultDirection = 0;
        } else if (direction == 2) {
           resultDirection = 3;
        } else if (direction == 3) {
           resultDirection = 2;
		}
		return resultDirection;
	}
	
	/********************************************* 
	 * Part 1:Collision between rectangle and rectangle 
	 * Part 2:Collision between rectangle and circle 
	 * Part 3:Collision between rectangle and convex. 
	 * ********************************************/
	//Part 1
	//Collision between rectangle and rectangle
	public static bool AreCollidedRectangleAndRectangle2D(Vector2 aPosition, float aLength, float aWidth, Vector2 bPosition, float bLength, float bWidth){
		// The boxes overlap when their spans overlap on both axes. E.g. a at (0,0) and b at (2,0),
		// both with half extent 1, touch at x = 1 and return true.
		if(bPosition.x + bLength >= aPosition.x - aLength && bPosition.x - bLength <= aPosition.x + aLength
		   && bPosition.y + bWidth >= aPosition.y - aWidth  && bPosition.y - bWidth <= aPosition.y + aWidth){
			return true;
		}else{
			return false;
		}
	}
	
	//Collision between rectangle and rectangle with the value of position
	public static bool AreCollidedRectangleAndRectangle2D(Vector2 aPosition, float aLength, float aWidth, float bLeft, float bRight, float bBottom,float bTop){
		// Same inclusive span test, but b is given by its edge coordinates instead of a center and
		// half extents.
		if(bRight >= aPosition.x - aLength && bLeft <= aPosition.x + aLength
		   && bTop >= aPosition.y - aWidth  && bBottom <= aPosition.y + aWidth){
			return true;
		}else{
			return false;
		}
	}
	
	//Part 2
	
	//Collision between rectangle and circle
	public static bool AreCollidedRectangleAndRound2D(Vector2 aPosition, float aLength, float aWidth, Vector2 bPosition, float bRadius){
		// Picks a region by where the circle center lies against a's x span (left, right or
		// within), then by y. Beyond a corner, the nearest rectangle point is that corner, and
		// Pow(..., 0.5f) is a square root giving the center-to-corner distance to compare with the
		// radius. Level with a side, only the horizontal gap matters.
		if(bPosition.x < aPosition.x - aLength){
			//left-bottom or left-top
			if(bPosition.y < aPosition.y - aWidth){
				//left-bottom
				if(Mathf.Pow((Mathf.Pow((aPosition.x - aLength - bPosition.x),2) + Mathf.Pow((aPosition.y - aWidth - bPosition.y),2)),0.5f) <= bRadius){
					return true;
				}
			}else if(bPosition.y > aPosition.y + aWidth){
				//left-top
				if(Mathf.Pow((Mathf.Pow((aPosition.x - aLength - bPosition.x),2) + Mathf.Pow((aPosition.y + aWidth - bPosition.y),2)),0.5f) <= bRadius){
					return true;
				}
			}else if(bPosition.x + bRadius >= aPosition.x - aLength){
				//left
				return true;
			}
		}else if(bPosition.x > aPosition.x + aLength){
			//right-bottom or right-top
			if(bPosition.y < aPosition.y - aWidth){
				//right-bottom
				if(Mathf.Pow((Mathf.Pow((aPosition.x + aLength - bPosition.x),2) + Mathf.Pow((aPosition.y - aWidth - bPosition.y),2)),0.5f) <= bRadius){
					return true;
				}
			}else if(bPosition.y > aPosition.y + aWidth){
				//right-top
				if(Mathf.Pow((Mathf.Pow((aPosition.x + aLength - bPosition.x),2) + Mathf.Pow((aPosition.y + aWidth - bPosition.y),2)),0.5f) <= bRadius){
					return true;
				}
			}else if(bPosition.x - bRadius <= aPosition.x + aLength){
				//right
				return true;
			}
		}else{
			// The center lies within the x span, so only the vertical extent of the circle is
			// checked against the y span; this also covers centers inside the rectangle.
			if(bPosition.y + bRadius >= aPosition.y - aWidth && bPosition.y - bRadius <= aPosition.y + aWidth ){
                return true;
            }
		}
		// Reached when the nearest corner is farther than the radius, or a side gap exceeds it.
		return false;
	}
	
	//Part 3
	//Collision between rectangle and convex
	public static bool AreCollidedRectangleAndConvex2D(Vector2 aPosition, float aLength, float aWidth, Vector2[] bPoints){
		// bPoints are the polygon's vertices in order, and the last vertex connects back to the
		// first.
		if(bPoints == null || bPoints.Length <= 0){
			return false;
		}
		// One or two vertices do not form a polygon, so they are tested as a point or as a
		// segment.
		if(bPoints.Length == 1){
			// Point to convex2D collide position in rectangle
			return IsPointInRectangle2D(bPoints[0],aPosition,aLength,aWidth);
		}else if(bPoints.Length == 2){
			// Segment to convex2D collide Segment is Collide in Rectangle
			return AreCollidedRectangleAndSegment2D(aPosition, aLength, aWidth, bPoints[0], bPoints[1]);
		}	
		// Each polygon edge is tested against the four rectangle edges; (i+1) % Length closes the
		// loop from the last vertex to the first. Any crossing means overlap.
		for (int i = 0;i < bPoints.Length; i++){
			if (AreSegmentIntersected2D(new Vector2(aPosition.x - aLength,aPosition.y - aWidth), new Vector2(aPosition.x + aLength,aPosition.y - aWidth), 
										bPoints[i], bPoints[(i+1) % bPoints.Length]) ||
				AreSegmentIntersected2D(new Vector2(aPosition.x + aLength,aPosition.y - aWidth), new Vector2(aPosition.x + aLength,aPosition.y + aWidth), 
										bPoints[i], bPoints[(i+1) % bPoints.Length]) ||
				AreSegmentIntersected2D(new Vector2(aPosition.x + aLength,aPosition.y + aWidth), new Vector2(aPosition.x - aLength,aPosition.y + aWidth),
										bPoints[i], bPoints[(i+1) % bPoints.Length]) ||
				AreSegmentIntersected2D(new Vector2(aPosition.x - aLength,aPosition.y + aWidth), new Vector2(aPosition.x - aLength,aPosition.y - aWidth), 
										bPoints[i], bPoints[(i+1) % bPoints.Length])){
				return true;
			}
		}
		// With no edge crossing, the shapes are either disjoint or one contains the other, so a
		// first vertex inside the rectangle means the whole polygon is inside.
		if (bPoints[0].x >= aPosition.x - aLength && bPoints[0].x <= aPosition.x + aLength && 
			bPoints[0].y >= aPosition.y - aWidth && bPoints[0].y <= aPosition.y + aWidth){
			return true;
		}
		// Otherwise the rectangle may lie inside the polygon. A point is inside a convex polygon
		// when it is on the same side of every edge, so the right-top corner's side of edge 0
		// becomes the reference.
		Vector2 rightTop = new Vector2(aPosition.x + aLength, aPosition.y + aWidth);
		int side = PointSideToSegment2D(rightTop, bPoints[0], bPoints[1]);
		// Starts at 1 because edge 0 set the reference side; any edge with another sign puts the
		// corner outside, so the shapes are disjoint.
		for (int i = 1; i < bPoints.Length; ++i){
			if (PointSideToSegment2D(rightTop, bPoints[i], bPoints[(i+1) % bPoints.Length]) != side){
				return false;
			}
		}
		return true;
	}
	
	// Judge the point which is in rectangle
	public static bool IsPointInRectangle2D(Vector2 point, Vector2 position, float length, float width){
		if(point.x >= position.x - length && point.x <= position.x + length
		   && point.y >= position.y - width  && point.y <= position.y + width){
		  return true;
		}
		return false;
	}
	
	//rectangle and segment Collide 
	public static bool AreCollidedRectangleAndSegment2D(Vector2 aPosition, float aLength, float aWidth, Vector2 bStart, Vector2 bEnd){
		// A crossing with any of the four rectangle edges means overlap.
		if(	AreSegmentIntersected2D(new Vector2(aPosition.x - aLength,aPosition.y - aWidth), new Vector2(aPosition.x + aLength,aPosition.y - aWidth), 
										bStart, bEnd) ||
			AreSegmentIntersected2D(new Vector2(aPosition.x + aLength,aPosition.y - aWidth), new Vector2(aPosition.x + aLength,aPosition.y + aWidth), 
										bStart, bEnd) ||
			AreSegmentIntersected2D(new Vector2(aPosition.x + aLength,aPosition.y + aWidth), new Vector2(aPosition.x - aLength,aPosition.y + aWidth),
										bStart, bEnd) ||
			AreSegmentIntersected2D(new Vector2(aPosition.x - aLength,aPosition.y + aWidth), new Vector2(aPosition.x - aLength,aPosition.y - aWidth), 
										bStart, bEnd)){
				
			return true;
		}
		// With no crossing, the segment is either wholly inside or wholly outside, so one endpoint
		// decides.
		if(IsPointInRectangle2D(bStart,aPosition,aLength,aWidth)){
			return true;
		}
		return false;
	}
	
	//collision between two segment
	public static bool AreSegmentIntersected2D(Vector2 aStart, Vector2 aEnd, Vector2 bStart, Vector2 bEnd){
		// Sides 1 and 2 place a's endpoints against the line through b; sides 3 and 4 place b's
		// endpoints against the line through a. Each is -1, 0 or 1.
		int directionSide_1 = PointSideToSegment2D(aStart, bStart, bEnd);
		int directionSide_2 = PointSideToSegment2D(aEnd, bStart, bEnd);
		int directionSide_3 = PointSideToSegment2D(bStart, aStart, aEnd);
		int directionSide_4 = PointSideToSegment2D(bEnd, aStart, aEnd);
		// A sum of ±2 means both endpoints of one segment lie strictly on the same side of the
		// other's line, so they cannot meet.
		if ((Mathf.Abs(directionSide_1 + directionSide_2) == 2) 
			|| (Mathf.Abs(directionSide_3 + directionSide_4) == 2)){
			return false;
		}else if ((Mathf.Abs(directionSide_1 + directionSide_2) == 1) 
			|| (Mathf.Abs(directionSide_3 + directionSide_4) == 1)){
			// A sum of ±1 means one endpoint lies exactly on the other's line (side 0) while the
			// other endpoint does not, and this counts as a hit.
			return true;	
		}else if(directionSide_1 == 0 && directionSide_2 == 0){
			// Both of a's endpoints on b's line means the segments are collinear, so they meet
			// only if their projections overlap. x is compared unless a is vertical, where all x
			// values match, and then y is used.
			if(aStart.x != aEnd.x){
				float min_1, max_1, min_2, max_2;
				min_1 = Mathf.Min(aStart.x, aEnd.x);
				max_1 = Mathf.Max(aStart.x, aEnd.x);
				min_2 = Mathf.Min(bStart.x, bEnd.x);
				max_2 =  Mathf.Max(bStart.x, bEnd.x);
				// Inclusive interval overlap, e.g. spans [0,2] and [2,5] share 2 and return true.
				return (min_1 <= max_2) && (max_1 >= min_2);
			}else{
				float min_1, max_1, min_2, max_2;
				min_1 = Mathf.Min(aStart.y, aEnd.y);
				max_1 = Mathf.Max(aStart.y, aEnd.y);
				min_2 = Mathf.Min(bStart.y, bEnd.y);
				max_2 = Mathf.Max(bStart.y, bEnd.y);
				return (min_1 <= max_2) && (max_1 >= min_2);
			}
		}else{
			// The sums that remain are 0 with opposite signs in both tests, so each segment
			// straddles the other's line and they cross.
			return true;
		}
	}
	
	//get the direction
	public static int PointSideToSegment2D(Vector2 point,Vector2 segmentStart,  Vector2 segmentEnd){
		// 2D cross product of the vectors from point to segmentStart and to segmentEnd. For point
		// (0,0), start (1,0), end (0,1) it is 1*1 - 0*0 = 1, so 1 means left of start to end, -1
		// means right and 0 means on the line. The float is compared with zero exactly.
		float side = (segmentStart.x - point.x)*(segmentEnd.y - point.y) 
			- (segmentStart.y - point.y)*(segmentEnd.x - point.x);
		if(side > 0){
			return 1;
		}else if(side < 0){
			return -1;
		}else{
			return 0;
		}
	}
	
	/// <summary>
	/// Coroutine, run with StartCoroutine, that moves a Transform's local position, scale and Z
	/// rotation from their current values to the targets over time seconds.
	/// </summary>
	public static IEnumerator coTweenTransformTo(Transform transform,float time,Vector3 toPos,Vector3 toScale,float toRotation) {
		
		// Start values are read once, at the first resume.
		Vector3 fromPos = transform.localPosition;
		Vector3 fromScale = transform.localScale;
		// euler keeps the starting X and Y rotation, and only its z changes below.
		Vector3 euler = transform.localEulerAngles;
		float fromRotation = euler.z;
		
		float t = 0;
		while(t < time) {
			// Sine ease-out: progress 0.5 becomes sin(PI/4) ≈ 0.707, so the motion starts fast and
			// slows near the end.
			float nt = Mathf.Clamp01(t / time);
			// Ease fn -- sine
			nt = Mathf.Sin(nt * Mathf.PI * 0.5f);
			
			transform.localPosition = Vector3.Lerp(fromPos, toPos, nt);
			transform.localScale = Vector3.Lerp(fromScale, toScale, nt);
			// Mathf.Lerp does not wrap angles, so going from 350 to 10 passes through 180 instead
			// of crossing 0.
			euler.z = Mathf.Lerp(fromRotation, toRotation, nt);
			transform.localEulerAngles = euler;
			
			yield return 0;
			// t advances by tk2dUITime.deltaTime after each per-frame yield.
			t += tk2dUITime.deltaTime;
		}	
		
		// The loop ends before progress reaches 1, so the exact targets are set here; with time <=
		// 0 the loop never runs and this snaps at once.
		euler.z = toRotation;
		transform.localPosition = toPos;
		transform.localScale = toScale;
		transform.localEulerAngles = euler;
	}
	
	// 分行处理字符串
   public static string WarptalkWord(string originalWord,int linenub)
	{
	   // Puts a newline before the characters at indices linenub and 2*linenub, so anything past
	   // 2*linenub stays on the third line; e.g. "abcdefg" with 3 gives "abc\ndef\ng". With 0 both
	   // tests match index 0 and one newline goes first.
	   StringBuilder newword = new StringBuilder();
	   char[] originalchar = originalWord.ToCharArray();
	   for (int i=0; i<originalchar.Length; i++)
	   {
	      if ( i==linenub || i == 2*linenub)
	      {
	         newword.Append("\n");
	      }
	      newword.Append(originalchar[i]);
	   }
	   return newword.ToString();
	}
	
	 public static string  WarpWord(string originalWord, int lineWidth)
	{
	     // Wraps text to lineWidth units: CJK ideographs (0x4E00 to 0x9FA5) and the full-width
	     // punctuation in the regex count 2, and other characters count 1.
	     StringBuilder newWord = new StringBuilder();
             Regex chineseCharacter = new Regex("[，。；、？！：‘“”’（）]");
             // Width already used on the current line.
             int lineCursor = 0;
             char[] originalChars = originalWord.ToCharArray();
             for (int i = 0; i < originalChars.Length; i++)
             {
                 if (originalChars[i] >= 0x4e00 && originalChars[i] <= 0x9FA5)
                 {
                     lineCursor += 2;
                     if (lineCursor > lineWidth)
                     {
                         // The character would push the line past lineWidth, so a newline is
                         // written, the cursor resets and i-- reprocesses this character on the
                         // new line. E.g. lineWidth 4 and "你好ab": 你 and 好 reach 4, a would make 5,
                         // so the result is "你好\nab".
                         i--;
                         newWord.Append("\n");
                         lineCursor = 0;
                     }
                     else
                     {
                         newWord.Append(originalChars[i]);
                     }
                 }
                 else if (chineseCharacter.IsMatch(originalChars[i].ToString()))
                 {
                     // Full-width punctuation follows the same two-unit rule as ideographs.
                     lineCursor += 2;
                     if (lineCursor > lineWidth)
                     {
                         i--;
                         newWord.Append("\n");
                         lineCursor = 0;
                     }
                     else
                     {
                         newWord.Append(originalChars[i]);
                     }
                 }
                 else
                 {
                     // All other characters, spaces included, take one unit, and breaks are not
                     // moved to word boundaries.
                     lineCursor += 1;
                     if (lineCursor > lineWidth)
                     {
                         i--;
                         newWord.Append("\n");
                         lineCursor = 0;
                     }
                     else
                     {
                         newWord.Append(originalChars[i]);
                     }
                 }
             }
             return newWord.ToString();
	    
	}
}
