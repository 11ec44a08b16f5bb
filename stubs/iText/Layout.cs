// Replacement for iText 7 (not served here): only the types and members that pdfMaker calls. The
// real work is handed to PDFsharp 6.2.4: Document.Close lays the table out on A4 pages (a row
// goes onto a new page when the page is full) and writes a real PDF with the TrueType font that
// CreateFont was given and the PNG pictures that ImageDataFactory was given.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using iText.IO.Image;
using iText.Kernel.Font;
using iText.Kernel.Geom;
using iText.Kernel.Pdf;
using iText.Layout.Borders;
using iText.Layout.Element;
using PdfSharp.Drawing;
using PdfSharp.Fonts;

namespace iText.IO.Image
{
    /// <summary>
    /// Imitates the iText layout types that pdfMaker calls: the element types only store what they
    /// are given, and all layout and writing happen in Document.Close.
    /// </summary>
    public class ImageData
    {
        internal byte[] bytes;
    }

    public static class ImageDataFactory
    {
        public static ImageData Create(byte[] bytes) => new ImageData { bytes = bytes };
    }
}

namespace iText.Kernel.Geom
{
    public class PageSize
    {
        public static readonly PageSize A4 = new PageSize(595.28f, 841.89f);
        internal readonly float width, height;
        public PageSize(float width, float height) { this.width = width; this.height = height; }
    }
}

namespace iText.Kernel.Font
{
    public class PdfFont
    {
        internal string family;
    }

    public static class PdfFontFactory
    {
        /// <summary>Registers the TrueType file at path with PDFsharp; the text is embedded as Unicode.</summary>
        public static PdfFont CreateFont(string path, string encoding, bool embedded)
        {
            // The encoding and embedded arguments are ignored here, whereas iText uses them to
            // choose the font's encoding and whether it is embedded.
            if (!File.Exists(path)) throw new IOException(path + " not found as file or resource.");
            lock (FileFontResolver.files)
            {
                FileFontResolver.files[path] = path;
                GlobalFontSettings.FontResolver ??= new FileFontResolver();
            }
            return new PdfFont { family = path };
        }

        class FileFontResolver : IFontResolver
        {
            internal static readonly Dictionary<string, string> files = new Dictionary<string, string>();
            public FontResolverInfo ResolveTypeface(string familyName, bool bold, bool italic) => new FontResolverInfo(familyName);
            public byte[] GetFont(string faceName) => File.ReadAllBytes(files[faceName]);
        }
    }
}

namespace iText.Kernel.Pdf
{
    public enum PdfVersion { PDF_1_7, PDF_2_0 }

    public class WriterProperties
    {
        internal PdfVersion version = PdfVersion.PDF_1_7;
        public WriterProperties SetPdfVersion(PdfVersion version) { this.version = version; return this; }
    }

    public class PdfWriter
    {
        internal readonly string path;
        internal readonly WriterProperties properties;
        public PdfWriter(string filename, WriterProperties properties) { path = filename; this.properties = properties; }
        public void Close() { }
    }

    public class PdfDocument
    {
        internal readonly PdfWriter writer;
        internal PageSize pageSize = PageSize.A4;
        public PdfDocument(PdfWriter writer) { this.writer = writer; }
        public void SetDefaultPageSize(PageSize pageSize) => this.pageSize = pageSize;
        /// <summary>
        /// Closing does nothing in this stub, whereas iText's PdfDocument.Close finishes and writes
        /// the file; here only Document.Close writes it.
        /// </summary>
        public void Close() { }
    }
}

namespace iText.Layout.Borders
{
    public class Border
    {
        public static readonly Border NO_BORDER = null;
    }
}

namespace iText.Layout.Element
{
    public interface IElement { }

    public class Paragraph : IElement
    {
        internal readonly string text;
        public Paragraph(string text) { this.text = text; }
    }

    public class Image : IElement
    {
        internal readonly ImageData data;
        internal float width, height;
        public Image(ImageData data)
        {
            this.data = data;
            using var probe = XImage.FromStream(new MemoryStream(data.bytes));
            width = probe.PixelWidth;
            height = probe.PixelHeight;
        }

        public Image ScaleToFit(float fitWidth, float fitHeight)
        {
            var scale = Math.Min(fitWidth / width, fitHeight / height);
            width *= scale;
            height *= scale;
            return this;
        }
    }

    public class Cell
    {
        internal readonly int rowspan, colspan;
        internal readonly List<IElement> content = new List<IElement>();
        internal Border border;
        public Cell(int rowspan, int colspan) { this.rowspan = rowspan; this.colspan = colspan; }
        public Cell SetBorder(Border border) { this.border = border; return this; }
        public Cell Add(IElement element) { content.Add(element); return this; }
    }

    public class Table : IElement
    {
        internal readonly int columns;
        internal readonly List<Cell> cells = new List<Cell>();
        public Table(int numColumns) { columns = numColumns; }
        public Table AddCell(Cell cell) { cells.Add(cell); return this; }
    }
}

namespace iText.Layout
{
    public class Document
    {
        const double margin = 36, padding = 2, fontSize = 12, leading = fontSize * 1.2;
        readonly PdfDocument pdf;
        readonly List<Table> tables = new List<Table>();
        PdfFont font;

        public Document(PdfDocument pdf) { this.pdf = pdf; }
        public void SetFont(PdfFont font) => this.font = font;
        public Document Add(Table table) { tables.Add(table); return this; }

        /// <summary>Lays out and writes the file.</summary>
        public void Close()
        {
            using var doc = new PdfSharp.Pdf.PdfDocument();
            doc.Version = pdf.writer.properties.version == PdfVersion.PDF_2_0 ? 20 : 17;
            var xfont = new XFont(font.family, fontSize, XFontStyleEx.Regular, new XPdfFontOptions(PdfSharp.Pdf.PdfFontEncoding.Unicode));
            var size = pdf.pageSize;
            XGraphics gfx = null;
            double y = 0;
            void NewPage()
            {
                gfx?.Dispose();
                var page = doc.AddPage();
                page.Width = XUnit.FromPoint(size.width);
                page.Height = XUnit.FromPoint(size.height);
                gfx = XGraphics.FromPdfPage(page);
                y = margin;
            }
            NewPage();
            foreach (var table in tables)
            {
                double columnWidth = (size.width - 2 * margin) / table.columns;
                foreach (var row in Rows(table))
                {
                    var laid = row.Select(c => (c.cell, c.column, lines: Lines(gfx, xfont, c.cell, columnWidth * c.cell.colspan - 2 * padding))).ToList();
                    double height = laid.Max(c => Height(c.lines)) + 2 * padding;
                    // A row that does not fit moves whole onto a new page, whereas iText can split
                    // a row's cells across pages.
                    if (y + height > size.height - margin && y > margin) NewPage();
                    foreach (var (cell, column, lines) in laid)
                    {
                        // Cell borders and rowspan are stored but never used here: no border is
                        // drawn and each cell takes one row, whereas iText draws a cell border
                        // unless NO_BORDER is set and lets a cell span rows.
                        double x = margin + column * columnWidth + padding, top = y + padding;
                        foreach (var line in lines)
                        {
                            if (line is Element.Image img)
                            {
                                using var picture = XImage.FromStream(new MemoryStream(img.data.bytes));
                                gfx.DrawImage(picture, x, top, img.width, img.height);
                                top += img.height;
                            }
                            else
                            {
                                gfx.DrawString((string)line, xfont, XBrushes.Black, new XRect(x, top, columnWidth, leading), XStringFormats.TopLeft);
                                top += leading;
                            }
                        }
                    }
                    y += height;
                }
            }
            gfx.Dispose();
            doc.Save(pdf.writer.path);
        }

        static double Height(List<object> lines) => lines.Sum(l => l is Element.Image i ? i.height : leading);

        /// <summary>Places cells left to right, a cell that does not fit in the row starting the next.</summary>
        static IEnumerable<List<(Cell cell, int column)>> Rows(Table table)
        {
            var row = new List<(Cell, int)>();
            int column = 0;
            foreach (var cell in table.cells)
            {
                if (column + cell.colspan > table.columns && row.Count > 0) { yield return row; row = new List<(Cell, int)>(); column = 0; }
                row.Add((cell, column));
                column += cell.colspan;
            }
            if (row.Count > 0) yield return row;
        }

        /// <summary>The cell's content as lines of text wrapped to the width, and pictures.</summary>
        static List<object> Lines(XGraphics gfx, XFont font, Cell cell, double width)
        {
            var lines = new List<object>();
            foreach (var element in cell.content)
            {
                if (element is Element.Image) { lines.Add(element); continue; }
                var line = "";
                foreach (var word in ((Paragraph)element).text.Split(' '))
                {
                    var longer = line == "" ? word : line + " " + word;
                    if (line != "" && gfx.MeasureString(longer, font).Width > width) { lines.Add(line); line = word; }
                    else line = longer;
                }
                lines.Add(line);
            }
            return lines;
        }
    }
}
