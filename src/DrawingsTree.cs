/*
 * Loads a project's drawing folders and drawings into one flat list of tree nodes, lets callers
 * add, find and delete nodes, and writes those edits back into the loaded DataSet before saving
 * it. Refresh fetches the data through the project services, optionally under a shared lock, and
 * builds m_Nodes from two tables. BindingNodes wraps that list, and every edit goes through it.
 * Deletions are kept in m_DeletedNodes until Save, which runs UpdateTable once per node type and
 * then hands the DataSet to SaveData.
 */
namespace ObroRel.Drawing
{
  using System;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Data;
  using System.Linq;
  using System.Windows.Forms;
  using HostServices;

  using ILStandardLIB;
  using ILVSLib;

  public class DrawingsTree
  {
    private ProjectDomain m_Proj;
    private DataSet       m_Drawings;

    private List<DrawingTreeNode>   m_Nodes;
    /// <summary>
    /// Holds only the id and type of each removed node until Save. It is null when no deletions are
    /// pending.
    /// </summary>
    private List<DrawingTreeNode>   m_DeletedNodes;
    /// <summary>
    /// Built on first use of BindingNodes over m_Nodes, so edits made through it change m_Nodes
    /// too. Refresh sets it back to null, so the next access wraps the newly built list.
    /// </summary>
    private BindingList<DrawingTreeNode> m_BindingNodes = null;

    public bool   DataLocked     { get; set; }

    public BindingList<DrawingTreeNode> BindingNodes
    {
      get
      {
        if (m_BindingNodes == null) m_BindingNodes = new BindingList<DrawingTreeNode>(m_Nodes);
        return m_BindingNodes;
      }
    }

    public string UserEditingData = ""; // Για όσο διάστημα προβάλλονται τα σχέδια, δεν επιτρέπεται η επιλογή κατάστασης που ενεργοποιεί το DataLock
                                        // Για να ενεργοποιηθεί η κατάσταση DataLocx λαμβάνεται ένα DataLock στα Σχέδια του έργου
                                        // Το DataLock αυτό είναι τύπου Shared (επιτρέπει αποθήκευση), οπότε όσο κατέχεται επιτυγχάνει να απέχει κάθε άλλη πιθτανότητα
                                        // ενεργοποίησης της κατάστασης DataLock

    public DrawingsTree(ProjectDomain proj, DrawingsTreeMode drawingsTreeMode)
    {
      m_Proj = proj;
      Refresh(drawingsTreeMode, true);
    }

    public void Refresh(DrawingsTreeMode drawingsTreeMode, bool lockData)
    {
      var saveCursor = Cursor.Current;
      try
      {
        Cursor.Current = Cursors.WaitCursor;

        m_DeletedNodes = null;
        m_BindingNodes = null;

        // The code reads folders from Tables[1] and drawings from Tables[0]. Both items are keyed
        // by the project GID. With lockData the load uses Shared mode on the project and folder
        // items.
        m_Drawings = m_Proj.Services.LoadData(m_Proj.OperationId,
                                              null,
                                              new DataItem[] { DataItem.DRAWINGS, DataItem.DRAWING_FOLDERS },
                                              new string[] { m_Proj.ProjGID.ToString(), m_Proj.ProjGID.ToString() },
                                              new object[2],
                                              lockData ? ObjectUseMode.Shared : ObjectUseMode.None,
                                              lockData ? new DataItem[] { DataItem.PROJECT, DataItem.DRAWING_FOLDERS } : null);
        // DataLocked is assigned only when lockData is true; otherwise it keeps its previous
        // value. CanLockData may also fill UserEditingData through the ref argument.
        if (lockData) DataLocked = m_Proj.Services.CanLockData(DataItem.DRAWING_FOLDERS, m_Proj.ProjGID.ToString(), ref UserEditingData);

        var folders = from folder in m_Drawings.Tables[1].AsEnumerable()
                      select new DrawingTreeNode { Id           = new Guid(folder["ObjGID"].ToString()),
                                                   ParentId     = new Guid(folder["ObjParentGID"].ToString()),
                                                   Pos          = Convert.ToInt32(folder["ObjPos"].ToString()),
                                                   Descr        = folder["FldrDescr"].ToString(),
                                                   Type         = DrawingTreeNodeType.folder,
                                                   OriginalPath = ""};
        // Keeps rows whose DRNGOperationMode equals the requested mode's integer value, and also
        // every row whose mode equals the drawing node type's value. Plain drawings therefore
        // appear in every mode, while other kinds appear only in their own mode.
        var drawings = from drawing in m_Drawings.Tables[0].AsEnumerable()
                       where (int)drawingsTreeMode == Convert.ToInt32(drawing["DRNGOperationMode"].ToString()) || Convert.ToInt32(drawing["DRNGOperationMode"].ToString()) == (int)DrawingTreeNodeType.drawing
                       select new DrawingTreeNode { Id           = new Guid(drawing["ObjGID"].ToString()),
                                                    ParentId     = new Guid(drawing["ObjParentGID"].ToString()),
                                                    Pos          = Convert.ToInt32(drawing["ObjPos"].ToString()),
                                                    Descr        = drawing["DRNGTitle"].ToString(),
                                                    Type         = ilStandardLIB.ObjectToEnum<DrawingTreeNodeType>(drawing["DRNGOperationMode"]),
                                                    OriginalPath = drawing["DRNGOriginalPath"].ToString()};
        m_Nodes = folders.Union(drawings).ToList();
      }
      finally
      {
        Cursor.Current = saveCursor;
      }
    }

    /// <summary>
    /// Copies every binding node of one type into its table. A node with no row matching its ObjGID
    /// gets a new row, seeded with the root GID, id, type string and a modification counter of 1.
    /// Parent, position and the type-specific columns are then set on both new and existing rows.
    /// Finally, rows of deleted nodes of the same type are marked as deleted.
    /// </summary>
    public void UpdateTable(DrawingTreeNodeType drawingTreeNodeType)
    {
      DataTable table;

      if (drawingTreeNodeType == DrawingTreeNodeType.folder) table = m_Drawings.Tables[1];
                                                        else table = m_Drawings.Tables[0];
      foreach (var node in BindingNodes)
      {
        if (node.Type != drawingTreeNodeType) continue;

        DataRow[] rows = table.Select(string.Format("ObjGID = '{0}'", node.Id));
        DataRow   row;
        if (rows.Length == 0)
        {
          row = table.NewRow();
          row["ObjTreeRootGID"] = m_Proj.ProjGID;
          row["ObjGID"]         = node.Id;
          row["ObjType"]        = CommonInfo.GetDrawingTreeNodeTypeStr(node.Type);
          row["ObjTreeModificationCntr"] = 1;
        }
        else row = rows[0];
        row["ObjParentGID"] = node.ParentId;
        row["ObjPos"]       = node.Pos;
        if (drawingTreeNodeType == DrawingTreeNodeType.folder)
        {
          row["FldrProjId"] = m_Proj.ProjGID;
          row["FldrId"]     = node.Id;
          row["FldrDescr"]  = node.Descr;
        }
        else
        {
          row["DRNGProjGID"]     = m_Proj.ProjGID;
          row["DRNGGID"]         = node.Id;
          row["DRNGTitle"]       = node.Descr;
          // A drawing row stores an empty GUID here. Any other drawing-table node stores its
          // parent's id, which links it to the drawing it belongs to.
          row["DRNGDrawingGID"]  = node.Type == DrawingTreeNodeType.drawing ? Guid.Empty : node.ParentId;
          row["DRNGOperationMode"] = (int)node.Type;
        }
        // The new row is added only after all its columns have been filled.
        if (rows.Length == 0) table.Rows.Add(row);
      }
      if (m_DeletedNodes != null)
      {
        foreach (var node in m_DeletedNodes)
        {
          if (node.Type != drawingTreeNodeType) continue;

          DataRow[] rows = table.Select(string.Format("ObjGID = '{0}'", node.Id));
          // A node that was added and then deleted before any save has no row, so it is skipped.
          if (rows.Length == 0) continue;
          if (rows.Length != 1) ilLIB.ThrowExceptionSNH("Drawing node not found");

          rows[0].Delete();
        }
      }
    }

    /// <summary>
    /// Collects nodes depth-first: each node comes first, followed by its descendants, found
    /// through ParentId in BindingNodes.
    /// </summary>
    private void GetBranchNodes(DrawingTreeNode nd, List<DrawingTreeNode> nodes)
    {
      nodes.Add(nd);
      List<DrawingTreeNode> children = BindingNodes.Where(n => n.ParentId == nd.Id).ToList();
      foreach (var cnd in children)
      {
        GetBranchNodes(cnd, nodes);
      }
    }

    public void DeleteNode(DrawingTreeNode nd)
    {
      List<DrawingTreeNode> nodes = new List<DrawingTreeNode>();
      GetBranchNodes(nd, nodes);
      if (m_DeletedNodes == null) m_DeletedNodes = new List<DrawingTreeNode>();
      foreach (var cnd in nodes)
      {
        // Only Id and Type are kept, which is all UpdateTable needs to find and delete the row.
        m_DeletedNodes.Add(new DrawingTreeNode { Id = cnd.Id, Type = cnd.Type });
        BindingNodes.Remove(cnd);
      }
    }

    public void Save()
    {
      // UpdateTable filters by type, so each type needs its own call before the DataSet is saved.
      UpdateTable(DrawingTreeNodeType.folder);
      UpdateTable(DrawingTreeNodeType.drawing);
      UpdateTable(DrawingTreeNodeType.modelSpace);
      UpdateTable(DrawingTreeNodeType.layout);

      m_Proj.Services.SaveData(m_Proj.OperationId, m_Drawings, new object[]{new DrawingsSaveParams{ExcludeFields = "DRNGProperties,DRNGOriginalPath"} }, null, null, false, false);
      // Deletions are cleared only after SaveData returns. If SaveData throws, they stay pending.
      m_DeletedNodes = null;
    }

    /// <summary>
    /// Returns 0 when the parent has no children, so the first child gets position 1. With siblings
    /// at positions 1 and 3, a new node gets 4.
    /// </summary>
    private int GetMaxPos(Guid parentId)
    {
      int res = 0;
      foreach(var nd in BindingNodes)
        if (nd.ParentId == parentId) res = Math.Max(res, nd.Pos);
      return res;
    }

    public DrawingTreeNode AddNode(DrawingTreeNodeType drawingTreeNodeType, Guid parentId)
    {
      DrawingTreeNode nd = new DrawingTreeNode();
      nd.Id       = Guid.NewGuid();
      nd.ParentId = parentId;
      nd.Pos      = GetMaxPos(parentId) + 1;
      nd.Type     = drawingTreeNodeType;

      BindingNodes.Add(nd);

      return nd;
    }

    /// <summary>
    /// Linear search over BindingNodes. Returns null when no node has the id.
    /// </summary>
    public DrawingTreeNode GetNodeOnId(Guid id)
    {
      foreach (var nd in BindingNodes)
        if (nd.Id == id) return nd;

      return null;
    }
  }
}
