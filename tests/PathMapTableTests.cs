using System.IO;
using System.Text;
using Xunit;

public class PathMapTableTests
{
    private readonly string root = TestFolder.Create() + Path.DirectorySeparatorChar;
    private readonly PathMapTable table;

    public PathMapTableTests()
    {
        Directory.CreateDirectory(this.root + "old");
        Directory.CreateDirectory(this.root + "new");
        File.WriteAllText(this.root + "old/a.txt", "a");
        File.WriteAllText(this.root + "new/a.txt", "a");
        this.table = new PathMapTable(new Updater(this.root), this.root + "project");
    }

    [Fact]
    public void ItemsAreLocalUnlessRootedOrOfAnotherTypeAndDescribeGivesTheListBack()
    {
        string list = "hdfile =%ROOT%old/a.txt;hddir =@host/share;url =http://host/x";
        Assert.True(this.table.ImportEntries(list));
        Assert.True((bool)this.table.Table.Rows[0]["IsLocal"]);
        Assert.Equal("%ROOT%old/a.txt", this.table.Table.Rows[0]["LocalPath"]);
        Assert.False((bool)this.table.Table.Rows[1]["IsLocal"]);
        Assert.False((bool)this.table.Table.Rows[2]["IsLocal"]);
        Assert.Equal(list, this.table.DescribeEntries());
    }

    [Fact]
    public void FindMissingFilesReportsOnlyLocalItemsWithoutTheirFile()
    {
        this.table.ImportEntries("hdfile =%ROOT%old/a.txt;localdir =%PROJECT%/gone.txt;hdfile =@host/gone.txt");
        StringBuilder report;
        Assert.True(this.table.FindMissingFiles(out report, "item"));
        Assert.Equal(string.Format(Const.Messages.LocalAssignmentFileNotFound, "item", this.root + "project/gone.txt") + System.Environment.NewLine, report.ToString());
    }

    [Fact]
    public void RebaseEntriesPreValidatedMovesOnlyItemsWhoseNewFileExists()
    {
        this.table.ImportEntries("hdfile =%ROOT%old/a.txt;hdfile =%ROOT%old/b.txt");
        StringBuilder report;
        Assert.True(this.table.RebaseEntries(this.root + "old/", this.root + "new/", true, false, out report, "item"));
        Assert.Equal("hdfile =%ROOT%new/a.txt;hdfile =%ROOT%old/b.txt", this.table.DescribeEntries());
        Assert.Contains(string.Format(Const.Messages.ChangedEntry, string.Empty, "item", this.root + "old/a.txt", Const.Messages.ChangedAssignment_NonModal, this.root + "new/a.txt"), report.ToString());
        Assert.Contains(string.Format(Const.Messages.CantRerootEntry_FileNotFound, "item", this.root + "old/b.txt", this.root + "new/b.txt"), report.ToString());
    }

    [Fact]
    public void RebaseEntriesWithoutPreValidationMovesEveryItemUnderTheOldFolderInPreviewWording()
    {
        this.table.ImportEntries("hdfile =%ROOT%old/b.txt;hdfile =%ROOT%other/c.txt");
        StringBuilder report;
        Assert.True(this.table.RebaseEntries(this.root + "OLD/", this.root + "new/", false, true, out report, "item"));
        Assert.Equal("hdfile =%ROOT%new/b.txt;hdfile =%ROOT%other/c.txt", this.table.DescribeEntries());
        Assert.Equal(string.Format(Const.Messages.ChangedEntry, Const.Messages.ChangedAssignment_ModalPrefix, "item", this.root + "old/b.txt", Const.Messages.ChangedAssignment_Modal, this.root + "new/b.txt") + System.Environment.NewLine, report.ToString());
    }

    [Fact]
    public void ResolveFileNamesOnlyAMissingFile()
    {
        string message;
        Assert.True(this.table.ResolveFile("%ROOT%old/a.txt", out message, "item"));
        Assert.Equal(string.Empty, message);
        Assert.True(this.table.ResolveFile("%PROJECT%/b.txt", out message, "item"));
        Assert.Equal(string.Format(Const.Messages.AssignmentIsPointingToNoFile, "item", this.root + "project/b.txt"), message);
    }

    [Fact]
    public void RebaseFileMovesAPathUnderTheOldFolderAndRefusesAMissingTarget()
    {
        string path = "%ROOT%old/a.txt";
        string message;
        Assert.True(this.table.RebaseFile(ref path, this.root + "old/", this.root + "new/", true, false, out message, "item"));
        Assert.Equal("%ROOT%new/a.txt", path);

        string missing = "%ROOT%old/b.txt";
        Assert.False(this.table.RebaseFile(ref missing, this.root + "old/", this.root + "new/", true, false, out message, "item"));
        Assert.Equal("%ROOT%old/b.txt", missing);
        Assert.Equal(string.Format(Const.Messages.CantReroot_FileNotFound, "item", this.root + "old/b.txt", this.root + "new/b.txt"), message);
    }
}
