// Stands in for VectorDraw (VectorDraw.WinMessages, VectorDraw.Professional.PropertyList, vdDXF, vdxFcnv):
// the message queue check, the property grid editors, and the DXF/DWG/DGN/DWF converters, which are not
// rebuilt (no served package reads or writes those formats): they fail with a clear message.
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using VectorDraw.Geometry;
using VectorDraw.Professional.vdObjects;

namespace VectorDraw.WinMessages
{
    public class MessageManager
    {
        public enum BreakMessageMethod { PeekMessage, ByPeekMessage }

        [StructLayout(LayoutKind.Sequential)]
        public struct MSG
        {
            public IntPtr hwnd;
            public int message;
            public IntPtr wParam;
            public IntPtr lParam;
            public int time;
            public int pt_x;
            public int pt_y;
        }

        [DllImport("user32.dll")]
        static extern bool PeekMessage(out MSG msg, IntPtr hwnd, uint min, uint max, uint remove);

        /// <summary>True when no message waits in the thread's queue (Windows). Mono's Windows Forms gives no
        /// look into its queue, so there it is always true.</summary>
        public static bool IsMessageQueEmpty(IntPtr hwnd, BreakMessageMethod method)
        {
            if (Environment.OSVersion.Platform != PlatformID.Win32NT) return true;
            return !PeekMessage(out _, hwnd, 0, 0, 0);
        }
    }
}

namespace VectorDraw.Professional.PropertyList
{
    /// <summary>Edits a point property in the property grid as "x,y,z" text.</summary>
    public class vdPickPointDialog : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) { return UITypeEditorEditStyle.None; }
    }

    /// <summary>Edits an angle property (radians) in the property grid as degrees.</summary>
    public class getAngleUITypeEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) { return UITypeEditorEditStyle.None; }
    }
}

namespace vdDXF
{
    public class vdDXFopen
    {
        public bool LoadDXF(vdDocument document, string fileName)
        {
            throw new NotSupportedException("Reading DXF files is not rebuilt in this program (no served package reads DXF): " + fileName);
        }
    }

    public class vdDXFSAVE
    {
        public void SaveDXF(vdDocument document, string fileName)
        {
            throw new NotSupportedException("Writing DXF files is not rebuilt in this program (no served package writes DXF): " + fileName);
        }
    }
}

namespace vdxFcnv
{
    public static class ConversionUtilities
    {
        public static bool OpenDwg(vdDocument document, string fileName)
        {
            throw new NotSupportedException("Reading DWG, DGN and DWF files is not rebuilt in this program (no served package reads them): " + fileName);
        }
        public static bool SaveDwg(vdDocument document, string fileName)
        {
            throw new NotSupportedException("Writing DWG files is not rebuilt in this program (no served package writes DWG): " + fileName);
        }
        public static bool ExportSVG_DWF(string fileName, vdDocument document, object options)
        {
            throw new NotSupportedException("Writing DWF files is not rebuilt in this program (no served package writes DWF): " + fileName);
        }
    }
}
