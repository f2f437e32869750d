/*
 * Holds one opening's two side points, with LeftPoint always the smaller under Wall.ComparePoints,
 * whichever order they arrive in.
 */
namespace ObroRel
	{
	public class WallOpening
		{

		/// <summary>
		/// Returns null when both sides share a ground point within 1e-6.
		/// </summary>
		public static WallOpening AddOpening(WallPoint pt1, WallPoint pt2)
			{
			if (Wall.ComparePoints(pt1.GroundPoint, pt2.GroundPoint) == 0)
				return null;


			return new WallOpening(pt1, pt2);
			}


		public WallOpening(WallPoint pt1, WallPoint pt2)
			{
			if (Wall.ComparePoints(pt1.GroundPoint, pt2.GroundPoint) < 0)
				{
				LeftPoint = pt1;
				RightPoint = pt2;
				}
			else
				{
				LeftPoint = pt2;
				RightPoint = pt1;
				}
			}

		public WallPoint LeftPoint { get; set; }
		public WallPoint RightPoint { get; set; }
		}
	}
