/*
 * Base for actions on the current drawing of a project. A subclass overrides Execute, which
 * returns false here. It reads the drawing through vdDoc, which asks the project's UI controller
 * for the current document on every access instead of keeping it. FigToLayer moves a figure onto a
 * layer so that its pen colour, hatch fill and line weight follow that layer.
 */
using VectorDraw.Professional.vdObjects;
using DevExpress.XtraEditors;
using ILVSLib;
using Activatar.Common.mum;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Geometry;
using VectorDraw.Professional.Utilities;
using VectorDraw.Professional.Constants;
using VectorDraw.Professional.vdCollections;
using ampScripting;
using ampHost;
using VectorDraw.PDF;
using VectorDraw.Render;
using ampSSHost;
using ampIntfc;
using BzpLIB;
using IServerClass;
using ampIntfc.DocTemplate;

namespace ObroRel.Msrmnts2d.Common
{
    public class DocAction
    {
        protected ProjectDomain m_Proj;
        protected vdDocument vdDoc { get { return this.m_Proj.UIController.CurDoc; } }

        public DocAction(ProjectDomain proj)
        {
            m_Proj = proj;
        }

        public virtual bool Execute() { return false; }

        protected void FigToLayer(vdFigure fig, vdLayer lr)
        {
            fig.Layer = lr;
            fig.PenColor.ByLayer = true;
            IvdHatchFigure hatchFig = fig as IvdHatchFigure;
            if (hatchFig != null)
            {
                // The fill copies the pen colour after ByLayer is set, so the hatch fill follows
                // the layer as well.
                if (hatchFig.HatchProperties != null)
                    hatchFig.HatchProperties.FillColor.CopyFrom(fig.PenColor);
            }
            fig.LineWeight = lr.LineWeight;
            fig.UpdateEx();

            ObroRel.Measurements.OperationsMode2d.Actions.AlcMultilineAction.DoExpand(m_Proj, null, fig);
        }

    }
}
