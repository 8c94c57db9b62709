using System;
using System.Data;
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

        ProjectValidator validator = new ProjectValidator(workspace, table, FixMode.doTLCMD, CheckLevel.AllLinks);
        validator.SetFolderPath(string.Empty);
        validator.SetSearchPath(string.Empty);
        Assert.True(validator.Run());
        Assert.Null(validator.GetLastMessage());
        Assert.EndsWith(StringResources.tk(0x117a102f) + Environment.NewLine + Environment.NewLine + Environment.NewLine, validator.GetReport());
    }
}
