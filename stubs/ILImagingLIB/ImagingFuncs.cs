// Stands in for the maker's imaging library ILImagingLIB: black-and-white threshold, rotation,
// and template matching on bitmaps (the search of a drawn symbol in a scanned drawing).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using AForge.Imaging;

namespace ILImagingLIB
{
    public static class ImagingFuncs
    {
        // Brightness (0-255) of every pixel, row by row, whatever the pixel format.
        internal static byte[] GrayPixels(Bitmap image)
        {
            using (Bitmap argb = new Bitmap(image.Width, image.Height, PixelFormat.Format32bppArgb))
            {
                using (Graphics g = Graphics.FromImage(argb))
                {
                    g.Clear(Color.White);
                    g.DrawImage(image, new Rectangle(0, 0, image.Width, image.Height));
                }
                BitmapData data = argb.LockBits(new Rectangle(0, 0, argb.Width, argb.Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
                byte[] raw = new byte[data.Stride * argb.Height];
                Marshal.Copy(data.Scan0, raw, 0, raw.Length);
                argb.UnlockBits(data);

                byte[] gray = new byte[argb.Width * argb.Height];
                for (int y = 0; y < argb.Height; y++)
                    for (int x = 0; x < argb.Width; x++)
                    {
                        int i = y * data.Stride + x * 4;
                        gray[y * argb.Width + x] = (byte)((raw[i + 2] * 299 + raw[i + 1] * 587 + raw[i] * 114) / 1000);
                    }
                return gray;
            }
        }

        // Pixels at or above the threshold become white, the others black. The result is an 8 bpp grayscale
        // bitmap, or a 24 bpp RGB one when rgbResult is set.
        public static Bitmap ThresholdFilter(Bitmap image, byte threshold, bool rgbResult = false)
        {
            byte[] gray = GrayPixels(image);
            int bpp = rgbResult ? 3 : 1;
            Bitmap result = new Bitmap(image.Width, image.Height, rgbResult ? PixelFormat.Format24bppRgb : PixelFormat.Format8bppIndexed);
            if (!rgbResult)
            {
                ColorPalette palette = result.Palette;
                for (int i = 0; i < 256; i++)
                    palette.Entries[i] = Color.FromArgb(i, i, i);
                result.Palette = palette;
            }
            BitmapData data = result.LockBits(new Rectangle(0, 0, result.Width, result.Height), ImageLockMode.WriteOnly, result.PixelFormat);
            byte[] raw = new byte[data.Stride * result.Height];
            for (int y = 0; y < result.Height; y++)
                for (int x = 0; x < result.Width; x++)
                {
                    byte v = gray[y * result.Width + x] >= threshold ? (byte)255 : (byte)0;
                    for (int k = 0; k < bpp; k++)
                        raw[y * data.Stride + x * bpp + k] = v;
                }
            Marshal.Copy(raw, 0, data.Scan0, raw.Length);
            result.UnlockBits(data);
            return result;
        }

        // Number of dark (foreground) pixels.
        public static int CountTotalPixels(Bitmap image)
        {
            int count = 0;
            foreach (byte v in GrayPixels(image))
                if (v < 128)
                    count++;
            return count;
        }

        // Rotates counter-clockwise by the angle in degrees on a white ground; with resize the bitmap grows
        // to hold the whole rotated image, otherwise it keeps its size.
        public static Bitmap RotateFilter(this Bitmap image, double angleInDegrees, bool resize)
        {
            double a = angleInDegrees * Math.PI / 180;
            double cos = Math.Abs(Math.Cos(a)), sin = Math.Abs(Math.Sin(a));
            int w = resize ? (int)Math.Round(image.Width * cos + image.Height * sin) : image.Width;
            int h = resize ? (int)Math.Round(image.Width * sin + image.Height * cos) : image.Height;
            Bitmap result = new Bitmap(Math.Max(w, 1), Math.Max(h, 1), PixelFormat.Format24bppRgb);
            using (Graphics g = Graphics.FromImage(result))
            {
                g.Clear(Color.White);
                g.InterpolationMode = InterpolationMode.HighQualityBilinear;
                g.TranslateTransform(result.Width / 2f, result.Height / 2f);
                g.RotateTransform((float)-angleInDegrees);
                g.DrawImage(image, -image.Width / 2f, -image.Height / 2f, image.Width, image.Height);
            }
            return result;
        }
    }

    public class SearchCallBackInfo
    {
        public int PcntCompleted { get; internal set; }
        public int MatchCount { get; internal set; }
    }

    // Finds the places of an image where a template shows: the similarity of a place is the share of dark
    // pixels the two have in common (2 * common / (template dark + place dark)); places at or above the
    // sensitivity (0-1) are matches, best first.
    public class TemplateMatching
    {
        private readonly float m_Sensitivity;
        private readonly int m_TotalPixels;

        public TemplateMatching(float sensitivity, int totalPixels)
        {
            m_Sensitivity = sensitivity;
            m_TotalPixels = totalPixels;
        }

        // Called as the search goes on with a SearchCallBackInfo; returning 0 stops the search.
        public Func<object, int> CallBackFunction { get; set; }

        public TemplateMatch[] ProcessImage(Bitmap image, Bitmap template, Rectangle searchZone)
        {
            int iw = image.Width, ih = image.Height, tw = template.Width, th = template.Height;
            byte[] img = ImagingFuncs.GrayPixels(image);
            byte[] tpl = ImagingFuncs.GrayPixels(template);

            // Offsets of the template's dark pixels.
            List<int> dark = new List<int>();
            for (int y = 0; y < th; y++)
                for (int x = 0; x < tw; x++)
                    if (tpl[y * tw + x] < 128)
                        dark.Add(y * iw + x);
            int total = m_TotalPixels > 0 ? m_TotalPixels : dark.Count;
            List<TemplateMatch> matches = new List<TemplateMatch>();
            if (dark.Count == 0)
                return matches.ToArray();

            // Summed-area table of the image's dark pixels.
            int[] sum = new int[(iw + 1) * (ih + 1)];
            for (int y = 0; y < ih; y++)
                for (int x = 0; x < iw; x++)
                    sum[(y + 1) * (iw + 1) + x + 1] = (img[y * iw + x] < 128 ? 1 : 0) + sum[y * (iw + 1) + x + 1] + sum[(y + 1) * (iw + 1) + x] - sum[y * (iw + 1) + x];

            Rectangle zone = Rectangle.Intersect(searchZone, new Rectangle(0, 0, iw, ih));
            int lastY = zone.Bottom - th, lastX = zone.Right - tw;
            SearchCallBackInfo info = new SearchCallBackInfo();
            for (int y = zone.Top; y <= lastY; y++)
            {
                int pcnt = (int)(100L * (y - zone.Top) / Math.Max(1, lastY - zone.Top + 1));
                if (CallBackFunction != null && pcnt != info.PcntCompleted)
                {
                    info.PcntCompleted = pcnt;
                    info.MatchCount = matches.Count;
                    if (CallBackFunction(info) == 0)
                        break;
                }
                for (int x = zone.Left; x <= lastX; x++)
                {
                    int inWindow = sum[(y + th) * (iw + 1) + x + tw] - sum[y * (iw + 1) + x + tw] - sum[(y + th) * (iw + 1) + x] + sum[y * (iw + 1) + x];
                    int need = (int)Math.Ceiling(m_Sensitivity * (total + inWindow) / 2.0);
                    if (Math.Min(total, inWindow) < need)
                        continue;
                    int common = 0, left = dark.Count, origin = y * iw + x;
                    foreach (int offset in dark)
                    {
                        if (img[origin + offset] < 128)
                            common++;
                        left--;
                        if (common + left < need)
                            break;
                    }
                    if (common >= need && common > 0)
                        matches.Add(new TemplateMatch(new Rectangle(x, y, tw, th), Math.Min(1f, 2f * common / (total + inWindow))));
                }
            }
            matches.Sort((m1, m2) => m2.Similarity.CompareTo(m1.Similarity));
            return matches.ToArray();
        }
    }
}
