/*
 * Keeps two colour palettes, slot 0 and slot 1, for six shared materials and a text material.
 * Start reads the saved slot from PlayerPrefs and calls changeMode once. Each later changeMode
 * call applies the other slot.
 */
using UnityEngine;
using TMPro;

public class colorMode : MonoBehaviour
{
    /// <summary>
    /// Each array holds two colours, and i selects between index 0 and index 1.
    /// </summary>
    private Color[] title1 = new Color[2], title2 = new Color[2], custom = new Color[2], defaults = new Color[2], header = new Color[2], body = new Color[2];
    private Color[] text = new Color[2];
    public Material _title1, _title2, _custom, _defaults, _header, _body;
    public TMP_Text _text;
    /// <summary>
    /// Index of the palette that the next changeMode call applies. A stored value other than 0 or 1
    /// would index past the two-element arrays.
    /// </summary>
    private int i;

    [SerializeField] private language txt;
    [SerializeField] private GameObject c;
    void Start()
    {
        ColorUtility.TryParseHtmlString("#3DF247", out title1[0]); ColorUtility.TryParseHtmlString("#D9FFDB", out title1[1]);
        ColorUtility.TryParseHtmlString("#80B2FF", out title2[0]); ColorUtility.TryParseHtmlString("#D9E8FF", out title2[1]);
        ColorUtility.TryParseHtmlString("#E6B573", out custom[0]); ColorUtility.TryParseHtmlString("#FFEFD9", out custom[1]);
        ColorUtility.TryParseHtmlString("#808080", out defaults[0]); ColorUtility.TryParseHtmlString("#ffffff", out defaults[1]);
        ColorUtility.TryParseHtmlString("#4D4D4D", out header[0]); ColorUtility.TryParseHtmlString("#ffffff", out header[1]);
        ColorUtility.TryParseHtmlString("#717171", out body[0]); ColorUtility.TryParseHtmlString("#ffffff", out body[1]);

        ColorUtility.TryParseHtmlString("#ffffff", out text[0]); ColorUtility.TryParseHtmlString("#000000", out text[1]);
        // Falls back to palette 0 when no preference has been stored yet.
        i = PlayerPrefs.HasKey("color_mode") ? PlayerPrefs.GetInt("color_mode") : 0;
        changeMode();
    }
    public void changeMode()
    {
        // Saves the palette being applied now, before i is flipped below, so a restart reapplies
        // this same palette.
        PlayerPrefs.SetInt("color_mode", i);
        _text.fontSharedMaterial.SetColor("_FaceColor", text[i]);
        _title1.color = title1[i];
        _title2.color = title2[i];
        _custom.color = custom[i];
        _defaults.color = defaults[i];
        _header.color = header[i];
        _body.color = body[i];
        // The label id depends on the slot applied. Disabling and re-enabling the label reruns
        // language.OnEnable, which looks up the new id and redraws the text.
        txt.id = i == 1 ? "dark_mode" : "light_mode";
        txt.gameObject.SetActive(false);
        txt.gameObject.SetActive(true);
        // Flips 0 to 1 or 1 to 0, so the next call switches palettes.
        i = (i+1)%2;

        // Cycles c off and on, which reruns the enable handlers of the components on it.
        c.SetActive(false);
        c.SetActive(true);
    }
}
