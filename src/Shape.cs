/*
 * Base for rebar shapes: it ties a RebarElmnt to the drawing figure that represents it and gives
 * subclasses shared helpers. The constructor calls the virtual UpdateElement, so a subclass
 * override runs during base construction, before the subclass constructor body. Subclasses refresh
 * the figure, call PrepareImage to render a preview into m_ShpImage and call UpdateFigureLabel to
 * place a numbered label. They then call the base UpdateElement, which copies the image onto the
 * element and sends a CreateMsrmnt notification. GetValues, StoreValues and CalcLength do nothing
 * here and are overridden per shape kind.
 */
using System;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Professional.vdObjects;
using ILVSLib;
using System.IO;
using ObroRel.Measurements.Common;
using HostServices;
using HostServices.Notifications;
using VectorDraw.Professional.vdFigures;
using System.Collections.Generic;
using VectorDraw.Geometry;
using ObroRel.Msrmnts2d.OperationsMode.Rebars.Data;
using ILStandardLIB;
using ObroRel.Utilities.FigureRelations;
using ObroRel.Utilities;
using static ObroRel.Utilities.exnServices;
using System.Drawing;
using VectorDraw.Professional.Constants;
using System.Windows.Forms;
using DevExpress.XtraEditors;



namespace ObroRel
{
    public class Shape
    {
        #region Data members
        protected RebarElmnt m_RebarElmnt = null;
        protected byte[] m_ShpImage = null;
        #endregion

        #region Properties
        public vdFigure Figure
        {
            get { return m_Figure; }
        }
        public byte[] ShpImage
        {
            get { return m_ShpImage; }
        }
        #endregion

         #region Data members
        private vdFigure m_Figure = null;
        #endregion

        public Shape(RebarElmnt re, vdFigure fig)
        {
            m_RebarElmnt = re;
            m_Figure = fig;
            UpdateElement();
        }
        /// <summary>
        /// Overrides must call this after PrepareImage, or the element receives the previous image,
        /// which is null before the first render.
        /// </summary>
        virtual public void UpdateElement()
        {
            m_RebarElmnt.MREShpImage = ShpImage;
            NotificationsManager.SendNotification(new ProjectViewNotificationMessage(
                            ProjectViewNotificationCode.CreateMsrmnt, m_RebarElmnt.Msrmnt.MSRMNTProjGID, null));
        }

        virtual public List<ilNameValue> GetValues() { return null; }
        virtual public void StoreValues(List<ilNameValue> prms, bool adjustSides) { }
       
        /// <summary>
        /// Moves the label up so it clears the first auxiliary figure it overlaps, where overlap
        /// means either box contains the other's midpoint. The new y is that figure's top plus half
        /// the label's height, and x is unchanged. Only that first overlap is handled.
        /// </summary>
        private void AdjustInsertionPoint(vdInsert ins)
        {

            try
            {
                // Modify events stay frozen while the label moves, and the finally block pops the
                // same stack entry.
                ins.Document.FreezeModifyEvents.Push(true);
                Box b = ins.BoundingBox;
                List<vdFigure> secFigs = m_RebarElmnt.GetAuxiliaryFigs(Figure);
                foreach (vdFigure sec in secFigs)
                    if (sec != ins && sec != Figure)
                    {
                        gPoints points = new gPoints();
                        if (b.PointInBox(sec.BoundingBox.MidPoint) || sec.BoundingBox.PointInBox(b.MidPoint))
                        {
                            double y = sec.BoundingBox.Top + b.Height / 2;
                            ins.InsertionPoint = new gPoint(ins.InsertionPoint.x, y);
                            ins.UpdateEx();
                            break;
                        }
                    }
            }
            finally
            {
                ins.Document.FreezeModifyEvents.Pop();
            }
        }

        /// <summary>
        /// Creates a new label insert of the FigureLabel block at the centre of the figure's
        /// bounding box, numbered with MRECode, and adds it to the active layout. The scale is
        /// RebarElmntLabelScale times the metres-to-drawing-unit factor, rounded to 6 decimals, so
        /// the label keeps the same size in metres. For example, a setting of 0.5 with a factor of
        /// 100 gives 50.
        /// </summary>
        protected void UpdateFigureLabel()
        {
            if (Figure != null)
            {
                try
                {
                    Figure.Document.FreezeModifyEvents.Push(true);

                    vdInsert ins = new vdInsert();
                    ins.SetUnRegisterDocument(Figure.Document);
                    ins.setDocumentDefaults();
                    ins.Block = this.LabelBlock();
                    ins.InsertionPoint = new gPoint(Figure.BoundingBox.MidPoint);
                    ins.Xscale = Math.Round(ilAppSettings.AppSettings.RebarElmntLabelScale * UnitsLIB.UnitToUnitCoef(ExnAppServices.Lib.UnitAliases, 
                             "m", Figure.Document.DrngUnit(m_RebarElmnt.Proj)), 6);
                    ins.Yscale = ins.Xscale;
                    ins.Zscale = 1d;
                    ins.PenColor.ByLayer = true;
                    ins.Rotation = 0;
                    ins.Layer = Figure.Layer;

                    // Attributes must exist before AssignAttribute can set "No".
                    ins.CreateDefaultAttributes();
                    
                    // These properties link the label back to its element and its main figure.
                    ins.SetXProp("MREId", m_RebarElmnt.MREId);
                    ins.SetXProp("IsLabel", 1);
                    MsrmntXProps.SetMsrmntXProp(ins, MsrmntXPropsEnum.MainFigId, Figure.LrFigId(), null );
                    ins.AssignAttribute("No", m_RebarElmnt.MRECode);
                   
                    Figure.Document.ActiveLayOut.Entities.AddItem(ins);

                    AdjustInsertionPoint(ins);

                    ins.UpdateEx();
                }
                finally
                {
                    Figure.Document.FreezeModifyEvents.Pop();
                }
            }
        }

        /// <summary>
        /// Reuses the document's FigureLabel block and loads it from Shapes\FigureLabel.dwg under
        /// the application folder on first use.
        /// </summary>
        private vdBlock LabelBlock()
        {
            if (Figure == null)
                return null;

            string blockName = @"FigureLabel";

            vdBlock b = Figure.Document.Blocks.FindName(blockName);
            if (b == null)
                b = Figure.Document.Blocks.AddFromFile(string.Format(ilStandardLIB.ApplicationFolder + @"\Shapes\{0}.dwg", blockName), true);
            
            return b;
        }

        public virtual void CalcLength()
        {
        }

        /// <summary>
        /// Renders a preview of the element's shape into m_ShpImage as JPEG bytes. A temporary red
        /// insert is built, and the capture box is widened on every side by 5% of its height; for
        /// example, a height of 2 adds 0.1 to each side. When no image definition comes back,
        /// m_ShpImage keeps its earlier value. The image definition is marked deleted once its
        /// bytes are copied.
        /// </summary>
        protected void PrepareImage()
        {
            vdInsert insShp = REShapeUtils.GetRebarElmntFigBlock(m_RebarElmnt.Proj,
              m_RebarElmnt.MREId,
              Figure, m_RebarElmnt.MRELibShapeId, m_RebarElmnt.MRETblLibShapeId,
                    "alcTempShape_" + Guid.NewGuid().ToString(), m_RebarElmnt.MRERotation, null,
                    false, 0.0, true, false,
                    Color.Red, Color.Red,
                    null
                ) as vdInsert;
            insShp = REShapeUtils.MoveToDoc(insShp);

            string name = "img_" + Guid.NewGuid().ToString();
            double m = insShp.BoundingBox.Height * 0.05;
            Box b = new Box(new gPoint(insShp.BoundingBox.Left - m, insShp.BoundingBox.Bottom - m),
                            new gPoint(insShp.BoundingBox.Right + m, insShp.BoundingBox.Top + m));
            vdImageDef ss = insShp.Document.GetRegionImageDefinitionFromVector(null, name, b, 0, 50);
            if (ss != null)
            {
                MemoryStream s = new MemoryStream();
                ss.Image.Save(s, System.Drawing.Imaging.ImageFormat.Jpeg);
                s.Position = 0;
                m_ShpImage = s.ToArray();
                ss.Deleted = true;
            }
        }


    }
}
