/*
 * Holds one node of a measurement tree as a bindable object. The Descr, Label, Code, Clr, Value
 * and LineWeight setters go through SetField, which skips equal values, raises PropertyChanged and
 * marks the node modified. UpdateNode fills the node either from a loaded measurement object or,
 * when a data row is given, from that row's columns, and always types the node as a measurement.
 * The other auto-properties and the four line-layout properties change silently, with no event and
 * no IsModified.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using VectorDraw.Professional.vdPrimaries;

namespace ObroRel.Common
{
    /// <summary>
    /// Integer codes stored in MsrmntTreeNode.NodeType; UpdateNode only ever assigns NodeIsMsrmnt.
    /// </summary>
    public class MsrmntTreeNodeType
    {
        public const int NodeIsFolder = 0;
        public const int NodeIsDrawing = 1;
        public const int NodeIsSheet = 2;
        public const int NodeIsMsrmnt = 3;
        public const int NodeIsElement = 4;
    }

    public class MsrmntTreeNode : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        #region Public props
        public Guid Id { get; set; }
        public Guid ParentId { get; set; }
        public Guid SheetId { get; set; }
        public Guid OwnerId { get; set; }

        private string m_Descr;
        public string Descr
        {
            get
            {
                return m_Descr;
            }
            set
            {
                SetField(ref m_Descr, value, "Descr");
            }
        }

        private string m_Label;
        public string Label
        {
            get
            {
                return m_Label;
            }
            set
            {
                SetField(ref m_Label, value, "Label");
            }
        }

        private string m_Code;
        public string Code
        {
            get
            {
                return m_Code;
            }
            set
            {
                SetField(ref m_Code, value, "Code");
            }
        }

        public int Pos { get; set; }

        /// <summary>
        /// Holds one of the MsrmntTreeNodeType codes.
        /// </summary>
        public int NodeType { get; set; }

        private int m_Clr;
        public int Clr
        {
            get
            {
                return m_Clr;
            }
            set
            {
                SetField(ref m_Clr, value, "Clr");
            }
        }

        /// <summary>
        /// UpdateNode writes 1 for a layer that is not frozen and 0 for a frozen or missing one; in
        /// the row path it can also leave the old value.
        /// </summary>
        public int Visible { get; set; }

        private double m_Value;
        public double Value
        {
            get
            {
                return m_Value;
            }
            set
            {
                SetField(ref m_Value, value, "Value");
            }
        }

        public int MsrmntType { get; set; }
        public Guid CategId { get; set; }
        public Guid CustomMsrmntId { get; set; }

        public string Comments { get; set; }

        public bool Locked { get; set; }

        private int m_LineWeight;
        public int LineWeight
        {
            get
            {
                return m_LineWeight;
            }
            set
            {
                SetField(ref m_LineWeight, value, "LineWeight");
            }
        }

        private int m_LineMode;
        /// <summary>
        /// Unlike LineWeight, this property and the next three assign directly, so a change raises
        /// no PropertyChanged and leaves IsModified untouched.
        /// </summary>
        public int LineMode
        {
            get
            {
                return m_LineMode;
            }
            set
            {
                if (value != m_LineMode)
                {
                    m_LineMode = value;
                }
            }
        }
        private double m_LineWidth;
        public double LineWidth
        {
            get
            {
                return m_LineWidth;
            }
            set
            {
                if (value != m_LineWidth)
                {
                    m_LineWidth = value;
                }
            }
        }
        private int m_LinePosition;
        public int LinePosition
        {
            get
            {
                return m_LinePosition;
            }
            set
            {
                if (value != m_LinePosition)
                {
                    m_LinePosition = value;
                }
            }
        }
        private int m_LineColorTransparency;
        public int LineColorTransparency
        {
            get
            {
                return m_LineColorTransparency;
            }
            set
            {
                if (value != m_LineColorTransparency)
                {
                    m_LineColorTransparency = value;
                }
            }
        }


        /// <summary>
        /// Set to true by SetField whenever a notifying property actually changes; nothing in this
        /// class resets it to false.
        /// </summary>
        public bool IsModified { get; set; }
        #endregion

        /// <summary>
        /// Without a row, msrmnt must be non-null and supplies every field. With a row, the columns
        /// supply the fields and msrmnt is only used to find the layer for Visible. CustomMsrmntId
        /// is set only in the row path, so the object path keeps its previous value.
        /// </summary>
        public virtual void UpdateNode(MsrmntBase msrmnt, System.Data.DataRow drMsrmnt = null)
        {
            if (drMsrmnt == null) 
            { 
                Id = msrmnt.MSRMNTGID; 
                ParentId = msrmnt.ObjParentGID; 
                SheetId = msrmnt.MSRMNTDRNGGID; 
                OwnerId = msrmnt.MSRMNTOwnerGID; 
                Descr = msrmnt.MSRMNTDescr; 
                Code = ""; 
                Pos = msrmnt.ObjPos; 
                NodeType = MsrmntTreeNodeType.NodeIsMsrmnt; 
                Clr = msrmnt.MSRMNTColor; 
                // A missing layer counts as hidden, the same as a frozen one.
                Visible = msrmnt.MSRMNTLayer == null || msrmnt.MSRMNTLayer.Frozen ? 0 : 1; 
                Value = msrmnt.MSRMNTValue; 
                MsrmntType = msrmnt.MSRMNTType; 
                Comments = msrmnt.MSRMNTComments;
                CategId = msrmnt.MSRMNTMCGID;
                Label = msrmnt.MSRMNTLabel;
            }
            else
            {
                // Each Guid column must hold GUID text. A value that does not parse makes the Guid
                // constructor throw and stops the update part way, with the earlier fields already
                // changed.
                Id = new Guid(drMsrmnt["MSRMNTGID"].ToString()); 
                ParentId = new Guid(drMsrmnt["ObjParentGID"].ToString()); 
                SheetId = new Guid(drMsrmnt["MSRMNTDRNGGID"].ToString()); 
                OwnerId = new Guid(drMsrmnt["MSRMNTOwnerGID"].ToString()); 
                Descr = drMsrmnt["MSRMNTDescr"].ToString(); 
                Code = ""; 
                Pos = ILVSLib.ilLIB.o2i(drMsrmnt["ObjPos"]); 
                NodeType = MsrmntTreeNodeType.NodeIsMsrmnt; 
                Clr = ILVSLib.ilLIB.o2i(drMsrmnt["MSRMNTColor"]);
                // Visibility comes from the layer in the measurement's document whose MSRMNTGID
                // XProp equals this row's id, not from msrmnt's own layer. If no such layer
                // exists, Visible keeps its previous value; a null msrmnt or layer gives 0.
                if (msrmnt != null && msrmnt.MSRMNTLayer != null)
                {
                    vdLayer l = msrmnt.MSRMNTLayer.Document.GetLayerOnXProp("MSRMNTGID", Id.ToString());
                    if (l != null)
                        Visible = l.Frozen == false ? 1 : 0;
                }
                else
                    Visible = 0;
                Value = ILVSLib.ilLIB.o2d(drMsrmnt["MSRMNTValue"]); 
                MsrmntType = ILVSLib.ilLIB.o2i(drMsrmnt["MSRMNTType"]); 
                Comments = drMsrmnt["MSRMNTComments"].ToString(); 
                CategId = new Guid(drMsrmnt["MSRMNTMCGID"].ToString());
                CustomMsrmntId = new Guid(drMsrmnt["MSRMNTCustomMeasurementGID"].ToString()); 
                Label = drMsrmnt["MSRMNTLabel"].ToString();
            }
        }


        /// <summary>
        /// The event is copied to a local first, so a handler removed between the null check and
        /// the call cannot cause a null dereference.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Returns false and does nothing when the values are equal under
        /// EqualityComparer&lt;T&gt;.Default, which is ordinal for strings and exact for doubles.
        /// Otherwise it stores the value, raises PropertyChanged and flags the node modified.
        /// Example: setting Clr from 5 to 5 returns false with no event; setting it from 5 to 7
        /// returns true.
        /// </summary>
        public bool SetField<T>(ref T field, T value, string propertyName)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
                return false;

            field = value;
            // The event fires before IsModified is set, so a handler that reads IsModified during
            // the event still sees the earlier value.
            OnPropertyChanged(propertyName);
            IsModified = true;
            return true;
        }

    }
}
