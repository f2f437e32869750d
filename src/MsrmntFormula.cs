/*
 * Holds one named shape formula; ShapeInLib.CalcFormulae evaluates Formula and stores the result
 * in Value.
 */
namespace ObroRel
{
    public class MsrmntFormula
    {
        public string Code { get; set; }
        public string Descr { get; set; }
        public string Formula { get; set; }
        public double Value { get; set; }

        public MsrmntFormula()
        {
        }
    }
}
