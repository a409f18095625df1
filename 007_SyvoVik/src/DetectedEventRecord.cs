/*
 * Serialized record of detected blockade events together with their sample record, calibration
 * files and factors, filters, histogram bin sizes and statistics. Many read-only properties
 * forward to DeSampleRecord, so reading them requires that record to be set.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace SyvoVik
{
	[ProtoContract]
	public class DetectedEventRecord
	{
		/// <summary>
		/// Starts uncalibrated and unmodified with an empty filter list.
		/// </summary>
		public DetectedEventRecord()
		{
			DeCalibrated = false;
			DeModified = false;
			DeFilters = new List<BlockadeFilter>();
		}

		public string DeAperture
		{
			get { return DeSampleRecord.SrAperture; }
		}

		[ProtoMember(19)]
		public bool DeCalibrated { get; set; }

		[ProtoMember(20)]
		public DetectedEventRecord DeCalibrationFile { get; set; }

		[ProtoMember(40, IsRequired = false)]
		public System.Collections.Generic.List<DetectedEventRecord> DeCalibrationFiles { get; set; }

		[ProtoMember(7)]
		public double DeConcentration { get; set; }

		[ProtoMember(6)]
		public double DeConcentrationCalibrationFactor { get; set; }

		[ProtoMember(13)]
		public System.Collections.Generic.List<Blockade> DeData { get; set; }

		[ProtoMember(16)]
		public string DeDescription { get; set; }

		public double DeDilution
		{
			get { return DeSampleRecord.SrDilution; }
		}

		/// <summary>
		/// The histogram bin sizes are written back by BlockadeViewerRecord, with -1 meaning
		/// automatic binning.
		/// </summary>
		[ProtoMember(2)]
		public double DeDurationHistogramBinSize { get; set; }

        [ProtoMember(50, IsRequired = false)]
        public double DeChargeHistogramBinSize { get; set; }




        public string DeElectrolyteId
		{
			get { return DeSampleRecord.SrElectrolyteID; }
		}

		public string DeExperiment
		{
			get { return DeSampleRecord.SrExperiment; }
		}

		[ProtoMember(18)]
		public string DeFileName { get; set; }

		[ProtoMember(9)]
		public bool DeFilterInverted { get; set; }

		[ProtoMember(10)]
		public bool DeFilterOn { get; set; }

		[ProtoMember(8)]
		public List<BlockadeFilter> DeFilters { get; set; }

		[ProtoMember(3)]
		public double DeFwhmHistogramBinSize { get; set; }

		[ProtoMember(15)]
		public string DeLabel { get; set; }

		[ProtoMember(4)]
		public bool DeModified { get; set; }

		[ProtoMember(12)]
		public string DeName { get; set; }

		public string DeNotes
		{
			get { return DeSampleRecord.SrNotes; }
		}

		public string DePartNumber
		{
			get { return DeSampleRecord.SrPartNumber; }
		}

		[ProtoMember(17)]
		public bool DePlot { get; set; }

		public double DePressure
		{
			get
			{
				// When PressureIsPa is false the stored value is multiplied by 100, e.g. 2.5 is
				// returned as 250.
				if (!DeSampleRecord.PressureIsPa)
					return DeSampleRecord.SrPressure * 100;
				return DeSampleRecord.SrPressure;
			}
		}

		/// <summary>
		/// Unlike concentration, this doesn't take the calibration factor into account.
		/// </summary>
		public double DeRawConcentration
		{
			// Reads and writes both go to the sample record, so this record keeps no copy.
			get { return DeSampleRecord.SrRawConcentration; }
			set { DeSampleRecord.SrRawConcentration = value; }
		}

		public string DeSampleName
		{
			get { return DeSampleRecord.SrSampleID; }
		}

		[ProtoMember(11)]
		public SaveRecord DeSampleRecord { get; set; }

		public double DeSize
		{
			get { return DeSampleRecord.SrSize; }
			// Writes go straight into the sample record.
			set { DeSampleRecord.SrSize = value; }
		}

		[ProtoMember(5)]
		public double DeSizeCalibrationFactor { get; set; }

		[ProtoMember(1)]
		public double DeSizeHistogramBinSize { get; set; }

		/// <summary>
		/// Created on first use by BlockadeViewerRecord.UpdateStats.
		/// </summary>
		[ProtoMember(14)]
		public BlockadeStats DeStatistics { get; set; }

		[ProtoMember(21)]
		public bool DeUseVolumeForSize { get; set; }

		[ProtoMember(30)]
		public Guid DeID { get; set; }
	}
}
