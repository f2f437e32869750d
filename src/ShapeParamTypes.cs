/*
 * Holds an integer Id and a Descr text; both stay at their defaults until set.
 */
namespace ObroRel
{
    public class ShapeParamTypes
    {
        public int Id { get; set; }
        public string Descr { get; set; }
        public ShapeParamTypes()
        { }

    }
}
