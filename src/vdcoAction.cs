/*
 * Previews a vdcoMultiLine while the user picks the next point: the constructor builds the figure
 * from the points so far plus a trailing vertex, and each cursor move copies the position into
 * that trailing vertex. The command methods in vdcoMultiLine create one such action per point.
 */
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.Actions;
using VectorDraw.Actions;
using VectorDraw.Serialize;
using VectorDraw.Generics;
using VectorDraw.Geometry;
using VectorDraw.Professional.Constants;
using ILVSLib;

namespace ObroRel
	{
public class vdcoActionMultiLine : ActionEntity
		{
		vdcoMultiLine	mline;
		
		/// <summary>
		/// The action's base point is the last picked vertex mapped by User2WorldMatrix.
		/// </summary>
		public vdcoActionMultiLine(Vertexes vertexes, vdLayout layout, object dobj) : base((gPoint)layout.Document.User2WorldMatrix.Transform(vertexes.Last()), layout)
			{
			mline = new vdcoMultiLine(dobj);
			mline.SetUnRegisterDocument(layout.Document);
			mline.InitializeProperties();
			mline.setDocumentDefaults();
			
			// The duplicated last vertex becomes the moving point that follows the cursor.
			vertexes.Add(vertexes.Last());
			mline.VertexList = vertexes;
			}
		/// <summary>
		/// No rubber line is drawn, since the multiline preview itself shows the pending segment.
		/// </summary>
		public override bool HideRubberLine { get { return true; } }
		
		public override vdFigure Entity { get { return mline; } }

		protected override void OnMyPositionChanged(gPoint newPosition)
			{
			(mline.VertexList.Last() as gPoint).CopyFrom(newPosition);
			}

		public override bool needUpdate
			{
                get {  return true; }
			}                    

		}
	}
