/*
 * Data for one point on a wall's ground line: its wall-top height, its base offset and, for
 * opening sides, the opening height and whether it is the left side.
 */
using VectorDraw.Geometry;

namespace ObroRel
	{
	public class WallPoint
		{
		public WallPoint(gPoint groundPoint, double height, double baseOffset, double openingHeight, bool openingLeftSide)
			{
			GroundPoint = groundPoint;
			Height = height;
			BaseOffset = baseOffset;
			OpeningHeight = openingHeight;
			OpeningLeftSide = openingLeftSide;
			}

		public gPoint GroundPoint { get; set; }
		public double Height { get; set; }
		public double BaseOffset { get; set; }
		public double OpeningHeight { get; set; }
		/// <summary>
		/// Wall ends are built with opening height 0, so only sides with a positive opening height
		/// count.
		/// </summary>
		public bool HasOpening { get { return OpeningHeight > 0.0; } }
		public bool OpeningLeftSide { get; set; }
		}
	}
