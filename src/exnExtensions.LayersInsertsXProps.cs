/*
 * Extension methods over a VectorDraw document. They turn figures or a whole model space into
 * blocks and place inserts of them, and they load mark blocks from files on disk and scale them to
 * a target size. They also manage layer state (visibility-driven line types, freezing, clearing,
 * deletion, duplication) and read and write named XProperties on primaries. Much of the shared
 * state lives in those XProperties: a per-layer counter hands out figure ids on first request, and
 * a non-visible flag on a layer decides which line type each of its figures gets. Several methods
 * flag figures Deleted and then call ClearEraseItems or RegenAll so the change takes effect.
 */
using ObroRel.Measurements.Common;
using HostServices;
using ILStandardLIB;
using ILVSLib;
using PdfPrintingNet;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using VectorDraw.Actions;
using VectorDraw.Geometry;
using VectorDraw.Professional.Components;
using VectorDraw.Professional.Constants;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Render;
using VectorDraw.Serialize;

namespace ObroRel
{
  public static partial class exnExtensions
  {
    #region Block to xpropList
    /// <summary>
    /// Copies the given figures into a new block named blkName with the given origin. When
    /// moveToPoint is set, the figures are first moved by the vector from moveToPoint to origin, so
    /// the clones stored in the block are already displaced. The block holds clones; with
    /// removeFigs the originals are flagged deleted in the loop and erased together by one
    /// ClearEraseItems call after it.
    /// </summary>
    public static vdBlock AddBlock(this vdDocument doc, string blkName, gPoint origin, vdEntities ents, gPoint moveToPoint, bool removeFigs)
    {
      vdBlock block;
      if (moveToPoint != null)
      {
        vdSelection selection = new vdSelection();
        // The temporary selection is only used to hand the figures to CmdMove.
        selection.SetUnRegisterDocument(doc);
        selection.Name = "temp4move";
        selection.AddRange(ents, vdSelection.AddItemCheck.Nochecking);
        doc.CommandAction.CmdMove(selection, moveToPoint, new gPoint(origin));
      }
      block = doc.Blocks.Add(blkName);
      block.Origin = new gPoint(origin);
      block.Update();
      foreach (vdFigure vdFig in ents)
      {
        block.Entities.Add(vdFig.Clone(doc) as vdFigure);
        if (removeFigs)
          vdFig.Deleted = true;
      }

      if (removeFigs)
        doc.ClearEraseItems();
      return block;
    }

    /// <summary>
    /// Returns null when no block of that name exists. A null insPoint places the insert at a copy
    /// of the block origin. Unit scales and zero rotation reproduce the block geometry unchanged,
    /// and default attributes are created before the insert joins the model entities.
    /// </summary>
    public static vdInsert AddInsert(this vdDocument doc, string blkName, gPoint insPoint)
    {
      vdBlock block = doc.Blocks.FindName(blkName);
      if (block == null)
        return null;
      vdInsert insert = new vdInsert();
      insert.SetUnRegisterDocument(doc);
      insert.setDocumentDefaults();
      insert.Block = block;
      insert.InsertionPoint = (insPoint != null) ? insPoint : new gPoint(block.Origin);
      insert.Xscale = 1;
      insert.Yscale = 1;
      insert.Zscale = 1;
      insert.Rotation = 0;
      insert.CreateDefaultAttributes();
      doc.Model.Entities.AddItem(insert);
      return insert;
    }
    /// <summary>
    /// BlockFromDoc must run first: it moves every model-space figure into a new block named
    /// blockName. One insert of that block is then placed at the block origin, because no point is
    /// passed.
    /// </summary>
    public static vdInsert DocToInsert(this vdDocument doc, string blockName)
    {
      BlockFromDoc(doc, blockName);
      return AddInsert(doc, blockName, null);
    }
    /// <summary>
    /// Returns null for a null document or point. The world point is converted to pixels of the
    /// active render and picked within its pick size. Figures on locked layers are allowed into the
    /// pick, and the previous lock method is restored in finally even if picking throws. Any hit is
    /// passed through AlcMultiline.GetMainFig, and that result is returned.
    /// </summary>
    public static vdFigure GetFigureAtPoint(this vdDocument doc, gPoint pt)
    {
      if (doc == null || pt == null)
        return null;
      gPoint pixP = doc.ActiveLayOut.ActiveActionRender.World2Pixelmatrix.Transform(pt);
      // The casts truncate toward zero, e.g. a pixel x of 120.9 becomes 120.
      Point p = new Point((int)pixP.x, (int)pixP.y);
      vdDocument.LockLayerMethodEnum oldLock = doc.LockLayerMethod;
      try
      {
        doc.LockLayerMethod = vdDocument.LockLayerMethodEnum.EnableAddToSelections;
        vdFigure f = doc.ActiveLayOut.GetEntityFromPoint(p, doc.ActiveLayOut.ActiveActionRender.GlobalProperties.PickSize, false, vdDocument.LockLayerMethodEnum.EnableAddToSelections);
        return AlcMultiline.GetMainFig(f);
      }
      finally
      {
        doc.LockLayerMethod = oldLock;
      }
    }

    /// <summary>
    /// Copies SourceDoc into DestinationDoc by serializing it to a memory stream and loading that
    /// stream. When DestinationDoc is null, a fresh document from a new vdDocumentComponent is used
    /// instead, with undo disabled, contents cleared and the actions stack frozen before loading.
    /// The wait cursor is restored in finally.
    /// </summary>
    public static vdDocument DuplicateDocument(this vdDocument SourceDoc, vdDocument DestinationDoc)
    {
      vdDocument Doc = DestinationDoc;
      Cursor cur = Cursor.Current;
      try
      {
        Cursor.Current = Cursors.WaitCursor;

        if (Doc == null)
        {
          vdDocumentComponent documentDocumentComponent2 = new vdDocumentComponent();
          Doc = documentDocumentComponent2.Document;
          Doc.UndoHistory.PushEnable(false);
          Doc.ClearAll();
          Doc.FreezeActionsStack.Push(true);
        }

        // The compression method is changed on the source and left that way after the copy.
        SourceDoc.FileProperties.CompressionMethod = vdFileProperties.Compression.GZip;

        //save-load to Doc
        MemoryStream stream = SourceDoc.ToStream(true);
        Doc.LoadFromMemory(stream, true);
      }
      finally
      {
        Cursor.Current = cur;
      }
      return Doc;
    }

    #endregion

    #region Convert vdBlock to bytes

    /// <summary>
    /// Moves all model-space figures into a new block and keeps their handles. In the first pass,
    /// each figure is cloned, its handle is stored as text in a temporary "objhandle" XProperty,
    /// and the original is flagged deleted. After the model layout is cleared, the second pass
    /// restores each clone's old handle and drops the temporary property. The block is then added
    /// to the document, and PrepareImages is called on the document before it is returned.
    /// </summary>
    public static vdBlock BlockFromDoc(this vdDocument doc, string blockName)
    {
      vdBlock block = new vdBlock(doc, blockName);//create block for this doc

      foreach (vdFigure fig in doc.Model.Entities)//move figures from model space to block entities
      {
        vdHandle oldHandle = fig.Handle;
        vdFigure figClone = fig.Clone(doc) as vdFigure;

        vdXProperty vdXPropHandle = new vdXProperty();//store old objecthandle in xproperty "objhandle"
        vdXPropHandle.Name = "objhandle";
        vdXPropHandle.PropValue = oldHandle.ToStringValue();
        figClone.XProperties.AddItem(vdXPropHandle);

        fig.Deleted = true;
        block.Entities.AddItem(figClone);
      }
      
      doc.ClearLayoutEntities(doc.Model);

      foreach (vdFigure fig in block.Entities)//update figure handles, now that theyve been added to block entities
      {
        vdXProperty vdXProp = fig.XProperties.FindName("objhandle");//retrieve and remove old xproperty "objhandle"
        string vdXPropValue = (string)vdXProp.PropValue;
        vdHandle handle = new vdHandle();
        // SetValueFromString reads back the text written by ToStringValue in the first loop.
        handle.SetValueFromString(vdXPropValue);
        fig.XProperties.RemoveItem(vdXProp);
        doc.RegisterObjectHandle(fig, handle);
      }
      doc.Blocks.AddItem(block);
      PrepareImages(doc);
      return block;
    }
    #endregion

    #region Row blocks
    /// <summary>
    /// Builds exnFolder/Images/Count/ plus the two-letter UI language. That folder is used only if
    /// it exists and holds at least one file; otherwise the "en" subfolder is used. For example,
    /// language "de" with an empty Count/de folder gives Count/en. The result has no trailing
    /// separator, and GetBlock4Mark adds one.
    /// </summary>
    public static string CountBlocksPath
    {
      get
      {
        string pre=Path.Combine(ilStandardLIB.exnFolder, "Images", "Count") + Path.DirectorySeparatorChar;
        string current = pre + ilLIB.LanguageTwoLetters;
        if (Directory.Exists(current) && Directory.GetFiles(current).Length > 0)
          return current;
        else
          return pre + "en";
      }
    }

    /// <summary>
    /// Purges the block table and then erases the items flagged deleted.
    /// </summary>
    public static void ClearRowBlocks(this vdDocument doc)
    {
      doc.Blocks.Purge();
      doc.ClearEraseItems();
    }
    /// <summary>
    /// Returns null for an empty name. Otherwise the block table is purged first. An existing
    /// non-empty block of that name is reused; if there is none, path + name is tried with vdml,
    /// vdcl and dwg in that order, and the first file that loads wins. A loaded block is renamed,
    /// tagged IsBlock4Mark = 1 and gets its entity colors set; if none loads, ThrowExceptionSNH is
    /// called.
    /// </summary>
    public static vdBlock GetBlock4Mark(this vdDocument doc, ProjectDomain proj, string blkName, double blkSize, ref double ScaleX, ref double ScaleY, string blocksPath = "")
    {
      if (string.IsNullOrEmpty(blkName))
        return null;

      doc.ClearRowBlocks();//True blocks from file

      vdBlock block = doc.Blocks.FindName(blkName);
      if (block == null || block.Entities.Count == 0)
      {
        var exts = new string[] { "vdml", "vdcl", "dwg" };

        var path = (blocksPath == "") ? CountBlocksPath : blocksPath;
        if (!path.EndsWith(Path.DirectorySeparatorChar.ToString())) path += Path.DirectorySeparatorChar;
        foreach (var ext in exts)
        {
          block = doc.Blocks.AddFromFile(path + blkName + "." + ext, true);
          if (block != null)
          {
            break;
          }
        }
        
        if (block != null)
        {
          block.Name = blkName;
          SetXProp(block, IsBlock4Mark, 1);
          SetBlock4MarkEntitiesColor(block);
        }
        else
          ilLIB.ThrowExceptionSNH("Block for mark not found");
      }

      if (block != null)
      {
        // Only the first entity's layer is checked; SetFrozen(false) both thaws it and turns it
        // on.
        if (block.Entities[0].Layer.IsFrozen())
          block.Entities[0].Layer.SetFrozen(false, false);
        Box bbox = block.BoundingBox();
        double dVal = blkSize;
        // A zero size falls back to the unit default, e.g. with unit "mm" 0.15*1000 = 150; a block
        // 10 units wide then gets ScaleX = ScaleY = 15.
        if (IsZero(dVal, EpsilonDouble))
          dVal = GetDefaultBlockMarkSize(DrngUnit(doc, proj));

        ScaleX = dVal / bbox.Width;
        ScaleY = ScaleX;
      }
      return block;
    }
    #endregion

    #region vdLayer
    #region line weight and type
    /// <summary>
    /// A value equal to NonVisibleLineTypeId is not a real weight. It stores LW_70 and sets the
    /// LineNonVisible flag to "1"; any other value is cast to VdConstLineWeight and clears the flag
    /// to "". Figure line types are recomputed only when the flag actually changes, so switching
    /// between two visible weights leaves them alone.
    /// </summary>
    public static void SetLineWeight(this vdLayer lr, int lw)
    {
      string oldNonVisible = GetXPropStr(lr, LineNonVisible);
      if (lw != MeasurementSettings.NonVisibleLineTypeId)
        lr.LineWeight = (VdConstLineWeight)lw;
      else
        lr.LineWeight = VdConstLineWeight.LW_70;
      lr.SetXProp(LineNonVisible, (lw == MeasurementSettings.NonVisibleLineTypeId) ? "1" : "");
      if (oldNonVisible != GetXPropStr(lr, LineNonVisible))
        lr.SetFigsLineType();
    }
    /// <summary>
    /// Reverses SetLineWeight: a null layer or one flagged non-visible yields the sentinel id,
    /// otherwise the stored weight as an int.
    /// </summary>
    public static int GetLineWeight(this vdLayer lr)
    {
      if (lr != null && GetXPropStr(lr, LineNonVisible) != "1")
        return (int)lr.LineWeight;
      else
        return MeasurementSettings.NonVisibleLineTypeId;
    }
    /// <summary>
    /// On a visible layer, each referencing figure gets SOLID when FigType() is 1 and DASHED0
    /// otherwise. On a non-visible layer it gets the layer's own line type, except that hatched
    /// figures get INVISIBLE. Only figures whose line type differs are changed and updated.
    /// </summary>
    public static void SetFigsLineType(this vdLayer lr)
    {
      bool visible = GetXPropStr(lr, LineNonVisible) != "1";
      var SolidLT = lr.Document.LineTypes.FindName("SOLID");
      var DashedLT = lr.Document.LineTypes.FindName("DASHED0");
      var figs = lr.GetReferenceObjects();
      foreach (vdFigure fig in figs)
      {
        vdLineType DesiredLineType = visible ? ((fig.FigType() == 1) ? SolidLT : DashedLT) : lr.LineType;
        if (!visible && fig.HasHatch())
          DesiredLineType = lr.Document.LineTypes.FindName("INVISIBLE");
        if (fig.LineType != DesiredLineType)
        {
          fig.LineType = DesiredLineType;
          fig.UpdateEx();
        }
      }
    }
    #endregion

    /// <summary>
    /// Linear scan of the figures on the layer; id 0 is treated as no id. LrFigId assigns a new id
    /// to any figure that lacks one, so a scan can hand out ids as a side effect.
    /// </summary>
    public static vdFigure GetFigByLrFigId(this vdLayer lr, ulong id)
    {
      if (lr == null || id == 0)
        return null;
      vdEntities figs = lr.GetReferenceObjects();
      foreach (vdFigure fig in figs)
        if (fig.LrFigId() == id)
          return fig;
      return null;
    }
    /// <summary>
    /// Increments and stores the layer's lrFigCounter, so the first id handed out is 1 and 0 stays
    /// free to mean unassigned.
    /// </summary>
    private static ulong GetNextLrId(this vdLayer lr)
    {
      ulong id = lr.GetMsrmntXPropLong(MsrmntXPropsEnum.lrFigCounter) + 1;
      lr.SetMsrmntXProp(MsrmntXPropsEnum.lrFigCounter, id);
      return id;
    }
    /// <summary>
    /// The 0.15 base is scaled as if in meters: cm gives 15, mm 150, km 0.00015, and ft or lf give
    /// a flat 0.5. Any other unit, including "m", keeps 0.15. Matching ignores case, and a null
    /// unit throws on ToLower.
    /// </summary>
    public static double GetDefaultBlockMarkSize(string unit)
    {
      string u = unit.ToLower();
      double val = 0.15;
      if (u == "cm")
        val *= 100;
      else if (u == "mm")
        val *= 1000;
      else if (u == "km")
        val /= 1000;
      else if (u == "ft" || u == "lf")
        val = 0.5;
      return val;
    }

    /// <summary>
    /// Finds the first non-deleted figure whose XProperty text matches by ilLIB.IsEqual and whose
    /// runtime type is exactly the given type; subclasses do not match.
    /// </summary>
    public static vdFigure GetOnXpropAndType(this vdLayer lr, string XPropName, string XPropValue, Type type)
    {
      if (lr == null || lr.Deleted)
        return null;
      vdEntities figs = lr.GetReferenceObjects();
      foreach (vdFigure fig in figs)
        if (!fig.Deleted && ilLIB.IsEqual(XPropValue, fig.GetXPropStr(XPropName)) && type == fig.GetType())
          return fig;
      return null;
    }

    /// <summary>
    /// Block name and size come from the layer's XProperties, with the size parsed by s2d; an empty
    /// size leads to the unit default.
    /// </summary>
    public static vdBlock GetBlock4Mark(this vdLayer lr, ProjectDomain proj, ref double ScaleX, ref double ScaleY, string blocksPath = "")
    {
      if (lr == null || lr.Deleted)
        return null;
      return GetBlock4Mark(lr.Document, proj, lr.XPropValStr(exnExtensions.Block4CountName), ilLIB.s2d(lr.XPropValStr(exnExtensions.Block4CountSize)), ref ScaleX, ref ScaleY, blocksPath);
    }
    /// <summary>
    /// When the active layer is being frozen, layer 0 is thawed and made active first. Freezing
    /// layer 0 while it is active returns without changing anything. Frozen and On are always set
    /// opposite, and the buttons refresh only when freezing with setButtons.
    /// </summary>
    public static void SetFrozen(this vdLayer lr, bool isFrozen, bool adjustActive=false, bool setButtons = false)
    {
      if (lr == null || lr.Deleted)
        return;
      if (isFrozen && lr.Document.ActiveLayer == lr)
      {
        if (lr == lr.Document.Layer0())
          return;
        lr.Document.Layer0().SetFrozen(false, false);
        lr.Document.ActiveLayer = lr.Document.Layer0();
      }
      lr.Frozen = isFrozen;
      lr.On = !isFrozen;
      if (isFrozen & setButtons)
        Notify.SetButtons(Guid.Empty);
    }
    /// <summary>
    /// A layer that is off counts as frozen; a null or deleted layer counts as not frozen.
    /// </summary>
    public static bool IsFrozen(this vdLayer lr)
    {
      return lr == null || lr.Deleted ? false : (lr.Frozen || !lr.On);
    }
    public static void DeleteXProp(this vdLayer lr, string XPropName)
    {
      if (lr == null || lr.Deleted)
        return;
      vdXProperty xp = lr.XProperties.FindName(XPropName);
      if (xp != null)
        lr.XProperties.RemoveItem(xp);
    }
    public static string MeasurementGID(this vdLayer lr)
    {
      if (lr == null || lr.Deleted)
        return string.Empty;
      return lr.GetXPropStr("MSRMNTGID");
    }
    /// <summary>
    /// A layer is a measurement layer when its MSRMNTGID XProperty is non-empty.
    /// </summary>
    public static bool IsMeasurementLayer(this vdLayer lr)
    {
      return lr==null || lr.Deleted ? false : (lr.MeasurementGID() != "");
    }
    public static string MeasurementGID(this vdFigure fig)
    {
      return fig == null ? string.Empty : fig.Layer.MeasurementGID();
    }
    public static bool IsMeasurementLayer(this vdFigure fig)
    {
      return fig != null && fig.Layer.IsMeasurementLayer();
    }
    /// <summary>
    /// The class type follows the document's operation mode: CompareVersions gives
    /// OperationMeasurement, Review gives MeasurementRev, and any other mode gives Measurement. The
    /// stored GID must parse as a Guid.
    /// </summary>
    public static MsrmntBase GetMeasurement(this vdLayer lr, Guid operationId, ProjectDomain proj)
    {
      if (!IsMeasurementLayer(lr))
        ilLIB.ThrowExceptionSNH("Layer does not correspond to measurement");
      MsrmntClassType mct = OperationMode(lr.Document) == DrawingOperationMode.CompareVersions ? MsrmntClassType.OperationMeasurement : (OperationMode(lr.Document) == DrawingOperationMode.Review ? MsrmntClassType.MeasurementRev : MsrmntClassType.Measurement);
      MsrmntBase m = MsrmntBase.LoadMeasurement(operationId, proj, new Guid(lr.MeasurementGID()), mct, lr.Document);
      return m;
    }
    /// <summary>
    /// Returns empty text for a non-measurement layer or a missing MSRMNTValue; otherwise the value
    /// is parsed by s2d and formatted again as a double.
    /// </summary>
    public static string MeasurementRes(this vdLayer lr)
    {
      if (!IsMeasurementLayer(lr))
        return "";
      object o = XPropVal(lr, "MSRMNTValue");
      if (o == null)
        return "";
      return ilLIB.s2d(o.ToString()).ToString();
    }
    /// <summary>
    /// Compares the name exactly and case-sensitively with each SpecialLayers member name, whereas
    /// LayerIs uses ilLIB.IsEqual.
    /// </summary>
    public static bool LayerIsSpecial(this vdLayer lr)
    {
      if (lr == null || lr.Deleted)
        return false;
      foreach (SpecialLayers sl in Enum.GetValues(typeof(SpecialLayers)))
      {
        if (lr.Name == sl.ToString())
          return true;
      }
      return false;
    }
    public static bool LayerIs(this vdLayer lr, SpecialLayers lrType)
    {
      if (lr == null || lr.Deleted)
        return false;
      return ilLIB.IsEqual(lr.Name, lrType.ToString());
    }
    /// <summary>
    /// lr must not be null. The active layer moves to layer 0 first. Returns false when no figures
    /// reference the layer; otherwise all of them are flagged deleted and erased.
    /// </summary>
    public static bool Clear(this vdLayer lr)
    {
      if (lr.Document.ActiveLayer == lr)
      {
        lr.Document.Layer0().SetFrozen(false, false);
        lr.Document.ActiveLayer = lr.Document.Layer0();
      }
      var refs = lr.GetReferenceObjects();
      if (refs.Count == 0)
        return false;
      foreach (vdFigure fig in refs)
        fig.Deleted = true;
      lr.Document.ClearEraseItems();
      return true;
    }
    /// <summary>
    /// After clearing, the layer gets a unique DELETED_ name, leaving its former name unused.
    /// </summary>
    public static void Delete(this vdLayer lr)
    {
      if (lr == null || lr.Deleted)
        return;
      lr.Clear();
      lr.Name = "DELETED_" + Guid.NewGuid().ToString();
      lr.Deleted = true;
    }
    /// <summary>
    /// Matching figures are only flagged deleted and then regenerated; unlike Clear, no
    /// ClearEraseItems call follows.
    /// </summary>
    public static void DeleteObjectsInLayer(this vdLayer lr, string xPropName, string xPropVal)
    {
      if (lr == null || lr.Deleted)
        return;
      vdEntities entities = lr.GetReferenceObjects();
      foreach (vdFigure fig in entities)
        if (ilLIB.IsEqual(fig.GetXPropStr(xPropName), xPropVal))
          fig.Deleted = true;
      lr.Document.CommandAction.RegenAll();
    }
    public static vdFigure GetObjectInLayer(this vdLayer lr, string xPropName, string xPropVal)
    {
      if (lr == null || lr.Deleted)
        return null;
      vdEntities entities = lr.GetReferenceObjects();
      foreach (vdFigure fig in entities)
        if (ilLIB.IsEqual(fig.GetXPropStr(xPropName), xPropVal))
          return fig;
      return null;
    }
    /// <summary>
    /// The cloned layer takes the first free numeric suffix; for example, "Walls" with Walls_1
    /// present becomes Walls_2. Every referencing figure is cloned onto the new layer and added to
    /// the active layout's entities.
    /// </summary>
    public static vdLayer Duplicate(this vdLayer lrSource)
    {
      if (lrSource == null || lrSource.Deleted)
        return null;
      vdDocument doc = lrSource.Document;
      vdLayer lrNew= (vdLayer)lrSource.Clone(doc);
      for (int i = 1; ; i++)
      {
        string name = lrNew.Name + "_" + i.ToString();
        if (doc.Layers.FindName(name) == null)
        {
          lrNew.Name = name;
          break;
        }
      }
      doc.Layers.AddItem(lrNew);
      vdEntities entities = lrSource.GetReferenceObjects();
      foreach (vdFigure fig in entities)
      {
        vdFigure figClone=(vdFigure)fig.Clone(doc);  
        figClone.Layer = lrNew;
        doc.ActiveLayOut.Entities.AddItem(figClone);
      }
      return lrNew;
    }
    public static vdLayer Duplicate(this vdDocument doc, vdLayer lrSource)
    {
      return lrSource.Duplicate();
    }
    #endregion

    #region  insert etc

    public static MeasurementsLabelling.FigDtlType FigLabelType(this vdInsert label)
    {
      return MeasurementsLabelling.MlLabelSheet.FigLabelType(label);
    }

    /// <summary>
    /// Full 3D drawing is set temporarily and the insert updated, so the bounding box is computed
    /// in that mode. The box is copied before finally restores the original flag and updates again.
    /// </summary>
    public static Box GetBoundingBox(this vdInsert ins)
    {
      Draw3DFlagEnum initial = ins.Draw3DFlag;
      try
      {
        ins.Draw3DFlag = Draw3DFlagEnum.DRAW_3D_FULL;// see help of Draw3DFlagEnum for more info
        ins.Update();// must execute this on all blocks after changing 

        return new Box(ins.BoundingBox);
      }
      finally
      {
        ins.Draw3DFlag = initial;
        ins.Update();
      }
    }
    public static string ReadAttribute(this vdInsert ins, string tagName)
    {
      if (ins.Attributes != null)
      {
        vdAttrib att = ins.Attributes.FindTagName(tagName);
        if (att != null)
          return att.ValueString;
      }
      return "";
    }
    /// <summary>
    /// Does nothing when val is null, the insert has no attributes, or the tag is not found.
    /// </summary>
    public static void AssignAttribute(this vdInsert ins, string tagName, object val)
    {
      if (ins.Attributes != null && val != null)
      {
        vdAttrib att = ins.Attributes.FindTagName(tagName);
        if (att != null)
          att.ValueString = val.ToString();
      }
    }
    /// <summary>
    /// The layer lock is lifted for the duration and restored in finally. Scales apply only when
    /// scaleX is non-zero, and scaleY is then taken as given. The angle sets an absolute rotation.
    /// </summary>
    public static void Setup(this vdInsert ins, double scaleX, double scaleY, double angleInDegrees = 0)
    {
      bool oldLock = ins.Layer.Lock;
      try
      {
        ins.Layer.Lock = false;
        if (!IsZero(scaleX, EpsilonDouble))
        {
          ins.Xscale = scaleX;
          ins.Yscale = scaleY;
        }
        ins.Rotate(angleInDegrees);
        ins.Update();
      }
      finally
      {
        ins.Layer.Lock = oldLock;
      }

    }
    /// <summary>
    /// A zero angle returns before any regen. If the document has a drawing image, that image is
    /// rotated instead of the insert; e.g. 90 degrees sets Rotation to π/2. RegenAll runs in
    /// finally.
    /// </summary>
    static void Rotate(this vdInsert ins, double AngleInDegrees)
    {
      if (IsZero(AngleInDegrees, EpsilonDouble))
        return;
      try
      {
        vdImage imgDrng = GetImageDrawing(ins.Document);
        if (imgDrng != null)
        {
          imgDrng.Rotation = Globals.DegreesToRadians(AngleInDegrees);
          imgDrng.Update();
        }
        else
        {
          ins.Rotation = Globals.DegreesToRadians(AngleInDegrees);

          ins.Update();
        }
      }
      finally
      {
        ins.Document.CommandAction.RegenAll();
      }
    }
    #endregion
    #region vdPrimary extensions
    /// <summary>
    /// The id is assigned lazily from the layer counter on the first read. A non-figure or a figure
    /// without a layer returns 0 and stores nothing.
    /// </summary>
    public static ulong LrFigId(this vdPrimary pm)
    {
      ulong id = pm.GetMsrmntXPropLong(MsrmntXPropsEnum.lrFigId);
      if (id == 0 && pm is vdFigure && (pm as vdFigure).Layer != null)
      {
        id = (pm as vdFigure).Layer.GetNextLrId();
        pm.SetMsrmntXProp(MsrmntXPropsEnum.lrFigId, id);
      }
      return id;
    }

    /// <summary>
    /// The id is stored as a Guid and read back through its text. An empty value either creates and
    /// stores a new Guid or returns Guid.Empty, and malformed text throws in the Guid constructor.
    /// </summary>
    public static Guid alcId(this vdPrimary prm, bool createIfNoFound = false)
    {
      string id = prm.GetXPropStr(xpropAlcId);
      if (id == "")
        if (createIfNoFound)
        {
          Guid uid = Guid.NewGuid();
          prm.SetXProp(xpropAlcId, uid);
          return uid;
        }
        else
          return Guid.Empty;
      else
        return new Guid(id);
    }
    /// <summary>
    /// Searches the active layout of a document or the entities of a block; any other object yields
    /// null. Figures without the id property are skipped.
    /// </summary>
    public static vdFigure GetFigureByAlcId(this object obj, Guid id)
    {
      vdEntities cuEntities = obj is vdDocument ? (obj as vdDocument).ActiveLayOut.Entities : (obj is vdBlock ? (obj as vdBlock).Entities : null);
      if (cuEntities == null)
        return null;
      foreach (vdFigure fig in cuEntities)
        if (fig.GetXPropStr(xpropAlcId)!="" && id == new Guid(fig.GetXPropStr(xpropAlcId)))
          return fig;
      return null;
    }

    public static string exnLabel(this vdPrimary prm)
    {
      return GetXPropStr(prm, xpropExnLabel);
    }
      
    /// <summary>
    /// Reads the named token from the trimmed, semicolon-separated FigData property through
    /// ilLIB.ReadToken.
    /// </summary>
    public static string FigDataParam(this vdPrimary pm, string paramName)
    {
      return ilLIB.ReadToken(paramName, pm.GetXPropStr("FigData").Trim(), ";").Trim();
    }
    /// <summary>
    /// XProperties with null values are skipped.
    /// </summary>
    public static void CopyXProps(this vdPrimary Destination, vdPrimary Source, bool valuesAsStrings)
    {
      foreach (vdXProperty vdXProp in Source.XProperties)
        if (vdXProp.PropValue != null)
          Destination.UpdateXProp(vdXProp.Name, valuesAsStrings ? vdXProp.PropValue.ToString() : vdXProp.PropValue);
    }
    /// <summary>
    /// Updates the property if it exists, otherwise creates and adds it, and returns it either way.
    /// </summary>
    public static vdXProperty SetXProp(this vdPrimary pm, string XPropName, object XPropValue)
    {
      vdXProperty xp = pm.XProperties.FindName(XPropName);
      if (xp == null)
      {
        xp = new vdXProperty();
        xp.Name = XPropName;
        pm.XProperties.AddItem(xp);
      }
      xp.PropValue = XPropValue;
      return xp;
    }
    /// <summary>
    /// A missing, null-valued or deleted property gives an empty string.
    /// </summary>
    public static string GetXPropStr(this vdPrimary pm, string XPropName)
    {
      vdXProperty xp = pm.XProperties.FindName(XPropName);
      return xp != null && xp.PropValue != null && !xp.Deleted ? xp.PropValue.ToString() : string.Empty;
    }

    public static void DeleteXProp(this vdPrimary pm, string XPropName)
    {
      vdXProperty xp = pm.XProperties.FindName(XPropName);
      if (xp != null)
        pm.XProperties.RemoveItem(xp);
    }

    /// <summary>
    /// Returns the raw value, or null when missing; unlike GetXPropStr it does not check Deleted.
    /// </summary>
    public static object XPropVal(vdPrimary aObj, string XPropName)
    {
      vdXProperty xp = aObj.XProperties.FindName(XPropName);
      if (xp == null)
        return null;
      return xp.PropValue;
    }
    #endregion
  }
}
