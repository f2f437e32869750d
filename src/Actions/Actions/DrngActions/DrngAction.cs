/*
 * Undo entry for drawing layer changes. The constructor copies the affected layers into a separate
 * new vdDocument, and StoreActionInfo later records the names the layers carry after the change.
 * Undo swaps each modified layer in Doc for its saved copy, pairing the two lists by index. It
 * then redraws and writes the document back through the project's drawing management.
 */
using System;
using System.Collections.Generic;
using HostServices;
using ILVSLib;
using VectorDraw.Professional.Components;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;

namespace ObroRel.Actions.Actions.DrngActions
{
    public class DrngAction : IAction
    {
        public ActionsList Actions { get; set; }

		public bool HasChanges { get; set; }

        ProjectDomain Proj { get; set; }
        Guid DocId { get; set; }
        vdDocument Doc { get; set; }
        List<vdLayer> SourceLayers { get; set; }
        List<string> ModifiedLayersNames { get; set; }
        vdDocument SourceDocument { get; set; }

        public DrngAction (DrngActionParams prms)
        {
            Actions = prms.ParentActionsList;

            Proj = prms.Proj;
            DocId = prms.DocId;
            SourceDocument = new vdDocumentComponent ().Document;

            // source layers
            SourceLayers = new List<vdLayer> ();

            // With a figure, only that figure's layer is copied. Otherwise every entry of
            // prms.Layers is copied and the first one fixes Doc, so that list must not be empty.
            if (prms.Fig != null)
            {
                SourceLayers.Add (SourceDocument.CopyLayerAction (prms.Fig.Layer, prms.Fig.Layer.Name));
                Doc = prms.Fig.Document;
            }
            else
            {
                foreach (var lyr in prms.Layers)
                    SourceLayers.Add (SourceDocument.CopyLayerAction (lyr, lyr.Name));
            
                Doc = prms.Layers [0].Document;
            }			
        }

        /// <summary>
        /// isSource is ignored. A single vdLayer becomes a one-name list; any other info is taken
        /// as a List&lt;string&gt;, or null if it is not one.
        /// </summary>
        public void StoreActionInfo (object info, bool isSource)
        {
            if (info is vdLayer)
            {
                ModifiedLayersNames = new List<string> ();
                ModifiedLayersNames.Add ((info as vdLayer).Name);
            }
            else
                ModifiedLayersNames = info as List<string>;
        }

        private void ReplaceLayers ()
        {
            for (int i = 0; i < SourceLayers.Count; i++)
            {
                var source = SourceLayers [i];
                // ModifiedLayersNames must hold at least as many names as SourceLayers, paired by
                // index. Each copy is restored under its saved name, so a layer renamed since the
                // snapshot is removed under its new name and comes back under the old one.
                var modifiedName = ModifiedLayersNames [i];

                // delete existing layer
                vdLayer newLyr = Doc.Layers.FindName (modifiedName);

                if (newLyr != null)
                {
                    newLyr.Delete ();
                    Doc.ClearEraseItems ();
                }
			
                // add new layer
                newLyr = Doc.CopyLayerAction (source, source.Name);
                newLyr.SetFrozen (false, false, false);
            }

            // redraw to save modifications to db
            Doc.Redraw (true);
            Proj.ProjectDrawingsManagement.DocToDB (DocId, Doc);
        }

        public virtual void Undo (IUndoInfo undoInfo)
        {
            ReplaceLayers ();
        }

        public virtual void Redo ()
        {
        }
    }

    public class DrngActionParams
    {
        public ActionsList ParentActionsList { get; set; }

        public ProjectDomain Proj { get; set; }
        public vdFigure Fig { get; set; }
        public Guid DocId { get; set; }
        public List<vdLayer> Layers { get; set; }
    }
}
