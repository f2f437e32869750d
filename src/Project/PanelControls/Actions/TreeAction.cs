/*
 * Runs the bulk edit of measurements across drawing sheets. DoExecute loads and locks the sheets
 * of the given measurements, reports those on sheets that cannot be edited, and passes the rest to
 * DoEdit. DoEdit adds them to the project group and loads an edit tree with current line weights
 * from the drawings. It then shows the edit form, and on confirmation calls UpdateMsrmnts and then
 * UpdateMsrmntsTrees. UpdateMsrmnts writes changed measurements to layers, figures and labels and
 * saves a Drawings/Measurements data set. UpdateMsrmntsTrees then mirrors the same changes into
 * the project's in-memory trees and tables. The sheets are unlocked in a finally block whatever
 * happens. StoreMsrmnts separately adds the tree's selected measurement ids to the project group.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using ObroRel.Msrmnts2d;
using ObroRel.Common;
using exnOM;
using ObroRel.Drawing;
using ILVSLib;
using exnServerConneXion;
using exnBasic;
using exnUtils;
using System.Data;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Professional.vdCollections;
using ObroRel.MeasurementsLabelling;
using HostServices;
using exnSharedOM;
using DevExpress.Data.Extensions;

namespace ObroRel.Project.PanelControls.Actions
{
    /// <summary>
    /// Holds the project and the tree control shared by the selection helpers and the edit
    /// pipeline.
    /// </summary>
    public class TreeAction
    {
        protected TreeList m_TreeList;
        protected ProjectDomain m_Proj;

        public TreeAction(ProjectDomain proj, TreeList treeList)
        {
            m_TreeList = treeList;
            m_Proj = proj;
        }

        /// <summary>
        /// Several selected rows can refer to the same measurement; the IndexOf check keeps each id
        /// once, in first-seen order.
        /// </summary>
        private List<Guid> SelectedMsrmntIds(TreeListColumn msrmntIdClmn, TreeListColumn nodeTypeClmn)
        {
            List<Guid> lstMsrmntIds = new List<Guid>();

            foreach (TreeListNode nd in m_TreeList.Selection)
            {
                if (exnExtensions.IsMeasurementRow(ObjType(nd, nodeTypeClmn)))
                {
                    // The id cell is parsed through ToString, so it must hold a Guid-formatted
                    // value.
                    Guid msrmntId = new Guid(nd.GetValue(msrmntIdClmn).ToString());
                    if (lstMsrmntIds.IndexOf(msrmntId) >= 0)
                        continue;

                    lstMsrmntIds.Add(msrmntId);
                }
            }

            return lstMsrmntIds;
        }

        /// <summary>
        /// Returns the node-type cell as text, or an empty string when the node or cell is null, so
        /// IsMeasurementRow always gets a non-null string.
        /// </summary>
        public string ObjType(TreeListNode nd, TreeListColumn nodeTypeClmn)
        {
            if ((nd != null) && (nd.GetValue(nodeTypeClmn) != null))
                return nd.GetValue(nodeTypeClmn).ToString();
            else
                return "";
        }

        /// <summary>
        /// Shows a wait cursor during AddItems and restores the previous cursor in finally, even if
        /// AddItems throws. The returned count is of distinct measurement ids, not of selected
        /// rows.
        /// </summary>
        public int StoreMsrmnts(TreeListColumn msrmntIdClmn, TreeListColumn nodeTypeClmn)
        {
            Cursor curCursor = Cursor.Current;

            try
            {
                Cursor.Current = Cursors.WaitCursor;

                List<Guid> lstMsrmntIds = SelectedMsrmntIds(msrmntIdClmn, nodeTypeClmn);
                m_Proj.ProjectGroup.AddItems(lstMsrmntIds, true);

                return lstMsrmntIds.Count;
            }
            finally
            {
                Cursor.Current = curCursor;
            }
        }

        /// <summary>
        /// Izvrsenje azuriranja stabla mjerenja
        /// </summary>
        void UpdateMsrmntsTrees(Msrmnts2dEditTree msrmnts2dEditTree)
        {
            //Ovde se azuriraju sva stabla mjerenja s obzirom da se stabla puhnu
            foreach (Msrmnt2dTreeNode msrmnt in msrmnts2dEditTree.MsrmntsTreeNodes)
                if (msrmnt.NodeType == (int)MsrmTreeNodeTypes.ntMsrmnt && msrmnt.IsModified)
                {
                    //Azuriranje stabla mjerenja po gradjevinama (m_Proj.WBSMeasurementsTree)
                    DataRow[] lstRows = m_Proj.WBSMeasurementsTree.Select(String.Format("MSRMNTGID = '{0}'", msrmnt.Id));
                    // One measurement can appear in several WBS rows, and each of them gets the
                    // new description, label and colour.
                    foreach (DataRow Row in lstRows)
                    {
                        Row["WPDescr"] = msrmnt.Descr;
                        Row["MSRMNTLabel"] = msrmnt.Label;
                        Row["MSRMNTColor"] = msrmnt.Clr;
                    }
                    // AcceptChanges marks these local edits as unchanged, so the in-memory table
                    // does not carry them as pending changes; they were already saved in
                    // UpdateMsrmnts.
                    m_Proj.WBSMeasurementsTree.AcceptChanges();

                    //Azuriranje stabla mjerenja po nacrtima (m_Proj.Msrmnts2dTree)
                    int index = m_Proj.Msrmnts2dTree.MsrmntsTreeNodes.FindIndex(s => s.Id == msrmnt.Id);
                    // A measurement missing from the per-sheet tree is skipped here.
                    if (index >= 0)
                    {
                        m_Proj.Msrmnts2dTree.MsrmntsTreeNodes[index].Descr = msrmnt.Descr;
                        m_Proj.Msrmnts2dTree.MsrmntsTreeNodes[index].Label = msrmnt.Label;
                        m_Proj.Msrmnts2dTree.MsrmntsTreeNodes[index].Clr = msrmnt.Clr;
                    }

                    //Azuriranje tabele Measurements
                    lstRows = m_Proj.Measurements.Select(String.Format("MSRMNTGID = '{0}'", msrmnt.Id));
                    // Only the first matching Measurements row is written. If no row matches,
                    // indexing [0] throws IndexOutOfRangeException.
                    lstRows[0]["MSRMNTDescr"] = msrmnt.Descr;
                    lstRows[0]["MSRMNTLabel"] = msrmnt.Label;

                    m_Proj.Measurements.AcceptChanges();
                }
        }

        /// <summary>
        /// Izvrsenje editovanja mjera
        /// </summary>
        void DoEdit(List<Guid> msrmntIds, SheetsOperations sheetsOperations)
        {
            // The ids must be in the project group first, because the edit tree below loads by
            // that group's Id.
            m_Proj.ProjectGroup.AddItems(msrmntIds, true);

            //ucitavanje stabla mjerenja.
            Msrmnts2dEditTree msrmnts2dEditTree = new Msrmnts2dEditTree(m_Proj);
            msrmnts2dEditTree.Load(m_Proj.ProjectGroup.Id, true);
            // Puts each measurement's current layer line weight into the tree before the form is
            // shown.
            FillTree(msrmnts2dEditTree, sheetsOperations);

            msrmnts2dEditTree.ClearChanges();

            // The trees are updated and the sheets refreshed only if the form returns true and
            // UpdateMsrmnts succeeds.
            if (MsrmntsEditFrm.EditMsrmnts(m_Proj, msrmnts2dEditTree))
                if (UpdateMsrmnts(msrmnts2dEditTree, sheetsOperations))
                {
                    UpdateMsrmntsTrees(msrmnts2dEditTree);
                    sheetsOperations.RefreshSheets();
                }
        }

        /// <summary>
        /// Input entries can repeat a measurement. Once an id is accepted it is skipped, but a
        /// rejected one is checked again, and may add another message, if it appears again.
        /// </summary>
        public void DoExecute(List<MsrmntActionInfo> msrmnts)
        {
            List<string> lstMsgs = new List<string>();
            List<Guid> lstToEdit = new List<Guid>();
            SheetsOperations sheetsOperations = null;

            try
            {
                // Loaded inside the try so that sheets locked here are unlocked in finally even
                // when a later step throws.
                sheetsOperations = LoadSheets(msrmnts);

                //Napravi inverznu listu svih nedefinisanih i zakljucanih nacrta
                foreach (MsrmntActionInfo msrmnt in msrmnts)
                {
                    if (lstToEdit.IndexOf(msrmnt.MsrmntId) < 0)
                    {
                        SheetOperationRes sheetOpRes = sheetsOperations.GetEditableSheet(msrmnt.SheetId);

                        if (sheetOpRes.SheetOpRes == SheetOpRes.sorOK)
                            lstToEdit.Add(msrmnt.MsrmntId);
                        else
                            lstMsgs.Add(sheetOpRes.GetSheetOpResMsg() + " (" + msrmnt.MsrmntDescr + ")");
                    }
                }

                // All rejection messages are shown together, one per line, in a single box; no box
                // appears when every sheet was editable.
                if (lstMsgs != null)
                {
                    StringBuilder sb = new StringBuilder();
                    foreach (string s in lstMsgs)
                        sb.AppendLine(s);

                    if (sb.Length > 0)
                        ilLIB.MsgBox(sb.ToString());
                }

                // Returning here still runs the finally block, so the sheets are unlocked.
                if (lstToEdit.Count == 0)
                    return;

                DoEdit(lstToEdit, sheetsOperations);
            }
            finally
            {
                // Null when LoadSheets threw before returning, in which case there is nothing to
                // unlock.
                if (sheetsOperations != null)
                    sheetsOperations.UnlockSheets();
            }
        }

        /// <summary>
        /// Finds each measurement's layer through its MSRMNTGID extended property in its sheet's
        /// document and copies that layer's line weight onto the node.
        /// </summary>
        void FillTree(Msrmnts2dEditTree msrmnts2dEditTree, SheetsOperations sheetsOperations)
        {
            foreach (MsrmntTreeNode nd in msrmnts2dEditTree.MsrmntsTreeNodes)
            {
                if (nd.NodeType != (int)MsrmTreeNodeTypes.ntMsrmnt)
                    continue;

                SheetOperationRes sheetOpRes = sheetsOperations.GetEditableSheet(nd.SheetId);
                vdLayer layer = exnExtensions.GetLayerOnXProp(sheetOpRes.Document, "MSRMNTGID", nd.Id.ToString());
                nd.LineWeight = exnExtensions.GetLineWeight(layer);
            }
        }

        /// <summary>
        /// Loads empty Drawings and Measurements tables for writing. Each modified measurement
        /// becomes an update row, its layer, figures and labels are changed, the affected sheets
        /// are prepared, and everything is saved in one SaveData call. The shown code always
        /// returns true; failures surface as exceptions.
        /// </summary>
        bool UpdateMsrmnts(Msrmnts2dEditTree msrmnts2dEditTree, SheetsOperations sheetsOperations)
        {
            DataSet dsDrawings = m_Proj.Services.LoadData(Guid.Empty, null,
                                        new DataItem[] { DataItem.Drawings, DataItem.Measurements },
                                        new string[] { m_Proj.ProjGID.ToString(), m_Proj.ProjGID.ToString() },
                                        new object[]
                                        {
                                            new DrawingsLoadParams()
                                            {
                                              // Only the listed columns are loaded, and LoadEmpty
                                              // asks for the table structure without existing
                                              // records.
                                              SkipTreeEx = true,
                                              FieldsToLoad = "DRNGProjGID,DRNGGID,DRNGDoc",
                                              LoadEmpty = true
                                            },
                                            new MeasurementsLoadParams()
                                            {
                                              FieldsToLoad = "MSRMNTProjGID,MSRMNTGID,MSRMNTDescr,MSRMNTLabel,MSRMNTColor",
                                              LoadEmpty = true
                                            }
                                        }
                                        , ObjectUseMode.ReadWrite);

            // Index 1 is Measurements because of the order of the DataItem array above.
            DataTable dtMsrmnts = dsDrawings.Tables[1];
            MlLabelSheet mlLabelSheet = new MlLabelSheet(m_Proj);

            // Ids of sheets holding a changed measurement, each kept once, passed to
            // PrepareSheets.
            List<Guid> lstSheetsAffs = new List<Guid>();

            //Lista izmijenjenih layera - ovo je zbog briga oko promjene naziva layera da ne bi doslo do greske pri pronalazenju izmijenjenog
            //layera sa postojecim. Efektivno, promjena lejera se obavlja nakon zavrsene individualne promjene mjera.
            List<vdLayer> lstModifiedLayers = new List<vdLayer>();

            foreach (Msrmnt2dTreeNode msrmnt in msrmnts2dEditTree.MsrmntsTreeNodes)
            {
                if (msrmnt.NodeType == (int)MsrmTreeNodeTypes.ntMsrmnt && msrmnt.IsModified)
                {
                    DataRow Row = dtMsrmnts.NewRow();
                    Row["MSRMNTProjGID"] = m_Proj.ProjGID;
                    Row["MSRMNTGID"] = msrmnt.Id;
                    Row["MSRMNTDescr"] = msrmnt.Descr;
                    Row["MSRMNTLabel"] = msrmnt.Label;
                    Row["MSRMNTColor"] = msrmnt.Clr;
                    dtMsrmnts.Rows.Add(Row);

                    // AcceptChanges followed by SetModified turns the freshly added row from Added
                    // into Modified, so it is treated as a change to an existing record rather
                    // than an insert.
                    Row.AcceptChanges();
                    Row.SetModified();

                    SheetOperationRes sheetOpRes = sheetsOperations.GetEditableSheet(msrmnt.SheetId);
                    vdLayer layer = exnExtensions.GetLayerOnXProp(sheetOpRes.Document, "MSRMNTGID", msrmnt.Id.ToString());
                    // Prefixes a fresh Guid and "_" so a new name cannot collide with another
                    // layer's name mid-way. For example, "Wall" becomes "<guid>_Wall". Guid text
                    // uses hyphens, not underscores, so the later Remove up to the first "_" gives
                    // back "Wall" even when Descr itself contains "_".
                    layer.Name = Guid.NewGuid().ToString() + "_" + msrmnt.Descr;
                    lstModifiedLayers.Add(layer);

                    //Promjena svojstava
                    layer.PenColor = new vdColor(System.Drawing.Color.FromArgb(msrmnt.Clr));
                    // The node's LineWeight comes from FillTree or from the form.
                    exnExtensions.SetLineWeight(layer, msrmnt.LineWeight);

                    // Figures that reference the layer get the new line weight and colour;
                    // auxiliary ones are skipped.
                    vdEntities figs = layer.GetReferenceObjects();
                    foreach (vdFigure fig in figs)
                    {
                        //Pomocnu mjeru necemo diraxti
                        if (AlcMultiline.FigIsAux(fig))
                            continue;

                        exnExtensions.SetLineWeight(fig, layer);
                        IvdHatchFigure hf = fig as IvdHatchFigure;

                        if (hf != null)
                        {
                            // Hatch fill is synced to the layer pen colour by copying into the
                            // existing FillColor object.
                            if ((hf.HatchProperties != null) && hf.HatchProperties.FillColor != layer.PenColor)
                                hf.HatchProperties.FillColor.CopyFrom(layer.PenColor);
                        }

                        // ByLayer figures follow the new layer colour by themselves; only figures
                        // with their own colour are given the new one.
                        if (!fig.PenColor.ByLayer)
                            fig.PenColor = new vdColor(System.Drawing.Color.FromArgb(msrmnt.Clr));
                    }

                    if (mlLabelSheet.MsrmntHasLabels(layer))
                    {
                        //poruka se ne prikazuje, azuriranje uvijek ima smisla
                        int pcntCommon = 0;
                        // Rebuilds the measurement from the layer and applies the edited
                        // description, label and colour before its labels are reapplied;
                        // pcntCommon is required by the ref parameter and is not read afterwards.
                        MsrmntBase mb = exnExtensions.GetMeasurement(layer, Guid.Empty, m_Proj);
                        mb.MSRMNTDescr = msrmnt.Descr;
                        mb.MSRMNTLabel = msrmnt.Label;
                        mb.MSRMNTColor = msrmnt.Clr;
                        mlLabelSheet.SetMsrmntLabels(mb, true, false, ref pcntCommon);
                    }

                    //Samo one koje su izmijenjene
                    if (lstSheetsAffs.IndexOf(msrmnt.SheetId) < 0)
                        lstSheetsAffs.Add(msrmnt.SheetId);
                }
            }

            //Promjena naziva layera radi konzistencije
            foreach (vdLayer layer in lstModifiedLayers)
                layer.Name = layer.Name.Remove(0, layer.Name.IndexOf("_") + 1);


            // Receives the loaded Drawings table and the changed sheet ids before the data set is
            // saved.
            sheetsOperations.PrepareSheets(dsDrawings.Tables[0], lstSheetsAffs);

            m_Proj.Services.SaveData(m_Proj.OperationId, dsDrawings, null, null, null, false, false);

            return true;
        }

        /// <summary>
        /// One sheet id is added per entry, so a sheet shared by several measurements is listed
        /// more than once.
        /// </summary>
        protected SheetsOperations LoadSheets(List<MsrmntActionInfo> msrmnts)
        {
            List<Guid> lstSheetIds = new List<Guid>();
            foreach (MsrmntActionInfo msrmnt in msrmnts)
                lstSheetIds.Add(msrmnt.SheetId);

            SheetsOperations sheetsOperations = new SheetsOperations(m_Proj);
            sheetsOperations.LoadSheets(lstSheetIds);

            return sheetsOperations;
        }
    }
}
