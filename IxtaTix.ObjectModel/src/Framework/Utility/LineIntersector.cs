/*
 * Finds where a line segment first crosses the edges of a rectangle. IntersetWithRectangle turns
 * each edge into a segment and passes it with the line to Intersects. It stops at the first hit in
 * the order top, bottom, left, right, so a line that crosses two edges reports only the one tested
 * earlier. The Rectangle overload hands its values to the DrawingRect version.
 */
using System.Numerics;
using IxtaTix.ObjectModel.GaugeInformation;
using System.Drawing;
using DrawingPoint = System.Drawing.Point;

namespace IxtaTix.ObjectModel.Framework.Utility
{
	public static class LineIntersector
	{
		public static DrawingPoint IntersetWithRectangle(DrawingRect rect, DrawingPoint lineStart, DrawingPoint lineEnd)
		{
			Vector2 l1_1 = new Vector2(lineStart.X, lineStart.Y);
			Vector2 l1_2 = new Vector2(lineEnd.X, lineEnd.Y);

			Vector2 l2_1 = new Vector2((float)rect.X, (float)rect.Y);
			Vector2 l2_2 = new Vector2((float)rect.Right, (float)rect.Y);

			//Top first, then bottom, left and right
			Vector2? intersection = Intersects(l1_1, l1_2, l2_1, l2_2);
			if (!intersection.HasValue)
			{
				l2_1 = new Vector2((float)rect.X, (float)rect.Bottom);
				l2_2 = new Vector2((float)rect.Right, (float)rect.Bottom);
				intersection = Intersects(l1_1, l1_2, l2_1, l2_2);
				if (!intersection.HasValue)
				{
					l2_1 = new Vector2((float)rect.X, (float)rect.Top);
					l2_2 = new Vector2((float)rect.X, (float)rect.Bottom);
					intersection = Intersects(l1_1, l1_2, l2_1, l2_2);
					if (!intersection.HasValue)
					{
						l2_1 = new Vector2((float)rect.Right, (float)rect.Top);
						l2_2 = new Vector2((float)rect.Right, (float)rect.Bottom);
						intersection = Intersects(l1_1, l1_2, l2_1, l2_2);
					}
				}
			}

			// Float coordinates are truncated toward zero, so 3.9 becomes 3; when no edge is hit
			// the result is the default point (0, 0).
			return intersection.HasValue ? new DrawingPoint((int)intersection.Value.X, (int)intersection.Value.Y) : new DrawingPoint();
		}

		public static DrawingPoint IntersetWithRectangle(Rectangle rect, DrawingPoint lineStart, DrawingPoint lineEnd)
		{
			DrawingPoint retVal = IntersetWithRectangle(new DrawingRect(rect.X, rect.Y, rect.Width, rect.Height), lineStart, lineEnd);
			return (retVal.X == 0 && retVal.Y == 0 ) ? DrawingPoint.Empty : retVal;
		}

		/// <summary>
		/// Solves a1 + t*b = b1 + u*d using 2D cross products, and both t and u must lie in [0, 1].
		/// For example, (0,0)-(2,2) against (0,2)-(2,0) gives a cross of -8, t = u = 0.5, and a hit
		/// at (1,1).
		/// </summary>
		public static Vector2? Intersects(Vector2 a1, Vector2 a2, Vector2 b1, Vector2 b2)
		{
			Vector2 b = a2 - a1;
			Vector2 d = b2 - b1;
			float bDotDPerp = b.X * d.Y - b.Y * d.X;

			// if b dot d == 0, it means the lines are parallel so have infinite intersection points
			if (bDotDPerp == 0)
				return null;

			Vector2 c = b1 - a1;
			float t = (c.X * d.Y - c.Y * d.X) / bDotDPerp;
			if (t < 0 || t > 1)
				return null;

			float u = (c.X * b.Y - c.Y * b.X) / bDotDPerp;
			if (u < 0 || u > 1)
				return null;

			return a1 + t * b;
		}
	}
}
