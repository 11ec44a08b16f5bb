/*
 * Drives export of shapes as QR codes, either for the current shape with its checked options or
 * for a batch of randomised shapes. generates builds the shape list, waiting on makeOptions when
 * random exercises need building. makeData turns each shape's data into a QR texture and saves the
 * results as images, as one PDF per shape, or as one combined PDF. The remaining public methods
 * keep the toggles and the count field consistent with each other.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class saveController : MonoBehaviour
{
    [SerializeField]
    private Toggle openPath, saveQRToggle, saveEachSeperate, randomSize, randomObj, randomExercise;
    [SerializeField]
    private TMP_InputField number;
    [SerializeField]
    private shapeList sl;
    [SerializeField]
    private makeOptions exercise, given;
    [SerializeField]
    private Texture2D logo;
    private QRCodeGenerate qr = new QRCodeGenerate();
    private QRCodeSave save = new QRCodeSave();
    /// <summary>
    /// Indexes already picked for the current shape's random exercises.
    /// </summary>
    private HashSet<int> added;
    private int rand, r, total;

    public void generate() { StartCoroutine(generates()); }
    public IEnumerator generates()
    {
        List<Shape> shapes = new List<Shape>();
        Shape last = new Shape();
        if (randomSize.isOn || randomObj.isOn || randomExercise.isOn)
        {
            // The visible shape is copied first, so the panel can be rebuilt after hidden builds
            // replace it.
            last.setData(exercise.lastVisibleShape);
            // number.text is parsed on each pass, and non-numeric text throws here.
            for (int i = 0; i < int.Parse(number.text); i++)
            {
                Shape random = new Shape();
                // With random objects on, the first shape stays the current one when one exists.
                // Every later shape, or every shape when there is no current one, comes from the
                // shape list.
                if (randomObj.isOn && (shapeMaker.Instance.shape == null || (shapeMaker.Instance.shape != null && i > 0)))
                {
                    random.setData(sl.getRandom());
                    Debug.Log("random: " + random.data + "\n" + random.exercises);
                }
                else
                {
                    random.setData(shapeMaker.Instance.shape);
                }

                if (randomSize.isOn)
                {
                    if (random.changeX != null && (bool)random.changeX)
                    {
                        // Sizes are uniform in 0.5 to 10, rounded to one decimal (3.46 becomes
                        // 3.5). Side counts are integers 3 to 9, since the int Range excludes its
                        // maximum.
                        random.change((float)Math.Round(UnityEngine.Random.Range(0.5f, 10), 1), "x"); 
                    }
                    if (random.changeY != null && (bool)random.changeY)
                    {
                        random.change((float)Math.Round(UnityEngine.Random.Range(0.5f, 10), 1), "y");
                    }
                    if (random.changeZ != null && (bool)random.changeZ)
                    {
                        random.change((float)Math.Round(UnityEngine.Random.Range(0.5f, 10), 1), "z");
                    }

                    if (random.changeSides != null && (bool)random.changeSides)
                    {
                        random.change(UnityEngine.Random.Range(3, 10), "s");
                    }
                }
                // Random exercises are picked only for PDF output and only for shapes that have an
                // exercise list.
                if (randomExercise.isOn && !saveQRToggle.isOn && random.exercises != null)
                {
                    // Without random objects, the shape is the current one, so the existing panel
                    // is used as is.
                    if (randomObj.isOn)
                        exercise.makeExercise(random, false);
                    yield return new WaitUntil(() => { return exercise.isDone; });
                    total = exercise.formated.Count;
                    Debug.Log(total);
                    // Picks between 1 and min(total, 10) - 1 exercises, since the int Range
                    // excludes its maximum. For example, a total of 4 gives 1 to 3, and a total of
                    // 0 or 1 gives 1.
                    rand = UnityEngine.Random.Range(1, UnityEngine.Mathf.Clamp(total, 1, 10));
                    random.selectedExercises = new List<string>();
                    added = new HashSet<int>();
                    for (var j = 0; j < rand; j++)
                    {
                        r = giveMeANumber(added, total);
                        random.selectedExercises.Add(exercise.formated[r].lang);
                        added.Add(r);
                    }
                    exercise.clear();
                }
                shapes.Add(random);
            }
            // The panel is rebuilt visibly from the saved copy only when that copy has an x value.
            if (last.x != null) 
            {
                exercise.makeExercise(last);
            }
        }
        else if(shapeMaker.Instance.shape != null)
        {
            // Without randomness, the current shape is exported with the exercises and given data
            // checked in the two panels.
            exercise.generateSelected(shapeMaker.Instance.shape);
            given.generateSelected(shapeMaker.Instance.shape, false);
            shapes.Add(shapeMaker.Instance.shape);
        }

        if (shapeMaker.Instance.shape != null || randomObj.isOn)
        {
            Debug.Log(shapeMaker.Instance.shape);
            makeData(shapes);
            if (openPath.isOn)
            {
                Application.OpenURL(UnityEngine.Application.persistentDataPath);
            }
        }
    }

    /// <summary>
    /// Returns a uniformly chosen index in 0 to irange - 1 that is not yet in set, by indexing into
    /// the sequence of free values. For example, irange 5 with {1, 3} picks among 0, 2 and 4. set
    /// must leave at least one free value.
    /// </summary>
    private int giveMeANumber(HashSet<int> set, int irange)
    {
        var range = Enumerable.Range(0, irange).Where(i => !set.Contains(i));
        var rand = new System.Random();
        int index = rand.Next(0, irange - set.Count);
        return range.ElementAt(index);
    }

    private void makeData(List<Shape> s)
    {
        try
        {
            foreach (var shape in s)
            {
                // Every shape gets its QR image first, and the output branches below reuse
                // shape.image.
                shape.image = qr.generateQR(shape.data, logo);
            }
            if (saveQRToggle.isOn)
            {
                // Plain QR saving takes precedence over the other options. Files are named by
                // timestamp and a 1-based position.
                var date = DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss");
                for (int i = 0; i < s.Count; i++)
                {
                    StartCoroutine(this.save.saveIt(s[i].image, $"{date}_{i + 1}"));
                }
            }
            else if (saveEachSeperate.isOn)
            {
                for (int i = 0; i < s.Count; i++)
                {
                    pdfMaker pm = new pdfMaker();
                    List<Shape> ks = new List<Shape>();
                    ks.Add(s[i]);
                    pm.makePDF(ks, i + 1);
                }
            }
            else
            {
                pdfMaker pm = new pdfMaker();
                pm.makePDF(s, 1);
            }
        }
        catch(Exception e)
        {
            // A failure while generating or saving is written to error.txt in the persistent data
            // folder instead of propagating.
            File.WriteAllText(Application.persistentDataPath + "/error.txt", e.ToString());
        }
    }

    public void changeSaveSeparate()
    {
        // Separate files can be chosen only for randomised PDF output. Otherwise the option is
        // forced on and locked.
        if ((randomObj.isOn || randomSize.isOn || randomExercise.isOn) && !saveQRToggle.isOn)
        {
            saveEachSeperate.interactable = true;
            return;
        }

        saveEachSeperate.isOn = true;
        saveEachSeperate.interactable = false;
    }

    public void changeExerciseToggle()
    {
        // Random exercise selection is locked while random objects are on.
        randomExercise.interactable = !randomObj.isOn;
    }

    public void changeObjNumber()
    {
        // The count field is editable only when some randomisation is on. Otherwise it is reset to
        // 1 and locked.
        if (randomObj.isOn || randomSize.isOn || randomExercise.isOn)
        {
            number.interactable = true;
            return;
        }

        number.interactable = false;
        number.text = "1";
    }
}
