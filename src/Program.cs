using System;
using System.Configuration;
using System.Data;
using System.IO;
using System.Windows.Forms;

/// <summary>
/// The start: Program.exe FOLDER [OLD NEW] [fields]. Checks the projects under FOLDER and shows the
/// report; with OLD and NEW, rewrites their paths from OLD to NEW after a preview. The word
/// "fields" checks the two path fields of one table instead of the links of every table.
/// </summary>
internal static class Program
{
    private const string FieldsWord = "fields";

    [STAThread]
    private static void Main(string[] args)
    {
        Application.EnableVisualStyles();
        CheckLevel level = args[args.Length - 1] == FieldsWord ? CheckLevel.PathFields : CheckLevel.AllLinks;
        bool rebase = args.Length - (level == CheckLevel.PathFields ? 1 : 0) == 3;
        Updater workspace = new Updater(args[0]);
        using (SplashForm splash = new SplashForm())
        {
            splash.SetProject(workspace);
            splash.Show();
            UpdateChecker2 checker = new UpdateChecker2();
            checker.SetOwner(splash);
            checker.SetProductName(Application.ProductName);
            checker.SetLatestVersion(Application.ProductVersion);
            checker.SetMinimumVersion(Application.ProductVersion);
            checker.SetSettingsFilePath(Path.Combine(Application.StartupPath, "Program.ini"));
            checker.SetUpdateInfoUrl(ConfigurationManager.AppSettings["UpdateInfoUrl"]);
            if (!checker.ShouldPrompt())
            {
                return;
            }
            DataTable table = LoadProjects(workspace);
            string text;
            if (!rebase)
            {
                Validate(workspace, table, FixMode.ReportOnly, level, string.Empty, string.Empty, false, out text);
            }
            else if (Validate(workspace, table, FixMode.Rewrite, level, args[1], args[2], true, out text))
            {
                if (Show(splash, new ProfileSettings("Preview", text, "Yes", "No", true, true)) != DialogResult.OK)
                {
                    return;
                }
                Validate(workspace, table, FixMode.Rewrite, level, args[1], args[2], false, out text);
            }
            Show(splash, new ProfileSettings("Report", text, "OK", string.Empty, true, false));
        }
    }

    /// <summary>
    /// The project table as ProjectCatalog fills it, every project ticked for the check.
    /// </summary>
    internal static DataTable LoadProjects(Updater workspace)
    {
        DataTable table = new DataTable();
        table.Columns.Add(StringResources.tk(0x117a5994), typeof(Guid));
        table.Columns.Add(StringResources.tk(0x117a185e), typeof(string));
        table.Columns.Add(StringResources.tk(0x117a6ce7), typeof(string));
        table.Columns.Add(StringResources.tk(0x117a19a1), typeof(string));
        table.Columns.Add(StringResources.tk(0x117a1987), typeof(bool));
        ProjectCatalog catalog = new ProjectCatalog();
        catalog.SetWorkspace(workspace);
        catalog.SetTable(table);
        catalog.LoadProjects();
        foreach (DataRow row in table.Rows)
        {
            row[StringResources.tk(0x117a1987)] = true;
        }
        return table;
    }

    /// <summary>
    /// Runs the validator, pre-validated; text is its report, or the reason when the run fails.
    /// A dry run writes nothing and words its messages as a preview.
    /// </summary>
    internal static bool Validate(Updater workspace, DataTable table, FixMode mode, CheckLevel level, string oldFolder, string newFolder, bool dryRun, out string text)
    {
        ProjectValidator validator = new ProjectValidator(workspace, table, mode, level);
        validator.SetOldFolder(oldFolder);
        validator.SetNewFolder(newFolder);
        validator.SetPreValidate(true);
        validator.SetDryRun(dryRun);
        bool done = validator.Run();
        text = done ? validator.GetReport() : validator.GetLastMessage();
        return done;
    }

    private static DialogResult Show(Form owner, ProfileSettings model)
    {
        using (ProfileForm form = new ProfileForm())
        {
            form.Model = model;
            return form.ShowDialog(owner);
        }
    }
}
