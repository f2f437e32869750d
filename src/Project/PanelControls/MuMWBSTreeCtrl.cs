/*
 * Adds a text view to the work-item tree that shows the focused work item's stored rich text as
 * HTML. The text appears in the browser in the lower split panel, or in a floating MuMTextFrm. A
 * focus change runs DoFocusedNode, which finds the row by WPGID, converts its WPUIText bytes and
 * hands the HTML to UpdateBrowser. UpdateBrowser sends it to whichever browser is active. Shared
 * flags remember whether the floating form was open across panel dock/undock, and whether the tree
 * should take focus back after a browser update. The floating form is created on first use and
 * dropped when the project closes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using exnDALSchema;
using ObroRel.Main;
using ObroRel.Project.PanelControls.WBS.Actions;
using exnGenerateXLS;
using HostServices;
using ILImagingLIB;
using mum;
using mum.Actions.PrintMsrmnts;
using MuM.RichTextEditor.Editor;
using RsrcMngr;
using ILStandardLIB;
using ILVSLib;
using AssignFunction;
using ObroRel.Utilities;
using VectorDraw.Professional.vdPrimaries;
using VectorDraw.Professional.Utilities;
using ObroRel.Drawing;
using VectorDraw.Professional.vdObjects;
using ObroRel.Msrmnts2d.Common;
using VectorDraw.Geometry;

namespace ObroRel.Project.PanelControls
{
	public partial class MuMWBSTreeCtrl : ObroRel.Main.WBSTreeCtrl
	{
		/// <summary>
		/// SetupTree attaches the focused-node handler only while this is false.
		/// </summary>
		private bool m_EventRegistered = false;
		/// <summary>
		/// Whether the floating text form should reopen after this panel is docked or undocked.
		/// </summary>
		private bool m_MuMTextFrm_WasOpen = false;

		/// <summary>
		/// Set by UpdateBrowser and used up by the first later LostFocus of the tree.
		/// </summary>
		private bool m_FocusTree = false;
		/// <summary>
		/// True between the BeginEditMeasurements and EndEditMeasurements notifications, so the
		/// tree does not pull focus back while measurements are being edited.
		/// </summary>
		private bool m_SkipFocusTree = false;

		public MuMWBSTreeCtrl()
		{
			InitializeComponent();
		}

		public MuMWBSTreeCtrl(ObroRel.Main.ProjectUIController projUIController)
			: base(projUIController)
		{
			InitializeComponent();

			this.PrepareControls(bmMain, null, ObroRel.Main.ViewMode.RsrcMainFrmName, false);

			this.BrowserCtrl.m_MuMWBSTreeCtrl = this;

			this.tlMain.LostFocus += TlMain_LostFocus;
		}

		protected override string TreeAuxName
		{
			get { return ilStandardLIB.CtrlAuxName + ProjectPanel.dpMuMWBS.ToString(); }
		}

		protected override string SccAuxName
		{
			get { return ilStandardLIB.CtrlAuxName + ProjectPanel.dpMuMWBS.ToString(); }
		}

		protected override string LayoutVersion
		{
			get { return "EF11E8B4-FC70-47DA-A953-BB7C74A071EC"; }
		}
#region "Events"

		/// <summary>
		/// Once UpdateBrowser has set m_FocusTree, the first time the tree loses focus it gets
		/// focus back and the flag is cleared. Only one loss per update is undone.
		/// </summary>
		private void TlMain_LostFocus(object sender, EventArgs e)
        {
            if (m_SkipFocusTree) return;

            if (m_FocusTree)
			{
				m_FocusTree = false;
				tlMain.Focus();
			}
		}
#endregion

#region "Drawing"

		protected override void AfterLoad()
		{
			BrowserCtrl.Navigate("about.blank");

			base.AfterLoad();

			sccMainTree.PanelVisibility = SplitPanelVisibility.Both;

			// Puts the splitter at 60% of the height, for example 520 * 1.8 / 3 = 312.
			int newSplitterPos = Convert.ToInt32(sccMainTree.Height * 1.8 / 3);

			// A layout that was not restored always gets the computed position. A restored layout
			// keeps its own position unless that position is 0.
			if (!ilLIB.MainFrmIntfc.LayoutRestoredFromRegistry)
			{
				sccMainTree.FixedPanel = SplitFixedPanel.None;
				sccMainTree.SplitterPosition = newSplitterPos;
			}
			else
			{
				if (sccMainTree.SplitterPosition == 0)
					sccMainTree.SplitterPosition = newSplitterPos;
			}

			tlMain.SetFocusedNode(tlMain.GetNodeByVisibleIndex(0));
		}
		#endregion

		#region "WBS tree"

		public override void AddButtons()
		{
			base.AddButtons();

			// The text-view button's bar item is registered under the name bbiDockUndock. Both
			// buttons are enabled by the ProjectIsOpen category.
			BarButton[] bb = new BarButton[]
			{
				new BarButton() { Id = (int)BtnMuMWBSPanel.bbiTextView, Name = "bbiDockUndock", Category = BarMngrCateg.ProjectIsOpen.ToString() },				
				new BarButton() { Id = (int)BtnMuMWBSPanel.bbiTest, Name = "bbiTest", Category = BarMngrCateg.ProjectIsOpen.ToString() }
			};

			BarButton.AddToBarManager(bmMain, bb, new ItemClickEventHandler(bb_ItemClick));

			List<ButtonLink> links = new List<ButtonLink>();

			links.Add(new ButtonLink((int)BtnMuMWBSPanel.bbiTextView, true));
			
			links.Add(new ButtonLink((int)BtnMuMWBSPanel.bbiTest, true));

			ButtonLink.AddToBar(bmMain.Bars["Tools"], links, null);

			// The test button stays hidden unless the program runs in developer mode.
			bmMain.Items["bbiTest"].Visibility = ilLIB.DevMode ? BarItemVisibility.Always : BarItemVisibility.Never;
		}

		protected override void SetButtons(object prms = null)
		{
			// Skipped until AddButtons has created the items that this method looks up by name.
			if (!ButtonsInitialized)
				return;

			base.SetButtons(prms);

			if (!ProjUIController.IsDrawing)
			{
				TreeListNode node = tlMain.Selection[0];

				// Combined with AND, so the base class's enabling stays in force and text nodes
				// are also excluded.
				if (node != null)
					SetBtnAbility("bbiSubMeasurements", bmMain.Items["bbiSubMeasurements"].Enabled && !IsTextNode(node));
			}
		}

		protected override void bb_ItemClick(object sender, ItemClickEventArgs e)
		{
			switch (e.Item.Id)
			{
				case (int)BtnMuMWBSPanel.bbiTextView:
					SetTextView();
					break;
				case (int)BtnMuMWBSPanel.bbiTest: // για δοκιμές

					break;
				default:
					base.bb_ItemClick(sender, e);
					break;
			}
		}

		/// <summary>
		/// Switches between the two places the text is shown. Hiding the floating form records it
		/// as closed and shows the lower panel again. Showing it collapses the split to the tree
		/// alone.
		/// </summary>
		public void SetTextView()
		{
			if (MuMTextFrm.Visible)
			{
				HideTextFrm(true, false);
				sccMainTree.PanelVisibility = SplitPanelVisibility.Both;
			}
			else
			{
				ShowTextFrm(true);
				sccMainTree.PanelVisibility = SplitPanelVisibility.Panel1;
			}
		}

		/// <summary>
		/// Passing storeState as false leaves the remembered open state as it is. The dock/undock
		/// handling depends on this.
		/// </summary>
		public void HideTextFrm(bool storeState, bool isVisible = true)
		{
			if (storeState)
				m_MuMTextFrm_WasOpen = isVisible;

			if (MuMTextFrm.Visible)
				MuMTextFrm.Hide();
		}

		/// <summary>
		/// The was-open flag is set even when the form is already visible. The text is reloaded
		/// only when the form is newly shown and updateText is true.
		/// </summary>
		private void ShowTextFrm(bool updateText)
		{
			m_MuMTextFrm_WasOpen = true;

			if (!MuMTextFrm.Visible)
			{
				MuMTextFrm.FocusTreeCtrl = true;

				MuMTextFrm.Show(ilLIB.MainForm);

				if (updateText)
					DoFocusedNode(tlMain.FocusedNode);
			}
		}

		private void UpdateBrowser(string htmlSource)
		{
			// Null or empty input is replaced by the HTML for empty text, so the browser is
			// cleared rather than left showing the previous item.
			if (string.IsNullOrEmpty(htmlSource))
			{
				byte[] emptyByte = new byte[0];

				htmlSource = mumUtils.Convert_TextLongXML2HTML(ilStandardLIB.ByteArrToStr(emptyByte), "0");
			}

			MuMTextFrm.FocusTreeCtrl = true;

			// The floating form's browser takes priority while the form is visible.
			BrowserCtrl ctrl = MuMTextFrm.Visible ? MuMTextFrm.BrowserCtrl : this.BrowserCtrl;

			m_FocusTree = true;

			ctrl.UpdateBrowser(htmlSource);
		}

		private void DoFocusedNode(TreeListNode node)
		{
			// Measurement rows have no text of their own, so they clear the browser.
			if (node == null || ObjType(node).IsMeasurementRow())
			{
				UpdateBrowser(null);
				return;
			}

			object WPGID = node.GetValue("WPGID");
			DataRow[] rows = Proj.WBSMeasurementsTree.Select(string.Format("WPGID = '{0}'", WPGID));

			// Only the first matching row is used. No match, or a DBNull text, clears the browser.
			if (rows.Length > 0)
			{
				if (rows[0]["WPUIText"] != DBNull.Value)
				{
					UpdateBrowser(mumUtils.Convert_TextLongXML2HTML(ilStandardLIB.ByteArrToStr((byte[])rows[0]["WPUIText"]),
						rows[0]["ObjPos"].ToString()));
				}
				else
				{
					UpdateBrowser(null);
				}
			}
			else
			{
				UpdateBrowser(null);
			}
		}

		/// <summary>
		/// A work-item row whose unit is null or empty counts as a text node. For example, a unit
		/// of "m2" gives false and "" gives true.
		/// </summary>
		protected override bool IsTextNode(TreeListNode node)
		{
			if (node != null && ObjType(node).IsWIRow())
			{
				object unit = node.GetValue(tlcWPUnit);

				return unit == null || string.IsNullOrEmpty(unit.ToString());
			}
			else return false;
		}

		protected override void SetNodeImage(GetSelectImageEventArgs e)
		{
			// An image index of -1 shows no icon for text nodes.
			if (IsTextNode(e.Node))
				e.NodeImageIndex = -1;
			else
				base.SetNodeImage(e);
		}

		protected override void SetupTree()
		{
			base.SetupTree();

			if (!m_EventRegistered)
			{
				tlMain.FocusedNodeChanged += new DevExpress.XtraTreeList.FocusedNodeChangedEventHandler(tlMain_FocusedNodeChanged);
			}
		}

		private void tlMain_FocusedNodeChanged(object sender, DevExpress.XtraTreeList.FocusedNodeChangedEventArgs e)
		{
			DoFocusedNode(e.Node);
		}

		#endregion

		protected override void ProjectClosing()
		{
			base.ProjectClosing();

			MuMTextFrm.Close();

			// Dropping the reference makes the next access build a new form.
			ClearTextFrm();
		}

		public void ClearTextFrm()
		{
			m_MuMTextFrm = null;
		}

		private MuMTextFrm m_MuMTextFrm = null;

		/// <summary>
		/// Builds the form on first access with a wait cursor. The finally block restores the old
		/// cursor even if the constructor throws.
		/// </summary>
		private MuMTextFrm MuMTextFrm
		{
			get
			{
				if (m_MuMTextFrm == null)
				{
					Cursor oldCursor = Cursor.Current;
					try
					{
						Cursor.Current = Cursors.WaitCursor;
						m_MuMTextFrm = new MuMTextFrm(this);
					}
					finally
					{
						Cursor.Current = oldCursor;
					}
				}
				return m_MuMTextFrm;
			}
		}

		public override bool HandleNotification(INotificationMessage message)
		{
			// The base result is ignored, and the method always returns true.
			base.HandleNotification(message);

			if (message is ProjectViewNotificationMessage)
			{
				ProjectViewNotificationMessage msg = message as ProjectViewNotificationMessage;

				if (msg.ProjId == Proj.ProjGID)
				{
					switch (msg.Code)
					{
						// The form is hidden without storing state, so m_MuMTextFrm_WasOpen keeps
						// its value from before the dock/undock. After the move the form reopens
						// without reloading its text.
						case ProjectViewNotificationCode.BeforePanelDockUndock:
							if((msg.Data == null ? "" : msg.Data.ToString()) == ProjectPanel.dpMuMWBS.ToString())
								HideTextFrm(false);
							break;
						case ProjectViewNotificationCode.AfterPanelDockUndock:
							if ((msg.Data == null ? "" : msg.Data.ToString()) == ProjectPanel.dpMuMWBS.ToString())
								if (m_MuMTextFrm_WasOpen)
									ShowTextFrm(false);
							break;
						case ProjectViewNotificationCode.BeginEditMeasurements:
							m_SkipFocusTree = true;
							break;
						case ProjectViewNotificationCode.EndEditMeasurements:
							m_SkipFocusTree = false;
							break;
						default:
							break;
					}
				}
			}
			return true;
		}
	}
}
