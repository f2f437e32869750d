/*
 * Builds 3D wall faces as VectorDraw polyfaces from a 2D wall curve, a top height at each end, and
 * opening polylines lying on it. BuildWall drops curves with fewer than two sample points or
 * coinciding ends. The constructor orders the two ends by ComparePoints and reads the base offset.
 * Prepare then either sends a straight wall through AnalyzeFlatWall and CreateWall, or splits a
 * sampled arc into one quad per segment. On a straight wall, openings become pairs of WallPoints
 * whose sorted ground points cut the wall into spans, and each span is drawn as bottom, middle and
 * top strips. Every quad goes through AddPolyface, which lays it out flat and transforms it into
 * place on the layer's document.
 */
using Extensions;
using ILVSLib;
using System;
using System.Collections.Generic;
using VectorDraw.Geometry;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;

namespace ObroRel
	{
	public class Wall
		{
		/// <summary>
		/// Source curve; its sample points give the wall's ends or, for arcs, its segments.
		/// </summary>
		vdCurve m_Curve;
		/// <summary>
		/// Layer set on each created polyface; its Document is where faces are added.
		/// </summary>
		vdLayer m_FacesLayer;
		/// <summary>
		/// Per-instance data source; BaseOffset and opening node heights are read from
		/// MIData(instNo).
		/// </summary>
		Msrmnt2d m_Measurement;
		/// <summary>
		/// Nudge used in CreateWall to separate points sharing x and to lift a sill that sits
		/// exactly on the wall base.
		/// </summary>
		double m_Increment = 0.01;


		/// <summary>
		/// Returns null for a curve with fewer than two sample points, or whose first and last
		/// samples lie within 1e-6 (a closed curve); otherwise the faces are created at once
		/// through Prepare.
		/// </summary>
		public static Wall BuildWall(Msrmnt2d msrmnt, int instNo, vdLayer lr, vdCurve wall, gPoint startPoint,
									 double startNodeHeight, double endNodeHeight, List<vdPolyline> openings)
			{




			gPoints wallSamplePoints = wall.GetSamplePoints(0, 0.0);



			if (wallSamplePoints.Count < 2)
				return null; //Ignore no constructed arc/circle

			if (wallSamplePoints[0].IsEqual(wallSamplePoints[wallSamplePoints.Count - 1], 1e-6))
				return null;


			Wall newWall = new Wall(msrmnt, instNo, lr, wall, startNodeHeight, endNodeHeight);
			newWall.Prepare(openings, startPoint);
			return newWall;

			}


		/// <summary>
		/// Orders points by x, then y, each with a 1e-6 tolerance; e.g. (1,5) against (1.0000001,2)
		/// ties on x and returns 1 from y.
		/// </summary>
		public static int ComparePoints(gPoint pt1, gPoint pt2)
			{
			if (!(pt1.x - pt2.x).IsZero(1e-6))
				return (pt1.x - pt2.x) > 0 ? 1 : -1;

			if (!(pt1.y - pt2.y).IsZero(1e-6))
				return (pt1.y - pt2.y) > 0 ? 1 : -1;


			return 0;

			}


		public Wall(Msrmnt2d msrmnt, int instNo, vdLayer lr, vdCurve curve, double startNodeHeight, double endNodeHeight)
			{
			m_Curve = curve;
			m_FacesLayer = lr;
			m_Measurement = msrmnt;
			Init(instNo, startNodeHeight, endNodeHeight);
			}



		/// <summary>
		/// Repeats the coincident-ends check because the constructor is public and can be reached
		/// without BuildWall.
		/// </summary>
		void Init(int instNo, double startNodeHeight, double endNodeHeight)
			{

			gPoints wallSamplePoints = m_Curve.GetSamplePoints(0, 0.0);
			if (wallSamplePoints[0].IsEqual(wallSamplePoints[wallSamplePoints.Count - 1], 1e-6))
				ilLIB.ThrowExceptionSNH("Wall start/end sides coincide");


			double baseOffSet = m_Measurement.MIData(instNo).ReadToken("BaseOffset", ";").ToDoubleV2();


			// WallStart always gets the smaller point under ComparePoints; when the curve runs the
			// other way the node heights swap with the points, so each height stays with its own
			// end.
			if (ComparePoints(wallSamplePoints[0], wallSamplePoints[wallSamplePoints.Count - 1]) > 0)
				{

				WallStart = new WallPoint(wallSamplePoints[wallSamplePoints.Count - 1], endNodeHeight, baseOffSet, 0.0, false);
				WallEnd = new WallPoint(wallSamplePoints[0], startNodeHeight, baseOffSet, 0.0, false);
				}
			else
				{

				WallStart  = new WallPoint(wallSamplePoints[0], startNodeHeight, baseOffSet, 0.0, false);
				WallEnd = new WallPoint(wallSamplePoints[wallSamplePoints.Count - 1], endNodeHeight, baseOffSet, 0.0, false);
				}

			}


		vdDocument Doc { get { return m_FacesLayer.Document; } }



		/// <summary>
		/// Interpolates the wall top linearly by 2D distance from WallStart; e.g. heights 2.5 and
		/// 3.0 over a 10-unit wall give 2.5 + 4 * 0.05 = 2.7 at 4 units from the start.
		/// </summary>
		double GetHeight(gPoint curPoint)
			{
			double wallHeightDif = WallEnd.Height - WallStart.Height;


			if(wallHeightDif.IsZero(1e-9))
				return WallStart.Height;


			double dist = Math.Abs(WallEnd.GroundPoint.Distance2D(WallStart.GroundPoint));
			double wallHeightProportion = wallHeightDif / dist;
			return WallStart.Height + Math.Abs(curPoint.Distance2D(WallStart.GroundPoint)) * wallHeightProportion;
			}



		/// <summary>
		/// A point lies on the segment, ends included, when its distances to both ends add up to
		/// the segment length within 1e-6.
		/// </summary>
		bool PointOnLine(gPoint lineStart, gPoint lineEnd, gPoint pt)
			{
			return (Math.Abs(pt.Distance2D(lineStart)) + Math.Abs(pt.Distance2D(lineEnd)) - Math.Abs(lineEnd.Distance2D(lineStart))).IsZero(1e-6);
			}


		WallPoint WallStart { get; set; }
		WallPoint WallEnd { get; set; }


		List<WallOpening> WallOpenings { get; set; }


		/// <summary>
		/// Builds one quad in a local plane where x runs along the wall and y is elevation, with
		/// each side raised from its own base offset by its own height.
		/// </summary>
		void AddPolyface(gPoint startPoint, gPoint endPoint, double baseOffsetStart, double baseOffsetEnd, double startPointHeight, double endPointHeight, int[] edgeVisibility)
			{
			vdPolyface newPolyface = new vdPolyface(Doc);

			newPolyface.SetUnRegisterDocument(Doc);
			newPolyface.setDocumentDefaults();
			newPolyface.Layer = m_FacesLayer;


			double dist = Math.Abs(endPoint.Distance2D(startPoint));


			newPolyface.VertexList.Add(new gPoint(0, baseOffsetStart));
			newPolyface.VertexList.Add(new gPoint(dist, baseOffsetEnd));
			newPolyface.VertexList.Add(new gPoint(dist, baseOffsetEnd + endPointHeight));
			newPolyface.VertexList.Add(new gPoint(0, baseOffsetStart + startPointHeight));


			// edgeVisibility is read as bottom, top, left, right; each entry multiplies the index
			// of the vertex that starts that edge (1 bottom, 2 right, 3 top, 4 left), so -1 gives
			// the negative index the polyface uses for a hidden edge.
			newPolyface.FaceList.AddItem(edgeVisibility[0]);
			newPolyface.FaceList.AddItem(edgeVisibility[3] * 2);
			newPolyface.FaceList.AddItem(edgeVisibility[1] * 3);
			newPolyface.FaceList.AddItem(edgeVisibility[2] * 4);
			newPolyface.FaceList.AddItem(-1);


			// The matrix chain stands the flat quad up in the vertical plane through startPoint
			// and endPoint and anchors its local origin at startPoint.
			Matrix mat = new Matrix();
			mat.RotateAboutAxis(new Vector(0, 0, 1), startPoint.GetAngle(endPoint));


			Vector vec = new Vector(startPoint, endPoint);
			mat.ApplyWCS2ECS(vec);

			mat.RotateZMatrix(1.5707963267948);

			mat.ApplyECS2WCS(vec);
			mat.TranslateMatrix(startPoint);

			newPolyface.Transformby(mat);
			Doc.ActiveLayOut.Entities.Add(newPolyface);
			}


		int CompareWallPoints(WallPoint wp1, WallPoint wp2)
			{
			return ComparePoints(wp1.GroundPoint, wp2.GroundPoint);
			}


		/// <summary>
		/// Without openings one quad covers the wall. With openings, all opening sides are sorted
		/// and framed by WallStart and WallEnd, and each neighbouring pair bounds one span.
		/// </summary>
		void CreateWall()
			{
			if (WallOpenings.Count == 0)
				{
				AddPolyface(WallStart.GroundPoint, WallEnd.GroundPoint, WallStart.BaseOffset, WallEnd.BaseOffset, WallStart.Height, WallEnd.Height, new int[] { 1, 1, 1, 1 });
				}
			else
				{
				List<WallPoint> wallPoints = new List<WallPoint>();

				for (int i = 0; i < WallOpenings.Count; i++)
					{
					wallPoints.Add(WallOpenings[i].LeftPoint);
					wallPoints.Add(WallOpenings[i].RightPoint);
					}

				wallPoints.Sort(this.CompareWallPoints);

				wallPoints.Insert(0, WallStart);
				wallPoints.Add(WallEnd);

				// All strips are measured from WallStart's base offset.
				double wallBotBaseOffset = wallPoints[0].BaseOffset;

				//Add box within openings
				for (int i = 0; i < wallPoints.Count - 1; i++)
					{
					WallPoint pt1 = wallPoints[i];
					WallPoint pt2 = wallPoints[i + 1];

					// A left opening side followed by a right side means the span is the opening
					// itself, so only its bottom and top strips are drawn.
					bool adjOpenings = pt1.HasOpening && pt1.OpeningLeftSide && pt2.HasOpening && !pt2.OpeningLeftSide;

					// Points sharing x get pt2 moved by m_Increment; since pt2 is the next pair's
					// pt1, the shift carries into the following span.
					if ((pt1.GroundPoint.x - pt2.GroundPoint.x).IsZero(1e-6))
						pt2.GroundPoint.x += m_Increment;


					if (adjOpenings)
						{
						// A sill on the wall base is raised by m_Increment so the strip under the
						// opening has nonzero height.
						if ((wallBotBaseOffset - pt1.BaseOffset).IsZero(1e-9))
							pt1.BaseOffset += m_Increment;

						if ((wallBotBaseOffset - pt2.BaseOffset).IsZero(1e-9))
							pt2.BaseOffset += m_Increment;
						}



					double left = pt1.Height + wallBotBaseOffset;
					double right = pt2.Height + wallBotBaseOffset;

					// Between two openings the span is solid: a strip below the sills, a middle
					// strip whose left and right edges are the jambs, and a strip above the heads.
					if (pt1.HasOpening && pt2.HasOpening)
						{
						if (!adjOpenings)
							{
							//bottom
							AddPolyface(pt1.GroundPoint, pt2.GroundPoint, wallBotBaseOffset, wallBotBaseOffset,
										pt1.BaseOffset - wallBotBaseOffset, pt2.BaseOffset - wallBotBaseOffset,
										new int[] { 1, -1, -1, -1 });

							//left/right
							AddPolyface(pt1.GroundPoint, pt2.GroundPoint, pt1.BaseOffset, pt2.BaseOffset,
										pt1.OpeningHeight, pt2.OpeningHeight,
										new int[] { -1, -1, 1, 1 });

							//top
							AddPolyface(pt1.GroundPoint, pt2.GroundPoint, pt1.BaseOffset + pt1.OpeningHeight, pt2.BaseOffset + pt2.OpeningHeight,
										left - (pt1.BaseOffset + pt1.OpeningHeight), right - (pt2.BaseOffset + pt2.OpeningHeight),
										new int[] { -1, 1, -1, -1 });
							}
						else
							{
							//bottom right
							AddPolyface(pt1.GroundPoint, pt2.GroundPoint, wallBotBaseOffset, wallBotBaseOffset,
										pt1.BaseOffset - wallBotBaseOffset, pt2.BaseOffset - wallBotBaseOffset,
										new int[] { 1, 1, -1, -1 });

							//top left
							AddPolyface(pt1.GroundPoint, pt2.GroundPoint, pt1.BaseOffset + pt1.OpeningHeight, pt2.BaseOffset + pt2.OpeningHeight,
										left - (pt1.BaseOffset + pt1.OpeningHeight), right - (pt2.BaseOffset + pt2.OpeningHeight),
										new int[] { 1, 1, -1, -1 });
							}

						}
					else if (pt1.HasOpening)
						{
						//bottom
						AddPolyface(pt1.GroundPoint, pt2.GroundPoint, wallBotBaseOffset, wallBotBaseOffset,
									pt1.BaseOffset - wallBotBaseOffset, pt1.BaseOffset - wallBotBaseOffset,
									new int[] { 1, -1, -1, 1 });

						//left/right
						AddPolyface(pt1.GroundPoint, pt2.GroundPoint, pt1.BaseOffset, pt1.BaseOffset,
									pt1.OpeningHeight, pt1.OpeningHeight,
									new int[] { -1, -1, 1, 1 });

						//top
						double top = pt1.BaseOffset + pt1.OpeningHeight;
						// From the last opening to WallEnd, pt1's sill and head are held level
						// across the span, and the right edges stay visible as the wall end.
						AddPolyface(pt1.GroundPoint, pt2.GroundPoint, top, top,
									left - top, right - top,
									new int[] { -1, 1, -1, 1 });
						}
					else
						{
						//bottom
						AddPolyface(pt1.GroundPoint, pt2.GroundPoint, wallBotBaseOffset, wallBotBaseOffset,
									pt2.BaseOffset - wallBotBaseOffset, pt2.BaseOffset - wallBotBaseOffset,
									new int[] { 1, -1, 1, -1 });

						//left/right
						AddPolyface(pt1.GroundPoint, pt2.GroundPoint, pt2.BaseOffset, pt2.BaseOffset,
									pt2.OpeningHeight, pt2.OpeningHeight,
									new int[] { -1, -1, 1, 1 });


						//top
						double top = pt2.BaseOffset + pt2.OpeningHeight;
						// Mirror case from WallStart to the first opening: pt2's sill and head are
						// used, and the left edges mark the wall start.
						AddPolyface(pt1.GroundPoint, pt2.GroundPoint, top, top,
									left - top, right - top,
									new int[] { -1, 1, 1, -1 });
						}

					}
				}

			}


		//Analyze flat wall without arcs in it.
		public void AnalyzeFlatWall(List<vdPolyline> openings)
			{
			WallOpenings = new List<WallOpening>();


			foreach (vdPolyline opening in openings)
				{

				// Polylines whose FigMINo property yields 0 are skipped.
				int instNo = ilLIB.ToInt(opening.GetXPropStr("FigMINo"), 0);
				if (instNo == 0)
					continue;



				// Only the first two vertices define an opening's sides.
				gPoint pt1 = opening.VertexList[0];
				gPoint pt2 = opening.VertexList[1];

				//Check if the opening is on current wall
				if (PointOnLine(WallStart.GroundPoint, WallEnd.GroundPoint, pt1) &&
					PointOnLine(WallStart.GroundPoint, WallEnd.GroundPoint, pt2) &&
				   !pt2.IsEqual(pt1, 1e-6))
					{

					// Sill offset and opening heights come from the opening's own instance data.
					double baseOffSet = m_Measurement.MIData(instNo).ReadToken("BaseOffset", ";").ToDoubleV2();
					double[] nodesHeight = opening.GetNodesHeights(m_Measurement.MIData(instNo));


					//Keep the left opening point in pt1
					if (ComparePoints(pt1, pt2) == 1)
						{
						pt1 = opening.VertexList[1];
						pt2 = opening.VertexList[0];

						double t = nodesHeight[0];
						nodesHeight[0] = nodesHeight[1];
						nodesHeight[1] = t;
						}


					// pt1, now the smaller point, is flagged as the left side, and GetHeight gives
					// each side's wall top; coincident sides make AddOpening return null and are
					// dropped.
					WallOpening newOpening = WallOpening.AddOpening(new WallPoint(pt1, GetHeight(pt1), baseOffSet, nodesHeight[0], true), new WallPoint(pt2, GetHeight(pt2), baseOffSet, nodesHeight[1], false));
					if (newOpening != null)
						WallOpenings.Add(newOpening);
					}
				}



			// CreateWall reads WallOpenings, so it must run after the list is filled.
			CreateWall();

			}




		/// <summary>
		/// Spreads heights evenly; e.g. 5 nodes from 2 to 4 give 2, 2.5, 3, 3.5, 4. Prepare only
		/// calls it with three or more nodes.
		/// </summary>
		double[] GetArcHeights(int nodesNo, double startNodeHeight, double endNodeHeight)
			{
			double[] nodeHeights = new double[nodesNo];

			double heightInc = (endNodeHeight - startNodeHeight) / (nodesNo - 1);

			for (int i = 0; i < nodesNo; i++)
				nodeHeights[i] = startNodeHeight + i * heightInc;


			return nodeHeights;
			}



		/// <summary>
		/// Two sample points mean a straight wall with openings; more mean a sampled arc drawn as
		/// one all-edges-visible quad per segment, ignoring openings.
		/// </summary>
		public void Prepare(List<vdPolyline> openings, gPoint startPoint)
			{


			gPoints curPoints = m_Curve.GetSamplePoints(0, 0.0);

			if(curPoints.Count < 2)
				return;


			//Simple wall case
			if(curPoints.Count == 2)
				{
				AnalyzeFlatWall(openings);
				return;
				}


			//Sample points were stored in sorted order, so heights may have been swapped
			bool swappedEnds = ComparePoints(curPoints[0], curPoints[curPoints.Count - 1]) > 0;
			// Init ordered the ends by ComparePoints, so when curPoints[0] is the larger point its
			// height is WallEnd.Height.
			double firstHeight = swappedEnds ? WallEnd.Height : WallStart.Height;
			double lastHeight = swappedEnds ? WallStart.Height : WallEnd.Height;

			//Transorm arc points to appropriate ECS
			m_Curve.ECSMatrix.Transform(curPoints);
			// Points are moved by the curve's ECS and the document's world-to-view matrix before
			// startPoint is compared with them.
			Doc.World2ViewMatrix.Transform(curPoints);


			//Check if arc was built from end point... Need to draw it from the beggining
			bool drawingDir = curPoints[0].IsEqual(startPoint, 1e-9);
			// When curPoints[0] does not match startPoint within 1e-9, the ramp is reversed,
			// running from lastHeight at curPoints[0].
			double[] nodeHeights = GetArcHeights(curPoints.Count, drawingDir ? firstHeight : lastHeight, drawingDir? lastHeight : firstHeight);


			//Build arc segments
			for (int i = 0; i < curPoints.Count - 1; i++)
				AddPolyface(curPoints[i], curPoints[i + 1], WallStart.BaseOffset, WallEnd.BaseOffset, nodeHeights[i], nodeHeights[i + 1], new int[] { 1, 1, 1, 1 });
			}

		}
	}
