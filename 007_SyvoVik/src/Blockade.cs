/*
 * Describes one detected blockade event as a protobuf-net contract: timing, size and shape
 * measurements, flags, and the sampled data points. The constructor sets measurements not yet
 * computed to NaN and the index to -1, so they differ from real zeros. BlockadeBindingList sorts
 * NaN values and ints below 1 after real values.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace SyvoVik
{
    [ProtoContract]
    //Serialised Blockade definition. If you add properties to this ensure that you update blockade serialisations in storage classes ie
    // DetectionDataStreamBase
    public class Blockade
    {
        /// <summary>
        /// Handler signature for passing on a newly detected blockade.
        /// </summary>
        public delegate void NewBlockadeEventHandler(Blockade data);

        /// <summary>
        /// BlockadeVolume, BlockadeAppliedPressure and the zeta potential values are not set here,
        /// so they start at 0 rather than NaN. BlockadeIsResistive starts true, BlockadeData starts
        /// empty rather than null, and Durations stays null.
        /// </summary>
        public Blockade()
        {
            //Property default values
            BlockadeIsResistive = true;
            BlockadeForcedResets = 0;
            BlockadeBaseline = double.NaN;
            BlockadeBias = double.NaN;
            BlockadeDeltaX = double.NaN;
            BlockadeFwhmDuration = double.NaN;
            BlockadeDuration = double.NaN;
            BlockadeMagnitude = double.NaN;
            BlockadeSignalRms = double.NaN;
            BlockadeStartTime = double.NaN;
            BlockadeFwhmStartTime = double.NaN;
            BlockadeFwqmDuration = double.NaN;
            BlockadeFwqmStartTime = double.NaN;
            BlockadeTimeOfMaximum = double.NaN;
            BlockadeSize = double.NaN;
            BlockadeIndex = -1;
            BlockadeData = new List<EnigmaDataRecord>();
        }

        /// <summary>
        /// Tag numbers, not names, define the stored layout, so existing numbers must stay fixed,
        /// and a new member needs a number not used here, such as 21.
        /// </summary>
        [ProtoMember(5)] public double BlockadeBaseline { get; set; }

        [ProtoMember(6)] public double BlockadeBias { get; set; }

        [ProtoMember(14)] public List<EnigmaDataRecord> BlockadeData { get; set; }

        [ProtoMember(7)] public double BlockadeDeltaX { get; set; }

        [ProtoMember(15)] public bool BlockadeDIoverI { get; set; }

        [ProtoMember(9)] public double BlockadeDuration { get; set; }

        [ProtoMember(4)] public int BlockadeForcedResets { get; set; }

        [ProtoMember(8)] public double BlockadeFwhmDuration { get; set; }

        [ProtoMember(17)] public double BlockadeFwhmStartTime { get; set; }

        [ProtoMember(19)] public double BlockadeFwqmDuration { get; set; }

        [ProtoMember(18)] public double BlockadeFwqmStartTime { get; set; }

        [ProtoMember(1)] public bool BlockadeIncludeInAnalysis { get; set; }

        [ProtoMember(16)] public int BlockadeIndex { get; set; }

        [ProtoMember(3)] public bool BlockadeIsResistive { get; set; }

        [ProtoMember(10)] public double BlockadeMagnitude { get; set; }

        [ProtoMember(12)] public double BlockadeSignalRms { get; set; }

        [ProtoMember(2)] public double BlockadeSize { get; set; }
        [ProtoMember(50)] public double BlockadeVolume { get; set; }


        [ProtoMember(13)] public double BlockadeStartTime { get; set; }

        [ProtoMember(11)] public double BlockadeTimeOfMaximum { get; set; }
        [ProtoMember(20)] public double BlockadeAppliedPressure { get; set; }

        /// <summary>
        /// When stored data lacks tags 30, 31 or 40, these members keep their defaults of 0, 0 and
        /// null.
        /// </summary>
        [ProtoMember(30, IsRequired = false)] public double BlockadeZetaPotential { get; set; }

        [ProtoMember(31, IsRequired = false)] public double BlockadeZetaPotentialR2 { get; set; }

        [ProtoMember(40, IsRequired = false)] public List<aData.DataPair> Durations { get; set; }
    }
}
