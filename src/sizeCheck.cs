/*
 * One numeric control for a single shape dimension, made up of a text field, an up button and a
 * down button. up, down and check read the field, clamp to min and, when max is above zero, to
 * max, and set which buttons can be pressed. changed writes the value into shapeMaker's current
 * Shape and rebuilds it. A failed parse is swallowed and leaves everything as it was.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class sizeCheck : MonoBehaviour
{
    [SerializeField] TMP_Text text;
    [SerializeField] TMP_Text dot;
    [SerializeField] TMP_InputField input;
    [SerializeField] Button _up;
    [SerializeField] Button _down;
    public String axis { get; set; }
    /// <summary>
    /// color is a TextMeshPro colour value such as "#FF0000". Passing null hides the dot.
    /// </summary>
    public void setText(String color) {
        text.text = axis;
        dot.text = color != null ? "<"+color+">·</color>" : "";
    }

    public String suffix { get; set; }
    public float min { get; set; }
    public float max { get; set; }

    /// <summary>
    /// Values equal to last are ignored. Because last starts at 1, an initial value of 1 neither
    /// writes the field nor changes the shape.
    /// </summary>
    public void changed(float v) {
        if (v != last) {
            Debug.Log("Number: "+ last + "->" + v);
            last = v;
            if (suffix != "")
                input.text = v + " " + suffix;
            else
                input.text = "" + v;
            
            shapeMaker.Instance.shape.change(v, axis);
            // The "s" axis rebuilds through makeObject (refresh(true)). Other axes use the lighter
            // Shape.refresh.
            if (axis != "s")
                shapeMaker.Instance.refresh();
            else
                shapeMaker.Instance.refresh(true);
            Debug.Log("ok");
        }
        
    }
    float last = 1;
    /// <summary>
    /// Keeps only digits, ',' and '.', turns '.' into ',', drops every comma after the first, and
    /// then uses the current culture's decimal separator. For example, on a '.' culture "1.2.3 cm"
    /// becomes "1,2,3", then "1,23", then "1.23".
    /// </summary>
    public String removesuffix() {
        var txt = input.text;
        txt = System.Text.RegularExpressions.Regex.Replace(txt, "[^\\d\\,\\.]", "").Replace('.', ',');
        Debug.Log(txt);
        String num = "";
        bool first = true;
        for (int i = 0; i < txt.Length; i++)
        {
            if (txt[i] != ',' | first)
                num += txt[i];

            if (first && txt[i] == ',')
                first = false;
        }
            
        num = num.Replace(",", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
        input.text = num;
        Debug.Log(num);
        return num;
    }
    /// <summary>
    /// With max at 0 or less there is no upper limit and the up button is never disabled.
    /// </summary>
    public void up() {
        try
        {
            float num;

            if (max > 0)
                num = Mathf.Min(float.Parse(removesuffix()) + 1f, max);
            else
                num = float.Parse(removesuffix()) + 1f;

            Debug.Log("Up: " + num);
            
            if (num == max && max > 0)
                _up.interactable = false;

            _down.interactable = true;

            changed(num);
        }
        catch (Exception e) { }
    }

    public void down()
    {
        try
        {
            // down always clamps to min, unlike up, which only clamps when max is positive.
            var num = Mathf.Max(float.Parse(removesuffix()) - 1f, min);

            Debug.Log("Down: " + num);

            if (num == min)
                _down.interactable = false;

            _up.interactable = true;

            changed(num);
        }
        catch (Exception e){
            
        }
    }
    /// <summary>
    /// When min equals the value, the down button is disabled even if the value also equals max.
    /// </summary>
    public void check() {

        try
        {
            var t = float.Parse(removesuffix());
            Debug.Log(t);
            var num = Mathf.Max(float.Parse(removesuffix()), min);
            if (max > 0)
                num = Mathf.Min(num, max);
        
            Debug.Log("Check: " + num);

            if (num == min)
            {
                _down.interactable = false;
                _up.interactable = true;
            }
            else if (num == max)
            {
                _down.interactable = true;
                _up.interactable = false;
            }
            else
            {
                _up.interactable = true;
                _down.interactable = true;
            }
        
            changed(num);
        }
        catch (Exception e){}
    }
}
