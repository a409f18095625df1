
/*
 * Fills a FastReport report's parameters and captions from one BlockadeViewerRecord's statistics
 * and sample details. The size section's units and number formats depend on the calibration state,
 * the volume setting and QMicro. The rest of the class manages analysis groups for the tree: it
 * adds records (samples go ahead of calibration files), gives each record a colour not already
 * used in the group, copies filter flags and builds new groups from the editor dialog. Every chart
 * style property and CurrentGroupIndex goes through _targetAnalysisGroup, which
 * ChangeAnalysisGroupTo replaces, so swapping the target swaps all of them at once.
 */
namespace AlvoTo
{
  using DevComponents.AdvTree;
  using DevComponents.DotNetBar;
  using SyvoVik;
  using System;
  using System.Collections.Generic;
  using System.Drawing;
  using System.Linq;
  using System.Windows.Forms;

  public partial class BlockadeViewer : Office2007Form
  {
    #region CLASS FUNCTIONS

    /// <summary>
    /// Writes the run statistics as preformatted strings. RunTime is end minus start with one
    /// decimal, so a start of 15.0 and an end of 75.5 give "60.5". ParticleRate is the blockade
    /// frequency times 60, so 2.5 gives "150.0".
    /// </summary>
    void SetRunStats(BlockadeViewerRecord data, FastReport.Report report)
    {
      report.SetParameterValue("RunTime", $"{data.EventRecord.DeStatistics.BsEndTime - data.EventRecord.DeStatistics.BsStartTime:0.0}");
      report.SetParameterValue("ParticleCount", data.EventRecord.DeStatistics.BsBlockadeCount);
      report.SetParameterValue("ParticleRate", $"{data.EventRecord.DeStatistics.BsBlockadeFrequency * 60:0.0}");
      report.SetParameterValue("AverageCurrent", $"{data.EventRecord.DeStatistics.BsAverageTraceValue:0.00}");
      // Only a positive RMS is shown, scaled by 1000 to two decimals (0.0042 gives "4.20"). Zero
      // or a negative value gives "N/A".
      if (data.EventRecord.DeStatistics.BsAverageRMSValue > 0)
        report.SetParameterValue("AverageRMS", $"{data.EventRecord.DeStatistics.BsAverageRMSValue * 1000:0.00}");
      else
        report.SetParameterValue("AverageRMS", "N/A");
    }

    /// <summary>
    /// Copies the sample identity fields into parameters unchanged. Only the dilution is formatted,
    /// rounded to a whole number with "0", so 10.4 gives "10".
    /// </summary>
    void SetSampleDetails(BlockadeViewerRecord data, FastReport.Report report)
    {
      report.SetParameterValue("Investigation", data.EventRecord.DeExperiment);
      report.SetParameterValue("SampleLabel", data.EventRecord.DeSampleName);
      report.SetParameterValue("SampleID", data.EventRecord.DeID);
      report.SetParameterValue("Electrolyte", data.EventRecord.DeElectrolyteId);
      report.SetParameterValue("DilutionFactor", $"{data.EventRecord.DeDilution:0}");
      report.SetParameterValue("Notes", data.EventRecord.DeNotes);
    }

    /// <summary>
    /// Sets the caption text and the value for each size row. Calibrated data uses fL in volume
    /// mode, µm when QMicro is set and nm otherwise; uncalibrated data uses nA. A caption object
    /// the template doesn't contain is skipped, so the value is still set. Every branch writes the
    /// same parameter names, including "ModeDiameter" for the mode in volume mode.
    /// </summary>
    void SetSizeDetails(BlockadeViewerRecord data, FastReport.Report report)
    {
      if (data.EventRecord.DeCalibrated)
      {
        // Volume mode is tested first, so it wins when QMicro is also set.
        if (this.UseVolumeForSize)
        {
          var textObj = report.FindObject("MaxParticleSizeText") as FastReport.TextObject;
          if (textObj != null)
          {
            textObj.Text = "Particle Volume - Max. (fL):";
          }

          textObj = report.FindObject("MinParticleSizeText") as FastReport.TextObject;
          if (textObj != null)
          {
            textObj.Text = "Particle Volume - Min. (fL):";
          }

          textObj = report.FindObject("MeanParticleSizeText") as FastReport.TextObject;
          if (textObj != null)
          {
            textObj.Text = "Particle Volume - Mean (fL):";
          }

          textObj = report.FindObject("ModeParticleSizeText") as FastReport.TextObject;
          if (textObj != null)
          {
            textObj.Text = "Particle Volume - Mode (fL):";
          }

          textObj = report.FindObject("d10Text") as FastReport.TextObject;
          if (textObj != null)
          {
            textObj.Text = "d10 (fL):";
          }

          textObj = report.FindObject("d90Text") as FastReport.TextObject;
          if (textObj != null)
          {
            textObj.Text = "d90 (fL):";
          }

          textObj = report.FindObject("d50Text") as FastReport.TextObject;
          if (textObj != null)
          {
            textObj.Text = "d50 (fL):";
          }



          // Values from 0.1 to 1000 inclusive get two decimals; all others use scientific
          // notation, so 1500 gives "1.50e+03" and 0.05 gives "5.00e-02".
          if (data.EventRecord.DeStatistics.BsBlockadeSizeMaximum >= 0.1 &&
              data.EventRecord.DeStatistics.BsBlockadeSizeMaximum <= 1000)
            report.SetParameterValue("MaxParticleSize", $"{data.EventRecord.DeStatistics.BsBlockadeSizeMaximum:0.00}");
          else
            report.SetParameterValue("MaxParticleSize",
              $"{data.EventRecord.DeStatistics.BsBlockadeSizeMaximum:0.00e+00}");
          if (data.EventRecord.DeStatistics.BsBlockadeSizeMinimum >= 0.1 &&
              data.EventRecord.DeStatistics.BsBlockadeSizeMinimum <= 1000)
            report.SetParameterValue("MinParticleSize", $"{data.EventRecord.DeStatistics.BsBlockadeSizeMinimum:0.00}");
          else
            report.SetParameterValue("MinParticleSize",
              $"{data.EventRecord.DeStatistics.BsBlockadeSizeMinimum:0.00e+00}");
          if (data.EventRecord.DeStatistics.BsBlockadeSizeMean >= 0.1 &&
              data.EventRecord.DeStatistics.BsBlockadeSizeMean <= 1000)
            report.SetParameterValue("MeanParticleSize", $"{data.EventRecord.DeStatistics.BsBlockadeSizeMean:0.00}");
          else
            report.SetParameterValue("MeanParticleSize",
              $"{data.EventRecord.DeStatistics.BsBlockadeSizeMean:0.00e+00}");
          if (data.EventRecord.DeStatistics.BsBlockadeSizeMode >= 0.1 &&
              data.EventRecord.DeStatistics.BsBlockadeSizeMode <= 1000)
            report.SetParameterValue("ModeDiameter", $"{data.EventRecord.DeStatistics.BsBlockadeSizeMode:0.00}");
          else
            report.SetParameterValue("ModeDiameter", $"{data.EventRecord.DeStatistics.BsBlockadeSizeMode:0.00e+00}");
          if (data.EventRecord.DeStatistics.BsD10 >= 0.1 && data.EventRecord.DeStatistics.BsD10 <= 1000)
            report.SetParameterValue("D10", $"{data.EventRecord.DeStatistics.BsD10:0.00}");
          else
            report.SetParameterValue("D10", $"{data.EventRecord.DeStatistics.BsD10:0.00e+00}");
          if (data.EventRecord.DeStatistics.BsD90 >= 0.1 && data.EventRecord.DeStatistics.BsD90 <= 1000)
            report.SetParameterValue("D90", $"{data.EventRecord.DeStatistics.BsD90:0.00}");
          else
            report.SetParameterValue("D90", $"{data.EventRecord.DeStatistics.BsD90:0.00e+00}");
          // The d90/d10 ratio is computed only when d10 is positive; otherwise the parameter is
          // "N/A". For example, d90 12 and d10 3 give "4.00".
          if (data.EventRecord.DeStatistics.BsD10 > 0)
          {
            var d90D10 = data.EventRecord.DeStatistics.BsD90 / data.EventRecord.DeStatistics.BsD10;
            if (d90D10 >= 0.1 && d90D10 <= 1000)
              report.SetParameterValue("D90D10", $"{d90D10:0.00}");
            else
              report.SetParameterValue("D90D10", $"{d90D10:0.00e+00}");
          }
          else
            report.SetParameterValue("D90D10", "N/A");
          // The D50 parameter takes the median statistic, not a separate d50 field.
          if (data.EventRecord.DeStatistics.BsBlockadeSizeMedian >= 0.1 &&
              data.EventRecord.DeStatistics.BsBlockadeSizeMedian <= 1000)
            report.SetParameterValue("D50", $"{data.EventRecord.DeStatistics.BsBlockadeSizeMedian:0.00}");
          else
            report.SetParameterValue("D50", $"{data.EventRecord.DeStatistics.BsBlockadeSizeMedian:0.00e+00}");
          // Span is (d90 − d10) / median, so d90 9, d10 3 and median 6 give "1.00". Unlike the
          // other values it has only a lower bound: anything below 0.1 becomes scientific
          // notation, and large spans stay fixed-point.
          var span = (data.EventRecord.DeStatistics.BsD90 - data.EventRecord.DeStatistics.BsD10) /
                     data.EventRecord.DeStatistics.BsBlockadeSizeMedian;
          if (span >= 0.1)
            report.SetParameterValue("Span", $"{span:0.00}");
          else
            report.SetParameterValue("Span", $"{span:0.00e+00}");
        }
        else if (QMicro)
        {
          var textObj = report.FindObject("MaxParticleSizeText") as FastReport.TextObject;
          if (textObj != null)
          {
            textObj.Text = "Particle Diameter - Max. (µm):";
          }

          textObj = report.FindObject("MinParticleSizeText") as FastReport.TextObject;
          if (textObj != null)
          {
            textObj.Text = "Particle Diameter - Min. (µm):";
          }

          textObj = report.FindObject("MeanParticleSizeText") as FastReport.TextObject;
          if (textObj != null)
          {
            textObj.Text = "Particle Diameter - Mean (µm):";
          }

          textObj = report.FindObject("ModeParticleSizeText") as FastReport.TextObject;
          if (textObj != null)
          {
            textObj.Text = "Particle Diameter - Mode (µm):";
          }

          textObj = report.FindObject("d10Text") as FastReport.TextObject;
          if (textObj != null)
          {
            textObj.Text = "d10 (µm):";
          }

          textObj = report.FindObject("d90Text") as FastReport.TextObject;
          if (textObj != null)
          {
            textObj.Text = "d90 (µm):";
          }

          textObj = report.FindObject("d50Text") as FastReport.TextObject;
          if (textObj != null)
          {
            textObj.Text = "d50 (µm):";
          }

          // In µm mode every value has two fixed decimals, whatever its size, with no switch to
          // scientific notation.
          report.SetParameterValue("MaxParticleSize", $"{data.EventRecord.DeStatistics.BsBlockadeSizeMaximum:0.00}");
          report.SetParameterValue("MinParticleSize", $"{data.EventRecord.DeStatistics.BsBlockadeSizeMinimum:0.00}");
          report.SetParameterValue("MeanParticleSize", $"{data.EventRecord.DeStatistics.BsBlockadeSizeMean:0.00}");
          report.SetParameterValue("ModeDiameter", $"{data.EventRecord.DeStatistics.BsBlockadeSizeMode:0.00}");
          report.SetParameterValue("D10", $"{data.EventRecord.DeStatistics.BsD10:0.00}");
          report.SetParameterValue("D90", $"{data.EventRecord.DeStatistics.BsD90:0.00}");
          if (data.EventRecord.DeStatistics.BsD10 > 0)
            report.SetParameterValue("D90D10",
              $"{data.EventRecord.DeStatistics.BsD90 / data.EventRecord.DeStatistics.BsD10:0.00}");
          else
            report.SetParameterValue("D90D10", "N/A");
          report.SetParameterValue("D50", $"{data.EventRecord.DeStatistics.BsBlockadeSizeMedian:0.00}");
          var span = (data.EventRecord.DeStatistics.BsD90 - data.EventRecord.DeStatistics.BsD10) /
                     data.EventRecord.DeStatistics.BsBlockadeSizeMedian;
          if (span >= 0.1)
            report.SetParameterValue("Span", $"{span:0.00}");
          else
            report.SetParameterValue("Span", $"{span:0.00e+00}");
        }
        else
        {

          var textObj = report.FindObject("MaxParticleSizeText") as FastReport.TextObject;
          if (textObj != null)
          {
            textObj.Text = "Particle Diameter - Max. (nm):";
          }

          textObj = report.FindObject("MinParticleSizeText") as FastReport.TextObject;
          if (textObj != null)
          {
            textObj.Text = "Particle Diameter - Min. (nm):";
          }

          textObj = report.FindObject("MeanParticleSizeText") as FastReport.TextObject;
          if (textObj != null)
          {
            textObj.Text = "Particle Diameter - Mean (nm):";
          }

          textObj = report.FindObject("ModeParticleSizeText") as FastReport.TextObject;
          if (textObj != null)
          {
            textObj.Text = "Particle Diameter - Mode (nm):";
          }

          textObj = report.FindObject("d10Text") as FastReport.TextObject;
          if (textObj != null)
          {
            textObj.Text = "d10 (nm):";
          }

          textObj = report.FindObject("d90Text") as FastReport.TextObject;
          if (textObj != null)
          {
            textObj.Text = "d90 (nm):";
          }

          textObj = report.FindObject("d50Text") as FastReport.TextObject;
          if (textObj != null)
          {
            textObj.Text = "d50 (nm):";
          }


          // nm values are rounded to whole numbers, so 123.6 gives "124"; the d90/d10 ratio still
          // keeps two decimals.
          report.SetParameterValue("MaxParticleSize", $"{data.EventRecord.DeStatistics.BsBlockadeSizeMaximum:0}");
          report.SetParameterValue("MinParticleSize", $"{data.EventRecord.DeStatistics.BsBlockadeSizeMinimum:0}");
          report.SetParameterValue("MeanParticleSize", $"{data.EventRecord.DeStatistics.BsBlockadeSizeMean:0}");
          report.SetParameterValue("ModeDiameter", $"{data.EventRecord.DeStatistics.BsBlockadeSizeMode:0}");
          report.SetParameterValue("D10", $"{data.EventRecord.DeStatistics.BsD10:0}");
          report.SetParameterValue("D90", $"{data.EventRecord.DeStatistics.BsD90:0}");
          if (data.EventRecord.DeStatistics.BsD10 > 0)
            report.SetParameterValue("D90D10",
              $"{data.EventRecord.DeStatistics.BsD90 / data.EventRecord.DeStatistics.BsD10:0.00}");
          else
            report.SetParameterValue("D90D10", "N/A");
          report.SetParameterValue("D50", $"{data.EventRecord.DeStatistics.BsBlockadeSizeMedian:0}");
          var span = (data.EventRecord.DeStatistics.BsD90 - data.EventRecord.DeStatistics.BsD10) /
                     data.EventRecord.DeStatistics.BsBlockadeSizeMedian;
          if (span >= 0.1)
            report.SetParameterValue("Span", $"{span:0.00}");
          else
            report.SetParameterValue("Span", $"{span:0.00e+00}");
        }
      }
      else
      {
        var textObj = report.FindObject("MaxParticleSizeText") as FastReport.TextObject;
        if (textObj != null)
        {
          textObj.Text = "Relative Particle Size - Max. (nA):";
        }

        textObj = report.FindObject("MinParticleSizeText") as FastReport.TextObject;
        if (textObj != null)
        {
          textObj.Text = "Relative Particle Size - Min. (nA):";
        }

        textObj = report.FindObject("MeanParticleSizeText") as FastReport.TextObject;
        if (textObj != null)
        {
          textObj.Text = "Relative Particle Size - Mean (nA):";
        }

        textObj = report.FindObject("ModeParticleSizeText") as FastReport.TextObject;
        if (textObj != null)
        {
          textObj.Text = "Relative Particle Size - Mode (nA):";
        }

        textObj = report.FindObject("d10Text") as FastReport.TextObject;
        if (textObj != null)
        {
          textObj.Text = "d10 (nA):";
        }

        textObj = report.FindObject("d90Text") as FastReport.TextObject;
        if (textObj != null)
        {
          textObj.Text = "d90 (nA):";
        }

        textObj = report.FindObject("d50Text") as FastReport.TextObject;
        if (textObj != null)
        {
          textObj.Text = "d50 (nA):";
        }


        // Uncalibrated nA values use three decimals, and so does the ratio. Span keeps two
        // decimals, and its exponent format "0.00e+0" allows a single exponent digit, so 0.05
        // gives "5.00e-2".
        report.SetParameterValue("MaxParticleSize", $"{data.EventRecord.DeStatistics.BsBlockadeSizeMaximum:0.000}");
        report.SetParameterValue("MinParticleSize", $"{data.EventRecord.DeStatistics.BsBlockadeSizeMinimum:0.000}");
        report.SetParameterValue("MeanParticleSize", $"{data.EventRecord.DeStatistics.BsBlockadeSizeMean:0.000}");
        report.SetParameterValue("ModeDiameter", $"{data.EventRecord.DeStatistics.BsBlockadeSizeMode:0.000}");
        report.SetParameterValue("D10", $"{data.EventRecord.DeStatistics.BsD10:0.000}");
        report.SetParameterValue("D90", $"{data.EventRecord.DeStatistics.BsD90:0.000}");
        if (data.EventRecord.DeStatistics.BsD10 > 0)
          report.SetParameterValue("D90D10",
            $"{data.EventRecord.DeStatistics.BsD90 / data.EventRecord.DeStatistics.BsD10:0.000}");
        else
          report.SetParameterValue("D90D10", "N/A");
        report.SetParameterValue("D50", $"{data.EventRecord.DeStatistics.BsBlockadeSizeMedian:0.000}");
        var span = (data.EventRecord.DeStatistics.BsD90 - data.EventRecord.DeStatistics.BsD10) /
                   data.EventRecord.DeStatistics.BsBlockadeSizeMedian;
        if (span >= 0.1)
          report.SetParameterValue("Span", $"{span:0.00}");
        else
          report.SetParameterValue("Span", $"{span:0.00e+0}");
      }
    }

    /// <summary>
    /// Returns the position of the selected node's record within the target group's Data. It is -1
    /// when nothing is selected, when the node's Tag is not a BlockadeViewerRecord, or when that
    /// record belongs to a different group.
    /// </summary>
    protected int CurrentGroupIndex
    {
      get
      {
        if (advTree1.SelectedNode != null && advTree1.SelectedNode.Tag != null &&
            advTree1.SelectedNode.Tag is BlockadeViewerRecord)
          return _targetAnalysisGroup.Data.IndexOf((BlockadeViewerRecord) advTree1.SelectedNode.Tag);
        return -1;
      }
    }

    /// <summary>
    /// This and the chart style properties below read and write the current target group's own
    /// style, so styles are kept per group. They need _targetAnalysisGroup to be non-null.
    /// </summary>
    ChartStyle DurationHistogramStyle
    {
      get => _targetAnalysisGroup.DurationHistogramStyle;
      set => _targetAnalysisGroup.DurationHistogramStyle = value;
    }

    ChartStyle ChargeHistogramStyle
    {
      get => _targetAnalysisGroup.ChargeHistogramStyle;
      set => _targetAnalysisGroup.ChargeHistogramStyle = value;
    }

    ChartStyle DurationVFwhmStyle
    {
      get => _targetAnalysisGroup.DurationVFwhmStyle;
      set => _targetAnalysisGroup.DurationVFwhmStyle = value;
    }

    ChartStyle DurationvChargeStyle
    {
      get => _targetAnalysisGroup.DurationvChargeStyle;
      set => _targetAnalysisGroup.DurationvChargeStyle = value;
    }

    ChartStyle DurationVSizeStyle
    {
      get => _targetAnalysisGroup.DurationVSizeStyle;
      set => _targetAnalysisGroup.DurationVSizeStyle = value;
    }

    ChartStyle ChargevSizeStyle
    {
      get => _targetAnalysisGroup.ChargevSizeStyle;
      set => _targetAnalysisGroup.ChargevSizeStyle = value;
    }

    ChartStyle FwhmHistogramStyle
    {
      get => _targetAnalysisGroup.FwhmHistogramStyle;
      set => _targetAnalysisGroup.FwhmHistogramStyle = value;
    }

    ChartStyle FwhmVSizeStyle
    {
      get => _targetAnalysisGroup.FwhmVSizeStyle;
      set => _targetAnalysisGroup.FwhmVSizeStyle = value;
    }

    ChartStyle MeanDurationPlotStyle
    {
      get => _targetAnalysisGroup.MeanDurationPlotStyle;
      set => _targetAnalysisGroup.MeanDurationPlotStyle = value;
    }

    ChartStyle FullTracePlotStyle
    {
      get => _targetAnalysisGroup.FullTracePlotStyle;
      set => _targetAnalysisGroup.FullTracePlotStyle = value;
    }

    ChartStyle RMSTracePlotStyle
    {
      get => _targetAnalysisGroup.RMSTracePlotStyle;
      set => _targetAnalysisGroup.RMSTracePlotStyle = value;
    }

    ChartStyle MeanSizePlotStyle
    {
      get => _targetAnalysisGroup.MeanSizePlotStyle;
      set => _targetAnalysisGroup.MeanSizePlotStyle = value;
    }
    ChartStyle ParticleRateStyle
    {
      get => _targetAnalysisGroup.ParticleRateStyle;
      set => _targetAnalysisGroup.ParticleRateStyle = value;
    }
    ChartStyle SizeHistogramStyle
    {
      get => _targetAnalysisGroup.SizeHistogramStyle;
      set => _targetAnalysisGroup.SizeHistogramStyle = value;
    }

    /// <summary>
    /// Appends a record to a group. A Sample record going into a group that already holds
    /// calibration files is redirected to the insert overload at the first calibration index, so
    /// samples stay ahead of calibrations.
    /// </summary>
    void AddDataToAnalysisGroup(AnalysisGroup ag, BlockadeViewerRecord detectedEvents)
    {
      try
      {
        // The colour search starts at the group's current record count and moves up one predefined
        // colour at a time.
        var nextPredefinedColour = ag.Data.Count;
        if (detectedEvents.EventRecord.DeSampleRecord.SrType == SaveRecordType.Sample && CalibrationFileCount(ag) > 0)
        {
          var insertPoint = GetIndexOfFirstCalibrationFile(ag);
          AddDataToAnalysisGroup(ag, detectedEvents, insertPoint);
          return;
        }

        if (detectedEvents.DataStyle != null)
        {
          // Keeps replacing the colour until no record already in the group uses it. In a group of
          // 3, the candidates tried are PreDefinedColors(3), then 4, and so on.
          while (ColorExistsInGroup(detectedEvents.DataStyle.Colour, ag))
            detectedEvents.DataStyle.Colour = PreDefinedColors(nextPredefinedColour++);
        }

        // A record without a style gets a default one here instead of going through the colour
        // check above.
        if (detectedEvents.DataStyle == null)
        {
          ConfigureDefaultDataStyle(detectedEvents, ag);
        }

        // Adding a plotted record resets the group's size axes to automatic scaling.
        if (detectedEvents.EventRecord.DePlot)
        {
          SetSizeAxesToAuto(ag);
        }

        // Only when the group already has more than one record does the new record take the first
        // record's filter flags. With zero or one record it keeps its own flags.
        if (ag.Data.Count > 1)
        {
          detectedEvents.EventRecord.DeFilterInverted = ag.Data[0].EventRecord.DeFilterInverted;
          detectedEvents.EventRecord.DeFilterOn = ag.Data[0].EventRecord.DeFilterOn;
        }

        ag.Data.Add(detectedEvents);
        // The first group in _analysisGroups is never marked modified by an append; every other
        // group is.
        if (ag != _analysisGroups[0])
          ag.ContainsModifiedData = true;
        // Usage is counted only when the improvement-data setting is on, always under the DragDrop
        // feature name.
        if (AlvoTo.Properties.Settings.Default.CollectImprovementData)
          SmartAssembly.ReportUsage.UsageCounter.ReportUsage(Features.DragDrop.ToString());
      }
      catch (Exception e)
      {
        // Any exception goes to HandleError, and whatever steps already ran stay in effect.
        HandleError("", e, false);
      }
    }

    /// <summary>
    /// Inserts a record at a given position. A negative index or one at or past the count falls
    /// back to the appending overload. Unlike appending, a default style is set after the insert
    /// rather than before, and the group is always marked modified.
    /// </summary>
    void AddDataToAnalysisGroup(AnalysisGroup ag, BlockadeViewerRecord detectedEvents, int insertPoint)
    {
      try
      {
        var count = ag.Data.Count;
        if (insertPoint < 0 || insertPoint >= count)
        {
          AddDataToAnalysisGroup(ag, detectedEvents);
          return;
        }

        if (detectedEvents.DataStyle != null)
        {
          // The colour search starts from the record count here, using a local copy of the count.
          while (ColorExistsInGroup(detectedEvents.DataStyle.Colour, ag))
            detectedEvents.DataStyle.Colour = PreDefinedColors(count++);
        }

        if (ag.Data.Count > 1)
        {
          detectedEvents.EventRecord.DeFilterInverted = ag.Data[0].EventRecord.DeFilterInverted;
          detectedEvents.EventRecord.DeFilterOn = ag.Data[0].EventRecord.DeFilterOn;
        }

        // Filter flags are copied before the insert, so the new record never counts toward the
        // "more than one" test.
        ag.Data.Insert(insertPoint, detectedEvents);
        if (detectedEvents.DataStyle == null)
        {
          ConfigureDefaultDataStyle(detectedEvents, ag);
        }

        if (detectedEvents.EventRecord.DePlot)
        {
          SetSizeAxesToAuto(ag);
        }

        ag.ContainsModifiedData = true;
        if (AlvoTo.Properties.Settings.Default.CollectImprovementData)
          SmartAssembly.ReportUsage.UsageCounter.ReportUsage(Features.DragDrop.ToString());
      }
      catch (Exception e)
      {
        HandleError("", e, false);
      }
    }

    /// <summary>
    /// Counts only Calibration-type records; a null group gives 0.
    /// </summary>
    int CalibrationFileCount(AnalysisGroup ag)
    {
      var count = 0;
      if (ag != null)
        count = ag.Data.Count(record => record.EventRecord.DeSampleRecord.SrType == SaveRecordType.Calibration);
      return count;
    }

    /// <summary>
    /// Selecting the group that is already the target does nothing.
    /// </summary>
    void ChangeAnalysisGroupTo(AnalysisGroup targetGroup)
    {
      if (_targetAnalysisGroup == targetGroup)
        return;


      // The UI is switched to the new group's signed state before the field changes, so during
      // that call _targetAnalysisGroup still refers to the previous group.
      SetUIToSignedGroup(targetGroup.Signed);


      _targetAnalysisGroup = targetGroup;
    }

    /// <summary>
    /// Clears each cell's Tag before removing the node's cells and child nodes. Exceptions are only
    /// written to the console.
    /// </summary>
    void ClearNode(Node node)
    {
      try
      {
        foreach (Cell cell in node.Cells)
          cell.Tag = null;
        node.Cells.Clear();
        node.Nodes.Clear();
      }
      catch (Exception e)
      {
        Console.WriteLine(e.Message);
      }
    }

    /// <summary>
    /// Clears the tracked nodes from last to first, then empties _nodeList, disposes every tree
    /// node and clears the selection. An error is only written to the console, so the steps after
    /// the failing one are skipped.
    /// </summary>
    void ClearTree()
    {
      try
      {
        for (var i = _nodeList.Count - 1; i >= 0; i--)
        {
          var node = _nodeList[i];
          ClearNode(node);

        }

        _nodeList.Clear();
        advTree1.ClearAndDisposeAllNodes();
        advTree1.SelectedNode = null;
      }
      catch (Exception e)
      {
        Console.WriteLine(e.Message);
      }
    }

    /// <summary>
    /// Scans the group's records in order; records without a style never match.
    /// </summary>
    bool ColorExistsInGroup(Color color, AnalysisGroup ag)
    {
      foreach (var record in ag.Data)
      {
        if (record.DataStyle != null && record.DataStyle.Colour == color)
          return true;
      }

      return false;
    }

    /// <summary>
    /// Returns true only when obj1 is a BlockadeViewerRecord whose EventRecord is non-null and
    /// Equals obj2. Every other case, including an exception, returns false.
    /// </summary>
    bool Compare(object obj1, DetectedEventRecord obj2)
    {
      try
      {
        if (!(obj1 is BlockadeViewerRecord))
          return false;
        if (((BlockadeViewerRecord) obj1).EventRecord == null)
          return false;
        if (((BlockadeViewerRecord) obj1).EventRecord.Equals(obj2))
          return true;
      }
      catch (Exception e)
      {
        HandleError("", e, false);
      }

      return false;
    }

    /// <summary>
    /// Builds the group editor grid with one unchecked row per record. Signed groups are skipped,
    /// and in Part 11 mode so are groups whose External is not false. includedEventRecords is
    /// filled in the same order as the rows, so row i matches record i.
    /// </summary>
    void CreateNewGroupButtonClick(object sender, EventArgs e)
    {
      try
      {
        var groupEditor = new GroupEditor();
        var row = 0;
        var includedEventRecords = new List<BlockadeViewerRecord>();
        foreach (var analysisGroup in _analysisGroups)
        {
          if (Part11Compliant && analysisGroup.External != false)
            continue;
          if (analysisGroup.Signed)
            continue;
          foreach (var record in analysisGroup.Data)
          {
            groupEditor.DataGrid.Rows.Add();
            // A row's first cell is either set to unchecked or replaced with an unchecked checkbox
            // cell, so every row starts unchecked.
            if (groupEditor.DataGrid.Rows[row].Cells[0] != null)
              groupEditor.DataGrid.Rows[row].Cells[0].Value = false;
            else
              groupEditor.DataGrid.Rows[row].Cells[0] = new DataGridViewCheckBoxCell {Value = false};
            groupEditor.DataGrid.Rows[row].Cells[1].Value = record.EventRecord.DeSampleName;
            includedEventRecords.Add(record);
            row++;
          }
        }

        if (groupEditor.ShowDialog() == DialogResult.OK)
        {
          // The new group starts empty and already marked modified, with a fresh ID and all its
          // sections expanded.
          var ag = new AnalysisGroup
          {
            Data = new List<BlockadeViewerRecord>(),
            Label = groupEditor.Label,
            Name = groupEditor.Name,
            NodeExpanded = true,
            SamplesExpanded = true,
            CalibrationExpanded = true,
            ID = Guid.NewGuid(),
            ContainsModifiedData = true
          };
          var recordIndex = 0;

          var action = "New Analysis Group created";
          // The creation is audited with the new group's ID before any records move.
          Audit.WriteEvent(Login.UserID, DateTime.Now, action, "user", ag.ID);
          // recordIndex goes up on every row, checked or not, so it stays aligned with
          // includedEventRecords. Each checked record is added to the new group, removed from its
          // old group and marked modified.
          foreach (DataGridViewRow item in groupEditor.DataGrid.Rows)
          {
            if ((bool) (item.Cells[0].Value))
            {
              _dataMovedBetweenGroups = true;
              AddDataToAnalysisGroup(ag, includedEventRecords[recordIndex]);
              RemoveFromExistingAnalysisGroup(includedEventRecords[recordIndex], false);
              includedEventRecords[recordIndex].EventRecord.DeModified = true;
            }

            recordIndex++;
          }

          // The new group is added only after the moves. Then empty groups are deleted and the
          // tree is redrawn.
          _analysisGroups.Add(ag);
          DeleteEmptyAnalysisGroups();
          RenderTree(true);
          if (AlvoTo.Properties.Settings.Default.CollectImprovementData)
            SmartAssembly.ReportUsage.UsageCounter.ReportUsage(Features.DragDrop.ToString());
        }
      }
      catch (Exception err)
      {
        HandleError("", err, false);
      }
    }

    /// <summary>
    /// Maps a chart series index to a record index in the target group. With multiple plots, only
    /// plotted records count as series; otherwise the selected record's index is returned. Errors
    /// give -1.
    /// </summary>
    int DataStyleIndex(int seriesIndex)
    {
      try
      {
        if (MultiPlots())
        {
          var numberPlotted = 0;
          var targetGroupIndex = 0;
          foreach (var data in _targetAnalysisGroup.Data)
          {
            // Because of &&, numberPlotted goes up only for plotted records. With plot flags
            // [true, false, true] and seriesIndex 1, the first record raises the count to 1, the
            // second is passed over, and the third matches, so the method returns 2.
            if (data.EventRecord.DePlot && numberPlotted++ == seriesIndex)
              return targetGroupIndex;
            targetGroupIndex++;
          }

          // No plotted record has that series position.
          return -1;
        }

        return CurrentGroupIndex;
      }
      catch (Exception err)
      {
        HandleError("", err, false);
        return -1;
      }
    }
    #endregion
  }
}
