/*
 * Stores analysis and blockade detection settings as a protobuf-net contract. Each value is saved
 * under its ProtoMember tag, so changing a tag number stops saved settings from loading into that
 * property.
 */
namespace SyvoVik
{
    using ProtoBuf;

    [ProtoContract]
    public class SettingsModel
    {
        /// <summary>
        /// Tags step by ten, which leaves room for new fields between existing ones without
        /// renumbering.
        /// </summary>
        [ProtoMember(10)]
        public int AnalysisWindowSize { get; set; }

        [ProtoMember(20)]
        public bool DetectConductiveBlockades { get; set; }

        [ProtoMember(30)]
        public bool DetectResistiveBlockades { get; set; }

        [ProtoMember(40)]
        public bool ExtractBlockades { get; set; }

        [ProtoMember(50)]
        public double MaximumConductiveDuration { get; set; }

        [ProtoMember(60)]
        public double MaximumConductiveMagnitude { get; set; }

        [ProtoMember(70)]
        public double MaximumResistiveDuration { get; set; }

        [ProtoMember(80)]
        public double MaximumResistiveMagnitude { get; set; }

        [ProtoMember(90)]
        public double MinimumConductiveDuration { get; set; }

        [ProtoMember(100)]
        public double MinimumConductiveMagnitude { get; set; }

        [ProtoMember(110)]
        public double MinimumResistiveDuration { get; set; }

        [ProtoMember(120)]
        public double MinimumResistiveMagnitude { get; set; }

        /// <summary>
        /// protobuf-net writes the enum as its numeric value, so renumbering ModelType members
        /// changes what saved settings mean.
        /// </summary>
        [ProtoMember(130)]
        public ModelType ModelType { get; set; }

        [ProtoMember(140)]
        public bool ReportSizeAsVolume { get; set; }

        [ProtoMember(150)]
        public int RmsThreshold { get; set; }

        [ProtoMember(160)]
        public bool UseDIoverI { get; set; }

        [ProtoMember(170)]
        public bool IncludeTrace { get; set; }

        /// <summary>
        /// With IsRequired false, a false value is not written, so older settings that lack these
        /// tags load as false.
        /// </summary>
        [ProtoMember(180, IsRequired = false)]
        public bool RemoveRawDataAfterProcessing { get; set; }

        [ProtoMember(190, IsRequired = false)]
        public bool OutputVelocityData { get; set; }

        [ProtoMember(200, IsRequired = false)]
        public bool RecordRawData { get; set; }
    }
}
