/*
 * Supports placing measurement tables in a drawing. It converts centimetre values to drawing units
 * and chooses an insertion point for a new table so it does not sit on top of a table already
 * placed on the layer.
 */
using System;
using VectorDraw.Geometry;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using ObroRel.Msrmnts2d.Common;
using ObroRel.Measurements.OperationsMode2d.Actions;




using ILStandardLIB;
using static ObroRel.Utilities.exnServices;
using ampExtensions;
using ampServices;
using DevExpress.XtraEditors;
using FlexCel.XlsAdapter;
using FlexCel.Core;

namespace ObroRel.Msrmnts2d.Common

{
    public class MsrmntsTable
    {
        public ProjectDomain Proj;

        /// <summary>
        /// Zero means not yet computed; the first document passed sets it, and later calls reuse it
        /// for any document.
        /// </summary>
        double m_UnitFactor = 0;
        public MsrmntsTable(ProjectDomain proj) { Proj = proj; }

        double UnitFactor(vdDocument doc)
        {
            if (m_UnitFactor.IsZero())
                m_UnitFactor = UnitsLIB.UnitToUnitCoef(ExnAppServices.Lib.UnitAliases, "m", doc.DrngUnit(Proj));
            return m_UnitFactor;
        }
        /// <summary>
        /// Divides by 100 to get metres, then scales: 250 cm with a factor of 1000 gives 2500.
        /// </summary>
        public double cmTodu(vdDocument doc, double val)
        {
            return val / 100 * UnitFactor(doc);
        }

        public gPoint GetInsPoint(vdDocument doc, vdLayer lr, bool isTopRight)
        {
            Box box = doc.ActiveLayOut.Entities.GetBoundingBox(true, true);
            double w = box.Width;
            double h = box.Height;
            gPoint pt = box.UpperLeft;
            // A box with zero area returns its upper-left corner unchanged. Otherwise the point is
            // the top-right corner, or it starts at the upper-left and moves 5% of the width right
            // and 5% of the height down until no table on the layer has that exact insertion
            // point. For example, a 200 by 100 box moves 10 right and 5 down per step.
            if ((w * h) > 0)
                if (isTopRight)
                    pt = new gPoint(box.Right, box.Top);
                else
                {
                    vdEntities ents = lr.GetReferenceObjects();
                    bool a0 = false; double r = 0.05;
                    while (!a0)
                    {
                        a0 = true;
                        foreach (vdFigure ent in ents)
                            if ((ent is vdAlcTable) && ((ent as vdAlcTable).InsertionPoint.Equals(pt)))
                            {
                                pt = new gPoint(pt.x + (w * r), pt.y - (h * r), 0);
                                a0 = false;
                                break;
                            }
                    }
                }
            return new gPoint(pt);
        }
    }
}
