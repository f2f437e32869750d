/*
 * Copies the cursor pick and axis sizes and colours from the shared settings into a document's
 * global render properties; a null document is left alone.
 */
using VectorDraw.Professional.vdObjects;

namespace ObroRel
{
    public partial class MeasurementSettings
    {
        // the cursor settings go to the document's render properties
        public static void PrepareDoc(vdDocument doc)
        {
            if (doc == null)
                return;
            // Reading MsrmntSettings loads the settings on first use.
            doc.GlobalRenderProperties.PickSize = MsrmntSettings.PickSize;
            doc.GlobalRenderProperties.AxisSize = MsrmntSettings.AxisSize;
            doc.GlobalRenderProperties.CursorPickColor = MsrmntSettings.CursorPickColor;
            doc.GlobalRenderProperties.CursorAxisColor = MsrmntSettings.CursorAxisColor;
        }
    }
}
