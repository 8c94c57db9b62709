/*
 * Shows a read-only text from a ProfileSettings model in a maximized dialog with two buttons that
 * close it as OK or Cancel. Model must be assigned before the form loads, because loading calls
 * UpdateView. With KeyPreview on, Enter and Escape press the two buttons. The export button saves
 * the shown text to a file the user picks.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.ComponentModel;

internal sealed class ProfileForm : Form
{
public ProfileForm() {
  InitializeComponent();
}
void InitializeComponent() {
   System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProfileForm));
   this.toolStrip1 = new System.Windows.Forms.ToolStrip();
   this.tsbXPYes = new System.Windows.Forms.ToolStripButton();
   this.tsbXPNo = new System.Windows.Forms.ToolStripButton();
   this.txtPreview = new System.Windows.Forms.TextBox();
   this.tsbExportToFile = new System.Windows.Forms.ToolStripButton();
   this.toolStrip1.SuspendLayout();
   this.SuspendLayout();
   this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbXPYes,
            this.tsbXPNo,
            this.tsbExportToFile});
   this.toolStrip1.Location = new System.Drawing.Point(0, 0);
   this.toolStrip1.Name = "toolStrip1";
   this.toolStrip1.Size = new System.Drawing.Size(581, 25);
   this.toolStrip1.TabIndex = 0;
   this.toolStrip1.Text = "toolStrip1";
   this.tsbXPYes.Image = (System.Drawing.Image)(resources.GetObject("tsbXPYes.Image"));
   this.tsbXPYes.ImageTransparentColor = System.Drawing.Color.Magenta;
   this.tsbXPYes.Name = "tsbXPYes";
   this.tsbXPYes.Size = new System.Drawing.Size(42, 22);
   this.tsbXPYes.Text = "??????";
   this.tsbXPYes.Click += new System.EventHandler(this.tsbXPYes_Click);
   this.tsbXPNo.Image = (System.Drawing.Image)(resources.GetObject("tsbXPNo.Image"));
   this.tsbXPNo.ImageTransparentColor = System.Drawing.Color.Magenta;
   this.tsbXPNo.Name = "tsbXPNo";
   this.tsbXPNo.Size = new System.Drawing.Size(42, 22);
   this.tsbXPNo.Text = "??????";
   this.tsbXPNo.Click += new System.EventHandler(this.tsbXPNo_Click);
   this.txtPreview.Dock = System.Windows.Forms.DockStyle.Fill;
   this.txtPreview.Location = new System.Drawing.Point(0, 25);
   this.txtPreview.Multiline = true;
   this.txtPreview.Name = "txtPreview";
   this.txtPreview.ReadOnly = true;
   this.txtPreview.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
   this.txtPreview.Size = new System.Drawing.Size(581, 237);
   this.txtPreview.TabIndex = 1;
   this.tsbExportToFile.Image = (System.Drawing.Image)(resources.GetObject("tsbExportToFile.Image"));
   this.tsbExportToFile.ImageTransparentColor = System.Drawing.Color.Magenta;
   this.tsbExportToFile.Name = "tsbExportToFile";
   this.tsbExportToFile.Size = new System.Drawing.Size(105, 22);
   this.tsbExportToFile.Text = "Export to file";
   this.tsbExportToFile.Click += new System.EventHandler(this.tsbExportToFile_Click);
   this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
   this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
   this.ClientSize = new System.Drawing.Size(581, 262);
   this.Controls.Add(this.txtPreview);
   this.Controls.Add(this.toolStrip1);
   this.Icon = (System.Drawing.Icon)(resources.GetObject("$this.Icon"));
   this.KeyPreview = true;
   this.MinimizeBox = false;
   this.Name = "FormPreview";
   this.ShowInTaskbar = false;
   this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
   this.Text = "??????";
   this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
   this.Load += new System.EventHandler(this.FormPreview_Load);
   this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormPreview_KeyDown);
   this.toolStrip1.ResumeLayout(false);
   this.toolStrip1.PerformLayout();
   this.ResumeLayout(false);
   this.PerformLayout();
}
IContainer components;
ToolStrip toolStrip1;
ToolStripButton tsbXPYes;
ToolStripButton tsbXPNo;
TextBox txtPreview;
ToolStripButton tsbExportToFile;
ProfileSettings pmLocalizedStrings;// параметры
public ProfileSettings Model { get { return pmLocalizedStrings; } set { pmLocalizedStrings = value; } }
public void UpdateView() {
  // Title, text, button captions and which buttons are visible all come from Model.
  Text = Model.GetTitle();
  txtPreview.Text = Model.GetText();
  // Puts the caret at the start of the text.
  txtPreview.SelectionStart = 0;
  tsbXPYes.Text = Model.GetYesText();
  tsbXPNo.Text = Model.GetNoText();
  // visible
  tsbXPYes.Visible = Model.IsYesVisible();
  tsbXPNo.Visible = Model.IsNoVisible();
}
void FormPreview_Load(object sender, EventArgs e) {
  UpdateView();
}
void tsbXPYes_Click(object sender, EventArgs e) {
 btnXPYes_Click();
}
void btnXPYes_Click() {
  toolStrip1.Select();
  DialogResult = DialogResult.OK;
}
void tsbXPNo_Click(object sender, EventArgs e) {
 btnXPNo_Click();
}
void btnXPNo_Click() {
  DialogResult = DialogResult.Cancel;
}
void FormPreview_KeyDown(object sender, KeyEventArgs e) {
  // Goes through PerformClick, so keys and mouse clicks run the same handlers.
  if (e.KeyCode==Keys.Enter) tsbXPYes.PerformClick();
  if (e.KeyCode==Keys.Escape) tsbXPNo.PerformClick();
}
void tsbExportToFile_Click(object sender, EventArgs e) {
 tsbExportToFile_Click();
}
/// <summary>
/// выгрузить результат проверки в файл
/// </summary>
void tsbExportToFile_Click() {
  using (SaveFileDialog sfd=new SaveFileDialog()) {
   sfd.Filter=("????????????(CSV)|*.csv");
   sfd.DefaultExt=".csv";
   if (sfd.ShowDialog()==DialogResult.OK) {
     // Writes the preview text exactly as shown, whatever the chosen extension.
     File.WriteAllText(sfd.FileName,txtPreview.Text);
   }
  } // using
}
protected override void Dispose(bool disposing) {
    if (disposing && (components != null)) {
        components.Dispose();
    }
    base.Dispose(disposing);
}
} // class
