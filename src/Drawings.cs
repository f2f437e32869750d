using System;
using System.Data;
using System.IO;
using ILVSLib;
using ILVSLib.Datastores;
using VectorDraw.Geometry;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;

namespace ObroRel
{
    // The documents of a project's drawings and sheets: to and from their data rows (DRNGDoc) and the database,
    // their external references, edit mode, and copying or moving measurement figures between them
    public class Drawings
    {
        private Datastore m_Datastore;
        private Guid m_ProjGID;

        public Drawings(Datastore datastore, Guid projGID)
        {
            m_Datastore = datastore;
            m_ProjGID = projGID;
        }

        public vdDocument DocFromDataRow(DataRow dr, string docFieldName = "")
        {
            return exnExtensions.DocFromDataRow(dr, docFieldName);
        }

        public void DocFromDataRow(DataRow dr, vdDocument doc, string docGID, string docFieldName, string originalPathField)
        {
            exnExtensions.DocFromDataRow(dr, doc, docGID, docFieldName, originalPathField);
        }

        public void DocToDataRow(vdDocument doc, DataRow dr, string docFieldName = "")
        {
            exnExtensions.DocToDataRow(doc, dr, docFieldName);
        }

        // stores the document of a drawing or sheet of the project (txn: the data layer's transaction of the operation, if any,
        // which the datastore joins by itself)
        public void DocToDB(Guid drngGID, vdDocument doc, object txn)
        {
            DataTable dt = m_Datastore.CreateAndLoadDatatable("alcPMDrawings",
                string.Format("SELECT DRNGGID, DRNGDoc FROM alcPMDrawings WHERE DRNGGID = '{0}' AND DRNGProjGID = '{1}'", drngGID, m_ProjGID));
            if (dt.Rows.Count != 1)
                ilLIB.ThrowExceptionSNH("Drawing not found");
            DocToDataRow(doc, dt.Rows[0]);
            m_Datastore.UpdateDB(dt, "alcPMDrawings", m_Datastore.GetCommands(dt, "alcPMDrawings", "DRNGGID", ""));
        }

        // an editable document may be changed by the user, the others not
        public void SetDocMode(vdDocument doc, bool editable)
        {
            doc.FileProperties.FilePermissions = editable ? vdFileProperties.FilePermissionsEnum.Allowed : vdFileProperties.FilePermissionsEnum.NoRightsToChange;
        }

        // references the drawing file as a block named by the drawing's id and inserts it at the origin;
        // null when the file cannot be loaded
        public vdInsert AddXRef(vdDocument doc, string path, string drawingGID, bool replaceExisting)
        {
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
                return null;
            vdBlock blk = doc.Blocks.FindName(drawingGID);
            vdInsert ins = blk == null ? null : InsertOf(doc, blk);
            if (blk != null && !replaceExisting && ins != null)
                return ins;
            if (blk == null)
                blk = doc.AddExternalReference(drawingGID, path);
            else
                blk.ExternalReferencePath = path;
            if (blk == null || blk.ExternalReference == null)
                return null;
            if (ins == null)
            {
                ins = new vdInsert(doc, blk, new gPoint(0, 0, 0), 0, 1, 1, 1);
                ins.Layer = doc.GetLayer(SpecialLayers.XRefs, true);
                doc.Model.Entities.AddItem(ins);
            }
            return ins;
        }

        private vdInsert InsertOf(vdDocument doc, vdBlock blk)
        {
            foreach (vdFigure fig in doc.Model.Entities)
                if (!fig.Deleted && fig is vdInsert && (fig as vdInsert).Block == blk)
                    return fig as vdInsert;
            return null;
        }

        public void MoveFigures(vdLayer layer, gPoint diff)
        {
            Matrix mat = new Matrix();
            mat.TranslateMatrix(diff);
            foreach (vdFigure fig in layer.GetReferenceObjects())
                fig.Transformby(mat);
        }

        // a new layer of docTo (named as lr, made unique) with lr's properties and copies of its figures
        public vdLayer CopyLayerToDoc(vdLayer lr, vdDocument docFrom, vdDocument docTo)
        {
            if (lr == null || lr.Document != docFrom)
                return null;
            string name = lr.Name;
            for (int i = 2; docTo.Layers.FindName(name) != null; i++)
                name = string.Format("{0} ({1})", lr.Name, i);
            vdLayer target = docTo.Layers.Add(name);
            target.PenColor = new vdColor(lr.PenColor);
            target.LineWeight = lr.LineWeight;
            target.Frozen = lr.Frozen;
            target.On = lr.On;
            foreach (vdXProperty xp in lr.XProperties)
                target.XProperties.AddItem(new vdXProperty() { Name = xp.Name, PropValue = xp.PropValue });
            foreach (vdFigure fig in lr.GetReferenceObjects())
            {
                vdFigure copy = fig.Clone(docTo) as vdFigure;
                if (copy == null)
                    continue;
                copy.Layer = target;
                docTo.Model.Entities.AddItem(copy);
            }
            return target;
        }
    }
}
