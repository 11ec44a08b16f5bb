/*
 * Writes a texture as PNG to the app's persistent data folder, named Shapes_ plus the given date
 * string; the write completes before the coroutine's first yield.
 */
using System.Collections;
using System.IO;
using UnityEngine;

public class QRCodeSave
{
    public IEnumerator saveIt(Texture2D qr, string date)
    {
        var savePath = Application.persistentDataPath + "/" + "Shapes_" + date + ".png";
        var bytes = qr.EncodeToPNG();
        File.WriteAllBytes(savePath, bytes);

        yield return null;
    }
}
