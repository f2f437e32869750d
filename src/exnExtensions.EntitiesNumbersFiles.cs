/*
 * Extension helpers for a drawing editor built on the VectorDraw library. They trim exploded or
 * selected figures to a rectangle, keep one grip selection per layout and viewport, and draw grips
 * as soon as a figure joins it. Other helpers compare and round numbers within a tolerance, turn
 * slope text into degrees, fill menus, name layers, pick job colors, classify files and row codes,
 * and run open/save dialogs with custom filters. The IsSame overloads test whether two figures
 * match within a power-of-ten tolerance. Insert comparison caches per-block verdicts in two shared
 * strings that persist until ClearCheckedBlocks resets them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using ILStandardLIB;
using ILVSLib;
using Licensing;
using OpenVDF;
using RsrcMngr;
using VectorDraw.Geometry;
using VectorDraw.Professional.Components;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Render;
using DevExpress.XtraBars;
using System.Drawing;
using System.Windows.Forms;
using ObroRel.Common;

namespace ObroRel
{
    public static partial class exnExtensions
    {
        #region Trim
        /// <summary>
        /// Moves each figure of an exploded set into the model of the set's document and trims it
        /// to rect. Each figure is bound to the document, given its defaults and, when an original
        /// is passed, takes the original's layer. It is added to the model before trimming, so a
        /// figure that DoTrim2 rejects stays in the model but is flagged Deleted rather than
        /// removed.
        /// </summary>
        private static void TrimEntitiesFromExplode2(this vdEntities ents, vdRect rect, vdFigure OriginalFigure)
        {
            foreach (vdFigure fig in ents)
            {
                fig.SetUnRegisterDocument(ents.Document);
                fig.setDocumentDefaults();
                if (OriginalFigure != null) fig.Layer = OriginalFigure.Layer;
                ents.Document.Model.Entities.AddItem(fig);
                if (!DoTrim2(fig, rect)) fig.Deleted = true;
            }
        }

        /// <summary>
        /// Trims every figure of the collection to rect in place. The DoTrim2 result is ignored, so
        /// nothing is flagged Deleted here, unlike the explode variant above.
        /// </summary>
        public static void TrimEntities(this vdEntities ents, vdRect rect)
        {
            foreach (vdFigure entity in ents) DoTrim2(entity, rect);   
        }

        #endregion
        #region Selection/gripset
        /// <summary>
        /// Returns the first figure not flagged Deleted whose extended property XPropName matches
        /// XPropValue by the string IsEqual helper, or null when none matches. The scan follows
        /// collection order, so with duplicates the earliest one wins.
        /// </summary>
        public static vdFigure GetEntityOnXProp(this vdEntities ents, string XPropName, string XPropValue)
        {
            foreach (vdFigure figure in ents)
                if (!figure.Deleted && XPropValue.IsEqual(GetXPropStr(figure, XPropName)))
                    return figure;
            return null;
        }

        public static void RemoveAllElements(this vdSelection gripset)
        {
            if (gripset.Count > 0)
            {
                // Events are frozen while the set is emptied so listeners are not fired during the
                // removal. The earlier FreezeEvents value is put back in the finally block even if
                // RemoveAll throws, and an empty selection is left untouched.
                bool fr = gripset.FreezeEvents;
                try
                {
                    gripset.FreezeEvents = true;
                    gripset.RemoveAll();
                }
                finally
                {
                    gripset.FreezeEvents = fr;
                }
            }
        }

        /// <summary>
        /// Builds a new entities collection bound to the selection's document, holding the
        /// selection's figures in order. Returns null when the selection has no document, since the
        /// collection could not be registered to one.
        /// </summary>
        public static vdEntities ToEntities(this vdSelection sel)
        {
            if (sel.Document == null)
                return null;

            vdEntities entities = new vdEntities();
            entities.SetUnRegisterDocument(sel.Document);
            
            foreach (vdFigure figure in sel)
                entities.Add(figure);
            return entities;
        }

        /// <summary>
        /// Adds fig to gripEntities, or to the active grip set of its own document when none is
        /// passed, and draws its grips at once. Returns false for a null figure or when AddItem
        /// refuses it, for instance under the RemoveInVisibleEntities check, and true only after
        /// the grips are drawn.
        /// </summary>
        public static Boolean AddToSelection(this vdFigure fig, vdSelection gripEntities = null)
        {
            if (fig == null) return false;
            if (gripEntities == null)
                gripEntities = GetGripsCollection(fig.Document);
            if (gripEntities.AddItem(fig, true, vdSelection.AddItemCheck.RemoveInVisibleEntities))
            {
                vdDocument doc = fig.Document;
                // The render is switched to screen mode and its previous mode is kept, so the
                // grips draw in screen space and the caller's mode is restored at the end.
                bool screenMode = doc.ActiveLayOut.ActiveActionRender.SetScreenMode(true);
                // Drawing is started here only if the render was not already started, and ended
                // below only in that case, so a draw the caller has in progress is not closed
                // early.
                bool end = doc.ActiveLayOut.ActiveActionRender.Started;
                if (!end)
                    doc.ActiveLayOut.ActiveActionRender.StartDraw(true);
                fig.ShowGrips = true;
                // Grips are drawn with the render's grip color pushed as pen style; the matching
                // PopPenstyle keeps the pen stack balanced.
                doc.ActiveLayOut.ActiveActionRender.PushPenstyle(doc.ActiveLayOut.ActiveActionRender.GlobalProperties.GripColor, 0, null);
                fig.DrawGrips(doc.ActiveLayOut.ActiveActionRender);
                doc.ActiveLayOut.ActiveActionRender.PopPenstyle();
                if (!end)
                    doc.ActiveLayOut.ActiveActionRender.EndDraw();
                doc.ActiveLayOut.ActiveActionRender.SetScreenMode(screenMode);
                return true;
            }
            return false;
        }
        #endregion

        public static void TrimEntities(this vdSelection sel, vdRect rect)
        {
            foreach (vdFigure entity in sel) DoTrim2(entity, rect);
        }

        /// <summary>
        /// Returns the grip selection for the active layout, found in or added to the document's
        /// named selections, so repeated calls for the same layout and viewport share one set. A
        /// null document yields a fresh selection that is not stored, so items added to it are not
        /// seen by later calls.
        /// </summary>
        public static vdSelection GetGripsCollection(this vdDocument dc, bool visibleOnly = false)
        {
            if (dc == null)
                return new vdSelection("VDGRIPSET_NO_DOC");
            // The name joins the layout handle with the active viewport handle, when there is one,
            // so each layout/viewport pair gets its own grip set. With no viewport only the layout
            // handle is used.
            string gripname = "VDGRIPSET_" + dc.ActiveLayOut.Handle.ToStringValue()
                      +
                      (dc.ActiveLayOut.ActiveViewPort != null
                          ? dc.ActiveLayOut.ActiveViewPort.Handle.ToStringValue()
                          : "");

            vdSelection grSet = dc.ActiveLayOut.Document.Selections.FindName(gripname);
            if (grSet == null)
                grSet = dc.ActiveLayOut.Document.Selections.Add(gripname);
            if (visibleOnly)
            {
                bool recheck = false;
                // Removing an item while enumerating the set would break the foreach, so each
                // removal breaks out and the pass restarts. The loop ends after a full pass that
                // removes nothing.
                while (!recheck)
                {
                    recheck = true;
                    foreach (vdFigure fig in grSet)
                    {
                        if (fig.Deleted || fig.visibility == vdFigure.VisibilityEnum.Invisible || IsFrozen(fig.Layer))
                        {
                            // A figure dropped from the set also loses its highlight and grips, so
                            // it does not stay marked on screen.
                            SetHighlight(fig, false, false);
                            fig.ShowGrips = false;
                            grSet.RemoveItem(fig);
                            recheck = false;
                            break;
                        }
                    }
                }
            }
            return grSet;
        }
        #region Numbers
        /// <summary>
        /// Turns a count of decimal places into a tolerance: 3 gives 10^-3 = 0.001, and 0 gives 1.
        /// </summary>
        private static double GetAccuracy(int accuracy)
        {
            return Math.Pow(10d, -accuracy);
        }

        /// <summary>
        /// Equality within epsilon, inclusive: 1.0 and 1.0 + epsilon count as equal.
        /// </summary>
        public static Boolean IsEqual(this double num, double num1, double epsilon = EpsilonDouble)
        {
            return (Math.Abs(num - num1) <= epsilon);
        }

        /// <summary>
        /// Compares magnitudes, not signed values. Here -5 is greater than 3, because 5 - 3 = 2 is
        /// at least epsilon, while equal magnitudes give false.
        /// </summary>
        public static Boolean IsGreater(this double num1, double num2, double epsilon = EpsilonDouble)
        {
            return (Math.Abs(num1) - Math.Abs(num2) >= epsilon);
        }

        public static Boolean IsZero(this double num, double epsilon = EpsilonDouble)
        {
            return Math.Abs(num) <= epsilon;
        }

        /// <summary>
        /// The decimal version uses its own fixed tolerance of 1e-9 instead of EpsilonDouble.
        /// </summary>
        public static Boolean IsZero(this decimal num, decimal epsilon = 0.000000001m)
        {
            return Math.Abs(num) <= epsilon;
        }

        /// <summary>
        /// Formats with the invariant culture so the decimal separator is always a point, whatever
        /// the user's locale.
        /// </summary>
        public static String ToStr(this double val)
        {
            return val.ToString(CultureInfo.InvariantCulture);
        }

        #region Round

        /// <summary>
        /// Midpoint values round away from zero, not to even. With 0 decimals, 2.5 gives 3 and -2.5
        /// gives -3, where banker's rounding would give 2 and -2.
        /// </summary>
        public static decimal Rnd(this decimal val, int decimals)
        {
            return Math.Round(val, decimals, MidpointRounding.AwayFromZero);
        }

        public static double Rnd(this double val, int decimals)
        {
            return Math.Round(val, decimals, MidpointRounding.AwayFromZero);
        }
        #endregion
        #endregion

        #region Convert

        /// <summary>
        /// Parses a slope entered either as an angle in degrees or as a rise/run ratio, and returns
        /// degrees. An empty string or "0" returns 0 straight away, and plain numbers are taken as
        /// the angle, so "30" gives 30. A ratio "x/y" gives atan(x/y) in degrees rounded to two
        /// places, so "1/1" gives 45 and "3/4" gives 36.87.
        /// </summary>
        public static double GetSlope(this string val)
        {
            val = val.Trim();
            if (val == "" || val == "0") return 0;
            double ret = -1;
            if (val.IsNumeric())
                ret = val.s2d();
            else
            {
                double x, y;
                // StrUpToToken returns the part before "/" and leaves the rest in val, so for
                // "3/4" num is "3" and val becomes "4".
                String num = ilStandardLIB.StrUpToToken(ref val, "/");
                if (num.ToDoubleEx(out x) && val.ToDoubleEx(out y))
                {
                    // Only a positive rise and run are accepted; otherwise ret keeps its -1
                    // marker.
                    if (x > 0 && y > 0)
                        ret = Math.Round((Math.Atan(x / y) * 180) / Math.PI, 2);
                }
            }
            // Any angle outside the range from 0 up to but not including 90 degrees raises the
            // ErrorInSlope message. This includes the -1 marker left by a failed parse.
            if (ret.IsEqual(-1) || ret < 0 || ret >= 90)
                ilLIB.MessageException(ResourceMngr.GetStrRsrc("ErrorInSlope"));
            return ret;
        }

        /// <summary>
        /// Refills a sub-menu from lst with one button per entry, reusing any button already in the
        /// manager whose Tag matches. Entries may carry "Caption" and "Tag" tokens separated by
        /// ";", and a missing token falls back to the whole entry. A null list leaves the menu
        /// empty.
        /// </summary>
        public static void FillDropDown(this BarSubItem bsi, List<String> lst, ItemClickEventHandler ie,
                                     BarManagerCategory categ = null)
        {
            bsi.ItemLinks.Clear();
            if (lst == null) return;
            BarManager bm = bsi.Manager;
            foreach (string s in lst)
            {
                string desc;
                if ((desc = ilLIB.ReadToken("Caption", s, ";")) == "") desc = s;
                string tag;
                if ((tag = ilLIB.ReadToken("Tag", s, ";")) == "") tag = s;
                BarButtonItem bbi = null;
                foreach (BarItem item in bm.Items)
                {
                    // Only button items whose Tag string matches the entry's tag are reused, so
                    // the click handler is attached once per tag rather than on every refill.
                    if (!(item is BarButtonItem) || item.Tag == null || !item.Tag.ToString().IsEqual(tag)) continue;
                    bbi = item as BarButtonItem;
                    break;
                }
                // New buttons get the tag, the click handler and the optional category. The
                // caption is set below for both new and reused buttons.
                if (bbi == null)
                {
                    bbi = new BarButtonItem(bm, "");
                    bbi.Tag = tag;
                    bbi.ItemClick += ie.Invoke;
                    bbi.Category = categ;
                }
                // When the caption names an existing file, only its file name is shown, so a full
                // path ending in plan.dwg appears as plan.dwg.
                bbi.Caption = File.Exists(desc) ? Path.GetFileName(desc) : desc;
                bsi.AddItem(bbi);
            }
        }

        #endregion
        #region Jobs

        /// <summary>
        /// Finds the first layer name not yet used in doc. With baseDescr "Wall" it tries "Wall",
        /// then "Wall1", "Wall2" and so on. With no baseDescr it formats the MeasurementNo resource
        /// with 1, 2, 3 and so on.
        /// </summary>
        public static String GetLayerName(this vdDocument doc, string baseDescr = null)
        {
            string newName = "";
            int i = 0;
            while (true)
            {
                if (!String.IsNullOrEmpty(baseDescr))
                    newName = baseDescr + (i == 0 ? "" : i.ToString(CultureInfo.InvariantCulture));
                else
                    newName = string.Format(ResourceMngr.GetStrRsrc("MeasurementNo"), i + 1);
                if (doc.Layers.FindName(newName) == null)
                {
                    break;
                }
                i++;
            }
            return newName;
        }

        /// <summary>
        /// Generates random colors for new jobs, if a configuration variable exists and is non-empty that value is 
        /// used, otherwise a color is created with a cryptographic random number generator
        /// </summary>
        /// <returns>System.Drawing.Color</returns>
        public static System.Drawing.Color GetRandomColor()
        {
            Boolean colorSelected = false;
            byte[] bytes = new byte[3];
            string ac = ILVSLib.ilAppSettings.AppSettings.JobColor;
            // The JobColor setting is read as three ";"-separated byte values for red, green and
            // blue, so "255;0;0" gives red. Convert.ToByte throws on a token that is not a number
            // from 0 to 255.
            if (ac != "")
            {
                for (int i = 0; i <= 2; i++)
                    bytes[i] = Convert.ToByte(ilStandardLIB.StrUpToToken(ref ac, ";"));
                colorSelected = true;
            }
            if (!colorSelected)
            {
                RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider();
                rng.GetBytes(bytes);
            }
            // Alpha is fixed at 255, so job colors are always opaque.
            return System.Drawing.Color.FromArgb(255, bytes[0], bytes[1], bytes[2]);
        }
        #endregion

        #region Generate

        /// <summary>
        /// Classifies a measurement type for a job type as 1, 2 or 3. Duct measurements give 1 and
        /// piping measurements give 2. Opening width or height gives 1 in a piping job and 2 in a
        /// duct job, and everything else, including openings in other jobs, gives 3.
        /// </summary>
        public static int MIPrimaryMeasurementType(this int msrmntType, int jobType)
        {
            bool pipJob;
            switch (jobType)
            {
                case (int)JobType.DynamicPartialPiping:
                case (int)JobType.DynamicCompletePiping:
                case (int)JobType.DynamicPartialPipingReplacement:
                case (int)JobType.StaticCompletePiping:
                    pipJob = true;
                    break;
                default:
                    pipJob = false;
                    break;
            }

            bool ductJob;
            switch (jobType)
            {
                case (int)JobType.DynamicPartialDuct:
                case (int)JobType.DynamicCompleteDuct:
                case (int)JobType.StaticCompleteDuct:
                    ductJob = true;
                    break;
                default:
                    ductJob = false;
                    break;
            }

            // & binds tighter than ||, so this reads duct || ((openingW || openingH) & pipJob).
            // The non-short-circuit & gives the same result here as && would.
            if (msrmntType == (int)MeasurementType.duct
                || (msrmntType == (int)MeasurementType.openingW
                    || msrmntType == (int)MeasurementType.openingH) & pipJob)
                return 1;

            if (msrmntType == (int)MeasurementType.piping
                || (msrmntType == (int)MeasurementType.openingW
                    || msrmntType == (int)MeasurementType.openingH) & ductJob)
                return 2;

            return 3;

        }

        #endregion
        #region File

        /// <summary>
        /// Tests the extension by a case-insensitive substring search in a ";"-separated pattern
        /// list, so "photo.PNG" matches ".png". An empty name is rejected up front.
        /// </summary>
        public static Boolean FileIsImage(this string fname)
        {
            if (fname == "")
                return false;
            var validExt = "*.bmp;*.gif;*.jpg;*.tif;*.ico;*.png";
            return validExt.IndexOf(Path.GetExtension(fname), StringComparison.OrdinalIgnoreCase) >= 0;
        }

        public static Boolean FileIsPDF(this string fname)
        {
            if (fname == "")
                return false;
            var validExt = "*.pdf";
            return validExt.IndexOf(Path.GetExtension(fname), StringComparison.OrdinalIgnoreCase) >= 0;
        }

        public static Boolean FileIsDWF(this string fname)
        {
            if (fname == "")
                return false;
            var validExt = "*.dwf";
            return validExt.IndexOf(Path.GetExtension(fname), StringComparison.OrdinalIgnoreCase) >= 0;
        }

        /// <summary>
        /// The vector list also holds .dwf, so a .dwf file counts as vector as well as DWF.
        /// </summary>
        public static Boolean FileIsVector(this string fname)
        {
            if (fname == "")
                return false;
            var validExt = "*.dwg;*.dxf;*.vdcl;*.vdml;*.dgn;*.wmf;*.emf;*.dwf";
            return validExt.IndexOf(Path.GetExtension(fname), StringComparison.OrdinalIgnoreCase) >= 0;
        }

        /// <summary>
        /// Maps a path to its drawing file category. An empty path, or one without an extension,
        /// gives None before any list is searched. Tests run image, then PDF, then vector, and the
        /// first match wins, so .dwf yields Vector.
        /// </summary>
        public static DrawingFilesTypes GetFileType(this string path)
        {
            if (path == "" || Path.GetExtension(path) == "")
                return DrawingFilesTypes.None;
            if (FileIsImage(path)) return DrawingFilesTypes.Image;
            if (FileIsPDF(path)) return DrawingFilesTypes.PDF;
            if (FileIsVector(path)) return DrawingFilesTypes.Vector;
            return DrawingFilesTypes.None;
        }
        #region DBXRefs
       
        /// <summary>
        /// returns DBXRefs path, without creating it 
        /// </summary>
        public static String DBXRefsPath
        {
            get
            {
                return Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) +
                       @"\Alconsoft\ExtrAXION\DBXRefs";
            }
        }

        /// <summary>
        /// current DBXRefs folder for current run, without creating it 
        /// </summary>
        public static String DBXRefsRunPath
        {
            get { return DBXRefsPath + "\\" + ilLIB.RunId; }
        }

        /// <summary>
        /// Returns the run folder for a project. An empty projGID gives the run folder itself;
        /// otherwise a Proj_ subfolder is used with dashes turned into underscores, so "ab-cd"
        /// gives Proj_ab_cd.
        /// </summary>
        public static string DBProjXRefsPath(string projGID)
        {
            var ret = DBXRefsRunPath;
            if (projGID == "") return ret;
            return ret + string.Format(@"\Proj_{0}", projGID.Replace('-', '_'));
        }

        /// <summary>
        /// Deletes the project's folder with all its contents if it exists, then prunes empty
        /// folders under the root references path. With an empty projGID the whole run folder is
        /// deleted.
        /// </summary>
        public static void ClearDBXRefs(string projGID)
        {
            if (Directory.Exists(DBProjXRefsPath(projGID)))
                Directory.Delete(DBProjXRefsPath(projGID), true);
            ilLIB.DeleteEmptyDirs(DBXRefsPath);
        } 
        #endregion

        /// <summary>
        /// True for "MM" exactly, or when the first "MM" starts at index 2, as in "01MM". "MMMM" is
        /// false because its first match is at 0. The same rule is used for "02" and "03" below.
        /// </summary>
        public static bool IsMeasurementRow(this string ObjType)
        {
            return ObjType == "MM" || ObjType.IndexOf("MM") == 2;
        }

        public static bool IsGroupRow(this string ObjType)
        {
            return ObjType == "02" || ObjType.IndexOf("02") == 2;
        }

        public static bool IsWIRow(this string ObjType)
        {
            return ObjType == "03" || ObjType.IndexOf("03") == 2;
        }

        #region OpenFileDlg
        /// <summary>
        /// Builds the open-dialog filter: a leading "All drawing files" entry whose pattern joins
        /// every extension of the four listed entries, followed by those entries. The drawing entry
        /// depends on the dwg license feature, and the native-format entry appears only in dev mode
        /// and is empty otherwise.
        /// </summary>
        private static void Doc_OnGetOpenFileFilterFormat(ref string openFilter)
        {
            string[] strLAll =
                {
                    Licensing.LicenseController.FeatureSupported(Licensing.LicenseController.dwg) ? 
                    "Drawing Files (*.dwg;*.dxf;*.dgn;*.dwf;*.emf;*.wmf)|*.dwg;*.dxf;*.dgn;*.dwf;*.emf;*.wmf|" 
                      :  "Drawing Files (*.dxf;*.emf;*.wmf)|*.dxf;*.emf;*.wmf|",
                    "Image Files (*.bmp;*.gif;*.jpg;*.tif;*.ico;*.png)|*.bmp;*.gif;*.jpg;*.tif;*.ico;*.png|",
                    "PDF Files (*.pdf)|*.pdf|",
                    ilLIB.DevMode ? "Vdraw files (*.vdcl;*.vdml)|*.vdcl;*.vdml|" : ""
                };
            openFilter = "";
            foreach (var line in strLAll)
            {
                // Drops the description up to the first "|" and splits the rest on ";" and "|", so
                // "PDF Files (*.pdf)|*.pdf|" yields just "*.pdf". For the empty dev-mode entry,
                // IndexOf gives -1, Remove(0, 0) leaves "" and nothing is added.
                var fileTypes = line.Remove(0, line.IndexOf("|") + 1);
                var list = fileTypes.Split(new[] { ';', '|' }, StringSplitOptions.RemoveEmptyEntries);

                foreach (var fileType in list)
                    openFilter = openFilter == "" ? fileType : openFilter + ";" + fileType;
            }

            // The joined patterns fill both the caption and the pattern of the leading entry. Each
            // of the four entries already ends with "|", so they chain into one filter string.
            openFilter = string.Format("All drawing files ({0})|{0}|", openFilter, openFilter)
                         + strLAll[0] + strLAll[1] + strLAll[2] + strLAll[3];
        }

        /// <summary>
        /// Builds the save-dialog filter as description/pattern pairs and, alongside it, a list of
        /// "?"-prefixed format tags in the same order, one tag per pair. DWG, DGN and DWF formats
        /// appear only with the dwg license feature, and native formats only in dev mode.
        /// </summary>
        private static void Doc_OnGetSaveFileFilterFormat(ref string saveFilter)
        {
            string SVDExts2 = "";
            saveFilter = "";

            saveFilter = saveFilter + "DXF 2013 (*.dxf)|*.dxf|";
            SVDExts2 = SVDExts2 + "?DXF2013";

            saveFilter = saveFilter + "DXF 2010 (*.dxf)|*.dxf|";
            SVDExts2 = SVDExts2 + "?DXF2010";

            saveFilter = saveFilter + "DXF 2004 (*.dxf)|*.dxf|";
            SVDExts2 = SVDExts2 + "?DXF2004";

            saveFilter = saveFilter + "DXF 2000 (*.dxf)|*.dxf|";
            SVDExts2 = SVDExts2 + "?DXF2000";

            saveFilter = saveFilter + "DXF 12 (*.dxf)|*.dxf|";
            SVDExts2 = SVDExts2 + "?DXF12";

            if (Licensing.LicenseController.FeatureSupported(Licensing.LicenseController.dwg))
            {
                saveFilter = saveFilter + "DWG 2018 (*.dwg)|*.dwg|";
                SVDExts2 = SVDExts2 + "?DWG2018";

                saveFilter = saveFilter + "DWG 2013 (*.dwg)|*.dwg|";
                SVDExts2 = SVDExts2 + "?DWG2013";

                saveFilter = saveFilter + "DWG 2010 (*.dwg)|*.dwg|";
                SVDExts2 = SVDExts2 + "?DWG2010";

                saveFilter = saveFilter + "DWG 2007 (*.dwg)|*.dwg|";
                SVDExts2 = SVDExts2 + "?DWG2007";

                saveFilter = saveFilter + "DWG 2004 (*.dwg)|*.dwg|";
                SVDExts2 = SVDExts2 + "?DWG2004";

                saveFilter = saveFilter + "DWG 2000 (*.dwg)|*.dwg|";
                SVDExts2 = SVDExts2 + "?DWG2000";

                saveFilter = saveFilter + "DWG 12 (*.dwg)|*.dwg|";
                SVDExts2 = SVDExts2 + "?DWGF12";

                saveFilter = saveFilter + "DGN 8 (*.dgn)|*.dgn|";
                SVDExts2 = SVDExts2 + "?DGN8";

                saveFilter = saveFilter + "DWF (*.dwf)|*.dwf|";
                SVDExts2 = SVDExts2 + "?DWF";
            }

            saveFilter = saveFilter + "WMF (*.wmf)|*.wmf|";
            SVDExts2 = SVDExts2 + "?WMF";

            saveFilter = saveFilter + "EMF (*.emf)|*.emf|";
            SVDExts2 = SVDExts2 + "?EMF";

            saveFilter = saveFilter + "BMP (*.bmp)|*.bmp|";
            SVDExts2 = SVDExts2 + "?BMP";

            saveFilter = saveFilter + "GIF (*.gif)|*.gif|";
            SVDExts2 = SVDExts2 + "?GIF";

            saveFilter = saveFilter + "JPG (*.jpg)|*.jpg|";
            SVDExts2 = SVDExts2 + "?JPG";

            saveFilter = saveFilter + "TIF (*.tif)|*.tif|";
            SVDExts2 = SVDExts2 + "?TIF";

            saveFilter = saveFilter + "PNG (*.png)|*.png|";
            SVDExts2 = SVDExts2 + "?PNG";

            saveFilter = saveFilter + "ICO (*.ico)|*.ico|";
            SVDExts2 = SVDExts2 + "?ICO";

            saveFilter = saveFilter + "SVG (*.svg)|*.svg|";
            SVDExts2 = SVDExts2 + "?SVG";

            saveFilter = saveFilter + "PDF (*.pdf)|*.pdf|";
            SVDExts2 = SVDExts2 + "?PDF";

            if (ilLIB.DevMode)
            {
                saveFilter = saveFilter + "VDCL (*.vdcl)|*.vdcl|";
                SVDExts2 = SVDExts2 + "?VDCL";
                saveFilter = saveFilter + "VDML (*.vdml)|*.vdml|";
                SVDExts2 = SVDExts2 + "?VDML";
            }

            // An extra "|" separates the filter from the tag list, so the string ends like
            // "...|*.pdf||?DXF2013?DXF2010..." with the tags in the order the pairs were added.
            // Adding a pair without its tag would shift every later tag.
            saveFilter = saveFilter + "|";
            saveFilter = saveFilter + SVDExts2;
        }

        /// <summary>
        /// PDF files get no preview image; any other file is previewed through the conversion
        /// helper.
        /// </summary>
        private static void Doc_OnGetFileImagePreview(object sender, string Filename, out Image img)
        {
            if (!Filename.EndsWith(".PDF", StringComparison.InvariantCultureIgnoreCase))
                img = ConversionUtilities.OpenVdf_FilePreview(Filename);
            else
                img = null;
        }

        /// <summary>
        /// Shows an open or save dialog through a temporary document and returns the chosen path.
        /// With multiselect on, several paths come back joined with ";", and "" comes back when the
        /// dialog returns nothing. The handlers that supply filters and previews are attached only
        /// for this call and detached in the finally block.
        /// </summary>
        public static string GetDocName(this string defaultFname, bool Select4Open, Control parent, bool multiselect = false)
        {
            object ret = null;
            vdDocumentComponent m_DocumentComponent = new vdDocumentComponent();
            vdDocument doc = m_DocumentComponent.Document;
            try
            {
                if (Select4Open)
                {
                    doc.OnGetFileImagePreview += Doc_OnGetFileImagePreview;
                    doc.OnGetOpenFileFilterFormat += Doc_OnGetOpenFileFilterFormat;
                    doc.OnIsValidOpenFormat += doc_OnIsValidOpenFormat;
                    try
                    {
                        string idir = "";
                        // The initial location is the caller's name when given, else the last
                        // loaded drawing stored in settings if that file still exists. If the
                        // dialog throws with that location, it is shown again with none.
                        if (!String.IsNullOrEmpty(defaultFname))
                            idir =defaultFname;
                        else if (File.Exists(ILVSLib.ilAppSettings.AppSettings.LoadDrawingInitialDirectory))
                            idir = ILVSLib.ilAppSettings.AppSettings.LoadDrawingInitialDirectory;
                        ret = doc.GetOpenFileNameDlg(0, idir, (short)(multiselect ? 1 : 0), parent);
                    }
                    catch
                    {
                        ret = doc.GetOpenFileNameDlg(0, "", (short)(multiselect ? 1 : 0), parent);
                    }
                }
                else
                {
                    doc.OnGetSaveFileFilterFormat += Doc_OnGetSaveFileFilterFormat;
                    string outname = "";
                    try
                    {
                        ret = doc.GetSaveFileNameDlg(defaultFname, out outname);
                    }
                    catch
                    {
                        ret = doc.GetSaveFileNameDlg("", out outname);
                    }
                }
            }
            finally
            {
                if (Select4Open)
                {
                    doc.OnGetOpenFileFilterFormat -= Doc_OnGetOpenFileFilterFormat;
                    doc.OnGetFileImagePreview -= Doc_OnGetFileImagePreview;
                    doc.OnIsValidOpenFormat -= doc_OnIsValidOpenFormat;
                }
                else doc.OnGetSaveFileFilterFormat -= Doc_OnGetSaveFileFilterFormat;
            }

            if (ret == null) return "";
            string drawingPath= "";
            string filePath = "";
            // With several files, the joined list goes in drawingPath, while filePath keeps the
            // first file for the settings below.
            if (ret is string[])
            {
                foreach (string s in ret as string[])
                {
                    drawingPath = drawingPath + (drawingPath == "" ? s : ";" + s);
                    
                    if(string.IsNullOrEmpty(filePath))
                        filePath = s;
                }
            }
            else
            {
                drawingPath = (string)ret;
                filePath =drawingPath;
            }
     
            // The extension is taken from the whole joined string, so for "a.dxf;b.dwg" it is
            // ".dwg", the last file's extension.
            String inExt = Path.GetExtension(drawingPath);
            bool dgn_dwg_dwf = @".dwg;.dgn;.dwf".IndexOf(inExt, StringComparison.OrdinalIgnoreCase) >= 0;
            // Choosing a dwg, dgn or dwf file without the dwg license feature raises the
            // DocNotAvailableInVersion message before settings are saved.
            if (!LicenseController.FeatureSupported(LicenseController.dwg) & dgn_dwg_dwf)
                ilLIB.MessageExceptionRsrc("DocNotAvailableInVersion");
            // The chosen first file is remembered as the starting point of the next load dialog
            // and saved straight away.
            ILVSLib.ilAppSettings.AppSettings.LoadDrawingInitialDirectory = filePath;
            ILVSLib.ilAppSettings.AppSettings.Save();
            return drawingPath;
        }
        #endregion
        #endregion

        #region Sync

        #region Fig

        /// <summary>
        /// Compares the grip points of two figures pairwise in order, each pair through AreEqual
        /// with tolerance 10^-accuracy, so accuracy 2 passes 0.01. Differing point counts give
        /// false at once.
        /// </summary>
        private static Boolean HaveSameGripPoints(this vdFigure fig, vdFigure fig2, int accuracy)
        {
            gPoints result = new gPoints();
            result = fig.GetGripPoints();
            gPoints result1 = new gPoints();
            result1 = fig2.GetGripPoints();
            if (result.Count != result1.Count)
                return false;
            double eps = GetAccuracy(accuracy);
            for (int i = 0; i < result.Count; i++)
            {
                if (!result[i].AreEqual(result1[i], eps))
                    return false;
            }
            return true;
        }

        private static Boolean IsSame(this gPoint gp1, gPoint gp2, int accuracy)
        {
            
            return gp1.AreEqual(gp2, GetAccuracy(accuracy));
        }

        private static Boolean IsSame(this vdPoint fig, vdPoint fig2, int accuracy)
        {
            return HaveSameGripPoints(fig, fig2, accuracy);
        }

        private static Boolean IsSame(this vdLine fig, vdLine fig2, int accuracy)
        {
            return HaveSameGripPoints(fig, fig2, accuracy);
        }

        private static Boolean IsSame(this vdArc fig, vdArc fig2, int accuracy)
        {

            return HaveSameGripPoints(fig, fig2, accuracy);
        }

        private static Boolean IsSame(this vdPolyline fig, vdPolyline fig2, int accuracy)
        {
            return HaveSameGripPoints(fig, fig2, accuracy);
        }

        /// <summary>
        /// Images match by their image definitions alone; position and size are not compared. A
        /// null definition on the first matches only a null on the second.
        /// </summary>
        private static Boolean IsSame(this vdImage fig, vdImage fig2, int accuracy)
        {
            if(fig.ImageDefinition!=null)
            return fig.ImageDefinition.Equals(fig2.ImageDefinition);
            return fig2.ImageDefinition == null;
        }

        private static Boolean IsSame(this vdRect fig, vdRect fig2, int accuracy)
        {
            return HaveSameGripPoints(fig, fig2, accuracy);
        }

        private static Boolean IsSame(this vdCircle fig, vdCircle fig2, int accuracy)
        {

            return HaveSameGripPoints(fig, fig2, accuracy);
        }

        private static Boolean IsSame(this vdEllipse fig, vdEllipse fig2, int accuracy)
        {
            return HaveSameGripPoints(fig, fig2, accuracy);
        }
        

        #endregion

        #region Block
        /// <summary>
        /// Forgets the cached verdicts of insert comparisons. m_ModifiedBlocks and m_SameBlocks
        /// hold block names as ";name;" items and keep them across calls until this runs, so a
        /// block edited after one comparison run would still be judged by the old result.
        /// </summary>
        public static void ClearCheckedBlocks()
        {
            m_ModifiedBlocks = "";
            m_SameBlocks = "";
        }

        /// <summary>
        /// Scans in order for the figure with the given handle id; returns null when none has it.
        /// </summary>
        public static vdFigure GetFigureByHandle(this vdEntities ents, ulong handleId)
        {
            foreach (vdFigure ent in ents)
            {
                if (ent.HandleId == handleId) return ent;
            }
            return null;
        }

        /// <summary>
        /// Blocks match when they hold the same number of figures and each figure matches its
        /// counterpart under FigIsSame. Counterparts are paired by index, falling back to a handle
        /// lookup in the second block when handles differ, so reordered figures still pair up. A
        /// figure with no counterpart gives false.
        /// </summary>
        private static Boolean IsSame(this vdBlock blk, vdBlock blk2, int accuracy)
        {
            if (blk.Entities.Count != blk2.Entities.Count) return false;
            for (int i = 0; i < blk.Entities.Count; i++)
            {
                var fig = blk.Entities[i];
                var fig2 = blk2.Entities[i];
                if (fig.HandleId!=fig2.HandleId)
                    fig2 = blk2.Entities.GetFigureByHandle(fig.HandleId);
                if (fig2 == null || !FigIsSame(fig, fig2, accuracy)) return false;
            }
            
            return true;
        }

        /// <summary>
        /// Inserts match when their blocks share a name, their insertion point, scales and rotation
        /// agree within 10^-accuracy, and their block contents match. The name test is skipped when
        /// the first block's name starts with ANONYM_, ignoring case.
        /// </summary>
        private static Boolean IsSame(this vdInsert fig, vdInsert fig2, int accuracy)
        {
            string blkName = fig.Block.Name;
            if(fig.Block.Name.IndexOf("ANONYM_", StringComparison.OrdinalIgnoreCase) != 0)
                if (fig.Block.Name != fig2.Block.Name) return false;
            // A block already found modified fails at once, before geometry. A block already found
            // the same passes as soon as the placement checks pass, skipping the content
            // comparison.
            if (m_ModifiedBlocks.IndexOf(";" + blkName + ";") >= 0) return false;
            double eps = GetAccuracy(accuracy);
            if (!fig.InsertionPoint.AreEqual(fig2.InsertionPoint,eps) || !fig.Xscale.IsEqual(fig2.Xscale, eps) ||
                !fig.Yscale.IsEqual(fig2.Yscale, eps) || !fig.Rotation.IsEqual(fig2.Rotation, eps)) return false;
            
            if (m_SameBlocks.IndexOf(";" + blkName + ";") >= 0) return true;
            
            bool ret = false;
            // Two non-empty blocks with equal counts are compared figure by figure, and two empty
            // blocks count as the same. A count mismatch, or only one block empty, is a
            // difference.
            if (fig.Block.Entities.Count > 0 && fig.Block.Entities.Count == fig2.Block.Entities.Count)
                ret = fig.Block.IsSame(fig2.Block, accuracy);
            else if (fig.Block.Entities.Count == 0 && fig2.Block.Entities.Count == 0) ret = true;
            
            // The verdict is cached under the first insert's block name. Items are appended as
            // ";name;", so after "A" and "B" the string is ";A;;B;", and a lookup of ";B;" still
            // finds it.
            if (ret) m_SameBlocks = m_SameBlocks + ";" + blkName + ";";
            else m_ModifiedBlocks = m_ModifiedBlocks + ";" + blkName + ";";
            
            return ret;
        }
        #endregion

        #region Hatch
        /// <summary>
        /// Hatches always count as the same, whatever their boundaries or pattern.
        /// </summary>
        private static Boolean IsSame(this vdPolyhatch fig, vdPolyhatch fig2, int accuracy)
        {
            return true;
        }
        #endregion

        #region Dim
        private static Boolean IsSame(this vdDimension fig, vdDimension fig2, int accuracy)
        {
            return HaveSameGripPoints(fig, fig2, accuracy);
        }
        #endregion

        #region Text
        /// <summary>
        /// Text matches when the strings are equal, ignoring case under the invariant culture, and
        /// the grip points agree. "Room" and "ROOM" at the same place count as the same.
        /// </summary>
        private static Boolean IsSame(this vdText fig, vdText fig2, int accuracy)
        {
            return string.Compare(fig.TextString, fig2.TextString, StringComparison.InvariantCultureIgnoreCase) == 0
                    && HaveSameGripPoints(fig, fig2, accuracy);
        }

        private static Boolean IsSame(this vdMText fig, vdMText fig2, int accuracy)
        {
            return string.Compare(fig.TextString, fig2.TextString, StringComparison.InvariantCultureIgnoreCase) == 0 &&
                    HaveSameGripPoints(fig, fig2, accuracy);
        }
        #endregion

        #region 3D Face
        private static Boolean IsSame(this vd3DFace fig, vd3DFace fig2, int accuracy)
        {
            return HaveSameGripPoints(fig, fig2, accuracy);
        }
        #endregion

        #endregion
    }
}
