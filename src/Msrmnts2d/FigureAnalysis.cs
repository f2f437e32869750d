using System.Collections.Generic;
using System.Drawing;
using VectorDraw.Professional.vdPrimaries;
using ObroRel.Msrmnts2d;

namespace HostServices
{
    // The calculations (lengths, areas) into which a measured figure is analysed, with its picture
    public class FigureAnalysis
    {
        public FigureAnalysis(vdFigure fig)
        {
            // Calcs starts empty and Image stays null until set.
            Calcs = new List<FigureCalculation>();
        }

        public List<FigureCalculation> Calcs { get; private set; }
        public Bitmap Image { get; set; }
    }
}

namespace ObroRel.Msrmnts2d
{
    /// <summary>
    /// Values stored in FigureCalculation.FigType.
    /// </summary>
    public static class FigureCalculationType
    {
        public const string LEN = "LEN";
        public const string AREA = "AREA";
    }

    // One calculation of a figure: its kind (LEN, AREA or the label of an area segment), expression and value
    public class FigureCalculation
    {
        public FigureCalculation(string figType, string expression, double value)
        {
            FigType = figType;
            Expression = expression;
            Value = value;
        }

        public string FigType { get; private set; }
        public string Expression { get; private set; }
        public double Value { get; private set; }
        /// <summary>
        /// This is an exact, case-sensitive match. AREA and segment labels give false.
        /// </summary>
        public bool FigIsLen { get { return FigType == FigureCalculationType.LEN; } }
    }
}
