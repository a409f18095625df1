/*
 * Estimates a particle's size and zeta potential from one blockade's signal. Process first sets
 * BlockadeSize from the relative current change. It then turns the samples from the time of
 * maximum onward into a distance curve. Against that curve it builds a pressure model and a
 * bias-driven eof model, then fits a charge term by a step-halving search on zeta. The fit's R²
 * decides whether zeta is stored or set to NaN. Pore dimensions A, B and L come from the Pore for
 * each blockade and electrolyte, and any exception in the chain makes Process return false.
 */
using System;
using System.Linq;

namespace SyvoVik
{
    public class Kinematics
    {
        private readonly Pore _pore;
        private readonly Electrolyte _electrolyte;

        public Kinematics(Pore pore, Electrolyte electrolyte)
        {
            _pore = pore;
            _electrolyte = electrolyte;
        }

        /// <summary>
        /// Sets the size to 1000 times the cube root of Diameter3. For example, a Diameter3 of 8e-6
        /// gives 1000 × 0.02 = 20.
        /// </summary>
        private void SetParticleDiameter(Blockade blockade)
        {
            double diameter3 = Diameter3(blockade);
            blockade.BlockadeSize = 1000 * Math.Pow(diameter3, 1.0 / 3.0);
        }

        /// <summary>
        /// Scales the bias by 1e9 and takes the absolute difference between it divided by baseline
        /// plus magnitude and it divided by baseline. It then multiplies by a fixed constant and by
        /// A⁴ over the electrolyte resistivity.
        /// </summary>
        private double Diameter3(Blockade blockade)
        {
            double deltaI = blockade.BlockadeBias * Math.Pow(10, 9);
            double currentRatio = Math.Abs(deltaI / (blockade.BlockadeBaseline + blockade.BlockadeMagnitude) - deltaI / (blockade.BlockadeBaseline));
            return (0.7853981633974483 * currentRatio * (Math.Pow(_pore.GetPoreDimensions(blockade, _electrolyte).A, 4) / _electrolyte.Resistivity));
        }

        public bool Process(Blockade blockade)
        {
            // Blockades with a BlockadeDeltaX below 38 return true untouched, so their size and
            // zeta keep their earlier values.
            if (blockade.BlockadeDeltaX < 38)
            {
                return true;
            }
            try
            {
                SetParticleDiameter(blockade);
                Point[] distanceCurve = CalculateDistance(blockade);
                Point[] fluidModel;
                Point[] eofModel;
                Point[] chargeModel;
                double zetaPotential;
                double zetaR2;

                CalculateDistanceModel(blockade, distanceCurve, out fluidModel, out eofModel, out chargeModel, out zetaPotential, out zetaR2);
                // Zeta is kept only when R² is positive and above the pore's R2Threshold. It is
                // divided by 1000 before being stored.
                if (zetaR2 > 0 && zetaR2 > _pore.R2Threshold)
                {
                    blockade.BlockadeZetaPotential = zetaPotential / 1000;
                    blockade.BlockadeZetaPotentialR2 = zetaR2;
                }
                else
                {
                    // Both fields become NaN, so a rejected fit never leaves an earlier zeta in
                    // place.
                    blockade.BlockadeZetaPotentialR2 = blockade.BlockadeZetaPotential = Double.NaN;
                }
                return true;
            }
            catch
            {
                // Any exception reports failure through false. This includes the iteration limit
                // in the fit and an empty distance curve.
                return false;
            }
        }

        private void CalculateDistanceModel(Blockade blockade, Point[] distanceCurve, out Point[] fluidModel, out Point[] eofModel, out Point[] chargeModel, out double zetaPotential, out double zetaR2)
        {
            Pore.PoreDimensions poreDimensions = _pore.GetPoreDimensions(blockade, _electrolyte);
            // The bias is scaled by 1e9 and then by 1e-3, which is 1e6 overall.
            double voleges = blockade.BlockadeBias * Math.Pow(10, 9) * 1e-3;
            const double e = 8.8541e-21;
            double permittivity = _electrolyte.Permittivity;
            double viscosity = _electrolyte.Viscosity;
            double pressure;
            // With no applied pressure, a fixed value is used. Otherwise the value is the absolute
            // value of pressure plus 0.47, times 9.8e-8. For example, a pressure of 1 gives 1.47 ×
            // 9.8e-8 ≈ 1.44e-7.
            if (Double.IsNaN(blockade.BlockadeAppliedPressure))
                pressure = 7.3206e-007;
            else
                pressure = Math.Abs(blockade.BlockadeAppliedPressure + 0.47) * 9.80E-08;

            fluidModel = new Point[distanceCurve.Length];
            eofModel = new Point[distanceCurve.Length];
            chargeModel = new Point[distanceCurve.Length];
            double presCoefficent = 9 * Math.Pow(poreDimensions.A, 3) * pressure *
                                    ((poreDimensions.B - poreDimensions.A) / poreDimensions.L) /
                                    (32 * viscosity);
            double eofCoefficent = 3 * e * permittivity * voleges * poreDimensions.A * poreDimensions.B /
                                   (poreDimensions.L * viscosity);
            // The coefficient flips sign for a negative bias. This makes it positive whenever the
            // other factors are positive.
            if (voleges < 0)
                eofCoefficent = eofCoefficent * -1;
            double distanceSum = 0;
            int dc = 0;
            // For each x, both models compute L/(B−A) × (cbrt((B−A)/L × coefficient × x + A³) −
            // A). This is 0 at x = 0 and grows with x.
            for (int i = 0; i < distanceCurve.Length; i++)
            {
                double x = distanceCurve[i].X;
                fluidModel[i] = new Point(x, 0);
                eofModel[i] = new Point(x, 0);
                chargeModel[i] = new Point(x, 0);
                // NaN samples still get model points but are left out of the mean used later for
                // R².
                if (!Double.IsNaN(distanceCurve[i].Y))
                {
                    distanceSum += distanceCurve[i].Y;
                    dc++;
                }
                double tmp = (poreDimensions.B - poreDimensions.A) / poreDimensions.L * presCoefficent * x +
                             Math.Pow(poreDimensions.A, 3);
                double tmpEOF = (poreDimensions.B - poreDimensions.A) / poreDimensions.L * eofCoefficent *
                                Math.Abs(_electrolyte.Charge) * x + Math.Pow(poreDimensions.A, 3);
                fluidModel[i].Y = poreDimensions.L / (poreDimensions.B - poreDimensions.A) *
                                  (Math.Pow(tmp, 1.0 / 3.0) - poreDimensions.A);
                if (pressure < 0)
                    fluidModel[i].Y = fluidModel[i].Y * -1;
                eofModel[i].Y = poreDimensions.L / (poreDimensions.B - poreDimensions.A) *
                                (Math.Pow(tmpEOF, 1.0 / 3.0) - poreDimensions.A);
                // The eof profile takes the sign of the electrolyte charge.
                if (_electrolyte.Charge < 0)
                    eofModel[i].Y = eofModel[i].Y * -1;
            }
            // If every sample is NaN, dc is 0 and the mean becomes NaN.
            distanceSum /= dc;

            #region Charge model max min

            // Zeta starts at 0 and the step starts at 1000. The first round compares against
            // errorMin 0, so any non-zero error reverses and halves the step: zeta goes 1000, then
            // 500, and so on. The loop ends when the step is within 0.001 and throws after 500
            // rounds.
            double errorDiff = 1000;
            double errorMin = 0;
            double threshold = 0.001;
            zetaPotential = 0;
            int aggCount = 0;

            #endregion

            while (Math.Abs(errorDiff) > threshold)
            {
                double error = 0;
                zetaPotential += errorDiff;
                for (int i = 0; i < chargeModel.Length; i++)
                {
                    double tmp = (poreDimensions.B - poreDimensions.A) / poreDimensions.L * eofCoefficent * Math.Abs(zetaPotential) * chargeModel[i].X + Math.Pow(poreDimensions.A, 3);
                    chargeModel[i].Y = poreDimensions.L / (poreDimensions.B - poreDimensions.A) * (Math.Pow(tmp, 1.0 / 3.0) - poreDimensions.A);
                    // A positive zeta makes the charge displacement negative.
                    if (zetaPotential > 0)
                        chargeModel[i].Y = chargeModel[i].Y * -1;
                    double chargeError = distanceCurve[i].Y - (fluidModel[i].Y + chargeModel[i].Y + eofModel[i].Y);

                    // NaN residuals are skipped so that missing samples do not turn the error sum
                    // into NaN.
                    if (!Double.IsNaN(chargeError))
                    {
                        error += (1 - i / chargeModel.Length) * chargeError * chargeError;
                    }
                }

                if (error > errorMin)
                {
                    errorDiff = -errorDiff / 2;
                }
                // errorMin always takes the latest error, so each round is compared with the round
                // before it rather than with the best round so far.
                errorMin = error;
                if (++aggCount > 500)
                {
                    throw new Exception("kinematics error");
                }
            }
            #region distane R2

            // R² is 1 minus the residual sum of squares over the total sum of squares about the
            // mean, using non-NaN samples only. For example, a residual of 2 against a total of 10
            // gives 0.8.
            double total = 0;
            double error2 = 0;
            for (int i = 0; i < distanceCurve.Length; i++)
            {
                if (!Double.IsNaN(distanceCurve[i].Y))
                {
                    double e2 = distanceCurve[i].Y - distanceSum;
                    total += e2 * e2;
                    double e4 = distanceCurve[i].Y - (fluidModel[i].Y + chargeModel[i].Y + eofModel[i].Y);
                    error2 += e4 * e4;
                }
            }
            zetaR2 = 1 - (error2 / total);

            #endregion
        }

        /// <summary>
        /// Turns the signal samples into distance. Each time is shifted so that the time of maximum
        /// becomes 0. Each level is converted to bias over signal minus bias over baseline, then
        /// compared with the first sample. The fourth root of that ratio, minus 1, is scaled by
        /// A·L/(B−A). The first sample therefore always maps to distance 0.
        /// </summary>
        private Point[] CalculateDistance(Blockade blockade)
        {
            Point[] distanceData = GetDistanceData(blockade);
            Pore.PoreDimensions poreDimensions = _pore.GetPoreDimensions(blockade, _electrolyte);
            double baselineAR = blockade.BlockadeBias / blockade.BlockadeBaseline;
            double dataStartAR = blockade.BlockadeBias / distanceData[0].Y - baselineAR;
            for (int i = 0; i < distanceData.Length; i++)
            {
                distanceData[i].X -= blockade.BlockadeTimeOfMaximum * 1000;
                double voleges = blockade.BlockadeBias / distanceData[i].Y - baselineAR;
                double t = Math.Pow(dataStartAR / voleges, 1.0 / 4.0);
                distanceData[i].Y = (t - 1) * poreDimensions.A * poreDimensions.L / (poreDimensions.B - poreDimensions.A);
            }
            return distanceData;
        }

        /// <summary>
        /// Keeps only the samples at or after the time of maximum, with time scaled by 1000. An
        /// empty result makes CalculateDistance throw on distanceData[0].
        /// </summary>
        private Point[] GetDistanceData(Blockade blockade)
        {
            double timeOff = blockade.BlockadeTimeOfMaximum;
            return blockade.BlockadeData.Where(dataPoint => dataPoint.EdrTime >= timeOff).Select(dataPoint => new Point(dataPoint.EdrTime * 1000, dataPoint.EdrSignal)).ToArray();
        }
    }
}
