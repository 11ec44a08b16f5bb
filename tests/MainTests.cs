/*
 * End-to-end tests of the Main scene: each starts a Session, opens Main in English and drives it
 * with Session.Run commands such as click, type, toggle, drag and wait. The tests then read back
 * scene objects, PlayerPrefs and the files written to the persistent folder. Helpers find
 * transforms by name, read list rows and option toggles, extract PDF text with PdfPig and decode
 * QR pictures with ZXing. Reach.Field reads private fields such as ChangeColor's mat array.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.HSVPicker;
using TMPro;
using UglyToad.PdfPig;
using UnityEngine;
using UnityEngine.UI;
using ZXing;

public class MainTests
{
    /// <summary>
    /// The shape that shapeMaker shows now; tests read its data string, vertices and QR image after
    /// each command.
    /// </summary>
    static Shape Current => shapeMaker.Instance.shape;
    static Transform Child(string name) => Session.Find(name).transform;
    static IEnumerable<Transform> Children(Transform t) => Enumerable.Range(0, t.childCount).Select(t.GetChild);
    static IEnumerable<Transform> Children(string name) => Children(Child(name));
    /// <summary>
    /// The rows sit two levels below List, one per header or shape, in list order.
    /// </summary>
    internal static IEnumerable<Transform> ListRows() => Children(Child("List").GetChild(0).GetChild(0));
    /// <summary>
    /// A row or panel carries its TMP text on its first child.
    /// </summary>
    static string Label(Transform t) => t.GetChild(0).GetComponent<TMP_Text>().text;

    /// <summary>The toggles that a makeOptions panel shows: panel, Field, its content, the toggles.</summary>
    static (string text, bool on)[] Options(string panel) =>
        Children(Child(panel).GetChild(1).GetChild(0)).Select(t => (Label(t), t.GetComponent<Toggle>().isOn)).ToArray();

    /// <summary>
    /// Joins the words of each page with spaces and the pages with newlines, so a phrase can be
    /// asserted wherever the lines broke.
    /// </summary>
    static string PdfText(string file)
    {
        using var pdf = PdfDocument.Open(file);
        return string.Join("\n", pdf.GetPages().Select(p => string.Join(" ", p.GetWords().Select(w => w.Text))));
    }

    /// <summary>Reads the QR code of a picture as a camera would see it printed: top row first.</summary>
    static string Scan(Texture2D picture)
    {
        var px = picture.GetPixels();
        var rgb = new byte[px.Length * 3];
        for (int row = 0; row < picture.height; row++)
            for (int x = 0; x < picture.width; x++)
            {
                // GetPixels runs from the bottom row up, so output row r is read from source row
                // height-1-r; for a 4-pixel-high picture, output row 0 takes source row 3.
                var c = px[(picture.height - 1 - row) * picture.width + x];
                int at = (row * picture.width + x) * 3;
                // Only the red channel is kept, written as a grey RGB24 triple, which is enough
                // for a black-and-white code.
                rgb[at] = rgb[at + 1] = rgb[at + 2] = (byte)(c.r * 255);
            }
        var source = new RGBLuminanceSource(rgb, picture.width, picture.height, RGBLuminanceSource.BitmapFormat.RGB24);
        // TryHarder makes ZXing search longer; when no code is found Decode gives null, and so
        // does this method.
        return new BarcodeReaderGeneric { Options = { TryHarder = true } }.Decode(source)?.Text;
    }

    [Fact]
    public void TheListShowsHeadersAndShapesInTheChosenLanguageWithTheirMaterials()
    {
        using var s = new Session();
        s.OpenMain();
        var modes = Session.Find<colorMode>("ColorMode");
        var rows = ListRows().ToArray();
        Assert.Equal(new[] { "2D shapes", "Polygon", "3D solids", "Cube", "Cuboid", "Pyramid", "Custom shapes", "Tent" }, rows.Select(Label));
        // Rows take materials from colorMode by kind: rows 0 and 2 are the two header kinds, row 1
        // is a built-in shape, and rows 6 and 7 are the custom header and its shape.
        var materials = rows.Select(r => r.GetComponent<Image>().material).ToArray();
        Assert.Same(modes._title1, materials[0]);
        Assert.Same(modes._defaults, materials[1]);
        Assert.Same(modes._title2, materials[2]);
        Assert.Same(modes._custom, materials[6]);
        Assert.Same(modes._custom, materials[7]);
    }

    [Fact]
    public void ShowingAShapeBuildsItsMeshAndItsSizeExerciseAndDataOptions()
    {
        using var s = new Session();
        s.OpenMain();
        s.Run("click Polygon", "wait 0.1");
        var mesh = Session.Find<MeshFilter>("Shape").mesh;
        // The polygon starts with 5 vertices; its 9 triangle indices form 3 triangles, and the 10
        // line indices are its 5 edges as pairs.
        Assert.Equal(5, mesh.vertices.Length);
        Assert.Equal(9, mesh.triangles.Length);
        Assert.Equal(10, Session.Find<MeshFilter>("sides").mesh.GetIndices(0).Length);
        // A 2D shape is shown turned -90 about x, while the cuboid below stays at zero.
        Assert.Equal(new Vector3(-90, 0, 0), Child("Shape").eulerAngles);
        Assert.Equal(new[] { "x", "s" }, Children("Insert").Select(t => t.GetComponent<sizeCheck>().axis));
        Assert.Equal(new[] { "Draw the shape", "Calculate the perimeter", "Calculate the surface area" }, Options("ExercisesPanel").Select(o => o.text));

        s.Run("click Cuboid", "wait 0.1");
        Assert.Equal(Vector3.zero, Child("Shape").eulerAngles);
        Assert.Equal(new[] { "x", "y", "z" }, Children("Insert").Select(t => t.GetComponent<sizeCheck>().axis));
        var exercises = Options("ExercisesPanel");
        Assert.Equal(new[] { "Draw the edge x", "Draw the edge y", "Draw the edge z", "Calculate the edge x", "Calculate the edge y",
            "Calculate the edge z", "Calculate the surface area", "Calculate the volume" }, exercises.Select(o => o.text));
        var data = Options("GivenDataPanel");
        // The given data options offer Edge x, Edge z and Height, Height showing the y value, and
        // every option starts on.
        Assert.Equal(new[] { "Edge x", "Edge z", "Height" }, data.Select(o => o.text));
        Assert.All(exercises.Concat(data), o => Assert.True(o.on));
    }

    [Fact]
    public void ResizingKeepsTheLimitsRescalesTheMeshAndRewritesTheData()
    {
        using var s = new Session();
        s.OpenMain();
        s.Run("click Cube", "wait 0.1");
        var corner = Current.vertices[0];
        s.Run("click Up");
        // Up adds 1 to the edge: the cube goes from x=2 to 3, so each vertex is scaled by 3/2.
        Assert.Equal("s=4;x=3;o=0", Current.data);
        Assert.Equal(corner.x * 1.5f, Current.vertices[0].x, 5);
        Assert.Equal(Current.vertices, Session.Find<MeshFilter>("Shape").mesh.vertices);
        // After typing 0 and pressing Down the edge is 0.5, shown with its unit, and Down turns
        // off at that value.
        s.Run("type Value 0", "click Down");
        Assert.Equal("s=4;x=0.5;o=0", Current.data);
        Assert.Equal("0.5 cm", Session.Find<TMP_InputField>("Value").text);
        Assert.False(Session.Find<Button>("Down").interactable);
        // 2.5 plus Up gives 3.5; a comma is read as the decimal point, 1,5 becoming 1.5.
        s.Run("type Value 2.5", "click Up");
        Assert.Equal("s=4;x=3.5;o=0", Current.data);
        s.Run("type Value 1,5");
        Assert.Equal("s=4;x=1.5;o=0", Current.data);

        s.Run("click Cuboid", "wait 0.1");
        float Top() => Session.Find<MeshFilter>("Shape").mesh.vertices.Max(v => v.y);
        var top = Top();
        // Up#2 and Value#3 are the second Up and the third value field, edge y and edge z here: y
        // goes from 3 to 4 and z is set to 4.
        s.Run("click Up#2", "type Value#3 4");
        Assert.Equal("s=4;x=2;y=4;z=4;o=0", Current.data);
        Assert.True(Top() > top);

        // On the polygon the second Up raises the sides from 5 to 6; typing 12 stops at 10, and
        // only that Up turns off.
        s.Run("click Polygon", "wait 0.1", "click Up#2");
        Assert.Equal(6, Session.Find<MeshFilter>("Shape").mesh.vertices.Length);
        Assert.Equal("s=6;x=2;o=2d", Current.data);
        s.Run("type Value#2 12");
        Assert.Equal(10, Current.sides);
        Assert.False(Session.Find<Button>("Up#2").interactable);
        Assert.True(Session.Find<Button>("Up").interactable);
    }

    [Fact]
    public void GenerateWritesTheSheetWithTheExerciseLineTheQrCodeAndTheChosenExercises()
    {
        using var s = new Session();
        s.OpenMain();
        // Toggling Draw the shape turns that exercise off, so the sheet numbers the rest from 1
        // and puts the volume fourth.
        s.Run("click Cube", "wait 0.1", "toggle Draw the shape", "click Generate", "wait 0.1");
        var text = PdfText(s.Files("Shapes_*-1.pdf").Single());
        Assert.Contains("1. Exercise: Cube Data: x = 2", text);
        Assert.Contains("1) Draw the edge x.", text);
        Assert.DoesNotContain("Draw the shape", text);
        Assert.Contains("4) Calculate the volume.", text);
        using (var pdf = PdfDocument.Open(s.Files("Shapes_*-1.pdf").Single()))
            Assert.Single(pdf.GetPage(1).GetImages());
        // The QR code holds the same data string as the shape, read back from its picture.
        Assert.Equal("s=4;x=2;o=0", Scan(Current.image));
    }

    [Fact]
    public void AShapeGivenAsVertexDataShowsItsShapeAndGoesOnTheSheet()
    {
        using var s = new Session();
        s.OpenMain();
        s.Run("click Tent", "wait 0.1");
        // Tent is given as five vertices, kept in order in the mesh: four corners at y 0 and a top
        // at (0,2,0).
        Assert.Equal(new[] { 1f, 0, 1, -1, 0, 1, -1, 0, -1, 1, 0, -1, 0, 2, 0 }, Session.Find<MeshFilter>("Shape").mesh.vertices.SelectMany(v => new[] { v.x, v.y, v.z }));
        s.Run("click Generate", "wait 0.1");
        Assert.Contains("1. Exercise: Tent Data:", PdfText(s.Files("Shapes_*-1.pdf").Single()));
        // Its QR text writes each vertex as x,y,z with zero parts left empty and joins vertices
        // with semicolons, so (0,2,0) becomes ,2, here.
        Assert.Equal("1,,1;-1,,1;-1,,-1;1,,-1;,2,;o=1", Scan(Current.image));
    }

    [Fact]
    public void RandomOptionsGiveNShapesInOnePdfOneEachOrQrPictures()
    {
        using var s = new Session();
        s.OpenMain();
        // With Random objects on, Number becomes editable and Random exercises locks.
        s.Run("click Cuboid", "wait 0.1", "toggle Random objects");
        Assert.True(Session.Find<TMP_InputField>("Number").interactable);
        Assert.False(Session.Find<Toggle>("RandomExercises").interactable);
        Assert.True(Session.Find<Toggle>("SaveEach").interactable);
        // After this Save each toggle the three shapes go into one PDF, whose last exercise is the
        // third.
        s.Run("type Number 3", "toggle Save each separately", "click Generate", "wait 0.1");
        var text = PdfText(s.Files("Shapes_*.pdf").Single());
        Assert.Contains("3. Exercise:", text);
        File.Delete(s.Files("Shapes_*.pdf").Single());

        // Flipping the toggles again writes one PDF per shape, the third file ending in -3.pdf.
        s.Run("toggle Random sizes", "toggle Random objects", "toggle Random exercises", "toggle Save each separately", "click Generate", "wait 1");
        Assert.Equal(3, s.Files("Shapes_*.pdf").Length);
        var sheet = PdfText(s.Files("Shapes_*-3.pdf").Single());
        Assert.Contains("Exercise: Cuboid", sheet);
        Assert.Contains("1) ", sheet);

        // QR only writes one PNG per shape and forces Save each on and locks it.
        s.Run("toggle QR only", "click Generate", "wait 0.1");
        Assert.Equal(3, s.Files("Shapes_*.png").Length);
        Assert.True(Session.Find<Toggle>("SaveEach").isOn);
        Assert.False(Session.Find<Toggle>("SaveEach").interactable);

        // With QR only, Random sizes, Random exercises and Random objects all off, Number goes
        // back to 1 and locks.
        s.Run("toggle QR only", "toggle Random sizes", "toggle Random exercises");
        Assert.Equal("1", Session.Find<TMP_InputField>("Number").text);
        Assert.False(Session.Find<TMP_InputField>("Number").interactable);

        var output = new StringWriter();
        var stdout = Console.Out;
        // Open path prints "Open: " and the folder, so the console is captured and restored even
        // if Run throws.
        Console.SetOut(output);
        try { s.Run("toggle Open path", "click Generate", "wait 0.1"); }
        finally { Console.SetOut(stdout); }
        Assert.Contains("Open: " + s.persistent, output.ToString());

        // Without the font file, generating fails and the error, naming the file, is written to
        // error.txt in the persistent folder.
        File.Delete(Path.Combine(s.streaming, "Roboto.ttf"));
        s.Run("click Generate", "wait 0.1");
        Assert.Contains("Roboto.ttf", File.ReadAllText(Path.Combine(s.persistent, "error.txt")));
    }

    [Fact]
    public void RandomExercisesAreDrawnFromTheCurrentShapeAlone()
    {
        using var s = new Session();
        s.OpenMain();
        // Random exercises must come from the polygon alone, although the cuboid was shown first:
        // only its three are formatted, and no sheet mentions an edge.
        s.Run("click Cuboid", "wait 0.1", "click Polygon", "wait 0.1", "toggle Random exercises", "type Number 5", "click Generate", "wait 0.1");
        var exercises = Session.Find<makeOptions>("Exercises").formated.Select(l => l.lang).ToArray();
        Assert.Equal(new[] { "Draw the shape", "Calculate the perimeter", "Calculate the surface area" }, exercises);
        Assert.DoesNotContain("edge", string.Join("\n", s.Files("Shapes_*.pdf").Select(PdfText)));

        var data = Path.Combine(s.streaming, "shapesData.json");
        // The edit leaves a single surface entry where the list held shape and surface, and after
        // reloading, Tent's random sheet is expected to hold just that exercise.
        File.WriteAllText(data, File.ReadAllText(data).Replace("[\"shape\", \"surface\"]", "[\"surface\"]"));
        foreach (var f in s.Files("Shapes_*.pdf")) File.Delete(f);
        UnityEngine.SceneManagement.SceneManager.LoadScene("Main");
        s.Run("wait 3", "click Tent", "wait 0.1", "toggle Random exercises", "click Generate", "wait 0.1");
        Assert.Contains("1) Calculate the surface area.", PdfText(s.Files("Shapes_*.pdf").Single()));
    }

    [Fact]
    public void ChoosingTheOtherLanguageRelabelsEveryLabelAndIsStored()
    {
        using var s = new Session();
        s.OpenMain();
        // Option 0 is the si language, stored in PlayerPrefs; after the wait every label shows the
        // new language and the loading screen is gone.
        s.Run("click Cube", "wait 0.1", "select Language 0", "wait 1");
        Assert.Equal("si", PlayerPrefs.GetString("language"));
        Assert.Equal(new[] { "2D liki", "Mnogokotnik", "3D telesa", "Kocka", "Kvader", "Piramida", "Telesa po meri", "Šotor" }, ListRows().Select(Label));
        Assert.Equal("Nariši lik", Options("ExercisesPanel")[0].text);
        Assert.Equal("Naloga", Label(Child("ExercisesPanel")));
        Assert.Equal("Svetli način", Session.Text("ModeLabel"));
        Assert.Null(Session.Find("LoadingScreen"));

        // A language component on a prefab instantiated after the switch also comes up in the
        // chosen language.
        var prefab = Player.Prefab("Fresh");
        var text = new GameObject("Label");
        text.transform.SetParent(prefab.transform);
        text.AddComponent<TextMeshProUGUI>();
        text.AddComponent<language>().id = "cube";
        Assert.Equal("Kocka", Label(UnityEngine.Object.Instantiate(prefab).transform));
    }

    [Fact]
    public void TheColourModeSwitchesThePalettesAndIsKeptForTheNextStart()
    {
        using var s = new Session();
        s.OpenMain();
        var modes = Session.Find<colorMode>("ColorMode");
        // The header colour differs by mode; Mode switches it, turns the text face black and
        // stores color_mode 1.
        Assert.Equal(new Color32(0x3D, 0xF2, 0x47, 255), (Color)modes._title1.color);
        s.Run("click Mode");
        Assert.Equal(new Color32(0xD9, 0xFF, 0xDB, 255), (Color)modes._title1.color);
        Assert.Equal(Color.black, modes._text.fontSharedMaterial.GetColor("_FaceColor"));
        Assert.Equal("Dark mode", Session.Text("ModeLabel"));
        Assert.Equal(1, PlayerPrefs.GetInt("color_mode"));

        // Reopening Main reads the stored mode back, and Light sets it to 0.
        s.OpenMain();
        Assert.Equal("Dark mode", Session.Text("ModeLabel"));
        s.Run("click Light");
        Assert.Equal(0, PlayerPrefs.GetInt("color_mode"));
    }

    [Fact]
    public void InterfaceColoursAreAppliedStoredReplayedAndReset()
    {
        using var s = new Session();
        s.OpenMain();
        // Slot3 selects colour 3: applying red sets material 1 and Image3 and stores the colour as
        // r;g;b, here 1;0;0.
        s.Run("type Colour #FF0000", "click Slot3", "click Apply");
        var changer = Session.Find<ChangeColor>("ColourChanger");
        Material Mat(int i) => changer.Field<Material[]>("mat")[i];
        Assert.Equal(new Color(1, 0, 0), Mat(1).color);
        Assert.Equal(new Color(1, 0, 0), Session.Find<Image>("Image3").color);
        Assert.Equal("1;0;0", PlayerPrefs.GetString("color-3"));

        // A fresh Main replays the stored colour, while unchanged slots stay white; slot 1 colours
        // the camera background, Reset3 puts one slot back to white, and ResetAll restores the
        // defaults, such as (191,225,255) for the camera.
        s.OpenMain();
        changer = Session.Find<ChangeColor>("ColourChanger");
        Assert.Equal(new Color(1, 0, 0), Mat(1).color);
        Assert.Equal(Color.white, Session.Find<Image>("Image2").color);
        s.Run("type Colour #00FF00", "click Slot1", "click Apply");
        Assert.Equal(new Color(0, 1, 0), Session.Find<Camera>("Camera").backgroundColor);
        s.Run("click Reset3");
        Assert.Equal(Color.white, Mat(1).color);
        s.Run("click ResetAll");
        Assert.Equal((Color)new Color32(191, 225, 255, 255), Session.Find<Camera>("Camera").backgroundColor);
        Assert.Equal(Color.black, Session.Find<Image>("Image5").color);
    }

    [Fact]
    public void TheConsoleShowsAMessageForItsSecondsUnlessTurnedOff()
    {
        using var s = new Session();
        s.OpenMain();
        // The message is still shown at 1.5 s and cleared by 2.5 s; once Messages is toggled off,
        // a new message is not shown.
        Player.Frame(() => console.Instance.startCountdown("Hello", 2));
        Assert.Equal("Hello", Session.Text("Console"));
        s.Run("wait 1.5");
        Assert.Equal("Hello", Session.Text("Console"));
        s.Run("wait 1");
        Assert.Equal("", Session.Text("Console"));
        s.Run("toggle Messages");
        Player.Frame(() => console.Instance.startCountdown("Hidden", 2));
        Assert.Equal("", Session.Text("Console"));
    }

    [Fact]
    public void TheVersionLabelShowsTheProgramsVersion()
    {
        using var s = new Session();
        s.OpenMain();
        Assert.Equal("v" + Application.version, Session.Text("Version"));
    }

    [Fact]
    public void DraggingTurnsTheShapeAndADoubleClickPutsItBack()
    {
        using var s = new Session();
        s.OpenMain();
        // A drag of (1, 0.5) turns Shape and Axes together to (10, -20, 0), 20 degrees per unit,
        // with horizontal drag turning negatively about y.
        s.Run("click Cube", "wait 0.1", "drag Shape 1 0.5");
        Assert.Equal(new Vector3(10, -20, 0), Child("Shape").eulerAngles);
        Assert.Equal(new Vector3(10, -20, 0), Child("Axes").eulerAngles);
        // Clicks 0.5 s apart do not reset the turn; a click right after the last one does.
        s.Run("click Shape", "wait 0.5", "click Shape");
        Assert.NotEqual(Vector3.zero, Child("Shape").eulerAngles);
        s.Run("click Shape");
        Assert.Equal(Vector3.zero, Child("Shape").eulerAngles);
        Assert.Equal(Vector3.zero, Child("Axes").eulerAngles);
        // The polygon goes back to its -90 start, not to zero.
        s.Run("click Polygon", "wait 0.1", "drag Shape 1 0", "click Shape", "click Shape");
        Assert.Equal(new Vector3(-90, 0, 0), Child("Shape").eulerAngles);
    }

    [Fact]
    public void ColourPresetListsAreSharedPerIdAndReportEachChange()
    {
        // Get returns one list per id, and a different one without an id; AddColor and UpdateList
        // each raise OnColorsUpdated once with the list's own Colors.
        var list = ColorPresetManager.Get("tests");
        Assert.Same(list, ColorPresetManager.Get("tests"));
        Assert.NotSame(list, ColorPresetManager.Get());
        var seen = new List<List<Color>>();
        list.OnColorsUpdated += seen.Add;
        list.AddColor(Color.white);
        list.UpdateList(new[] { Color.black, Color.white });
        Assert.Equal(new[] { Color.black, Color.white }, list.Colors);
        Assert.Equal(2, seen.Count);
        Assert.All(seen, c => Assert.Same(list.Colors, c));
    }
}

static class Reach
{
    /// <summary>
    /// Reads a non-public instance field of the object's own type by reflection, such as
    /// ChangeColor's mat array.
    /// </summary>
    public static T Field<T>(this object o, string name) =>
        (T)o.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(o);
}
