/*
 * Opens PDF pages for a DrawingToOpen, either as a page image through PdfLoad or by converting the
 * page to vector entities with PdfToVector inside a cancellable wait form. Page counts and parsed
 * PdfDocuments are cached per file path, and ClearPdf removes both entries so the next load reads
 * the file again. During conversion the wait form is held in m_WaitFrm so BuildUI can update its
 * text and detect Cancel; the field is reset afterwards.
 */
using PdfToVector;
using System;
using System.Collections.Generic;

namespace ObroRel
{
    public class PdfDrawings
    {
        Dictionary<string, int> m_PdfFiles = new Dictionary<string, int>();
        Dictionary<string, PdfToVector.PdfDocument> m_PdfDocuments = new Dictionary<string, PdfToVector.PdfDocument>();
        ILVSLib.ilWaitFrm m_WaitFrm = null;


        /// <summary>
        /// With forceLoad the pages are prepared again, but an existing cache entry is kept, so the
        /// cached count is not updated.
        /// </summary>
        private int GetPdfPages(DrawingToOpen drngInfo, bool forceLoad)
        {
            int pages = 0;
            if (!forceLoad && m_PdfFiles.TryGetValue(drngInfo.File, out pages))
                return pages;

            pages = PdfLoad.PreparePdfPages(drngInfo.File, drngInfo.ImportParams.Dpi);
            if (!m_PdfFiles.ContainsKey(drngInfo.File))
                m_PdfFiles.Add(drngInfo.File, pages);

            return pages;
        }



        /// <summary>
        /// Pumps window messages so the wait form repaints and its Cancel button can be pressed. It
        /// returns Canceled once the form's result is Cancel.
        /// </summary>
        private PdfToVector.BuildResult BuildUI(string msg)
        {
            System.Windows.Forms.Application.DoEvents();
            m_WaitFrm.Msg = msg;
            return m_WaitFrm.DialogResult == System.Windows.Forms.DialogResult.Cancel ? BuildResult.Canceled : BuildResult.Continue;
        }

        /// <summary>
        /// data arrives as the DrawingToOpen and leaves as a BuildResult, or as the error string
        /// from ReadPdfFile. The callback returns 0 after a read error and 1 otherwise.
        /// </summary>
        private int cbBuildVector(ILVSLib.ilWaitFrm sender, ref object data)
        {
            DrawingToOpen drngInfo = data as DrawingToOpen;
            data = BuildResult.Continue;

            try
            {
                m_WaitFrm = sender;
                m_WaitFrm.ButtonCancel.Visible = true;
                m_WaitFrm.Msg = RsrcMngr.ResourceMngr.rsrcGetMessage("LoadingPdf");
                PdfToVector.PdfDocument pdfDoc = null;
                // Parsed documents are cached by path only, so later pages of the same file reuse
                // the first read.
                if (!m_PdfDocuments.TryGetValue(drngInfo.File, out pdfDoc))
                {
                    pdfDoc = new PdfToVector.PdfDocument();
                    string s = pdfDoc.ReadPdfFile(drngInfo.File, drngInfo.PageNo);
                    if (s != "")
                    {
                        data = s;
                        return 0;
                    }
                    m_PdfDocuments.Add(drngInfo.File, pdfDoc);
                }
                VectorDraw.Professional.vdObjects.vdDocument doc = new VectorDraw.Professional.Components.vdDocumentComponent().Document;
                // Undo is disabled and actions are frozen while entities are built. They are
                // re-enabled only when the build result is Continue.
                doc.Document.UndoHistory.PushEnable(false);
                doc.Document.ClearAll();
                doc.Document.FreezeActions = true;
                // PageNo is 1-based; page 1 maps to PdfPages[0].
                PdfToVector.PdfOperatorsInterpreter pi = new PdfToVector.PdfOperatorsInterpreter(doc, pdfDoc.PdfPages[drngInfo.PageNo - 1]);
                pi.TextHeightFactor = drngInfo.ImportParams.TextHeightFactor;
                pi.TextWidthFactor = drngInfo.ImportParams.TextWidthFactor;
                pi.CheckWithPreviousNo = drngInfo.ImportParams.CheckWithPreviousNo;
                pi.Pln2PointDist = drngInfo.ImportParams.Pln2PointDist;
                pi.IgnorePoints = drngInfo.ImportParams.IgnorePoints;
                pi.ConvertWhiteElements = drngInfo.ImportParams.ConvertWhiteElements;
                // The entity limit applies only while analysing; otherwise 0 is passed.
                pi.MaxEntitiesNo = drngInfo.IsAnalysing ? drngInfo.ImportParams.MaxEntitiesNo : 0;
                data = pi.BuildDrawing(BuildUI);
                // Only a Continue result publishes the document. Any other result, such as
                // Canceled, is returned in data and leaves the drawing's document unchanged.
                if (System.Convert.ToInt32(data) == (int)BuildResult.Continue)
                {
                    doc.Document.EnsureDefaults();
                    doc.Document.FreezeActions = false;
                    doc.Document.UndoHistory.PopEnable();
                    drngInfo.PdfToVectorMessages.AddRange(pdfDoc.Messages);
                    drngInfo.SetDoc(doc);
                }
            }
            finally
            {
                m_WaitFrm = null;
                System.Windows.Forms.Application.DoEvents();
            }

            return 1;
        }

        private PdfToVector.BuildResult LoadAsVector(DrawingToOpen drngInfo)
        {
            object data = drngInfo;
            // A string result becomes an exception with a resource message, and a null result maps
            // to DontContinue.
            ILVSLib.ilWaitFrm.ShowProgress(cbBuildVector, ref data);
            if (data is string)
                ILVSLib.ilLIB.ThrowException(RsrcMngr.ResourceMngr.rsrcGetMessage("UnableToConvertToVector"));

            return data != null ? (PdfToVector.BuildResult)System.Convert.ToInt32(data) : PdfToVector.BuildResult.DontContinue;
        }

        public BuildResult PdfLoadPage(DrawingToOpen drngInfo, bool forceLoad)
        {
            if (drngInfo.ConvertToVector)
                return LoadAsVector(drngInfo);

            // The page-image path always reports Continue.
            drngInfo.SetDoc(PdfLoad.PdfLoadPage(null, drngInfo.File, GetPdfPages(drngInfo, forceLoad), drngInfo.PageNo));
            return PdfToVector.BuildResult.Continue;
        }

        public void ClearPdf(DrawingToOpen drngInfo)
        {
            // Removes both cached entries for the file so the next load reads it again.
            int i = 0;
            if (m_PdfFiles.TryGetValue(drngInfo.File, out i))
                m_PdfFiles.Remove(drngInfo.File);

            if (m_PdfDocuments.ContainsKey(drngInfo.File))
                m_PdfDocuments.Remove(drngInfo.File);
        }
    }
}
