// Stand-in for the Nevron Chart for .NET graphics core (Nevron.GraphicsCore; not served by any
// registry): lengths, margins, ranges, fill/stroke/text styles and the image formats the chart
// control exports to, written from the calls made in this tree.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Drawing.Imaging;

namespace Nevron.GraphicsCore
{
    public enum NGraphicsUnit { Point }

    public struct NLength
    {
        public NLength(float value) : this(value, NGraphicsUnit.Point) { }
        public NLength(float value, NGraphicsUnit unit) { Value = value; Unit = unit; }
        public float Value { get; }
        internal NGraphicsUnit Unit { get; }
        internal float ToPixels(float dpi) => Value * dpi / 72f;
    }

    public struct NMarginsL
    {
        public NMarginsL(float left, float top, float right, float bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
        internal float Left { get; }
        internal float Top { get; }
        internal float Right { get; }
        internal float Bottom { get; }
    }

    public struct NRange1DD
    {
        public NRange1DD(double begin, double end) { Begin = begin; End = end; }
        public double Begin { get; }
        public double End { get; }
    }

    public struct NSize
    {
        public NSize(int width, int height) { Width = width; Height = height; }
        internal int Width { get; }
        internal int Height { get; }
    }

    public struct NResolution
    {
        public NResolution(float dpiX, float dpiY) { DpiX = dpiX; DpiY = dpiY; }
        internal float DpiX { get; }
        public float DpiY { get; }

        public static NResolution ScreenResolution
        {
            get
            {
                try
                {
                    using (var g = Graphics.FromHwnd(IntPtr.Zero))
                        return new NResolution(g.DpiX, g.DpiY);
                }
                catch (Exception)
                {
                    return new NResolution(96, 96);
                }
            }
        }
    }

    public enum BoundsMode { Fit, Stretch }

    /// <summary>A line pattern is a 16-bit on/off mask; Custom takes the mask from CustomPattern.</summary>
    public enum LinePattern { Custom = 0, Dash = 0xFF00, Dot = 0xCCCC }

    // Only set by casts from saved numbers; the stand-in draws in two dimensions and keeps them as set.
    public enum PredefinedProjection { }
    public enum PredefinedLightModel { }

    public abstract class NFillStyle
    {
        internal abstract Brush CreateBrush();
    }

    public class NColorFillStyle : NFillStyle
    {
        public NColorFillStyle(Color color) { Color = color; }
        internal Color Color { get; }
        internal override Brush CreateBrush() => new SolidBrush(Color);
    }

    public class NStrokeStyle
    {
        /// <summary>Backing field of Pattern; the whole mask (all bits set) draws a solid line.</summary>
        public LinePattern m_Pattern = (LinePattern)0xFFFF;

        public NStrokeStyle() { }
        internal NStrokeStyle(Color color) { Color = color; }
        public Color Color { get; set; } = Color.Black;
        public NLength Width { get; set; } = new NLength(0.75f);
        public LinePattern Pattern { get => m_Pattern; set => m_Pattern = value; }
        public int CustomPattern { get; set; }

        internal int Mask => (m_Pattern == LinePattern.Custom ? CustomPattern : (int)m_Pattern) & 0xFFFF;

        /// <summary>A pen for the stroke, or null when the mask leaves nothing to draw.</summary>
        internal Pen CreatePen(float dpi)
        {
            int mask = Mask;
            if (mask == 0)
                return null;
            var pen = new Pen(Color, Math.Max(1f, Width.ToPixels(dpi)));
            if (mask != 0xFFFF)
            {
                // Runs of equal bits, highest bit first, become the dash and gap lengths.
                var runs = new List<float>();
                bool on = true;
                int length = 0;
                for (int bit = 15; bit >= 0; bit--)
                {
                    bool set = (mask >> bit & 1) == 1;
                    if (set != on) { runs.Add(length); on = set; length = 0; }
                    length++;
                }
                runs.Add(length);
                if (runs.Count % 2 == 1) runs.Add(0);
                pen.DashPattern = runs.Select(r => Math.Max(r, 0.01f)).ToArray();
            }
            return pen;
        }
    }

    public class NFontStyle
    {
        internal NFontStyle() { }
        public NFontStyle(Font font) { Name = font.Name; EmSize = new NLength(font.SizeInPoints); Style = font.Style; }
        public string Name { get; set; } = "Arial";
        public NLength EmSize { get; set; } = new NLength(9);
        public FontStyle Style { get; set; } = FontStyle.Regular;

        /// <summary>A font sized for drawing at the given resolution in world units (pixels, or hundredths of an inch when printing).</summary>
        internal Font CreateFont(float dpi)
        {
            float size = Math.Max(1f, EmSize.ToPixels(dpi));
            try { return new Font(Name, size, Style, GraphicsUnit.World); }
            catch (ArgumentException) { return new Font(FontFamily.GenericSansSerif, size, Style, GraphicsUnit.World); }
        }
    }

    public class NBackplaneStyle
    {
        public bool Visible { get; set; }
    }

    public class NTextStyle
    {
        public NTextStyle() { }
        public NTextStyle(Font font) { FontStyle = new NFontStyle(font); }
        public NFontStyle FontStyle { get; set; } = new NFontStyle();
        public NBackplaneStyle BackplaneStyle { get; set; } = new NBackplaneStyle();
    }

    public interface INImageFormat { }

    public abstract class NImageFormat : INImageFormat
    {
        internal abstract ImageFormat ImageFormat { get; }
        internal virtual void Save(Bitmap bitmap, string fileName) => bitmap.Save(fileName, ImageFormat);
    }

    public class NPngImageFormat : NImageFormat { internal override ImageFormat ImageFormat => ImageFormat.Png; }
    public class NBitmapImageFormat : NImageFormat { internal override ImageFormat ImageFormat => ImageFormat.Bmp; }
    public class NGifImageFormat : NImageFormat { internal override ImageFormat ImageFormat => ImageFormat.Gif; }
    public class NTiffImageFormat : NImageFormat { internal override ImageFormat ImageFormat => ImageFormat.Tiff; }

    /// <summary>No metafile writer is at hand; the picture is saved as PNG data.</summary>
    public class NEmfImageFormat : NImageFormat { internal override ImageFormat ImageFormat => ImageFormat.Png; }

    /// <summary>No PDF writer is at hand; the picture is saved as PNG data.</summary>
    public class NPdfImageFormat : NImageFormat
    {
        public bool CompressContentStream { get; set; }
        internal override ImageFormat ImageFormat => ImageFormat.Png;
    }

    public class NJpegImageFormat : NImageFormat
    {
        public int Quality { get; set; } = 75;
        internal override ImageFormat ImageFormat => ImageFormat.Jpeg;

        internal override void Save(Bitmap bitmap, string fileName)
        {
            var codec = Array.Find(ImageCodecInfo.GetImageEncoders(), c => c.FormatID == ImageFormat.Jpeg.Guid);
            if (codec == null) { base.Save(bitmap, fileName); return; }
            using (var parameters = new EncoderParameters(1))
            {
                parameters.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (long)Quality);
                bitmap.Save(fileName, codec, parameters);
            }
        }
    }
}
