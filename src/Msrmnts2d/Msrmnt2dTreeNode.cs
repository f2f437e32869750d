/*
 * Holds one 2D measurement as a tree node, adding unit, count, length, area, expression and
 * coefficient to the base node. The constructor fills it from a database row, and UpdateNode fills
 * it from a Msrmnt2d object after letting the base class copy the shared fields.
 */
using System;

using System.Xml.Serialization;
using System.Data;
using System.Data.SqlClient;

using ILVSLib;
using ObroRel.Common;
using VectorDraw.Serialize;
using VectorDraw.Geometry;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdValues;
using ObroRel;

namespace ObroRel.Msrmnts2d
{
    public class Msrmnt2dTreeNode : MsrmntTreeNode
    {
        
        public string Unit { get; set; }
        public Double Count { get; set; }
        public Double Length { get; set; }
        public Double Area { get; set; }
        public string Expression { get; set; }
        
        public Double Coef { get; set; }

        public Msrmnt2dTreeNode() { }

        /// <summary>
        /// Field&lt;Guid&gt; throws on a null column, so each GID column must be set, while string
        /// columns come back null. Code, NodeType and Visible are fixed here rather than read from
        /// the row.
        /// </summary>
        public Msrmnt2dTreeNode(DataRow msrmnt)
        {
            Id = msrmnt.Field<Guid>("ObjGID");
            ParentId = msrmnt.Field<Guid>("ObjParentGID");
            SheetId = msrmnt.Field<Guid>("MSRMNTDRNGGID");
            OwnerId = msrmnt.Field<Guid>("MSRMNTOwnerGID");
            Code = "";
            Descr = msrmnt.Field<string>("MSRMNTDescr");
            Pos = msrmnt.Field<int>("ObjPos");
            NodeType = 3;
            Clr = msrmnt.Field<int>("MSRMNTColor");
            LineMode = ILVSLib.ilLIB.o2i(msrmnt["MSRMNTLineMode"], 0);
            LinePosition = ILVSLib.ilLIB.o2i(msrmnt["MSRMNTLinePosition"], 0);
            LineWidth = msrmnt["MSRMNTLineWidth"].o2d();
            LineColorTransparency = ILVSLib.ilLIB.o2i(msrmnt["MSRMNTLineColorTransparency"], 0);
            Visible = 0;
            // Read through text, so a null column gives "" and Convert.ToInt32 throws
            // FormatException.
            MsrmntType = System.Convert.ToInt32(msrmnt["MSRMNTType"].ToString());
            Unit = msrmnt.Field<string>("MSRMNTUnit");
            CategId = msrmnt.Field<Guid>("MSRMNTMCGID");
            CustomMsrmntId = msrmnt.Field<Guid>("MSRMNTCustomMeasurementGID");
            Value = msrmnt.Field<object>("MSRMNTValue").o2d();
            Count = msrmnt.Field<object>("MSRMNTCount").o2d();
            Length = msrmnt.Field<object>("MSRMNTLength").o2d();
            Area = msrmnt.Field<object>("MSRMNTArea").o2d();
            Expression = msrmnt.Field<string>("MSRMNTExpr");
            Comments = msrmnt.Field<string>("MSRMNTComments");

            Coef = msrmnt.Field<object>("MSRMNTCoef").o2d();
            
            Label = msrmnt.Field<string>("MSRMNTLabel");
        }

        /// <summary>
        /// The base update runs first and the 2D values are written after it. msrmnt must be a
        /// Msrmnt2d, because the as cast yields null otherwise and the next line throws.
        /// </summary>
        public override void UpdateNode(MsrmntBase msrmnt, DataRow drMsrmnt = null)
        {
            base.UpdateNode(msrmnt, drMsrmnt);

            Msrmnt2d msrmnt2d = msrmnt as Msrmnt2d;
            
            Unit = msrmnt2d.MSRMNTUnit;
            Count = msrmnt2d.MSRMNTCount;
            Length = msrmnt2d.MSRMNTLength;
            Area = msrmnt2d.MSRMNTArea;
            Expression = msrmnt2d.MSRMNTExpr;
            Coef = msrmnt2d.MSRMNTCoef;            
            // The stored GID text must be in a valid Guid format, or the Guid constructor throws
            // FormatException.
            CustomMsrmntId = new Guid(msrmnt2d.MSRMNTCustomMeasurementGID);
            LineMode = msrmnt.MSRMNTLineMode;
            LinePosition = msrmnt.MSRMNTLinePosition;
            LineWidth = msrmnt.MSRMNTLineWidth;
            LineColorTransparency = msrmnt.MSRMNTLineColorTransparency;            
        }
    }
}
