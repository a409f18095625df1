/*
 * Serializable style for one data series: colour packed into a single integer, translucency,
 * border and drop-line settings, point and marker shapes and sizes, and a font. The colour and
 * text-style properties convert between these stored fields and the drawing types used at run
 * time.
 */
using Nevron.GraphicsCore;
using ProtoBuf;
using System.Drawing;
using Color = System.Drawing.Color;
using FontStyle = System.Drawing.FontStyle;

namespace SyvoVik
{
    [ProtoContract]
    public class CSDataColours
    {
        private NTextStyle _textStyle;
        
        /// <summary>
        /// Fixed-size encoding stores all four bytes as four bytes whatever their value.
        /// </summary>
        [ProtoMember(5, DataFormat = DataFormat.FixedSize)]
        public uint ARGB { get; set; }

        [ProtoMember(15)]
        public int BorderThickness { get; set; }

        public Color Colour
        {
            // Unpacks alpha, red, green and blue from the high byte down, e.g. 0xFF0000FF gives A
            // 255, R 0, G 0, B 255.
            get =>Color.FromArgb((byte)(ARGB>>24), (byte)(ARGB>>16), (byte)(ARGB>>8), (byte)ARGB);
            // Packs the bytes in the same order, so reading Colour back returns the same
            // components.
            set => ARGB = (uint)value.A<<24 | (uint) value.R<<16 | (uint) value.G<<8 | (uint)value.B;
        }

        [ProtoMember(20)]
        public bool DropLines { get; set; }

        [ProtoMember(30)]
        public string FontName { get; set; }

        [ProtoMember(35)]
        public float FontSize { get; set; }
        
        [ProtoMember(25)]
        public FontStyle FontStyle { get; set; }

        [ProtoMember(60)]
        public int MarkerBorderSize { get; set; }

        [ProtoMember(50)]
        public int MarkerShape { get; set; }

        [ProtoMember(55)]
        public int MarkerSize { get; set; }

        [ProtoMember(47)]
        public int PointBorderSize { get; set; }

        [ProtoMember(40)]
        public int PointShape { get; set; }

        [ProtoMember(45)]
        public int PointSize { get; set; }

        public NTextStyle TextStyle
        {
            get
            {
                if (_textStyle == null)
                {
                    // Built only when a font name is stored and the size exceeds 8; otherwise null
                    // is returned.
                    if (FontName != null && FontSize > 8)
                    {
                        _textStyle = new NTextStyle();
                        _textStyle.FontStyle.Style = FontStyle;
                        _textStyle.FontStyle.Name = FontName;
                        _textStyle.FontStyle.EmSize = new NLength(FontSize);
                    }
                }
                return _textStyle;
            }
            set
            {
                // Null is ignored; a style's font is copied into the serialized fields.
                if (value != null)
                {
                    FontStyle = value.FontStyle.Style;
                    FontName = value.FontStyle.Name;
                    FontSize = value.FontStyle.EmSize.Value;
                    _textStyle = value;
                }
            }
        }

        [ProtoMember(10)]
        public int Translucency { get; set; }
    }
}
