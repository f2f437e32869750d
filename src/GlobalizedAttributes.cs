/*
 * Three attributes that pass their text unchanged to the standard category, display-name and
 * description attributes, which the property grid reads and shows.
 */
using System.ComponentModel;

namespace ObroRel
{
    // Property-grid attributes of the custom figures (vdAlcTable, vdALCObject)
    public class GlobalizedCategoryAttribute : CategoryAttribute
    {
        public GlobalizedCategoryAttribute(string category) : base(category) { }
    }

    public class GlobalizedDisplayNameAttribute : DisplayNameAttribute
    {
        public GlobalizedDisplayNameAttribute(string displayName) : base(displayName) { }
    }

    public class GlobalizedDescriptionAttribute : DescriptionAttribute
    {
        public GlobalizedDescriptionAttribute(string description) : base(description) { }
    }
}
