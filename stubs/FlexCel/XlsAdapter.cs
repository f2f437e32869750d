// Stands in for FlexCel (TMS FlexCel Studio for .NET), namespace FlexCel.XlsAdapter: XlsFile, the .xlsx file itself.
namespace FlexCel.XlsAdapter
{
    public class XlsFile : FlexCel.Core.ExcelFile
    {
        public XlsFile(bool allowOverwritingFiles) : base(allowOverwritingFiles) { }
    }
}
