/*
 * Describes one drawing file waiting to be opened and loads it into a VectorDraw document on first
 * use. The constructor receives shared PDF and DWF loaders. LoadDrawing hands this object to one
 * of them based on the file type, and they return the result through SetDoc; other files are
 * loaded directly. Reading Drawing triggers the load when no document is cached, and changing
 * ConvertToVector drops the cached document so the next read reloads it. After a load, Message
 * holds "OK", a resource message, an exception text, or stays empty.
 */
using DevExpress.XtraEditors;
using DevExpress.XtraVerticalGrid;
using ILVSLib;
using RsrcMngr;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using VectorDraw.Generics;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using PdfToVector;

namespace ObroRel
{
    public class DrawingToOpen
    {
        private VectorDraw.Professional.vdObjects.vdDocument m_Doc = null;
        private string m_Scale = "";
        private PdfDrawings m_PdfDrawings = null;
        private DwfDrawings m_DwfDrawings = null;
        private bool m_ConvertToVector = false;

        public DrawingToOpen(PdfDrawings pdfDrawings, DwfDrawings dwfDrawings)
        {
            m_PdfDrawings = pdfDrawings;
            m_DwfDrawings = dwfDrawings;
            // Each instance gets its own new Guid as its identity.
            Id = Guid.NewGuid();
            File = "";
            Name = "";
            m_Scale = "";
            PageNo = 1;
            LayoutName = "";
            DrawingProps = new DrawingProperties();
            SaveToDB = true;
            m_ConvertToVector = false;
            IsAnalysing = false;
            Message = "";
            PdfToVectorMessages = new List<string>();
            // Settings come from the stored import parameters. Dpi is kept separately so each
            // drawing can use its own value, which LoadDrawing copies back into ImportParams
            // before every load.
            ImportParams = ImportDrawingParams.Load();
            Dpi = ImportParams.Dpi;
        }

        public Guid Id { get; set; }
        public string File { get; set; }
        public string Name { get; set; }

        public string Scale
        {
            get
            {
                return m_Scale;
            }
            set
            {
                m_Scale = value;
            }
        }
        public int PageNo { get; set; }
        public string LayoutName { get; set; }
        public int Dpi { get; set; }
        public bool SaveToDB { get; set; }
        public ImportDrawingParams ImportParams { get; set; }

        public bool ConvertToVector
        {
            get
            {
                return m_ConvertToVector;
            }
            set
            {
                // Only a real change drops the cached document; assigning the current value keeps
                // it. The old document is released without ClearAll.
                if (m_ConvertToVector != value)
                {
                    m_ConvertToVector = value;
                    m_Doc = null;
                }
            }
        }

        public bool IsPdf
        {
            get
            {
                return File.FileIsPDF();
            }
        }

        public bool IsDwf
        {
            get
            {
                return File.FileIsDWF();
            }
        }

        public bool IsImage
        {
            get
            {
                return File.FileIsImage();
            }
        }

        public bool IsVector
        {
            get
            {
                return File.FileIsVector();
            }
        }

        public DrawingProperties DrawingProps { get; set; }

        public bool IsAnalysing { get; set; }

        public VectorDraw.Professional.vdObjects.vdDocument Doc { get { return m_Doc; } }
        public string Message { get; set; }
        public List<string>PdfToVectorMessages { get; set; }

        /// <summary>
        /// PDF is checked first, then DWF, then vector versus image. For example, a PDF with
        /// ConvertToVector true gives dtPdfConvertToVector, and an unrecognised non-vector file
        /// falls through to dtImage.
        /// </summary>
        public DrawingType DrngType
        {
            get
            {
                DrawingType dtType = DrawingType.dtNone;
                if (IsPdf)
                    dtType = ConvertToVector ? DrawingType.dtPdfConvertToVector : DrawingType.dtPdf;
                else if (IsDwf)
                    dtType = DrawingType.dtDwfVector;
                else
                    dtType = IsVector ? DrawingType.dtVector : DrawingType.dtImage;

                return dtType;
            }
        }

        public bool StoreAsVector
        {
            get
            {
                // True for plain vector files (dtVector) and for DWF files (dtDwfVector).
                return DrngType == DrawingType.dtVector || DrngType == DrawingType.dtPdfVector || DrngType == DrawingType.dtDwfVector;
            }
        }

        public VectorDraw.Professional.vdObjects.vdDocument Drawing
        {
            get
            {
                // The load uses forceLoad false. If it leaves no document, m_Doc stays null and
                // every later read tries the load again.
                if (m_Doc == null)
                    LoadDrawing(false);

                return m_Doc;
            }
        }

        /// <summary>
        /// Null clears the current document's contents before releasing it. A non-null document
        /// replaces the current one without clearing the old one.
        /// </summary>
        public void SetDoc(VectorDraw.Professional.vdObjects.vdDocument doc)
        {
            if (doc == null)
            {
                if (m_Doc != null)
                    m_Doc.ClearAll();
                m_Doc = null;
            }
            else
                m_Doc = doc;
        }

        public void LoadDrawing(bool forceLoad)
        {
            // The previous cursor is restored in the finally block, even when the load throws.
            Cursor cr = Cursor.Current;
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                try
                {
                    Message = "";
                    BuildResult buildResult = BuildResult.Continue;
                    PdfToVectorMessages.Clear();
                    // Dpi is assigned after CloneGlobal so the loaders read this drawing's value.
                    ImportParams.CloneGlobal();
                    ImportParams.Dpi = Dpi;
                    // Only the PDF path reports a BuildResult; the DWF and direct paths leave
                    // buildResult at Continue.
                    if (IsPdf)
                        buildResult = m_PdfDrawings.PdfLoadPage(this, forceLoad);
                    else if (IsDwf)
                        m_DwfDrawings.LoadLayout(this);
                    else
                        m_Doc = exnExtensions.LoadDocument(null, File, 0, 200);

                    // A document whose active layout has no entities counts as a failure and is
                    // discarded. A null document gets the size message only when the PDF build
                    // stopped on MaxEntitiesExceeded; otherwise Message stays empty.
                    if (m_Doc != null)
                    {
                        if (m_Doc.ActiveLayOut.Entities.Count > 0)
                        {
                            // Non-DWF vector files get a black background and all others white;
                            // then the model space is made active.
                            m_Doc.Palette.Background = IsVector && !IsDwf ? Color.Black : Color.White;
                            m_Doc.ActiveLayOut = m_Doc.Model;
                            Message = "OK";
                        }
                        else
                        {
                            m_Doc = null;
                            Message = ResourceMngr.rsrcGetMessage("NoElementsInDrawing");
                        }
                    }
                    else
                        if (buildResult == BuildResult.MaxEntitiesExceeded)
                        Message = ResourceMngr.rsrcGetMessage("MaxSizeExceeded");
                }
                catch (Exception ex)
                {
                    // The exception text is recorded and the document dropped before the exception
                    // is rethrown to the caller.
                    Message = ex.Message;
                    m_Doc = null;
                    throw;
                }
            }
            finally
            {
                Cursor.Current = cr;
            }
        }
    }

}
