/*
 * Edits the description and colour of a rebar measurement. FromMsrmnt copies them and the layer
 * in, while ToMsrmnt writes back only the description and colour and returns the same measurement.
 */
using System;
using ILVSLib;
using VectorDraw.Professional.vdPrimaries;

namespace ObroRel.Msrmnts2d.OperationsMode.Rebars.Data
{
    public class StrctrlElmnt
    {
        [LocalizedDescriptionAttribute(typeof(StrctrlElmnt), "Descr")]
        public String Descr { get; set; }

        [LocalizedDescriptionAttribute(typeof(StrctrlElmnt), "Clr")]
        public int Clr { get; set; }

        vdLayer Layer { get; set; }
        /// <summary>
        /// Returns 0 until FromMsrmnt has set a layer.
        /// </summary>
        public ulong LayerHandle
        {
            get
            {
                return Layer != null ? (ulong)Layer.Handle.Value : 0;
            }
        }

        public StrctrlElmnt()
        {
            DefaultValues();
        }

        void DefaultValues()
        {
            // New elements default to an empty description, red and no layer.
            Descr = ""; Clr = System.Drawing.Color.Red.ToArgb(); Layer = null;
        }

        public MsrmntRebars ToMsrmnt(MsrmntRebars msrmnt)
        {
            msrmnt.MSRMNTDescr = Descr;
            msrmnt.MSRMNTColor = Clr;

            return msrmnt;
        }

        public void FromMsrmnt(MsrmntRebars msrmnt)
        {
            Descr = msrmnt.MSRMNTDescr;
            Clr = msrmnt.MSRMNTColor;
            Layer = msrmnt.MSRMNTLayer;
        }

    }
}
