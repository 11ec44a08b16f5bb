/*
 * Renders text as a QR code joined with a logo band and returns the result as a texture. ZXing
 * encodes the text into a 612-pixel matrix. The inner 512 by 512 square is copied into the upper
 * rows of a colour array, the logo's pixels fill the first rows, and the array becomes a
 * Texture2D.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ZXing;
using ZXing.Common;
using ZXing.QrCode;
using ZXing.QrCode.Internal;

public class QRCodeGenerate
{
    Texture2D qr;

    int size = 512;
    int logoH = 153;
    int offset = 50;
    int qrBorder = 30;

    public Texture2D generateQR(string toEncode, Texture2D logo)
    {
        //Dictionary with image encoding data
        var encodingOptions = new Dictionary<ZXing.EncodeHintType, object>
        {
            { ZXing.EncodeHintType.ERROR_CORRECTION, ErrorCorrectionLevel.M }, { ZXing.EncodeHintType.CHARACTER_SET, "UTF-8" }
        };
        BitMatrix bmp;
        var LogoPixels = logo.GetPixels();
        // 635 = 512 + 153 - 30 rows of 512 pixels. Texture2D rows run from the bottom, so the logo
        // takes rows 0 to 152 and the code takes rows 123 to 634.
        var result_color = new Color[size * (size + logoH - qrBorder)];

        //Encode link  
        bmp = new MultiFormatWriter().encode(
        toEncode, BarcodeFormat.QR_CODE, size + offset * 2, size + offset * 2, encodingOptions);

        //Save pixel data to new array 
        int k = size * (logoH-qrBorder);
        for (int x = offset; x < size + offset; x++) {
           for (int y = offset; y < size + offset; y++) {
                // x picks the output row and y the column, each starting 50 pixels in, so the
                // matrix's outer margin is dropped.
                result_color[k++] = bmp[y, x] ? Color.black : Color.white;
            }
        }

        //Overlay logo onto qr code
        k = 0;
        for (int x = 0; x < logoH; x++)
        {
            for (int y = 0; y < size; y++)
            {
                // The logo is written last, so its top 30 rows replace the code's lowest 30. Its
                // first 512 × 153 pixels are taken as rows of 512, so the logo must be 512 wide
                // and at least 153 high.
                result_color[k] = LogoPixels[k++];
            }
        }

        qr = new Texture2D(size, size + logoH - qrBorder);
        qr.SetPixels(result_color);
        qr.Apply();
        console.Instance.startCountdown("QR code created", 1);
        return qr;
    }

    
}
