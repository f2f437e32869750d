/*
 * Shows a modal dialog with one checkbox per object-snap mode and writes the chosen set back to a
 * VectorDraw document as a bitwise flag value. When the dialog opens, it clears every checkbox. It
 * then checks each box named "cb" plus an enum member name whose bits are set in the document's
 * osnapMode. On OK, osnapMode is rebuilt from NONE by OR-ing in each member whose matching box is
 * checked. SetOsnapMode wraps the show-and-read sequence.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using VectorDraw.Geometry;
using VectorDraw.Professional.vdFigures;
using VectorDraw.Professional.vdObjects;
using ObroRel;

namespace ObroRel
{
  public class OSnapsFrm : ILVSLib.ilForm
  {
    private DevExpress.XtraEditors.CheckEdit cbEND;
    private DevExpress.XtraEditors.CheckEdit cbMID;
    private DevExpress.XtraEditors.CheckEdit cbCEN;
    private DevExpress.XtraEditors.CheckEdit cbAPPARENTINT;
    private DevExpress.XtraEditors.CheckEdit cbINS;
    private DevExpress.XtraEditors.CheckEdit cbPER;
    private DevExpress.XtraEditors.CheckEdit cbNEA;
    private DevExpress.XtraEditors.CheckEdit cbNODE;
    private DevExpress.XtraEditors.CheckEdit cbINTERS;
    private DevExpress.XtraEditors.CheckEdit cbQUA;
	private DevExpress.XtraEditors.CheckEdit cbTANG;
    private DevExpress.XtraEditors.SimpleButton sbSelectAll;
    private DevExpress.XtraEditors.SimpleButton sbClearAll;
    private DevExpress.XtraEditors.SimpleButton sbDefault;
    private DevExpress.XtraEditors.SimpleButton sbOk;
    private DevExpress.XtraEditors.SimpleButton sbCancel;
    private System.Windows.Forms.Label lblEndPoint;
    private System.Windows.Forms.Label lblMidPoint;
    private System.Windows.Forms.Label lblCenter;
    private System.Windows.Forms.Label lblApparentIntersection;
    private System.Windows.Forms.Label lblInsertion;
    private System.Windows.Forms.Label lblPerpendicular;
    private System.Windows.Forms.Label lblNearest;
    private System.Windows.Forms.Label lblNode;
    private System.Windows.Forms.Label lblIntersection;
    private System.Windows.Forms.Label lblQuandrant;
    private System.Windows.Forms.Label lblTangent;

    /// <summary>
    /// Returns true and copies the document's new mode into storeOsnapMode only after OK; on Cancel
    /// storeOsnapMode keeps its incoming value and aDoc is not written, since only the OK handler
    /// assigns osnapMode.
    /// </summary>
    public static bool SetOsnapMode(Guid operationId, vdDocument aDoc, ref OsnapMode storeOsnapMode)
    {
      using (OSnapsFrm dlg = new OSnapsFrm(operationId, aDoc))
      {
        if (dlg.ShowDialog() == DialogResult.OK)
        {
          storeOsnapMode = aDoc.osnapMode;
          return true;
        }
      }
      return false;
    }


    /// <summary>
    /// Document whose osnapMode is read in the constructor and overwritten by the OK handler.
    /// </summary>
    vdDocument fDoc = null;

    private CheckEdit[] OSnapBtns = new CheckEdit[2];

    /// <summary>
    /// Shared image list loaded from the label names; every label that finds its key points at this
    /// one list.
    /// </summary>
    private ImageList fIcons = null;

    private System.ComponentModel.IContainer components = null;

		public OSnapsFrm(Guid operationId, vdDocument aDoc):base(operationId)
		{
			InitializeComponent();
            PrepareControls(null, null, null, false);
			fDoc = aDoc;
			SetLabelsIcons();
			// The designer sets every checkbox's EditValue to true, so all are cleared before the
			// document's flags are applied.
			SetAll(false);
			foreach (OsnapMode modo in Enum.GetValues(typeof(OsnapMode)))
      {
        // A member counts as set when any of its bits overlap the document's value; a box is
        // checked only when the name search finds exactly one control.
        if (((int)aDoc.osnapMode & (int)modo) > 0)
        {
          Control [] crlArr =this.Controls.Find("cb"+modo.ToString(), true);
          if (crlArr.Length == 1)
            ((crlArr[0] as CheckEdit)).Checked = true;
        }
      }
		}

    private void SetLabelsIcons()
    {
      string sAux = string.Empty;
      for (int i = 0; i < this.Controls.Count; i++)
      {
        // Collects every label's name minus its first three characters, for example "lblCenter"
        // becomes "Center", joined with semicolons as the key list passed to LoadImages.
        if (
            (this.Controls[i] as Label) != null
            )
          sAux = (sAux == string.Empty) ? this.Controls[i].Name.Remove(0, 3) : sAux + ";" + this.Controls[i].Name.Remove(0, 3);
      }

        fIcons = RsrcMngr.ResourceMngr.RsrcMngr.LoadImages(null, sAux);
      // The key list is built again so the loop below can take it apart name by name through the
      // ref parameter.
      sAux = string.Empty;
      for (int i = 0; i < this.Controls.Count; i++)
      {
        if (
          (this.Controls[i] as Label) != null
          )
          sAux = (sAux == string.Empty) ? this.Controls[i].Name.Remove(0, 3) : sAux + ";" + this.Controls[i].Name.Remove(0, 3);
      }
      string sTok;
      while (sAux != string.Empty)
      {
        sTok = ILStandardLIB.ilStandardLIB.StrUpToToken(ref sAux, ";");
        int iImgIndex = fIcons.Images.IndexOfKey(sTok);
        // A name with no matching image keeps its designer text; the others show only their icon,
        // with the text cleared.
        if (iImgIndex < 0) continue;
        int iImgIdx = this.Controls.IndexOfKey("lbl" + sTok);
        (this.Controls[iImgIdx] as Label).ImageList = fIcons;
        (this.Controls[iImgIdx] as Label).ImageIndex = iImgIndex;
        (this.Controls[iImgIdx] as Label).Text = string.Empty;
      }
    }

    private void SetAll(bool Val)
    {
      // Only direct children of the form are scanned, which reaches every checkbox here because
      // all were added straight to the form.
      for (int i = 0; i < this.Controls.Count; i++)
      {
        if ( (this.Controls[i] as CheckEdit) != null)
          (this.Controls[i] as CheckEdit).Checked = Val;
      }
    }

    private void sbSelectAll_Click(object sender, System.EventArgs e)
    {
			SetAll(true);
    }

    private void sbClearAll_Click(object sender, System.EventArgs e)
    {
			SetAll(false);
    }

    private void sbDefault_Click(object sender, System.EventArgs e)
    {
      // Restores the default set of endpoint, center and intersection after clearing every other
      // box.
      SetAll(false);
      cbEND.Checked = true;
      cbCEN.Checked = true;
      cbINTERS.Checked = true;
    }

    private void sbOk_Click(object sender, System.EventArgs e)
    {
      // Starting from NONE drops modes that were unchecked instead of keeping them from the
      // previous value.
      fDoc.osnapMode =  OsnapMode.NONE;
      foreach (OsnapMode modo in Enum.GetValues(typeof(OsnapMode)))
      {
		Control [] ddd=this.Controls.Find("cb"+modo.ToString(), true);
        if (ddd.Length == 1 &&
          (ddd[0] as CheckEdit) != null &&
          (ddd[0] as CheckEdit).Checked)
        {
          fDoc.osnapMode = (OsnapMode)((int)fDoc.osnapMode | (int)modo);
        }
      }
      // Setting DialogResult closes the modal dialog; Cancel needs no handler because its button
      // already carries DialogResult.Cancel.
      this.DialogResult = DialogResult.OK;
    }

    protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}


    #region Windows Form Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
            this.cbEND = new DevExpress.XtraEditors.CheckEdit();
            this.cbMID = new DevExpress.XtraEditors.CheckEdit();
            this.cbCEN = new DevExpress.XtraEditors.CheckEdit();
            this.cbAPPARENTINT = new DevExpress.XtraEditors.CheckEdit();
            this.cbINS = new DevExpress.XtraEditors.CheckEdit();
            this.cbPER = new DevExpress.XtraEditors.CheckEdit();
            this.cbNEA = new DevExpress.XtraEditors.CheckEdit();
            this.cbNODE = new DevExpress.XtraEditors.CheckEdit();
            this.cbINTERS = new DevExpress.XtraEditors.CheckEdit();
            this.cbQUA = new DevExpress.XtraEditors.CheckEdit();
            this.cbTANG = new DevExpress.XtraEditors.CheckEdit();
            this.sbSelectAll = new DevExpress.XtraEditors.SimpleButton();
            this.sbClearAll = new DevExpress.XtraEditors.SimpleButton();
            this.sbDefault = new DevExpress.XtraEditors.SimpleButton();
            this.sbOk = new DevExpress.XtraEditors.SimpleButton();
            this.sbCancel = new DevExpress.XtraEditors.SimpleButton();
            this.lblEndPoint = new System.Windows.Forms.Label();
            this.lblMidPoint = new System.Windows.Forms.Label();
            this.lblCenter = new System.Windows.Forms.Label();
            this.lblApparentIntersection = new System.Windows.Forms.Label();
            this.lblInsertion = new System.Windows.Forms.Label();
            this.lblPerpendicular = new System.Windows.Forms.Label();
            this.lblNearest = new System.Windows.Forms.Label();
            this.lblNode = new System.Windows.Forms.Label();
            this.lblIntersection = new System.Windows.Forms.Label();
            this.lblQuandrant = new System.Windows.Forms.Label();
            this.lblTangent = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.cbEND.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbMID.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbCEN.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbAPPARENTINT.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbINS.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbPER.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbNEA.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbNODE.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbINTERS.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbQUA.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbTANG.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // cbEND
            // 
            this.cbEND.EditValue = true;
            this.cbEND.Location = new System.Drawing.Point(58, 12);
            this.cbEND.Name = "cbEND";
            this.cbEND.Properties.AppearanceFocused.Image = global::ObroRel.Properties.Resources.dummy;
            this.cbEND.Properties.AppearanceFocused.Options.UseImage = true;
            this.cbEND.Properties.Caption = "Άκρο (Endpoint)";
            this.cbEND.Size = new System.Drawing.Size(122, 19);
            this.cbEND.TabIndex = 2;
            // 
            // cbMID
            // 
            this.cbMID.EditValue = true;
            this.cbMID.Location = new System.Drawing.Point(58, 37);
            this.cbMID.Name = "cbMID";
            this.cbMID.Properties.AppearanceFocused.Image = global::ObroRel.Properties.Resources.dummy;
            this.cbMID.Properties.AppearanceFocused.Options.UseImage = true;
            this.cbMID.Properties.Caption = "Μέσο (Midpoint)";
            this.cbMID.Size = new System.Drawing.Size(122, 19);
            this.cbMID.TabIndex = 4;
            // 
            // cbCEN
            // 
            this.cbCEN.EditValue = true;
            this.cbCEN.Location = new System.Drawing.Point(58, 62);
            this.cbCEN.Name = "cbCEN";
            this.cbCEN.Properties.AppearanceFocused.Image = global::ObroRel.Properties.Resources.dummy;
            this.cbCEN.Properties.AppearanceFocused.Options.UseImage = true;
            this.cbCEN.Properties.Caption = "Κέντρο (Center)";
            this.cbCEN.Size = new System.Drawing.Size(155, 19);
            this.cbCEN.TabIndex = 6;
            // 
            // cbAPPARENTINT
            // 
            this.cbAPPARENTINT.EditValue = true;
            this.cbAPPARENTINT.Location = new System.Drawing.Point(58, 87);
            this.cbAPPARENTINT.Name = "cbAPPARENTINT";
            this.cbAPPARENTINT.Properties.AppearanceFocused.Image = global::ObroRel.Properties.Resources.dummy;
            this.cbAPPARENTINT.Properties.AppearanceFocused.Options.UseImage = true;
            this.cbAPPARENTINT.Properties.Caption = "Νοητή τομή (Apparent intersection)";
            this.cbAPPARENTINT.Size = new System.Drawing.Size(219, 19);
            this.cbAPPARENTINT.TabIndex = 8;
            // 
            // cbINS
            // 
            this.cbINS.EditValue = true;
            this.cbINS.Location = new System.Drawing.Point(58, 112);
            this.cbINS.Name = "cbINS";
            this.cbINS.Properties.AppearanceFocused.Image = global::ObroRel.Properties.Resources.dummy;
            this.cbINS.Properties.AppearanceFocused.Options.UseImage = true;
            this.cbINS.Properties.Caption = "Παρεμβολή (Insertion)";
            this.cbINS.Size = new System.Drawing.Size(175, 19);
            this.cbINS.TabIndex = 10;
            // 
            // cbPER
            // 
            this.cbPER.EditValue = true;
            this.cbPER.Location = new System.Drawing.Point(58, 137);
            this.cbPER.Name = "cbPER";
            this.cbPER.Properties.AppearanceFocused.Image = global::ObroRel.Properties.Resources.dummy;
            this.cbPER.Properties.AppearanceFocused.Options.UseImage = true;
            this.cbPER.Properties.Caption = "Κάθετος (Perpendicular)";
            this.cbPER.Size = new System.Drawing.Size(155, 19);
            this.cbPER.TabIndex = 12;
            // 
            // cbNEA
            // 
            this.cbNEA.EditValue = true;
            this.cbNEA.Location = new System.Drawing.Point(58, 162);
            this.cbNEA.Name = "cbNEA";
            this.cbNEA.Properties.AppearanceFocused.Image = global::ObroRel.Properties.Resources.dummy;
            this.cbNEA.Properties.AppearanceFocused.Options.UseImage = true;
            this.cbNEA.Properties.Caption = "Πλησιέστερο (Nearest)";
            this.cbNEA.Size = new System.Drawing.Size(155, 19);
            this.cbNEA.TabIndex = 14;
            // 
            // cbNODE
            // 
            this.cbNODE.EditValue = true;
            this.cbNODE.Location = new System.Drawing.Point(58, 187);
            this.cbNODE.Name = "cbNODE";
            this.cbNODE.Properties.AppearanceFocused.Image = global::ObroRel.Properties.Resources.dummy;
            this.cbNODE.Properties.AppearanceFocused.Options.UseImage = true;
            this.cbNODE.Properties.Caption = "Κόμβος (Node)";
            this.cbNODE.Size = new System.Drawing.Size(155, 19);
            this.cbNODE.TabIndex = 16;
            // 
            // cbINTERS
            // 
            this.cbINTERS.EditValue = true;
            this.cbINTERS.Location = new System.Drawing.Point(58, 212);
            this.cbINTERS.Name = "cbINTERS";
            this.cbINTERS.Properties.AppearanceFocused.Image = global::ObroRel.Properties.Resources.dummy;
            this.cbINTERS.Properties.AppearanceFocused.Options.UseImage = true;
            this.cbINTERS.Properties.Caption = "Τομή (Intersection)";
            this.cbINTERS.Size = new System.Drawing.Size(155, 19);
            this.cbINTERS.TabIndex = 18;
            // 
            // cbQUA
            // 
            this.cbQUA.EditValue = true;
            this.cbQUA.Location = new System.Drawing.Point(58, 237);
            this.cbQUA.Name = "cbQUA";
            this.cbQUA.Properties.AppearanceFocused.Image = global::ObroRel.Properties.Resources.dummy;
            this.cbQUA.Properties.AppearanceFocused.Options.UseImage = true;
            this.cbQUA.Properties.Caption = "Τεταρτοκύκλιο (Quandrant)";
            this.cbQUA.Size = new System.Drawing.Size(175, 19);
            this.cbQUA.TabIndex = 20;
            // 
            // cbTANG
            // 
            this.cbTANG.EditValue = true;
            this.cbTANG.Location = new System.Drawing.Point(58, 262);
            this.cbTANG.Name = "cbTANG";
            this.cbTANG.Properties.AppearanceFocused.Image = global::ObroRel.Properties.Resources.dummy;
            this.cbTANG.Properties.AppearanceFocused.Options.UseImage = true;
            this.cbTANG.Properties.Caption = "Εφαπτομένη (Tangent)";
            this.cbTANG.Size = new System.Drawing.Size(175, 19);
            this.cbTANG.TabIndex = 22;
            // 
            // sbSelectAll
            // 
            this.sbSelectAll.Location = new System.Drawing.Point(284, 14);
            this.sbSelectAll.Name = "sbSelectAll";
            this.sbSelectAll.Size = new System.Drawing.Size(101, 23);
            this.sbSelectAll.TabIndex = 24;
            this.sbSelectAll.Text = "Επιλογή όλων ";
            this.sbSelectAll.Click += new System.EventHandler(this.sbSelectAll_Click);
            // 
            // sbClearAll
            // 
            this.sbClearAll.Location = new System.Drawing.Point(284, 64);
            this.sbClearAll.Name = "sbClearAll";
            this.sbClearAll.Size = new System.Drawing.Size(101, 23);
            this.sbClearAll.TabIndex = 25;
            this.sbClearAll.Text = "Καθαρισμός όλων ";
            this.sbClearAll.Click += new System.EventHandler(this.sbClearAll_Click);
            // 
            // sbDefault
            // 
            this.sbDefault.Location = new System.Drawing.Point(284, 114);
            this.sbDefault.Name = "sbDefault";
            this.sbDefault.Size = new System.Drawing.Size(101, 23);
            this.sbDefault.TabIndex = 26;
            this.sbDefault.Text = "Επαναφορά";
            this.sbDefault.Click += new System.EventHandler(this.sbDefault_Click);
            // 
            // sbOk
            // 
            this.sbOk.Location = new System.Drawing.Point(176, 287);
            this.sbOk.Name = "sbOk";
            this.sbOk.Size = new System.Drawing.Size(101, 23);
            this.sbOk.TabIndex = 27;
            this.sbOk.Text = "OK";
            this.sbOk.Click += new System.EventHandler(this.sbOk_Click);
            // 
            // sbCancel
            // 
            this.sbCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.sbCancel.Location = new System.Drawing.Point(284, 287);
            this.sbCancel.Name = "sbCancel";
            this.sbCancel.Size = new System.Drawing.Size(101, 23);
            this.sbCancel.TabIndex = 28;
            this.sbCancel.Text = "Ακύρωση";
            // 
            // lblEndPoint
            // 
            this.lblEndPoint.ImageIndex = 0;
            this.lblEndPoint.Location = new System.Drawing.Point(18, 9);
            this.lblEndPoint.Name = "lblEndPoint";
            this.lblEndPoint.Size = new System.Drawing.Size(34, 23);
            this.lblEndPoint.TabIndex = 30;
            this.lblEndPoint.Text = "lblEndPoint";
            // 
            // lblMidPoint
            // 
            this.lblMidPoint.ImageIndex = 1;
            this.lblMidPoint.Location = new System.Drawing.Point(18, 34);
            this.lblMidPoint.Name = "lblMidPoint";
            this.lblMidPoint.Size = new System.Drawing.Size(34, 23);
            this.lblMidPoint.TabIndex = 31;
            this.lblMidPoint.Text = "lblMidPoint";
            // 
            // lblCenter
            // 
            this.lblCenter.ImageIndex = 2;
            this.lblCenter.Location = new System.Drawing.Point(18, 59);
            this.lblCenter.Name = "lblCenter";
            this.lblCenter.Size = new System.Drawing.Size(34, 23);
            this.lblCenter.TabIndex = 32;
            this.lblCenter.Text = "lblCenter";
            // 
            // lblApparentIntersection
            // 
            this.lblApparentIntersection.ImageIndex = 3;
            this.lblApparentIntersection.Location = new System.Drawing.Point(18, 84);
            this.lblApparentIntersection.Name = "lblApparentIntersection";
            this.lblApparentIntersection.Size = new System.Drawing.Size(34, 23);
            this.lblApparentIntersection.TabIndex = 33;
            this.lblApparentIntersection.Text = "lblApparentIntersection";
            // 
            // lblInsertion
            // 
            this.lblInsertion.ImageIndex = 4;
            this.lblInsertion.Location = new System.Drawing.Point(18, 109);
            this.lblInsertion.Name = "lblInsertion";
            this.lblInsertion.Size = new System.Drawing.Size(34, 23);
            this.lblInsertion.TabIndex = 34;
            this.lblInsertion.Text = "lblInsertion";
            // 
            // lblPerpendicular
            // 
            this.lblPerpendicular.ImageIndex = 5;
            this.lblPerpendicular.Location = new System.Drawing.Point(18, 134);
            this.lblPerpendicular.Name = "lblPerpendicular";
            this.lblPerpendicular.Size = new System.Drawing.Size(34, 23);
            this.lblPerpendicular.TabIndex = 35;
            this.lblPerpendicular.Text = "lblPerpendicular";
            // 
            // lblNearest
            // 
            this.lblNearest.ImageIndex = 6;
            this.lblNearest.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblNearest.Location = new System.Drawing.Point(18, 159);
            this.lblNearest.Name = "lblNearest";
            this.lblNearest.Size = new System.Drawing.Size(34, 23);
            this.lblNearest.TabIndex = 36;
            this.lblNearest.Text = "lblNearest";
            // 
            // lblNode
            // 
            this.lblNode.ImageIndex = 7;
            this.lblNode.Location = new System.Drawing.Point(18, 184);
            this.lblNode.Name = "lblNode";
            this.lblNode.Size = new System.Drawing.Size(34, 23);
            this.lblNode.TabIndex = 37;
            this.lblNode.Text = "lblNode";
            // 
            // lblIntersection
            // 
            this.lblIntersection.ImageIndex = 8;
            this.lblIntersection.Location = new System.Drawing.Point(18, 209);
            this.lblIntersection.Name = "lblIntersection";
            this.lblIntersection.Size = new System.Drawing.Size(34, 23);
            this.lblIntersection.TabIndex = 38;
            this.lblIntersection.Text = "lblIntersection";
            // 
            // lblQuandrant
            // 
            this.lblQuandrant.ImageIndex = 9;
            this.lblQuandrant.Location = new System.Drawing.Point(18, 234);
            this.lblQuandrant.Name = "lblQuandrant";
            this.lblQuandrant.Size = new System.Drawing.Size(34, 23);
            this.lblQuandrant.TabIndex = 39;
            this.lblQuandrant.Text = "lblQuandrant";
            // 
            // lblTangent
            // 
            this.lblTangent.ImageIndex = 10;
            this.lblTangent.Location = new System.Drawing.Point(18, 259);
            this.lblTangent.Name = "lblTangent";
            this.lblTangent.Size = new System.Drawing.Size(34, 23);
            this.lblTangent.TabIndex = 40;
            this.lblTangent.Text = "lblTangent";
            // 
            // OSnapsFrm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(397, 332);
            this.Controls.Add(this.lblTangent);
            this.Controls.Add(this.lblQuandrant);
            this.Controls.Add(this.lblIntersection);
            this.Controls.Add(this.lblNode);
            this.Controls.Add(this.lblNearest);
            this.Controls.Add(this.lblPerpendicular);
            this.Controls.Add(this.lblInsertion);
            this.Controls.Add(this.lblApparentIntersection);
            this.Controls.Add(this.lblCenter);
            this.Controls.Add(this.lblMidPoint);
            this.Controls.Add(this.lblEndPoint);
            this.Controls.Add(this.sbCancel);
            this.Controls.Add(this.sbOk);
            this.Controls.Add(this.sbDefault);
            this.Controls.Add(this.sbClearAll);
            this.Controls.Add(this.sbSelectAll);
            this.Controls.Add(this.cbTANG);
            this.Controls.Add(this.cbQUA);
            this.Controls.Add(this.cbINTERS);
            this.Controls.Add(this.cbNODE);
            this.Controls.Add(this.cbNEA);
            this.Controls.Add(this.cbPER);
            this.Controls.Add(this.cbINS);
            this.Controls.Add(this.cbAPPARENTINT);
            this.Controls.Add(this.cbCEN);
            this.Controls.Add(this.cbMID);
            this.Controls.Add(this.cbEND);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "OSnapsFrm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Ρυθμίσεις έλξης στα αντικείμενα";
            ((System.ComponentModel.ISupportInitialize)(this.cbEND.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbMID.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbCEN.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbAPPARENTINT.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbINS.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbPER.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbNEA.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbNODE.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbINTERS.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbQUA.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbTANG.Properties)).EndInit();
            this.ResumeLayout(false);

        }
		#endregion

	}
}
