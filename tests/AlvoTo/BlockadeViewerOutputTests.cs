/*
 * Drives a BlockadeViewer through a ViewerHost, calling its menu handlers by name, and checks the
 * exported files, images, clipboard, PDF and signatures they produce. Each test opens a processed
 * archive. Names for the save dialogs are queued on host.Files before the handler that asks for
 * them, and other windows are handled by the host.Answer callback. The signing test wraps its body
 * in a machine account it creates with bash and removes in a finally block. The Windows collection
 * keeps these tests from running in parallel.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using AlvoTo;
using Archive;
using SolFS;
using SignalProcessor.IO;
using SyvoVik;
using Xunit;

namespace Tests.AlvoTo
{
    /// <summary>
    /// What the viewer hands out: exported files and images, reports and Part 11 signatures.
    /// </summary>
    [Collection("Windows")]
    public class BlockadeViewerOutputTests
    {
        [Fact]
        public void ChartsBlockadesRawDataStatisticsAndImagesAreExported()
        {
            using (var host = new ViewerHost())
            {
                host.Open(host.ProcessedArchive("run1", "sample1", "cal1"));
                var blockades = host.Record.EventRecord.DeData;
                // The local function File hides System.IO.File inside this scope, so Lines has to
                // name System.IO.File in full.
                string File(string name) => Path.Combine(host.Folder, name);
                string[] Lines(string name) => System.IO.File.ReadAllLines(File(name));
                // The size histogram is shown and made the current chart first, so the chart
                // handlers below run with it current.
                host.Call("ShowSizeHistogram");
                host.Call("SetCurrentChartToSizeHistogram");

                // Size Histogram > Export Data (CSV)...: a row per bin, adding up to 100 percent.
                host.Files.Enqueue(File("size.csv"));
                // The export's save dialog takes the name queued just above, so each Enqueue must
                // come before its handler.
                host.Handle("buttonItem35_Click");
                Assert.Equal("Blockade Magnitude (nA),Population %,Label", Lines("size.csv")[1]);
                // Skips the first two lines, keeps rows that contain a comma and sums their second
                // column, allowing three decimal places of rounding.
                Assert.Equal(100, Lines("size.csv").Skip(2).Where(row => row.Contains(",")).Sum(row => double.Parse(row.Split(',')[1])), 3);

                // Recording > Export Blockades (CSV) beside the archive, Export Duration Data...
                host.Handle("buttonItem16_Click");
                // No name is queued here, so blockades.csv lands in host.Folder. Column 7 must
                // match each blockade's magnitude, in order, formatted to five decimals.
                Assert.Equal(blockades.Select(b => b.BlockadeMagnitude.ToString("0.00000")), Lines("blockades.csv").Skip(1).Select(row => row.Split(',')[7]));
                host.Files.Enqueue(File("durations.csv"));
                host.Handle("exportDurationDataButton_Click");
                Assert.StartsWith("StartTime,Magnitude,Duration at 5%", Lines("durations.csv")[0]);
                // One header line plus one row per blockade, so five blockades give six lines.
                Assert.Equal(blockades.Count + 1, Lines("durations.csv").Length);

                // Data Set > Export Raw Data...: the recording as CSV, or as the recording itself.
                host.Files.Enqueue(File("raw.csv"));
                host.Handle("exportRawDataButton_Click");
                // One header line plus 100000 sample rows, the same length the .vcax export reads
                // back below.
                Assert.Equal(100001, Lines("raw.csv").Length);
                host.Files.Enqueue(File("raw.vcax"));
                host.Handle("exportRawDataButton_Click");
                using (var raw = new DataReader(File("raw.vcax")))
                    Assert.Equal(100000, raw.Data.Length);
                // A name typed without an extension takes the first filter's: the recording.
                host.Files.Enqueue(File("raw2"));
                // The queued name has no extension, and the file is read back as raw2.vcax.
                host.Handle("exportRawDataButton_Click");
                using (var raw = new DataReader(File("raw2.vcax")))
                    Assert.Equal(100000, raw.Data.Length);

                // Recording > Save Run Statistics..., the statistics the summary shows.
                host.Files.Enqueue(File("statistics.txt"));
                host.Handle("buttonItem89_Click");
                // The particle count line ends in 5, matching the five blockades the grid shows
                // for this recording.
                Assert.Contains(Lines("statistics.txt"), line => line.StartsWith("Particle Count") && line.EndsWith("5"));

                // Size Histogram > Save Image..., and the chart menu's Copy.
                host.Files.Enqueue(File("size.image"));
                host.Handle("buttonItem25_Click");
                // The image is disposed at once, which releases the file it was read from.
                using (var image = Image.FromFile(File("size.image")))
                    Assert.True(image.Width > 100 && image.Height > 100);
                // Clearing the clipboard first means ContainsImage can only pass because the Copy
                // handler placed an image there.
                Clipboard.Clear();
                host.Handle("buttonItem110_Click");
                Assert.True(Clipboard.ContainsImage());
                Assert.Empty(host.Errors);
            }
        }

        [Fact]
        public void TheBasicReportIsPreviewedWithTheSampleAndSavedAsPdf()
        {
            using (var host = new ViewerHost())
            {
                host.Open(host.ProcessedArchive("run1", "sample1"));
                var pdf = Path.Combine(host.Folder, "basic.pdf");
                int pages = 0;
                // Reads the preview's page count through the non-public previewControl field, then
                // queues the PDF path and invokes the viewer's save so the Save As dialog gets it.
                host.Answer = form =>
                {
                    if (!(form is ReportViewer))
                        return false;
                    pages = ((FastReport.Preview.PreviewControl)typeof(ReportViewer).GetField("previewControl").GetValue(form)).PageCount;
                    host.Files.Enqueue(pdf);
                    ViewerHost.CallOn(form, "SaveButtonClick", form, EventArgs.Empty);
                    return false;
                };

                // As the main window's report button calls it.
                host.Viewer.DisplayBasicReport();
                // The report preview must be the only window shown before the Save As dialog.
                Assert.Equal(new[] { "ReportViewer: Report Preview", "DialogForm: Save As" }, host.Shown);
                Assert.True(pages > 0);
                // The PDF is read as text: "%PDF" is its header, and "(...) Tj" is the PDF
                // operator that shows a text string, so the sample label must be drawn on the
                // page.
                string text = File.ReadAllText(pdf);
                Assert.StartsWith("%PDF", text);
                Assert.Contains("(Sample label: sample1) Tj", text);
            }
        }

        [Fact]
        public void AGroupIsSignedOnlyWithTheLoginsPasswordVerifiedAndItsSignaturesDeleted()
        {
            // The login checks signers against the machine's accounts (Login.WindowsLogin), so the
            // signer has one for the test's time (the tests run as root, as CI runs them).
            Shell("useradd -M bvsigner && echo bvsigner:Secret-1 | chpasswd");
            // The finally block deletes the account even when an assertion fails.
            try
            {
                SignVerifyAndDelete();
            }
            finally
            {
                Shell("userdel bvsigner");
            }
        }

        private static void Shell(string command)
        {
            // The whole command goes to bash as one -c argument.
            using (var process = System.Diagnostics.Process.Start("bash", "-c \"" + command + "\""))
            {
                process.WaitForExit();
                // A non-zero exit from the shell command fails the test.
                Assert.Equal(0, process.ExitCode);
            }
        }

        private static void SignVerifyAndDelete()
        {
            // The signer is the administrator the first use sets up.
            using (var host = new ViewerHost("bvsigner", "Secret-1"))
            {
                host.Viewer.Login.Show();
                Assert.Empty(Part11Tests.LogIn(host.Viewer.Login, "bvsigner", "Secret-1"));
                // An archive as the instrument writes it (DataWriter names it .idfs).
                string archive = Path.Combine(host.Folder, "run1.idfs");
                // Two recordings, as a group of one opens as a loose data set, which is not signed.
                foreach (var sample in new[] { "sample1", "sample2" })
                    host.Recording(archive, sample, global::Tests.SignalProcessor.SyntheticTrace.WithDips(100000, 100, 1.5, 10, 20000, 50000, 80000));
                host.Open(host.Process(archive));
                var group = host.Group;

                // The lambda captures this variable, so setting it to Secret-1 at the second
                // attempt changes what the next SignForm receives.
                string password = "Secret-2";
                host.Answer = form =>
                {
                    if (form is global::AlvoTo.Part11.SignForm)
                    {
                        FormControls.Type(form, "userId", "bvsigner");
                        FormControls.Type(form, "password", password);
                        // Index 0 of the type list is the one recorded as "Analysed", as the
                        // signature assertion below shows.
                        FormControls.Get<ComboBox>(form, "typeComboBox").SelectedIndex = 0;
                        FormControls.Type(form, "notesTextBox", "checked");
                        ViewerHost.CallOn(form, "SignButtonClick", form, EventArgs.Empty);
                        return true;
                    }
                    if (form is global::AlvoTo.Part11.DeleteSignatureForm)
                    {
                        FormControls.Type(form, "userIdTextBox", "bvsigner");
                        FormControls.Type(form, "passwordTextBox", "Secret-1");
                        FormControls.Click(form, "okButton");
                        return true;
                    }
                    return false;
                };

                // A wrong password signs nothing.
                host.Handle("SignaturesButtonClick");
                // The first attempt uses Secret-2, which is not the account's password, so the
                // only outcome checked is the refusal message.
                Assert.Contains("MessageBoxForm: Incorrect Password", host.Shown);
                Assert.False(group.Signed);

                password = "Secret-1";
                host.Handle("SignaturesButtonClick");
                Assert.True(group.Signed);
                Assert.Equal(new[] { ("bvsigner", "Analysed", "checked") }, group.Signatures.Signatures.Select(sig => (sig.UserID, sig.Type, sig.Notes)));
                host.Handle("buttonItem59_Click_1");
                Assert.True(group.Verified);

                // A signature read against another group does not verify.
                var id = group.ID;
                // With a fresh ID the stored signature no longer matches the group. The original
                // ID is restored afterwards so the deletion below acts on the signed group.
                group.ID = Guid.NewGuid();
                host.Handle("buttonItem59_Click_1");
                Assert.False(group.Verified);
                group.ID = id;

                host.Handle("DeleteSignaturesButtonClick");
                Assert.False(group.Signed);
                // Opening the archive directly confirms the signature entry is gone from the file
                // itself, not only from the in-memory group.
                using (var storage = new SolFSStorage { FileName = archive, PageSize = 65536 })
                {
                    storage.Open(StorageOpenMode.somOpenExisting);
                    Assert.False(storage.FileExists(IDFS.SignatureFile));
                }
                // Collects the audit trail's Description column, which must record both the
                // signing and the deletion.
                var events = host.Audit.ReadEvents().Rows.Cast<System.Data.DataRow>().Select(row => (string)row["Description"]).ToList();
                Assert.Contains("Data File signed: Analysed", events);
                Assert.Contains("Signatures deleted from Data File", events);
            }
        }
    }
}
