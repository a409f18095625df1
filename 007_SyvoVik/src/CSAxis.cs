/*
 * Serializable settings for one chart axis: range values, zero-minimum and log flags, position,
 * label and the fonts for tick text and the axis label. The two text-style properties convert
 * between the stored font fields and a Nevron NTextStyle, building the style on first read and
 * copying a style's font back into the fields when one is assigned, so fonts survive
 * serialization.
 */
using System.Drawing;
using Nevron.GraphicsCore;
using ProtoBuf;

namespace SyvoVik
{
    [ProtoContract]
    public class CSAxis
    {
        /// <summary>
        /// Cache only, not serialized; rebuilt from the font fields when first read.
        /// </summary>
        private NTextStyle _textStyle;

        private NTextStyle _labelTextStyle;

        [ProtoMember(5)]
        public double AutoMax { get; set; }
        
        [ProtoMember(10)]
        public double AutoMin { get; set; }

        [ProtoMember(11)]
        public bool SetMinToZero { get; set; }

        [ProtoMember(25)]
        public bool AutoRange { get; set; }

        [ProtoMember(15)]
        public double CustomMax { get; set; }
        
        [ProtoMember(20)]
        public double CustomMin { get; set; }

        [ProtoMember(50)]
        public string FontName { get; set; }

        [ProtoMember(51)]
        public string LabelFontName { get; set; }

        [ProtoMember(55)]
        public float FontSize { get; set; }

        [ProtoMember(56)]
        public float LabelFontSize { get; set; }

        [ProtoMember(45)]
        public FontStyle FontStyle { get; set; }

        [ProtoMember(46)]
        public FontStyle LabelFontStyle { get; set; }

        [ProtoMember(40)]
        public string Label { get; set; }

        [ProtoMember(30)]
        public int Position { get; set; }
        
        [ProtoMember(60)]
        public bool DisplayBackground { get; set; }

        [ProtoMember(70)]
        public bool Log { get; set; }

        public CSAxis() { }

        public NTextStyle TextStyle
        {
            get
            {
                // Built once; later changes to FontName or FontSize do not rebuild a cached style.
                if (_textStyle == null)
                {
                    // Returns null when no font name is stored or the size is 8 or less, e.g.
                    // FontSize 8 gives null and 9 gives a style.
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
                // Assigning null is ignored, so the cached style and stored fields stay as they
                // were.
                if (value != null)
                {
                    // Copied into serialized fields so the chosen font is kept across a protobuf
                    // round trip.
                    FontStyle = value.FontStyle.Style;
                    FontName = value.FontStyle.Name;
                    FontSize = value.FontStyle.EmSize.Value;
                    _textStyle = value;
                }
            }
        }

        public NTextStyle LabelTextStyle
        {
            get
            {
                // Follows the same rules as TextStyle, using the label font fields.
                if (_labelTextStyle == null)
                {
                    if (LabelFontName != null && LabelFontSize > 8)
                    {
                        _labelTextStyle=new NTextStyle();
                        _labelTextStyle.FontStyle.Style = LabelFontStyle;
                        _labelTextStyle.FontStyle.Name = LabelFontName;
                        _labelTextStyle.FontStyle.EmSize = new NLength(LabelFontSize);
                    }
                }
                return _labelTextStyle;
            }
            set
            {
                if (value != null)
                {
                    LabelFontStyle = value.FontStyle.Style;
                    LabelFontName = value.FontStyle.Name;
                    LabelFontSize = value.FontStyle.EmSize.Value;
                    _labelTextStyle = value;
                }
            }
        }
    }
}
