/*
 * Holds the language codes, names and per-language toggles, and builds the language picker from
 * Languages/shapes.json. makeDropDown replaces the three lists, adds one toggle row per entry
 * under list and fills the dropdown with the names. Because of this, list indexes, dropdown
 * indexes and toggle indexes all match. The chosen code is stored in the PlayerPrefs key
 * "language"; it is set to the first code at start and changed through changeLanguage with a
 * dropdown index. download reads iso3166 to decide which language files to fetch.
 */
using System.Collections.Generic;
using System.IO;
using TMPro;
using UnityEngine;
using SimpleJSON;
using UnityEngine.UI;
using UnityEngine.Events;

public class save_language : MonoBehaviour
{
    /// <summary>
    /// Defaults used before makeDropDown runs and by Start.
    /// </summary>
    public List<string> iso3166 = new List<string> { "si", "en" };
    List<string> names = new List<string>();
    public List<bool> toggles = new List<bool>() { true, false };
    List<string> userData = new List<string>();

    [SerializeField]
    GameObject dropdown_obj;
    [SerializeField]
    TMP_Dropdown dropdown;
    [SerializeField]
    GameObject langPrefab;
    [SerializeField]
    GameObject list;

    /// <summary>
    /// path is appended directly, so it must begin with a slash; a missing file throws.
    /// </summary>
    public string Read(string path)
    {
        Debug.Log(Application.streamingAssetsPath);
        StreamReader inp_stm = new StreamReader(Application.streamingAssetsPath + path);
        string temp = inp_stm.ReadToEnd();
        inp_stm.Close();
        return temp;
    }


    //Make a dropdown with avalaible languages
    public void makeDropDown()
    {
        Debug.Log("Started");
        iso3166 = new List<string>();
        names = new List<string>();
        toggles = new List<bool>();

        JSONNode languages = JSON.Parse(Read("/Languages/shapes.json"));

        if (languages != "")
        {
            for (int i = 0; i < languages["languages"].Count; i++)
            {
                GameObject tmp = Instantiate(langPrefab);
                var node = languages["languages"][i];
                tmp.transform.parent = list.transform;
                tmp.gameObject.transform.GetChild(0).gameObject.GetComponent<TextMeshProUGUI>().text = node["name"];
                var toggle = tmp.GetComponent<Toggle>();
                toggles.Add(false);
                Debug.Log(i + " in for loop");
                // Copies the loop index so each listener keeps its own row index.
                int j = i;
                toggle.onValueChanged.AddListener((bool value) =>
                {
                    try
                    {
                        // The row of the language chosen in the dropdown, or of one listed in
                        // userData, is forced back on; other rows follow the user's click.
                        // iso3166[j] is added only after this listener, so a change fired earlier
                        // throws into the empty catch.
                        if (dropdown.value != j && !userData.Contains(iso3166[j]))
                        {
                            toggle.isOn = value;
                            toggles[j] = value;
                            Debug.Log("Changed");
                        }
                        else
                        {
                            toggle.isOn = true;
                            toggles[j] = true;
                            Debug.Log("Fff");
                        }
                    }
                    catch (System.Exception)
                    {

                    }
                });

                if (i == 0)
                {
                    toggle.isOn = true;
                }

                names.Add(node["name"]);
                iso3166.Add(node["iso3166"]);

            }
        }
        // Keeps the first language always selected.
        toggles[0] = true;
        Debug.Log("Refreshing");
        dropdown.ClearOptions();
        dropdown.AddOptions(names);
        dropdown_obj.SetActive(false);
        dropdown_obj.SetActive(true);
        Debug.Log("Done");
    }

    private void Start()
    {
        PlayerPrefs.SetString("language", iso3166[0]);
    }
    /// <summary>
    /// i is a dropdown index, which equals the iso3166 index because both lists are filled in the
    /// same loop.
    /// </summary>
    public void changeLanguage(int i)
    {
        PlayerPrefs.SetString("language", iso3166[i]);
    }
}
