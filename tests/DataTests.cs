/*
 * Tests the data side of the program: the PDF sheet that pdfMaker writes for a list of shapes,
 * language components filling their text, and the shape list read from shapesData.json. Each test
 * starts its own Session and then checks the files or objects the program produced.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SimpleJSON;
using TMPro;
using UglyToad.PdfPig;
using UnityEngine;
using UnityEngine.UI;

public class DataTests
{
    /// <summary>
    /// Parses the English language file straight from the json folder into ReadJson, so tests that
    /// never open Main still have English text.
    /// </summary>
    static void UseEnglish() => ReadJson.readJson.currentLanguage = JSON.Parse(File.ReadAllText(Path.Combine(Session.json, "shapesData_en.json")));

    [Fact]
    public void PdfMakerWritesEachShapesLineExercisesAndPictureAndFlowsOntoNewPages()
    {
        using var s = new Session();
        UseEnglish();
        var picture = new Texture2D(512, 635);
        picture.SetPixels(Enumerable.Repeat(Color.black, 512 * 635).ToArray());
        Shape Cuboid(List<string> given) => new Shape { id = "cuboid", x = 2, y = 3, z = 1.5f, sides = 4, changeX = true, changeY = true, changeZ = true,
            changeSides = true, image = picture, selectedGivenData = given, selectedExercises = new List<string> { "Calculate the volume" } };
        // Six cuboids, the first with null given data, the second with two chosen items and the
        // rest with empty lists; with a 512x635 picture each, the test expects them to fill two
        // pages.
        var shapes = new List<Shape> { Cuboid(null), Cuboid(new List<string> { "data_altitude", "data_x" }) };
        shapes.AddRange(Enumerable.Range(0, 4).Select(_ => Cuboid(new List<string>())));
        new pdfMaker().makePDF(shapes, 7);

        using var pdf = PdfDocument.Open(Directory.GetFiles(s.persistent, "Shapes_*-7.pdf").Single());
        var pages = pdf.GetPages().Select(p => (text: string.Join(" ", p.GetWords().Select(w => w.Text)), images: p.GetImages().Count())).ToArray();
        Assert.Equal(2, pages.Length);
        Assert.Equal(6, pages.Sum(p => p.images));
        // Null given data prints all four values, s being the sides; a chosen list keeps its
        // order, with data_altitude showing the y value 3 as v; an empty list prints no data.
        Assert.Contains("1. Exercise: Cuboid Data: x = 2, v = 3, z = 1.5, s = 4 1) Calculate the volume.", pages[0].text);
        Assert.Contains("2. Exercise: Cuboid Data: v = 3, x = 2 1)", pages[0].text);
        Assert.Contains("6. Exercise: Cuboid Data: 1)", pages[1].text);
    }

    [Fact]
    public void ALanguageLabelFillsItsTextFromTheLanguageFile()
    {
        using var s = new Session();
        UseEnglish();
        language Label(string id, string option = "", string xs = "")
        {
            var label = new GameObject(id).AddComponent<TextMeshProUGUI>().gameObject.AddComponent<language>();
            label.id = id;
            label.optionName = option;
            label.xs = xs;
            return label;
        }
        var labels = new[] { Label("edge", "calculate", "y"), Label("data_x", xs: "z"), Label("cube") };
        Player.Frame();
        // Turning each label off and on makes it fill its text again from the loaded language, xs
        // being appended as the edge letter.
        foreach (var l in labels) { l.gameObject.SetActive(false); l.gameObject.SetActive(true); }
        Assert.Equal(new[] { "Calculate the edge y", "Edge z", "Cube" }, labels.Select(l => l.GetComponent<TMP_Text>().text));
    }

    [Fact]
    public void TheShapeListReadsHeadersMissingListsAndNumbersGivenAsStrings()
    {
        using var s = new Session();
        s.OpenMain();
        var data = JSON.Parse(File.ReadAllText(Path.Combine(s.streaming, "shapesData.json")));
        // Renaming the _2d key leaves no 2D list, so the first row must be the 3D header, with no
        // Button.
        var text = data.ToString().Replace("\"_2d\":", "\"_2d_unused\":");
        File.WriteAllText(Path.Combine(s.streaming, "shapesData.json"), text);
        UnityEngine.SceneManagement.SceneManager.LoadScene("Main");
        s.Run("wait 3");
        var rows = MainTests.ListRows().ToArray();
        Assert.Equal("3D solids", rows[0].GetChild(0).GetComponent<TMP_Text>().text);
        Assert.Null(rows[0].GetComponent<Button>());
        var cuboid = Session.Find<shapeList>("Side").objects.Single(o => o.id == "cuboid");
        // Values still come out as numbers even where the file gives them as strings, and data
        // joins them as s, x, y, z and o.
        Assert.Equal((4, 2f, 3f, 1.5f, "0"), (cuboid.sides.Value, cuboid.x.Value, cuboid.y.Value, cuboid.z.Value, cuboid.shape));
        Assert.Equal("s=4;x=2;y=3;z=1.5;o=0", cuboid.data);
        var cube = Session.Find<shapeList>("Side").objects.Single(o => o.id == "cube");
        Assert.Null(cube.changeY);
        Assert.Equal(new[] { "shape", "edge", "surface", "volume" }, cube.exercises);
    }
}
