/*
 * Stores the given colour mode under the same PlayerPrefs key that colorMode reads at start.
 */
using UnityEngine;

public class save : MonoBehaviour
{
    public void setColorMode(int i)
    {
        PlayerPrefs.SetInt("color_mode", i);
    }
}
