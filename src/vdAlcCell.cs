/*
 * Draws one table cell as a rectangular outline with an optional solid fill, and then either a
 * custom block insert scaled to fit the cell or a single line of text cut to the cell width. Most
 * settings use the owning table's value while the cell's own value is unset (zero, Color.Empty,
 * null or the Table alignment). Position comes from the table: code sets the table's
 * mCurrentColumn and then asks it for GetCellInsertionPoint or CellWidth, so that assignment must
 * come first. Outline, text box, text matrix, character count and block insert are cached, and
 * Update clears them. Serialize writes only the cell's own non-default values, DeSerialize
 * restores them straight into the fields, and Explode turns the cell into plain entities in the
 * table's outer coordinates.
 */
using System;
using System.Drawing;
using System.Collections.Generic;

using VectorDraw.Professional.Constants;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Geometry;
using VectorDraw.Render;
using VectorDraw.Serialize;

using ILVSLib;

namespace ObroRel
{
    public class vdAlcCell : vdFigure, IvdProxyFigure, IVDSerialise, IvdProxySerializer
    {
        /// <summary>
        /// Tolerance under which a stored width, height or text height counts as zero, meaning the
        /// table's value is used.
        /// </summary>
        private double mEquality                    = 1e-7;
        /// <summary>
        /// Cached closed rectangle from Segments, in cell coordinates; Update resets it to null.
        /// </summary>
        private gPoints mSegments                   = null;
        private bool misCellVisible                 = true;
        private TableCellID mCellID                 = new TableCellID(0, 0);
        private string mTextString                  = "";
        private vdAlcTable mTableOwner              = null;
        private bool mIsFilled                      = false;
        private Color mBackGroundColor              = Color.Empty;
        private Color mTextColor                    = Color.Empty;
        private vdTextstyle mTxtStyle               = null;
        private HorizontalAlignmentConstants mHorAlignment = HorizontalAlignmentConstants.Table;
        private double mCellWidth                   = 0;
        private double mCellHeight                  = 0;
        private double mTextHeight                  = 0;
        /// <summary>
        /// Cached count of characters that fit the cell; -1 means not yet measured.
        /// </summary>
        private int mNumberOfChars                  = -1;
        private gPoint mMidPoint                    = null;
        /// <summary>
        /// Insert built by AddInsert on the first draw and reused by later draws until Update
        /// clears it.
        /// </summary>
        private vdInsert mCustomInsert              = null;
        /// <summary>
        /// Copy of the attribute values; AddInsert writes them into the insert's attributes by
        /// index.
        /// </summary>
        private List<string> mAttributtesText       = null;
        private Color mBlockColor                   = Color.Empty;
        /// <summary>
        /// Merge state; Serialize writes it only when it is not 0.
        /// </summary>
        internal int misMerged                      = 0;

        public vdAlcCell() { }

        /// <summary>
        /// Attaches the cell to Doc before setDocumentDefaults, so the defaults come from that
        /// document.
        /// </summary>
        public vdAlcCell(vdDocument Doc)
        {
            SetUnRegisterDocument(Doc);
            setDocumentDefaults();
        }

        /// <summary>
        /// When a block is set, Draw and Explode show an insert of it in place of the text; the
        /// setter records history under "CustomBlock".
        /// </summary>
        public vdBlock CustomBlock
        {
            get { return mCustomBlock; }
            set
            {
                AddHistory("CustomBlock", value);
                mCustomBlock = value;
            }
        }
        /// <summary>
        /// Key of the extended property on the block, read by AddInsert as ';'-separated W, H and
        /// ScaleAdjustment tokens.
        /// </summary>
        public const string xpropBlockRect = "BlockRect";
        /// <summary>
        /// Key of the extended property on the cell that holds the block color as an ARGB integer.
        /// </summary>
        private const string xpropCellColor = "CellColor";
        private vdBlock mCustomBlock                = null;

        /// <summary>
        /// Uses the table's narrowest column, so every cell of a table gets the same margin.
        /// Example: widths 20, 15 and 30 with CellMargin 0.1 give 15 * 0.1 = 1.5. Needs a
        /// TableOwner with at least one width, because element 0 is read first.
        /// </summary>
        private double Margin
        {
            get
            {
                double wWidthReference = TableOwner.CellWidthsArray[0];
                foreach (double wCellWidth in TableOwner.CellWidthsArray)
                    wWidthReference = Math.Min(wWidthReference, wCellWidth);

                return wWidthReference * TableOwner.CellMargin;
            }
        }
        /// <summary>
        /// Measures mDisplayString in unscaled style units and caches the box until Update. With no
        /// style, or a clear one, it returns a new empty box and caches nothing. Draw sets
        /// mDisplayString first, so the box matches the first string drawn after the last Update.
        /// </summary>
        private Box TextBox
        {
            get {
                if (mTextBox != null) // null = not calculated
                    return mTextBox;
                else if ((TxtStyle == null) || TxtStyle.GrTextStyle.IsClear())
                    return new Box();

                mTextBox = TxtStyle.GrTextStyle.GetBaseTextBox(mDisplayString, new grTextStyleExtra());
                return mTextBox;
            }
        }
        Box mTextBox                                = null;
        private string mDisplayString               = "";

        /// <summary>
        /// Maps text from style units into cell coordinates. It scales so the style ascent equals
        /// TextHeight, shifts by an alignment offset, shears for italic, and moves to an anchor at
        /// half the cell height. The field is assigned before the early returns, so with no table,
        /// document or style an identity matrix is cached until Update.
        /// </summary>
        private Matrix TextECSMatrix
        {
            get
            {
                if (mTextECSMatrix != null)
                    return mTextECSMatrix;

                mTextECSMatrix = new Matrix();

                if ((TableOwner == null) || (TableOwner.Document == null))
                    return mTextECSMatrix;

                if ((TxtStyle == null) || TxtStyle.GrTextStyle.IsClear())
                    return mTextECSMatrix;

                grTextStyle wrgTextStyle = TxtStyle.GrTextStyle;

                double wTextRectLeft    = 0;
                double wTextRectTop     = 0;

                wTextRectLeft = TextBox.Left;
                wTextRectTop = wrgTextStyle.TopLeftOffsetY;

                double wTextWidth = TextBox.Width;

                // Vertical offset in text units: the style's top-left Y offset plus half the
                // ascent, which centres the glyphs on the anchor line.
                double wTextRectV = (wTextRectTop + wrgTextStyle.Ascent / 2);
                double wTextRectH = 0;

                // Extra gap of a tenth of the ascent in text units, added to the cell Margin for
                // left and right alignment.
                double wMargin = TxtStyle.GrTextStyle.Ascent / 10;

                gPoint wPtTemp = null;
                switch (HorAlignment)
                {
                    case HorizontalAlignmentConstants.Left:
                        // Left: moves the box's left edge to wMargin past the anchor at x =
                        // Margin.
                        wTextRectH = -wTextRectLeft + wMargin;
                        wPtTemp = new gPoint(Margin, -CellHeight / 2, 0);
                        break;
                    case HorizontalAlignmentConstants.Center:
                        // Center: moves the middle of the box onto the anchor at half the cell
                        // width.
                        wTextRectH = -wTextRectLeft - wTextWidth / 2;
                        wPtTemp = new gPoint(CellWidth / 2, -CellHeight / 2, 0);
                        break;
                    case HorizontalAlignmentConstants.Right:
                        // Right: moves the box's right edge to wMargin short of the anchor at
                        // CellWidth - Margin.
                        wTextRectH = -wTextRectLeft - wTextWidth - wMargin;
                        wPtTemp = new gPoint(CellWidth - Margin, -CellHeight / 2, 0);
                        break;
                    default:
                        // Any other value, including Table when no owner resolves it, is centred.
                        wTextRectH = -wTextRectLeft - wTextWidth / 2;
                        wPtTemp = new gPoint(CellWidth / 2, -CellHeight / 2, 0);
                        break;
                }

                // Example: TextHeight 2.5 with Ascent 5 gives a scale of 0.5. A scale of about
                // zero is replaced by DefaultScaleEquality so the matrix never becomes degenerate.
                double wScale = TextHeight / TxtStyle.GrTextStyle.Ascent;
                if (Globals.AreEqual(wScale, 0, Globals.DefaultScaleEquality))
                    wScale = Globals.DefaultScaleEquality;

                mTextECSMatrix.ScaleMatrix(wScale, wScale, 1);
                // The offsets are in text units and are applied after the scale, so they are
                // multiplied by wScale to become drawing units.
                mTextECSMatrix.TranslateMatrix(wTextRectH * wScale, wTextRectV * wScale, 0);
                if (TxtStyle.IsItalic)
                    mTextECSMatrix.Shear(Globals.DegreesToRadians(TxtStyle.ObliqueAngle), 0);

                mTextECSMatrix.TranslateMatrix(wPtTemp);

                return mTextECSMatrix;
            }
        }
        private Matrix mTextECSMatrix = null;

        /// <summary>
        /// Sets the table's current column and reads the insertion point on every call, even when a
        /// cached point is returned. X is the insertion point plus half the cell width. Y is -Row
        /// times the table's row height minus half this cell's height.
        /// </summary>
        private gPoint MidPoint
        {
            get
            {
                mTableOwner.mCurrentColumn = CellID.Column; // set current column
                double X = mTableOwner.GetCellInsertionPoint();

                if (mMidPoint != null)
                    return mMidPoint;

                mMidPoint = new gPoint(X + CellWidth / 2, -CellID.Row * mTableOwner.CellHeight - CellHeight / 2, 0);
                return mMidPoint;
            }
        }
        /// <summary>
        /// The setter is internal and records history.
        /// </summary>
        public int isMerged
        {
            get { return misMerged; }
            internal set
            {
                AddHistory("isMerged", value);
                misMerged = value;
            }
        }

        /// <summary>
        /// A stored width within mEquality of zero means unset. The table's CellWidth is then read
        /// after mCurrentColumn is set, so it returns this cell's column width. With no owner the
        /// stored 0 is returned.
        /// </summary>
        public double CellWidth
        {
            get
            {
                double wCellWidth = mCellWidth;
                if (Globals.AreEqual(wCellWidth, 0, mEquality) && (mTableOwner != null))
                {
                    mTableOwner.mCurrentColumn = CellID.Column; // set current column
                    wCellWidth = mTableOwner.CellWidth;
                }
                else
                    wCellWidth = mCellWidth;
                return wCellWidth;
            }
            internal set 
            {
                AddHistory("CellWidth", value);
                mCellWidth = value;
            }
        }
        /// <summary>
        /// Same fallback as CellWidth, but the table has one CellHeight, so no column is selected.
        /// </summary>
        public double CellHeight
        {
            get
            {
                double wCellHeight = mCellHeight;
                if (Globals.AreEqual(wCellHeight, 0, mEquality) && (mTableOwner != null))
                {
                    wCellHeight = mTableOwner.CellHeight;
                }
                else
                    wCellHeight = mCellHeight;

                return wCellHeight;
            }
            internal set
            {
                AddHistory("CellHeight", value);
                mCellHeight = value;
            }
        }

        /// <summary>
        /// The setter records no history.
        /// </summary>
        public vdAlcTable TableOwner
        {
            get { return mTableOwner; }
            internal set { mTableOwner = value; }
        }

        /// <summary>
        /// Assigning the current text is ignored. The value must not be null, because Equals is
        /// called on it. Changing text does not clear the cached character count; only Update does.
        /// </summary>
        public string TextString
        {
            get { return mTextString; }
            set
            {
                if (value.Equals(mTextString))
                    return;

                AddHistory("TextString", value);
                mTextString = value;
            }
        }

        /// <summary>
        /// Color.Empty means the table's color is used, so the getter then needs a TableOwner. The
        /// setter records history even for an unchanged value.
        /// </summary>
        public Color BackGroundColor
        {
            get
            {
                if (mBackGroundColor != Color.Empty)
                    return mBackGroundColor;

                return TableOwner.BackGroundColor;
            }
            set
            {
                AddHistory("BackGroundColor", value);
                mBackGroundColor = value;
            }
        }


        /// <summary>
        /// The table's FillWithBkColor forces true. The setter changes only the cell's own flag, so
        /// reading it back can still give true.
        /// </summary>
        public bool IsFilled
        {
            get
            {
                if ((TableOwner != null) && TableOwner.FillWithBkColor)
                    return true;

                return mIsFilled;
            }
            set
            {
                if (mIsFilled.Equals(value))
                    return;

                AddHistory("IsFilled", value);
                mIsFilled = value;
            }
        }

        public TableCellID CellID
        {
            get { return mCellID; }
            // Stores a new TableCellID built from the row and column, not the passed instance.
            internal set { mCellID = new TableCellID(value.Row, value.Column); }
        }

        /// <summary>
        /// Assigning the current value is ignored; an invisible cell is skipped by Draw and
        /// Explode.
        /// </summary>
        public bool isCellVisible
        {
            get { return misCellVisible; }
            set
            {
                if (misCellVisible.Equals(value))
                    return;

                AddHistory("isCellVisible", value);
                misCellVisible = value;
            }
        }

        
        /// <summary>
        /// Color.Empty means the table's text color is used, which needs a TableOwner.
        /// </summary>
        public Color TextColor
        {
            get
            {
                if (mTextColor != Color.Empty)
                    return mTextColor;

                return TableOwner.TextColor;
            }
            set
            {
                AddHistory("TextColor", value);
                mTextColor = value;
            }
        }

        /// <summary>
        /// A null own style uses the table's style. The setter compares against that effective
        /// style, so assigning the table's own style while unset is ignored and the cell keeps
        /// inheriting. History is recorded under "Style".
        /// </summary>
        public vdTextstyle TxtStyle
        {
            get
            {
                if ((mTxtStyle == null) && (mTableOwner != null))
                    return mTableOwner.TxtStyle;
                else
                    return mTxtStyle;
            }
            set
            {
                if ((TxtStyle == value))
                    return;

                AddHistory("Style", value);
                mTxtStyle = value;
            }
        }
        /// <summary>
        /// Zero uses the table's text height, and the result is capped at CellHeight. Example:
        /// table height 3 in a cell 2.5 high gives 2.5.
        /// </summary>
        public double TextHeight
        {
            get
            {
                double wTextHeight = mTextHeight;
                if (Globals.AreEqual(wTextHeight, 0, mEquality))
                    wTextHeight = TableOwner.TextHeight;

                if (wTextHeight > CellHeight) wTextHeight = CellHeight;
                return wTextHeight;
            }
            set
            {
                AddHistory("TextHeight", value);
                mTextHeight = value;
            }
        }
        /// <summary>
        /// Table means the owner's alignment is used. With no owner, Table itself is returned,
        /// which the text layout treats as centred.
        /// </summary>
        public HorizontalAlignmentConstants HorAlignment
        {
            get
            {
                if ((mHorAlignment == HorizontalAlignmentConstants.Table) && (TableOwner != null))
                    return TableOwner.HorAlignment;
                else
                    return mHorAlignment;
            }
            set
            {
                if (mHorAlignment == value)
                    return;

                AddHistory("HorAlignment", value);
                mHorAlignment = value;
            }
        }
        
        /// <summary>
        /// Five points from the top-left origin: right, down (negative Y), left, and back to the
        /// start, closing the outline. Built once from the current size and cached until Update.
        /// </summary>
        private gPoints Segments()
        {
            if (mSegments != null)
                return mSegments;

            mSegments = new gPoints();
            mSegments.Add(new gPoint(0, 0, 0));
            mSegments.Add(new gPoint(CellWidth, 0, 0));
            mSegments.Add(new gPoint(CellWidth, -CellHeight, 0));
            mSegments.Add(new gPoint(0, -CellHeight, 0));
            mSegments.Add(new gPoint(0, 0, 0));

            return mSegments;
        }

        /// <summary>
        /// Starts from the full length and drops one character at a time until the measured width
        /// is below CellWidth - Margin. Example: a text 12 units wide in a cell 10 wide with margin
        /// 1.5 must get under 8.5. The result is cached, so later calls return it whatever s is,
        /// until Update resets it to -1. Returns 0 with no table.
        /// </summary>
        private int CalculateNumberofChars(string s)
        {
            if (mNumberOfChars != -1)
                return mNumberOfChars;

            if (TableOwner == null) return 0;

            mNumberOfChars = 0;
            double wStringLength = 0;
            double wCellWidth = CellWidth - Margin;

            vdText wTempText = new vdText(TableOwner.Document);
            wTempText.Style = TxtStyle;
            wTempText.Height = TextHeight;

            mNumberOfChars = s.Length;
            while (true)
            {
                wTempText.TextString = s.Substring(0, mNumberOfChars);
                // Trailing spaces are trimmed before measuring, so they never count against the
                // width.
                Box box = wTempText.Style.GrTextStyle.GetBaseTextBox(wTempText.TextString.TrimEnd(' '), wTempText.CreateExtra());
                // Converts the box width from style units to drawing units with the same
                // height/ascent ratio as TextECSMatrix.
                wStringLength = box.Width * (wTempText.Height / wTempText.Style.GrTextStyle.Ascent);
                if (wStringLength < wCellWidth)
                {
                    break;
                }
                mNumberOfChars--;
            }

            return mNumberOfChars;
        }
        /// <summary>
        /// Gives the drawing-unit width of the cell's text. It returns 0 with no table, with a
        /// custom block, or with empty text.
        /// </summary>
        internal double GetStringLength()
        {
            if (TableOwner == null)
                return 0;

            if (mCustomBlock != null)
                return 0;

            if (mTextString == "")
                return 0;

            vdText wTempText = new vdText(TableOwner.Document);
            wTempText.Style = TxtStyle;
            wTempText.Height = TextHeight;
            // The appended "|" keeps TrimEnd from removing trailing spaces, so they are measured,
            // together with the bar's width.
            wTempText.TextString = mTextString + "|";
            Box box = wTempText.Style.GrTextStyle.GetBaseTextBox(wTempText.TextString.TrimEnd(' '), wTempText.CreateExtra());

            return box.Width * (wTempText.Height / wTempText.Style.GrTextStyle.Ascent);
        }

        /// <summary>
        /// A null list keeps the earlier attribute values, while the color is always replaced. The
        /// cached insert is not rebuilt, so the change shows at the next AddInsert.
        /// </summary>
        public void SetBlockProperties(List<string> attributesText, Color blkColor)
        {
            if (attributesText != null)
            {
                mAttributtesText = new List<string>();
                foreach (string att in attributesText)
                    mAttributtesText.Add(att);
            }
            mBlockColor = blkColor;
        }

        /// <summary>
        /// Builds an insert of CustomBlock at the origin, colours it, and fills attributes by index
        /// up to the shorter of the two lists. It then scales the insert to fit the cell and
        /// centres it. An empty mBlockColor is restored from the cell's color property, parsed with
        /// default 0. A set color is written to that property so it survives.
        /// </summary>
        private vdInsert AddInsert()
        {
            vdInsert wInsert = new vdInsert(Document, CustomBlock, new gPoint(0, 0), 0, 1, 1, 1);

            if (mBlockColor != Color.Empty)
            {
                wInsert.PenColor = new vdColor(mBlockColor);
                exnExtensions.SetXProp(this, xpropCellColor, mBlockColor.ToArgb());
            }
            else
            {
                int wColor = ilLIB.s2i(exnExtensions.GetXPropStr(this, xpropCellColor), 0);
                mBlockColor = Color.FromArgb(wColor);
                wInsert.PenColor = new vdColor(mBlockColor);
            }

            wInsert.CreateDefaultAttributes();
            if ((wInsert.Attributes != null) && (mAttributtesText != null))
            {
                for (int i = 0; i < Math.Min(wInsert.Attributes.Count, mAttributtesText.Count); i++)
                    wInsert.Attributes[i].ValueString = mAttributtesText[i];
            }

            // determine scale according to CustomBlock property
            const double ScaleAdjustment = 0.6;

            // Example: a 20 x 10 cell with an 11 x 11 block gives ScaleX 1.82 and ScaleY 0.91. The
            // smaller value, 0.91, keeps the block inside the cell, and times 0.6 gives 0.545.
            // Without the BlockRect property the insert's own bounding box and 0.6 are used.
            double W1, H1;
            double ScaleAdjust = ScaleAdjustment;
            Box wBoundingBox = wInsert.BoundingBox;
            string wBlockRect = exnExtensions.GetXPropStr(CustomBlock, xpropBlockRect); // W=11;H=11;ScaleAdjustment=1.0
            if (string.IsNullOrEmpty(wBlockRect))
            {
                W1 = wBoundingBox.Width;
                H1 = wBoundingBox.Height;
            }
            else
            {
                W1 = ilLIB.s2d(ilLIB.ReadToken("W", wBlockRect, ";"));
                H1 = ilLIB.s2d(ilLIB.ReadToken("H", wBlockRect, ";"));
                ScaleAdjust = ilLIB.s2d(ilLIB.ReadToken("ScaleAdjustment", wBlockRect, ";"));
            }

            double ScaleX = CellWidth / W1;
            double ScaleY = CellHeight / H1;
            double Scal1 = Math.Min(ScaleX, ScaleY);
            double Scale = Scal1 * ScaleAdjust;

            // Align the CustomBlock at the center of the cell
            gPoint RefPoint = new gPoint(CellWidth / 2, -CellHeight / 2);
            // Moves the block's box centre to the origin, scales it about that point, then moves
            // it to the cell centre at (CellWidth/2, -CellHeight/2).
            Matrix wMatrix = new Matrix();
            wMatrix.TranslateMatrix(wBoundingBox.MidPoint * -1);
            wMatrix.ScaleMatrix(Scale, Scale, 1);
            wMatrix.TranslateMatrix(RefPoint);
            wInsert.Transformby(wMatrix);

            return wInsert;
        }

        /// <summary>
        /// Returns Rejected with no owner, and Passed without drawing when hidden. The current
        /// column is set first because the size and matrix lookups depend on it. Inside ECSMatrix
        /// it draws the fill, the outline, and then either the block insert or the text. AfterDraw
        /// runs, and Passed is returned, even when base.Draw did not pass.
        /// </summary>
        public override vdRender.DrawStatus Draw(vdRender render)
        {
            if (mTableOwner == null)
                return vdRender.DrawStatus.Rejected;

            if (!misCellVisible)
                return vdRender.DrawStatus.Passed;

            mTableOwner.mCurrentColumn = mCellID.Column; // set current column

            vdRender.DrawStatus wDrawStatus = base.Draw(render);
            if (wDrawStatus == vdRender.DrawStatus.Passed)
            {
                mSegments = Segments();

                render.PushMatrix(ECSMatrix);
                if (IsFilled)
                {
                    render.PushPenstyle(BackGroundColor, false);
                    render.DrawSolidPolygon(this, mSegments, vdRender.PolygonType.Normal);
                    render.PopPenstyle();
                }

                render.DrawPLine(this, mSegments);
                // Selection rendering also gets the filled interior, so the whole cell area is
                // covered, not only its border.
                if (render is RenderSelect)
                    render.DrawSolidPolygon(this, mSegments, vdRender.PolygonType.Normal);

                if (CustomBlock != null)
                {
                    if (mCustomInsert == null) mCustomInsert = AddInsert();
                    mCustomInsert.Draw(render);
                }
                else
                {

                    if (mTextString != "")
                    {
                        // Example: if only 7 of 10 characters fit, the first 7 are drawn. TextBox
                        // and TextECSMatrix then use this cut string.
                        mDisplayString = TextString;
                        mNumberOfChars = CalculateNumberofChars(mDisplayString);
                        if (mDisplayString.Length > mNumberOfChars)
                        {
                            mDisplayString = mDisplayString.Substring(0, mNumberOfChars);
                        }
                     
                        render.PushPenstyle(TextColor, false);
                        render.PushMatrix(TextECSMatrix);
                        render.DrawString(this, TxtStyle.GrTextStyle, TxtStyle.GrTextStyle.Extra, mDisplayString, TextBox);
                        render.PopMatrix();
                        render.PopPenstyle();
                    }
                }

                render.PopMatrix();
            }
            
            base.AfterDraw(render);
            return vdRender.DrawStatus.Passed;
        }

        /// <summary>
        /// Moves cell coordinates to the column's insertion point and down by Row times the table's
        /// row height, so rows stack downward at equal pitch. Cached once built; with no owner and
        /// nothing cached it returns null.
        /// </summary>
        override public  Matrix ECSMatrix
        {
            get
            {
                if (this.mEcsMatrix != null || mTableOwner == null)
                    return this.mEcsMatrix;

                mEcsMatrix = new Matrix();
                mTableOwner.mCurrentColumn = mCellID.Column;                                                // set current column
                mEcsMatrix.TranslateMatrix(mTableOwner.GetCellInsertionPoint(), -mCellID.Row * mTableOwner.CellHeight, 0);

                return mEcsMatrix;
            }
        }

        /// <summary>
        /// Drops every cached result so the next draw or query rebuilds it from the current
        /// properties.
        /// </summary>
        public override void Update()
        {
            base.Update();
            mSegments = null;
            mNumberOfChars = -1;
            mMidPoint = null;
            mTextECSMatrix = null;
            mTextBox = null;
            mCustomInsert = null;
        }

        /// <summary>
        /// Takes the outline through the cell's ECSMatrix and then the table's, giving a box in the
        /// table's outer coordinates. It copies the table's align-to-view state when the table uses
        /// AlignToView or has an AlignToViewSize above 0.
        /// </summary>
        public override Box BoundingBox
        {
            get
            {
                if (mBoundBox.IsEmpty)
                {
                    mBoundBox = new Box();
                    gPoints wSegments = Segments();
                    if (wSegments.Count == 0)
                    {
                        mBoundBox.Empty();
                        return mBoundBox;
                    }
                    mBoundBox.AddPoints(wSegments);
                    if (TableOwner != null)
                    {
                        mBoundBox.TransformBy(ECSMatrix);
                        mBoundBox.TransformBy(TableOwner.ECSMatrix);
                        mBoundBox.AlignToView = TableOwner.AlignToView || (TableOwner.AlignToViewSize > 0);
                    }

                }

                return mBoundBox;
            }
        }

        /// <summary>
        /// Returns null with no owner or when hidden. Otherwise it returns an outline polyline,
        /// solid-hatched when filled, plus either a block insert or a cut text. Each entity is
        /// passed through the cell's and the table's ECS matrices. The polyline takes its
        /// properties from the table.
        /// </summary>
        public override vdEntities Explode()
        {
            if (TableOwner == null)
                return null;

            if (!isCellVisible)
                return null;

            vdEntities wResult = new vdEntities();
            wResult.SetUnRegisterDocument(TableOwner.Document);

            // Insert Cell outline
            vdPolyline wPolyline = new vdPolyline();
            if (TableOwner != null)
                wPolyline.MatchProperties(TableOwner, Document);
            else
                wPolyline.MatchProperties(this, Document);

            wPolyline.VertexList.AddRange(Segments());
            // fill with text background color
            if (IsFilled)
            {
                wPolyline.HatchProperties = new vdHatchProperties(VdConstFill.VdFillModeSolid);
                if (mBackGroundColor != Color.Empty)
                    wPolyline.HatchProperties.FillColor.SystemColor = BackGroundColor;
                else
                {
                    wPolyline.HatchProperties.FillColor.SystemColor = TableOwner.BackGroundColor;
                }

            }
            wPolyline.Transformby(ECSMatrix);
            wPolyline.Transformby(mTableOwner.ECSMatrix);
            wResult.AddItem(wPolyline);

            if (CustomBlock != null)
            {
                vdInsert wInsert = AddInsert();

                wInsert.Transformby(ECSMatrix);
                wInsert.Transformby(mTableOwner.ECSMatrix);

                wResult.AddItem(wInsert);
            }
            else
            {
                if (TextString != "")
                {
                    vdText wTextString = new vdText(TableOwner.Document);
                    wTextString.setDocumentDefaults();
                    mDisplayString = TextString;
                    mNumberOfChars = CalculateNumberofChars(mDisplayString);
                    if (mDisplayString.Length > mNumberOfChars)
                    {
                        mDisplayString = mDisplayString.Substring(0, mNumberOfChars);
                    }
                    wTextString.TextString = mDisplayString;
                    wTextString.Style = TxtStyle;
                    wTextString.Height = TextHeight;
                    if (mTextColor != Color.Empty)
                        wTextString.PenColor.SystemColor = TextColor;
                    else
                        wTextString.PenColor.SystemColor = TableOwner.TextColor;

                    // The text margin is three pixels of the active render, unlike Margin in
                    // drawing, so where exploded text lands depends on the view's zoom.
                    double wMargin = TableOwner.Document.ActiveRender.PixelSize * 3;
                    switch (HorAlignment)
                    {
                        case HorizontalAlignmentConstants.Left:
                            wTextString.InsertionPoint = new gPoint(wMargin, -CellHeight / 2, 0);
                            wTextString.VerJustify = VdConstVerJust.VdTextVerCen;
                            wTextString.HorJustify = VdConstHorJust.VdTextHorLeft;
                            break;
                        case HorizontalAlignmentConstants.Center:
                            wTextString.InsertionPoint = new gPoint(CellWidth / 2, -CellHeight / 2, 0);
                            wTextString.VerJustify = VdConstVerJust.VdTextVerCen;
                            wTextString.HorJustify = VdConstHorJust.VdTextHorCenter;
                            break;
                        case HorizontalAlignmentConstants.Right:
                            wTextString.InsertionPoint = new gPoint(CellWidth - wMargin, -CellHeight / 2, 0);
                            wTextString.VerJustify = VdConstVerJust.VdTextVerCen;
                            wTextString.HorJustify = VdConstHorJust.VdTextHorRight;
                            break;
                        default:
                            wTextString.InsertionPoint = new gPoint(CellWidth / 2, -CellHeight / 2, 0);
                            wTextString.VerJustify = VdConstVerJust.VdTextVerCen;
                            wTextString.HorJustify = VdConstHorJust.VdTextHorCenter;
                            break;
                    }

                    wTextString.Transformby(ECSMatrix);
                    wTextString.Transformby(mTableOwner.ECSMatrix);

                    wResult.AddItem(wTextString);
                }
            }

            return wResult;
        }

        /// <summary>
        /// Adds the effective text style and the custom block, either of which may be null, and
        /// their own dependencies. Nothing is added when an earlier step already found the object
        /// or the cell is deleted.
        /// </summary>
        public override void GetTableDependecies(vdTableDependeciesArgs args)
        {
            base.GetTableDependecies(args);
            if (args.IsObjectFound) return;

            if (this.Deleted) return;

            // find fonts
            {
                args.AddItem(TxtStyle);
                if (TxtStyle != null)
                    TxtStyle.GetTableDependecies(args);
            }

            args.AddItem(mCustomBlock);
            if (mCustomBlock != null)
                mCustomBlock.GetTableDependecies(args);
        }

        /// <summary>
        /// Copies stored width, height, text height and colors raw, so unset values stay inherited.
        /// Alignment and fill are copied through their getters as resolved values. Styles and
        /// blocks from another document are inserted as copies into this one; in the same document
        /// the references are shared.
        /// </summary>
        public override void MatchProperties(vdPrimary _from, vdDocument thisdocument)
        {
            base.MatchProperties(_from, thisdocument);

            vdAlcCell wcell = _from as vdAlcCell;
            if (wcell == null)
                return;

            if ((this.Document != null) && (this.Document != wcell.Document))
            {
                // The source's effective style is copied, which can be its table's style rather
                // than one of its own.
                this.TxtStyle = this.Document.TextStyles.InsertCopyOf(wcell.TxtStyle);
            }
            else if (wcell.TxtStyle != null)
            {
                this.TxtStyle = wcell.TxtStyle;
            }

            this.TextString                     = wcell.TextString;
            this.CellWidth                      = wcell.mCellWidth;
            this.CellHeight                     = wcell.mCellHeight;
            this.TextHeight                     = wcell.mTextHeight;
            this.HorAlignment                   = wcell.HorAlignment;
            this.BackGroundColor                = wcell.mBackGroundColor;
            this.IsFilled                       = wcell.IsFilled;
            this.TextColor                      = wcell.mTextColor;
            this.isCellVisible                  = wcell.isCellVisible;
            this.isMerged                       = wcell.isMerged;
            this.CellID                         = new TableCellID(wcell.CellID.Row, wcell.CellID.Column);

            if ((this.Document != null) && (this.Document != wcell.Document))
            {
                this.CustomBlock = this.Document.Blocks.InsertCopyOf(wcell.CustomBlock);
            }
            else if (wcell.CustomBlock != null)
            {
                this.CustomBlock = wcell.CustomBlock;
            }
        }

        public override string ToString()
        {
            // Example: row 2, column 3 with text "Total" gives "Row[2] , Column[3] : Total".
            string wRowColumn = "Row["+CellID.Row.ToString()+"] , Column[" + CellID.Column.ToString() + "]";
            string wTextString = wRowColumn + " : " + TextString;

            return wTextString;
        }

        /// <summary>
        /// Writes each value only when the cell's own field differs from its default, so inherited
        /// settings stay inherited after loading. CellID is always written.
        /// </summary>
        public override void Serialize(Serializer serializer)
        {
            base.Serialize(serializer);
            serializer.Serialize(CellID, "CellID");
            if (mTxtStyle != null) serializer.Serialize(TxtStyle, "TxtStyle");
            if (mBackGroundColor != Color.Empty) serializer.Serialize(mBackGroundColor, "BackGroundColor");
            if (isMerged != 0) serializer.Serialize(isMerged, "isMerged");
            if (mCellWidth != 0) serializer.Serialize(CellWidth, "CellWidth");
            if (mCellHeight != 0) serializer.Serialize(CellHeight, "CellHeight");
            if (TextString != "") serializer.Serialize(mTextString, "TextString");
            if (mTextColor != Color.Empty) serializer.Serialize(mTextColor, "TextColor");
            if (isCellVisible != true) serializer.Serialize(isCellVisible, "isCellVisible");
            if (mIsFilled != false) serializer.Serialize(IsFilled, "IsFilled");
            if (mTextHeight != 0) serializer.Serialize(mTextHeight, "TextHeight");
            if (mHorAlignment != HorizontalAlignmentConstants.Table) serializer.Serialize(mHorAlignment, "HorAlignment");
            if (mCustomBlock != null) serializer.Serialize(mCustomBlock, "CustomBlock");
            if (mBlockColor != Color.Empty) serializer.Serialize(mBlockColor, "BlockColor");
        }

        /// <summary>
        /// Assigns fields directly, with no history and no equality checks. CellID may arrive as a
        /// TableCellID or as a "row,column" string; for example "3,5" gives row 3, column 5.
        /// Unknown names return false so the caller can handle them.
        /// </summary>
        public override bool  DeSerialize(DeSerializer deserializer, string fieldname, object value)
        {
            if (base.DeSerialize(deserializer, fieldname, value))
                return true;

            if (fieldname == "CellID")
            {
                if (value is TableCellID)
                    mCellID = (TableCellID)value;
                else if (value is string)
                {
                    string valueStr = value as string;
                    int indexOfComma = valueStr.IndexOf(',');
                    int row = Convert.ToInt32(valueStr.Substring(0, indexOfComma));
                    int column = Convert.ToInt32(valueStr.Substring(indexOfComma + 1, valueStr.Length - indexOfComma - 1));
                    mCellID = new TableCellID(row, column);
                }
            }
            else if (fieldname == "isMerged") misMerged = (Int32)value;
            else if (fieldname == "TxtStyle") mTxtStyle = (vdTextstyle)value;
            else if (fieldname == "CellWidth") mCellWidth = (double)value;
            else if (fieldname == "CellHeight") mCellHeight = (double)value;
            else if (fieldname == "TextString") mTextString = (string)value;
            else if (fieldname == "BackGroundColor") mBackGroundColor = (Color)value;
            else if (fieldname == "TextColor") mTextColor = (Color)value;
            else if (fieldname == "isCellVisible") misCellVisible = (bool)value;
            else if (fieldname == "IsFilled") mIsFilled = (bool)value;
            else if (fieldname == "TextHeight") mTextHeight = (double)value;
            else if (fieldname == "HorAlignment") mHorAlignment = (HorizontalAlignmentConstants)value;
            else if (fieldname == "CustomBlock") mCustomBlock = (vdBlock)value;
            else if (fieldname == "BlockColor") mBlockColor = (Color)value;
            else return false;

            return true;
        }
    }
}
