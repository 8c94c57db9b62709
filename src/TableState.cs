/// <summary>
/// Backend of a ConfigTable, fixed at construction.
/// </summary>
internal enum TableState
{
    /// <summary>A table file lies beside the given path and holds the settings.</summary>
    TableFile,
    /// <summary>The INI file itself holds the settings.</summary>
    IniFile
}
