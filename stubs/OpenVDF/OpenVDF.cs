// Stands in for OpenVDF (VectorDraw's metafile and VDF file helpers). No served package reads EMF/WMF into
// drawing entities, so opening a metafile fails with a clear message; files carry no preview image.
using System;
using System.Drawing;
using VectorDraw.Professional.vdObjects;

namespace OpenVDF
{
    public static class ConversionUtilities
    {
        public static bool OpenMetafile(string fileName, vdDocument document)
        {
            throw new NotSupportedException("Reading EMF and WMF files is not rebuilt in this program (no served package reads them): " + fileName);
        }

        public static Image OpenVdf_FilePreview(string fileName)
        {
            return null;
        }
    }
}
