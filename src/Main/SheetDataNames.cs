namespace ObroRel.Main
{
    // Column names of a row of ProjectDomain.Sheets
    public static class SheetDataNames
    {
        public const string SheetGID = "SheetGID";
        public const string DrawingGID = "DrawingGID";
        public const string SheetTitle = "SheetTitle";
        public const string DRNGOperationMode = "DRNGOperationMode";
    }
}
