/*
 * Wraps IniFile so that each typed read and write goes either to a record table opened beside the
 * settings path or to the base INI implementation. The choice is made once in the constructor. In
 * table mode every call first seeks by section and key with MultiSeek2, and only a return of 7
 * takes the existing-record path. A read then takes one text field, and a write either updates
 * that record or appends a new one. Exceptions from the table are swallowed, so reads fall back to
 * the default and writes report false. Callers call Release when done so that an open table is
 * closed.
 */
using mon2kdbe;
using System.Windows.Forms;

/// <summary>
/// Settings store backed either by a table file beside the given path or, when no such file exists
/// or it fails to open, by the INI file itself. Every Read and Write picks the backend from the
/// state fixed at construction.
/// </summary>
internal sealed class ConfigTable : IniFile
{
    /// <summary>
    /// Set only by the constructor. No other member changes it, so after Release the object still
    /// reports table mode.
    /// </summary>
    private TableState state;
    /// <summary>
    /// Null in INI mode, after a failed open and after CloseTable.
    /// </summary>
    private BFTableClass table = null;

    public ConfigTable(string path) : base(path)
    {
        // The table path is the given path with its extension swapped. Only if that file exists
        // and opens does the object stay in table mode with its file path repointed, so later
        // GetFilePath calls return the table path.
        string tablePath = System.IO.Path.ChangeExtension(base.GetFilePath(), StringResources.tk(0x117a5192));
        if (System.IO.File.Exists(tablePath))
        {
            this.state = TableState.TableFile;
            base.SetFilePath(tablePath);
        }
        else
        {
            this.state = TableState.IniFile;
        }
        // OpenTable opens whatever base.GetFilePath returns, which is why SetFilePath(tablePath)
        // has to run before this check.
        if (this.state == TableState.TableFile && !this.OpenTable())
        {
            this.state = TableState.IniFile;
            base.SetFilePath(path);
        }
    }

    public override string ReadString(string section, string key, string defaultValue)
    {
        // Starts at the default, so a seek that returns anything but 7 hands the caller's value
        // back unchanged.
        string result = defaultValue;
        if (this.state == TableState.TableFile)
        {
            try
            {
                if (7 == this.table.MultiSeek2(section, key))
                {
                    result = FieldReader.GetText(this.table, StringResources.tk(0x117a4839));
                }
            }
            catch
            {
                result = defaultValue;
            }
        }
        else
        {
            result = base.ReadString(section, key, defaultValue);
        }
        return result;
    }

    public override int ReadInt(string section, string key, int defaultValue)
    {
        int result = defaultValue;
        if (this.state == TableState.TableFile)
        {
            try
            {
                if (7 == this.table.MultiSeek2(section, key))
                {
                    string text = FieldReader.GetText(this.table, StringResources.tk(0x117a4839));
                    // Null or empty text keeps the default instead of being parsed.
                    if (!string.IsNullOrEmpty(text))
                    {
                        // int.TryParse writes 0 into result when it fails, so the default has to
                        // be put back. For example, stored text "abc" with default 5 yields 5, not
                        // 0. Parsing uses the current culture, as does value.ToString() in
                        // WriteInt.
                        if (!int.TryParse(text, out result))
                        {
                            result = defaultValue;
                        }
                    }
                }
            }
            catch
            {
                result = defaultValue;
            }
        }
        else
        {
            result = base.ReadInt(section, key, defaultValue);
        }
        return result;
    }

    public override bool ReadBool(string section, string key, bool defaultValue)
    {
        bool result = defaultValue;
        if (this.state == TableState.TableFile)
        {
            try
            {
                if (7 == this.table.MultiSeek2(section, key))
                {
                    // WriteBool stores fixed tokens and this compares only against its false
                    // token. Any other stored text, including an unrecognized one, reads as true
                    // rather than as the default.
                    result = FieldReader.GetText(this.table, StringResources.tk(0x117a4839)) != StringResources.tk(0x117a4829);
                }
            }
            catch
            {
                result = defaultValue;
            }
        }
        else
        {
            result = base.ReadBool(section, key, defaultValue);
        }
        return result;
    }

    public override decimal ReadDecimal(string section, string key, decimal defaultValue)
    {
        decimal result = defaultValue;
        if (this.state == TableState.TableFile)
        {
            try
            {
                if (7 == this.table.MultiSeek2(section, key))
                {
                    string text = FieldReader.GetText(this.table, StringResources.tk(0x117a4839));
                    if (!string.IsNullOrEmpty(text))
                    {
                        // Same reset as in ReadInt: decimal.TryParse leaves 0 in result on
                        // failure, so the default is restored.
                        if (!decimal.TryParse(text, out result))
                        {
                            result = defaultValue;
                        }
                    }
                }
            }
            catch
            {
                result = defaultValue;
            }
        }
        else
        {
            result = base.ReadDecimal(section, key, defaultValue);
        }
        return result;
    }

    public override bool WriteString(string section, string key, string value)
    {
        // Stays false unless Update returns 0. An exception from the table leaves it false, which
        // the empty catch below relies on.
        bool result = false;
        if (this.state == TableState.TableFile)
        {
            try
            {
                // Seek result 7 overwrites the value field of the current record in place. Any
                // other result appends a new record instead.
                if (7 == this.table.MultiSeek2(section, key))
                {
                    this.table.set_Value(StringResources.tk(0x117a4839), value);
                    result = 0 == this.table.Update();
                }
                else
                {
                    // The appended record gets section and key in their own fields and a third
                    // field set to empty text, with the value written last. Update then commits
                    // it.
                    this.table.Append();
                    this.table.set_Value(StringResources.tk(0x117a480d), section);
                    this.table.set_Value(StringResources.tk(0x117a481c), key);
                    this.table.set_Value(StringResources.tk(0x117a486f), string.Empty);
                    this.table.set_Value(StringResources.tk(0x117a4839), value);
                    result = 0 == this.table.Update();
                }
            }
            catch
            {
            }
        }
        else
        {
            result = base.WriteString(section, key, value);
        }
        return result;
    }

    public override bool WriteInt(string section, string key, int value)
    {
        bool result = false;
        if (this.state == TableState.TableFile)
        {
            try
            {
                if (7 == this.table.MultiSeek2(section, key))
                {
                    // Stored as text via ToString, the same form ReadInt parses back with
                    // TryParse.
                    this.table.set_Value(StringResources.tk(0x117a4839), value.ToString());
                    result = 0 == this.table.Update();
                }
                else
                {
                    this.table.Append();
                    this.table.set_Value(StringResources.tk(0x117a480d), section);
                    this.table.set_Value(StringResources.tk(0x117a481c), key);
                    this.table.set_Value(StringResources.tk(0x117a486f), string.Empty);
                    this.table.set_Value(StringResources.tk(0x117a4839), value.ToString());
                    result = 0 == this.table.Update();
                }
            }
            catch
            {
            }
        }
        else
        {
            result = base.WriteInt(section, key, value);
        }
        return result;
    }

    public override bool WriteBool(string section, string key, bool value)
    {
        bool result = false;
        if (this.state == TableState.TableFile)
        {
            try
            {
                if (7 == this.table.MultiSeek2(section, key))
                {
                    // True and false are stored as two fixed tokens, and ReadBool only tests for
                    // the false one.
                    this.table.set_Value(StringResources.tk(0x117a4839), value ? StringResources.tk(0x117a4821) : StringResources.tk(0x117a4829));
                    result = 0 == this.table.Update();
                }
                else
                {
                    this.table.Append();
                    this.table.set_Value(StringResources.tk(0x117a480d), section);
                    this.table.set_Value(StringResources.tk(0x117a481c), key);
                    this.table.set_Value(StringResources.tk(0x117a486f), string.Empty);
                    this.table.set_Value(StringResources.tk(0x117a4839), value ? StringResources.tk(0x117a4821) : StringResources.tk(0x117a4829));
                    result = 0 == this.table.Update();
                }
            }
            catch
            {
            }
        }
        else
        {
            result = base.WriteBool(section, key, value);
        }
        return result;
    }

    public override bool WriteDecimal(string section, string key, decimal value)
    {
        bool result = false;
        if (this.state == TableState.TableFile)
        {
            try
            {
                if (7 == this.table.MultiSeek2(section, key))
                {
                    this.table.set_Value(StringResources.tk(0x117a4839), value.ToString());
                    result = 0 == this.table.Update();
                }
                else
                {
                    this.table.Append();
                    this.table.set_Value(StringResources.tk(0x117a480d), section);
                    this.table.set_Value(StringResources.tk(0x117a481c), key);
                    this.table.set_Value(StringResources.tk(0x117a486f), string.Empty);
                    this.table.set_Value(StringResources.tk(0x117a4839), value.ToString());
                    result = 0 == this.table.Update();
                }
            }
            catch
            {
            }
        }
        else
        {
            result = base.WriteDecimal(section, key, value);
        }
        return result;
    }

    /// <summary>
    /// Closes the table only in table mode, and the state stays TableFile. Later reads then hit a
    /// null table inside their try blocks and return defaults, while later writes return false.
    /// </summary>
    public void Release()
    {
        if (this.state == TableState.TableFile)
        {
            this.CloseTable();
        }
    }

    /// <summary>
    /// Opens the file at the current base path and sets the index that every later MultiSeek2 runs
    /// against. Returns true only when both Open and SetIndex return 0. If SetIndex fails, the
    /// opened table is closed before the field is cleared. If Open fails, the field is simply
    /// cleared.
    /// </summary>
    private bool OpenTable()
    {
        bool opened = false;
        this.table = new BFTableClass();
        if (0 == this.table.Open(base.GetFilePath()))
        {
            if (0 == this.table.SetIndex(StringResources.tk(0x117a4861)))
            {
                opened = true;
            }
            else
            {
                this.table.Close();
                this.table = null;
            }
        }
        else
        {
            this.table = null;
        }
        return opened;
    }

    private void CloseTable()
    {
        // The null check makes repeated calls harmless. Close errors are ignored and the field is
        // still cleared.
        if (this.table != null)
        {
            try
            {
                this.table.Close();
            }
            catch
            {
            }
            this.table = null;
        }
    }
}
