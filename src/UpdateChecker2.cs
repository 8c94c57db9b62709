/*
 * Decides whether to offer an application update. ShouldPrompt first reads saved state from a
 * local INI settings file. Only when the saved version differs from the minimum version does it
 * download an update-information INI from a URL into a temporary file, then compares the version
 * listed there for the product with the latest version set by the caller. When they differ it
 * shows an UpdatePromptForm and may start the installer through the shell; when they match it
 * stores the check date and version so later calls skip the download. The settings path, URL,
 * product name, versions, owner, last-check date and mandatory flag must be set before
 * ShouldPrompt runs.
 */
using System;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;

using System.IO;
using System.Diagnostics;

///
/// アップデートチェッカー
/// アプリケーションの更新バージョン判定クラス
///
internal sealed class UpdateChecker2
{
    /// <summary>
    /// 製品名
    /// </summary>
    private string _upProductName;
    /// <summary>
    /// 最新バージョン
    /// </summary>
    private string _upLatestVersion;
    /// <summary>
    /// 最終確認日
    /// </summary>
    private DateTime _upLastCheck;
    /// <summary>
    /// 設定ファイルのパス
    /// </summary>
    private string _upSettingsFilePath;
    /// <summary>
    /// 更新情報ファイルのURL
    /// </summary>
    private string _upUpdateInfoUrl;
    /// <summary>
    /// 更新情報ファイルのバージョン
    /// </summary>
    private string _upCurrentVersion;
    /// <summary>
    /// 更新情報ファイルの日付
    /// </summary>
    private DateTime _upSnoozeUntil;
    /// <summary>
    /// 更新情報ファイルのフラグ
    /// </summary>
    private bool _upIsSilenced;
    /// <summary>
    /// 起動するファイル
    /// </summary>
    private string _upInstallerPath;
    /// <summary>
    /// 判定用バージョン
    /// </summary>
    private string _upMinimumVersion;
    /// <summary>
    /// 保存済みバージョン
    /// </summary>
    private string _upSavedVersion;
    /// <summary>
    /// 保存済み確認日
    /// </summary>
    private DateTime _upStoredCheckDate;
    /// <summary>
    /// 必須更新かどうか
    /// </summary>
    private bool _upIsMandatory;
    /// <summary>
    /// 保存済み状態
    /// </summary>
    private string _upStatus;
    /// <summary>
    /// 前章オーナー
    /// </summary>
    private System.Windows.Forms.Form _upOwner;
    /// <summary>
    /// 検証すること
    /// </summary>
    private static System.Net.Security.RemoteCertificateValidationCallback callback;

    /// <summary>
    /// 製品名　を取得します
    /// </summary>
    /// <returns>製品名</returns>
    public string GetProductName()
    {
        return this._upProductName;
    }
    /// <summary>
    /// 製品名　を設定します
    /// </summary>
    /// <param name="fpVal">製品名</param>
    /// <returns>なし</returns>
    public void SetProductName(string fpVal)
    {
        this._upProductName = fpVal;
    }
    /// <summary>
    /// 最新バージョン　を取得します
    /// </summary>
    /// <returns>最新バージョン</returns>
    public string GetLatestVersion()
    {
        return this._upLatestVersion;
    }
    /// <summary>
    /// 最新バージョン　を設定します
    /// </summary>
    /// <param name="fpVal">最新バージョン</param>
    /// <returns>なし</returns>
    public void SetLatestVersion(string fpVal)
    {
        // ShouldPrompt compares this value with the version read from the update-information file
        // by plain string inequality, so "1.10" against "1.9", or "1.2" against "1.2.0", both
        // count as an update.
        this._upLatestVersion = fpVal;
    }
    /// <summary>
    /// 最終確認日　を取得します
    /// </summary>
    /// <returns>最終確認日</returns>
    public System.DateTime GetLastCheck()
    {
        return this._upLastCheck;
    }
    /// <summary>
    /// 最終確認日　を設定します
    /// </summary>
    /// <param name="fpVal">最終確認日</param>
    /// <returns>なし</returns>
    public void SetLastCheck(System.DateTime fpVal)
    {
        // ShowUpdateDialog compares this with the snooze date. The default DateTime.MinValue only
        // reaches a snooze date that is also MinValue.
        this._upLastCheck = fpVal;
    }
    /// <summary>
    /// 設定ファイルのパス　を取得します
    /// </summary>
    /// <returns>設定ファイルのパス</returns>
    public string GetSettingsFilePath()
    {
        return this._upSettingsFilePath;
    }
    /// <summary>
    /// 設定ファイルのパス　を設定します
    /// </summary>
    /// <param name="fpVal">設定ファイルのパス</param>
    /// <returns>なし</returns>
    public void SetSettingsFilePath(string fpVal)
    {
        this._upSettingsFilePath = fpVal;
    }
    /// <summary>
    /// 更新情報ファイルのURL　を取得します
    /// </summary>
    /// <returns>更新情報ファイルのURL</returns>
    public string GetUpdateInfoUrl()
    {
        return this._upUpdateInfoUrl;
    }
    /// <summary>
    /// 更新情報ファイルのURL　を設定します
    /// </summary>
    /// <param name="fpVal">更新情報ファイルのURL</param>
    /// <returns>なし</returns>
    public void SetUpdateInfoUrl(string fpVal)
    {
        this._upUpdateInfoUrl = fpVal;
    }
    /// <summary>
    /// 更新情報ファイルのバージョン　を取得します
    /// </summary>
    /// <returns>更新情報ファイルのバージョン</returns>
    public string GetCurrentVersion()
    {
        return this._upCurrentVersion;
    }
    /// <summary>
    /// 更新情報ファイルのバージョン　を設定します
    /// </summary>
    /// <param name="fpVal">更新情報ファイルのバージョン</param>
    /// <returns>なし</returns>
    public void SetCurrentVersion(string fpVal)
    {
        // Filled from the downloaded update-information file, not by the caller. An empty value
        // makes ShouldPrompt stop without prompting.
        this._upCurrentVersion = fpVal;
    }
    /// <summary>
    /// 更新情報ファイルの日付　を取得します
    /// </summary>
    /// <returns>更新情報ファイルの日付</returns>
    public System.DateTime GetSnoozeUntil()
    {
        return this._upSnoozeUntil;
    }
    /// <summary>
    /// 更新情報ファイルの日付　を設定します
    /// </summary>
    /// <param name="fpVal">更新情報ファイルの日付</param>
    /// <returns>なし</returns>
    public void SetSnoozeUntil(System.DateTime fpVal)
    {
        // Filled by DownloadUpdateInfo. A missing entry parses to DateTime.MinValue, which any
        // last-check date is at or after.
        this._upSnoozeUntil = fpVal;
    }
    /// <summary>
    /// 更新情報ファイルのフラグ　を取得します
    /// </summary>
    /// <returns>更新情報ファイルのフラグ</returns>
    public bool GetIsSilenced()
    {
        return this._upIsSilenced;
    }
    /// <summary>
    /// 更新情報ファイルのフラグ　を設定します
    /// </summary>
    /// <param name="fpVal">更新情報ファイルのフラグ</param>
    /// <returns>なし</returns>
    public void SetIsSilenced(bool fpVal)
    {
        // When true, ShouldPrompt returns after the download without prompting and without saving.
        this._upIsSilenced = fpVal;
    }
    /// <summary>
    /// 起動するファイル　を取得します
    /// </summary>
    /// <returns>起動するファイル</returns>
    public string GetInstallerPath()
    {
        return this._upInstallerPath;
    }
    /// <summary>
    /// 起動するファイル　を設定します
    /// </summary>
    /// <param name="fpVal">起動するファイル</param>
    /// <returns>なし</returns>
    public void SetInstallerPath(string fpVal)
    {
        // Started through the shell only when the dialog ran on the launch path and the answer was
        // Yes.
        this._upInstallerPath = fpVal;
    }
    /// <summary>
    /// 判定用バージョン　を取得します
    /// </summary>
    /// <returns>判定用バージョン</returns>
    public string GetMinimumVersion()
    {
        return this._upMinimumVersion;
    }
    /// <summary>
    /// 判定用バージョン　を設定します
    /// </summary>
    /// <param name="fpVal">判定用バージョン</param>
    /// <returns>なし</returns>
    public void SetMinimumVersion(string fpVal)
    {
        // Compared with both the saved status and the saved version. Once a check with matching
        // versions saves it, later calls skip the download until the caller passes a different
        // value.
        this._upMinimumVersion = fpVal;
    }
    /// <summary>
    /// 保存済みバージョン　を取得します
    /// </summary>
    /// <returns>保存済みバージョン</returns>
    public string GetSavedVersion()
    {
        return this._upSavedVersion;
    }
    /// <summary>
    /// 保存済みバージョン　を設定します
    /// </summary>
    /// <param name="fpVal">保存済みバージョン</param>
    /// <returns>なし</returns>
    public void SetSavedVersion(string fpVal)
    {
        this._upSavedVersion = fpVal;
    }
    /// <summary>
    /// 保存済み確認日　を取得します
    /// </summary>
    /// <returns>保存済み確認日</returns>
    public System.DateTime GetStoredCheckDate()
    {
        return this._upStoredCheckDate;
    }
    /// <summary>
    /// 保存済み確認日　を設定します
    /// </summary>
    /// <param name="fpVal">保存済み確認日</param>
    /// <returns>なし</returns>
    public void SetStoredCheckDate(System.DateTime fpVal)
    {
        this._upStoredCheckDate = fpVal;
    }
    /// <summary>
    /// 必須更新かどうか　を取得します
    /// </summary>
    /// <returns>必須更新かどうか</returns>
    public bool GetIsMandatory()
    {
        // When true, ShowUpdateDialog takes the launch path whatever the snooze date, and adds the
        // mandatory-update text.
        return this._upIsMandatory;
    }
    /// <summary>
    /// 必須更新かどうか　を設定します
    /// </summary>
    /// <param name="fpVal">必須更新かどうか</param>
    /// <returns>なし</returns>
    public void SetIsMandatory(bool fpVal)
    {
        this._upIsMandatory = fpVal;
    }
    /// <summary>
    /// 保存済み状態　を取得します
    /// </summary>
    /// <returns>保存済み状態</returns>
    public string GetStatus()
    {
        return this._upStatus;
    }
    /// <summary>
    /// 保存済み状態　を設定します
    /// </summary>
    /// <param name="fpVal">保存済み状態</param>
    /// <returns>なし</returns>
    public void SetStatus(string fpVal)
    {
        // Read from the settings file by LoadSettings; SaveSettings does not write this key.
        this._upStatus = fpVal;
    }
    /// <summary>
    /// 前章オーナー　を取得します
    /// </summary>
    /// <returns>前章オーナー</returns>
    public System.Windows.Forms.Form GetOwner()
    {
        return this._upOwner;
    }
    /// <summary>
    /// 前章オーナー　を設定します
    /// </summary>
    /// <param name="fpVal">前章オーナー</param>
    /// <returns>なし</returns>
    public void SetOwner(System.Windows.Forms.Form fpVal)
    {
        // Becomes the dialog's Owner, which the dialog's CenterParent start position uses for
        // placement.
        this._upOwner = fpVal;
    }
    #region 処理テーブル
    /// <summary>
    /// 更新の確認
    /// </summary>
    /// <returns>更新ダイアログで「はい」が選ばれた場合はfalse、それ以外はtrue</returns>
    public bool ShouldPrompt()
    {
        // 戻り値
        bool bResult = true;
        // 設定の読み込み
        if (!this.LoadSettings())
        {
            // A failed load ends the check with true and no prompt.
            return bResult;
        }
        // 保存済み状態の確認
        if (!string.IsNullOrEmpty(this.GetStatus()))
        {
            // A saved status equal to this fixed resource value turns the check off entirely.
            if (this.GetStatus() == StringResources.tk(293229249))
            {
                return bResult;
            }
            // A saved status equal to the current minimum version also skips the check, whatever
            // the saved version is.
            if (this.GetStatus() == this.GetMinimumVersion())
            {
                return bResult;
            }
        }
        // The download happens only while the saved version differs from the minimum version.
        // After a check with matching versions saves the minimum version, later calls return true
        // at once.
        if (this.GetSavedVersion() != this.GetMinimumVersion())
        {
            // 更新情報ファイルのダウンロード
            if (!this.DownloadUpdateInfo())
            {
                // A failed download returns true without saving anything, so the next call tries
                // again.
                return bResult;
            }
            if (string.IsNullOrEmpty(this.GetCurrentVersion()))
            {
                return bResult;
            }
            if (this.GetIsSilenced())
            {
                return bResult;
            }
            // A plain string comparison; any difference opens the dialog.
            if (this.GetCurrentVersion() != this.GetLatestVersion())
            {
                if (!this.ShowUpdateDialog())
                {
                    // Any answer other than Yes leaves the result true and saves nothing, so the
                    // next call prompts again.
                    return bResult;
                }
                // Only a Yes answer makes ShouldPrompt return false.
                bResult = false;
                return bResult;
            }
            // 確認結果の保存
            System.DateTime dNow = System.DateTime.Now;
            // Reached only when both versions match. It stores today's date without its time part,
            // which FormatDate then writes out.
            this.SetStoredCheckDate(dNow.Date);
            this.SetSavedVersion(this.GetMinimumVersion());
            this.SaveSettings();
        }
        return bResult;
    }

    /// <summary>
    /// 設定ファイルの読み込み
    /// </summary>
    /// <returns>true:読み込み完了</returns>
    private bool LoadSettings()
    {
        // 戻り値
        bool bResult = false;
        IniFile ObjIniFile = new IniFile(this.GetSettingsFilePath());
        this.SetSavedVersion(ObjIniFile.ReadString(StringResources.tk(293229273), StringResources.tk(293229093), string.Empty));
        this.SetStoredCheckDate(this.ParseDate(ObjIniFile.ReadString(StringResources.tk(293229273), StringResources.tk(293229065), string.Empty)));
        this.SetStatus(ObjIniFile.ReadString(StringResources.tk(293229273), StringResources.tk(293229077), string.Empty));
        bResult = true;
        return bResult;
    }

    /// <summary>
    /// 日付文字列（10文字）を日付に変換
    /// </summary>
    /// <param name="fpValue">日付文字列</param>
    /// <returns>日付、変換できない長さの場合は最小値</returns>
    private System.DateTime ParseDate(string fpValue)
    {
        System.DateTime dResult = System.DateTime.MinValue;
        // The string must be exactly ten characters long. An empty value from a missing INI entry
        // gives DateTime.MinValue.
        if (fpValue.Length != 10)
        {
            return dResult;
        }
        // The year comes from characters 0–3, the month from 5–6 and the day from 8–9; the
        // characters at 4 and 7 are not checked. Non-digit text throws FormatException, and an
        // impossible month or day throws ArgumentOutOfRangeException from the DateTime
        // constructor.
        int iYear = System.Convert.ToInt32(fpValue.Substring(0, 4));
        int iMonth = System.Convert.ToInt32(fpValue.Substring(5, 2));
        int iDay = System.Convert.ToInt32(fpValue.Substring(8, 2));
        dResult = new System.DateTime(iYear, iMonth, iDay);
        return dResult;
    }

    /// <summary>
    /// 日付を文字列に変換
    /// </summary>
    /// <param name="fpValue">日付</param>
    /// <returns>日付文字列</returns>
    private string FormatDate(System.DateTime fpValue)
    {
        // ParseDate reads back only ten-character strings with year, month and day at those
        // positions. This format resource must produce that layout for a stored check date to load
        // again.
        return fpValue.ToString(StringResources.tk(293229178));
    }

    /// <summary>
    /// 更新情報ファイルのダウンロード
    /// </summary>
    /// <returns>true:取得完了、false:取得失敗</returns>
    private bool DownloadUpdateInfo()
    {
        // 戻り値
        bool bResult = false;
        // 作業用ディレクトリ名
        string szWorkFolderPath = this.AppendDirectorySeparator(System.IO.Path.GetTempPath());
        // 作業用でユニークな文字列
        System.Guid boGuid = System.Guid.NewGuid();
        // 作業ファイル名
        string szWorkFileName = szWorkFolderPath + boGuid.ToString();
        // ダウンロード実行
        try
        {
            // The download goes to a new GUID-named file in the temp folder, so repeated or
            // concurrent checks never share a file.
            using (System.Net.WebClient ObjWebClient = new System.Net.WebClient())
            {
                if (callback == null)
                {
                    // The delegate is created once and kept in the static field, so later checks
                    // reuse it.
                    callback = new System.Net.Security.RemoteCertificateValidationCallback(ValidateCertificate);
                }
                // ServicePointManager's callback applies to the whole process. From here on, HTTPS
                // connections checked through it use ValidateCertificate, not just this download.
                System.Net.ServicePointManager.ServerCertificateValidationCallback = callback;
                ObjWebClient.DownloadFile(this.GetUpdateInfoUrl(), szWorkFileName);
            }
        }
        catch
        {
            // Any exception during the download returns false, and ShouldPrompt then gives up
            // without prompting.
            return bResult;
        }

        // 設定クラスの生成
        IniFile ObjIniFile = new IniFile(szWorkFileName);
        // All four values come from the section named after the product. Missing keys yield an
        // empty string, DateTime.MinValue or false.
        this.SetCurrentVersion(ObjIniFile.ReadString(this.GetProductName(), StringResources.tk(293229503), string.Empty));
        this.SetSnoozeUntil(this.ParseDate(ObjIniFile.ReadString(this.GetProductName(), StringResources.tk(293229493), string.Empty)));
        this.SetIsSilenced(ObjIniFile.ReadBool(this.GetProductName(), StringResources.tk(293229445), false));
        this.SetInstallerPath(ObjIniFile.ReadString(this.GetProductName(), StringResources.tk(293229464), string.Empty));
        // 作業領域削除
        if (System.IO.File.Exists(szWorkFileName))
        {
            try
            {
                // A failure to delete the file is ignored; the values were already read, so the
                // result is still true.
                System.IO.File.Delete(szWorkFileName);
            }
            catch
            {
            }
        }
        bResult = true;
        // 戻り値返却
        return bResult;
    }

    /// <summary>
    /// 更新確認ダイアログの表示
    /// </summary>
    /// <returns>true:「はい」が選ばれた</returns>
    private bool ShowUpdateDialog()
    {
        // 判定結果
        bool bResult = false;
        string szViewMessage = StringResources.tk(293229547);
        // The message starts as two resource texts separated by a blank line; each branch below
        // appends more paragraphs.
        szViewMessage = szViewMessage + System.Environment.NewLine + System.Environment.NewLine + StringResources.tk(293229568);
        // 「はい」でファイルを起動するかどうか
        bool bLaunch = true;
        // リンクを表示するかどうか
        bool bShowLink = false;
        // The launch path is taken when the last-check date has reached the snooze date, or when
        // the update is mandatory. For example, a missing snooze date parses to MinValue, so this
        // condition is true for any last-check date.
        if (this.GetLastCheck() >= this.GetSnoozeUntil() || this.GetIsMandatory())
        {
            bLaunch = true;
            if (this.GetIsMandatory())
            {
                szViewMessage = szViewMessage + System.Environment.NewLine + System.Environment.NewLine + StringResources.tk(293229837);
            }
            else
            {
                szViewMessage = szViewMessage + System.Environment.NewLine + System.Environment.NewLine + StringResources.tk(293230328);
            }
        }
        else
        {
            // Before the snooze date, Yes does not start the installer. The dialog shows a link
            // instead, and Yes only makes the method return true.
            bLaunch = false;
            szViewMessage = szViewMessage + System.Environment.NewLine + System.Environment.NewLine + StringResources.tk(293230585);
            szViewMessage = szViewMessage + System.Environment.NewLine + System.Environment.NewLine + StringResources.tk(293226676);
            bShowLink = true;
        }
        using (UpdatePromptForm ObjMsgDialog = new UpdatePromptForm())
        {
            // オーナーの指定
            ObjMsgDialog.Owner = this.GetOwner();
            // 更新するアプリの指定
            ObjMsgDialog.SetChecker(this);
            ObjMsgDialog.SetMessage(szViewMessage);
            if (bShowLink)
            {
                // The link shows a fixed resource URL, not the installer path.
                ObjMsgDialog.SetLinkUrl(StringResources.tk(293226691));
            }
            // Only Yes counts. That answer comes from the Yes button or the link; the No button,
            // Escape (the form's CancelButton) and closing the window all give other results.
            bResult = ObjMsgDialog.ShowDialog() == System.Windows.Forms.DialogResult.Yes;
        }
        if (bLaunch)
        {
            if (bResult)
            {
                // 指定したファイルを起動する
                System.Diagnostics.ProcessStartInfo ObjProcessStartInfo = new System.Diagnostics.ProcessStartInfo();
                ObjProcessStartInfo.UseShellExecute = true;
                ObjProcessStartInfo.FileName = this.GetInstallerPath();
                // Shell execution opens the installer path with its associated program after the
                // dialog has been disposed. Exceptions from Process.Start are not caught here and
                // pass out through ShouldPrompt.
                System.Diagnostics.Process.Start(ObjProcessStartInfo);
            }
        }
        return bResult;
    }

    /// <summary>
    /// 設定ファイルへの書き込み
    /// </summary>
    /// <returns>true:書き込み完了</returns>
    private bool SaveSettings()
    {
        // 戻り値
        bool bResult = false;
        IniFile ObjIniFile = new IniFile(this.GetSettingsFilePath());
        // Only the saved version and the check date are written; the status that LoadSettings
        // reads is left as it was.
        ObjIniFile.WriteString(StringResources.tk(293229273), StringResources.tk(293229093), this.GetSavedVersion());
        ObjIniFile.WriteString(StringResources.tk(293229273), StringResources.tk(293229065), this.FormatDate(this.GetStoredCheckDate()));
        bResult = true;
        return bResult;
    }

    /// <summary>
    /// フォルダパスの末尾にディレクトリセパレータ文字を付加
    /// </summary>
    /// <param name="fpPath">フォルダパス</param>
    /// <returns>フォルダパス</returns>
    private string AppendDirectorySeparator(string fpPath)
    {
        if (string.IsNullOrEmpty(fpPath))
        {
            // Null or empty input is returned unchanged.
            return fpPath;
        }
        // ディレクトリセパレータ文字
        char pDirSep = System.IO.Path.DirectorySeparatorChar;
        if (fpPath.EndsWith(pDirSep.ToString()))
        {
            return fpPath;
        }
        // Appends exactly one separator, so "tmp" becomes "tmp" followed by
        // Path.DirectorySeparatorChar. A path that already ends with one is returned as is.
        return fpPath + System.IO.Path.DirectorySeparatorChar;
    }

    /// <summary>
    /// サーバー証明書を検証する
    /// </summary>
    /// <param name="xpObject">sender</param>
    /// <param name="xpX509Certificate">証明書</param>
    /// <param name="xpX509Chain">証明書チェーン</param>
    /// <param name="xpSslPolicyErrors">検証エラー</param>
    /// <returns>true:有効</returns>
    private static bool ValidateCertificate(object xpObject, X509Certificate xpX509Certificate, X509Chain xpX509Chain, SslPolicyErrors xpSslPolicyErrors)
    {
        // A certificate is accepted only when .NET reports no policy errors at all: no name
        // mismatch, no chain error and no missing certificate.
        return xpSslPolicyErrors == SslPolicyErrors.None;
    }
    #endregion
}
