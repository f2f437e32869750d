/*
 * Loads vector drawing files into memory, caches each under its path, and builds a standalone
 * document for one chosen layout. Load passes the path through the progress callback, which
 * replaces it in the same by-ref slot with the built DwfDrawing and stores that drawing in the
 * cache. LoadLayout later looks the drawing up by the same path string, so Load must run first,
 * and hands the layout document to the DrawingToOpen object. DwfDrawing lists the usable layouts
 * when it is constructed and copies one layout's entities into a fresh document on request.
 */
using exnServerHost;
using ILVSLib;
using System.Collections.Generic;
using VectorDraw.Professional.Components;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;

namespace ObroRel
{
    public class DwfDrawings
    {
        /// <summary>
        /// Keyed by the path exactly as passed to Load; loading the same path again replaces the
        /// earlier entry.
        /// </summary>
        Dictionary<string, DwfDrawing> m_DwfFiles = new Dictionary<string, DwfDrawing>();

        public DwfDrawing Load(string dwfFile)
        {
            object data = dwfFile;
            // The callback swaps the path in data for the drawing; the as cast below gives null if
            // data holds anything else when the call returns.
            ilWaitFrm.ShowProgress(cbLoadDwf, ref data);
            return data as DwfDrawing;
        }

        private int cbLoadDwf(ilWaitFrm sender, ref object data)
        {
            sender.Msg = RsrcMngr.ResourceMngr.rsrcGetMessage("LoadingDwf");
            var file = data.ToString();
            // Cleared before loading, so data holds the path only until the finished drawing
            // replaces it.
            data = null;
            var doc = exnExtensions.LoadDocument(null, file, 0, 200);
            DwfDrawing drawing = new DwfDrawing(file, doc);
            // Checked before caching; the message is raised when the document has no model
            // entities and no undeleted paper layouts.
            if (drawing.Layouts.Count == 0) ilLIB.MessageExceptionRsrc("NoLayoutsInDoc");

            m_DwfFiles[file] = drawing;
            data = drawing;
            return 1;
        }

        public bool LoadLayout(DrawingToOpen drngInfo)
        {
            DwfDrawing drawing = null;
            // Returns false when this path was never loaded here or the layout name matches
            // nothing.
            if (m_DwfFiles.TryGetValue(drngInfo.File, out drawing))
            {
                var csr = System.Windows.Forms.Cursor.Current;
                try
                {
                    System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                    var layoutDoc = drawing.GetLayoutDoc(drngInfo.LayoutName);
                    if (layoutDoc != null)
                    {
                        drngInfo.SetDoc(layoutDoc);
                        return true;
                    }
                }
                finally
                {
                    // Restores the previous cursor even if building the layout document throws.
                    System.Windows.Forms.Cursor.Current = csr;
                }
            }
            return false;
        }
    }

    public class DwfDrawing
    {
        public DwfDrawing(string name, vdDocument doc)
        {
            Name = name;
            Doc = doc;
            GetLayouts();
        }

        private void GetLayouts()
        {
            Layouts = new List<string>();

            // Model space is listed only when it holds entities, under the name "Model", which
            // GetLayoutDoc matches case-insensitively.
            if (Doc.Model.Entities.Count > 0) Layouts.Add("Model");

            foreach (vdLayout layout in Doc.LayOuts)
                if (!layout.Deleted) Layouts.Add(layout.Name);
        }

        private vdLayer GetClipBoundariesLayer()
        {
            string name = "alcClipBoundaries";
            vdLayer layer = Doc.Layers.FindName(name);
            if (layer == null)
            {
                layer = Doc.Layers.Add(name);
                // A newly created layer is frozen; an existing one is reused in whatever state it
                // has.
                layer.SetFrozen(true, false, false);
            }
            return layer;
        }

        public vdDocument GetLayoutDoc(string layoutName)
        {
            vdDocument doc = null;
            try
            {
                vdLayout layout = string.Compare(layoutName, "model", true) == 0 ? Doc.Model : Doc.LayOuts.FindName(layoutName);
                if (layout == null) return null;

                // This changes the source document: clip boundaries of inserts are moved onto the
                // frozen layer before the entities are copied.
                foreach (vdFigure b in layout.Entities)
                {
                    if (b is vdInsert && (b as vdInsert).ClipBoundary != null)
                    {
                        (b as vdInsert).ClipBoundary.Layer = GetClipBoundariesLayer();
                        (b as vdInsert).ClipBoundary.Update();
                    }
                }
                doc = new vdDocumentComponent().Document;
                // Undo is disabled here and re-enabled by PopEnable at the end, so building the
                // copy leaves no undo history in it.
                doc.UndoHistory.PushEnable(false);
                doc.ClearAll();
                doc.FreezeActions = true;
                vdSelection entities = new vdSelection();
                entities.SetUnRegisterDocument(doc);
                entities.Name = "CopyDoc";
                // Entities are added without checks and merged into the new document as a single
                // selection.
                entities.AddRange(layout.Entities, vdSelection.AddItemCheck.Nochecking);
                doc.MergeSelection(entities);
                // The background is forced to white, while line weight display follows the source
                // document.
                doc.Palette.Background = System.Drawing.Color.White;
                doc.LineWeightDisplay = Doc.LineWeightDisplay;
                doc.ZoomExtents();
                doc.Redraw(true);
                doc.Document.EnsureDefaults();
                doc.FreezeActions = false;
                doc.UndoHistory.PopEnable();
            }
            finally
            {
            }
            return doc;
        }

        public string Name { get; set; }
        public vdDocument Doc { get; set; }

        public List<string> Layouts
        { get; set; }
    }
}
