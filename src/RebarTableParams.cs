/*
 * Holds display settings for a rebar table: text and row heights, colors, and on/off switches.
 * Each property carries a LocalizedDescriptionAttribute keyed to the RebarsTableSpecFrm group and
 * the property's own name. The constructor fills in defaults, and nothing is validated afterward,
 * so callers may set any height or switch value.
 */
using ILVSLib;
using System.Drawing;

namespace ObroRel
{
    public class RebarTableParams
    {
        /// <summary>
        /// Text and dimension text heights default to 10 and row height to 72. Text is green,
        /// dimensions orange, frame and shape gray, and the background transparent. Description is
        /// not set here, so it stays null while Code starts empty.
        /// </summary>
        public RebarTableParams()
        {
            TextHeight = 10;
            DimensionsTextHeight = 10;
            RowHeight = 72;
            Code = "";
            TextColor = Color.Green;
            DimensionsColor = Color.Orange;
            FrameColor = Color.Gray;
            ShapeColor = Color.Gray;
            BackgroundColor = Color.Transparent;
            // The switches are ints rather than bools; these defaults use 0 for off and 1 for on,
            // so the background is hidden while dimensions and totals are shown.
            BackgroundVisible = 0;
            ShowDimensions = 1;
            ShowTotals = 1;
        }

        [LocalizedDescriptionAttribute("RebarsTableSpecFrm", "Code")]
        public string Code { get; set; }

        [LocalizedDescriptionAttribute("RebarsTableSpecFrm", "Description")]
        public string Description { get; set; }

        [LocalizedDescriptionAttribute("RebarsTableSpecFrm", "TextHeight")]
        public double TextHeight { get; set; }

        [LocalizedDescriptionAttribute("RebarsTableSpecFrm", "DimensionsTextHeight")]
        public double DimensionsTextHeight { get; set; }

        [LocalizedDescriptionAttribute("RebarsTableSpecFrm", "RowHeight")]
        public double RowHeight { get; set; }

        [LocalizedDescriptionAttribute("RebarsTableSpecFrm", "ShowTotals")]
        public int ShowTotals { get; set; }

        [LocalizedDescriptionAttribute("RebarsTableSpecFrm", "ShowDimensions")]
        public int ShowDimensions { get; set; }

        [LocalizedDescriptionAttribute("RebarsTableSpecFrm", "ShapeColor")]
        public Color ShapeColor { get; set; }

        [LocalizedDescriptionAttribute("RebarsTableSpecFrm", "TextColor")]
        public Color TextColor { get; set; }

        [LocalizedDescriptionAttribute("RebarsTableSpecFrm", "DimensionsColor")]
        public Color DimensionsColor { get; set; }

        [LocalizedDescriptionAttribute("RebarsTableSpecFrm", "FrameColor")]
        public Color FrameColor { get; set; }

        [LocalizedDescriptionAttribute("RebarsTableSpecFrm", "BackgroundColor")]
        public Color BackgroundColor { get; set; }

        [LocalizedDescriptionAttribute("RebarsTableSpecFrm", "BackgroundVisible")]
        public int BackgroundVisible { get; set; }
    }
}
