/*
 * Holds one layer's description, handle, document name, and its colour and visibility for both
 * normal and black-and-white display, in a form that can be data-bound. NotifyPropertyChanged
 * raises PropertyChanged.
 */
using System;
using System.Drawing;
using System.Drawing.Text;
using System.ComponentModel;
using System.Windows.Forms;

using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Professional.vdViewPorts;
using VectorDraw.Professional.Constants;
using VectorDraw.Professional.ExceptionHandling;
using VectorDraw.Render;
using VectorDraw.Geometry;
using VectorDraw.Serialize;

using ILVSLib;

using HostServices;
using ObroRel.Drawing;
using exnPDF;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;

namespace ObroRel.Drawing
{
    public class alcLayer : INotifyPropertyChanged
    {
        /// <summary>
        /// This is a shared, fixed black colour and is not stored per layer.
        /// </summary>
        public static readonly Color BWLayerColor = Color.Black;
        public event PropertyChangedEventHandler PropertyChanged;

        public String Descr { get; set; }
        public ulong Handle { get; set; }
        public Color Color { get; set; }
        public Color ColorBW { get; set; }
        public int Visible { get; set; }
        public int VisibleBW { get; set; }
        public String DocName { get; set; }


        void NotifyPropertyChanged(String propertyName = "")
        {
            // The null check skips raising when nothing has subscribed. The default empty name
            // means all properties changed, by the usual binding convention.
            if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs(propertyName)); }
        }
    }
}
