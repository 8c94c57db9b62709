using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

/// <summary>
/// Form de copyright
/// </summary>
internal sealed class SplashForm : Form
{
    #region Fields (5)

    private IContainer components;
    private LinkLabel linkLabel;
    private Label statusLabel;
    private Panel panel;
    private Updater project;

    #endregion Fields 

    #region Constructors (1) 

    public SplashForm()
    {
        InitializeComponent();
    }

    #endregion Constructors 

    #region Accessors (6) 

    public Updater GetProject()
    {
        return project;
    }
    public void SetProject(Updater value)
    {
        project = value;
    }
    public string GetStatusText()
    {
        return statusLabel.Text;
    }
    public void SetStatusText(string value)
    {
        statusLabel.Text = value;
        // DoEvents repaints the label at once, so the text shows while the caller keeps the UI
        // thread busy.
        Application.DoEvents();
    }
    public bool GetLinkVisible()
    {
        return linkLabel.Visible;
    }
    public void SetLinkVisible(bool value)
    {
        linkLabel.Visible = value;
    }
    
    #endregion Accessors 

    #region Methods (3) 

    // Protected Methods (1) 

    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }
    // Private Methods (2) 

    private void OnLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
        // SetProject must be called before the link is clicked, or GetProject returns null and
        // this line throws.
        GetProject().StopRequested = true;
    }
    private void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SplashForm));
        this.panel = new System.Windows.Forms.Panel();
        this.linkLabel = new System.Windows.Forms.LinkLabel();
        this.statusLabel = new System.Windows.Forms.Label();
        panel.SuspendLayout();
        this.SuspendLayout();
        //Alterando visual do painel.
        panel.BorderStyle = BorderStyle.FixedSingle;
        panel.Controls.Add(linkLabel);
        panel.Controls.Add(statusLabel);
        panel.Dock = DockStyle.Fill;
        panel.Location = new System.Drawing.Point(0, 0);
        panel.Name = "Panel1";
        panel.Size = new System.Drawing.Size(325, 70);
        panel.TabIndex = 0;
        //Alterando visual do linklabel "clique aqui..."
        linkLabel.AutoSize = true;
        linkLabel.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
        linkLabel.Location = new System.Drawing.Point(136, 47);
        linkLabel.Name = "LinkLabel1";
        linkLabel.Size = new System.Drawing.Size(48, 13);
        linkLabel.TabIndex = 1;
        linkLabel.TabStop = true;
        linkLabel.Text = "clique aqui";
        linkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(OnLinkClicked);
        //Alterando visual do label de texto.
        statusLabel.Location = new System.Drawing.Point(3, 28);
        statusLabel.Name = "Label1";
        statusLabel.Size = new System.Drawing.Size(317, 15);
        statusLabel.TabIndex = 0;
        statusLabel.Text = @"©2009 Dordalia Solutions. All rights reserved.";
        statusLabel.TextAlign = System.Drawing.ContentAlignment.TopCenter;
        //Alterando visual do form inteiro.
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.BackColor = System.Drawing.Color.White;
        this.ClientSize = new System.Drawing.Size(325, 70);
        this.ControlBox = false;
        this.Controls.Add(panel);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
        this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
        this.Name = "frmCopy";
        this.ShowIcon = false;
        this.ShowInTaskbar = false;
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
        this.Text = "frmCopy";
        panel.ResumeLayout(false);
        panel.PerformLayout();
        this.ResumeLayout(false);
    }

    #endregion Methods 
}
