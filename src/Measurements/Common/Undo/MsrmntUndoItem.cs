using System.Data;

using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Professional.Components;
using ObroRel.Actions.Actions.ActionsListAction;
using ILVSLib.Components;


namespace ObroRel.Measurements.Common.Undo
{
    /// <summary>
    /// Visszavonási műveletek nyilvántartása méréshez
    /// </summary>
    public class MsrmntUndoItemNU
    {
        private const string LayerLoaded = "LayerLoaded";
        private const string LayerBeforeSave = "LayerBeforeSave";

        #region ---------------------------------------------------  Properties

        /// <summary>
        /// A mérés reprezentációja amikor a mérés betöltésre került
        /// </summary>
        public DataSet MsrmntLoaded { get; set; }

        /// <summary>
        /// A mérés reprezentációja mentést megelőzően
        /// </summary>
        public DataSet MsrmntBeforeSave { get; set; }

        /// <summary>
        /// Null until UpdateAfterLoad runs for a measurement with a non-zero type and a layer.
        /// </summary>
        public vdDocument MsrmntLayerDoc { get; set; }

        #endregion ------------------------------------------------  Properties


        #region ---------------------------------------------------  Public methods

        /// <summary>
        /// Lementi a mérés reprezentációját betöltés után
        /// </summary>
        /// <param name="msrmnt"></param>
        public void UpdateAfterLoad(MsrmntBase msrmnt)
        {
            // Msrmnt
            MsrmntLoaded = msrmnt.MsrmntDataset.Copy();

            // Layer
            if (msrmnt.MSRMNTType != 0 && msrmnt.MSRMNTLayer != null)
            {
                // A separate document is built from a fresh vdDocumentComponent, so the copied
                // layer is held apart from the live drawing. This only happens when MSRMNTType is
                // non-zero and a layer exists; otherwise MsrmntLayerDoc keeps its earlier value,
                // which may be null.
                MsrmntLayerDoc = new vdDocumentComponent().Document;
                MsrmntLayerDoc.CopyLayer(msrmnt.MSRMNTLayer, msrmnt.MSRMNTLayer.Name, true);
            }
        }

        /// <summary>
        /// Lementi a mérés reprezentációját mentés előtt
        /// </summary>
        /// <param name="msrmnt"></param>
        public void UpdateBeforeSave(MsrmntBase msrmnt)
        {
            // DataSet.Copy copies both the structure and the rows, so later edits to the
            // measurement do not change this snapshot.
            MsrmntBeforeSave = msrmnt.MsrmntDataset.Copy();
        }

        public void Undo()
        {
            if (MsrmntLayerDoc != null)
            {
            }
        }



        #endregion ------------------------------------------------  Public methods
    }

}
