/*
 * Pairs a QR code texture with an array of task strings, both held as private properties.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Exercise
{
    Texture2D qr { get; set; }
    string[] naloge { get; set; }
}
