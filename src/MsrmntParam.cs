/*
 * Holds one named numeric shape parameter, matched to drawing texts and formula variables by Code.
 */
namespace ObroRel
{
    public class MsrmntParam
    {
        public System.Guid Id { get; set; }
        public int Type { get; set; }
        public string Code { get; set; }
        public double Value { get; set; }

        public MsrmntParam()
        {
        }
    }
}
