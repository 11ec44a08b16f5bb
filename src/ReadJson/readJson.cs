/*
 * Loads JSON from StreamingAssets at startup into three static nodes that other scripts read: a
 * language index, the text table for the chosen language, and the shape catalogue. The language is
 * the saved "language" preference or, if none is saved, the iso3166 value of the index's first
 * language entry. A coroutine then steps the progress bar to full over about one second and hides
 * the loading screen. changeLanguage reloads only the language table and leaves the index and
 * catalogue as they are.
 */
using System;
using UnityEngine.SceneManagement;
using System.Collections;
using TMPro;
using System.Collections.Generic;
using System.IO;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;

namespace ReadJson
{
    public class readJson : MonoBehaviour
    {
        public static JSONNode userData;
        public static JSONNode shapesList;
        public static JSONNode currentLanguage;

        static string lang = "si";

        [SerializeField] private GameObject loadingScreen;

        [SerializeField] private Image progressBar;

        private void Start()
        {

            loadingScreen.SetActive(true);

            progressBar.fillAmount = 0.9f;

            userData = JSON.Parse(Read("/Languages/shapes.json"));

            // The saved preference wins, so the index's first entry is only the default on a first
            // run.
            lang = PlayerPrefs.HasKey("language") ? PlayerPrefs.GetString("language") : userData["languages"][0]["iso3166"].Value;
            // The language code is put straight into the file name, so each supported code needs
            // its own shapesData_<code>.json.
            currentLanguage = JSON.Parse(Read("/Languages/shapesData_"+lang+".json"));

            shapesList = JSON.Parse(Read("/shapesData.json"));

            StartCoroutine(hideLoadingScreen());
        }

        /// <summary>
        /// The bar moves 0.9 → 0.95 → 1 on fixed delays (0.3 s, 0.5 s, 0.2 s) and does not track
        /// real work, since all files are read synchronously in Start before this runs.
        /// </summary>
        IEnumerator hideLoadingScreen()
        {
            yield return new WaitForSeconds(.3f);

            progressBar.fillAmount = 0.95f;

            yield return new WaitForSeconds(.5f);

            progressBar.fillAmount = 1;

            yield return new WaitForSeconds(.2f);

            loadingScreen.SetActive(false);
        }


        public static void changeLanguage(String l)
        {
            lang = l;
            Debug.Log(lang);
            currentLanguage = JSON.Parse(Read("/Languages/shapesData_" + lang + ".json"));
        }

        /// <summary>
        /// Paths are relative to StreamingAssets and must start with '/'. A missing file returns an
        /// empty string instead of throwing, so callers get whatever JSON.Parse gives for empty
        /// input.
        /// </summary>
        public static string Read(string path)
        {

            if (File.Exists(Application.streamingAssetsPath + path))
            {
                StreamReader sr = new StreamReader(Application.streamingAssetsPath + path);
                string fileContents = sr.ReadToEnd();
                sr.Close();
                return fileContents;
            }
            return "";
        }
    }
}
