/*
 * Builds and maintains the auxiliary figures drawn around a measurement layer's main outlines:
 * closed band polygons between each outline and its offset at the layer's line width and position
 * (left, right or middle), and small arrowheads showing the outline's direction. Main and
 * auxiliary figures are linked through extended properties. The main figure keeps a
 * semicolon-joined list of aux ids in amAuxFigs, and each aux keeps the main's id in amMainPl and
 * a kind in amAuxFigType. Rectangles, circles, ellipses, lines and arcs are worked on through a
 * temporary polyline from GetTempPolyline, which every caller releases with ClearTempPolyline in a
 * finally block. Static entry points react to measurement edits by offsetting outlines, reversing
 * them or clearing aux figures, then passing main figures to AlcMultilineAction.DoExpand.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using VectorDraw.Professional.ActionUtilities;
using VectorDraw.Professional.vdCollections;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Professional.vdObjects;
using VectorDraw.Professional.Constants;
using VectorDraw.Geometry;
using VectorDraw.Generics;
using VectorDraw.Professional.Utilities;

using ObroRel.Measurements.Common;
using ObroRel.MeasurementsLabelling;
using ObroRel.Measurements.OperationsMode2d.Actions;

using ilVSLib = ILVSLib.ilLIB;
using ilStandardLIB = ILStandardLIB.ilStandardLIB;


namespace ObroRel
{
  /// <summary>
  /// An instance holds one main figure and its project, and Execute rebuilds that figure's aux
  /// figures; everything else is static.
  /// </summary>
  public class AlcMultiline
  {
    /// <summary>
    /// Set only inside Execute from the temporary polyline's document; DrawDirection, AddDirection
    /// and DrawAuxPolyline read it, so they work only when called during Execute.
    /// </summary>
    VectorDraw.Professional.vdObjects.vdDocument m_Doc;
    ProjectDomain m_Proj;
    VectorDraw.Professional.vdPrimaries.vdFigure m_MainFig;

    /////////////////////////////////////////////////
    //Static Methods
    /////////////////////////////////////////////////
    static ulong MainPlAlcId(VectorDraw.Professional.vdPrimaries.vdFigure fig)
    {
      // A non-zero amMainPl value marks an aux figure and names its main figure's id; a null
      // figure counts as not aux.
      if (fig != null)
        return MsrmntXProps.GetMsrmntXPropLong(fig, MsrmntXPropsEnum.amMainPl);

      return 0;
    }

    public static bool FigHasAux(vdFigure fig)
    {
      // A main figure is recognised by a non-empty aux id list, which stays set until
      // DeleteAuxFigures or ClearFig empties it.
      return !string.IsNullOrEmpty(MsrmntXProps.GetMsrmntXPropStr(fig, MsrmntXPropsEnum.amAuxFigs));
    }

    public static bool FigIsAux(vdFigure fig)
    {
      return (MainPlAlcId(fig) != 0);
    }

    /// <summary>
    /// Converts simple shapes to a new polyline and returns a polyline unchanged; any other figure
    /// type yields null, so callers check the result.
    /// </summary>
    public static vdPolyline GetTempPolyline(vdFigure fig)
    {
      vdPolyline plTemp = null;

        if ((fig is vdRect)
        || (fig is vdCircle)
        || (fig is vdEllipse)
        || (fig is vdLine)
        || (fig is vdArc))
        {
          plTemp = fig.ToPolyline();
          // The source shape loses its lrFigId property here; ClearTempPolyline later replaces all
          // of the shape's properties with the temporary polyline's, so the pair must always be
          // called together.
          MsrmntXProps.DeleteMsrmntXProp(fig, MsrmntXPropsEnum.lrFigId);
          fig.UpdateEx();
        }
        else
          plTemp = fig as vdPolyline;

      return plTemp;
    }

    public static void ClearTempPolyline(VectorDraw.Professional.vdPrimaries.vdFigure mainFig, vdPolyline tempPl)
    {
      // Acts only for converted shapes: when GetTempPolyline returned the figure itself, the two
      // references are equal and nothing is touched. The properties gathered on the temporary
      // polyline while drawing, including the aux id list, are copied back before the temporary is
      // deleted.
      if ((mainFig != null) && (tempPl != null) && (mainFig != tempPl))
      {
        mainFig.XProperties.RemoveAll();
        mainFig.CopyXProps(tempPl, false);
        mainFig.UpdateEx();
        tempPl.Delete();
        mainFig.Document.ClearEraseItems();
      }
    }

    static public vdFigure GetMainFig(vdFigure fig)
    {
      if (fig == null)
        return null;

      // For an aux figure this finds its main figure on the same layer; when the lookup returns
      // null, the figure itself is returned.
      vdFigure mainFig = fig.Layer.GetFigByLrFigId(MainPlAlcId(fig));

      return ((mainFig != null) ? mainFig : fig);
    }

    static public void DeleteFig(vdFigure fig)
    {
      // The figure must not be null, because its document is read before anything else; labels,
      // then aux figures, then the figure itself are removed.
      vdDocument doc = fig.Document;

      new MlLabelSheet(null).ClearFigureLabels(fig, 0);

      DeleteAuxFigures(fig);

      fig.ShowGrips = false;
      fig.Delete();
      doc.ClearEraseItems();
    }

    public static void DeleteAuxFigures(vdFigure fig)
    {
      if (fig == null)
      return;

      // The stored value looks like "12;15;18"; each pass takes one id off the front until the
      // string is empty.
      string sAuxFigIDs = MsrmntXProps.GetMsrmntXPropStr(fig, MsrmntXPropsEnum.amAuxFigs);

      while (!string.IsNullOrEmpty(sAuxFigIDs))
      {
        // StrUpToToken works on sAuxFigIDs by reference, and the loop ends only because each call
        // shortens it.
        string sAuxFigID = ilStandardLIB.StrUpToToken(ref sAuxFigIDs, ";");
        
        if (!string.IsNullOrEmpty(sAuxFigID))
        {
          vdFigure auxFig = fig.Layer.GetFigByLrFigId(Convert.ToUInt32(sAuxFigID));

          // An id is deleted only when that figure still points back to this main figure, so an id
          // now held by an unrelated figure is left alone.
          if ((auxFig != null) && MsrmntXProps.GetMsrmntXPropLong(auxFig, MsrmntXPropsEnum.amMainPl) == fig.LrFigId())
            auxFig.Delete();
        }
      }

      // The list is emptied even if some ids were skipped, so FigHasAux turns false afterwards.
      MsrmntXProps.SetMsrmntXProp(fig, MsrmntXPropsEnum.amAuxFigs, string.Empty);
      fig.Document.ClearEraseItems();
    }

    public static void ClearLayerAuxFigs(VectorDraw.Professional.vdPrimaries.vdLayer lr)
    {
      // Deletes every aux figure on the layer whatever its main figure; the main figures keep
      // their amAuxFigs lists, which UpdateMsrmnt relies on to find them again.
      vdEntities entities = lr.GetReferenceObjects();

      foreach (vdFigure fig in entities)
      {
        if (FigIsAux(fig))
          fig.Delete();
      }

      lr.Document.ClearEraseItems();
    }

    /// <summary>
    /// Returns a two-slot array of new polylines that are not added to the document, each holding
    /// only the offset side of one band of mainFig. Returns null when there is no usable polyline
    /// or no aux list; a slot stays null when no matching band was found.
    /// </summary>
    public static vdPolyline [] GetAuxPolylines(int mainLinePos, vdFigure mainFig)
    {
      vdPolyline mainPl = null;

      try
      {
        mainPl = GetTempPolyline(mainFig);

        if (mainPl == null)
          return null;

        string sAuxFigIDs = MsrmntXProps.GetMsrmntXPropStr(mainPl, MsrmntXPropsEnum.amAuxFigs);

        if (string.IsNullOrEmpty(sAuxFigIDs))
          return null;

        vdPolyline[] auxPolylines = new vdPolyline[2];
        double angle = 0.0;
        int svdPolylinesCnt = 0;

        while (!string.IsNullOrEmpty(sAuxFigIDs))
        {
          // A non-numeric id makes Convert.ToUInt32 throw; only polylines of the band kind linked
          // to this main polyline are used.
          vdFigure auxFig = mainPl.Layer.GetFigByLrFigId(Convert.ToUInt32(Convert.ToUInt32(ilStandardLIB.StrUpToToken(ref sAuxFigIDs, ";"))));

          if (
            (auxFig is VectorDraw.Professional.vdFigures.vdPolyline) && 
            (MsrmntXProps.GetMsrmntXPropInt(auxFig, MsrmntXPropsEnum.amAuxFigType) == xpropAuxFigTypeLine) &&
              (MsrmntXProps.GetMsrmntXPropLong(auxFig, MsrmntXPropsEnum.amMainPl) == mainPl.LrFigId()))
          {
            vdPolyline auxPolyline = auxFig as vdPolyline;

            if ((auxPolyline == null) || (auxPolyline.VertexList.Count < 2))
            {
                continue;
            }

            Vertexes vxs = new Vertexes(auxPolyline.VertexList);

            // The reversed copy gives the angle below and, for open outlines, the vertices to
            // filter.
            ReversePolylineVertexes(vxs, false );

            // Included angle, normalised and in degrees, built from main vertex 1, main vertex 0
            // and the band's first reversed vertex; it serves only to order two middle-position
            // bands.
            double auxAngle = ( 
                Globals.RadiansToDegrees(  Globals.FixAngle (   Globals.IncludedAngle(    (gPoint) mainPl.VertexList[1],    (gPoint) mainPl.VertexList[0],    (gPoint) vxs[0]    )  )   )
              );
            

            Vertexes 
            vxsOutput = new Vertexes();
            // Open bands were built as main vertices followed by reversed offset vertices, so
            // reversing puts the offset part first in the main's direction; closed bands were
            // built main loop then offset loop and are kept as stored. Removing every vertex lying
            // on the main outline leaves only the offset side.
            Vertexes vxsAux = ( (mainPl.Flag == VdConstPlineFlag.PlFlagCLOSE) ? auxPolyline.VertexList : vxs );

            //Correct Bridging Aux Problem
            foreach (Vertex vx in vxsAux)
              if (!mainPl.PointOnCurve(vx, true))
                vxsOutput.Add(new Vertex(vx));

            // If every vertex lay on the main outline, as with a zero width band, no polyline is
            // produced for this band.
            if (vxsOutput.Count > 0)
            {    
              vdPolyline newAuxPolylines = new vdPolyline(mainPl.Document);
            
              newAuxPolylines.setDocumentDefaults();
              newAuxPolylines.VertexList.AddRange(vxsOutput);
            
              // The copy keeps the main's closure, its link to the main and the stored offset
              // text, but not amAuxFigType.
              newAuxPolylines.Flag = mainPl.Flag;
              MsrmntXProps.SetMsrmntXProp(newAuxPolylines, MsrmntXPropsEnum.amMainPl, mainPl.LrFigId());
              MsrmntXProps.SetMsrmntXProp(newAuxPolylines, MsrmntXPropsEnum.amAuxFigOffset, MsrmntXProps.GetMsrmntXPropStr(auxFig, MsrmntXPropsEnum.amAuxFigOffset));

              //Used for Bridging Change of Direction management
              CheckFirstLastNodes(newAuxPolylines);

              // Middle position sorts two bands by angle, smaller in slot 0. Example: first band
              // 90°, second 270° gives slots [first, second]; second 45° moves the first into slot
              // 1. The loop stops after two bands.
              if (mainLinePos == xpropMainPlPositionMiddle)
              {
                  svdPolylinesCnt++;

                  if (svdPolylinesCnt == 1)
                  {
                      auxPolylines[0] = newAuxPolylines;
                      angle = auxAngle;
                  }
                  else
                  {
                      if (auxAngle > angle)
                          auxPolylines[1] = newAuxPolylines;
                      else
                      {
                          auxPolylines[1] = auxPolylines[0];
                          auxPolylines[0] = newAuxPolylines;
                      }
                  }

                  if (svdPolylinesCnt == 2)
                      break;
              }
              else
              {
                  // Left fills slot 1 and any other position slot 0; a later band of the same side
                  // replaces an earlier one.
                  if (mainLinePos == xpropMainPlPositionLeft)
                      auxPolylines[1] = newAuxPolylines;
                  else
                      auxPolylines[0] = newAuxPolylines;
              }
            }
          }
        }

        return auxPolylines;
      }
      finally
      {
        // Runs on every exit, including the early null returns, so a converted shape always gets
        // its properties back and the temporary polyline is removed.
        ClearTempPolyline(mainFig, mainPl);
      }
    }

    public static void DoSelection(ProjectDomain proj, vdSelection sel)
    {
      // Only figures with an aux id list are expanded; figures without one are ignored.
      foreach (vdFigure fig in sel)
        if (FigHasAux(fig))
          AlcMultilineAction.DoExpand(proj, null, fig);
    }


    public static void AddFigure(ProjectDomain proj, vdDocument doc, VectorDraw.Professional.vdPrimaries.vdFigure fig)
    {
      // The figure is added to the active layout before expansion.
      doc.ActiveLayOut.Entities.Add(fig);
      AlcMultilineAction.DoExpand(proj, null, fig);
    }

    /// <summary>
    /// Zero offset curves give null and a single curve is returned even when it is not a polyline.
    /// With several curves, non-polylines are ignored and the polyline with most vertices wins, the
    /// first one on ties, so null is possible here too.
    /// </summary>
    static vdCurve GetOffsetPl(vdCurve mainCurve, double offset)
    {
      vdCurves offsetCurves = mainCurve.getOffsetCurve(offset);

      if (offsetCurves.Count == 0)
        return null;

      if (offsetCurves.Count == 1)
        return offsetCurves[0];

      //several offset curves: keep the polyline with most vertexes
      vdPolyline longestPl = null;

      foreach (vdCurve curve in offsetCurves)
      {
        vdPolyline pl = curve as vdPolyline;

        if (pl == null)
          continue;

        if ((longestPl == null) || (longestPl.VertexList.Count < pl.VertexList.Count))
          longestPl = pl;
      }

      return longestPl;
    }

    /// <summary>
    /// Rotates pl's vertices so it starts at the vertex nearest mainPl's first vertex, skipping
    /// vertices whose straight line from that start crosses an outline. Example: four vertices with
    /// index 2 nearest give order 2,3,0,1. Open main outlines are changed only when handleOpen is
    /// set; when every vertex is skipped or index 0 is nearest, nothing moves.
    /// </summary>
    static void RearrangeVertexList(vdPolyline mainPl, vdPolyline pl, bool handleOpen)
    {
      if ((mainPl.Flag == VdConstPlineFlag.PlFlagOPEN) && !handleOpen)
        return;

      int nearestIdx = -1;
      double nearestDist = -1.0;
      gPoint ptFirst = mainPl.VertexList[0];

      for (int i = 0; i < pl.VertexList.Count; i++)
      {
        if (ThereIsIntersection(mainPl, pl, pl.VertexList[i]))
          continue;

        double dist = Math.Abs(((gPoint)pl.VertexList[i]).Distance2D(ptFirst));

        if ((nearestIdx == -1) || (dist < nearestDist))
        {
          nearestIdx = i;
          nearestDist = dist;
        }
      }

      //start the vertex list at the vertex nearest to the main polyline start
      if (nearestIdx > 0)
      {
        // Existing Vertex objects are reused, so each bulge stays with its vertex through the
        // rotation.
        Vertexes vxs = new Vertexes(pl.VertexList.Count);

        for (int i = nearestIdx; i < pl.VertexList.Count; i++)
          vxs.Add(pl.VertexList[i]);

        for (int i = 0; i < nearestIdx; i++)
          vxs.Add(pl.VertexList[i]);

        pl.VertexList.RemoveAll();
        pl.VertexList.AddRange(vxs);
      }
    }

    static bool ThereIsIntersection(vdPolyline mainPl, vdPolyline pl, gPoint pt)
    {
      // Open outlines never count as crossed, which is also why RearrangeVertexList checks every
      // vertex of an open outline.
      if (mainPl.Flag == VdConstPlineFlag.PlFlagOPEN)
        return false;

      // The line starts on the main outline, so one intersection is tolerated and only more than
      // one counts as a crossing.
      vdLine line = new vdLine(mainPl.Document, new gPoint((gPoint)mainPl.VertexList[0]), new gPoint(pt));
      gPoints intersections = new gPoints();

      mainPl.IntersectWith(line, VdConstInters.VdIntOnBothOperands, intersections);

      if (intersections.Count <= 1)
      {
        // Cleared first so the count reflects pl alone when the main outline gave no crossing.
        intersections.RemoveAll();
        pl.IntersectWith(line, VdConstInters.VdIntOnBothOperands, intersections);
      }

      return (intersections.Count > 1);
    }

    static void MovePolyline(vdCurve mainFig, double offset)
    {
      // When the curve has no offset, the figure is left unchanged.
      vdCurve offsetCurve = GetOffsetPl(mainFig, offset);

      if (offsetCurve == null)
        return;

      offsetCurve.SetUnRegisterDocument(mainFig.Document);
      offsetCurve.setDocumentDefaults();
      offsetCurve.Layer = mainFig.Layer;
      // The offset copy takes over the main figure's properties and layer before the original is
      // deleted together with its aux figures and labels.
      offsetCurve.CopyXProps(mainFig, false);

      if (mainFig is vdPolyline)
      {
        // A polyline copy is rotated to start nearest the old start, even for open outlines.
        RearrangeVertexList(mainFig as vdPolyline, offsetCurve as vdPolyline, true);
        offsetCurve.UpdateEx();
      }

      mainFig.Document.ActiveLayOut.Entities.Add(offsetCurve);
      DeleteFig(mainFig);
    }

    static bool MoveMsrmntPolylines(Msrmnt2d msrmnt)
    {
      // The layer keeps the line position the figures were drawn with, and the measurement holds
      // the new one; equal values mean nothing to move.
      int layerLinePos = MsrmntXProps.GetMsrmntXPropInt(msrmnt.MSRMNTLayer, MsrmntXPropsEnum.MSRMNTLinePosition);

      if (msrmnt.MSRMNTLinePosition == layerLinePos)
        return false;

      double plWidth = MsrmntXProps.GetMsrmntXPropDouble(msrmnt.MSRMNTLayer, MsrmntXPropsEnum.MSRMNTLineWidth);
      double offset = 0.0;

      // Offset needed to move outlines from the layer's position to the new one. With width 10:
      // middle to left +5, middle to right -5, left to middle -5, left to right -10, right to
      // middle +5, right to left +10. A zero width or an unknown position gives 0 and returns
      // false.
      if (layerLinePos == xpropMainPlPositionMiddle)
        offset = (msrmnt.MSRMNTLinePosition == xpropMainPlPositionLeft) ? plWidth / 2 : -plWidth / 2;
      else if (layerLinePos == xpropMainPlPositionLeft)
        offset = (msrmnt.MSRMNTLinePosition == xpropMainPlPositionMiddle) ? -plWidth / 2 : -plWidth;
      else if (layerLinePos == xpropMainPlPositionRight)
        offset = (msrmnt.MSRMNTLinePosition == xpropMainPlPositionMiddle) ? plWidth / 2 : plWidth;

      if (exnExtensions.IsZero(offset, 1e-09))
        return false;

      vdEntities ents = msrmnt.MSRMNTLayer.GetReferenceObjects();
      // Main figures are collected first because moving them adds and deletes figures on the same
      // layer while it would still be enumerated.
      List<vdFigure> mainFigs = new List<vdFigure>();

      foreach (vdFigure fig in ents)
        if (!FigIsAux(fig))
          mainFigs.Add(fig);

      foreach (vdFigure fig in mainFigs)
        if (fig is vdCurve)
          MovePolyline(fig as vdCurve, offset);

      // True whenever the offset was non-zero, even if no curve could be moved.
      return true;
    }

    public static bool AdjustMsrmntFigures(Msrmnt2d msrmnt)
    {
      // Deleted rows, predefined fixed line mode and measurements without a layer are never
      // adjusted.
      if (msrmnt.MsrmntRowState == DataRowState.Deleted)
        return false;

      if (msrmnt.MSRMNTLineMode == LineMode.PredefinedFixed)
        return false;

      if (msrmnt.MSRMNTLayer == null)
        return false;

      bool changed = false;
      DataRow row = msrmnt.MsrmntRow;

      // Work is done only when line mode, width or position changed in the data row; the result is
      // true if outlines moved or any DoExpand call reported a change.
      if (ilVSLib.ValueModified(row, HostServices.MsrmntFields.MSRMNTLineMode.ToString())
        || ilVSLib.ValueModified(row, HostServices.MsrmntFields.MSRMNTLineWidth.ToString())
        || ilVSLib.ValueModified(row, HostServices.MsrmntFields.MSRMNTLinePosition.ToString()))
      {
        changed = MoveMsrmntPolylines(msrmnt);

        vdEntities ents = msrmnt.MSRMNTLayer.GetReferenceObjects();

        foreach (vdFigure fig in ents)
          if (!FigIsAux(fig) && AlcMultilineAction.DoExpand(msrmnt.Proj, msrmnt, fig))
            changed = true;
      }

      return changed;
    }

    /// <summary>
    /// Reverses in place and shifts bulges, since a bulge belongs to the segment leaving its vertex
    /// and changes sign when that segment is travelled backwards. Open A(b0),B(b1),C(b2) becomes
    /// C(-b1),B(-b0),A with no bulge assigned. Closed input is first rotated, so A,B,C becomes
    /// A(-b2),C(-b1),B(-b0), keeping A first and the vertex count unchanged.
    /// </summary>
    public static void ReversePolylineVertexes(Vertexes vxs, bool isClosed)
    {
      if (isClosed)
      {
        vxs.Add(new Vertex(vxs[0]));
        vxs.RemoveAt(0);
      }

      gPoint[] points = new gPoint[vxs.Count];
      double[] bulges = new double[vxs.Count];

      for (int i = 0; i < points.Length; i++)
      {
        points[points.Length - 1 - i] = new gPoint((gPoint)vxs[i]);
        bulges[points.Length - 1 - i] = vxs[i].Bulge;
      }

      for (int i = 0; i < points.Length; i++)
      {
        vxs[i] = new Vertex(new gPoint(points[i]));

        if (i < points.Length - 1)
          vxs[i].Bulge = -bulges[i + 1];
        else if (isClosed)
          vxs[i].Bulge = -bulges[0];
      }
    }

    static Msrmnt2d MsrmntFromFig(ProjectDomain proj, vdFigure mainFig)
    {
      // GetMainFig returns null only for a null figure, so this returns early before the layer is
      // read.
      if (GetMainFig(mainFig) == null)
        return null;

      vdLayer layer = mainFig.Layer;

      if (!exnExtensions.IsMeasurementLayer(layer))
        return null;

      // Null when the layer is not a measurement layer or its measurement is not a 2D one.
      return exnExtensions.GetMeasurement(layer, Guid.Empty, proj) as Msrmnt2d;
    }


    /////////////////////////////////////////////////
    //Instance Methods
    /////////////////////////////////////////////////
    public AlcMultiline(ProjectDomain proj, vdFigure mainFig)
    {
      m_Proj = proj;
      m_MainFig = mainFig;
    }

    public bool Execute()
    {
      // Aux figures never get aux figures of their own.
      if (FigIsAux(m_MainFig))
        return false;

      vdPolyline mainPl = null;

      try
      {
        mainPl = GetTempPolyline(m_MainFig);

        if ((mainPl == null) || (mainPl.VertexList.Count < 2))
          return false;

        m_Doc = mainPl.Document;

        // Width and position are read from the layer properties, not from the measurement record.
        double plWidth = MsrmntXProps.GetMsrmntXPropDouble(mainPl.Layer, MsrmntXPropsEnum.MSRMNTLineWidth);
        int mainLinePos = MsrmntXProps.GetMsrmntXPropInt(mainPl.Layer, MsrmntXPropsEnum.MSRMNTLinePosition);

        // Closing an outline whose last vertex repeats the first comes before drawing, so the
        // offsets below see a closed outline.
        CheckFirstLastNodes(mainPl);
        // Old aux figures go before new ones are drawn, since AddAuxHandle appends to the existing
        // id list.
        DeleteAuxFigures(mainPl);

        // Middle draws one band on each side at half the width; a position other than 1, 2 or 3
        // draws no band, but the arrows are still drawn.
        if (mainLinePos == xpropMainPlPositionMiddle)
        {
          DrawAuxLines(mainPl, plWidth / 2);
          DrawAuxLines(mainPl, -plWidth / 2);
        }
        else if (mainLinePos == xpropMainPlPositionLeft)
          DrawAuxLines(mainPl, -plWidth);
        else if (mainLinePos == xpropMainPlPositionRight)
          DrawAuxLines(mainPl, plWidth);

        DrawDirection(mainPl, plWidth);

        // True even when an offset could not be built and no band was drawn.
        return true;
      }
      finally
      {
        ClearTempPolyline(m_MainFig, mainPl);
      }
    }

    /// <summary>
    /// Puts one arrowhead on each segment at its later vertex, plus one at vertex 0 for the closing
    /// segment of a closed outline. Arrow length is 20% of the width passed in: width 2.5 gives
    /// 0.5, and zero width gives zero-length arrows.
    /// </summary>
    void DrawDirection(vdPolyline mainPl, double offset)
    {
      gPoint ptStart, ptEnd;
      int iFirst = (mainPl.Flag == VdConstPlineFlag.PlFlagOPEN) ? mainPl.VertexList.Count : mainPl.VertexList.Count + 1;

      for (int iCurr = 1; iCurr < iFirst; iCurr++)
      {
        Vertex vxStart, vxEnd;

        if (iCurr < mainPl.VertexList.Count)
        {
          vxStart = mainPl.VertexList[iCurr];
          vxEnd = mainPl.VertexList[iCurr - 1];
        }
        else
        {
          vxStart = mainPl.VertexList[0];
          vxEnd = mainPl.VertexList[mainPl.VertexList.Count - 1];
        }

        ptStart = (gPoint)vxStart.AsgPoint();
        ptEnd = (gPoint)vxEnd.AsgPoint();

        gPoint ptCenter;
        double rad = 0.0;
        double angArcStart = 0.0;
        double angArcEnd = 0.0;

        // For an arc segment the tip moves to the sampled arc point nearest the segment's later
        // vertex, and the heading comes from a neighbouring sample, so the arrow follows the curve
        // instead of the chord; index 0 uses sample 1 as neighbour.
        bool isArc = Globals.Bulge2Arc(vxEnd, vxStart, out ptCenter, out rad, out angArcStart, out angArcEnd);

        if (isArc)
        {
          vdArc arc = new vdArc(m_Doc, ptCenter, rad, angArcStart, angArcEnd);
          gPoints ptsArc = arc.GetSamplePoints(0, 0.0);

          if (ptsArc.Count < 2)
            continue;

          // Samples are moved from the arc's own coordinate system into world coordinates before
          // being compared with the vertex.
          arc.ECSMatrix.Transform(ptsArc);

          int n = 0;
          double ldiff = -1;

          for (int i = 0; i < ptsArc.Count; i++)
          {
            double diff = System.Math.Abs(ptStart.Distance2D(ptsArc[i]));

            if (i == 0)
              ldiff = diff;
            else
              if (diff < ldiff)
              {
                n = i;
                ldiff = diff;
              }  
          }

          ptStart = (gPoint) ptsArc[n];
          ptEnd = (gPoint) ptsArc[(n == 0) ? 1 : n - 1];
        }

        // Turning the heading by 180° points back along the segment, and subtracting ArrowAngle
        // sets the first barb 30° to one side; AddDirection adds 60° for the second barb.
        double angle = ptEnd.GetAngle(ptStart) + Globals.DegreesToRadians(180) - ArrowAngle;

        AddDirection(mainPl, ptStart, angle, offset * ArrowLengthToWidth / 100);
      }
    }

    /// <summary>
    /// Builds an open three-vertex polyline (barb end, tip, barb end) on the main's layer, tags it
    /// as a direction aux linked to the main and records its id on the main.
    /// </summary>
    void AddDirection(vdPolyline mainPl, gPoint ptCurrent, double angle, double len)
    {
      vdPolyline dirPolyline = new vdPolyline();
      
      dirPolyline.SetUnRegisterDocument(m_Doc);
      dirPolyline.setDocumentDefaults();

      dirPolyline.VertexList.Add(ptCurrent.Polar(Globals.FixAngle(angle), len));
      dirPolyline.VertexList.Add(ptCurrent);

      angle += 2 * ArrowAngle;

      dirPolyline.VertexList.Add(ptCurrent.Polar(Globals.FixAngle(angle), len));
      dirPolyline.Layer = mainPl.Layer;

      m_Doc.ActiveLayOut.Entities.Add(dirPolyline);
      MsrmntXProps.SetMsrmntXProp(dirPolyline, MsrmntXPropsEnum.amAuxFigType, xpropAuxFigTypeDirection);
      MsrmntXProps.SetMsrmntXProp(dirPolyline, MsrmntXPropsEnum.amMainPl, mainPl.LrFigId());
      dirPolyline.Update();

      AddAuxHandle(mainPl, dirPolyline);
    }

    void DrawAuxLines(vdPolyline mainPl, double offset)
    {
      if ((mainPl == null) || (mainPl.VertexList.Count == 0))
        return;

      // The flag is saved because an open outline that ends where it starts is treated as closed
      // below, and the finally block restores it.
      VdConstPlineFlag loopFlag = mainPl.Flag;

      try
      {
        gPoint ptFirst = new gPoint((gPoint)mainPl.VertexList[0]);

        if (mainPl.Flag == VdConstPlineFlag.PlFlagOPEN)
        {
          // Only outlines with more than two vertices are checked, so a two-vertex outline whose
          // ends coincide stays open.
          gPoint ptLast = (mainPl.VertexList.Count > 2) ? new gPoint((gPoint)mainPl.VertexList[mainPl.VertexList.Count - 1]) : null;
          if ((ptLast != null) && (ptFirst.IsEqual(ptLast, 1e-09)))
            mainPl.Flag = VdConstPlineFlag.PlFlagCLOSE;
        }

        vdPolyline offsetPl = GetOffsetPl(mainPl, offset) as vdPolyline;

        if (offsetPl == null)
          return;

        // The offset takes the main's flag, including the temporary closed flag.
        offsetPl.Flag = mainPl.Flag;

        Vertexes points = new Vertexes();

        // Open: main vertices then reversed offset vertices, going round the band. Closed: main
        // loop, back to its start, the offset loop rotated to start near that point, then back to
        // the offset's first vertex, which joins the two loops with a bridging edge.
        points.AddRange(mainPl.VertexList);

        if (mainPl.Flag == VdConstPlineFlag.PlFlagCLOSE)
        {
          RearrangeVertexList(mainPl, offsetPl, false);
          points.Add(ptFirst);
        }
        else
          ReversePolylineVertexes(offsetPl.VertexList, false);

        points.AddRange(offsetPl.VertexList);

        if (mainPl.Flag == VdConstPlineFlag.PlFlagCLOSE)
          points.Add(offsetPl.VertexList[0]);

        DrawAuxPolyline(mainPl, points, offset);
      }
      finally
      {
        if (mainPl.Flag != loopFlag)
        {
          mainPl.Flag = loopFlag;
          mainPl.Update();
        }
      }
    }

    void DrawAuxPolyline(vdPolyline mainPl, Vertexes vxs, double offset)
    {
      vdPolyline auxPolyline = new vdPolyline();

      auxPolyline.SetUnRegisterDocument(m_Doc);
      auxPolyline.setDocumentDefaults();
      auxPolyline.VertexList.AddRange(vxs);
      // The last bulge is cleared so the closing edge back to the first vertex is straight.
      auxPolyline.VertexList[auxPolyline.VertexList.Count - 1].Bulge = 0.0;
      auxPolyline.Flag = VdConstPlineFlag.PlFlagCLOSE;
      auxPolyline.Layer = mainPl.Layer;
      auxPolyline.LineWeight = VdConstLineWeight.LW_15;
      auxPolyline.LineType = mainPl.LineType;

      int svdMultiline_Transparency = MsrmntXProps.GetMsrmntXPropInt(mainPl.Layer, MsrmntXPropsEnum.MSRMNTLineColorTransparency);
      
      // Figures of type 1 get a solid fill whose transparency value is round(255 × (100 − t) /
      // 100) for the layer percentage t: t 25 gives 191, t 0 gives 255 and t 100 gives 0. Other
      // figures get a hatch pattern with value 0.
      if (MsrmntXProps.FigType(mainPl) == 1)
      {
        //To get rid of the Hatch Pattern and only use the solid fill color
        auxPolyline.HatchProperties = new vdHatchProperties(VdConstFill.VdFillModeSolid);
        auxPolyline.HatchProperties.Solid2dTransparency = (byte) Math.Round((255.0*(100.0-svdMultiline_Transparency))/100.0);   
      }
      else
      {
        auxPolyline.HatchProperties = new vdHatchProperties(VdConstFill.VdFillModeHatchPattern);
        auxPolyline.HatchProperties.Solid2dTransparency = (byte) Math.Round(0.0);      
      }
      

      m_Doc.ActiveLayOut.Entities.Add(auxPolyline);
      MsrmntXProps.SetMsrmntXProp(auxPolyline, MsrmntXPropsEnum.amAuxFigType, xpropAuxFigTypeLine);
      MsrmntXProps.SetMsrmntXProp(auxPolyline, MsrmntXPropsEnum.amMainPl, mainPl.LrFigId());
      // The signed offset is kept as text, so GetAuxPolylines can copy it to its results.
      MsrmntXProps.SetMsrmntXProp(auxPolyline, MsrmntXPropsEnum.amAuxFigOffset, ilVSLib.Func2Store(offset.ToString()));

      auxPolyline.Invalidate();

      auxPolyline.Update();

      AddAuxHandle(mainPl, auxPolyline);
    }

    void AddAuxHandle(vdPolyline mainPl, vdFigure fig)
    {
      // Appends the new id to the main's list, with ";" only between ids, giving "12", then
      // "12;15".
      string sAuxFigIDs = MsrmntXProps.GetMsrmntXPropStr(mainPl, MsrmntXPropsEnum.amAuxFigs);

      sAuxFigIDs += (sAuxFigIDs == string.Empty ? "" : ";") + fig.LrFigId().ToString();

      MsrmntXProps.SetMsrmntXProp(mainPl, MsrmntXPropsEnum.amAuxFigs, sAuxFigIDs);
    }

    /// <summary>
    /// Values of the MSRMNTLinePosition property on layers and measurements.
    /// </summary>
    static int xpropMainPlPositionLeft = 1;
    static int xpropMainPlPositionRight = 2;
    static int xpropMainPlPositionMiddle = 3;

    /// <summary>
    /// Values of amAuxFigType; only band polylines are read back by GetAuxPolylines.
    /// </summary>
    static int xpropAuxFigTypeLine = 1;
    static int xpropAuxFigTypeDirection = 2;
    /// <summary>
    /// Half the opening of an arrowhead, and arrow length as a percentage of the line width.
    /// </summary>
    static double ArrowAngle = Globals.DegreesToRadians(30);
    static double ArrowLengthToWidth = 20.0;

    public static void ChangeOffsetSide(ProjectDomain proj, vdFigure mainFig)
    {
      Msrmnt2d measurement = MsrmntFromFig(proj, mainFig);

      if (measurement == null)
        return;

      // Only left and right positions can swap sides; middle returns without changes.
      if (measurement.MSRMNTLinePosition == xpropMainPlPositionMiddle)
        return;

      double width = measurement.MSRMNTLineWidth;

      //"Muda largura da linha de medição para zero"
      measurement.MSRMNTLineWidth = 0;

      //"Muda posição das linhas auxiliares da medição" 
      if (measurement.MSRMNTLinePosition == xpropMainPlPositionLeft)
        measurement.MSRMNTLinePosition = xpropMainPlPositionRight;
      else
        measurement.MSRMNTLinePosition = xpropMainPlPositionLeft;

      //"apaga as linhas auxiliares"
      vdEntities ents = mainFig.Layer.GetReferenceObjects();

      // First pass with zero width and the flipped position; the second pass below runs with the
      // original width restored.
      foreach (vdFigure fig in ents)
        if (!FigIsAux(fig))
          AlcMultilineAction.DoExpand(proj, measurement, fig);

      //"Submete as linhas auxiliares a transformações de alargar ou deslocar"
      measurement.MSRMNTLineWidth = width;

      // The entity list is read again so the second pass sees whatever figures the first pass
      // left.
      ents = mainFig.Layer.GetReferenceObjects();

      foreach (vdFigure fig in ents)
        if (!FigIsAux(fig))
          AlcMultilineAction.DoExpand(proj, measurement, fig);

      Msrmnt2d.Calc2d(measurement, true, true, true, true, null);

    }

    static public void ChangeDirection(ProjectDomain proj, vdFigure mainFig)
    {
      Msrmnt2d measurement = MsrmntFromFig(proj, mainFig);

      if (measurement == null)
        return;

      //change line position from left to right
      if (measurement.MSRMNTLinePosition == xpropMainPlPositionLeft)
        measurement.MSRMNTLinePosition = xpropMainPlPositionRight;
      else if (measurement.MSRMNTLinePosition == xpropMainPlPositionRight)
        measurement.MSRMNTLinePosition = xpropMainPlPositionLeft;

      //don't change the value 'cause it would change all layers
      MsrmntXProps.SetMsrmntXProp(measurement.MSRMNTLayer, MsrmntXPropsEnum.MSRMNTLinePosition, measurement.MSRMNTLinePosition);

      //change the direction of mainLines
      vdEntities mainFigs = mainFig.Layer.GetReferenceObjects();

      foreach (vdFigure mainplfig in mainFigs)
      {
        // Deleted figures, aux figures, circles and ellipses are skipped; every other main figure
        // on the layer is reversed.
        if (mainplfig.Deleted)
          continue;

        if (FigIsAux(mainplfig))
          continue;

        if ((mainplfig is vdCircle) || (mainplfig is vdEllipse))
          continue;

        vdPolyline mainPl = null;

        try
        {
          mainPl = GetTempPolyline(mainplfig);

          ReversePolylineVertexes(mainPl.VertexList, (mainPl.Flag == VdConstPlineFlag.PlFlagCLOSE));
          mainPl.UpdateEx();

          //Check if it has FigData and update FigData
          string roomName = null;

          bool isValidCoordSystem = true;
          // FigData holds the outline's coordinates, which must be reversed to match the new
          // vertex order.
          string[] coordValues    = mainPl.GetFigureData(ref roomName, ref isValidCoordSystem);

          if (coordValues != null)
          {
            //Reverse order only if isValidCoordSystem 
            //note: if is polylline and is closed until close coordinates are not on figdata
            if (isValidCoordSystem && mainPl.Flag == VdConstPlineFlag.PlFlagCLOSE) 
            {
              //keep the first coordinate position
              List<string> coordValList = (coordValues.AsEnumerable().Reverse().ToList());
              // For closed outlines the first coordinate stays first, as in
              // ReversePolylineVertexes: [a,b,c,d] reversed is [d,c,b,a], inserting a gives
              // [a,d,c,b,a], and dropping the last gives [a,d,c,b].
              coordValList.Insert(0, coordValues[0]);
              coordValList.RemoveAt(coordValList.Count - 1);
              coordValues = coordValList.ToArray();
            }
            else
              coordValues = coordValues.AsEnumerable().Reverse().ToArray();

            string strCoordValues = "";

            for (int n = 0; n < coordValues.Length; n++)
              strCoordValues = strCoordValues + (string.IsNullOrEmpty(strCoordValues) ? string.Empty : "/") + coordValues[n];
          
            // Stored again as room name, "=", and the coordinates joined with "/".
            mainPl.SetXProp("FigData", roomName + "=" + strCoordValues);
          }

          // Expansion runs on the temporary polyline, so its new aux ids are copied back onto a
          // converted shape in the finally block.
          AlcMultilineAction.DoExpand(proj, null, mainPl);
        }
        finally
        {
          ClearTempPolyline(mainplfig, mainPl);
        }
      }

      Msrmnt2d.Calc2d(measurement, true, true, true, true, null);
    }

    public static void UpdateMsrmnt(MsrmntBase msrmntBase)
    {
      Msrmnt2d m = msrmntBase as Msrmnt2d;

      if (m == null)
        return;

      // Measurements without a layer or in predefined fixed line mode are left alone.
      if ((m.MSRMNTLayer == null) || (m.MSRMNTLineMode == LineMode.PredefinedFixed))
        return;

      // Main figures keep their aux id lists after this clearing, so FigHasAux still finds them
      // for re-expansion.
      ClearLayerAuxFigs(m.MSRMNTLayer);

      vdEntities ents = m.MSRMNTLayer.GetReferenceObjects();

      foreach (vdFigure fig in ents)
        if (FigHasAux(fig))
          AlcMultilineAction.DoExpand(m.Proj, m, fig);
    }

    /// <summary>
    /// Rewrites FigData without one coordinate: removing index 3 of a/b/c/d leaves a/b/c. Nothing
    /// is written when the data is missing or its coordinate system is invalid.
    /// </summary>
    static void RemoveNodeFigData(vdPolyline pl, int nodeToRemove)
    {
      string roomName = null;
      bool isValidCoordSystem = true;
      string[] coordValues = pl.GetFigureData(ref roomName, ref isValidCoordSystem);

      if (isValidCoordSystem && coordValues != null)
      {
        string strCoordValues = "";

        for (int i = 0; i < coordValues.Length; i++)
          if (i != nodeToRemove)
            strCoordValues = strCoordValues + (string.IsNullOrEmpty(strCoordValues) ? string.Empty : "/") + coordValues[i];

        pl.SetXProp("FigData", roomName + "=" + strCoordValues);
      }
    }

    static void CheckFirstLastNodes(vdPolyline pl2Adjust)
    {
      //There is a problem with a polyline 3 nodes when it's close in the first and last node, if we calculate the offset in the second node happens the bulging effect, 
      //and the polyline is not closed, somtimes it is corrected, sometimes not.
      //and if we calculate the offset in the first node happens the sparse effect, it gets open.
      //"If (pl2Adjust.VertexList.Count = 3) Then" to adjust only if it has 3 or more nodes.
      //I tried doing the calculations and once it's time to add the polyline to drawing my code executes a circle and does new calculations, 
      //I made some test and it got worst, I guess it depends on the method mainPl.OffSetArray because it is like that.

      //VertexList arrangement in SetPolylineAction doesn't work when the polyline is open

      if (((pl2Adjust.VertexList.Count > 2) && (!pl2Adjust.IsCircle())))
      {
        //added because 2 node and 3 node polyline creashs and if 3 it is a sector.
        //Only sectors are tested at the supponsition that it could be ok and some other times it could go wrong.
        if (pl2Adjust.VertexList.Count == 3)
          if (!exnExtensions.IsZero(pl2Adjust.VertexList[0].Bulge, 1e-09) ||
              !exnExtensions.IsZero(pl2Adjust.VertexList[1].Bulge, 1e-09) ||
              !exnExtensions.IsZero(pl2Adjust.VertexList[2].Bulge, 1e-09))
            return;

        // The layer width serves as the tolerance for deciding that an open outline's ends meet.
        double pwidth = MsrmntXProps.GetMsrmntXPropDouble(pl2Adjust.Layer, MsrmntXPropsEnum.MSRMNTLineWidth);

        bool isTheLastSegmentToBeRemoved = false;

        //"if polyline is hatch closed"
        if (((pl2Adjust.Flag == VdConstPlineFlag.PlFlagOPEN) && (exnExtensions.IsZero(pl2Adjust.VertexList[0].Distance2D(pl2Adjust.VertexList[pl2Adjust.VertexList.Count - 1]), pwidth))))
          isTheLastSegmentToBeRemoved = true;

        // "if polyline is closed"
        if ((pl2Adjust.Flag == VdConstPlineFlag.PlFlagCLOSE) && (exnExtensions.IsZero(pl2Adjust.VertexList[0].Distance2D(pl2Adjust.VertexList[pl2Adjust.VertexList.Count - 1]), 1e-09)))
          isTheLastSegmentToBeRemoved = true;

        // Example: an open square drawn with five vertices, the last equal to the first, becomes a
        // closed four-vertex polyline, and its FigData loses the matching last coordinate.
        if (isTheLastSegmentToBeRemoved)//'ApendPoint have to be made programmacally because vertex(1).x start culture setting is 0, the polyline becomes irregular
        {
          RemoveNodeFigData(pl2Adjust, pl2Adjust.VertexList.Count - 1);

          pl2Adjust.VertexList.RemoveAt(pl2Adjust.VertexList.Count - 1);
          pl2Adjust.Flag = VdConstPlineFlag.PlFlagCLOSE;

          pl2Adjust.Update();
        }
      }
    }

    public static void ClearFig(vdFigure fig)
    {
      // Only a figure with a non-empty aux list loses that list and its lrFigId property; its aux
      // figures themselves are not deleted here.
      if (FigHasAux(fig))
      {
        MsrmntXProps.DeleteMsrmntXProp(fig, MsrmntXPropsEnum.amAuxFigs);
        MsrmntXProps.DeleteMsrmntXProp(fig, MsrmntXPropsEnum.lrFigId);
      }
    }
  }
}
