namespace ObroRel
{
    // Column names of a drawing/sheet row
    public enum DrawingData
    {
        /// <summary>
        /// The member name is the column name it stands for.
        /// </summary>
        SheetGID
    }
}
