/*
 * Builds the scrollable shape menu from the loaded catalogue after a one-second wait, putting
 * everything under a newly instantiated content object. Each entry of the "_2d" and "_3d" arrays
 * is either "key" or "prefix:key". A key found in the catalogue becomes a Shape and a clickable
 * row; any other key becomes a header row. The prefix chooses the label material from colorMode. A
 * click hands the Shape to shapeMaker, both makeOptions panels and visibleContent in that order.
 * Every built Shape is kept in objects, which getRandom draws from.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using ReadJson;
using SimpleJSON;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class shapeList : MonoBehaviour
{
    /// <summary>
    /// Parsing uses the invariant culture, so decimals in the catalogue must use '.' whatever the
    /// device locale.
    /// </summary>
    private readonly NumberStyles style = NumberStyles.Number | NumberStyles.AllowCurrencySymbol;
    private readonly CultureInfo culture = CultureInfo.InvariantCulture;

	
    [SerializeField] private GameObject item_content;
    [SerializeField] private GameObject item_header;
    [SerializeField] private GameObject item_history;
	
    [SerializeField] private GameObject content;
    [SerializeField] private GameObject contentPrefab;
    [SerializeField] private GameObject list;


    [SerializeField] private visibleContent vc;
    [SerializeField] private makeOptions exercise;
    [SerializeField] private makeOptions givenData;
    
    [SerializeField] private colorMode cm;

    /// <summary>
    /// Holds the current content root. sideList destroys it before building a replacement.
    /// </summary>
    private GameObject obj;
    public List<Shape> objects = new List<Shape>();
    /// <summary>
    /// These flags select which catalogue sections sideList includes. Both are set true in Start.
    /// </summary>
    public bool _2d, _3d;

    private ScrollRect scroll;

    private void Start()
    {
        _2d = true;
        _3d = true;
        scroll = gameObject.GetComponent<ScrollRect>();
        StartCoroutine(sideList());
    }
    /// <summary>
    /// Rebuilding destroys the old content object, creates a new one and points the ScrollRect at
    /// it before rows are added. Any exception is logged and ends the build early, so the list can
    /// be left half built.
    /// </summary>
    public IEnumerator sideList()
    {
        yield return new WaitForSeconds(1f);
        try
        {
            if (obj != null) Destroy(obj);
            obj = Instantiate(contentPrefab);
            scroll.content = obj.GetComponent<RectTransform>();
            obj.transform.parent = content.transform;
            if (_2d)
                makeList(readJson.shapesList["_2d"], true);
            if (_3d)
                makeList(readJson.shapesList["_3d"], true);
            obj.transform.localScale = Vector3.one;
            obj.transform.localPosition = Vector3.zero;
            // Turning the list off and on again makes Unity re-enable it with the new children in
            // place.
            list.SetActive(false);
            list.SetActive(true);
        }
        catch (Exception e)
        {
            Debug.Log(e);
        }
        
    }

    /// <summary>
    /// Range's upper bound is exclusive, so any stored shape can be picked. If objects is empty the
    /// indexer throws.
    /// </summary>
    public Shape getRandom() {
        var o = objects[UnityEngine.Random.Range(0, objects.Count)];
        Debug.Log("List: " + o.exercises);
        return o;
    }
    /// <summary>
    /// title is never read, and only the first two parameters are passed by sideList.
    /// </summary>
    private void makeList(JSONNode _data = null, bool premade = false, String title = null, bool save = true)
    {
        var language = readJson.currentLanguage;
        var a = "";
        // A node that compares equal to an empty string ends the build before any row is made.
        if (_data == "")

            return;

        for (int i_j = 0; i_j < _data.Count; i_j++)
        {
            string name;
            var shape = new Shape();
            var premade_history = "";
            a = _data[i_j];
            // For example "title1:cube" gives premade_history "title1" and key "cube". A plain
            // "cube" leaves the prefix empty, so the default material is used. The display name is
            // the language text up to its first ':'.
            var b = a.Split(':');
            if (b.Length > 1)
            {
                name = language[b[1]].Value.Split(':')[0];
                premade_history = b[0];
                a = b[1];
            }
            else
                name = language[b[0]].Value.Split(':')[0];
            

            // The lookup uses the bare key from the catalogue root, so headers are keys that have
            // no entry there.
            var t = readJson.shapesList[a];
            GameObject item;
            if (t != null)
            {
                shape.id = a;
                
                // Entries without "data" are parameter shapes. Numeric fields are set only when
                // present and parsable, so bad values leave the Shape's defaults untouched.
                if (t["data"] == null)
                {
                    item = Instantiate(item_content);
                    if (t["s"] != null && int.TryParse(t["s"], style, culture, out int _i))
                        shape.sides = _i;
                    if (t["x"] != null && float.TryParse(t["x"], style, culture, out float _f))
                        shape.x = _f;
                    if (t["y"] != null && float.TryParse(t["y"], style, culture, out _f))
                        shape.y = _f;
                    if (t["z"] != null && float.TryParse(t["z"], style, culture, out _f))
                        shape.z = _f;


                    if (t["o"] != null)
                        shape.shape = t["o"];
                
                    // Only the presence of a change flag counts. Its value is ignored, so even
                    // "changeX": false enables the control.
                    if (t["changeSides"] != null)
                        shape.changeSides = true;
                    if (t["changeX"] != null)
                        shape.changeX = true;
                    if (t["changeY"] != null)
                        shape.changeY = true;
                    if (t["changeZ"] != null)
                        shape.changeZ = true;
                    shape.premade = premade;
                    shape._data();
                }
                else
                {
                    // Entries with "data" keep the raw string for shapeMaker to parse, and show it
                    // in the row's second child text.
                    shape.data = t["data"];
                    item = Instantiate(item_history);
                    item.gameObject.transform.GetChild(1).gameObject.GetComponent<TextMeshProUGUI>().text = shape.data;
                }



                // Each "calculate" element becomes one exercise string, in the same order as in
                // the array.
                if (t["calculate"] != null) {
                    shape.exercises = new List<string>();
                    for (int i = 0; i < t["calculate"].Count; i++)
                    {
                        shape.exercises.Add(t["calculate"][i]);
                    }
                }

                if (save)
                    objects.Add(shape);

                // name and shape are declared inside the loop, so each row's listener captures its
                // own entry.
                item.GetComponent<Button>().onClick.AddListener(() =>
                {
                    Debug.Log(name + "\n" + shape.data);
                    // A premade shape gets a null data string, so shapeMaker only copies its
                    // fields and parses nothing.
                    shapeMaker.Instance.makeData(name, shape, shape.premade ? null : shape.data);
                    exercise.makeExercise(shape, true);
                    givenData.makeGivenData(shape, true);
                    vc.setActiveContent(shape);
                });
            }
            else
                item = Instantiate(item_header);

            item.transform.SetParent(obj.transform);

            // The first child must carry a language component. Its id is set to the bare key,
            // without the prefix.
            var tt = item.gameObject.transform.GetChild(0).gameObject.GetComponent<language>();



            tt.id = a;

            try
            {
                // Unknown or empty prefixes fall to _defaults. A failure here is logged and does
                // not stop the loop.
                switch (premade_history)
                {
                    case "title1":
                        tt.mat = cm._title1;
                        break;
                    case "title2":
                        tt.mat = cm._title2;
                        break;
                    case "custom":
                        tt.mat = cm._custom;
                        break;
                    default:
                        tt.mat = cm._defaults;
                        break;
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
            



        }
    }
}
