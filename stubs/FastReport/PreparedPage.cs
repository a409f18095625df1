// Stand-in for the FastReport reporting library (not served by any registry): the template pages
// read from a .frx file and the laid-out pages that the preview paints, the printer prints and the
// PDF export writes. Layout: a text object's filled-in text is broken into lines at its own line
// breaks and at spaces so that each line fits the object's width; lines below the object's height
// are dropped (the first line is always kept). A picture is scaled into its frame keeping its
// proportions and centred there. Invisible objects and pictures without an image are left out.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace FastReport
{
    /// <summary>
    /// TemplatePage.Read turns one page element of an .frx report into text and picture components,
    /// taking paper size in millimetres (210 by 297 when missing) into 96-dpi pixels and skipping
    /// every other child element. PreparedPage.Layout then takes that template and a callback that
    /// supplies each text object's filled-in text, measuring wrapped lines on a throwaway 1×1
    /// bitmap so that no screen or printer is needed. The result is painted by Paint in that same
    /// pixel space, pictures first and texts after, so text lands on top of any picture beneath it.
    /// </summary>
    internal class TemplatePage
    {
        public SizeF Size { get; private set; }
        public List<ReportComponent> Components { get; } = new List<ReportComponent>();

        public static TemplatePage Read(XElement element)
        {
            var page = new TemplatePage
            {
                Size = new SizeF(MillimetresToPixels(Number(element, "PaperWidth", 210f)),
                                 MillimetresToPixels(Number(element, "PaperHeight", 297f)))
            };
            foreach (var child in element.Elements())
            {
                ReportComponent component;
                if (child.Name.LocalName == "TextObject")
                {
                    var text = new TextObject { Text = (string)child.Attribute("Text") ?? "" };
                    ReadFont(text, (string)child.Attribute("Font"));
                    component = text;
                }
                else if (child.Name.LocalName == "PictureObject")
                    component = new PictureObject();
                else
                    continue;
                component.Name = (string)child.Attribute("Name");
                component.Left = Number(child, "Left", 0f);
                component.Top = Number(child, "Top", 0f);
                component.Width = Number(child, "Width", 0f);
                component.Height = Number(child, "Height", 0f);
                component.Visible = (bool?)child.Attribute("Visible") ?? true;
                page.Components.Add(component);
            }
            return page;
        }

        // "Arial, 10pt" or "Arial, 14pt, style=Bold".
        private static void ReadFont(TextObject text, string font)
        {
            if (string.IsNullOrEmpty(font))
                return;
            var parts = font.Split(',').Select(part => part.Trim()).ToArray();
            text.FontFamily = parts[0];
            if (parts.Length > 1)
                text.FontSize = float.Parse(parts[1].Replace("pt", ""), CultureInfo.InvariantCulture);
            text.FontBold = parts.Skip(2).Any(part => part.Contains("Bold"));
        }

        private static float Number(XElement element, string name, float fallback)
        {
            var value = (string)element.Attribute(name);
            return value == null ? fallback : float.Parse(value, CultureInfo.InvariantCulture);
        }

        private static float MillimetresToPixels(float millimetres) => millimetres * 96f / 25.4f;
    }

    internal class PreparedText
    {
        public RectangleF Bounds { get; set; }
        public string FontFamily { get; set; }
        public float FontSize { get; set; }
        public bool Bold { get; set; }
        public float LineHeight { get; set; }
        public List<string> Lines { get; set; }

        // Size in pixels at 96 dpi, the unit of the page coordinates.
        public Font CreateFont() => new Font(FontFamily, FontSize * 96f / 72f, Bold ? FontStyle.Bold : FontStyle.Regular, GraphicsUnit.Pixel);
    }

    internal class PreparedPicture
    {
        public RectangleF Bounds { get; set; }
        public Image Image { get; set; }
    }

    internal class PreparedPage
    {
        public SizeF Size { get; private set; }
        public List<PreparedText> Texts { get; } = new List<PreparedText>();
        public List<PreparedPicture> Pictures { get; } = new List<PreparedPicture>();

        public static PreparedPage Layout(TemplatePage template, Func<TextObject, string> fill)
        {
            var page = new PreparedPage { Size = template.Size };
            using (var bitmap = new Bitmap(1, 1))
            using (var graphics = Graphics.FromImage(bitmap))
            {
                graphics.PageUnit = GraphicsUnit.Pixel;
                foreach (var component in template.Components.Where(component => component.Visible))
                {
                    var frame = new RectangleF(component.Left, component.Top, component.Width, component.Height);
                    if (component is TextObject textObject)
                    {
                        var text = new PreparedText
                        {
                            Bounds = frame,
                            FontFamily = textObject.FontFamily,
                            FontSize = textObject.FontSize,
                            Bold = textObject.FontBold
                        };
                        using (var font = text.CreateFont())
                        {
                            text.LineHeight = font.GetHeight(96f);
                            var lines = Wrap(graphics, font, fill(textObject), frame.Width);
                            var fitting = Math.Max(1, (int)(frame.Height / text.LineHeight));
                            text.Lines = lines.Take(fitting).ToList();
                        }
                        page.Texts.Add(text);
                    }
                    else if (component is PictureObject picture && picture.Image != null)
                    {
                        var image = picture.Image;
                        var scale = Math.Min(frame.Width / image.Width, frame.Height / image.Height);
                        var size = new SizeF(image.Width * scale, image.Height * scale);
                        page.Pictures.Add(new PreparedPicture
                        {
                            Image = image,
                            Bounds = new RectangleF(frame.X + (frame.Width - size.Width) / 2, frame.Y + (frame.Height - size.Height) / 2, size.Width, size.Height)
                        });
                    }
                }
            }
            return page;
        }

        private static List<string> Wrap(Graphics graphics, Font font, string text, float width)
        {
            var lines = new List<string>();
            foreach (var paragraph in text.Replace("\r\n", "\n").Split('\n'))
            {
                var line = "";
                foreach (var word in paragraph.Split(' '))
                {
                    var candidate = line.Length == 0 ? word : line + " " + word;
                    if (line.Length > 0 && graphics.MeasureString(candidate, font, PointF.Empty, StringFormat.GenericTypographic).Width > width)
                    {
                        lines.Add(line);
                        line = word;
                    }
                    else
                        line = candidate;
                }
                lines.Add(line);
            }
            return lines;
        }

        /// <summary>Paints the page in pixel coordinates (96 dpi) from the graphics' origin.</summary>
        public void Paint(Graphics graphics)
        {
            foreach (var picture in Pictures)
                graphics.DrawImage(picture.Image, picture.Bounds);
            foreach (var text in Texts)
            {
                using (var font = text.CreateFont())
                {
                    for (var i = 0; i < text.Lines.Count; i++)
                        graphics.DrawString(text.Lines[i], font, Brushes.Black, text.Bounds.X, text.Bounds.Y + i * text.LineHeight, StringFormat.GenericTypographic);
                }
            }
        }
    }
}
