/*
 * Edits one custom measurement kept in the action's CustomMeasurements table: a description, a
 * type from the radio group, and two grids for its parameters and calculation expressions. Load
 * restores the saved layout, then init either clears the header fields or fills them from the
 * matching row, and binds both grids to tables the action returns for this id. OK checks the
 * description and the parameter codes, adds or updates the header row, passes both grid tables
 * back to the action, saves the whole dataset and closes with OK. The expression column shows a
 * tooltip with parameter help for the chosen type.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using RsrcMngr;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Columns;
using DevExpress.Utils;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Base;
using ILVSLib;
using HostServices;
using static ObroRel.Utilities.exnServices;

namespace ObroRel
{
 public partial class LibMeasurementFrm : ilForm   
 {
  Actions.Library.LibCustomMeasurementsAction Action { get; set; }
  /// <summary>
  /// The empty Guid string marks a new measurement; sbOK_Click replaces it with a fresh Guid once
  /// the header row is added.
  /// </summary>
  string m_MSRMNTGID; 
  public LibMeasurementFrm(Actions.Library.LibCustomMeasurementsAction action, string aMSRMNTGID)
   {
   InitializeComponent();      
   Action= action;
   m_MSRMNTGID = aMSRMNTGID;
   // Runs after InitializeComponent so the grid columns already exist.
   ilLIB.SetupGridColumns(xgvFuncs);
   ilLIB.SetupGridColumns(xgvParams);
   }

  public override void SetControlsLayoutVersion()
   {
   base.SetControlsLayoutVersion();
   FrmLayoutVersion = "41378095-0207-4DD1-B635-8F2A9BD10D2F";
   xgFuncs.MainView.OptionsLayout.LayoutVersion = "AE3EBEB9-986E-410C-AE3A-998AEC0107E6";
   xgParams.MainView.OptionsLayout.LayoutVersion = "5D7FA69E-8DB1-4F5D-A4F2-1404CDEE1F51";
   }

  private void LibMeasurementFrm_Load(object sender, EventArgs e) 
   {
   // Uses the same key as FormClosing, so the layout saved on close is the one restored here.
   ilLIB.RestoreControlLayout(this, "Extraxion");
   PrepareControls(null, null, null, false);
   init(); 
   }

  void LibMeasurementFrm_FormClosing(object sender, FormClosingEventArgs e)
   {
   ilLIB.SaveControlLayout(this, "Extraxion", null);
   }

  void init()
   {          
   if(m_MSRMNTGID==Guid.Empty.ToString())//new
    {
    teDescr.Text="";
    // -1 means no type is chosen; sbOK_Click refuses to create a new measurement in this state.
    rbMeasurementType.SelectedIndex = -1;
    }
   else//assign data from the action's dataset
    {
    DataRow[] rows = Action.CustomMeasurements.Select(string.Format("MSRMNTGID = '{0}'", m_MSRMNTGID));
    // Exactly one matching row is required; zero or duplicates stop loading.
    if(rows.Length!=1) ilLIB.ThrowExceptionSNH("Custom measurement not found");
    teDescr.Text=rows[0]["MSRMNTDescr"].ToString();
    // The stored type is the radio group's 0-based index, not the item values 1..4, so a stored 2
    // selects the third item.
    rbMeasurementType.SelectedIndex = Convert.ToInt32(rows[0]["MSRMNTType"].ToString());
    }

   // Later code reads each DataSource back as a DataTable, so these tables are the ones edited and
   // stored.
   ilUIUtils.AssignDataSource(xgParams, Action.CustomMeasurementTable(m_MSRMNTGID,"MSRMNTParams",""));   
   ilUIUtils.AssignDataSource(xgFuncs, Action.CustomMeasurementTable(m_MSRMNTGID, "MSRMNTFuncs", ""));   

   //Params
   xgParams.EmbeddedNavigator.Buttons.Append.Visible = false;
   // Only the buttons are hidden; new rows are still entered through the new-item row at the
   // bottom.
   xgParams.EmbeddedNavigator.Buttons.Edit.Visible = false;
   xgParams.EmbeddedNavigator.Buttons.CancelEdit.Visible = false;
   xgParams.EmbeddedNavigator.Buttons.EndEdit.Visible = false;
   xgvParams.ValidateRow += xgvParams_ValidateRow;
   xgvParams.InvalidRowException += xgvParams_InvalidRowException;
   //Funcs
   xgFuncs.EmbeddedNavigator.Buttons.Append.Visible = false;
   xgFuncs.EmbeddedNavigator.Buttons.Edit.Visible = false;
   xgFuncs.EmbeddedNavigator.Buttons.CancelEdit.Visible = false;
   xgFuncs.EmbeddedNavigator.Buttons.EndEdit.Visible = false;
   xgvFuncs.ValidateRow += xgvFuncs_ValidateRow;
   // Both grids share the same error handler.
   xgvFuncs.InvalidRowException += xgvParams_InvalidRowException;

   xgvParams.FocusedRowHandle = 0;
   xgvFuncs.FocusedRowHandle = 0;
   }

  /// <summary>
  /// Returns one message line per bad code; an empty string means every code passed. Codes are
  /// trimmed and written back into their rows.
  /// </summary>
  string CheckParamsCodes()
    {
    // Both code lists begin and end with ';', so searching for ";code;" matches whole codes only:
    // in ";AB;" the code "A" is not found.
    string red_cds = ";";//ParametersReservedCodes
    foreach(KeyValuePair<Msrmnt2dRes, MsrmntInstncFields> kvp in Msrmnt2d.InstanceValues)
     red_cds += kvp.Key.ToString() + ";";

    string ret_msg = "";
    DataTable dt = xgParams.DataSource as DataTable;  
    string prms_cds = ";";//distinct(checked)
    foreach(DataRow dr in dt.Rows)
     {
     int i = 0;
     string cd = dr["Code"].ToString().Trim();
     dr["Code"] = cd;
     // Rules are tried in order and only the first failure is reported. A code must start with a
     // letter and be letters or digits. A duplicate is caught without regard to case, so "a" then
     // "A" flags the second. Reserved names are rejected, as is 'P' plus digits such as "P12",
     // while "Px" passes.
     if(cd=="")
      ret_msg += "\r\n" + ResourceMngr.GetStrRsrc("EmptyCode");
     else if(!Regex.IsMatch(cd.Substring(0, 1), @"^[a-zA-Z]*$") || !Regex.IsMatch(cd, @"^[a-zA-Z0-9]*$")) 
      ret_msg += string.Format("\r\n{0} : {1}", cd, ResourceMngr.GetStrRsrc("WrongCode"));
     else if(prms_cds.IndexOf(";"+ cd + ";", StringComparison.OrdinalIgnoreCase) >= 0)
      ret_msg += string.Format("\r\n{0} : {1}", cd, ResourceMngr.GetStrRsrc("CodeExists"));
     else if(red_cds.IndexOf(";"+ cd + ";", StringComparison.OrdinalIgnoreCase) >= 0)//ProjectParameters & Result
      ret_msg += string.Format("\r\n{0} : {1}", cd, ResourceMngr.GetStrRsrc("CodeNotAllowed"));
     else if(cd[0].ToString()=="P" && cd.Length > 1 && int.TryParse(cd.Substring(1, cd.Length - 1), out i))
      ret_msg += string.Format("\r\n{0} : {1}", cd, ResourceMngr.GetStrRsrc("CodeNotAllowed_ProjectParam"));      
     else
      prms_cds += cd + ";";      
     }
    return ret_msg;
    }

  void sbOK_Click(object sender, EventArgs e)
   {
   //check validity & unique the params-codes
   if(teDescr.Text.Trim()=="")
    {
    ilLIB.MsgBoxRsrc("EmptyDescription", false);
    return;
    }
   // Runs after the description check, so an empty description is reported alone.
   string cd_check = CheckParamsCodes();
   if(cd_check != "")
    {
    ilLIB.MsgBox(ResourceMngr.GetStrRsrc("ParamsCodeProblem") + " " + cd_check);
    return;
    }
   if(m_MSRMNTGID==Guid.Empty.ToString())//new
    {
    if(rbMeasurementType.SelectedIndex == -1)
     {
     ilLIB.MsgBoxRsrc("MeasurementTypeNotDefined", false); return;
     }
    DataRow dr = Action.CustomMeasurements.NewRow();
    // The new id is set before StoreMeasurementData, so both tables are stored under it.
    m_MSRMNTGID = Guid.NewGuid().ToString();
    dr["MSRMNTGID"]=m_MSRMNTGID;
    dr["MSRMNTDescr"]=teDescr.Text.Trim();
    dr["MSRMNTType"]=rbMeasurementType.SelectedIndex;
    Action.CustomMeasurements.Rows.Add(dr);
    }
   else//edit existing-get data from act.dataset
    {
    // Assumes the row found by init still exists; its count is not checked here.
    DataRow[] rows = Action.CustomMeasurements.Select(string.Format("MSRMNTGID = '{0}'", m_MSRMNTGID));
    rows[0]["MSRMNTDescr"] = teDescr.Text.Trim();
    rows[0]["MSRMNTType"] = rbMeasurementType.SelectedIndex;
    }
   //store+save
   Action.StoreMeasurementData(xgParams.DataSource as DataTable, m_MSRMNTGID, "MSRMNTParams");
   Action.StoreMeasurementData(xgFuncs.DataSource as DataTable, m_MSRMNTGID, "MSRMNTFuncs");
   // Saves the whole dataset, the header row and both stored tables together.
   Action.Services.SaveData(Action.OperationId, Action.Dataset, null, null, null, false, false);
   // Setting DialogResult closes the form and reports OK to the caller.
   DialogResult = DialogResult.OK;
   }

  void xgvParams_ValidateRow(object sender, ValidateRowEventArgs e)
   {
   GridView view = sender as GridView;   
   if(view == null || e.Row == null) return;
   // Marks the row invalid when the code or description is empty, which raises
   // InvalidRowException.
   ilLIB.IsColumnValueNonEmpty(gcParamCode, "EmptyCode", e);
   ilLIB.IsColumnValueNonEmpty(gcParamDescr, "EmptyDescription", e);
   }

  void xgvParams_InvalidRowException(object sender, InvalidRowExceptionEventArgs e)
   {
   e.ExceptionMode = DevExpress.XtraEditors.Controls.ExceptionMode.DisplayError;
   // Replaces the grid's default error text with a common missing-data message.
   e.ErrorText = ResourceMngr.GetStrRsrc("MissingData") + "\r\n";
   }

  void xgvFuncs_ValidateRow(object sender, ValidateRowEventArgs e)
   {
   ilLIB.IsColumnValueNonEmpty(gcFunc, "EmptyFunction", e);
   ilLIB.IsColumnValueNonEmpty(gcDescr, "EmptyDescription", e);   
   }

  void ttc_GetActiveObjectInfo(object sender, ToolTipControllerGetActiveObjectInfoEventArgs e)
      {
      if (e.SelectedControl != xgFuncs) return;

      ToolTipControlInfo info = null;
      GridView view = xgFuncs.GetViewAt(e.ControlMousePosition) as GridView;
      if (view == null) return;

      GridHitInfo hitInfo = view.CalcHitInfo(e.ControlMousePosition);
      if (hitInfo.HitTest == GridHitTest.RowCell && hitInfo.Column == gcFunc)
         {
         // The +1 turns the 0-based index into the item values 1..4; with no type chosen it passes
         // 0.
         string help = ExnAppServices.Lib.GetParamsHelp((int)rbMeasurementType.SelectedIndex + 1, "");
         info = new ToolTipControlInfo(hitInfo.Column, help);
         }
      if (info != null) e.Info = info;
      }

  private void LibMeasurementFrm_ClientSizeChanged(object sender, EventArgs e)
      {
      // Keeps the description box 100 pixels narrower than the form as it resizes.
      teDescr.Width = this.Width - 100;
      }

  }//cls
}//ns
