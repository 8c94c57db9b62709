/// <summary>
/// Which values of a project ProjectValidator checks.
/// </summary>
internal enum CheckLevel
{
    /// <summary>The links of every table.</summary>
    AllLinks = 0,
    /// <summary>The two path fields of one table.</summary>
    PathFields
}
