/*
 * Builds a scrollable list of toggles for one shape, either its exercises (makeExercise) or its
 * given data values (makeGivenData), and later reads back which toggles are on (generateSelected).
 * Each toggle is a prefab copy whose first child's language component gets an id, an option name
 * and an axis suffix, so its label is translated when enabled. The same components are collected
 * in formated. Both builders replace the previous content object through clear and then start
 * refresh, which cycles the exercise panel and sets isDone after the frame ends, so callers can
 * wait on it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class makeOptions : MonoBehaviour
{
    [SerializeField]
    private GameObject exercise;
    [SerializeField]
    private GameObject field;
    [SerializeField]
    private GameObject toggle;
    [SerializeField]
    private GameObject contentPrefab;
    [SerializeField] 
    private ScrollRect view;
    private GameObject obj, copy;
    /// <summary>
    /// Exercise ids from shapesList grouped as draw or calculate. An id in both lists gets toggles
    /// from both.
    /// </summary>
    private List<string> draw = new List<string>();
    private List<string> calculate = new List<string>();
    /// <summary>
    /// Exercise ids that take an axis suffix and get one toggle per changeable axis instead of a
    /// single toggle.
    /// </summary>
    private List<string> x = new List<string>();
    public List<GameObject> toggles;
    /// <summary>
    /// Language components of the current toggles, read by saveController to pick random exercises
    /// by their translated text.
    /// </summary>
    public List<language> formated = new List<language>();
    /// <summary>
    /// False from the start of a build until a refresh coroutine passes the end of the frame.
    /// </summary>
    public bool isDone = true;
    /// <summary>
    /// Copy of the last shape built with visible set to true, so the panel can be rebuilt after
    /// hidden builds.
    /// </summary>
    public Shape lastVisibleShape = new Shape();

    public void makeExercise(Shape o, bool visible = true)
    {
        isDone = false;
        // The id lists are filled from shapesList only on the first call, and later calls reuse
        // them.
        if (this.draw.Count == 0)
        {
            for (var i = 0; i < ReadJson.readJson.shapesList["draw"].Count; i++)
            {
                this.draw.Add(ReadJson.readJson.shapesList["draw"][i]);
            }
            for (var i = 0; i < ReadJson.readJson.shapesList["calculate"].Count; i++)
            {
                this.calculate.Add(ReadJson.readJson.shapesList["calculate"][i]);
            }
            for (var i = 0; i < ReadJson.readJson.shapesList["x"].Count; i++)
            {
                this.x.Add(ReadJson.readJson.shapesList["x"][i]);
            }
        }

        if(visible) lastVisibleShape.setData(o);
        this.clear();
        formated.Clear();
        if (o.exercises != null)
        {
            foreach (var s in o.exercises)
            {
                Debug.Log(s + " " + visible);
                
                if (draw.Contains(s))
                {
                    if (x.Contains(s))
                    {
                        // The change flags are nullable. A null or false flag gives no toggle for
                        // that axis.
                        if (o.changeX != null) 
                        {
                            if (o.changeX == true)
                            {
                                toggles.Add(makeObj(s, o, "draw", "x"));
                            }
                        }
                        if (o.changeY != null)
                        {
                            if (o.changeY == true)
                            {
                                toggles.Add(makeObj(s, o, "draw", "y"));
                            }
                        }
                        if (o.changeZ != null)
                        { 
                            if (o.changeZ == true)
                            {
                                toggles.Add(makeObj(s, o, "draw", "z"));
                            }
                        }
                    }
                    else
                    {
                        toggles.Add(makeObj(s, o, "draw", ""));
                    }
                }

                if (calculate.Contains(s))
                {
                    if (x.Contains(s))
                    {
                        if (o.changeX != null)
                        {
                            if (o.changeX == true)
                            {
                                toggles.Add(makeObj(s, o, "calculate", "x"));
                            }
                        }
                        if (o.changeY != null)
                        {
                            if (o.changeY == true)
                            {
                                toggles.Add(makeObj(s, o, "calculate", "y"));
                            }
                        }
                        if (o.changeZ != null)
                        {
                            if (o.changeZ == true)
                            {
                                toggles.Add(makeObj(s, o, "calculate", "z"));
                            }
                        }
                    }
                    else
                    {
                        toggles.Add(makeObj(s, o, "calculate", ""));
                    }
                }
            }
            
        }
        // isDone becomes true once a refresh coroutine reaches the end of the frame.
        StartCoroutine(refresh(visible));
        StartCoroutine(refresh(visible));
    }

    public void makeGivenData(Shape o, bool visible = true)
    {
        isDone = false;
        if(visible) lastVisibleShape.setData(o);
        this.clear();
        formated.Clear();
        if (o.changeX != null)
        {
            if (o.changeX == true)
            {
                toggles.Add(makeObj("data_x", o, "", "x"));
            }
        }
        if (o.changeZ != null)
        {
            if (o.changeZ == true)
            {
                // The z axis reuses the data_x label id with suffix z, and generateSelected turns
                // that into data_z.
                toggles.Add(makeObj("data_x", o, "", "z"));
            }
        }
        if (o.changeY != null)
        {
            if (o.changeY == true)
            {
                toggles.Add(makeObj("data_altitude", o, "", "y"));
            }
        }
        if (o.changeSides != null)
        {
            if (o.changeSides == true)
            {
                toggles.Add(makeObj("data_sides", o, ""));
            }
        }

        if (o.perimeter != null)
        {
            toggles.Add(makeObj("data_perimeter", o, ""));
        }
        
        if (o.surface != null)
        {
            toggles.Add(makeObj("data_surface", o, ""));
        }
        
        if (o.volume != null)
        {
            toggles.Add(makeObj("data_volume", o, ""));
        }

        foreach (GameObject t in toggles)
        {
            // Given-data toggles all start switched on.
            t.GetComponent<Toggle>().isOn = true;
        }

        StartCoroutine(refresh(visible));
    }

    private IEnumerator refresh(bool visible)
    {
        // Scale and position are reset after clear parents the content to field, since SetParent
        // keeps world position by default.
        obj.transform.localScale = Vector3.one;
        obj.transform.localPosition = Vector3.zero;
        // Cycling the panel reruns enable handlers, so the new toggle labels resolve their text.
        // The second cycle after the frame repeats that and ends in the requested visibility.
        exercise.SetActive(false);
        exercise.SetActive(visible);
        yield return new WaitForEndOfFrame();
        exercise.SetActive(true);
        exercise.SetActive(false);
        exercise.SetActive(visible);
        isDone = true;
    }

    public void clear()
    {
        if (obj != null)
        {
            Destroy(obj);
        }
        // Replaces the content object with a fresh prefab copy and points the scroll view at it.
        // toggles restarts empty, but formated is emptied only by the builders.
        obj = Instantiate(contentPrefab);
        obj.transform.SetParent(field.transform);
        view.content = obj.GetComponent<RectTransform>();
        toggles = new List<GameObject>();
    }

    private GameObject makeObj(string id, Shape o, string option = "", string xs = "")
    {
        // The label's language fields are set after Instantiate, so the translated text appears
        // when refresh re-enables the panel.
        copy = Instantiate(toggle);
        var l = copy.gameObject.transform.GetChild(0).gameObject.GetComponent<language>();
        l.id = id;
        l.optionName = option;
        l.xs = xs;
        formated.Add(l);
        copy.transform.SetParent(obj.transform);
        return copy;
    }

    /// <summary>
    /// Replaces the chosen list on o. Exercises store each checked label's translated text. Given
    /// data stores an id, where data_x becomes data_ plus its axis suffix: data_x with xs z gives
    /// data_z, and with xs x stays data_x.
    /// </summary>
    public void generateSelected(Shape o, bool exercise = true)
    {
        if (exercise)
        {
            o.selectedExercises = new List<string>();
        }
        else
        {
            o.selectedGivenData = new List<string>();
        }
        language g;
        string temp;
        foreach (GameObject t in toggles)
        {
            if (t.GetComponent<Toggle>().isOn)
            {
                g = t.gameObject.transform.GetChild(0).gameObject.GetComponent<language>();
                if (exercise)
                {
                    o.selectedExercises.Add(g.lang);
                }
                else
                {
                    if (g.id == "data_x")
                    {
                        temp = "data_" + g.xs;
                    }
                    else
                    {
                        temp = g.id;
                    }
                    o.selectedGivenData.Add(temp);
                }
            }
        }
    }
}
