/*
 * Builds the language dropdown from the languages listed in user data and preselects the saved
 * language. After a change, it re-enables a set of UI objects so their language components redraw
 * in the new language. A loading screen is shown while this happens.
 */
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class languageDropDown : MonoBehaviour
{
    [SerializeField] private TMP_Dropdown dropdown;
    [SerializeField] private GameObject canvas;
    [SerializeField] private GameObject[] refresh;
    [SerializeField] private GameObject loadingScreen;
    private bool r;
    private bool firstTime;
    private List<string> iso3166 = new List<string>();
    private List<string> names = new List<string>();

    private void Start() { StartCoroutine(makeDropDown()); }

    public IEnumerator makeDropDown()
    {
        yield return new WaitForSeconds(1);
        dropdown.ClearOptions();
        var temp = PlayerPrefs.GetString("language");
        // n stays -1 when the saved iso3166 code matches no entry, and the dropdown then falls
        // back to the first option.
        int n = -1;
        if (ReadJson.readJson.userData["languages"] != "")
        {
            for (int i = 0; i < ReadJson.readJson.userData["languages"].Count; i++)
            {
                JSONNode a = ReadJson.readJson.userData["languages"][i];
                names.Add(a["name"]);
                iso3166.Add(a["iso3166"]);
                if (temp == a["iso3166"])
                {
                    n = i;
                }
            }
        }

        dropdown.AddOptions(names);
        dropdown.value = n != -1 ? n : 0;
        // firstTime makes the next refresh pass run twice.
        firstTime = true;
        // Setting value to a non-zero index raises the dropdown's value-changed event. Index 0
        // matches the value left by ClearOptions and raises none, so a refresh is started by hand.
        if (dropdown.value == 0)
        {
            StartCoroutine(refreshLanguage());
        }
    }

    /// <summary>
    /// Switches the loaded language, remembers it in PlayerPrefs, then redraws the UI. i must be a
    /// valid index into the built list.
    /// </summary>
    public void changeLanguage(int i)
    {
        ReadJson.readJson.changeLanguage(iso3166[i]);
        PlayerPrefs.SetString("language", iso3166[i]);
        StartCoroutine(refreshLanguage());
    }

    private IEnumerator refreshLanguage()
    {
        yield return new WaitForEndOfFrame();
        loadingScreen.SetActive(true);
        canvas.SetActive(false);
        canvas.SetActive(true);
        foreach (var g in refresh)
        {
            // Records each object's active state and cycles it so OnEnable runs. After a frame it
            // restores that state, so hidden objects stay hidden.
            r = g.active;
            g.SetActive(true);
            g.SetActive(false);
            g.SetActive(true);
            yield return new WaitForEndOfFrame();
            g.SetActive(r);
        }

        // On the first refresh after building the list, the whole pass runs once more. firstTime
        // is cleared before that second pass resumes, so the second pass hides the loading screen.
        if (firstTime)
        {
            StartCoroutine(refreshLanguage());
        }
        else
        {
            loadingScreen.SetActive(false);
        }

        firstTime = false;
    }
}
