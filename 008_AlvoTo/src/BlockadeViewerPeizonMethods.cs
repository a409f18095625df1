/*
 * Fills the named parameters and text objects of a FastReport report from one
 * BlockadeViewerRecord, mostly from the statistics on its EventRecord. Each setter takes the same
 * record and report and writes its own group of parameters: size, calibration, charge,
 * concentration, duration, measurement settings and record identity. None of these methods calls
 * another, so the caller decides the order. They read the form-level flags QMicro and
 * UseVolumeForSize, which choose the unit labels and number formats. SetCalibrationDetails is the
 * only one that writes back to the record: it may pick a default calibration file.
 */
using System;
using System.IO;
using SyvoVik;
using SyvoVik.aData;
using DevComponents.DotNetBar;
using System.Windows.Forms;
using System.Linq;
using System.Linq.Expressions;

namespace AlvoTo
{
    public partial class BlockadeViewer : DevComponents.DotNetBar.Office2007Form
    {
        /// <summary>
        /// Chooses one of four layouts from two flags, DeCalibrated and UseVolumeForSize, and from
        /// QMicro when diameter is used. Each layout sets the SizeText label and the same parameter
        /// names: MaxParticleSize, MinParticleSize, MeanParticleSize, SizeStdev, ModeDiameter, D10,
        /// D90, D90D10, D50 and Span. Only the label text and the number formats differ. D50 is
        /// filled from the median.
        /// </summary>
        private void SetBasicSizeDetails(BlockadeViewerRecord data, FastReport.Report report)
        {
            // A record that is not calibrated skips to the final else branch, which shows relative
            // sizes in nA with three decimals.
            if (data.EventRecord.DeCalibrated)
            {
                // The volume layout picks a format for each value from its magnitude. Values from
                // 0.1 up to 1000 get two fixed decimals, and all others get two-decimal scientific
                // notation. For example, 12.345 becomes "12.35" and 0.05 becomes "5.00e-02". Max,
                // Mean and D90 exclude 1000 from the fixed range, while the other values include
                // it, so exactly 1000 prints as "1.00e+03" for Max but as "1000.00" for Min.
                if (UseVolumeForSize)
                {
                    // The template must contain a TextObject named SizeText. If it is missing, the
                    // "as" cast yields null and the next line throws a NullReferenceException.
                    FastReport.TextObject textObject = report.FindObject("SizeText") as FastReport.TextObject;
                    textObject.Text = "Particle Volume (fL)";
                    if (data.EventRecord.DeStatistics.BsBlockadeSizeMaximum >= 0.1 && data.EventRecord.DeStatistics.BsBlockadeSizeMaximum < 1000)
                    {
                        report.SetParameterValue("MaxParticleSize", string.Format("{0:0.00}", data.EventRecord.DeStatistics.BsBlockadeSizeMaximum));
                    }
                    else
                    {
                        report.SetParameterValue("MaxParticleSize", string.Format("{0:0.00e+00}", data.EventRecord.DeStatistics.BsBlockadeSizeMaximum));
                    }
                    if (data.EventRecord.DeStatistics.BsBlockadeSizeMinimum >= 0.1 && data.EventRecord.DeStatistics.BsBlockadeSizeMinimum <= 1000)
                    {
                        report.SetParameterValue("MinParticleSize", string.Format("{0:0.00}", data.EventRecord.DeStatistics.BsBlockadeSizeMinimum));
                    }
                    else
                    {
                        report.SetParameterValue("MinParticleSize", string.Format("{0:0.00e+00}", data.EventRecord.DeStatistics.BsBlockadeSizeMinimum));
                    }
                    if (data.EventRecord.DeStatistics.BsBlockadeSizeMean >= 0.1 && data.EventRecord.DeStatistics.BsBlockadeSizeMean < 1000)
                    {
                        report.SetParameterValue("MeanParticleSize", string.Format("{0:0.00}", data.EventRecord.DeStatistics.BsBlockadeSizeMean));
                    }
                    else
                    {
                        report.SetParameterValue("MeanParticleSize", string.Format("{0:0.00e+00}", data.EventRecord.DeStatistics.BsBlockadeSizeMean));
                    }
                    if (data.EventRecord.DeStatistics.BsBlockadeSizeStd >= 0.1 && data.EventRecord.DeStatistics.BsBlockadeSizeStd <= 1000)
                    {
                        report.SetParameterValue("SizeStdev", string.Format("{0:0.00}", data.EventRecord.DeStatistics.BsBlockadeSizeStd));
                    }
                    else
                    {
                        report.SetParameterValue("SizeStdev", string.Format("{0:0.00e+00}", data.EventRecord.DeStatistics.BsBlockadeSizeStd));
                    }
                    if (data.EventRecord.DeStatistics.BsBlockadeSizeMode >= 0.1 && data.EventRecord.DeStatistics.BsBlockadeSizeMode <= 1000)
                    {
                        report.SetParameterValue("ModeDiameter", string.Format("{0:0.00}", data.EventRecord.DeStatistics.BsBlockadeSizeMode));
                    }
                    else
                    {
                        report.SetParameterValue("ModeDiameter", string.Format("{0:0.00e+00}", data.EventRecord.DeStatistics.BsBlockadeSizeMode));
                    }
                    if (data.EventRecord.DeStatistics.BsD10 >= 0.1 && data.EventRecord.DeStatistics.BsD10 <= 1000)
                    {
                        report.SetParameterValue("D10", string.Format("{0:0.00}", data.EventRecord.DeStatistics.BsD10));
                    }
                    else
                    {
                        report.SetParameterValue("D10", string.Format("{0:0.00e+00}", data.EventRecord.DeStatistics.BsD10));
                    }
                    if (data.EventRecord.DeStatistics.BsD90 >= 0.1 && data.EventRecord.DeStatistics.BsD90 < 1000)
                    {
                        report.SetParameterValue("D90", string.Format("{0:0.00}", data.EventRecord.DeStatistics.BsD90));
                    }
                    else
                    {
                        report.SetParameterValue("D90", string.Format("{0:0.00e+00}", data.EventRecord.DeStatistics.BsD90));
                    }
                    // The ratio is computed only when D10 is positive, which avoids dividing by
                    // zero or by a negative value. For example, D10 = 2 and D90 = 8 give 4, which
                    // is printed as "4.00". Otherwise D90D10 is set to "N/A".
                    if (data.EventRecord.DeStatistics.BsD10 > 0)
                    {
                        // The ratio goes through the same 0.1 to 1000 range test as the plain
                        // values to choose between fixed and scientific format.
                        var v = data.EventRecord.DeStatistics.BsD90 / data.EventRecord.DeStatistics.BsD10;
                        if (v >= 0.1 && v <= 1000)
                        {
                            report.SetParameterValue("D90D10", string.Format("{0:0.00}", v));
                        }
                        else
                        {
                            report.SetParameterValue("D90D10", string.Format("{0:0.00e+00}", v));
                        }
                    }
                    else
                    {
                        report.SetParameterValue("D90D10", "N/A");
                    }
                    if (data.EventRecord.DeStatistics.BsBlockadeSizeMedian >= 0.1 && data.EventRecord.DeStatistics.BsBlockadeSizeMedian <= 1000)
                    {
                        report.SetParameterValue("D50", string.Format("{0:0.00}", data.EventRecord.DeStatistics.BsBlockadeSizeMedian));
                    }
                    else
                    {
                        report.SetParameterValue("D50", string.Format("{0:0.00e+00}", data.EventRecord.DeStatistics.BsBlockadeSizeMedian));
                    }
                    // Span is (D90 − D10) / median and is guarded only against a zero median. For
                    // example, D10 = 2, D90 = 8 and median 4 give 1.5, printed as "1.50". A median
                    // of zero gives "N/A".
                    if (data.EventRecord.DeStatistics.BsBlockadeSizeMedian != 0)
                    {
                        var v = (data.EventRecord.DeStatistics.BsD90 - data.EventRecord.DeStatistics.BsD10) / data.EventRecord.DeStatistics.BsBlockadeSizeMedian;
                        // Span has no upper limit on fixed format. Anything below 0.1, including a
                        // negative span, is printed in scientific notation.
                        if (v >= 0.1)
                        {
                            report.SetParameterValue("Span", string.Format("{0:0.00}", v));
                        }
                        else
                        {
                            report.SetParameterValue("Span", string.Format("{0:0.00e+00}", v));
                        }
                    }
                    else
                    {
                        report.SetParameterValue("Span", "N/A");
                    }
                }
                else
                {
                    // The diameter layout. The unit in the label follows QMicro, and the number
                    // formats below follow the same flag.
                    FastReport.TextObject textObject = report.FindObject("SizeText") as FastReport.TextObject;
                    if (QMicro)
                    {
                        textObject.Text = "Particle diameter (µm)";
                    }
                    else
                    {
                        textObject.Text = "Particle diameter (nm)";
                    }

                    // In the QMicro case every size value gets two decimals with no range check.
                    // Only D90D10 has a guard, which requires D10 to be positive.
                    if (QMicro)
                    {
                        report.SetParameterValue("MaxParticleSize", string.Format("{0:0.00}",
                                                 data.EventRecord.DeStatistics.BsBlockadeSizeMaximum));
                        report.SetParameterValue("MinParticleSize", string.Format("{0:0.00}",
                                                 data.EventRecord.DeStatistics.BsBlockadeSizeMinimum));
                        report.SetParameterValue("MeanParticleSize", string.Format("{0:0.00}",
                                                 data.EventRecord.DeStatistics.BsBlockadeSizeMean));
                        report.SetParameterValue("SizeStdev", string.Format("{0:0.00}",
                                                 data.EventRecord.DeStatistics.BsBlockadeSizeStd));
                        report.SetParameterValue("ModeDiameter", string.Format("{0:0.00}",
                                                 data.EventRecord.DeStatistics.BsBlockadeSizeMode));
                        report.SetParameterValue("D10", string.Format("{0:0.00}", data.EventRecord.DeStatistics.BsD10));
                        report.SetParameterValue("D90", string.Format("{0:0.00}", data.EventRecord.DeStatistics.BsD90));
                        if (data.EventRecord.DeStatistics.BsD10 > 0)
                        {
                            report.SetParameterValue("D90D10", string.Format("{0:0.00}", data.EventRecord.DeStatistics.BsD90 /
                                                     data.EventRecord.DeStatistics.BsD10));
                        }
                        else
                        {
                            report.SetParameterValue("D90D10", "N/A");
                        }
                        report.SetParameterValue("D50", string.Format("{0:0.00}",
                                                 data.EventRecord.DeStatistics.BsBlockadeSizeMedian));
                        // Span is computed here without a check on the median. The result then
                        // gets two decimals if it is at least 0.1, and scientific notation
                        // otherwise.
                        var auxs = (data.EventRecord.DeStatistics.BsD90 - data.EventRecord.DeStatistics.BsD10) /
                                          data.EventRecord.DeStatistics.BsBlockadeSizeMedian;
                        if (auxs >= 0.1)
                        {
                            report.SetParameterValue("Span", string.Format("{0:0.00}", auxs));
                        }
                        else
                        {
                            report.SetParameterValue("Span", string.Format("{0:0.00e+00}", auxs));
                        }
                    }
                    else
                    {
                        // Without QMicro, sizes are rounded to whole numbers. For example, 123.6
                        // prints as "124". The standard deviation keeps one decimal, and D90D10
                        // keeps two.
                        report.SetParameterValue("MaxParticleSize", string.Format("{0:0}",
                                                 data.EventRecord.DeStatistics.BsBlockadeSizeMaximum));
                        report.SetParameterValue("MinParticleSize", string.Format("{0:0}",
                                                 data.EventRecord.DeStatistics.BsBlockadeSizeMinimum));
                        report.SetParameterValue("MeanParticleSize", string.Format("{0:0}",
                                                 data.EventRecord.DeStatistics.BsBlockadeSizeMean));
                        report.SetParameterValue("SizeStdev", string.Format("{0:0.0}",
                                                 data.EventRecord.DeStatistics.BsBlockadeSizeStd));
                        report.SetParameterValue("ModeDiameter", string.Format("{0:0}",
                                                 data.EventRecord.DeStatistics.BsBlockadeSizeMode));
                        report.SetParameterValue("D10", string.Format("{0:0}", data.EventRecord.DeStatistics.BsD10));
                        report.SetParameterValue("D90", string.Format("{0:0}", data.EventRecord.DeStatistics.BsD90));
                        if (data.EventRecord.DeStatistics.BsD10 > 0)
                        {
                            report.SetParameterValue("D90D10", string.Format("{0:0.00}", data.EventRecord.DeStatistics.BsD90 /
                                                     data.EventRecord.DeStatistics.BsD10));
                        }
                        else
                        {
                            report.SetParameterValue("D90D10", "N/A");
                        }
                        report.SetParameterValue("D50", string.Format("{0:0}",
                                                 data.EventRecord.DeStatistics.BsBlockadeSizeMedian));
                        // Same Span rule as the QMicro branch: (D90 − D10) / median, fixed format
                        // from 0.1 upward and scientific notation below that.
                        var auxs = (data.EventRecord.DeStatistics.BsD90 - data.EventRecord.DeStatistics.BsD10) /
                                          data.EventRecord.DeStatistics.BsBlockadeSizeMedian;
                        if (auxs >= 0.1)
                        {
                            report.SetParameterValue("Span", string.Format("{0:0.00}", auxs));
                        }
                        else
                        {
                            report.SetParameterValue("Span", string.Format("{0:0.00e+00}", auxs));
                        }
                    }
                }
            }
            else
            {
                // The uncalibrated layout. Every statistic, including the D90D10 ratio, gets three
                // fixed decimals, for example 0.1234 becomes "0.123". Span alone keeps the
                // two-decimal and scientific rule.
                FastReport.TextObject textObject = report.FindObject("SizeText") as FastReport.TextObject;
                textObject.Text = "Relative Particle Size (nA):";
                report.SetParameterValue("MaxParticleSize", string.Format("{0:0.000}",
                                         data.EventRecord.DeStatistics.BsBlockadeSizeMaximum));
                report.SetParameterValue("MinParticleSize", string.Format("{0:0.000}",
                                         data.EventRecord.DeStatistics.BsBlockadeSizeMinimum));
                report.SetParameterValue("MeanParticleSize", string.Format("{0:0.000}",
                                         data.EventRecord.DeStatistics.BsBlockadeSizeMean));
                report.SetParameterValue("SizeStdev", string.Format("{0:0.000}",
                                         data.EventRecord.DeStatistics.BsBlockadeSizeStd));
                report.SetParameterValue("ModeDiameter", string.Format("{0:0.000}",
                                         data.EventRecord.DeStatistics.BsBlockadeSizeMode));
                report.SetParameterValue("D10", string.Format("{0:0.000}", data.EventRecord.DeStatistics.BsD10));
                report.SetParameterValue("D90", string.Format("{0:0.000}", data.EventRecord.DeStatistics.BsD90));
                if (data.EventRecord.DeStatistics.BsD10 > 0)
                {
                    report.SetParameterValue("D90D10", string.Format("{0:0.000}", data.EventRecord.DeStatistics.BsD90 /
                                             data.EventRecord.DeStatistics.BsD10));
                }
                else
                {
                    report.SetParameterValue("D90D10", "N/A");
                }
                report.SetParameterValue("D50", string.Format("{0:0.000}", data.EventRecord.DeStatistics.BsBlockadeSizeMedian));
                // Span uses the same formula and the same 0.1 threshold as in the calibrated
                // branches, without a check on the median.
                var auxs = (data.EventRecord.DeStatistics.BsD90 - data.EventRecord.DeStatistics.BsD10) /
                                  data.EventRecord.DeStatistics.BsBlockadeSizeMedian;
                if (auxs >= 0.1)
                {
                    report.SetParameterValue("Span", string.Format("{0:0.00}", auxs));
                }
                else
                {
                    report.SetParameterValue("Span", string.Format("{0:0.00e+00}", auxs));
                }
            }
        }

        /// <summary>
        /// Fills the Cal* parameters from the calibration file attached to the event record, or
        /// sets them to placeholders when the record is not calibrated or has no file. The diameter
        /// label is set first, in both cases.
        /// </summary>
        private void SetCalibrationDetails(BlockadeViewerRecord data, FastReport.Report report)
        {
            // Unlike SizeText in SetBasicSizeDetails, this object is optional. A template without
            // CalDiameterText is simply left alone.
            var diameterTxt = report.FindObject("CalDiameterText") as FastReport.TextObject;
            if (diameterTxt != null)
            {
                diameterTxt.Text = QMicro ? "Diameter (µm):" : "Diameter (nm):";
            }

            // If the record is calibrated but no single file is selected, the first entry of
            // DeCalibrationFiles becomes the selection. This assignment stays on the record, so
            // any later reads of DeCalibrationFile see it. An empty or null list leaves the
            // selection null, and the N/A branch below is taken.
            if (data.EventRecord.DeCalibrated && data.EventRecord.DeCalibrationFile == null &&
                data.EventRecord.DeCalibrationFiles != null && data.EventRecord.DeCalibrationFiles.Count > 0)
            {
                data.EventRecord.DeCalibrationFile = data.EventRecord.DeCalibrationFiles[0];
            }

            if (data.EventRecord.DeCalibrated && data.EventRecord.DeCalibrationFile != null)
            {
                // A null or empty sample name is shown as "N/A" rather than as a blank field.
                report.SetParameterValue("CalLabel", string.IsNullOrEmpty(data.EventRecord.DeCalibrationFile.DeSampleName)
                                        ? "N/A" : data.EventRecord.DeCalibrationFile.DeSampleName);
                report.SetParameterValue("CalRunTime", string.Format("{0:0.0}",
                                         data.EventRecord.DeCalibrationFile.DeStatistics.BsEndTime));
                report.SetParameterValue("CalParticleCount", data.EventRecord.DeCalibrationFile.DeStatistics.BsBlockadeCount);
                // The blockade frequency is multiplied by 60 before formatting. For example, 2.5
                // becomes "150.0".
                report.SetParameterValue("CalParticleRate", string.Format("{0:0.0}",
                                         data.EventRecord.DeCalibrationFile.DeStatistics.BsBlockadeFrequency * 60.0));
                report.SetParameterValue("CalAverageCurrent", string.Format("{0:0.00}",
                                         data.EventRecord.DeCalibrationFile.DeStatistics.BsAverageTraceValue));
                // RMS is shown only when it is strictly positive. It is multiplied by 1000 first,
                // so 0.0123 becomes "12.30". Zero and negative values give "N/A".
                if (data.EventRecord.DeCalibrationFile.DeStatistics.BsAverageRMSValue > 0)
                {
                    report.SetParameterValue("CalAverageRMS", string.Format("{0:0.00}",
                                             data.EventRecord.DeCalibrationFile.DeStatistics.BsAverageRMSValue * 1000.0));
                }
                else
                {
                    report.SetParameterValue("CalAverageRMS", "N/A");
                }
                // CalID and the other values passed without string.Format are handed to the report
                // as they are, so any formatting is left to the report.
                report.SetParameterValue("CalID", data.EventRecord.DeCalibrationFile.DeID);
                // The file name shown is taken from the calibration file.
                report.SetParameterValue("CalFileName", Path.GetFileName(data.EventRecord.DeCalibrationFile.DeFileName));
                // Uses the same GetID helper that SetRecordDetails applies to the main record,
                // here applied to the calibration file.
                report.SetParameterValue("CalRecordID", GetID(data.EventRecord.DeCalibrationFile));
                report.SetParameterValue("CalElectrolyteID", data.EventRecord.DeCalibrationFile.DeElectrolyteId);
                report.SetParameterValue("CalSize", string.Format("{0:0.0}", data.EventRecord.DeCalibrationFile.DeSize));
                // A NaN raw concentration hides both concentration and dilution. So the dilution
                // factor appears only alongside a known concentration.
                if (double.IsNaN(data.EventRecord.DeCalibrationFile.DeRawConcentration))
                {
                    report.SetParameterValue("CalConcentration", "N/A");
                    report.SetParameterValue("CalDilutionFactor", "N/A");
                }
                else
                {
                    // Concentration uses one-decimal scientific notation, for example 1234567
                    // becomes "1.2e+06". Dilution is rounded to a whole number.
                    report.SetParameterValue("CalConcentration", string.Format("{0:0.0e+00}",
                                             data.EventRecord.DeCalibrationFile.DeRawConcentration));
                    report.SetParameterValue("CalDilutionFactor", string.Format("{0:0}",
                                             data.EventRecord.DeCalibrationFile.DeDilution));
                }
                report.SetParameterValue("CalNotes", data.EventRecord.DeCalibrationFile.DeNotes);
            }
            else
            {
                // The placeholder branch. Every displayed calibration value becomes "N/A" except
                // the notes, which are set to an empty string so that no placeholder text appears
                // in the notes area.
                report.SetParameterValue("CalLabel", "N/A");
                report.SetParameterValue("CalRunTime", "N/A");
                report.SetParameterValue("CalParticleCount", "N/A");
                report.SetParameterValue("CalParticleRate", "N/A");
                report.SetParameterValue("CalAverageCurrent", "N/A");
                report.SetParameterValue("CalAverageRMS", "N/A");
                report.SetParameterValue("CalFileName", "N/A");
                report.SetParameterValue("CalID", "N/A");
                report.SetParameterValue("CalElectrolyteID", "N/A");
                report.SetParameterValue("CalSize", "N/A");
                report.SetParameterValue("CalConcentration", "N/A");
                report.SetParameterValue("CalDilutionFactor", "N/A");
                report.SetParameterValue("CalNotes", "");
            }
        }

        /// <summary>
        /// Passes the mean and mode zeta potential straight to the report. Unlike the other
        /// setters, it does no formatting and no NaN or range check.
        /// </summary>
        private void SetChargeDetails(BlockadeViewerRecord data, FastReport.Report report)
        {
            report.SetParameterValue("MeanZetaPotential", data.EventRecord.DeStatistics.BsMeanZetaPotential);
            report.SetParameterValue("ModeZetaPotential", data.EventRecord.DeStatistics.BsModeZetaPotential);
        }

        /// <summary>
        /// Writes the measured and undiluted concentration and sets the three concentration labels.
        /// </summary>
        private void SetConcentrationDetails(BlockadeViewerRecord data, FastReport.Report report)
        {
            // Values are shown if either test passes. The first test needs QMicro and a
            // DeConcentration that is not NaN and is zero or more, so zero qualifies. The second
            // test needs a calibrated record with DeConcentration above zero and a raw
            // concentration that is not NaN. In the QMicro case the raw concentration itself is
            // not checked.
            if ((QMicro && !double.IsNaN(data.EventRecord.DeConcentration) && data.EventRecord.DeConcentration >= 0) ||
                (data.EventRecord.DeCalibrated && !double.IsNaN(data.EventRecord.DeConcentration) && 
                data.EventRecord.DeConcentration > 0 && !double.IsNaN(data.EventRecord.DeRawConcentration)))
            {
                // Both concentrations use two-decimal scientific notation. For example, 3.456e8
                // becomes "3.46e+08".
                report.SetParameterValue("MeasuredConcentration", string.Format("{0:0.00e+00}",
                                         data.EventRecord.DeConcentration));
                report.SetParameterValue("UndilutedConcentration", string.Format("{0:0.00e+00}",
                                         data.EventRecord.DeRawConcentration));

                // The range label comes from the first fraction whose type is
                // ConcentrationSizeFraction. A null or empty Fractions list falls through to the
                // open range [0-∞].
                if (data.Fractions != null && data.Fractions.Count > 0)
                {
                    // FirstOrDefault is applied after the projection to BfSize. So the result is
                    // null both when no fraction of that type exists and when the first matching
                    // fraction has a null BfSize. Later matches are never looked at.
                    var concentrationFraction = (from fraction in data.Fractions
                                                 where fraction.FractionType == BlockadeFractionType.ConcentrationSizeFraction
                                                 select fraction.FractionFilter.BfSize).FirstOrDefault();
                    if (concentrationFraction != null)
                    {
                        // Only the unit differs between the two branches. Each bound is formatted
                        // with {0:0}, so a range of 200.4 to 1000 reads "200-1000nm".
                        if (QMicro)
                        {
                            // Each of the three text objects is optional and null-checked. Visible
                            // is set to true explicitly because the not-available branch below
                            // hides the two range labels.
                            var concentrationTitleTxt = report.FindObject("ConcentrationTitleText") as FastReport.TextObject;
                            if (concentrationTitleTxt != null)
                            {
                                concentrationTitleTxt.Text = string.Format("Concentration [{0:0}-{1:0}µm] (particles/ml)",
                                                                           concentrationFraction.LtGreaterThan, concentrationFraction.LtLessThan);
                                concentrationTitleTxt.Visible = true;
                            }
                            var concentrationRangeTxt = report.FindObject("ConcentrationRangeText") as FastReport.TextObject;
                            if (concentrationRangeTxt != null)
                            {
                                concentrationRangeTxt.Text = string.Format("{0:0}-{1:0}µm",
                                                                           concentrationFraction.LtGreaterThan, concentrationFraction.LtLessThan);
                                concentrationRangeTxt.Visible = true;
                            }
                            var concentrationRawRangeTxt = report.FindObject("ConcentrationRawRangeText") as FastReport.TextObject;
                            if (concentrationRawRangeTxt != null)
                            {
                                concentrationRawRangeTxt.Text = string.Format("{0:0}-{1:0}µm",
                                                                              concentrationFraction.LtGreaterThan, concentrationFraction.LtLessThan);
                                concentrationRawRangeTxt.Visible = true;
                            }
                        }
                        else
                        {
                            var concentrationTitleTxt = report.FindObject("ConcentrationTitleText") as FastReport.TextObject;
                            if (concentrationTitleTxt != null)
                            {
                                concentrationTitleTxt.Text = string.Format("Concentration [{0:0}-{1:0}nm] (particles/ml)",
                                                                           concentrationFraction.LtGreaterThan, concentrationFraction.LtLessThan);
                                concentrationTitleTxt.Visible = true;
                            }
                            var concentrationRangeTxt = report.FindObject("ConcentrationRangeText") as FastReport.TextObject;
                            if (concentrationRangeTxt != null)
                            {
                                concentrationRangeTxt.Text = string.Format("{0:0}-{1:0}nm",
                                                                           concentrationFraction.LtGreaterThan, concentrationFraction.LtLessThan);
                                concentrationRangeTxt.Visible = true;
                            }
                            var concentrationRawRangeTxt = report.FindObject("ConcentrationRawRangeText") as FastReport.TextObject;
                            if (concentrationRawRangeTxt != null)
                            {
                                concentrationRawRangeTxt.Text = string.Format("{0:0}-{1:0}nm",
                                                                              concentrationFraction.LtGreaterThan, concentrationFraction.LtLessThan);
                                concentrationRawRangeTxt.Visible = true;
                            }
                        }
                    }
                    else
                    {
                        // A matching fraction with no size filter is treated like having no
                        // fraction at all: the title and both range labels show the open range
                        // [0-∞].
                        var concentrationTitleTxt = report.FindObject("ConcentrationTitleText") as FastReport.TextObject;
                        if (concentrationTitleTxt != null)
                        {
                            concentrationTitleTxt.Text = "Concentration [0-∞] (particles/ml)";
                            concentrationTitleTxt.Visible = true;
                        }
                        var concentrationRangeTxt = report.FindObject("ConcentrationRangeText") as FastReport.TextObject;
                        if (concentrationRangeTxt != null)
                        {
                            concentrationRangeTxt.Text = "[0-∞]";
                            concentrationRangeTxt.Visible = true;
                        }
                        var concentrationRawRangeTxt = report.FindObject("ConcentrationRawRangeText") as FastReport.TextObject;
                        if (concentrationRawRangeTxt != null)
                        {
                            concentrationRawRangeTxt.Text = "[0-∞]";
                            concentrationRawRangeTxt.Visible = true;
                        }
                    }
                }
                else
                {
                    // No fractions at all. The same open-range labels are used as for a fraction
                    // without a size filter.
                    var concentrationTitleTxt = report.FindObject("ConcentrationTitleText") as FastReport.TextObject;
                    if (concentrationTitleTxt != null)
                    {
                        concentrationTitleTxt.Text = "Concentration [0-∞] (particles/ml)";
                        concentrationTitleTxt.Visible = true;
                    }
                    var concentrationRangeTxt = report.FindObject("ConcentrationRangeText") as FastReport.TextObject;
                    if (concentrationRangeTxt != null)
                    {
                        concentrationRangeTxt.Text = "[0-∞]";
                        concentrationRangeTxt.Visible = true;
                    }
                    var concentrationRawRangeTxt = report.FindObject("ConcentrationRawRangeText") as FastReport.TextObject;
                    if (concentrationRawRangeTxt != null)
                    {
                        concentrationRawRangeTxt.Text = "[0-∞]";
                        concentrationRawRangeTxt.Visible = true;
                    }
                }
            }
            else
            {
                // When neither test passes, both values read "Not Available", and the title drops
                // its range. The two range labels are hidden rather than blanked. Because every
                // branch sets Visible explicitly, filling the same report again with another
                // record restores or hides them as needed.
                report.SetParameterValue("MeasuredConcentration", "Not Available");
                report.SetParameterValue("UndilutedConcentration", "Not Available");
                var concentrationTitleTxt = report.FindObject("ConcentrationTitleText") as FastReport.TextObject;
                if (concentrationTitleTxt != null)
                {
                    concentrationTitleTxt.Text = "Concentration (particles/ml)";
                    concentrationTitleTxt.Visible = true;
                }
                var concentrationRangeTxt = report.FindObject("ConcentrationRangeText") as FastReport.TextObject;
                if (concentrationRangeTxt != null)
                {
                    concentrationRangeTxt.Visible = false;
                }
                var concentrationRawRangeTxt = report.FindObject("ConcentrationRawRangeText") as FastReport.TextObject;
                if (concentrationRawRangeTxt != null)
                {
                    concentrationRawRangeTxt.Visible = false;
                }
            }
        }

        /// <summary>
        /// Writes the four plain duration statistics with two decimals, then the four FWHM duration
        /// statistics, which depend on a validity test.
        /// </summary>
        private void SetDurationDetails(BlockadeViewerRecord data, FastReport.Report report)
        {
            report.SetParameterValue("MaxDuration", string.Format("{0:0.00}",
                                     data.EventRecord.DeStatistics.BsBlockadeDurationMaximum));
            report.SetParameterValue("MinDuration", string.Format("{0:0.00}",
                                     data.EventRecord.DeStatistics.BsBlockadeDurationMinimum));
            report.SetParameterValue("MeanDuration", string.Format("{0:0.00}",
                                     data.EventRecord.DeStatistics.BsBlockadeDurationMean));
            report.SetParameterValue("ModeDuration", string.Format("{0:0.00}",
                                     data.EventRecord.DeStatistics.BsBlockadeDurationMode));

            // The FWHM group is treated as all or nothing. If either the mean or the mode is NaN
            // or exactly zero, all four FWHM values, including max and min, are shown as "0.00",
            // even if max and min hold real numbers.
            if (double.IsNaN(data.EventRecord.DeStatistics.BsBlockadeFWHMDurationMean) ||
                data.EventRecord.DeStatistics.BsBlockadeFWHMDurationMean == 0 ||
                double.IsNaN(data.EventRecord.DeStatistics.BsBlockadeFWHMDurationMode) ||
                data.EventRecord.DeStatistics.BsBlockadeFWHMDurationMode == 0)
            {
                report.SetParameterValue("MaxFWHMDuration", string.Format("{0:0.00}", 0));
                report.SetParameterValue("MinFWHMDuration", string.Format("{0:0.00}", 0));
                report.SetParameterValue("MeanFWHMDuration", string.Format("{0:0.00}", 0));
                report.SetParameterValue("ModeFWHMDuration", string.Format("{0:0.00}", 0));
            }
            else
            {
                report.SetParameterValue("MaxFWHMDuration", string.Format("{0:0.00}",
                                         data.EventRecord.DeStatistics.BsBlockadeFWHMDurationMaximum));
                report.SetParameterValue("MinFWHMDuration", string.Format("{0:0.00}",
                                         data.EventRecord.DeStatistics.BsBlockadeFWHMDurationMinimum));
                report.SetParameterValue("MeanFWHMDuration", string.Format("{0:0.00}",
                                         data.EventRecord.DeStatistics.BsBlockadeFWHMDurationMean));
                report.SetParameterValue("ModeFWHMDuration", string.Format("{0:0.00}",
                                         data.EventRecord.DeStatistics.BsBlockadeFWHMDurationMode));
            }
        }

        /// <summary>
        /// Writes the date, operator, instrument, aperture and part number, then turns the stretch,
        /// bias, pressure, bandwidth and gain fields into display text.
        /// </summary>
        private void SetMeasurementSettings(BlockadeViewerRecord data, FastReport.Report report)
        {
            // Any record time before the year 2010 is treated as unset. This covers a default
            // DateTime, whose year is 1, which therefore shows "N/A". The "f" format prints the
            // full date and a short time in the current culture.
            if (data.EventRecord.DeSampleRecord.SrRecordTime.Year >= 2010)
            {
                report.SetParameterValue("MeasurementDate", string.Format("{0:f}",
                                         data.EventRecord.DeSampleRecord.SrRecordTime));
            }
            else
            {
                report.SetParameterValue("MeasurementDate", "N/A");
            }
            // Operator name, operator ID and device ID each fall back to "N/A" when null or empty.
            report.SetParameterValue("OperatorName", string.IsNullOrEmpty(data.EventRecord.DeSampleRecord.OperatorName) ?
                                                   "N/A" : data.EventRecord.DeSampleRecord.OperatorName);
            report.SetParameterValue("OperatorID", string.IsNullOrEmpty(data.EventRecord.DeSampleRecord.OperatorID) ? 
                                                   "N/A" : data.EventRecord.DeSampleRecord.OperatorID);
            report.SetParameterValue("InstrumentID", string.IsNullOrEmpty(data.EventRecord.DeSampleRecord.DeviceID) ?
                                                   "N/A" : data.EventRecord.DeSampleRecord.DeviceID);
            report.SetParameterValue("ApertureID", data.EventRecord.DeAperture);
            report.SetParameterValue("PartNumber", data.EventRecord.DePartNumber);
            // Stretch shows "N/A" if either bound is NaN. It shows "Not Calibrated" if either
            // bound lies outside 30 to 90. A single value is shown when both bounds are equal, and
            // a range otherwise. For example, 45 and 60 give "45.00 - 60.00".
            if (double.IsNaN(data.EventRecord.DeStatistics.BsMaxDeltaX) || double.IsNaN(data.EventRecord.DeStatistics.BsMinDeltaX))
            {
                report.SetParameterValue("AppliedStretch", "N/A");
            }
            else if (data.EventRecord.DeStatistics.BsMaxDeltaX > 90 || data.EventRecord.DeStatistics.BsMaxDeltaX < 30 ||
                data.EventRecord.DeStatistics.BsMinDeltaX > 90 || data.EventRecord.DeStatistics.BsMinDeltaX < 30)
            {
                report.SetParameterValue("AppliedStretch", "Not Calibrated");
            }
            else if (data.EventRecord.DeStatistics.BsMinDeltaX == data.EventRecord.DeStatistics.BsMaxDeltaX)
            {
                report.SetParameterValue("AppliedStretch", string.Format("{0:0.00}",
                                         data.EventRecord.DeStatistics.BsMaxDeltaX));
            }
            else
            {
                report.SetParameterValue("AppliedStretch", string.Format("{0:0.00} - {1:0.00}",
                                         data.EventRecord.DeStatistics.BsMinDeltaX, data.EventRecord.DeStatistics.BsMaxDeltaX));
            }
            // Bias is shown only when both bounds are within −10 to 10 and neither is NaN. It is
            // multiplied by 1000 and, when PressureIsPa is set, also negated. For example, 0.25
            // gives "250", or "-250" with PressureIsPa.
            if (data.EventRecord.DeStatistics.BsMinBias > 10 || data.EventRecord.DeStatistics.BsMinBias < -10 ||
                double.IsNaN(data.EventRecord.DeStatistics.BsMinBias) || data.EventRecord.DeStatistics.BsMaxBias > 10 ||
                data.EventRecord.DeStatistics.BsMaxBias < -10 || double.IsNaN(data.EventRecord.DeStatistics.BsMaxBias))
            {
                report.SetParameterValue("AppliedVoltage", "N/A");
            }
            else if (data.EventRecord.DeStatistics.BsMinBias == data.EventRecord.DeStatistics.BsMaxBias)
            {
                if (data.EventRecord.DeSampleRecord.PressureIsPa)
                {
                    report.SetParameterValue("AppliedVoltage", string.Format("{0:0}",
                                             data.EventRecord.DeStatistics.BsMaxBias * -1000));
                }
                else
                {
                    report.SetParameterValue("AppliedVoltage", string.Format("{0:0}",
                                             data.EventRecord.DeStatistics.BsMaxBias * 1000));
                }
            }
            else
            {
                // In the range form the minimum is printed first, even after negation. For
                // example, min 0.1 and max 0.25 with PressureIsPa print "-100 - -250".
                if (data.EventRecord.DeSampleRecord.PressureIsPa)
                {
                    report.SetParameterValue("AppliedVoltage", string.Format("{0:0} - {1:0}",
                                             data.EventRecord.DeStatistics.BsMinBias * -1000,
                                             data.EventRecord.DeStatistics.BsMaxBias * -1000));
                }
                else
                {
                    report.SetParameterValue("AppliedVoltage", string.Format("{0:0} - {1:0}",
                                             data.EventRecord.DeStatistics.BsMinBias * 1000,
                                             data.EventRecord.DeStatistics.BsMaxBias * 1000));
                }
            }
            // PressureIsPa selects both the label and the precision: whole numbers for Pa, and two
            // decimals for cm H2O.
            if (data.EventRecord.DeSampleRecord.PressureIsPa)
            {
                report.SetParameterValue("PressureLabel", "Pressure (Pa):");
                report.SetParameterValue("AppliedPressure", string.Format("{0:0}", data.EventRecord.DePressure));
            }
            else
            {
                report.SetParameterValue("PressureLabel", "Pressure (cm H2O):");
                report.SetParameterValue("AppliedPressure", string.Format("{0:0.00}", data.EventRecord.DePressure));
            }
            // The bandwidth value is printed with its default string form when the filter is on,
            // and as "Not Applied" when it is off.
            report.SetParameterValue("BandwidthFilter", data.EventRecord.DeSampleRecord.SrBandwidthFilterOn ?
                                     string.Format("{0}", data.EventRecord.DeSampleRecord.SrBandwidthFilter) : "Not Applied");
            // Only the gain values 200 and 2000 map to channel names. Any other value, including
            // zero, shows "N/A".
            switch (data.EventRecord.DeSampleRecord.Gain)
            {
                case 200:
                    report.SetParameterValue("MeasurementGain", "High Gain Channel");
                    break;
                case 2000:
                    report.SetParameterValue("MeasurementGain", "Low Gain Channel");
                    break;
                default:
                    report.SetParameterValue("MeasurementGain", "N/A");
                    break;
            }
        }

        /// <summary>
        /// Shows the archive file name without its directory, and the record ID from GetID, the
        /// same helper SetCalibrationDetails uses for the calibration file.
        /// </summary>
        private void SetRecordDetails(BlockadeViewerRecord data, FastReport.Report report)
        {
            report.SetParameterValue("FileName", Path.GetFileName(data.ArchiveFile));
            report.SetParameterValue("RecordID", GetID(data));
        }
    }
}
