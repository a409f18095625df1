/*
 * Keeps default parameters for each pore type and derives size and pressure limits from the
 * AssistantStateRecord it is given. The constructor stores the record and fills _poreVals by
 * running a switch over the PoreTypes enum. Each entry is keyed by the enum name. The getters look
 * up either the record's current pore or a pore type passed in by the caller. Blockade limits are
 * computed from the first calibration diameter and the current pore's resolution range. When a
 * value is missing, the pressure and particle getters return fixed defaults, but the input-size
 * getters throw.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.IO;
using System.Xml;
namespace SyvoVik
{
    [DataContract]
    public class GreenZone
    {
        
        /// <summary>
        /// The getters read this record on every call, so their results follow whatever pore and
        /// calibration list it holds at that moment.
        /// </summary>
        private AssistantStateRecord _stateRecord;
        /// <summary>
        /// This is the only DataMember, so it is the only part of this object that the
        /// DataContractSerializer writes or reads. The keys are PoreTypes names.
        /// </summary>
        [DataMember]
        public Dictionary<String, PoreParameters> _poreVals { get; set; }

        /// <summary>
        /// Filling the dictionary here means every getter can find the default entries without any
        /// further setup call.
        /// </summary>
        public GreenZone(AssistantStateRecord stateRecord)
        {
            _stateRecord = stateRecord;
            LoadPoreSpecifications();
        }

        #region pore type settings

        /**
         * Load the default green zone settings for the different pore types
         */
        private void LoadPoreSpecifications()
        {
            // The dictionary must exist before CreateDefaultDictionary runs, because that method
            // calls Clear on it first and would throw if it were null.
            _poreVals = new Dictionary<string, PoreParameters>();
            // Passing false and null skips SaveDictionary, so constructing the object never writes
            // a file.
            CreateDefaultDictionary(false,null);
        }


        /// <summary>
        /// Adds the default parameters for one pore type. Dictionary.Add throws if the key already
        /// exists, which is why CreateDefaultDictionary clears the dictionary before calling this.
        /// </summary>
        private void AddPore(PoreTypes poreType)
        {
            switch (poreType)
            {
                case PoreTypes.NP80:
                    _poreVals.Add(PoreTypes.NP80.ToString(), GetDefaultNP80());
                    break;
                case PoreTypes.NP100:
                    _poreVals.Add(PoreTypes.NP100.ToString(), GetDefaultNP100());
                    break;
                case PoreTypes.NP150:
                    _poreVals.Add(PoreTypes.NP150.ToString(), GetDefaultNP150());
                    break;
                case PoreTypes.NP200:
                    _poreVals.Add(PoreTypes.NP200.ToString(), GetDefaultNP200());
                    break;
                case PoreTypes.NP250:
                    _poreVals.Add(PoreTypes.NP250.ToString(), GetDefaultNP250());
                    break;
                case PoreTypes.NP300:
                    _poreVals.Add(PoreTypes.NP300.ToString(), GetDefaultNP300());
                    break;
                case PoreTypes.NP400:
                    _poreVals.Add(PoreTypes.NP400.ToString(), GetDefaultNP400());
                    break;
                case PoreTypes.NP600:
                    _poreVals.Add(PoreTypes.NP600.ToString(), GetDefaultNP600());
                    break;
                case PoreTypes.NP800:
                    _poreVals.Add(PoreTypes.NP800.ToString(), GetDefaultNP800());
                    break;
                case PoreTypes.NP1000:
                    _poreVals.Add(PoreTypes.NP1000.ToString(), GetDefaultNP1000());
                    break;
                case PoreTypes.NP2000:
                    _poreVals.Add(PoreTypes.NP2000.ToString(), GetDefaultNP2000());
                    break;
                case PoreTypes.NP4000:
                    _poreVals.Add(PoreTypes.NP4000.ToString(), GetDefaultNP4000());
                    break;
                // None gets no entry. Lookups for it fall back to a default or throw, depending on
                // the getter.
                case PoreTypes.None:
                    break;
                // Construction iterates every enum value, so a new PoreTypes member without a case
                // here makes the constructor throw.
                default:
                    throw new Exception("missing default pore type");
            }
        }

        private void CreateDefaultDictionary(bool saveDictionary, String dictionary)
        {
            _poreVals.Clear();
            // Enum.GetValues returns every declared PoreTypes value, so the dictionary mirrors the
            // enum.
            foreach (PoreTypes pType in Enum.GetValues(typeof(PoreTypes)))
            {
                AddPore(pType);
            }
            // Saving needs both the flag and a non-empty path.
            if (saveDictionary && !String.IsNullOrEmpty(dictionary))
            {
                SaveDictionary(dictionary);
            }
        }

        /// <summary>
        /// Serializes this object with DataContractSerializer into indented XML and writes the text
        /// to the given path. File.WriteAllText replaces any existing file.
        /// </summary>
        private void SaveDictionary(string dictionary)
        {
            string greenZoneData;
            DataContractSerializer serializer = new DataContractSerializer(typeof(GreenZone));
            using (StringWriter textWriter = new StringWriter())
            {
                using (XmlWriter xmlWriter = new XmlTextWriter(textWriter) { Formatting = Formatting.Indented })
                {
                    serializer.WriteObject(xmlWriter, this);
                    greenZoneData = textWriter.ToString();
                }
            }
            File.WriteAllText(dictionary, greenZoneData);
        }

        /// <summary>
        /// Defaults for NP80. Every GetDefault method below has the same shape: MaximumPressure is
        /// 20 and ParticleSizeRange is 4 in all of them. Minimum input size, maximum input size and
        /// default minimum size all grow with the pore number, from 40, 64 and 50 for NP80 up to
        /// 1990, 2830 and 2400 for NP4000.
        /// </summary>
        private PoreParameters GetDefaultNP80()
        {
            return new PoreParameters
            {
                LowerPressureGreenZone = 10,
                MaximumInputSize = 64,
                MaximumPressure = 20,
                MinimumInputSize = 40,
                ParticleSizeRange = 4,
                UpperPressureGreenZone = 15,
                DefaultMinimumSize = 50
            };
        }

        private PoreParameters GetDefaultNP100()
        {
            return new PoreParameters
            {
                LowerPressureGreenZone = 10,
                MaximumInputSize = 82,
                MaximumPressure = 20,
                MinimumInputSize = 50,
                ParticleSizeRange = 4,
                UpperPressureGreenZone = 15,
                DefaultMinimumSize = 65
            };
        }

        private PoreParameters GetDefaultNP150()
        {
            return new PoreParameters
            {
                LowerPressureGreenZone = 10,
                MaximumInputSize = 105,
                MaximumPressure = 20,
                MinimumInputSize = 70,
                ParticleSizeRange = 4,
                UpperPressureGreenZone = 15,
                DefaultMinimumSize = 80
            };
        }

        private PoreParameters GetDefaultNP200()
        {
            return new PoreParameters
            {
                LowerPressureGreenZone = 10,
                MaximumInputSize = 125,
                MaximumPressure = 20,
                MinimumInputSize = 85,
                ParticleSizeRange = 4,
                UpperPressureGreenZone = 15,
                DefaultMinimumSize = 105
            };
        }

        private PoreParameters GetDefaultNP250()
        {
            return new PoreParameters
            {
                LowerPressureGreenZone = 10,
                MaximumInputSize = 158,
                MaximumPressure = 20,
                MinimumInputSize = 110,
                ParticleSizeRange = 4,
                UpperPressureGreenZone = 15,
                DefaultMinimumSize = 135
            };
        }

        private PoreParameters GetDefaultNP300()
        {
            return new PoreParameters
            {
                LowerPressureGreenZone = 8,
                MaximumInputSize = 225,
                MaximumPressure = 20,
                MinimumInputSize = 150,
                ParticleSizeRange = 4,
                UpperPressureGreenZone = 13,
                DefaultMinimumSize = 165
            };
        }

        private PoreParameters GetDefaultNP400()
        {
            return new PoreParameters
            {
                LowerPressureGreenZone = 6,
                MaximumInputSize = 275,
                MaximumPressure = 20,
                MinimumInputSize = 185,
                ParticleSizeRange = 4,
                UpperPressureGreenZone = 11,
                DefaultMinimumSize = 220
            };
        }

        private PoreParameters GetDefaultNP600()
        {
            return new PoreParameters
            {
                LowerPressureGreenZone = 5,
                MaximumInputSize = 393,
                MaximumPressure = 20,
                MinimumInputSize = 275,
                ParticleSizeRange = 4,
                UpperPressureGreenZone = 15,
                DefaultMinimumSize = 320
            };
        }

        private PoreParameters GetDefaultNP800()
        {
            return new PoreParameters
            {
                LowerPressureGreenZone = 5,
                MaximumInputSize = 512,
                MaximumPressure = 20,
                MinimumInputSize = 385,
                ParticleSizeRange = 4,
                UpperPressureGreenZone = 10,
                DefaultMinimumSize = 465
            };
        }

        private PoreParameters GetDefaultNP1000()
        {
            return new PoreParameters
            {
                LowerPressureGreenZone = 5,
                MaximumInputSize = 725,
                MaximumPressure = 20,
                MinimumInputSize = 490,
                ParticleSizeRange = 4,
                UpperPressureGreenZone = 10,
                DefaultMinimumSize = 585
            };
        }

        private PoreParameters GetDefaultNP2000()
        {
            return new PoreParameters
            {
                LowerPressureGreenZone = 4,
                MaximumInputSize = 1425,
                MaximumPressure = 20,
                MinimumInputSize = 935,
                ParticleSizeRange = 4,
                UpperPressureGreenZone = 10,
                DefaultMinimumSize = 1200
            };
        }

        private PoreParameters GetDefaultNP4000()
        {
            return new PoreParameters
            {
                LowerPressureGreenZone = 4,
                MaximumInputSize = 2830,
                MaximumPressure = 20,
                MinimumInputSize = 1990,
                ParticleSizeRange = 4,
                UpperPressureGreenZone = 10,
                DefaultMinimumSize = 2400
            };
        }
        #endregion


        /// <summary>
        /// Returns 95% of CalBlockadeMin, or 0 when that value is NaN. For example, a
        /// CalBlockadeMin of 0.24 gives 0.228. Because of the 0.1 floor in CalBlockadeMin, any
        /// non-zero result is at least 0.095.
        /// </summary>
        public double LowerGreenZone
        {
            get
            {
                if (Double.IsNaN(CalBlockadeMin))
                {
                    return 0.0;
                }
                return CalBlockadeMin * 0.95;
            }
        }

        /// <summary>
        /// Returns the larger of CalBlockadeMax and twice LowerGreenZone. For example, a max of 0.3
        /// and a lower limit of 0.228 give 0.456, because 0.3 is not above 0.456. When
        /// CalBlockadeMax is NaN the comparison is false, so twice the lower limit is returned.
        /// </summary>
        public double UpperGreenZone
        {
            get
            {
                double max = CalBlockadeMax;
                double min = LowerGreenZone * 2.0;
                if (max > min)
                {
                    return max;
                }
                return min;
            }
        }

        /// <summary>
        /// Returns NaN when there is no first calibration entry or no current pore, or when
        /// ResolutionRangeMin is zero, since that value is a divisor below.
        /// </summary>
        public double CalBlockadeMin
        {
            get
            {
                if (_stateRecord.CalibrationList == null ||
                    _stateRecord.CalibrationList.Count < 1 ||
                    _stateRecord.CalibrationList[0] == null ||
                    _stateRecord.CurrentPore == null ||
                    _stateRecord.CurrentPore.ResolutionRangeMin == 0)
                {
                    return Double.NaN;
                }

                // Computes 0.03 times the cube of the ratio of calibration diameter to
                // ResolutionRangeMin. For example, a diameter of 200 and a range minimum of 100
                // give 0.03 × 8 = 0.24. Equal values give 0.03, which the floor below raises to
                // 0.1.
                var blockadeMinimum = Math.Pow(_stateRecord.CalibrationList[0].Diameter, 3.0) * 0.03 /
                                      Math.Pow(_stateRecord.CurrentPore.ResolutionRangeMin, 3.0);
                if (blockadeMinimum < 0.1)
                {
                    blockadeMinimum = 0.1;
                }
                return blockadeMinimum;
            }
        }


        /// <summary>
        /// Uses the same NaN guard as CalBlockadeMin, and then never returns more than 2.
        /// </summary>
        public double CalBlockadeMax
        {
            get
            {
                if (_stateRecord.CalibrationList == null ||
                    _stateRecord.CalibrationList.Count < 1 ||
                    _stateRecord.CalibrationList[0] == null ||
                    _stateRecord.CurrentPore == null ||
                    _stateRecord.CurrentPore.ResolutionRangeMin == 0)
                {
                    return Double.NaN;
                }
                double blockadeMax = 2.0;
                // Applies only when the calibration diameter is below ResolutionRangeMax, giving 4
                // times the cube of diameter over range maximum. For example, 100 against 200
                // gives 4 × 0.125 = 0.5. A ratio above about 0.79 goes past 2 and is capped.
                // Otherwise the value stays at 2.
                if (_stateRecord.CalibrationList[0].Diameter < _stateRecord.CurrentPore.ResolutionRangeMax)
                {
                    blockadeMax = Math.Pow(_stateRecord.CalibrationList[0].Diameter, 3.0) * 4.0 /
                                  Math.Pow(_stateRecord.CurrentPore.ResolutionRangeMax, 3.0);
                }
                if (blockadeMax > 2.0)
                {
                    blockadeMax = 2.0;
                }
                return blockadeMax;
            }
        }
        /// <summary>
        /// Returns the current pore's lower pressure bound. It returns 10 when there is no state
        /// record, no current pore, or no dictionary entry for that pore's type.
        /// </summary>
        public double LowerPressureGreenZone
        {
            get
            {
                if (_stateRecord == null || _stateRecord.CurrentPore == null)
                {
                    return 10.0;
                }
                // The enum name is the key, matching how AddPore stores entries.
                string currentPore = _stateRecord.CurrentPore.PoreType.ToString();
                // key in dictionary
                PoreParameters val;
                if (_poreVals.TryGetValue(currentPore, out val))
                {
                    return val.LowerPressureGreenZone;
                }
                return 10.0;
            }
        }
        /// <summary>
        /// Uses the same lookup as LowerPressureGreenZone, but falls back to 15.
        /// </summary>
        public double UpperPressureGreenZone
        {
            get
            {
                if (_stateRecord == null || _stateRecord.CurrentPore == null)
                {
                    return 15.0;
                }
                string currentPore = _stateRecord.CurrentPore.PoreType.ToString();
                // key in dictionary
                PoreParameters val;
                if (_poreVals.TryGetValue(currentPore, out val))
                {
                    return val.UpperPressureGreenZone;
                }
                return 15.0;
            }
        }

        /**
         * Get the largest resolvable particle size for the current pore type
         */
        public int GetLargestParticleSize(int p)
        {
            // Multiplies p by the current pore's ParticleSizeRange and truncates the result to an
            // int. The range defaults to 4 when no state, pore or entry is found. For example, a p
            // of 50 gives 200.
            double particleSizeRange = 4.0;
            if (_stateRecord != null && _stateRecord.CurrentPore != null)
            {
                string currentPore = _stateRecord.CurrentPore.PoreType.ToString();
                // key in dictionary
                PoreParameters val;
                if (_poreVals.TryGetValue(currentPore, out val))
                {
                    particleSizeRange = val.ParticleSizeRange;
                }
            }
            return (int)(p * particleSizeRange);
        }

        /// <summary>
        /// Looks up the given type rather than the current pore. int.MinValue marks "not found", so
        /// a missing entry and a stored value of zero or less both reach the throw. There is no
        /// fallback.
        /// </summary>
        public int GetMaximumInputSize(PoreTypes pType)
        {
            int maximumInputSize = int.MinValue;
            string currentPore = pType.ToString();
            // key in dictionary
            PoreParameters val;
            if (_poreVals.TryGetValue(currentPore, out val))
            {
                maximumInputSize = val.MaximumInputSize;
            }

            if(maximumInputSize > 0)
                return maximumInputSize;
            throw new Exception("Invalid Pore Parameters");

        }

       
        /// <summary>
        /// Uses the same lookup-or-throw pattern as GetMaximumInputSize, applied to
        /// MinimumInputSize. Asking for PoreTypes.None throws, because None has no entry.
        /// </summary>
        public int GetMinimumInputSize(PoreTypes pType)
        {
            int minimumInputSize = int.MinValue;
            string currentPore = pType.ToString();
            // key in dictionary
            PoreParameters val;
            if (_poreVals.TryGetValue(currentPore, out val))
            {
                minimumInputSize = val.MinimumInputSize;
            }

            if (minimumInputSize > 0)
                return minimumInputSize;
            throw new Exception("Invalid Pore Parameters");
        }

        /// <summary>
        /// Uses the same lookup-or-throw pattern as GetMaximumInputSize, applied to
        /// DefaultMinimumSize.
        /// </summary>
        public int GetDefaultMinimumSize(PoreTypes pType)
        {
            int defaultMinimumSize = int.MinValue;
            string currentPore = pType.ToString();
            // key in dictionary
            PoreParameters val;
            if (_poreVals.TryGetValue(currentPore, out val))
            {
                defaultMinimumSize = val.DefaultMinimumSize;
            }

            if (defaultMinimumSize > 0)
                return defaultMinimumSize;
            throw new Exception("Invalid Pore Parameters");
        }


        /// <summary>
        /// Returns the current pore's MaximumPressure, or 20 when there is no state record, pore or
        /// entry. Every default entry also holds 20, so the result differs only if _poreVals has
        /// been replaced, for example by deserialization.
        /// </summary>
        public double GetMaxMaximumPressureForCurrentPore()
        {
            double maximumPressure = 20.0;
            if (_stateRecord != null && _stateRecord.CurrentPore != null)
            {
                string currentPore = _stateRecord.CurrentPore.PoreType.ToString();
                // key in dictionary
                PoreParameters val;
                if (_poreVals.TryGetValue(currentPore, out val))
                {
                    maximumPressure = val.MaximumPressure;
                }
            }
            
            return maximumPressure;
            

        }
        /// <summary>
        /// Does not consult the pore data. It returns the argument, raised to 1 when the argument
        /// is zero or negative. For example, 0 or -3 gives 1, and 7 gives 7.
        /// </summary>
        public double GetMinMaximumPressureForCurrentPore(int maxRecordingsInMeasurementList)
        {
            int maxRecordings = maxRecordingsInMeasurementList;
            if(maxRecordings <= 0) // failsafe default to min safe value
                maxRecordings = 1;

            return maxRecordings;
        }
    }
}
