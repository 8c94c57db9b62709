using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

public class UpdaterTests
{
    [Fact]
    public void StatusShowsOnItsSplashAndTheSplashLinkRequestsTheStop()
    {
        Updater workspace = new Updater(TestFolder.Create());
        using (SplashForm splash = new SplashForm())
        {
            splash.SetProject(workspace);
            splash.Show();
            workspace.SetStatus("status");
            Assert.Equal("status", splash.GetStatusText());

            LinkLabel link = (LinkLabel)typeof(SplashForm).GetField("linkLabel", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(splash);
            typeof(LinkLabel).GetMethod("OnLinkClicked", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(link, new object[] { new LinkLabelLinkClickedEventArgs(link.Links[0]) });
            Assert.True(workspace.StopRequested);
        }
    }

    [Fact]
    public void RecentFoldersAreThoseWrittenSinceTheDate()
    {
        string path = TestFolder.Create();
        Directory.CreateDirectory(Path.Combine(path, "new"));
        Directory.CreateDirectory(Path.Combine(path, "old", "inner"));
        Directory.SetLastWriteTime(Path.Combine(path, "old"), new DateTime(2000, 1, 1));
        Assert.Equal(new[] { "new" }, new Updater(path).GetRecentFolders(path, false, DateTime.Now.AddDays(-1)));
    }
}
