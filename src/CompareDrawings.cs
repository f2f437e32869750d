using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

using VectorDraw.Geometry;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;

using ILVSLib;
using System.IO;
using System.Drawing.Imaging;

namespace ObroRel
{
    /// <summary>
    /// Compare vector drawings of two vdXrefs.
    /// Compare two images and create an image with the different pixels highlighted.
    /// </summary>
    public class CompareDrawings
    {
        /// <summary>
        /// The vdXref to the original doc - the base doc.
        /// </summary>
        private vdDocument m_OriginalDoc    = null;
        /// <summary>
        /// The vdXref to the revised doc - the updated doc.
        /// </summary>
        private vdDocument m_RevisedDoc     = null;
        /// <summary>
        /// This doc where we add all the figures and the differences.
        /// </summary>
        private vdDocument m_combinedDoc    = null;        
        /// <summary>
        /// Operation window that appears during a heavy operation (such as vdWaitFrm).
        /// </summary>
        private ilWaitFrm m_WaitFrm         = null;        
        /// <summary>
        /// Message shown in the wait form during the comparison.
        /// </summary>
        private string m_PleaseWait         = RsrcMngr.ResourceMngr.rsrcGetMessage("PleaseWait");
        /// <summary>
        /// Parameters to run the compare class.
        /// </summary>
        private DrawingsComparisonParams m_parameters = null;
        /// <summary>
        /// Stop the process (pressing on cancel on the wait frm).
        /// </summary>
        public bool StopProcess { get; set; }
        /// <summary>
        /// keep the figure that not found so we do not need to get them twice (once to check not found and next to check modified).
        /// </summary>
        private Dictionary<ulong, vdFigure> m_OriginalDocFigures = null;
        /// <summary>
        /// keep the figure that not found so we do not need to get them twice (once to check not found and next to check modified).
        /// </summary>
        private Dictionary<ulong, vdFigure> m_RevisedDocFigures = null;
        /// <summary>
        /// The name of the extended property that holds the comparison status of a figure.
        /// </summary>
        private static string propFigStatus = "Status";

        /// <summary>
        /// Create the CompareDrawings parameters
        /// </summary>
        /// <param name="originalDoc">The base document to compare.</param>
        /// <param name="revisedDoc">The new doc to compare.</param>
        /// <param name="combinedDoc">A document to insert the colored changed elements</param>
        /// <param name="createTemp">true if you want to copy the doc and avoid changes in the doc, false for referencing the doc.</param>
        /// <param name="parameters">The parameters for the compare</param>
        public CompareDrawings(vdDocument originalDoc, vdDocument revisedDoc, vdDocument combinedDoc, bool createTemp, DrawingsComparisonParams parameters)
        {
            // For each doc, if createTemp is false we use the actual doc and if true we create a temp copy for the original doc.
            m_OriginalDoc = createTemp ? m_OriginalDoc = originalDoc.DuplicateDocument() : m_OriginalDoc = originalDoc;
            // With createTemp true, the gray colouring and layer visibility set below change
            // copies, not the caller's documents.
            m_RevisedDoc = createTemp ? m_RevisedDoc = revisedDoc.DuplicateDocument() : revisedDoc;

            m_combinedDoc = combinedDoc;
            m_parameters = parameters;
            // This must follow the assignments above, because SetToGray works on both fields.
            SetToGray();
            // Set all layers to visible or not (as in the parameters).
            m_OriginalDoc.SetLayersVisibility(m_parameters.VisibleLayers, true);
            m_RevisedDoc.SetLayersVisibility(m_parameters.VisibleLayers, true);
            StopProcess = false;
        }
        /// <summary>
        /// Set all entities in the doc to Gray color.
        /// </summary>
        private void SetToGray()
        {
            m_OriginalDoc.AllEntitiesToGray(Color.Gray, Color.LightGray, true, null);
            m_RevisedDoc.AllEntitiesToGray(Color.Gray, Color.LightGray, true, null);
        }
        /// <summary>
        /// If the wait form is shown, show the message in it
        /// unless the wait form was cancelled during the process.
        /// </summary>
        /// <param name="msg">The message to show in the dialog.</param>
        /// <returns>true if dialog did not close</returns>
        private bool ShowWaitMsg(String msg)
        {
            if (m_WaitFrm != null)
            {
                // A cancelled form sets StopProcess, so the callers can tell cancellation apart
                // from a finished pass.
                if (m_WaitFrm.DialogResult == DialogResult.Cancel)
                {
                    StopProcess = true;
                    return false;
                }
                m_WaitFrm.Msg = msg;
            }
            return true;
        }

        /// <summary>
        /// Get the color to present each figure. 
        /// </summary>
        /// <param name="fig"></param>
        /// <returns>Color</returns>
        private Color GetColor(vdFigure fig)
        {
            Color clr = Color.Black;
            if (fig.GetXPropStr(propFigStatus) == "Deleted")
                clr = Color.Red;
            else if (fig.GetXPropStr(propFigStatus) == "Added")
                clr = Color.Blue;
            else if (fig.GetXPropStr(propFigStatus) == "Modified")
                clr = Color.Green;
            return clr;
        }
        /// <summary>
        /// Set the inserts components to the new color by the figure status
        /// </summary>
        /// <param name="ins">Insert that have its components explode.</param>
        /// <param name="clr">The color to set after changing the entities.</param>
        private void SetInsertColor(vdDocument doc, vdInsert ins, Color clr)
        {
            // An empty block is left as is: nothing is exploded and the insert is not marked
            // deleted.
            if (ins.Block.Entities.Count == 0)
                return;
            vdEntities ents = ins.Explode();
            foreach (vdFigure fig in ents)
            {
                vdLayer lay = fig.Layer;
                vdDimstyle dimStyle = fig is vdDimension ? ((vdDimension)fig).Style : null;
                fig.setDocumentDefaults();
                if (dimStyle != null)
                    ((vdDimension)fig).Style = dimStyle;
                fig.Layer = lay;
                doc.ActiveLayOut.Entities.AddItem(fig);
                // Nested inserts are exploded recursively, so every leaf figure gets the status
                // colour, not only the outer insert.
                if (fig is vdInsert)
                    SetInsertColor(doc, (vdInsert)fig, clr);
                else
                    fig.PenColor = new vdColor(clr);
            }
            ins.Deleted = true;
        }
        /// <summary>
        /// Set the figures to their color/colors.
        /// </summary>
        /// <param name="doc"></param>
        private void SetColor(vdDocument doc)
        {
            // SetColor expects the first entity of the active layout to be an insert whose block
            // holds the drawing. Its exploded copies are added to the layout and coloured there,
            // so the block's own entities keep their gray and their comparison status.
            vdInsert insert = doc.ActiveLayOut.Entities[0] as vdInsert; // The doc insert.
            vdEntities insertEnts = insert.Explode();                      // This explode prevents from changing color of the actual block.
            foreach (vdFigure fig in insertEnts)
            {
                // If we do not handle this here and we add the figure to the layout all the figures get default.
                vdLayer lay = fig.Layer;
                vdDimstyle dimStyle = fig is vdDimension ? ((vdDimension)fig).Style : null;
                fig.setDocumentDefaults();
                if (dimStyle != null)
                    ((vdDimension)fig).Style = dimStyle;
                fig.Layer = lay;
                doc.ActiveLayOut.Entities.AddItem(fig);

                // Black means the figure has no comparison status, so it keeps the gray set in the
                // constructor.
                Color clr = GetColor(fig);
                if (clr == Color.Black)
                    continue;
                if (fig is vdInsert)
                    SetInsertColor(doc, (vdInsert)fig, clr);
                else
                    fig.PenColor = new vdColor(clr);
            }
            // The source insert is marked deleted so that only the exploded, coloured copies are
            // drawn and later copied into the combined document.
            insert.Deleted = true;
            doc.CommandAction.RegenAll();
        }
        /// <summary>
        /// Check which figures are not in the other doc.
        /// </summary>
        /// <param name="notFoundInOriginal">false - check added to original drawing, true - check deleted from original drawing</param>
        /// <returns>Number of figures that add/delete a figure</returns>
        private int GetFiguresNotFound(bool notFoundInOriginal)
        {
            int result = 0;
            // Figures are matched only by HandleId. With true, revised figures missing from the
            // original are marked Added; with false, original figures missing from the revised doc
            // are marked Deleted.
            Dictionary<ulong, vdFigure> firstDocFigs = notFoundInOriginal ? m_RevisedDocFigures : m_OriginalDocFigures;
            Dictionary<ulong, vdFigure> secondDocFigs = notFoundInOriginal ? m_OriginalDocFigures : m_RevisedDocFigures;
            string figStatus = (notFoundInOriginal ? "Added" : "Deleted");
            foreach (var item in firstDocFigs)
            {
                if (!ShowWaitMsg(m_PleaseWait))
                    return 0; // if we want to continue we need to add no modification so the colored drawing will have no differencies
                if (!secondDocFigs.ContainsKey(item.Key))
                {
                    item.Value.SetXProp(propFigStatus, figStatus);
                    result++;
                }
            }
            return result;
        }
        private int GetFigsModified()
        {
            exnExtensions.ClearCheckedBlocks();
            int numModified = 0;
            foreach (var item in m_RevisedDocFigures)
            {
                // Revised figures already marked Added are skipped; only figures whose handle
                // exists in both documents get here.
                if (exnExtensions.GetXPropStr(item.Value, propFigStatus) != "") // if we know figure status already it was compared in the not found functions.
                    continue;
                if (!ShowWaitMsg(m_PleaseWait))
                    return 0;
                vdFigure compFig = null;
                if (m_OriginalDocFigures.TryGetValue(item.Key, out compFig))
                {
                    // Only figures with the same handle and the same type, whose original is not
                    // deleted, are compared. A type change under the same handle is not counted as
                    // modified.
                    if ((compFig != null) && (!compFig.Deleted) && (item.Value.GetType().Name == compFig.GetType().Name) &&
                        (!exnExtensions.FigIsSame(item.Value, compFig, m_parameters.VectorComparisonSensitivity)))
                    {
                        numModified++;
	                    item.Value.SetXProp(propFigStatus, "Modified");
	                }
	            }
            }
            return numModified;
        }
        /// <summary>
        /// Check the differences between the drawings.
        /// </summary>
        /// <returns>0, cbData: true - the drawings are the same.</returns>
        private int cbCompareVectorDrawings(ilWaitFrm Sender, ref object cbData)
        {
            try
            {
                if (Sender != null)
                {
                    m_WaitFrm = Sender;
                    m_WaitFrm.ButtonCancel.Visible = true;
                }
                ShowWaitMsg(m_PleaseWait);
                m_OriginalDocFigures = GetDocFigures(m_OriginalDoc.ActionLayout.Entities[0] as vdInsert);
                m_RevisedDocFigures = GetDocFigures(m_RevisedDoc.ActionLayout.Entities[0] as vdInsert);
                // Each stage returns 0 when cancelled, which would read as "no differences", so
                // StopProcess is checked after every stage before the result is used.
                bool docsAreDif = (GetFiguresNotFound(false) > 0);
                if (StopProcess)
                    return 0;
                docsAreDif |= (GetFiguresNotFound(true) > 0);
                if (StopProcess)
                    return 0;
                docsAreDif |= (GetFigsModified() > 0);
                if (StopProcess)
                    return 0;
                // The combined document is optional. Without it, only the same/different result is
                // produced and the source documents are not recoloured.
                if (m_combinedDoc != null)
                {
                    // The combined document is cleared first so results from an earlier comparison
                    // do not pile up under the new ones.
                    m_combinedDoc.ClearAll(); // we must clear the doc first, aat least we don't crush...
                    SetColor(m_OriginalDoc);
                    SetColor(m_RevisedDoc);
                    m_combinedDoc.CopyDocument(m_OriginalDoc, false); // set the original changed figures.
                    m_combinedDoc.CopyDocument(m_RevisedDoc, false);  // set the revised changed figures.
                }
                cbData = !docsAreDif; // set the comparison result.
            }
            finally
            {
                // The wait form is forgotten only when it came from Sender, so later ShowWaitMsg
                // calls do not touch a closed form.
                if (Sender != null)
                    m_WaitFrm = null;
            }
            return 0; 
        }

        /// <summary>
        /// Compare two vector drawings.
        /// get each one of them to an array of figures and compare the entities. 
        /// when entity not found in the other drawing we color it and build an image of combined colors. the red represents deleted entity, green represents a modified entity and blue represents an added entity.
        /// </summary>
        public bool CompareVectorDrawings()
        {
            object compResult = null; // true if the drawings are the same.
            // Any ShowProgress result other than 1 is reported as "not the same".
            if (ilWaitFrm.ShowProgress(cbCompareVectorDrawings, ref compResult, null) != 1)
                return false;
            return (bool)compResult;
        }

        int ColorsDif(int val1, int val2)
        {
            return Math.Abs(val1 - val2);
        }
        bool IsSameColor(Color clr1, Color clr2, int imageComparisonSensitivity)
        {
            // Every channel, alpha included, must be within the sensitivity. With sensitivity 10,
            // (255,200,0) and (250,209,5) count as the same, but a green of 211 differs by 11 and
            // does not.
            return ColorsDif(clr1.A, clr2.A) <= imageComparisonSensitivity &&
                   ColorsDif(clr1.R, clr2.R) <= imageComparisonSensitivity &&
                   ColorsDif(clr1.G, clr2.G) <= imageComparisonSensitivity &&
                   ColorsDif(clr1.B, clr2.B) <= imageComparisonSensitivity;
        }
        /// <summary>
        /// Compare two images pixel by pixel. add to img marked pixels that not the same.
        /// </summary>
        /// <param name="img1">A image to compare.</param>
        /// <param name="img2">A image to compare.</param>
        /// <param name="img">The image to add in (img1 before changes and img2 after changes).</param>
        /// <returns>The return value tells whether img1 and img2 are the same or not.</returns>
        bool CompareImages(Bitmap img1, Bitmap img2, int imageComparisonSensitivity, ref Bitmap img)
        {
            int identicalPixels = 0;
            int difPixels = 0;
            img = null;
            int pixelCount = 0;
            // On a size mismatch img stays null and the method returns false after the message.
            if ((img1.Width == img2.Width) && (img1.Height == img2.Height))
            {
                img = new Bitmap(img1);
                for (int i = 0; i < img1.Width; i++)
                {
                    for (int j = 0; j < img1.Height; j++)
                    {
                        pixelCount++;
                        // The cancel check runs every 1000 pixels, not per pixel, because
                        // ShowWaitMsg is called inside the GetPixel loop. On cancel, img holds a
                        // partly marked copy.
                        if (pixelCount % 1000 == 0 && !ShowWaitMsg(m_PleaseWait))
                            return false;
                        if (!IsSameColor(img1.GetPixel(i, j), img2.GetPixel(i, j), imageComparisonSensitivity))
                        {
                            Color clr = img2.GetPixel(i, j);
                            // A differing pixel that is white in the revised image marks something
                            // removed and is shown red. Any other colour marks something present
                            // in the revised image and is shown blue. White matches the background
                            // used when rendering.
                            if ((clr.R == 255) && (clr.G == 255) && (clr.B == 255))
                                img.SetPixel(i, j, Color.Red);
                            else
                                img.SetPixel(i, j, Color.Blue);
                            difPixels++;
                        }
                        else
                        {
                            identicalPixels++;
                        }
                    }
                }
                return difPixels == 0;
            }
            MessageBox.Show("can not compare this images - different sizes");
            return false;
        }
        /// <summary>
        /// The callback for the CompareImages function
        /// </summary>
        /// <returns>0, cbData: true - the images are the same.</returns>
        private int cbCompareImages(ilWaitFrm Sender, ref object cbData)
        {
            try
            {
                m_WaitFrm = Sender;
                m_WaitFrm.ButtonCancel.Visible = true;
                ShowWaitMsg(m_PleaseWait);
                bool imagesAreTheSame;
                Bitmap comparisonImg = null;
                Box viewBox1 = m_OriginalDoc.ActiveLayOut.Entities.GetBoundingBox(false, false);
                Box viewBox2 = m_RevisedDoc.ActiveLayOut.Entities.GetBoundingBox(false, false);
                // The union of both bounding boxes is rendered for both documents, so both bitmaps
                // cover the same area at the same fixed height. CompareImages refuses bitmaps of
                // different sizes.
                Box combinedBox = new Box(new gPoint(Math.Min(viewBox1.Left, viewBox2.Left), Math.Min(viewBox1.Bottom, viewBox2.Bottom)),
                                          new gPoint(Math.Max(viewBox1.Right, viewBox2.Right), Math.Max(viewBox1.Top, viewBox2.Top)));
                Bitmap memoryImg = m_OriginalDoc.GetBMPOfRect(combinedBox, m_parameters.ImageFixedHeight, Color.White, 0);
                Bitmap nonEraseMemoryImg = m_RevisedDoc.GetBMPOfRect(combinedBox, m_parameters.ImageFixedHeight, Color.White, 0);
                imagesAreTheSame = CompareImages(memoryImg, nonEraseMemoryImg, m_parameters.ImageComparisonSensitivity, ref comparisonImg);
                if (StopProcess)
                    return 0;
                // The comparison bitmap is stored as BMP bytes in an image definition of the
                // combined document.
                MemoryStream stream = new MemoryStream();
                comparisonImg.Save(stream, ImageFormat.Bmp);
                byte[] bytes = stream.ToArray();
                stream.Dispose();
                comparisonImg.Dispose();
                vdImageDef imgDef = m_combinedDoc.Images.Add("ImageComp");
                imgDef.InternalSetBytes(new ByteArray(bytes));

                imgDef.InterpolationMode = exnExtensions.InterpolationMode;
                // The image is placed at the lower-left corner of the rendered area with that
                // area's width, so it lines up with the drawing coordinates.
                vdImage imgFig = new vdImage(m_combinedDoc, imgDef, new gPoint(combinedBox.Left, combinedBox.Bottom, 0), combinedBox.Width, 0);
                m_combinedDoc.ActiveLayOut.Entities.AddItem(imgFig);
                cbData = imagesAreTheSame;
            }
            finally
            {
                m_WaitFrm = null;
            }
            return 0; 
        }
        /// <summary>
        /// Compare two images pixel by pixel. 
        /// the result image is saved in the combined doc.
        /// </summary>
        public bool CompareImages()
        {
            object compResult = null; // true if the images are the same.
            if (ilWaitFrm.ShowProgress(cbCompareImages, ref compResult, null) != 1)
                return false;
            return (bool)compResult;
        }

        private Dictionary<ulong, vdFigure> GetDocFigures(vdInsert ins)
        {
            var docFigs = new Dictionary<ulong, vdFigure>();
            foreach (vdFigure fig in ins.Block.Entities)
                docFigs.Add(fig.HandleId, fig);
            return docFigs;
        }
    }
}
