// The "Main" scene, built in code from the objects that its scripts' serialized fields need.
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

static class MainScene
{
    public static void Build()
    {
        var data = Ui.Node("ReadJson").AddComponent<ReadJson.readJson>();
        var camera = Ui.Node("Camera").AddComponent<Camera>();
        var canvas = Ui.Node("Canvas");
        var c = canvas.transform;
        var loading = Ui.Node("LoadingScreen", c);
        // Wire's keys must be the field names exactly as the script spells them: a name the type
        // lacks makes GetField give null and SetValue throw, so a renamed field must be renamed
        // here too.
        data.Wire(("loadingScreen", loading), ("progressBar", Ui.Image("ProgressBar", loading.transform)));
        // The console's toggle is the Messages toggle, on at start.
        Ui.Text("Console", c).gameObject.AddComponent<console>().toggle = Ui.Toggle("Messages", c, "Messages", true);
        Ui.Text("Version", c).gameObject.AddComponent<displayVersion>();

        var title = Ui.Text("Title", c, "Shapes");
        title.fontSharedMaterial = new Material();
        var modes = Ui.Node("ColorMode").AddComponent<colorMode>();
        // colorMode's materials are fresh default ones, set directly; its other fields go through
        // Wire.
        modes._title1 = new Material(); modes._title2 = new Material(); modes._custom = new Material();
        modes._defaults = new Material(); modes._header = new Material(); modes._body = new Material();
        modes._text = title;
        modes.Wire(("txt", Ui.Label("ModeLabel", c, "light_mode")), ("c", canvas));
        Ui.Button("Mode", c, "Mode", modes.changeMode);
        var settings = Ui.Node("Settings").AddComponent<save>();
        // Light passes 0 and Dark 1 to setColorMode.
        Ui.Button("Light", c, "Light", () => settings.setColorMode(0));
        Ui.Button("Dark", c, "Dark", () => settings.setColorMode(1));

        // The shape, its axis, and the panels that showing a shape fills.
        var shape = Ui.Node("Shape");
        var axis = Ui.Node("Axes");
        // All three scripts get the same Axes node; reset also gets the shape itself as obj.
        shape.AddComponent<shapeMaker>().Wire(("linesMat", new Material()), ("axis", axis));
        shape.AddComponent<rotate>().Wire(("axis", axis));
        shape.AddComponent<reset>().Wire(("axis", axis), ("obj", shape));

        // One Content template is shared: both option panels and the shape list get it as
        // contentPrefab.
        var content = Player.Prefab("Content");
        content.AddComponent<VerticalLayoutGroup>();
        var exercises = Options("Exercises", c, "exercise", content);
        var givenData = Options("GivenData", c, "data", content);

        // SizePanel starts inactive, and Insert with it, so Find and Show skip them until
        // something activates the panel.
        var sizePanel = Ui.Node("SizePanel", c, false);
        var size = Player.Prefab("Size");
        var check = size.AddComponent<sizeCheck>();
        // Ending an edit of Value runs check.check; the field starts at "1".
        var value = Ui.Input("Value", size.transform, "1", _ => check.check());
        check.Wire(("text", Ui.Text("Axis", size.transform)), ("dot", Ui.Text("Dot", size.transform)), ("input", value),
            ("_up", Ui.Button("Up", size.transform, "+", check.up)), ("_down", Ui.Button("Down", size.transform, "-", check.down)));
        // Wire returns the component, so panels is the visibleContent itself, handed to shapeList
        // below as vc.
        var panels = Ui.Node("Panels").AddComponent<visibleContent>().Wire(("sizePannel", sizePanel), ("insert", Ui.Node("Insert", sizePanel.transform)),
            ("exercisePannel", exercises.panel), ("dataPanel", givenData.panel), ("sizeTemplate", size));

        // The side list of shapes.
        var side = Ui.Node("Side", c);
        var list = Ui.Node("List", side.transform);
        // Content items and History entries get a Button; the header has none, so a click on it
        // sends OnMouseUp instead.
        var item = Item("Item", true);
        var history = Item("History", true);
        // History's extra Data text is child 1, after the label that Item put at child 0.
        Ui.Text("Data", history.transform);
        var shapes = side.AddComponent<shapeList>();
        side.AddComponent<ScrollRect>();
        shapes.Wire(("item_content", item), ("item_header", Item("Header", false)), ("item_history", history),
            ("content", Ui.Node("Content", list.transform)), ("contentPrefab", content), ("list", list),
            ("vc", panels), ("exercise", exercises.options), ("givenData", givenData.options), ("cm", modes));

        // Exercise sheets.
        var savePanel = Ui.Node("SavePanel", c);
        var s = savePanel.transform;
        var saver = Ui.Node("Saver").AddComponent<saveController>();
        // SaveEach and Number start not interactable, so toggle and type leave them unchanged
        // until that changes.
        var each = Ui.Toggle("SaveEach", s, "Save each separately", true);
        each.interactable = false;
        var number = Ui.Input("Number", s, "1");
        number.interactable = false;
        // SetPixels takes width × height colours, 512 × 153 = 78336 white ones here.
        var logo = new Texture2D(512, 153);
        logo.SetPixels(Enumerable.Repeat(Color.white, 512 * 153).ToArray());
        // Ui.Toggle adds listeners in the order given, so a change of RandomObjects calls
        // changeSaveSeparate, then changeExerciseToggle, then changeObjNumber.
        saver.Wire(("openPath", Ui.Toggle("OpenPath", s, "Open path", false)),
            ("saveQRToggle", Ui.Toggle("QrOnly", s, "QR only", false, _ => saver.changeSaveSeparate())),
            ("saveEachSeperate", each),
            ("randomSize", Ui.Toggle("RandomSize", s, "Random sizes", false, _ => saver.changeSaveSeparate(), _ => saver.changeObjNumber())),
            ("randomObj", Ui.Toggle("RandomObjects", s, "Random objects", false, _ => saver.changeSaveSeparate(), _ => saver.changeExerciseToggle(), _ => saver.changeObjNumber())),
            ("randomExercise", Ui.Toggle("RandomExercises", s, "Random exercises", false, _ => saver.changeSaveSeparate(), _ => saver.changeObjNumber())),
            ("number", number), ("sl", shapes), ("exercise", exercises.options), ("given", givenData.options), ("logo", logo));
        Ui.Button("Generate", s, "Generate", saver.generate);

        // Interface colours.
        var colours = Ui.Node("Colours", c).transform;
        // Five images, named Image1 to Image5, and four fresh materials go in as arrays, with the
        // camera.
        var changer = Ui.Node("ColourChanger").AddComponent<ChangeColor>().Wire(
            ("img", Enumerable.Range(1, 5).Select(i => Ui.Image("Image" + i, colours)).ToArray()), ("cam", camera),
            ("mat", Enumerable.Range(1, 4).Select(_ => new Material()).ToArray()));
        // Text that ColorUtility.TryParseHtmlString rejects is ignored; only a parsed colour
        // reaches changeColor.
        Ui.Input("Colour", colours, "", text => { if (ColorUtility.TryParseHtmlString(text, out var colour)) changer.changeColor(colour); });
        for (int i = 1; i <= 5; i++)
        {
            // slot is a fresh copy on each pass: a C# for loop has one i for all passes, so
            // lambdas capturing i would all see 6 once the loop ends.
            int slot = i;
            Ui.Button("Slot" + i, colours, "Slot " + i, () => changer.changeINT(slot));
            Ui.Button("Reset" + i, colours, "Reset " + i, () => changer.resetToDefault(slot));
        }
        Ui.Button("Apply", colours, "Apply", changer.change);
        // Reset all passes 0, a value the per-slot buttons never pass (they use 1 to 5).
        Ui.Button("ResetAll", colours, "Reset all", () => changer.resetToDefault(0));

        var picker = Ui.Node("Language", c);
        var dropdown = picker.AddComponent<TMP_Dropdown>();
        var languages = picker.AddComponent<languageDropDown>();
        // The dropdown's new index goes to changeLanguage.
        dropdown.onValueChanged.AddListener(languages.changeLanguage);
        // refresh gets the side list, the size panel, both option panels and the save panel.
        languages.Wire(("dropdown", dropdown), ("canvas", canvas), ("loadingScreen", loading),
            ("refresh", new[] { side, sizePanel, exercises.panel, givenData.panel, savePanel }));
    }

    /// <summary>A list entry: an Image (its label's material goes there), a Button if it can be
    /// clicked, and child 0 a text with a `language`.</summary>
    static GameObject Item(string name, bool button)
    {
        var item = Player.Prefab(name);
        // The Image is on the item itself and the label is its only child, so the label is child
        // 0.
        item.AddComponent<Image>();
        if (button) item.AddComponent<Button>();
        Ui.Label("Label", item.transform, "");
        return item;
    }

    /// <summary>A panel of toggles that a makeOptions fills: its title, a field and a toggle prefab.</summary>
    static (makeOptions options, GameObject panel) Options(string name, Transform canvas, string title, GameObject content)
    {
        // Option panels start inactive, like SizePanel.
        var panel = Ui.Node(name + "Panel", canvas, false);
        var view = panel.AddComponent<ScrollRect>();
        Ui.Label("Title", panel.transform, title);
        var toggle = Player.Prefab("Option");
        // The toggle template starts on.
        toggle.AddComponent<Toggle>().isOn = true;
        Ui.Label("Label", toggle.transform, "");
        // Both panels go into the field named exercise, GivenData's too; Field is the node inside
        // the panel.
        var options = Ui.Node(name).AddComponent<makeOptions>().Wire(("exercise", panel), ("field", Ui.Node("Field", panel.transform)),
            ("toggle", toggle), ("contentPrefab", content), ("view", view));
        return (options, panel);
    }
}
