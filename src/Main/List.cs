namespace ObroRel.Main
{
  using System.Collections.Generic;
  using DevExpress.XtraTreeList;
  using DevExpress.XtraTreeList.Nodes;

  // Nodes of a tree list: the nodes given, each followed by all the nodes under it, in tree order
  public static class List
  {
    /// <summary>
    /// Each node appears once, at its first position, followed by everything under it.
    /// </summary>
    public static List<TreeListNode> GetNodes(TreeList tl, List<TreeListNode> nodes)
    {
      List<TreeListNode> res = new List<TreeListNode>();
      foreach (TreeListNode node in nodes)
        AddNode(res, node);
      return res;
    }

    static void AddNode(List<TreeListNode> res, TreeListNode node)
    {
      // Null entries are skipped. A node already collected, such as one given both directly and
      // under a given ancestor, is not added again, and neither is its subtree.
      if (node == null || res.Contains(node)) return;
      res.Add(node);
      foreach (TreeListNode child in node.Nodes)
        AddNode(res, child);
    }
  }
}
