using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraTreeList;
using DevExpress.XtraPrinting;
using DevExpress.XtraTreeList.Printing;
using DevExpress.XtraTreeList.ViewInfo;
using DevExpress.XtraPrintingLinks;

namespace ObroRel.Actions.Project
{
	partial class mumWBSEditFrm
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.tlWPs.BeginInit();
            this.SuspendLayout();
            // 
            // tlWPs
            // 
            this.tlWPs.Location = new System.Drawing.Point(0, 47);
            this.tlWPs.OptionsMenu.ShowExpandCollapseItems = false;
            this.tlWPs.OptionsSelection.InvertSelection = true;
            this.tlWPs.OptionsSelection.UseIndicatorForSelection = true;
            this.tlWPs.Size = new System.Drawing.Size(852, 509);
            // 
            // tlcObjPos
            // 
            this.tlcObjPos.OptionsColumn.ShowInCustomizationForm = false;
            // 
            // ttcCommon
            // 
            this.ttcCommon.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(161)));
            this.ttcCommon.Appearance.Options.UseFont = true;
            // 
            // mumWBSEditFrm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(852, 556);
            this.Name = "mumWBSEditFrm";
            this.tlWPs.EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
        #endregion
    }
}
