/*
 * Moves project drawings and sheets between datastore rows and VectorDraw documents, and edits the
 * main drawing that a sheet shows. A sheet's main drawing is an external-reference insert that
 * points to another drawing. When that drawing's content is stored in the database, it is exported
 * to a temporary folder under the project's xref path and loaded from there, and the folder is
 * deleted afterwards. LoadDoc, SaveDoc, DocFromDB and DocToDB move rows and documents through
 * m_Proj.Services and m_Drawings. AddDrawing, AddDrawings and AddSheet build new rows with
 * tree-node fields and save them, while SheetFromDB and ExportSheet rebuild a sheet and re-point
 * its main xref. Other methods paste measurement layers between open documents, rotate the main
 * drawing, and build a comparison overlay that replaces it.
 */
using System;
using System.Data;
using System.IO;
using System.Windows.Forms;
using ILStandardLIB;
using RsrcMngr;
using VectorDraw.Actions;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Professional.Constants;
using VectorDraw.Geometry;
using VectorDraw.Render;
using VectorDraw.Professional.ConstantValues;
using VectorDraw.Professional.Components;
using System.Drawing;
using System.Collections.Generic;
using System.Drawing.Imaging;
using ILVSLib;
using Licensing;

using ObroRel.Main;

using ObroRel.Actions.Actions;
using ObroRel.Actions.Actions.MsrmntActions;

using vdMeasureDocElts;
using Activatar;
using exnGenerateXLS;

using ampHost;
using HostServices;
using Common;
using ILImagingLIB;

namespace ObroRel
{
    /// <summary>
    /// Holds the owning project and a Drawings helper built from the project's datastore and GUID.
    /// Every load and save here goes through the project's services or that helper.
    /// </summary>
    public class ProjectDrawingsManagement
    {
        /// <summary>
        /// Project whose services, GUID, operation id, measurements and measurement owner drive
        /// every load, save and layer filter here. It is set once, in the constructor.
        /// </summary>
        private ProjectDomain m_Proj = null;

        /// <summary>
        /// Helper that converts between documents and data rows, adds xrefs, copies layers and
        /// moves figures. It is bound to the same datastore and project as m_Proj.
        /// </summary>
        public Drawings m_Drawings = null;

        public ProjectDrawingsManagement(ProjectDomain proj)
        {
            m_Proj = proj;
            // proj, its Services and ProjectsHostServices are dereferenced here, so all of them
            // must be non-null.
            m_Drawings = new Drawings(m_Proj.Services.ProjectsHostServices.Datastore, m_Proj.ProjGID);
        }

        /// <summary>
        /// Loads the drawing row for docGID with all fields and returns the first table; callers
        /// treat anything other than exactly one row as not found. With checkForSheet on, a sheet
        /// row that has no stored document gets its main drawing built and saved, then is loaded
        /// once more with the check off.
        /// </summary>
        public DataTable LoadDoc(Guid docGID, bool checkForSheet = true)
        {
            DataSet d = m_Proj.Services.LoadData(m_Proj.OperationId, null,
                                        new DataItem[] { DataItem.Drawings },
                                        null, 
                                        new object[] { new DrawingsLoadParams() { ProjGID = m_Proj.ProjGID, DrngId = docGID, SelectAllFields = true } },
                                        ObjectUseMode.Default,
                                        null);
            DataTable dt = d.Tables[0];
            // The repair runs only for a single row with a non-empty GID whose DRNGType is dtSheet
            // and whose DRNGDoc is null.
            if (checkForSheet && dt.Rows.Count == 1 && docGID != Guid.Empty && ilLIB.ToInt(dt.Rows[0]["DRNGType"],0) == (int)DrawingType.dtSheet &&
                dt.Rows[0]["DRNGDoc"] == DBNull.Value)
            {
                //No main drawing added to sheet. Add it here
                AddMainDrawing(dt.Rows[0], dt.Rows[0]["DRNGDrawingGID"].ToString(),Convert.ToInt32(dt.Rows[0]["DRNGOperationMode"]));
                // AddMainDrawing fills DRNGDoc in the row. Saving the row's whole DataSet with an
                // empty operation id then persists it before the reload.
                m_Proj.Services.SaveData(Guid.Empty, dt.DataSet, null, null, null, false, false);
                // Passing false ends the recursion after one step, even if the reloaded row still
                // has no document.
                return LoadDoc(docGID, false);
            }
            return dt;
        }

        /// <summary>
        /// Saves the whole DataSet that owns dt, not only that table, with an empty operation id,
        /// as LoadDoc's sheet repair does.
        /// </summary>
        public void SaveDoc(DataTable dt)
        {
            m_Proj.Services.SaveData(Guid.Empty, dt.DataSet, null, null, null, false,false);

        }


        /// <summary>
        /// Writes a drawing's stored DRNGDoc bytes to path as a .vdcl file named after its title,
        /// and returns the file name, or "" when the row is not found. docTable is used when given;
        /// otherwise the row is loaded by aDBXRefId. pathExisted tells the caller whether the
        /// folder was already there before this call.
        /// </summary>
        private string ExportDrawing(DataTable docTable, string aDBXRefId, string path, bool DeleteExisting, ref bool pathExisted)
        {
            DataTable dt = docTable == null ? LoadDoc(new Guid(aDBXRefId)) : docTable;
            if (dt.Rows.Count != 1)
                return "";
            pathExisted = Directory.Exists(path);
            if (!pathExisted)
                Directory.CreateDirectory(path);

            // The cast throws if DRNGDoc is DBNull, so the drawing must be one stored in the
            // database.
            byte[] buf = (byte[])dt.Rows[0]["DRNGDoc"];
            MemoryStream ms = new MemoryStream(buf);
            buf = null;
            // Example: title Floor 1 under folder P gives P\Floor 1.vdcl, so two drawings with the
            // same title map to the same file.
            string fileName = path + "\\" + ilLIB.SubstituteIllegalChars(dt.Rows[0]["DRNGTitle"].ToString()) + ".vdcl";

            // An existing file with that name is reused unless DeleteExisting is true; every
            // caller here passes false.
            if (!File.Exists(fileName) | DeleteExisting)
                ilLIB.StreamToFile(ms, fileName);

            return fileName;
        }



        /// <summary>
        /// Saves a sheet document to fname, loading it from the database by sheetGID when doc is
        /// null. Layers named in hiddenMeasurements are deleted first. When the main drawing comes
        /// from the database, it is exported to the temporary xref folder, reloaded, placed with
        /// the sheet's scale and rotation, and then bound so the saved file does not need that
        /// folder. Returns the document that was saved.
        /// </summary>
        public vdDocument ExportSheet(vdDocument doc, Guid sheetGID, string fname, List<string> hiddenMeasurements)
        {
            Cursor cur = Cursor.Current;
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                // A document read straight from the database may have frozen measurement layers;
                // they are thawed so the export shows them.
                if (doc == null)     // Drawing from DB
                {
                    doc = DocFromDB(sheetGID);
                    foreach (vdLayer lr in doc.Layers)
                        if (lr.IsMeasurementLayer())
                            lr.SetFrozen(false, false, false);
                }

                if (hiddenMeasurements != null)
                {
                    foreach(string msrmntGID in hiddenMeasurements)
                    {
                        // Layers are looked up by name, so each entry must be a measurement
                        // layer's name; names that are not found are skipped.
                        vdLayer lr = doc.Layers.FindName(msrmntGID);
                        if (lr != null)
                            lr.Delete();
                    }
                    // Purges the erased items so the deleted layers are not written by SaveAsEx.
                    doc.ClearEraseItems();
                }
                vdInsert ins = doc.MainDrawing();
                // DrngInDB is set to "1" by AddXRefFromDB. A main drawing that refers to a file on
                // disk is saved as it is.
                if (ins != null && ins.Block.GetXPropStr("DrngInDB") == "1")
                {
                    string path = exnExtensions.DBProjXRefsPath(m_Proj.ProjGID.ToString());
                    // The document is read-only while the xref is rebuilt and bound; finally
                    // restores this saved permission.
                    vdFileProperties.FilePermissionsEnum perm = doc.FileProperties.FilePermissions;
                    try
                    {
                        doc.FileProperties.FilePermissions = vdFileProperties.FilePermissionsEnum.ReadOnly;
                        bool pathExisted = false;
                        // SheetDrawingGID, written by GetMainDrawing and UpdateXRefs, names the
                        // drawing row to export.
                        ins.Block.ExternalReferencePath = ExportDrawing(null, ins.Block.GetXPropStr("SheetDrawingGID"), path, false,ref pathExisted);
                        string xrefsPath = doc.DrawingPropsOfSheet(m_Proj).XRefsPath;
                        // The support path becomes the sheet drawing's xref folders followed by
                        // ";", or empty, which replaces any earlier value.
                        doc.SupportPath = !String.IsNullOrEmpty(xrefsPath) ? xrefsPath + ";" : "";
                        ReloadExternalReferences(ins);
                        // Scale and rotation from the sheet's drawing properties are applied again
                        // after the reload.
                        ins.Setup(doc.DrawingPropsOfSheet(m_Proj).ScaleX(doc), doc.DrawingPropsOfSheet(m_Proj).ScaleY(doc), doc.DrawingPropsOfSheet(m_Proj).RotationAngle);
                        // Binding with "B" embeds the xref in the document, so the temporary
                        // folder can be deleted in finally before the save.
                        doc.CommandAction.CmdXref("B", ins.Block.ExternalReferencePath, ins.InsertionPoint, new double[] { ins.Xscale, ins.Yscale }, ins.Rotation, 0);
                    }
                    finally
                    {
                        doc.FileProperties.FilePermissions =  perm;
                        // The folder is removed whether or not it existed before this call.
                        if (Directory.Exists(path))
                            Directory.Delete(path,true);
                    }
                }
                doc.SaveAsEx(fname);
            }
            finally
            {
                Cursor.Current = cur;
            }
            return doc;
        }

        /// <summary>
        /// Adds the database drawing aDBXrefId to doc as an xref. It exports the drawing to the
        /// temporary xref folder, lets m_Drawings add the reference, and marks the block DrngInDB =
        /// 1 so later loads export it again. Returns null for an empty id or when the add fails.
        /// The folder is deleted on every exit, so the insert cannot rely on the exported file
        /// after this returns.
        /// </summary>
        private vdInsert AddXRefFromDB(vdDocument doc, string aDBXrefId, bool replaceExisting)
        {
            if (aDBXrefId == "")
                return null;

            string path = exnExtensions.DBProjXRefsPath(m_Proj.ProjGID.ToString());
            Cursor cur = Cursor.Current;
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                bool pathExisted = false;
                string drngPath = ExportDrawing(null, aDBXrefId, path, false, ref pathExisted);

                vdInsert rVal = m_Drawings.AddXRef(doc, drngPath, aDBXrefId, replaceExisting);
                if (rVal != null)
                    rVal.Block.SetXProp("DrngInDB", "1");
                return rVal;
            }
            finally
            {
                Cursor.Current = cur;
                if (Directory.Exists(path))
                    Directory.Delete(path, true);
            }
        }

        /// <summary>
        /// Attaches drawing DrawingGID to a sheet document as its main drawing. A drawing without
        /// stored content is added from DRNGOriginalPath, and if that fails, from each folder of
        /// its XRefsPath in turn. A stored drawing goes through AddXRefFromDB. The block is then
        /// tagged XRefIsMain and SheetDrawingGID, which ExportSheet and DBXRefToDrawing read back.
        /// </summary>
        public void GetMainDrawing(vdDocument doc, string DrawingGID, bool drawDoc, bool replaceExisting = false, double rotationAngle = 0)
        {
            //Sheet drawing
            vdInsert ins = null;
            DataTable dt = m_Proj.Services.ProjectsHostServices.LoadDrawing(new Guid(DrawingGID), "*");
            if (dt.Rows.Count != 1)
                ilLIB.ThrowExceptionSNH("Sheet not found");
            if (dt.Rows[0]["DRNGDoc"] == DBNull.Value)
            {//Add xref
                string aFname = dt.Rows[0]["DRNGOriginalPath"].ToString();
                ins = m_Drawings.AddXRef(doc, aFname, DrawingGID, replaceExisting);
                if (ins == null)
                {
                    string refFile = Path.GetFileName(aFname);
                    DrawingProperties drngProps = DrawingProperties.Load(m_Proj, DrawingGID);
                    string xrefs = drngProps.XRefsPath;
                    // Example: XRefsPath A;B with file plan.dwg tries A\plan.dwg, then B\plan.dwg,
                    // stopping at the first add that returns an insert or when the list runs out.
                    while (!string.IsNullOrEmpty(xrefs))
                    {
                        string aPath = ilStandardLIB.StrUpToToken(ref xrefs, ";") + "\\" + refFile;
                        ins = m_Drawings.AddXRef(doc, aPath, DrawingGID, replaceExisting);
                        if (ins != null)
                            break;
                    }
                }
                if (ins == null)
                    ilLIB.MessageExceptionRsrc("XRefNotFound");
            }
            else
            {
                string saveSPath = doc.SupportPath;
                try
                {
                    // The original file's folder is appended to the support path only while the
                    // add runs; finally restores the previous value.
                    doc.SupportPath = doc.SupportPath + ";" + Path.GetDirectoryName(dt.Rows[0]["DRNGOriginalPath"].ToString());
                    ins = AddXRefFromDB(doc, DrawingGID, replaceExisting);
                    if (ins == null)
                        ilLIB.ThrowExceptionSNH("Problem adding sheet");
                }
                finally
                {
                    doc.SupportPath = saveSPath;
                }
            }

            // These properties mark the insert as the sheet's main drawing and record which
            // drawing it came from.
            ins.Block.SetXProp("XRefIsMain", 1);
            ins.Block.SetXProp("SheetDrawingGID", DrawingGID);
            // Rotation is applied here only to vector main drawings and only for a non-zero angle.
            if (doc.DrngOfSheetIsVector() && !rotationAngle.IsZero())
                    RotateDrawing(doc, rotationAngle);

            if (drawDoc)
            {
                doc.Model.ZoomExtents();
                doc.Redraw(true);
            }
        }
        /// <summary>
        /// Builds a new in-memory document for a sheet row and attaches its main drawing. It stores
        /// dom in xpropSheetOperationMode and writes the document into dr through DocToDataRow. The
        /// caller saves the row; nothing is written to the database here.
        /// </summary>
        private void AddMainDrawing(DataRow dr,string drawingGID, int dom)
        {
            vdDocumentComponent vc = new vdDocumentComponent();
            vdDocument doc = vc.Document;
            doc.ActiveDimStyle = doc.alcDimStyle();
            GetMainDrawing(doc, drawingGID, true, false, 0);
            // As in DocToDB, the osnap mode is stored before the document is serialized into the
            // row.
            doc.StoreOsnapMode();
            doc.SetXProp("xpropSheetOperationMode", dom);
            m_Drawings.DocToDataRow(doc, dr);
        }

        /// <summary>
        /// Creates a sheet row under drawing drawingGID, saves it, and returns the new sheet GID as
        /// a string. The row is placed after the drawing's existing children and typed Sheet for
        /// schematic mode, Sheet3d otherwise. With addMainDrawing false, DRNGDoc stays null, and
        /// LoadDoc builds the main drawing the first time the sheet is loaded.
        /// </summary>
        public string AddSheet(string title, string drawingGID, DrawingOperationMode dom, bool addMainDrawing = true)
        {
            Guid sheetGid = Guid.NewGuid();
            Cursor cur = Cursor.Current;
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                // The load uses a freshly generated DrngId, and the returned table is used only to
                // create and add the new row with its columns.
                DataSet ds = m_Proj.Services.LoadData(m_Proj.OperationId, null, new DataItem[] { DataItem.Drawings },
                                            new string[] { m_Proj.ProjGID.ToString() }, new object[] { new DrawingsLoadParams() { ProjGID = m_Proj.ProjGID, SelectAllFields= true, DrngId = Guid.NewGuid() } });
                DataTable dtSheet = ds.Tables[0];
                DataRow drNew = dtSheet.NewRow();

                drNew["ObjTreeRootGID"] = m_Proj.ProjGID;
                drNew["ObjGID"] = sheetGid;
                drNew["ObjType"] = CommonInfo.GetDrawingTreeNodeTypeStr(dom == DrawingOperationMode.Schematic ? DrawingTreeNodeType.Sheet : DrawingTreeNodeType.Sheet3d);
                drNew["ObjTreeModificationCntr"] = 1;
                drNew["ObjParentGID"] = drawingGID;
                // Example: if the drawing's last child has position 3, the sheet gets ObjPos 4.
                drNew["ObjPos"] = m_Proj.Services.ProjectsHostServices.GetMaxBranchPos(new Guid(drawingGID)) + 1;

                drNew["DRNGGID"] = sheetGid;
                drNew["DRNGProjGID"] = m_Proj.ProjGID;
                drNew["DRNGTitle"] = title;
                drNew["DRNGDrawingGID"] = drawingGID;
                drNew["DRNGAddedDate"] = DateTime.Now;
                drNew["DRNGType"] = (int)DrawingType.dtSheet;
                drNew["DRNGOperationMode"] = dom;
                if (addMainDrawing)
                    AddMainDrawing(drNew, drawingGID,(int)dom);
                else
                    drNew["DRNGDoc"] = DBNull.Value;
                dtSheet.Rows.Add(drNew);
                m_Proj.Services.SaveData(m_Proj.OperationId, ds, null, null, null, false, false);
            }
            finally
            {
                Cursor.Current = cur;
            }

            return sheetGid.ToString();
        }
        /// <summary>
        /// Creates and saves a drawing row in folder folderId and returns its new GID. The document
        /// is stored in DRNGDoc when SaveInDB is set or the file is an image or PDF; it is loaded
        /// from FileName and PageNo unless doc is supplied. Otherwise only the original path is
        /// kept and the file is read as an xref later. An empty folder id or a title already used
        /// is passed to ilLIB before anything is loaded.
        /// </summary>
        public string AddDrawing(Guid folderId, string DrawingTitle, string FileName, DrawingType drngType, bool SaveInDB, int PageNo,vdDocument doc = null, ImportDrawingParams importPrms = null)
        {
            if (folderId == Guid.Empty)
                ilLIB.ThrowExceptionSNH("Folder is not specified");
            HostServices.ProjectsService ps = m_Proj.Services.ProjectsHostServices;
            if (ps.DrawingExistsInProject(Guid.Empty.ToString(), DrawingTitle))
                ilLIB.MessageException(string.Format(ResourceMngr.GetStrRsrc("DrawingAlreadyExistsInProject"), DrawingTitle));
            Guid drawingGid = Guid.NewGuid();
            Cursor cur = Cursor.Current;
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                DataSet ds = m_Proj.Services.LoadData(m_Proj.OperationId, null, new DataItem[] { DataItem.Drawings },
                                            new string[] { m_Proj.ProjGID.ToString() }, new object[] { new DrawingsLoadParams() { ProjGID = m_Proj.ProjGID, SelectAllFields = true, DrngId = Guid.NewGuid() } });
                DataTable dtDrawings = ds.Tables[0];
                DataRow drNew = dtDrawings.NewRow();
                        
                drNew["ObjTreeRootGID"] = m_Proj.ProjGID;
                drNew["ObjGID"] = drawingGid;
                drNew["ObjType"] = CommonInfo.GetDrawingTreeNodeTypeStr(DrawingTreeNodeType.Drawing);
                drNew["ObjTreeModificationCntr"] = 1;
                drNew["ObjParentGID"] = folderId;
                drNew["ObjPos"] = m_Proj.Services.ProjectsHostServices.GetMaxBranchPos(folderId) + 1;

                drNew["DRNGGID"] = drawingGid;
                drNew["DRNGProjGID"] = m_Proj.ProjGID;
                drNew["DRNGTitle"] = DrawingTitle;
                drNew["DRNGDrawingGID"] = Guid.Empty.ToString();
                drNew["DRNGOriginalPath"] = FileName;
                drNew["DRNGAddedDate"] = DateTime.Now;
                // Import parameters are stored as a serialized byte array, or left null when none
                // are given.
                drNew["DRNGImportParams"] = importPrms == null ? null : ilLIB.SerializeObject(importPrms).ToArray();
                // For backwards compatibility in case DRNGOperationMode is not specified in query
                drNew["DRNGOperationMode"] = DrawingOperationMode.NA;

                if (SaveInDB || exnExtensions.FileIsImage(FileName) || exnExtensions.FileIsPDF(FileName))
                {
                    doc = doc == null ? exnExtensions.LoadDocument(null, FileName, PageNo, 200) : doc;
                    exnExtensions.ConvertAttributes(doc.ActiveLayOut.Entities);
                    m_Drawings.DocToDataRow(doc, drNew);
                }
                else
                    drNew["DRNGDoc"] = DBNull.Value;

                // For dtNone the type comes from the content: a single image entity gives dtImage,
                // anything else dtVector. This reads doc, so dtNone needs the document to be
                // stored or supplied.
                if (drngType == DrawingType.dtNone)
                {
                    if (doc.ActiveLayOut.Entities.Count == 1 && doc.ActiveLayOut.Entities[0] is vdImage)
                        drngType = DrawingType.dtImage;
                    else
                        drngType = DrawingType.dtVector;
                }
                drNew["DRNGType"] = drngType;
                dtDrawings.Rows.Add(drNew);
                m_Proj.Services.SaveData(m_Proj.OperationId, ds, null, null, null,false, false);
            }
            finally
            {
                Cursor.Current = cur;
            }
            return drawingGid.ToString();
        }

        // the folder of the drawings added without one: the project's first, else a new one, as the drawings tree adds it
        private Guid DrawingsFolder()
        {
            // Loads the project's folders and keeps the top-level ones, whose parent is the
            // project itself, ordered by ObjPos.
            DataSet ds = m_Proj.Services.LoadData(m_Proj.OperationId, null, new DataItem[] { DataItem.DRAWING_FOLDERS }, new string[] { m_Proj.ProjGID.ToString() }, new object[1]);
            DataRow[] folders = ds.Tables[0].Select(string.Format("ObjParentGID = '{0}'", m_Proj.ProjGID), "ObjPos");
            if (folders.Length > 0)
                return new Guid(folders[0]["ObjGID"].ToString());

            // The new folder row carries the same id in its tree-node and folder columns and sits
            // at position 1. It is saved at once so that later calls find it instead of creating
            // another.
            Guid folderId = Guid.NewGuid();
            DataRow dr = ds.Tables[0].NewRow();
            dr["ObjTreeRootGID"] = dr["ObjParentGID"] = dr["FldrProjId"] = m_Proj.ProjGID;
            dr["ObjGID"] = dr["FldrId"] = folderId;
            dr["ObjType"] = CommonInfo.GetDrawingTreeNodeTypeStr(DrawingTreeNodeType.folder);
            dr["ObjTreeModificationCntr"] = 1;
            dr["ObjPos"] = 1;
            dr["FldrDescr"] = ResourceMngr.rsrcGetMessage("NewFolder");
            ds.Tables[0].Rows.Add(dr);
            m_Proj.Services.SaveData(m_Proj.OperationId, ds, null, null, null, false, false);
            return folderId;
        }

        /// <summary>
        /// Checks every title before adding any drawing, then adds one drawing per page from
        /// pageNo. pagesInPDF is 1, so each loop runs once, the title is used unchanged, and one
        /// GID is returned. The type is chosen from the file: DWF first, then vector, then image,
        /// and PDF image otherwise.
        /// </summary>
        public List<string> AddDrawings(string DrawingTitle, string FileName, bool SaveInDB, int pageNo)
        {
            int pagesInPDF = 1;
            string newDrawingTitle;

            for (int pgNo = pageNo; pgNo <= (pageNo + pagesInPDF - 1); pgNo++)
            {
                newDrawingTitle = pagesInPDF == 1 ? DrawingTitle : DrawingTitle + "_" + pgNo;
                HostServices.ProjectsService ps = m_Proj.Services.ProjectsHostServices;
                if (ps.DrawingExistsInProject(Guid.Empty.ToString(), newDrawingTitle))
                    ilLIB.MessageException(string.Format(ResourceMngr.GetStrRsrc("DrawingAlreadyExistsInProject"), newDrawingTitle));
            }

            List<string> rVal = new List<string>();
            for (int pgNo = pageNo; pgNo <= (pageNo + pagesInPDF - 1); pgNo++)
            {
                DrawingType newDrawingType = exnExtensions.FileIsDWF(FileName) ? DrawingType.dtDWF : exnExtensions.FileIsVector(FileName) ? DrawingType.dtVector : exnExtensions.FileIsImage(FileName) ? DrawingType.dtImage : DrawingType.dtPdfImage;
                newDrawingTitle = pagesInPDF == 1 ? DrawingTitle : DrawingTitle + "_" + pgNo;
                // DrawingsFolder is resolved for each drawing, so the first call may create the
                // folder and later calls reuse it.
                rVal.Add(AddDrawing(DrawingsFolder(), newDrawingTitle, FileName, newDrawingType, SaveInDB, pgNo,null,null));
            }
            return rVal;
        }

        /// <summary>
        /// Returns drawingTitle, or drawingTitle_1, drawingTitle_2 and so on, whichever is first
        /// unused in the project. The base title is first cut to 95 characters, leaving room for a
        /// suffix within 100. Example: a 120-character title gives diff 25 and is cut to 95. The
        /// loop queries the project once per try until a free name is found.
        /// </summary>
        public string GetDrawingUniqueName(string drawingTitle)
        {
            int i = 0;
            int maxLength = 100;
            int diff = drawingTitle.Length - (maxLength - 5);
            if (diff > 0)
                drawingTitle = drawingTitle.Substring(0,drawingTitle.Length - diff);
            while(true)
            {
                string newDrawingTitle = i == 0 ? drawingTitle : drawingTitle + "_" + i;
                HostServices.ProjectsService ps = m_Proj.Services.ProjectsHostServices;
                if (!ps.DrawingExistsInProject(Guid.Empty.ToString(), newDrawingTitle))
                    return newDrawingTitle;
                i++;
            }
        }


        /// <summary>
        /// Adds each file in a ";"-separated list under its file name, made unique in the project.
        /// A PDF becomes one dtPdfImage drawing per page, always stored in the database, with a
        /// page suffix when it has more than one page. Other files become vector or image drawings,
        /// stored only if saveInDB is set. Each title is appended to drawingsTitles, which must not
        /// be null, and the GIDs are returned in the same order.
        /// </summary>
        public List<string> AddDrawings(string drawings, bool saveInDB, List<string> drawingsTitles)
        {
            List<string> rVal = new List<string>();
            string d = drawings;
            while (d != "")
            {
                string fname = ilStandardLIB.StrUpToToken(ref d, ";");

                string fileName = Path.GetFileNameWithoutExtension(fname);
                if (exnExtensions.FileIsPDF(fname))
                {
                    int pagesInPdf = exnExtensions.PagesInPDF(fname);

                    if (pagesInPdf == 1)
                    {
                        // The unique title is appended first, then read back as the list's last
                        // entry for the new drawing.
                        drawingsTitles.Add(GetDrawingUniqueName(fileName));
                        rVal.Add(AddDrawing(DrawingsFolder(), drawingsTitles[drawingsTitles.Count - 1], fname, DrawingType.dtPdfImage, true, 1));
                    }
                    else 
                    {
                        for (int pg = 1; pg <= pagesInPdf; pg++)
                        {
                            // Example: a 3-page plan.pdf gives titles plan_1, plan_2 and plan_3,
                            // each made unique on its own.
                            drawingsTitles.Add(GetDrawingUniqueName(fileName + "_" + pg));
                            rVal.Add(AddDrawing(DrawingsFolder(), drawingsTitles[drawingsTitles.Count - 1], fname, DrawingType.dtPdfImage, true, pg));
                        }
                    }
                }
                else
                {
                    drawingsTitles.Add(GetDrawingUniqueName(fileName));
                    rVal.Add(AddDrawing(DrawingsFolder(), drawingsTitles[drawingsTitles.Count - 1], fname, exnExtensions.FileIsVector(fname) ? DrawingType.dtVector : DrawingType.dtImage, saveInDB, 1));
                }
            }
            return rVal;
        }

        /// <summary>
        /// Reloads the xrefs of the insert's document, prepares its images, and restores the
        /// original support path even if loading fails. During the reload the support path is
        /// extended by the sheet drawing's XRefsPath and by the folder of path.
        /// </summary>
        private void LoadXRefs(vdInsert ins, string path)
        {
            vdDocument doc = ins.Document;
            string saveSPath = doc.SupportPath;
            try
            {
                string xrefPath = doc.DrawingPropsOfSheet(m_Proj).XRefsPath == null ? "" : doc.DrawingPropsOfSheet(m_Proj).XRefsPath;
                if (xrefPath != "")
                    doc.SupportPath = doc.SupportPath + ";" + xrefPath;
                if (path != "")
                    doc.SupportPath = doc.SupportPath + ";" + Path.GetDirectoryName(path);
                ReloadExternalReferences(ins);
                doc.PrepareImages();
            }
            finally
            {
                doc.SupportPath = saveSPath;
            }
        }


        /// <summary>Mehtod exports drawing from DB to path on disk</summary>
        /// <returns>True if sheet drawing is in DB</returns>
        private bool DBXRefToDrawing(vdInsert ins, bool BindXref, ref string projPathCreated)
        {
            vdBlock block = ins.Block;
            string SheetDrngGID = block.GetXPropStr("SheetDrawingGID");
            // The row is loaded through LoadDoc with the sheet check on.
            DataTable dt = LoadDoc(new Guid(SheetDrngGID));
            if (dt.Rows.Count != 1)
                return false;

            bool pathExisted = false;
            string path = exnExtensions.DBProjXRefsPath(m_Proj.ProjGID.ToString());

            try
            {
                // The export uses the row already loaded, so no id is needed.
                block.ExternalReferencePath = ExportDrawing(dt, null, path, false, ref pathExisted);
                // projPathCreated is set only when this call created the folder, so the caller
                // deletes only a folder that was new.
                if (!pathExisted)
                    projPathCreated = path;
                LoadXRefs(ins, dt.Rows[0]["DRNGOriginalPath"].ToString());
                return true;
            }
            finally
            {
                // Without binding, the folder is deleted once the xref is loaded. With BindXref it
                // is kept for the bind, and UpdateXRefs removes it through projPathCreated.
                if (!BindXref && Directory.Exists(path))
                    Directory.Delete(path, true);
            }
        }



        /// <summary>
        /// Re-points the sheet's main drawing at drawing DrawingGID and reloads it. The content
        /// comes from a temporary export of the database copy or from DRNGOriginalPath, and the
        /// sheet's scale and rotation are applied again. With BindXrefs the xref is bound into the
        /// document, and an image main drawing gets its layer locked. A sheet without a main
        /// drawing is left as it is.
        /// </summary>
        private void UpdateXRefs(vdDocument aDoc, bool BindXrefs, string DrawingGID)
        {
            vdInsert ins = aDoc.MainDrawing();
            if (ins == null)
                return;

            string projPathCreated = "";

            // The insert's layer is thawed before the reload so the main drawing shows once
            // loaded.
            ins.Layer.SetFrozen(false, false, false);

            try
            {
                ins.Block.SetXProp("SheetDrawingGID", DrawingGID);
                if (ins.Block.GetXPropStr("DrngInDB") == "1")
                    DBXRefToDrawing(ins, BindXrefs, ref projPathCreated);
                else
                {
                    DataTable dt = m_Proj.Services.ProjectsHostServices.LoadDrawing(new Guid(DrawingGID), "DRNGOriginalPath");
                    if (dt.Rows.Count == 1)
                    {
                        string path = dt.Rows[0]["DRNGOriginalPath"].ToString();
                        ins.Block.ExternalReferencePath = path;
                        LoadXRefs(ins, dt.Rows[0]["DRNGOriginalPath"].ToString());
                    }
                }
                ins.Setup(aDoc.DrawingPropsOfSheet(m_Proj).ScaleX(aDoc), aDoc.DrawingPropsOfSheet(m_Proj).ScaleY(aDoc), aDoc.DrawingPropsOfSheet(m_Proj).RotationAngle);

                if (BindXrefs)
                    aDoc.CommandAction.CmdXref("B", ins.Block.ExternalReferencePath, ins.InsertionPoint, new double[] { ins.Xscale, ins.Yscale }, ins.Rotation, 0);
                if (!aDoc.DrngOfSheetIsVector())
                    ins.Layer.Lock = true;
            }
            finally
            {
                // Only a folder this call created is deleted, and only after the bind has read the
                // exported file.
                if (projPathCreated != "" && Directory.Exists(projPathCreated))
                    Directory.Delete(projPathCreated, true);
            }
        }

        /// <summary>
        /// Freezes all measurement layers of a sheet and makes layer 0 thawed and active. Does
        /// nothing when the project's measurement owner GID is empty.
        /// </summary>
        private void HideMsrmntLayers(vdDocument sheetDoc)
        {
            if (m_Proj.MSRMNTOwnerGID == Guid.Empty)
                return;
            sheetDoc.Layer0().SetFrozen(false, false, false);
            sheetDoc.ActiveLayer = sheetDoc.Layer0();
            foreach (vdLayer lr in sheetDoc.Layers)
                if (lr.IsMeasurementLayer())
                    lr.SetFrozen(true, false, false);
        }

        /// <summary>
        /// Loads sheet SheetGID into doc, or into a new document when doc is null, and hides its
        /// measurement layers. With loadXrefs it also reattaches the main drawing through
        /// UpdateXRefs. Returns null for an empty id or a missing row. Without the dwg license
        /// feature and outside a trial, a vector sheet is refused after loading.
        /// </summary>
        public vdDocument SheetFromDB(vdDocument doc, string SheetGID, bool BindXRef = false, bool loadXrefs = true)
        {
            if (SheetGID == "")
                return null;
            Cursor cur = Cursor.Current;
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                DataTable dt = LoadDoc(new Guid(SheetGID));
                if (dt.Rows.Count != 1)
                    return null;

                DataRow dr = dt.Rows[0];
                if (doc == null)
                    doc = m_Drawings.DocFromDataRow(dr);
                else
                    m_Drawings.DocFromDataRow(dr, doc, SheetGID,  "DRNGDoc", "DRNGOriginalPath"  );

                HideMsrmntLayers(doc);
                if (loadXrefs)
                {
                    UpdateXRefs(doc, BindXRef, dr["DRNGDrawingGID"].ToString());
                    if (!LicenseController.FeatureSupported(LicenseController.dwg) && !LicenseController.IsTrial && doc.DrngOfSheetIsVector())
                        ilLIB.MessageExceptionRsrc("DocNotAvailableInVersion");
                }
            }
            finally
            {
                // Every exit with a document marks it as not modified, including a refusal after
                // loading.
                if (doc != null)
                    exnExtensions.IsModified(doc, false);
                Cursor.Current = cur;
            }
            return doc;
        }

        /// <summary>
        /// Returns the stored document of drawing drngGID, or null when the row is missing or has
        /// no DRNGDoc. A sheet without content first gets its main drawing built by LoadDoc.
        /// </summary>
        public vdDocument DocFromDB(Guid drngGID)
        {
            DataTable dt = LoadDoc(drngGID);
            if (dt.Rows.Count != 1 || dt.Rows[0]["DRNGDoc"] == DBNull.Value)
                return null;
            return m_Drawings.DocFromDataRow(dt.Rows[0]);
        }

        /// <summary>
        /// Saves doc for drngGID through m_Drawings after storing its osnap mode in it; a null
        /// document is ignored and txn is passed on.
        /// </summary>
        public void DocToDB(Guid drngGID, vdDocument doc, object txn = null)
        {
            if (doc == null)
                return;
            doc.StoreOsnapMode();
            m_Drawings.DocToDB(drngGID, doc, txn);
        }

        /// <summary>
        /// True only when the layer's measurement GID matches exactly one project measurement and
        /// that measurement's owner is the project's MSRMNTOwnerGID. A layer with no measurement
        /// GID gives false.
        /// </summary>
        public bool BelongsToOwner(vdLayer lr)
        {
            string gid = lr.MeasurementGID();
            if (gid == string.Empty)
                return false;
            DataRow[] rows = m_Proj.Measurements.Select(String.Format("MSRMNTGID = '{0}'", gid));
            if (rows.Length == 1 && new Guid(rows[0]["MSRMNTOwnerGID"].ToString()) == m_Proj.MSRMNTOwnerGID)
                return true;
            return false;
        }

        /// <summary>
        /// Copies each live, thawed measurement layer of one open document into another,
        /// duplicating its measurement onto the target sheet and saving it through a paste action.
        /// The two controls must differ and have the same operations type, and the target must not
        /// be locked. The copied figures are either cleared and recalculated, or shifted by the
        /// difference between the two sheets' origins. The target is saved to the database on every
        /// exit after the checks.
        /// </summary>
        public void PasteMeasurements(DocCtrl fromDocCtrl, DocCtrl toDocCtrl, bool clearMsrmntFigures)
        {
            if (fromDocCtrl == null || toDocCtrl == null || fromDocCtrl == toDocCtrl)
                return;
            if (fromDocCtrl.DrngOperations.GetType() != toDocCtrl.DrngOperations.GetType())
                return;
            vdDocument docFrom = fromDocCtrl.vdDoc;
            vdDocument docTo = toDocCtrl.vdDoc;
            if (docTo.FileProperties.FilePermissions == vdFileProperties.FilePermissionsEnum.NoRightsToChange)
                ilLIB.ThrowExceptionSNH("Destination document is locked");
            var savePerm = docFrom.FileProperties.FilePermissions;
            ActionsList aList = new ObroRel.Actions.Actions.ActionsListAction.PasteMsrmntsActionsList(toDocCtrl.ActionsList);
            bool msrmtsChanged = false;
            try
            {
                // The mode set on the source here is reverted in finally only when its permission
                // was NoRightsToChange; that permission is restored there too.
                m_Drawings.SetDocMode(docFrom, true);
                gPoint fromOrigin = new gPoint(docFrom.DrawingPropsOfSheet(m_Proj).OriginX, docFrom.DrawingPropsOfSheet(m_Proj).OriginY, 0);
                gPoint toOrigin = new gPoint(docTo.DrawingPropsOfSheet(m_Proj).OriginX, docTo.DrawingPropsOfSheet(m_Proj).OriginY, 0);
                // Example: a source origin of (10,5) and a target origin of (12,8) give a diff of
                // (2,3), the shift applied to the copied figures.
                gPoint diff = new gPoint(toOrigin - fromOrigin);
                foreach (vdLayer lr in docFrom.Layers)
                {
                    if (lr.Deleted || !lr.IsMeasurementLayer() || lr.IsFrozen())
                        continue;

                    // CopyLayerToDoc can return null, and such a layer is skipped without creating
                    // a measurement.
                    vdLayer targetLayer = m_Drawings.CopyLayerToDoc(lr, docFrom, docTo);
                    if (targetLayer != null)
                    {
                        MsrmntBase msrmntFrom = lr.GetMeasurement(toDocCtrl.OperationId, m_Proj);
                        IAction action = ActionsList.CreateAction(typeof(ObroRel.Actions.Actions.MsrmntActions._2d.Msrmnt2dPasteAction),
                            new MsrmntActionParams() { ParentActionsList = aList });
                        // The duplicate takes the target sheet as parent and uses the copied
                        // layer; its drawing GID is set to the target sheet before it is saved.
                        MsrmntBase msrmntTo = msrmntFrom.Duplicate(new Msrmnts2d.Common.MsrmntDuplicateInfo() { ParentId = new Guid(toDocCtrl.SheetGID), NewLayer = targetLayer });
                        msrmntTo.MSRMNTDRNGGID = new Guid(toDocCtrl.SheetGID);
                        msrmntTo.Save(new Msrmnts2d.Common.MsrmntSaveParams() { Action = action });
                        msrmntTo.UpdateAux(Guid.Empty, null);
                        msrmtsChanged = true;

                            // Clearing the layer and running Calc2d rebuilds the figures for the
                            // target sheet, so no shift is needed on this path.
                            if (clearMsrmntFigures)
                            {
                                targetLayer.Clear();
                                if (msrmntTo is Msrmnt2d)
                                    Msrmnt2d.Calc2d(msrmntTo as Msrmnt2d,true,false,true,true, null);
                            }
                            else if (fromOrigin != toOrigin)
                            {
                                try
                                {
                                    // Calculation is off while the figures are moved and saved,
                                    // and finally turns it back on.
                                    toDocCtrl.DrngOperations.DisableCalc();
                                    m_Drawings.MoveFigures(targetLayer, diff);
                                    DocToDB(new Guid(toDocCtrl.SheetGID), docTo);
                                }
                                finally
                                {
                                    toDocCtrl.DrngOperations.EnableCalc();
                                }
                            }

                    }
                }
                // The grouped paste actions join the target's action list only if at least one
                // measurement was pasted.
                if (msrmtsChanged)
                    aList.ParentActionsList.Add(aList);
            }
            finally
            {
                if (savePerm == vdFileProperties.FilePermissionsEnum.NoRightsToChange)
                {
                    docFrom.FileProperties.FilePermissions = savePerm;
                    m_Drawings.SetDocMode(docFrom, false);
                }
                DocToDB(new Guid(toDocCtrl.SheetGID), docTo);
            }

            docTo.ZoomExtents();
            toDocCtrl.DocDraw(false);
        }

        /// <summary>
        /// Makes drawingDoc the sheet's main drawing. It saves the document under a random .vdcl
        /// name in the project xref folder, points the main insert at that file and reloads
        /// references. With resetRotationAndScale the insert gets scale 1 and no rotation. The file
        /// is always deleted, and the folder too when this call created it. The sheet must already
        /// have a main drawing.
        /// </summary>
        private void ReplaceSheetDrawing(vdDocument sheetDoc, vdDocument drawingDoc, bool resetRotationAndScale)
        {
            string path = exnExtensions.DBProjXRefsPath(m_Proj.ProjGID.ToString());
            string pathFile = path + "\\" + Guid.NewGuid().ToString() + ".vdcl";
            bool pathExisted = Directory.Exists(path);
            try
            {
                if (!pathExisted)
                    Directory.CreateDirectory(path);
                drawingDoc.SaveAs(pathFile);
                vdInsert ins = sheetDoc.MainDrawing();
                ins.Block.ExternalReferencePath = pathFile;
                ReloadExternalReferences(ins); 
                if (resetRotationAndScale)
                {
                    ins.Setup(1, 1, 0);

                }
            }
            finally
            {
                if (File.Exists(pathFile))
                    File.Delete(pathFile);
                if (!pathExisted && Directory.Exists(path))
                    Directory.Delete(path, true); 
            }
        }

        /// <summary>
        /// Returns a document for a drawing. A docGID whose row has DRNGDoc gives the stored
        /// document; otherwise the file at docPath, or the row's DRNGOriginalPath, is loaded into
        /// doc at pageNo. With a non-empty docGID the row must exist, since its first row is read
        /// without a count check.
        /// </summary>
        public vdDocument LoadDoc(vdDocument doc, Guid docGID, string docPath, int pageNo)
        {
            bool dbDoc = false;
            if (docGID != Guid.Empty)
            {
                DataTable dt = LoadDoc(docGID);
                if (dt.Rows[0]["DRNGDoc"] != DBNull.Value)
                {
                    dbDoc = true;
                    doc = m_Drawings.DocFromDataRow(dt.Rows[0]);
                }
                else
                    docPath = dt.Rows[0]["DRNGOriginalPath"].ToString();
            }
            if (!dbDoc)
                doc = exnExtensions.LoadDocument(doc, docPath, pageNo, 200);
            return doc;
        }

        /// <summary>
        /// Compares drawing docGID with the file named in parameters and renders the result into a
        /// new overlay document. Unless the comparison is stopped, the overlay replaces the sheet's
        /// main drawing, layer 0 and the xref layer turn gray, and true is returned; otherwise
        /// false. hostForm, when it is a UserControl, shows a wait cursor until the comparison
        /// starts, and finally resets it.
        /// </summary>
        public bool SetOverlay(vdDocument sheetDoc, Guid docGID, DrawingsComparisonParams parameters, DrawingsCompareFrm drawingsCompareForm, object hostForm)
        {
            DrawingProperties sheetDrawingProps = sheetDoc.DrawingPropsOfSheet(m_Proj);
            try
            {
                if (hostForm is UserControl)
                    (hostForm as UserControl).Cursor = Cursors.WaitCursor;

                vdDocument sheettDoc = LoadDoc(null, docGID, "", 1);
                // In case is a PDF
                //*********************************************************
                if (sheettDoc.ActiveLayOut != sheettDoc.Model)
                    sheettDoc.ActiveLayOut = sheettDoc.Model;
                //*********************************************************
                vdInsert srcTmpInsert = sheettDoc.DocToInsert("Drawing");
                srcTmpInsert.Block.SetXProp("XRefIsMain", 1);
                // The source drawing gets the sheet's scale and rotation so it matches the sheet's
                // main drawing.
                sheettDoc.AdjustDrawing(sheetDrawingProps.ScaleX(sheettDoc), sheetDrawingProps.ScaleY(sheettDoc), sheetDrawingProps.RotationAngle, null, null, false);

                vdDocument comparisionDoc = LoadDoc(null, Guid.Empty, parameters.DrawingPath, parameters.PageNo);
                // In case is a PDF
                //*********************************************************
                if (comparisionDoc.ActiveLayOut != comparisionDoc.Model)
                    comparisionDoc.ActiveLayOut = comparisionDoc.Model;
                //*********************************************************

                vdInsert cmpTmpInsert = comparisionDoc.DocToInsert("Drawing");
                cmpTmpInsert.Block.SetXProp("XRefIsMain", 1);
                double scaleX = 1, scaleY = 1;
                double globalScale = 1;
                // A global scale from the comparison drawing's properties overrides the separate
                // scales. Example: a global scale of 2 gives scaleX = scaleY = 2; otherwise ScaleX
                // and ScaleY from parameters are used.
                if (parameters.DrawingProps.GetGlobalScale(comparisionDoc, ref globalScale))
                    scaleY = scaleX = globalScale;
                else
                {
                    scaleX = parameters.ScaleX;
                    scaleY = parameters.ScaleY;
                }
                // The comparison drawing is scaled and rotated, and its origin is moved onto the
                // sheet's origin.
                comparisionDoc.AdjustDrawing(scaleX, scaleY, parameters.Rotation, new gPoint(parameters.OriginX, parameters.OriginY, 0), new gPoint(sheetDrawingProps.OriginX, sheetDrawingProps.OriginY, 0),false);

                if (drawingsCompareForm != null)
                {
                    // The compare form receives duplicates, written into its existing documents,
                    // of both drawings as placed.
                    drawingsCompareForm.Original = sheettDoc.DuplicateDocument(drawingsCompareForm.Original);
                    drawingsCompareForm.Modified = comparisionDoc.DuplicateDocument(drawingsCompareForm.Modified);
                }

                vdDocumentComponent vc = new vdDocumentComponent();
                vdDocument overlayDoc = vc.Document;

                // True only when the comparison drawing is a single image entity; this or
                // parameters.CompareImages selects image comparison.
                bool cmpDocVectorOrImage = cmpTmpInsert.Block.Entities.Count == 1 && cmpTmpInsert.Block.Entities[0] is vdImage;
                CompareDrawings cmparisonDocFrm = new CompareDrawings(sheettDoc, comparisionDoc, overlayDoc, false, parameters);
                if (hostForm is UserControl)
                    (hostForm as UserControl).Cursor = Cursors.Default;
                if(parameters.CompareImages | cmpDocVectorOrImage)
                    cmparisonDocFrm.CompareImages();
                else
                    cmparisonDocFrm.CompareVectorDrawings();
                if (!cmparisonDocFrm.StopProcess)
                {
                    ReplaceSheetDrawing(sheetDoc, overlayDoc, true);

                    // Colors for drawings can be reset and the user can set a new color for overlays. Luego
                    // this is prepared in this part of the code so in 95% of the usages the color will look the same
                    sheetDoc.Layer0().PenColor = new vdColor(Color.Gray);
                    sheetDoc.GetLayer(SpecialLayers.XRefs, true).PenColor = new vdColor(Color.Gray);

                    if (drawingsCompareForm != null)
                        drawingsCompareForm.Overlay = overlayDoc.DuplicateDocument(drawingsCompareForm.Overlay);
                    return true;
                }
            }
            finally 
            {
                if (hostForm is UserControl)
                    (hostForm as UserControl).Cursor = Cursors.Default;
            }
            return false;
        }

        /// <summary>
        /// Rotates the sheet's main drawing by angleInDegrees. A vector drawing only has the
        /// insert's rotation set. An image drawing has its bitmap rotated, stored as JPEG and
        /// swapped in through ReplaceSheetDrawing, keeping the insert's current scale and rotation.
        /// A sheet without a main drawing is left unchanged.
        /// </summary>
        public void RotateDrawing(vdDocument sheetDoc, double angleInDegrees)
        {
            vdInsert ins = sheetDoc.MainDrawing();
            if (ins == null)
                return;

            if (sheetDoc.DrngOfSheetIsVector())
                ins.Setup(0,0, angleInDegrees);
            else
            {
                vdDocument tmpDoc = sheetDoc.MainDrawing().Block.ToDocument();
                vdFigure figure = null;
                // An image main drawing must hold exactly one vdImage entity; otherwise the error
                // is passed to ThrowExceptionSNH.
                if (tmpDoc.ActiveLayOut.Entities.Count != 1 || (!(tmpDoc.ActiveLayOut.Entities[0] is vdImage)))
                    ilLIB.ThrowExceptionSNH("Image not found");
                figure = tmpDoc.ActiveLayOut.Entities[0];
                Bitmap bitmap = ((figure as vdImage).ImageDefinition.Image.Image as Bitmap).RotateFilter(angleInDegrees, true);
                tmpDoc.ReplaceImage(bitmap, ImageFormat.Jpeg);
                ReplaceSheetDrawing(sheetDoc, tmpDoc, false);
            }

        }

        /// <summary>
        /// Rotates the image of a stored image drawing and writes it back to the database. A
        /// drawing that is not a single image entity is left unchanged, and a missing drawing is
        /// passed to ThrowExceptionSNH.
        /// </summary>
        public void RotateDrawing(Guid drngGID, double angleInDegrees)
        {
            vdDocument tmpDoc = DocFromDB(drngGID);
            if (tmpDoc == null)
                ilLIB.ThrowExceptionSNH("Drawing not found");
            vdFigure figure = null;
            if (tmpDoc.ActiveLayOut.Entities.Count != 1 || (!(tmpDoc.ActiveLayOut.Entities[0] is vdImage)))
                return;
            figure = tmpDoc.ActiveLayOut.Entities[0];
            Bitmap bitmap = ((figure as vdImage).ImageDefinition.Image.Image as Bitmap).RotateFilter(angleInDegrees, true);
            tmpDoc.ReplaceImage(bitmap, ImageFormat.Jpeg);
            DocToDB(drngGID, tmpDoc);
        }

        /// <summary>
        /// Reloads all xrefs of the insert's document and sets the block's xref base point, when it
        /// has one, to the insert's insertion point. Then it regenerates all views.
        /// </summary>
        private void ReloadExternalReferences(vdInsert ins)
        {
            ins.Document.ReloadExternalReferences();
            if (ins.Block.ExternalReference != null)
                ins.Block.ExternalReference.BasePoint = new gPoint(ins.InsertionPoint);
            ins.Document.CommandAction.RegenAll();
        }
    }
}
