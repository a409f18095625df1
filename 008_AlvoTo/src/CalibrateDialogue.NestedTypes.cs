/*
 * Nested holders pair a calibration record with a sample record under a flag, or mark one
 * calibration record as selected.
 */
using DevComponents.DotNetBar;
using SyvoVik;

namespace AlvoTo
{
	public partial class CalibrateDialogue : Office2007Form
	{
		internal class MultiPressurePair
		{
			internal BlockadeViewerRecord CalibrationFile;

			internal BlockadeViewerRecord SampleFile;

			internal bool use;
		}

		internal class TCalibrationFile
		{
			internal BlockadeViewerRecord CalFile;

			internal bool Selected;
		}
	}
}
