// Stand-in for the program's hidden string table, which is not part of this source and is not
// decoded here. tk(key) returns the key's own number as text (decimal), so every name built from
// one key still matches itself; no real text is recovered.
internal static class StringResources
{
    public static string tk(int key)
    {
        return key.ToString(System.Globalization.CultureInfo.InvariantCulture);
    }
}
