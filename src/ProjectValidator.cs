/*
 * Walks the flagged rows of a project DataTable and checks the file references stored in a series
 * of tables for each project. Depending on the fix mode, it either reports missing files or
 * rewrites paths from an old folder to a new one through PathMapTable. Run normalizes both folders
 * and calls CheckProject for each flagged row. CheckProject builds a list of '|'-separated table
 * descriptors and hands each one to CheckLinks, or to CheckFields at level PathFields. Those
 * methods walk every record and append findings to a shared report, and in fix mode they write
 * changed values back unless this is a dry run. Any failure ends the run with its text in
 * GetLastMessage, and the workspace's StopRequested flag ends the loops early.
 */
using mon2kdbe;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Windows.Forms;

internal sealed class ProjectValidator
{
    /// <summary>
    /// Set by CheckProject for each project and read by CheckLinks and CheckFields to build their
    /// PathMapTable, so those two depend on CheckProject having run first.
    /// </summary>
    private string projectPath;
    /// <summary>
    /// Grows across every Run on the same instance; nothing clears it.
    /// </summary>
    private StringBuilder report = new StringBuilder();
    private Updater workspace;
    private DataTable checkTable;
    private FixMode fixMode;
    private CheckLevel checkLevel;
    private bool preValidate;
    private bool dryRun;
    /// <summary>
    /// oldFolder and newFolder must be set before Run, because Run calls Trim on both and a null
    /// value throws. Run also adds a trailing separator before they reach the rebase calls.
    /// </summary>
    private string oldFolder;
    private string newFolder;
    /// <summary>
    /// Holds the reason for the last failure. It is set only when a check fails and is not cleared
    /// by a later successful run.
    /// </summary>
    private string lastMessage;

    public ProjectValidator(Updater workspace, DataTable checkTable, FixMode fixMode, CheckLevel checkLevel)
    {
        this.SetWorkspace(workspace);
        this.SetCheckTable(checkTable);
        this.SetFixMode(fixMode);
        this.SetCheckLevel(checkLevel);
    }

    public Updater GetWorkspace()
    {
        return this.workspace;
    }

    public void SetWorkspace(Updater workspace)
    {
        this.workspace = workspace;
    }

    public DataTable GetCheckTable()
    {
        return this.checkTable;
    }

    public void SetCheckTable(DataTable checkTable)
    {
        this.checkTable = checkTable;
    }

    public FixMode GetFixMode()
    {
        return this.fixMode;
    }

    public void SetFixMode(FixMode fixMode)
    {
        this.fixMode = fixMode;
    }

    public CheckLevel GetCheckLevel()
    {
        return this.checkLevel;
    }

    public void SetCheckLevel(CheckLevel checkLevel)
    {
        this.checkLevel = checkLevel;
    }

    public string GetReport()
    {
        return this.report.ToString();
    }

    public bool GetPreValidate()
    {
        return this.preValidate;
    }

    public void SetPreValidate(bool preValidate)
    {
        this.preValidate = preValidate;
    }

    public bool GetDryRun()
    {
        return this.dryRun;
    }

    public void SetDryRun(bool dryRun)
    {
        this.dryRun = dryRun;
    }

    public string GetOldFolder()
    {
        return this.oldFolder;
    }

    public void SetOldFolder(string oldFolder)
    {
        this.oldFolder = oldFolder;
    }

    public string GetNewFolder()
    {
        return this.newFolder;
    }

    public void SetNewFolder(string newFolder)
    {
        this.newFolder = newFolder;
    }

    public string GetLastMessage()
    {
        return this.lastMessage;
    }

    private void SetLastMessage(string message)
    {
        this.lastMessage = message;
    }

    /// <summary>
    /// Returns false as soon as one project fails, without writing the closing report lines.
    /// Returns true after finishing or after a stop request, with the closing line chosen by
    /// StopRequested.
    /// </summary>
    public bool Run()
    {
        DateTime startTime = DateTime.Now;
        this.AddReportLine(string.Format(StringResources.tk(0x117a10cf), startTime.ToString(), (this.GetCheckLevel() == CheckLevel.AllLinks) ? StringResources.tk(0x117a1960) : StringResources.tk(0x117a1955)));
        this.AddReportLine(string.Empty);
        this.SetOldFolder(this.GetOldFolder().Trim());
        this.SetOldFolder(PathHelper.PathUtil.EnsureTrailingSeparator(this.GetOldFolder()));
        this.SetNewFolder(this.GetNewFolder().Trim());
        this.SetNewFolder(PathHelper.PathUtil.EnsureTrailingSeparator(this.GetNewFolder()));
        foreach (DataRow row in this.GetCheckTable().Rows)
        {
            // The flag column must hold a bool, because a DBNull there throws on the cast.
            if ((bool) row[StringResources.tk(0x117a1987)])
            {
                if (!this.CheckProject(row[StringResources.tk(0x117a19a1)].ToString()))
                {
                    return false;
                }
                // The stop request is tested after each project and also selects the closing report
                // line.
                if (this.GetWorkspace().StopRequested)
                {
                    break;
                }
            }
        }
        this.AddReportLine(this.GetWorkspace().StopRequested ? StringResources.tk(0x117a1000) : StringResources.tk(0x117a102f));
        this.AddReportLine(string.Empty);
        this.AddReportLine(string.Empty);
        return true;
    }

    private void AddReportLine(string line)
    {
        this.report.AppendLine(line);
    }

    /// <summary>
    /// Returns false when the project's own table cannot be opened or when any entry check fails. A
    /// stop request breaks the entry loop but still returns true.
    /// </summary>
    private bool CheckProject(string name)
    {
        bool done = false;
        this.projectPath = string.Format(StringResources.tk(0x117a105f), this.GetWorkspace().Settings.GetRootFolderPath(), name);
        string tablePath = this.projectPath + StringResources.tk(0x117a11a8);
        // If this table fails to open, the check ends before any entry is built. Once open, it
        // stays open until the entry loop finishes or fails, and it is closed on both paths.
        BFTableClass projectTable = new BFTableClass();
        if (0 != projectTable.Open(tablePath))
        {
            this.SetLastMessage(string.Format(StringResources.tk(0x117a506e), tablePath));
            projectTable = null;
            return done;
        }
        List<string> entries = new List<string>();
        // At level PathFields a single entry is checked with CheckFields. Every other level builds
        // the full list and checks it with CheckLinks.
        if (this.GetCheckLevel() == CheckLevel.PathFields)
        {
            entries.Add(string.Format(StringResources.tk(0x117a11bf), this.projectPath, name));
        }
        else
        {
            entries.Add(string.Format(StringResources.tk(0x117a11c0), this.projectPath, name));
            entries.Add(string.Format(StringResources.tk(0x117a1113), this.projectPath, name));
            entries.Add(string.Format(StringResources.tk(0x117a12a8), this.projectPath, name));
            entries.Add(string.Format(StringResources.tk(0x117a12d7), this.projectPath, name));
            entries.Add(string.Format(StringResources.tk(0x117a1235), this.projectPath, name));
            entries.Add(string.Format(StringResources.tk(0x117a127a), this.projectPath, name));
            entries.Add(string.Format(StringResources.tk(0x117a125b), this.projectPath, name));
            entries.Add(string.Format(StringResources.tk(0x117a13fa), this.projectPath, name));
            entries.Add(string.Format(StringResources.tk(0x117a136f), this.projectPath, name));
            entries.Add(string.Format(StringResources.tk(0x117a14be), this.projectPath, name));
            entries.Add(string.Format(StringResources.tk(0x117a142b), this.projectPath, name));
            entries.Add(string.Format(StringResources.tk(0x117a11bf), this.projectPath, name));
            entries.Add(string.Format(StringResources.tk(0x117a1402), this.projectPath, name));
            entries.Add(string.Format(StringResources.tk(0x117a15a3), this.projectPath, name));
            entries.Add(string.Format(StringResources.tk(0x117a15c8), this.projectPath, name));
            entries.Add(string.Format(StringResources.tk(0x117a1519), this.projectPath, name));
            entries.Add(string.Format(StringResources.tk(0x117a16b6), this.projectPath, name));
            entries.Add(string.Format(StringResources.tk(0x117a16e5), this.projectPath, name));
            // Each folder from GetRecentFolders adds 14 more descriptors via AddTableEntries, each
            // built on a prefix of the project path and folder. With three folders the list holds
            // 18 + 42 = 60 entries.
            foreach (string folder in this.GetWorkspace().GetRecentFolders(this.projectPath, false, DateTime.MinValue))
            {
                string prefix = string.Format(StringResources.tk(0x117a161c), this.projectPath, folder);
                this.AddTableEntries(ref entries, prefix, folder, name);
            }
        }
        int index = 1;
        foreach (string entry in entries)
        {
            // The status shows the project name, the 1-based position and the total, for example
            // entry 4 of 60.
            this.GetWorkspace().SetStatus(string.Format(StringResources.tk(0x117a166a), name, index.ToString(), entries.Count.ToString()));
            bool passed = (this.GetCheckLevel() == CheckLevel.PathFields) ? this.CheckFields(entry) : this.CheckLinks(entry);
            if (!passed)
            {
                if (projectTable != null)
                {
                    projectTable.Close();
                    projectTable = null;
                }
                return done;
            }
            index++;
            if (this.GetWorkspace().StopRequested)
            {
                break;
            }
        }
        if (projectTable != null)
        {
            projectTable.Close();
            projectTable = null;
        }
        done = true;
        return done;
    }

    /// <summary>
    /// Appends exactly 14 descriptors in a fixed order, each formatted from the prefix, the project
    /// name and the folder.
    /// </summary>
    private void AddTableEntries(ref List<string> entries, string prefix, string folder, string name)
    {
        entries.Add(string.Format(StringResources.tk(0x117a1671), prefix, name, folder));
        entries.Add(string.Format(StringResources.tk(0x117a17bd), prefix, name, folder));
        entries.Add(string.Format(StringResources.tk(0x117a17c6), prefix, name, folder));
        entries.Add(string.Format(StringResources.tk(0x117a1734), prefix, name, folder));
        entries.Add(string.Format(StringResources.tk(0x117a1767), prefix, name, folder));
        entries.Add(string.Format(StringResources.tk(0x117a175a), prefix, name, folder));
        entries.Add(string.Format(StringResources.tk(0x117a089a), prefix, name, folder));
        entries.Add(string.Format(StringResources.tk(0x117a083b), prefix, name, folder));
        entries.Add(string.Format(StringResources.tk(0x117a086a), prefix, name, folder));
        entries.Add(string.Format(StringResources.tk(0x117a0856), prefix, name, folder));
        entries.Add(string.Format(StringResources.tk(0x117a09cf), prefix, name, folder));
        entries.Add(string.Format(StringResources.tk(0x117a0968), prefix, name, folder));
        entries.Add(string.Format(StringResources.tk(0x117a0950), prefix, name, folder));
        entries.Add(string.Format(StringResources.tk(0x117a0a9a), prefix, name, folder));
    }

    /// <summary>
    /// Opens the table named in the descriptor and walks its records. For each record with a
    /// non-empty links value, it imports the entries into one PathMapTable that is reused for the
    /// whole table, then either reports missing files or rebases the entries. Returns false when
    /// the table cannot be opened, an import fails or an Update fails. A stop request ends the walk
    /// but still returns true.
    /// </summary>
    private bool CheckLinks(string entry)
    {
        bool passed = false;
        // A descriptor needs at least five '|'-separated parts; with fewer, the array accesses
        // below throw IndexOutOfRangeException.
        string[] parts = entry.Split(new char[] { '|' });
        string tablePath = parts[0];
        string idField = parts[1];
        string title = parts[2];
        string kind = parts[3];
        string caption = parts[4];
        BFTableClass table = new BFTableClass();
        if (table.Open(tablePath) != 0)
        {
            this.SetLastMessage(string.Format(StringResources.tk(0x117a506e), tablePath));
            return passed;
        }
        string link = string.Empty;
        PathMapTable fixer = new PathMapTable(this.GetWorkspace(), this.projectPath);
        bool failed = false;
        StringBuilder builder = new StringBuilder();
        string context = string.Empty;
        // The do-while runs its body before testing EOF, so this count check keeps an empty table
        // from being processed once.
        if (table.RecCount > 0)
        {
            table.Top();
            do
            {
                // DoEvents pumps pending window messages before each record, so UI actions taken
                // during a long walk are handled between records.
                Application.DoEvents();
                if (this.GetWorkspace().StopRequested)
                {
                    break;
                }
                // The context combines a label chosen by the descriptor's kind part with the
                // caption, the title and the record's id field. It is handed to PathMapTable for
                // its report text.
                context = string.Format(StringResources.tk(0x117a0ac3), (kind == StringResources.tk(0x117a0a2d)) ? StringResources.tk(0x117a0a37) : StringResources.tk(0x117a0a22), caption, title, FieldReader.GetText(table, idField));
                link = table.get_LinksValue(StringResources.tk(0x117a0a04));
                if (!string.IsNullOrEmpty(link))
                {
                    if (!fixer.ImportEntries(link))
                    {
                        this.SetLastMessage(fixer.Message);
                        failed = true;
                        break;
                    }
                    // In ReportOnly mode the link is only reported and no record is written.
                    if (this.GetFixMode() == FixMode.ReportOnly)
                    {
                        if (fixer.FindMissingFiles(out builder, context))
                        {
                            this.AddReportLine(builder.ToString());
                        }
                    }
                    else
                    {
                        // The record is rewritten only when RebaseEntries returns true and this is no
                        // dry run. A failed Update aborts the run.
                        if (fixer.RebaseEntries(this.GetOldFolder(), this.GetNewFolder(), this.GetPreValidate(), this.GetDryRun(), out builder, context) && !this.GetDryRun())
                        {
                            link = fixer.DescribeEntries();
                            table.set_LinksValue(StringResources.tk(0x117a0a04), link);
                            if (table.Update() != 0)
                            {
                                this.SetLastMessage(string.Format(StringResources.tk(0x117a0a14)));
                                failed = true;
                                break;
                            }
                        }
                        // Report text from RebaseEntries is added even in a dry run or when no
                        // write happened.
                        if (builder.Length > 0)
                        {
                            this.AddReportLine(builder.ToString());
                        }
                    }
                }
                table.Next();
            }
            while (!table.EOF);
        }
        // Reached on every exit after a successful open, including breaks for failures and stop
        // requests.
        table.Close();
        if (!failed)
        {
            passed = true;
        }
        return passed;
    }

    /// <summary>
    /// Follows the same walk as CheckLinks, but instead of a links value it checks two fixed fields
    /// of each record in turn, using ResolveFile to report and RebaseFile to rewrite.
    /// </summary>
    private bool CheckFields(string entry)
    {
        bool passed = false;
        string[] parts = entry.Split(new char[] { '|' });
        string tablePath = parts[0];
        string idField = parts[1];
        string title = parts[2];
        string kind = parts[3];
        string caption = parts[4];
        BFTableClass table = new BFTableClass();
        if (table.Open(tablePath) != 0)
        {
            this.SetLastMessage(string.Format(StringResources.tk(0x117a506e), tablePath));
            return passed;
        }
        string value = string.Empty;
        string fieldName = string.Empty;
        PathMapTable fixer = new PathMapTable(this.GetWorkspace(), this.projectPath);
        bool failed = false;
        string context = string.Empty;
        if (table.RecCount > 0)
        {
            table.Top();
            do
            {
                string detail;
                Application.DoEvents();
                if (this.GetWorkspace().StopRequested)
                {
                    break;
                }
                context = string.Format(StringResources.tk(0x117a0ac3), (kind == StringResources.tk(0x117a0a2d)) ? StringResources.tk(0x117a0a37) : StringResources.tk(0x117a0a22), caption, title, FieldReader.GetText(table, idField));
                // Pass 1 and pass 2 read different fields, and an empty field is skipped. A failed
                // Update breaks only this loop, and the check below then leaves the record loop
                // too.
                for (int pass = 1; pass <= 2; pass++)
                {
                    fieldName = (pass == 1) ? StringResources.tk(0x117a0b9a) : StringResources.tk(0x117a0b8b);
                    value = FieldReader.GetText(table, fieldName);
                    if (!string.IsNullOrEmpty(value))
                    {
                        if (this.GetFixMode() == FixMode.ReportOnly)
                        {
                            if (fixer.ResolveFile(value, out detail, context))
                            {
                                this.AddReportLine(detail);
                            }
                        }
                        else
                        {
                            if (fixer.RebaseFile(ref value, this.GetOldFolder(), this.GetNewFolder(), this.GetPreValidate(), this.GetDryRun(), out detail, context) && !this.GetDryRun())
                            {
                                // Stores the value returned through ref by RebaseFile, only when
                                // RebaseFile returns true and this is no dry run.
                                table.set_Value(fieldName, value);
                                if (table.Update() != 0)
                                {
                                    this.SetLastMessage(string.Format(StringResources.tk(0x117a0a14)));
                                    failed = true;
                                    break;
                                }
                            }
                            // detail comes from RebaseFile's out parameter and is reported
                            // whenever it is non-empty, whether or not the field was written.
                            if (detail.Length > 0)
                            {
                                this.AddReportLine(detail);
                            }
                        }
                    }
                }
                // Needed because the break inside the for loop leaves only that loop.
                if (failed)
                {
                    break;
                }
                table.Next();
            }
            while (!table.EOF);
        }
        // Closed whether the walk finished, stopped or failed.
        table.Close();
        if (!failed)
        {
            passed = true;
        }
        return passed;
    }
}
