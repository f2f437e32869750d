// Stands in for exnPDF, the maker's PDF library: the code names it only in a using line (src/Drawing/Layer.cs).
namespace exnPDF { }
