/*
 * Keeps an ordered list of whole "key=value" text lines. GetValue and SetValue find their line
 * through IndexOfKey, which scans for the first line that starts with the key followed by "=".
 * ToText and LoadFromText turn the whole list into newline-separated text and back.
 */
using System;

/// <summary>
/// 「要素名=値」形式の行を保持するクラス
/// </summary>
internal sealed class KeyValueStore
{
    #region インスタンス変数
    /// <summary>
    /// オリジナルのデータ
    /// </summary>
    private System.Collections.ArrayList ObjOriginalData;
    #endregion
    #region コンストラクタ
    /// <summary>
    /// コンストラクタ
    /// </summary>
    public KeyValueStore()
    {
        // Each element is one complete line such as "Ver=1.2", not a separate key and value, so
        // every lookup parses the text again.
        this.ObjOriginalData = new System.Collections.ArrayList();
    }
    #endregion

    #region 公開関数
    /// <summary>
    /// 内部データ消去
    /// </summary>
    /// <returns>なし</returns>
    public void Clear()
    {
        this.ObjOriginalData.Clear();
    }
    /// <summary>
    /// 要素名で取得
    /// </summary>
    /// <param name="fpID">要素名</param>
    /// <returns>値</returns>
    public string GetValue(string fpID)
    {
        string szResult = string.Empty;
        int iIndex = this.IndexOfKey(fpID);
        if (iIndex != -1)
        {
            szResult = this.ObjOriginalData[iIndex].ToString();
            // Skips the key and its "=": for key "Ver" and line "Ver=1.2", Substring(4) yields
            // "1.2". A missing key returns an empty string.
            szResult = szResult.Substring(fpID.Length + 1);
        }
        return szResult;
    }
    /// <summary>
    /// 要素名で格納
    /// </summary>
    /// <param name="fpID">要素名</param>
    /// <param name="fpValue">	値</param>
    /// <returns>なし</returns>
    public void SetValue(string fpID, string fpValue)
    {
        int iIndex = this.IndexOfKey(fpID);
        if (iIndex == -1)
        {
            this.ObjOriginalData.Add(fpID + "=" + fpValue);
        }
        else
        {
            // Only the first matching line is replaced; any later duplicates loaded by
            // LoadFromText stay in the list.
            this.ObjOriginalData[iIndex] = fpID + "=" + fpValue;
        }
    }

    /// <summary>
    /// 要素名が存在するか調査
    /// </summary>
    /// <param name="fpKey">要素名</param>
    /// <returns>インデックス</returns>
    public int IndexOfKey(string fpKey)
    {
        int iResult = -1;
        int i = 0;
        foreach (string szLine in this.ObjOriginalData)
        {
            // Requiring the "=" after the key keeps key "Ver" from matching a line "Version=2".
            // The first match wins.
            if (szLine.Length > fpKey.Length && szLine.StartsWith(fpKey + "="))
            {
                iResult = i;
                break;
            }
            i++;
        }
        return iResult;

    }
    /// <summary>
    /// 文字列に変換
    /// </summary>
    /// <returns>改行区切りの文字列</returns>
    public string ToText()
    {
        string szResult = string.Empty;
        foreach (string szKey in this.ObjOriginalData)
        {
            // Every line, including the last, is followed by NewLine, so LoadFromText can read the
            // result back. A value that itself contains a newline comes back as separate lines.
            szResult = szResult + szKey + System.Environment.NewLine;
        }
        return szResult;
    }
    /// <summary>
    /// 文字列から読み込み
    /// </summary>
    /// <param name="fpKeyValue">改行区切りの文字列</param>
    public void LoadFromText(string fpKeyValue)
    {
        this.Clear();
        // Blank lines are dropped. Lines are stored as they are, without checking that they
        // contain "=".
        string[] szKeys = fpKeyValue.Split(new string[] { System.Environment.NewLine }, System.StringSplitOptions.RemoveEmptyEntries);
        foreach (string szKey in szKeys)
        {
            this.ObjOriginalData.Add(szKey);
        }
    }
    #endregion
}
