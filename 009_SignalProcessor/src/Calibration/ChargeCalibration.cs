/*
 * Derives a pore's charge calibration (reference A and B values plus their stretch scalers) from
 * three recordings of the same aperture taken at stretches of about 45, 46 and 47. CalibratePore
 * first runs ValidCalibrationData, which also sorts the files by stretch, and then reprocesses
 * each raw file with trace inclusion temporarily switched on. It computes A from the 45 record and
 * fits an A scaler across all three. It then finds B by searching for the value whose average
 * blockade zeta potential matches the target, and fits a B scaler the same way. Progress is
 * reported through OnProcessMessage, and the result is a new Pore, or null when the files fail
 * validation.
 */
using System;
using System.Collections.Generic;
using SyvoVik;

namespace SignalProcessor.Calibration
{
    public class ChargeCalibration
    {
        public delegate void ProcessEnded(bool result, string mssg);

        /// <summary>
        /// Raised before each stage with progress -1 and a short stage description; it is checked
        /// for null first, so having no subscriber is allowed.
        /// </summary>
        public event ProcessMessage OnProcessMessage;

        public delegate void ProcessMessage(int progress, string mssg);

        /// <summary>
        /// The pore argument may be null and only contributes R2Threshold; targetSize is divided by
        /// 1000 before use (200 becomes 0.2). The steps must run in the order shown, because B's
        /// search reads the A values already stored on the working pore.
        /// </summary>
        public Pore CalibratePore(Pore pore, Electrolyte electrolyte, List<BlockadeViewerRecord> calFiles, double targetZetaPotential, double targetSize, SettingsModel analysisSettings)
        {
            //check the file parameters

            if (!ValidCalibrationData(calFiles, electrolyte))
            {
                // Validation sorts calFiles in place by stretch, so from here on indexes 0, 1 and
                // 2 hold the 45, 46 and 47 stretch recordings.
                return null;
            }
            // The calculations run on a copy, so the scaling below leaves the caller's electrolyte
            // unchanged.
            var workingElectrolyte = new Electrolyte(electrolyte.Resistivity, electrolyte.Viscosity, electrolyte.Permittivity) {Charge = electrolyte.Charge};
            workingElectrolyte.Viscosity = workingElectrolyte.Viscosity*(1e-9);
            workingElectrolyte.Charge = workingElectrolyte.Charge*(1000);
            bool preserveTrace = analysisSettings.IncludeTrace;
            // The original IncludeTrace value is saved above and written back only after the B
            // scaler has been computed.
            analysisSettings.IncludeTrace = true;
            var list = new List<DetectedEventRecord>();
            // The reference stretch of 45 matches the lowest stretch that validation requires,
            // which is also the base used by both scaler fits.
            var workingPore = new Pore
            {
                Code= calFiles[0].EventRecord.DeAperture,
                ReferenceStretch = 45.0,
            };
            if (pore != null)
            {
                workingPore.R2Threshold = pore.R2Threshold;
            }

            double targetRadius = (targetSize/1000.0);
            var analyzer = new FileProcessor(false, true);
            
            var apertureStore = new ApertureStore
            {
                Apertures = new List<Pore>()
            };
            apertureStore.Add(workingPore);
            var electrolyteStore = new ElectrolyteStore
            {
                Electrolytes = new List<Electrolyte>()
            };
            electrolyteStore.Add(workingElectrolyte);

            if (OnProcessMessage != null)
            {
                OnProcessMessage(-1, "Pre-processing File 1");
            }
            // The same analyzer is reused for every file, so its EventRecord is read immediately
            // after each call, before the next file is processed.
            analyzer.ProcessDataFile(calFiles[0].ArchiveFile, calFiles[0].EventRecord.DeSampleRecord.RawFile, analysisSettings, false, false, false);
            list.Add(analyzer.EventRecord);

            if (OnProcessMessage != null)
            {
                OnProcessMessage(-1, "Pre-processing File 2");
            }
            analyzer.ProcessDataFile(calFiles[1].ArchiveFile, calFiles[1].EventRecord.DeSampleRecord.RawFile, analysisSettings, false, false, false);
            list.Add(analyzer.EventRecord);

            if (OnProcessMessage != null)
            {
                OnProcessMessage(-1, "Pre-processing File 3");
            }
            analyzer.ProcessDataFile(calFiles[2].ArchiveFile, calFiles[2].EventRecord.DeSampleRecord.RawFile, analysisSettings, false, false, false);
            list.Add(analyzer.EventRecord);

            if (OnProcessMessage != null)
            {
                OnProcessMessage(-1, "Calculating A");
            }
            // A comes from the 45 stretch record alone, while the scaler uses all three records.
            workingPore.ReferenceA = CalculateA(targetRadius, workingElectrolyte, list[0]);
            workingPore.ReferenceAScaler = CalculateAScaler(targetRadius, workingElectrolyte, list);

            if (OnProcessMessage != null)
            {
                OnProcessMessage(-1, "Calculating B");
            }
            // BFit copies ReferenceA and ReferenceAScaler from workingPore, so both have to be set
            // before this call.
            workingPore.ReferenceB = CalculateAdjustedB(list[0], workingElectrolyte, workingPore, targetZetaPotential, analysisSettings);
            if (OnProcessMessage != null)
            {
                OnProcessMessage(-1, "Calculating B Scaler");
            }
            // The B found at stretch 45 becomes the base that the other two records' B values are
            // compared against.
            workingPore.ReferenceBScaler = CalculateBScaler(workingPore.ReferenceB, list, workingElectrolyte, workingPore, targetZetaPotential, analysisSettings);
            //restore changed settings
            analysisSettings.IncludeTrace = preserveTrace;


            return workingPore;
        }

        /// <summary>
        /// Returns false unless the electrolyte is present and valid and there are exactly three
        /// files. All three must share a non-empty aperture and zero pressure, use the
        /// electrolyte's code, and share a non-NaN size. Once sorted by BsMaxDeltaX, they must sit
        /// within 0.05 of 45, 46 and 47: 45.03, 46.02 and 46.98 pass, while 45.1 fails.
        /// </summary>
        public static bool ValidCalibrationData(List<BlockadeViewerRecord> calFiles, Electrolyte electrolyte)
        {
            if (electrolyte == null)
            {
                return false;
            }
            if (!electrolyte.ValidElectrolyte())
            {
                return false;
            }
            if (calFiles.Count!=3)
            {
                return false;
            }
            var aperture = calFiles[0].EventRecord.DeAperture;
            if (String.IsNullOrEmpty(aperture))
            {
                return false;
            }
            if (calFiles[1].EventRecord.DeAperture!=aperture || calFiles[2].EventRecord.DeAperture!=aperture)
            {
                return false;
            }
            if (calFiles[0].EventRecord.DePressure != 0 || calFiles[1].EventRecord.DePressure != 0 || calFiles[2].EventRecord.DePressure != 0)
            {
                return false;
            }
            if (calFiles[0].EventRecord.DeElectrolyteId != electrolyte.Code || calFiles[1].EventRecord.DeElectrolyteId != electrolyte.Code || calFiles[2].EventRecord.DeElectrolyteId != electrolyte.Code)
            {
                return false;
            }
            var size = calFiles[0].EventRecord.DeSize;
            if (double.IsNaN(size))
            {
                return false;
            }
            if (calFiles[1].EventRecord.DeSize!=size || calFiles[2].EventRecord.DeSize!=size)
            {
                return false;
            }
            // The sort only happens once every earlier check has passed, and it reorders the
            // caller's list, which CalibratePore relies on.
            calFiles.Sort(((record1, record2) => record1.EventRecord.DeStatistics.BsMaxDeltaX.CompareTo(record2.EventRecord.DeStatistics.BsMaxDeltaX)));
            if (calFiles[0].EventRecord.DeStatistics.BsMaxDeltaX > 45.05 ||
                calFiles[0].EventRecord.DeStatistics.BsMaxDeltaX < 44.95)
            {
                return false;
            }

            if (calFiles[1].EventRecord.DeStatistics.BsMaxDeltaX > 46.05 ||
                calFiles[1].EventRecord.DeStatistics.BsMaxDeltaX < 45.95)
            {
                return false;
            }

            if (calFiles[2].EventRecord.DeStatistics.BsMaxDeltaX > 47.05 ||
                calFiles[2].EventRecord.DeStatistics.BsMaxDeltaX < 46.95)
            {
                return false;
            }


            return true;
        }
        
        /// <summary>
        /// Builds a Kinematics pore with the candidate b and a B scaler of zero, then averages
        /// BlockadeZetaPotential over the blockades that Process accepts and that give a non-NaN
        /// value. If none qualify, 0.0/0 yields NaN, which CalculateAdjustedB treats as an unusable
        /// candidate.
        /// </summary>
        private static double BFit(DetectedEventRecord record, double b, Pore pore, Electrolyte electrolyte)
        {
            var kinematics = new Kinematics(new Pore
            {
                R2Threshold = pore.R2Threshold,
                ReferenceA = pore.ReferenceA,
                ReferenceAScaler = pore.ReferenceAScaler,
                ReferenceB = b,
                ReferenceBScaler = 0.0,
                ReferenceStretch = pore.ReferenceStretch
            }, electrolyte);
            int goodBlockades = 0;
            double avg=0.0;
            foreach (var blockade in record.DeData)
            {
                if (!kinematics.Process(blockade))
                {
                    continue;
                }
                if (double.IsNaN(blockade.BlockadeZetaPotential))
                {
                    continue;
                }
                avg += blockade.BlockadeZetaPotential;
                goodBlockades++;
            }

            avg /= goodBlockades;
            return avg;
        }

        /// <summary>
        /// The calculation of A is simple enough without estimating B.
        /// So we do that first, to save the time, then we estimate B in
        /// a way that allows us to try a bunch of a's out quickly and sets
        /// a b for that a so that the reported zeta potential for the pore
        /// is the one the user specified. So then our A and B are pretty
        /// much ready to spit out in the Pore record and save to the database.
        /// </summary>
        private static double CalculateA(double targetSize, Electrolyte electrolyte, DetectedEventRecord detectedEventRecord)
        {
            // Trace average and blockade size mode are both multiplied by 1e-9. A is the fourth
            // root of 4·resistivity·size³ divided by π·(bias/(Pz−x0) − bias/Pz). If that
            // denominator is negative, Math.Pow returns NaN, and if Pz equals x0 the division
            // gives infinity.
            double deltaPz = detectedEventRecord.DeStatistics.BsAverageTraceValue * 1e-9;
            //1e-9
            double x0 = detectedEventRecord.DeStatistics.BsBlockadeSizeMode * 1e-9;
            //1e-9
            double pressureBiasComponent = detectedEventRecord.DeStatistics.BsMaxBias;
            double deltaPconstant = 4 * electrolyte.Resistivity * Math.Pow(targetSize, 3);
            double deltaPShapeFactorIntegral = Math.PI * (((pressureBiasComponent / (deltaPz - x0)) - (pressureBiasComponent / deltaPz)));
            double a = Math.Pow(deltaPconstant / (deltaPShapeFactorIntegral), 0.25);
            return a;
        }

        /// <summary>
        /// Finds a B whose average zeta potential is within 0.5 of the target. The first loop
        /// widens or moves a min/mid/max bracket until the target lies between the ends, and the
        /// second loop bisects it. Returns NaN when no bracket or match is found, and 0.0 if any
        /// exception is thrown.
        /// </summary>
        private static double CalculateAdjustedB(DetectedEventRecord record, Electrolyte electrolyte, Pore pore, double targetZetaPotential, SettingsModel analysisSettings)
        {


            try
            {
                //find a b, we at least initially start with the zero offset b and ensuring we are in the right neighborhood.
                double testBMid = CalculateB(record, electrolyte, pore.ReferenceA);
                double testBMin = testBMid / 3;
                double testBMax = testBMid * 3;
                bool keepSearching = true;
                double testValMid = 0.0;
                double testValMax = 0.0;
                double testValMin = 0.0;

                while (keepSearching)
                {
                    testValMid = BFit(record, testBMid, pore, electrolyte);
                    testValMax = BFit(record, testBMax, pore, electrolyte);
                    testValMin = BFit(record, testBMin, pore, electrolyte);
                    // If every candidate gives NaN, there is nothing left to steer by.
                    if (double.IsNaN(testValMin) && double.IsNaN(testValMid) && double.IsNaN(testValMax))
                    {
                        return double.NaN;
                    }
                    // With a usable mid and max but a NaN min, the bracket moves up: min 10, mid
                    // 30, max 90 becomes min 30, mid 60. The next branch does the same downward.
                    if (double.IsNaN(testValMin) || double.IsNaN(testValMid) || double.IsNaN(testValMax))
                    {
                        //squeeze the bad end
                        if (!double.IsNaN(testValMid))
                        {
                            if (!double.IsNaN(testValMax))
                            {
                                testBMin = testBMid;
                                testBMid = (testBMin + testBMax) / 2;
                                continue;
                            }
                            if (!double.IsNaN(testValMin))
                            {
                                testBMax = testBMid;
                                testBMid = (testBMin + testBMax) / 2;
                                continue;
                            }
                            //both max and min are NaN and mid is not
                            if (testBMin == testBMid - 10 && testBMax == testBMid + 10)
                            {
                                return double.NaN;
                            }
                            testBMin = testBMid - 10;
                            testBMax = testBMid + 10;
                        }
                        else
                        {
                            // With a NaN mid, the bracket is moved to a 10-spaced window that ends
                            // at whichever end is usable. It stops if that window is already in
                            // place, which keeps the loop from repeating the same bracket.
                            if (!double.IsNaN(testValMax))
                            {
                                if (testBMid == testBMax - 10 && testBMin == testBMax - 20)
                                {
                                    return double.NaN;
                                }
                                testBMin = testBMax - 20;
                                testBMid = testBMax - 10;
                                continue;
                            }
                            if (!double.IsNaN(testValMin))
                            {
                                if (testBMid == testBMin + 10 && testBMax == testBMin + 20)
                                {
                                    return double.NaN;
                                }
                                testBMid = testBMin + 10;
                                testBMax = testBMin + 20;
                                continue;
                            }

                        }
                        // Reached after the ±10 narrowing, so the new bracket is evaluated on the
                        // next pass.
                        continue;
                    }
                    //if we are within 0.5 of the desired zeta potential, use the mid
                    if (Math.Abs(testValMid - targetZetaPotential) <= 0.5)
                    {
                        return testBMid;
                    }
                    //at this point we have all numbers, so we are good to proceed with any ordering
                    if (testValMax > testValMin)
                    {
                        if (testValMax < targetZetaPotential)
                        {
                            testBMax += 10;
                            continue;
                        }
                        if (Math.Abs(testValMax - targetZetaPotential) <= 0.5)
                        {
                            return testBMax;
                        }
                        if (testValMin > targetZetaPotential)
                        {
                            if (testBMin <= 0)
                            {
                                return double.NaN;
                            }
                            testBMin = Math.Max(testBMin - 10, 0.0);
                            continue;

                        }
                        if (Math.Abs(testValMin - targetZetaPotential) <= 0.5)
                        {
                            return testBMin;
                        }
                        keepSearching = false;
                        continue;
                    }
                    // Zeta falls with B here, so each test mirrors the branch above.
                    if (testValMax < testValMin)
                    {
                        if (testValMax > targetZetaPotential)
                        {
                            testBMax += 10;
                            continue;
                        }
                        if (Math.Abs(testValMax - targetZetaPotential) <= 0.5)
                        {
                            return testBMax;
                        }
                        if (testValMin < targetZetaPotential)
                        {
                            if (testBMin <= 0)
                            {
                                return double.NaN;
                            }
                            testBMin = Math.Max(testBMin - 10, 0.0);
                            continue;

                        }
                        if (Math.Abs(testValMin - targetZetaPotential) <= 0.5)
                        {
                            return testBMin;
                        }
                        keepSearching = false;
                        continue;
                    }
                    //max and min give the same value, so there is no direction to search in
                    return double.NaN;

                }
                //binary search for between max and min for the zeta potential
                //but first, sort so max is max (but really this is not needed)
                if (testValMax < testValMin)
                {
                    double swap = testBMax;
                    testBMax = testBMin;
                    testBMin = swap;
                }
                keepSearching = true;
                int iterations = 0;
                while (keepSearching)
                {
                    // The iteration cap stops the loop if the tolerance is never reached.
                    if ((++iterations) > 500) //too many iterations
                    {
                        return double.NaN;
                    }

                    if (Math.Abs(testValMid - targetZetaPotential) < 0.5)
                    {
                        keepSearching = false;
                    }
                    else
                    {
                        // A mid above the target means the match lies toward testBMin, so the
                        // upper bound moves down; otherwise the lower bound moves up.
                        if (testValMid > targetZetaPotential)
                        {
                            testBMax = testBMid;
                            testBMid = (testBMid + testBMin) / 2;
                        }
                        else
                        {
                            testBMin = testBMid;
                            testBMid = (testBMax + testBMid) / 2;
                        }
                    }
                    // This also runs on the final pass, re-evaluating the unchanged mid before it
                    // is returned.
                    testValMid = BFit(record, testBMid, pore, electrolyte);
                }
                return testBMid;
            }
            catch
            {
                return 0.0;
            }
        }

        /// <summary>
        /// For each record, x is (stretch² − 45²)/45² and y is the relative change of A² against
        /// the first record. Stretch 46 gives x ≈ 0.0449 and 47 gives x ≈ 0.0909, while the first
        /// record sits at (0, 0). Only the slope from Stats.Slope is returned; the intercept is
        /// ignored.
        /// </summary>
        private static double CalculateAScaler(double targetSize, Electrolyte electrolyte, List<DetectedEventRecord> calFiles)
        {
            var values = new double[calFiles.Count,2];
            double firstA = 1;
            double slope = 0.0;
            for (int i = 0; i < calFiles.Count; i++)
            {
                var stretch = calFiles[i].DeStatistics.BsMaxDeltaX;
                var newA = CalculateA(targetSize, electrolyte, calFiles[i]);
                double yVal;
                if (i==0)
                {
                    firstA = newA*newA;
                    yVal = 0.0;
                }
                else
                {
                    yVal = ((newA*newA) - firstA)/(firstA);
                }
                values[i, 0] = ((stretch*stretch) - (45 * 45))/(45 * 45);
                values[i, 1] = yVal;
            }

            double intercept = 0.0;
            SyvoVik.aData.Stats.Slope(values, out intercept, out slope);
            return slope;
        }

        /// <summary>
        /// B = (4·resistivity·L/(π·a))·(trace·1e-9/bias), where L comes from PoreLength at the
        /// record's stretch. A zero bias makes the result infinite or NaN.
        /// </summary>
        private static double CalculateB(DetectedEventRecord detectedEventRecord, Electrolyte electrolyte, double a)
        {
            //set up the experimental parameters
            double avgTrace = detectedEventRecord.DeStatistics.BsAverageTraceValue * 1e-9;
            double pressureBias = detectedEventRecord.DeStatistics.BsMaxBias;
            double poreLength = PoreLength(detectedEventRecord.DeStatistics.BsMaxDeltaX);
            double PZFactor1 = (4 * electrolyte.Resistivity * poreLength) / (Math.PI * a);
            double PZFactor2 = (avgTrace / pressureBias);
            return (PZFactor1 * PZFactor2);
        }

        /// <summary>
        /// Uses the same x as the A scaler, with y computed from B² instead. For example, startB 20
        /// and a searched B of 22 give y = (484 − 400)/400 = 0.21. A NaN from the search carries
        /// into y.
        /// </summary>
        private static double CalculateBScaler(double startB, List<DetectedEventRecord> calFiles, Electrolyte electrolyte, Pore pore, double targetZetaPotential, SettingsModel analysisModel)
        {
            var values = new double[calFiles.Count,2];
            double firstB = 1;
            double slope = 0.0;
            for (int i = 0; i < calFiles.Count; i++)
            {
                var stretch = calFiles[i].DeStatistics.BsMaxDeltaX;
                double yVal;
                if (i==0)
                {
                    firstB = startB*startB;
                    yVal = 0.0;
                } else
                {
                    var newB = CalculateAdjustedB(calFiles[i], electrolyte, pore, targetZetaPotential, analysisModel);

                    yVal = ((newB*newB) - firstB)/(firstB);
                }
                values[i, 0] = ((stretch*stretch) - (45 * 45))/(45 * 45);
                values[i, 1] = yVal;
            }

            double intercept = 0.0;
            SyvoVik.aData.Stats.Slope(values, out intercept, out slope);
            return slope;
        }

        /// <summary>
        /// Linear in (stretch²/45² − 1): 45 gives 266.4, 46 gives about 257.59 and 47 about 248.58.
        /// </summary>
        private static double PoreLength(double stretch)
        {
            return (-196.0704) * (((stretch * stretch) / (45 * 45)) - 1) + 266.4;
        }
    }
}
