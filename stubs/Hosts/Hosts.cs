// Stands in for the host applications' service libraries (exnServer, exn, cxn, nmtx, nmtx plug-in, exnMdb, amp, ace,
// ampSS, ampSASS, bzprc, prjv hosts). Each host's services are the data layer of HostServices under the host's name, so
// the program runs the same whichever host a services spec names. What only the host application itself could do
// (its bills of quantities, its imports) fails with a message saying so; its report generator fills Excel templates.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using HostServices;
using ILVSLib.Datastores;

namespace exnServerHost
{
  public class exnServerProjectsHostServices : ProjectsService { public exnServerProjectsHostServices(DatastoreSpec ds) : base(ds) { } }
  public class exnServerLibHostServices : LibService { public exnServerLibHostServices(DatastoreSpec ds) : base(ds) { } }
  public class exnServerApplicationManagementHostServices : ApplicationManagementService { public exnServerApplicationManagementHostServices(DatastoreSpec ds) : base(ds) { } }
}

namespace exnHost
{
  public class exnProjectsHostServices : ProjectsService { public exnProjectsHostServices(DatastoreSpec ds) : base(ds) { } }
  public class exnLibHostServices : LibService { public exnLibHostServices(DatastoreSpec ds) : base(ds) { } }
  public class exnApplicationManagementHostServices : ApplicationManagementService { public exnApplicationManagementHostServices(DatastoreSpec ds) : base(ds) { } }
}

namespace cxnHost
{
  public class cxnProjectsHostServices : ProjectsService { public cxnProjectsHostServices(DatastoreSpec ds) : base(ds) { } }
  public class cxnLibHostServices : LibService { public cxnLibHostServices(DatastoreSpec ds) : base(ds) { } }
  public class cxnApplicationManagementHostServices : ApplicationManagementService { public cxnApplicationManagementHostServices(DatastoreSpec ds) : base(ds) { } }
}

namespace nmtxHost
{
  public class nmtxProjectsHostServices : ProjectsService { public nmtxProjectsHostServices(DatastoreSpec ds) : base(ds) { } }
}

namespace exnMdbHost
{
  public class exnMdbProjectsHostServices : ProjectsService { public exnMdbProjectsHostServices(DatastoreSpec ds) : base(ds) { } }
  public class exnMdbLibHostServices : LibService { public exnMdbLibHostServices(DatastoreSpec ds) : base(ds) { } }
}

namespace ampHost
{
  public class ampProjectsHostServices : ProjectsService { public ampProjectsHostServices(DatastoreSpec ds) : base(ds) { } }
  public class ampLibHostServices : LibService { public ampLibHostServices(DatastoreSpec ds) : base(ds) { } }
  public class ampApplicationManagementHostServices : ApplicationManagementService { public ampApplicationManagementHostServices(DatastoreSpec ds) : base(ds) { } }
}
namespace ampHost.Helpers { }

namespace aceHost
{
  public class aceProjectsHostServices : ProjectsService { public aceProjectsHostServices(DatastoreSpec ds) : base(ds) { } }
  public class aceLibHostServices : LibService { public aceLibHostServices(DatastoreSpec ds) : base(ds) { } }
  public class aceApplicationManagementHostServices : ApplicationManagementService { public aceApplicationManagementHostServices(DatastoreSpec ds) : base(ds) { } }
}

namespace ampSSHost
{
  public class ampSSProjectsHostServices : ProjectsService { public ampSSProjectsHostServices(DatastoreSpec ds) : base(ds) { } }
  public class ampSSLibHostServices : LibService { public ampSSLibHostServices(DatastoreSpec ds) : base(ds) { } }
  public class ampSSApplicationManagementHostServices : ApplicationManagementService { public ampSSApplicationManagementHostServices(DatastoreSpec ds) : base(ds) { } }
}
namespace ampSSHost.ampForms.frmDrngMngmnt { }

namespace ampSASSHost
{
  public class ampSASSProjectsHostServices : ProjectsService { public ampSASSProjectsHostServices(DatastoreSpec ds) : base(ds) { } }
  public class ampSASSLibHostServices : LibService { public ampSASSLibHostServices(DatastoreSpec ds) : base(ds) { } }
  public class ampSASSApplicationManagementHostServices : ApplicationManagementService { public ampSASSApplicationManagementHostServices(DatastoreSpec ds) : base(ds) { } }
}

namespace bzprcHost
{
  public class bzprcProjectsHostServices : ProjectsService
  {
    public bzprcProjectsHostServices(DatastoreSpec ds) : base(ds) { }

    // the estimate lives in the Bizprac host
    public Guid ImportProject(Guid projId)
    {
      throw new NotSupportedException("Importing a project from the Bizprac host is not available in this version");
    }
  }
  public class bzprcLibHostServices : LibService { public bzprcLibHostServices(DatastoreSpec ds) : base(ds) { } }
  public class bzprcApplicationManagementHostServices : ApplicationManagementService { public bzprcApplicationManagementHostServices(DatastoreSpec ds) : base(ds) { } }
}

namespace prjvHost
{
  public class prjvProjectsHostServices : ProjectsService { public prjvProjectsHostServices(DatastoreSpec ds) : base(ds) { } }
  public class prjvLibHostServices : LibService { public prjvLibHostServices(DatastoreSpec ds) : base(ds) { } }
  public class prjvApplicationManagementHostServices : ApplicationManagementService { public prjvApplicationManagementHostServices(DatastoreSpec ds) : base(ds) { } }
}

namespace nmtxPlgInHost
{
  public class nmtxPluginLibHostServices : LibService { public nmtxPluginLibHostServices(DatastoreSpec ds) : base(ds) { } }
}

namespace ampIntfc
{
  public enum ampDataOpCode { dcSelectWPItemInfo }

  public class ampDataOpParams
  {
    public ampDataOpCode OpCode { get; set; }
    public int AMPId { get; set; }
  }
}
namespace ampIntfc.AppUser { }
namespace ampIntfc.DocTemplate { }

namespace exnGenerateXLS
{
  public enum CellValueType { Value, Image }

  public class CellValueInfo
  {
    public DataRow TableRow { get; set; }
    public CellValueType CellValueType { get; set; }
    public int WidthInPixels { get; set; }
    public int HeightInPixels { get; set; }
    public object value { get; set; }
  }

  public delegate void GetCellValue(CellValueInfo cvInfo);

  // the host's template report generator: the template's rows that hold FlexCel report tags (<#Table.Column>) are
  // repeated for each row of that table of the data, the tags given the row's values (through NPOI)
  public class ReportToXLS
  {
    readonly DataSet m_Data;
    readonly string m_Template;

    public ReportToXLS(DataSet data, string templatePath, object prms, GetCellValue onGetCellValue)
    {
      m_Data = data;
      m_Template = templatePath;
    }

    public void CreateXLS(string fileName)
    {
      NPOI.SS.UserModel.IWorkbook book;
      using (var fs = System.IO.File.OpenRead(m_Template))
        book = new NPOI.XSSF.UserModel.XSSFWorkbook(fs);
      var tag = new System.Text.RegularExpressions.Regex(@"<#(\w+)\.(\w+)>");
      NPOI.SS.UserModel.ISheet sheet = book.GetSheetAt(0);
      for (int r = sheet.LastRowNum; r >= 0; r--)
      {
        NPOI.SS.UserModel.IRow row = sheet.GetRow(r);
        var m = row == null ? null : row.Cells.Select(c => tag.Match(c.ToString())).FirstOrDefault(x => x.Success);
        if (m == null || !m_Data.Tables.Contains(m.Groups[1].Value))
          continue;
        DataTable dt = m_Data.Tables[m.Groups[1].Value];
        if (dt.Rows.Count > 1 && r < sheet.LastRowNum)
          sheet.ShiftRows(r + 1, sheet.LastRowNum, dt.Rows.Count - 1);
        var tags = row.Cells.ToDictionary(c => c.ColumnIndex, c => c.ToString());
        for (int i = 0; i < dt.Rows.Count; i++)
        {
          NPOI.SS.UserModel.IRow to = i == 0 ? row : sheet.CreateRow(r + i);
          foreach (var t in tags)
          {
            var x = tag.Match(t.Value);
            NPOI.SS.UserModel.ICell cell = to.GetCell(t.Key) ?? to.CreateCell(t.Key);
            object v = x.Success && dt.Columns.Contains(x.Groups[2].Value) ? dt.Rows[i][x.Groups[2].Value] : null;
            if (v is double || v is int || v is decimal)
              cell.SetCellValue(Convert.ToDouble(v));
            else
              cell.SetCellValue(x.Success ? (v == null ? "" : v.ToString()) : t.Value);
          }
        }
        if (dt.Rows.Count == 0)
          sheet.RemoveRow(row);
      }
      using (var fs = System.IO.File.Create(fileName))
        book.Write(fs);
    }
  }
}

namespace nmtxPluginDefinitions
{
  public delegate void GarbageCollect();
  public delegate void FocusMainFormCallback();
  public delegate void WindowEventsCallback(string wdwId, int wdwEvent, WindowSpec wdwSpec);
  public delegate string[] CreateBOQsFromMeasurementsCallback(MeasurementData[] msrmnts);
  public delegate void UpdateMeasurementCallback(MeasurementData msrmnt);
  public delegate void TrackSyncProgressCallback(int progress);
  public delegate void UpdateAssemblyParametersValuesCallback(AssemblySpec assembly);
  public delegate void GetSelectedDrawingsCallback(string[] drawings);

  public enum nmtxOperationType
  {
    otNotSpecified, otMeasurementsView, otSynchronizeMeasurements, otMeasurementsToBOQItems, otBoq2d, otAddMeasurementsToBOQTable,
    otMeasurementsOfAssembly, ExportProject, ImportProject
  }

  public class WindowSpec
  {
    public string WdwTitle { get; set; }
  }

  public class WindowWrapperEx : IWin32Window
  {
    public WindowWrapperEx(IntPtr handle) { Handle = handle; }
    public IntPtr Handle { get; }
  }

  public class MeasurementData
  {
    public string ProjCode { get; set; }
    public int Operation { get; set; }
    public Guid Id { get; set; }
    public string Description { get; set; }
    public double Quantity { get; set; }
    public string Notes { get; set; }
    public string Category { get; set; }
    public double[] Qnts { get; set; } = new double[4];
    public string Unit { get; set; }
  }

  public class AssemblyParameter
  {
    public string Name { get; set; }
    public Guid Id { get; set; }
  }

  public class AssemblySpec
  {
    public List<AssemblyParameter> Parameters { get; set; } = new List<AssemblyParameter>();
  }

  public class BOQItem { }
  public class BOQItemUpdate { }
}

namespace nmtxPluginHost
{
  using nmtxPluginDefinitions;

  public class nmtxPluginParams
  {
    public nmtxPluginParams(string projectCode, nmtxOperationType operation, BOQItem[] items, UpdateMeasurementCallback updateMeasurement,
      AssemblySpec assembly, UpdateAssemblyParametersValuesCallback updateParameters)
    {
      ProjectCode = projectCode;
      Items = items;
      Assembly = assembly;
    }
    public string ProjectCode { get; set; }
    public BOQItem[] Items { get; set; }
    public AssemblySpec Assembly { get; set; }
  }

  public static class nmtxPluginOps
  {
    // the unit of the measurement as the host receives it
    public static void SetUnits(MeasurementData data, string unit) { data.Unit = unit; }
  }

  public class nmtxPluginApplicationManagementHostServices : ApplicationManagementService
  {
    public nmtxPluginApplicationManagementHostServices(DatastoreSpec ds) : base(ds) { }
    public static string UserCode { get; set; }
  }

  public class nmtxPluginProjectsHostServices : ProjectsService
  {
    public nmtxPluginProjectsHostServices(DatastoreSpec ds) : base(ds) { }

    static Exception NoHost()
    {
      return new NotSupportedException("The bills of quantities of the nmtx host are not available in this version");
    }

    public Guid GetProjGID()
    {
      return (Guid)WBSRootGID;
    }

    // the project with this code, or Guid.Empty
    public Guid ProjCodeId(string projCode)
    {
      DataTable dt = Datastore.CreateAndLoadDatatable("temp", "SELECT ProjGID FROM alcPMProjects WHERE ProjCode = N'" + projCode.Replace("'", "''") + "'");
      return dt.Rows.Count == 1 ? (Guid)dt.Rows[0][0] : Guid.Empty;
    }

    public bool ProjCodeExists(Guid operationId, string projCode)
    {
      return ProjCodeId(projCode) != Guid.Empty;
    }

    public void RelateMeasurementsToBOQItem(Guid operationId, object proj, Guid[] msrmntIds, string[] boqItemIds, bool remove) { throw NoHost(); }
    public void DuplicateProject(Guid operationId, Guid newOperationId, Guid projId, string newCode, BOQItemUpdate[] items) { throw NoHost(); }
    public void ExportProject(Guid operationId, object projCodeId, string file) { throw NoHost(); }
    public void ImportProject(Guid operationId, string code, string file) { throw NoHost(); }
    public MeasurementData[] GetMeasurements(string projCode, string ids) { throw NoHost(); }
    public void SynchronizeMeasurements(MeasurementData[] msrmnts, bool clearNonExisting, UpdateMeasurementCallback update, TrackSyncProgressCallback progress) { throw NoHost(); }
    public void SynchronizeMsrmntQuantity(MeasurementData msrmnt, DataRow row) { throw NoHost(); }
    public void UpdateMeasurementData(string projCode, AssemblySpec assembly) { throw NoHost(); }
    public string AssemblyName(Guid operationId) { throw NoHost(); }
  }
}
