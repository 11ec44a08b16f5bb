/*
 * Runs the start-scene loading. It fetches shapes.json into Languages and shapesData.json into the
 * streaming-assets root. It then either shows the language picker or fetches one
 * shapesData_<code>.json per language and opens the Main scene. Each fetch compares the remote
 * "version" field with the stored copy and overwrites the copy only when they differ. Downloads
 * run one at a time: a coroutine clears the shared finish flag, starts downloadFile and waits
 * until downloadFile sets the flag again. Language codes come from save_language.iso3166, which
 * makeDropDown rebuilds from shapes.json.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Networking;
using SimpleJSON;

public class download : MonoBehaviour
{
    /// <summary>
    /// Seconds each error message stays on the console.
    /// </summary>
    private int time = 5;
    /// <summary>
    /// Overwritten by every downloadFile call, so after the general file it holds the result of
    /// that last fetch.
    /// </summary>
    bool newVersion = true;
    [SerializeField]
    private save_language sl;
    [SerializeField]
    Image progressBar;
    [SerializeField]
    private GameObject loadingScreen;
    [SerializeField]
    private GameObject choseBG;
    /// <summary>
    /// The data server's folder of json files; the host points it at its own server.
    /// </summary>
    [SerializeField]
    private string server = "https://raw.githubusercontent.com/Dorsavel2/ProjectShapes/master/json/";


    bool isDownloading;
    bool checkNewLanguages;
    //True if with load info we can't read it
    bool failed_to_download;
    //True if first time app was load
    bool first_load;
    //Only inner button were clicked
    bool button_click;
    //True if user pres the button
    bool user_chose;
    //Id downloading is comnplete
    bool finish;
    //Check if new version was download
    bool newLang;

    //How much languages to download
    int total;
    //How many languages are downloaded
    int finished;
    bool fail;



    /// <summary>
    /// The firstTimeSetUp key marks the first run; on that run the language picker is shown instead
    /// of language files being fetched straight away.
    /// </summary>
    private void Start()
    {
        loadingScreen.SetActive(true);
        if (PlayerPrefs.GetInt("firstTimeSetUp") != 1)
        {
            PlayerPrefs.SetInt("firstTimeSetUp", 1);
            first_load = true;
        }
        StartCoroutine(getAvailableLanguagesList());
    }

    /// <summary>
    /// user_chose is read only by getAvailableLanguagesList, so it affects only a pass that starts
    /// after this call.
    /// </summary>
    public void changeBool(bool chose)
    {
        user_chose = chose;
        button_click = true;
    }


    //Download a file and save it if its version is new
    IEnumerator downloadFile(string file, string path = "")
    {
        string url = server + file;
        //Create a folder if it doesin't exist
        try
        {
            // A missing Languages folder also counts as a first load, so the picker is shown.
            if (!Directory.Exists(Application.streamingAssetsPath + "/Languages"))
            {
                Directory.CreateDirectory(Application.streamingAssetsPath + "/Languages");
                first_load = true;
            }
        }
        catch (IOException) { }


        // The request is disposed when the block ends, including on yield break.
        using (UnityWebRequest www = UnityWebRequest.Get(url))
        {
            yield return www.SendWebRequest();
            if (www.isNetworkError)
            {
                console.Instance.startCountdown("ERROR 404: Couldn't download " + file + ". Please connect to the internet.", time);
                Debug.Log("URL: " + url + "\nPath: " + path + file + " \nERROR: " + www.error);
                // finish must be set on every exit, or the waiting coroutine never resumes;
                // failed_to_download stays true for the rest of the run.
                failed_to_download = finish=true;
                yield break;
                
            }
            else if (www.isHttpError)
            {
                console.Instance.startCountdown("ERROR 400: Couldn't download " + file + ". File doesn't exist.", time);
                Debug.Log("URL: " + url + "\nPath: " + path + file + "\nERROR: " + www.error);
                finish = failed_to_download = true;
                yield break;
                
            }
            else
            {
                string version = JSON.Parse(www.downloadHandler.text)["version"];
                Debug.Log(file + " Web: " + version);
                newVersion = true;
                // An empty result means there is no stored copy, so newVersion stays true and the
                // download is saved.
                if (Read(file, path) != "")
                {
                    // Compares the stored value with the remote one, so a stored "1.2" and a
                    // remote 1.2 are the same version and nothing is saved.
                    newVersion = JSON.Parse(Read(file, path))["version"].Value != version;
                }


                if (newVersion)
                {
                    Debug.Log("Web: " + www.downloadHandler.text + "\nCurrent: " + Read(file, path));
                    Debug.Log("Filename: " + file + "\nWeb version: " + version + "\nCurrent version: " + (string)JSON.Parse(Read(file, path))["version"]);
                    saveFile(file, www.downloadHandler.text, path);
                    newLang = true;
                }
            }
        }
        finish = true;
    }

    //Downloads available languages
    public IEnumerator getAvailableLanguagesList()
    {
        // files[1] is stored under Languages because makeDropDown reads it from there; files[0] is
        // stored at the root.
        string[] files = { "shapesData.json", "shapes.json" };
        finish = false;

        //Download all shapes
        progressBar.fillAmount = 0.2f;
        StartCoroutine(downloadFile(files[1], "/Languages"));        
        yield return new WaitUntil(()=> finish == true);

        finish = false;

        //Download general file
        progressBar.fillAmount = 0.4f;
        StartCoroutine(downloadFile(files[0], ""));
        yield return new WaitUntil(() => finish == true);

        //Check if we could download the file
        if (!failed_to_download)
        {
            progressBar.fillAmount = 0.5f;
            //First download show dropdown with languages
            if (first_load || user_chose || newLang)
            {
                yield return new WaitForEndOfFrame();
                sl.makeDropDown();

                yield return new WaitForSeconds(0.5f);

                // The loading screen is hidden only here; on other paths it stays up until the
                // Main scene loads.
                loadingScreen.SetActive(false);
            }

            //First time we don't need to download
            //But insted of downloafing go inside Main
            if (!first_load && !newVersion)
            {
                // Language files are fetched only when this is not a first load and newVersion,
                // holding the general file's result, is false.
                downloadAllLanguages();
            }
            
        }
        else
        {
            // After a failed download, a returning user still goes on to the language files; on a
            // first load the app stays on the loading screen.
            if (!first_load)
            {
                downloadAllLanguages();
            }
        }
        yield return null;
    }

    /// <summary>
    /// Returns the file text, or an empty string when the file is absent; folder must start with a
    /// slash, as in "/Languages".
    /// </summary>
    public string Read(string file, string folder = "")
    {
        var path = Application.streamingAssetsPath + folder + "/" + file;
        if (File.Exists(path))
        {
            StreamReader inp_stm = new StreamReader(path);
            string temp = inp_stm.ReadToEnd();
            inp_stm.Close();
            return temp;
        }
        return "";
    }

    /// <summary>
    /// Queues every code in sl.iso3166 and adds one to total for each. Example: the default list
    /// {si, en} makes total 2.
    /// </summary>
    public void downloadAllLanguages()
    {
        List<string> s = new List<string>();
        List<string> l = sl.iso3166;

        for (int i = 0; i < l.Count; i++)
        {
            s.Add(l[i]);
            total++;
        }
        StartCoroutine(GetText(s.ToArray()));
    }

    public IEnumerator GetText(string[] languages)
    {
        Debug.Log("Starter dowloading language files: " + total);
        // Splits 40% of the bar evenly between languages. With 2 languages each step adds 0.2,
        // taking the bar from 0.5 to 0.9 after a successful start.
        float amount = 0.4f / total;
        foreach (var lang in languages)
        {
            finish = false;
            progressBar.fillAmount += amount;
            StartCoroutine(downloadFile("shapesData_" + lang + ".json", "/Languages"));
            yield return new WaitUntil(() => finish == true);
            finished++;
            Debug.Log("Downloaded: " + lang);
            // && binds tighter than ||, so the scene loads once every language is processed, or
            // earlier when fail is set, and never on a first load. A failed language still counts
            // as finished.
            if (finished == total && !first_load || (fail && !first_load))
            {
                loadNewScene();
            }
        }
    }

    public void loadNewScene()
    {
        SceneManager.LoadScene("Main");
    }

    /// <summary>
    /// File.Create overwrites any existing copy, and the target folder must already exist.
    /// UTF8Encoding(true) affects only the preamble, so GetBytes writes the text without a
    /// byte-order mark.
    /// </summary>
    private void saveFile(string file, string text, string path = "")
    {
        using (var fileStream = File.Create(Application.streamingAssetsPath + path + "/" + file))
        {
            byte[] info2 = new UTF8Encoding(true).GetBytes(text);
            fileStream.Write(info2, 0, info2.Length);
        }
    }
}
