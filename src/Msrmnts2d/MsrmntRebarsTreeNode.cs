/*
 * Tree node that carries the data of one rebar entry in a measurement tree: type and WBS ids, size
 * code, bar count, spacing, lengths, weight, shape image and rotation.
 */
using System;
using ObroRel.Common;
using ILVSLib;

namespace ObroRel.Msrmnts2d
{
    public class MsrmntRebarsTreeNode : MsrmntTreeNode
    {
        private string m_MREDescr;
        public Guid MRERebarTypeId { get; set; }

        private string m_MRECode;
        /// <summary>
        /// Setting MRECode also writes the inherited Code property so the base node carries the
        /// same value, and MREDescr does the same with Descr.
        /// </summary>
        public string MRECode
        {
            get { return m_MRECode; }
            set { m_MRECode = value; Code = value; }
        }
        
        public Double MRELength { get; set; }
        public int MREVisibilityMode { get; set; }
        public string MREMarkingFig { get; set; }
        public string MREDescr
        {
            get { return m_MREDescr; }
            set { m_MREDescr = value; Descr = value; }
        }
        public string MRERebarSizeCode { get; set; }
        public int MREBarsNo { get; set; }
        public Double MRESpacing { get; set; }
        public Double MREAllctnLen { get; set; }
        public int MREElmntsNo { get; set; }
        public Double MREWeight { get; set; }
        public Byte[] MREShpImage { get; set; }
        public Guid MREWBSId { get; set; }
        public int MRERotation { get; set; }

        public MsrmntRebarsTreeNode() { }
    }
}
