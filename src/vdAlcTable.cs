/*
 * Models a table as a drawable figure that holds a grid of cells stored row by row, each row an
 * array of cells in column order. Rows and columns are built by AddRow, AddColumn or
 * MatchProperties, and they can be merged or unmerged. A horizontal merge gives the cell a
 * positive isMerged and a vertical merge a negative one; the cells it absorbs stay in the grid,
 * marked invisible. Column widths come either from one shared CellWidth or, when UseDifferentCells
 * is on, from CellWidthsArray, and the shared cursor mCurrentColumn selects which entry the
 * CellWidth getter and GetCellInsertionPoint use. Drawing pushes the table's ECS matrix and draws
 * each cell in place, and serialization writes each row as a "_Count" entry followed by that row's
 * cells.
 */
using System;
using System.Drawing;
using VectorDraw.Geometry;
using VectorDraw.Generics;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.PropertyList;
using VectorDraw.Render;
using VectorDraw.Serialize;

namespace ObroRel
{
    /// <summary>
    /// This class represents and holds information of  a table.
    /// </summary>
    public class vdAlcTable : vdFigure, IAlignToView
    {
        /// <summary>
        /// Tolerance used only by the TextHeight setter to decide whether a new height differs from
        /// the current one, e.g. 2.0 versus 2.00000001 counts as equal.
        /// </summary>
        internal double mEquality = 0.0000001;
        #region Variables...

        /// <summary>
        /// Created lazily by the ExtrusionVector getter; Serialize writes it only when it exists
        /// and is not the 001 vector.
        /// </summary>
        private Vector mExtrusionVector = null;
        /// <summary>
        /// Row and column counts are kept by hand by AddRow, AddColumn, MatchProperties and
        /// DeSerialize rather than read from mCells, so any code that edits mCells must update them
        /// too.
        /// </summary>
        private int mRows = 0;
        private int mColumns = 0;
        /// <summary>
        /// Null until the InsertionPoint getter first creates it; the setter reads the getter
        /// before CopyFrom, so the instance exists by then.
        /// </summary>
        private gPoint mInsertionPoint = null;
        private double mRotation = 0;
        private Color mBackGroundColor = Color.Empty;
        private Color mTextColor = Color.Red;
        private double mTextHeight = 2.0;
        private double mCellWidth = 5.0;
        private double mCellHeight = 3.0;
        /// <summary>
        /// Fallback style returned by TxtStyle when no style is resolved by name;
        /// OnDocumentSelected replaces it with the document's active text style.
        /// </summary>
        private vdTextstyle mTxtStyle = null;

        private bool mAlignToView = false;
        private int mAlignToViewSize = 0;

        /// <summary>
        /// Outer array is the rows and each inner array holds that row's cells by column index.
        /// Absorbed cells of a merge stay here with isCellVisible false, so indexes by CellID row
        /// and column stay valid.
        /// </summary>
        internal vdArray<vdArray<vdAlcCell>> mCells = new vdArray<vdArray<vdAlcCell>>();

        /// <summary>
        /// Per-column widths, read only while mUseDifferentCells is set; the UseDifferentCells
        /// property treats the mode as off unless its Count equals Columns.
        /// </summary>
        private DoubleArray mCellWidthsArray=null;
        private bool mUseDifferentCells = false;
        /// <summary>
        /// Column cursor read by the CellWidth getter in per-column mode and by
        /// GetCellInsertionPoint. Code in this class sets it before reading either one, and
        /// BoundingBox leaves it on the last column.
        /// </summary>
        internal int mCurrentColumn = 0;
        private HorizontalAlignmentConstants mHorAlignment = HorizontalAlignmentConstants.Center;
        private double mCellMargin = 0.1;
        #endregion

        #region Constructors Destructors

        /// <summary>
        /// Default Constructor.
        /// </summary>
        public vdAlcTable()
        {
            // Leaves the document unset; all state comes from the field initializers.
            ;
        }

        /// <summary>
        /// Constructor that initializes the object for a Document
        /// </summary>
        /// <param name="Doc">vdDocument.</param>
        public vdAlcTable(vdDocument Doc)
        {
            SetUnRegisterDocument(Doc);
            setDocumentDefaults();
        }

        #endregion

        #region Properties Definition...

        /// <summary>
        /// If is true the object is aligned to view.
        /// </summary>
        [GlobalizedCategory("Misc"), GlobalizedDisplayName("AlignToView"), GlobalizedDescription("Defines if the plane of the object is relative to the current view")]
        public bool AlignToView
        {
            get { return mAlignToView; }
            set
            {
                // Returning on an unchanged value keeps a no-op assignment out of the undo
                // history.
                if (this.mAlignToView == value)
                    return;

                AddHistory("AlignToView", value);
                this.mAlignToView = value;
            }
        }

        private bool mFillWithBkColor = false;
        /// <summary>
        /// The Get/Set the BackGroundColor of the Table.
        /// </summary>
        [GlobalizedCategory("Draw"), GlobalizedDisplayName("FillWithBkColor"), GlobalizedDescription("A boolean value that represents if the cells are going to draw tha BackGroundColor of the Table.")]
        public bool FillWithBkColor
        {
            get { return mFillWithBkColor; }
            set
            {
                if (this.mFillWithBkColor == value)
                    return;

                AddHistory("FillWithBkColor", value);
                mFillWithBkColor = value;
            }
        }

        /// <summary>
        /// The height of the object in output Device millimeters.
        /// </summary>
        [GlobalizedCategory("Misc"), GlobalizedDisplayName("AlignToViewSize"), GlobalizedDescription("Get/Set the height of the object in output Device millimeters")]
        public int AlignToViewSize
        {
            get { return this.mAlignToViewSize; }
            set
            {
                if (this.mAlignToViewSize == value)
                    return;

                AddHistory("AlignToViewSize", value);
                this.mAlignToViewSize = value;
            }
        }

        /// <summary>
        /// Get/Set the Insertion Point of the vdTable object in World Coordinative System.
        /// </summary>
        [System.ComponentModel.Editor(typeof(VectorDraw.Professional.PropertyList.vdPickPointDialog),
             typeof(System.Drawing.Design.UITypeEditor))]
        [GlobalizedCategory("Geometry"), GlobalizedDisplayName("InsertionPoint"), GlobalizedDescription("Get/Set the Insertion Point of the vdTable object in World Coordinative System.")]
        public gPoint InsertionPoint
        {
            get
            {
                if (mInsertionPoint == null)
                    mInsertionPoint = new gPoint();

                return mInsertionPoint;
            }
            set
            {
                // The getter call makes sure mInsertionPoint exists before CopyFrom below. A false
                // result from RaiseOnBeforeModify cancels the change before any history is
                // written.
                if (this.InsertionPoint.AreEqual(value))
                    return;

                if (!RaiseOnBeforeModify("InsertionPoint", value))
                    return;

                AddHistory("InsertionPoint", value);
                mInsertionPoint.CopyFrom(value);
                RaiseOnAfterModify("InsertionPoint");
            }
        }

        /// <summary>
        /// Get/Set the Rotation of the vdTable object in Radians.
        /// </summary>
        [System.ComponentModel.Editor(typeof(VectorDraw.Professional.PropertyList.getAngleUITypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [System.ComponentModel.TypeConverter(typeof(VectorDraw.Geometry.DoubleAngularConverter))]
        [GlobalizedCategory("Geometry"), GlobalizedDisplayName("Rotation"), GlobalizedDescription("Get/Set the Rotation of the vdTable object in Radians.")]
        public double Rotation
        {
            get { return mRotation; }
            set
            {
                // Angles are compared with the angular equality helper, so a value equal to the
                // current rotation within its tolerance adds no history.
                if (Globals.AreEqualAngle(Rotation, value))
                    return;

                AddHistory("Rotation", value);
                mRotation = value;
            }
        }


        /// <summary>
        /// A Color that represents the Global Text color of the cells.
        /// </summary>
        [GlobalizedCategory("Draw"), GlobalizedDisplayName("TextColor"), GlobalizedDescription("A Color that represents the Global Text color of the cells.")]
        public Color TextColor
        {
            get { return mTextColor; }
            set
            {
                // Unlike most setters here there is no equality check, so every assignment adds a
                // history entry.
                AddHistory("TextColor", value);
                mTextColor = value;
            }
        }

        /// <summary>
        /// A Color that represents the Global fill color of the cells.
        /// </summary>
        [GlobalizedCategory("Draw"), GlobalizedDisplayName("BackGroundColor"), GlobalizedDescription("A Color that represents the Global fill color of the cells.")]
        public Color BackGroundColor
        {
            get { return mBackGroundColor; }
            set
            {
                AddHistory("BackGroundColor", value);
                mBackGroundColor = value;
            }
        }

        /// <summary>
        /// The height of the text of the cells.
        /// </summary>
        [GlobalizedCategory("Draw"), GlobalizedDisplayName("TextHeight"), GlobalizedDescription("A Color that represents the Global fill color of the cells.")]
        public double TextHeight
        {
            get { return mTextHeight; }
            set
            {
                // The comparison uses mEquality, so changes smaller than 0.0000001 are ignored.
                if (Globals.AreEqual(mTextHeight, value, mEquality))
                    return;

                AddHistory("TextHeight", value);
                mTextHeight = value;
            }
        }

        /// <summary>
        /// The Width of the Cell.
        /// </summary>
        [GlobalizedCategory("Draw"), GlobalizedDisplayName("CellWidth"), GlobalizedDescription("The Width of the Cell.")]
        public double CellWidth
        {
            get
            {
                // In per-column mode the width of column mCurrentColumn is returned; with widths
                // {4,6,8} and mCurrentColumn 1 this gives 6. mCurrentColumn must be a valid index
                // into the array.
                if (mUseDifferentCells)
                    return mCellWidthsArray[mCurrentColumn];

                return mCellWidth;
            }
            set
            {
                // In per-column mode the assignment is dropped, so widths must be changed through
                // CellWidthsArray; Transformby depends on this and scales the array itself.
                if (mUseDifferentCells)
                    return;

                AddHistory("CellWidth", value);
                mCellWidth = value;
                // Recomputes the widths of horizontally merged cells from the new width.
                FixCellWidthHeightValues(true);

            }
        }

        /// <summary>
        /// The Height of the Cell.
        /// </summary>
        [GlobalizedCategory("Draw"), GlobalizedDisplayName("CellHeight"), GlobalizedDescription("The Height of the Cell.")]
        public double CellHeight
        {
            get { return mCellHeight; }
            set
            {
                AddHistory("CellHeight", value);
                mCellHeight = value;
                // Recomputes the heights of vertically merged cells from the new height.
                FixCellWidthHeightValues(false);
            }
        }

        /// <summary>
        /// Get/Set the 3D vector extrusion direction for the object.
        /// </summary>
        [GlobalizedCategory("Geometry"), GlobalizedDisplayName("ExtrusionVector"), GlobalizedDescription("Get/Set the 3D vector extrusion direction for the object.")]
        public Vector ExtrusionVector
        {
            get
            {
                if (this.mExtrusionVector == null)
                    mExtrusionVector = new Vector();
                return mExtrusionVector;
            }
            set
            {
                // The getter call creates the vector if needed, so comparing against the default
                // avoids a history entry.
                if (this.ExtrusionVector.Equals(value))
                    return;

                AddHistory("ExtrusionVector", value);
                this.ExtrusionVector.CopyFrom(value);
            }
        }

        private string m_TxtStyleName = null;

        /// <summary>
        /// The Text Style name.
        /// </summary>
        [GlobalizedCategory("Draw"), GlobalizedDisplayName("TxtStyleName"), GlobalizedDescription("The Text Style name.")]
        public string TxtStyleName
        {
            get { return m_TxtStyleName; }
            set
            {
                AddHistory("txtStyleName", value);
                m_TxtStyleName = value;
                // Clearing the cached style makes the next TxtStyle read look the new name up
                // again.
                m_VdTextStyle = null;
            }
        }

        private vdTextstyle m_VdTextStyle = null;

        /// <summary>
        /// The Text Style of the cells.
        /// </summary>
        [GlobalizedCategory("Draw"), GlobalizedDisplayName("TxtStyle"), GlobalizedDescription("The Text Style of the cells.")]
        public vdTextstyle TxtStyle
        {
            get 
            {
                // Resolution order: the cached named style, then a lookup by TxtStyleName in the
                // document's text styles, then mTxtStyle. The lookup uses Document, so a name must
                // only be set while a document is attached.
                if (m_VdTextStyle == null && !string.IsNullOrEmpty(TxtStyleName))
                   m_VdTextStyle = this.Document.TextStyles.FindName(TxtStyleName);

                return  m_VdTextStyle == null ? mTxtStyle : m_VdTextStyle;
            }
            set
            {
                // Both fields are set, so the cached named style is replaced and no lookup happens
                // until TxtStyleName is assigned again.
                AddHistory("txtStyle", value);
                mTxtStyle = value;
                m_VdTextStyle = value;
            }
        }

        /// <summary>
        /// Get the count of the Rows
        /// </summary>
        [GlobalizedCategory("Draw"), GlobalizedDisplayName("Rows"), GlobalizedDescription("Get the count of the Rows")]
        public int Rows
        {
            get { return mRows; }
        }

        /// <summary>
        /// Get the count of the Columns.
        /// </summary>
        [GlobalizedCategory("Draw"), GlobalizedDisplayName("Columns"), GlobalizedDescription("Get the count of the Columns.")]
        public int Columns
        {
            get { return mColumns; }
        }

        /// <summary>
        /// Horizontal Alignment for the texts of the cells.
        /// </summary>
        [GlobalizedCategory("Draw"), GlobalizedDisplayName("HorAlignment"), GlobalizedDescription("Horizontal Alignment for the texts of the cells.")]
        public HorizontalAlignmentConstants HorAlignment
        {
            get { return mHorAlignment; }
            set
            {
                if (mHorAlignment == value)
                    return;

                AddHistory("HorAlignment", value);
                mHorAlignment = value;
            }
        }


        /// <summary>
        /// This is a double array that holds widths of the Columns of the table.
        /// The number of the doubles must be equal to the Columns of the table.
        /// </summary>
        [GlobalizedCategory("Draw"), GlobalizedDisplayName("CellWidthsArray"), GlobalizedDescription("This is a double array that holds widths of the Columns of the table. The number of the doubles must be equal to the Columns of the table.")]
        [System.ComponentModel.Browsable(false)]
        public DoubleArray CellWidthsArray
        {
            get
            {
                if (this.mCellWidthsArray==null)
                    this.mCellWidthsArray = new DoubleArray();
                return mCellWidthsArray;
            }
            set
            {
                AddHistory("CellWidthsArray", value);
                // Stores value.Clone() instead of the caller's reference; a null value throws at
                // the Clone call.
                this.mCellWidthsArray = (DoubleArray)value.Clone();
                // Merged cell widths are recomputed at once, since per-column mode may already be
                // reading this array.
                FixCellWidthHeightValues(true);
            }
        }

        /// <summary>
        /// This is a boolean value.If this value is true then different widths are being used to draw the table.
        /// </summary>
        [GlobalizedCategory("Draw"), GlobalizedDisplayName("UseDifferentCells"), GlobalizedDescription("If this value is true then different widths are being used to draw the table.")]
        public bool UseDifferentCells
        {
            get 
            {
                // Reports false whenever the width count differs from Columns even if the flag is
                // set; for example, after a column is added to a 3-column autofitted table, Count
                // 3 no longer matches Columns 4. The CellWidth getter and the private helpers read
                // mUseDifferentCells directly and skip this check.
                if (CellWidthsArray.Count!=Columns)
                    return false;

                return this.mUseDifferentCells; 
            }
            set
            {
                // The assignment is dropped silently when the counts differ, so CellWidthsArray
                // must hold exactly Columns entries before the mode is turned on.
                if (CellWidthsArray.Count != Columns)
                    return;

                AddHistory("UseDifferentCells",value);
                this.mUseDifferentCells = value;
                FixCellWidthHeightValues(true);  
            }
        }

        public double CellMargin
        {
            get { return mCellMargin; }
            set
            {
                // No history is recorded and no cells are updated when the margin changes.
                mCellMargin = value;
            }
        }

        #endregion

        #region Functions...

        /// <summary>
        /// Builds per-column widths as the maximum cell string length down each column, with
        /// CellWidth used for cells of length 0. For example, with rows (3, 0) and (5, 2) and
        /// CellWidth 5, column 0 gets max(3,5)=5 and column 1 gets max(5,2)=5, giving {5,5}.
        /// </summary>
        public void Autofit()
        {
            double currentlLength = 0;
            int RowCounter = 0;
            int ColumnCounter = 0;
            DoubleArray tmpArray = new DoubleArray();
            foreach (vdArray<vdAlcCell> RowCells in mCells)
            {
                foreach (vdAlcCell cell in RowCells)
                {
                    // The array grows as columns are first reached, so rows of different lengths
                    // still yield one entry per column of the longest row.
                    if (tmpArray.Count <= ColumnCounter)
                        tmpArray.Add(0);

                    currentlLength=cell.GetStringLength();
                    if (currentlLength == 0)
                        currentlLength = CellWidth;

                    tmpArray[ColumnCounter] =Math.Max(currentlLength, tmpArray[ColumnCounter]);
                    ColumnCounter++;
                }
                RowCounter++;
                ColumnCounter = 0;
            }
            // The widths must be assigned before the mode is enabled, because the
            // UseDifferentCells setter ignores the change unless the count matches Columns.
            CellWidthsArray=tmpArray;
            UseDifferentCells = true;
        }

        #region Render Related Functions...
        /// <summary>
        /// Draws the object using the specified vdRender Object.
        /// </summary>
        /// <param name="render">The vdRender object that is used to draw the entity.</param>
        /// <returns>The status of the drawing.</returns>
        public override vdRender.DrawStatus Draw(vdRender render)
        {
            // A table with no cell grid reports a failed draw without touching the render.
            if (mCells == null)
                return vdRender.DrawStatus.Failed;

            vdRender.DrawStatus status = vdRender.DrawStatus.Successed;

            // When ListStart returns true the draw is taken over there, and this method returns
            // Successed at once.
            if (ListStart(render))
                return status;

            // If the base draw fails, AfterDraw and ListEnd still run so they stay paired with
            // ListStart.
            status = base.Draw(render);
            if (status != vdRender.DrawStatus.Successed)
            {
                AfterDraw(render);
                if (ListEnd(render))
                    return render.StatusDraw;

                return status;
            }

            double actualHeight = 0;
            bool returnVal = false;
            // For a fixed on-screen size the table's height in its own plane is needed; the
            // bounding box is moved into ECS by the extrusion vector and its height is measured
            // there.
            if (AlignToViewSize > 0)
            {
                Box box = new Box(BoundingBox);
                Matrix mt = new Matrix();
                mt.ApplyWCS2ECS(ExtrusionVector);
                box.TransformBy(mt);
                actualHeight = box.Height;
            }

            // The push result is kept so that PopAlignToView runs only when a push actually
            // happened.
            if (AlignToView)
                returnVal = render.PushAlignToView(vdRender.MatrixPushFlag.OnlyModelView, InsertionPoint, ExtrusionVector, AlignToViewSize, actualHeight, Rotation);

            // Cells are drawn in table-local coordinates; this matrix is popped below even when
            // drawing stops early.
            render.PushMatrix(ECSMatrix);

            foreach (vdArray<vdAlcCell> Row in mCells)
            { 
                foreach (vdAlcCell cell in Row)
                {
                    // Pending messages in the render's queue stop the draw between cells; the
                    // Stopped status breaks out of the row loop as well.
                    if (render.IsMessageQueEmpty() == false)
                    { 
                        status = vdRender.DrawStatus.Stopped;
                        break;
                    }
                    cell.Draw(render);
                }
                if (status == vdRender.DrawStatus.Stopped)
                { 
                    break;
                }
            }

            render.PopMatrix();

            if (returnVal)
                render.PopAlignToView();

            AfterDraw(render);
            if (ListEnd(render))
                return render.StatusDraw;

            return status;
        }

        /// <summary>
        /// The bounding box of the table in World Coordinate System.
        /// </summary>
        public override Box BoundingBox
        {
            get
            {
                // Computed only while the cached box is empty. It spans from the local origin to
                // the right edge of the last column at y = -Rows * CellHeight, so the table grows
                // in the negative y direction. With 3 columns of width 5 and 2 rows of height 3,
                // the corner is (10+5, -6), which gives a local box of (0,0) to (15,-6) before the
                // ECS transform.
                if (mBoundBox.IsEmpty && mCells != null)
                {
                    mBoundBox = new Box();
                    mBoundBox.AddPoint(new gPoint());
                    // Pointing the cursor at the last column makes GetCellInsertionPoint and
                    // CellWidth describe that column's start and width.
                    mCurrentColumn = mColumns - 1;
                    mBoundBox.AddPoint(new gPoint(GetCellInsertionPoint() + CellWidth, -Rows * CellHeight, 0));
                    mBoundBox.TransformBy(ECSMatrix);
                    // Marked as view-aligned when either alignment option is on, which makes
                    // Invalidate below redraw the whole document.
                    mBoundBox.AlignToView = AlignToView || AlignToViewSize > 0;
                }
                return mBoundBox;
            }
        }

        public override void Invalidate()
        {
            base.Invalidate();
            // A view-aligned box has no fixed screen extent, so the whole document is invalidated
            // with Rectangle.Empty.
            if (Document != null && BoundingBox.AlignToView)
                Document.Invalidate(Rectangle.Empty);
        }

        /// <summary>
        /// The matrix that transforms the table from its own coordinate system to the World Coordinate System.
        /// </summary>
        public override Matrix ECSMatrix
        {
            get
            {
                // Cached until cleared elsewhere. The matrix is built by rotating in the table's
                // plane first, then orienting that plane by the extrusion vector, then moving it
                // to the insertion point.
                if (mEcsMatrix != null)
                    return mEcsMatrix;

                mEcsMatrix = new Matrix();
                mEcsMatrix.RotateZMatrix(Rotation);
                mEcsMatrix.ApplyECS2WCS(ExtrusionVector);
                mEcsMatrix.TranslateMatrix(InsertionPoint.x, InsertionPoint.y, InsertionPoint.z);
                return mEcsMatrix;
            }
        }
        #endregion

        #region Virtual Functions
        public override vdEntities Explode()
        {
            // Without a document nothing is exploded and null is returned.
            if (Document==null)
                return null;

            vdEntities entities = new vdEntities();
            entities.SetUnRegisterDocument(Document);

            foreach (vdArray<vdAlcCell> Row in mCells)
            {  
                foreach (vdAlcCell cell in Row)
                {
                    // Cells that produce no entities are skipped; all others have their figures
                    // gathered into one collection tied to this document.
                    vdEntities entits = cell.Explode();
                    if (entits == null)
                        continue;

                    foreach (vdFigure entit in entits)
                    {
                        entities.AddItem(entit);
                    }
                }
            }
            return entities;
        }

        public override gPoints GetGripPoints()
        {
            // The cached list holds one grip, the local origin, which the ECS transform turns into
            // the insertion point.
            if (mGipPoints != null)
                return mGipPoints;

            mGipPoints = new gPoints();
            gPoint point = new gPoint();
            mGipPoints.Add(point);
            this.ECSMatrix.Transform(mGipPoints);

            return mGipPoints;
        }

        /// <summary>
        /// Response of vdTable when switch to a different Document.
        /// <para>
        /// Occurs for both the object the vdDocument.AddItem method 
        /// and for the vdDocument.Selected property (in a two step process, first calling unselect, then select).
        /// </para>
        /// <para>
        /// The object gets the textstyle of the Documment..
        /// </para>
        /// </summary>
        /// <param name="document">The selected document.</param>
        protected override void OnDocumentSelected(vdDocument document)
        {
            base.OnDocumentSelected(document);
            // Each time a document is selected the fallback style is reset to that document's
            // active text style, and the table, cell and cell-ID types are added to its Activator.
            mTxtStyle = document.ActiveTextStyle;
            document.Activator.AddType(typeof(vdAlcTable));
            document.Activator.AddType(typeof(vdAlcCell));
            document.Activator.AddType(typeof(TableCellID));
            if (mCells != null)
            {
                foreach (vdArray<vdAlcCell> Rows in mCells)
                {
                    foreach (vdAlcCell cell in Rows)
                    {
                        // Each cell is attached to the new document and registered with it,
                        // including cells hidden by merges.
                        cell.SetUnRegisterDocument(document);
                        cell.Register();
                    }
                }
            }
        }

        public override void GetTableDependecies(vdTableDependeciesArgs args)
        {
            base.GetTableDependecies(args);
            // Stops at once when the searched object is already found or this table is deleted;
            // otherwise the text style, its own dependencies, then every cell are reported.
            if (args.IsObjectFound)
                return;

            if (Deleted)
                return;

            args.AddItem(TxtStyle);

            if (TxtStyle != null)
                TxtStyle.GetTableDependecies(args);

            if (mCells != null)
            {
                foreach (vdArray<vdAlcCell> Row in mCells)
                {
                    foreach (vdAlcCell cell in Row)
                    {
                        cell.GetTableDependecies(args);
                    }
                }
            }
        }

        public override void Update()
        {
            base.Update();
            // Base update runs first; each cell is then updated, with none skipped for visibility.
            if (this.mCells == null)
                return;

            foreach (vdArray<vdAlcCell> Rows in mCells)
            {
                foreach (vdAlcCell cell in Rows)
                {
                    cell.Update();
                }
            }
        }

        public override void Transformby(Matrix mat)
        {
            // An identity matrix changes nothing, so it returns before any history is written.
            if (mat.IsUnitMatrix())
                return;

            // Scales and rotation are read from the product of the current ECS matrix and the
            // transform, so Zangle is the table's new absolute rotation, not an increment.
            Matrix tmpMat = ECSMatrix * mat;
            MatrixProperties matProperties = tmpMat.Properties;

            // Only the insertion point is moved by mat itself; widths, heights and rotation are
            // derived from the product matrix.
            InsertionPoint = mat.Transform(InsertionPoint);

            // In per-column mode this assignment is ignored by the setter, and the loop below
            // scales the array instead.
            CellWidth = CellWidth * matProperties.Scales.x;
            CellHeight = CellHeight * matProperties.Scales.y;

            if (this.UseDifferentCells)
            {
                for (int i = 0; i < CellWidthsArray.Count; i++)
                {
                    // Scaling each entry in place, e.g. widths {4,6} with x scale 2 become {8,12}.
                    // Writing by index skips the property setter, so merged widths are recomputed
                    // explicitly after the loop.
                    this.CellWidthsArray[i]=this.CellWidthsArray[i] * matProperties.Scales.x;
                }
                FixCellWidthHeightValues(true);
            }

            // Text is scaled by the absolute y scale only when that scale is not 1, so a mirror in
            // y does not make the height negative.
            if (!Globals.AreEqual(matProperties.Scales.y, 1.0, Globals.DefaultScaleEquality))
                TextHeight = TextHeight * Math.Abs(matProperties.Scales.y);

            Rotation = matProperties.Zangle;

            base.Transformby(mat);
        }

        public override void MatchProperties(vdPrimary _from, vdDocument thisdocument)
        {
            base.MatchProperties(_from, thisdocument);

            // When the source is not a table, only the base properties are copied.
            vdAlcTable _vdTable = _from as vdAlcTable;
            if (_vdTable == null)
                return;

            // A source in another document has its style copied into this document's styles;
            // otherwise the same style object is shared, and a null source style leaves the
            // current one unchanged.
            if (Document != null && Document != _vdTable.Document)
            {
                TxtStyle = Document.TextStyles.InsertCopyOf(_vdTable.TxtStyle);
            }
            else if (_vdTable.TxtStyle != null)
            {
                TxtStyle = _vdTable.TxtStyle;
            }

            // Each size setter recomputes the merged cells already in this table.
            this.CellHeight = _vdTable.CellHeight;
            this.CellWidth = _vdTable.CellWidth;
            this.TextHeight = _vdTable.TextHeight;
            this.BackGroundColor = _vdTable.BackGroundColor;
            this.TextColor = _vdTable.TextColor;

            this.Rotation = _vdTable.Rotation;
            this.AlignToView = _vdTable.AlignToView;
            this.AlignToViewSize = _vdTable.AlignToViewSize;

            this.ExtrusionVector = _vdTable.ExtrusionVector;
            this.InsertionPoint = _vdTable.InsertionPoint;

            // Cloned rows are appended to the existing grid rather than replacing it. mRows is
            // incremented once per row, mColumns ends as the last row's count, and each clone is
            // bound to this document and owned by this table.
            foreach (vdArray<vdAlcCell> row in _vdTable.mCells)
            {
                vdArray<vdAlcCell> tmp = new vdArray<vdAlcCell>(row.Count);

                foreach (vdAlcCell cell in row)
                {
                    vdAlcCell newCell = cell.Clone(Document) as vdAlcCell;
                    newCell.TableOwner = this;
                    tmp.AddItem(newCell);
                }

                mCells.AddItem(tmp);
                mRows++;
                mColumns = tmp.Count;
            }

            if (_vdTable.CellWidthsArray.Count != 0)
            {
                // Widths are appended to any existing entries with AddRange.
                this.CellWidthsArray.AddRange(_vdTable.CellWidthsArray);
                FixCellWidthHeightValues(true);
            }

            // Set last, because the setter only takes effect once CellWidthsArray.Count equals
            // Columns.
            UseDifferentCells = _vdTable.UseDifferentCells;
        }

        #endregion

        #region vdSerialize functions...

        /// <summary>
        /// A function that serializes the state of this object.
        /// </summary>
        /// <param name="serializer">The serializer that writes the object.</param>
        public override void Serialize(Serializer serializer)
        {
            // Optional fields are written only when they differ from a default; fields that are
            // skipped keep their field-initializer values when the table is read back.
            base.Serialize(serializer);

            if (mExtrusionVector != null && !mExtrusionVector.Is001())
                serializer.Serialize(mExtrusionVector, "ExtrusionVector");

            serializer.Serialize(mInsertionPoint, "InsertionPoint");

            if (mRotation != 0 )
                serializer.Serialize(mRotation, "Rotation");

            serializer.Serialize(mColumns,"Columns");
            serializer.Serialize(mRows, "Rows");

            // Writes the resolved style from the property, which may be the named style or the
            // fallback.
            serializer.Serialize(this.TxtStyle, "TxtStyle");
            if (!string.IsNullOrEmpty(m_TxtStyleName))
                serializer.Serialize(this.TxtStyleName, "TxtStyleName");

            if (mCellHeight != 0)
                serializer.Serialize(mCellHeight, "CellHeight");

            if (mCellWidth != 0)
                serializer.Serialize(mCellWidth, "CellWidth");

            if (mTextHeight != 0)
                serializer.Serialize(mTextHeight, "TextHeight");

            serializer.Serialize(mBackGroundColor, "BackGroundColor");

            serializer.Serialize(mFillWithBkColor, "FillWithBkColor");

            if (this.TextColor != Color.Empty)
                serializer.Serialize(mTextColor, "TextColor");

            if (mAlignToView)
                serializer.Serialize(mAlignToView, "AlignToView");

            if (mAlignToViewSize > 0)
                serializer.Serialize(mAlignToViewSize, "AlignToViewSize");

            if (mUseDifferentCells)
                serializer.Serialize(this.UseDifferentCells, "UseDifferentCells");

            // The array field is written only when it has entries; reading the property first
            // makes sure it exists.
            if (this.CellWidthsArray.Count!=0)
                serializer.Serialize(this.mCellWidthsArray, "CellWidthsArray");

            #region Table Data Serialization
            // Each row is written as a "_Count" entry followed by its cells as "_item" entries,
            // and DeSerialize depends on this order to rebuild the rows.
            foreach (vdArray<vdAlcCell> row in mCells)
            {
                serializer.Serialize(row.Count, "_Count");
                foreach (vdAlcCell cell in row)
                {
                    serializer.Serialize(cell, "_item");
                }
            }
            #endregion
        }
        /// <summary>
        /// A function that responds to the vdSerialize class when reconstructing an object.
        /// </summary>
        /// <param name="deserializer">The deserializer that reads the object.</param>
        /// <param name="fieldname">The name of the field being read.</param>
        /// <param name="value">The value of the field.</param>
        /// <returns>True if the field was handled.</returns>
        public override bool DeSerialize(DeSerializer deserializer, string fieldname, object value)
        {
            // The base class gets the first chance at each field.
            if (base.DeSerialize(deserializer, fieldname, value))
                return true;

            // Values are assigned straight to the fields, bypassing the setters, so loading writes
            // no history and recomputes no merged sizes.
            if (fieldname == "ExtrusionVector")
                mExtrusionVector = (Vector)value;
            else if (fieldname == "InsertionPoint")
                mInsertionPoint = (gPoint)value;
            else if (fieldname == "Rotation")
                mRotation = (double)value;
            else if (fieldname == "Columns")
                mColumns = (int)value;
            else if (fieldname == "Rows")
                mRows = (int)value;
            else if (fieldname == "TxtStyle")
                mTxtStyle = (vdTextstyle)value;
            else if (fieldname == "TxtStyleName")
                m_TxtStyleName = (string)value;
            else if (fieldname == "CellHeight")
                mCellHeight = (double)value;
            else if (fieldname == "CellWidth")
                mCellWidth = (double)value;
            else if (fieldname == "TextHeight")
                mTextHeight = (double)value;
            else if (fieldname == "BackGroundColor")
                mBackGroundColor = (Color)value;
            else if (fieldname == "FillWithBkColor")
                mFillWithBkColor = (bool)value;
            else if (fieldname == "TextColor")
                mTextColor = (Color)value;
            else if (fieldname == "AlignToView")
                mAlignToView = (bool)value;
            else if (fieldname == "AlignToViewSize")
                mAlignToViewSize = (int)value;
            else if (fieldname == "UseDifferentCells")
                this.mUseDifferentCells=(bool)value;
            else if (fieldname == "CellWidthsArray")
                this.mCellWidthsArray=(DoubleArray)value;

            #region Table Data Serialization
            if (fieldname == "_Count")
            {
                // A "_Count" entry opens a new empty row with its capacity set to that count.
                mCells.AddItem(new vdArray<vdAlcCell>((int)value));
            }
            else if (fieldname == "_item" && value != null)
            {
                vdAlcCell cell = (vdAlcCell)value;
                if (cell != null)
                {
                    // Each loaded cell is owned by this table and appended to the row most
                    // recently opened by "_Count".
                    cell.TableOwner = this;
                    mCells[mCells.Count - 1].AddItem(cell);
                }

            }
            #endregion
            else return false;

            return true;
        }
        #endregion

        /// <summary>
        /// Recalculates cell width/height values for each cell in the table.
        /// </summary>
        private void FixCellWidthHeightValues(bool WidthFix) 
        {
            // Only merged cells are changed. Horizontally merged cells (isMerged of 1 or more) get
            // new widths when WidthFix is true, and vertically merged cells (negative isMerged)
            // get new heights when it is false.
            if (mCells == null)
                return;

            if (WidthFix)
            {
                if (mUseDifferentCells)
                {
                    foreach (vdArray<vdAlcCell> Row in mCells)
                    {
                        foreach (vdAlcCell cell in Row)
                        {
                            double neWidth = 0;

                            if (cell.isMerged < 1)
                                continue;

                            // A cell that spans isMerged+1 columns gets the sum of those column
                            // widths; with widths {4,6,8}, a cell in column 0 with isMerged 2 gets
                            // 4+6+8=18. Column + isMerged must stay within the array.
                            for (int i = 0; i < cell.isMerged + 1; i++)
                            {
                                neWidth += mCellWidthsArray[cell.CellID.Column + i];
                            }
                            cell.CellWidth = neWidth;
                        }
                    }
                }
                else
                {
                    foreach (vdArray<vdAlcCell> Row in mCells)
                    {
                        foreach (vdAlcCell cell in Row)
                        {
                            if (cell.isMerged < 1)
                                continue;

                            // The cursor is set before CellWidth is read, so the getter is
                            // positioned on this cell's column.
                            mCurrentColumn = cell.CellID.Column;
                            // With a uniform width of 5, a cell with isMerged 2 spans 3 columns
                            // and becomes 15 wide.
                            cell.CellWidth = (cell.isMerged + 1) * CellWidth;
                        }
                    }
                }
            }
            else
            { 
                foreach (vdArray<vdAlcCell> Row in mCells)
                {
                    foreach (vdAlcCell cell in Row)
                    {
                        if (cell.isMerged >= 0)
                            continue;

                        mCurrentColumn = cell.CellID.Column;
                        // A cell with isMerged -2 spans 3 rows, so with CellHeight 3 it becomes 9
                        // high.
                        cell.CellHeight = (Math.Abs(cell.isMerged) + 1) * CellHeight;
                    }
                }
            }

        }

        /// <summary>
        /// Returns the insertion point of the current cell column.
        /// </summary>
        /// <returns>The horizontal offset of the current column.</returns>
        internal double GetCellInsertionPoint()
        {
            // In per-column mode the widths of all columns before mCurrentColumn are summed; with
            // {4,6,8} and column 2 this gives 10. A cursor past the last entry yields the full
            // width.
            if (this.mUseDifferentCells)
            {
                double tmpPoint = 0;
                int counter = 0;
                foreach (double Width in mCellWidthsArray)
                {
                    if (counter == mCurrentColumn)
                        break;

                    tmpPoint += Width;
                    counter++;
                }
                return tmpPoint;
            }
            else 
            {
                // With a uniform width the offset is just column times width, e.g. column 3 at
                // width 5 gives 15.
                return mCurrentColumn * CellWidth;
            }
        }

        /// <summary>
        /// Adds a cell to the table.
        /// </summary>
        /// <param name="CellRow">A row that the cell is going to be added.</param>
        /// <param name="text">The text of the cell</param>
        /// <param name="row">The row that the cell is going to be added.</param>
        /// <param name="column">The column that the cell is going to be added.</param>
        private void AddCell(vdArray<vdAlcCell> CellRow, string text, int row, int column)
        { 
            // The new cell takes its properties from this table, then its row and column ID and
            // its owner.
            vdAlcCell cell = new vdAlcCell(Document);
            cell.MatchProperties(this, Document);
            cell.CellID = new TableCellID(row, column);
            cell.TableOwner = this;
            // Text of the form "@n" marks a filled cell: -1 clears the background, 0 to 254 take a
            // palette colour, and any other number keeps the cell's current colour. A null text
            // throws here.
            if (text.StartsWith("@"))
            {
                try
                {
                    // Set before parsing, so the cell stays filled even when the parse fails and
                    // the text is kept.
                    cell.IsFilled = true;
                    int index = int.Parse(text.Substring(1, text.Length - 1));
                    if (index == -1)
                    {
                        cell.BackGroundColor = System.Drawing.Color.Empty;
                    }
                    else if (index >= 0 && index < 255)
                    {
                        cell.BackGroundColor=Document.Palette[index].AsSystemColor();
                    }
                }
                catch
                {
                    // Text after "@" that is not an integer, such as "@abc", makes int.Parse
                    // throw; the whole string, "@" included, becomes the cell text.
                    cell.TextString = text;
                }
            }
            else
            {
                cell.TextString = text;
            }
            CellRow.AddItem(cell);
        }

        /// <summary>
        /// Merges cell2 with cell1 only on a horizontal plane.
        /// </summary>
        /// <param name="cell1">The first cell that holds information.</param>
        /// <param name="cell2">The second cell that holds information.</param>
        private bool MergeRowCells(vdAlcCell cell1, vdAlcCell cell2)
        {
            // Both cells must be non-null, in the same row and owned by this table. The first cell
            // must not already be merged vertically and the second must still be visible; column
            // adjacency is not checked here.
            if (cell1 == null || cell2 == null)
                return false;

            if (cell1.CellID.Row != cell2.CellID.Row)
                return false;

            if (!cell1.TableOwner.Equals(this))
                return false;

            if (!cell2.TableOwner.Equals(this))
                return false;

            if (cell1.isMerged < 0)
                return false;

            if (!cell2.isCellVisible)
                return false;

            cell1.isMerged++;
            cell2.isCellVisible = false;
            // Pointing the cursor at the absorbed cell's column makes CellWidth return that
            // column's width in per-column mode, so the merged cell grows by exactly the width it
            // takes over.
            mCurrentColumn = cell2.CellID.Column;
            double addedWidth = CellWidth;
            cell1.CellWidth += addedWidth;
            return true;
        }

        /// <summary>
        /// Merges cell2 with cell1 only on a vertical plane.
        /// </summary>
        /// <param name="cell1">The first cell that holds information.</param>
        /// <param name="cell2">The second cell that holds information.</param>
        private bool MergeColumnCells(vdAlcCell cell1, vdAlcCell cell2)
        {
            // The mirror of MergeRowCells for one column: cell1 must not be merged horizontally,
            // and a vertical merge is counted by decrementing isMerged.
            if (cell1 == null || cell2 == null)
                return false;

            if (cell1.CellID.Column != cell2.CellID.Column)
                return false;

            if (!cell1.TableOwner.Equals(this))
                return false;

            if (!cell2.TableOwner.Equals(this))
                return false;

            if (cell1.isMerged > 0)
                return false;

            if (!cell2.isCellVisible)
                return false;

            cell1.isMerged--;
            cell2.isCellVisible = false;
            // Grows by the absorbed cell's own height, not by the table's CellHeight.
            cell1.CellHeight += cell2.CellHeight;
            return true;
        }

        /// <summary>
        /// Adds a row with cells to the table.
        /// </summary>
        /// <param name="items">The array of items that hold the text of the cell.</param>
        public bool AddRow(StringArray items)
        {
            // The first row fixes the column count; any later row with a different count is
            // rejected and nothing changes.
            if (mCells == null)
                return false;

            int ItemsCount = items.Count;

            if (mColumns != 0)
            {
                if (mColumns != ItemsCount)
                {
                    return false;
                }
            }

            // The new row's index is mRows - 1 once it has been counted, e.g. 0 for the first row.
            mRows++;    //Add the Row
            mColumns = ItemsCount;

            vdArray<vdAlcCell> CellRow = new vdArray<vdAlcCell>(ItemsCount);

            for (int j = 0; j < ItemsCount; j++)
            {
                AddCell(CellRow, items[j], mRows - 1, j);
            }

            mCells.AddItem(CellRow);
            return true;
        }

        /// <summary>
        /// Adds a column in the current table.
        /// </summary>
        /// <param name="items">The array of items that hold the text of the cell.</param>
        public bool AddColumn(StringArray items)
        {
            if (mCells == null)
                return false;

            int ItemsCount = items.Count;

            // On an empty table each item starts its own row, so a column of three items creates
            // three one-cell rows.
            if (mRows == 0)
            {
                mRows = ItemsCount;
                mColumns++;

                for (int j = 0; j < ItemsCount; j++)
                {
                    vdArray<vdAlcCell> cellrow = new vdArray<vdAlcCell>();
                    AddCell(cellrow, items[j], j, mColumns - 1);
                    mCells.AddItem(cellrow);
                }
                return true;
            }
            else if (mRows == ItemsCount)
            {
                // Each item is appended to the existing row with the same index, all as the new
                // last column.
                mRows = ItemsCount;
                mColumns++;

                for (int j = 0; j < ItemsCount; j++)
                {
                    vdArray<vdAlcCell> cellrow = mCells[j];
                    AddCell(cellrow, items[j], j, mColumns - 1);
                }
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Returns the cell of the desired row and column (Start from 0).
        /// </summary>
        /// <param name="row">Row</param>
        /// <param name="column">Column</param>
        public vdAlcCell GetCell(int row, int column)
        {
            // Only the upper bounds are checked; a row or column beyond the grid returns null.
            if (row > mCells.Count - 1)
                return null;

            vdArray<vdAlcCell> items = mCells[row];

            if (column > items.Count - 1)
                return null;

            return items[column];
        }

        /// <summary>
        /// Merges cells separated from same vdTableCell class with the owner of the cell.The cell owner must be the "this" vdTable object.
        /// </summary>
        public bool Merge(vdAlcCell cell, int HowMany, bool RowMerge)
        {
            if (cell == null)
                return false;

            if (cell.TableOwner == null || cell.TableOwner.Document == null)
                return false;

            int cellRow = cell.CellID.Row;
            int cellColumns = cell.CellID.Column;

            if (RowMerge)
            {
                // The whole merge must fit inside the row; with 4 columns, a cell in column 1 can
                // absorb 2 cells (1+2 < 4) but not 3.
                if (Columns <= cellColumns + HowMany)
                    return false;

                // All steps are grouped as one "Merge" undo entry. A failed step does not stop the
                // loop: the result is false, but the steps that succeeded are kept.
                cell.TableOwner.Document.UndoHistory.StoreUndoGroup(true, "Merge");
                vdArray<vdAlcCell> Items = mCells[cellRow];
                bool value = true;

                // With HowMany 0 the loop does nothing and the method returns true.
                for (int i = 1; i <= HowMany; i++)
                {
                    vdAlcCell tmpCell = Items[cellColumns + i];
                    bool ret = MergeRowCells(cell, tmpCell);
                    if (!ret)
                        value=false;
                }

                cell.TableOwner.Document.UndoHistory.StoreUndoGroup(false);
                return value;
            }
            else
            {
                // The same bound applies to rows, e.g. with 5 rows a cell in row 2 can absorb at
                // most 2 cells below it.
                if (Rows <= cellRow+HowMany)
                    return false;

                cell.TableOwner.Document.UndoHistory.StoreUndoGroup(true, "Merge");

                bool ret=true;
                for (int i = 1; i <= HowMany; i++)
                {
                    vdAlcCell neCell = GetCell(cellRow + i, cellColumns);
                    bool retVal=MergeColumnCells(cell, neCell);
                    if (retVal == false)
                        ret = false;
                }

                cell.TableOwner.Document.UndoHistory.StoreUndoGroup(false);
                return ret;
            }
        }

        /// <summary>
        /// UnMerges the cells in one call.
        /// </summary>
        /// <param name="cell">vdTableCell class.</param>
        public bool UnMerge(vdAlcCell cell)
        {
            if (cell == null)
                return false;

            if (cell.TableOwner == null || cell.TableOwner.Document == null)
                return false;

            if (!cell.TableOwner.Equals(this))
                return false;

            // The sign of the merge count selects the direction: positive for cells to the right,
            // negative for cells below, and zero means nothing to undo.
            if (cell.misMerged == 0)
                return false;

            if (cell.misMerged > 0)
            {
                int num = cell.isMerged;

                vdArray<vdAlcCell> Items = mCells[cell.CellID.Row];

                // The bounds check runs before the undo group opens, so a merge that runs past the
                // row returns false with no history.
                if (Items.Count <= cell.CellID.Column + num)
                    return false;

                cell.TableOwner.Document.UndoHistory.StoreUndoGroup(true, "unMerge");
                cell.isMerged = 0;
                // The merged size is reset to 0 and the absorbed cells to the right are made
                // visible again.
                cell.CellWidth = 0;
                for (int i = cell.CellID.Column + 1; i <= cell.CellID.Column + num; i++)
                {
                    vdAlcCell tmpcell = Items[i];
                    tmpcell.isCellVisible = true;
                }
                cell.TableOwner.Document.UndoHistory.StoreUndoGroup(false);
            }
            else
            {
                int num = Math.Abs(cell.isMerged);
                if (mCells.Count <= cell.CellID.Row + num)
                    return false;

                cell.TableOwner.Document.UndoHistory.StoreUndoGroup(true, "unMerge");
                cell.isMerged = 0;
                // The merged height is reset to 0 and the cells absorbed below in the same column
                // are made visible again.
                cell.CellHeight = 0;
                for (int i = cell.CellID.Row + 1; i <= cell.CellID.Row + num; i++)
                {
                    vdArray<vdAlcCell> Items = mCells[i];
                    vdAlcCell tmpcell = Items[cell.CellID.Column];
                    tmpcell.isCellVisible = true;
                }
                cell.TableOwner.Document.UndoHistory.StoreUndoGroup(false);
            }
            return true;
        }

        /// <summary>
        /// UnMerges all cells.
        /// </summary>
        public bool UnMergeAll()
        {
            if (mCells == null)
                return false;

            if (Document == null)
                return false;

            // Every UnMerge call is nested in a single "unMerge" undo group, so one undo restores
            // all merges.
            Document.UndoHistory.StoreUndoGroup(true, "unMerge");

            foreach (vdArray<vdAlcCell> CellArrays in mCells)
            {
                foreach (vdAlcCell cell in CellArrays)
                {
                    // Each merged cell is unmerged without checking the result; the method returns
                    // true even when some UnMerge calls fail.
                    if (cell.isMerged != 0)
                        UnMerge(cell);
                }
            }

            Document.UndoHistory.StoreUndoGroup(false);
            return true;
        }
        #endregion
    }
}
