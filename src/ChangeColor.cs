/*
 * Keeps five interface colours in PlayerPrefs under the keys color-1 to color-5 and applies them.
 * Slot 1 goes to the camera background and the first image. Slots 2 to 5 each go to one material
 * and its matching image. The UI sets the pending colour with changeColor and the slot with
 * changeINT, then calls change, which both stores and applies it. Start replays every stored slot
 * through that same path, and resetToDefault writes fixed defaults for one slot or for all of
 * them.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChangeColor : MonoBehaviour
{
    [SerializeField]
    Image[] img;
    [SerializeField]
    Camera cam;
    [SerializeField]
    Material[] mat;

    [SerializeField]
    Color color;
    /// <summary>
    /// Slot number from 1 to 5 used by change; slot n maps to img[n-1] and, from slot 2 up, to
    /// mat[n-2].
    /// </summary>
    int _change;
    /// <summary>
    /// Index i holds the PlayerPrefs key for slot i+1.
    /// </summary>
    string[] colors = { "color-1", "color-2", "color-3", "color-4", "color-5" };
    Color blue = new Color32(191, 225, 255, 255);
    Color white = new Color32(255, 255, 255, 255);
    Color black = new Color32(0, 0, 0, 255);


    public void changeColor(Color c)
    {
        color = c;
    }

    public void changeINT(int i)
    {
        _change = i;
    }

    /// <summary>
    /// Each stored value has the form "r;g;b" with floats from 0 to 1. A missing or unparsable key
    /// throws, and the catch skips only that slot, which keeps its scene colour.
    /// </summary>
    private void Start()
    {
        for (int i = 0; i < colors.Length; i++)
        {
            try
            {
                // change reads the slot from this field, so it must be set before each call; after
                // a full loop it is left at 5.
                _change = i+1;
                var tmp = PlayerPrefs.GetString(colors[i]).Split(';');
                color = new Color(float.Parse(tmp[0]), float.Parse(tmp[1]), float.Parse(tmp[2]), 1);
                change();
            }
            catch (System.Exception)
            {
            }
        }
    }

    public void change()
    {
        switch (_change)
        {
            case 1:
                PlayerPrefs.SetString("color-1", color.r + ";" + color.g + ";" + color.b);
                cam.backgroundColor = img[0].color = color;
                break;
            default:
                PlayerPrefs.SetString("color-" + _change, color.r + ";" + color.g + ";" + color.b);
                // Example: slot 3 writes mat[1] and img[2]; a slot of 0 or above 5 indexes outside
                // the arrays and throws.
                mat[_change - 2].color = img[_change - 1].color = color;
                break;
        }
    }
    /// <summary>
    /// Slot 1 resets to light blue, slots 2 to 4 to white and slot 5 to black; any other number
    /// resets all five.
    /// </summary>
    public void resetToDefault(int a)
    {
        switch (a)
        {
            case 1:
                // blue is held as a Color, so the stored components are floats from 0 to 1 (191
                // becomes about 0.749), the same form Start parses.
                PlayerPrefs.SetString("color-1", blue.r + ";" + blue.g + ";" + blue.b);
                cam.backgroundColor = img[0].color = blue;
                break;
            case 2:
                PlayerPrefs.SetString("color-2", white.r + ";" + white.g + ";" + white.b);
                mat[0].color = img[1].color = white;
                break;
            case 3:
                PlayerPrefs.SetString("color-3", white.r + ";" + white.g + ";" + white.b);
                mat[1].color = img[2].color = white;
                break;
            case 4:
                PlayerPrefs.SetString("color-4", white.r + ";" + white.g + ";" + white.b);
                mat[2].color = img[3].color = white;
                break;
            case 5:
                PlayerPrefs.SetString("color-5", black.r + ";" + black.g + ";" + black.b);
                mat[3].color = img[4].color = black;
                break;
            default:
                PlayerPrefs.SetString("color-1", blue.r + ";" + blue.g + ";" + blue.b);
                PlayerPrefs.SetString("color-2", white.r + ";" + white.g + ";" + white.b);
                PlayerPrefs.SetString("color-3", white.r + ";" + white.g + ";" + white.b);
                PlayerPrefs.SetString("color-4", white.r + ";" + white.g + ";" + white.b);
                PlayerPrefs.SetString("color-5", black.r + ";" + black.g + ";" + black.b);
                cam.backgroundColor = img[0].color = blue;
                mat[0].color = img[1].color = white;
                mat[1].color = img[2].color = white;
                mat[2].color = img[3].color = white;
                mat[3].color = img[4].color = black;
                break;
        }
    }
}
