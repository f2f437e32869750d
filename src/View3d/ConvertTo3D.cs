/*
 * Builds 3D geometry from the measurement layers of a document: surfaces for interval, area, slope
 * and line instances, and walls cut by openings for the other instances. Prepare3dObjects drives
 * the work. It collects the unfrozen measurement layers and reads each one's measurement. It then
 * walks the measurement's instances and the layer's figures, sending each polyline to DoPolyline,
 * DoSlopePolyface or the wall and opening lists that DoWalls consumes. All new faces go on a
 * per-layer face layer from GetLayer. Polylines made from other curves are marked deleted at the
 * end, and erased items are then cleared.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using ObroRel.Msrmnts2d;
using HostServices;
using ILVSLib;
using Extensions;
using VectorDraw.Geometry;
using VectorDraw.Professional.Constants;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;

namespace ObroRel.View3d
{
    public class ConvertTo3D
    {
        public static double ImageDrawingZ = -0.01;

        /// <summary>
        /// Supplies the operation id and project that Prepare3dObjects passes to GetMeasurement.
        /// </summary>
        private ProjectDomain m_Proj = null;

        public ConvertTo3D(ProjectDomain proj)
        {
            m_Proj = proj;
        }

        /// <summary>
        /// Looks up the face layer named "FacesLayer_" plus the measurement layer's name. On the
        /// first call it creates that layer with the measurement layer's pen color, alpha 120 and
        /// ByColor. Later calls reuse it unchanged.
        /// </summary>
        private vdLayer GetLayer(vdDocument doc, vdLayer msrmntLayer)
        {
            string layerName = "FacesLayer_" + msrmntLayer.Name;
            vdLayer lay = doc.Layers.FindName(layerName);
            if (lay == null)
            {
                lay = doc.Layers.Add(layerName);
                lay.PenColor = msrmntLayer.PenColor;
                lay.PenColor.AlphaBlending = 120;
                lay.PenColor.ColorFlag = VectorDraw.Professional.vdObjects.vdColor.ColorType.ByColor;
            }

            return lay;
        }

        /// <summary>
        /// Adds one polyface per segment, using the start and end heights from h and xyLevelHeight
        /// as the base. A straight segment samples to two points and gets two heights. A curved one
        /// gets interpolated heights from GetArcHeights for all its sample points.
        /// </summary>
        private void DoPolyline(vdDocument doc, vdPolyline pl, double[] h, double xyLevelHeight)
        {
            // A last vertex equal to the first does not start its own segment. Five vertices with
            // the last equal to the first give 4 segments, and all 4 are used. Four open vertices
            // give 4 segments, but only 3 are used unless the close flag adds the wrap-around one.
            int numberOfSegments = pl.VertexList[0] == pl.VertexList[pl.VertexList.Count - 1] ? pl.VertexList.Count - 1 : pl.VertexList.Count;
            int count = pl.VertexList[0] == pl.VertexList[pl.VertexList.Count - 1] || pl.Flag == VdConstPlineFlag.PlFlagCLOSE ? numberOfSegments : numberOfSegments - 1;
            for (int i = 0; i < count; i++)
            {
                vdCurve curve = pl.GetFigureAtSegmentIndex(i);
                gPoints originalPoints = curve.GetSamplePoints(0, 0.0);
                if (originalPoints.Count < 2) continue;

                double startSegH = h[i];
                // The last segment ends at h[0], so a closing segment returns to the first
                // vertex's height. With h of length 4 and i = 3, the end height is h[0].
                double endSegH = i < h.Length - 1 ? h[i + 1] : h[0];

                if (originalPoints.Count == 2)
                {
                    doc.AddPolyface(GetLayer(doc, pl.Layer), originalPoints, new double[] { startSegH, endSegH }, xyLevelHeight);
                }
                else
                {
                    // Only the sampled points of curved segments are moved through the curve's ECS
                    // and World2View matrices; straight segments are passed as sampled.
                    curve.ECSMatrix.Transform(originalPoints);
                    curve.Document.World2ViewMatrix.Transform(originalPoints);

                    doc.AddPolyface(GetLayer(doc, pl.Layer), originalPoints, MeasurementCalculation.GetArcHeights(originalPoints.Count, startSegH, endSegH), xyLevelHeight);
                }
            }
        }

        /// <summary>
        /// Gives the polyline a temporary solid hatch so that ToMesh yields a filled mesh. The mesh
        /// is added to the active layout on the face layer. The hatch is then removed and the
        /// polyline updated, even when ToMesh returns null.
        /// </summary>
        private void DoSlopePolyface(vdDocument doc, vdPolyline plInSlope)
        {
            plInSlope.HatchProperties = new vdHatchProperties(VdConstFill.VdFillModeSolid);

            vdPolyface faces = plInSlope.ToMesh(0);
            if (faces != null)
            {
                faces.Layer = GetLayer(doc, plInSlope.Layer);
                doc.ActiveLayOut.Entities.AddItem(faces);
            }

            plInSlope.HatchProperties = null;
            plInSlope.Update();
        }

        /// <summary>
        /// Builds one wall per segment of each undeleted wall polyline with a nonzero FigMINo
        /// property. Heights come from that instance's node heights, and every opening of the
        /// measurement is passed to each wall. Segment counting follows the same rule as
        /// DoPolyline.
        /// </summary>
        private void DoWalls(Msrmnt2d msrmnt, vdDocument doc, List<vdPolyline> walls, List<vdPolyline> openings)
        {
            if ((walls == null) || (walls.Count == 0)) return;

            vdLayer lay = GetLayer(doc, msrmnt.MSRMNTLayer);

            foreach (vdPolyline pl in walls)
            {
                if (pl.Deleted) continue;
                int instId = ilLIB.ToInt(pl.GetXPropStr("FigMINo"), 0);
                // An id of 0, the fallback for a missing or unreadable property, skips the
                // polyline.
                if (instId == 0) continue;
                double[] nodesH = pl.GetNodesHeights(msrmnt.MIData(instId));
                bool isCloseFig = pl.VertexList[0] == pl.VertexList[pl.VertexList.Count - 1];
                int numberOfSegments = isCloseFig ? pl.VertexList.Count - 1 : pl.VertexList.Count;
                int numberOfVertexesToUse = isCloseFig || pl.Flag == VdConstPlineFlag.PlFlagCLOSE ? numberOfSegments : numberOfSegments - 1;
                for (int i = 0; i < numberOfVertexesToUse; i++)
                {
                    double startSegH = nodesH[i];
                    double endSegH = i < nodesH.Length - 1 ? nodesH[i + 1] : nodesH[0];

                    vdCurve curve = pl.GetFigureAtSegmentIndex(i);

                    // The segment's start vertex goes with the curve, so each wall knows where
                    // along the polyline it begins.
                    Wall.BuildWall(msrmnt, instId, lay, curve, pl.VertexList[i], startSegH, endSegH, openings);
                }
            }
        }

        /// <summary>
        /// Shows the wait cursor for the whole run; the finally block restores the previous cursor
        /// even when an exception escapes.
        /// </summary>
        public void Prepare3dObjects(vdDocument doc)
        {
            Cursor cur = Cursor.Current;
            try
            {
                Cursor.Current = Cursors.WaitCursor;

                // Для слоёв замеров строим их поверхности
                List<vdLayer> msrmntLays = new List<vdLayer>();
                // Only layers that are neither deleted nor frozen and are measurement layers are
                // processed.
                foreach (vdLayer lay in doc.Layers)
                {
                    if (lay.Deleted) continue;
                    if (lay.IsFrozen()) continue;
                    if (lay.IsMeasurementLayer()) msrmntLays.Add(lay);
                }

                // Layer 0 is unfrozen and made active before the loop freezes each measurement
                // layer.
                doc.Layer0().SetFrozen(false, false, false);

                doc.ActiveLayer = doc.Layer0();
                List<vdPolyline> infSlopes = new List<vdPolyline>();
                foreach (vdLayer msrmntLay in msrmntLays)
                {
                    // The layer is frozen before its measurement type is checked, so Dim and Zpot
                    // layers are frozen too even though they produce nothing.
                    msrmntLay.SetFrozen(true, false, false);

                    // Берём информацию замера по слою
                    Msrmnt2d msrmnt = msrmntLay.GetMeasurement(m_Proj.OperationId, m_Proj) as Msrmnt2d;
                    if ((msrmnt.MSRMNTType == (int)ExtrAXIONTypes._exnMsrmntType.Dim) ||
                        (msrmnt.MSRMNTType == (int)ExtrAXIONTypes._exnMsrmntType.Zpot)) continue;

                    // Берём все фигуры на слое замера
                    vdEntities ents = msrmntLay.GetReferenceObjects();

                    // Walls and openings gather across all instances of one layer, so each wall on
                    // the layer is built against every opening on that layer.
                    List<vdPolyline> walls = new List<vdPolyline>();
                    List<vdPolyline> openings = new List<vdPolyline>();
                    foreach (DataRow dr in msrmnt.TblMeasurementInstances.Rows)
                    {
                        // Deleted rows are skipped, as are Zpot, Dim, Logo and Text instances,
                        // which have no 3D form here.
                        if (dr.RowState == DataRowState.Deleted) continue;

                        int instId = ilLIB.o2i(dr[MsrmntInstncFields.ID.ToString()], 0);
                        int miJobType = msrmnt.MIJobType(instId);
                        int miSign = msrmnt.MISign(instId);
                        if ((miJobType == (int)ExtrAXIONTypes._exnJobType.Zpot) ||
                            (miJobType == (int)ExtrAXIONTypes._exnJobType.Dim) ||
                            (miJobType == (int)ExtrAXIONTypes._exnJobType.Logo) ||
                            (miJobType == (int)ExtrAXIONTypes._exnJobType.Text)) continue;

                        // анализ конфигурации
                        double zBaseOffset = msrmnt.MIData(instId).ReadToken("BaseOffset", ";").ToDoubleV2();
                        // Interval, area, slope and line instances become surfaces placed at the
                        // BaseOffset value from the instance data. All other instances are sorted
                        // by sign: Positive goes to walls, and any other sign goes to openings.
                        bool addZBaseOffset = (miJobType == (int)ExtrAXIONTypes._exnJobType.Interval) ||
                                              (miJobType == (int)ExtrAXIONTypes._exnJobType.Area) ||
                                              (miJobType == (int)ExtrAXIONTypes._exnJobType.Slope) ||
                                              (miJobType == (int)ExtrAXIONTypes._exnJobType.Line);

                        foreach (vdFigure fig in ents)
                        {
                            // CalcFig selects the figures belonging to this instance. A
                            // non-polyline curve is converted and recorded in infSlopes so the
                            // copy can be removed later.
                            if (!fig.CalcFig(instId)) continue;
                            vdPolyline pl = fig as vdPolyline;
                            if (pl == null && fig is vdCurve)
                            {
                                pl = (fig as vdCurve).ToPolyline((fig as vdCurve).Document, null);
                                infSlopes.Add(pl);
                            }

                            if (pl == null) continue;

                            // высотные отметки
                            if (addZBaseOffset)
                            {
                                // In a slope measurement, a slope within 1e-09 of zero lays the
                                // polyline flat at the base offset. A non-zero slope is applied
                                // only to polylines without bulges, so bulged ones produce no
                                // surface.
                                if (msrmnt.MSRMNTType == (int)ExtrAXIONTypes._exnMsrmntType.SlopeMsrmnt)
                                {
                                    var slopeT = ilLIB.ReadToken("Slope", msrmnt.MIData(instId), ";");
                                    var slope = exnExtensions.GetSlope(slopeT);
                                    bool isZero = slope.IsZero(1e-09);
                                    if (isZero)
                                    {
                                        // укладка по горизонтали
                                        foreach (Vertex v in pl.VertexList)
                                        {
                                            v.z = zBaseOffset;
                                        }

                                        DoSlopePolyface(doc, pl);
                                    }
                                    else if (!pl.HasBulges())
                                    {
                                        // укладка с заданием уклона
                                        DoSlopePolyface(doc, pl.GetPolylineInSlope(slope, zBaseOffset, true));
                                    }
                                }
                                else
                                {
                                    // все осталные тоже по высотам
                                    DoPolyline(doc, pl, pl.GetNodesHeights(msrmnt.MIData(instId)), zBaseOffset);
                                }
                            }
                            else
                            {
                                // Стены и проёмы разделяем по знаку
                                if (miSign == (int)ExtrAXIONTypes._exnSign.Positive) walls.Add(pl);
                                else openings.Add(pl);
                            }
                        }
                    }

                    // Задание: СТЕНЫ
                    DoWalls(msrmnt, doc, walls, openings);
                }

                // Temporary polylines are marked deleted only after all layers are done, because
                // they were used as sources up to that point. ClearEraseItems then clears the
                // erased items.
                foreach (vdPolyline infSlope in infSlopes)
                    infSlope.Deleted = true;

                doc.ClearEraseItems();
            }
            finally
            {
                Cursor.Current = cur;
            }
        }
    }
}
