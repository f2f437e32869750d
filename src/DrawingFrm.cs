/*
 * Base form for editing one drawing: bars dock around a split container whose second panel holds
 * the drawing control. OnLoad fills the drawing through LoadDrawing before the base load runs.
 * "Save and close" runs DoChecks, stores the figure relationships into the document, calls
 * StoreDrawing and sets DialogResult OK. Derived forms override the three virtual hooks.
 */
using System;
using System.Windows.Forms;

using DevExpress.XtraBars;
using DevExpress.XtraEditors;

using VectorDraw.Professional.vdObjects;
using ILVSLib;
using ObroRel.Utilities.FigureRelations;

namespace ObroRel
{
	/// <summary>
	/// Base of the forms that edit a drawing of their own: bars over a split of a side panel and the drawing;
	/// "Save and close" checks, stores the drawing with its figure relationships and closes the form
	/// </summary>
	public class DrawingFrm : ilForm
	{
		private System.ComponentModel.IContainer components = null;
		private BarDockControl barDockControlTop;
		private BarDockControl barDockControlBottom;
		private BarDockControl barDockControlLeft;
		private BarDockControl barDockControlRight;
		protected BarManager bmDrawing;
		protected Bar bar1;
		protected Bar bar2;
		protected Bar bar3;
		protected BarButtonItem bbiSave__AndClose;
		protected SplitContainerControl sccDrawing;
		protected vdControls.vdFramedControl vdfcDrawing;

		private DocRelationships m_DocRelationships = null;

		public vdDocument vdDoc
		{
			get { return vdfcDrawing.BaseControl.ActiveDocument; }
		}

		protected DocRelationships vdDocRelationships
		{
			get
			{
				// Loaded from the active document on first use and cached, so later calls return
				// the same object and its changes reach Store.
				if (m_DocRelationships == null)
					m_DocRelationships = DocRelationships.Load(vdDoc);
				return m_DocRelationships;
			}
		}

		public DrawingFrm()
		{
			InitializeComponent();
		}

		protected virtual void LoadDrawing()
		{
		}

		protected virtual void StoreDrawing()
		{
		}

		protected virtual bool DoChecks()
		{
			return true;
		}

		protected override void OnLoad(EventArgs e)
		{
			// The drawing is filled before base.OnLoad raises the Load event, so Load handlers
			// already see it.
			LoadDrawing();
			base.OnLoad(e);
		}

		private void bbiSave__AndClose_ItemClick(object sender, ItemClickEventArgs e)
		{
			if (!DoChecks())
				return;

			// Relationships go into the document before StoreDrawing, so the stored drawing
			// carries them.
			vdDocRelationships.Store(vdDoc);
			StoreDrawing();
			// Setting DialogResult closes the form when it is shown modally.
			DialogResult = DialogResult.OK;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
				components.Dispose();
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.bmDrawing = new BarManager(this.components);
			this.bar1 = new Bar();
			this.bar2 = new Bar();
			this.bar3 = new Bar();
			this.bbiSave__AndClose = new BarButtonItem();
			this.barDockControlTop = new BarDockControl();
			this.barDockControlBottom = new BarDockControl();
			this.barDockControlLeft = new BarDockControl();
			this.barDockControlRight = new BarDockControl();
			this.sccDrawing = new SplitContainerControl();
			this.vdfcDrawing = new vdControls.vdFramedControl();
			((System.ComponentModel.ISupportInitialize)(this.bmDrawing)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.sccDrawing)).BeginInit();
			this.sccDrawing.SuspendLayout();
			this.SuspendLayout();
			// 
			// bmDrawing
			// 
			this.bmDrawing.Bars.AddRange(new Bar[] { this.bar3, this.bar1, this.bar2 });
			this.bmDrawing.DockControls.Add(this.barDockControlTop);
			this.bmDrawing.DockControls.Add(this.barDockControlBottom);
			this.bmDrawing.DockControls.Add(this.barDockControlLeft);
			this.bmDrawing.DockControls.Add(this.barDockControlRight);
			this.bmDrawing.Form = this;
			this.bmDrawing.Images = new ImageList(this.components);
			this.bmDrawing.Items.AddRange(new BarItem[] { this.bbiSave__AndClose });
			// 
			// bar3
			// 
			this.bar3.BarName = "Main";
			this.bar3.DockRow = 0;
			this.bar3.LinksPersistInfo.AddRange(new LinkPersistInfo[] { new LinkPersistInfo(this.bbiSave__AndClose) });
			// 
			// bar1
			// 
			this.bar1.BarName = "Tools";
			this.bar1.DockRow = 1;
			// 
			// bar2
			// 
			this.bar2.BarName = "Status bar";
			this.bar2.DockStyle = BarDockStyle.Bottom;
			this.bmDrawing.StatusBar = this.bar2;
			// 
			// bbiSave__AndClose
			// 
			this.bbiSave__AndClose.Caption = "Save and close";
			this.bbiSave__AndClose.Id = 1;
			this.bbiSave__AndClose.Name = "bbiSave__AndClose";
			this.bbiSave__AndClose.ItemClick += new ItemClickEventHandler(this.bbiSave__AndClose_ItemClick);
			// 
			// barDockControls
			// 
			this.barDockControlTop.Dock = DockStyle.Top;
			this.barDockControlBottom.Dock = DockStyle.Bottom;
			this.barDockControlLeft.Dock = DockStyle.Left;
			this.barDockControlRight.Dock = DockStyle.Right;
			// 
			// sccDrawing
			// 
			this.sccDrawing.Dock = DockStyle.Fill;
			this.sccDrawing.Name = "sccDrawing";
			this.sccDrawing.Panel2.Controls.Add(this.vdfcDrawing);
			// 
			// vdfcDrawing
			// 
			this.vdfcDrawing.Dock = DockStyle.Fill;
			this.vdfcDrawing.Name = "vdfcDrawing";
			// 
			// DrawingFrm
			// 
			this.Controls.Add(this.sccDrawing);
			this.Controls.Add(this.barDockControlLeft);
			this.Controls.Add(this.barDockControlRight);
			this.Controls.Add(this.barDockControlBottom);
			this.Controls.Add(this.barDockControlTop);
			this.Name = "DrawingFrm";
			((System.ComponentModel.ISupportInitialize)(this.bmDrawing)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.sccDrawing)).EndInit();
			this.sccDrawing.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}
}
