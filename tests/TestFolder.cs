using System;
using System.IO;
using Xunit;

// The forms share one UI thread under Mono: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A new empty folder under the temp folder for one test.
/// </summary>
internal static class TestFolder
{
    public static string Create()
    {
        string path = Path.Combine(Path.GetTempPath(), "program-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(path);
        return path;
    }
}
