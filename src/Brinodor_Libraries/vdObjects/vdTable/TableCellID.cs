namespace ObroRel
{
    // Address of a cell of a vdAlcTable; written as "row,column" when a drawing is saved (vdAlcCell.DeSerialize reads it back)
    public class TableCellID
    {
        public TableCellID(int row, int column)
        {
            Row = row;
            Column = column;
        }

        public int Row { get; private set; }
        public int Column { get; private set; }

        public override string ToString()
        {
            return string.Format("{0},{1}", Row, Column);
        }
    }
}
