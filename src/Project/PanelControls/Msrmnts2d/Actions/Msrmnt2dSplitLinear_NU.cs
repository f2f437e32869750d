/*
 * Splits a polyline into one 2D measurement per segment. The static Execute ignores a null
 * polyline, builds an instance for the project and tree list, and calls DoExecute. DoExecute walks
 * the segments and hands each one to AddMsrmnt. AddMsrmnt creates a custom-type measurement, gives
 * it a duplicate of the curve's layer tagged with the measurement GID, clears that layer's labels
 * and contents, then moves the curve onto it and adds the curve to the document's active layout.
 */
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using System;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdFigures;
using ObroRel;
using telneto.Activatar;
using HostServices;
using VectorDraw.Professional.vdPrimaries;
using telneto.ampIntfc;
using System.Windows.Forms;
using ObroRel.Project;
using ObroRel.Project.PanelControls.Actions;
using VectorDraw.Professional.ZoomFilterService;
using DevExpress.XtraEditors;
using ProgressFrm;
using BasicControls;
using VectorDraw.Professional.vdCollections;
using telneto.nmtxPluginDefinitions;
using ObroRel.Msrmnts2d;
using DevExpress.XtraGrid.Columns;
using VectorDraw.Professional.Constants;

namespace ObroRel.Project.PanelControls.Msrmnts2d.Actions
{
    public class Msrmnt2dSplitLinear_NU : TreeAction
    {
        public static void Execute(ProjectDomain proj, TreeList treeList, vdPolyline pl) 
        {
                if (pl == null) return;
                Msrmnt2dSplitLinear_NU nu = new Msrmnt2dSplitLinear_NU(proj, treeList);
                nu.DoExecute(pl);
        }
        public Msrmnt2dSplitLinear_NU(ProjectDomain proj, TreeList treeList):base(proj, treeList)
        {
        }

        public void DoExecute(vdPolyline pl)
        {
            if (pl == null) return;
            // An open polyline with 4 vertices has 3 segments, so count is 4 and the loop runs 3
            // times. A closed one adds the closing segment, so count is 5 and the loop runs 4
            // times.
            int count = (int)pl.Flag == (int)VdConstPlineFlag.PlFlagOPEN ? pl.VertexList.Count : pl.VertexList.Count + 1;
            for(int index =0; index < count -1; index++)
            {
                vdCurve curve = pl.GetFigureAtSegmentIndex(index);
                // Segments that return no curve are skipped and get no measurement.
                if( curve != null)
                {
                    // Guid.Empty is passed as the sheet id, and AddMsrmnt forwards it for both
                    // sheet arguments.
                    AddMsrmnt(curve, Guid.Empty);
                }
            }
        }

        private void AddMsrmnt(vdCurve curve, Guid sheetId)
        {
            vdDocument document =curve.Document;
            Msrmnt2d measurement =   MsrmntBase.AddMeasurement(m_Proj.OperationId, m_Proj, sheetId, sheetId, HostServices.MsrmntClassType.MsrmntClassType_CustomTypes, "B003", null, null, 999, null) as Msrmnt2d;
            // The layer is duplicated, so the curve's original layer is left as it was and each
            // segment gets its own layer.
            measurement.MSRMNTLayer = curve.Layer.Duplicate();
            measurement.MSRMNTDescr = measurement.MSRMNTLayer.Name;
            measurement.MSRMNTLayer.UpdateXProp("MSRMNTGID", measurement.MSRMNTGID.ToString());
            new MeasurementsLabelling.MlLabelSheet(m_Proj).ClearLayerLabels(measurement.MSRMNTLayer);
            measurement.MSRMNTLayer.Clear();
            // Document defaults are applied first; the next lines then set the layer, line weight
            // and line type, so the curve takes its style from the new layer.
            curve.setDocumentDefaults();
            curve.Layer = measurement.MSRMNTLayer;
            curve.LineWeight = measurement.MSRMNTLayer.LineWeight;
            curve.LineType = measurement.MSRMNTLayer.LineType;
            

            document.ActiveLayOut.Entities.AddItem(curve);
        }

 
    }
}
