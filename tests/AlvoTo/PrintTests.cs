using System;
using AlvoTo;
using Xunit;

namespace Tests.AlvoTo
{
    /// <summary>Printing to the printer: its stand-in is CUPS's PDF printer (README).</summary>
    [Collection("Windows")]
    public class PrintTests
    {
        [Fact]
        public void AChartAndAReportPrintToThePrinterAsShown()
        {
            using (var host = new ViewerHost())
            {
                host.Open(host.ProcessedArchive("run1", "printed1"));
                host.Call("ShowSizeHistogram");
                // Print... (Size Histogram menu) and the report preview's Print: their print dialogs are confirmed.
                host.Answer = form =>
                {
                    if (form is ReportViewer)
                        ViewerHost.CallOn(form, "PrintButtonClick", form, EventArgs.Empty);
                    else
                        return ViewerHost.Confirm(form);
                    return false;
                };
                var chart = ViewerHost.Printed("printed1", 1, () => host.Handle("buttonItem37_Click"));
                Assert.Contains("Blockade Magnitude (nA)", Assert.Single(chart));
                var report = ViewerHost.Printed("printed1", 1, () => host.Viewer.DisplayBasicReport());
                Assert.Contains("Sample label: printed1", Assert.Single(report));
                Assert.Equal(new[] { "DialogForm: Print", "ReportViewer: Report Preview", "DialogForm: Print" }, host.Shown);

                // The duration v FWHM plot's Print prints that plot, also once the duration v zeta plot is made.
                host.Call("ShowDurationVFwhmPlot");
                host.Call("ShowChargevDurationPlot");
                Assert.Single(ViewerHost.Printed("FWHM Duration", 1, () => host.Handle("buttonItem63_Click")));
            }
        }
    }
}
