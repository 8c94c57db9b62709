using System.Data;
using System.IO;
using Xunit;

public class ProgramTests
{
    [Fact]
    public void EveryProjectFoundIsCheckedAndATableThatCannotOpenEndsTheRun()
    {
        string root = TestFolder.Create();
        string name = StringResources.tk(0x117a1f5f);
        Directory.CreateDirectory(Path.Combine(root, name));
        Directory.CreateDirectory(Path.Combine(root, "other"));
        Updater workspace = new Updater(root);

        DataTable table = Program.LoadProjects(workspace);
        Assert.Single(table.Rows);
        DataRow row = table.Rows[0];
        Assert.Equal(name, row[StringResources.tk(0x117a19a1)]);
        Assert.Equal(StringResources.tk(0x117a10e4), row[StringResources.tk(0x117a185e)]);
        Assert.True((bool)row[StringResources.tk(0x117a1987)]);

        string text;
        Assert.False(Program.Validate(workspace, table, FixMode.ReportOnly, CheckLevel.AllLinks, string.Empty, string.Empty, false, out text));
        string tablePath = string.Format(StringResources.tk(0x117a105f), root, name) + StringResources.tk(0x117a11a8);
        Assert.Equal(string.Format(StringResources.tk(0x117a506e), tablePath), text);
    }
}
