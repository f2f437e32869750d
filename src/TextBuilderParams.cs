/*
 * Holds the running state of a text-building pass: height, row counter, totals, page data and a
 * serialized row list that NewLine extends.
 */
namespace ObroRel
{
    public class TextBuilderParams
    {
        public short prc = 0;
        public double h = 0;
        public string prevMsrmntGID = string.Empty;
        public int prevGroup = 0;
        public int MeasurementTotCount = 0;
        public double MeasurementTotLength = 0;
        public double MeasurementTotArea = 0;
        public int PageMeasurementRowCount = 0;
        public int PageNo = 0;
        public int MeasurementFigsCntr = 0;
        public VectorDraw.Professional.vdPrimaries.vdBlock blkTexts = null;
        public int RowNo = 1;
        public string Rows = string.Empty;

        public TextBuilderParams()
        {

        }

        /// <summary>
        /// Records a row, then advances h and RowNo; e.g. RowNo 1, type value 2, ids "a" gives
        /// ";1/2/[a]".
        /// </summary>
        public void NewLine(double hIncrement, RowType rt, string figIds)
        {
            string row = string.Format(";{0}/{1}/[{2}]", RowNo, (int)rt, figIds);
            // Later rows are appended after one extra ";".
            Rows = Rows == string.Empty ? row : Rows + ";" + row;
            h += hIncrement;
            RowNo += 1;
        }
    }
}
