// Stands in for exnPDF, the maker's PDF library: the code names it only in a using line (LIBS/ObleTixInterfaces/Drawing/Layer.cs).
namespace exnPDF { }
