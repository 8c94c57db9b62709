/*
 * Modal Yes/No dialog used by UpdateChecker2. The caller sets the message text, and optionally a
 * link URL, before ShowDialog; the Load handler copies them into the labels and hides the link row
 * when there is no URL. Once the dialog is shown, a two-second timer fires once and brings it to
 * the foreground, restoring it first if minimized. Every Yes, No or link action stops the timer
 * first. Clicking the link opens a formatted URL through the shell, then closes the dialog as Yes.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

/// <summary>
/// メッセージダイアログ
/// </summary>
internal sealed class UpdatePromptForm : System.Windows.Forms.Form
{
    #region プロパティ

    /// <summary>
    /// 指定した情報
    /// </summary>
    private UpdateChecker2 _upChecker;
    /// <summary>
    /// 指定した情報　を取得します
    /// </summary>
    public UpdateChecker2 GetChecker()
    {
        return this._upChecker;
    }
    /// <summary>
    /// 指定した情報　を設定します
    /// </summary>
    public void SetChecker(UpdateChecker2 fpVal)
    {
        this._upChecker = fpVal;
    }
    /// <summary>
    /// メイン・メッセージ
    /// </summary>
    private string _upMainMessage;
    /// <summary>
    /// メイン・メッセージ　を取得します
    /// </summary>
    public string GetMessage()
    {
        return this._upMainMessage;
    }
    /// <summary>
    /// メイン・メッセージ　を設定します
    /// </summary>
    public void SetMessage(string fpVal)
    {
        // Must be set before ShowDialog, because it is copied into the label only in the Load
        // handler.
        this._upMainMessage = fpVal;
    }
    /// <summary>
    /// リンクURL
    /// </summary>
    private string _upLinkUrl;
    /// <summary>
    /// リンクURL　を取得します
    /// </summary>
    public string GetLinkUrl()
    {
        return this._upLinkUrl;
    }
    /// <summary>
    /// リンクURL　を設定します
    /// </summary>
    public void SetLinkUrl(string fpVal)
    {
        // A null or empty value hides both the caption and the link. Like the message, it must be
        // set before ShowDialog.
        this._upLinkUrl = fpVal;
    }
    #endregion
    #region 外部イベント
    /// <summary>
    /// システム・パラメータの取得／設定を行うWin32 API関数
    /// </summary>
    [System.Runtime.InteropServices.DllImport("user32.dll")]
    public static extern bool SystemParametersInfo(uint uiAction, uint uiParam, uint pvParam, uint fWinIni);
    /// <summary>
    /// システム・パラメータの値を取得するWin32 API関数
    /// </summary>
    [System.Runtime.InteropServices.DllImport("user32.dll")]
    public static extern bool SystemParametersInfo(uint uiAction, uint uiParam, ref uint pvParam, uint fWinIni);
    /// <summary>
    /// フォーカスを所定のウィンドウへ設定
    /// </summary>
    /// <param name="hWnd">ウィンドウハンドル</param>
    /// <returns>成否</returns>
    [System.Runtime.InteropServices.DllImport("user32.dll")]
    public static extern bool SetForegroundWindow(System.IntPtr hWnd);
    /// <summary>
    /// 指定されたウィンドウのウィンドウ表示状態を操作します。
    /// </summary>
    /// <param name="hWnd">ウィンドウハンドル</param>
    /// <param name="nCmdShow">表示状態</param>
    /// <returns>成否</returns>
    [System.Runtime.InteropServices.DllImport("User32.dll")]
    static extern bool ShowWindowAsync(IntPtr hWnd, int nCmdShow);
    #endregion
    #region インスタンス変数
    /// <summary>
    /// フォーカス取得タイマー
    /// </summary>
    private System.Windows.Forms.Timer ObjFocusTimer;
    #endregion
    #region コンストラクタ
    /// <summary>
    /// コンストラクタ
    /// </summary>
    public UpdatePromptForm()
    {
        // Creates the controls and wires their events; the getters and setters work without a
        // window handle.
        this.InitializeComponent();
    }
    #endregion
    #region 生成コード
    /// <summary> 
    /// 必要なデザイナ変数です。
    /// </summary>
    private System.ComponentModel.IContainer components;
    #region Windows フォーム デザイナで生成されたコード
    /// <summary>
    /// 必要なデザイナ変数です。
    /// </summary>
    private System.Windows.Forms.PictureBox MsgIconPicBox;
    private System.Windows.Forms.Label MsgMessageLabel;
    private System.Windows.Forms.Button MsgYesButton;
    private System.Windows.Forms.Button MsgNoButton;
    private System.Windows.Forms.Label LnkURLCaptionLabel;
    private System.Windows.Forms.LinkLabel LnkURLLinkLabel;
    /// <summary>
    /// リソースを破棄します。
    /// </summary>
    /// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
    protected override void Dispose(bool disposing)
    {
        // The focus timer was created inside components, so disposing components here also
        // disposes the timer.
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// デザイナ サポートに必要なメソッドです。このメソッドの内容を
    /// コード エディタで変更しないでください。
    /// </summary>
    private void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UpdatePromptForm));
        this.MsgIconPicBox = new System.Windows.Forms.PictureBox();
        this.MsgMessageLabel = new System.Windows.Forms.Label();
        this.MsgYesButton = new System.Windows.Forms.Button();
        this.MsgNoButton = new System.Windows.Forms.Button();
        this.ObjFocusTimer = new System.Windows.Forms.Timer(this.components);
        this.LnkURLCaptionLabel = new System.Windows.Forms.Label();
        this.LnkURLLinkLabel = new System.Windows.Forms.LinkLabel();
        ((System.ComponentModel.ISupportInitialize)(this.MsgIconPicBox)).BeginInit();
        this.SuspendLayout();
        // 
        // MsgIconPicBox
        // 
        this.MsgIconPicBox.Image = ((System.Drawing.Image)(resources.GetObject("MsgIconPicBox.Image")));
        this.MsgIconPicBox.Location = new System.Drawing.Point(12, 12);
        this.MsgIconPicBox.Name = "MsgIconPicBox";
        this.MsgIconPicBox.Size = new System.Drawing.Size(32, 32);
        this.MsgIconPicBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
        this.MsgIconPicBox.TabIndex = 0;
        this.MsgIconPicBox.TabStop = false;
        // 
        // MsgMessageLabel
        // 
        this.MsgMessageLabel.Location = new System.Drawing.Point(54, 12);
        this.MsgMessageLabel.Name = "MsgMessageLabel";
        this.MsgMessageLabel.Size = new System.Drawing.Size(339, 179);
        this.MsgMessageLabel.TabIndex = 1;
        this.MsgMessageLabel.Text = StringResources.tk(293228901);
        // 
        // MsgYesButton
        // 
        this.MsgYesButton.Location = new System.Drawing.Point(237, 202);
        this.MsgYesButton.Name = "MsgYesButton";
        this.MsgYesButton.Size = new System.Drawing.Size(75, 23);
        this.MsgYesButton.TabIndex = 2;
        this.MsgYesButton.Text = "はい(&Y)";
        this.MsgYesButton.UseVisualStyleBackColor = true;
        this.MsgYesButton.Click += new System.EventHandler(this.MsgYesButton_Click);
        // 
        // MsgNoButton
        // 
        this.MsgNoButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this.MsgNoButton.Location = new System.Drawing.Point(318, 202);
        this.MsgNoButton.Name = "MsgNoButton";
        this.MsgNoButton.Size = new System.Drawing.Size(75, 23);
        this.MsgNoButton.TabIndex = 3;
        this.MsgNoButton.Text = "いいえ(&N)";
        this.MsgNoButton.UseVisualStyleBackColor = true;
        this.MsgNoButton.Click += new System.EventHandler(this.MsgNoButton_Click);
        // 
        // ObjFocusTimer
        // 
        this.ObjFocusTimer.Interval = 2000;
        this.ObjFocusTimer.Tick += new System.EventHandler(this.ObjFocusTimer_Tick);
        // 
        // LnkURLCaptionLabel
        // 
        this.LnkURLCaptionLabel.AutoSize = true;
        this.LnkURLCaptionLabel.Location = new System.Drawing.Point(12, 207);
        this.LnkURLCaptionLabel.Name = "LnkURLCaptionLabel";
        this.LnkURLCaptionLabel.Size = new System.Drawing.Size(87, 13);
        this.LnkURLCaptionLabel.TabIndex = 4;
        this.LnkURLCaptionLabel.Text = "ダウンロードURL：";
        // 
        // LnkURLLinkLabel
        // 
        this.LnkURLLinkLabel.AutoSize = true;
        this.LnkURLLinkLabel.Location = new System.Drawing.Point(98, 207);
        this.LnkURLLinkLabel.Name = "LnkURLLinkLabel";
        this.LnkURLLinkLabel.Size = new System.Drawing.Size(13, 13);
        this.LnkURLLinkLabel.TabIndex = 5;
        this.LnkURLLinkLabel.TabStop = true;
        this.LnkURLLinkLabel.Text = StringResources.tk(293228901);
        this.LnkURLLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LnkURLLinkLabel_LinkClicked);
        // 
        // MessageDialog
        // 
        this.AcceptButton = this.MsgYesButton;
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.CancelButton = this.MsgNoButton;
        this.ClientSize = new System.Drawing.Size(405, 236);
        this.Controls.Add(this.LnkURLLinkLabel);
        this.Controls.Add(this.LnkURLCaptionLabel);
        this.Controls.Add(this.MsgNoButton);
        this.Controls.Add(this.MsgYesButton);
        this.Controls.Add(this.MsgMessageLabel);
        this.Controls.Add(this.MsgIconPicBox);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
        this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
        this.KeyPreview = true;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "MessageDialog";
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
        this.Text = "情報";
        this.Load += new System.EventHandler(this.MessageDialog_Load);
        this.Shown += new System.EventHandler(this.MessageDialog_Shown);
        ((System.ComponentModel.ISupportInitialize)(this.MsgIconPicBox)).EndInit();
        this.ResumeLayout(false);
        this.PerformLayout();
    }
    #endregion
    #endregion
    #region イベント
    /// <summary>
    /// ダイアログロード
    /// </summary>
    /// <param name="sender">sender</param>
    /// <param name="e">イベント引数</param>
    private void MessageDialog_Load(object sender, System.EventArgs e)
    {
        // Load fires during ShowDialog, before the first display, so values set after this point
        // do not appear.
        this.InitializeDialog();
    }
    /// <summary>
    /// 「Yes」ボタンクリック
    /// </summary>
    /// <param name="sender">sender</param>
    /// <param name="e">イベント引数</param>
    private void MsgYesButton_Click(object sender, System.EventArgs e)
    {
        this.MsgYesButtonClick();
    }
    /// <summary>
    /// 「No」ボタンクリック
    /// </summary>
    /// <param name="sender">sneder</param>
    /// <param name="e">イベント引数</param>
    private void MsgNoButton_Click(object sender, System.EventArgs e)
    {
        this.MsgNoButtonClick();
    }
    /// <summary>
    /// シェイン表示イベント
    /// </summary>
    /// <param name="sender">sender</param>
    /// <param name="e">イベント引数</param>
    private void MessageDialog_Shown(object sender, System.EventArgs e)
    {
        this.MessageDialogShown();
    }
    /// <summary>
    /// フォーカスタイマーのタイム・アップ
    /// </summary>
    /// <param name="sender">sender</param>
    /// <param name="e">イベント引数</param>
    private void ObjFocusTimer_Tick(object sender, EventArgs e)
    {
        // Disabling the timer first makes it fire only once, turning it into a one-shot delay of
        // 2000 ms after Shown.
        this.DisableObjFocusTimer();
        this.SetFocusMe();
    }
    /// <summary>
    /// リンク・クリック
    /// </summary>
    /// <param name="sender">sender</param>
    /// <param name="e">イベント引数</param>
    private void LnkURLLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
        this.HomePageLinkClicked();
    }
    #endregion
    #region メソッド
    /// <summary>
    /// ダイアログ初期化
    /// </summary>
    private void InitializeDialog()
    {
        this.MsgMessageLabel.Text = this.GetMessage();
        // リンクURLがある場合のみ表示する
        bool bVisible = !string.IsNullOrEmpty(this.GetLinkUrl());
        // The caption and the link are hidden together when there is no URL.
        this.LnkURLCaptionLabel.Visible = bVisible;
        this.LnkURLLinkLabel.Visible = bVisible;
        // The link text is the URL itself, and HomePageLinkClicked builds its target from this
        // text.
        this.LnkURLLinkLabel.Text = this.GetLinkUrl();
    }
    /// <summary>
    /// 「はい」ボタンクリック
    /// </summary>
    /// <returns>なし</returns>
    private void MsgYesButtonClick()
    {
        this.DisableObjFocusTimer();
        // Setting DialogResult on a modal form closes it, so ShowDialog returns Yes.
        this.DialogResult = DialogResult.Yes;
    }
    /// <summary>
    /// 「いいえ」ボタンクリック
    /// </summary>
    private void MsgNoButtonClick()
    {
        this.DisableObjFocusTimer();
        // The form's result becomes No; UpdateChecker2 treats any result other than Yes as
        // declining.
        this.DialogResult = DialogResult.No;
    }
    /// <summary>
    /// シェイン表示イベント
    /// </summary>
    private void MessageDialogShown()
    {
        // The timer starts only once the dialog is visible, so the focus attempt cannot run before
        // the window exists on screen.
        this.EnableObjFocusTimer();
    }
    /// <summary>
    /// フォーカスタイマー　を有効
    /// </summary>
    /// <returns>なし</returns>
    private void EnableObjFocusTimer()
    {
        this.ObjFocusTimer.Enabled = true;
    }
    /// <summary>
    /// フォーカスタイマー　を無効にする
    /// </summary>
    /// <returns>なし</returns>
    private void DisableObjFocusTimer()
    {
        this.ObjFocusTimer.Enabled = false;
    }
    /// <summary>
    /// 本アプリを最前面に設定
    /// </summary>
    /// <returns>なし</returns>
    private void SetFocusMe()
    {
        // Any exception from the Win32 calls or the handle is swallowed; bringing the dialog
        // forward is best-effort.
        try
        {
            // 最小化中ならフォアグラウンドのロックを解除して表示する
            if (this.WindowState == FormWindowState.Minimized)
            {
                // The standard Win32 action codes for reading and writing the foreground lock
                // timeout.
                const int SPI_GETFOREGROUNDLOCKTIMEOUT = 0x2000;
                const int SPI_SETFOREGROUNDLOCKTIMEOUT = 0x2001;
                uint lockTimeout = 0;
                // The current timeout is saved so it can be put back afterwards.
                SystemParametersInfo(SPI_GETFOREGROUNDLOCKTIMEOUT, 0, ref lockTimeout, 0);
                // A zero timeout lets SetForegroundWindow take effect. The last argument 3 updates
                // the user profile and broadcasts the change. ShowWindowAsync with 1 then restores
                // the minimized window to normal size.
                SystemParametersInfo(SPI_SETFOREGROUNDLOCKTIMEOUT, 0, 0, 3);
                //本ウィンドウの最小化を解除
                ShowWindowAsync(this.Handle, 1);
                //本ウィンドウを最前面に
                SetForegroundWindow(this.Handle);
                //ロックのタイムアウトを元の値に戻す
                SystemParametersInfo(SPI_SETFOREGROUNDLOCKTIMEOUT, 0, lockTimeout, 3);

            }
            // TopMostで最前面化
            this.TopMost = true;
            // Turning TopMost on and then off raises the window above the others without leaving
            // it pinned on top.
            this.TopMost = false;
        }
        catch
        {
        }
    }
    /// <summary>
    /// ホーム・ページリンクのクリック
    /// </summary>
    private void HomePageLinkClicked()
    {
        this.DisableObjFocusTimer();
        // 指定したURLに接続する
        System.Diagnostics.ProcessStartInfo ObjProcessStartInfo = new System.Diagnostics.ProcessStartInfo();
        ObjProcessStartInfo.UseShellExecute = true;
        // The link text is inserted into a format resource to build the target that the shell
        // opens.
        ObjProcessStartInfo.FileName = string.Format(StringResources.tk(293229008), this.LnkURLLinkLabel.Text);
        System.Diagnostics.Process.Start(ObjProcessStartInfo);
        // Then closes the dialog as Yes. On the link path launching is off, so ShowUpdateDialog
        // only returns true.
        this.MsgYesButtonClick();
    }
    #endregion

}
