// Stand-in for DW.RtfWriter (not served by any registry), written from its caller
// (SyvoVik.BlockadeStats.SrToRTF): builds a document of paragraphs with bold and coloured
// character ranges and renders it as a real RTF document ({\rtf1 ...}) with a font table, a colour
// table, the paper size and the margins. Margins are in points; a character range given to
// addCharFormat includes both its first and its last position.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace DW.RtfWriter
{
    public enum PaperSize
    {
        A4
    }

    public enum PaperOrientation
    {
        Portrait
    }

    public enum Lcid
    {
        English_United_States = 1033
    }

    public enum Direction
    {
        Top,
        Right,
        Left
    }

    public enum FontStyleFlag
    {
        Bold
    }

    // A colour given as six hex digits, e.g. "ff0000".
    public class Color
    {
        public Color(string hex)
        {
            int value = int.Parse(hex.TrimStart('#'), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            Red = (value >> 16) & 0xff;
            Green = (value >> 8) & 0xff;
            Blue = value & 0xff;
        }

        internal int Red { get; }
        internal int Green { get; }
        internal int Blue { get; }
    }

    // A colour entered in a document's colour table.
    public class ColorDescriptor
    {
        internal ColorDescriptor(int index)
        {
            Index = index;
        }

        internal int Index { get; }
    }

    public class Margins
    {
        private readonly Dictionary<Direction, float> _points = new Dictionary<Direction, float>
        {
            { Direction.Top, 72 }, { Direction.Right, 72 }, { Direction.Left, 72 }
        };

        public float this[Direction side]
        {
            get => _points[side];
            set => _points[side] = value;
        }
    }

    public class FontStyle
    {
        internal bool Bold { get; private set; }

        public void addStyle(FontStyleFlag flag)
        {
            if (flag == FontStyleFlag.Bold)
            {
                Bold = true;
            }
        }
    }

    public class RtfCharFormat
    {
        internal RtfCharFormat(int begin, int end)
        {
            Begin = begin;
            End = end;
        }

        internal int Begin { get; }
        internal int End { get; }

        public ColorDescriptor FgColor { get; set; }

        public FontStyle FontStyle { get; } = new FontStyle();
    }

    public class RtfParagraph
    {
        private readonly List<RtfCharFormat> _ranges = new List<RtfCharFormat>();
        private string _text = "";

        internal RtfParagraph()
        {
        }

        public RtfCharFormat DefaultCharFormat { get; } = new RtfCharFormat(0, int.MaxValue);

        public void setText(string text)
        {
            _text = text ?? "";
        }

        public RtfCharFormat addCharFormat(int begin, int end)
        {
            var format = new RtfCharFormat(begin, end);
            _ranges.Add(format);
            return format;
        }

        // Writes the paragraph as runs of characters that share boldness and colour.
        internal void Render(StringBuilder rtf, int language)
        {
            rtf.Append(@"\pard\plain\lang").Append(language).Append(' ');
            int start = 0;
            while (start < _text.Length)
            {
                (bool bold, int color) = FormatAt(start);
                int end = start + 1;
                while (end < _text.Length && FormatAt(end) == (bold, color))
                {
                    end++;
                }
                rtf.Append('{');
                if (bold)
                {
                    rtf.Append(@"\b");
                }
                if (color > 0)
                {
                    rtf.Append(@"\cf").Append(color);
                }
                rtf.Append(bold || color > 0 ? " " : "");
                Escape(rtf, _text.Substring(start, end - start));
                rtf.Append('}');
                start = end;
            }
            rtf.Append(@"\par").AppendLine();
        }

        private (bool, int) FormatAt(int position)
        {
            bool bold = DefaultCharFormat.FontStyle.Bold;
            int color = DefaultCharFormat.FgColor?.Index ?? 0;
            foreach (RtfCharFormat range in _ranges.Where(r => r.Begin <= position && position <= r.End))
            {
                bold |= range.FontStyle.Bold;
                color = range.FgColor?.Index ?? color;
            }
            return (bold, color);
        }

        private static void Escape(StringBuilder rtf, string text)
        {
            foreach (char c in text)
            {
                switch (c)
                {
                    case '\\': rtf.Append(@"\\"); break;
                    case '{': rtf.Append(@"\{"); break;
                    case '}': rtf.Append(@"\}"); break;
                    case '\n': rtf.Append(@"\line "); break;
                    case '\t': rtf.Append(@"\tab "); break;
                    case '\r': break;
                    default:
                        if (c > 127)
                        {
                            rtf.Append(@"\u").Append((short)c).Append('?');
                        }
                        else
                        {
                            rtf.Append(c);
                        }
                        break;
                }
            }
        }
    }

    public class RtfDocument
    {
        private readonly List<RtfParagraph> _paragraphs = new List<RtfParagraph>();
        private readonly List<Color> _colors = new List<Color>();
        private readonly int _language;

        // A4 portrait is the only paper the callers use: 210 x 297 mm in twips.
        public RtfDocument(PaperSize paperSize, PaperOrientation orientation, Lcid language)
        {
            _language = (int)language;
        }

        public Margins Margins { get; } = new Margins();

        public RtfParagraph addParagraph()
        {
            var paragraph = new RtfParagraph();
            _paragraphs.Add(paragraph);
            return paragraph;
        }

        public ColorDescriptor createColor(Color color)
        {
            int index = _colors.FindIndex(c => c.Red == color.Red && c.Green == color.Green && c.Blue == color.Blue);
            if (index < 0)
            {
                _colors.Add(color);
                index = _colors.Count - 1;
            }
            return new ColorDescriptor(index + 1);
        }

        public string render()
        {
            var rtf = new StringBuilder();
            rtf.Append(@"{\rtf1\ansi\ansicpg1252\deff0\deflang").Append(_language).AppendLine();
            rtf.AppendLine(@"{\fonttbl{\f0\fswiss Arial;}}");
            rtf.Append(@"{\colortbl ;");
            foreach (Color color in _colors)
            {
                rtf.Append(@"\red").Append(color.Red).Append(@"\green").Append(color.Green).Append(@"\blue").Append(color.Blue).Append(';');
            }
            rtf.AppendLine("}");
            rtf.Append(@"\paperw11906\paperh16838")
                .Append(@"\margl").Append(Twips(Margins[Direction.Left]))
                .Append(@"\margr").Append(Twips(Margins[Direction.Right]))
                .Append(@"\margt").Append(Twips(Margins[Direction.Top]))
                .AppendLine(@"\margb1440");
            foreach (RtfParagraph paragraph in _paragraphs)
            {
                paragraph.Render(rtf, _language);
            }
            rtf.Append('}');
            return rtf.ToString();
        }

        private static int Twips(float points)
        {
            return (int)Math.Round(points * 20);
        }
    }
}
