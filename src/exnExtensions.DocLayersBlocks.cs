/*
 * Loads drawings of several file formats into VectorDraw documents and provides editing helpers:
 * copying and creating layers, graying entities, loading and deleting blocks, inserts and
 * dimension styles, replacing an image, and selecting the entities inside a box. LoadDocument is
 * the entry point. It chooses a loader by file extension and hooks aDoc_GenericError, so errors
 * the library raises are stored in the shared m_OpeningDwgError field and added to the thrown
 * message. It then applies AdjustDrawingProps and embeds images. Deletion helpers mark items
 * Deleted and then call ClearEraseItems to remove them, and the AllEntitiesToGray overloads leave
 * figures flagged by KeepColor untouched.
 */
using Activatar;
using HostServices;
using ILStandardLIB;
using ILVSLib;
using RsrcMngr;
using Licensing;
using System.Drawing;
using DevExpress.XtraTreeList;
using System.Drawing.Drawing2D;
using VectorDraw.Actions;
using VectorDraw.Geometry;
using VectorDraw.Professional.Components;
using VectorDraw.Professional.Constants;
using VectorDraw.Professional.dSettings;
using VectorDraw.Professional.vdActions;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Render;
using VectorDraw.Serialize;
using ILImagingLIB;
using ILStandardLIB.Imaging;
using OpenVDF;
using System;
using System.Windows.Forms;
using System.Data;
using System.IO;
using System.Collections.Generic;
using System.Linq;

namespace ObroRel
{
	public static partial class exnExtensions
	{
		/// <summary>
		/// Reuses doc when one is given, otherwise takes the document of a new vdDocumentComponent.
		/// PageNo and dpiPDF2JPG reach only OpenPDF. When the chosen loader reports failure,
		/// ilLIB.ThrowException is called with the path and the captured library error.
		/// </summary>
		public static vdDocument LoadDocument(vdDocument doc, string docPath, int PageNo, int dpiPDF2JPG = 200)
		{
			// Cleared first so that an error left by an earlier load is not reported for this one.
			m_OpeningDwgError = "";
			vdDocument aDoc;
			aDoc = doc == null ? new vdDocumentComponent().Document : doc;
			try
			{
				// The static handler is attached only for this call, and the outer finally
				// detaches it again.
				aDoc.GenericError += aDoc_GenericError;
				bool success = false;
				string extension = Path.GetExtension(docPath).ToUpper();
				// The caller's open flags are kept here and restored after loading, so silent open
				// and keep-real apply only to this load.
				vdDocument.OpenFlagsEnum o = aDoc.Openflags;
				aDoc.Openflags |= vdDocument.OpenFlagsEnum.SILENTOPEN;
				aDoc.Openflags |= vdDocument.OpenFlagsEnum.KEEPREALALWAYS;
				bool expired = false;
				if (!expired || LicenseController.IsTrial)
				{
					if (docPath.EndsWith(".dxf", StringComparison.OrdinalIgnoreCase))
					{
						vdDXF.vdDXFopen dxf;
						dxf = new vdDXF.vdDXFopen();
						// A reused document is cleared before the DXF is read, so its earlier
						// content is not mixed into the result.
						aDoc.ClearAll();
						aDoc.FreezeActions = true;
						success = dxf.LoadDXF(aDoc, docPath);
						aDoc.EnsureDefaults();
						aDoc.FreezeActions = false;
					}
					else if ((docPath.EndsWith(".dwg", StringComparison.OrdinalIgnoreCase) ||
							docPath.EndsWith(".dxf", StringComparison.OrdinalIgnoreCase) ||
							docPath.EndsWith(".dgn", StringComparison.OrdinalIgnoreCase)) ||
							docPath.EndsWith(".dwf", StringComparison.OrdinalIgnoreCase))
					{
						// Undo recording is disabled and actions are frozen during the import;
						// PopEnable below restores the earlier undo state.
						aDoc.UndoHistory.PushEnable(false);
						aDoc.FreezeActions = true;
						// The drawing's own folder is appended to SupportPath while opening, and
						// the finally block puts the previous path back.
						string tmp = aDoc.SupportPath;
						try
						{
							aDoc.SupportPath = aDoc.SupportPath + ";" + Path.GetDirectoryName(docPath);
							FileInfo fileInfo = new FileInfo(docPath);
							if (fileInfo.Length > (1024 * 1024 * 8)) //8MB read only visible entities for better performance
								aDoc.FileProperties.ImportDWGFlags = vdFileProperties.DWGImportFlags.OnlyEntitiesInCurrentLayOutFast;
							else
								aDoc.FileProperties.ImportDWGFlags = vdFileProperties.DWGImportFlags.OnlyEntitiesInCurrentLayOutFast;
							// Files larger than 8 MB (8,388,608 bytes) and smaller ones get the
							// same import flags here.
							success = OpenDwg(aDoc, docPath);
							aDoc.FileProperties.DoublePrecision = 17;
						}
						finally
						{
							aDoc.SupportPath = tmp;
						}
						aDoc.EnsureDefaults();
						aDoc.FreezeActions = false;
						aDoc.UndoHistory.PopEnable();
					}
					else if (docPath.EndsWith(".vdcl", StringComparison.OrdinalIgnoreCase))
						success = aDoc.Open(docPath);
					else if (docPath.EndsWith(".emf", StringComparison.OrdinalIgnoreCase) ||
						docPath.EndsWith(".wmf", StringComparison.OrdinalIgnoreCase))
						success = ConversionUtilities.OpenMetafile(docPath, aDoc);
					else if (docPath.EndsWith(".pdf", StringComparison.OrdinalIgnoreCase))
						success = OpenPDF(aDoc, docPath, PageNo, dpiPDF2JPG);
					else
						success = aDoc.Open(docPath);
				}
				aDoc.Openflags = o;
				if (!success)
					ilLIB.ThrowException(ResourceMngr.GetStrRsrc("ErrorOpeningDrawing") + " " + docPath + "\r\n" + m_OpeningDwgError);

				// Applies the one-shot adjustments file, if present, to every format, PDF
				// included.
				AdjustDrawingProps(aDoc);
				// PDF documents skip image embedding and the reset of layer 0.
				if (!docPath.EndsWith(".pdf", StringComparison.OrdinalIgnoreCase))
				{
					Cursor cur = Cursor.Current;
					try
					{
						Cursor.Current = Cursors.WaitCursor;
						// Each image definition is embedded and then given the interpolation mode
						// from the settings; the wait cursor is restored even if this throws.
						EmbedImage(aDoc);
					}
					finally
					{
						Cursor.Current = cur;
					}
					// Layer 0 is unfrozen and made the active layer so new entities land on it.
					SetFrozen(aDoc.Layers[0], false, false, false);
					aDoc.ActiveLayer = aDoc.Layers[0];
				}
			}
			finally
			{
				if (aDoc != null)
				{
					aDoc.GenericError -= aDoc_GenericError;
				}
			}
			return aDoc;
		}

		/// <summary>
		/// Reads AdjustOperations.txt from the application folder, and only its first line counts.
		/// If that line starts with TextStyles.RomanSTA.Height and the document has a RomanSTA
		/// style, the text is cut at the "=" token and the rest, run through Num2View, becomes the
		/// style's height.
		/// </summary>
		static void AdjustDrawingProps(vdDocument doc)
		{
			string path = ilStandardLIB.ApplicationFolder + "\\AdjustOperations.txt";
			if (!File.Exists(path)) return;
			string[] atrs = File.ReadAllLines(path);
			if (atrs.Length != 0)
			{
				string TextStyles_RomanSTA_Height = "TextStyles.RomanSTA.Height";
				if (atrs[0].IndexOf(TextStyles_RomanSTA_Height) == 0 && (doc.TextStyles.FindName("RomanSTA") != null))
				{
					TextStyles_RomanSTA_Height = atrs[0];
					ilStandardLIB.StrUpToToken(ref TextStyles_RomanSTA_Height, "=");
					doc.TextStyles.FindName("RomanSTA").Height = Convert.ToDouble(ilLIB.Num2View(TextStyles_RomanSTA_Height));
				}
			}
			// The file is deleted after use so the adjustment runs once; a failed delete is
			// ignored.
			try
			{
				File.Delete(path);
			}
			catch
			{
			}
		}

		/// <summary>
		/// Only the latest error is kept, because each call overwrites the field.
		/// </summary>
		public static void aDoc_GenericError(object sender, string Membername, string errormessage)
		{
			m_OpeningDwgError = Membername + "\r\n" + errormessage;
		}

		/// <summary>
		/// Walks nested external references through the blocks that hold them, so images inside
		/// xrefs get the same interpolation mode.
		/// </summary>
		public static void PrepareImages(this vdDocument doc)
		{
			foreach (vdImageDef imgdf in doc.Images) imgdf.InterpolationMode = InterpolationMode;
			foreach (vdBlock blk in doc.Blocks)
				if (blk.ExternalReference != null)
					PrepareImages(blk.ExternalReference);
		}
		static void EmbedImage(this vdDocument aDoc)
		{
			foreach (vdImageDef imgDef in aDoc.Images)
			{
				imgDef.EmbedImage();
			}
			PrepareImages(aDoc);
		}

		/// <summary>
		/// A setting of 1 selects bicubic; any other value selects bilinear.
		/// </summary>
		static public ImageBind.ImageInterpolationMode InterpolationMode
		{
			get
			{
				if (ilAppSettings.AppSettings.ImageInterpolationMode == 1)
					return ImageBind.ImageInterpolationMode.HighQualityBicubic;
				return ImageBind.ImageInterpolationMode.HighQualityBilinear;
			}
		}
		/// <summary>
		/// Acts only when the document has exactly one image definition and the active layout holds
		/// exactly one entity, which must be a vdImage; otherwise it returns without change.
		/// </summary>
		public static void ReplaceImage(this vdDocument aDoc, Image newImage, System.Drawing.Imaging.ImageFormat frmt)
		{
			if (aDoc.Images.Count != 1) return;
			vdFigure fig;
			if ((aDoc.ActiveLayOut.Entities.Count != 1) || !((fig = aDoc.ActiveLayOut.Entities[0]) is vdImage)) return;
			vdImageDef img = new vdImageDef();
			img.InterpolationMode = InterpolationMode;
			img.SetUnRegisterDocument(aDoc);
			img.setDocumentDefaults();
			img.Name = "TEMP";
			MemoryStream ms = new System.IO.MemoryStream();
			newImage.Save(ms, frmt);
			Image old = (fig as vdImage).ImageDefinition.Image.Image;
			(fig as vdImage).Width *= (double)newImage.Width / old.Width; // the same units per pixel
			byte[] bytes = ms.ToArray();
			// Byte 13 set to 1 marks the density as dots per inch. The rounded dpi is written
			// big-endian into the X density (bytes 14–15) and the Y density (bytes 16–17), so 300
			// dpi gives 1 and 44 in each pair.
			if (frmt.Equals(System.Drawing.Imaging.ImageFormat.Jpeg)) // the old resolution as the JFIF header's density (Mono's System.Drawing writes none)
				{ bytes[13] = 1; int dpi = (int)Math.Round(old.HorizontalResolution); bytes[14] = bytes[16] = (byte)(dpi >> 8); bytes[15] = bytes[17] = (byte)dpi; }
			img.InternalSetBytes(new ByteArray(bytes));
			// The new definition is appended, so Images[0] below is still the old one. Its name is
			// saved before it is erased and then given to the new definition, which keeps the name
			// the document had.
			aDoc.Images.AddItem(img);
			(fig as vdImage).ImageDefinition = img;
			string name = aDoc.Images[0].Name;
			aDoc.Images[0].Deleted = true;
			aDoc.ClearEraseItems();
			img.Name = name;
			fig.Update();
		}
		/// <summary>
		/// Builds an empty document on a new component and copies SourceDoc into it through
		/// CopyDocument.
		/// </summary>
		public static vdDocument DuplicateDocument(this vdDocument SourceDoc)
		{
			vdDocumentComponent newFileComponent = new vdDocumentComponent();
			vdDocument NewDoc = newFileComponent.Document;
			CopyDocument(NewDoc, SourceDoc, false);
			return NewDoc;
		}
		/// <summary>
		/// Unlocks every layer and crossing-selects inside the box. It then erases everything and
		/// undeletes only the visible selected figures on unfrozen layers. Images and inserts lying
		/// fully inside the box that the crossing missed are also restored and added. Every other
		/// entity stays marked Deleted.
		/// </summary>
		public static vdSelection SelectEntitiesToTrim(this vdDocument vdDoc, Box bx)
		{
			foreach (vdLayer lr in vdDoc.Layers)
				if (lr.Lock)
					lr.Lock = false;
			vdSelection ss = new vdSelection();
			ss.SetUnRegisterDocument(vdDoc);
			ss.Name = "ents";
			gPoints points = new gPoints();
			// The box's corner points form the crossing window.
			points.AddRange(bx);
			ss.Select(VectorDraw.Render.RenderSelect.SelectingMode.Crossing, points);
			vdDoc.CommandAction.CmdErase("ALL");
			foreach (vdFigure fig in ss)
				if (fig.visibility == vdFigure.VisibilityEnum.Visible && !IsFrozen(fig.Layer))
					fig.Deleted = false;
			foreach (vdFigure fig in vdDoc.ActiveLayOut.Entities)
			{
				vdImage img = fig as vdImage;
				if ((img != null) &&
					(fig.visibility == vdFigure.VisibilityEnum.Visible) &&
					!IsFrozen(fig.Layer) &&
					(!ss.FindItem(fig)) &&
					(bx.BoxInBox(img.BoundingBox)))
				{
					fig.Deleted = false;
					ss.AddItem(fig, true, vdSelection.AddItemCheck.Layer | vdSelection.AddItemCheck.Visibility);
				}
				else
				{
					vdInsert ins = fig as vdInsert;
					if ((ins != null) &&
						(fig.visibility == vdFigure.VisibilityEnum.Visible) &&
						!IsFrozen(fig.Layer) &&
						(!ss.FindItem(fig)) &&
						(bx.BoxInBox(ins.BoundingBox)))
					{
						fig.Deleted = false;
						ss.AddItem(fig, true, vdSelection.AddItemCheck.Layer | vdSelection.AddItemCheck.Visibility);
					}
				}
			}
			return ss;
		}
		/// <summary>
		/// Opens a DWG into a fresh document with undo off and actions frozen. Files over 8 MB also
		/// import only the current layout's entities. Returns null when OpenDwg fails.
		/// </summary>
		public static vdDocument dwgLoad(string path)
		{
			vdDocumentComponent newFileComponent = new vdDocumentComponent();
			vdDocument NewDoc = newFileComponent.Document;
			NewDoc.UndoHistory.PushEnable(false);
			NewDoc.FreezeActions = true;
			FileInfo fileInfo = new FileInfo(path);
			if (fileInfo.Length > (1024 * 1024 * 8)) //8MB read only visible entities for better performance
				NewDoc.FileProperties.ImportDWGFlags = vdFileProperties.DWGImportFlags.Versions | vdFileProperties.DWGImportFlags.BlocksInvisible | vdFileProperties.DWGImportFlags.OnlyEntitiesInCurrentLayOut;
			else
				NewDoc.FileProperties.ImportDWGFlags = vdFileProperties.DWGImportFlags.Versions | vdFileProperties.DWGImportFlags.BlocksInvisible;
			if (!OpenDwg(NewDoc, path))
				return null;
			NewDoc.EnsureDefaults();
			NewDoc.FreezeActions = false;
			NewDoc.UndoHistory.PopEnable();
			return NewDoc;
		}
		/// <summary>
		/// Returns null when the file is missing or neither load works. A path containing ".dwg"
		/// after its first character gets a second attempt through dwgLoad. The origin is moved to
		/// the bottom-left of the bounding box, so inserts are placed by that corner.
		/// </summary>
		public static vdBlock LoadBlock(this vdDocument doc, string BlockName, string path)
		{
			if (!File.Exists(path))
				return null;
			vdBlock blk = doc.Blocks.AddFromFile(path, true);
			if ((blk == null) && (path.IndexOf(".dwg", StringComparison.OrdinalIgnoreCase) > 0))
				blk = doc.Blocks.AddFromDocument(BlockName, dwgLoad(path), true);
			if (blk == null)
				return null;
			blk.Name = BlockName;
			blk.Origin = new gPoint(blk.BoundingBox().Left, blk.BoundingBox().Bottom);
			return blk;
		}
		/// <summary>
		/// Returns null when the source layer has no entities in its document's active layout. The
		/// source is unfrozen while copying, and its frozen state is restored in finally. Across
		/// documents the entities are merged through a selection, and the layer keeps the source
		/// name unless lrName is non-empty. Within one document the target is found or cloned; an
		/// existing target is cleared first, and a clone without a name gets "__" plus a GUID with
		/// '-' turned into '_'.
		/// </summary>
		public static vdLayer CopyLayer(this vdDocument dc, vdLayer SourceLr, string lrName, bool noChecking)
		{
			vdEntities ents = SourceLr.GetReferenceObjects(SourceLr.Document.ActiveLayOut);
			if (ents.Count == 0)
				return null;
			vdLayer lr = null;
			bool frozen = SourceLr.Frozen;
			try
			{
				SourceLr.Frozen = false;
				if (SourceLr.Document != dc)
				{
					vdSelection SS = new vdSelection();
					SS.SetUnRegisterDocument(dc);
					SS.Name = "LayerToDoc";
					SS.AddRange(ents, noChecking ? vdSelection.AddItemCheck.Nochecking : vdSelection.AddItemCheck.Layer | vdSelection.AddItemCheck.Visibility);
					SourceLr.Document.Layers.FindName("0").Frozen = false;
					dc.MergeSelection(SS);
					lr = dc.Layers.FindName(SourceLr.Name);
					if (lrName != string.Empty)
						lr.Name = lrName;
				}
				else
				{
					lr = dc.Layers.FindName(lrName);
					if (lr == null)
					{
						lr = (vdLayer)SourceLr.Clone(dc);
						if (lrName != string.Empty)
							lr.Name = lrName;
						else
						{
							lr.Name = lrName + "__" + Guid.NewGuid().ToString().Replace('-', '_');
						}
						dc.Layers.AddItem(lr);
					}
					else
						Clear(lr);
					foreach (vdFigure fig in ents)
					{
						vdFigure clnFig = (vdFigure)fig.Clone(dc);
						clnFig.Layer = lr;
						dc.ActiveLayOut.Entities.AddItem(clnFig);
					}
				}
			}
			finally
			{
				SourceLr.Frozen = frozen;
			}
			return lr;
		}
		/// <summary>
		/// Without lrName the target is the layer whose measurement GID XProperty matches the
		/// source's, and a source without a GID yields null. An empty source gets a temporary
		/// vdPoint so CopyLayer, which returns null for empty layers, still creates the layer. The
		/// copy is then cleared and the point erased, leaving both layers empty.
		/// </summary>
		public static vdLayer CopyLayerAction(this vdDocument destDoc, vdLayer SourceLr, string lrName = null)
		{
			vdLayer lr = null;
			if (string.IsNullOrEmpty(lrName))
			{
				string MsrmntGID = MeasurementGID(SourceLr);
				if (string.IsNullOrEmpty(MsrmntGID)) return null;
				lr = GetLayerOnXProp(destDoc, MsrmntFields.MeasurementGID.ToString(), MsrmntGID);
			}
			else
				lr = destDoc.Layers.FindName(lrName);
			if (lr == null)
			{
				vdPoint point = null;
				if (SourceLr.GetReferenceObjects(SourceLr.Document.ActiveLayOut).Count == 0)
				{
					point = new vdPoint(SourceLr.Document);
					point.setDocumentDefaults();
					point.Layer = SourceLr;
					SourceLr.Document.ActiveLayOut.Entities.Add(point);
				}
				lr = CopyLayer(destDoc, SourceLr, lrName == null ? SourceLr.Name : lrName, true);
				if (point != null)
				{
					Clear(lr);
					Delete(point);
					SourceLr.Document.ClearEraseItems();
				}
			}
			return lr;
		}
		/// <summary>
		/// A newly created layer gets document defaults; an existing one is unfrozen only when
		/// set2Visible is true.
		/// </summary>
		public static vdLayer GetLayer(this vdDocument doc, string LayerName, bool set2Visible = true)
		{
			vdLayer lr = doc.Layers.FindName(LayerName);
			if (lr == null)
			{
				lr = new vdLayer();
				lr.Name = LayerName;
				lr.SetUnRegisterDocument(doc);
				lr.setDocumentDefaults();
				doc.Layers.AddItem(lr);
			}
			else if (set2Visible)
				SetFrozen(lr, false, false, false);
			return lr;
		}
		/// <summary>
		/// The singleton default tables are indexed by the enum's integer value. An empty color
		/// gives ByLayer, while an empty line type or an Invalid weight leaves that property
		/// unchanged.
		/// </summary>
		public static vdLayer GetLayer(this vdDocument doc, SpecialLayers lrType, bool set2Visible = true)
		{
			vdLayer retVal = GetLayer(doc, lrType.ToString(), set2Visible);
			int lrIndx = (int)lrType;
			if (singleton.SpecialLayerDefaultColor[lrIndx] != Color.Empty)
				retVal.PenColor = new vdColor(singleton.SpecialLayerDefaultColor[lrIndx]);
			else
				retVal.PenColor = new vdColor(vdColor.ColorType.ByLayer);
			if (singleton.SpecialLayerDefaultLineType[lrIndx] != "")
				retVal.LineType = retVal.Document.LineTypes.FindName(singleton.SpecialLayerDefaultLineType[(int)lrType]);
			if (singleton.SpecialLayerDefaultLineWeight[lrIndx] != VdConstLineWeight.Invalid)
				retVal.LineWeight = singleton.SpecialLayerDefaultLineWeight[lrIndx];
			return retVal;
		}
		/// <summary>
		/// Moves each figure, other than excluded or KeepColor ones, onto the gray layer with
		/// ByLayer color. Hatch fills turn light gray. Afterwards layer 0 becomes active, and every
		/// other empty layer except the gray one is deleted.
		/// </summary>
		public static vdLayer AllEntitiesToGray(this vdDocument doc, string Layername, vdEntities entsToExclude)
		{
			vdLayer grayLayer = GetLayer(doc, Layername, true);
			grayLayer.PenColor = new vdColor(Color.Gray);
			foreach (vdLayer lr in doc.Layers)
			{
				if (lr.Deleted || ((lr == grayLayer) && (lr == doc.ActiveLayer)))
					continue;
				foreach (vdFigure fig in lr.GetReferenceObjects())
				{
					if ((entsToExclude != null) && entsToExclude.FindItem(fig))
						continue;
					if (fig.KeepColor())
						continue;
					fig.Layer = grayLayer;
					fig.PenColor.ByLayer = true;
					// Reflection reaches HatchProperties on any figure type that exposes it,
					// without a list of those types.
					System.Reflection.PropertyInfo HatchPI = fig.GetType().GetProperty("HatchProperties");
					if (HatchPI != null)
					{
						var obj = HatchPI.GetValue(fig, null);
						if (obj != null)
							(obj as vdHatchProperties).FillColor = new vdColor(Color.LightGray);
					}
					if (fig is vdDimension)
					{
						(fig as vdDimension).DimLineColor.ByLayer = true;
						(fig as vdDimension).ExtLineColor.ByLayer = true;
					}
				}
			}
			doc.ActiveLayer = doc.Layers[0];
			foreach (vdLayer lr in doc.Layers)
			{
				if ((lr != grayLayer) && (lr != doc.ActiveLayer) && (lr.GetReferenceObjects().Count == 0))
					lr.Deleted = true;
			}
			doc.ClearEraseItems();
			return grayLayer;
		}
		/// <summary>
		/// Recolors layers in place instead of moving figures, skipping skipLayers. It recurses
		/// into external reference documents without redrawing them. FilePermissions is switched to
		/// SpecialUser1 during the work and restored in finally.
		/// </summary>
		public static void AllEntitiesToGray(this vdDocument doc, Color penColor, Color fillColor, bool redraw, List<vdLayer> skipLayers = null)
		{
			vdFileProperties.FilePermissionsEnum filePermissions = doc.FileProperties.FilePermissions;
			try
			{
				doc.FileProperties.FilePermissions = vdFileProperties.FilePermissionsEnum.SpecialUser1;
				foreach (vdLayer lr in doc.Layers)
				{
					if (skipLayers != null && skipLayers.Contains(lr))
						continue;
					lr.PenColor = new vdColor(penColor);
					foreach (vdFigure fig in lr.GetReferenceObjects())
					{
						if (fig.KeepColor())
							continue;
						fig.PenColor.ByLayer = true;
						System.Reflection.PropertyInfo HatchPI = fig.GetType().GetProperty("HatchProperties");
						if (HatchPI != null)
						{
							var obj = HatchPI.GetValue(fig, null);
							if (obj != null)
								(obj as vdHatchProperties).FillColor = new vdColor(fillColor);
						}
						if (fig is vdDimension)
						{
							(fig as vdDimension).DimLineColor.ByLayer = true;
							(fig as vdDimension).ExtLineColor.ByLayer = true;
						}
					}
				}
				foreach (vdDocument extrefDoc in doc.ExternalReferences)
					extrefDoc.AllEntitiesToGray(penColor, fillColor, false);
				if (redraw)
					doc.Redraw(true);
			}
			finally
			{
				doc.FileProperties.FilePermissions = filePermissions;
			}
		}
		/// <summary>
		/// A figure keeps its color only when its KeepColorFlag XProperty is exactly "1".
		/// </summary>
		static bool KeepColor(this vdFigure fig)
		{
			return fig.GetXPropStr(KeepColorFlag) == "1";
		}
		/// <summary>
		/// A null or deleted layer is ignored. With keepHatch, hatch fills take fillColor; without
		/// it, the fill mode is set to none.
		/// </summary>
		public static void AllEntitiesToGray(this vdLayer lr, Color penColor, Color fillColor, bool keepHatch)
		{
			if ((lr == null) || lr.Deleted)
				return;
			lr.PenColor = new vdColor(penColor);
			foreach (vdFigure fig in lr.GetReferenceObjects())
			{
				if (fig.KeepColor())
					continue;
				fig.PenColor.ByLayer = true;
				System.Reflection.PropertyInfo HatchPI = fig.GetType().GetProperty("HatchProperties");
				if (HatchPI != null)
				{
					var obj = HatchPI.GetValue(fig, null);
					if (obj != null)
					{
						if (keepHatch)
							(obj as vdHatchProperties).FillColor = new vdColor(fillColor);
						else
							(obj as vdHatchProperties).FillMode = VdConstFill.VdFillModeNone;
					}
				}
				if (fig is vdDimension)
				{
					(fig as vdDimension).DimLineColor.ByLayer = true;
					(fig as vdDimension).ExtLineColor.ByLayer = true;
				}
			}
		}
		/// <summary>
		/// Returns the first insert among the document's primaries whose block is the named block,
		/// or null if the block or an insert is absent.
		/// </summary>
		public static vdInsert GetInsertByBlockName(this vdDocument doc, string BlockName)
		{
			vdBlock blk = doc.Blocks.FindName(BlockName);
			if (blk == null)
				return null;
			vdPrimariesList Primaries = doc.GetPrimaries(true);
			foreach (vdPrimary prim in Primaries)
			{
				vdInsert ins = prim as vdInsert;
				if (ins == null)
					continue;
				if (ins.Block == blk)
					return ins;
			}
			return null;
		}
		/// <summary>
		/// Searches this document's blocks first and then each external reference, recursing
		/// depth-first; the first match wins.
		/// </summary>
		public static vdBlock GetBlockByName(this vdDocument doc, string blockName)
		{
			vdBlock blk = doc.Blocks.FindName(blockName);
			if (blk == null)
			{
				foreach (vdDocument internalDoc in doc.ExternalReferences)
				{
					blk = internalDoc.GetBlockByName(blockName);
					if (blk != null)
						break;
				}
			}
			return blk;
		}
		/// <summary>
		/// Deletes the block only if BlockIsUsed is false, and any exception is swallowed.
		/// </summary>
		public static void Delete(this vdBlock blk)
		{
			if (blk == null)
				return;
			try
			{
				vdDocument aDoc = blk.Document;
				if (!blk.BlockIsUsed())
				{
					blk.Deleted = true;
					aDoc.ClearEraseItems();
				}
			}
			catch
			{
			}
		}
		/// <summary>
		/// Erased items are purged first so they are not counted. A block counts as used if another
		/// block inserts it by name, a dimension style uses it as its arrow block, or it has
		/// reference objects.
		/// </summary>
		public static bool BlockIsUsed(this vdBlock blk)
		{
			if (blk == null)
				return false;
			blk.Document.ClearEraseItems();
			foreach (vdBlock aBlk in blk.Document.Blocks)
				if (aBlk != blk)
					foreach (vdFigure ent in aBlk.Entities)
						if ((ent is vdInsert) && ilLIB.IsEqual((ent as vdInsert).Block.Name, blk.Name))
							return true;
			foreach (vdDimstyle dim in blk.Document.DimStyles)
				if ((dim.ArrowBlock != null) && ilLIB.IsEqual(dim.ArrowBlock.Name, blk.Name))
					return true;

			return (blk.GetReferenceObjects() != null) && (blk.GetReferenceObjects().Length != 0);
		}
		/// <summary>
		/// Marks every insert of the block on any layer as deleted. With DelBlock and no remaining
		/// use, an external reference is detached with CmdXref "D" before the block itself is
		/// erased.
		/// </summary>
		public static void DeleteInserts(this vdDocument doc, string blockname, bool DelBlock)
		{
			vdBlock blk;
			blk = doc.Blocks.FindName(blockname);
			if (blk == null)
				return;
			foreach (vdLayer lr in doc.Layers)
			{
				vdEntities ents = lr.GetReferenceObjects();
				foreach (vdFigure fig in ents)
				{
					vdInsert insrt = fig as vdInsert;
					if (insrt != null && insrt.Block == blk)
						insrt.Deleted = true;
				}
			}
			doc.ClearEraseItems();
			if (DelBlock && !blk.BlockIsUsed())
			{
				if (blk.ExternalReference != null)
					doc.CommandAction.CmdXref("D", blk.ExternalReference.FileName);
				blk.Deleted = true;
				doc.ClearEraseItems();
			}
		}
		/// <summary>
		/// Scans only the entities held inside blocks, matching dimensions by style name through
		/// ilLIB.IsEqual.
		/// </summary>
		public static bool DimIsused(this vdDocument doc, string DimStyleName)
		{
			foreach (vdBlock Blks in doc.Blocks)
			{
				foreach (vdFigure Figs in Blks.Entities)
				{
					if (Figs is vdDimension)
					{
						if (Figs as vdDimension != null)
						{
							if ((Figs as vdDimension).Style != null)
							{
								if (ilLIB.IsEqual((Figs as vdDimension).Style.Name, DimStyleName))
								{
									return true;
								}
							}
						}
					}
				}
			}
			return false;
		}
		/// <summary>
		/// Erases every dimension of the named style among the primaries. With DelDim, the style
		/// itself is erased if DimIsused finds no remaining use.
		/// </summary>
		public static void DeleteDimensions(this vdDocument doc, string DimStyleName, bool DelDim)
		{
			vdDimstyle ds = doc.DimStyles.FindName(DimStyleName);
			if (ds == null)
				return;
			vdPrimariesList Primaries = doc.GetPrimaries(true);
			foreach (vdPrimary prim in Primaries)
				if (prim is vdDimension)
					if (ilLIB.IsEqual((prim as vdDimension).Style.Name, DimStyleName))
						(prim as vdDimension).Deleted = true;
			doc.ClearEraseItems();
			if (DelDim && !doc.DimIsused(DimStyleName))
			{
				ds.Deleted = true;
				doc.ClearEraseItems();
			}
		}
	}
}
