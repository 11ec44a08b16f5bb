/*
 * Fills this object's TMP text from the current language table each time the object is enabled. It
 * looks up the string by id and can format in a second translated option name or a raw xs value.
 */
using FormatWith;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class language : MonoBehaviour
{
    public string id;
    private TMP_Text text;
    public string optionName = "";
    public string xs = "";

    private LayoutGroup layout;

    public Material mat;

    public string lang;

    void Awake()
    {
        text = this.gameObject.GetComponent<TMP_Text>();
        layout = this.gameObject.transform.parent.GetComponent<LayoutGroup>();
    }

    private void OnEnable()
    {
        try
        {
            // A missing key or a formatting error falls into the empty catch below, leaving the
            // text unchanged.
            lang = ReadJson.readJson.currentLanguage[id].Value;
            if (optionName != "")
            {
                // The translated option fills the {x} placeholder and xs fills {xs}. The result's
                // first letter is then capitalised.
                lang = lang.FormatWith(new {x = ReadJson.readJson.currentLanguage[optionName].Value, xs = xs});
                lang = lang.Substring(0, 1).ToUpper() + lang.Substring(1);
            }
            else if (xs != "")
            {
                lang = lang.FormatWith(new {x = xs});
            }

            if (text.text != lang)
            {
                // An empty translation shows the raw id instead.
                text.text = lang != string.Empty ? lang : id;
                if (layout != null)
                {
                    // Toggling the parent's layout group makes it recompute sizes for the changed
                    // text.
                    layout.enabled = false;
                    layout.enabled = true;
                }
            }
            if (mat != null)
            {
                this.gameObject.transform.parent.GetComponent<Image>().material = mat;
            }
        }
        catch (System.Exception){ }
    }
}
