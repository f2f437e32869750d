/*
 * Keeps remembered default values for new rebar elements, shared by the whole process. StoreValues
 * copies the marking figure, figure size, rebar type, WBS id and size code from an element.
 * GetValues writes them into a data row. The list of marking figures is read once from the
 * count-blocks folder and sorted, and the default figure falls back to its first entry.
 */
using System;
using VectorDraw.Professional.vdObjects;
using System.Windows.Forms;
using System.Data;
using ILVSLib;
using DevExpress.XtraEditors;
using Activatar.Common.mum;
using VectorDraw.Professional.Utilities;
using System.IO;
using ampScripting;
using DevExpress.XtraGrid.Views.Grid;
using VectorDraw.Professional.vdObjects.vdExternRefFigure;
using ampHost;
using ampSSHost;
using ILStandardLIB;

using ampIntfc;

using RsrcMngr;

using prjvHost;
using System.ServiceModel;
using VectorDraw.Geometry;
using ampSSHost.ampForms.frmDrngMngmnt;
using IServerClass;
using PdfPrinting;
using DevExpress.XtraTreeList.Columns;
using VectorDraw.Professional.vdPrimaries;
using ilGridView;
using bzprcHost;
using ampIntfc.AppUser;
using ExnIPC;
using ILStandardLIB.exnFileProperties;
using BasesHost.Data;
using VectorDraw.Render;
using VectorDraw.Professional.vdCollections;

namespace ObroRel.Msrmnts2d.OperationsMode.Rebars.Data
{
    public static class RebarElmntUtil
    {
        /// <summary>
        /// Null until first read; once filled it is never read again from disk.
        /// </summary>
        static String[] m_MarkingFigures = null;
        public static string[] MarkingFigures
        {
            get
            {
                if (m_MarkingFigures == null)
                {
                    m_MarkingFigures = Directory.GetFiles(exnExtensions.CountBlocksPath);
                    for (int i = 0; i < MarkingFigures.Length; i++)
                    {
                        String ext = Path.GetExtension(MarkingFigures[i]);
                        if ((String.Compare(MarkingFigures[i], "dwg") == 0) &&
                             (!Licensing.LicenseController.FeatureSupported(Licensing.LicenseController.dwg)))
                            continue;

                        m_MarkingFigures[i] = Path.GetFileNameWithoutExtension(MarkingFigures[i]);
                    }
                    // Sorting runs after the names are shortened, so the order is by name.
                    Array.Sort(m_MarkingFigures);
                }
                return m_MarkingFigures;
            }
        }

        private static string m_MarkingFigure = string.Empty;
        public static string MarkingFigure
        {
            get
            {
                // Used only while no figure is stored; if the folder is empty, the value stays
                // empty.
                if (String.IsNullOrEmpty(m_MarkingFigure))
                    if (MarkingFigures.Length != 0) m_MarkingFigure = MarkingFigures[0];
                return m_MarkingFigure;
            }
        }

        /// <summary>
        /// Zero means no size is stored, and GetValues then uses the default for the drawing unit.
        /// </summary>
        private static double m_MarkingFigSize = 0;
        public static double MarkingFigSize
        {
            get { return m_MarkingFigSize; }
        }

        private static Guid m_RebarTypeId = Guid.Empty;
        public static Guid RebarTypeId
        {
            get { return m_RebarTypeId; }
        }

        private static Guid m_WBSId = Guid.Empty;
        public static Guid WBSId
        {
            get { return m_WBSId; }
        }

        private static String m_RebarSizeCode = string.Empty;
        public static String RebarSizeCode
        {
            get { return m_RebarSizeCode; }
        }

        /// <summary>
        /// Replaces all five values together; every later GetValues call reuses them until the next
        /// store.
        /// </summary>
        public static void StoreValues(RebarElmnt rebarElmnt)
        {
            m_MarkingFigure = rebarElmnt.MREMarkingFig;
            m_MarkingFigSize = rebarElmnt.MREMarkingFigSize;
            m_RebarTypeId = rebarElmnt.MRERebarTypeId;
            m_WBSId = rebarElmnt.MREWBSId;
            m_RebarSizeCode = rebarElmnt.MRERebarSizeCode;
        }

        public static void GetValues(DataRow dr, MsrmntRebars msrmnt)
        {
            dr["MREMarkingFig"] = MarkingFigure;
            // A stored size above zero wins. Otherwise the default for the measurement document's
            // unit is used. With no measurement or no document, the column keeps its current
            // value.
            if (MarkingFigSize > 0)
                dr["MREMarkingFigSize"] = MarkingFigSize;
            else
                if (msrmnt != null && msrmnt.Document != null)
                    dr["MREMarkingFigSize"] = exnExtensions.GetDefaultBlockMarkSize(msrmnt.Document.DrngUnit(msrmnt.Proj));

            dr["MRERebarTypeId"] = RebarTypeId;
            // The WBS id fills only a row that has none, so an existing assignment is kept.
            if ((ilLIB.GetGuid(dr["MREWBSId"]) == Guid.Empty))
                dr["MREWBSId"] = WBSId;
            // A null size code is written as an empty string.
            dr["MRERebarSizeCode"] = string.IsNullOrEmpty(RebarSizeCode) ? String.Empty : RebarSizeCode;
        }
    }


}
