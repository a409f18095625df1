using SyvoVik.aData;
using Nevron.Chart;
using Nevron.Chart.WinForm;
using System;
using System.Linq;
using SignalProcessor;
using SyvoVik;
using System.Threading;
using System.Windows.Forms;
using Nevron.GraphicsCore;
using DevComponents.DotNetBar.Controls;
using SyvoVik.aData.Dialogs;
using System.Drawing;
using System.Diagnostics;
namespace AlvoTo
{
    public partial class BlockadeViewer : DevComponents.DotNetBar.Office2007Form
    {
        private void ConfigureDensitySeries(NCartesianChart chart)
        {
            NGridSurfaceSeries series = (NGridSurfaceSeries)chart.Series.Add(SeriesType.GridSurface);
            series.Name = "Surface";
            series.Legend.Mode = Nevron.Chart.SeriesLegendMode.SeriesLogic;

            series.Legend.TextStyle.FontStyle.EmSize = new NLength(8, NGraphicsUnit.Point);
            series.FillMode = (SurfaceFillMode)1;

            series.PositionValue = 0.5;
            //configurate the data
            series.Data.SetGridSize(20, 20);
            series.SyncPaletteWithAxisScale = false;
            series.PaletteSteps = 8;
            series.ValueFormatter.FormatSpecifier = "0.00";
            series.ShadingMode = (ShadingMode)1;
            series.SmoothPalette = true;



            series.FrameMode = (SurfaceFrameMode)0;



            series.StepX = 0.1;
            series.StepZ = 0.1;
            series.OriginX = 0.8;
            series.OriginZ = 1.3;
            series.UseCustomXOriginAndStep = true;
            series.UseCustomZOriginAndStep = true;

            //Configure the plate
            series.AutomaticPalette = false;
            series.Palette.Clear();
            series.Palette.Add(0.0, Color.White);
            series.Palette.Add(1.5, Color.White);
            series.Palette.Add(3.0, Color.White);


            series.Palette.Add(4.5, Color.FromArgb(255, 160, 160));
            series.Palette.Add(6.0, Color.FromArgb(255, 120, 120));
            series.Palette.Add(7.5, Color.FromArgb(255, 80, 80));
            series.Palette.Add(9.0, Color.FromArgb(255, 40, 40));
            series.Palette.Add(10.5, Color.FromArgb(255, 0, 0));
            series.Palette.Add(100.0, Color.Red);
        }

        private bool DrawdurationVsizeDensityPlot()
        {  
            try
            {
                bool initialLoad = false;
                if (_durationVsizeDensityPlot == null)
                {
                    InitialiseDurationvSizeDensityPlot();
                    initialLoad = true;
                }

                NCartesianChart currentChart = (NCartesianChart)_durationVsizeDensityPlot.Charts[0];


                if (currentChart.Series.Count != PlotCount())
                {
                    InitialiseDurationvSizeDensityPlot();
                    currentChart = (NCartesianChart)_durationVsizeDensityPlot.Charts[0];
                    initialLoad = true;
                } 

                if (_targetAnalysisGroup == null || _targetAnalysisGroup.CurrentRecord == null || _targetAnalysisGroup.CurrentRecord.EventRecord == null  || _targetAnalysisGroup.CurrentRecord.EventRecord.DeData == null)
                {
                    if (currentChart != null)
                    {
                        foreach (object s in currentChart.Series)
                        {
                            if (s is NGridSurfaceSeries)
                            {
                                ((NGridSurfaceSeries)s).Data.Clear();
                            }
                        }
                    }
                    this._durationVsizeDensityPlot.Refresh();
                    return true;
                }

                NGridSurfaceSeries dynamic_series;


                //---------------
                // Dynamic points 
                //---------------

                dynamic_series = (NGridSurfaceSeries)currentChart.Series[0];
                dynamic_series.Data.Clear();
                BlockadeViewerRecord current_record = _targetAnalysisGroup.CurrentRecord;
                dynamic_series.Tag = current_record;
                bool isCalibrated = current_record.EventRecord.DeCalibrated;

                dynamic_series.Data.SetGridSize(20, 20);

                if (current_record.EventRecord.DeData.Count > 0)
                {
                    double xValue, yValue, zValue;

                    int GSX = dynamic_series.Data.GridSizeX;
                    int GSZ = dynamic_series.Data.GridSizeZ;

                    double stepX = 10.0d / GSX;
                    double stepZ = 10.0d / GSZ;

                    yValue = -5;
                    for (int j = 0; j < GSZ; j++)
                    {
                        xValue = -5;
                        for (int i = 0; i < GSX; i++)
                        {
                            zValue = 10 - Math.Sqrt(xValue * xValue + yValue * yValue + 2);
                            zValue += 3 * Math.Sin(xValue) * Math.Cos(yValue);

                            dynamic_series.Data.SetValue(i, j, zValue);

                            xValue += stepX;
                        }
                        yValue += stepZ;
                    }
                }                

                _durationVsizeDensityPlot.Document.Calculate();
                _durationVsizeDensityPlot.Document.RecalcLayout(_durationVsizeDensityPlot.View.Context);
                _durationVsizeDensityPlot.Refresh();


                //------------------ set the scale limits
                //Xaxis plot

                NAxis axisX = (NAxis)_durationVsizeDensityPlot.Charts[0].Axis(Nevron.Chart.StandardAxis.PrimaryX);
                NAxis axisY = (NAxis)_durationVsizeDensityPlot.Charts[0].Axis(Nevron.Chart.StandardAxis.PrimaryY);

                //-------------------- Set proper axis limits
                durationVSizeXaxisMinInput.Value = axisX.Scale.RulerRange.Begin;
                durationVSizeXaxisMaxInput.Value = axisX.Scale.RulerRange.End;

                //Yaxis plot
                durationVSizeYaxisMinInput.Value = axisY.Scale.RulerRange.Begin;
                durationVSizeYaxisMaxInput.Value = axisY.Scale.RulerRange.End;

                UpdateChartControlLabels();

                return initialLoad;
            }
            catch (Exception err)
            {
                HandleError("", err, false);
                return false;
            }
        }

        private void InitialiseDurationvSizeDensityPlot()
        {
            try
            {
                if(DurationVSizeStyle == null)
                {
                    MakeSureGroupChartStylesAreNotNull(_targetAnalysisGroup);
                }

                if (_durationVsizeDensityPlot == null)
                {
                    _durationVsizeDensityPlot = new NChartControl();
                    plotContextMenu.SetContextMenuEx(_durationVsizeDensityPlot, genericChartContextMenu);
                    _durationVSizeDensityPrintManager = new NPrintManager(_durationVsizeDensityPlot.Document);
                    _durationVSizeDensityPrintManager.PageSettings.Landscape = true;
                    _durationVsizeDensityPlot.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ChartMouseDown);
                }

                try
                {
                    _durationVsizeDensityPlot.Charts.Clear();
                    _durationVsizeDensityPlot.Panels.Clear();
                    _durationVsizeDensityPlot.Settings.JitterMode = (Nevron.Chart.JitterMode)1;
                    _durationVsizeDensityPlot.Settings.JitteringSteps = 4;
                }
                catch
                {
                    _durationVsizeDensityPlot = new NChartControl();
                    plotContextMenu.SetContextMenuEx(_durationVsizeDensityPlot, genericChartContextMenu);
                    _durationVSizePrintManager = new NPrintManager(_durationVsizeDensityPlot.Document);
                    _durationVSizePrintManager.PageSettings.Landscape = true; 
                    _durationVsizeDensityPlot.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ChartMouseDown);                    
                }

                _durationVsizeDensityPlot.BackgroundStyle.FrameStyle.Visible = false;
                _durationVsizeDensityPlot.Settings.JitterMode = (Nevron.Chart.JitterMode)1;
                _durationVsizeDensityPlot.Settings.ShapeRenderingMode = ShapeRenderingMode.HighSpeed;

                //--------------------------------
                //create and configure the chart
                //--------------------------------
                NCartesianChart chart = new NCartesianChart();
                chart.BoundsMode = Properties.Settings.Default.MaintainChartAspectRatio ? BoundsMode.Fit : BoundsMode.Stretch;

                chart.Dock = DockStyle.Fill;
                chart.Margins = new NMarginsL(10, 20, 10, 10);
                chart.Enable3D = true;

                chart.Width = 70;
                chart.Depth = 70;
                chart.Height = 5;

                chart.Projection.SetPredefinedProjection((Nevron.GraphicsCore.PredefinedProjection)9);
                chart.LightModel.SetPredefinedLightModel((Nevron.GraphicsCore.PredefinedLightModel)0);

                //Turn off side walls
                chart.Wall(ChartWallType.InnerXWall).Visible = false;
                chart.Wall(ChartWallType.InnerYWall).Visible = false;

                string xAxisTitle;
                if (_targetAnalysisGroup != null && _targetAnalysisGroup.CurrentRecord != null && _targetAnalysisGroup.CurrentRecord.EventRecord.DeCalibrated)
                {
                    xAxisTitle = UseVolumeForSize ? "Particle Volume (fL)" : QMicro ? "Particle Diameter (µm)" : "Particle Diameter (nm)";
                }
                else
                {
                    xAxisTitle = "Blockade Magnitude (nA)";
                }

                ConfigureScatterXAxis(chart, DurationVSizeStyle, xAxisTitle);
                ConfigureScatterYAxis(chart, DurationVSizeStyle, "Blockade Baseline Duration (ms)", false);
                SetupLegend(_durationVsizeDensityPlot, chart);
                _durationVsizeDensityPlot.Panels.Add(chart);
                ConfigureDensitySeries(chart);
            }
            catch (Exception err)
            {
                HandleError("", err, false);
            }
        }


        private TraceSummaryStream CurrentTraceSummary {get; set;}

        private void ConfigureTraceSeries(NCartesianChart chart)
        {
            if (_targetAnalysisGroup == null || _targetAnalysisGroup.CurrentRecord == null)
            { return; }

            BlockadeViewerRecord blockade = _targetAnalysisGroup.CurrentRecord;
            NLineSeries dynamicSeries = (NLineSeries)chart.Series.Add(SeriesType.Line);

            //Make sure the DataStyle is not null
            if (blockade.DataStyle == null)
            {
                ConfigureDefaultDataStyle(blockade);
            }

            dynamicSeries.ClearDataPoints();
            dynamicSeries.Name = "Baseline";
            dynamicSeries.MarkerStyle.Visible = false;
            dynamicSeries.DataLabelStyle.Visible = false;
            dynamicSeries.UseXValues = true;

            //Pull current data style, should always exist as we created a default before we arrived here
            if (blockade.DataStyle == null)
            { return; }

            //assign the current datastyle fields
            if (blockade.DataStyle.TextStyle != null)
            {
                dynamicSeries.Legend.TextStyle = blockade.DataStyle.TextStyle;
            }

            dynamicSeries.BorderStyle.Color = Color.Red;
            NColorFillStyle reds = new NColorFillStyle(Color.Red);
            dynamicSeries.FillStyle = reds;
            dynamicSeries.Visible = Properties.Settings.Default.TraceBaselineVisible;

            //***********  new series
            dynamicSeries = (NLineSeries)chart.Series.Add(SeriesType.Line);
            dynamicSeries.ClearDataPoints();
            dynamicSeries.Name = "Blockade Threshold";
            dynamicSeries.MarkerStyle.Visible = false;
            dynamicSeries.DataLabelStyle.Visible = false;
            dynamicSeries.UseXValues = true;
            //Pull current data style, should always exist as we created a default before we arrived here
            if (blockade.DataStyle == null)
            { return; }

            //assign the current datastyle fields
            if (blockade.DataStyle.TextStyle != null)
            {
                dynamicSeries.Legend.TextStyle = blockade.DataStyle.TextStyle;
            }


            dynamicSeries.BorderStyle.Color = Color.Green;
            reds = new NColorFillStyle(Color.Green);
            dynamicSeries.FillStyle = reds;
            dynamicSeries.Visible = Properties.Settings.Default.ThresholdVisible;

            //***********  new series
            dynamicSeries = (NLineSeries)chart.Series.Add(SeriesType.Line);
            dynamicSeries.ClearDataPoints();
            dynamicSeries.Name = "Signal Trace";
            dynamicSeries.MarkerStyle.Visible = false;
            dynamicSeries.DataLabelStyle.Visible = false;
            dynamicSeries.UseXValues = true;
            //Pull current data style, should always exist as we created a default before we arrived here
            if (blockade.DataStyle == null)
            { return; }

            //assign the current datastyle fields
            if (blockade.DataStyle.TextStyle != null)
            {
                dynamicSeries.Legend.TextStyle = blockade.DataStyle.TextStyle;
            }

            dynamicSeries.BorderStyle.Color = Color.Black;
            reds = new NColorFillStyle(Color.Black);
            dynamicSeries.FillStyle = reds;
            dynamicSeries.Visible = Properties.Settings.Default.TraceVisible;

        }


        private void DrawBlockadeTracePlot()
        {
            try
            {
                if (_blockadeTracePlot == null || _blockadeTracePlot.Charts.Count < 1 || _blockadeTracePlot.Charts[0].Series.Count < 2)
                {
                    InitialiseBlockadeTracePlot();
                }

                NChart chart = _blockadeTracePlot.Charts[0];
                chart.Axis(StandardAxis.Depth).Visible = false;
                //Axis legend each piece
                NScaleStripStyle strip = new NScaleStripStyle(new NColorFillStyle(Color.Beige), null, true, 0, 0, 1, 1);
                strip.SetShowAtWall(ChartWallType.InnerYWall, true);
                strip.SetShowAtWall(ChartWallType.InnerXWall, true);

                strip.Interlaced = true;
                NLinearScaleConfigurator scaleConfigurator = new NLinearScaleConfigurator();
                chart.Axis(StandardAxis.PrimaryY).ScaleConfigurator = scaleConfigurator;
                scaleConfigurator.StripStyles.Add(strip);
                scaleConfigurator.Title.Text = "Current (nA)";

                NLinearScaleConfigurator scaleConfigurator2 = new NLinearScaleConfigurator();
                chart.Axis(StandardAxis.PrimaryX).ScaleConfigurator = scaleConfigurator2;
                scaleConfigurator2.Title.Text = "Time (s)";

                scaleConfigurator2.RoundToTickMax = true;
                scaleConfigurator2.RoundToTickMin = true;
                scaleConfigurator.RoundToTickMin = true;
                scaleConfigurator.RoundToTickMax = true;




                NLineSeries fittedSeries = (NLineSeries)chart.Series[0];
                NLineSeries traceSeries = (NLineSeries)chart.Series[1];

                fittedSeries.ClearDataPoints();
                traceSeries.ClearDataPoints();

                chart.Refresh();

                //Configure Trace
                traceSeries.Name = "Signal";
                traceSeries.InflateMargins = false;
                traceSeries.DataLabelStyle.Visible = false;
                traceSeries.MarkerStyle.Visible = false;
                traceSeries.ShadowStyle.Type = ShadowType.None;
                traceSeries.UseXValues = true;


                //configure sub
                fittedSeries.Name = "fitted";
                fittedSeries.InflateMargins = false;
                fittedSeries.DataLabelStyle.Visible = false;
                fittedSeries.MarkerStyle.Visible = false;
                fittedSeries.ShadowStyle.Type = ShadowType.None;
                fittedSeries.UseXValues = true;


                if (blockadeDataStreamBindingSource != null && blockadeDataStreamBindingSource.Current != null)
                {
                    foreach (EnigmaDataRecord row in ((Blockade)blockadeDataStreamBindingSource.Current).BlockadeData)
                    {
                        traceSeries.AddDataPoint(new NDataPoint(row.EdrTime, row.EdrSignal));
                        fittedSeries.AddDataPoint(new NDataPoint(row.EdrTime, row.EdrFitted));
                    }
                }


                NStyleSheet sheet = NStyleSheet.CreatePredefinedStyleSheet(PredefinedStyleSheet.Default);
                sheet.Apply(_blockadeTracePlot.Document);
                _blockadeTracePlot.Refresh();

            }
            catch (Exception err)
            {
                HandleError("", err, false);
            }

        }


        private void DrawFullTracePlot()
        {
            try
            {
                if (_fullTracePlot == null || _fullTracePlot.Charts == null || _fullTracePlot.Charts.Count < 1)
                {
                    InitialiseFullTracePlot();
                }

                if (_fullTracePlot ==null) { return; }

                if (_fullTracePlot.Charts != null)
                {
                    NChart chart = _fullTracePlot.Charts[0];


                    if (_targetAnalysisGroup == null || _targetAnalysisGroup.Data == null || _targetAnalysisGroup.Data.Count < 1)
                    {
                        return;                        
                    }

                    NLineSeries fittedMax = (NLineSeries)chart.Series[0];
                    NLineSeries threshold = (NLineSeries)chart.Series[1];
                    NLineSeries trace = (NLineSeries)chart.Series[2];

                    fittedMax.ClearDataPoints();
                    threshold.ClearDataPoints();
                    trace.ClearDataPoints();

                    _fullTracePlot.Refresh();

                    if (chart != null)
                    {
                        //Ensure trace was not deleted from ram
                        if (CurrentTraceSummary == null)
                        {
                            LoadCurrentTraceSummary();
                        }

                        if (CurrentTraceSummary == null || CurrentTraceSummary.Data == null || CurrentTraceSummary.Data.Count < 1)
                        {
                            return;
                        }

                        NLineSeries fittedMaxS = (NLineSeries)chart.Series[0];
                        NLineSeries thresholdS = (NLineSeries)chart.Series[1];
                        NLineSeries traceS = (NLineSeries)chart.Series[2];

                        //Clear the series
                        fittedMaxS.ClearDataPoints();
                        thresholdS.ClearDataPoints();
                        traceS.ClearDataPoints();

                        foreach (SummaryTraceData s in CurrentTraceSummary.Data)
                        {
                            if (Properties.Settings.Default.TraceBaselineVisible) // show trace FittedMax
                            {
                                double value = s.FittedMax < -10000 ? 0 : s.FittedMax;
                                fittedMaxS.Values.Add(value);
                                fittedMaxS.XValues.Add(s.Time);

                                NListDataSeries.FastAddRange(fittedMaxS.Values, new double[] { value });
                                NListDataSeries.FastAddRange(fittedMaxS.XValues, new double[] { s.Time });                                


                                value = s.FittedMin > 10000 ? 0 : s.FittedMin;
                                fittedMaxS.Values.Add(value);
                                fittedMaxS.XValues.Add(s.Time);

                                NListDataSeries.FastAddRange(fittedMaxS.Values, new double[] {value });
                                NListDataSeries.FastAddRange(fittedMaxS.XValues, new double[] {s.Time });                                
                            }

                            //---------threshold data
                            if (Properties.Settings.Default.ThresholdVisible)
                            {
                                double threshhold_value = s.RMSMax < -10000 ? s.FittedMax : s.FittedMax - 6 * s.RMSMax;
                                thresholdS.Values.Add(threshhold_value);
                                thresholdS.XValues.Add(s.Time);

                                NListDataSeries.FastAddRange(thresholdS.Values, new double[] { threshhold_value });
                                NListDataSeries.FastAddRange(thresholdS.XValues, new double[] { s.Time });                                


                                threshhold_value = s.RMSMin > 10000 ? s.FittedMin : s.FittedMin - 6 * s.RMSMax;
                                thresholdS.Values.Add(threshhold_value);
                                thresholdS.XValues.Add(s.Time);

                                NListDataSeries.FastAddRange(thresholdS.Values, new double[] { threshhold_value });
                                NListDataSeries.FastAddRange(thresholdS.XValues, new double[] { s.Time });                                
                            }



                            //----------- trace data
                            if (Properties.Settings.Default.TraceVisible)
                            {
                                double trace_value = s.SignalMax < -10000 ? 0 : s.SignalMax;
                                traceS.Values.Add(trace_value);
                                traceS.XValues.Add(s.Time);

                                NListDataSeries.FastAddRange(traceS.Values, new double[] { trace_value });
                                NListDataSeries.FastAddRange(traceS.XValues, new double[] { s.Time });                                
                                                                

                                trace_value = s.SignalMin > 10000 ? 0 : s.SignalMin;
                                traceS.Values.Add(trace_value);
                                traceS.XValues.Add(s.Time);

                                NListDataSeries.FastAddRange(traceS.Values, new double[] { trace_value });
                                NListDataSeries.FastAddRange(traceS.XValues, new double[] { s.Time });                                
                            }

                        }

                        _fullTracePlot.Refresh();
                    }
                }
            }
            catch (Exception err)
            {
                HandleError("", err, false);
            }
        }

        private void DrawRMSTracePlot()
        {
            try
            {
                if (_targetAnalysisGroup == null || _targetAnalysisGroup.Data.Count < 1)
                {
                    return;
                }

                if (_rmsTracePlot == null)
                {
                    InitialiseRMSTracePlot();
                }

                if (_rmsTracePlot != null)
                {
                    NChart chart = _rmsTracePlot.Charts[0];


                    if (CurrentTraceZoom == null)
                    {
                        LoadCurrentTraceZoom();
                    }

                    if (CurrentTraceZoom == null) { return; }


                    NLineSeries fittedMax = (NLineSeries)chart.Series[0];
                    NLineSeries fittedMin = (NLineSeries)chart.Series[1];
                    NLineSeries customBlockade = (NLineSeries)chart.Series[2];

                    customBlockade.ClearDataPoints();
                    fittedMin.ClearDataPoints();
                    fittedMax.ClearDataPoints();

                    fittedMin.Visible = true;
                    customBlockade.Visible = false;
                    UpdateBlockadeHighlight();

                    _rmsTracePlot.Refresh();

                }
            }
            catch (Exception err)
            {
                HandleError("", err, false);
            }

        }

        private void DrawZoomTracePlot()
        {
            try
            {
                if (_zoomTracePlot == null)
                {
                    InitialiseZoomTracePlot();
                }

                if (_zoomTracePlot != null)
                {
                    NChart chart = _zoomTracePlot.Charts[0];

                    NLineSeries fittedMax = (NLineSeries)chart.Series[0];
                    NLineSeries trace = (NLineSeries)chart.Series[1];
                    NLineSeries blockade = (NLineSeries)chart.Series[2];


                    //Clear all the series
                    blockade.ClearDataPoints();   //pulses
                    trace.ClearDataPoints();	// trace
                    fittedMax.ClearDataPoints();	// FittedMax					
                    RemoveBlockadeHighlight();

                    if (_targetAnalysisGroup != null && _targetAnalysisGroup.Data.Count > 0)
                    {
                        if (CurrentTraceZoom == null)
                        {
                            LoadCurrentTraceZoom();
                        }

                        if (CurrentTraceZoom != null)
                        {
                            UpdateBlockadeHighlight();

                            foreach (TraceBlockData td in CurrentTraceZoom)
                            {
                                if (td == null) { break; }

                                if (Properties.Settings.Default.TraceBaselineVisible) // show trace
                                {
                                    float fittedMax_value = td.Fitted < -10000 ? (float)0 : td.Fitted;
                                    fittedMax.Values.Add(fittedMax_value);
                                    fittedMax.XValues.Add(td.Time);
                                }

                                if (Properties.Settings.Default.TraceVisible)
                                {
                                    float fittedTrace_value = td.Signal < -10000 ? (float)0 : td.Signal;

                                    blockade.Values.Add(fittedTrace_value);
                                    blockade.XValues.Add(td.Time);
                                }
                            }
                        }
                    }

                    _zoomTracePlot.Refresh();
                }
            }
            catch (Exception err)
            {
                HandleError("", err, false);
            }
        }

        private void GenerateCurrentTraceSummary()
        {
            ProgressWindow pWin = new ProgressWindow();
            pWin.Left = Location.X + 100;
            pWin.Top = Location.Y + 100;
            pWin.ButtonVisible(false);

            ThreadPool.QueueUserWorkItem(GenerateTraceSummary, pWin);

            pWin.StartPosition = FormStartPosition.CenterParent;
            pWin.ShowDialog(this);
        }

        void GenerateTraceSummary(object state)
        {
            ProgressWindow pWin = null;

            try
            {
                if (state is ProgressWindow)
                {
                    pWin = (ProgressWindow)state;

                    pWin.Begin();

                    pWin.SetText("Creating Trace Summary");
                    pWin.SetTitle("Trace Plot");
                    pWin.SetMarquee(true);
                }

                CurrentTraceSummary = null;

                string arcFile = _targetAnalysisGroup.CurrentRecord.ArchiveFile;
                string dataFile = _targetAnalysisGroup.CurrentRecord.EventRecord.DeSampleRecord.RawFile;
                int pointsPerInterval = Convert.ToInt32(_targetAnalysisGroup.CurrentRecord.EventRecord.DeStatistics.RunTime * 10.0);

                if (pointsPerInterval < 1)
                {
                    pointsPerInterval = 1;
                }

                TraceProcessor tp = new TraceProcessor();
                CurrentTraceSummary = tp.GenerateTraceSummary(arcFile, dataFile, Convert.ToInt32(pointsPerInterval));
            }
            catch (Exception err)
            {
                CurrentTraceSummary = null;
                Debug.WriteLine(err);
            }
            finally
            {
                if (pWin != null)
                {
                    pWin.End();
                }
            }
        }



    }
}
