using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

/// <summary>
/// The workspace of one run: the projects root, the stop request and the progress text.
/// </summary>
internal sealed class Updater
{
    private readonly UpdaterSettings settings;

    public Updater(string rootFolder)
    {
        this.settings = new UpdaterSettings(rootFolder);
    }

    public UpdaterSettings Settings
    {
        get { return this.settings; }
    }

    /// <summary>
    /// The stop request: set by the splash's link, tested by the validator between records.
    /// </summary>
    public bool StopRequested { get; set; }

    /// <summary>
    /// Shows the progress text on the SplashForm whose project is this workspace.
    /// </summary>
    public void SetStatus(string text)
    {
        foreach (Form form in Application.OpenForms)
        {
            SplashForm splash = form as SplashForm;
            if (splash != null && splash.GetProject() == this)
            {
                splash.SetStatusText(text);
                return;
            }
        }
    }

    /// <summary>
    /// The names of the folders under path (and below it when includeSubfolders is set) written at
    /// or after since.
    /// </summary>
    public List<string> GetRecentFolders(string path, bool includeSubfolders, DateTime since)
    {
        List<string> names = new List<string>();
        foreach (string folder in Directory.GetDirectories(path, "*", includeSubfolders ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly))
        {
            if (Directory.GetLastWriteTime(folder) >= since)
            {
                names.Add(Path.GetFileName(folder));
            }
        }
        return names;
    }
}
