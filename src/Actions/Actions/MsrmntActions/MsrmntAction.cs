/*
 * Undo entry for a measurement. It holds a state snapshot taken before the change, in the
 * constructor, and one taken after it, through ActionsList.Add. Undo builds a new measurement from
 * the after snapshot, reverses each row change in its dataset, and then restores the before layer,
 * or deletes the layer when there is no before state. It saves through the measurement's DoSave.
 * The measurement's BeforeUndo runs before the revert and AfterUndo runs after the layer step.
 */
using System;
using System.Data;
using HostServices;
using HostServices.Forms;
using ILVSLib;
using VectorDraw.Professional.Components;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using ObroRel.Msrmnts2d.Common;
using ObroRel.Drawing;
using System.Collections.Generic;
using ObroRel.InterfacesToApps;

namespace ObroRel.Actions.Actions.MsrmntActions
{
    public enum MsrmntActionMode
    {
        mamNone,
        mamAdd,
        mamModify,
        mamDelete
    }

    public class MsrmntAction : IAction
    {
        public virtual MsrmntActionMode MsrmntActionMode => MsrmntActionMode.mamNone;

        public ActionsList Actions { get; set; }

		/// <summary>
		/// Both values are taken from the before snapshot when present, else from the after
		/// snapshot; with neither set, these throw.
		/// </summary>
		public ProjectDomain Proj => MsrmntSource != null ? MsrmntSource.Proj : MsrmntModified.Proj;
        public Type MsrmntType => MsrmntSource != null ? MsrmntSource.MsrmntType : MsrmntModified.MsrmntType;

        public MsrmntActionState MsrmntSource { get; set; }
        public MsrmntActionState MsrmntModified { get; set; }

        public bool HasChanges { get; set; }

        public MsrmntAction (MsrmntActionParams prms)
        {
            Actions = prms.ParentActionsList;

			// Info is stored as the before state; the after state comes later through Add.
			StoreActionInfo (prms.Info, true);
		}

        public void StoreActionInfo (object info, bool isSource)
        {
            if (info is MsrmntBase)
            {
                var msrmnt = info as MsrmntBase;

				if (isSource)
                    MsrmntSource = new MsrmntActionState (msrmnt);
                else
                {
                    // HasChanges is copied only from the after measurement; ActionsList.Add checks
                    // it when checkItem is set.
                    HasChanges = msrmnt.HasChanges;
                    MsrmntModified = new MsrmntActionState (msrmnt);
                }
            }
            else if (info is MsrmntActionState)
            {
                if (isSource)
                    MsrmntSource = info as MsrmntActionState;
                else
                    MsrmntModified = info as MsrmntActionState;
			}
        }

        void DeleteLayer (MsrmntActionState actionState, bool doRedraw)
        {
            if (actionState == null)
                return;

            // The layer is found by the extended property that carries the measurement id. A
            // missing state or a missing layer leaves the drawing unchanged.
            var lyrInfo = actionState.Doc.GetLayerOnXProp (MsrmntFields.MSRMNTGID.ToString (), actionState.MsrmntId.ToString ());

            if (lyrInfo != null)
            {
                lyrInfo.Delete ();
                actionState.Doc.ClearEraseItems ();

                if (doRedraw)
                    actionState.Doc.Redraw (true);
            }
        }

        private vdLayer ReplaceLayer (MsrmntActionState actionState)
        {
            if (actionState == null)
                return null;

            DeleteLayer (actionState, false);

            var lyrInfo = actionState.Doc.CopyLayerAction (actionState.Layer, null);

            lyrInfo.SetFrozen (false, false, false);
            actionState.Doc.Redraw (true);

            return lyrInfo;
        }

        void UndoMsrmnt (MsrmntActionState actionState, IUndoInfo undoInfo)
        {
            // A fresh measurement of the recorded type is built, then filled with the snapshot's
            // dataset.
            var msrmnt = Activator.CreateInstance (MsrmntType, Proj.OperationId, Proj, null) as MsrmntBase;
            msrmnt.AssignDataset (actionState.MsrmntDataset);

			msrmnt.BeforeUndo (this, actionState);

            // revert to original version
            foreach (DataTable table in msrmnt.MsrmntDataset.Tables)
            {
                List<DataRow> rowsToDelete = new List<DataRow> ();

                foreach (DataRow row in table.Rows)
                {
                    switch (row.RowState)
                    {
                        case DataRowState.Detached:
                        case DataRowState.Unchanged:
                            break;

                        // Added rows are accepted first and deleted after the loop. They end up
                        // marked Deleted, and the Rows collection is not changed while it is
                        // enumerated.
                        case DataRowState.Added:
                            row.AcceptChanges ();

                            rowsToDelete.Add (row);
                            break;

                        case DataRowState.Deleted:
                            // Restores the original values, then marks the row Added so the save
                            // inserts it again.
                            row.RejectChanges ();
                            row.SetAdded ();
                            break;

                        case DataRowState.Modified:
							// Swaps the row versions: the original values of writable columns are
							// set aside, the current values are accepted as original, and the
							// saved values are written back, leaving the row Modified. Example:
							// Qty with original 5 and current 8 ends with original 8 and current
							// 5, so the save writes 5.
							DataRow rowInitial = table.NewRow();
							foreach (DataColumn column in table.Columns)
							{
								if (!column.ReadOnly)
									rowInitial[column] = row[column, DataRowVersion.Original];
							}

                            row.AcceptChanges ();

							foreach (DataColumn column in table.Columns)
							{
								if (!column.ReadOnly)
									row [column] = rowInitial[column];
							}
							break;
                    }
                }

                foreach (DataRow row in rowsToDelete)
                    row.Delete ();
            }

            // restore layer contents containing info about msrmnt figures
            if (MsrmntSource != null)
                msrmnt.MSRMNTLayer = ReplaceLayer (MsrmntSource);
            else
            {
                msrmnt.OperationMode = MeasurementOpMode.momDeleteMeasurement;
                DeleteLayer (MsrmntModified, true);
            }

			msrmnt.AfterUndo (this, actionState);

			DoSave (msrmnt, actionState.Doc, undoInfo);
        }

        private void DoSave (MsrmntBase msrmnt, vdDocument doc, IUndoInfo undoInfo)
        {
            MsrmntSaveParams prms = new MsrmntSaveParams ()
            {
                NotifyAfterSave = true,
                SaveMeasurementDoc = true,
                SkipLabelling = true,
                SkipMeasurementValuesCalculation = false,
                ClearInstances = true,
                Doc = doc,
                UndoInfo = undoInfo
            };

            msrmnt.DoSave (prms);
        }

        public virtual void Undo (IUndoInfo undoInfo)
        {
            // The revert uses the after snapshot, so MsrmntModified must have been stored, as
            // ActionsList.Add does; if it is null, the dataset access throws.
            UndoMsrmnt (MsrmntModified, undoInfo);
        }

        public virtual void Redo ()
        {
        }
    }

    public class MsrmntActionState
    {
        public DataSet MsrmntDataset { get; set; }
        public Guid MsrmntId { get; set; }
        public vdDocument Doc { get; set; }
        public vdLayer Layer { get; set; }
        public ProjectDomain Proj { get; set; }
        public Type MsrmntType { get; set; }
        public string MsrmntDescr { get; set; }

        public MsrmntActionState (MsrmntBase msrmnt)
        {
            // Copy duplicates schema and data, so later edits to the measurement's dataset leave
            // the snapshot as it was; a null dataset leaves MsrmntDataset null.
            if (msrmnt.MsrmntDataset != null)
                MsrmntDataset = msrmnt.MsrmntDataset.Copy ();
            Proj = msrmnt.Proj;
            MsrmntId = msrmnt.gvGuid (MsrmntFields.MSRMNTGID);
            Doc = msrmnt.MsrmntDoc;

            var layer = Doc.GetLayerOnXProp ("MSRMNTGID", MsrmntId.ToString ());
            // The layer is copied into a fresh, separate vdDocument, so the snapshot does not live
            // in the measurement's drawing.
            Layer = new vdDocumentComponent ().Document.CopyLayerAction (layer, null);

            MsrmntType = msrmnt.GetType ();
			MsrmntDescr = msrmnt.gvStr (MsrmntFields.MEASUREMENTDESCR);
		}

        public MsrmntActionState (ProjectDomain proj, Guid msrmntId, vdDocument doc, Type msrmntType)
        {
            Proj = proj;
            MsrmntId = msrmntId;
            Doc = doc;

            var layer = Doc.GetLayerOnXProp ("MSRMNTGID", MsrmntId.ToString ());
            Layer = new vdDocumentComponent ().Document.CopyLayerAction (layer, null);

            MsrmntType = msrmntType;
            MsrmntDescr = Layer.Name;
        }
    }

    public class MsrmntActionParams
    {
        public ActionsList ParentActionsList { get; set; }
        public object Info { get; set; }
    }
}
