/*
 * Attaches to one reference figure (polyline, rectangle, circle, ellipse or line) and builds a
 * cached list of child entities that annotate it: a description text, side dimensions or length
 * texts, and a breakdown of the enclosed area into labelled segments or triangles.
 * CalculateEntities fills mEntities only when the list is empty, and Draw, BoundingBox and Explode
 * all call it; Update empties the list and the cached AreaSegments, so a change becomes visible
 * only after Update runs. Connect hooks the document's modify events, so edits to the reference
 * figure pass on its Deleted flag, invalidate this object and rebuild it. GetArea2, GetAreaString
 * and GetLengthString produce area and perimeter values and formula strings, and the segment-based
 * area is checked against the figure's direct geometric area. Most setters pass the new value to
 * AddHistory, and Serialize and DeSerialize persist the settings under matching field names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Serialize;
using System.ComponentModel;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Geometry;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Render;
using VectorDraw.Professional.Constants;
using VectorDraw.Generics;
using ILVSLib;
using ILStandardLIB;
using vdCollections = VectorDraw.Professional.vdCollections;
using vdPrimaries = VectorDraw.Professional.vdPrimaries;
using vdObjects = VectorDraw.Professional.vdObjects;
using vdFigures = VectorDraw.Professional.vdFigures;

namespace ObroRel
{
    /// <summary>
    /// Custom object
    /// </summary>
    public sealed class vdALCObject : vdFigure, IvdProxyFigure
    {
        #region Variables
        /// <summary>
        /// Extended property name that pairs a leader with its text. TextWithLeader writes the
        /// text's id under this name on both objects, and Explode matches the cloned copies by it
        /// to link them again.
        /// </summary>
        private string XPROP_LEADER_TEXT = "LeaderTextId";
        /// <summary>
        /// Extended property stored on each length text, holding the id of the line it labels, or 0
        /// when the text was created without a line (bulged sides).
        /// </summary>
        private string XPROP_LINE_OF_TEXT = "LineOfText";
        /// <summary>
        /// Read from the reference figure; the segment label counter starts from this value, so
        /// labels continue the numbering of earlier objects instead of restarting at 1.
        /// </summary>
        public const string XPROP_STARTING_COUNTER = "StartingCntr";
        /// <summary>
        /// Only the exact string "1" on the reference polyline switches the area breakdown from
        /// shapes to triangles.
        /// </summary>
        public const string XPROP_ANALYSIS_IN_TRIANGLES = "AnalysisInTriangles";
        /// <summary>
        /// Used both as the extended property name under which the GID is stamped on the reference
        /// figure and as the serialization field name of the GID.
        /// </summary>
        public const string XPROP_REFERENCE_FIGURE_GID = "ReferenceFigureGID";
        /// <summary>
        /// Cache of generated entities in the reference figure's ECS coordinates. An empty list
        /// means the cache must be rebuilt: CalculateEntities returns at once while Count is above
        /// zero.
        /// </summary>
        vdCollections.vdEntities mEntities = new vdCollections.vdEntities();
        vdPrimaries.vdFigure mReferenceFigure = null;
        /// <summary>
        /// Number of active event subscriptions, held at 0 or 1 by Connect and Disconnect so the
        /// same handler is not attached twice.
        /// </summary>
        int connections = 0;
        string mDescription = "";
        bool mKeepDescriptionPosition = false;
        bool mAddDescriptionBox = true;
        double mDescriptionHeight = 0.1;
        vdObjects.vdColor mDescriptionColor = null;
        vdObjects.vdColor mDescriptionBkColor = new vdObjects.vdColor(VectorDraw.Professional.vdObjects.vdColor.ColorType.LTGRAY);
        bool mShowLengthTexts = true;
        double mLengthTextsHeight = 0.1;
        vdObjects.vdColor mLengthTextsColor = null;
        LUnits mLengthTextsLinearUnits = null;
        double mScaleLengths = 1d;
        bool mShowAreaCalculation = true;
        double mAreaCalculationAngle = 0;
        /// <summary>
        /// Segments from the last area split. AddAreaCalculations returns when this is non-null,
        /// and Update and the pre-check in CalculateEntities reset it to null to force a new split.
        /// </summary>
        vdArray<SimplePolygonSegment> AreaSegments = null;
        vdObjects.vdColor mAreaCalculationsegmentColor = null;
        vdObjects.vdColor mAreaCalculationlinesColor = null;
        vdObjects.vdColor mAreaCalculationTextsColor = null;
        double mAreaCalculationTextsHeight = 0.1;
        bool mShowAreaSegments = false;
        /// <summary>
        /// Text built by GetAreaOfShapes, GetAreaOfTriangles and GetArea2; GetAreaString returns it
        /// after the area has been computed.
        /// </summary>
        string mAreastring = "";
        /// <summary>
        /// Description position in ECS coordinates, set by AddDescription. GetGripPoints uses it as
        /// the only grip.
        /// </summary>
        gPoint mDescriptionInsertionPoint = new gPoint();
        /// <summary>
        /// Offset collected from grip moves; AddDescription adds it to the computed center only
        /// while KeepDescriptionPosition is true.
        /// </summary>
        gPoint mTransformInsertionPoint = null;
        vdObjects.vdColor mSegmentTextsColor = null;
        double mSegmentTextsHeight = 0.1;
        double mHeightScale = 1.0;
        bool mShowSegmentTexts = true;
        /// <summary>
        /// Extra distance added to half the text height when GetTextMidPosition pushes a length
        /// text away from its line.
        /// </summary>
        double mTextsOffset = 0.0;
        vdPrimaries.vdLineType mAreaCalculationLineHeightLineType = null;
        /// <summary>
        /// While true, Draw also draws the reference curve's outline in the curve's own render
        /// colour after the generated entities.
        /// </summary>
        bool mDrawPolylinePerigram = true;
        System.Guid mReferenceFigureGID = System.Guid.Empty;
        bool mAdjustTextPosition = false;
        /// <summary>
        /// Divisor used when LengthTextsHeight is 0: a reference bounding box 10 units high gives
        /// 10 / 25 = 0.4.
        /// </summary>
        double mLengthsHeightManipulator = 25;
        /// <summary>
        /// Divisor used when AreaCalculationTextsHeight is 0: a bounding box 7 units high gives 7 /
        /// 35 = 0.2.
        /// </summary>
        double mLineHeightManipulator = 35;
        TemplateParams mParams = null;
        /// <summary>
        /// Rotation given to generated texts. CalculateEntities sets it to the angle of the world X
        /// axis as seen in the reference figure's ECS, so texts stay level in world view;
        /// dimensions get its negative as HorizontalRotation.
        /// </summary>
        double Angle0 = 0;
        #endregion

        #region Constructors
        public vdALCObject() { }
        #endregion

        #region Properties
        /// <summary>
        /// Parses the counter stored on the reference figure. It is 0 with no reference figure or
        /// an empty value; a value that is not an integer makes Convert.ToInt32 throw.
        /// </summary>
        int StartingCntr
        {
            get
            {
                if (ReferenceFigure == null)
                    return 0;
                else
                {
                    string sval = ReferenceFigure.XPropValStr(vdALCObject.XPROP_STARTING_COUNTER);
                    if (sval == string.Empty)
                        return 0;
                    else
                        return Convert.ToInt32(sval);
                }
            }
        }
        /// <summary>
        /// GetSegmentText increments this before reading it, so with a starting counter of 0 the
        /// first label is "T1", and with a starting counter of 4 it is "T5".
        /// </summary>
        public int SegmentCounter { get; set; }
        public vdCollections.vdEntities coEntities
        {
            get { return mEntities; }
        }
        /// <summary>
        /// Created on first read, so callers never get null. The setter copies the given values
        /// into that instance with CopyFrom instead of keeping a reference to the caller's object.
        /// </summary>
        public TemplateParams prms
        {
            get
            {
                if (mParams == null)
                    mParams = new TemplateParams();
                return mParams;
            }
            set { prms.CopyFrom(value); }
        }
        public vdPrimaries.vdFigure ReferenceFigure
        {
            get { return mReferenceFigure; }
            // The order matters. Disconnect runs while the old figure is still set, because it
            // checks mReferenceFigure for null. Update then drops entities built for the old
            // figure, and Connect subscribes for the new one.
            set
            {
                Disconnect();
                mReferenceFigure = value;
                Update();
                Connect();
            }
        }
        public System.Guid ReferenceFigureGID
        {
            get { return mReferenceFigureGID; }
            // The GID is also written onto the current reference figure, so AdjustReferenceFigure
            // can later find that figure among copied entities by this value.
            set
            {
                mReferenceFigureGID = value;
                if (mReferenceFigure != null)
                    mReferenceFigure.SetXProp(XPROP_REFERENCE_FIGURE_GID, mReferenceFigureGID);
            }
        }
        vdFigures.vdPolyline ReferencePolyline
        {
            // Returns a polyline that has at least one vertex, or the AsPolyline result for a
            // rectangle, evaluated again on each access. Every other figure type, and an empty
            // polyline, gives null.
            get
            {
                if (mReferenceFigure == null)
                    return null;
                vdPolyline pl = mReferenceFigure as vdPolyline;
                if (pl != null && pl.VertexList.Count > 0)
                    return pl;
                else
                {
                    vdRect rt = mReferenceFigure as vdRect;
                    if (rt != null)
                    {
                        pl = rt.AsPolyline();
                        return pl;
                    }
                    else
                        return null;
                }
            }
        }
        vdFigures.vdCircle ReferenceCircle
        {
            get
            {
                if (mReferenceFigure == null)
                    return null;
                else
                    return mReferenceFigure as vdCircle;
            }
        }
        vdEllipse ReferenceEllipse
        {
            get
            {
                if (mReferenceFigure == null)
                    return null;
                else
                    return mReferenceFigure as vdEllipse;
            }
        }
        vdLine ReferenceLine
        {
            get
            {
                if (mReferenceFigure == null)
                    return null;
                else
                    return mReferenceFigure as vdLine;
            }
        }
        vdFigures.vdArc ReferenceArc
        {
            get
            {
                if (mReferenceFigure == null)
                    return null;
                else
                    return mReferenceFigure as vdFigures.vdArc;
            }
        }
        vdFigures.vdRect ReferenceRect
        {
            get
            {
                if (mReferenceFigure == null)
                    return null;
                else
                    return mReferenceFigure as vdFigures.vdRect;
            }
        }
        /// <summary>
        /// Straight-edged polylines only: triangulation works from the bare vertex list, so any
        /// bulge forces the shape-based breakdown whatever the extended property says.
        /// </summary>
        bool AnalysisInTriangles
        {
            get
            {
                if ((ReferencePolyline == null) || ReferencePolyline.HasBulges())
                    return false;
                else
                {
                    string sval = ReferencePolyline.GetXPropStr(vdALCObject.XPROP_ANALYSIS_IN_TRIANGLES);
                    return sval == "1";
                }
            }
        }
        /// <summary>
        /// This setter does not go through AddHistory. The flag enables leader placement in
        /// TextWithLeader.
        /// </summary>
        public bool AdjustTextPosition { get { return mAdjustTextPosition; } set { mAdjustTextPosition = value; } }

        /// <summary>
        /// Get/Set the scale to multiply all lengths and area calculations.
        /// </summary>
        [GlobalizedDisplayName("ScaleLengths")]
        [GlobalizedDescription("Get/Set the scale to multiply all lengths and area calculations.")]
        public double ScaleLengths
        {
            get { return mScaleLengths; }
            // Like the other settings, this assignment does not call Update, so entities already
            // generated keep the old scale until something else calls Update.
            set
            {
                AddHistory("ScaleLengths", value);
                mScaleLengths = value;
            }
        }

        /// <summary>
        /// Get/Set the offset that the Length texts will be moved away from the lines.
        /// </summary>
        [GlobalizedDisplayName("TextsOffset")]
        [GlobalizedDescription("Get/Set the offset that the Length texts will be moved away from the lines.")]
        public double TextsOffset
        {
            get { return mTextsOffset; }
            // GetTextMidPosition reads this offset when it next places length texts.
            set
            {
                AddHistory("TextsOffset", value);
                mTextsOffset = value;
            }
        }

        /// <summary>
        /// Get the Linear Units object that is used in order to represent the length texts.
        /// </summary>
        [GlobalizedCategory("Length Texts")]
        [GlobalizedDisplayName("LengthTextsLinearUnits")]
        [GlobalizedDescription("Get the Linear Units object that is used in order to represent the length texts.")]
        public LUnits LengthTextsLinearUnits
        {
            // Created on first read. GetAreaString and GetLengthString switch its UType to decimal
            // for a while and then restore it, so the formula strings hold plain decimal numbers.
            get
            {
                if (mLengthTextsLinearUnits == null)
                    mLengthTextsLinearUnits = new LUnits();
                return mLengthTextsLinearUnits;
            }
        }

        /// <summary>
        /// Get/Set a string indicating the center text that is displayed to the custom object.
        /// </summary>
        [GlobalizedCategory("Description")]
        [GlobalizedDisplayName("Description")]
        [GlobalizedDescription("Get/Set a string indicating the center text that is displayed to the custom object.")]
        public string Description 
        { 
            get { return mDescription; }
            // The text is displayed only when it is not empty; AddDescription returns at once for
            // "".
            set 
            {
                AddHistory("Description", value);
                mDescription = value;
            } 
        }

        /// <summary>
        /// Get/Set a boolean value indicating if the rect behind the description text will be visible or not.
        /// </summary>
        [GlobalizedCategory("Description")]
        [GlobalizedDisplayName("AddDescriptionBox")]
        [GlobalizedDescription("Get/Set a boolean value indicating if the rect behind the description text will be visible or not.")]
        public bool AddDescriptionBox 
        { 
            get { return mAddDescriptionBox; }
            // When true, AddDescription draws a circle around the description text's bounding box,
            // not a rectangle.
            set 
            { 
                AddHistory("AddDescriptionBox", value);
                mAddDescriptionBox = value; 
            }
        }

        /// <summary>
        /// Get/Set a double value indicating the Height of the description text.
        /// </summary>
        [GlobalizedCategory("Description")]
        [GlobalizedDisplayName("DescriptionHeight")]
        [GlobalizedDescription("Get/Set a double value indicating the Height of the description text.")]
        public double DescriptionHeight 
        {
            get { return mDescriptionHeight; }
            // Stored and serialized. AddDescription takes the text height from the template
            // through DefineTextHeight, not from this value.
            set 
            {
                AddHistory("DescriptionHeight", value);
                mDescriptionHeight = value; 
            }
        }

        /// <summary>
        /// Get/Set a color for the description text.
        /// </summary>
        [GlobalizedCategory("Description")]
        [GlobalizedDisplayName("DescriptionColor")]
        [GlobalizedDescription("Get/Set a color for the description text.")]
        public vdObjects.vdColor DescriptionColor
        {
            // Created on first read so the setter and OnDocumentSelected can always work on an
            // existing instance.
            get 
            {
                if (mDescriptionColor == null) 
                    mDescriptionColor = new VectorDraw.Professional.vdObjects.vdColor();
                return mDescriptionColor; 
            }
            // The value is copied into the existing colour object through the getter, so a null
            // field is first created and this object never shares the caller's colour instance.
            set 
            {
                AddHistory("DescriptionColor", value);
                DescriptionColor.CopyFrom(value); 
            }
        }

        /// <summary>
        /// Get/Set a color for the rect behind the description text.
        /// </summary>
        [GlobalizedCategory("Description")]
        [GlobalizedDisplayName("DescriptionBkColor")]
        [GlobalizedDescription("Get/Set a color for the rect behind the description text.")]
        public vdObjects.vdColor DescriptionBkColor
        {
            get 
            {
                // Starts as light grey. The field is null here only if deserialization stored
                // null, in which case a default colour is created.
                if (mDescriptionBkColor == null)
                    mDescriptionBkColor = new vdObjects.vdColor();
                return mDescriptionBkColor; 
            }
            set 
            {
                AddHistory("DescriptionBkColor", value);
                DescriptionBkColor.CopyFrom(value); 
            }
        }

        /// <summary>
        /// Get/Set boolean value that represents if the Description Text will be shown in the centroid of the polyline or not.If this value is false then the description is shown in the centroid of the polyline.
        /// </summary>
        [GlobalizedCategory("Description")]
        [GlobalizedDisplayName("KeepDescriptionPosition")]
        [GlobalizedDescription("Get/Set boolean value that represents if the Description Text will be shown in the centroid of the polyline or not.If this value is false then the description is shown in the centroid of the polyline.")]
        public bool KeepDescriptionPosition 
        { 
            get { return mKeepDescriptionPosition; }
            // MoveGripPointsAt sets this to true by itself, so dragging the description grip keeps
            // the moved position across later rebuilds.
            set 
            {
                AddHistory("KeepDescriptionPosition", value);
                mKeepDescriptionPosition = value; 
            }
        }

        /// <summary>
        /// Get/Set a boolean value that represents if the length text will be shown.
        /// </summary>
        [GlobalizedCategory("Length Texts")]
        [GlobalizedDisplayName("ShowLengthTexts")]
        [GlobalizedDescription("Get/Set a boolean value that represents if the length text will be shown.")]
        public bool ShowLengthTexts 
        {
            get { return mShowLengthTexts; }
            // When false, AddSideDimensions returns at once, so polylines get no side dimensions
            // or bulge length texts.
            set 
            {
                AddHistory("ShowLengthTexts", value);
                mShowLengthTexts = value;
            }
        }

        /// <summary>
        /// Get/Set the height of the texts that show the length of each segment.
        /// </summary>
        [GlobalizedCategory("Length Texts")]
        [GlobalizedDisplayName("LengthTextsHeight")]
        [GlobalizedDescription("Get/Set the height of the texts that show the length of each segment.")]
        public double LengthTextsHeight 
        { 
            get { return mLengthTextsHeight; }
            // AddSideDimensions takes this value as the text height but falls back to bounding
            // height / 25 when it is 0.
            set 
            {
                AddHistory("LengthTextsHeight", value);
                mLengthTextsHeight = value;
            }
        }

        /// <summary>
        /// Get/Set the color of the texts that show the length of each segment.
        /// </summary>
        [GlobalizedCategory("Length Texts")]
        [GlobalizedDisplayName("LengthTextsColor")]
        [GlobalizedDescription("Get/Set the color of the texts that show the length of each segment.")]
        public vdObjects.vdColor LengthTextsColor
        {
            get 
            {
                if (mLengthTextsColor == null)
                {
                    mLengthTextsColor = new VectorDraw.Professional.vdObjects.vdColor();
                }
                return mLengthTextsColor; 
            }
            set 
            {
                AddHistory("LengthTextsColor", value);
                LengthTextsColor.CopyFrom(value);
            }
        }

        /// <summary>
        /// Get/Set a boolean value that represents if the area calculation will be shown.
        /// </summary>
        [GlobalizedCategory("Area Calculation")]
        [GlobalizedDisplayName("ShowAreaCalculation")]
        [GlobalizedDescription("Get/Set a boolean value that represents if the area calculation will be shown.")]
        public bool ShowAreaCalculation
        {
            get { return mShowAreaCalculation; }
            // GetArea2 sets this to false when the segment total and the direct area disagree.
            // CalculateEntities skips the breakdown of closed polylines when it is false.
            set 
            {
                AddHistory("ShowAreaCalculation", value);
                mShowAreaCalculation = value;
            }
        }

        /// <summary>
        /// Get/Set the angle in degrees to use when area calculating.
        /// </summary>
        [GlobalizedCategory("Area Calculation")]
        [GlobalizedDisplayName("AreaCalulationAngle")]
        [GlobalizedDescription("Get/Set the angle in degrees to use when area calculating.")]
        public double AreaCalculationAngle 
        {
            get { return mAreaCalculationAngle; }
            // Degrees in world terms. CalculateEntities replaces it for a while with the same
            // direction expressed in the reference figure's ECS, then restores it.
            set 
            {
                AddHistory("AreaCalculationAngle", value);
                mAreaCalculationAngle = value;
            }
        }

        /// <summary>
        /// Get/Set the color of the calculated area segments.
        /// </summary>
        [GlobalizedCategory("Area Calculation")]
        [GlobalizedDisplayName("AreaCalculationsegmentColor")]
        [GlobalizedDescription("Get/Set the color of the calculated area segments.")]
        public vdObjects.vdColor AreaCalculationsegmentColor
        {
            // Created on first read; SetParams fills it from the template's area segment colour.
            get
            {
                if (mAreaCalculationsegmentColor == null)
                {
                    mAreaCalculationsegmentColor = new VectorDraw.Professional.vdObjects.vdColor();
                }
                return mAreaCalculationsegmentColor; 
            }
            set 
            {
                AddHistory("AreaCalculationsegmentColor", value);
                AreaCalculationsegmentColor.CopyFrom(value);
            }
        }

        /// <summary>
        /// Get/Set the color of the calculated area lines.
        /// </summary>
        [GlobalizedCategory("Area Calculation")]
        [GlobalizedDisplayName("AreaCalculationlinesColor")]
        [GlobalizedDescription("Get/Set the color of the calculated area lines.")]
        public vdObjects.vdColor AreaCalculationlinesColor
        {
            // AddAreaCalculations passes this colour as the line colour, and a non-null line
            // colour is what makes AddLineSegmentWithText create a line at all.
            get
            {
                if (mAreaCalculationlinesColor == null)
                {
                    mAreaCalculationlinesColor = new VectorDraw.Professional.vdObjects.vdColor();
                }
                return mAreaCalculationlinesColor; 
            }
            set 
            {
                AddHistory("AreaCalculationlinesColor", value);
                AreaCalculationlinesColor.CopyFrom(value);
            }
        }

        /// <summary>
        /// Get/Set the color of the texts used in area segments.
        /// </summary>
        [GlobalizedCategory("Area Calculation")]
        [GlobalizedDisplayName("AreaCalculationTextsColor")]
        [GlobalizedDescription("Get/Set the color of the texts used in area segments.")]
        public vdObjects.vdColor AreaCalculationTextsColor
        {
            // Created on first read so CopyFrom in the setter always has a target.
            get
            {
                if (mAreaCalculationTextsColor == null)
                {
                    mAreaCalculationTextsColor = new VectorDraw.Professional.vdObjects.vdColor();
                }
                return mAreaCalculationTextsColor;
            }
            set 
            {
                AddHistory("AreaCalculationTextsColor", value);
                AreaCalculationTextsColor.CopyFrom(value); 
            }
        }

        /// <summary>
        /// Get/Set the Height of the texts used in area segments.
        /// </summary>
        [GlobalizedCategory("Area Calculation")]
        [GlobalizedDisplayName("AreaCalculationTextsHeight")]
        [GlobalizedDescription("Get/Set the Height of the texts used in area segments.")]
        public double AreaCalculationTextsHeight 
        {
            get { return mAreaCalculationTextsHeight; }
            // When it is 0, AddAreaCalculations uses bounding height / 35 as the height value
            // passed on.
            set 
            {
                AddHistory("AreaCalculationTextsHeight", value);
                mAreaCalculationTextsHeight = value;
            }
        }

        /// <summary>
        /// Get/Set A boolean value that represents if the area segments are shown.
        /// </summary>
        [GlobalizedCategory("Area Calculation")]
        [GlobalizedDisplayName("ShowAreaSegments")]
        [GlobalizedDescription("Get/Set A boolean value that represents if the area segments are shown.")]
        public bool ShowAreaSegments 
        {
            get { return mShowAreaSegments; }
            // When false, segment outlines are still built and used to place labels but are not
            // added to the entities.
            set 
            {
                AddHistory("ShowAreaSegments", value);
                mShowAreaSegments = value;
            }
        }

        /// <summary>
        /// Get/Set the linetype of the Lines that represent the heights of the segments.
        /// </summary>
        [GlobalizedCategory("Area Calculation")]
        [TypeConverter(typeof(VectorDraw.Professional.vdPrimaries.LineTypeConverterNoExpand))]
        [GlobalizedDisplayName("AreaCalculationLineHeightLineType")]
        [GlobalizedDescription("Get/Set the linetype of the Lines that represent the heights of the segments.")]
        public vdPrimaries.vdLineType AreaCalculationLineHeightLineType
        {
            get
            {
                // Defaults to the document's Solid line type the first time it is read while a
                // document is set; with no document it stays null.
                if (Document != null && mAreaCalculationLineHeightLineType == null)
                    mAreaCalculationLineHeightLineType = Document.LineTypes.Solid;
                return mAreaCalculationLineHeightLineType;
            }
            set
            {
                AddHistory("AreaCalculationLineHeightLineType", value);
                mAreaCalculationLineHeightLineType = value;
            }
        }

        /// <summary>
        /// Get/Set a boolean value that represents if the segment texts will be shown.
        /// </summary>
        [GlobalizedCategory("Segment Texts")]
        [GlobalizedDisplayName("ShowSegmentTexts")]
        [GlobalizedDescription("Get/Set a boolean value that represents if the segment texts will be shown.")]
        public bool ShowSegmentTexts
        {
            get { return mShowSegmentTexts; }
            // When false, AddAreaCalculations creates no segment label such as "T1" or "R2".
            set 
            {
                AddHistory("ShowSegmentTexts", value);
                mShowSegmentTexts = value;
            }
        }

        /// <summary>
        /// Get/Set a color for the segment texts.
        /// </summary>
        [GlobalizedCategory("Segment Texts")]
        [GlobalizedDisplayName("SegmentTextsColor")]
        [GlobalizedDescription("Get/Set a color for the segment texts.")]
        public vdObjects.vdColor SegmentTextsColor
        {
            // Created on first read; SetParams fills it from the template's area segment colour.
            get
            {
                if (mSegmentTextsColor == null)
                {
                    mSegmentTextsColor = new VectorDraw.Professional.vdObjects.vdColor();
                }
                return mSegmentTextsColor;
            }
            set 
            {
                AddHistory("SegmentTextsColor", value);
                SegmentTextsColor.CopyFrom(value);
            }
        }

        /// <summary>
        /// Get/Set a double value indicating the Height of the segmets texts.
        /// </summary>
        [GlobalizedCategory("Segment Texts")]
        [GlobalizedDisplayName("SegmentTextsHeight")]
        [GlobalizedDescription("Get/Set a double value indicating the Height of the segmets texts.")]
        public double SegmentTextsHeight 
        {
            get { return mSegmentTextsHeight; }
            // Stored and serialized; the generated texts take their height from the template
            // scaled by HeightScale.
            set 
            {
                AddHistory("SegmentTextsHeight", value);
                mSegmentTextsHeight = value;
            }
        }
        
        public double HeightScale 
        {
            // Passed to DefineTextHeight for every generated text and dimension, so it scales all
            // annotation text heights together.
            get { return mHeightScale; }
            set 
            {
                AddHistory("HeightScale", value);
                mHeightScale = value; 
            }
        }
        #endregion

        #region Privates
        /// <summary>
        /// Connect to the reference figure, in order to listen his events.
        /// </summary>
        void Connect()
        {
            // Subscribes only when nothing is attached yet and both a reference figure and a
            // document exist. The handlers receive modify events for every object in the document
            // and filter on the sender.
            if (connections == 0 && mReferenceFigure != null && Document != null)
            {
                Document.OnBeforeModifyObject += new vdDocument.BeforeModifyObjectEventHandler(Document_OnBeforeModifyObject);
                Document.OnAfterModifyObject += new vdDocument.AfterModifyObjectEventHandler(Document_OnAfterModifyObject);
                connections++;
            }
        }

        /// <summary>
        ///  Disconnect from the reference figure.
        /// </summary>
        void Disconnect()
        {
            // Removing a new delegate built from the same instance and method detaches the one
            // added in Connect, because delegates with the same target and method compare equal.
            if (connections > 0 && mReferenceFigure != null && Document != null)
            {
                Document.OnBeforeModifyObject -= new vdDocument.BeforeModifyObjectEventHandler(Document_OnBeforeModifyObject);
                Document.OnAfterModifyObject -= new vdDocument.AfterModifyObjectEventHandler(Document_OnAfterModifyObject);
                connections--;
            }
        }


        /// <summary>
        /// The BeforeModifyObject event of the reference figure. 
        /// </summary>
		private void Document_OnBeforeModifyObject(object sender, string propertyname, object newvalue, ref bool cancel)
        {
            // Events from objects other than the reference figure are ignored. Deleting or
            // restoring the reference figure does the same to this object, and Invalidate asks for
            // a redraw either way.
            if (sender != mReferenceFigure)
                return;
            if (propertyname == "Deleted")
            {
                this.Deleted = (bool)newvalue;
            }
            Invalidate();
        }

        /// <summary>
        /// The AfterModifyObject event of the reference figure. 
        /// </summary>
        private void Document_OnAfterModifyObject(object sender, string propertyname)
        {
            // Once the reference figure has changed, its own Update runs first so its geometry is
            // current, then UpdateEx runs on this object to refresh the annotations.
            if (sender != mReferenceFigure)
                return;
            mReferenceFigure.Update();
            this.UpdateEx();
        }

        /// <summary>
        /// Returns a reading angle and outputs the position of a text for the segment pt1-pt2. The
        /// position is the chord midpoint, or the arc midpoint when the bulge forms an arc, pushed
        /// sideways by half of sweep plus mTextsOffset. The side depends on clockwise, and on the
        /// angle flip when useclock is set.
        /// </summary>
        private double GetTextMidPosition(Vertex pt1, Vertex pt2, double sweep, out gPoint pt, bool clockwise, bool useclock, Matrix ecs)
        {
            double angle = 0.0;            
            double lineangle = Globals.GetAngle(pt1, pt2);
            gPoint ptO1 = ecs.Transform(pt1);
            gPoint ptO2 = ecs.Transform(pt2);
            bool reverse = clockwise;
            angle = Globals.GetAngle(ptO1, ptO2);
            
            // Angles between 90 and 270 degrees would give upside-down text, so PI is added. For a
            // segment from (1,0) to (0,0) the angle PI becomes 2·PI, and with useclock the offset
            // side swaps to match.
            if ((angle > (Math.PI / 2.0)) && (angle < ((3 * Math.PI) / 2.0)))
            {
                angle = angle + Math.PI;
                if (useclock)
                    reverse = !reverse;
            }
            gPoint rcenter;
            double radius;
            double startangle;
            double endangle;
            // Bulge2Arc returns false for a straight segment; the midpoint of the chord is then
            // used.
            bool arc = Globals.Bulge2Arc(pt1, pt2, out rcenter, out radius, out startangle, out endangle);
            if (!arc)
            {
                pt = gPoint.MidPoint(pt1, pt2);
            }
            else
            {
                // The sweep is normalized with FixAngle before halving, so the point lies halfway
                // along the arc from its start angle.
                pt = gPoint.Polar(rcenter, (startangle + (Globals.FixAngle(endangle - startangle) / 2.0)), radius);
            }
            
            // The sideways direction uses the untransformed segment angle, while the reading angle
            // above uses the ECS-transformed points.
            if (reverse)
                pt = pt.Polar(lineangle + (Math.PI / 2.0), (double)(sweep * 0.5)+ mTextsOffset);
            else
                pt = pt.Polar(lineangle - (Math.PI / 2.0), (double)(sweep * 0.5) + mTextsOffset);
            return angle;
        }
        
        private bool LinesCoincide(vdLine ln, gPoint pt1, gPoint pt2)
        {
            // Either direction counts as the same line, with a tolerance of 1e-9 on each end
            // point.
            return (ln.StartPoint.IsEqual(pt1, 1e-9) && ln.EndPoint.IsEqual(pt2, 1e-9)) ||
                   (ln.StartPoint.IsEqual(pt2, 1e-9) && ln.EndPoint.IsEqual(pt1, 1e-9));
        }
        /// <summary>
        /// Reports whether a line pt1-pt2 is already drawn, either as a generated line or as an
        /// edge of the exploded reference polyline. This keeps split lines that lie on a polyline
        /// side, or on an edge shared by two segments, from being drawn twice. It returns false
        /// when there is no reference polyline.
        /// </summary>
        private bool LineExists(Vertex pt1, Vertex pt2)
        {
            if (ReferencePolyline == null)
                return false;
            foreach (vdFigure fig in mEntities)
                if (fig is vdLine && LinesCoincide(fig as vdLine, pt1, pt2))
                    return true;
            vdCollections.vdEntities ents = ReferencePolyline.Explode();
            foreach (vdFigure fig in ents)
                if (fig is vdLine && LinesCoincide(fig as vdLine, pt1.VertexPoint, pt2.VertexPoint))
                    return true;
            return false;
        }

        private bool DimensionExists(gPoint pt1, gPoint pt2)
        {
            // A dimension counts as a duplicate when its length matches within 1e-4 and the two
            // new points are equally far from that dimension's definition line. Two equal sides
            // running parallel to it therefore also match.
            double DimLength = Math.Abs(pt1.Distance2D(pt2));
            foreach (vdFigure fig in mEntities)
                if (fig is vdDimension)
                {
                    vdDimension dim = fig as vdDimension;
                    double tol = 1e-4;
                    if (((DimLength - dim.DimLength).IsZero(tol)) && (pt1.DistanceFromLine(dim.DefPoint1, dim.DefPoint2) - pt2.DistanceFromLine(dim.DefPoint1, dim.DefPoint2)).IsZero(tol))
                        return true;
                } 
            return false;
        }

        /// <summary>
        /// Pads the text's bounding box by the text height on every side. A box of 2 x 0.5 with
        /// height 0.25 becomes a 2.5 x 1 rectangle starting 0.25 left of and below the text. A text
        /// figure is handled by recursing with the roles swapped; that call ends because its figure
        /// is the rectangle.
        /// </summary>
        private bool TxtIntersects(vdFigures.vdMText txt, vdFigure fig)
        {
            // First check if TEXTBOX intersects with anything
            using (vdFigures.vdRect txtBox = new vdFigures.vdRect())
            {
                double txbOffset = txt.Height;
                txtBox.InsertionPoint = new gPoint(txt.BoundingBox.Left - txbOffset, txt.BoundingBox.Bottom - txbOffset);
                txtBox.Width = txt.TextBox.Width + (2 * txbOffset);
                txtBox.Height = txt.TextBox.Height + (2 * txbOffset);
                txtBox.Rotation = 0.0;
                if (fig is vdMText)
                {
                    if (TxtIntersects((fig as vdMText), txtBox))
                        return true;
                }
                else
                {
                    gPoints pts = new gPoints();
                    if (txtBox.IntersectWith(fig, VdConstInters.VdIntOnBothOperands, pts))
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Same padded box as TxtIntersects, but placed at a candidate point insPoint. It is tested
        /// against every generated entity except the text itself and its own line, then against the
        /// reference outline.
        /// </summary>
        private bool TextOverlaps(vdFigures.vdMText txt, gPoint insPoint, vdFigures.vdLine txtLine)
        {
            // First check if TEXTBOX intersects with anything
            using (vdFigures.vdRect txtBox = new vdFigures.vdRect())
            {
                double txbOffset = txt.Height;
                txtBox.InsertionPoint = new gPoint(insPoint.x - txbOffset, insPoint.y - txbOffset);
                txtBox.Width = txt.TextBox.Width + (2 * txbOffset);
                txtBox.Height = txt.TextBox.Height + (2 * txbOffset);
                txtBox.Rotation = 0.0;
                foreach (vdFigure fig in mEntities)
                    if ((fig.Id != txt.Id) && (fig != txtLine))
                    {
                        if (fig is vdMText)
                        {
                            if (TxtIntersects((fig as vdMText), txtBox))
                                return true;
                        }
                        else
                        {
                            gPoints pts = new gPoints();
                            if (txtBox.IntersectWith(fig, VdConstInters.VdIntOnBothOperands, pts))
                                return true;
                        }
                    }
                // For figures that give no polyline, such as circles, the raw reference figure is
                // used for the test.
                vdFigure fg = (vdFigure)ReferencePolyline ?? mReferenceFigure;
                gPoints gpts = new gPoints();
                if (txtBox.IntersectWith(fg, VdConstInters.VdIntOnBothOperands, gpts))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Runs only when AdjustTextPosition is on. If the text collides at its current spot, it
        /// searches diagonal positions around the insertion point, then hangs the text on a leader
        /// drawn from the old insertion point to the new spot.
        /// </summary>
        private void TextWithLeader(vdFigures.vdMText txt, vdLine txtLine)
        {
            if (!(AdjustTextPosition && (txt != null)))
                return;
            gPoint pt = new gPoint(txt.BoundingBox.Left, txt.BoundingBox.Bottom);
            if (!TextOverlaps(txt, pt, txtLine))
                return;
            gPoint iPoint = txt.InsertionPoint;
            double delta = 0.1;
            gPoint ptArrow = new gPoint(iPoint.x + delta, iPoint.y + delta, 0.0);
            // The four diagonal directions tried in order: down-left, up-left, down-right,
            // up-right.
            int[,] d = { { -1, -1 }, { -1, 1 }, { 1, -1 }, { 1, 1 } };
            bool noOverlap = false;
            // The search radius doubles after each round in which all four directions collide:
            // 0.1, 0.2, 0.4 and so on. The loop ends on the first free position.
            while (!noOverlap)
            {
                for (int i = 0; i < 4; i++)
                {
                    ptArrow = new gPoint(iPoint.x + (d[i, 0] * delta), iPoint.y + (d[i, 1] * delta), 0.0);
                    noOverlap = !(TextOverlaps(txt, ptArrow, txtLine));
                    if (noOverlap)
                    {
                        break;
                    }
                }
                delta += delta;
            }
            vdFigures.vdLeader ld = new vdFigures.vdLeader();
            ld.SetUnRegisterDocument(Document);
            ld.setDocumentDefaults();
            ld.Layer = txt.Layer;
            prms.DefineColor(ld, txt);
            // DefineColor has just stored the pen colour id as an extended property of the leader;
            // it is read back to colour the arrow block.
            TemplateColors clr = (TemplateColors)Convert.ToInt32(ld.GetXPropStr("PenColorColorId"));
            ld.ArrowBlock = GetArrowBlock("alcMPLEADER", clr);
            ld.LeaderType = vdFigures.vdLeader.DimLeaderType.MText;
            ld.VertexList.Add(new gPoint(iPoint));
            ld.VertexList.Add(ptArrow);
            ld.TextIsAbove = VdConstDimTextVerJust.DtvAbove;
            ld.TextOffset = 0.05;
            ld.ArrowSize = 0.1;
            txt.InsertionPoint = ptArrow;
            txt.Rotation = 0.0;
            ld.LeaderMText = txt;
            
            // The same id goes on both objects, so Explode can find each cloned leader's cloned
            // text.
            ld.UpdateXProp(XPROP_LEADER_TEXT, txt.Id.ToString());
            txt.UpdateXProp(XPROP_LEADER_TEXT, txt.Id.ToString());
            mEntities.AddItem(ld);
        }

        /// <summary>
        /// With linecolor null only the text is created, which is how bulged sides get their arc
        /// length. With a line colour, a duplicate line ends the call early, so its text is not
        /// created either. isHeight gives the line the height line type.
        /// </summary>
        private void AddLineSegmentWithText(Vertex pt1, Vertex pt2, Matrix ecs, double length, vdObjects.vdColor linecolor, vdObjects.vdColor textcolor, double textheight, bool isclockwise, bool useclock, bool isHeight, TemplateColors clr)
        {
            vdLine ln = null;
            if (linecolor != null)
            {
                if (LineExists(pt1, pt2))
                    return;
                ln = new vdLine();
                ln.SetUnRegisterDocument(Document);
                ln.setDocumentDefaults();
                ln.StartPoint = pt1;
                ln.EndPoint = pt2;
                prms.DefineColor(ln, clr);
                ln.LineWeight = LineWeight;
                if (isHeight)
                    ln.LineType = mAreaCalculationLineHeightLineType;
                ln.Transformby(ecs);
                mEntities.AddItem(ln);
            }

            vdFigures.vdMText txt = new vdFigures.vdMText();
            txt.SetUnRegisterDocument(Document);
            txt.setDocumentDefaults();
            txt.SetXProp(XPROP_LINE_OF_TEXT, ln == null ? 0 : ln.Id);
            prms.DefineColor(txt, clr);
            prms.DefineTextHeight(txt, HeightScale);
            // The shown length is scaled: a length of 2.5 with ScaleLengths 100 is formatted as
            // 250 in the current units.
            txt.TextString = LengthTextsLinearUnits.FormatLength(length * ScaleLengths);
            gPoint pt;
            // The text height is passed as the sweep, so the text sits half its own height, plus
            // mTextsOffset, off the segment. The position comes out in untransformed coordinates,
            // hence the ecs transform below.
            GetTextMidPosition(pt1, pt2, txt.Height, out pt, isclockwise, useclock, ecs);
            pt = ecs.Transform(pt);
            txt.InsertionPoint = pt;
            txt.HorJustify = VdConstHorJust.VdTextHorLeft;
            txt.VerJustify = VdConstVerJust.VdTextVerBottom;
            txt.Rotation = Angle0;
            mEntities.AddItem(txt);
            TextWithLeader(txt, ln);
        }

        /// <summary>
        /// Returns the named arrow block, creating it on first use as a closed, solid-filled
        /// triangle with its tip at the origin and base at x = -1 (half-width 0.1665). Later calls
        /// with another colour id get the block as first created.
        /// </summary>
        private vdPrimaries.vdBlock GetArrowBlock(string name, TemplateColors penClrId)
        {
            vdPrimaries.vdBlock bl = Document.Blocks.FindName(name);
            if (bl == null)
            {
                vdFigures.vdPolyline pLine = new vdFigures.vdPolyline();
                pLine.SetUnRegisterDocument(Document);
                pLine.setDocumentDefaults();
                pLine.Layer = Document.GetLayer(SpecialLayers.SpecialBlocks, true);
                pLine.VertexList.Add(new gPoint(0.0, 0.0, 0.0));
                pLine.VertexList.Add(new gPoint(-1.0, -0.1665, 0.0));
                pLine.VertexList.Add(new gPoint(-1.0, 0.1665, 0.0));
                pLine.Flag = VdConstPlineFlag.PlFlagCLOSE;
                pLine.LineType = Document.LineTypes.Solid;
                pLine.LineWeight = VectorDraw.Professional.Constants.VdConstLineWeight.LW_5;
                pLine.HatchProperties = new vdObjects.vdHatchProperties();
                pLine.HatchProperties.FillMode = VdConstFill.VdFillModeSolid;
                pLine.HatchProperties.Solid2dTransparency = 100;
                prms.DefineColor(pLine, penClrId, penClrId);
                bl = Document.Blocks.Add(name);
                bl.Entities.AddItem(pLine);
            }
            return bl;
        }

        /// <summary>
        /// Creates an aligned dimension between the two points unless a matching one exists. The
        /// text uses the measurement times ScaleLengths, read before the ECS transform at the end.
        /// </summary>
        private void AddLineDimension(Vertex pt1, Vertex pt2, Matrix ecs, bool isclockwise)
        {
            if (DimensionExists(pt1.VertexPoint, pt2.VertexPoint))
                return;
            vdDimension dim = new vdDimension();
            dim.SetUnRegisterDocument(Document);
            dim.setDocumentDefaults();
            prms.DefineColor(dim, TemplateColors.clrDimensionsColor, TemplateColors.clrNone);
            dim.ArrowBlock = GetArrowBlock("alcMPDIM", TemplateColors.clrDimensionsColor);
            dim.dimType = VdConstDimType.dim_Aligned;
            dim.DefPoint1 = new gPoint(pt1);
            dim.DefPoint2 = new gPoint(pt2);
            
            dim.dimText = LengthTextsLinearUnits.FormatLength(dim.Measurement * ScaleLengths);
            dim.HorizontalRotation = -Angle0;
            // The dimension line is placed 0.2 units off pt1, perpendicular to the side. The point
            // order follows the winding, so every side's dimension lands on the same side of the
            // outline.
            double Angle = Math.PI /2.0;
            if (isclockwise)
                Angle = (Math.PI /2.0)+ Globals.GetAngle(pt1.AsgPoint(), pt2.AsgPoint());
            else
                Angle = (Math.PI /2.0) + Globals.GetAngle(pt2.AsgPoint(), pt1.AsgPoint());
            dim.LinePosition = gPoint.Polar(new gPoint(pt1), Angle, 0.2);
            prms.DefineTextHeight(dim, HeightScale);
            dim.TextDist = 0.01;
            dim.Transformby(ecs);
            mEntities.AddItem(dim);
        }

        private bool TrapeziumIsRect(SimplePolygonSegment item)
        {
            if (item.SegmentType != SimplePolygonSegment.GeometryType.TRAPEZIUM)
                return false;
            decimal mp0 = (decimal)Math.Round(item.ShapeLines[0].length, (int)LengthTextsLinearUnits.Precision);
            decimal mp1 = (decimal)Math.Round(item.ShapeLines[1].length, (int)LengthTextsLinearUnits.Precision);
            return (mp0 - mp1).IsZero(.000000001m);
        }

        /// <summary>
        /// Builds a label such as "T1", "C2", "P3", "R4" or "Tr5" from the segment type and the
        /// next counter value. Types not listed keep the "T" prefix.
        /// </summary>
        private string GetSegmentText(SimplePolygonSegment item)
        {
            string rv = "";
            string txtType = "T";
            switch (item.SegmentType)
            {
                case SimplePolygonSegment.GeometryType.TRIANGLE:
                    txtType = "T";
                    break;
                case SimplePolygonSegment.GeometryType.CHORD:
                    txtType = "C";
                    break;
                case SimplePolygonSegment.GeometryType.PARALLELOGRAM:
                    txtType = "P";
                    break;
                case SimplePolygonSegment.GeometryType.RECTANGLE:
                    txtType = "R";
                    break;
                case SimplePolygonSegment.GeometryType.TRAPEZIUM:
                    txtType = TrapeziumIsRect(item) ? "R" : "Tr";
                    break;
            }
            rv = txtType + (++SegmentCounter).ToString();
            return rv;
        }

        private string AdjustLenStr(double len)
        {
            return LengthTextsLinearUnits.FormatLength(len * ScaleLengths);
        }
        
        private string GetSegmentFormula(SimplePolygonSegment item)
        {
            string rv = "";
            switch (item.SegmentType)
            {
                case SimplePolygonSegment.GeometryType.TRIANGLE:
                    rv = String.Format("1/2*{0}*{1}", AdjustLenStr(item.ShapeLines[0].length), AdjustLenStr(item.ShapeLines[1].length));
                    break;
                case SimplePolygonSegment.GeometryType.CHORD:
                    // The chord angle is in radians, and the same string is used for the angle
                    // term and inside SIN, giving the circular segment area r²·(θ − sin θ)/2.
                    decimal angle = ((decimal)Globals.FixAngle(item.ShapeLines[1].Angle - item.ShapeLines[0].Angle)).Rnd((int)LengthTextsLinearUnits.Precision);
                    double length = item.ShapeLines[0].length;
                    string strAngle = LengthTextsLinearUnits.FormatLength((double)angle);
                    rv = String.Format("1/2*({0}*{0})*({1}-SIN({2}))", AdjustLenStr(length), strAngle, strAngle);
                    break;
                case SimplePolygonSegment.GeometryType.PARALLELOGRAM:
                case SimplePolygonSegment.GeometryType.RECTANGLE:
                    rv = String.Format("{0}*{1}", AdjustLenStr(item.ShapeLines[0].length), AdjustLenStr(item.ShapeLines[1].length));
                    break;
                case SimplePolygonSegment.GeometryType.TRAPEZIUM:
                    if (!TrapeziumIsRect(item)) 
                        rv = String.Format("1/2*({0}+{1})*{2}", AdjustLenStr(item.ShapeLines[0].length), AdjustLenStr(item.ShapeLines[1].length), AdjustLenStr(item.ShapeLines[2].length));
                    else
                        rv = String.Format("{0}*{1}", AdjustLenStr(item.ShapeLines[0].length), AdjustLenStr(item.ShapeLines[2].length));
                    break;
            }
            if (item.IsSubtructed)
                rv = "-(" + rv + ")";
            return rv;
        }

        private string GetTriangleFormula(gTriangle tr)
        {
            // Side lengths use 2D distances, while GetTriangleArea measures the same sides in 3D.
            string sa = AdjustLenStr(Math.Abs(tr.mp1.Distance2D(tr.mp2)));
            string sb = AdjustLenStr(Math.Abs(tr.mp2.Distance2D(tr.mp3)));
            string sc = AdjustLenStr(Math.Abs(tr.mp3.Distance2D(tr.mp1)));
            // S=SQRT( (a + b + c) * (-a + b + c) * (a - b + c) * (a + b - c)) / 4
            return String.Format("SQRT(({0} + {1} + {2}) * (-{0} + {1} + {2}) * ({0} - {1} + {2}) * ({0} + {1} - {2})) / 4", sa, sb, sc);
        }

        /// <summary>
        /// Returns the scaled length as a decimal passed through Rnd at the unit precision, and
        /// outputs the scaled value before that step through lenScaled, for the unrounded check.
        /// </summary>
        private decimal AdjustLen(double len, ref double lenScaled)
        {
            lenScaled = len * ScaleLengths;
            return ((decimal)lenScaled).Rnd((int)LengthTextsLinearUnits.Precision);
        }

        /// <summary>
        /// Returns the segment area computed from lengths rounded to precision, and outputs areaNR
        /// computed the same way from unrounded lengths. It also appends one ShapeParameters entry
        /// per call, so the list must already exist, as GetArea2 makes sure.
        /// </summary>
        private decimal GetSegmentArea(SimplePolygonSegment item, ref double areaNR)
        {
            decimal rv = 0;
            areaNR = 0;
            ShapeParameters prm = new ShapeParameters();
            double d1 = 0; double d2 = 0; double d3 = 0;
            switch (item.SegmentType)
            {
                case SimplePolygonSegment.GeometryType.TRIANGLE:
                    prm.FigType = FigureTypes.triangle;
                    prm.Dim1 = AdjustLen(item.ShapeLines[0].length, ref d1);
                    prm.Dim2 = AdjustLen(item.ShapeLines[1].length, ref d2);
                    rv = (prm.Dim1 * prm.Dim2) / 2;
                    areaNR = (d1 * d2) / 2;
                    break;
                case SimplePolygonSegment.GeometryType.CHORD:
                    prm.FigType = FigureTypes.chord;
                    prm.Dim1 = AdjustLen(item.ShapeLines[0].length, ref d1);
                    d2 = Globals.FixAngle(item.ShapeLines[1].Angle - item.ShapeLines[0].Angle);
                    prm.Dim2 = (decimal)d2.Rnd((int)LengthTextsLinearUnits.Precision);
                    decimal sin = (decimal)Math.Sin((Double)prm.Dim2);
                    // Circular segment area r²·(θ − sin θ)/2: r = 2 and θ = π/2 give 0.5·4·(1.5708
                    // − 1) ≈ 1.1416.
                    rv = (prm.Dim1 * prm.Dim1 * (prm.Dim2 - sin)) / 2;
                    areaNR = (d1 * d1 * (d2 - Math.Sin(d2)))/2;
                    break;
                case SimplePolygonSegment.GeometryType.PARALLELOGRAM:
                case SimplePolygonSegment.GeometryType.RECTANGLE:
                    prm.FigType = item.SegmentType == SimplePolygonSegment.GeometryType.RECTANGLE ? FigureTypes.rectangle : FigureTypes.line;
                    prm.Dim1 = AdjustLen(item.ShapeLines[0].length, ref d1);
                    prm.Dim2 = AdjustLen(item.ShapeLines[1].length, ref d2);
                    rv = prm.Dim1 * prm.Dim2;
                    areaNR = (d1 * d2);
                    break;
                case SimplePolygonSegment.GeometryType.TRAPEZIUM:
                    if (!TrapeziumIsRect(item))
                    {
                        prm.FigType = FigureTypes.trapezium;
                        prm.Dim1 = AdjustLen(item.ShapeLines[0].length, ref d1);
                        prm.Dim2 = AdjustLen(item.ShapeLines[1].length, ref d2);
                        prm.Dim3 = AdjustLen(item.ShapeLines[2].length, ref d3);
                        rv = ((prm.Dim1 + prm.Dim2) * prm.Dim3) / 2;
                        areaNR = ((d1 + d2) * d3)/2;
                    }
                    else
                    {
                        prm.FigType = FigureTypes.rectangle;
                        prm.Dim1 = AdjustLen(item.ShapeLines[0].length, ref d1);
                        prm.Dim2 = AdjustLen(item.ShapeLines[2].length, ref d2);
                        rv = prm.Dim1 * prm.Dim2;
                        areaNR = (d1 * d2);
                    }
                    break;
            }
            ShapeParameters.Add(prm);
            // Subtracted segments give negative areas, so summing every segment yields the net
            // area of the outline.
            if (item.IsSubtructed)
            {
                rv = -rv;
                areaNR = -areaNR;
            }
            return rv.Rnd((int)LengthTextsLinearUnits.Precision);
        }

        /// <summary>
        /// Heron's formula on the three 3D side lengths rounded to precision. When rounding leaves
        /// a negative product, the result is 0, no ShapeParameters entry is added and areaNR keeps
        /// its incoming value.
        /// </summary>
        private decimal GetTriangleArea(gTriangle tr, ref double areaNR)
        {
            double totaCalcLength = 0, sincalc = 0, singlecalc = 0;
            decimal a = Math.Abs(AdjustLen(tr.mp1.Distance3D(tr.mp2), ref totaCalcLength));
            decimal b = Math.Abs(AdjustLen(tr.mp2.Distance3D(tr.mp3), ref sincalc));
            decimal c = Math.Abs(AdjustLen(tr.mp3.Distance3D(tr.mp1), ref singlecalc));
            //S=SQRT( (a + b + c) * (-a + b + c) * (a - b + c) * (a + b - c))
            decimal target = (a + b + c) * (-a + b + c) * (a - b + c) * (a + b - c);
            if (target < 0)
                return 0;
            ShapeParameters prm = new ShapeParameters();
            prm.FigType = FigureTypes.triangle;
            prm.Dim1 = a; prm.Dim2 = b; prm.Dim3 = c;
            ShapeParameters.Add(prm);
            totaCalcLength = Math.Abs(totaCalcLength);
            sincalc = Math.Abs(sincalc);
            singlecalc = Math.Abs(singlecalc);
            // The same product on the unrounded scaled lengths, giving the value that CompareAreas
            // checks.
            areaNR = ((totaCalcLength + sincalc + singlecalc) * (-totaCalcLength + sincalc + singlecalc) * (totaCalcLength - sincalc + singlecalc) * (totaCalcLength + sincalc - singlecalc));
            areaNR = Math.Sqrt(areaNR) / 4;
            decimal totaArea = ((decimal)Math.Sqrt(Convert.ToDouble(target))) / 4;
            return totaArea.Rnd((int)LengthTextsLinearUnits.Precision);
        }

        /// <summary>
        /// Gets the centroid given a polyline and some points
        /// </summary>
        /// <param name="pl">The polyline<paramref name="pl"/></param>
        /// <param name="pts">The points<paramref name="pts"/></param>
        /// <returns>The center of the polyline<see cref="gPoint"/></returns>
        private gPoint GetCenter(vdPolyline pl, gPoints pts)
        {
            // The points are moved so the first point is at the origin while the centroid is
            // taken, then moved back. The caller's pts are changed and restored in place.
            Matrix mT = new Matrix();
            mT.TranslateMatrix(new gPoint(-pts[0].x, -pts[0].y, -pts[0].z));
            Matrix mI = mT.GetInvertion();
            mT.Transform(pts);
            gPoint pt = pts.Centroid();
            // When no centroid can be found, or it lies outside the polyline's bounding box (as it
            // can for concave shapes), the first point is used.
            if (pt == null)
                pt = new gPoint(pts[0]);
            else
                pt = mI.Transform(pt);
            mI.Transform(pts);
            if (!pl.BoundingBox.PointInBox(pt))
                pt = new gPoint(pts[0]);
            return pt;
        }
        
        /// <summary>
        /// Places the description at the polyline's centroid, the ECS origin for circles and
        /// ellipses, or the midpoint of a line measured along its length. Other reference figures
        /// get no description.
        /// </summary>
        private void AddDescription()
        {
            if (mDescription == String.Empty)
                return;
            gPoint plCenter = null;
            if (ReferencePolyline != null)
            {

                gPoints pts = ReferencePolyline.GetSamplePoints();
                plCenter = GetCenter(ReferencePolyline, pts);
                // The centroid is computed in the plane, so the height is taken from the first
                // sample point.
                plCenter.z = pts[0].z;
            }
            else if (ReferenceCircle != null)
            {
                plCenter = new gPoint();
            }
            else if (ReferenceEllipse != null)
            {
                plCenter = new gPoint();
            }
            else if (ReferenceLine != null)
            {
                plCenter = new gPoint(ReferenceLine.getPointAtDist(ReferenceLine.Length()/2.0));
            }

            if (plCenter == null)
                return;
            mDescriptionInsertionPoint = new gPoint(plCenter);
            // A dragged offset applies only while KeepDescriptionPosition is true; otherwise the
            // text returns to the computed center on each rebuild.
            if (mKeepDescriptionPosition)
                if (mTransformInsertionPoint != null)
                    mDescriptionInsertionPoint += mTransformInsertionPoint;
            vdFigures.vdMText txt = new vdFigures.vdMText();
            txt.SetUnRegisterDocument(Document);
            txt.setDocumentDefaults();
            txt.InsertionPoint = mDescriptionInsertionPoint;
            txt.VerJustify = VdConstVerJust.VdTextVerBottom;
            txt.HorJustify = VdConstHorJust.VdTextHorCenter;
            prms.DefineColor(txt, TemplateColors.clrAreaSegmentsColor);
            txt.TextString = mDescription;
            txt.Rotation = Angle0;
            prms.DefineTextHeight(txt, HeightScale);
            if (mAddDescriptionBox)
            {
                Box box = txt.BoundingBox;
                vdCircle cir = new vdCircle();
                cir.SetUnRegisterDocument(Document);
                cir.setDocumentDefaults();
                cir.Center = new gPoint(box.MidPoint);
                prms.DefineColor(cir, TemplateColors.clrAreaSegmentsColor);
                // The circle's radius runs from the box center to a corner, half the diagonal, so
                // it encloses the text: a 4 x 1 box gives sqrt(4 + 0.25) ≈ 2.06.
                cir.Radius = Math.Abs(box.MidPoint.Distance2D(box.LowerRight));
                mEntities.AddItem(cir);
            }
            mEntities.AddItem(txt);
        }
        
        /// <summary>
        /// Walks every side, adding the closing side from the last vertex to the first only when
        /// the polyline is not open. Straight sides get aligned dimensions; bulged sides get only a
        /// text with the arc length.
        /// </summary>
        private void AddSideDimensions()
        {
            if (!mShowLengthTexts)
                return;

            Matrix mI = ECSMatrix.GetInvertion();
            for (int i = 0; i < ReferencePolyline.VertexList.Count; i++)
            {
                Vertex pt1 = ReferencePolyline.VertexList[i];
                Vertex pt2 = null;
                if (i == (ReferencePolyline.VertexList.Count - 1))
                {
                    if (ReferencePolyline.Flag == VdConstPlineFlag.PlFlagOPEN)
                        continue;
                    pt2 = ReferencePolyline.VertexList[0];
                }
                else
                    pt2 = ReferencePolyline.VertexList[i + 1];
                
                double h = mLengthTextsHeight;
                if (h == 0.0)
                    h = ReferencePolyline.BoundingBox.Height / mLengthsHeightManipulator;
                // The winding decides which side of the outline dimensions and texts are placed
                // on.
                bool clockwise = ReferencePolyline.IsClockwise();
                
                if (pt1.Bulge == 0)
                    AddLineDimension(pt1, pt2, mI, clockwise);
                else
                {
                    double len = ReferencePolyline.SideLength(pt1, pt2);
                    AddLineSegmentWithText(pt1, pt2, mI, len, null, mLengthTextsColor, h, ReferencePolyline.IsClockwise(), false,false, TemplateColors.clrDimensionsColor);
                }
            }
        }

        /// <summary>
        /// A rectangle is split along the direction of its first side so the pieces line up with
        /// its edges; any other polyline uses AreaCalculationAngle, converted to radians.
        /// </summary>
        private vdArray<SimplePolygonSegment> GetAreaSegments()
        {
            if (ReferencePolyline.IsRect())
            {
                double Angle = Globals.GetAngle(ReferencePolyline.VertexList[0].AsgPoint(), ReferencePolyline.VertexList[1].AsgPoint());
                return ReferencePolyline.GetPolygonsAreas(Angle);
            }
            return ReferencePolyline.GetPolygonsAreas(Globals.DegreesToRadians(AreaCalculationAngle));
        }

        private void AddAreaCalculations()
        {
            if (!mShowAreaCalculation)
                return;
            // The split runs only once per rebuild; Update or the reset in CalculateEntities
            // clears AreaSegments to allow another.
            if (AreaSegments != null)
                return;
            Matrix mI = ECSMatrix.GetInvertion();
            // Reset so labels start from the reference figure's counter on every rebuild, matching
            // the labels in GetAreaOfShapes.
            SegmentCounter = StartingCntr;
            AreaSegments = GetAreaSegments();
            foreach (SimplePolygonSegment item in AreaSegments)
            {
                if (!item.IsValid)
                    continue;

                Vertexes pts = item.ToPolylineVertexes();
                vdFigures.vdPolyline pl = new vdFigures.vdPolyline();
                pl.SetUnRegisterDocument(Document);
                pl.setDocumentDefaults();
                pl.VertexList = pts;
                prms.DefineColor(pl, TemplateColors.clrAreaSegmentsColor);
                // The segment outline is built in the split's frame and moved by the inverse ECS;
                // its own segment matrix is applied only after labels and lines are placed.
                pl.Transformby(mI);

                if (ShowSegmentTexts)
                {
                    gPoints pgPts = pl.GetSamplePoints();
                    gPoint plCenter = GetCenter(pl, pgPts);
                    plCenter.z = pgPts[0].z;
                    // The label center is mapped through the segment's matrix so it matches the
                    // lines, which AddLineSegmentWithText also places with item.EcsMatrix.
                    plCenter = item.EcsMatrix.Transform(plCenter);
                    vdFigures.vdMText txt = new vdFigures.vdMText();
                    txt.SetUnRegisterDocument(Document);
                    txt.setDocumentDefaults();
                    txt.InsertionPoint = plCenter;
                    txt.VerJustify = VdConstVerJust.VdTextVerBottom;
                    txt.HorJustify = VdConstHorJust.VdTextHorCenter;
                    prms.DefineColor(txt, TemplateColors.clrAreaSegmentsColor);
                    txt.Rotation = Angle0;
                    prms.DefineTextHeight(txt, HeightScale);
                    txt.TextString = GetSegmentText(item);
                    mEntities.AddItem(txt);
                }

                double heightManip = mAreaCalculationTextsHeight;
                if (heightManip == 0.0)
                    heightManip = ReferencePolyline.BoundingBox.Height / mLineHeightManipulator;

                // Each shape type draws its measuring lines with length texts. The line passed
                // with isHeight true is the height, drawn with the height line type.
                switch (item.SegmentType)
                {
                    case SimplePolygonSegment.GeometryType.CHORD:
                        AddLineSegmentWithText(new Vertex(item.ShapeLines[0].mp1), new Vertex(item.ShapeLines[0].mp2), item.EcsMatrix, item.ShapeLines[0].length, mAreaCalculationlinesColor, mAreaCalculationTextsColor, heightManip, pl.IsClockwise(), true, false, TemplateColors.clrAreaSegmentsColor);
                        AddLineSegmentWithText(new Vertex(item.ShapeLines[0].mp2), new Vertex(item.ShapeLines[1].mp2), item.EcsMatrix, item.ShapeLines[0].mp2.Distance3D(item.ShapeLines[1].mp2), mAreaCalculationlinesColor, mAreaCalculationTextsColor, heightManip, pl.IsClockwise(), true, false, TemplateColors.clrAreaSegmentsColor);
                        
                        vdFigures.vdMText t = new vdFigures.vdMText();
                        t.SetUnRegisterDocument(Document);
                        t.setDocumentDefaults();
                        prms.DefineColor(t, TemplateColors.clrAreaSegmentsColor);
                        prms.DefineTextHeight(t, HeightScale);
                        // The angle is converted to degrees and formatted with the length units so
                        // its precision matches the lengths: lines at 0 and π/3 give "60°".
                        double angle = Globals.RadiansToDegrees(Globals.FixAngle(item.ShapeLines[1].Angle - item.ShapeLines[0].Angle));
                        t.TextString = LengthTextsLinearUnits.FormatLength(angle) + "°";
                        gPoint pta = item.ShapeLines[0].mp1;
                        pta = item.EcsMatrix.Transform(pta);
                        t.InsertionPoint = pta;
                        t.Rotation = 0.0;
                        t.HorJustify = VdConstHorJust.VdTextHorCenter;
                        t.VerJustify = VdConstVerJust.VdTextVerBottom;
                        t.Rotation = Angle0;
                        mEntities.AddItem(t);
                        break;
                    case SimplePolygonSegment.GeometryType.TRAPEZIUM:
                        if (!TrapeziumIsRect(item))
                        {
                            AddLineSegmentWithText(new Vertex(item.ShapeLines[0].mp1), new Vertex(item.ShapeLines[0].mp2), item.EcsMatrix, item.ShapeLines[0].length, mAreaCalculationlinesColor, mAreaCalculationTextsColor, heightManip, pl.IsClockwise(), true, false, TemplateColors.clrAreaSegmentsColor);
                            AddLineSegmentWithText(new Vertex(item.ShapeLines[1].mp1), new Vertex(item.ShapeLines[1].mp2), item.EcsMatrix, item.ShapeLines[1].length, mAreaCalculationlinesColor, mAreaCalculationTextsColor, heightManip, pl.IsClockwise(), true, false,  TemplateColors.clrAreaSegmentsColor);
                            AddLineSegmentWithText(new Vertex(item.ShapeLines[2].mp1), new Vertex(item.ShapeLines[2].mp2), item.EcsMatrix, item.ShapeLines[2].length, mAreaCalculationlinesColor, mAreaCalculationTextsColor, heightManip, pl.IsClockwise(), true, true, TemplateColors.clrAreaSegmentsColor);
                            break;
                        }
                        AddLineSegmentWithText(new Vertex(item.ShapeLines[0].mp1), new Vertex(item.ShapeLines[0].mp2), item.EcsMatrix, item.ShapeLines[0].length, mAreaCalculationlinesColor, mAreaCalculationTextsColor, heightManip, pl.IsClockwise(), true, false, TemplateColors.clrAreaSegmentsColor);
                        AddLineSegmentWithText(new Vertex(item.ShapeLines[2].mp1), new Vertex(item.ShapeLines[2].mp2), item.EcsMatrix, item.ShapeLines[2].length, mAreaCalculationlinesColor, mAreaCalculationTextsColor, heightManip, pl.IsClockwise(), true, true, TemplateColors.clrAreaSegmentsColor);
                        break;
                    case SimplePolygonSegment.GeometryType.TRIANGLE:
                    case SimplePolygonSegment.GeometryType.PARALLELOGRAM:
                    case SimplePolygonSegment.GeometryType.RECTANGLE:
                        AddLineSegmentWithText(new Vertex(item.ShapeLines[0].mp1), new Vertex(item.ShapeLines[0].mp2), item.EcsMatrix, item.ShapeLines[0].length, mAreaCalculationlinesColor, mAreaCalculationTextsColor, heightManip, pl.IsClockwise(), true, false, TemplateColors.clrAreaSegmentsColor);
                        AddLineSegmentWithText(new Vertex(item.ShapeLines[1].mp1), new Vertex(item.ShapeLines[1].mp2), item.EcsMatrix, item.ShapeLines[1].length, mAreaCalculationlinesColor, mAreaCalculationTextsColor, heightManip, pl.IsClockwise(), true, true, TemplateColors.clrAreaSegmentsColor);
                        break;
                }
                // The segment matrix is applied to the outline only after it was used for
                // labelling, so it is added in the same space as its lines.
                pl.Transformby(item.EcsMatrix);
                if (ShowAreaSegments)
                    mEntities.AddItem(pl);
            }
        }

        private void AddRadius()
        {
            // The radius is drawn from the center at 45 degrees: radius 2 ends at about (1.414,
            // 1.414).
            double angle = Math.PI / 4.0;
            gPoint pt = new gPoint().Polar(angle, ReferenceCircle.Radius);
            AddLineSegmentWithText(new Vertex(), new Vertex(pt), new Matrix(), ReferenceCircle.Radius, mAreaCalculationlinesColor, mAreaCalculationTextsColor, mLengthTextsHeight, false, true, false, TemplateColors.clrAreaSegmentsColor);
        }

        private void AddEllipseLengths()
        {
            // fixMajorMinorLength runs before the lengths are read so major and minor are taken in
            // a consistent state, as in GetArea2 and GetLengthString.
            ReferenceEllipse.fixMajorMinorLength();
            gPoint pt = new gPoint().Polar(ReferenceEllipse.MajorAngle, ReferenceEllipse.MajorLength);
            AddLineSegmentWithText(new Vertex(), new Vertex(pt), new Matrix(), ReferenceEllipse.MajorLength, mAreaCalculationlinesColor, mAreaCalculationTextsColor, mLengthTextsHeight, false, true, false, TemplateColors.clrAreaSegmentsColor);
            // The minor length is drawn at right angles to the major direction, both from the ECS
            // origin.
            pt = new gPoint().Polar(ReferenceEllipse.MajorAngle + (Math.PI / 2.0), ReferenceEllipse.MinorLength);
            AddLineSegmentWithText(new Vertex(), new Vertex(pt), new Matrix(), ReferenceEllipse.MinorLength, mAreaCalculationlinesColor, mAreaCalculationTextsColor, mLengthTextsHeight, false, true, false,  TemplateColors.clrAreaSegmentsColor);
        }

        /// <summary>
        /// Copies the bare vertices, ignoring bulges, and closes the list. The normal points
        /// opposite to the sign of the signed area (positive area gives (0,0,-1)), so triangulation
        /// uses the outline's winding.
        /// </summary>
        private gTriangles GetPolylineTriangles()
        {
            gPoints pts = new gPoints();
            foreach (gPoint vt in ReferencePolyline.VertexList)
                pts.Add(vt.x, vt.y, vt.z);
            pts.makeClosed();
            double tarea = pts.Area();
            Vector nl = new Vector(0, 0, (tarea > 0 ? -1 : 1));
            gTriangles trs = pts.Triangulate(nl);
            return trs;
        }

        /// <summary>
        /// Draws the three edges of every triangle with length texts and a "T" label at its
        /// centroid, numbered from 1. Edges shared with other triangles or with the polyline are
        /// dropped by LineExists, their texts included.
        /// </summary>
        private void AddAreaCalculationsOnTriangles()
        {
            gTriangles trs = GetPolylineTriangles();
            Matrix mI = ECSMatrix.GetInvertion();
            int idx = 1;
            foreach (gTriangle tr in trs)
            {
                AddLineSegmentWithText(new Vertex(tr.mp1), new Vertex(tr.mp2), mI, tr.mp1.Distance2D(tr.mp2), mAreaCalculationlinesColor, mAreaCalculationTextsColor, 0.15, false, true, false,  TemplateColors.clrAreaSegmentsColor);
                AddLineSegmentWithText(new Vertex(tr.mp2), new Vertex(tr.mp3), mI, tr.mp2.Distance2D(tr.mp3), mAreaCalculationlinesColor, mAreaCalculationTextsColor, 0.15, false, true, false,  TemplateColors.clrAreaSegmentsColor);
                AddLineSegmentWithText(new Vertex(tr.mp3), new Vertex(tr.mp1), mI, tr.mp3.Distance2D(tr.mp1), mAreaCalculationlinesColor, mAreaCalculationTextsColor, 0.15, false, true, false,  TemplateColors.clrAreaSegmentsColor);
                gPoints pts = new gPoints();
                pts.Add(new gPoint(tr.mp1));
                pts.Add(new gPoint(tr.mp2));
                pts.Add(new gPoint(tr.mp3));
                gPoint plCenter = GetCenter(ReferencePolyline, pts);
                plCenter.z = pts[0].z;
                plCenter = mI.Transform(plCenter);
                vdFigures.vdMText txt = new vdFigures.vdMText();
                txt.SetUnRegisterDocument(Document);
                txt.setDocumentDefaults();
                txt.InsertionPoint = plCenter;
                txt.VerJustify = VdConstVerJust.VdTextVerBottom;
                txt.HorJustify = VdConstHorJust.VdTextHorCenter;
                prms.DefineColor(txt, TemplateColors.clrAreaSegmentsColor);
                prms.DefineTextHeight(txt, HeightScale);
                txt.Rotation = Angle0;
                // Numbering counts every triangle, so it matches GetAreaOfTriangles only when no
                // triangle is near zero area, since that method skips such triangles before
                // numbering.
                txt.TextString = "T" + (idx).ToString();
                mEntities.AddItem(txt);
                idx++;
            }
        }

        /// <summary>
        /// Converts this custom object to entities.
        /// </summary>
        void CalculateEntities()
        {
            // Entities already cached are reused. Both early returns happen before undo recording
            // is changed, so PushEnable and PopEnable stay paired.
            if (mEntities.Count > 0)
                return;
            if (mReferenceFigure == null)
                return;
            if (Document != null)
                Document.UndoHistory.PushEnable(false);
            mEntities.SetUnRegisterDocument(Document);
            if (ReferenceCircle != null)
            {
                Matrix mT = new Matrix();
                // The circle's extrusion gives its ECS; Angle0 becomes the angle of the world X
                // direction, projected onto that plane and expressed in the ECS, so texts stay
                // level.
                mT.ApplyECS2WCS(ReferenceCircle.ExtrusionVector);
                mT = mT.GetInvertion();
                Angle0 = Globals.GetAngle(new gPoint(), mT.Transform(Globals.getPlaneZatXY(mT.GetInvertion(), new gPoint(1, 0, 0))));
                AddDescription();
                AddRadius();
            }
            else if (ReferenceEllipse != null)
            {
                Matrix mT = new Matrix();
                mT.ApplyECS2WCS(ReferenceEllipse.ExtrusionVector);
                mT = mT.GetInvertion();
                Angle0 = Globals.GetAngle(new gPoint(), mT.Transform(Globals.getPlaneZatXY(mT.GetInvertion(), new gPoint(1, 0, 0))));
                AddDescription();
                AddEllipseLengths();
            }
            else if (ReferenceLine != null)
            {
                AddDescription();
                Matrix mI = ECSMatrix.GetInvertion();
                Vertex pt1 = new Vertex(ReferenceLine.StartPoint);
                Vertex pt2 = new Vertex(ReferenceLine.EndPoint);
                AddLineDimension(pt1, pt2, mI, false);
            }
            else if (ReferenceRect != null)
            {
                // A rectangle gets its description and two dimensions, from vertex 0 to 1 and from
                // 1 to 2, that is its two different sides.
                vdPolyline pl = ReferenceRect.AsPolyline();
                Matrix mI = ECSMatrix.GetInvertion();
                AddDescription();
                AddLineDimension(pl.VertexList[0], pl.VertexList[1], mI, false);
                AddLineDimension(pl.VertexList[1], pl.VertexList[2], mI, false);
            }
            else
            {
                // This flag only marks a closed polyline. Open polylines are annotated whatever
                // ShowAreaCalculation is, closed ones only while it is true.
                bool isRect = ReferencePolyline != null && (ReferencePolyline.Flag == VdConstPlineFlag.PlFlagCLOSE);
                
                {
                    if ((ReferencePolyline != null) && (ReferencePolyline.VertexList.Count > 1) && (ShowAreaCalculation || !isRect))
                    {
                        if (isRect)
                        {
                            // For closed outlines GetArea2 runs first as a check: when the segment
                            // total disagrees with the direct area, it sets ShowAreaCalculation
                            // false, and AddAreaCalculations then returns without drawing.
                            // AreaSegments is cleared so the drawing pass splits again.
                            GetArea2(-1);
                            AreaSegments = null;
                        }
                        Document.FreezeModifyEvents.Push(true);

                        // The user angle is given in world terms. A unit vector at that angle is
                        // projected onto the figure's plane and mapped into ECS, and its angle is
                        // used during the split; the original value is restored afterwards.
                        double bk = AreaCalculationAngle;
                        Matrix mI = ECSMatrix.GetInvertion();
                        gPoint pt = gPoint.Polar(new gPoint(), Globals.DegreesToRadians(this.AreaCalculationAngle), 1.0);
                        
                        pt = Globals.getPlaneZatXY(ECSMatrix, pt);
                        pt = mI.Transform(pt);
                        AreaCalculationAngle =  Globals.RadiansToDegrees(Globals.GetAngle(new gPoint(), pt));
                        Angle0 = Globals.GetAngle(new gPoint(), mI.Transform(Globals.getPlaneZatXY(ECSMatrix, new gPoint(1, 0, 0))));
                        // The reference polyline is moved into its own ECS coordinates while the
                        // annotations are built, because Draw applies ECSMatrix to them later. It
                        // is moved back at the end of this block.
                        ReferencePolyline.Transformby(mI);
                        AddDescription();
                        AddSideDimensions();
                        if (!AnalysisInTriangles)
                            AddAreaCalculations();
                        else
                            AddAreaCalculationsOnTriangles();
                        ReferencePolyline.Transformby(mI.GetInvertion());
                        AreaCalculationAngle = bk;
                        Document.FreezeModifyEvents.Push(false);
                    }
                }
            }
            if (Document != null)
                Document.UndoHistory.PopEnable();
        }

        #endregion

        #region Utilities

        /// <summary>
        /// Area of the sampled outline in world coordinates, measured on the plane of its normal.
        /// When no normal exists, as for collinear points, the result is 0.
        /// </summary>
        private double GetArea3D(vdFigures.vdPolyline pl)
        {
            gPoints pts = pl.GetSamplePoints();
            pl.ECSMatrix.Transform(pts);
            Vector nl = pts.GetNormal();
            if (nl != null)
                return pts.Area3D(pts.GetNormal());
            return 0;
        }

        /// <summary>
        /// Gets the area of the object from forumla
        /// </summary>
        /// <returns></returns>
        public double GetArea1()
        {
            // Direct area times the square of the scale: area 2 with ScaleLengths 10 gives 200.
            // Rectangles are covered through ReferencePolyline; lines, arcs and other figures give
            // 0.
            double rt = 0;
            if (ReferenceCircle != null)
                rt = ReferenceCircle.Area();
            else if (ReferenceEllipse != null)
                rt = ReferenceEllipse.Area();
            else if (ReferencePolyline != null)
                rt = GetArea3D(ReferencePolyline);
            return rt * ScaleLengths * ScaleLengths;        
        }

        public decimal GetAreaOfTriangles(Int32 Format, ref double areaNR)
        {
            // Format below 0 only sums. Format 1 writes lines like "T1=…", any other value writes
            // "T1) TRIANGLE:…". Triangles with near-zero area are skipped before numbering.
            decimal totalArea = 0.0001m;
            areaNR = 0;
            mAreastring = string.Empty;
            gTriangles gTrs = GetPolylineTriangles();
            Matrix mI = ECSMatrix.GetInvertion();
            int trNum = 0;
            foreach (gTriangle tr in gTrs)
            {
                double dblArea = 0;
                decimal area = GetTriangleArea(tr, ref dblArea);
                if (area.IsZero(0.000000001m))
                    continue;
                totalArea = totalArea + area;
                areaNR = areaNR + dblArea;
                if (Format < 0)
                    continue;
                trNum++;
                string txt = String.Concat("T", trNum.ToString());
                // The Heron formula text is passed through StrUpToToken with "=" and Num2View
                // before it is appended.
                string frml = GetTriangleFormula(tr);
                frml = ilStandardLIB.StrUpToToken(ref frml, "=").Trim();
                frml = frml.Num2View();
                if (Format == 1)
                    mAreastring = mAreastring + txt + "=" + frml + "\n";
                else
                    mAreastring = mAreastring + txt + ") " + SimplePolygonSegment.GeometryType.TRIANGLE.ToString() + ":" + frml + "\n";
            }
            return totalArea;
        }

        public decimal GetAreaOfShapes(Int32 Format, ref double areaNR)
        {
            decimal totalArea = 0.0001m;
            areaNR = 0;
            mAreastring = string.Empty;
            // Segments already computed are reused; only a null cache leads to a new split.
            if (AreaSegments == null)
                AreaSegments = GetAreaSegments();
            // The counter is reset so the labels written here match those drawn by
            // AddAreaCalculations.
            SegmentCounter = StartingCntr;
            foreach (SimplePolygonSegment item in AreaSegments)
            {
                if (!item.IsValid)
                    continue;
                double dblArea = 0;
                decimal area = GetSegmentArea(item, ref dblArea);
                totalArea = totalArea + area;
                areaNR = areaNR + dblArea;
                if (Format < 0)
                    continue;
                string frml = GetSegmentFormula(item);
                frml = ilStandardLIB.StrUpToToken(ref frml, "=").Trim();
                frml = frml.Num2View();
                if (Format == 1)
                    mAreastring = mAreastring + GetSegmentText(item) + "=" + frml + "\n";
                else
                    mAreastring = mAreastring + GetSegmentText(item) + ") " + item.SegmentType.ToString() + ":" + frml + "\n";
            }
            return totalArea;
        }
        /// <summary>
        /// Gets the area of object base to segments and formula segments
        /// </summary>
        /// <returns></returns>
        public decimal GetArea2(Int32 Format)
        {
            // A new ShapeParameters list is started; GetSegmentArea and GetTriangleArea append one
            // entry per measured shape while the total is built.
            ShapeParameters = new List<ShapeParameters>();
            decimal totalArea = 0.0m;
            double areaNR = 0;
            if (ReferenceCircle != null)
            {
                // π and the scaled radius are each passed through Rnd at the unit precision before
                // multiplying, so the total matches the shown formula. At precision 2 with r =
                // 1.234, the factors are 3.14 and 1.23.
                decimal pi = ((decimal)Math.PI).Rnd((int)LengthTextsLinearUnits.Precision);
                decimal rad = ((decimal)(ReferenceCircle.Radius * ScaleLengths)).Rnd((int)LengthTextsLinearUnits.Precision);
                totalArea = (pi * rad * rad).Rnd((int)LengthTextsLinearUnits.Precision);
                mAreastring = ("C=" + AdjustLenStr((Double)pi) + "*" + AdjustLenStr((Double)rad) + "*" + AdjustLenStr((Double)rad)).Num2View();
                areaNR = Convert.ToDouble(totalArea);
                ShapeParameters prm = new ShapeParameters();
                prm.FigType = FigureTypes.circle;
                prm.Dim1 = rad;
                ShapeParameters.Add(prm);
            }
            else if (ReferenceEllipse != null)
            {
                decimal pi = ((decimal)Math.PI).Rnd((int)LengthTextsLinearUnits.Precision);
                ReferenceEllipse.fixMajorMinorLength();
                // The ellipse area is π times the two scaled lengths, each passed through Rnd at
                // precision, giving a formula of the form "E=π*a*b".
                decimal mj = ((decimal)(ReferenceEllipse.MajorLength * ScaleLengths)).Rnd((int)LengthTextsLinearUnits.Precision);
                decimal mn = ((decimal)(ReferenceEllipse.MinorLength * ScaleLengths)).Rnd((int)LengthTextsLinearUnits.Precision);
                totalArea = (pi * mj * mn).Rnd((int)LengthTextsLinearUnits.Precision);
                mAreastring = String.Format("E={0}*{1}*{2}", AdjustLenStr((Double)pi), AdjustLenStr((Double)mj), AdjustLenStr((Double)mn));
                areaNR = Convert.ToDouble(totalArea);
                ShapeParameters prm = new ShapeParameters();
                prm.FigType = FigureTypes.ellipse;
                prm.Dim1 = mj;
                prm.Dim2 = mn;
                ShapeParameters.Add(prm);
            }
            else if (ReferencePolyline != null)
            {
                mAreastring = "";
                // Polylines, rectangles included through ReferencePolyline, are summed from shapes
                // or triangles depending on AnalysisInTriangles; lines and arcs return 0 and leave
                // mAreastring unchanged.
                if (!AnalysisInTriangles)
                    totalArea = GetAreaOfShapes(Format, ref areaNR);
                else
                    totalArea = GetAreaOfTriangles(Format, ref areaNR);
            }
            else 
                return 0.0m;
            double areaFM = Math.Abs(GetArea1());
            double d = areaFM.Rnd((int)LengthTextsLinearUnits.Precision);
            // When the unrounded segment total differs from the direct area beyond tolerance, the
            // result falls back to the direct area at precision, the formula text becomes just
            // that number, and the area breakdown is switched off.
            if (!CompareAreas(areaFM, areaNR))
            {
                totalArea = Convert.ToDecimal(d);
                mAreastring = totalArea.ToString();
                ShowAreaCalculation = false;
            }
            // Format 0 appends both totals: the reported total and the direct area passed through
            // Rnd at the unit precision.
            if (Format == 0)
            {
                mAreastring = mAreastring + "Total(1) : " + totalArea.ToString() + "\n";
                mAreastring = mAreastring + "Total(2) : " + d.ToString() + "\n";
            }
            return totalArea;
        }
        private bool CompareAreas(double area1, double area2)
        {
            // The tolerance is relative: with area 100 and a factor of 0.01 the allowed gap is 1,
            // so 100.5 matches and 101.5 does not.
            double tol = area1 * ilAppSettings.AppSettings.CompareAreasFactor;
            if (Math.Abs(area1 - area2).IsGreater(tol, 0.000000001))
                return false;
            return true;
        }
        public List<ShapeParameters> ShapeParameters { get; set; }
        public string GetAreaString(Int32 Format, bool inCalcForm = true)
        {
            LUnits.LUnitType LType = LengthTextsLinearUnits.UType;
            try
            {
                // The decimal unit type is used for a while so the formula holds plain numbers;
                // the finally block restores the caller's unit type even if GetArea2 throws.
                if (inCalcForm)
                    if (LengthTextsLinearUnits.UType != LUnits.LUnitType.luDecimal)
                        LengthTextsLinearUnits.UType = LUnits.LUnitType.luDecimal;
                GetArea2(Format);
            }
            finally
            {
                if (LType != LengthTextsLinearUnits.UType)
                    LengthTextsLinearUnits.UType = LType;
            }
            return mAreastring;
        }

        public string GetLengthString(bool inCalcForm = true)
        {
            string rt = "";
            LUnits.LUnitType LType = LengthTextsLinearUnits.UType;
            try
            {

                if (inCalcForm)
                    if (LengthTextsLinearUnits.UType != LUnits.LUnitType.luDecimal)
                        LengthTextsLinearUnits.UType = LUnits.LUnitType.luDecimal;
                // Builds a perimeter formula: "2*π*r" for circles, 2π·sqrt((a² + b²)/2) for
                // ellipses and "2*(a+b)" for rectangles, the two sides being measured from vertex
                // 0 to 1 and from 1 to 2.
                if (ReferenceCircle != null)
                {
                    decimal pi = ((decimal)Math.PI).Rnd((int)LengthTextsLinearUnits.Precision);
                    decimal rad = ((decimal)(ReferenceCircle.Radius * ScaleLengths)).Rnd((int)LengthTextsLinearUnits.Precision);
                    rt = String.Format("2*{0}*{1}", AdjustLenStr((Double)pi), AdjustLenStr((Double)rad));
                }
                else if (ReferenceEllipse != null)
                {
                    decimal pi = ((decimal)Math.PI).Rnd((int)LengthTextsLinearUnits.Precision);
                    ReferenceEllipse.fixMajorMinorLength();
                    decimal mj = ((decimal)(ReferenceEllipse.MajorLength * ScaleLengths)).Rnd((int)LengthTextsLinearUnits.Precision);
                    decimal mn = ((decimal)(ReferenceEllipse.MinorLength * ScaleLengths)).Rnd((int)LengthTextsLinearUnits.Precision);
                    rt = (String.Format("2*{0}*SQRT(({1}*{1}+{2}*{2})/2)", AdjustLenStr((Double)pi), AdjustLenStr((Double)mj), AdjustLenStr((Double)mn)));
                }
                else if ((ReferenceRect != null) || (ReferencePolyline != null && ReferencePolyline.IsRect()))
                {
                    vdFigures.vdPolyline pl = ReferenceRect != null ? ReferenceRect.AsPolyline() : ReferencePolyline;
                    decimal[] rcVal = new decimal[2];
                    for (int i = 0; i < 2; i++)
                        rcVal[i] = ((decimal)(pl.VertexList[i].Distance3D(pl.VertexList[i + 1]) * ScaleLengths)).Rnd((int)LengthTextsLinearUnits.Precision);
                    rt = String.Format("2*({0}+{1})", rcVal[0], rcVal[1]);
                }
                else if (ReferencePolyline != null)
                {
                    // Standard polylines list each side length joined by "+", for example sides 3,
                    // 4, 5 give "3+4+5". Zero-length sides are left out, and the closing side
                    // counts only when the polyline is closed. Spline polylines give one total
                    // length.
                    if (ReferencePolyline.SPlineFlag == VdConstSplineFlag.SFlagSTANDARD)
                    {
                        for (int i = 0; i < ReferencePolyline.VertexList.Count; i++)
                        {
                            Vertex pt1 = ReferencePolyline.VertexList[i];
                            Vertex pt2 = null;
                            if (i == ReferencePolyline.VertexList.Count - 1)
                            {
                                if (ReferencePolyline.Flag == VdConstPlineFlag.PlFlagOPEN)
                                    continue;
                                pt2 = ReferencePolyline.VertexList[0];
                            }
                            else
                                pt2 = ReferencePolyline.VertexList[i + 1];
                            double len = ReferencePolyline.SideLength(pt1, pt2);
                            if (!len.IsZero(.000000001))
                            {
                                string cStr = AdjustLenStr(len);
                                rt = rt == string.Empty ? cStr : rt + "+" + cStr;
                            }
                        }
                    }
                    else
                        rt = (ReferencePolyline.Length() * ScaleLengths).ToString().Replace(ilStandardLIB.DecPt4View, ilStandardLIB.DecPt4Calc);
                }
                else if (ReferenceLine != null)
                    rt = AdjustLenStr(ReferenceLine.Length());
                else if (ReferenceArc != null)
                    rt = AdjustLenStr(ReferenceArc.Length());
                rt = rt.Num2View();
            }
            finally
            {
                if (LType != LengthTextsLinearUnits.UType)
                    LengthTextsLinearUnits.UType = LType;
            }
            return rt;
        }
        #endregion

        #region Udates
        /// <summary>
        /// Copies the template's colours and text height into every setting through the property
        /// setters, so each change goes to AddHistory and colours are copied into the existing
        /// objects. Update runs only when DoUpdate is true.
        /// </summary>
        public void SetParams(bool DoUpdate)
        {
            AreaCalculationlinesColor = new vdObjects.vdColor(prms.AreaSegmentsColor);
            AreaCalculationsegmentColor = new vdObjects.vdColor(prms.AreaSegmentsColor);
            AreaCalculationTextsColor = new vdObjects.vdColor(prms.AreaSegmentsColor);
            SegmentTextsColor = new vdObjects.vdColor(prms.AreaSegmentsColor);
            DescriptionColor = new vdObjects.vdColor(prms.MeasurementsColor);
            LengthTextsColor = new vdObjects.vdColor(prms.DimensionsColor);
            DescriptionHeight = prms.duTextHeight;
            LengthTextsHeight = prms.duTextHeight;
            SegmentTextsHeight = prms.duTextHeight;
            AreaCalculationTextsHeight = prms.duTextHeight;
            if (DoUpdate)
                Update();
        }

        public void UpdateParams(TemplateParams sourceParams)
        {
            if (sourceParams == null)
                return;
            // The prms setter copies the source values; SetParams(false) avoids an update that
            // would run before the entity colours below are set.
            prms  = sourceParams;
            SetParams(false);
            foreach (vdPrimaries.vdFigure fig in mEntities)
            {
                prms.SetColor(fig);
                prms.SetTextHeight(fig);
            }
            Update();
        }

        /// <summary>
        /// Finds the first entity, other than this one, whose stored GID matches this object's and
        /// makes it the reference figure. A new GID is then created and, through the setter,
        /// stamped on that figure, so the pairing belongs to this copy alone.
        /// </summary>
        public void AdjustReferenceFigure(vdCollections.vdEntities ents)
        {
            foreach (vdFigure fig in ents)
                if (fig == this)
                    continue;
                else if (ReferenceFigureGID.ToString() == fig.GetXPropStr(XPROP_REFERENCE_FIGURE_GID))
                {
                    ReferenceFigure = fig;
                    ReferenceFigureGID = System.Guid.NewGuid();
                    break;
                }
        }
        #endregion

        #region Overrides

        /// <summary>
        /// Returns world-space copies of the generated entities. ByBlock colour and line type on
        /// the cached items are replaced with this object's values before cloning. Each clone is
        /// moved by ECSMatrix and placed on this object's layer.
        /// </summary>
        public override vdCollections.vdEntities Explode()
        {
            vdCollections.vdEntities rt = new vdCollections.vdEntities();
            rt.SetUnRegisterDocument(Document);
            if (Document != null)
                Document.UndoHistory.PushEnable(false);
            CalculateEntities();
            foreach (vdFigure item in mEntities)
            {
                if (item.PenColor.ByBlock)
                    item.PenColor = this.PenColor;
                if (item.LineType == Document.LineTypes.ByBlock)
                    item.LineType = this.LineType;
                vdPrimary fg = item.Clone(Document);
                if (fg is vdFigure)
                    (fg as vdFigure).Transformby(ECSMatrix);
                if (fg is vdFigure)
                    (fg as vdFigure).Layer = Layer;
                rt.AddItem(fg);
            }

            // Cloned leaders are linked to the cloned text that has the same id in
            // XPROP_LEADER_TEXT, so a leader in the result points at the text that is also in the
            // result.
            foreach (vdFigure fig in rt)
                if (fig is vdFigures.vdLeader)
                {
                    int pnt = 0;
                    if (Int32.TryParse(fig.XPropValStr(XPROP_LEADER_TEXT), out pnt))
                    {
                        foreach (vdFigure txt in rt)
                            if (txt is vdFigures.vdMText && pnt.ToString() == txt.XPropValStr(XPROP_LEADER_TEXT))
                            {
                                (fig as vdFigures.vdLeader).LeaderMText = (txt as vdFigures.vdMText);
                                break;
                            }
                    }
                }

            if (Document != null)
                Document.UndoHistory.PopEnable();
            return rt;
        }

        public override vdRender.DrawStatus Draw(vdRender render)
        {
            // ListStart and ListEnd bracket the drawing. Entities are drawn under the pushed ECS
            // matrix and drawing stops at the first interrupted item. The reference outline is
            // drawn afterwards in world coordinates through its own ECS.
            vdRender.DrawStatus drawStatus = vdRender.DrawStatus.Successed;
            if (!ListStart(render))
            {
                drawStatus = base.Draw(render);
                if (drawStatus == vdRender.DrawStatus.Successed)
                {
                    CalculateEntities();
                    render.PushMatrix(ECSMatrix);
                    foreach (vdFigure item in mEntities)
                    {
                        drawStatus = item.Draw(render);
                        if (drawStatus == vdRender.DrawStatus.Interupted)
                        {
                            break;
                        }
                    }

                    render.PopMatrix();
                    if (mDrawPolylinePerigram)
                    {
                        vdFigures.vdCurve pl = ReferenceFigure as vdFigures.vdCurve;
                        if (pl != null)
                        {
                            render.PushPenstyle(pl.GetRenderColor(render), true);
                            gPoints pts = pl.GetSamplePoints();
                            pl.ECSMatrix.Transform(pts);
                            render.DrawPLine(this, pts);
                            render.PopPenstyle();
                        }
                    }
                }
                
                AfterDraw(render);

				if (ListEnd(render))
					drawStatus = render.StatusDraw;
            }

            return drawStatus;
        }

        /// <summary>
        /// Returns the bounding box of the the object
        /// </summary>
        public override Box BoundingBox
        {
            // Built once while empty, from the generated entities in ECS space and then moved to
            // world space. Reading it can therefore trigger CalculateEntities.
            get
            {
                if (mBoundBox.IsEmpty)
                {
                    mBoundBox = new Box();

                    CalculateEntities();
                    foreach (vdFigure item in mEntities)
                        mBoundBox.AddBox(item.BoundingBox);
                    mBoundBox.TransformBy(ECSMatrix);
                }
                return mBoundBox;
            }
        }
        public override void Update()
        {
            // Clearing the entities and segments makes the next Draw, BoundingBox or Explode
            // rebuild the annotations from the current reference figure and settings.
            base.Update();
            mEntities.RemoveAll();
            AreaSegments = null;
        }
        public override Matrix ECSMatrix
        {
            get
            {
                // Generated entities share the reference figure's coordinate system; rectangles
                // resolve through ReferencePolyline, and lines, arcs or no reference fall back to
                // the base matrix.
                if (ReferencePolyline != null)
                    return ReferencePolyline.ECSMatrix;
                else if (ReferenceCircle != null)
                    return ReferenceCircle.ECSMatrix;
                else if (ReferenceEllipse != null)
                    return ReferenceEllipse.ECSMatrix;
                else
                    return base.ECSMatrix;
            }
        }
        protected override void OnDocumentSelected(vdDocument document)
        {
            // Colours and the height line type are attached to the new document. Reading that line
            // type first gives it the document's Solid default, and Connect can now subscribe
            // because a document exists.
            base.OnDocumentSelected(document);
            DescriptionColor.SetUnRegisterDocument(Document);
            DescriptionBkColor.SetUnRegisterDocument(Document);
            LengthTextsColor.SetUnRegisterDocument(Document);
            AreaCalculationsegmentColor.SetUnRegisterDocument(Document);
            AreaCalculationlinesColor.SetUnRegisterDocument(Document);
            AreaCalculationTextsColor.SetUnRegisterDocument(Document);
            SegmentTextsColor.SetUnRegisterDocument(Document);
            AreaCalculationLineHeightLineType.SetUnRegisterDocument(Document);
            Connect();
        }

        /// <summary>
        /// Gets the string representation of this object.
        /// </summary>
        /// <returns>A string value indicating the type of this object</returns>
        public override string ToString()
        {
            return GetType().ToString();
        }

        public override void GetTableDependecies(vdPrimaries.vdTableDependeciesArgs args)
        {
            // The height line type is reported as a table dependency, along with whatever it
            // depends on in turn.
            base.GetTableDependecies(args);
            args.AddItem(AreaCalculationLineHeightLineType);
            if (AreaCalculationLineHeightLineType != null)
                AreaCalculationLineHeightLineType.GetTableDependecies(args);
        }

        public override bool Is3dSectionVisible(Matrix object2World)
        {
            return base.Is3dSectionVisible(object2World);
        }

        public override bool IsTableObjectDependOn(vdObjects.vdPrimary table)
        {
            return base.IsTableObjectDependOn(table);
        }
        /// <summary>
        /// Return the grip points of the object. Grip points are used to 
        /// gan grip operations like move, scale etc on the object.
        /// </summary>
        /// <returns>An array of grip points</returns>
        public override gPoints GetGripPoints()
        {
            // The grips are cached. The single grip is the description position, mapped through
            // the inverse ECS matrix.
            if (mGipPoints != null)
                return mGipPoints;
            mGipPoints = new gPoints();
            Matrix mI = ECSMatrix.GetInvertion();
            mGipPoints.Add(mI.Transform(mDescriptionInsertionPoint));
            return mGipPoints;
        }

        /// <summary>
        /// Change the position of a grip point.New_Value = Old_Value + Delta
        /// </summary>
        /// <param name="Indexes">Grip point index you want to change.The index is a ofsset to the main grip list that derived from method GetGripPoints.</param>
        /// <param name="dx">Delta x component.</param>
        /// <param name="dy">Delta y component.</param>
        /// <param name="dz">Delta z component.</param>
        public override void MoveGripPointsAt(Int32Array Indexes, double dx, double dy, double dz)
        {

            // Empty index lists and zero moves are ignored. The offset grows only while
            // KeepDescriptionPosition is already true: a first move (1,0,0) gives (1,0,0), and a
            // following move (0,2,0) gives (1,2,0).
            if ((Indexes == null) || (Indexes.Count == 0) || (dx == 0 && dy == 0 && dz == 0))
                return;
            Matrix m = new Matrix();
            m.TranslateMatrix(dx, dy, dz);
            gPoints mPts = GetGripPoints();
            ECSMatrix.GetInvertion().Transform(mPts);
            if (!mKeepDescriptionPosition)
                mTransformInsertionPoint = null;
            if (mTransformInsertionPoint == null)
                mTransformInsertionPoint = new gPoint(dx, dy, dz);
            else
                mTransformInsertionPoint = mTransformInsertionPoint + new gPoint(dx, dy, dz);
            // Keeping the position makes AddDescription apply the offset; Update discards the old
            // entities so the description is built again at the moved spot.
            mKeepDescriptionPosition = true;
            Update();
        }


        public override void MatchProperties(vdPrimary _from, vdDocument thisdocument)
        {
            base.MatchProperties(_from, thisdocument);
            vdALCObject lle = _from as vdALCObject;
            if (lle == null)
                return;
            // The reference figure goes through its setter, which reconnects events and clears the
            // cache. Copying the GID stamps it onto that shared figure as well.
            this.ReferenceFigure = lle.ReferenceFigure;
            this.ReferenceFigureGID = lle.ReferenceFigureGID;
            this.ScaleLengths = lle.ScaleLengths;
            this.LengthTextsLinearUnits.Precision = lle.LengthTextsLinearUnits.Precision;
            this.LengthTextsLinearUnits.UType = lle.LengthTextsLinearUnits.UType;
            this.LengthTextsLinearUnits.ZerosSuppression = lle.LengthTextsLinearUnits.ZerosSuppression;
            this.Description = lle.Description;
            this.AddDescriptionBox = lle.AddDescriptionBox;
            this.DescriptionHeight = lle.DescriptionHeight;
            this.DescriptionColor = lle.DescriptionColor;
            this.DescriptionBkColor = lle.DescriptionBkColor;
            this.KeepDescriptionPosition = lle.KeepDescriptionPosition;
            this.ShowLengthTexts = lle.ShowLengthTexts;
            this.LengthTextsHeight = lle.LengthTextsHeight;
            this.LengthTextsColor = lle.LengthTextsColor;
            this.ShowAreaCalculation = lle.ShowAreaCalculation;
            this.AreaCalculationAngle = lle.AreaCalculationAngle;
            this.AreaCalculationsegmentColor = lle.AreaCalculationsegmentColor;
            this.AreaCalculationlinesColor = lle.AreaCalculationlinesColor;
            this.AreaCalculationTextsColor = lle.AreaCalculationTextsColor;
            this.AreaCalculationTextsHeight = lle.AreaCalculationTextsHeight;
            this.ShowAreaSegments = lle.ShowAreaSegments;
            this.SegmentTextsColor = lle.SegmentTextsColor;
            this.SegmentTextsHeight = lle.SegmentTextsHeight;
            this.HeightScale = lle.HeightScale;
            this.AdjustTextPosition = lle.AdjustTextPosition;
            this.ShowSegmentTexts = lle.ShowSegmentTexts;
            // The grip offset is copied directly, with no history entry, so the moved description
            // position carries over.
            this.mTransformInsertionPoint = lle.mTransformInsertionPoint;
            this.prms.CopyFrom(lle.prms);
        }

        /// <summary>
        /// DeSerializable read from the stream
        /// </summary>
        /// <param name="deserializer">The Deserialize object</param>
        /// <param name="fieldname">The current parsing line</param>
        /// <param name="value">The data in this line</param>
        public override bool DeSerialize(DeSerializer deserializer, string fieldname, object value)
        {
            // Base fields are handled first. Most fields then go straight into their backing
            // fields without AddHistory, but ReferenceFigure and the GID use their setters, so
            // events are connected and the GID is stamped on the figure. Unknown names return
            // false.
            if (base.DeSerialize(deserializer, fieldname, value))
                return true;
            else if (fieldname == "ScaleLengths")
                mScaleLengths = (double)value;
            else if (fieldname == "LengthTextsLinearUnits")
                mLengthTextsLinearUnits = (LUnits)value;
            else if (fieldname == "Description")
                mDescription = (string)value;
            else if (fieldname == "AddDescriptionBox")
                mAddDescriptionBox = (bool)value;
            else if (fieldname == "DescriptionHeight")
                mDescriptionHeight = (double)value;
            else if (fieldname == "DescriptionColor")
                mDescriptionColor = (vdObjects.vdColor)value;
            else if (fieldname == "DescriptionBkColor")
                mDescriptionBkColor = (vdObjects.vdColor)value;
            else if (fieldname == "KeepDescriptionPosition")
                mKeepDescriptionPosition = (bool)value;
            else if (fieldname == "ShowLengthTexts")
                mShowLengthTexts = (bool)value;
            else if (fieldname == "LengthTextsHeight")
                mLengthTextsHeight = (double)value;
            else if (fieldname == "LengthTextsColor")
                mLengthTextsColor = (vdObjects.vdColor)value;
            else if (fieldname == "ShowAreaCalculation")
                mShowAreaCalculation = (bool)value;
            else if (fieldname == "AreaCalculationAngle")
                mAreaCalculationAngle = (double)value;
            else if (fieldname == "AreaCalculationsegmentColor")
                mAreaCalculationsegmentColor = (vdObjects.vdColor)value;
            else if (fieldname == "AreaCalculationlinesColor")
                mAreaCalculationlinesColor = (vdObjects.vdColor)value;
            else if (fieldname == "AreaCalculationTextsColor")
                mAreaCalculationTextsColor = (vdObjects.vdColor)value;
            else if (fieldname == "AreaCalculationTextsHeight")
                mAreaCalculationTextsHeight = (double)value;
            else if (fieldname == "ShowAreaSegments")
                mShowAreaSegments = (bool)value;
            else if (fieldname == "SegmentTextsColor")
                mSegmentTextsColor = (vdObjects.vdColor)value;
            else if (fieldname == "SegmentTextsHeight")
                mSegmentTextsHeight = (double)value;
            else if (fieldname == "HeightScale")
                mHeightScale = (double)value;
            else if (fieldname == "ShowSegmentTexts")
                mShowSegmentTexts = (bool)value;
            else if (fieldname == "AdjustTextPosition")
                mAdjustTextPosition = (bool)value;
            else if (fieldname == "TextsOffset")
                mTextsOffset = (double)value;
            else if (fieldname == "mTransformInsertionPoint")
                mTransformInsertionPoint = (gPoint)value;
            else if (fieldname == "mAreaCalculationLineHeightLineType")
                mAreaCalculationLineHeightLineType = (vdPrimaries.vdLineType)value;
            else if (fieldname == "ReferenceFigure")
                ReferenceFigure = (vdPrimaries.vdFigure)value;
            else if (fieldname == vdALCObject.XPROP_REFERENCE_FIGURE_GID)
                ReferenceFigureGID = (System.Guid)value;
            else
                return false;
            return true;
        }

        /// <summary>
        /// Serializable write to the stream
        /// </summary>
        /// <param name="serializer">The serialized object</param>
        public override void Serialize(Serializer serializer)
        {
            // Field names here must match the keys in DeSerialize. Members created on first read,
            // such as the linear units, are written as null if they were never read.
            base.Serialize(serializer);
            serializer.Serialize(mScaleLengths, "ScaleLengths");
            serializer.Serialize(mLengthTextsLinearUnits, "LengthTextsLinearUnits");
            serializer.Serialize(mDescription, "Description");
            serializer.Serialize(mAddDescriptionBox, "AddDescriptionBox");
            serializer.Serialize(mDescriptionHeight, "DescriptionHeight");
            serializer.Serialize(mDescriptionColor, "DescriptionColor");
            serializer.Serialize(mDescriptionBkColor, "DescriptionBkColor");
            serializer.Serialize(mKeepDescriptionPosition, "KeepDescriptionPosition");
            serializer.Serialize(mShowLengthTexts, "ShowLengthTexts");
            serializer.Serialize(mLengthTextsHeight, "LengthTextsHeight");
            serializer.Serialize(mLengthTextsColor, "LengthTextsColor");
            serializer.Serialize(mShowAreaCalculation, "ShowAreaCalculation");
            serializer.Serialize(mAreaCalculationAngle, "AreaCalculationAngle");
            serializer.Serialize(mAreaCalculationsegmentColor, "AreaCalculationsegmentColor");
            serializer.Serialize(mAreaCalculationlinesColor, "AreaCalculationlinesColor");
            serializer.Serialize(mAreaCalculationTextsColor, "AreaCalculationTextsColor");
            serializer.Serialize(mAreaCalculationTextsHeight, "AreaCalculationTextsHeight");
            serializer.Serialize(mShowAreaSegments, "ShowAreaSegments");
            serializer.Serialize(mSegmentTextsColor, "SegmentTextsColor");
            serializer.Serialize(mSegmentTextsHeight, "SegmentTextsHeight");
            serializer.Serialize(mHeightScale, "HeightScale");
            serializer.Serialize(mShowSegmentTexts, "ShowSegmentTexts");
            serializer.Serialize(mAdjustTextPosition, "AdjustTextPosition");
            serializer.Serialize(mTextsOffset, "TextsOffset");
            serializer.Serialize(mTransformInsertionPoint, "mTransformInsertionPoint");
            serializer.Serialize(mAreaCalculationLineHeightLineType, "mAreaCalculationLineHeightLineType");
            serializer.Serialize(mReferenceFigure, "ReferenceFigure");
            serializer.Serialize(mReferenceFigureGID, XPROP_REFERENCE_FIGURE_GID);
        }

        #endregion

        #region "Hide Obsolleted"
        /// <summary>
        /// These inherited members are hidden from the property browser; the new declarations only
        /// forward to the base members.
        /// </summary>
        [Browsable(false)]
        public new vdCollections.vdXProperties XProperties { get { return base.XProperties; } }
        [Browsable(false)]
        public new vdObjects.vdColor PenColor { get { return base.PenColor; } set { base.PenColor = value; } }
        [Browsable(false)]
        public new vdPrimaries.vdLineType LineType { get { return base.LineType; } set { base.LineType = value; } }
        [Browsable(false)]
        public new double LineTypeScale { get { return base.LineTypeScale; } set { base.LineTypeScale = value; } }
        [Browsable(false)]
        public new double PenWidth { get { return base.PenWidth; } set { base.PenWidth = value; } }
        #endregion
    }
}
