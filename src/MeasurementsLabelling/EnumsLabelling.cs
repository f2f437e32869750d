/*
 * Defines label attribute codes fixed at 0 to 3 and quantity display modes 1 to 3, where 0 has no
 * name.
 */
namespace ObroRel.MeasurementsLabelling
{
    public enum LabelAttributte
    {
        Description = 0
        , No = 1
        , Value = 2
        , Cntr = 3
    }

    public enum QuantityDisplayMode
    {
        qdmNoQuantity = 1
        , qdmQuantity
        , qdmQuantityWithUnit
    }
}
