using System;
using System.Data;
using System.IO;
using System.Reflection;
using Xunit;

public class ProjectValidatorTests
{
    [Fact]
    public void RowsNotFlaggedAreNotChecked()
    {
        Updater workspace = new Updater(TestFolder.Create());
        DataTable table = new DataTable();
        table.Columns.Add(StringResources.tk(0x117a19a1), typeof(string));
        table.Columns.Add(StringResources.tk(0x117a1987), typeof(bool));
        table.Rows.Add("missing", false);

        ProjectValidator validator = new ProjectValidator(workspace, table, FixMode.ReportOnly, CheckLevel.AllLinks);
        validator.SetOldFolder(string.Empty);
        validator.SetNewFolder(string.Empty);
        Assert.True(validator.Run());
        Assert.Null(validator.GetLastMessage());
        Assert.EndsWith(StringResources.tk(0x117a102f) + Environment.NewLine + Environment.NewLine + Environment.NewLine, validator.GetReport());
    }

    [Fact]
    public void PathsWithBracesGoIntoTheReportAsTheyAre()
    {
        string folder = TestFolder.Create();
        string tablePath = Path.Combine(folder, "table");
        File.WriteAllLines(tablePath, new string[]
        {
            string.Join("\t", "id", StringResources.tk(0x117a0a04), StringResources.tk(0x117a0b9a), StringResources.tk(0x117a0b8b)),
            string.Join("\t", "1", "hdfile =" + folder + "/old/{a}.txt", folder + "/old/{b}.txt", string.Empty),
        });
        string entry = tablePath + "|id|title|kind|caption";

        ProjectValidator links = new ProjectValidator(new Updater(folder), new DataTable(), FixMode.ReportOnly, CheckLevel.AllLinks);
        Assert.True(Check(links, "CheckLinks", entry));
        Assert.Contains(folder + "/old/{a}.txt", links.GetReport());

        ProjectValidator fields = new ProjectValidator(new Updater(folder), new DataTable(), FixMode.Rewrite, CheckLevel.PathFields);
        fields.SetOldFolder(folder + "/old/");
        fields.SetNewFolder(folder + "/new/");
        Assert.True(Check(fields, "CheckFields", entry));
        Assert.Contains(folder + "/new/{b}.txt", fields.GetReport());
        Assert.Contains("new/{b}.txt", File.ReadAllText(tablePath));
    }

    private static bool Check(ProjectValidator validator, string method, string entry)
    {
        return (bool)typeof(ProjectValidator).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(validator, new object[] { entry });
    }
}
