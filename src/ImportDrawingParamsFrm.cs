/*
 * A dialog that edits the stored import parameters in a property grid. The constructor loads the
 * saved values into the grid, and OK commits any pending cell edit and saves them.
 */
using DevExpress.XtraVerticalGrid;
using ILVSLib;
using System;
using VectorDraw.Actions;
using VectorDraw.Generics;
using VectorDraw.Geometry;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Serialize;

namespace ObroRel
{
    public partial class ImportDrawingParamsFrm : ILVSLib.ilFormDialog
    {
        public ImportDrawingParamsFrm(Guid operationId) : base(operationId)
        {
            InitializeComponent();
            base.PrepareControls();
            pgcImportDrawingParams.SelectedObject = ImportDrawingParams.Load();
            AdjustStandardButtonsPositions(true, true);
            pdcImportDrawingParams.AutoHeight = true;
        }

        public override void ExportFormToXLS(string XLSFilename)
        {
            ilLIB.ExportFormControls(XLSFilename, this);
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            // PostEditor runs before CloseEditor so the value still being typed in the active cell
            // reaches the object before Save; otherwise that last edit would be lost.
            pgcImportDrawingParams.PostEditor();
            pgcImportDrawingParams.CloseEditor();
            (pgcImportDrawingParams.SelectedObject as ImportDrawingParams).Save();
        }
    }

}
