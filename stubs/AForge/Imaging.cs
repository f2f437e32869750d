// Stands in for AForge.NET (AForge.Imaging): the template-match result the code reads.
using System.Drawing;

namespace AForge.Imaging
{
    public class TemplateMatch
    {
        public TemplateMatch(Rectangle rect, float similarity)
        {
            Rectangle = rect;
            Similarity = similarity;
        }

        public Rectangle Rectangle { get; }
        public float Similarity { get; }
    }
}

namespace AForge.Imaging.Filters { }
