/*
 * Decides whether a figure on a measurement layer gets its multiline expansion, and runs it.
 * Auxiliary figures and non-measurement layers are rejected, and a predefined fixed line mode
 * stops the expansion. Otherwise an AlcMultiline built from the figure does the work and its
 * result is returned.
 */
using ObroRel.Measurements.Common;
using VectorDraw.Professional.vdPrimaries;

namespace ObroRel.Measurements.OperationsMode2d.Actions
{
    public class AlcMultilineAction
    {
        public static bool DoExpand(ProjectDomain proj, Msrmnt2d msrmnt, vdFigure fig)
        {

            if (AlcMultiline.FigIsAux(fig))
                return false;

            if (!fig.Layer.IsMeasurementLayer())
                return false;

            if (msrmnt != null)
            {
                if (msrmnt.MSRMNTLineMode == LineMode.PredefinedFixed)
                    return false;
                // The measurement's four line settings are written onto the figure's layer before
                // the AlcMultiline is built, so the layer holds the current values during
                // expansion.
                MsrmntXProps.SetMsrmntXProp(fig.Layer, MsrmntXPropsEnum.MSRMNTLineMode, msrmnt.MSRMNTLineMode, null);
                MsrmntXProps.SetMsrmntXProp(fig.Layer, MsrmntXPropsEnum.MSRMNTLinePosition, msrmnt.MSRMNTLinePosition, null);
                MsrmntXProps.SetMsrmntXProp(fig.Layer, MsrmntXPropsEnum.MSRMNTLineWidth, msrmnt.MSRMNTLineWidth, null);
                MsrmntXProps.SetMsrmntXProp(fig.Layer, MsrmntXPropsEnum.MSRMNTLineColorTransparency, msrmnt.MSRMNTLineColorTransparency, null);
            }
            else if (fig.Layer.GetMsrmntXPropInt(MsrmntXPropsEnum.MSRMNTLineMode) == LineMode.PredefinedFixed)
            {
                // Without a measurement, the layer's stored line mode decides; a fixed mode also
                // removes any existing auxiliary figures.
                AlcMultiline.DeleteAuxFigures(fig);
                return false;
            }
            AlcMultiline multiline = new AlcMultiline(proj, fig);
            return multiline.Execute();
        }

    }
}
