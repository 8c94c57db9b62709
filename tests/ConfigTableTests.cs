using System.IO;
using Xunit;

public class ConfigTableTests
{
    private static readonly string SectionField = StringResources.tk(0x117a480d);
    private static readonly string KeyField = StringResources.tk(0x117a481c);
    private static readonly string ValueField = StringResources.tk(0x117a4839);

    [Fact]
    public void TableModeReadsUpdatesAndAppendsRows()
    {
        string path = Path.Combine(TestFolder.Create(), "settings.ini");
        string tablePath = Path.ChangeExtension(path, StringResources.tk(0x117a5192));
        File.WriteAllLines(tablePath, new string[]
        {
            string.Join("\t", SectionField, KeyField, StringResources.tk(0x117a486f), ValueField),
            string.Join("\t", "#index", StringResources.tk(0x117a4861), SectionField, KeyField),
            string.Join("\t", "main", "name", string.Empty, "first"),
        });

        ConfigTable config = new ConfigTable(path);
        Assert.Equal(tablePath, config.GetFilePath());
        Assert.Equal("first", config.ReadString("main", "name", "none"));
        Assert.Equal("none", config.ReadString("main", "missing", "none"));
        Assert.True(config.WriteString("main", "name", "second"));
        Assert.True(config.WriteInt("main", "count", 3));
        Assert.True(config.WriteBool("main", "flag", false));
        config.Release();

        ConfigTable reopened = new ConfigTable(path);
        Assert.Equal("second", reopened.ReadString("main", "name", "none"));
        Assert.Equal(3, reopened.ReadInt("main", "count", 0));
        Assert.False(reopened.ReadBool("main", "flag", true));
        Assert.True(reopened.ReadBool("main", "name", false));
        reopened.Release();
        Assert.Equal(4, File.ReadAllLines(tablePath).Length - 1);
    }

    [Fact]
    public void ATableWithoutItsIndexLeavesTheSettingsInTheIniFile()
    {
        string path = Path.Combine(TestFolder.Create(), "settings.ini");
        new IniFile(path).WriteString("main", "name", "value");
        File.WriteAllText(Path.ChangeExtension(path, StringResources.tk(0x117a5192)), string.Join("\t", SectionField, KeyField, ValueField));

        ConfigTable config = new ConfigTable(path);
        Assert.Equal(path, config.GetFilePath());
        Assert.Equal("value", config.ReadString("main", "name", "none"));
        config.Release();
    }

    [Fact]
    public void WithoutATableFileTheIniFileHoldsTheSettings()
    {
        string path = Path.Combine(TestFolder.Create(), "settings.ini");
        ConfigTable config = new ConfigTable(path);
        Assert.True(config.WriteString("main", "name", "value"));
        config.Release();
        Assert.Equal(path, config.GetFilePath());
        Assert.Equal("value", new IniFile(path).ReadString("main", "name", "none"));
    }
}
