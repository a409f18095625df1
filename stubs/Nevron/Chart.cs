// Stand-in for the Nevron Chart for .NET chart model (Nevron.Chart; not served by any registry):
// the chart document with its panels (charts, legends, labels), series, axes and scale styles,
// the print manager and image exporter, written from the calls made in this tree. Drawing is
// plain two-dimensional (see ChartPainter.cs); 3D, projection, lighting and jitter settings are
// kept as set.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Linq;
using System.Windows.Forms;
using Nevron.Chart.WinForm;
using Nevron.Dom;
using Nevron.GraphicsCore;

namespace Nevron.Chart
{
    public enum StandardAxis { PrimaryY, PrimaryX, Depth }
    public enum SeriesType { Line, Point, Area, GridSurface }
    public enum ChartWallType { Back, Floor, Left, Right, InnerXWall, InnerYWall }
    public enum HorzAlign { Left, Center, Right }
    public enum LegendMode { Automatic, Manual }
    public enum LegendExpandMode { ColsFixed }
    public enum LegendMarkShape { Rectangle, Line }
    public enum SeriesLegendMode { SeriesLogic }
    public enum TitleFitMode { Wrap }
    public enum JitterMode { Enabled, Reposition, Shadow }
    /// <summary>0, the default, draws anti-aliased; HighSpeed draws without anti-aliasing.</summary>
    public enum ShapeRenderingMode { HighSpeed = 1 }
    public enum ShadowType { None }
    public enum PredefinedStyleSheet { Default }

    /// <summary>Marker shapes are chosen by number (see ChartPainter.DrawMarker).</summary>
    public enum PointShape { }

    // Surface look settings, only set by casts from numbers; the surface is drawn as a flat colour map.
    public enum SurfaceFillMode { }
    public enum ShadingMode { }
    public enum SurfaceFrameMode { }

    public class NDataPoint
    {
        public NDataPoint(double x, double y) { X = x; Y = y; }
        internal double X { get; }
        internal double Y { get; }
    }

    public class NListDataSeries : List<double>
    {
        public static void FastAddRange(NListDataSeries series, double[] values) => series.AddRange(values);
    }

    public abstract class NChartElement
    {
        public string Name { get; set; }
        public object Tag { get; set; }
        public bool Visible { get; set; } = true;
    }

    public class NVisibility
    {
        public bool Visible { get; set; } = true;
    }

    /// <summary>A style drawn on some chart walls; the stand-in draws it on the plot area when any wall is set.</summary>
    public class NWallAttachedStyle
    {
        public ChartWallType[] ShowAtWalls { get; set; } = new ChartWallType[0];

        public void SetShowAtWall(ChartWallType wall, bool show)
        {
            var walls = ShowAtWalls.Where(w => w != wall).ToList();
            if (show) walls.Add(wall);
            ShowAtWalls = walls.ToArray();
        }

        internal bool Shown => ShowAtWalls.Length > 0;
    }

    public class NScaleGridStyle : NWallAttachedStyle
    {
        public NScaleGridStyle() { ShowAtWalls = new[] { ChartWallType.Back }; }
        public NStrokeStyle LineStyle { get; set; } = new NStrokeStyle(Color.LightGray);
    }

    public class NScaleStripStyle : NWallAttachedStyle
    {
        /// <summary>
        /// The strip fills <paramref name="length"/> tick intervals, then skips <paramref name="interval"/>,
        /// over the whole ruler (begin and end are not used); the stroke is not drawn.
        /// </summary>
        public NScaleStripStyle(NFillStyle fillStyle, NStrokeStyle strokeStyle, bool visible, int begin, int end, int length, int interval)
        {
            FillStyle = fillStyle;
            Visible = visible;
            Length = Math.Max(1, length);
            Interval = Math.Max(0, interval);
        }

        public bool Interlaced { get; set; }
        internal NFillStyle FillStyle { get; }
        internal bool Visible { get; }
        internal int Length { get; }
        internal int Interval { get; }
    }

    public class NScaleSectionStyle : NWallAttachedStyle
    {
        public NRange1DD Range { get; set; }
        public NFillStyle RangeFillStyle { get; set; }
    }

    public class NScaleTitle
    {
        public string Text { get; set; }
        public NTextStyle TextStyle { get; set; } = new NTextStyle();
        public ContentAlignment ContentAlignment { get; set; } = ContentAlignment.MiddleCenter;
        public HorzAlign RulerAlignment { get; set; } = HorzAlign.Center;
    }

    public class NScaleLabelStyle
    {
        public NTextStyle TextStyle { get; set; } = new NTextStyle();
    }

    public abstract class NScaleConfigurator
    {
        public NScaleTitle Title { get; set; } = new NScaleTitle();
    }

    public class NStandardScaleConfigurator : NScaleConfigurator
    {
        public Collection<NScaleSectionStyle> Sections { get; } = new Collection<NScaleSectionStyle>();
        public Collection<NScaleStripStyle> StripStyles { get; } = new Collection<NScaleStripStyle>();
        public NScaleGridStyle MajorGridStyle { get; set; } = new NScaleGridStyle();
        public NVisibility InnerMajorTickStyle { get; set; } = new NVisibility { Visible = false };
        public NScaleLabelStyle LabelStyle { get; set; } = new NScaleLabelStyle();
        public bool RoundToTickMin { get; set; } = true;
        public bool RoundToTickMax { get; set; } = true;
        public bool UseOrigin { get; set; }
    }

    public class NNumericScaleConfigurator : NStandardScaleConfigurator
    {
        public NNumericValueFormatter LabelValueFormatter { get; set; }
    }

    public class NLinearScaleConfigurator : NNumericScaleConfigurator { }

    /// <summary>A scale in powers of ten; values at or below zero are left off.</summary>
    public class NLogarithmicScaleConfigurator : NNumericScaleConfigurator { }

    public abstract class NAxisView { }

    /// <summary>Fixes the begin and/or the end of the axis range to the given range.</summary>
    public class NRangeAxisView : NAxisView
    {
        public NRangeAxisView(NRange1DD range, bool fixBegin, bool fixEnd) { Range = range; FixBegin = fixBegin; FixEnd = fixEnd; }
        internal NRange1DD Range { get; }
        internal bool FixBegin { get; }
        internal bool FixEnd { get; }
    }

    public class NAxisScale
    {
        /// <summary>The range the axis shows, set when the chart is calculated.</summary>
        public NRange1DD RulerRange { get; internal set; } = new NRange1DD(0, 1);
        internal double Step { get; set; } = 0.2;
        internal bool Log { get; set; }
    }

    public class NAxis : NChartElement
    {
        internal NAxis(StandardAxis id) { Name = "Standard Axis - " + id; }
        public NScaleConfigurator ScaleConfigurator { get; set; } = new NLinearScaleConfigurator();
        public NAxisView View { get; set; }
        public NAxisScale Scale { get; } = new NAxisScale();
    }

    public class NChartWall : NVisibility { }

    public class NProjection
    {
        internal PredefinedProjection Projection { get; private set; }
        public void SetPredefinedProjection(PredefinedProjection projection) => Projection = projection;
    }

    public class NLightModel
    {
        internal PredefinedLightModel LightModel { get; private set; }
        public void SetPredefinedLightModel(PredefinedLightModel model) => LightModel = model;
    }

    /// <summary>A panel of the chart document, laid out by docking like a Windows Forms control.</summary>
    public abstract class NDockPanel : NChartElement
    {
        public DockStyle Dock { get; set; }
        public NMarginsL Margins { get; set; } = new NMarginsL(2, 2, 2, 2);
        public ContentAlignment FitAlignment { get; set; } = ContentAlignment.MiddleCenter;
        internal NChartDocument Document { get; set; }
        internal RectangleF Bounds { get; set; }
    }

    public class NLabel : NDockPanel
    {
        public NLabel(string text) { Text = text; Dock = DockStyle.Top; }
        internal string Text { get; }
        public TitleFitMode FitMode { get; set; }
        public ContentAlignment ContentAlignment { get; set; } = ContentAlignment.MiddleCenter;
        public NTextStyle TextStyle { get; set; } = new NTextStyle();
    }

    public class NSeriesLegend
    {
        public SeriesLegendMode Mode { get; set; }
        public NTextStyle TextStyle { get; set; } = new NTextStyle();
    }

    public class NMarkerStyle : NVisibility
    {
        public NMarkerStyle() { Visible = false; }
        public NLength Width { get; set; } = new NLength(4);
        public NLength Height { get; set; } = new NLength(4);
        public PointShape PointShape { get; set; }
        public NStrokeStyle BorderStyle { get; set; } = new NStrokeStyle();
        public NFillStyle FillStyle { get; set; } = new NColorFillStyle(Color.White);
    }

    public class NShadowStyle
    {
        public ShadowType Type { get; set; }
    }

    public abstract class NSeries : NChartElement
    {
        public int Id { get; set; }
        public NListDataSeries Values { get; } = new NListDataSeries();
        public NListDataSeries XValues { get; } = new NListDataSeries();
        public bool UseXValues { get; set; }
        public bool InflateMargins { get; set; } = true;
        public NSeriesLegend Legend { get; set; } = new NSeriesLegend();
        public NVisibility DataLabelStyle { get; set; } = new NVisibility();
        public NMarkerStyle MarkerStyle { get; set; } = new NMarkerStyle();
        public NShadowStyle ShadowStyle { get; set; } = new NShadowStyle();
        public NStrokeStyle BorderStyle { get; set; } = new NStrokeStyle();
        public NFillStyle FillStyle { get; set; } = new NColorFillStyle(Color.SteelBlue);

        public void ClearDataPoints() { Values.Clear(); XValues.Clear(); }

        public void AddDataPoint(NDataPoint point) { Values.Add(point.Y); XValues.Add(point.X); }

        internal int Count => Values.Count;
        internal double X(int i) => UseXValues && i < XValues.Count ? XValues[i] : i;
    }

    public class NLineSeries : NSeries { }

    public class NPointSeries : NSeries
    {
        public PointShape PointShape { get; set; }
        public NLength Size { get; set; } = new NLength(4);
    }

    public class NAreaSeries : NSeries
    {
        public bool DropLines { get; set; }
    }

    public class NGridSurfaceData
    {
        private double[,] _values = new double[0, 0];

        public int GridSizeX => _values.GetLength(0);
        public int GridSizeZ => _values.GetLength(1);
        public void SetGridSize(int sizeX, int sizeZ) => _values = new double[sizeX, sizeZ];
        public void SetValue(int x, int z, double value) => _values[x, z] = value;
        public void Clear() => _values = new double[0, 0];
        internal double GetValue(int x, int z) => _values[x, z];
    }

    public class NPalette
    {
        internal readonly SortedList<double, Color> Entries = new SortedList<double, Color>();
        public void Add(double value, Color color) => Entries[value] = color;
        public void Clear() => Entries.Clear();
    }

    /// <summary>A grid of values over X and Z; drawn as a colour map with Z along the vertical axis.</summary>
    public class NGridSurfaceSeries : NSeries
    {
        public NGridSurfaceData Data { get; } = new NGridSurfaceData();
        public NPalette Palette { get; } = new NPalette();
        public bool AutomaticPalette { get; set; } = true;
        public int PaletteSteps { get; set; } = 8;
        public bool SmoothPalette { get; set; }
        public bool SyncPaletteWithAxisScale { get; set; } = true;
        public NNumericValueFormatter ValueFormatter { get; set; } = new NNumericValueFormatter();
        public SurfaceFillMode FillMode { get; set; }
        public ShadingMode ShadingMode { get; set; }
        public SurfaceFrameMode FrameMode { get; set; }
        public double PositionValue { get; set; }
        public bool UseCustomXOriginAndStep { get; set; }
        public bool UseCustomZOriginAndStep { get; set; }
        public double OriginX { get; set; }
        public double OriginZ { get; set; }
        public double StepX { get; set; } = 1;
        public double StepZ { get; set; } = 1;

        internal double CellX(int i) => UseCustomXOriginAndStep ? OriginX + i * StepX : i;
        internal double CellZ(int j) => UseCustomZOriginAndStep ? OriginZ + j * StepZ : j;
    }

    public class NSeriesCollection : Collection<NSeries>
    {
        public NSeries Add(SeriesType type)
        {
            NSeries series;
            switch (type)
            {
                case SeriesType.Line: series = new NLineSeries(); break;
                case SeriesType.Point: series = new NPointSeries(); break;
                case SeriesType.Area: series = new NAreaSeries(); break;
                default: series = new NGridSurfaceSeries(); break;
            }
            series.Name = "Series " + (Count + 1);
            Add(series);
            return series;
        }
    }

    public class NChart : NDockPanel
    {
        private readonly Dictionary<StandardAxis, NAxis> _axes = new Dictionary<StandardAxis, NAxis>();
        private readonly Dictionary<ChartWallType, NChartWall> _walls = new Dictionary<ChartWallType, NChartWall>();

        public NChart() { Dock = DockStyle.Fill; }

        public NSeriesCollection Series { get; } = new NSeriesCollection();
        public BoundsMode BoundsMode { get; set; } = BoundsMode.Stretch;
        public NLegend DisplayOnLegend { get; set; }
        public bool Enable3D { get; set; }
        public float Width { get; set; } = 50;
        public float Height { get; set; } = 50;
        public float Depth { get; set; } = 50;
        public NProjection Projection { get; } = new NProjection();
        public NLightModel LightModel { get; } = new NLightModel();

        public NAxis Axis(StandardAxis id)
        {
            if (!_axes.TryGetValue(id, out var axis))
                _axes[id] = axis = new NAxis(id);
            return axis;
        }

        public NChartWall Wall(ChartWallType type)
        {
            if (!_walls.TryGetValue(type, out var wall))
                _walls[type] = wall = new NChartWall();
            return wall;
        }

        /// <summary>Recalculates the axis ranges and repaints the control showing the chart.</summary>
        public void Refresh()
        {
            ChartPainter.CalculateScales(this);
            Document?.Control?.Invalidate();
        }

        internal RectangleF PlotArea { get; set; }
    }

    public class NCartesianChart : NChart { }

    public class NLegendItemCellData
    {
        public string Text { get; set; }
        public LegendMarkShape MarkShape { get; set; }
        public NFillStyle MarkFillStyle { get; set; } = new NColorFillStyle(Color.Gray);
        public NStrokeStyle MarkLineStyle { get; set; } = new NStrokeStyle();
        public NTextStyle TextStyle { get; set; } = new NTextStyle();
        internal RectangleF Bounds { get; set; }
    }

    public class NLegendData
    {
        public LegendExpandMode ExpandMode { get; set; }
        public int ColCount { get; set; } = 1;
        public Collection<NLegendItemCellData> Items { get; } = new Collection<NLegendItemCellData>();
    }

    /// <summary>Lists the series of the charts shown on it (Automatic) or the items in Data (Manual).</summary>
    public class NLegend : NDockPanel
    {
        public NLegend() { Dock = DockStyle.Right; FitAlignment = ContentAlignment.TopRight; }
        public LegendMode Mode { get; set; }
        public NLegendData Data { get; } = new NLegendData();
        public NStrokeStyle HorizontalBorderStyle { get; set; } = new NStrokeStyle(Color.LightGray);
        internal List<NLegendItemCellData> ShownItems { get; set; } = new List<NLegendItemCellData>();
    }

    /// <summary>The panels of a chart document in docking order.</summary>
    public class NPanelCollection : Collection<NDockPanel>
    {
        private readonly NChartDocument _document;
        internal NPanelCollection(NChartDocument document) { _document = document; }

        protected override void InsertItem(int index, NDockPanel item) { item.Document = _document; base.InsertItem(index, item); }
        protected override void SetItem(int index, NDockPanel item) { item.Document = _document; base.SetItem(index, item); }
    }

    /// <summary>The charts among the document's panels.</summary>
    public class NChartCollection
    {
        private readonly NPanelCollection _panels;
        internal NChartCollection(NPanelCollection panels) { _panels = panels; }

        public int Count => _panels.OfType<NChart>().Count();
        public NChart this[int index] => _panels.OfType<NChart>().ElementAt(index);
        public void Add(NChart chart) => _panels.Add(chart);

        public void Clear()
        {
            foreach (var chart in _panels.OfType<NChart>().ToList())
                _panels.Remove(chart);
        }
    }

    /// <summary>The legends among the document's panels.</summary>
    public class NLegendCollection
    {
        private readonly NPanelCollection _panels;
        internal NLegendCollection(NPanelCollection panels) { _panels = panels; }

        public int Count => _panels.OfType<NLegend>().Count();
        public NLegend this[int index] => _panels.OfType<NLegend>().ElementAt(index);

        public NLegend Add()
        {
            var legend = new NLegend();
            _panels.Add(legend);
            return legend;
        }
    }

    /// <summary>What the chart document is laid out for: the size and resolution of the view.</summary>
    public class NViewContext
    {
        internal NViewContext(Size size, float dpi) { Size = size; Dpi = dpi; }
        internal Size Size { get; }
        internal float Dpi { get; }
    }

    /// <summary>The charts, legends and labels of one chart control, with their layout and painting.</summary>
    public class NChartDocument
    {
        internal NChartDocument(NChartControl control)
        {
            Control = control;
            Panels = new NPanelCollection(this);
        }

        internal NChartControl Control { get; }
        internal NPanelCollection Panels { get; }

        /// <summary>Calculates the axis ranges of every chart from its series and views.</summary>
        public void Calculate()
        {
            foreach (var chart in Panels.OfType<NChart>())
                ChartPainter.CalculateScales(chart);
        }

        /// <summary>Lays the panels out for the view, so that ranges and hit tests reflect it.</summary>
        public void RecalcLayout(NViewContext context)
        {
            using (var bitmap = new Bitmap(1, 1))
            using (var g = Graphics.FromImage(bitmap))
                ChartPainter.Layout(this, g, new RectangleF(PointF.Empty, context.Size), context.Dpi);
        }

        internal void Paint(Graphics g, RectangleF bounds, float dpi, bool transparent)
        {
            Calculate();
            ChartPainter.Paint(this, g, bounds, dpi, transparent);
        }

        internal Bitmap Render(NSize size, NResolution resolution, bool transparent)
        {
            var bitmap = new Bitmap(Math.Max(1, size.Width), Math.Max(1, size.Height), PixelFormat.Format32bppArgb);
            bitmap.SetResolution(resolution.DpiX, resolution.DpiY);
            RenderTo(bitmap, transparent);
            return bitmap;
        }

        /// <summary>Paints into a bitmap; the layout used on screen is restored afterwards for hit tests.</summary>
        internal void RenderTo(Bitmap bitmap, bool transparent)
        {
            using (var g = Graphics.FromImage(bitmap))
                Paint(g, new RectangleF(0, 0, bitmap.Width, bitmap.Height), g.DpiX > 0 ? g.DpiX : 96, transparent);
            Control?.RecalcScreenLayout();
        }
    }

    public class NHitTestResult
    {
        public NSeries Series { get; internal set; }
        public int DataPointIndex { get; internal set; } = -1;
        public NLegendItemCellData LegendDataItem { get; internal set; }
        public int ObjectIndex { get; internal set; } = -1;
        public NAxis Axis { get; internal set; }
    }

    /// <summary>A predefined colour scheme applied to the series of a document.</summary>
    public class NStyleSheet
    {
        private static readonly Color[] DefaultColors =
        {
            Color.FromArgb(68, 114, 196), Color.FromArgb(237, 125, 49), Color.FromArgb(112, 173, 71),
            Color.FromArgb(255, 192, 0), Color.FromArgb(91, 155, 213), Color.FromArgb(165, 165, 165)
        };

        private readonly Color[] _colors;
        private NStyleSheet(Color[] colors) { _colors = colors; }

        /// <summary>
        /// The sheet argument is not read, so this stub gives every predefined sheet the same six
        /// colours, applied by series index and repeated after the sixth. Nevron's predefined style
        /// sheets each carry their own colour scheme.
        /// </summary>
        public static NStyleSheet CreatePredefinedStyleSheet(PredefinedStyleSheet sheet) => new NStyleSheet(DefaultColors);

        public void Apply(NChartDocument document)
        {
            foreach (var chart in document.Panels.OfType<NChart>())
                for (int i = 0; i < chart.Series.Count; i++)
                {
                    var color = _colors[i % _colors.Length];
                    chart.Series[i].FillStyle = new NColorFillStyle(color);
                    chart.Series[i].BorderStyle.Color = color;
                }
        }
    }

    /// <summary>Renders a chart control's document to bitmaps, files and the clipboard.</summary>
    public class NImageExporter
    {
        private readonly NChartControl _control;
        internal NImageExporter(NChartControl control) { _control = control; }

        public NSize DefaultImageSize => new NSize(Math.Max(1, _control.ClientSize.Width), Math.Max(1, _control.ClientSize.Height));

        /// <summary>Paints the document over the whole bitmap; with transparent the background is left unfilled.</summary>
        public void RenderToBitmap(Bitmap bitmap, bool transparent) => _control.Document.RenderTo(bitmap, transparent);

        public void SaveToFile(string fileName, INImageFormat format) => SaveToFile(fileName, DefaultImageSize, NResolution.ScreenResolution, format);

        public void SaveToFile(string fileName, NSize size, NResolution resolution, INImageFormat format)
        {
            using (var bitmap = _control.Document.Render(size, resolution, false))
                ((NImageFormat)format).Save(bitmap, fileName);
        }

        // The clipboard keeps the image it is given (Mono reads it only when asked), so it is not
        // disposed here.
        public void CopyToClipboard(NSize size, NResolution resolution, INImageFormat format) =>
            Clipboard.SetImage(_control.Document.Render(size, resolution, false));
    }

    /// <summary>Page settings kept without a printer; they are handed to the printer's settings when printing.</summary>
    public class NPageSettings
    {
        public bool Landscape { get; set; }
    }

    /// <summary>Prints a chart document, one page fitted into the page margins.</summary>
    public class NPrintManager
    {
        private readonly NChartDocument _document;
        private PageSettings _printerSettings;

        public NPrintManager(NChartDocument document) { _document = document; }

        public NPageSettings PageSettings { get; } = new NPageSettings();

        public void Print()
        {
            using (var printDocument = CreatePrintDocument())
                printDocument.Print();
        }

        public void ShowPrintPreview()
        {
            using (var printDocument = CreatePrintDocument())
            using (var dialog = new PrintPreviewDialog { Document = printDocument })
                dialog.ShowDialog();
        }

        public void ShowPrintDialog()
        {
            using (var printDocument = CreatePrintDocument())
            using (var dialog = new PrintDialog { Document = printDocument })
                if (dialog.ShowDialog() == DialogResult.OK)
                    printDocument.Print();
        }

        public void ShowPageSetupDialog()
        {
            var settings = PrinterSettings();
            using (var dialog = new PageSetupDialog { PageSettings = settings, PrinterSettings = settings.PrinterSettings })
                if (dialog.ShowDialog() == DialogResult.OK)
                    PageSettings.Landscape = settings.Landscape;
        }

        /// <summary>The printer's page settings (this fails when no printer is installed).</summary>
        private PageSettings PrinterSettings()
        {
            if (_printerSettings == null)
                _printerSettings = new PageSettings();
            _printerSettings.Landscape = PageSettings.Landscape;
            return _printerSettings;
        }

        private PrintDocument CreatePrintDocument()
        {
            var settings = PrinterSettings();
            var printDocument = new PrintDocument { DefaultPageSettings = settings, PrinterSettings = settings.PrinterSettings };
            // Page coordinates are hundredths of an inch, kept for a preview's page. A printer's page
            // is painted in points (72 per inch), the unit in which Mono's printing places text and
            // shapes alike.
            printDocument.PrintPage += (sender, e) =>
            {
                float scale = printDocument.PrintController.IsPreview ? 1f : 0.72f;
                if (scale < 1)
                    e.Graphics.PageUnit = GraphicsUnit.Point;
                var m = e.MarginBounds;
                _document.Paint(e.Graphics, new RectangleF(m.X * scale, m.Y * scale, m.Width * scale, m.Height * scale), 100f * scale, false);
                e.HasMorePages = false;
            };
            printDocument.EndPrint += (sender, e) => _document.Control?.RecalcScreenLayout();
            return printDocument;
        }
    }
}
