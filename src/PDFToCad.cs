/*
 * Keeps one lazily created PDFToCad per thread, reached through PDFConverter, with methods that
 * take a PDF path and a DXF or JPG target path.
 */
using ObroRel;
using System.Security;
using System.Security.Permissions;
using VectorDraw.Generics;
using VectorDraw.PPdfNET;
using VectorDraw.Render;

namespace ObroRel
{
    public class PDFToCad
    {
        /// <summary>
        /// ThreadStatic gives each thread its own field, so each thread builds and keeps its own
        /// instance.
        /// </summary>
        [System.ThreadStatic()]
        private static PDFToCad _obj;
        internal static PDFToCad PDFConverter
        {
            get
            {
                if (_obj == null)
                    _obj = new PDFToCad();
                return _obj;
            }
        }
        [SecuritySafeCritical()]
        public void ConvertPDFToDXF(string pdfFilePath, string dxfFilePath)
        {

           
        }
        [SecuritySafeCritical()]
        public void ConverPDFToJPG(string pdfFilePath, string jpgFilePath)
        {

        }
        public int PDFPagesNo(string pdfFilePath)
        {
            return 0;
        }
    }
}
