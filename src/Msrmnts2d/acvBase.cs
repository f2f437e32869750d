/*
 * Holds shared state and helpers for counting figures in a VectorDraw document for the
 * AutoCountVectorExFrm form: the list of counted inserts, the selected figure and a flag held true
 * while this code changes the drawing itself. Helper layers for the search area and the marked
 * object are created on first request with preset colours and line settings. The search region is
 * the first object on the search-area layer. Matches enter m_Inserts through AddElement, which
 * skips figures already listed. Subclasses override the virtual no-op hooks for property edits,
 * searching, clearing and mouse selection.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Professional.vdFigures;
using ILVSLib;
using ILStandardLIB;
using VectorDraw.Professional.Constants;
using VectorDraw.Professional.vdCollections;
using System.Windows.Forms;
using VectorDraw.Geometry;
using VectorDraw.Professional.vdActions;
using VectorDraw.Professional.vdPropertyGridLib;



namespace ObroRel.Msrmnts2d
{
    public class acvBase
    {
        protected vdDocument m_Doc;
        protected AutoCountVectorExFrm m_CountVectorFrm;

        /// <summary>
        /// Reports 0 rather than throwing while m_Inserts is still null.
        /// </summary>
        public int m_TotalIns
        { 
            get { if ( m_Inserts == null) return 0; else return m_Inserts.Count; }
        }

        public bool SkipModifyingObjectEvent = false;
        /// <summary>
        /// Starts null and is not created here, so it must be assigned before AddElement runs.
        /// </summary>
        public List<acvInsertInfo> m_Inserts = null;
        public vdFigure m_SelectedFigure = null;

        public acvBase( AutoCountVectorExFrm frm, vdDocument doc)
        {
            m_CountVectorFrm = frm;
            m_Doc = doc;
        }

        /// <summary>
        /// Returns the layer named after the enum value, creating it on first use; once it exists,
        /// later calls return it with whatever settings it then has.
        /// </summary>
        public vdLayer Layer(SearchLayers lrCode)
        {
            vdLayer  layer = m_Doc.Layers.FindName(lrCode.ToString());
            if ( layer == null)
            {
                layer = m_Doc.GetLayer(lrCode.ToString(), true);
                // Indexed by the enum's integer value minus one, so each SearchLayers value passed
                // here must be between 1 and 5 or the lookup throws.
                Color[] colors = { m_CountVectorFrm.Color4Mark, Color.Blue, Color.Red, Color.DeepSkyBlue, m_CountVectorFrm.Color4Mark };
                layer.PenColor = new vdColor(colors[(int)lrCode - 1]);
                switch (lrCode)
                {
                    case SearchLayers.SearchArea:
                        layer.LineWeight = VdConstLineWeight.LW_100;
                        layer.LineType = m_Doc.LineTypes.FindName("DASHED0");
                        break;
                    case SearchLayers.CurrentObject:
                        layer.LineWeight = VdConstLineWeight.LW_50;
                        break;
                }
            }
            return layer;
        }

        /// <summary>
        /// Returns null when the layer is empty or its first object is not a vdRect; any further
        /// objects on the layer are ignored.
        /// </summary>
        protected vdRect GetSearchRegion()
        {
            if (Layer(SearchLayers.SearchArea).GetReferenceObjects().Count > 0)
                return Layer(SearchLayers.SearchArea).GetReferenceObjects()[0] as vdRect;
            else
                return null;
        }

        /// <summary>
        /// Tests only the midpoint of the figure's bounding box, so a figure partly outside still
        /// counts as inside; with no region the answer is false.
        /// </summary>
        protected bool FigInsideSearchRegion( vdFigure fig)
        {
            vdRect reg = GetSearchRegion();
            if (reg != null && reg.BoundingBox.PointInBox(fig.BoundingBox.MidPoint))
                return true;
            else
                return false;
        }

        public void DeleteSearchRegion()
        {
            // The marked-object layer is emptied before the region goes, so no stale mark survives
            // the redraw.
            ClearFigureMark();

            vdRect reg = GetSearchRegion();
            if ( reg != null)
            {
                try
                {
                    // Held true through the delete, redraw and new search, and reset in finally
                    // even if one of them throws.
                    SkipModifyingObjectEvent = true;
                    reg.Deleted = true;

                    m_Doc.ClearEraseItems();
                    m_Doc.Redraw(true);

                    m_CountVectorFrm.DoSearch(false);
                }
                finally
                {
                    SkipModifyingObjectEvent = false;
                }
            }
        }


        /// <summary>
        /// Returns true only when the marked-object layer held something and was cleared.
        /// </summary>
        public bool ClearFigureMark()
        {
            vdLayer layer = Layer(SearchLayers.CurrentObject);
            if (layer.GetReferenceObjects().Count > 0)
            {
                try
                {
                    SkipModifyingObjectEvent = true;
                    layer.Clear();
                }
                finally
                {
                    SkipModifyingObjectEvent = false;
                }
                m_Doc.ClearEraseItems();
                return true;
            }
            return false;
        }

        

        protected void AddElement(vdFigure fig, gPoint pt)
        {
            // Duplicates are detected by reference to the counted figure, so one figure is listed
            // once however many times it is found.
            if (!m_Inserts.Any<acvInsertInfo>((acvInsertInfo e) => e.ObjectCounted == fig))
                m_Inserts.Add(new acvInsertInfo(fig, pt));
        }

        public virtual void OnBeforeModifyObject(object sender, string propertyname, object newvalue, ref bool cancel)
        {
        }

        public virtual void PerformSearch()
        {
        }

        public virtual void Clear()
        {
        }

        public virtual void SelectingObjects(MouseEventArgs e)
        {

        }
    }
}
