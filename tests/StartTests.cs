/*
 * End-to-end startup tests. Each one drives a Session through Start, scripted Run commands and UI
 * lookups, over streaming and persistent folders plus a folder the server serves from. Passing one
 * session's folders to a new session simulates a restart. The tests check first-run downloads and
 * the language picker, reuse of stored copies on return, re-showing the picker when the served
 * version changes, and the console errors shown for download failures.
 */
using System.IO;
using UnityEngine;

public class StartTests
{
    /// <summary>
    /// Completes the first-run flow with the given language index. The waits give the downloads and
    /// the scene change time to finish.
    /// </summary>
    static void FirstStart(Session s, int language)
    {
        s.Start();
        s.Run("wait 2", "select Language " + language, "click Download", "wait 2", "click Continue", "wait 3");
    }

    [Fact]
    public void AFirstStartSavesTheFilesShowsThePickerAndOpensMainInTheChosenLanguage()
    {
        using var s = new Session();
        s.Start();
        s.Run("wait 2");
        Assert.True(File.Exists(Path.Combine(s.streaming, "Languages", "shapes.json")));
        Assert.True(File.Exists(Path.Combine(s.streaming, "shapesData.json")));
        Assert.NotNull(Session.Find("Slovenščina"));
        Assert.NotNull(Session.Find("English"));
        Assert.Null(Session.Find("LoadingScreen"));
        // Before any choice is made, the stored language is "si".
        Assert.Equal("si", PlayerPrefs.GetString("language"));

        // Index 1 is English, as the "en" check after Continue confirms.
        s.Run("select Language 1", "click Download", "wait 2");
        Assert.True(File.Exists(Path.Combine(s.streaming, "Languages", "shapesData_si.json")));
        Assert.True(File.Exists(Path.Combine(s.streaming, "Languages", "shapesData_en.json")));
        Assert.NotNull(Session.Find("Continue"));
        s.Run("click Continue", "wait 3");
        Assert.NotNull(Session.Find("Cube"));
        Assert.Equal("en", PlayerPrefs.GetString("language"));
    }

    [Fact]
    public void AReturningStartKeepsUnchangedFilesOpensMainAndShowsThePickerForANewVersion()
    {
        using var first = new Session();
        FirstStart(first, 1);
        var stored = Path.Combine(first.streaming, "Languages", "shapesData_en.json");
        // Renaming the label in the stored English data proves the next start reads its local copy
        // instead of downloading again.
        File.WriteAllText(stored, File.ReadAllText(stored).Replace("\"Cube\"", "\"Stored cube\""));

        using var again = new Session(first.streaming, first.persistent);
        again.Start();
        again.Run("wait 4");
        Assert.NotNull(Session.Find("Stored cube"));
        Assert.Null(Session.Find("Continue"));

        using var changed = new Session(first.streaming, first.persistent);
        var data = Path.Combine(changed.served, "shapesData.json");
        // Raising the served version makes the start overwrite the local shapesData.json and show
        // the picker again instead of the main screen.
        File.WriteAllText(data, File.ReadAllText(data).Replace("\"version\": \"1\"", "\"version\": \"2\""));
        changed.Start();
        changed.Run("wait 2");
        Assert.Contains("\"version\": \"2\"", File.ReadAllText(Path.Combine(changed.streaming, "shapesData.json")));
        Assert.NotNull(Session.Find("Continue"));
        Assert.Null(Session.Find("Cube"));
    }

    [Fact]
    public void DownloadErrorsShowOnTheConsoleAndAReturningStartFallsBackOnItsCopies()
    {
        using var offline = new Session();
        offline.ServerDown();
        offline.Start();
        offline.Run("wait 1");
        Assert.StartsWith("ERROR 404: Couldn't download", Session.Text("Console"));
        offline.Run("wait 3");
        Assert.NotNull(Session.Find("LoadingScreen"));
        Assert.Null(Session.Find("Continue"));

        using var missing = new Session();
        // A missing served file produces the 400 message, unlike the 404 given when the server is
        // down.
        File.Delete(Path.Combine(missing.served, "shapes.json"));
        missing.Start();
        missing.Run("wait 1");
        Assert.Equal("ERROR 400: Couldn't download shapes.json. File doesn't exist.", Session.Text("Console"));

        using var first = new Session();
        FirstStart(first, 1);
        using var down = new Session(first.streaming, first.persistent);
        // With the server down, a returning start still reaches the main screen from its stored
        // copies.
        down.ServerDown();
        down.Start();
        down.Run("wait 4");
        Assert.NotNull(Session.Find("Cube"));
    }
}
