/*
 * Lets measurements edit sheets that may not be open. SheetOperationRes holds the outcome for one
 * sheet, and SheetsOperations keeps one of these per sheet id in m_Sheets. A sheet is therefore
 * loaded at most once, and failures are cached and never retried. Callers load sheets with
 * LoadSheets or GetEditableSheet and edit their Document. They then copy the results into a
 * drawings table with PrepareSheets, redraw open tabs with RefreshSheets, and release the database
 * locks with UnlockSheets.
 */
using System;
using System.Collections.Generic;
using System.Data;
using VectorDraw.Professional.vdObjects;
using HostServices;
using RsrcMngr;
using ObroRel.Main;

namespace ObroRel.Drawing
{
    // Whether a sheet can be edited, and its document when it can
    public class SheetOperationRes
    {
        /// <summary>
        /// Starts as sorUnknownProblem in LoadSheet and is changed only when a step succeeds or a
        /// specific failure is found.
        /// </summary>
        public SheetOpRes SheetOpRes { get; internal set; }
        public vdDocument Document { get; internal set; }
        /// <summary>
        /// Set only for a sheet open in a tab; RefreshSheets redraws only these.
        /// </summary>
        internal DocCtrl DocCtrl { get; set; }
        /// <summary>
        /// Set only on the database path, once the sheet's row is found; UnlockSheets needs it.
        /// </summary>
        internal Guid DrawingId { get; set; }
        /// <summary>
        /// The name CanLockData gave when it refused the lock; empty otherwise.
        /// </summary>
        internal string UserEditing { get; set; }
        /// <summary>
        /// True once LockSheet was called; it is set before the document loads, so UnlockSheets
        /// frees the lock even if loading fails.
        /// </summary>
        internal bool Locked { get; set; }

        public string GetSheetOpResMsg()
        {
            switch (SheetOpRes)
            {
                case SheetOpRes.sorOK:
                    return "";
                case SheetOpRes.sorSheetLocked:
                    // With a name, the text becomes the DataAreLocked message followed by the name
                    // in brackets.
                    return string.IsNullOrEmpty(UserEditing) ? ResourceMngr.GetStrRsrc("DataAreLocked") : string.Format("{0} ({1})", ResourceMngr.GetStrRsrc("DataAreLocked"), UserEditing);
                case SheetOpRes.sorSheetNotFound:
                    return ResourceMngr.GetStrRsrc("SheetNotFound");
                default:
                    return ResourceMngr.GetStrRsrc("UnknownProblem");
            }
        }
    }

    // Opens the sheets that measurements live on for editing outside their drawing tab: a sheet open in a tab is used as it is,
    // another one is locked and loaded from the database; PrepareSheets puts the changed documents into the drawings table to save.
    public class SheetsOperations
    {
        private ProjectDomain m_Proj;
        private Dictionary<Guid, SheetOperationRes> m_Sheets = new Dictionary<Guid, SheetOperationRes>();

        public SheetsOperations(ProjectDomain proj)
        {
            m_Proj = proj;
        }

        public void LoadSheets(List<Guid> sheetIds)
        {
            // Ids already cached are skipped, so a duplicate in the list is loaded only once.
            foreach (Guid sheetId in sheetIds)
                if (!m_Sheets.ContainsKey(sheetId))
                    m_Sheets.Add(sheetId, LoadSheet(sheetId));
        }

        public SheetOperationRes GetEditableSheet(Guid sheetId)
        {
            if (!m_Sheets.ContainsKey(sheetId))
                m_Sheets.Add(sheetId, LoadSheet(sheetId));
            return m_Sheets[sheetId];
        }

        private SheetOperationRes LoadSheet(Guid sheetId)
        {
            SheetOperationRes res = new SheetOperationRes() { SheetOpRes = SheetOpRes.sorUnknownProblem };
            try
            {
                DocCtrl docCtrl = OpenDocCtrl(sheetId);
                if (docCtrl != null)
                {
                    res.DocCtrl = docCtrl;
                    res.Document = docCtrl.vdDoc;
                    // An open tab is used as it is, and no lock is taken here; a read-only tab
                    // means someone else holds the sheet.
                    res.SheetOpRes = docCtrl.FrmIsReadOnly ? SheetOpRes.sorSheetLocked : SheetOpRes.sorOK;
                    return res;
                }

                DataRow[] rows = m_Proj.Sheets.Select(string.Format("{0} = '{1}'", SheetDataNames.SheetGID, sheetId));
                // Exactly one row with the sheet's id is required; none or several both count as
                // not found.
                if (rows.Length != 1)
                {
                    res.SheetOpRes = SheetOpRes.sorSheetNotFound;
                    return res;
                }
                res.DrawingId = new Guid(rows[0][SheetDataNames.DrawingGID].ToString());

                string userEditing = "";
                // A refusal records who is editing and returns before any lock is taken.
                if (!m_Proj.Services.CanLockData(DataItem.Sheet, m_Proj.Services.DocCode(m_Proj.ProjGID, res.DrawingId, sheetId), ref userEditing))
                {
                    res.UserEditing = userEditing;
                    res.SheetOpRes = SheetOpRes.sorSheetLocked;
                    return res;
                }
                m_Proj.Services.LockSheet(m_Proj.ProjGID, res.DrawingId, sheetId, true);
                res.Locked = true;

                res.Document = m_Proj.ProjectDrawingsManagement.DocFromDB(sheetId);
                // A sheet that is locked but has no document is reported as not found, yet it
                // stays Locked and is released by UnlockSheets.
                res.SheetOpRes = res.Document == null ? SheetOpRes.sorSheetNotFound : SheetOpRes.sorOK;
            }
            catch (Exception)
            {
                // Any exception, whether from the UI, the lookup, locking or loading, ends as
                // sorUnknownProblem.
                res.SheetOpRes = SheetOpRes.sorUnknownProblem;
            }
            return res;
        }

        private DocCtrl OpenDocCtrl(Guid sheetId)
        {
            // Without a UI controller or docs container, every sheet takes the database path.
            if (m_Proj.UIController == null || m_Proj.UIController.DocsContainer == null)
                return null;
            var page = m_Proj.UIController.DocsContainer.FormIsOpen(sheetId.ToString());
            return page == null ? null : m_Proj.UIController.DocsContainer.FormInTabPage(page) as DocCtrl;
        }

        // adds to drawings (a drawings table loaded with DRNGProjGID, DRNGGID, DRNGDoc) the changed documents of sheetIds
        public void PrepareSheets(DataTable drawings, List<Guid> sheetIds)
        {
            foreach (Guid sheetId in sheetIds)
            {
                SheetOperationRes res;
                // Sheets that were never loaded are skipped, not loaded here, and so are those
                // that are not sorOK.
                if (!m_Sheets.TryGetValue(sheetId, out res) || res.SheetOpRes != SheetOpRes.sorOK)
                    continue;

                DataRow row = drawings.NewRow();
                row["DRNGProjGID"] = m_Proj.ProjGID;
                row["DRNGGID"] = sheetId;
                drawings.Rows.Add(row);
                // The row is accepted as Unchanged before the document is written into it, so
                // values DocToDataRow sets leave it Modified and a save updates the existing row.
                row.AcceptChanges();
                m_Proj.ProjectDrawingsManagement.m_Drawings.DocToDataRow(res.Document, row);
            }
        }

        // redraws the sheets that are open in a tab
        public void RefreshSheets()
        {
            foreach (SheetOperationRes res in m_Sheets.Values)
                if (res.DocCtrl != null && res.SheetOpRes == SheetOpRes.sorOK)
                    res.DocCtrl.DocDraw(true);
        }

        // releases the locks that LoadSheets took
        public void UnlockSheets()
        {
            foreach (KeyValuePair<Guid, SheetOperationRes> sheet in m_Sheets)
                if (sheet.Value.Locked)
                {
                    m_Proj.Services.UnLockSheet(m_Proj.ProjGID, sheet.Value.DrawingId, sheet.Key);
                    // Cleared so that a second call does not unlock the same sheet again.
                    sheet.Value.Locked = false;
                }
        }
    }
}
