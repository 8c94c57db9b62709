/// <summary>
/// What ProjectValidator does with the paths it checks.
/// </summary>
internal enum FixMode
{
    /// <summary>Report only; nothing is written.</summary>
    ReportOnly,
    /// <summary>Rewrite the paths from the old folder to the new one.</summary>
    Rewrite
}
