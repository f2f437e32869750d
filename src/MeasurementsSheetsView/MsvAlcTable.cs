/*
 * Builds, rebuilds and splits measurement legend tables on drawing sheets, and gathers the legend
 * data that such tables show. Msrmnts2dTables looks up a table spec, either by id or from the spec
 * id stored on an existing table. It purges each sheet's blocks, has Msrmnts2dTable draw the table
 * and then sends a sheet-change notification. MsvLegends turns a list of measurement GIDs, filled
 * by CollectMsrmnts, into a tree of MsvLegendNode subclasses read from the project's data tables
 * and the drawing's layers, then sorts it with the comparer classes. MsvOptionsFrm edits an
 * MsvOptions object through data binding.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Design;
using DevExpress.XtraEditors;
using ObroRel.Drawing;
using ObroRel.Measurements.Common;
using ObroRel.MeasurementsLabelling;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Professional.PropertyTable.HelperClasses;
using HostServices;
using HostServices.Notifications;
using ILVSLib;
using VectorDraw.Geometry;
using VectorDraw.Professional.Constants;
using ILStandardLIB;
using ObroRel.Msrmnts2d;
using ObroRel.Msrmnts2d.Common;
using Licensing;

namespace ObroRel.MeasurementsSheetsView
{
    /// <summary>
    /// Static helpers that work on measurement tables, each flagged by extended properties written
    /// on the vdAlcTable.
    /// </summary>
    public static class Msrmnts2dTables
    {
        /// <summary>
        /// Extended-property keys. GetTableMode requires the value under Msrmnts2dTable to be "1"
        /// and reads the build mode under Msrmnts2dTableMode, and GetTableSpec reads the spec id
        /// under Msrmnts2dTableSpecId.
        /// </summary>
        public const string Msrmnts2dTable = "M2dTbl";
        /// <summary>
        /// Name prefix for the row blocks that SplitTable creates; a GUID and a 1-based row number
        /// are appended.
        /// </summary>
        public const string Msrmnts2dTableRowBlock = "M2dTblRowBlock";
        public const string Msrmnts2dTableMode = "M2dTblMode";
        public const string Msrmnts2dTableTextStyle = "M2dTblTextStyle";
        public const string Msrmnts2dTableSpecId = "M2dTblSpecId";
        public const string Msrmnts2dTableLabelId = "M2dTblLabelId";
        public const string Msrmnts2dTableLabelMsrmntId = "M2dTblLabelMsrmntId";
        public const string Msrmnts2dTableId = "M2dTblId";
        public const string Msrmnts2dTableSpecCode = "M2dTblSpecCode";

        public const string MsvLabelHandleId = "MsvLabelHandleId";
        public const string MsvTable = "MsvTable";
        public const string MsvTableMode = "MsvTableMode";

        /// <summary>
        /// When existingTbl is given, the spec id stored on it replaces tblId. If no spec is found,
        /// GetTableSpec has already shown a message and nothing is built. Every sheet in the list
        /// gets its own Msrmnts2dTable built from the same spec.
        /// </summary>
        public static void BuildTables(ProjectDomain proj, List<vdDocument> sheets, string tblId, vdAlcTable existingTbl)
        {
            var tableSpec = GetTableSpec(tblId, existingTbl);

            if (tableSpec == null)
                return;

            try
            {
                // The finally block restores the default cursor even if building a sheet throws.
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

                foreach (var sheet in sheets)
                {
                    // The sheet's blocks are purged before each build, so the new table starts
                    // from a cleared block collection.
                    ClearRowBlocks(sheet);
                    var tbl = new ObroRel.Msrmnts2d.Msrmnts2dTable(proj);
                    tbl.BuildTable(sheet, tableSpec, existingTbl);
                    // One ChangeObject notification goes out per sheet and carries the project GID
                    // and the sheet document.
                    NotificationsManager.SendNotification(new SheetNotificationMessage(DrawingNotificationCode.ChangeObject, proj.ProjGID, new SheetSpecNtfMsg { SheetDoc = sheet }));
                }
            }
            finally
            {
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
            }
        }

        /// <summary>
        /// Returns null after showing the "TableSpecNotFound" resource message when no spec exists
        /// for the resolved id. A non-null existingTbl always wins over the tblId argument.
        /// </summary>
        private static Msrmnts2dTableSpec GetTableSpec(string tblId, vdAlcTable existingTbl)
        {
            if (existingTbl != null)
                tblId = existingTbl.GetXPropStr(Msrmnts2dTableSpecId);

            var tableSpec = new Msrmnts2dTableSpec(tblId);

            if (!tableSpec.TableSpecExists)
            {
                ilLIB.MsgBoxRsrc("TableSpecNotFound", false);
                return null;
            }

            return tableSpec;
        }

        /// <summary>
        /// Appends the GID of each layer that is not frozen and is a measurement layer; nothing is
        /// removed from the list and duplicates are not checked. With skipZeroQuants, a layer whose
        /// result string converts to zero is skipped; for example, a result of "0" is left out
        /// while "3.5" is kept.
        /// </summary>
        public static void CollectMsrmnts(vdDocument doc, MsvLegends legends, bool skipZeroQuants)
        {
            foreach (vdLayer layer in doc.Layers)
                if (layer.IsFrozen() || !layer.IsMeasurementLayer())
                    continue;
                else
                    if (skipZeroQuants && ilLIB.IsZero(ilLIB.s2d(layer.MeasurementRes())))
                    continue;
                else
                    legends.Measurements.Add(new Guid(layer.MeasurementGID()));
        }

        /// <summary>
        /// Turns each row of a measurement table into its own block insert on the Legends layer.
        /// The inserts are stacked downward from the table's insertion point, and then the table
        /// itself is deleted. It does nothing unless GetTableMode reports a build mode.
        /// </summary>
        public static void SplitTable(ProjectDomain proj, vdDocument doc, vdAlcTable tbl)
        {
            ClearRowBlocks(doc);
            var bm = GetTableMode(tbl);

            if (bm == BuildMode.bmNone)
                return;

            doc.ClearAllGrips(doc.GetGripsCollection(false));
            gPoint origin = new gPoint(0, 0, 0);
            vdLayer legLayer = doc.GetLayer(SpecialLayers.Legends, true);
            double x = tbl.InsertionPoint.x;
            double y = tbl.InsertionPoint.y;
            double yoffset = 0.05;
            // A single GUID is shared by all rows of this split, so for example row 0 becomes
            // block "M2dTblRowBlock<guid>_1" and the names cannot clash with an earlier split.
            var rowBlockName = Msrmnts2dTableRowBlock + Guid.NewGuid().ToString();

            for (var row = 0; row < tbl.Rows; row++)
            {
                var rowBlock = new vdBlock(doc, rowBlockName + "_" + (row + 1).ToString());

                for (int col = 0; col < tbl.Columns; col++)
                {
                    vdAlcCell cell = tbl.GetCell(row, col);

                    if (cell != null)
                    {
                        // Each non-null cell is exploded into plain entities, and these are moved
                        // to the Legends layer before they join the row block.
                        vdEntities ents = cell.Explode();
                        if (ents != null)
                            foreach (vdFigure ent in ents)
                            {
                                ent.Layer = legLayer;
                                rowBlock.Entities.Add(ent);
                            }
                    }
                }

                // The translation moves the top-left corner of the row's bounding box to the
                // origin. With Left 10 and Top 50, every entity shifts by (-10, -50), so the
                // insert's point marks the row's top-left corner.
                Box bx = rowBlock.Entities.GetBoundingBox(true, true);
                Matrix tr = new Matrix();
                tr.A03 = -bx.Left;
                tr.A13 = -bx.Top;
                rowBlock.Entities.Transformby(tr);
                rowBlock.Origin = new gPoint(0, 0, 0);
                doc.Blocks.Add(rowBlock);
                vdInsert ins = new vdInsert(doc, rowBlock, new gPoint(origin.x, origin.y - row * tbl.CellHeight, 0), 0.0, 1.0, 1.0, 1.0);
                ins.Layer = legLayer;
                // The running x, y replaces the row-based point passed to the constructor, so
                // placement follows the measured heights, not tbl.CellHeight.
                ins.InsertionPoint = new gPoint(x, y, 0);
                // Each next row starts below this one by its real height plus a 0.05 gap. For
                // example, y = 100 with a height of 4 gives 95.95 for the next row.
                y -= ins.BoundingBox.Height + yoffset;
                doc.ActiveLayOut.Entities.Add(ins);
            }

            // The table is only flagged deleted here; ClearEraseItems, regeneration, zoom and
            // redraw then refresh the document before the change notification is sent.
            tbl.Deleted = true;
            doc.ClearEraseItems();
            doc.CommandAction.RegenAll();
            doc.ZoomExtents();
            doc.Redraw(true);
            NotificationsManager.SendNotification(new SheetNotificationMessage(DrawingNotificationCode.ChangeObject, proj.ProjGID, new SheetSpecNtfMsg { SheetDoc = doc }));
        }

        /// <summary>
        /// Purges the document's block collection and clears erased items. BuildTables calls it for
        /// each sheet, and SplitTable and RebuildTable call it before their own work.
        /// </summary>
        public static void ClearRowBlocks(vdDocument doc)
        {
            doc.Blocks.Purge();
            doc.ClearEraseItems();
        }

        /// <summary>
        /// Rebuilds only a table that GetTableMode accepts. It passes a null tblId, so BuildTables
        /// takes the spec id stored on the table itself.
        /// </summary>
        public static void RebuildTable(ProjectDomain proj, vdDocument doc, vdAlcTable tbl)
        {
            BuildMode bm = GetTableMode(tbl);

            if (bm == BuildMode.bmNone)
                return;

            ClearRowBlocks(doc);
            var sheets = new List<vdDocument>();
            sheets.Add(doc);
            BuildTables(proj, sheets, null, tbl);
        }

        /// <summary>
        /// Returns bmNone unless the table exists, carries the "1" flag, its document has a Legends
        /// layer and its stored mode parses as an integer. Any integer other than -1 is cast to
        /// BuildMode as is.
        /// </summary>
        private static BuildMode GetTableMode(vdAlcTable tbl)
        {
            if (tbl == null)
                return BuildMode.bmNone;

            if (tbl.GetXPropStr(Msrmnts2dTable) != "1")
                return BuildMode.bmNone;

            vdLayer legLayer = tbl.Document.Layers.FindName(SpecialLayers.Legends.ToString());

            if (legLayer == null)
                return BuildMode.bmNone;

            // -1 is the fallback when the stored text does not parse, and it is treated as no
            // mode.
            int m = ilLIB.ToInt(tbl.GetXPropStr(Msrmnts2dTableMode), -1);

            if (m == -1)
                return BuildMode.bmNone;

            return (BuildMode)m;
        }
    }


    /// <summary>
    /// A node of the legend tree. The constructor appends the new node to its parent's Children, so
    /// creating a node with a parent is enough to attach it; PrepareMeasurementLabels relies on
    /// this and discards the MsvLabel objects it creates.
    /// </summary>
    public class MsvLegendNode
    {
        protected ProjectDomain Proj { get; set; }
        protected vdDocument Doc { get; set; }
        public Guid Id { get; set; }
        public LegendType LegendType { get; set; }
        public int FigCntr { get; set; }
        public string Description { get; set; }
        public string Unit { get; set; }
        public double Value { get; set; }
        public string MsrmntLabel { get; set; }
        public MsvLegendNode Parent { get; set; }
        public List<MsvLegendNode> Children { get; set; }

        public MsvLegendNode(ProjectDomain proj, vdDocument doc, Guid id, MsvLegendNode parent)
        {
            Proj = proj;
            Doc = doc;
            Id = id;
            LegendType = LegendType.ltNone;
            FigCntr = 0;
            Parent = parent;
            Children = new List<MsvLegendNode>();

            if (Parent != null)
                Parent.Children.Add(this);
        }
    }

    /// <summary>
    /// A legend entry for one label insert that belongs to a measurement figure. Id, description,
    /// counter, value and caption are read from the insert when the object is built, but LabelType
    /// asks the insert again on every read.
    /// </summary>
    public class MsvLabel : ObroRel.MeasurementsSheetsView.MsvLegendNode
    {
        private vdInsert m_Label { get; set; }
        public ulong LabelId { get; set; }
        public string LabelValue { get; set; }
        public FigDtlType LabelType { get { return m_Label.FigLabelType(); } }
        public string Caption { get; set; }
        public vdFigure MainFig { get; set; }

        public MsvLabel(ProjectDomain proj, vdDocument doc, Guid id, MsvLegendNode parent, vdFigure mainFig, vdInsert lbl, string val = null) : base(proj, doc, id, parent)
        {
            MainFig = mainFig;
            LegendType = LegendType.ltLabel;
            m_Label = lbl;
            LabelId = m_Label.LrFigId();
            Description = m_Label.ReadAttribute(LabelAttributte.Description.ToString());
            FigCntr = MsrmntXProps.GetMsrmntXPropInt(lbl, MsrmntXPropsEnum.LabelFigCntr);
            // A non-null val replaces the stored label value; PrepareMeasurementLabels passes a
            // combined "a/b" string for rectangle figures.
            LabelValue = val == null ? MsrmntXProps.GetMsrmntXPropStr(lbl, MsrmntXPropsEnum.LabelValue) : val;
            Caption = MsrmntXProps.GetMsrmntXPropStr(lbl, MsrmntXPropsEnum.LabelCaption);
        }
    }

    /// <summary>
    /// A work-item node whose description, unit and quantity come from the first
    /// WBSMeasurementsTree row with WPGID equal to Id. Indexing rows[0] throws if no row matches.
    /// </summary>
    public class MsvItem : MsvLegendNode
    {
        public MsvItem(ProjectDomain proj, vdDocument doc, Guid id, MsvLegendNode parent) : base(proj, doc, id, parent)
        {
            LegendType = LegendType.ltWorkItem;
            var rows = Proj.WBSMeasurementsTree.Select(string.Format("WPGID = '{0}'", Id));
            Description = rows[0]["WPDescr"].ToString();
            Unit = rows[0]["WPUnit"].ToString();
            Value = ilLIB.o2d(rows[0]["Qnt"]);
        }
    }

    /// <summary>
    /// A measurement node that loads its description, value, type, color and legend symbol block
    /// from the project's Measurements table and the drawing.
    /// </summary>
    public class MsvMeasurement : MsvLegendNode
    {
        public Guid ItemId { get; set; }
        public Color Color { get; set; }
        public int Type { get; set; }
        public vdBlock Block { get; set; }
        public vdLayer Layer { get; set; }
        public MsvLabel Label { get; set; }

        public MsvMeasurement(ProjectDomain proj, vdDocument doc, Guid id, MsvLegendNode parent) : base(proj, doc, id, parent)
        {
            GetLegendData();
        }

        /// <summary>
        /// Leaves every field at its default and LegendType at ltNone when no measurement row
        /// matches Id. Type 1 (count) uses the block named in the layer's MSRMNTBlock4Count
        /// property, and if that block is missing LegendType stays ltNone. Any other type picks a
        /// stock block: 2 gives "MsrmntBlockL", 3 gives "MsrmntBlockA", and every other value, 0
        /// included, gives "MsrmntBlockV". A stock block is loaded from its .dwg file under
        /// exnFolder\Images\DrawingTable when the document lacks it.
        /// </summary>
        private void GetLegendData()
        {
            var mrows = Proj.Measurements.Select(string.Format("MSRMNTGID = '{0}'", Id));

            if (mrows.Length == 0)
                return;

            Description = mrows[0]["MSRMNTDescr"].ToString();
            Unit = mrows[0]["MSRMNTUnit"].ToString();
            Value = ilLIB.o2d(mrows[0]["MSRMNTValue"]);
            Type = Convert.ToInt32(mrows[0]["MSRMNTType"]);
            // The column holds a packed ARGB integer.
            Color = Color.FromArgb(Convert.ToInt32(mrows[0]["MSRMNTColor"]));
            MsrmntLabel = mrows[0]["MSRMNTLabel"].ToString(); 

            // When ItemId is set, the value comes from the WBS row that joins this measurement to
            // that item, and the unit is blanked.
            if (ItemId!= Guid.Empty)
            {
                mrows = Proj.WBSMeasurementsTree.Select(string.Format("(MSRMNTGID = '{0}') and (ObjParentGID = '{1}')", Id, ItemId));
                Value = ilLIB.o2d(mrows[0]["Qnt"]);
                Unit = "";
            }
            Layer = Doc.GetLayerOnXProp("MSRMNTGID", Id.ToString());

            if (Type == 1) // count
            {
                Block = Doc.Blocks.FindName(Layer.GetXPropStr("MSRMNTBlock4Count"));

                if (Block != null)
                {
                    Block.SetKeepColor();
                    LegendType = LegendType.ltCountMeasurement;
                }
            }
            else
            {
                string blockName = "MsrmntBlock" + (Type == 2 ? "L" : Type == 3 ? "A" : "V");
                Block = Doc.Blocks.FindName(blockName);

                if (Block == null)
                    Block = Doc.Blocks.AddFromFile(string.Format(ILStandardLIB.ilStandardLIB.exnFolder + @"\Images\DrawingTable\{0}.dwg", blockName), true);

                Block.SetKeepColor();
                LegendType = (Type==2? LegendType.ltLengthMeasurement : (Type==3? LegendType.ltAreaMeasurement : LegendType.ltVolumeMeasurement));
            }

            // assign byblock color to the block entities
            if (Block != null)
            {
                // Update is called after the color flags change so the block reflects them.
                for (int i = 0; i < Block.Entities.Count; i++)
                    Block.Entities[i].PenColor.ColorFlag = VectorDraw.Professional.vdObjects.vdColor.ColorType.ByBlock;

                Block.Update();
            }
        }
    }

    /// <summary>
    /// A legend node that holds a scale text, starting empty.
    /// </summary>
    public class MsvScale : MsvLegendNode
    {
        public string Scale { get; set; }
        public MsvScale(ProjectDomain proj, vdDocument doc, Guid id, MsvLegendNode parent) : base(proj, doc, id, parent)
        {
            Scale = "";
        }
    }

    /// <summary>
    /// Holds the input list of measurement GIDs, usually filled by Msrmnts2dTables.CollectMsrmnts,
    /// and the sorted top-level nodes that BuildItems produces from it.
    /// </summary>
    public class MsvLegends
    {
        private ProjectDomain Proj { get; set; }
        public List<Guid> Measurements { get; set; }
        public List<MsvLegendNode> Items { get; set; }

        public MsvLegends(ProjectDomain proj)
        {
            Proj = proj;
            Items = new List<MsvLegendNode>();
            Measurements = new List<Guid>();
        }

        /// <summary>
        /// A linear search over the top-level nodes only; it returns the index of the first node
        /// with nodeId, or -1.
        /// </summary>
        private int GetItem(Guid nodeId)
        {
            for (int i = 0; i < Items.Count; i++)
                if (Items[i].Id == nodeId)
                    return i;

            return -1;
        }

        /// <summary>
        /// Items is cleared on each call but Measurements is not. A mode without a case, such as
        /// bmNone, leaves Items empty.
        /// </summary>
        public void BuildItems(vdDocument doc, BuildMode bm, Msrmnts2dTableSpec mts)
        {
            Items.Clear();

            switch (bm)
            {
                case BuildMode.bmMeasurements:
                    PrepareMsrmnts(doc, mts);
                    break;

                case BuildMode.bmMeasurementLabels:
                    PrepareMeasurementLabels(doc, mts);
                    break;

                case BuildMode.bmItemMeasurements:
                case BuildMode.bmItems:
                    PrepareMeasurementItems(bm, doc, mts);
                    break;
            }
        }

        private void PrepareMsrmnts(vdDocument doc, Msrmnts2dTableSpec mts)
        {
            foreach (Guid gid in Measurements)
                Items.Add(new MsvMeasurement(Proj, doc, gid, null));

            // The sort is ascending when SortDescending equals 0 and descending for any other
            // value.
            Items.Sort(new OrderMsrmnts(mts.Params.SortingField, mts.Params.SortDescending == 0));
        }
        
        /// <summary>
        /// For each measurement that has a layer in the document, it adds one measurement node and
        /// attaches label nodes as its children. The label records come from LoadData, are filtered
        /// to this measurement and ordered by MIId. For each record, every figure referenced by the
        /// layer is tested with CalcFig against the record's MIId, and on a match the figure's
        /// label inserts are resolved from the ';'-separated ids in its FigLabelsIds property.
        /// </summary>
        private void PrepareMeasurementLabels(vdDocument doc, Msrmnts2dTableSpec mts)
        {
            DataTable lt = Proj.Services.LoadData(Guid.Empty, null, new DataItem[] { DataItem.MeasurementsItem }, null, new object[1], 0, null).Tables[0];

            foreach (Guid gid in Measurements)
            {
                var lyr = doc.GetLayerOnXProp("MSRMNTGID", gid.ToString());

                if (lyr == null)
                    continue;

                var mn = new MsvMeasurement(Proj, doc, gid, null);
                Items.Add(mn);
                vdEntities ents = lyr.GetReferenceObjects();

                var mrows = Proj.Measurements.Select(string.Format("MSRMNTGID = '{0}'", gid));
                // rows[0] requires a Measurements row for every GID that has a layer; the existing
                // comment lists the type codes.
                int mtype = ilLIB.ToInt(mrows[0]["MSRMNTType"], 0); // 0 - Unknown;,  1 - Count, 2 - Length, 3 - Area, 4 - Volume

                DataRow[] labels = lt.Select(string.Format("MIMeasurementGID = '{0}'", gid), "MIId");
                
                foreach (DataRow r in labels)
                {
                    int LmisCntrId = ilLIB.ToInt(r["MIId"], 0);
                    int LabelJobType = ilLIB.ToInt(r["MIJobType"], 0);
                    bool isAreaMPL = (LabelJobType == (int)MeasurementLabelJobType.mljtMeasurement) ||
                                     (LabelJobType == (int)MeasurementLabelJobType.mljtMeasurementAndCaption) ||
                                     (LabelJobType == (int)MeasurementLabelJobType.mljtMeasurementValueOnly) ||
                                     (LabelJobType == (int)MeasurementLabelJobType.mljtMeasurementValue);

                    // True only for area or volume measurements whose label job type is one of the
                    // four distance or dimension types.
                    bool isVolumeMPL = ((mtype == (int)MeasurementType.mstArea) || (mtype == (int)MeasurementType.mstVolume)) &&
                                       ((LabelJobType == (int)MeasurementLabelJobType.mljtParallelDistToAxis) ||
                                       (LabelJobType == (int)MeasurementLabelJobType.mljtPerpendicularDistToAxis) ||
                                       (LabelJobType == (int)MeasurementLabelJobType.mljtLabelDimension) ||
                                       (LabelJobType == (int)MeasurementLabelJobType.mljtDimensionDimension));

                    foreach (vdFigure f in ents)
                    {
                        if (f.CalcFig(LmisCntrId))
                        {
                            string xp = MsrmntXProps.GetMsrmntXPropStr(f, MsrmntXPropsEnum.FigLabelsIds).Trim();

                            var ids = xp.Split(';');
                            var labels2Process = new List<vdInsert>();

                            foreach (string s in ids)
                                labels2Process.Add(f.Layer.GetFigByLrFigId(s.ToULong()) as vdInsert);

                            // Line measurements, and area or volume ones with those job types,
                            // take their MType labels. The else branch below is therefore reached
                            // only for area or volume records without such a job type, and those
                            // take MCaption labels when the job type is one of the measurement
                            // ones.
                            if ((mtype == (int)MeasurementType.mstLine) || isVolumeMPL)
                            {
                                for (var i = 0; i < labels2Process.Count; i++)
                                {
                                    if (labels2Process[i].FigLabelType() == FigDtlType.MType)
                                    {
                                        // A rectangle gets one combined child from label i and
                                        // label i+1, for example "2.50/1.20", and the loop stops.
                                        // This needs the next label in the list to exist.
                                        if (f is vdRect)
                                        {
                                            new MsvLabel(Proj, doc, gid, mn, f, labels2Process[i], labels2Process[i].GetMsrmntXPropStr(MsrmntXPropsEnum.LabelValue) + "/" + labels2Process[i + 1].GetMsrmntXPropStr(MsrmntXPropsEnum.LabelValue));
                                            break;
                                        }
                                        else
                                            new MsvLabel(Proj, doc, gid, mn, f, labels2Process[i]);
                                    }
                                }
                            }
                            else if (mtype == (int)MeasurementType.mstArea || mtype == (int)MeasurementType.mstVolume)
                            {
                                for (var i = 0; i < labels2Process.Count; i++)
                                {
                                    if (isAreaMPL && (labels2Process[i].FigLabelType() == FigDtlType.MCaption))
                                        new MsvLabel(Proj, doc, gid, mn, f, labels2Process[i]);
                                }
                            }
                        }
                    }
                }

                // Children are sorted by OrderMsrmntLabels, that is by figure counter, with a
                // tie-break on the caption for MType labels.
                if (mn.Children.Count > 1)
                    mn.Children.Sort(new OrderMsrmntLabels());
            }

            Items.Sort(new OrderMsrmnts(mts.Params.SortingField, mts.Params.SortDescending == 0));
        }

        /// <summary>
        /// Each WBS row linking a measurement to a parent object yields one item node per distinct
        /// ObjParentGID; GetItem keeps items unique across all measurements. In bmItemMeasurements
        /// mode each row also adds a measurement child whose value is that row's Qnt and whose unit
        /// is blank. bmItems produces items only.
        /// </summary>
        private void PrepareMeasurementItems(BuildMode bm, vdDocument doc, Msrmnts2dTableSpec mts)
        {
            foreach (Guid gid in Measurements)
            {
                var rows = Proj.WBSMeasurementsTree.Select(string.Format("MSRMNTGID = '{0}'", gid));

                foreach (var r in rows)
                {
                    var itemId = new Guid(r["ObjParentGID"].ToString());

                    var i = GetItem(itemId);

                    MsvItem item;

                    if (i == -1)
                    {
                        item = new MsvItem(Proj, doc, itemId, null);
                        Items.Add(item);
                        i = Items.Count - 1;
                    }
                    else
                        item = Items.Where(itm => itm.Id == itemId).FirstOrDefault() as MsvItem;

                    if (bm == BuildMode.bmItemMeasurements)
                    {
                        var m = new MsvMeasurement(Proj, doc, gid, item);
                        m.ItemId = itemId;
                        // These assignments overwrite what the MsvMeasurement constructor loaded
                        // from the Measurements table, because ItemId is set only after
                        // construction.
                        m.Value = ilLIB.o2d(r["Qnt"]);
                        m.Unit = "";
                    }
                }
            }

            // Items are sorted by description, and then each item's children are sorted by the
            // spec's sorting field and direction.
            Items.Sort(new OrderWBSItems());

            foreach (var itm in Items)
                if (itm.Children.Count > 1)
                    itm.Children.Sort(new OrderMsrmnts(mts.Params.SortingField, mts.Params.SortDescending == 0));
        }
    }

    /// <summary>
    /// Orders label nodes; any pair where either node is not an MsvLabel compares as equal.
    /// </summary>
    public class OrderMsrmntLabels : IComparer<MsvLegendNode>
    {
        public int Compare(MsvLegendNode x, MsvLegendNode y)
        {
            var l1 = x as MsvLabel;
            var l2 = y as MsvLabel;
            if (l1 == null || l2 == null)
                return 0;

            int res = 0;
            string captionX = l1.Caption;
            string captionY = l2.Caption;

            // For two MType labels with the same counter, each caption is reversed, the part up to
            // "." is taken, reversed back and parsed as an int with 0 as fallback, and the two
            // numbers are subtracted. Any exception makes the pair equal.
            if ((x.FigCntr == y.FigCntr) && (x is MsvLabel) && (y is MsvLabel) && (((x as MsvLabel).LabelType == FigDtlType.MType) && ((y as MsvLabel).LabelType == FigDtlType.MType)))
            {
                // assuming that the numbers of the same value have the same number of decimals and its usually 2... or 4 
                try 
                {
                    string rx = captionX.ReverseStr().Replace(ilStandardLIB.DecPt4View, ilStandardLIB.DecPt4Calc);
                    int nx = rx.StrUpToToken(".").ReverseStr().ToInt(0);
                    string ry = captionY.ReverseStr();
                    int ny = ry.StrUpToToken(".").ReverseStr().ToInt(0);
                    res = nx - ny;
                }
                catch { res = 0; }
            }
            else
                res = x.FigCntr - y.FigCntr;

            return res;
        }
    }

    /// <summary>
    /// Orders measurement nodes by a string key built from the chosen field, either ascending or
    /// descending. Non-measurement nodes compare as equal.
    /// </summary>
    public class OrderMsrmnts : IComparer<MsvLegendNode>
    {
        private int m_SortingField;
        private bool m_IsAsc;

        public OrderMsrmnts(int sortingField, bool isAsc)
        {
            m_IsAsc = isAsc;
            m_SortingField = sortingField;
        }

        public int Compare(MsvLegendNode x, MsvLegendNode y)
        {
            var m1 = x as MsvMeasurement;
            var m2 = y as MsvMeasurement;
            if (m1 == null || m2 == null)
                return 0;

            if (m_IsAsc)
                return string.Compare(SortingKey(m1, m_SortingField), SortingKey(m2, m_SortingField));
            else
                return string.Compare(SortingKey(m2, m_SortingField), SortingKey(m1, m_SortingField));
        }

        /// <summary>
        /// An unknown field value yields an empty key for every node, which makes all nodes equal.
        /// </summary>
        private string SortingKey(MsvMeasurement m, int sortingField)
        {
            string s = string.Empty;
            switch ((Msrmnts2dTableSortingField)sortingField)
            {
                case Msrmnts2dTableSortingField.Description:
                    s = m.Description;
                    break;
                case Msrmnts2dTableSortingField.MsrmntLabel:
                    s = m.MsrmntLabel;
                    break;
                case Msrmnts2dTableSortingField.Value:
                    // Zero-padding makes string order follow numeric order for non-negative
                    // values: 2.5 gives "000000000000002.50000000", which sorts before 10 as
                    // "000000000000010.00000000".
                    s = m.Value.ToString("000000000000000.00000000");
                    break;
            }

            return s;
        }
    }

    /// <summary>
    /// Orders work-item nodes by description with string.Compare; any other node type compares as
    /// equal.
    /// </summary>
    public class OrderWBSItems : IComparer<MsvLegendNode>
    {
        public int Compare(MsvLegendNode x, MsvLegendNode y)
        {
            var i1 = x as MsvItem;
            var i2 = y as MsvItem;
            if (i1 == null || i2 == null)
                return 0;

            return string.Compare(i1.Description, i2.Description);
        }
    }

    /// <summary>
    /// Dialog options. Mode is bound to the radio group's SelectedIndex, so 0 selects the first
    /// entry, "Measurements", although the radio items carry the values 1 to 4.
    /// </summary>
    public class MsvOptions
    {
        public MsvOptions()
        {
            BuildAllOpenDocs = false;
            Mode = 0;
        }

        public bool BuildAllOpenDocs { get; set; }
        public int Mode { get; set; }
    }

    /// <summary>
    /// The options dialog. Its bindings write the chosen mode index and the "Build all open docs"
    /// flag straight into the MsvOptions instance passed in.
    /// </summary>
    public class MsvOptionsFrm : ilFormDialog
    {
        private MsvOptions m_Options;

        public MsvOptionsFrm(Guid operationId, MsvOptions options)
            : base(operationId)
        {
            InitializeComponent();
            AdjustStandardButtonsPositions(false, true);
            PrepareControls(null, null, null, false);

            m_Options = options;

            // SelectedIndex is zero-based, so Mode stores the position in the list, not the item's
            // value.
            rgMode.DataBindings.Add("SelectedIndex", options, "Mode");
            ceBuildAll.DataBindings.Add("EditValue", options, "BuildAllOpenDocs");

            // Index 1 is the "Measurement labels" entry, which is enabled only when
            // LicenseController.IsExnPro is true.
            rgMode.Properties.Items[1].Enabled = LicenseController.IsExnPro;
        }

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Disposes the designer container when disposing, then lets the base dialog dispose the
        /// rest.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.ceBuildAll = new DevExpress.XtraEditors.CheckEdit();
            this.rgMode = new DevExpress.XtraEditors.RadioGroup();
            ((System.ComponentModel.ISupportInitialize)(this.pcDialog)).BeginInit();
            this.pcDialog.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ceBuildAll.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rgMode.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // pcDialog
            // 
            this.pcDialog.Location = new System.Drawing.Point(0, 174);
            this.pcDialog.Size = new System.Drawing.Size(306, 43);
            // 
            // btnOk
            // 
            this.btnOk.Location = new System.Drawing.Point(-446, 8);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(-354, 8);
            // 
            // ttcCommon
            // 
            this.ttcCommon.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(161)));
            this.ttcCommon.Appearance.Options.UseFont = true;
            // 
            // ceBuildAll
            // 
            this.ceBuildAll.Location = new System.Drawing.Point(24, 150);
            this.ceBuildAll.Name = "ceBuildAll";
            this.ceBuildAll.Properties.Caption = "Build all open docs";
            this.ceBuildAll.Size = new System.Drawing.Size(232, 19);
            this.ceBuildAll.TabIndex = 1;

            // 
            // rgMode
            // 
            this.rgMode.Location = new System.Drawing.Point(24, 24);
            this.rgMode.Name = "rgMode";
            this.rgMode.Properties.Items.AddRange(new DevExpress.XtraEditors.Controls.RadioGroupItem[] {
            new DevExpress.XtraEditors.Controls.RadioGroupItem((byte)1, "Measurements"),
            new DevExpress.XtraEditors.Controls.RadioGroupItem((byte)2, "Measurement labels"),
            new DevExpress.XtraEditors.Controls.RadioGroupItem((byte)3, "Items and measurements"),
            new DevExpress.XtraEditors.Controls.RadioGroupItem((byte)4, "Items")});
            this.rgMode.Size = new System.Drawing.Size(167, 120);
            this.rgMode.TabIndex = 2;
            // 
            // MsvOptionsFrm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(306, 217);
            this.Controls.Add(this.rgMode);
            this.Controls.Add(this.ceBuildAll);
            this.Name = "MsvOptionsFrm";
            this.Text = "Options";
            this.Controls.SetChildIndex(this.pcDialog, 0);
            this.Controls.SetChildIndex(this.ceBuildAll, 0);
            this.Controls.SetChildIndex(this.rgMode, 0);
            ((System.ComponentModel.ISupportInitialize)(this.pcDialog)).EndInit();
            this.pcDialog.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ceBuildAll.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rgMode.Properties)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        private DevExpress.XtraEditors.CheckEdit ceBuildAll;
        private DevExpress.XtraEditors.RadioGroup rgMode;
    }

    /// <summary>
    /// A measurements table that also owns an MsvLegends instance for the same project.
    /// </summary>
    public class MsvSheetNU : MsrmntsTable
    {
        public MsvLegends Legends { get; set; }
        public MsvSheetNU(ProjectDomain proj) : base(proj)
        {
            Legends = new MsvLegends(proj);
        }
    }
}
