using System.IO;
using Xunit;

public class IniFileTests
{
    [Fact]
    public void EachTypeReadsBackWhatWasWrittenAndOtherKeysStay()
    {
        IniFile ini = new IniFile(Path.Combine(TestFolder.Create(), "a.ini"));
        Assert.True(ini.WriteString("one", "text", "first"));
        ini.WriteString("two", "kept", "stays");
        ini.WriteString("one", "text", "second");
        ini.WriteInt("one", "count", 42);
        ini.WriteBool("one", "flag", false);
        ini.WriteDecimal("one", "amount", 12.5m);

        Assert.Equal("second", ini.ReadString("ONE", "Text", "none"));
        Assert.Equal("stays", ini.ReadString("two", "kept", "none"));
        Assert.Equal(42, ini.ReadInt("one", "count", 0));
        Assert.False(ini.ReadBool("one", "flag", true));
        Assert.Equal(12.5m, ini.ReadDecimal("one", "amount", 0m));
    }

    [Fact]
    public void MissingKeysGiveTheDefaults()
    {
        string path = Path.Combine(TestFolder.Create(), "a.ini");
        IniFile ini = new IniFile(path);
        Assert.Equal("none", ini.ReadString("s", "k", "none"));
        ini.WriteString("s", "other", "x");
        Assert.Equal(7, ini.ReadInt("s", "k", 7));
        Assert.True(ini.ReadBool("s", "k", true));
        Assert.Equal(1.5m, ini.ReadDecimal("t", "k", 1.5m));
    }

    [Fact]
    public void OnlyTheExactTextFalseReadsAsFalse()
    {
        IniFile ini = new IniFile(Path.Combine(TestFolder.Create(), "a.ini"));
        ini.WriteString("s", "lower", "false");
        ini.WriteString("s", "zero", "0");
        ini.WriteString("s", "exact", "False");
        Assert.True(ini.ReadBool("s", "lower", false));
        Assert.True(ini.ReadBool("s", "zero", false));
        Assert.False(ini.ReadBool("s", "exact", true));
    }
}
