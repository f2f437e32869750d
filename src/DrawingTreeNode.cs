namespace ObroRel.Drawing
{
  using System;

  // A folder, drawing or sheet of the project's drawings tree (DrawingsTree.BindingNodes)
  public class DrawingTreeNode
  {
    public Guid Id { get; set; }
    public Guid ParentId { get; set; }
    public int Pos { get; set; }
    public string Descr { get; set; }
    public DrawingTreeNodeType Type { get; set; }
    public string OriginalPath { get; set; }
  }
}
