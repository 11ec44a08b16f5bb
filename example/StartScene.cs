// The "Start" scene, built in code from the objects that its scripts' serialized fields need.
using TMPro;
using UnityEngine;
using UnityEngine.UI;

static class StartScene
{
    /// <summary>
    /// Null unless Host.Setup was given one; Build then leaves download's own server field
    /// untouched.
    /// </summary>
    public static string server;

    public static void Build()
    {
        var canvas = Ui.Node("Canvas").transform;
        Ui.Text("Console", canvas).gameObject.AddComponent<console>();

        var loading = Ui.Node("LoadingScreen", canvas);
        var progress = Ui.Image("ProgressBar", loading.transform);

        var row = Player.Prefab("LanguageRow");
        row.AddComponent<Toggle>();
        Ui.Text("Label", row.transform);

        // Picker starts inactive, so Find skips its Download and Continue buttons until it is
        // activated.
        var picker = Ui.Node("Picker", canvas, false);
        var languages = picker.AddComponent<save_language>();
        var dropdown = Ui.Node("Language", picker.transform).AddComponent<TMP_Dropdown>();
        // Picking a language passes its index to changeLanguage.
        dropdown.onValueChanged.AddListener(languages.changeLanguage);
        var list = Ui.Node("Languages", picker.transform);
        // Language rows come from the LanguageRow template: a Toggle with one Label child.
        languages.Wire(("dropdown_obj", picker), ("dropdown", dropdown), ("langPrefab", row), ("list", list));

        var load = Ui.Node("Loader").AddComponent<download>();
        // The second Wire call sets the other fields whether or not server was set.
        if (server != null) load.Wire(("server", server));
        load.Wire(("sl", languages), ("progressBar", progress), ("loadingScreen", loading));
        Ui.Button("Download", picker.transform, "Download", load.downloadAllLanguages);
        Ui.Button("Continue", picker.transform, "Continue", load.loadNewScene);
    }
}
