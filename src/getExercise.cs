/*
 * Holds a public text reference and an exercise string for other scripts to read, with no
 * behaviour of its own.
 */
using TMPro;
using UnityEngine;

public class getExercise : MonoBehaviour
{
    public TMP_Text text;
    public string exercise;
}
