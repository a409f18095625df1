/*
 * Holds one current–voltage sweep and writes it either as a readable CSV or as a protobuf .ivc
 * file. The sweep consists of the pore, date, notes, bias range, step count and per-bias summary
 * rows. Only the ProtoMember properties go into the .ivc file. ReturnBias, RunSuccessful and
 * UiState are not part of it. UIStateRecod records three UI enable flags, which only its
 * constructor sets.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ProtoBuf;

namespace SyvoVik
{
    [ProtoContractAttribute]
    public class IVCurve
    {
        public double ReturnBias { get; set; }
        public bool RunSuccessful { get; set; }
        public UIStateRecod UiState { get; set; }

        /// <summary>
        /// Protobuf identifies fields by these tag numbers, so renumbering one breaks reading of
        /// existing .ivc files.
        /// </summary>
        [ProtoMember(5)]
        public DateTime Date { get; set; }
        [ProtoMember(10)]
        public string Pore { get; set; }
        [ProtoMember(15)]
        public string Notes { get; set; }
        [ProtoMember(20)]
        public double StartBias { get; set; }
        [ProtoMember(25)]
        public double EndBias { get; set; }
        [ProtoMember(30)]
        public double StepCount { get; set; }
        [ProtoMember(35)]
        public List<TraceSummaryElement> Data { get; set; }

        public void SaveAsCsv(string directory)
        {
            try
            {
                // Date appears twice, formatted as yyyyMMdd and HHmmss. Two curves for the same
                // pore in the same second therefore share a name, and because the writer opens
                // with append set to false, the later one overwrites the earlier.
                String fullFile = String.Format("IVCurve_{0}_{1:yyyyMMdd}_{1:HHmmss}.csv", Pore,Date);
                fullFile = Path.Combine(directory, fullFile);

                using(var fs = new System.IO.StreamWriter(fullFile,false))
                {
                    // Six key=value header lines come before the column header and the data rows.
                    String line = String.Format("Pore={0}", Pore);
                    fs.WriteLine(line);
                    line = String.Format("Date={0}", Date);
                    fs.WriteLine(line);
                    line = String.Format("Notes={0}", Notes);
                    fs.WriteLine(line);
                    line = String.Format("Start Bias={0}", StartBias);
                    fs.WriteLine(line);
                    line = String.Format("End Bias={0}", EndBias);
                    fs.WriteLine(line);
                    line = String.Format("Step Count={0}", StepCount);
                    fs.WriteLine(line);

                    // Format item 0 is the comma, placed between items 1 to 3, which produces
                    // "V,I,RMS".
                    line = String.Format("{1}{0}{2}{0}{3}", ",", "V", "I", "RMS");
                    fs.WriteLine(line);
                    foreach (var item in Data)
                    {
                        // Each row holds bias, mean and RMS, formatted in the current culture. A
                        // null Data throws when the loop starts, and the catch below handles it.
                        line = String.Format("{1}{0}{2}{0}{3}", ",", item.Bias, item.Mean, item.RMS);
                        fs.WriteLine(line);
                    }

                    
                }

                

            }
            catch (Exception e)
            {
                // Any failure is only printed to the console, and the caller gets no result.
                Console.WriteLine(e.ToString());
            }
        }


        public void Save(string directory)
        {
            // The name is built from the unpadded day, month and year plus ToShortTimeString with
            // its colons removed. The time text follows the current culture.
            String fullFile = String.Format("IVCurve_{0}_{1}{2}{3}_{4}.ivc", Pore, Date.Day, Date.Month, Date.Year, Date.ToShortTimeString().Replace(":", ""));
            fullFile = Path.Combine(directory, fullFile);

            if (File.Exists(fullFile))
                File.Delete(fullFile);

            using (var file = File.Create(fullFile))
            {
                // protobuf-net writes only the ProtoMember-tagged properties.
                Serializer.Serialize(file, this);
            }
        }
    }

    public class UIStateRecod
    {
        public UIStateRecod(bool fButton, bool cTab, bool aTab)
        {
            FileButtonEnabled = fButton;
            CaptureTabEnabled = cTab;
            AnalyseTabEnabled = aTab;
        }

        public bool FileButtonEnabled { get; private set; }
        public bool CaptureTabEnabled  { get; private set; }
        public bool AnalyseTabEnabled  { get; private set; }
    }
}
