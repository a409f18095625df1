/*
 * Groups the options for writing processed files: target directory, trace inclusion, blockade CSV
 * output and overwriting.
 */
namespace SyvoVik
{
	internal class ProcessedFileOutputSettings
	{
		public string DataDirectory { get; set; }
		public bool IncludeTraceDataInBlockadeRecords { get; set; }
		public bool OutputBlockadeCSV { get; set; }
		public bool OverwriteExistingFiles { get; set; }


	}
}
