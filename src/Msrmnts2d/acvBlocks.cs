/*
 * Counts inserts of a chosen block, or texts matching a search string, in a VectorDraw document
 * and records them through the base class's AddElement. With no search text, PerformSearch hooks a
 * draw handler into the document and its external references, then zooms and redraws so the
 * handler sees each drawn insert, and afterwards unhooks it and restores the view and render
 * settings. With search text, entities of the active layout are filtered by layer and search
 * region and walked recursively through block contents and attributes, with each hit counted as
 * its outermost insert. Mouse clicks map a clicked insert to its entry in the form's block list,
 * and property edits to rectangles are limited.
 */
using System;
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
using VectorDraw.Render;
using VectorDraw.Generics;


namespace ObroRel.Msrmnts2d
{
    public class acvBlocks : acvBase
    {
        /// <summary>
        /// Key of an extended property whose string is compared with the target block name, giving
        /// an insert a second way to match besides its own block name.
        /// </summary>
        static string DYNAMIC_BLOCK_NAME = "DYN_BLOCK_NAME";

        /// <summary>
        /// Set only for the duration of a draw-based search and read by the draw handler to reject
        /// inserts outside it.
        /// </summary>
        vdRect SearchRegion
        {
            get;
            set;
        }

        vdBlock Block2Count
        {
            get { return m_CountVectorFrm.BlockInfo == null ? null : m_CountVectorFrm.BlockInfo.Block; }
        }

        /// <summary>
        /// 0 when no block is chosen; compared with the drawing document's Id so only inserts from
        /// the chosen block's own document are counted.
        /// </summary>
        int Block2CountDocId
        {
            get { return m_CountVectorFrm.BlockInfo == null ? 0 : m_CountVectorFrm.BlockInfo.DocId; }
        }

        string SearchText
        {
            get { return m_CountVectorFrm.SearchText; }
        }

        public acvBlocks(AutoCountVectorExFrm frm, vdDocument doc) :
            base(frm, doc)
        {
        }

        /// <summary>
        /// Only vdRect senders are judged, and edits to HatchProperties or Layer are let through
        /// untouched; other senders keep the cancel value they arrived with.
        /// </summary>
        public override void OnBeforeModifyObject(object sender, string propertyname, object newvalue, ref bool cancel)
        {
            if(sender  is vdRect && !propertyname.IsEqual("HatchProperties") && !propertyname.IsEqual("Layer"))
            if ((sender as vdRect).Layer.Name == SearchLayers.SearchArea.ToString())
            {
                cancel = !propertyname.IsEqual("Width") &&
                         !propertyname.IsEqual("Height") &&
                         !propertyname.IsEqual("InsertionPoint");
            }
            else
                cancel = true;
        }

        /// <summary>
        /// Runs for every figure drawn while hooked; it acts only when a block is chosen and no
        /// search text is set.
        /// </summary>
        private void doc_CountOnDrawFigure(object sender, vdRender render, ref bool cancel)
        {
            if (sender != null && sender is vdInsert && Block2Count != null && string.IsNullOrEmpty(SearchText))
            {
                vdInsert vI = sender as vdInsert;

                if ((vI.Block.Name.IsEqual(Block2Count.Name) ||
                    vI.GetXPropStr(DYNAMIC_BLOCK_NAME).IsEqual(Block2Count.Name)) &&
                    Block2CountDocId == vI.Document.Id)
                {
                    // The region test uses the insert's untransformed midpoint, but the stored
                    // position is transformed by the renderer's current matrix.
                    gPoint pt = vI.BoundingBox.MidPoint;
                    if (SearchRegion != null && !SearchRegion.BoundingBox.PointInBox(pt))
                        return;

                    AddElement(vI, render.CurrentMatrix.Transform( pt ));
                }
            }
        }

        public void PerformSearchText()
        {
            if (m_Doc == null) return;

            // Candidates are gathered into a separate collection so SearchEntities can walk them
            // like block contents.
            vdEntities ents = new vdEntities();
            ents.SetUnRegisterDocument(m_Doc);

            vdRect reg = GetSearchRegion();

            foreach (vdFigure fig in m_Doc.ActiveLayOut.Entities)
                if (!fig.Layer.Frozen && (reg == null || reg.BoundingBox.PointInBox(fig.BoundingBox.MidPoint)))
                    ents.Add(fig);

            SearchEntities(ents, null, null);
        }

        void SearchEntities(vdEntities ents, VectorDraw.Geometry.Matrix ecsMat, vdInsert parentIns)
        {
            foreach (vdFigure fig in ents)
            {
                if (fig.Layer.IsFrozen() || fig.Deleted)
                    continue;

                // With a target block set, plain top-level figures are skipped, so only texts
                // inside that block's inserts or its attributes can match.
                if ( Block2Count != null && !(fig is vdInsert) && parentIns == null)
                {
                    continue;
                }

                if (fig is vdAttribDef)
                {
                    if (ecsMat == null) // check only for attributes with absolute position
                        MarkFigure(fig, (fig as vdAttribDef).TagString, ecsMat, null);
                }
                else if (fig is vdText)
                    MarkFigure(fig, (fig as vdText).TextString, ecsMat, parentIns);
                else if (fig is vdMText)
                    MarkFigure(fig, GetMemoText(fig as vdMText), ecsMat, parentIns);
                else if (fig is vdInsert)
                {
                    vdInsert insFig = fig as vdInsert;

                    // Nested inserts are always entered; at top level an insert is entered only
                    // when no block is chosen or its block name equals the target.
                    if (parentIns != null || Block2Count == null || insFig.Block.Name.IsEqual(Block2Count.Name))
                    {
                        // The outermost insert is passed down, so a match deep inside nested
                        // blocks is counted as that top-level insert.
                        SearchEntities(insFig.Block.Entities, null, parentIns == null ? insFig : parentIns);
                        foreach (vdAttrib att in insFig.Attributes)
                            if (!att.InVisibleMode)
                                MarkFigure(att, att.ValueString, null, parentIns == null ? insFig : parentIns);
                    }
                }
            }
        }

       

        private bool MarkFigure(vdFigure fig, string fldTxt, VectorDraw.Geometry.Matrix ecsMat, vdInsert parentIns)
        {
           

            if (!string.IsNullOrEmpty(fldTxt))
            {
                bool bFound;
                // Whole-word matching accepts the whole text, a prefix or suffix separated by a
                // space, or a space-bounded occurrence inside; for SearchText AB, the texts AB, AB
                // 12, X AB and X AB Y match, while XAB 1 does not.
                if (m_CountVectorFrm.MatchWholeWord)
                {
                    bFound = (string.Compare(fldTxt, SearchText, !m_CountVectorFrm.MatchCase) == 0);
                    if ( !bFound)
                        bFound = fldTxt.StartsWith(SearchText + " ", m_CountVectorFrm.MatchCase ? StringComparison.InvariantCulture : StringComparison.InvariantCultureIgnoreCase);
                    if (!bFound)
                        bFound = fldTxt.EndsWith(" " + SearchText , m_CountVectorFrm.MatchCase ? StringComparison.InvariantCulture : StringComparison.InvariantCultureIgnoreCase);
                    if (!bFound)
                        bFound = fldTxt.IndexOf(" " + SearchText + " ", m_CountVectorFrm.MatchCase ? StringComparison.InvariantCulture : StringComparison.InvariantCultureIgnoreCase) >= 0;
                }
                else
                    bFound = fldTxt.IndexOf(SearchText, m_CountVectorFrm.MatchCase ? StringComparison.InvariantCulture : StringComparison.InvariantCultureIgnoreCase) >= 0;

                // The match is recorded at the outermost insert's midpoint when there is one, and
                // AddElement keeps an insert that matches several times to a single entry.
                if (bFound)
                {
                    gPoint pos = parentIns == null ? fig.BoundingBox.MidPoint : parentIns.BoundingBox.MidPoint;
                    
                    AddElement(parentIns == null ? fig : parentIns, pos);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Lines are joined without any separator, so lines AB and CD become ABCD and a whole-word
        /// search sees them as one word.
        /// </summary>
        private string GetMemoText(vdMText txt)
        {
            vdArray<string> strs = txt.GetActualStringArray();
            string strRet = "";
            for (int kk = 0; kk < strs.Count; kk++)
                strRet += strs[kk];
            return strRet;
        }

        /// <summary>
        /// Pushes onto both freeze stacks and subscribes, recursing into every external reference;
        /// ResetOnDrawFigure must follow to pop the same stacks and unsubscribe.
        /// </summary>
        private void SetOnDrawFigure( vdDocument doc)
        {
            doc.FreezeEntityDrawEvents.Push(false);
            doc.FreezeModifyEvents.Push(false);
            doc.OnDrawFigure += doc_CountOnDrawFigure;
            foreach (vdDocument extRef in doc.ExternalReferences)
                SetOnDrawFigure(extRef);
        }

        private void ResetOnDrawFigure(vdDocument doc)
        {
            doc.OnDrawFigure -= doc_CountOnDrawFigure;
            doc.FreezeEntityDrawEvents.Pop();
            doc.FreezeModifyEvents.Pop();
            foreach (vdDocument extRef in doc.ExternalReferences)
                ResetOnDrawFigure(extRef);
        }

        /// <summary>
        /// Text searching takes precedence, so the draw-based block count runs only when SearchText
        /// is empty.
        /// </summary>
        public override void PerformSearch()
        {
            if (!string.IsNullOrEmpty(m_CountVectorFrm.SearchText))
            {
                PerformSearchText();
                return;
            }

            if (m_Doc == null) return;

            // The current render type name is saved so the finally block can put it back.
            string strRend = m_Doc.GlobalRenderProperties.CustomRenderTypeName;
            try
            {
                // A region is used only when the search-area layer holds exactly one object.
                if (Layer(SearchLayers.SearchArea).GetReferenceObjects().Count == 1)
                    SearchRegion = Layer(SearchLayers.SearchArea).GetReferenceObjects()[0] as vdRect;
                else
                    SearchRegion = null;

                m_Doc.GlobalRenderProperties.CustomRenderTypeName = "nolist";
                SetOnDrawFigure(m_Doc);
                // Zooming to the extents or to the region and then redrawing is what drives
                // doc_CountOnDrawFigure, which fills m_Inserts during the draw.
                if (SearchRegion == null)
                    m_Doc.ZoomExtents();
                else
                    m_Doc.ZoomWindow(SearchRegion.BoundingBox.UpperLeft, SearchRegion.BoundingBox.LowerRight);
                m_Doc.Redraw(true);
            }
            finally
            {
                ResetOnDrawFigure(m_Doc);
                m_Doc.GlobalRenderProperties.CustomRenderTypeName = strRend;
                // The previous view is restored only after a zoom to extents; after a region
                // search the view stays zoomed to the region.
                if (SearchRegion == null)
                {
                    m_Doc.ZoomPrevious();
                    m_Doc.Redraw(true);
                }
                SearchRegion = null;
            }
        }

        /// <summary>
        /// Returns false for anything that is not an insert, for the main drawing and for the mark
        /// block, and true otherwise, even when the block is missing from the list.
        /// </summary>
        bool DoSelectObject(vdFigure fig)
        {
            vdInsert insFig = fig as vdInsert;
            if (insFig == null || insFig == m_Doc.MainDrawing() ||
                string.Compare(insFig.Block.Name, m_CountVectorFrm.m_Block4Mark.Name, true) == 0)
                return false;

            // Looks up the block name first and falls back to the dynamic block name stored in the
            // extended property.
            int iFind = m_CountVectorFrm.lbBlocks.FindString(insFig.Block.Name);
            if (iFind == -1)
                iFind = m_CountVectorFrm.lbBlocks.FindString(insFig.GetXPropStr(DYNAMIC_BLOCK_NAME));
            if (iFind >= 0)
            {
                // Clicking a matching block outside the current region removes that region before
                // the list selection changes.
                if (!FigInsideSearchRegion(fig))
                    DeleteSearchRegion();
                try
                {
                    m_SelectedFigure = fig;

                    // Reselecting the entry already selected would not change the index, so the
                    // image is refreshed directly instead.
                    if (m_CountVectorFrm.lbBlocks.SelectedIndex == iFind)
                        m_CountVectorFrm.SetImage();
                    else
                        m_CountVectorFrm.lbBlocks.SelectedIndex = iFind;
                }
                finally
                {
                    // m_SelectedFigure is non-null only while the list selection changes, and is
                    // reset even if that throws.
                    m_SelectedFigure = null;
                }
            }
            return true;
        }

        public override void SelectingObjects(MouseEventArgs e)
        {
            if (m_Doc == null) return;
            // Does nothing unless the document handles the mouse-down.
            if (!m_Doc.HandleMouseDown(e)) return;

            // Pushes a lock-layer mode that disables everything, adding point picking when the
            // document keeps frozen layers visible; it is popped after the pick.
            m_Doc.ActiveLayOut.Document.LockLayerMethodStack.Push(
                vdDocument.LockLayerMethodEnum.DisableAll |
                ((m_Doc.ActiveLayOut.Document.LockLayerMethod & vdDocument.LockLayerMethodEnum.dvnKeepFrozenLayersVisible) != 0 ? vdDocument.LockLayerMethodEnum.EnableGetObjectsAtPoint : vdDocument.LockLayerMethodEnum.DisableAll)
            );
            vdFigure fig = m_Doc.GetFigureAtPoint(m_Doc.ActiveLayOut.OverAllActiveAction.MouseLocation);
            // Clicks that land on the search-area rectangle are ignored so the region can be
            // edited without changing the selection.
            if (fig != null && fig.Layer.Name != SearchLayers.SearchArea.ToString())
            {
                DoSelectObject(fig);
                m_Doc.ClearAllGrips(m_Doc.GetGripsCollection(false));
            }
            m_Doc.ActiveLayOut.Document.LockLayerMethodStack.Pop();
        }

        public override void Clear()
        {
            // Resets the form's block list to its first entry.
            m_CountVectorFrm.lbBlocks.SelectedIndex = 0;
        }
    }
}
