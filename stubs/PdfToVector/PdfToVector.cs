// Stands in for the maker's PdfToVector library (conversion of a PDF page to vector drawing entities).
// No served package reads PDF content into vectors, so reading a PDF for conversion fails with a clear message.
using System;
using System.Collections.Generic;
using VectorDraw.Professional.vdObjects;

namespace PdfToVector
{
    public enum BuildResult
    {
        Continue,
        DontContinue,
        Canceled,
        MaxEntitiesExceeded
    }

    public class PdfPage
    {
    }

    public class PdfDocument
    {
        public List<PdfPage> PdfPages { get; } = new List<PdfPage>();
        public List<string> Messages { get; } = new List<string>();

        // Returns "" when the page is read, otherwise the reason it is not.
        public string ReadPdfFile(string file, int page)
        {
            // Ignores file and page and always returns this reason, whereas the library reads the
            // page.
            return "PDF to vector conversion is not available in this version; open the PDF page as an image instead.";
        }
    }

    public class PdfOperatorsInterpreter
    {
        public PdfOperatorsInterpreter(vdDocument document, PdfPage page) { }

        public double TextHeightFactor { get; set; }
        public double TextWidthFactor { get; set; }
        public int CheckWithPreviousNo { get; set; }
        public double Pln2PointDist { get; set; }
        public bool IgnorePoints { get; set; }
        public bool ConvertWhiteElements { get; set; }
        public int MaxEntitiesNo { get; set; }

        public BuildResult BuildDrawing(Func<string, BuildResult> progress)
        {
            throw new NotSupportedException("PDF to vector conversion is not available in this version.");
        }
    }
}
