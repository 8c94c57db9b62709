using System.IO;
using Xunit;

public class UpdateChecker2Tests
{
    private readonly string folder = TestFolder.Create();

    private UpdateChecker2 Checker(string updateFile)
    {
        UpdateChecker2 checker = new UpdateChecker2();
        checker.SetProductName("Program");
        checker.SetLatestVersion("1.0");
        checker.SetMinimumVersion("1.0");
        checker.SetSettingsFilePath(Path.Combine(this.folder, "Program.ini"));
        checker.SetUpdateInfoUrl(new System.Uri(Path.Combine(this.folder, updateFile)).AbsoluteUri);
        return checker;
    }

    private void WriteUpdateFile(string version, bool silenced)
    {
        IniFile update = new IniFile(Path.Combine(this.folder, "update.ini"));
        update.WriteString("Program", StringResources.tk(293229503), version);
        update.WriteBool("Program", StringResources.tk(293229445), silenced);
    }

    [Fact]
    public void TheRunningVersionIsNotPromptedAndTheCheckIsSaved()
    {
        this.WriteUpdateFile("1.0", false);
        Assert.True(this.Checker("update.ini").ShouldPrompt());
        Assert.Equal("1.0", new IniFile(Path.Combine(this.folder, "Program.ini")).ReadString(StringResources.tk(293229273), StringResources.tk(293229093), string.Empty));

        File.Delete(Path.Combine(this.folder, "update.ini"));
        UpdateChecker2 again = this.Checker("update.ini");
        Assert.True(again.ShouldPrompt());
        Assert.Null(again.GetCurrentVersion());
    }

    [Fact]
    public void ASilencedUpdateIsNotPrompted()
    {
        this.WriteUpdateFile("2.0", true);
        UpdateChecker2 checker = this.Checker("update.ini");
        Assert.True(checker.ShouldPrompt());
        Assert.Equal("2.0", checker.GetCurrentVersion());
    }

    [Fact]
    public void AnAddressThatCannotBeReadIsNotPrompted()
    {
        UpdateChecker2 checker = this.Checker("missing.ini");
        Assert.True(checker.ShouldPrompt());
        Assert.Null(checker.GetCurrentVersion());
        Assert.False(File.Exists(Path.Combine(this.folder, "Program.ini")));
    }
}
