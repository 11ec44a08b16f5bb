/*
 * Writes a list of shapes to one A4 PDF in the app's persistent data folder using iText. makePDF
 * opens the writer and document, embeds a Roboto font from streaming assets, and has addLine
 * append three cells per shape to a two-column table kept in a field. That table is added to the
 * document after the loop. Each shape becomes a full-width heading with its number, translated
 * name and given values, followed by its image on the left and its numbered exercises on the
 * right.
 */
using System;
using System.Collections.Generic;
using iText.IO.Image;
using iText.Kernel.Font;
using iText.Kernel.Geom;
using iText.Kernel.Pdf;
using iText.Layout;
using iText.Layout.Borders;
using iText.Layout.Element;
using Paragraph = iText.Layout.Element.Paragraph;

public class pdfMaker
{
    private Cell paragraph, image, text;
    /// <summary>
    /// Maximum width and height, in points, for each shape image.
    /// </summary>
    private float fit = 163;
    /// <summary>
    /// The table is a field, so one pdfMaker instance accumulates rows across calls. saveController
    /// creates a new instance per file.
    /// </summary>
    private Table t = new Table(2);
    
    public void makePDF(List<Shape> shapes, int j = 1)
    { 
        // The timestamp plus j keeps files from one run distinct. For example, j of 3 gives a name
        // ending in -3.pdf.
        var date = DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss");
        WriterProperties wp = new WriterProperties();
        wp.SetPdfVersion(PdfVersion.PDF_2_0);
        PdfWriter Pdf = new PdfWriter(UnityEngine.Application.persistentDataPath + $"/Shapes_{date }-{j}.pdf", wp);
        try
        {
            PdfDocument doc = new PdfDocument(Pdf);
            doc.SetDefaultPageSize(PageSize.A4);
            Document pdfDoc = new Document(doc);
            // Identity-H encoding with embedding lets the font show characters from the translated
            // strings beyond a single-byte set.
            PdfFont font = PdfFontFactory.CreateFont(UnityEngine.Application.streamingAssetsPath + "/Roboto.ttf", "Identity-H", true);
            pdfDoc.SetFont(font);
            for (int i = 0; i < shapes.Count; i++)
            {
                UnityEngine.Debug.Log(i);
                addLine(pdfDoc, shapes[i], i);
            }
            // The whole table is added only after all rows are built.
            pdfDoc.Add(t);
            pdfDoc.Close();
            doc.Close();
        }
        finally
        {
            // The writer is closed even when building fails, and the exception still propagates to
            // the caller.
            Pdf.Close();
        }
    }

    private void addLine(Document document, Shape shape, int i)
    {
        var img = new iText.Layout.Element.Image(ImageDataFactory.Create(UnityEngine.ImageConversion.EncodeToPNG(shape.image)));
        img.ScaleToFit(fit, fit);
        paragraph = new Cell(1, 2).SetBorder(Border.NO_BORDER);
        paragraph.Add(new Paragraph(""));
        string data = "";
        // Without a selection, values are chosen by the shape's change flags. y falls back to x
        // when y is null, and the altitude is labelled v.
        if (shape.selectedGivenData == null)
        {
            if (shape.changeX != null && (bool) shape.changeX == true)
            {
                data += $"x = {shape.x}, ";
            }
            var y = shape.y != null ? $"{shape.y}" : $"{shape.x}";
            if (shape.changeY != null && (bool) shape.changeY == true)
            {
                data += "v = " + y + ", ";
            }
            if (shape.changeZ != null && (bool) shape.changeZ == true)
            {
                data += $"z = {shape.z}, ";
            }
            if (shape.changeSides != null && (bool) shape.changeSides == true)
            {
                data += $"s = {shape.sides}, ";
            }
        }
        else
        {
            // With a selection, only the listed data ids print, in list order. Ids such as
            // data_perimeter match no case and add nothing.
            foreach (var dataOption in shape.selectedGivenData)
            {
                switch (dataOption)
                {
                    case "data_altitude":
                        data += $"v = {shape.y}, ";
                        break;
                    case "data_x":
                        data += $"x = {shape.x}, ";
                        break;
                    case "data_z":
                        data += $"z = {shape.z}, ";
                        break;
                    case "data_sides":
                        data += $"s = {shape.sides}, ";
                        break;
                }
            }
        }
        // Trims the trailing comma and space, so "x = 2, v = 3, " becomes "x = 2, v = 3".
        paragraph.Add(new Paragraph(
            $"{i+1}. {ReadJson.readJson.currentLanguage["exercise"].Value}: {ReadJson.readJson.currentLanguage[shape.id].Value} {ReadJson.readJson.currentLanguage["data"].Value}: {(data.Length >= 2 ? data.Substring(0, data.Length - 2) : data)}"
        ));
        // The heading cell spans both columns, so each shape fills one heading row and one row of
        // image and exercise text.
        image = new Cell(1, 1).SetBorder(Border.NO_BORDER);
        text = new Cell(1, 1).SetBorder(Border.NO_BORDER);
        image.Add(img);
        
        
        t.AddCell(paragraph);
        t.AddCell(image);
        t.AddCell(text);
        // Exercises are numbered 1), 2) and so on, each ending with a full stop.
        if (shape.selectedExercises != null)
        {
            for (var j = 0; j < shape.selectedExercises.Count; j++)
            {
                text.Add(new Paragraph($"{j+1}) {shape.selectedExercises[j]}."));
            }
        }
    }
}
