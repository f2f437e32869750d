using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Text;
using ILVSLib.Datastores;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;

namespace ObroRel.Drawing
{
    // How a sheet shows its drawing's layers: per layer the colour and visibility in colour and in black-and-white (BW) mode,
    // and whether the sheet is in BW mode; kept in the project's database per sheet
    public class SheetFlags
    {
        // the row of the sheet itself (its BW mode in SFVisibleBW)
        const string SheetRow = "";

        private Datastore m_Datastore;
        private Guid m_SheetId;
        private vdDocument m_Doc;
        /// <summary>
        /// Keyed by the layer description as LayerDescr builds it.
        /// </summary>
        private Dictionary<string, alcLayer> m_Layers = new Dictionary<string, alcLayer>();

        public static SheetFlags Load(IProjectDomain proj, Guid sheetId, vdDocument doc)
        {
            SheetFlags flags = new SheetFlags() { m_Datastore = proj.Services.ProjectsHostServices.Datastore, m_SheetId = sheetId, m_Doc = doc };
            // One row has the sheet's own layer value and holds the BW mode. Every other row holds
            // one layer.
            DataTable dt = flags.m_Datastore.CreateAndLoadDatatable("alcPMSheetFlags", string.Format("SELECT * FROM alcPMSheetFlags WHERE SFSheetGID = '{0}'", sheetId));
            foreach (DataRow dr in dt.Rows)
            {
                if (dr["SFLayer"].ToString() == SheetRow)
                    flags.IsBW = Convert.ToInt32(dr["SFVisibleBW"]) == 1;
                else
                    flags.m_Layers[dr["SFLayer"].ToString()] = new alcLayer()
                    {
                        Descr = dr["SFLayer"].ToString(),
                        Color = Color.FromArgb(Convert.ToInt32(dr["SFColor"])),
                        ColorBW = Color.FromArgb(Convert.ToInt32(dr["SFColorBW"])),
                        Visible = Convert.ToInt32(dr["SFVisible"]),
                        VisibleBW = Convert.ToInt32(dr["SFVisibleBW"])
                    };
            }
            return flags;
        }

        public bool IsBW { get; private set; }

        public alcLayer GetLayerProps(string descr)
        {
            alcLayer props;
            // Null for a layer with no stored flags.
            return m_Layers.TryGetValue(descr, out props) ? props : null;
        }

        // the layers as the layers form edited them
        public void Save(List<alcLayer> layers)
        {
            // Copies are stored, so later edits in the form do not change these flags until Save
            // is called again. Layers missing from the list keep their flags.
            foreach (alcLayer layer in layers)
                m_Layers[layer.Descr] = new alcLayer() { Descr = layer.Descr, Color = layer.Color, ColorBW = layer.ColorBW, Visible = layer.Visible, VisibleBW = layer.VisibleBW };
            Store();
        }

        private void Store()
        {
            StringBuilder sql = new StringBuilder();
            // Rewrites all rows of the sheet in one script, a delete followed by the sheet row and
            // one row per layer, so the table always matches m_Layers.
            sql.AppendFormat("DELETE FROM alcPMSheetFlags WHERE SFSheetGID = '{0}';", m_SheetId);
            sql.AppendFormat("INSERT INTO alcPMSheetFlags (SFSheetGID, SFLayer, SFColor, SFColorBW, SFVisible, SFVisibleBW) VALUES ('{0}', '{1}', 0, 0, 0, {2});", m_SheetId, SheetRow, IsBW ? 1 : 0);
            foreach (alcLayer layer in m_Layers.Values)
                sql.AppendFormat("INSERT INTO alcPMSheetFlags (SFSheetGID, SFLayer, SFColor, SFColorBW, SFVisible, SFVisibleBW) VALUES ('{0}', '{1}', {2}, {3}, {4}, {5});",
                    m_SheetId, layer.Descr.Replace("'", "''"), layer.Color.ToArgb(), layer.ColorBW.ToArgb(), layer.Visible, layer.VisibleBW);
            m_Datastore.ExecScript(sql.ToString());
        }

        // the name under which the layers form lists a layer: an external reference's layers carry its file name
        private string LayerDescr(vdLayer lr)
        {
            // For example, layer "Walls" of an external reference with file name "a.dwg" becomes
            // "Walls (XREF a.dwg)".
            string descr = lr.Name + (lr.Document != null && lr.Document != m_Doc ? string.Format(" (XREF {0})", lr.Document.FileName) : "");
            return descr.Replace("'", "''");
        }

        /// <summary>
        /// Recurses into nested external references. Null references are skipped.
        /// </summary>
        private IEnumerable<vdLayer> Layers(vdDocument doc, bool withXRefs)
        {
            foreach (vdLayer lr in doc.Layers)
                yield return lr;
            if (withXRefs)
                foreach (vdDocument xref in doc.ExternalReferences) if (xref != null)
                    foreach (vdLayer lr in Layers(xref, true))
                        yield return lr;
        }

        // shows and hides the layers as the flags of the current mode say
        public void SetLayersVisibility(vdDocument doc, bool withXRefs)
        {
            foreach (vdLayer lr in Layers(doc, withXRefs))
            {
                alcLayer props = GetLayerProps(LayerDescr(lr));
                // Layers with no stored flags, and deleted layers, are left as they are.
                if (props == null || lr.Deleted)
                    continue;
                bool frozen = (IsBW ? props.VisibleBW : props.Visible) == 0;
                // A layer that is active in its document is never frozen, even when its flags say
                // hidden.
                if (frozen && lr.Document.ActiveLayer == lr)
                    continue;
                lr.Frozen = frozen;
                lr.On = !frozen;
            }
        }

        // keeps the visibility the user gave a layer, for the current mode
        public void UpdateLayerVisibility(vdLayer lr)
        {
            string descr = LayerDescr(lr);
            alcLayer props = GetLayerProps(descr);
            if (props == null)
                m_Layers[descr] = props = new alcLayer() { Descr = descr, Color = lr.PenColor.SystemColor, ColorBW = alcLayer.BWLayerColor, Visible = 1, VisibleBW = 1 };
            // Frozen or off both count as hidden.
            int visible = lr.Frozen || !lr.On ? 0 : 1;
            if (IsBW)
                props.VisibleBW = visible;
            else
                props.Visible = visible;
            Store();
        }

        // in BW mode the layers take their BW colours
        public void SetLayersColor(vdDocument doc)
        {
            foreach (vdLayer lr in Layers(doc, true))
            {
                alcLayer props = GetLayerProps(LayerDescr(lr));
                // Layers with no stored flags become black.
                lr.PenColor = new vdColor(props == null ? alcLayer.BWLayerColor : props.ColorBW);
            }
        }

        // switches the sheet to BW mode or back; prepareDoc shows the document again in that mode
        public void SetDocBackgroundColor(bool isBW, Action<bool> prepareDoc)
        {
            // The mode is stored first. Only the switch to BW recolours the layers here; the way
            // back to colour is left to prepareDoc.
            IsBW = isBW;
            Store();
            if (isBW)
            {
                m_Doc.Palette.Background = Color.White;
                SetLayersColor(m_Doc);
                SetLayersVisibility(m_Doc, true);
            }
            prepareDoc(isBW);
        }
    }
}
