using System;
using System.Windows.Forms;
using VectorDraw.Professional.vdObjects;

namespace ObroRel.Drawing
{
    // Which sheet a SheetNotificationMessage is about (its SheetSpec): a sheet's control (a DocCtrl), a document,
    // or drawing and sheet ids
    public class SheetSpecNtfMsg
    {
        public Control DocCtrl { get; set; }
        public vdDocument SheetDoc { get; set; }
        public Guid DrawingId { get; set; }
        public Guid SheetId { get; set; }
        /// <summary>
        /// Whether the sheet is shown in black-and-white mode.
        /// </summary>
        public bool InBW { get; set; }
    }
}
