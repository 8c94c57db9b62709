/// <summary>
/// The workspace's folders.
/// </summary>
internal sealed class UpdaterSettings
{
    private readonly string rootFolder;

    public UpdaterSettings(string rootFolder)
    {
        this.rootFolder = rootFolder;
    }

    /// <summary>
    /// The folder that holds the project folders.
    /// </summary>
    public string GetRootFolderPath()
    {
        return this.rootFolder;
    }
}
