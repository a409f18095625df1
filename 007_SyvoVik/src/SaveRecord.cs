using System;
using System.Collections.Generic;
using ProtoBuf;

namespace SyvoVik
{
	/// <summary>
	/// Member numbers are not in declaration order; the numbers, not the order, define the stored
	/// format, so keep them fixed.
	/// </summary>
	[ProtoContract]
	public class SaveRecord
	{
		[ProtoMember(2)]
		public string SrAperture {get;set;}

		[ProtoMember(6)]
		public double SrDilution {get;set;}

		[ProtoMember(12)]
		public string SrElectrolyteID {get;set;}

		[ProtoMember(1)]
		public string SrExperiment {get;set;}

		/// <summary>
		/// Filename for the data set
		/// </summary>
		[ProtoMember(11)]
		public string SrFileName {get;set;}

		[ProtoMember(5)]
		public string SrNotes {get;set;}

		[ProtoMember(3)]
		public string SrPartNumber {get;set;}

		/// <summary>
		/// The recorded pressure.  Defaults to mbarr in the TestPlatform settings.
		/// </summary>
		[ProtoMember(7)]
		public double SrPressure {get;set;}

		/// <summary>
		/// The calculated particle count concentration (number/ml)
		/// </summary>
		[ProtoMember(9)]
		public double SrRawConcentration {get;set;}

		/// <summary>
		/// Sample name.  In Omni, this is the same as batch.  In Beacon it is the name
		/// selected by the user.
		/// </summary>
		[ProtoMember(4)]
		public string SrSampleID { get; set; }
			
		/// <summary>
		/// Particles size.  Only for calibration measurements done by the user as a check
		/// </summary>
		[ProtoMember(8)]
		public double SrSize {get;set;}

		[ProtoMember(10)]
		public SaveRecordType SrType {get;set;}

		/// <summary>
		/// Misnamed, but not worth changing at the xml/json level.  That is the basis for
		/// this number, but is glossed over to the user.
		/// </summary>
		[ProtoMember(13)]
		public double SrMembraneCharge {get;set;}

		/// <summary>
		/// Stored as a protobuf-net DateTime, so the DateTimeKind may not survive a round trip.
		/// </summary>
		[ProtoMember(20)]
		public DateTime SrRecordTime {get;set;}

		[ProtoMember(30)]
		public int SrBandwidthFilter {get;set;}

		[ProtoMember(40)]
		public bool SrBandwidthFilterOn { get; set; }

		[ProtoMember(50)]
		public string OperatorID { get; set; }

		[ProtoMember(60)]
		public string OperatorName { get; set; }

		[ProtoMember(70)]
		public Guid SrGuid { get; set; }

		[ProtoMember(80)]
		public int Gain { get; set; }

		[ProtoMember(90)]
		public string RawFile { get; set; }

		[ProtoMember(100)]
		public string DeviceID { get; set; }

		[ProtoMember(110)]
		public DeviceType DeviceType { get; set; }

		/// <summary>
		/// Volume of electrolyte
		/// </summary>
		[ProtoMember(120)]
		public double AnalysisVolume { get; set; }

		/// <summary>
		/// The software version at the time of creation.
		/// </summary>
		[ProtoMember(130)]
		public String ApplicationVersion { get; set; }

		/// <summary>
		/// The range of the resolution graph
		/// </summary>
		[ProtoMember(135)]
		public int CFRangeMin { get; set; }

		[ProtoMember(145)]
		public int CFRangeMax { get; set; }

		[ProtoMember(155)]
		public bool PressureModule { get; set; }

		[ProtoMember(165)]
		public List<string> Warnings { get; set; }
		
		[ProtoMember(175)]
		public double SrParticleCharge { get; set; }

        /// <summary>
        /// Flags the unit of SrPressure; readers must check it before treating the value as mbar.
        /// </summary>
        [ProtoMember(180)]
        public bool PressureIsPa { get; set; }

    }
}
