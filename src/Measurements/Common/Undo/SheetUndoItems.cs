using System;
using System.Collections.Generic;
using VectorDraw.Professional.Api;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Professional.Components;
using HostServices;

namespace ObroRel.Measurements.Common.Undo
{
    /// <summary>
    /// Undo actions in sheet
    /// </summary>
    public class SheetUndoItemsNU
    {
        #region ---------------------------------------------------  Fields

        /// <summary>
        /// Upper bound on Items. When an Add pushes the count past 50, the oldest entry is dropped.
        /// </summary>
        private const int MaxUndoItemsNo = 50;

        #endregion ------------------------------------------------  Fields


        #region ---------------------------------------------------  Properties

        private List<MsrmntsUndoItemNU> Items { get; set; }

        /// <summary>
        /// Ide kerül be egy visszavonásra váró méré teljes előállapota
        /// </summary>
        private vdDocument m_DocInDB { get; set; }

        /// <summary>
        /// Determine if there are any item in undo
        /// </summary>
        public bool HasItems { get { return Items.Count > 0; } } 

        #endregion ------------------------------------------------  Properties


        #region ---------------------------------------------------  Constructors

        private vdDocument m_CurrentDoc = null;

        public SheetUndoItemsNU()
        {
            // Passing null only resets the state and stores no sheet.
            Clear(null);
        }

        #endregion ------------------------------------------------  Constructors


        #region ---------------------------------------------------  Public methods

        public void Clear(vdDocument doc)
        {
            Items = new List<MsrmntsUndoItemNU>();
            // Dropping the snapshot makes the next StoreSheet or StoreLayer build a new document.
            m_DocInDB = null;

            if (doc != null) StoreSheet(doc);
        }

        /// <summary>
        /// Fogadja a megnyitott rajz teljes dokumentumát
        /// </summary>
        /// <param name="doc"></param>
        public void StoreSheet(vdDocument doc)
        {
            m_CurrentDoc = doc;

            // An existing snapshot document is emptied and its defaults restored instead of being
            // replaced.
            if (m_DocInDB != null)
            {
                m_DocInDB.ClearAll();
                m_DocInDB.EnsureDefaults();
            }
            else
            {
                vdDocumentComponent doccmp = new vdDocumentComponent();
                m_DocInDB = doccmp.Document;
            }

            // doc must not be null here. Only layers that carry a measurement GID are copied.
            foreach(vdLayer vl in m_CurrentDoc.Layers)
                if (!string.IsNullOrEmpty(vl.MeasurementGID()))
                {
                    m_DocInDB.CopyLayerAction(vl, null);
                }
        }

        /// <summary>
        /// Beteszi az adott rajzra vonatkozó találatot (layert) amikor a mérés bemegy adatbázisba
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="msrmntId"></param>
        public void StoreLayer(vdDocument doc, Guid msrmntId)
        {
            if (doc == null) return;

            // StoreLayer can run before any StoreSheet, so the snapshot document is created on
            // demand.
            if (m_DocInDB == null)
            {
                vdDocumentComponent document = new vdDocumentComponent();
                m_DocInDB = document.Document;
            }

            // Töröljük a meglévő layert az eseti újngol mindenképp
            vdLayer vlOriginalOnDb = m_DocInDB.GetLayerOnXProp(MsrmntFields.MSRMNTGID.ToString(), msrmntId.ToString());
            // Remove the previous copy first, so storing the same measurement again replaces its
            // layer instead of adding a second one.
            if (vlOriginalOnDb != null)
            {
                vlOriginalOnDb.Delete();
                m_DocInDB.ClearEraseItems();
            }

            // Másoljuk, mert az undo csak layerre vonatkozik (7x kiesett!!!)
            vdLayer vl = doc.GetLayerOnXProp(MsrmntFields.MSRMNTGID.ToString(), msrmntId.ToString());
            // If doc no longer has the layer, the measurement simply has no layer in the snapshot
            // after this call.
            if (vl != null)
                m_DocInDB.CopyLayerAction(vl, null);
        }

        public vdLayer GetLayerFromDB(Guid msrmntId)
        {
            if (m_DocInDB != null)
            {
                // The literal "MSRMNTGID" must match MsrmntFields.MSRMNTGID, which StoreLayer uses
                // to file the layers.
                vdLayer vl = m_DocInDB.GetLayerOnXProp("MSRMNTGID", msrmntId.ToString());
                if (vl != null)
                {
                    // A forrás adtbázisból nem szabad törölni
                    vdDocument doc = (new vdDocumentComponent()).Document;
                    // Returns the layer copied into a throwaway document. Null is returned when
                    // nothing is stored for this id.
                    return doc.CopyLayerAction(vl, null);
                }
            }
            return null;
        }

        /// <summary>
        /// Hozzáfűzés egy kommuláló listához
        /// </summary>
        /// <param name="item"></param>
        public void Add(MsrmntsUndoItemNU item)
        {
            // Null items are ignored.
            if (item != null)
            {
                Items.Add(item);
                // Index 0 is the oldest entry. For example, the 51st Add leaves entries 2 to 51.
                if (Items.Count > MaxUndoItemsNo) Items.RemoveAt(0);
            }
        }

        public void Undo()
        {
        }

        #endregion ------------------------------------------------  Public methods
    }
}
