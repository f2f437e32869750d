/*
 * Builds a flat analysis of quantity-takeoff data for one WP id: WBS rows, measurement rows and
 * instance rows are projected from DataTables into MeasurementsAnalysisRow lists, linked by
 * ParentId, and enriched with WP values and formulas. Both Build overloads load the data, then
 * call GetWBSList, GetMeasurementsList, GetInstancesList and PrepareFormulae in that order,
 * because PrepareFormulae reads the two lists filled just before it. GetFigures then walks the
 * same lists and fills FiguresList. It opens each measurement's drawing through a per-object
 * document cache, and runs either directly or inside a cancellable progress form. Proj, set by
 * Build, is shared by every later step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ILVSLib;
using System.Data;
using HostServices;
using Licensing;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdPrimaries;
using System.Windows.Forms;
using ObroRel.Msrmnts2d;
using RsrcMngr;
using VectorDraw.Professional.Components;
using System.Drawing;
using static VectorDraw.Render.vdRenderBase;

namespace ObroRel
{
    /// <summary>
    /// Holds the result lists of one analysis; each Build call rebuilds every list, and loaded
    /// drawings stay cached in m_Docs for the life of the object.
    /// </summary>
    public class MeasurementsAnalysis : IMeasurementsAnalysis
    {
        /// <summary>
        /// One row per WBS item of the loaded WBS table, with its summed WP value.
        /// </summary>
        private List<MeasurementsAnalysisRow> m_WBSList = null;
        /// <summary>
        /// One row per non-deleted measurement, each parented to the WP id passed to Build.
        /// </summary>
        private List<MeasurementsAnalysisRow> m_MeasurementsList = null;
        /// <summary>
        /// One row per instance that has data, parented to its measurement id.
        /// </summary>
        private List<MeasurementsAnalysisRow> m_InstancesList = null;
        /// <summary>
        /// Replaced with a new list at the start of every GetFigures call, then filled by
        /// DoGetFigures.
        /// </summary>
        private List<MeasurementFigure> m_MeasurementFiguresList = null;
        /// <summary>
        /// Drawing cache keyed by sheet id, created lazily by GetDoc, so CountTotalFigures and
        /// DoGetFigures share one load per drawing.
        /// </summary>
        private Dictionary<Guid, vdDocument> m_Docs = null;
        private TemplateParams m_TemplateSetupParams = null;
        /// <summary>
        /// Non-null only while cbGetFigures runs; DoGetFigures reports progress and checks for
        /// cancel only when it is set.
        /// </summary>
        ilWaitFrm m_WaitFrm = null; 
        /// <summary>
        /// Passed unchanged to every Proj.Services.LoadData call.
        /// </summary>
        private Guid m_OperationId = Guid.Empty;

        public MeasurementsAnalysis(Guid operationId)
        {
            m_OperationId = operationId;
        }

        /// <summary>
        /// Null until a Build overload sets it; GetDoc, PrepareFormulae and TemplateSetupParams
        /// dereference it.
        /// </summary>
        private ProjectDomain Proj { get; set; }

        /// <summary>
        /// The list getters return the fields themselves, so callers see and can change the live
        /// lists; each is null until Build runs.
        /// </summary>
        public List<MeasurementsAnalysisRow> MeasurementsList
        {
            get
            {
                return m_MeasurementsList;
            }
        }

        public List<MeasurementsAnalysisRow> InstancesList
        {
            get
            {
                return m_InstancesList;
            }
        }

        public List<MeasurementsAnalysisRow> WBSList
        {
            get
            {
                return m_WBSList;
            }
        }

        public List<MeasurementFigure> FiguresList
        {
            get
            {
                return m_MeasurementFiguresList;
            }
        }

        /// <summary>
        /// Returns the display form of the Func column only when exactly one row matches both ids;
        /// no match, several matches or an empty id give "".
        /// </summary>
        private string GetFormula(Guid wpGID, Guid msrmntGID, DataTable msrmntsWPs)
        {
            if (wpGID == Guid.Empty || msrmntGID == Guid.Empty)
                return "";

            // Ids are formatted inside single quotes so DataTable.Select compares them as Guid
            // literals.
            DataRow[] d = msrmntsWPs.Select(string.Format("WPGID = '{0}' AND MSRMNTGID = '{1}'", wpGID, msrmntGID));
            if (d.Length == 1)
                return ilLIB.Func2View(d[0][MsrmntWPFields.Func.ToString()].ToString());
            else
                return "";
        }

        /// <summary>
        /// When no row, or more than one row, matches the WP and instance number, the ref arguments
        /// keep the values the caller passed in (PrepareFormulae passes 0 and "").
        /// </summary>
        private void GetInstanceWPValue(DataTable dt, Guid wpId, int instanceId, ref double val, ref string formulaNoParams, ref string prms)
        {
            DataRow[] d = dt.Select(string.Format("(WPGID = '{0}') and ({1} = {2})", wpId, MsrmntInstncWPFields.InstanceId, instanceId));
            if (d.Length == 1)
            {
                val = Convert.ToDouble(d[0][MsrmntInstncWPFields.Value.ToString()].ToString());
                formulaNoParams = d[0][MsrmntInstncWPFields.Func.ToString()].ToString();
                prms = d[0][MsrmntInstncWPFields.Params.ToString()].ToString();
            }
        }

        /// <summary>
        /// For each measurement row this gathers its instances sorted by InstanceNo, stores their
        /// count, sets the WP formula, and copies each instance's WP value, formula and params from
        /// the instance-WP table. With msrmnt null the table is loaded from host services once per
        /// measurement; otherwise the in-memory table of msrmnt is reused.
        /// </summary>
        private void PrepareFormulae(Guid wpGID, DataTable msrmntsWPs, bool appendInstanceDescriptionToMeasurementDescription, Msrmnt2d msrmnt)
        {
            if (wpGID == Guid.Empty)
                return;

            foreach (MeasurementsAnalysisRow msrmntAnalysisRow in MeasurementsList)
            {
                List<MeasurementsAnalysisRow> instances =
                    (from i in InstancesList where i.RowType == MeasurementsAnalysisRowType.Instance && i.ParentId == msrmntAnalysisRow.Id orderby i.InstanceNo select i).ToList();

                DataTable msrmntInstancesWPs = null;
                if (msrmnt == null)
                    msrmntInstancesWPs = Proj.Services.ProjectsHostServices.LoadMeasurementInstancesWPs(Guid.Empty, string.Format("MSRMNTGID={0}", msrmntAnalysisRow.Id), null);
                else
                    msrmntInstancesWPs = msrmnt.TblMeasurementInstancesWPs;
                // The count is stored before the checks below, which depend on it.
                msrmntAnalysisRow.MsrmntInstancesNo = instances.Count;
                // With the flag set and exactly one instance, a measurement "Plaster" whose
                // instance is "Wall A" becomes "Plaster (Wall A)"; the count check also keeps
                // instances[0] from being read on an empty list.
                if ((appendInstanceDescriptionToMeasurementDescription) && msrmntAnalysisRow.MsrmntInstancesNo == 1)
                    msrmntAnalysisRow.Description += string.Format(" ({0})", instances[0].Description);
                msrmntAnalysisRow.Formula = GetFormula(wpGID, msrmntAnalysisRow.Id, msrmntsWPs);

                foreach (MeasurementsAnalysisRow instance in instances)
                {
                    double val = 0;
                    string formulaNoParams = "";
                    string prms = "";
                    GetInstanceWPValue(msrmntInstancesWPs, wpGID, instance.InstanceNo, ref val, ref formulaNoParams, ref prms);
                    instance.WPValue = val;
                    instance.FormulaNoSymbols = formulaNoParams;
                    instance.InstanceParams = prms;

                    // A one-instance measurement carries that instance's formula and params on its
                    // own row, so it can read as a single line.
                    if (msrmntAnalysisRow.MsrmntInstancesNo == 1)
                    {
                        msrmntAnalysisRow.FormulaNoSymbols = ilLIB.Num2View(instance.FormulaNoSymbols);
                        msrmntAnalysisRow.InstanceParams = instance.InstanceParams;
                    }
                }
            }
        }

        /// <summary>
        /// Picks the quantity column that matches the measurement type, e.g. Area reads MSRMNTArea;
        /// any other type, Text included, reads MSRMNTValue, and a null cell yields 0.
        /// </summary>
        private double GetR(DataRow dr)
        {
            string suffix = "";
            switch (Convert.ToInt32(dr[MsrmntFields.MSRMNTType.ToString()].ToString()))
            {
                case ((int)MeasurementType.Count):
                    suffix = "Count";
                    break;
                case ((int)MeasurementType.Length):
                    suffix = "Length";
                    break;
                case ((int)MeasurementType.Area):
                    suffix = "Area";
                    break;
                case ((int)MeasurementType.Volume):
                    suffix = "Volume";
                    break;
                default:
                    suffix = "Value";
                    break;
            }

            // Field<double> needs the column to be typed double; the null check comes first
            // because Field<double> cannot return a null cell.
            return ilLIB.IsNull(dr["MSRMNT" + suffix]) ? 0 : dr.Field<double>("MSRMNT" + suffix);
        }

        /// <summary>
        /// Sums the Value column over the WP's rows, restricted to one measurement when msrmntGID
        /// is set; with Guid.Empty it totals every measurement of the WP, as GetWBSList uses it.
        /// Rows worth 3.5 and 1.5 give 5; no rows give 0.
        /// </summary>
        private double GetWPValue(DataTable msrmntsWPs, Guid wpGID, Guid msrmntGID)
        {
            if (wpGID == Guid.Empty)
                return 0;

            string filter = string.Format("({0} = '{1}')", MsrmntWPFields.WPGID, wpGID);
            if (msrmntGID != Guid.Empty)
                filter += string.Format(" and ({0} = '{1}')", MsrmntWPFields.MSRMNTGID, msrmntGID);
            DataRow[] wps = msrmntsWPs.Select(filter);
            double sum = 0;
            foreach (DataRow dr in wps)
                sum += Convert.ToDouble(dr[MsrmntWPFields.Value.ToString()]);

            return sum;
        }

        private void ShowList(string listType, List<MeasurementsAnalysisRow> list)
        {
        }

        private void GetWBSList(DataTable dt, DataTable msrmntsWPs)
        {
            // Deleted rows and the row whose WPGID equals the project id are left out; the query
            // is deferred and runs GetWPValue per row only when ToList materializes it.
            var wbsRows = from dr in dt.AsEnumerable()
                          where dr.RowState != DataRowState.Deleted && dr.Field<Guid>(MsrmntWPFields.WPGID.ToString()) != Proj.ProjGID
                          select new MeasurementsAnalysisRow()
                          {
                              Id = dr.Field<Guid>(MsrmntWPFields.WPGID.ToString()),
                              ParentId = Guid.Empty,
                              RowType = MeasurementsAnalysisRowType.WBS,
                              Description = dr.Field<string>(MsrmntWPFields.WPDescr.ToString()),
                              Unit = dr.Field<string>(MsrmntWPFields.WPUnit.ToString()),
                              WPValue = GetWPValue(msrmntsWPs, dr.Field<Guid>(MsrmntWPFields.WPGID.ToString()), Guid.Empty),
                              WIType = ((dt.Columns["WIType"] == null) || (ilLIB.IsNull(dr["WIType"]))) ? (int)WIQuantityTakeOffType.qtoSimple : Convert.ToInt32(dr["WIType"].ToString())
                          };

            m_WBSList = wbsRows.ToList<MeasurementsAnalysisRow>();
            ShowList("WBS", m_WBSList);
        }

        /// <summary>
        /// Each non-deleted measurement row becomes an analysis row; R holds the type-selected
        /// quantity from GetR, while C, L and A keep every raw quantity, and null numeric cells
        /// become 0 or "".
        /// </summary>
        private void GetMeasurementsList(Guid wpGID, DataTable dt, DataTable msrmntsWPs)
        {
            var msrmntRows = from dr in dt.AsEnumerable()
                             where !(dr.RowState == DataRowState.Deleted)
                             select new MeasurementsAnalysisRow()
                             {
                                 Id = dr.Field<Guid>(MsrmntFields.MSRMNTGID.ToString()),
                                 ParentId = wpGID,
                                 RowType = MeasurementsAnalysisRowType.Measurement,
                                 Description = dr.Field<string>(MsrmntFields.MSRMNTDescr.ToString()),
                                 DrngGID = dr.Field<Guid>(MsrmntFields.MSRMNTDRNGGID.ToString()),
                                 MsrmntAnalysisInTriangles = Convert.ToInt16(dr[MsrmntFields.MSRMNTAnalysisInTriangles.ToString()].ToString()),
                                 MsrmntType = Convert.ToInt32(dr[MsrmntFields.MSRMNTType.ToString()].ToString()),
                                 Value = ilLIB.IsNull(dr[MsrmntFields.MSRMNTValue.ToString()]) ? 0 : Convert.ToDouble(dr[MsrmntFields.MSRMNTValue.ToString()].ToString()),
                                 Unit = dr.Field<string>(MsrmntFields.MSRMNTUnit.ToString()),
                                 R = GetR(dr),
                                 C = ilLIB.IsNull(dr[MsrmntFields.MSRMNTCount.ToString()]) ? 0 : Convert.ToDouble(dr[MsrmntFields.MSRMNTCount.ToString()].ToString()),
                                 L = ilLIB.IsNull(dr[MsrmntFields.MSRMNTLength.ToString()]) ? 0 : Convert.ToDouble(dr[MsrmntFields.MSRMNTLength.ToString()].ToString()),
                                 A = ilLIB.IsNull(dr[MsrmntFields.MSRMNTArea.ToString()]) ? 0 : Convert.ToDouble(dr[MsrmntFields.MSRMNTArea.ToString()].ToString()),
                                 Expression = ilLIB.IsNull(dr[MsrmntFields.MSRMNTExpr.ToString()]) ? "" : ilLIB.Num2View(dr.Field<string>(MsrmntFields.MSRMNTExpr.ToString())),
                                 WPValue = GetWPValue(msrmntsWPs, wpGID, dr.Field<Guid>(MsrmntFields.MSRMNTGID.ToString()))
                             };

            m_MeasurementsList = msrmntRows.ToList<MeasurementsAnalysisRow>();
            ShowList("Measurements", m_MeasurementsList);
        }

        /// <summary>
        /// An instance counts as having data when its expression is non-empty or its value is
        /// non-zero within 1e-09; a null value counts as 0, so a row with value 1e-10 and no
        /// expression is dropped.
        /// </summary>
        private bool InstanceHasData(DataRow dr)
        {
            double val = ilLIB.IsNull(dr["MIValue"]) ? 0 : Convert.ToDouble(dr["MIValue"]);
            return (!string.IsNullOrEmpty(dr["MIExpr"].ToString())) || (!val.IsZero(1e-09));
        }

        private void GetInstancesList(DataTable dt, DataTable msrmnts)
        {
            // Deleted and empty instances are filtered out before projection, so InstanceNo values
            // in the list can have gaps.
            var instanceRows = from dr in dt.AsEnumerable()
                               where (dr.RowState != DataRowState.Deleted && InstanceHasData(dr))
                               select new MeasurementsAnalysisRow()
                               {
                                   // A new Guid per row on every build, so instance Ids are not
                                   // stable; linkage to measurements goes through ParentId and
                                   // InstanceNo instead.
                                   Id = Guid.NewGuid(),
                                   ParentId = dr.Field<Guid>(MsrmntInstncFields.MIMeasurementGID.ToString()),
                                   RowType = MeasurementsAnalysisRowType.Instance,
                                   Description = dr[MsrmntInstncFields.MIDescr.ToString()].ToString(),
                                   InstanceType = Convert.ToInt32(dr[MsrmntInstncFields.MIJobType.ToString()].ToString()),
                                   InstanceNo = Convert.ToInt32(dr[MsrmntInstncFields.InstanceId.ToString()].ToString()),
                                   Value = ilLIB.IsNull(dr[MsrmntInstncFields.MIValue.ToString()]) ? 0 : Convert.ToDouble(dr[MsrmntInstncFields.MIValue.ToString()]),
                                   R = ilLIB.IsNull(dr[MsrmntInstncFields.MIValue.ToString()]) ? 0 : Convert.ToDouble(dr[MsrmntInstncFields.MIValue.ToString()]),
                                   C = ilLIB.IsNull(dr[MsrmntInstncFields.MICount.ToString()]) ? 0 : Convert.ToDouble(dr[MsrmntInstncFields.MICount.ToString()]),
                                   L = ilLIB.IsNull(dr[MsrmntInstncFields.MILength.ToString()]) ? 0 : Convert.ToDouble(dr[MsrmntInstncFields.MILength.ToString()]),
                                   A = ilLIB.IsNull(dr[MsrmntInstncFields.MIArea.ToString()]) ? 0 : Convert.ToDouble(dr[MsrmntInstncFields.MIArea.ToString()]),
                                   Expression = ilLIB.IsNull(dr[MsrmntInstncFields.MIExpr.ToString()]) ? "" : ilLIB.Func2View(dr.Field<string>(MsrmntInstncFields.MIExpr.ToString())),
                                   InstanceSign = Convert.ToInt32(dr[MsrmntInstncFields.MISign.ToString()]),
                                   FormulaNoSymbols = "",
                                   InstanceParams = "",
                                   InstanceData = dr[MsrmntInstncFields.MIData.ToString()].ToString(),
                                   WPValue = 0
                               };
            m_InstancesList = instanceRows.ToList<MeasurementsAnalysisRow>();
            ShowList("Instances", m_InstancesList);
        }

        /// <summary>
        /// Uses the in-memory tables of a single measurement object and loads only the WBS table
        /// from the service; msrmnt must be a Msrmnt2d, otherwise msrmntX is null and the next line
        /// throws.
        /// </summary>
        public void Build(IMeasurement msrmnt, Guid wpGID, bool createImages)
        {
            Msrmnt2d msrmntX = msrmnt as Msrmnt2d;
            Proj = msrmntX.Proj;
            DataSet dataSet = Proj.Services.LoadData(
                m_OperationId,
                null, 
                new DataItem[] { DataItem.tblWBS },
                null,
                new object[] { new WBSLoadParams() { WPId = wpGID } },
                ObjectUseMode.ReadOnly);

            GetWBSList(dataSet.Tables[DataItem.tblWBS.ToString()], msrmntX.TblMeasurementWPs);
            GetMeasurementsList(wpGID, msrmntX.TblMsrmnt, msrmntX.TblMeasurementWPs);
            GetInstancesList(msrmntX.TblMeasurementInstances, msrmntX.TblMsrmnt);
            PrepareFormulae(wpGID, msrmntX.TblMeasurementWPs, false, msrmntX);
            // Text measurements have no figures, so the drawing pass is skipped for them.
            if (msrmntX.MSRMNTType != MeasurementType.Text)
                GetFigures(createImages, null);
        }

        /// <summary>
        /// Loads WBS, measurements and instances for the WP from the service in one call, each
        /// DataItem paired by position with its load parameter; WP values come from
        /// Proj.MeasurementWPs, and single instances are appended to descriptions.
        /// </summary>
        public void Build(ProjectDomain proj, Guid wpGID, Guid msrmntGID, bool createImages)
        {
            Proj = proj;
            DataSet dataSet = Proj.Services.LoadData(
                m_OperationId,
                null,
                new DataItem[] { DataItem.tblWBS, DataItem.tblMeasurements, DataItem.tblMeasurementInstances },
                null,
                new object[] {
                    new WBSLoadParams() { WPId = wpGID },
                    new MeasurementsLoadParams() { MsrmntId = msrmntGID, WPId = wpGID },
                    $"WPGID={wpGID};MSRMNTGID={msrmntGID}"
                },
                ObjectUseMode.ReadOnly);

            GetWBSList(dataSet.Tables[DataItem.tblWBS.ToString()], Proj.MeasurementWPs);
            GetMeasurementsList(wpGID, dataSet.Tables[DataItem.tblMeasurements.ToString()], Proj.MeasurementWPs);
            GetInstancesList(dataSet.Tables[DataItem.tblMeasurementInstances.ToString()], dataSet.Tables[DataItem.tblMeasurements.ToString()]);
            PrepareFormulae(wpGID, Proj.MeasurementWPs, true, null);
            GetFigures(createImages, null);
        }

        /// <summary>
        /// Loads a drawing sheet once per id and caches it; later calls return the cached document
        /// with its layer states as first set here.
        /// </summary>
        private vdDocument GetDoc(Guid DocGID)
        {
            if (m_Docs == null)
                m_Docs = new Dictionary<Guid, vdDocument>();
            vdDocument doc = null;
            if (!m_Docs.TryGetValue(DocGID, out doc))
            {
                vdDocumentComponent c = new vdDocumentComponent();
                doc = c.Document;
                // Undo and action recording are disabled during the load and popped afterwards in
                // reverse order of the pushes.
                doc.UndoHistory.PushEnable(false);
                doc.ClearAll();
                doc.FreezeActionsStack.Push(true);
                try
                {
                    // The format handlers are attached only for this load and detached in finally,
                    // so a throwing SheetFromDB does not leave them on the document.
                    doc.OnIsValidOpenFormat += doc_OnIsValidOpenFormat;
                    doc.OnLoadUnknownFileName += doc_OnLoadUnknownFileName;
                    Proj.ProjectDrawingsManagement.SheetFromDB(
                        doc,
                        DocGID.ToString(),
                        true,
                        true);
                }
                finally
                {
                    doc.OnIsValidOpenFormat -= doc_OnIsValidOpenFormat;
                    doc.OnLoadUnknownFileName -= doc_OnLoadUnknownFileName;
                }
                doc.EnsureDefaults();
                doc.FreezeActionsStack.Pop();
                doc.UndoHistory.PopEnable();
                m_Docs.Add(DocGID, doc);

                // Layer 0 is unfrozen and made active so the sheet has a visible working layer
                // before the others are adjusted.
                doc.Layers[0].SetFrozen(false, false, false);
                doc.ActiveLayer = doc.Layers[0];
                foreach (vdLayer layer in doc.Layers)
                {
                    // Every entity is grayed so the base drawing shows as background behind figure
                    // analysis.
                    layer.AllEntitiesToGray(Color.Gray, Color.LightGray, true);
                    // Measurement layers and special layers other than XRefs are frozen; a
                    // measurement's own layer is still found later by GetLayerOnXProp.
                    if (layer.MeasurementGID() != "" || (layer.LayerIsSpecial() && !layer.LayerIs(SpecialLayers.XRefs)))
                        layer.SetFrozen(true, false, false);
                }
            }
            return doc;
        }

        /// <summary>
        /// Opens a .dwg file met during sheet load only when the dwg license feature is present;
        /// any other case reports failure.
        /// </summary>
        private void doc_OnLoadUnknownFileName(object sender, string fileName, out bool success)
        {
            vdDocument doc = sender as vdDocument;
            success = false;
            if (fileName.EndsWith(".dwg", StringComparison.OrdinalIgnoreCase) && LicenseController.FeatureSupported(LicenseController.dwg))
            {
                doc.UndoHistory.PushEnable(false);
                doc.FreezeActionsStack.Push(true);
                success = doc.OpenDwg(fileName);
                doc.FreezeActionsStack.Pop();
                doc.UndoHistory.PopEnable();
            }
        }

        /// <summary>
        /// Accepts only extensions ending in .dwg, compared case-insensitively.
        /// </summary>
        private void doc_OnIsValidOpenFormat(object sender, string extension, ref bool success)
        {
            success = extension.EndsWith(".dwg", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Fetched once per object from Proj.Services on first use, so Proj must already be set.
        /// </summary>
        private TemplateParams TemplateSetupParams
        {
            get
            {
                if (m_TemplateSetupParams == null)
                    m_TemplateSetupParams = TemplateParams.GetParams(Proj.Services);
                return m_TemplateSetupParams;
            }
        }

        /// <summary>
        /// Returns false once the user has cancelled the form, without updating its message; a null
        /// form always returns true.
        /// </summary>
        private bool ShowWaitMsg(ilWaitFrm waitFrm, string msg)
        {
            if (waitFrm != null)
            {
                if (waitFrm.DialogResult == DialogResult.Cancel)
                    return false;
                waitFrm.Msg = msg;
            }
            return true;
        }


        /// <summary>
        /// Counts the same measurement, instance and figure combinations that DoGetFigures visits,
        /// so progress can show a "current of total" figure. Only types whose numeric value exceeds
        /// Count are drawn figures; this pass also loads every needed drawing into the cache.
        /// </summary>
        private int CountTotalFigures()
        {
            int totFigures = 0;
            foreach (MeasurementsAnalysisRow msrmnt in MeasurementsList)
            {
                if (msrmnt.MsrmntType > (int)MeasurementType.Count)
                {
                    vdDocument doc = GetDoc(msrmnt.DrngGID);
                    vdLayer msrmntLayer = doc.GetLayerOnXProp("MSRMNTGID", msrmnt.Id.ToString());
                    if (msrmntLayer != null)
                    {
                        vdEntities msrmntLayerEntities = msrmntLayer.GetReferenceObjects();
                        foreach (MeasurementsAnalysisRow mrmntInstance in m_InstancesList)
                            if (mrmntInstance.ParentId == msrmnt.Id)
                            {
                                foreach (vdFigure msrmntLayerFig in msrmntLayerEntities)
                                    if (msrmntLayerFig.CalcFig(mrmntInstance.InstanceNo))
                                        totFigures++;
                            }
                    }
                }
            }
            return totFigures;
        }

        /// <summary>
        /// Builds one Msrmnt2dFigsAnalysis per measurement using the sheet's decimals and triangle
        /// setting, then records a figure for each instance and layer entity where CalcFig accepts
        /// the instance number. totFigures is -1 when no progress form is shown; a cancel returns
        /// early and keeps the figures already added.
        /// </summary>
        private void DoGetFigures(int totFigures, bool createImages, vdDocument msrmntDoc)
        {
            int currFigure = 0;
            foreach (MeasurementsAnalysisRow msrmnt in MeasurementsList)
            {
                if (msrmnt.MsrmntType > (int)MeasurementType.Count)
                {
                    // A supplied document replaces the cached lookup for every measurement.
                    vdDocument doc = (msrmntDoc == null) ? GetDoc(msrmnt.DrngGID) : msrmntDoc;
                    vdLayer msrmntLayer = doc.GetLayerOnXProp("MSRMNTGID", msrmnt.Id.ToString());

                    if (msrmntLayer != null)
                    {
                        vdEntities msrmntLayerEntities = msrmntLayer.GetReferenceObjects();

                        List<MeasurementsAnalysisRow> instances =
                            (from i in InstancesList where i.ParentId == msrmnt.Id orderby i.InstanceNo select i).ToList();

                        Msrmnt2dFigsAnalysis figsAnalysis = new Msrmnt2dFigsAnalysis(
                            Proj,
                            TemplateSetupParams,
                            doc.DrawingPropsOfSheet(Proj).DecimalsNo,
                            msrmnt.MsrmntAnalysisInTriangles,
                            createImages);

                        foreach (MeasurementsAnalysisRow instance in instances)
                        {
                            foreach (vdFigure msrmntLayerFig in msrmntLayerEntities)
                                if (msrmntLayerFig.CalcFig(instance.InstanceNo))
                                {
                                    // The counter advances even when the analysis is null and
                                    // nothing is added, so it stays in step with
                                    // CountTotalFigures.
                                    currFigure++;
                                    MeasurementFigure fig = new MeasurementFigure();
                                    fig.MsrmntId = msrmnt.Id;
                                    fig.InstanceNo = instance.InstanceNo;
                                    fig.Handle = msrmntLayerFig.HandleId;
                                    fig.DecimalsNo = doc.DrawingPropsOfSheet(Proj).DecimalsNo;
                                    // Only sign 1 is positive; any other sign value marks the
                                    // figure as negative.
                                    fig.IsNegative = instance.InstanceSign != 1;//Sign -1 negative (subtract)
                                    fig.FigAnalysis = figsAnalysis.GetFigureAnalysis(msrmntLayerFig);
                                    if (fig.FigAnalysis != null)
                                        m_MeasurementFiguresList.Add(fig);

                                    if (m_WaitFrm != null)
                                    {
                                        if (!ShowWaitMsg(m_WaitFrm,
                                            string.Format(ResourceMngr.GetStrRsrc("CreatingImages"), currFigure, totFigures)))
                                            return;
                                    }
                                }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Progress callback run by ilWaitFrm.ShowProgress: Cancel is hidden while counting so the
        /// total is always complete, then shown for the figure pass. m_WaitFrm is cleared in
        /// finally so later direct runs report no progress.
        /// </summary>
        private int cbGetFigures(ilWaitFrm Sender, ref object cbData)
        {
            try
            {
                m_WaitFrm = Sender;
                int totFigures = 0;

                ShowWaitMsg(Sender, ResourceMngr.rsrcGetMessage("PleaseWait"));
                Sender.ButtonCancel.Visible = false;
                totFigures = CountTotalFigures();
                Sender.ButtonCancel.Visible = true;
                DoGetFigures(totFigures, true, null);
            }
            finally
            {
                m_WaitFrm = null;
            }
            return 0;
        }

        /// <summary>
        /// With images the work runs inside a progress form and always uses cached documents;
        /// without images it runs directly, with total -1 and the optional document.
        /// </summary>
        private void GetFigures(bool createImages, vdDocument msrmntDoc)
        {
            m_MeasurementFiguresList = new List<MeasurementFigure>();
            object cbData = null;
            if (createImages)
                ilWaitFrm.ShowProgress(cbGetFigures, ref cbData);
            else
                DoGetFigures(-1, false, msrmntDoc);
        }

        

        /// <summary>
        /// Replaces each case-insensitive, whole-word occurrence of every variable name in formula
        /// with its value; a match touching a letter or digit on either side is skipped. Each
        /// non-result variable is appended to prms as Name=Value once, and marked AlreadyAdded on
        /// the shared object, so later calls do not repeat it.
        /// </summary>
        public static void ReplaceVariables(List<MsrmntFuncVar> instanceVariables, ref string formula, ref string prms)
        {
            foreach (MsrmntFuncVar instanceVariable in instanceVariables)
            {
                int startPos = 0;
                while (true)
                {
                    int index = formula.IndexOf(instanceVariable.Name, startPos, StringComparison.InvariantCultureIgnoreCase);
                    if (index == -1)
                        break;
                    bool replace = true;
                    int nextindex = index + instanceVariable.Name.Length;
                    // For "L" whose value prints as 2.5, "L*H+LL" becomes "2.5*H+LL": the trailing
                    // "LL" is skipped because each L has a letter beside it, and prms "" becomes
                    // "L=2.5".
                    if (((index > 0) && Char.IsLetterOrDigit(formula, index - 1)) ||
                        ((nextindex < formula.Length) && Char.IsLetterOrDigit(formula, nextindex)))
                        replace = false;
                    if (replace)
                    {
                        formula = formula.Remove(index, instanceVariable.Name.Length);
                        string val = instanceVariable.Value.ToString();
                        if (index == 0)
                            formula = val + formula;
                        else
                            formula = formula.Insert(index, val);
                        // Scanning resumes after the inserted value, so a value that contains the
                        // name is not replaced again.
                        startPos = index + val.Length;
                        if ((!instanceVariable.IsResult) && (!instanceVariable.AlreadyAdded))
                        {
                            string adVar = string.Format("{0}={1}", instanceVariable.Name, instanceVariable.Value);
                            prms = (prms == "" ? adVar : prms + ";" + adVar);
                            instanceVariable.AlreadyAdded = true;
                        }
                    }
                    else
                        startPos = index + instanceVariable.Name.Length;
                }
            }
        }
    }
}
