// Stand-in for the FastReport reporting library (not served by any registry): the PDF export.
// It writes a plain PDF 1.4 file by hand, one PDF page per laid-out report page (same size, 96 dpi
// pixels turned into points), text in the standard Helvetica / Helvetica-Bold fonts (WinAnsi
// encoding; characters outside Latin-1, such as "∞", are written as "?") at the text objects'
// positions, and pictures as JPEG (DCTDecode) images scaled into their frames. Author goes into the
// document information. OwnerPassword and the AllowModify / AllowAnnotate / AllowCopy permissions
// are accepted and NOT applied: the file is neither encrypted nor restricted.
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace FastReport.Export.Pdf
{
    public class PDFExport
    {
        private const float PointsPerPixel = 72f / 96f;
        // Distance from the top of a line to its baseline, in ems (Arial's ascent, as in the preview).
        private const float Ascent = 0.905f;

        public bool AllowModify { get; set; }
        public bool AllowAnnotate { get; set; }
        public bool AllowCopy { get; set; }
        public string Author { get; set; }
        public string OwnerPassword { get; set; }

        internal void Write(IList<PreparedPage> pages, string fileName)
        {
            // Objects 1 to 5 are fixed; each page adds its images, its content stream and itself.
            var objects = new List<byte[]>
            {
                null,
                null,
                Ascii("<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>"),
                Ascii("<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica-Bold /Encoding /WinAnsiEncoding >>"),
                Ascii(Author == null ? "<< >>" : "<< /Author " + Literal(Author) + " >>")
            };
            var kids = new List<int>();
            foreach (var page in pages)
            {
                var height = page.Size.Height * PointsPerPixel;
                var content = new StringBuilder();
                var images = new StringBuilder();
                foreach (var picture in page.Pictures)
                {
                    objects.Add(JpegImage(picture.Image));
                    var name = "/Im" + objects.Count;
                    images.Append(name + " " + objects.Count + " 0 R ");
                    var box = picture.Bounds;
                    content.Append("q " + N(box.Width * PointsPerPixel) + " 0 0 " + N(box.Height * PointsPerPixel) + " " +
                                   N(box.X * PointsPerPixel) + " " + N(height - box.Bottom * PointsPerPixel) + " cm " + name + " Do Q\n");
                }
                foreach (var text in page.Texts)
                {
                    for (var i = 0; i < text.Lines.Count; i++)
                    {
                        var top = (text.Bounds.Y + i * text.LineHeight) * PointsPerPixel;
                        content.Append("BT " + (text.Bold ? "/F2 " : "/F1 ") + N(text.FontSize) + " Tf " + N(text.Bounds.X * PointsPerPixel) + " " +
                                       N(height - top - Ascent * text.FontSize) + " Td " + Literal(text.Lines[i]) + " Tj ET\n");
                    }
                }
                objects.Add(Stream("", Encoding.ASCII.GetBytes(content.ToString())));
                var contentNumber = objects.Count;
                objects.Add(Ascii("<< /Type /Page /Parent 2 0 R /MediaBox [0 0 " + N(page.Size.Width * PointsPerPixel) + " " + N(height) + "]" +
                                  " /Resources << /Font << /F1 3 0 R /F2 4 0 R >> /XObject << " + images + ">> >> /Contents " + contentNumber + " 0 R >>"));
                kids.Add(objects.Count);
            }
            objects[0] = Ascii("<< /Type /Catalog /Pages 2 0 R >>");
            objects[1] = Ascii("<< /Type /Pages /Kids [" + string.Join(" ", kids.Select(kid => kid + " 0 R")) + "] /Count " + kids.Count + " >>");

            using (var file = File.Create(fileName))
            {
                var offsets = new List<long>();
                Put(file, "%PDF-1.4\n");
                for (var i = 0; i < objects.Count; i++)
                {
                    offsets.Add(file.Position);
                    Put(file, (i + 1) + " 0 obj\n");
                    file.Write(objects[i], 0, objects[i].Length);
                    Put(file, "\nendobj\n");
                }
                var xref = file.Position;
                Put(file, "xref\n0 " + (objects.Count + 1) + "\n0000000000 65535 f \n");
                foreach (var offset in offsets)
                    Put(file, offset.ToString("D10") + " 00000 n \n");
                Put(file, "trailer\n<< /Size " + (objects.Count + 1) + " /Root 1 0 R /Info 5 0 R >>\nstartxref\n" + xref + "\n%%EOF\n");
            }
        }

        // The image is flattened onto white first: JPEG has no transparency.
        private static byte[] JpegImage(Image image)
        {
            using (var flat = new Bitmap(image.Width, image.Height, PixelFormat.Format24bppRgb))
            using (var jpeg = new MemoryStream())
            {
                using (var graphics = Graphics.FromImage(flat))
                {
                    graphics.Clear(Color.White);
                    graphics.DrawImage(image, 0, 0, image.Width, image.Height);
                }
                flat.Save(jpeg, ImageFormat.Jpeg);
                return Stream("/Type /XObject /Subtype /Image /Width " + image.Width + " /Height " + image.Height +
                              " /ColorSpace /DeviceRGB /BitsPerComponent 8 /Filter /DCTDecode ", jpeg.ToArray());
            }
        }

        private static byte[] Stream(string entries, byte[] data)
        {
            var result = new MemoryStream();
            Put(result, "<< " + entries + "/Length " + data.Length + " >>\nstream\n");
            result.Write(data, 0, data.Length);
            Put(result, "\nendstream");
            return result.ToArray();
        }

        // A PDF string literal in WinAnsi: Latin-1 letters as octal escapes, others as "?".
        private static string Literal(string text)
        {
            var literal = new StringBuilder("(");
            foreach (var c in text)
            {
                if (c == '(' || c == ')' || c == '\\')
                    literal.Append('\\').Append(c);
                else if (c >= ' ' && c < 127)
                    literal.Append(c);
                else if (c >= 160 && c <= 255)
                    literal.Append('\\').Append(System.Convert.ToString(c, 8));
                else
                    literal.Append(c < ' ' ? ' ' : '?');
            }
            return literal.Append(')').ToString();
        }

        private static string N(float value) => value.ToString("0.##", CultureInfo.InvariantCulture);

        private static byte[] Ascii(string text) => Encoding.ASCII.GetBytes(text);

        private static void Put(Stream stream, string text)
        {
            var bytes = Encoding.ASCII.GetBytes(text);
            stream.Write(bytes, 0, bytes.Length);
        }
    }
}
