using mon2kdbe;

/// <summary>
/// Reads one field of a table's current record.
/// </summary>
internal static class FieldReader
{
    /// <summary>
    /// The field's value in the current record as text.
    /// </summary>
    public static string GetText(BFTableClass table, string field)
    {
        return System.Convert.ToString(table.get_Value(field));
    }
}
