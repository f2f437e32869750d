/*
 * Holds drawing template settings (text and arrow sizes, named colors, table column widths and
 * display flags) and applies them to VectorDraw primaries. DefineColor and DefineTextHeight tag
 * primaries with extended properties that hold a color id, or a text-height marker plus a scale,
 * recursing through blocks, inserts and ALC objects. SetColor and SetTextHeight then turn those
 * tags into actual pen, fill, height and arrow values taken from the current settings. Because the
 * tags hold ids rather than colors, calling SetColor or SetTextHeight again after the settings
 * change re-applies the new values. GetParams loads the settings from a stream held by the host,
 * and SaveParams writes them back, raising a flag so the column-width getters return their stored
 * form while serializing.
 */
using System;
using System.Drawing;
using System.IO;
using System.ComponentModel;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdPrimaryCollection;
using Extensions;
using ILStandardLIB;

namespace ObroRel
{
    [Serializable()]
    public class TemplateParams
    {
        /// <summary>
        /// Extended-property keys written on primaries; the pen color and text height keys are
        /// public so other code can read or set the same tags.
        /// </summary>
        public const string XPROP_PEN_COLOR_ID = "PenColorColorId";
        public const string XPROP_COLOR_IS_SET = "PenColorIsSet";
        private const string XPROP_FILL_COLOR_ID = "FillColorColorId";
        public const string XPROP_TEXT_HEIGHT_ID = "TextHeightId";
        private const string XPROP_TEXT_HEIGHT_SCALE = "TextHeightScale";

        /// <summary>
        /// Resource category passed to every LocalizedDescriptionAttribute on the settings below.
        /// </summary>
        private const string Categ = "MeasurementDrngParamsFrm";

        /// <summary>
        /// If the host has no stored stream, returns a fresh instance with SetDefaults values; if
        /// the stream deserializes to something else, the as cast yields null.
        /// </summary>
        public static TemplateParams GetParams(HostServices.Services services)
        {
            TemplateParams result = null;
            System.IO.MemoryStream ms;
            if ((ms = services.ProjectsHostServices.LoadTemplateParams()) != null)
            {
                // The deserializer is given the executing assembly's name, used to resolve the
                // serialized TemplateParams type.
                ObjectSerialization.ObjectDeserializer deSer = new ObjectSerialization.ObjectDeserializer(System.Reflection.Assembly.GetExecutingAssembly().GetName().Name);
                result = deSer.Deserialize(ms) as TemplateParams;
            }
            else
                result = new TemplateParams();

            return result;
        }

        /// <summary>
        /// Backing fields whose getters treat an empty string or zero as unset and substitute the
        /// default.
        /// </summary>
        private string fMeasuremntsTableColumnWidths = ""; 
        private string fWPsTableColumnWidths = "";
        private double fScaleLineWidth = 0.0;

        /// <summary>
        /// True only inside SaveParams; switches the column-width getters to return the raw stored
        /// string.
        /// </summary>
        private bool fSerializing = false;

        public TemplateParams()
        {
            SetDefaults();
        }

        /// <summary>
        /// Maps a template color id to the matching color setting; ids without a case, such as
        /// clrNone and clrByLayer, fall through to White.
        /// </summary>
        private Color GetColor(TemplateColors clrId)
        {
            Color result = Color.White;
            switch (clrId)
            {
                case TemplateColors.clrAreaSegmentsColor:
                    result = AreaSegmentsColor;
                    break;
                case TemplateColors.clrDimensionsColor:
                    result = DimensionsColor;
                    break;
                case TemplateColors.clrMeasurements:
                    result = MeasurementsColor;
                    break;
                case TemplateColors.clrThumbnailFigures:
                    result = ThumbnailFiguresColor;
                    break;
                case TemplateColors.clrThumbnailBackgroundFigures:
                    result = ThumbnailBackgroundFiguresColor;
                    break;
                case TemplateColors.clrThumbnailBackgroundFill:
                    result = ThumbnailBackgroundFillColor;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Only inserts, blocks, ALC objects, texts, multiline texts and dimensions are handled;
        /// any other primary is left unchanged.
        /// </summary>
        public void DefineTextHeight(vdPrimary prm, double scale)
        {
            if (prm is vdInsert || prm is vdBlock)
            {
                vdBlock blk;
                if (prm is vdBlock)
                    blk = prm as vdBlock;
                else
                    blk = (prm as VectorDraw.Professional.vdFigures.vdInsert).Block;

                foreach (vdFigure f in blk.Entities)
                    DefineTextHeight(f, scale);
                return;
            }
            else if (prm is vdALCObject)
            {
                (prm as vdALCObject).HeightScale = scale;

                foreach (vdFigure f in (prm as vdALCObject).coEntities)
                    DefineTextHeight(f, scale);
                return;
            }
            else if (prm is vdMText || prm is vdText || prm is vdDimension)
            {
                vdFigure f;
                // For a leader the tags go on its LeaderMText, which is where SetTextHeight reads
                // them back.
                if (prm is vdLeader)
                    f = (prm as vdLeader).LeaderMText;
                else
                    f = prm as vdFigure;

                // The value 1 only marks the figure as following the template text height;
                // SetTextHeight checks just that the tag is non-empty.
                f.SetXProp(XPROP_TEXT_HEIGHT_ID, 1);
                f.SetXProp(XPROP_TEXT_HEIGHT_SCALE, scale.ToStr());

                SetTextHeight(prm);
                return;
            }
        }

        /// <summary>
        /// Sizes text from the template: height = round(duTextHeight / scale, 4). Example:
        /// TextHeight 1.5 gives duTextHeight 0.15, and with a stored scale of 2 the height is
        /// 0.075; a dimension with ArrowSize 3.0 gets an arrow size of 0.3 / 2 = 0.15.
        /// </summary>
        public void SetTextHeight(vdPrimary prm)
        {
            if (!(prm is vdMText) && !(prm is vdText) && !(prm is vdDimension))
                return;

            vdFigure f;
            if (prm is vdLeader)
                f = (prm as vdLeader).LeaderMText;
            else
                f = prm as vdFigure;

            string hId = f.GetXPropStr(XPROP_TEXT_HEIGHT_ID);
            // Figures never passed through DefineTextHeight keep their own height.
            if (hId == string.Empty)
                return;

            double dScale = f.GetXPropStr(XPROP_TEXT_HEIGHT_SCALE).ToDoubleV2();
            // A zero scale becomes 1.0, so the division can't fail and the template height is used
            // as is.
            if (dScale.IsZero())
                dScale = 1.0;
            double dHeigth = Math.Round(duTextHeight / dScale, 4);

            if (prm is vdMText)
                (prm as vdMText).Height = dHeigth;
            else if (prm is vdText)
                (prm as vdText).Height = dHeigth;
            else if (prm is vdDimension)
            {
                (prm as vdDimension).TextHeight = dHeigth;
                (prm as vdDimension).ArrowSize = Math.Round(duArrowSize / dScale, 4);
            }
            else if (prm is vdLeader)
                (prm as vdLeader).LeaderMText.Height = dHeigth;

            prm.Update();
        }

        /// <summary>
        /// Stores pen and fill ids as tags, then applies them through SetColor. When no fill id is
        /// given, clrNone is stored, and SetColor then clears HatchProperties on figures that have
        /// that property.
        /// </summary>
        public void DefineColor(vdPrimary prm, TemplateColors penClrId, TemplateColors fillClrId = TemplateColors.clrNone)
        {
            // A layer asked for clrNone keeps its existing color.
            if (penClrId == TemplateColors.clrNone && prm is vdLayer)
                return;

            if (prm is vdInsert || prm is vdBlock)
            {
                vdBlock blk;
                if (prm is vdBlock)
                    blk = prm as vdBlock;
                else
                    blk = (prm as VectorDraw.Professional.vdFigures.vdInsert).Block;

                foreach (vdFigure f in blk.Entities)
                    DefineColor(f, penClrId, fillClrId);
                // The block or insert is updated once after all of its entities are recolored.
                prm.Update();
            }
            else
            {
                prm.SetXProp(XPROP_PEN_COLOR_ID, (int)penClrId);
                prm.SetXProp(XPROP_FILL_COLOR_ID, (int)fillClrId);
                SetColor(prm);
            }
        }

        /// <summary>
        /// Copies the color tags of prmSource onto prm. Nothing happens if the source has no pen
        /// id; a missing fill id becomes clrNone.
        /// </summary>
        public void DefineColor(vdPrimary prm, vdPrimary prmSource)
        {
            string stColor = prmSource.GetXPropStr(XPROP_PEN_COLOR_ID);
            if (stColor == string.Empty)
                return;

            TemplateColors penClrId = (TemplateColors)Convert.ToInt32(stColor);
            TemplateColors fillClrId = TemplateColors.clrNone;
            stColor = prmSource.GetXPropStr(XPROP_FILL_COLOR_ID);
            if (stColor != string.Empty)
                fillClrId = (TemplateColors)Convert.ToInt32(stColor);

            DefineColor(prm, penClrId, fillClrId);
        }

        /// <summary>
        /// Turns stored color tags into actual colors. A primary whose XPROP_COLOR_IS_SET tag is
        /// "1" keeps its current colors, as does one without a pen id tag.
        /// </summary>
        public void SetColor(vdPrimary prm)
        {
            if (prm == null)
                return;

            string stColor = prm.GetXPropStr(XPROP_COLOR_IS_SET);
            if (stColor == "1")
                return;

            stColor = prm.GetXPropStr(XPROP_PEN_COLOR_ID);
            if (stColor == string.Empty)
                return;

            TemplateColors penClrId = (TemplateColors)Convert.ToInt32(stColor);

            if (prm is vdLayer)
                (prm as vdLayer).PenColor = new vdColor(GetColor(penClrId));
            else if (prm is vdFigure)
            {
                vdFigure fg = prm as vdFigure;

                if (penClrId == TemplateColors.clrByLayer)
                    fg.PenColor.ByLayer = true;
                else
                    fg.PenColor = new vdColor(GetColor(penClrId));

                // A dimension's line, extension and text colors are set along with the pen color,
                // then it is updated to show them.
                if (prm is vdDimension)
                {
                    if (penClrId == TemplateColors.clrByLayer)
                    {
                        (prm as vdDimension).DimLineColor.ByLayer = true;
                        (prm as vdDimension).ExtLineColor.ByLayer = true;
                        (prm as vdDimension).TextColor.ByLayer = true;
                    }
                    else
                    {
                        (prm as vdDimension).DimLineColor = new vdColor(GetColor(penClrId));
                        (prm as vdDimension).ExtLineColor = new vdColor(GetColor(penClrId));
                        (prm as vdDimension).TextColor = new vdColor(GetColor(penClrId));
                    }
                    prm.Update();
                }

                stColor = prm.GetXPropStr(XPROP_FILL_COLOR_ID);
                if (stColor != string.Empty)
                {
                    // The fill is reached through reflection, so any figure type that exposes a
                    // HatchProperties property is handled; other figures are skipped.
                    System.Reflection.PropertyInfo pInfo = fg.GetType().GetProperty("HatchProperties");
                    if (pInfo != null)
                    {
                        TemplateColors fillClrId = (TemplateColors)Convert.ToInt32(stColor);
                        // clrNone removes the hatch by setting HatchProperties to null.
                        if (fillClrId == TemplateColors.clrNone)
                            pInfo.SetValue(fg, null, null);
                        else
                        {
                            object obj = pInfo.GetValue(fg, null);

                            // Otherwise only an existing hatch is recolored; no hatch is created
                            // when the property is null.
                            if (obj != null)
                                if (fillClrId == TemplateColors.clrByLayer)
                                    (obj as vdHatchProperties).FillColor.ByLayer = true;
                                else
                                    (obj as vdHatchProperties).FillColor = new vdColor(GetColor(fillClrId));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Called by the constructor; assigns the same settings that CopyFrom copies, so a new
        /// setting must be added to both.
        /// </summary>
        public void SetDefaults()
        {
            TextHeight = 1.5;
            ArrowSize = 3.0;
            AreaSegmentsColor = Color.Blue;
            DimensionsColor = Color.Red;
            MeasurementsColor = Color.Blue;
            ThumbnailFiguresColor = Color.Red;
            ThumbnailBackgroundFiguresColor = Color.Gray;
            ThumbnailBackgroundFillColor = Color.LightGray;
            XLSImageHeight = 250;
            // Each width string must pass CheckWidths for its setter's part count (3 and 2).
            MeasuremntsTableColumnWidths = "0.5;10.5;1";
            WPsTableColumnWidths = "9;1";
            ScaleLineWidth = 2.0;
            ShowCount = false;
            ShowLength = true;
            ShowArea = true;
            ShowVolume = true;
        }

        public void CopyFrom(TemplateParams source)
        {
            TextHeight = source.TextHeight;
            ArrowSize = source.ArrowSize;
            AreaSegmentsColor = source.AreaSegmentsColor;
            DimensionsColor = source.DimensionsColor;
            MeasurementsColor = source.MeasurementsColor;
            ThumbnailBackgroundFiguresColor = source.ThumbnailBackgroundFiguresColor;
            ThumbnailBackgroundFillColor = source.ThumbnailBackgroundFillColor;
            ThumbnailFiguresColor = source.ThumbnailFiguresColor;
            XLSImageHeight = source.XLSImageHeight;
            MeasuremntsTableColumnWidths = source.MeasuremntsTableColumnWidths;
            WPsTableColumnWidths = source.WPsTableColumnWidths;
            ScaleLineWidth = source.ScaleLineWidth;
            ShowCount = source.ShowCount;
            ShowLength = source.ShowLength;
            ShowArea = source.ShowArea;
            ShowVolume = source.ShowVolume;
        }

        /// <summary>
        /// The try/finally resets fSerializing even if serialization or the host save throws, so
        /// the getters return to the Num2View form.
        /// </summary>
        public void SaveParams(HostServices.Services services)
        {
            try
            {
                fSerializing = true;
                System.IO.MemoryStream ms = ILVSLib.ilLIB.SerializeObject(this);
                services.ProjectsHostServices.SaveTemplateParams(ms);
            }
            finally
            {
                fSerializing = false;
            }
        }

        /// <summary>
        /// TextHeight divided by 10 and hidden from property grids; SetTextHeight uses it as the
        /// base height. The default 1.5 gives 0.15.
        /// </summary>
        [Browsable(false)]
        public double duTextHeight
        {
            get
            {
                return TextHeight / 10.0;
            }
        }

        [ILVSLib.LocalizedDescriptionAttribute(Categ, "TextHeight")]
        public double TextHeight { get; set; }

        /// <summary>
        /// ArrowSize divided by 10, the base for dimension arrow sizes; the default 3.0 gives 0.3.
        /// </summary>
        [Browsable(false)]
        public double duArrowSize
        {
            get
            {
                return ArrowSize / 10.0;
            }
        }

        [ILVSLib.LocalizedDescriptionAttribute(Categ, "ArrowSize")]
        public double ArrowSize { get; set; }

        [ILVSLib.LocalizedDescriptionAttribute(Categ, "AreaSegmentsColor")]
        public Color AreaSegmentsColor { get; set; }

        [ILVSLib.LocalizedDescriptionAttribute(Categ, "DimensionsColor")]
        public Color DimensionsColor { get; set; }

        [ILVSLib.LocalizedDescriptionAttribute(Categ, "ThumbnailFiguresColor")]
        public Color ThumbnailFiguresColor { get; set; }

        [ILVSLib.LocalizedDescriptionAttribute(Categ, "ThumbnailBackgroundFiguresColor")]
        public Color ThumbnailBackgroundFiguresColor { get; set; }

        [ILVSLib.LocalizedDescriptionAttribute(Categ, "ThumbnailBackgroundFillColor")]
        public Color ThumbnailBackgroundFillColor { get; set; }

        [ILVSLib.LocalizedDescriptionAttribute(Categ, "MeasurementsColor")]
        public Color MeasurementsColor { get; set; }

        [ILVSLib.LocalizedDescriptionAttribute(Categ, "XLSImageHeight")]
        public int XLSImageHeight { get; set; }

        [ILVSLib.LocalizedDescriptionAttribute(Categ, "MeasuremntsTableColumnWidths")]
        public string MeasuremntsTableColumnWidths
        {
            // An empty stored value is replaced with the default before it is returned. Outside
            // SaveParams the getter returns the Num2View form; during SaveParams it returns the
            // stored string itself.
            get
            {
                if (fMeasuremntsTableColumnWidths == string.Empty)
                    fMeasuremntsTableColumnWidths = "0.5;10.5;1";

                return fSerializing ? fMeasuremntsTableColumnWidths : ILVSLib.ilLIB.Num2View(fMeasuremntsTableColumnWidths);
            }
            set
            {
                // The value must contain exactly three numeric parts; otherwise CheckWidths
                // returns empty and the WrongFormat_3 resource message is raised.
                string cW = CheckWidths(value, 3);
                if (cW == string.Empty)
                    ILVSLib.ilLIB.MessageExceptionRsrc("WrongFormat_3");
                fMeasuremntsTableColumnWidths = cW;
            }
        }

        [ILVSLib.LocalizedDescriptionAttribute(Categ, "WPsTableColumnWidths")]
        public string WPsTableColumnWidths
        {
            get
            {
                if (fWPsTableColumnWidths == string.Empty)
                    fWPsTableColumnWidths = "9;1";

                return fSerializing ? fWPsTableColumnWidths : ILVSLib.ilLIB.Num2View(fWPsTableColumnWidths);
            }
            set
            {
                // Same as the measurements widths, but with exactly two numeric parts required.
                string cW = CheckWidths(value, 2);
                if (cW == string.Empty)
                    ILVSLib.ilLIB.MessageExceptionRsrc("WrongFormat_2");
                fWPsTableColumnWidths = cW;
            }
        }

        [ILVSLib.LocalizedDescriptionAttribute(Categ, "ScaleLineWidth")]
        public double ScaleLineWidth
        {
            // A zero stored width, such as from a deserialized object without the value, reads as
            // 2.0.
            get
            {
                if (fScaleLineWidth.IsZero())
                    fScaleLineWidth = 2.0;

                return fScaleLineWidth;
            }
            set
            {
                // A zero value is ignored, so the width can't be cleared through the setter.
                if (!value.IsZero())
                    fScaleLineWidth = value;
            }
        }

        [ILVSLib.LocalizedDescriptionAttribute(Categ, "ShowCount")]
        public bool ShowCount { get; set; }

        [ILVSLib.LocalizedDescriptionAttribute(Categ, "ShowLength")]
        public bool ShowLength { get; set; }

        [ILVSLib.LocalizedDescriptionAttribute(Categ, "ShowArea")]
        public bool ShowArea { get; set; }

        [ILVSLib.LocalizedDescriptionAttribute(Categ, "ShowVolume")]
        public bool ShowVolume { get; set; }

        /// <summary>
        /// Validates a ';'-separated list of numbers and rebuilds it trimmed. Empty parts are
        /// skipped, and any non-numeric part or a wrong count yields an empty result. Example with
        /// partsNo 2: "9; ;1 " becomes "9;1", while "9;1;2" gives empty. The result is passed
        /// through Num2Calc.
        /// </summary>
        string CheckWidths(string inputStr, int partsNo)
        {
            int partNo = 0;
            string result = "";

            while (inputStr.Trim() != string.Empty)
            {
                // Each pass takes the text up to the next ';' from inputStr, which is passed by
                // ref, and trims it.
                string part = ILStandardLIB.ilStandardLIB.StrUpToToken(ref inputStr, ";").Trim();
                if (part != string.Empty)
                {
                    double d;
                    if (!ILVSLib.ilLIB.ToDoubleEx(part, out d))
                        return string.Empty;
                    partNo += 1;
                    result = result == string.Empty ? part : result + ";" + part;
                }
            }
            if (partNo != partsNo)
                result = string.Empty;

            return ILVSLib.ilLIB.Num2Calc(result);
        }
    }
}
