// Stands in for VectorDraw's ImageBind: the picture of an image definition (vdImageDef.Image), saved, exported
// in another pixel format or cropped, and the interpolation modes of raster images in a drawing.
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

public class ImageBind
{
    public enum ImageInterpolationMode
    {
        HighQualityBilinear,
        HighQualityBicubic
    }

    public ImageBind(Image image) { Image = image; }

    public Image Image { get; private set; }

    public void Save(Stream stream, ImageFormat format) { Image.Save(stream, format); }

    /// <summary>Writes the picture redrawn in the given pixel format over the background (white when empty).</summary>
    public void Export(Stream stream, ImageFormat format, PixelFormat pixelFormat, Color background)
    {
        using (Bitmap bmp = new Bitmap(Image.Width, Image.Height, pixelFormat))
        {
            bmp.SetResolution(Image.HorizontalResolution, Image.VerticalResolution);
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.Clear(background.IsEmpty ? Color.White : background);
                g.DrawImage(Image, 0, 0, Image.Width, Image.Height);
            }
            bmp.Save(stream, format);
        }
    }

    /// <summary>The part of the picture inside rect (pixels), clipped to the picture.</summary>
    public Bitmap Crop(Rectangle rect)
    {
        Bitmap src = Image as Bitmap ?? new Bitmap(Image);
        rect.Intersect(new Rectangle(0, 0, src.Width, src.Height));
        return src.Clone(rect, src.PixelFormat);
    }
}
