/*
 * Defines a polyline figure that draws parallel offset lines around its vertices, joins them into
 * a closed hatched outline and adds triangular direction arrows on its sides. Offset curves are
 * built on first use from LinesDistance and NumOfLines and kept in mOffsetcurves until Update
 * clears them; Explode, Draw and BoundingBox all read that cache. InitializeProperties sets the
 * colours, fill mode and line settings, Serialize/DeSerialize store them and MatchProperties
 * copies them. The static command methods collect points through vdcoActionMultiLine, then build
 * either one multiline or a list of vdcoLine segments in world coordinates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using ILVSLib;
using ILStandardLIB;
using VectorDraw.Generics;
using VectorDraw.Geometry;
using VectorDraw.Serialize;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Render;
using VectorDraw.Professional.Constants;
using VectorDraw.Actions;
using VectorDraw.Professional.Actions;


namespace ObroRel
	{
public class vdcoMultiLine : VectorDraw.Professional.vdFigures.vdPolyline, VectorDraw.Serialize.IvdProxyFigure, VectorDraw.Serialize.IVDSerialise, VectorDraw.Serialize.IvdProxySerializer, coUtils.IcovdObject
		{
/// <summary>
/// Comma-separated offset distances; Offsetcurves reads one value per line, in order.
/// </summary>
private	string mLinesDistance;
private	int mNumOfLines;
/// <summary>
/// Cache of offset curves, one vdCurves entry per distance that produced curves; null means it must
/// be rebuilt.
/// </summary>
private	vdArray<vdCurves> mOffsetcurves = null;
private	vdColor mLinesColor = null;
private	vdColor mArrowColor = null;
private	VdConstFill mHatchFillMode;
private	vdColor mHatchColor;
		
		
public vdcoMultiLine()
			{
			PropObject = null;
			}

public vdcoMultiLine(object po)
			{
			PropObject = po;
			}
			
public object PropObject { get; set; }	
		
/// <summary>
/// As shown it returns null for every name, so callers fall back to their stored fields or
/// defaults.
/// </summary>
object GetProperty(string PropName)
			{
			object res = null;
			return res;
			}


public int NumOfLines
			{
			get	{
				return mNumOfLines;
				}
			set	{
				// The change is recorded through AddHistory before the field is overwritten.
				AddHistory("NumOfLines", value);
				mNumOfLines = value;
				}
			}

public vdColor LinesColor
			{
			get	{
				object res = GetProperty("LinesColor");
				// A non-null property value replaces the stored colour with a new instance;
				// otherwise the field is returned as is.
				if ( res != null ) mLinesColor = new vdColor((System.Drawing.Color)res );
				return mLinesColor;
				}

			set	{
				AddHistory("LinesColor", value);
				// A black colour is created only when none exists, and the value is then copied
				// in, so this object never holds the caller's vdColor instance.
				if (mLinesColor == null) mLinesColor = new vdColor(Color.Black);
				mLinesColor.CopyFrom( value );				
				}
			}
			
public vdColor ArrowColor
			{
			get	{
				return mArrowColor;
				}

			set	{
				AddHistory("ArrowColor", value);
				if (mArrowColor == null) mArrowColor = new vdColor(Color.Black);
				mArrowColor.CopyFrom( value );				
				}
			}

public vdColor HatchColor
			{
			get	{
				object res = GetProperty("HatchColor");
				if ( res != null ) mHatchColor = new vdColor((System.Drawing.Color)res );
				return mHatchColor;
				}

			set	{
				AddHistory("HatchColor", value);
				if (mHatchColor == null) mHatchColor = new vdColor(Color.Black);
				mHatchColor.CopyFrom( value );				
				}
			}

public VdConstFill HatchFillMode
			{
			get	{
				return mHatchFillMode;
				}

			set	{
				AddHistory("HatchFillMode", value);
				mHatchFillMode = value;
				}
			}
			
public string LinesDistance
			{
			get	{
				return mLinesDistance;
				}

			set	{
				AddHistory("LinesDistance", value);
				mLinesDistance = value;
				}
			}
			
/// <summary>
/// Returns 0 when GetProperty gives null; a zero direction means no arrow is drawn for that side.
/// </summary>
public	int Direction ( int idx )
			{
			object res = GetProperty("Direction");
			return (res == null ? 0 : (int)res);
			}


#region overrides


[System.ComponentModel.Browsable(false)]
public new vdXProperties XProperties
			{
            get { return base.XProperties; }
			}

[System.ComponentModel.Browsable(false)]
public override VdConstSplineFlag SPlineFlag
			{
            // The spline flag is pinned to standard in both directions, since the offset and arrow
            // code works on straight segments.
            get { return VdConstSplineFlag.SFlagSTANDARD; }
            set { base.SPlineFlag = VdConstSplineFlag.SFlagSTANDARD; }
			}
			
public override vdEntities Explode()
			{
			vdEntities res = new vdEntities();
			res.SetUnRegisterDocument(Document);
			// Undo recording is suspended while the pieces are built, and re-enabled at the end.
			if (Document != null) Document.UndoHistory.PushEnable(false);

			vdArray<vdCurves> Ocurves = Offsetcurves();
			foreach( var arr in Ocurves ) 
				{
				foreach( vdCurve crv in arr )
					{
					// This sets the colour on the cached curves themselves before they are cloned.
					crv.PenColor = LinesColor;
					res.AddItem( crv.Clone(Document) as vdFigure );
					}
				}
			
			// The base polyline's own exploded pieces follow the offset curves in the result.
			vdEntities exp = base.Explode();
			foreach( vdFigure fig in exp )
				{
				res.AddItem( fig.Clone(Document) as vdFigure );
				}

			if (Document != null ) Document.UndoHistory.PopEnable();
			return res;
			}

public override void Update()
			{
			base.Update();
			// Dropping the cache after the base update makes the next Offsetcurves call rebuild
			// from the current vertices.
			mOffsetcurves = null;
			}


/// <summary>
/// Returns the cache when present; otherwise reads mNumOfLines distances from LinesDistance and
/// keeps only offsets that yield curves, so the result can hold fewer entries than mNumOfLines.
/// </summary>
vdArray<vdCurves> Offsetcurves()
			{
			if ( mOffsetcurves != null ) return mOffsetcurves;
		
			mOffsetcurves = new vdArray<vdCurves>();
			
			string str = LinesDistance;
			for ( int i=0; i<mNumOfLines; i++ )
				{
				// str is passed by ref, so each call consumes the next token for the next line.
				double dist = ilLIB.s2d( ilStandardLIB.StrUpToToken( ref str, ",")); 
		
				vdCurves crvs = getOffsetCurve( dist );
				if ( crvs != null && crvs.Count>0 ) mOffsetcurves.AddItem(crvs);
				}

			return mOffsetcurves;
			}
			
public override void InitializeProperties()
			{
			base.InitializeProperties();
			
			object obj;
			
			obj = GetProperty("LinesColor");
			mLinesColor = new vdColor();
			mLinesColor.SetUnRegisterDocument(Document);
			mLinesColor.SystemColor = (obj == null ? Color.Black : (Color)obj);

			obj = GetProperty("ArrowColor");
			mArrowColor = new vdColor();
			mArrowColor.SetUnRegisterDocument(Document);
			mArrowColor.SystemColor = (obj == null ? Color.Red : (Color)obj);
			
			// Defaults: black lines, red arrows, two lines at "0.05,-0.05", solid fill and gray
			// hatch.
			mNumOfLines = 2;
			obj = GetProperty("LinesDistance");
			mLinesDistance = (obj == null ? "0.05,-0.05" : (string)obj);

			obj = GetProperty("HatchFillMode");
			mHatchFillMode = ( obj == null ? VdConstFill.VdFillModeSolid : (VdConstFill)obj);

			obj = GetProperty("HatchColor");
			mHatchColor = new vdColor();
			mHatchColor.SetUnRegisterDocument(Document);
			mHatchColor.SystemColor = (obj == null ? Color.Gray : (Color)obj);
			}

/// <summary>
/// The field names written here must match the names DeSerialize checks.
/// </summary>
public override void Serialize(VectorDraw.Serialize.Serializer serialize)
			{
			base.Serialize(serialize);
			serialize.Serialize(mLinesColor, "LinesColor");
			serialize.Serialize(mArrowColor, "ArrowColor");
			serialize.Serialize(mHatchColor, "HatchColor");
			serialize.Serialize(mHatchFillMode, "HatchFillMode");
			serialize.Serialize(mLinesDistance, "LinesDistance");
			serialize.Serialize(mNumOfLines, "NumOfLines");
			}

public override bool DeSerialize(VectorDraw.Serialize.DeSerializer deserializer, string fieldname, object value)
			{
			// Base fields are handled first; returning false lets the caller know the field was
			// not recognised by either level.
			if (base.DeSerialize(deserializer, fieldname, value)) return true;

			if ( fieldname == "LinesColor" ) mLinesColor = (vdColor)value;
			else if ( fieldname == "ArrowColor" ) mArrowColor = (vdColor)value;
			else if ( fieldname == "HatchColor" ) mHatchColor = (vdColor)value;
			else if ( fieldname == "HatchFillMode" ) mHatchFillMode = (VdConstFill)value;
			else if ( fieldname == "LinesDistance" ) mLinesDistance = (string)value;
			else if ( fieldname == "NumOfLines" ) mNumOfLines = (int)value;
			else return false;
			return true;
			}
public override void MatchProperties(vdPrimary _from, vdDocument thisdocument)
			{
			base.MatchProperties(_from, thisdocument);
			
			vdcoMultiLine from = _from as vdcoMultiLine;
			if (from == null) return;

			// New colour instances are created so the two figures do not share colour objects.
			mLinesColor = new vdColor();
			mLinesColor.CopyFrom(from.LinesColor);
			
			mArrowColor = new vdColor();
			mArrowColor.CopyFrom(from.ArrowColor);
			
			mLinesDistance = from.LinesDistance;
			mNumOfLines = from.NumOfLines;

			mHatchColor = new vdColor();
			mHatchColor.CopyFrom(from.HatchColor);
			mHatchFillMode = from.HatchFillMode;
			}


/// <summary>
/// Builds a closed triangle for side idx, from vertex idx to the next one, wrapping to vertex 0
/// after the last. Returns null for direction 0, and an empty list when the offset is not a line.
/// For side (0,0)-(4,0) the apex is the midpoint of the side offset by 0.2 (2 and ±0.2, by the sign
/// of dir and getOffsetCurve's convention) and the base points are (2.2,0) and (1.8,0).
/// </summary>
gPoints GetDirectionArrow(int idx)
			{
			int dir = Direction(idx);
			if (dir == 0 ) return null;

			gPoints	points = new gPoints();
			vdLine line = new vdLine(VertexList[idx].VertexPoint, VertexList[ idx == VertexList.Count-1 ? 0 : idx+1 ].VertexPoint);
			vdCurves offs = line.getOffsetCurve(dir*0.2);
			if ( offs.Count > 0 && offs[0] is vdLine )
				{
				vdLine crv = offs[0] as vdLine;

				gPoint pt1 = new gPoint(gPoint.MidPoint( crv.StartPoint, crv.EndPoint ));
				gPoint pt2 = new gPoint(gPoint.MidPoint( line.StartPoint, line.EndPoint ));
						
				Vector vec = line.StartPoint.Direction( line.EndPoint );
			
				points.Add(new gPoint(pt1));
				gPoint pt = new gPoint();
				pt.SetOffsetFrom(pt2, vec, 0.2);
				points.Add( new gPoint(pt));
				pt.SetOffsetFrom(pt2, vec, -0.2);
				points.Add( new gPoint(pt));
				// The apex is added again so the polygon is closed.
				points.Add( new gPoint(pt1));
				}

			return points;
			}


public override vdRender.DrawStatus Draw(vdRender render)
			{			
			// ListStart returning true ends drawing early with the render's current status.
			if ( ListStart(render) ) return render.StatusDraw ;

			vdRender.DrawStatus	status = PrepareBeforeDraw(render);
			if (status == vdRender.DrawStatus.Successed) 
				{
				// A temporary polyline carries this figure's properties but none of its vertices;
				// its outline is filled from the offset curves.
				vdPolyline pline = new vdPolyline();
				pline.MatchProperties(this, Document);
				pline.VertexList.RemoveAll();
				pline.SetUnRegisterDocument(Document);
				pline.PenColor = new vdColor( LinesColor.SystemColor );

				vdArray<vdCurves> Ocurves = Offsetcurves();

				for ( int i=0; i<Ocurves.Count; i++)
					{
					vdCurves crvs = Ocurves[i];
					foreach (vdCurve crv in crvs )
						{
						gPoints spoints = crv.GetSamplePoints(0, 0);
						if ( spoints.Count > 0)
							{
							// The second stored offset is walked backwards so its points continue
							// from the end of the first, giving one closed outline; the index
							// counts stored entries, not distances.
							if ( i == 1 ) spoints.Reverse();
							pline.VertexList.AddRange(spoints);
							}
						}
					}

				pline.Flag = VdConstPlineFlag.PlFlagCLOSE;
				pline.HatchProperties = new vdHatchProperties();
				pline.HatchProperties.FillMode = mHatchFillMode;
				pline.HatchProperties.FillColor.CopyFrom( HatchColor );

				// For selection rendering the outline is sent directly under the ECS matrix, with
				// -1 segment markers for every point, instead of drawing the temporary polyline.
				if ( render is RenderSelect ) 
					{
					render.PushMatrix(ECSMatrix);
					gPoints spoints = pline.GetSamplePoints(render.CurveResolution, render.PixelSize);

					spoints.SegmentPoints = new Int32Array();
					foreach (gPoint pt in spoints) spoints.SegmentPoints.AddItem(-1);

					render.DrawPLine(this, spoints);
					if (pline.HatchProperties.FillMode != VdConstFill.VdFillModeNone)
						render.DrawSolidPolygon(this, spoints, vdRender.PolygonType.Regular);
					render.PopMatrix(); 
					}
				else 
					{
					pline.Draw(render);
					}

				// Arrows use a copy of the current pen with only the colour changed, pushed and
				// popped around the loop.
				vdGdiPenStyle pen = new vdGdiPenStyle();
				pen.CopyFrom(render.PenStyle);
				pen.color = mArrowColor.SystemColor;
				render.PushPenstyle(pen);

				int	cnt = VertexList.Count;
				// A closed polyline has one side per vertex; any other flag gives one fewer.
				if ( Flag != VdConstPlineFlag.PlFlagCLOSE )  cnt--;
				for ( int i=0; i<cnt; i++ )
					{
					if ( Direction(i) != 0 ) render.DrawSolidPolygon( this, GetDirectionArrow(i), vdRender.PolygonType.Regular );
					}
				render.PopPenstyle();
				}

			AfterDraw(render);

			if ( this.ListEnd(render) ) status = render.StatusDraw ;

			return status;
			}

public override Box BoundingBox
			{
			get {				
				// The box is cached until it is emptied; it covers the vertices, sampled offset
				// curves and every arrow.
				if (!mBoundBox.IsEmpty ) return mBoundBox;
				
				mBoundBox = new Box();
				foreach ( Vertex vert in VertexList ) 
					{
					mBoundBox.AddPoint(vert);	
					}

				vdArray<vdCurves> Ocurves = Offsetcurves();
				foreach ( var arr in Ocurves ) 
					{
					foreach( vdCurve crv in arr )
						{
						gPoints spoints = crv.GetSamplePoints(0, 0);
						if (spoints.Count > 0) mBoundBox.AddPoints(spoints);	
						}
					}

				int	cnt = VertexList.Count;
				if ( Flag != VdConstPlineFlag.PlFlagCLOSE )  cnt--;
				for ( int i=0; i<cnt; i++ )
					{
					// GetDirectionArrow can return null or an empty list, so both are checked.
					gPoints spoints = GetDirectionArrow(i);
					if ( spoints != null && spoints.Count>0 )
						mBoundBox.AddPoints(spoints);
					}
				return mBoundBox;
				}
			}
#endregion

#region	object search

public override bool IsTableObjectDependOn(vdPrimary table)
			{
			if (Deleted) return false;
			if (base.IsTableObjectDependOn(table)) return true;

			// Beyond the base checks, only LinesColor is tested for a dependency.
			if ( LinesColor != null && LinesColor.IsTableObjectDependOn(table) ) return true;
			return false;
			}

public override void GetTableDependecies(vdTableDependeciesArgs args)
			{
			if (args.IsObjectFound) return;
			if (Deleted) return;
			base.GetTableDependecies(args);
			if ( mLinesColor != null ) mLinesColor.GetTableDependecies(args);
			}
#endregion

public int SidesNo 
			{ 
			// An open polyline with n vertices has n-1 sides.
			get { return Flag == VdConstPlineFlag.PlFlagOPEN ? VertexList.Count-1 : VertexList.Count; }
			}

#region	Function

/// <summary>
/// Asks for a first point, then adds one vdcoActionMultiLine per further point while the action
/// reports Running. It returns null on cancel or when fewer than two distinct points remain.
/// </summary>
public static vdcoMultiLine CmdMultiLine(vdDocument document, object dobj)
			{
			document.Prompt("First Point:");
			object obj = document.ActionUtility.getUserPoint();
			document.Prompt(null);
			if(obj==null || !(obj is gPoint)) return null;
			
			gPoint pt = obj as gPoint;

			Vertexes verts = new Vertexes();
			verts.Add(pt);

			StatusCode stat = StatusCode.Running;

			while (stat == StatusCode.Running) 
				{
				document.Prompt("Next Point:");
				vdcoActionMultiLine action = new vdcoActionMultiLine(verts, document.ActiveLayOut, dobj);
				document.ActionAdd(action);

				stat = action.WaitToFinish();
				document.Prompt(null);

				// The next action starts from the previewed figure's vertices, including the point
				// just picked.
				if (stat == StatusCode.Running ) 
					verts = new Vertexes(((vdcoMultiLine)action.Entity).VertexList);
				}

			verts.RemoveEqualPoints();
			// After equal points are removed, one point or two identical points cannot make a
			// figure.
			if ( verts.Count <=1 || ( verts.Count == 2 && verts[0] == verts[1]) ) return null;
			
			vdcoMultiLine res = new vdcoMultiLine(dobj);				

			// Setup runs with undo recording off; the vertices are in user coordinates and are
			// moved to world space by Transformby.
			document.UndoHistory.PushEnable(false);
			res.SetUnRegisterDocument(document);

			res.InitializeProperties();
			res.setDocumentDefaults();
			res.VertexList = verts;
			res.Transformby(document.User2WorldMatrix);
			document.UndoHistory.PopEnable();
			
			// The figure is added to the layout and drawn only after it is fully set up.
			document.ActionLayout.Entities.AddItem(res);
			document.ActionDrawFigure(res);

			return res;
			}

/// <summary>
/// Collects points like CmdMultiLine, also accepting Undo, and returns one vdcoLine per consecutive
/// point pair. IsClockwise reports the orientation of the last previewed polyline.
/// </summary>
public static System.Collections.Generic.List<vdcoLine> CmdMultiLineEx(vdDocument document, object dobj, ref bool IsClockwise)
			{
			document.Prompt("First Point:");
			object obj = document.ActionUtility.getUserPoint();
			document.Prompt(null);
			if (obj == null || !(obj is gPoint)) return null;

			gPoint pt = obj as gPoint;

			Vertexes verts = new Vertexes();
			verts.Add(pt);

			StatusCode stat = StatusCode.Running;

			while (stat == StatusCode.Running)
				{
				document.Prompt("Next Point:");
				// Lets the user type Undo (or U/u) at the next-point prompt.
				document.ActionUtility.SetAcceptedStringValues(new string[] { "Undo;U;u" }, null);
				vdcoActionMultiLine action = new vdcoActionMultiLine(verts, document.ActiveLayOut, dobj);
				object nvalue = document.ActionUtility.getUserActionEntity(action);
				document.Prompt(null);
				// stat is not changed in this loop, so a null result is the only way out.
				if (nvalue == null) { break; }
				if (nvalue is gPoint)
					{
					vdPolyline pl = action.Entity as vdPolyline;
					pl.Update();
					// Each accepted point updates the winding flag and widens the layout extents
					// to the preview's box.
					IsClockwise = pl.IsClockwise();
					document.ActionLayout.Entities.AddBoxToExtents(pl.BoundingBox);
					verts = new Vertexes(((vdcoMultiLine)action.Entity).VertexList);
					}
				else if (nvalue is string && string.Compare((string)nvalue, "Undo")==0) 
					{
					vdPolyline pl = action.Entity as vdPolyline;
					pl.Invalidate();
					// The preview list ends with the trailing cursor vertex, so removing two drops
					// it and the last picked point: [A,B,cursor] becomes [A]. With two or fewer
					// entries nothing is removed.
					if (pl.VertexList.Count > 2)
						{
						pl.VertexList.RemoveAt(pl.VertexList.Count - 1);
						pl.VertexList.RemoveAt(pl.VertexList.Count - 1);
						verts = new Vertexes(((vdcoMultiLine)action.Entity).VertexList);
						}
					pl.UpdateEx();
					}

				}

			verts.RemoveEqualPoints();
			if (verts.Count <= 1 || (verts.Count == 2 && verts[0] == verts[1])) return null;


			List<vdcoLine> res = new List<vdcoLine>() ;
			for (int i = 0; i < verts.Count-1; i++)
				{
				vdcoLine line = new vdcoLine(dobj);

				// Each line is added to the layout before its properties are set.
				document.ActionLayout.Entities.AddItem(line);

				document.UndoHistory.PushEnable(false);

				line.InitializeProperties();
				line.setDocumentDefaults();
				line.StartPoint = verts[i];
				// With more than two points, a last point within 0.2 of the first is snapped to
				// it, closing the chain.
				if( verts.Count >2 && i==verts.Count-2 && verts[i+1].Distance3D(verts[0])<0.2)
					line.EndPoint = verts[0];
				else
					line.EndPoint = verts[i + 1];
				line.Transformby(document.User2WorldMatrix);
				document.UndoHistory.PopEnable();

				res.Add(line);
				}
			return res;
			}

#endregion

		}
	}
