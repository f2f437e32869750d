using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using HostServices;
using ILVSLib.Datastores;
using ObroRel.Drawing;
using ObroRel.Msrmnts2d.Common;
using VectorDraw.Geometry;
using VectorDraw.Professional.Constants;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using Xunit;

namespace ObroRel.Tests
{
    // 2d measurements on a sheet: the figures drawn in code as the figure actions add them, the calculation, the work item values
    public class MeasurementTests
    {
        // A new project with one drawing (an image, metric units) and a measurement sheet of it, made by the program's own code.
        internal static ProjectDomain NewProjectWithSheet(out Guid sheetId, out vdDocument doc)
        {
            DatastoreSpec dsSpec = TestEnv.StartServices();
            Guid projId = Guid.NewGuid();
            var proj = new ProjectDomain(Guid.NewGuid(), dsSpec, projId, true);
            Assert.True(proj.Services.ProjectsHostServices.SetupNewProject(projId, "", "P1", "Project 1", null));
            string png = Path.Combine(Path.GetTempPath(), "ObroRelTests", Guid.NewGuid().ToString("N") + ".png");
            using (var bmp = new Bitmap(200, 100))
                bmp.Save(png);
            string drawingId = proj.ProjectDrawingsManagement.AddDrawing(proj.ProjGID, "Plan", png, DrawingType.dtNone, true, 1);
            var props = new DrawingProperties(drawingId);
            props.SetDefaultValues(proj, DrawingType.dtImage);
            props.Save(proj);
            sheetId = new Guid(proj.ProjectDrawingsManagement.AddSheet("Sheet 1", drawingId, DrawingOperationMode.domImportSheet));
            doc = proj.ProjectDrawingsManagement.SheetFromDB(null, sheetId.ToString());
            return proj;
        }

        // a new measurement of the sheet (type 1 count, 2 length, 3 area) with its layer, as PerformMeasurement starts one
        internal static Msrmnt2d NewMeasurement(ProjectDomain proj, Guid sheetId, vdDocument doc, int type, string descr)
        {
            Msrmnt2d m = MsrmntBase.AddMeasurement(proj.OperationId, proj, sheetId, sheetId, MsrmntClassType.mctMsrmnt2d, "B003", null, doc, type, descr) as Msrmnt2d;
            m.InitNewMsrmnt(doc, type);
            return m;
        }

        // a figure of instance instanceNo on the measurement's layer
        internal static void AddFigure(Msrmnt2d m, vdFigure fig, int instanceNo)
        {
            fig.Layer = m.MSRMNTLayer;
            fig.SetXProp("FigMINo", instanceNo);
            m.MSRMNTLayer.Document.Model.Entities.AddItem(fig);
        }

        // a polyline of (x, y, bulge) vertexes
        internal static vdPolyline Polyline(vdDocument doc, bool closed, params double[] xyb)
        {
            var pl = new vdPolyline(doc);
            for (int i = 0; i < xyb.Length; i += 3)
                pl.VertexList.Add(new Vertex(xyb[i], xyb[i + 1], 0) { Bulge = xyb[i + 2] });
            if (closed)
                pl.Flag = VdConstPlineFlag.PlFlagCLOSE;
            return pl;
        }

        static Msrmnt2d Reload(ProjectDomain proj, Msrmnt2d m)
        {
            return MsrmntBase.LoadMeasurement(proj.OperationId, proj, m.MSRMNTGID, MsrmntClassType.mctMsrmnt2d) as Msrmnt2d;
        }

        // The recalculation of the project's 2d measurements (what bbiRecalc2d runs) on a sheet saved with its figures.
        [Fact]
        public void RecalcComputesLengthAreaAndCountFromTheFigures()
        {
            Guid sheetId;
            vdDocument doc;
            ProjectDomain proj = NewProjectWithSheet(out sheetId, out doc);

            Msrmnt2d walls = NewMeasurement(proj, sheetId, doc, 2, "Walls");
            walls.NewMeasurementInstance(1, 1, 1, "", "", "");
            // 3 + 4, then a half circle of radius 1 (bulge 1): 7 + pi
            AddFigure(walls, Polyline(doc, false, 0, 0, 0, 3, 0, 0, 3, 4, 1, 3, 6, 0), 1);
            walls.Save(new MsrmntSaveParams());

            Msrmnt2d floor = NewMeasurement(proj, sheetId, doc, 3, "Floor");
            floor.NewMeasurementInstance(1, 1, 1, "", "", "");
            floor.NewMeasurementInstance(2, 1, -1, "", "", "");
            // 4 x 2 with a half circle of radius 1 out of its right side, less a 1 x 1 square: 8 + pi/2 - 1
            AddFigure(floor, Polyline(doc, true, 0, 0, 0, 4, 0, 1, 4, 2, 0, 0, 2, 0), 1);
            AddFigure(floor, Polyline(doc, true, 1, 1, 0, 2, 1, 0, 2, 2, 0, 1, 2, 0), 2);
            floor.Save(new MsrmntSaveParams());

            Msrmnt2d columns = NewMeasurement(proj, sheetId, doc, 1, "Columns");
            columns.NewMeasurementInstance(1, 1, 1, "", "", "");
            foreach (double x in new[] { 1.0, 2.0, 3.0 })
            {
                var c = new vdCircle();
                c.SetUnRegisterDocument(doc);
                c.setDocumentDefaults();
                c.Center = new gPoint(x, 5, 0);
                c.Radius = 0.1;
                AddFigure(columns, c, 1);
            }
            columns.Save(new MsrmntSaveParams());
            proj.ProjectDrawingsManagement.DocToDB(sheetId, doc);

            int calculated = 0;
            TestEnv.WithDialogs(() => calculated = MsrmntsCalculation.Calc(proj.OperationId, proj, Guid.Empty, MsrmntsCalcuMode.mcm2d));

            Assert.Equal(3, calculated);
            Assert.Equal(10.14, Reload(proj, walls).MSRMNTValue);
            Assert.Equal(10.14, Reload(proj, walls).MSRMNTLength);
            Assert.Equal(8.57, Reload(proj, floor).MSRMNTValue);
            Assert.Equal(8.57, Reload(proj, floor).MSRMNTArea);
            Assert.Equal(3, Reload(proj, columns).MSRMNTValue);
        }
    }
}
