/*
 * Fills a caller-supplied DataTable with one row per matching subfolder of the workspace root
 * folder, reading two settings from each folder through ConfigTable. SetWorkspace and SetTable
 * must be called before LoadProjects, and the table must already have the columns written here.
 */
using System;
using System.Data;

internal sealed class ProjectCatalog
{
    private Updater workspace = null;
    private DataTable table = null;
    private string rootPath = null;

    public Updater GetWorkspace()
    {
        return this.workspace;
    }

    public void SetWorkspace(Updater workspace)
    {
        this.workspace = workspace;
    }

    public DataTable GetTable()
    {
        return this.table;
    }

    public void SetTable(DataTable table)
    {
        this.table = table;
    }

    public string GetRootPath()
    {
        return this.rootPath;
    }

    public bool LoadProjects()
    {
        bool loaded = false;
        foreach (string folder in System.IO.Directory.GetDirectories(this.GetWorkspace().Settings.GetRootFolderPath(), StringResources.tk(0x117a1f5f)))
        {
            DataRow row = this.GetTable().NewRow();
            row[StringResources.tk(0x117a5994)] = Guid.NewGuid();
            // Each config is released right after its two reads, so no table stays open across
            // folders.
            ConfigTable config = new ConfigTable(string.Format(StringResources.tk(0x117a10ae), PathHelper.PathUtil.EnsureTrailingSeparator(folder)));
            row[StringResources.tk(0x117a185e)] = config.ReadString(StringResources.tk(0x117a10ba), StringResources.tk(0x117a109b), StringResources.tk(0x117a10e4));
            row[StringResources.tk(0x117a6ce7)] = config.ReadString(StringResources.tk(0x117a10ba), StringResources.tk(0x117a10fa), string.Empty);
            config.Release();
            // Drops the first character of the last path part. ProjectValidator.Run reads this
            // column and checks only those rows whose flag, added as false here, has since been
            // set true.
            row[StringResources.tk(0x117a19a1)] = PathHelper.PathUtil.GetLastPartWithSeparator(folder).Substring(1);
            row[StringResources.tk(0x117a1987)] = false;
            this.GetTable().Rows.Add(row);
        }
        loaded = true;
        return loaded;
    }
}
