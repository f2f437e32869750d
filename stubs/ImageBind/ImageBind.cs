// Stands in for VectorDraw's ImageBind namespace: the interpolation modes of raster images in a drawing.
namespace ImageBind
{
    public enum ImageInterpolationMode
    {
        HighQualityBilinear,
        HighQualityBicubic
    }
}
