/*
 * Holds one shared settings instance, read lazily through MsrmntSettings from the application
 * setting stored under the key Code, and written back there by Save; when nothing can be read,
 * defaults are used. The line weight list drives both an image collection and the items of an
 * image combo box, whose item indexes point into that collection. Rebar code formats are parsed by
 * IsRebarCodeFormatValid, which the RebarCodeFormat setter applies unless SkipCheck is set.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using ILVSLib;
using ILStandardLIB;
using RsrcMngr;

namespace ObroRel
{
    // The user's drawing and measurement settings (cursor, polar tracking, units, line weight of new measurements,
    // rebar code format), kept as an application setting and edited in MeasurementDrngParamsFrm
    [Serializable]
    public partial class MeasurementSettings
    {
        // line weight of a measurement whose lines are not shown
        public const int NonVisibleLineTypeId = 1000;

        // the line weights offered (VdConstLineWeight values, hundredths of a millimetre)
        static readonly int[] m_LineWeights = { 0, 5, 9, 13, 15, 18, 20, 25, 30, 35, 40, 50, 53, 60, 70, 80, 90, 100, 106, 120, 140, 158, 200, 211 };

        /// <summary>
        /// Null until MsrmntSettings is first read; later reads return the same instance, which
        /// ResetMeasurementSettings changes in place.
        /// </summary>
        static MeasurementSettings m_MsrmntSettings = null;

        public static MeasurementSettings MsrmntSettings
        {
            get
            {
                if (m_MsrmntSettings == null)
                    m_MsrmntSettings = Load();
                return m_MsrmntSettings;
            }
        }

        // true except while the settings form is open: the rebar code format is checked only as the user edits it
        public static bool SkipCheck { get; set; } = true;

        private static string Code { get { return ilStandardLIB.ApplicationName + "\\MeasurementSettings.xml"; } }

        static MeasurementSettings Load()
        {
            MemoryStream ms = null;
            if (ilLIB.ApplicationGlobalObject != null)
                ms = ilLIB.ApplicationGlobalObject.ReadSetting(Code) as MemoryStream;
            // Without an application global object or a stored setting, the defaults are returned;
            // a stream that doesn't deserialize to this type also falls back to defaults.
            if (ms == null)
                return new MeasurementSettings();
            ObjectSerialization.ObjectDeserializer od =
                  new ObjectSerialization.ObjectDeserializer(Assembly.GetExecutingAssembly().GetName().Name);
            return (od.Deserialize(ms) as MeasurementSettings) ?? new MeasurementSettings();
        }

        public static void ResetMeasurementSettings()
        {
            MsrmntSettings.SetDefaults();
        }

        public static ImageCollection BuildLineWeights()
        {
            ImageCollection images = new ImageCollection(null);
            // The non-visible weight is appended last, so each image sits at the same index as its
            // combo item built below, and the non-visible image is at index 24.
            foreach (int lw in m_LineWeights.Concat(new int[] { NonVisibleLineTypeId }))
                images.AddImage(LineWeightImage(lw), string.Format("img{0}", lw));
            return images;
        }

        public static void BuildLineWeights(RepositoryItemImageComboBox ri)
        {
            ri.Items.Clear();
            for (int i = 0; i < m_LineWeights.Length; i++)
                ri.Items.Add(new ImageComboBoxItem(string.Format("{0:0.00} mm", m_LineWeights[i] / 100.0), m_LineWeights[i], i));
            ri.Items.Add(new ImageComboBoxItem(ResourceMngr.GetStrRsrc("NonVisible"), NonVisibleLineTypeId, m_LineWeights.Length));
        }

        static Image LineWeightImage(int lw)
        {
            Bitmap bmp = new Bitmap(48, 16);
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.Clear(Color.White);
                // The pen is a twentieth of the weight in pixels, with a minimum of 1: 25 draws
                // 1.25 px, 211 draws 10.55 px, and 0 or the non-visible weight draw 1 px, the
                // latter dotted.
                float width = lw == NonVisibleLineTypeId ? 1 : Math.Max(1, lw / 20f);
                using (Pen pen = new Pen(Color.Black, width))
                {
                    if (lw == NonVisibleLineTypeId)
                        pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
                    g.DrawLine(pen, 2, 8, 46, 8);
                }
            }
            return bmp;
        }

        public static int GetMaxLineWidth()
        {
            // Only the offered weights count, so this is 211; NonVisibleLineTypeId is not in the
            // array.
            return m_LineWeights.Max();
        }

        // a rebar code is letters followed, where numberAllowed, by a number: "S" or "S12" (prefix "S", no 12)
        public static bool IsRebarCodeFormatValid(string code, bool numberAllowed, ref string prefix, ref int no)
        {
            if (string.IsNullOrEmpty(code))
                return false;
            int i = 0;
            while (i < code.Length && char.IsLetter(code[i]))
                i++;
            // A code with no leading letters, such as "12S", fails; prefix and no are left
            // unchanged on every failing path.
            if (i == 0)
                return false;
            string number = code.Substring(i);
            // Any tail after the letters must be all digits and allowed: "S1a" fails, and "S12"
            // fails when numberAllowed is false.
            if (number != "" && (!numberAllowed || !number.All(char.IsDigit)))
                return false;
            prefix = code.Substring(0, i);
            // no is set only when a number is present, so for "S" the caller's value stays.
            if (number != "")
                no = int.Parse(number);
            return true;
        }

        public MeasurementSettings()
        {
            SetDefaults();
        }

        private void SetDefaults()
        {
            UnitsType = 2;
            PolarTrackAngle = 15;
            PickSize = 10;
            AxisSize = 20;
            CursorPickColor = Color.Red;
            CursorAxisColor = Color.Red;
            LineWeight = 25;
            // Writing the field directly skips the format check done by the setter.
            m_RebarCodeFormat = "S";
        }

        public void CopyFrom(MeasurementSettings source)
        {
            UnitsType = source.UnitsType;
            PolarTrackAngle = source.PolarTrackAngle;
            PickSize = source.PickSize;
            AxisSize = source.AxisSize;
            CursorPickColor = source.CursorPickColor;
            CursorAxisColor = source.CursorAxisColor;
            LineWeight = source.LineWeight;
            // Copies into the field, so the source's format is taken without the setter's check.
            m_RebarCodeFormat = source.RebarCodeFormat;
        }

        public void Save()
        {
            MemoryStream ms = ilLIB.SerializeObject(this);
            if (ilLIB.ApplicationGlobalObject != null)
                ilLIB.ApplicationGlobalObject.SaveSetting(Code, ms);
        }

        public int UnitsType { get; set; }

        // degrees
        public double PolarTrackAngle { get; set; }

        public int PickSize { get; set; }

        public int AxisSize { get; set; }

        public Color CursorPickColor { get; set; }

        public Color CursorAxisColor { get; set; }

        public int LineWeight { get; set; }

        private string m_RebarCodeFormat;
        public string RebarCodeFormat
        {
            get { return m_RebarCodeFormat; }
            set
            {
                string prefix = "";
                int no = 1;
                // The check runs with numbers disallowed, so a valid format is letters only. On
                // failure, ilLIB.MessageExceptionRsrc is called with WrongRebarCodeFormat before
                // the assignment.
                if (!SkipCheck && !IsRebarCodeFormatValid(value, false, ref prefix, ref no))
                    ilLIB.MessageExceptionRsrc("WrongRebarCodeFormat");
                m_RebarCodeFormat = value;
            }
        }
    }
}
