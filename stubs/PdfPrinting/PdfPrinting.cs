// Stands in for the PDF printing libraries PdfPrinting and PdfPrintingNet, which the code names only in using lines.
namespace PdfPrinting { }
namespace PdfPrintingNet { }
