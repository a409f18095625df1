// Stand-in for the Nevron Chart for .NET rendering (not served by any registry): plain two-dimensional
// layout, painting and hit testing of a chart document's panels, charts, series, axes and legends.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using Nevron.GraphicsCore;

namespace Nevron.Chart
{
    /// <summary>
    /// Computes axis ranges, lays out and paints a chart document's docked panels with GDI+, and
    /// maps a screen point back to a legend item, data point or axis. Paint first runs Layout,
    /// which stores a Bounds on every panel, a PlotArea on each chart and a Bounds on each shown
    /// legend item; HitTest later reads those stored rectangles, so it reflects the most recent
    /// layout. Layout measures tick labels from each axis's RulerRange and Step, so CalculateScales
    /// has to fill them in before painting, because neither Layout nor Paint calls it. Only the
    /// primary X and Y axes are handled, and everything is drawn flat in two dimensions.
    /// </summary>
    internal static class ChartPainter
    {
        private const int TickCount = 6;

        #region Scales

        /// <summary>
        /// Only the primary X and Y axes get a range here. Nevron charts can also carry secondary
        /// and other standard axes, and this stub leaves those unscaled.
        /// </summary>
        internal static void CalculateScales(NChart chart)
        {
            CalculateScale(chart, chart.Axis(StandardAxis.PrimaryX), true);
            CalculateScale(chart, chart.Axis(StandardAxis.PrimaryY), false);
        }

        /// <summary>
        /// The range comes from the visible series' data (rounded out to whole ticks when the scale
        /// asks for it); a range view then fixes its begin and/or end.
        /// </summary>
        private static void CalculateScale(NChart chart, NAxis axis, bool horizontal)
        {
            double min = double.PositiveInfinity, max = double.NegativeInfinity;
            bool log = axis.Scale.Log = axis.ScaleConfigurator is NLogarithmicScaleConfigurator;
            void Take(double v)
            {
                if (!IsFinite(v) || log && v <= 0) return;
                min = Math.Min(min, v);
                max = Math.Max(max, v);
            }

            foreach (var series in chart.Series.Where(s => s.Visible))
            {
                if (series is NGridSurfaceSeries surface)
                {
                    if (surface.Data.GridSizeX > 0 && surface.Data.GridSizeZ > 0)
                    {
                        Take(horizontal ? surface.CellX(0) : surface.CellZ(0));
                        Take(horizontal ? surface.CellX(surface.Data.GridSizeX) : surface.CellZ(surface.Data.GridSizeZ));
                    }
                    continue;
                }
                for (int i = 0; i < series.Count; i++)
                    Take(horizontal ? series.X(i) : series.Values[i]);
                if (!horizontal && series is NAreaSeries && series.Count > 0)
                    Take(0);
            }

            var config = axis.ScaleConfigurator as NStandardScaleConfigurator;
            if (log)
            {
                // Whole decades around the data, unless a range view fixes an end.
                min = double.IsInfinity(min) ? 1 : Math.Pow(10, Math.Floor(Math.Log10(min)));
                max = double.IsInfinity(max) ? 10 : Math.Pow(10, Math.Ceiling(Math.Log10(max)));
                if (axis.View is NRangeAxisView logView)
                {
                    if (logView.FixBegin && logView.Range.Begin > 0) min = logView.Range.Begin;
                    if (logView.FixEnd && logView.Range.End > 0) max = logView.Range.End;
                }
                if (max <= min) max = min * 10;
                axis.Scale.RulerRange = new NRange1DD(min, max);
                return;
            }
            if (config?.UseOrigin == true)
                Take(0);
            if (double.IsInfinity(min)) { min = 0; max = 1; }
            if (max - min <= Math.Abs(max) * 1e-12)
            {
                double d = min == 0 ? 1 : Math.Abs(min) * 0.1;
                min -= d;
                max += d;
            }

            double step = NiceStep((max - min) / TickCount);
            if (config == null || config.RoundToTickMin) min = Math.Floor(min / step + 1e-9) * step;
            if (config == null || config.RoundToTickMax) max = Math.Ceiling(max / step - 1e-9) * step;

            if (axis.View is NRangeAxisView view)
            {
                if (view.FixBegin && IsFinite(view.Range.Begin)) min = view.Range.Begin;
                if (view.FixEnd && IsFinite(view.Range.End)) max = view.Range.End;
                if (max <= min) max = min + step;
            }

            axis.Scale.RulerRange = new NRange1DD(min, max);
            axis.Scale.Step = NiceStep((max - min) / TickCount);
        }

        private static bool IsFinite(double v) => !double.IsNaN(v) && !double.IsInfinity(v);

        private static double NiceStep(double raw)
        {
            if (raw <= 0 || double.IsNaN(raw) || double.IsInfinity(raw)) return 1;
            double magnitude = Math.Pow(10, Math.Floor(Math.Log10(raw)));
            double f = raw / magnitude;
            return (f < 1.5 ? 1 : f < 3 ? 2 : f < 7 ? 5 : 10) * magnitude;
        }

        private static IEnumerable<double> Ticks(NAxisScale scale)
        {
            var range = scale.RulerRange;
            if (scale.Log)
            {
                for (double v = Math.Pow(10, Math.Ceiling(Math.Log10(range.Begin) - 1e-9)); v <= range.End * (1 + 1e-9); v *= 10)
                    yield return v;
                yield break;
            }
            double step = scale.Step;
            for (double k = Math.Ceiling(range.Begin / step - 1e-9); k * step <= range.End + step * 1e-9; k++)
                yield return Math.Abs(k) < 1e-9 ? 0 : k * step;
        }

        private static string TickLabel(NAxis axis, double value)
        {
            var formatter = (axis.ScaleConfigurator as NNumericScaleConfigurator)?.LabelValueFormatter;
            return formatter != null ? formatter.FormatValue(value) : value.ToString("G6");
        }

        #endregion

        #region Layout

        /// <summary>
        /// Docked panels take strips off the edges in their order; the panels that fill share what is
        /// left. Charts then place their plot area, legends their items.
        /// </summary>
        internal static void Layout(NChartDocument document, Graphics g, RectangleF bounds, float dpi)
        {
            float px = dpi / 96f;
            var rest = RectangleF.Inflate(bounds, -4 * px, -4 * px);
            var fills = new List<NDockPanel>();

            foreach (var panel in document.Panels)
            {
                panel.Bounds = RectangleF.Empty;
                if (!panel.Visible)
                    continue;
                if (panel is NLegend legend)
                    legend.ShownItems = LegendItems(document, legend);

                SizeF size = panel.Dock == DockStyle.Fill || panel.Dock == DockStyle.None
                    ? SizeF.Empty : PreferredSize(panel, g, rest.Size, px);
                switch (panel.Dock)
                {
                    case DockStyle.Top:
                        panel.Bounds = new RectangleF(rest.X, rest.Y, rest.Width, Math.Min(size.Height, rest.Height));
                        rest = RectangleF.FromLTRB(rest.X, panel.Bounds.Bottom, rest.Right, rest.Bottom);
                        break;
                    case DockStyle.Bottom:
                        panel.Bounds = RectangleF.FromLTRB(rest.X, Math.Max(rest.Y, rest.Bottom - size.Height), rest.Right, rest.Bottom);
                        rest = RectangleF.FromLTRB(rest.X, rest.Y, rest.Right, panel.Bounds.Top);
                        break;
                    case DockStyle.Left:
                        panel.Bounds = new RectangleF(rest.X, rest.Y, Math.Min(size.Width, rest.Width), rest.Height);
                        rest = RectangleF.FromLTRB(panel.Bounds.Right, rest.Y, rest.Right, rest.Bottom);
                        break;
                    case DockStyle.Right:
                        panel.Bounds = RectangleF.FromLTRB(Math.Max(rest.X, rest.Right - size.Width), rest.Y, rest.Right, rest.Bottom);
                        rest = RectangleF.FromLTRB(rest.X, rest.Y, panel.Bounds.Left, rest.Bottom);
                        break;
                    default:
                        fills.Add(panel);
                        break;
                }
            }

            for (int i = 0; i < fills.Count; i++)
                fills[i].Bounds = new RectangleF(rest.X, rest.Y + i * rest.Height / fills.Count, rest.Width, rest.Height / fills.Count);

            foreach (var panel in document.Panels.Where(p => p.Visible))
            {
                if (panel is NChart chart)
                    LayoutChart(chart, g, px);
                else if (panel is NLegend legend)
                    LayoutLegend(legend, g, px);
            }
        }

        private static RectangleF Inner(NDockPanel panel, float px)
        {
            var m = panel.Margins;
            var r = panel.Bounds;
            return RectangleF.FromLTRB(r.Left + m.Left * px, r.Top + m.Top * px,
                Math.Max(r.Left + m.Left * px, r.Right - m.Right * px), Math.Max(r.Top + m.Top * px, r.Bottom - m.Bottom * px));
        }

        private static SizeF PreferredSize(NDockPanel panel, Graphics g, SizeF available, float px)
        {
            var m = panel.Margins;
            SizeF content = SizeF.Empty;
            if (panel is NLabel label)
            {
                using (var font = label.TextStyle.FontStyle.CreateFont(96 * px))
                    content = g.MeasureString(label.Text ?? "", font, (int)Math.Max(1, available.Width - (m.Left + m.Right) * px));
                content += new SizeF(8 * px, 4 * px);
            }
            else if (panel is NLegend legend)
                content = LegendGrid(legend, g, px, out _, out _, out _);
            return new SizeF(content.Width + (m.Left + m.Right) * px, content.Height + (m.Top + m.Bottom) * px);
        }

        private static void LayoutChart(NChart chart, Graphics g, float px)
        {
            var area = Inner(chart, px);
            var xAxis = chart.Axis(StandardAxis.PrimaryX);
            var yAxis = chart.Axis(StandardAxis.PrimaryY);
            float tick = 5 * px;
            float left = 6 * px, bottom = 6 * px, top = 8 * px, right = 12 * px;

            if (yAxis.Visible)
            {
                using (var font = LabelFont(yAxis, px))
                    left += tick + Ticks(yAxis.Scale).Select(v => g.MeasureString(TickLabel(yAxis, v), font).Width).DefaultIfEmpty(0).Max();
                if (!string.IsNullOrEmpty(yAxis.ScaleConfigurator.Title.Text))
                    using (var font = yAxis.ScaleConfigurator.Title.TextStyle.FontStyle.CreateFont(96 * px))
                        left += g.MeasureString(yAxis.ScaleConfigurator.Title.Text, font).Height + 4 * px;
            }
            if (xAxis.Visible)
            {
                using (var font = LabelFont(xAxis, px))
                    bottom += tick + g.MeasureString("0", font).Height;
                if (!string.IsNullOrEmpty(xAxis.ScaleConfigurator.Title.Text))
                    using (var font = xAxis.ScaleConfigurator.Title.TextStyle.FontStyle.CreateFont(96 * px))
                        bottom += g.MeasureString(xAxis.ScaleConfigurator.Title.Text, font).Height + 4 * px;
            }

            var plot = RectangleF.FromLTRB(area.Left + left, area.Top + top,
                Math.Max(area.Left + left + 1, area.Right - right), Math.Max(area.Top + top + 1, area.Bottom - bottom));
            if (chart.BoundsMode == BoundsMode.Fit && chart.Width > 0 && chart.Height > 0)
            {
                float aspect = chart.Width / chart.Height;
                if (plot.Width / plot.Height > aspect)
                    plot = new RectangleF(plot.X + (plot.Width - plot.Height * aspect) / 2, plot.Y, plot.Height * aspect, plot.Height);
                else
                    plot = new RectangleF(plot.X, plot.Y + (plot.Height - plot.Width / aspect) / 2, plot.Width, plot.Width / aspect);
            }
            chart.PlotArea = plot;
        }

        private static Font LabelFont(NAxis axis, float px) =>
            ((axis.ScaleConfigurator as NStandardScaleConfigurator)?.LabelStyle.TextStyle ?? new NTextStyle()).FontStyle.CreateFont(96 * px);

        private static List<NLegendItemCellData> LegendItems(NChartDocument document, NLegend legend)
        {
            if (legend.Mode == LegendMode.Manual)
                return legend.Data.Items.ToList();
            return document.Panels.OfType<NChart>().Where(c => c.DisplayOnLegend == legend)
                .SelectMany(c => c.Series).Where(s => s.Visible)
                .Select(s => new NLegendItemCellData
                {
                    Text = s.Name,
                    MarkShape = s is NLineSeries ? LegendMarkShape.Line : LegendMarkShape.Rectangle,
                    MarkFillStyle = s.FillStyle,
                    MarkLineStyle = s.BorderStyle,
                    TextStyle = s.Legend.TextStyle ?? new NTextStyle()
                }).ToList();
        }

        private static SizeF LegendGrid(NLegend legend, Graphics g, float px, out int cols, out float cellWidth, out float cellHeight)
        {
            var items = legend.ShownItems;
            cols = Math.Max(1, Math.Min(legend.Data.ColCount, items.Count));
            cellWidth = 0;
            cellHeight = 0;
            foreach (var item in items)
                using (var font = (item.TextStyle ?? new NTextStyle()).FontStyle.CreateFont(96 * px))
                {
                    var size = g.MeasureString(item.Text ?? "", font);
                    cellWidth = Math.Max(cellWidth, size.Width + 24 * px);
                    cellHeight = Math.Max(cellHeight, size.Height + 4 * px);
                }
            int rows = (items.Count + cols - 1) / cols;
            return items.Count == 0 ? SizeF.Empty : new SizeF(cols * cellWidth + 4 * px, rows * cellHeight + 4 * px);
        }

        private static void LayoutLegend(NLegend legend, Graphics g, float px)
        {
            var size = LegendGrid(legend, g, px, out int cols, out float cellWidth, out float cellHeight);
            var box = Align(Inner(legend, px), size, legend.FitAlignment);
            for (int i = 0; i < legend.ShownItems.Count; i++)
                legend.ShownItems[i].Bounds = new RectangleF(box.X + 2 * px + i % cols * cellWidth, box.Y + 2 * px + i / cols * cellHeight, cellWidth, cellHeight);
        }

        private static RectangleF Align(RectangleF area, SizeF size, ContentAlignment alignment)
        {
            size = new SizeF(Math.Min(size.Width, area.Width), Math.Min(size.Height, area.Height));
            int a = (int)alignment;
            float x = (a & 0x111) != 0 ? area.X : (a & 0x222) != 0 ? area.X + (area.Width - size.Width) / 2 : area.Right - size.Width;
            float y = a < 0x10 ? area.Y : a < 0x100 ? area.Y + (area.Height - size.Height) / 2 : area.Bottom - size.Height;
            return new RectangleF(new PointF(x, y), size);
        }

        #endregion

        #region Painting

        internal static void Paint(NChartDocument document, Graphics g, RectangleF bounds, float dpi, bool transparent)
        {
            Layout(document, g, bounds, dpi);
            float px = dpi / 96f;
            var control = document.Control;
            g.SmoothingMode = control != null && control.Settings.ShapeRenderingMode == ShapeRenderingMode.HighSpeed
                ? SmoothingMode.HighSpeed : SmoothingMode.AntiAlias;
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            if (!transparent)
                g.FillRectangle(Brushes.White, bounds);

            foreach (var panel in document.Panels.Where(p => p.Visible && p.Bounds.Width > 0 && p.Bounds.Height > 0))
            {
                if (panel is NChart chart)
                    DrawChart(g, chart, px);
                else if (panel is NLegend legend)
                    DrawLegend(g, legend, px);
                else if (panel is NLabel label)
                    DrawLabel(g, label, px);
            }

            if (control == null || control.BackgroundStyle.FrameStyle.Visible)
                using (var pen = new Pen(Color.Gray, px))
                    g.DrawRectangle(pen, bounds.X, bounds.Y, bounds.Width - px, bounds.Height - px);
        }

        private sealed class Mapper
        {
            private readonly RectangleF _plot;
            private readonly NAxisScale _x, _y;

            public Mapper(NChart chart)
            {
                _plot = chart.PlotArea;
                _x = chart.Axis(StandardAxis.PrimaryX).Scale;
                _y = chart.Axis(StandardAxis.PrimaryY).Scale;
            }

            public float X(double v) => Clamp(_plot.Left + Fraction(_x, v) * _plot.Width);
            public float Y(double v) => Clamp(_plot.Bottom - Fraction(_y, v) * _plot.Height);
            public float Base => _y.Log ? _plot.Bottom : Y(Math.Max(_y.RulerRange.Begin, Math.Min(_y.RulerRange.End, 0)));

            // Where the value lies along the axis range, 0 at its begin and 1 at its end; a value at
            // or below zero on a logarithmic scale lies below the begin.
            private static double Fraction(NAxisScale scale, double v)
            {
                var r = scale.RulerRange;
                if (!scale.Log)
                    return (v - r.Begin) / (r.End - r.Begin);
                return v <= 0 ? -1 : Math.Log10(v / r.Begin) / Math.Log10(r.End / r.Begin);
            }
            private static float Clamp(double v) => double.IsNaN(v) ? float.NaN : (float)Math.Max(-1e6, Math.Min(1e6, v));
        }

        private static void DrawChart(Graphics g, NChart chart, float px)
        {
            var plot = chart.PlotArea;
            var xAxis = chart.Axis(StandardAxis.PrimaryX);
            var yAxis = chart.Axis(StandardAxis.PrimaryY);
            var map = new Mapper(chart);

            var clip = g.Clip;
            g.SetClip(plot);
            foreach (var (axis, horizontal) in new[] { (xAxis, true), (yAxis, false) })
            {
                if (!(axis.ScaleConfigurator is NStandardScaleConfigurator config))
                    continue;
                var ticks = Ticks(axis.Scale).ToList();
                ticks.Insert(0, axis.Scale.RulerRange.Begin);
                ticks.Add(axis.Scale.RulerRange.End);
                foreach (var strip in config.StripStyles.Where(s => s.Visible && s.Shown && s.FillStyle != null))
                    using (var brush = strip.FillStyle.CreateBrush())
                        for (int k = 0; k + 1 < ticks.Count; k++)
                            if (!strip.Interlaced || k % (strip.Length + strip.Interval) < strip.Length)
                                FillBand(g, brush, map, plot, horizontal, ticks[k], ticks[k + 1]);
                foreach (var section in config.Sections.Where(s => s.Shown && s.RangeFillStyle != null))
                    using (var brush = section.RangeFillStyle.CreateBrush())
                        FillBand(g, brush, map, plot, horizontal, section.Range.Begin, section.Range.End);
                if (config.MajorGridStyle.Shown)
                    using (var pen = config.MajorGridStyle.LineStyle.CreatePen(96 * px))
                        if (pen != null)
                            foreach (var v in Ticks(axis.Scale))
                                if (horizontal) g.DrawLine(pen, map.X(v), plot.Top, map.X(v), plot.Bottom);
                                else g.DrawLine(pen, plot.Left, map.Y(v), plot.Right, map.Y(v));
            }

            foreach (var series in chart.Series.Where(s => s.Visible))
                DrawSeries(g, series, map, px);
            g.Clip = clip;

            using (var pen = new Pen(Color.Black, px))
            {
                if (xAxis.Visible)
                {
                    g.DrawLine(pen, plot.Left, plot.Bottom, plot.Right, plot.Bottom);
                    DrawAxisLabels(g, xAxis, map, plot, pen, px, true);
                }
                if (yAxis.Visible)
                {
                    g.DrawLine(pen, plot.Left, plot.Top, plot.Left, plot.Bottom);
                    DrawAxisLabels(g, yAxis, map, plot, pen, px, false);
                }
            }
        }

        private static void FillBand(Graphics g, Brush brush, Mapper map, RectangleF plot, bool horizontal, double from, double to)
        {
            if (!IsFinite(from) || !IsFinite(to))
                return;
            if (horizontal)
                g.FillRectangle(brush, RectangleF.FromLTRB(Math.Min(map.X(from), map.X(to)), plot.Top, Math.Max(map.X(from), map.X(to)), plot.Bottom));
            else
                g.FillRectangle(brush, RectangleF.FromLTRB(plot.Left, Math.Min(map.Y(from), map.Y(to)), plot.Right, Math.Max(map.Y(from), map.Y(to))));
        }

        private static void DrawAxisLabels(Graphics g, NAxis axis, Mapper map, RectangleF plot, Pen pen, float px, bool horizontal)
        {
            float tick = 5 * px;
            var config = axis.ScaleConfigurator as NStandardScaleConfigurator;
            bool inner = config?.InnerMajorTickStyle.Visible == true;
            float extent = 0;
            using (var font = LabelFont(axis, px))
            {
                foreach (var v in Ticks(axis.Scale))
                {
                    string text = TickLabel(axis, v);
                    var size = g.MeasureString(text, font);
                    if (horizontal)
                    {
                        float x = map.X(v);
                        g.DrawLine(pen, x, plot.Bottom + tick, x, inner ? plot.Bottom - tick : plot.Bottom);
                        g.DrawString(text, font, Brushes.Black, x - size.Width / 2, plot.Bottom + tick);
                        extent = Math.Max(extent, size.Height);
                    }
                    else
                    {
                        float y = map.Y(v);
                        g.DrawLine(pen, plot.Left - tick, y, inner ? plot.Left + tick : plot.Left, y);
                        g.DrawString(text, font, Brushes.Black, plot.Left - tick - size.Width, y - size.Height / 2);
                        extent = Math.Max(extent, size.Width);
                    }
                }
            }

            var title = axis.ScaleConfigurator.Title;
            if (string.IsNullOrEmpty(title.Text))
                return;
            using (var font = title.TextStyle.FontStyle.CreateFont(96 * px))
            using (var format = new StringFormat { Alignment = title.RulerAlignment == HorzAlign.Left ? StringAlignment.Near : title.RulerAlignment == HorzAlign.Right ? StringAlignment.Far : StringAlignment.Center })
            {
                float height = g.MeasureString(title.Text, font).Height;
                if (horizontal)
                    g.DrawString(title.Text, font, Brushes.Black, new RectangleF(plot.Left, plot.Bottom + tick + extent + 2 * px, plot.Width, height), format);
                else
                {
                    var state = g.Save();
                    g.TranslateTransform(plot.Left - tick - extent - 2 * px - height, plot.Bottom);
                    g.RotateTransform(-90);
                    g.DrawString(title.Text, font, Brushes.Black, new RectangleF(0, 0, plot.Height, height), format);
                    g.Restore(state);
                }
            }
        }

        private static void DrawSeries(Graphics g, NSeries series, Mapper map, float px)
        {
            if (series is NGridSurfaceSeries surface)
            {
                DrawSurface(g, surface, map);
                return;
            }

            var points = Enumerable.Range(0, series.Count).Select(i => new PointF(map.X(series.X(i)), map.Y(series.Values[i])))
                .Where(p => !float.IsNaN(p.X) && !float.IsNaN(p.Y)).ToArray();
            if (points.Length == 0)
                return;

            using (var pen = series.BorderStyle.CreatePen(96 * px))
            {
                if (series is NAreaSeries area)
                {
                    float baseline = map.Base;
                    var outline = new[] { new PointF(points[0].X, baseline) }.Concat(points).Concat(new[] { new PointF(points[points.Length - 1].X, baseline) }).ToArray();
                    if (series.FillStyle != null)
                        using (var brush = series.FillStyle.CreateBrush())
                            g.FillPolygon(brush, outline);
                    if (pen != null)
                    {
                        if (points.Length > 1) g.DrawLines(pen, points);
                        if (area.DropLines)
                            foreach (var p in points)
                                g.DrawLine(pen, p.X, p.Y, p.X, baseline);
                    }
                }
                else if (series is NLineSeries && pen != null && points.Length > 1)
                    g.DrawLines(pen, points);
                else if (series is NPointSeries pointSeries)
                {
                    float size = Math.Max(2, pointSeries.Size.ToPixels(96 * px));
                    using (var brush = (series.FillStyle ?? new NColorFillStyle(Color.Black)).CreateBrush())
                        foreach (var p in points)
                            DrawMarker(g, pointSeries.PointShape, p, size, size, brush, pen);
                }
            }

            var marker = series.MarkerStyle;
            if (marker.Visible && !(series is NPointSeries))
                using (var brush = (marker.FillStyle ?? new NColorFillStyle(Color.White)).CreateBrush())
                using (var pen = marker.BorderStyle.CreatePen(96 * px))
                    foreach (var p in points)
                        DrawMarker(g, marker.PointShape, p, Math.Max(2, marker.Width.ToPixels(96 * px)), Math.Max(2, marker.Height.ToPixels(96 * px)), brush, pen);

            // Labels only the first 500 points, each with its value formatted as G4 in a default
            // font. Nevron builds data label text from the data label style's format and text
            // style instead.
            if (series.DataLabelStyle.Visible)
                using (var font = new NFontStyle().CreateFont(96 * px))
                    for (int i = 0; i < series.Count && i < 500; i++)
                    {
                        var p = new PointF(map.X(series.X(i)), map.Y(series.Values[i]));
                        var text = series.Values[i].ToString("G4");
                        var size = g.MeasureString(text, font);
                        g.DrawString(text, font, Brushes.Black, p.X - size.Width / 2, p.Y - size.Height - 2 * px);
                    }
        }

        /// <summary>Shape numbers: 0 box, 1 triangle, 2 inverted triangle, 3 diamond, 4 plus, 5 cross, 6 bar, 7 circle.</summary>
        private static void DrawMarker(Graphics g, PointShape shape, PointF c, float width, float height, Brush brush, Pen pen)
        {
            float w = width / 2, h = height / 2;
            PointF[] polygon = null;
            switch (Math.Abs((int)shape) % 8)
            {
                case 1: polygon = new[] { new PointF(c.X, c.Y - h), new PointF(c.X + w, c.Y + h), new PointF(c.X - w, c.Y + h) }; break;
                case 2: polygon = new[] { new PointF(c.X - w, c.Y - h), new PointF(c.X + w, c.Y - h), new PointF(c.X, c.Y + h) }; break;
                case 3: polygon = new[] { new PointF(c.X, c.Y - h), new PointF(c.X + w, c.Y), new PointF(c.X, c.Y + h), new PointF(c.X - w, c.Y) }; break;
                case 4:
                case 5:
                    using (var line = new Pen(pen?.Color ?? ((brush as SolidBrush)?.Color ?? Color.Black), Math.Max(1, pen?.Width ?? 1)))
                    {
                        if ((int)shape % 8 == 4) { g.DrawLine(line, c.X - w, c.Y, c.X + w, c.Y); g.DrawLine(line, c.X, c.Y - h, c.X, c.Y + h); }
                        else { g.DrawLine(line, c.X - w, c.Y - h, c.X + w, c.Y + h); g.DrawLine(line, c.X - w, c.Y + h, c.X + w, c.Y - h); }
                    }
                    return;
                case 6: w /= 3; break;
                case 7:
                    g.FillEllipse(brush, c.X - w, c.Y - h, width, height);
                    if (pen != null) g.DrawEllipse(pen, c.X - w, c.Y - h, width, height);
                    return;
            }
            if (polygon != null)
            {
                g.FillPolygon(brush, polygon);
                if (pen != null) g.DrawPolygon(pen, polygon);
            }
            else
            {
                g.FillRectangle(brush, c.X - w, c.Y - h, 2 * w, height);
                if (pen != null) g.DrawRectangle(pen, c.X - w, c.Y - h, 2 * w, height);
            }
        }

        /// <summary>
        /// Paints the grid as a flat map of coloured cells, with X across and Z mapped onto the
        /// vertical axis. Nevron renders a grid surface series as a three-dimensional surface.
        /// </summary>
        private static void DrawSurface(Graphics g, NGridSurfaceSeries surface, Mapper map)
        {
            var data = surface.Data;
            if (data.GridSizeX == 0 || data.GridSizeZ == 0)
                return;
            double min = double.MaxValue, max = double.MinValue;
            for (int i = 0; i < data.GridSizeX; i++)
                for (int j = 0; j < data.GridSizeZ; j++)
                {
                    min = Math.Min(min, data.GetValue(i, j));
                    max = Math.Max(max, data.GetValue(i, j));
                }

            for (int i = 0; i < data.GridSizeX; i++)
                for (int j = 0; j < data.GridSizeZ; j++)
                    using (var brush = new SolidBrush(SurfaceColor(surface, data.GetValue(i, j), min, max)))
                    {
                        float x0 = map.X(surface.CellX(i)), x1 = map.X(surface.CellX(i + 1));
                        float y0 = map.Y(surface.CellZ(j)), y1 = map.Y(surface.CellZ(j + 1));
                        g.FillRectangle(brush, RectangleF.FromLTRB(Math.Min(x0, x1), Math.Min(y0, y1), Math.Max(x0, x1), Math.Max(y0, y1)));
                    }
        }

        /// <summary>
        /// A set palette gives each value the colour of the highest entry not above it (blended
        /// towards the next entry when smooth); the automatic palette runs from blue to red in steps.
        /// </summary>
        private static Color SurfaceColor(NGridSurfaceSeries surface, double value, double min, double max)
        {
            var entries = surface.Palette.Entries;
            if (!surface.AutomaticPalette && entries.Count > 0)
            {
                int k = entries.Keys.Count(key => key <= value) - 1;
                if (k < 0) return entries.Values[0];
                if (k >= entries.Count - 1 || !surface.SmoothPalette) return entries.Values[k];
                double t = (value - entries.Keys[k]) / (entries.Keys[k + 1] - entries.Keys[k]);
                return Blend(entries.Values[k], entries.Values[k + 1], t);
            }
            double f = max > min ? (value - min) / (max - min) : 0;
            int steps = Math.Max(2, surface.PaletteSteps);
            if (!surface.SmoothPalette) f = Math.Min(steps - 1, Math.Floor(f * steps)) / (steps - 1);
            return Blend(Color.Blue, Color.Red, f);
        }

        private static Color Blend(Color a, Color b, double t)
        {
            t = Math.Max(0, Math.Min(1, t));
            return Color.FromArgb((int)(a.A + (b.A - a.A) * t), (int)(a.R + (b.R - a.R) * t), (int)(a.G + (b.G - a.G) * t), (int)(a.B + (b.B - a.B) * t));
        }

        private static void DrawLegend(Graphics g, NLegend legend, float px)
        {
            var items = legend.ShownItems;
            if (items.Count == 0)
                return;
            var box = items.Aggregate(items[0].Bounds, (r, item) => RectangleF.Union(r, item.Bounds));
            box.Inflate(2 * px, 2 * px);
            using (var frame = new Pen(Color.Gray, px))
                g.DrawRectangle(frame, box.X, box.Y, box.Width, box.Height);

            using (var separator = legend.HorizontalBorderStyle.CreatePen(96 * px))
                foreach (var item in items)
                {
                    var r = item.Bounds;
                    var mark = new RectangleF(r.X + 4 * px, r.Y + r.Height / 2 - 4 * px, 14 * px, 8 * px);
                    if (item.MarkShape == LegendMarkShape.Line)
                        using (var pen = item.MarkLineStyle?.CreatePen(96 * px))
                        {
                            if (pen != null) g.DrawLine(pen, mark.Left, mark.Top + mark.Height / 2, mark.Right, mark.Top + mark.Height / 2);
                        }
                    else
                        using (var brush = (item.MarkFillStyle ?? new NColorFillStyle(Color.Gray)).CreateBrush())
                        {
                            g.FillRectangle(brush, mark);
                            g.DrawRectangle(Pens.Gray, mark.X, mark.Y, mark.Width, mark.Height);
                        }
                    using (var font = (item.TextStyle ?? new NTextStyle()).FontStyle.CreateFont(96 * px))
                    {
                        var size = g.MeasureString(item.Text ?? "", font);
                        g.DrawString(item.Text ?? "", font, Brushes.Black, r.X + 22 * px, r.Y + (r.Height - size.Height) / 2);
                    }
                    if (separator != null && r.Bottom < box.Bottom - 3 * px)
                        g.DrawLine(separator, r.Left, r.Bottom, r.Right, r.Bottom);
                }
        }

        private static void DrawLabel(Graphics g, NLabel label, float px)
        {
            var area = Inner(label, px);
            using (var font = label.TextStyle.FontStyle.CreateFont(96 * px))
            using (var format = new StringFormat())
            {
                if (label.FitMode != TitleFitMode.Wrap)
                    format.FormatFlags |= StringFormatFlags.NoWrap;
                int a = (int)label.ContentAlignment;
                format.Alignment = (a & 0x111) != 0 ? StringAlignment.Near : (a & 0x222) != 0 ? StringAlignment.Center : StringAlignment.Far;
                format.LineAlignment = a < 0x10 ? StringAlignment.Near : a < 0x100 ? StringAlignment.Center : StringAlignment.Far;
                var size = g.MeasureString(label.Text ?? "", font, (int)Math.Max(1, area.Width), format) + new SizeF(8 * px, 4 * px);
                var box = Align(area, size, label.FitAlignment);
                if (label.TextStyle.BackplaneStyle.Visible)
                {
                    g.FillRectangle(Brushes.White, box);
                    g.DrawRectangle(Pens.Gray, box.X, box.Y, box.Width, box.Height);
                }
                g.DrawString(label.Text ?? "", font, Brushes.Black, RectangleF.Inflate(box, -4 * px, -2 * px), format);
            }
        }

        #endregion

        #region Hit testing

        /// <summary>
        /// A legend item under the point, else the nearest data point within a few pixels, else
        /// the axis whose labels lie under the point.
        /// </summary>
        internal static NHitTestResult HitTest(NChartDocument document, PointF location, float px)
        {
            var result = new NHitTestResult();
            foreach (var legend in document.Panels.OfType<NLegend>().Where(l => l.Visible))
            {
                int index = legend.ShownItems.FindIndex(item => item.Bounds.Contains(location));
                if (index >= 0)
                {
                    result.LegendDataItem = legend.ShownItems[index];
                    result.ObjectIndex = index;
                    return result;
                }
            }

            foreach (var chart in document.Panels.OfType<NChart>().Where(c => c.Visible))
            {
                var plot = chart.PlotArea;
                if (RectangleF.Inflate(plot, 6 * px, 6 * px).Contains(location))
                {
                    var map = new Mapper(chart);
                    double best = 8 * px * 8 * px;
                    foreach (var series in chart.Series.Where(s => s.Visible && !(s is NGridSurfaceSeries)))
                        for (int i = 0; i < series.Count; i++)
                        {
                            double dx = map.X(series.X(i)) - location.X, dy = map.Y(series.Values[i]) - location.Y;
                            if (dx * dx + dy * dy <= best)
                            {
                                best = dx * dx + dy * dy;
                                result.Series = series;
                                result.DataPointIndex = i;
                                result.ObjectIndex = i;
                            }
                        }
                    if (result.Series == null)
                        HitArea(chart, map, location, result);
                    if (result.Series != null)
                        return result;
                }

                var bounds = chart.Bounds;
                if (location.X < plot.Left && location.X >= bounds.Left && location.Y >= plot.Top && location.Y <= plot.Bottom)
                    result.Axis = chart.Axis(StandardAxis.PrimaryY);
                else if (location.Y > plot.Bottom && location.Y <= bounds.Bottom && location.X >= plot.Left && location.X <= plot.Right)
                    result.Axis = chart.Axis(StandardAxis.PrimaryX);
                if (result.Axis != null)
                    return result;
            }
            return result;
        }

        /// <summary>Inside the filled area of an area series (the one drawn last wins): the point nearest along X.</summary>
        private static void HitArea(NChart chart, Mapper map, PointF location, NHitTestResult result)
        {
            foreach (var series in chart.Series.Where(s => s.Visible && s is NAreaSeries && s.Count > 0).Reverse())
            {
                var points = Enumerable.Range(0, series.Count).Select(i => new PointF(map.X(series.X(i)), map.Y(series.Values[i]))).ToList();
                points.Insert(0, new PointF(points[0].X, map.Base));
                points.Add(new PointF(points[points.Count - 1].X, map.Base));
                using (var path = new GraphicsPath())
                {
                    path.AddPolygon(points.ToArray());
                    if (!path.IsVisible(location))
                        continue;
                }
                result.Series = series;
                result.DataPointIndex = result.ObjectIndex = Enumerable.Range(0, series.Count).OrderBy(i => Math.Abs(map.X(series.X(i)) - location.X)).First();
                return;
            }
        }

        #endregion
    }
}
