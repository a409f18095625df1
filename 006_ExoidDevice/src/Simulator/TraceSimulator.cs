/*
 * Models the baseline current of a nanopore trace and the size of the current drop a particle
 * causes. SetStretch, SetBias and SetNanoporeClass each recompute the cached current from I, so
 * Current reflects the latest bias and stretch. PulseSize then reads that cached current, the bias
 * and _a. SetNanoporeClass has to run first, or _a is still zero.
 */
using System;

namespace ExoidDevice.Simulator
{
    public class TraceSimulator
    {
        private readonly double _Ka = 9; // m/N
        private readonly double _referenceX = 47; // mm


        public TraceSimulator()
        {
            IsRunning = false;
        }

        public void SetStretch(float stretch)
        {
            _stretch = stretch;
            _current = I(_voltage, _stretch);
        }

        public void SetBias(float bias)
        {
            _voltage = bias/1000f; // mV -> V
            _current = I(_voltage, _stretch);
        }

        public void SetPressure(float pressure)
        {
        }

        // Diameters are in nm, derived from http://www.sciencedirect.com/science/article/pii/S0006349513007351
        public float PulseSize(float diameter)
        {
            var beta = 1 / (1 - 0.8 * Math.Pow(diameter / _a, 3));
            // Turns the cached current, scaled here by 1E10 and back on the result, into an
            // open-pore resistance R. The particle adds RP in series, and the return value is how
            // far the current falls, which is positive when RP is positive.
            var R = _voltage / (_current / 1E10);
            var RP = beta * 2 * _rho * Math.Pow(diameter / 2000, 3) / (Math.PI * Math.Pow(_a / 2000, 4));
            var actual = _voltage / (R + RP) * 1E10;
            return (float)(_current - actual);
        }

        private double _a; // radius of pore, nm
        private double _voltage; // V
        private double _current; // nA

        private double A(double x)
        {
            return _a * (1 + _Ka * ((x - _referenceX) / _referenceX));
        }

        private double _rho = 690000; // Ohm cm, resistance of 2M KCl
        private double _offset;

        private double I(double v, double x)
        {
            // Linear in both inputs. At x = 45 and v = 0.5 it yields 84.96, and each further unit
            // of x adds 14.6225 at that voltage.
            return ((84.96 + (x - 45)*14.6225)*v/0.5);
        }

        private double _stretch = 47.0f; // mm

        public double Current => _current;
        public double Offset => _offset;

        public void SetNanoporeClass(SyvoVik.PoreTypes pore)
        {
            // A pore class with no case here leaves _a at its previous value.
            switch (pore)
            {
                case SyvoVik.PoreTypes.NP300:
                    _a = 320;
                    break;
                case SyvoVik.PoreTypes.NP400:
                    _a = 400;
                    break;
                case SyvoVik.PoreTypes.NP600:
                    _a = 600;
                    break;
                case SyvoVik.PoreTypes.NP800:
                    _a = 800;
                    break;
                case SyvoVik.PoreTypes.NP1000:
                    _a = 1000;
                    break;
                case SyvoVik.PoreTypes.NP1200:
                    _a = 1200;
                    break;
                case SyvoVik.PoreTypes.NP1600:
                    _a = 1600;
                    break;
                case SyvoVik.PoreTypes.NP2400:
                    _a = 2400;
                    break;
                case SyvoVik.PoreTypes.NP3200:
                    _a = 3200;
                    break;
                case SyvoVik.PoreTypes.NP4000:
                    _a = 4000;
                    break;
            }
            _current = I(_voltage, _stretch);
        }

        internal void SetActualCurrent(double value)
        {
            // The model current minus the measured value, so a positive offset means the
            // measurement reads below the model.
            _offset = _current - value;
        }

        public bool IsRunning { get; set; }
    }
}
