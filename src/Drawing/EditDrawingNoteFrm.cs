/*
 * Dialog for entering a drawing note's text, colour and character height. Given an existing
 * vdMText, it prefills all three from that note; given null, it starts with a height of 0.20 and
 * red. The caller reads Note, TextColor and TextHeight after the dialog closes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using VectorDraw.Professional.vdFigures;
using DevExpress.XtraEditors;
using ILVSLib;

namespace ObroRel.Drawing {
	public class EditDrawingNoteFrm : ILVSLib.ilFormDialog {
		private MemoEdit meComments;
		private LabelControl lblNotes;
		private ColorEdit ceColor;
		private LabelControl lblColor;
		private LabelControl labelControl1;
		public TextEdit teCharsHeight;
		private VectorDraw.Professional.vdFigures.vdMText m_DrawingNote = null;

		private System.ComponentModel.IContainer components = null;

		public EditDrawingNoteFrm(System.Guid operationId, vdMText text) : base(operationId) {
			InitializeComponent();
			base.PrepareControls(null, null, null, false);
			m_DrawingNote = text;
			Init();
		}

		void Init() {
			// Binds the height editor's text to the TextHeight property, so values typed in the
			// editor flow into TextHeight.
			teCharsHeight.DataBindings.Add("Text", this, "TextHeight");
			
			// A null note means a new note is being created.
			if(m_DrawingNote == null) {
				TextHeight = 0.20;
				ceColor.Color = Color.Red;
			}
			else {
				meComments.Text = m_DrawingNote.TextString;
				TextHeight = m_DrawingNote.Height;
				ceColor.Color = m_DrawingNote.PenColor.AsSystemColor();
			}
			// The note text box gets focus when the dialog opens.
			base.ActiveControl = meComments;
		}
				
		public double TextHeight { get; set; }

		public Color TextColor {
			get { return ceColor.Color; }
		}

		public string Note {
			get { return meComments.Text; }
			set { meComments.Text = value; }
		}

		protected override void Dispose(bool disposing) {
			if(disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent() {
			this.meComments = new DevExpress.XtraEditors.MemoEdit();
			this.lblNotes = new DevExpress.XtraEditors.LabelControl();
			this.ceColor = new DevExpress.XtraEditors.ColorEdit();
			this.lblColor = new DevExpress.XtraEditors.LabelControl();
			this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
			this.teCharsHeight = new DevExpress.XtraEditors.TextEdit();
			((System.ComponentModel.ISupportInitialize)(this.pcDialog)).BeginInit();
			this.pcDialog.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.meComments.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ceColor.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.teCharsHeight.Properties)).BeginInit();
			this.SuspendLayout();
			// 
			// pcDialog
			// 
			this.pcDialog.Location = new System.Drawing.Point(0, 156);
			// 
			// meComments
			// 
			this.meComments.Location = new System.Drawing.Point(12, 27);
			this.meComments.Name = "meComments";
			this.meComments.Size = new System.Drawing.Size(437, 76);
			this.meComments.TabIndex = 23;
			// 
			// lblNotes
			// 
			this.lblNotes.Location = new System.Drawing.Point(11, 10);
			this.lblNotes.Name = "lblNotes";
			this.lblNotes.Size = new System.Drawing.Size(28, 13);
			this.lblNotes.TabIndex = 22;
			this.lblNotes.Text = "Notes";
			// 
			// ceColor
			// 
			this.ceColor.EditValue = System.Drawing.Color.Empty;
			this.ceColor.Location = new System.Drawing.Point(56, 122);
			this.ceColor.Name = "ceColor";
			this.ceColor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
			new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Ellipsis)});
			this.ceColor.Properties.ColorAlignment = DevExpress.Utils.HorzAlignment.Center;
			this.ceColor.Size = new System.Drawing.Size(60, 20);
			this.ceColor.TabIndex = 25;
			// 
			// lblColor
			// 
			this.lblColor.Location = new System.Drawing.Point(15, 122);
			this.lblColor.Name = "lblColor";
			this.lblColor.Size = new System.Drawing.Size(25, 13);
			this.lblColor.TabIndex = 24;
			this.lblColor.Text = "Color";
			// 
			// labelControl1
			// 
			this.labelControl1.Location = new System.Drawing.Point(144, 122);
			this.labelControl1.Name = "labelControl1";
			this.labelControl1.Size = new System.Drawing.Size(131, 13);
			this.labelControl1.TabIndex = 26;
			this.labelControl1.Text = "Characters height (mm) ???";
			// 
			// teCharsHeight
			// 
			this.teCharsHeight.Location = new System.Drawing.Point(288, 122);
			this.teCharsHeight.Name = "teCharsHeight";
			this.teCharsHeight.Size = new System.Drawing.Size(51, 20);
			this.teCharsHeight.TabIndex = 27;
			// 
			// EditDrawingNoteFrm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.ClientSize = new System.Drawing.Size(463, 199);
			this.Controls.Add(this.teCharsHeight);
			this.Controls.Add(this.labelControl1);
			this.Controls.Add(this.ceColor);
			this.Controls.Add(this.lblColor);
			this.Controls.Add(this.meComments);
			this.Controls.Add(this.lblNotes);
			this.Name = "EditDrawingNoteFrm";
			this.Text = "Drawing Text";
			this.Controls.SetChildIndex(this.pcDialog, 0);
			this.Controls.SetChildIndex(this.lblNotes, 0);
			this.Controls.SetChildIndex(this.meComments, 0);
			this.Controls.SetChildIndex(this.lblColor, 0);
			this.Controls.SetChildIndex(this.ceColor, 0);
			this.Controls.SetChildIndex(this.labelControl1, 0);
			this.Controls.SetChildIndex(this.teCharsHeight, 0);
			((System.ComponentModel.ISupportInitialize)(this.pcDialog)).EndInit();
			this.pcDialog.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.meComments.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ceColor.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.teCharsHeight.Properties)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
