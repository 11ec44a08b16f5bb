// One run of the program for a test: its own StreamingAssets and persistent folders, and json/
// served over HTTP on 127.0.0.1 from a copy that the test may change.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Sets up one isolated run of the program: a temp folder with StreamingAssets and data folders,
/// and a copy of the repository's json folder served by an HttpListener on a free loopback port.
/// Host is pointed at that url and data folder, and Application at the StreamingAssets copy. Tests
/// then load a scene, drive it through Host.Run commands and read results through Find, Text and
/// Files, and Dispose stops the server. The assembly attribute makes tests run one at a time.
/// </summary>
public sealed class Session : IDisposable
{
    /// <summary>
    /// Found by walking up from the test binaries to the first folder that holds json.
    /// </summary>
    public static readonly string json = Path.Combine(Root(), "json");
    public readonly string streaming, persistent, served;
    readonly HttpListener listener = new HttpListener();
    public readonly string url;

    public Session(string streaming = null, string persistent = null)
    {
        // Each session gets a new temp folder, unless the caller passes its own folders.
        var dir = Directory.CreateTempSubdirectory("shapes").FullName;
        this.streaming = streaming ?? Path.Combine(dir, "StreamingAssets");
        this.persistent = persistent ?? Path.Combine(dir, "data");
        served = Path.Combine(dir, "json");
        Directory.CreateDirectory(this.streaming);
        Directory.CreateDirectory(served);
        File.Copy(Path.Combine(AppContext.BaseDirectory, "StreamingAssets", "Roboto.ttf"), Path.Combine(this.streaming, "Roboto.ttf"), true);
        foreach (var f in Directory.GetFiles(json)) File.Copy(f, Path.Combine(served, Path.GetFileName(f)));
        // Binding port 0 makes the system pick a free port, which is read back and released for
        // the HTTP listener.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        url = $"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}/";
        probe.Stop();
        listener.Prefixes.Add(url);
        listener.Start();
        new Thread(Serve) { IsBackground = true }.Start();
        // Host gets the url and the persistent folder before any scene loads.
        Host.Setup(url, this.persistent);
        Application.streamingAssetsPath = this.streaming;
    }

    static string Root()
    {
        var d = AppContext.BaseDirectory;
        while (!Directory.Exists(Path.Combine(d, "json"))) d = Path.GetDirectoryName(d);
        return d;
    }

    void Serve()
    {
        while (listener.IsListening)
        {
            HttpListenerContext c;
            // GetContext throws once the listener is stopped, which ends this background thread.
            try { c = listener.GetContext(); } catch { return; }
            var file = Path.Combine(served, c.Request.Url.AbsolutePath.TrimStart('/'));
            // The request path maps to a file in the served copy: 200 with its bytes, or 404 with
            // an empty body.
            c.Response.StatusCode = File.Exists(file) ? 200 : 404;
            if (File.Exists(file)) c.Response.OutputStream.Write(File.ReadAllBytes(file));
            c.Response.Close();
        }
    }

    /// <summary>Stops the data server, as when the machine is offline.</summary>
    public void ServerDown() => listener.Stop();

    public void Start()
    {
        SceneManager.LoadScene("Start");
        // One frame lets the Start scene run its first update.
        Player.Frame();
    }

    /// <summary>Seeds what a first start downloads, with the language chosen, and opens Main.</summary>
    public void OpenMain(string language = "en")
    {
        Directory.CreateDirectory(Path.Combine(streaming, "Languages"));
        // Existing files are overwritten, so calling OpenMain again undoes a test's earlier edit
        // to shapesData.json.
        foreach (var f in new[] { "shapes.json", "shapesData_si.json", "shapesData_en.json" })
            File.Copy(Path.Combine(json, f), Path.Combine(streaming, "Languages", f), true);
        File.Copy(Path.Combine(json, "shapesData.json"), Path.Combine(streaming, "shapesData.json"), true);
        PlayerPrefs.SetString("language", language);
        SceneManager.LoadScene("Main");
        Run("wait 3");
    }

    public void Run(params string[] commands)
    {
        // Commands run in order, each through Host.Run.
        foreach (var c in commands) Host.Run(c);
    }

    public static GameObject Find(string name) => Host.Find(name);
    /// <summary>
    /// Null when no object has that name.
    /// </summary>
    public static T Find<T>(string name) where T : class => Host.Find(name)?.GetComponent<T>();
    public static string Text(string name) => Find<TMPro.TMP_Text>(name)?.text;
    /// <summary>
    /// Sorted by name, so a test can pick files by their number suffix.
    /// </summary>
    public string[] Files(string pattern) => Directory.GetFiles(persistent, pattern).OrderBy(f => f).ToArray();

    public void Dispose()
    {
        // ServerDown may already have stopped the listener.
        if (listener.IsListening) listener.Stop();
    }
}
