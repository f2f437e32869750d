namespace ObroRel
{
  // The kind of a node of the drawings tree. The drawing and sheet kinds keep the numbers of the operation modes stored
  // with them in DRNGOperationMode (drawing = NA, modelSpace = measuring sheet, layout = rebar sheet).
  public enum DrawingTreeNodeType
  {
    drawing = 0, Drawing = 0, DRAWING = 0, dtntDrawing = 0, dtnDrawing = 0,
    modelSpace = 1, Sheet = 1, dtnSheet = 1, dtntMeasurementSheet = 1,
    layout = 2, dtntRebarSheet = 2,
    Sheet3d = 3,
    folder = 4, dtntDirectory = 4, dtnGroup = 4,
    dtnInvalidNode = 5,
    dtnConstructionProposal = 6
  }
}
