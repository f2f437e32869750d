/*
 * Edits a single library shape and saves it. The shape is a four-table DataSet (shape row,
 * parameters, formulae, and links between the shape and structural elements), loaded for one id;
 * the parameters and formulae tables bind directly to two grids. A third grid shows a checklist
 * built from the library's structural elements. m_ShapeDs is the shared state that every table
 * accessor reads, and the accessors return null until Init loads it. Formulae are shown in view
 * form and turned back into stored form only inside CheckFormulae, so DoChecks has to run before
 * DoSave. DoSave writes the drawing, rebuilds the thumbnail and side count, syncs the link rows
 * and saves the whole DataSet.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using ObroRel.Properties;
using EvalExp;
using ILVSLib;
using RsrcMngr;
using VectorDraw.Actions;
using VectorDraw.Geometry;
using VectorDraw.Professional.Actions;
using VectorDraw.Professional.Components;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.VdFramedControl;
using DevExpress.XtraTab;

namespace ObroRel
{
	public class LibShapeCtrl : ilUserControl
    {
        /// <summary>
        /// Tables are read by position: 0 shape, 1 parameters, 2 formulae, 3
        /// shape-to-structural-element links.
        /// </summary>
        private DataSet m_ShapeDs = null;
        /// <summary>
        /// Set by Init to the loaded id, or to a newly generated one when no shape was found;
        /// DoSave returns it.
        /// </summary>
        private Guid m_ShapeId;
        private PanelControl panelControl2;
        private TextEdit teCode;
        private LabelControl lblCode;
        private LabelControl lblDescription;
        private XtraTabControl xtraTabControl1;
        /// <summary>
        /// Holds one entry per library structural element; UsedIn starts from the link table and,
        /// after checkbox edits, is written back to it in DoSave.
        /// </summary>
        public BindingList<ShapesInStrctrlElmnts> m_ShapesInStrctrlElmnts { get; set; }

        private DataTable Shape
        {
            get { return  m_ShapeDs == null ? null : m_ShapeDs.Tables[0]; }
        }
        public DataTable ShapeParams
        {
            get { return m_ShapeDs == null ? null : m_ShapeDs.Tables[1]; }
        }
        private DataTable ShapeFormulae
        {
            get { return m_ShapeDs == null ? null : m_ShapeDs.Tables[2]; }
        }
        private DataTable ShapesInStrctrlElmnts
        {
            get { return m_ShapeDs == null ? null : m_ShapeDs.Tables[3]; }
        }
        /// <summary>
        /// Rows[0] throws on an empty table; Init adds a row when the load returns none, so after
        /// Init there is always a row.
        /// </summary>
        private DataRow ShapeDr
        {
            get { return Shape == null ? null : Shape.Rows[0]; }
        }
        public Guid ShapeId
        {
            // Parses the ShpId cell's text, so it equals m_ShapeId once Init has run; returns
            // Guid.Empty before any load.
            get { return ShapeDr == null ? Guid.Empty : new Guid(ShapeDr["ShpId"].ToString());}
        }
        private XtraTabPage xtpCalculations;
        private SplitContainerControl sccShapeCtrl;
        private GroupControl gcParameters;
        private GridControl xgParams;
        private GridView xgvParams;
        private GridColumn gcSPCode;
        private GridColumn gcSPType;
        private GridColumn gcSPDefaultValue;
        private GridColumn gcSPShpId;
        private GridColumn gcSPId;
        private GroupControl gcCalculations;
        private GridControl xgFuncs;
        private GridView xgvFuncs;
        private GridColumn gcSFCode;
        private GridColumn gcDescr;
        private GridColumn gcSFFormula;
        private GridColumn gcSFShpId;
        private GridColumn gcSFId;
        private XtraTabPage xtpStructuralElmnts;
        private GridControl xgStrctrlElmnts;
        private GridView xgvStrctrlElmnts;
        private GridColumn gcSEDescr;
        private GridColumn gcSEId;
        private GridColumn gcUsedIn;
        private RepositoryItemCheckEdit riUsedIn;
        private IContainer components = null;
        public TextEdit teDescr;


		public LibShapeCtrl()
		{
			InitializeComponent();
		}

        /// <summary>
        /// Hides the id columns from column customization, then loads the shape.
        /// </summary>
        public void Prepare(Guid shapeId)
        {
            ilLIB.SetupGridColumns(xgvFuncs);
            ilLIB.SetupGridColumns(xgvParams);
            gcSFShpId.OptionsColumn.ShowInCustomizationForm = false;
            gcSFId.OptionsColumn.ShowInCustomizationForm = false;
            gcSPId.OptionsColumn.ShowInCustomizationForm = false;
            gcSPShpId.OptionsColumn.ShowInCustomizationForm = false;
            gcSEId.OptionsColumn.ShowInCustomizationForm = false;
            m_ShapeId = shapeId;
            Init(shapeId);
		}

        private void Init(Guid shapeId)
        {
			List<Guid> shapeTypes = new List<Guid>(); ;
			shapeTypes.Add(shapeId);
            m_ShapeDs = Utilities.exnServices.ExnAppServices.Lib.LoadShapes(shapeTypes);

            // No stored shape: build a blank row with a new id and an empty white-background
            // drawing serialised into ShpFigure, so LoadDrawing always finds bytes to read.
            if (Shape.Rows.Count == 0)
            {
                teDescr.Text = "";
                teCode.Text = "";
                // New parameter and formula rows take this id through ShapeId in their InitNewRow
                // handlers.
                m_ShapeId = Guid.NewGuid();
                DataRow dr = Shape.NewRow();
                dr["ShpId"] = m_ShapeId;
                dr["ShpCode"] = "";
                dr["ShpDescr"] = "";
                dr["ShpSidesNo"] = 0;

                vdDocument doc = new vdDocumentComponent().Document;
                doc.Palette.Background = System.Drawing.Color.White;
                Drawings drwBl = new Drawings(null, Guid.Empty);
                drwBl.DocToDataRow(doc, dr, "ShpFigure");
                Shape.Rows.Add(dr);
            }
            else
                m_ShapeId = shapeId;

            teDescr.Text = ShapeDr["ShpDescr"].ToString();
            teCode.Text = ShapeDr["ShpCode"].ToString();

			ilUIUtils.AssignDataSource(xgParams, ShapeParams);

			// Stored formulae are turned into view form for editing; null cells are skipped.
			// CheckFormulae converts them back.
			foreach (DataRow row in ShapeFormulae.Rows)
			{
				if (row["SFFormula"] == DBNull.Value) continue;
				row["SFFormula"] = ilLIB.Func2View(row["SFFormula"].ToString());
			}

			ilUIUtils.AssignDataSource(xgFuncs, ShapeFormulae);

			// With these navigator buttons hidden, rows are added through the new-item row placed
			// at the bottom by the designer.
			xgParams.EmbeddedNavigator.Buttons.Append.Visible = false;
			xgParams.EmbeddedNavigator.Buttons.Edit.Visible = false;
			xgParams.EmbeddedNavigator.Buttons.CancelEdit.Visible = false;
			xgParams.EmbeddedNavigator.Buttons.EndEdit.Visible = false;
			xgvParams.ValidateRow += xgvParams_ValidateRow;
			xgvParams.InvalidRowException += xgvParams_InvalidRowException;
			xgvParams.InitNewRow += xgvParams_InitNewRow;

			// Lookup editor for SPType with ids 0 to 3; DropDownRows equals the item count, so all
			// four show without scrolling.
			List<ShapeParamTypes> pTypes = new List<ShapeParamTypes>();
			pTypes.Add(new ShapeParamTypes() { Id = 0, Descr = "Number" });
			pTypes.Add(new ShapeParamTypes() { Id = 1, Descr = "Count" });
			pTypes.Add(new ShapeParamTypes() { Id = 2, Descr = "Length" });
			pTypes.Add(new ShapeParamTypes() { Id = 3, Descr = "Area" });
			RepositoryItemLookUpEdit ri = ilLIB.CreateLookupRepositoryItem(pTypes, "Id", "Descr", new string[] { "Descr" });
			ri.ShowHeader = false;
			ri.ShowFooter = false;
			ri.DropDownRows = pTypes.Count;
			ri.PopupFormMinSize = new Size(50, 0);
			// Registered in the grid's repository first, and the column then takes the registered
			// instance.
			var rriIdx = xgParams.RepositoryItems.Add(ri);
			gcSPType.ColumnEdit = xgParams.RepositoryItems[rriIdx];

			xgFuncs.EmbeddedNavigator.Buttons.Append.Visible = false;
			xgFuncs.EmbeddedNavigator.Buttons.Edit.Visible = false;
			xgFuncs.EmbeddedNavigator.Buttons.CancelEdit.Visible = false;
			xgFuncs.EmbeddedNavigator.Buttons.EndEdit.Visible = false;
			xgvFuncs.ValidateRow += xgvFuncs_ValidateRow;
			// The formulae grid reuses the parameters grid's error handler, so both show the same
			// MissingData message.
			xgvFuncs.InvalidRowException += xgvParams_InvalidRowException;
			xgvFuncs.InitNewRow += xgvFuncs_InitNewRow;

            // Used in
            m_ShapesInStrctrlElmnts = new BindingList<ObroRel.ShapesInStrctrlElmnts>();
            foreach (DataRow drSE in Utilities.exnServices.ExnAppServices.Lib.StrctrlElmnts.Rows)
            {
                var SEId = new Guid(drSE["SEId"].ToString());
                // UsedIn is true only when exactly one link row matches the element's id.
                var drsSIS = ShapesInStrctrlElmnts.Select(string.Format("SEId = '{0}'", SEId));
                ShapesInStrctrlElmnts ses = new ShapesInStrctrlElmnts()
                {
                    SEId = SEId,
                    SEDescr = drSE["SEDescr"].ToString(),
                    UsedIn = (drsSIS.Length == 1),
                };
                m_ShapesInStrctrlElmnts.Add(ses);

            }
            ilUIUtils.AssignDataSource(xgStrctrlElmnts, m_ShapesInStrctrlElmnts);

			// The type column is hidden, but its editor stays assigned and new rows still get type
			// 0.
			gcSPType.Visible = false;
		}
       
        /// <summary>
        /// Final grid adjustments after all other grid preparations.
        /// </summary>
        public void PrepareGrids()
		{
			// Applied last, so it runs after the data sources and ilLIB column setup are in place;
			// MoveFirst then focuses the first sorted row.
			gcSPCode.SortOrder = ColumnSortOrder.Ascending;
			gcSFCode.SortOrder = ColumnSortOrder.Ascending;
			gcSEDescr.SortOrder = ColumnSortOrder.Ascending;
			xgvParams.MoveFirst();
			xgvFuncs.MoveFirst();
            xgvStrctrlElmnts.MoveFirst();
		}

        /// <summary>
        /// Trims each parameter code and writes it back, then reports empty, malformed and
        /// duplicate codes, each on its own CRLF-prefixed line; an empty return means no problems.
        /// </summary>
        private string CheckParamsCodes()
        {
            var retStr = "";

            var dtShapeParams = (xgParams.DataSource as DataTable);
            var conditionsCodes = ";";
            foreach (DataRow row in dtShapeParams.Rows)
            {
                if (row.RowState == DataRowState.Deleted) continue;
                var newCode = row["SPCode"].ToString().Trim();
                row["SPCode"] = newCode;
                if (newCode == "")
                {
                    retStr += "\r\n" + ResourceMngr.GetStrRsrc("EmptyCode");
                    // Skipping here matters, because Substring(0, 1) below would throw on an empty
                    // code.
                    continue;

                }
                // A code must begin with a letter and contain only ASCII letters and digits: "B1"
                // passes, "1B" and "B_1" fail.
                if (!Regex.IsMatch(newCode.Substring(0, 1), "^[a-zA-Z]*$") ||
                    !Regex.IsMatch(newCode, "^[a-zA-Z0-9]*$"))
                {
                    retStr += string.Format("\r\n{0} : {1}", newCode, ResourceMngr.GetStrRsrc("WrongCode"));
                    continue;
                }
                // Seen codes are kept as ";a;B1;", so with codes a, B1, a the third one is
                // reported. The comparison is ordinal, so "A" and "a" count as different codes.
                if (conditionsCodes.IndexOf(";" + newCode + ";", StringComparison.Ordinal) >= 0)
                    retStr += string.Format("\r\n{0} : {1}", newCode, ResourceMngr.GetStrRsrc("CodeExists"));
                else
                {
                    conditionsCodes += newCode + ";";
                }

            }
            return retStr;
        }

		/// <summary>
		/// Trims formula codes in place, reports empty ones, and requires at least one code that
		/// matches HostServices.LibData.ShapeFormulaLenCode with a case-sensitive comparison.
		/// </summary>
		private string CheckFormulaeCodes()
		{
            var retStr = "";
            bool isLenCodeFormulaFound = false;
			var dtShapeFormule = (xgFuncs.DataSource as DataTable);
			foreach (DataRow rowShFrm in dtShapeFormule.Rows)
			{
				if (rowShFrm.RowState == DataRowState.Deleted) continue;
			    var frmCode = rowShFrm["SFCode"].ToString().Trim();
				rowShFrm["SFCode"] = frmCode;
				if (frmCode == "")
					retStr += "\r\n" + ResourceMngr.GetStrRsrc("EmptyCode");
                isLenCodeFormulaFound = isLenCodeFormulaFound || string.Compare(frmCode, HostServices.LibData.ShapeFormulaLenCode) == 0;
			}
            if (!isLenCodeFormulaFound)
                retStr += ((retStr == "" ? "" : "\r\n")) + ResourceMngr.GetStrRsrc("FormulaWithLenCodeNotGiven");
			return retStr;
		}

		private string CheckFormula(string formula)
		{
			formula = ilLIB.Func2Calc(formula);
			return null;
		}

		/// <summary>
		/// Checks that each formula parses and evaluates against the parameter defaults, and
		/// returns the first error with the formula text appended. On success each checked formula
		/// is rewritten into stored form, so this has side effects on the formulae table.
		/// </summary>
		private string CheckFormulae()
		{
            var conditions = new List<string>();
            var dtShapeParams = (xgParams.DataSource as DataTable);
			foreach (DataRow rowShP in dtShapeParams.Rows)
			{
				if (rowShP.RowState == DataRowState.Deleted) continue;
				// A null default evaluates as 0; other defaults go through Num2Calc before being
				// used as assignments.
				var newValue = (rowShP["SPDefaultValue"] == DBNull.Value) ? "0" : ilLIB.Num2Calc(rowShP["SPDefaultValue"].ToString().Trim());
				conditions.Add(string.Format("{0}:={1}", rowShP["SPCode"].ToString().Trim(), newValue));
			}
			// The last slot is reserved for the formula under test. With parameters W=2 and H=3
			// the list is ["W:=2","H:=3",""], and a formula fills index 2.
			conditions.Add("");
			var dtShapeFormule = (xgFuncs.DataSource as DataTable);
			foreach (DataRow rowShFrm in dtShapeFormule.Rows)
			{
				if (rowShFrm.RowState == DataRowState.Deleted) continue;
				
				string formula;
				if (rowShFrm["SFFormula"] == DBNull.Value ||
					string.IsNullOrEmpty((formula = rowShFrm["SFFormula"].ToString().Trim()))) continue; 
				
				conditions[conditions.Count - 1] = ilLIB.Func2Calc(formula);
				object expValue = null;
			    // The parameter assignments are evaluated again before every formula. The value of
			    // the last expression is not used; only errors matter.
			    for (int i = 0; i < conditions.Count; i++)
				{
					var exp = new Expression(conditions[i], i == 0, false);
					// Errors are checked after parsing and again after evaluation, and the first
					// one found ends the whole check.
					if (exp.Errors.Count > 0)
						return $"( {exp.Errors[0].Message}) ({formula})";
					expValue = exp.Eval();
					if (exp.Errors.Count > 0)
						return $"( {exp.Errors[0].Message}) ({formula})";
				}
				rowShFrm["SFFormula"] = ilLIB.Func2Store(formula);
			}

			return null;
		}

		/// <summary>
		/// Reloads the drawing from ShpFigure, so DoSave must have written the current document
		/// first. An empty drawing clears ShpImage and leaves ShpSidesNo unchanged.
		/// </summary>
		private void BuildShapeAuxInfo()
		{
			vdDocument doc = new vdDocumentComponent().Document;

			LoadDrawing(doc);

			if (doc.ActiveLayOut.Entities.Count == 0)
			{
				ShapeDr["ShpImage"] = DBNull.Value;
				return;
			}
			// The JPEG thumbnail covers the bounding box of all entities in the active layout.
			Box shapeBox = new Box(
				doc.ActiveLayOut.Entities.GetBoundingBox(true, true));
			var iname = "img_" + Guid.NewGuid().ToString();
			vdImageDef imgDef = exnExtensions.GetRegionImageDefinitionFromVector(doc, null,
				iname, shapeBox, 0, 50);
			MemoryStream strmImg = new MemoryStream();
			imgDef.Image.Save(strmImg, ImageFormat.Jpeg);
			strmImg.Position = 0;
			ShapeDr["ShpImage"] = strmImg.ToArray();

			// Only the first polyline counts: 5 vertices give ShpSidesNo 4. Without a polyline,
			// the previous value stays.
			foreach (vdFigure figure in doc.ActiveLayOut.Entities)
			{
				vdPolyline polyLine = figure as vdPolyline;
				if (polyLine != null)
				{
					ShapeDr["ShpSidesNo"] = polyLine.VertexList.Count - 1;
					break;
				}
			}
		}

		private void xgvParams_ValidateRow(object sender, ValidateRowEventArgs e)
		{
			// Ignores senders that are not GridView and null rows; otherwise the code column must
			// not be empty.
			if (!(sender is GridView) || e.Row == null) return;
			ilLIB.IsColumnValueNonEmpty(gcSPCode, "EmptyCode", e);
		}

		private void xgvParams_InvalidRowException(object sender, InvalidRowExceptionEventArgs e)
		{
			e.ExceptionMode = ExceptionMode.DisplayError;
			e.ErrorText = ResourceMngr.GetStrRsrc("MissingData") + "\r\n";
		}

		/// <summary>
		/// Both checks run on the same event args, so either empty column fails the row.
		/// </summary>
		private void xgvFuncs_ValidateRow(object sender, ValidateRowEventArgs e)
		{
			ilLIB.IsColumnValueNonEmpty(gcSFFormula, "EmptyFunction", e);
			ilLIB.IsColumnValueNonEmpty(gcSFCode, "EmptyDescription", e);
		}

		private void xgvParams_InitNewRow(object sender, InitNewRowEventArgs e)
		{
			xgvParams.SetRowCellValue(e.RowHandle, gcSPId, Guid.NewGuid());
			xgvParams.SetRowCellValue(e.RowHandle, gcSPShpId, ShapeId);
			// Type 0 is "Number" in the lookup built in Init.
			xgvParams.SetRowCellValue(e.RowHandle, gcSPType, (int)0);
		}

		private void xgvFuncs_InitNewRow(object sender, InitNewRowEventArgs e)
		{
			xgvFuncs.SetRowCellValue(e.RowHandle, gcSFId, Guid.NewGuid());
			xgvFuncs.SetRowCellValue(e.RowHandle, gcSFShpId, ShapeId);
		}


        public void LoadDrawing(vdDocument doc)
        {
            // The cast requires ShpFigure to hold bytes; a DBNull cell would make it throw.
            MemoryStream strm = new MemoryStream((byte[])ShapeDr["ShpFigure"]);
            strm.Position = 0;
            doc.LoadFromMemory(strm, true);
            doc.DisableShowPrinterPaper = true;
        }

        /// <summary>
        /// The order matters: the drawing is serialised first because BuildShapeAuxInfo reads it
        /// back from the row, then the links are synced, then everything is saved together.
        /// </summary>
        public Guid DoSave(vdDocument doc)
        {
            Drawings drwBl = new Drawings(null, Guid.Empty);
            drwBl.DocToDataRow(doc, ShapeDr, "ShpFigure");

            ShapeDr["ShpDescr"] = teDescr.Text;
            ShapeDr["ShpCode"] = teCode.Text;
 			BuildShapeAuxInfo();

            foreach(var SIS in m_ShapesInStrctrlElmnts)
            {
                // A checked element with no link row gets one; an unchecked element with a link
                // has its first matching row deleted; anything else is left as it is.
                var drsSIS = ShapesInStrctrlElmnts.Select(string.Format("(SEId = '{0}') and (ShpId = '{1}')", SIS.SEId, ShapeId));
                if (SIS.UsedIn)
                {
                    if(drsSIS.Length == 0)
                    {
                        var drSIS = ShapesInStrctrlElmnts.NewRow();
                        drSIS["SEId"] = SIS.SEId;
                        drSIS["ShpId"] = ShapeId;
                        ShapesInStrctrlElmnts.Rows.Add(drSIS);
                    }
                }
                else
                {
                    if (drsSIS.Length > 0)
                        drsSIS[0].Delete();
                }
            }

			// Saves all four tables, including grid edits and the formulae that CheckFormulae
			// rewrote into stored form.
			Utilities.exnServices.ExnAppServices.Lib.SaveData(m_ShapeDs);
			return m_ShapeId;
		}

		/// <summary>
		/// Returns false after showing a message on the first failed check, and true only when all
		/// checks pass.
		/// </summary>
		public bool DoChecks()
		{
			var gvs = new GridView[] { xgvFuncs, xgvParams, xgvStrctrlElmnts };
			foreach (var gv in gvs)
			{
				// Pending cell edits are pushed into the bound rows first, so the checks see what
				// the user typed.
				gv.PostEditor();
				gv.CloseEditor();
				gv.UpdateCurrentRow();
			}

			if (teDescr.Text.Trim() == "")
			{
				ilLIB.MsgBoxRsrc("EmptyDescription", false);
				return false;
			}

			if (teCode.Text.Trim() == "")
			{
				ilLIB.MsgBoxRsrc("EmptyCode", false);
				return false;
			}

            string errStr = CheckParamsCodes();
            if (!string.IsNullOrEmpty(errStr))
            {
                ilLIB.MsgBox(ResourceMngr.GetStrRsrc("ParamsCodeProblem") + " " + errStr);
                return false;
            }

			// Runs after CheckParamsCodes so the parameter codes it uses are already trimmed and
			// valid; it also converts formulae to stored form.
			errStr = CheckFormulae();
			if (!string.IsNullOrEmpty(errStr))
			{
				ilLIB.MsgBox(ResourceMngr.GetStrRsrc("WrongFormula") + " (" + errStr + ")");
				return false;
			}

			errStr = CheckFormulaeCodes();
		    if (!string.IsNullOrEmpty(errStr))
		    {
			    ilLIB.MsgBox(errStr);
				return false;
			}

			return true;
		}

        /// <summary>
        /// Disposes the designer container and then the base control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        private void InitializeComponent()
        {
            this.panelControl2 = new DevExpress.XtraEditors.PanelControl();
            this.teCode = new DevExpress.XtraEditors.TextEdit();
            this.lblCode = new DevExpress.XtraEditors.LabelControl();
            this.teDescr = new DevExpress.XtraEditors.TextEdit();
            this.lblDescription = new DevExpress.XtraEditors.LabelControl();
            this.xtraTabControl1 = new DevExpress.XtraTab.XtraTabControl();
            this.xtpCalculations = new DevExpress.XtraTab.XtraTabPage();
            this.sccShapeCtrl = new DevExpress.XtraEditors.SplitContainerControl();
            this.gcParameters = new DevExpress.XtraEditors.GroupControl();
            this.xgParams = new DevExpress.XtraGrid.GridControl();
            this.xgvParams = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gcSPCode = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcSPType = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcSPDefaultValue = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcSPShpId = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcSPId = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcCalculations = new DevExpress.XtraEditors.GroupControl();
            this.xgFuncs = new DevExpress.XtraGrid.GridControl();
            this.xgvFuncs = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gcSFCode = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcDescr = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcSFFormula = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcSFShpId = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcSFId = new DevExpress.XtraGrid.Columns.GridColumn();
            this.xtpStructuralElmnts = new DevExpress.XtraTab.XtraTabPage();
            this.xgStrctrlElmnts = new DevExpress.XtraGrid.GridControl();
            this.xgvStrctrlElmnts = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gcSEDescr = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcSEId = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gcUsedIn = new DevExpress.XtraGrid.Columns.GridColumn();
            this.riUsedIn = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl2)).BeginInit();
            this.panelControl2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.teCode.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.teDescr.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.xtraTabControl1)).BeginInit();
            this.xtraTabControl1.SuspendLayout();
            this.xtpCalculations.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.sccShapeCtrl)).BeginInit();
            this.sccShapeCtrl.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gcParameters)).BeginInit();
            this.gcParameters.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.xgParams)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.xgvParams)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gcCalculations)).BeginInit();
            this.gcCalculations.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.xgFuncs)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.xgvFuncs)).BeginInit();
            this.xtpStructuralElmnts.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.xgStrctrlElmnts)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.xgvStrctrlElmnts)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.riUsedIn)).BeginInit();
            this.SuspendLayout();
            // 
            // ttcCommon
            // 
            this.ttcCommon.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(161)));
            this.ttcCommon.Appearance.Options.UseFont = true;
            // 
            // panelControl2
            // 
            this.panelControl2.Controls.Add(this.teCode);
            this.panelControl2.Controls.Add(this.lblCode);
            this.panelControl2.Controls.Add(this.teDescr);
            this.panelControl2.Controls.Add(this.lblDescription);
            this.panelControl2.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelControl2.Location = new System.Drawing.Point(0, 0);
            this.panelControl2.Name = "panelControl2";
            this.panelControl2.Size = new System.Drawing.Size(307, 110);
            this.panelControl2.TabIndex = 20;
            // 
            // teCode
            // 
            this.teCode.Location = new System.Drawing.Point(13, 71);
            this.teCode.Name = "teCode";
            this.teCode.Size = new System.Drawing.Size(103, 20);
            this.teCode.TabIndex = 19;
            // 
            // lblCode
            // 
            this.lblCode.Location = new System.Drawing.Point(13, 52);
            this.lblCode.Name = "lblCode";
            this.lblCode.Size = new System.Drawing.Size(25, 13);
            this.lblCode.TabIndex = 21;
            this.lblCode.Text = "Code";
            // 
            // teDescr
            // 
            this.teDescr.EditValue = "";
            this.teDescr.Location = new System.Drawing.Point(13, 26);
            this.teDescr.Name = "teDescr";
            this.teDescr.Size = new System.Drawing.Size(281, 20);
            this.teDescr.TabIndex = 18;
            // 
            // lblDescription
            // 
            this.lblDescription.Location = new System.Drawing.Point(13, 7);
            this.lblDescription.Name = "lblDescription";
            this.lblDescription.Size = new System.Drawing.Size(52, 13);
            this.lblDescription.TabIndex = 20;
            this.lblDescription.Text = "Περιγραφή";
            // 
            // xtraTabControl1
            // 
            this.xtraTabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.xtraTabControl1.Location = new System.Drawing.Point(0, 110);
            this.xtraTabControl1.Name = "xtraTabControl1";
            this.xtraTabControl1.SelectedTabPage = this.xtpCalculations;
            this.xtraTabControl1.Size = new System.Drawing.Size(307, 425);
            this.xtraTabControl1.TabIndex = 21;
            this.xtraTabControl1.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] {
            this.xtpCalculations,
            this.xtpStructuralElmnts});
            // 
            // xtpCalculations
            // 
            this.xtpCalculations.Controls.Add(this.sccShapeCtrl);
            this.xtpCalculations.Name = "xtpCalculations";
            this.xtpCalculations.Size = new System.Drawing.Size(301, 397);
            this.xtpCalculations.Text = "Calculations";
            // 
            // sccShapeCtrl
            // 
            this.sccShapeCtrl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sccShapeCtrl.Horizontal = false;
            this.sccShapeCtrl.Location = new System.Drawing.Point(0, 0);
            this.sccShapeCtrl.Name = "sccShapeCtrl";
            // 
            // sccShapeCtrl.Panel1
            // 
            this.sccShapeCtrl.Panel1.Controls.Add(this.gcParameters);
            this.sccShapeCtrl.Panel1.Text = "Panel1";
            // 
            // sccShapeCtrl.Panel2
            // 
            this.sccShapeCtrl.Panel2.Controls.Add(this.gcCalculations);
            this.sccShapeCtrl.Panel2.Text = "Panel2";
            this.sccShapeCtrl.Size = new System.Drawing.Size(301, 397);
            this.sccShapeCtrl.SplitterPosition = 213;
            this.sccShapeCtrl.TabIndex = 17;
            this.sccShapeCtrl.Text = "splitContainerControl1";
            // 
            // gcParameters
            // 
            this.gcParameters.Controls.Add(this.xgParams);
            this.gcParameters.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gcParameters.Location = new System.Drawing.Point(0, 0);
            this.gcParameters.Name = "gcParameters";
            this.gcParameters.Size = new System.Drawing.Size(301, 213);
            this.gcParameters.TabIndex = 21;
            this.gcParameters.Text = "Parameters";
            // 
            // xgParams
            // 
            this.xgParams.Dock = System.Windows.Forms.DockStyle.Fill;
            this.xgParams.Location = new System.Drawing.Point(2, 20);
            this.xgParams.MainView = this.xgvParams;
            this.xgParams.Name = "xgParams";
            this.xgParams.Size = new System.Drawing.Size(297, 191);
            this.xgParams.TabIndex = 3;
            this.xgParams.UseEmbeddedNavigator = true;
            this.xgParams.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.xgvParams});
            // 
            // xgvParams
            // 
            this.xgvParams.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.gcSPCode,
            this.gcSPType,
            this.gcSPDefaultValue,
            this.gcSPShpId,
            this.gcSPId});
            this.xgvParams.GridControl = this.xgParams;
            this.xgvParams.Name = "xgvParams";
            this.xgvParams.OptionsView.NewItemRowPosition = DevExpress.XtraGrid.Views.Grid.NewItemRowPosition.Bottom;
            this.xgvParams.OptionsView.ShowGroupPanel = false;
            // 
            // gcSPCode
            // 
            this.gcSPCode.Caption = "Code";
            this.gcSPCode.FieldName = "SPCode";
            this.gcSPCode.Name = "gcSPCode";
            this.gcSPCode.Visible = true;
            this.gcSPCode.VisibleIndex = 0;
            this.gcSPCode.Width = 255;
            // 
            // gcSPType
            // 
            this.gcSPType.Caption = "Type";
            this.gcSPType.FieldName = "SPType";
            this.gcSPType.Name = "gcSPType";
            this.gcSPType.Visible = true;
            this.gcSPType.VisibleIndex = 1;
            this.gcSPType.Width = 101;
            // 
            // gcSPDefaultValue
            // 
            this.gcSPDefaultValue.Caption = "Τιμή";
            this.gcSPDefaultValue.FieldName = "SPDefaultValue";
            this.gcSPDefaultValue.Name = "gcSPDefaultValue";
            this.gcSPDefaultValue.Visible = true;
            this.gcSPDefaultValue.VisibleIndex = 2;
            this.gcSPDefaultValue.Width = 42;
            // 
            // gcSPShpId
            // 
            this.gcSPShpId.Caption = "ShpId";
            this.gcSPShpId.FieldName = "SPShpId";
            this.gcSPShpId.Name = "gcSPShpId";
            // 
            // gcSPId
            // 
            this.gcSPId.Caption = "SPId";
            this.gcSPId.FieldName = "SPId";
            this.gcSPId.Name = "gcSPId";
            // 
            // gcCalculations
            // 
            this.gcCalculations.Controls.Add(this.xgFuncs);
            this.gcCalculations.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gcCalculations.Location = new System.Drawing.Point(0, 0);
            this.gcCalculations.Name = "gcCalculations";
            this.gcCalculations.Size = new System.Drawing.Size(301, 179);
            this.gcCalculations.TabIndex = 21;
            this.gcCalculations.Text = "Calculations";
            // 
            // xgFuncs
            // 
            this.xgFuncs.Dock = System.Windows.Forms.DockStyle.Fill;
            this.xgFuncs.Location = new System.Drawing.Point(2, 20);
            this.xgFuncs.MainView = this.xgvFuncs;
            this.xgFuncs.Name = "xgFuncs";
            this.xgFuncs.Size = new System.Drawing.Size(297, 157);
            this.xgFuncs.TabIndex = 4;
            this.xgFuncs.ToolTipController = this.ttcCommon;
            this.xgFuncs.UseEmbeddedNavigator = true;
            this.xgFuncs.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.xgvFuncs});
            // 
            // xgvFuncs
            // 
            this.xgvFuncs.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.gcSFCode,
            this.gcDescr,
            this.gcSFFormula,
            this.gcSFShpId,
            this.gcSFId});
            this.xgvFuncs.GridControl = this.xgFuncs;
            this.xgvFuncs.Name = "xgvFuncs";
            this.xgvFuncs.OptionsView.NewItemRowPosition = DevExpress.XtraGrid.Views.Grid.NewItemRowPosition.Bottom;
            this.xgvFuncs.OptionsView.ShowGroupPanel = false;
            // 
            // gcSFCode
            // 
            this.gcSFCode.Caption = "Code";
            this.gcSFCode.FieldName = "SFCode";
            this.gcSFCode.Name = "gcSFCode";
            this.gcSFCode.Visible = true;
            this.gcSFCode.VisibleIndex = 0;
            // 
            // gcDescr
            // 
            this.gcDescr.Caption = "Description";
            this.gcDescr.FieldName = "SFDescr";
            this.gcDescr.Name = "gcDescr";
            this.gcDescr.Visible = true;
            this.gcDescr.VisibleIndex = 1;
            this.gcDescr.Width = 138;
            // 
            // gcSFFormula
            // 
            this.gcSFFormula.Caption = "Formula";
            this.gcSFFormula.FieldName = "SFFormula";
            this.gcSFFormula.Name = "gcSFFormula";
            this.gcSFFormula.Visible = true;
            this.gcSFFormula.VisibleIndex = 2;
            this.gcSFFormula.Width = 265;
            // 
            // gcSFShpId
            // 
            this.gcSFShpId.Caption = "SFShpId";
            this.gcSFShpId.FieldName = "SFShpId";
            this.gcSFShpId.Name = "gcSFShpId";
            // 
            // gcSFId
            // 
            this.gcSFId.Caption = "SFId";
            this.gcSFId.FieldName = "SFId";
            this.gcSFId.Name = "gcSFId";
            // 
            // xtpStructuralElmnts
            // 
            this.xtpStructuralElmnts.Controls.Add(this.xgStrctrlElmnts);
            this.xtpStructuralElmnts.Name = "xtpStructuralElmnts";
            this.xtpStructuralElmnts.Size = new System.Drawing.Size(301, 397);
            this.xtpStructuralElmnts.Text = "Structural elements";
            // 
            // xgStrctrlElmnts
            // 
            this.xgStrctrlElmnts.Dock = System.Windows.Forms.DockStyle.Fill;
            this.xgStrctrlElmnts.Location = new System.Drawing.Point(0, 0);
            this.xgStrctrlElmnts.MainView = this.xgvStrctrlElmnts;
            this.xgStrctrlElmnts.Name = "xgStrctrlElmnts";
            this.xgStrctrlElmnts.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.riUsedIn});
            this.xgStrctrlElmnts.Size = new System.Drawing.Size(301, 397);
            this.xgStrctrlElmnts.TabIndex = 4;
            this.xgStrctrlElmnts.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.xgvStrctrlElmnts});
            // 
            // xgvStrctrlElmnts
            // 
            this.xgvStrctrlElmnts.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.gcSEDescr,
            this.gcSEId,
            this.gcUsedIn});
            this.xgvStrctrlElmnts.GridControl = this.xgStrctrlElmnts;
            this.xgvStrctrlElmnts.Name = "xgvStrctrlElmnts";
            this.xgvStrctrlElmnts.OptionsBehavior.AllowAddRows = DevExpress.Utils.DefaultBoolean.False;
            this.xgvStrctrlElmnts.OptionsBehavior.AllowDeleteRows = DevExpress.Utils.DefaultBoolean.False;
            this.xgvStrctrlElmnts.OptionsView.ShowGroupPanel = false;
            // 
            // gcSEDescr
            // 
            this.gcSEDescr.Caption = "Code";
            this.gcSEDescr.FieldName = "SEDescr";
            this.gcSEDescr.Name = "gcSEDescr";
            this.gcSEDescr.OptionsColumn.AllowEdit = false;
            this.gcSEDescr.Visible = true;
            this.gcSEDescr.VisibleIndex = 0;
            this.gcSEDescr.Width = 255;
            // 
            // gcSEId
            // 
            this.gcSEId.Caption = "ShpId";
            this.gcSEId.FieldName = "SEId";
            this.gcSEId.Name = "gcSEId";
            // 
            // gcUsedIn
            // 
            this.gcUsedIn.Caption = "Used in";
            this.gcUsedIn.ColumnEdit = this.riUsedIn;
            this.gcUsedIn.FieldName = "UsedIn";
            this.gcUsedIn.Name = "gcUsedIn";
            this.gcUsedIn.Visible = true;
            this.gcUsedIn.VisibleIndex = 1;
            // 
            // riUsedIn
            // 
            this.riUsedIn.AutoHeight = false;
            this.riUsedIn.Name = "riUsedIn";
            // 
            // LibShapeCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.xtraTabControl1);
            this.Controls.Add(this.panelControl2);
            this.Name = "LibShapeCtrl";
            this.Size = new System.Drawing.Size(307, 535);
            ((System.ComponentModel.ISupportInitialize)(this.panelControl2)).EndInit();
            this.panelControl2.ResumeLayout(false);
            this.panelControl2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.teCode.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.teDescr.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xtraTabControl1)).EndInit();
            this.xtraTabControl1.ResumeLayout(false);
            this.xtpCalculations.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.sccShapeCtrl)).EndInit();
            this.sccShapeCtrl.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gcParameters)).EndInit();
            this.gcParameters.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.xgParams)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xgvParams)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gcCalculations)).EndInit();
            this.gcCalculations.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.xgFuncs)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xgvFuncs)).EndInit();
            this.xtpStructuralElmnts.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.xgStrctrlElmnts)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xgvStrctrlElmnts)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.riUsedIn)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
