/*
 * Extension methods on the VectorDraw document that render a box of a drawing to a bitmap or to an
 * embedded JPEG image definition, cut a rectangular region out of a drawing, find layers, blocks
 * and figures by an extended-property value, and save or load file formats through document
 * events. Save and external-reference loading attach static handlers to document events inside
 * try/finally, so the handlers are detached again even when the call throws. Those handlers choose
 * a branch by file extension, and DWG work runs only when the license feature check passes.
 * Several methods change shared document state for a while (palette background, entity visibility,
 * render color palette, undo enablement, layer lock and freeze). Many failures come back as a null
 * or false result rather than an exception.
 */
using DevExpress.XtraEditors;
using ILVSLib;
using Licensing;
using PdfToVector;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Security;
using System.Windows.Forms;
using VectorDraw.Geometry;
using VectorDraw.Professional.Constants;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Render;
using VectorDraw.Render.GDIDraw;
using Exception = System.Exception;
using File = System.IO.File;
using Rectangle = System.Drawing.Rectangle;
namespace ObroRel
{
	public static partial class exnExtensions
	{
		/// <summary>
		/// Renders the world-space box into a 24-bit bitmap exactly FixedHeight pixels tall, with a
		/// width that follows the padded box's aspect ratio. Any exception is swallowed, so the
		/// result is then null. The palette background is switched to BackgroundColor only for the
		/// render and is put back in finally.
		/// </summary>
		public static Bitmap GetBMPOfRect(this vdDocument dc, Box bxSource, int FixedHeight, Color BackgroundColor, double marginInPixels)
		{
			Bitmap result = null;
			Color background = dc.Palette.Background;
			try
			{
				if (background != BackgroundColor)
				{
					dc.Palette.Background = BackgroundColor;
				}
				// The box is rebuilt from the corners of bxSource so that AddWidth and TransformBy
				// below work on a copy and leave the caller's box unchanged.
				Box box = new Box(new gPoint(bxSource.Left, bxSource.Bottom), new gPoint(bxSource.Right, bxSource.Top));
				// For a 100 by 10 box the argument is (25 - 10) / 2 = 7.5. For a square, or any
				// box whose short side is already at least a quarter of the long side, it is 0.
				box.AddWidth(Math.Max(0, Math.Max(box.Width, box.Height) / 4 - Math.Min(box.Width, box.Height)) / 2);	// a flat (or thin) box padded to a side of a quarter of the other
				// World units per output pixel, measured on the height after the thin-box padding,
				// so the pixel margin can be turned into world units. For example, a height of 50
				// and FixedHeight 200 give 0.25, and an 8-pixel margin adds 2 units.
				double num = box.Height / (double)FixedHeight;
				box.AddWidth(num * marginInPixels);
				// Keeps the aspect ratio. A padded box of 120 by 60 with FixedHeight 200 gives a
				// width of 400 pixels.
				int num2 = (int)Math.Round((double)FixedHeight * box.Width / box.Height);
				// A very narrow box can round to a width of 0, which Bitmap rejects, so the width
				// is clamped to 1.
				num2 = ((num2 == 0) ? 1 : num2);
				result = new Bitmap(num2, FixedHeight, PixelFormat.Format24bppRgb);
				Graphics graphics = Graphics.FromImage(result);
				// The area is passed to RenderToGraphics in view coordinates, so the world box is
				// transformed by the document's world-to-view matrix first.
				box.TransformBy(dc.World2ViewMatrix);
				dc.Model.RenderToGraphics(graphics, box, result.Width, result.Height);
				graphics.Dispose();
			}
			catch
			{
			}
			finally
			{
				// The background is restored only when it was changed, matching the earlier test,
				// even if rendering threw.
				if (background != BackgroundColor)
				{
					dc.Palette.Background = background;
				}
			}
			return result;
		}
		/// <summary>
		/// Turns off highlight and grips on each figure of the selection, then empties the
		/// selection and refreshes the active layout's control. A null selection does nothing. An
		/// empty selection, or a null doc, skips the emptying and the refresh.
		/// </summary>
		public static void ClearAllGrips(this vdDocument doc, vdSelection GripSelection)
		{
			if (GripSelection == null)
			{
			}
			else
			{
				foreach (vdFigure vdFigure in GripSelection)
				{
					exnExtensions.SetHighlight(vdFigure, false, false);
					vdFigure.ShowGrips = false;
				}
				if (GripSelection.Count > 0 && doc != null)
				{
					exnExtensions.RemoveAllElements(GripSelection);
					doc.ActiveLayOut.RefreshGraphicsControl(doc.ActiveLayOut.ActiveActionRender.control);
				}
			}
		}
		public static void ClearSelection(this vdDocument doc)
		{
			// Fetches the document's grip collection, with the flag passed as false, and clears it
			// through ClearAllGrips.
			exnExtensions.ClearAllGrips(doc, exnExtensions.GetGripsCollection(doc, false));
		}
		/// <summary>
		/// Measures a string by building a temporary vdText that is attached to doc but not added
		/// to any entity list. It then reads the width or height of that text's bounding box. An
		/// empty string returns 0 without building a text.
		/// </summary>
		public static double GetTextMeasurement(this vdDocument doc, string str, string stylename, double height, bool GetWidth)
		{
			double result;
			if (str == string.Empty)
			{
				result = 0.0;
			}
			else
			{
				vdText vdText = new vdText();
				((vdBaseObject)vdText).SetUnRegisterDocument(doc);
				vdText.setDocumentDefaults();
				// An unknown style name keeps the style that setDocumentDefaults assigned.
				if (doc.TextStyles.FindName(stylename) != null)
				{
					vdText.Style = doc.TextStyles.FindName(stylename);
				}
				vdText.TextString = str;
				vdText.Height = height;
				// Update is called before BoundingBox is read, so the measurement reflects the
				// string, style and height just set.
				vdText.Update();
				result = (GetWidth ? vdText.BoundingBox.Width : vdText.BoundingBox.Height);
			}
			return result;
		}
		/// <summary>
		/// Linear scan returning the first layer that is not deleted and whose XPropValStr value
		/// matches by ilLIB.IsEqual. It returns null for a null doc or when nothing matches.
		/// </summary>
		public static vdLayer GetLayerOnXProp(this vdDocument doc, string XPropName, string XPropValue)
		{
			vdLayer result;
			if (doc == null)
			{
				result = null;
			}
			else
			{
				foreach (vdLayer vdLayer in doc.Layers)
				{
					if (!vdLayer.Deleted && ilLIB.IsEqual(XPropValue, exnExtensions.XPropValStr(vdLayer, XPropName)))
					{
						result = vdLayer;
						return result;
					}
				}
				result = null;
			}
			return result;
		}
		/// <summary>
		/// Same first-match scan as GetLayerOnXProp, but over the document's blocks.
		/// </summary>
		public static vdBlock GetBlockOnXProp(this vdDocument doc, string XPropName, string XPropValue)
		{
			vdBlock result;
			if (doc == null)
			{
				result = null;
			}
			else
			{
				foreach (vdBlock vdBlock in doc.Blocks)
				{
					if (!vdBlock.Deleted && ilLIB.IsEqual(XPropValue, exnExtensions.XPropValStr(vdBlock, XPropName)))
					{
						result = vdBlock;
						return result;
					}
				}
				result = null;
			}
			return result;
		}
		/// <summary>
		/// Scans every primary returned by GetPrimaries(true) and compares GetXPropStr rather than
		/// XPropValStr. Unlike the layer and block lookups, it has no null-document check.
		/// </summary>
		public static vdPrimary GetOnXProp(this vdDocument doc, string XPropName, string XPropValue)
		{
			vdPrimariesList primaries = doc.GetPrimaries(true);
			foreach (vdPrimary current in primaries)
			{
				if (!current.Deleted && ilLIB.IsEqual(XPropValue, exnExtensions.GetXPropStr(current, XPropName)))
				{
					return current;
				}
			}
			return null;
		}
		/// <summary>
		/// Searches only the active layout's entities. The type test is exact runtime-type
		/// equality, so a subclass of type does not match.
		/// </summary>
		public static vdFigure GetOnXpropAndType(this vdDocument doc, string XPropName, string XPropValue, Type type)
		{
			vdFigure result;
			foreach (vdFigure vdFigure in doc.ActiveLayOut.Entities)
			{
				if (!vdFigure.Deleted && ilLIB.IsEqual(XPropValue, exnExtensions.GetXPropStr(vdFigure, XPropName)) && type == vdFigure.GetType())
				{
					result = vdFigure;
					return result;
				}
			}
			result = null;
			return result;
		}
		/// <summary>
		/// Works only for raster sheets. It returns null when the source drawing is vector, when
		/// its main insert is missing, when that insert's block does not hold exactly one entity,
		/// or when that entity is not a vdImage. Otherwise the image is cloned into doc, placed on
		/// layer 0, added to the active layout and trimmed to ClipRenderingArea.
		/// </summary>
		public static vdImage GetRegionImageFromImage(this vdDocument doc, vdDocument SourceDoc, string imgName, Box ClipRenderingArea)
		{
			vdImage result;
			if (exnExtensions.DrngOfSheetIsVector(SourceDoc))
			{
				result = null;
			}
			else
			{
				vdInsert vdInsert = exnExtensions.MainDrawing(SourceDoc);
				if (vdInsert == null || vdInsert.Block.Entities.Count != 1)
				{
					result = null;
				}
				else
				{
					vdImage vdImage = vdInsert.Block.Entities[0] as vdImage;
					if (vdImage == null)
					{
						result = null;
					}
					else
					{
						vdImage vdImage2 = ((vdPrimary)vdImage).Clone(doc) as vdImage;
						vdImage2.setDocumentDefaults();
						((vdFigure)vdImage2).Layer = doc.Layers[0];
						doc.ActiveLayOut.Entities.AddItem(vdImage2);
						// The rectangle is a helper attached to doc but never added to it. It
						// serves only as the trim boundary and is marked deleted afterwards.
						vdRect vdRect = new vdRect();
						((vdBaseObject)vdRect).SetUnRegisterDocument(doc);
						vdRect.setDocumentDefaults();
						vdRect.InsertionPoint = new gPoint(ClipRenderingArea.Left, ClipRenderingArea.Bottom);
						vdRect.Width = ClipRenderingArea.Width;
						vdRect.Height = ClipRenderingArea.Height;
						exnExtensions.Trim2(vdImage2, vdRect, true);
						vdRect.Deleted = true;
						result = vdImage2;
					}
				}
			}
			return result;
		}
		/// <summary>
		/// Renders the region into an image definition 1024 pixels wide, with the height following
		/// the aspect ratio. It wraps the definition in a new block named blkName, holding one
		/// image at the box's lower-left corner. It returns null when no definition could be made.
		/// </summary>
		public static vdBlock GetRegionImageFromVector(this vdDocument doc, vdEntities ents, string blkName, Box bx)
		{
			vdImageDef regionImageDefinitionFromVector = doc.GetRegionImageDefinitionFromVector(ents, blkName, bx, 1024, -1);
			vdBlock result;
			if (regionImageDefinitionFromVector == null)
			{
				result = null;
			}
			else
			{
				double num = 1.0;
				// Width and height scale factors from pixels to world units. The smaller one is
				// used, so the image fits inside bx on both axes.
				double num2 = (double)bx.Width / (double)regionImageDefinitionFromVector.Width;
				double num3 = (double)bx.Height / (double)regionImageDefinitionFromVector.Height;
				double num4 = Math.Min(num2, num3);
				// Image width in world units, passed to the vdImage constructor. For a 200 by 100
				// box and a 1024 by 512 definition, both factors are about 0.195, which gives 200.
				num = (double)regionImageDefinitionFromVector.Width * num4;
				vdBlock vdBlock = doc.Blocks.Add(blkName);
				vdImage vdImage = new vdImage(doc, regionImageDefinitionFromVector, new gPoint(bx.Left, bx.Bottom, 0.0), num, 0.0);
				vdImage.Display = (VdConstImg.ImgDisplayRotate0 | VdConstImg.ImgDisplayMirrorY);
				vdBlock.Entities.AddItem(vdImage);
				// The origin is moved to the block's lower-left corner, so an insert of this block
				// puts that corner at its insertion point.
				vdBlock.Origin = new gPoint(vdBlock.BoundingBox().Left, vdBlock.BoundingBox().Bottom, 0.0);
				result = vdBlock;
			}
			return result;
		}
		/// <summary>
		/// Hides entsToHide and renders bx of their document (or of doc when there are none) in
		/// black and white on a white background. It encodes the result as JPEG and stores the
		/// bytes in a new image definition named imgName in doc.Images. Any exception gives null.
		/// In finally, every figure in entsToHide is set Visible, whatever its visibility was
		/// before.
		/// </summary>
		public static vdImageDef GetRegionImageDefinitionFromVector(this vdDocument doc, vdEntities entsToHide, string imgName, Box bx, int imgWidth = 1024, int imgHeight = -1)
		{
			vdImageDef result;
			try
			{
				if (entsToHide != null)
				{
					foreach (vdFigure vdFigure in entsToHide)
					{
						vdFigure.visibility = vdFigure.VisibilityEnum.Invisible;
					}
				}
				// The rendered document can differ from doc, which only receives the image
				// definition.
				vdDocument activeDocument = (entsToHide != null) ? entsToHide.Document : doc;
				activeDocument.Palette.Background = Color.White;
				Box box = new Box(bx);
				box.TransformBy(activeDocument.World2ViewMatrix);
				// The aspect ratio is taken from the box after transformation to view coordinates.
				double num = box.Width / box.Height;
				int num2 = 0;
				int num3 = 0;
				// A positive imgHeight fixes the height and derives the width. Otherwise imgWidth
				// is fixed, so a view box of 300 by 150 with the default 1024 gives a height of
				// 512.
				if (imgHeight > 0)
				{
					num3 = imgHeight;
					num2 = (int)((double)num3 * num);
				}
				else
				{
					num2 = imgWidth;
					num3 = (int)((double)num2 / num);
				}
				// A box so thin that one side truncates to 0 pixels yields null instead of a
				// bitmap.
				if (num3 == 0 || num2 == 0)
				{
					result = null;
				}
				else
				{
					// Each side is at least 2 pixels.
					num3 = Math.Max(2, num3);
					num2 = Math.Max(2, num2);
					Bitmap bitmap = new Bitmap(num2, num3, PixelFormat.Format24bppRgb);
					Graphics graphics = Graphics.FromImage(bitmap);
					// The render color palette is saved, forced to black and white for this one
					// render, then set back.
					vdRender.ColorDisplay colorPalette = activeDocument.ActiveLayOut.Render.ColorPalette;
					activeDocument.ActiveLayOut.Render.ColorPalette = vdRender.ColorDisplay.BlackAndWhite;
					activeDocument.ActiveLayOut.RenderToGraphics(graphics, box, bitmap.Width, bitmap.Height);
					activeDocument.ActiveLayOut.Render.ColorPalette = colorPalette;
					graphics.Dispose();
					MemoryStream memoryStream = new MemoryStream();
					bitmap.Save(memoryStream, ImageFormat.Jpeg);
					byte[] buffer = memoryStream.ToArray();
					memoryStream.Dispose();
					bitmap.Dispose();
					string name = imgName;
					vdImageDef vdImageDef = doc.Images.Add(name);
					vdImageDef.InternalSetBytes(new ByteArray(buffer));
					// The interpolation mode comes from a static field shared by this class.
					vdImageDef.InterpolationMode = exnExtensions.InterpolationMode;
					result = vdImageDef;
				}
			}
			catch
			{
				result = null;
			}
			finally
			{
				if (entsToHide != null)
				{
					foreach (vdFigure vdFigure in entsToHide)
					{
						vdFigure.visibility = vdFigure.VisibilityEnum.Visible;
					}
				}
			}
			return result;
		}
		/// <summary>
		/// Cuts bx out of SourceDoc. It trims the entities chosen by SelectEntitiesToTrim in the
		/// document returned by DuplicateDocument, so the trimming is applied to that returned
		/// document rather than to SourceDoc. ClearEraseItems runs last, after the helper rectangle
		/// is marked deleted.
		/// </summary>
		public static vdDocument GetRegion(this vdDocument SourceDoc, Box bx)
		{
			vdDocument vdDocument = exnExtensions.DuplicateDocument(SourceDoc);
			vdRect vdRect = new vdRect();
			((vdBaseObject)vdRect).SetUnRegisterDocument(vdDocument);
			vdRect.setDocumentDefaults();
			vdRect.InsertionPoint = new gPoint(bx.Left, bx.Bottom);
			vdRect.Width = bx.Width;
			vdRect.Height = bx.Height;
			exnExtensions.TrimEntities(exnExtensions.SelectEntitiesToTrim(vdDocument, bx), vdRect);
			vdRect.Deleted = true;
			vdDocument.ClearEraseItems();
			return vdDocument;
		}
		/// <summary>
		/// Saves with a wait cursor while the extra format handlers are attached. The finally block
		/// restores the cursor and detaches the handlers, so repeated saves do not pile up
		/// subscriptions.
		/// </summary>
		public static void SaveAsEx(this vdDocument doc, string filename)
		{
			Cursor current = Cursor.Current;
			try
			{
				Cursor.Current = Cursors.WaitCursor;
				doc.GenericError += new vdDocument.GenericErrorEventHandler(exnExtensions.aDoc_GenericError);
				doc.OnSaveUnknownFileName += new vdDocument.SaveUnknownFileName(exnExtensions.doc_OnSaveUnknownFileName);
				doc.OnGetSaveFileFilterFormat += new vdDocument.GetSaveFileFilterFormatEventHandler(exnExtensions.doc_OnGetSaveFileFilterFormat);
				doc.SaveAs(filename);
			}
			finally
			{
				Cursor.Current = current;
				doc.GenericError -= new vdDocument.GenericErrorEventHandler(exnExtensions.aDoc_GenericError);
				doc.OnSaveUnknownFileName -= new vdDocument.SaveUnknownFileName(exnExtensions.doc_OnSaveUnknownFileName);
				doc.OnGetSaveFileFilterFormat -= new vdDocument.GetSaveFileFilterFormatEventHandler(exnExtensions.doc_OnGetSaveFileFilterFormat);
			}
		}
		/// <summary>
		/// The filter string is split at the first "||" into the visible list and a trailing part.
		/// Entries are appended as "Description|pattern|" pairs. DWG and DWF are listed only with
		/// the dwg license, and VDCL and VDML only in DevMode. "?WMF", "?EMF" and "?DWF" are always
		/// appended to the trailing part.
		/// </summary>
		private static void doc_OnGetSaveFileFilterFormat(ref string saveFilter)
		{
			string[] array = saveFilter.Split(new string[]
			{
				"||"
			}, 2, StringSplitOptions.None);
			// A trailing "|" lets new pairs join on. With no "||" in the input, the trailing part
			// starts empty.
			string text = array[0] + "|";
			string text2 = "";
			if (array.Length > 1)
			{
				text2 = array[1];
			}
			if (LicenseController.FeatureSupported(LicenseController.dwg))
			{
				text += "DWG (*.dwg)|*.dwg|";
			}
			text += "DXF (*.dxf)|*.dxf|";
			text += "WMF (*.wmf)|*.wmf|";
			text2 += "?WMF";
			text += "EMF (*.emf)|*.emf|";
			text2 += "?EMF";
			if (LicenseController.FeatureSupported(LicenseController.dwg))
			{
				text += "DWF (*.dwf)|*.dwf|";
			}
			text2 += "?DWF";
			if (ilLIB.DevMode)
			{
				text += "VDCL (*.vdcl)|*.vdcl|";
				text += "VDML (*.vdml)|*.vdml|";
			}
			// Recombined with "|", so for example "A (*.a)|*.a||X" becomes "A (*.a)|*.a|DXF
			// (*.dxf)|*.dxf|...||X?WMF?EMF?DWF".
			saveFilter = text + "|" + text2;
		}
		[SecuritySafeCritical]
		private static void doc_OnSaveUnknownFileName(object sender, string fileName, out bool success)
		{
			vdDocument vdDocument = sender as vdDocument;
			success = false;
			if (fileName.EndsWith(".dwg", StringComparison.OrdinalIgnoreCase) && LicenseController.FeatureSupported(LicenseController.dwg))
			{
				success = vdxFcnv.ConversionUtilities.SaveDwg(vdDocument, fileName);
				if (!success)
				{
					// The message includes the text last stored in the shared m_OpeningDwgError
					// field.
					XtraMessageBox.Show(string.Format("Problem saving in dwg ({0})", exnExtensions.m_OpeningDwgError));
				}
			}
			else if (fileName.EndsWith(".dxf", StringComparison.OrdinalIgnoreCase))
			{
				new vdDXF.vdDXFSAVE().SaveDXF(vdDocument, fileName);
			}
			else if (fileName.EndsWith(".dwf", StringComparison.CurrentCultureIgnoreCase))
			{
				// Without the dwg license a .dwf name is not written and success stays false.
				if (LicenseController.FeatureSupported(LicenseController.dwg))
				{
					vdDocument.MeterProgress.start("Converting Drawing File...", 100L);
					success = vdxFcnv.ConversionUtilities.ExportSVG_DWF(fileName, vdDocument, null);
					vdDocument.MeterProgress.stop();
				}
			}
			else if (fileName.EndsWith(".emf", StringComparison.CurrentCultureIgnoreCase) || fileName.EndsWith(".wmf", StringComparison.CurrentCultureIgnoreCase))
			{
				// Builds a temporary selection of the visible entities of ActionLayout, sized to
				// their bounding box, and draws it into an EMF+ dual metafile at fileName.
				vdEntities vdEntities = vdDocument.ActionLayout.Entities;
				vdSelection vdSelection = new vdSelection();
				((vdBaseObject)vdSelection).SetUnRegisterDocument(vdDocument);
				// The pushed lock-layer method covers only the AddRange call and is popped right
				// after it.
				vdDocument.LockLayerMethodStack.Push(vdDocument.LockLayerMethodEnum.DisableAll);
				vdSelection.AddRange(vdEntities, vdSelection.AddItemCheck.RemoveInVisibleEntities);
				vdDocument.LockLayerMethodStack.Pop();
				int imageSaveSize = vdDocument.ImageSaveSize;
				Box boundingBox = vdSelection.GetBoundingBox();
				// The bounding box is put into the active render's current view coordinates. For a
				// perspective view that is not 2D wireframe, it is replaced by a box centred on
				// the origin and sized to the perspective view.
				boundingBox.TransformBy(vdDocument.ActiveRender.CurrentMatrix);
				if (vdDocument.ActiveLayOut.Render.PerspectiveMod == vdRender.VdConstPerspectiveMod.PerspectON && !vdDocument.ActiveLayOut.Render.IsWire2d)
				{
					boundingBox = new Box(new gPoint(vdDocument.ActiveLayOut.Render.PerspectiveViewWidth * 0.5, vdDocument.ActiveLayOut.Render.PerspectiveViewHeight * 0.5, 0.0) * -1.0, new gPoint(vdDocument.ActiveLayOut.Render.PerspectiveViewWidth * 0.5, vdDocument.ActiveLayOut.Render.PerspectiveViewHeight * 0.5, 0.0));
				}
				int num = vdDocument.ImageSaveSize;
				// The height stays ImageSaveSize and the width follows the aspect ratio. Size 1000
				// with a 300 by 100 box gives 3000 by 1000. A zero-height box keeps a square
				// frame.
				if (boundingBox.Height > 0.0)
				{
					num = (int)((double)imageSaveSize * (boundingBox.Width / boundingBox.Height));
				}
				Rectangle frameRect = new Rectangle(0, 0, num, imageSaveSize);
				MetafileFrameUnit pixel = MetafileFrameUnit.Pixel;
				// A display device context serves as the reference for the metafile. It is
				// released only after the metafile is disposed.
				IntPtr intPtr = GDI.IntCreateDC("DISPLAY", "", "", IntPtr.Zero);
				Metafile metafile = new Metafile(fileName, intPtr, frameRect, pixel, EmfType.EmfPlusDual, "FromVectorDraw6");
				Color bkColor = vdDocument.ActiveRender.BkColor;
				Size size = new Size(num, imageSaveSize);
				Graphics graphics = Graphics.FromImage(metafile);
				graphics.PageUnit = GraphicsUnit.Pixel;
				vdSelection.RenderToGraphics(graphics, null, bkColor, vdDocument.ActiveRender, size, boundingBox);
				graphics.Dispose();
				// The temporary selection is emptied before the metafile is closed.
				exnExtensions.RemoveAllElements(vdSelection);
				metafile.Dispose();
				GDI.DeleteDC(intPtr);
				success = true;
			}
		}
		/// <summary>
		/// Adds, for each attribute definition in ents, a vdText matching its properties to the
		/// active layout of the definition's document. The definitions themselves are left in
		/// place.
		/// </summary>
		public static void ConvertAttributes(vdEntities ents)
		{
			// Definitions are collected first, so adding texts to the active layout cannot change
			// ents during enumeration when ents is that collection.
			List<vdAttribDef> list = new List<vdAttribDef>();
			foreach (vdFigure current in ents)
			{
				if (current is vdAttribDef)
				{
					list.Add(current as vdAttribDef);
				}
			}
			foreach (vdAttribDef vdAttribDef in list)
			{
				vdText vdText = new vdText();
				((vdBaseObject)vdText).SetUnRegisterDocument(((vdBaseObject)vdAttribDef).Document);
				vdText.setDocumentDefaults();
				((vdPrimary)vdText).MatchProperties(vdAttribDef, ((vdBaseObject)vdAttribDef).Document);
				((vdBaseObject)vdAttribDef).Document.ActiveLayOut.Entities.Add(vdText);
			}
		}
		/// <summary>
		/// Returns null when the file does not exist. Otherwise it adds a block named XrefName that
		/// points at XrefFilename and prepares images. The load handlers stay attached until
		/// finally, so DWG, EMF and WMF names can be handled while this runs.
		/// </summary>
		public static vdBlock AddExternalReference(this vdDocument doc, string XrefName, string XrefFilename)
		{
			vdBlock result;
			if (!File.Exists(XrefFilename))
			{
				result = null;
			}
			else
			{
				Cursor current = Cursor.Current;
				try
				{
					Cursor.Current = Cursors.WaitCursor;
					doc.GenericError += new vdDocument.GenericErrorEventHandler(exnExtensions.aDoc_GenericError);
					doc.OnIsValidOpenFormat += new vdDocument.IsValidOpenFormatEventHandler(exnExtensions.doc_OnIsValidOpenFormat);
					doc.OnLoadUnknownFileName += new vdDocument.LoadUnknownFileName(exnExtensions.doc_OnLoadUnknownFileName);
					vdBlock vdBlock = new vdBlock();
					((vdBaseObject)vdBlock).SetUnRegisterDocument(doc);
					vdBlock.setDocumentDefaults();
					vdBlock.Name = XrefName;
					vdBlock.ExternalReferencePath = XrefFilename;
					doc.Blocks.AddItem(vdBlock);
					exnExtensions.PrepareImages(doc);
					result = vdBlock;
				}
				finally
				{
					Cursor.Current = current;
					doc.GenericError -= new vdDocument.GenericErrorEventHandler(exnExtensions.aDoc_GenericError);
					doc.OnIsValidOpenFormat -= new vdDocument.IsValidOpenFormatEventHandler(exnExtensions.doc_OnIsValidOpenFormat);
					doc.OnLoadUnknownFileName -= new vdDocument.LoadUnknownFileName(exnExtensions.doc_OnLoadUnknownFileName);
				}
			}
			return result;
		}
		/// <summary>
		/// Opens DWG only with the dwg license, with undo disabled and actions frozen. The two
		/// stacks are popped in the reverse order of pushing. EMF and WMF go to the metafile
		/// opener.
		/// </summary>
		private static void doc_OnLoadUnknownFileName(object sender, string fileName, out bool success)
		{
			vdDocument vdDocument = sender as vdDocument;
			success = false;
			if (fileName.EndsWith(".dwg", StringComparison.OrdinalIgnoreCase) && LicenseController.FeatureSupported(LicenseController.dwg))
			{
				vdDocument.UndoHistory.PushEnable(false);
				vdDocument.FreezeActionsStack.Push(true);
				success = exnExtensions.OpenDwg(vdDocument, fileName);
				vdDocument.FreezeActionsStack.Pop();
				vdDocument.UndoHistory.PopEnable();
			}
			else if (fileName.EndsWith(".emf", StringComparison.OrdinalIgnoreCase) || fileName.EndsWith(".wmf", StringComparison.OrdinalIgnoreCase))
			{
				OpenVDF.ConversionUtilities.OpenMetafile(fileName, vdDocument);
			}
		}
		/// <summary>
		/// EMF and WMF are always accepted, and DWG only when the dwg license feature is present.
		/// </summary>
		public static void doc_OnIsValidOpenFormat(object sender, string extension, ref bool success)
		{
			bool flag = extension.EndsWith(".emf", StringComparison.OrdinalIgnoreCase) || extension.EndsWith(".wmf", StringComparison.OrdinalIgnoreCase);
			success = flag;
			if (!success && LicenseController.FeatureSupported(LicenseController.dwg))
			{
				success = extension.EndsWith(".dwg", StringComparison.OrdinalIgnoreCase);
			}
		}
		/// <summary>
		/// Unfreezes layer 0 of SourceDoc and makes it active, so SourceDoc itself is changed. It
		/// then merges all of its active-layout entities, unchecked, into DestinationDoc, prepares
		/// images and copies the background. With keepView it also copies the view center (as a new
		/// point) and the view size.
		/// </summary>
		public static void CopyDocument(this vdDocument DestinationDoc, vdDocument SourceDoc, bool keepView = false)
		{
			if (exnExtensions.IsFrozen(SourceDoc.Layers[0]))
			{
				exnExtensions.SetFrozen(SourceDoc.Layers[0], false, false, false);
			}
			SourceDoc.ActiveLayer = SourceDoc.Layers[0];
			vdSelection vdSelection = new vdSelection();
			((vdBaseObject)vdSelection).SetUnRegisterDocument(DestinationDoc);
			vdSelection.Name = "CopyDoc";
			vdSelection.AddRange(SourceDoc.ActiveLayOut.Entities, vdSelection.AddItemCheck.Nochecking);
			DestinationDoc.MergeSelection(vdSelection);
			exnExtensions.PrepareImages(DestinationDoc);
			DestinationDoc.Palette.Background = SourceDoc.Palette.Background;
			if (keepView)
			{
				DestinationDoc.ViewCenter = new gPoint(SourceDoc.ViewCenter);
				DestinationDoc.ViewSize = SourceDoc.ViewSize;
			}
		}
		/// <summary>
		/// Unlocks and unfreezes every layer, then explodes in passes until no unexploded insert
		/// with a non-empty block remains. Inserts that come from an explode are picked up on the
		/// next pass.
		/// </summary>
		public static void Explode(this vdDocument doc)
		{
			foreach (vdLayer current in doc.Layers)
			{
				if (current.Lock)
				{
					current.Lock = false;
				}
				if (current.Frozen)
				{
					current.Frozen = false;
				}
			}
			bool flag = true;
			vdEntities vdEntities = new vdEntities();
			// Each insert is tried at most once. This keeps the loop finite when an explode throws
			// or leaves the insert in place.
			HashSet<vdFigure> attempted = new HashSet<vdFigure>();
			((vdBaseObject)vdEntities).SetUnRegisterDocument(doc);
			vdEntities.RemoveAll();
			while (flag)
			{
				// The first pass has an empty batch and only collects inserts.
				if (vdEntities.Count > 0)
				{
					// Undo recording is disabled for each batch and re-enabled after it.
					doc.UndoHistory.PushEnable(false);
					foreach (vdFigure vdFigure in vdEntities)
					{
						try
						{
							attempted.Add(vdFigure);
							// An exception from one insert is swallowed, so the rest of the batch
							// still runs.
							doc.CommandAction.CmdExplode(vdFigure);
						}
						catch
						{
						}
					}
					vdEntities.RemoveAll();
					doc.UndoHistory.PopEnable();
				}
				flag = false;
				foreach (vdFigure vdFigure2 in doc.ActiveLayOut.Entities)
				{
					if (!vdFigure2.Deleted && vdFigure2 is vdInsert && (vdFigure2 as vdInsert).Block.Entities.Count > 0 && !attempted.Contains(vdFigure2))
					{
						vdEntities.AddItem(vdFigure2);
						flag = true;
					}
				}
			}
		}
		/// <summary>
		/// True on the first block flagged as an external reference; deleted blocks are not
		/// skipped.
		/// </summary>
		public static bool DocHasXref(this vdDocument doc)
		{
			foreach (vdBlock current in doc.Blocks)
			{
				if (current.IsXref)
				{
					return true;
				}
			}
			return false;
		}
		public static int PagesInPDF(this string fname)
		{
			return PdfLoad.PagesNo(fname);
		}
		/// <summary>
		/// Loads one page, with pages prepared at dpiPDF2JPG. A load exception stores its message
		/// in the shared m_OpeningDwgError and returns false. An exception from PreparePdfPages is
		/// not caught.
		/// </summary>
		private static bool OpenPDF(vdDocument doc, string pdfName, int PageNo, int dpiPDF2JPG)
		{
			int file_handle = PdfLoad.PreparePdfPages(pdfName, dpiPDF2JPG);
			bool result;
			try
			{
				PdfLoad.PdfLoadPage(doc, pdfName, file_handle, PageNo);
			}
			catch (Exception ex)
			{
				exnExtensions.m_OpeningDwgError = ex.Message;
				result = false;
				return result;
			}
			result = true;
			return result;
		}
		/// <summary>
		/// For each image that is not embedded, looks in path for a file of the same name. If one
		/// exists, the image is pointed at it and embedded. The others are marked deleted after the
		/// loop, so doc.Images is not changed while it is enumerated.
		/// </summary>
		private static void BindImages(this vdDocument doc, string path)
		{
			List<vdImageDef> list = new List<vdImageDef>();
			foreach (vdImageDef vdImageDef in doc.Images)
			{
				if (!vdImageDef.IsEmbeded)
				{
					// For example, a FileName of img\a.png with path scans gives scans\a.png.
					string path2 = path + "\\" + Path.GetFileName(vdImageDef.FileName);
					if (File.Exists(path2))
					{
						vdImageDef.FileName = path2;
						vdImageDef.EmbedImage();
					}
					else
					{
						list.Add(vdImageDef);
					}
				}
			}
			foreach (vdImageDef vdImageDef2 in list)
			{
				vdImageDef2.Deleted = true;
			}
		}
		/// <summary>
		/// After a successful DWG open, the document's double precision is set to 17. A failed open
		/// returns false without changing it.
		/// </summary>
		public static bool OpenDwg(this vdDocument doc, string docPath)
		{
			bool flag = vdxFcnv.ConversionUtilities.OpenDwg(doc, docPath);
			bool result;
			if (flag)
			{
				doc.FileProperties.DoublePrecision = 17;
				result = true;
			}
			else
			{
				result = flag;
			}
			return result;
		}
	}
}
