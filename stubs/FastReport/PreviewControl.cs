// Stand-in for the FastReport reporting library (not served by any registry): the preview control
// that shows a report's laid-out pages, one page at a time at 100 %, on white paper drawn at
// PageOffset, scrolling when the page is larger than the control. Report.Show hands it the pages.
// Print sends every page through a PrintDocument after the print dialog. Buttons, ToolbarVisible,
// UIStyle and SaveInitialDirectory are kept as set: the control draws no toolbar of its own (the
// form hosting it has the buttons).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using FastReport.Utils;

namespace FastReport.Preview
{
    public class PreviewControl : UserControl
    {
        private List<PreparedPage> _pages = new List<PreparedPage>();

        public PreviewControl()
        {
            DoubleBuffered = true;
        }

        public event EventHandler PageChanged;

        public Report Report { get; private set; }

        public PreviewButtons Buttons { get; set; }

        public Point PageOffset { get; set; } = new Point(10, 10);

        public string SaveInitialDirectory { get; set; }

        public bool ToolbarVisible { get; set; }

        public UIStyle UIStyle { get; set; }

        /// <summary>Number of the page shown, from 1; 0 when there are no pages.</summary>
        public int PageNo { get; private set; }

        public int PageCount => _pages.Count;

        internal void ShowPages(Report report, List<PreparedPage> pages)
        {
            Report = report;
            _pages = pages;
            ShowPage(PageCount == 0 ? 0 : 1);
        }

        public void First() => GoTo(1);

        public void Prior() => GoTo(PageNo - 1);

        public void Next() => GoTo(PageNo + 1);

        public void Last() => GoTo(PageCount);

        private void GoTo(int pageNo)
        {
            pageNo = PageCount == 0 ? 0 : Math.Max(1, Math.Min(pageNo, PageCount));
            if (pageNo != PageNo)
                ShowPage(pageNo);
        }

        private void ShowPage(int pageNo)
        {
            PageNo = pageNo;
            if (PageNo > 0)
            {
                var size = _pages[PageNo - 1].Size;
                AutoScrollMinSize = new Size((int)Math.Ceiling(size.Width) + 2 * PageOffset.X, (int)Math.Ceiling(size.Height) + 2 * PageOffset.Y);
            }
            AutoScrollPosition = Point.Empty;
            Invalidate();
            PageChanged?.Invoke(this, EventArgs.Empty);
        }

        public void Print()
        {
            if (PageCount == 0)
                return;
            using (var document = new PrintDocument { DocumentName = "Report" })
            using (var dialog = new PrintDialog { Document = document, UseEXDialog = true })
            {
                var index = 0;
                document.BeginPrint += (sender, e) => index = 0;
                // Page coordinates are pixels at 96 dpi; they are scaled to points (72 per inch), the
                // unit in which Mono's printing places text and shapes alike.
                document.PrintPage += (sender, e) =>
                {
                    e.Graphics.PageUnit = GraphicsUnit.Point;
                    // Mono hands each page the last page's Graphics, transform and all.
                    e.Graphics.ResetTransform();
                    e.Graphics.ScaleTransform(72f / 96f, 72f / 96f);
                    _pages[index++].Paint(e.Graphics);
                    e.HasMorePages = index < _pages.Count;
                };
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    document.Print();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (PageNo == 0)
                return;
            var page = _pages[PageNo - 1];
            e.Graphics.TranslateTransform(AutoScrollPosition.X + PageOffset.X, AutoScrollPosition.Y + PageOffset.Y);
            e.Graphics.FillRectangle(Brushes.White, 0, 0, page.Size.Width, page.Size.Height);
            e.Graphics.DrawRectangle(Pens.DimGray, 0, 0, page.Size.Width, page.Size.Height);
            page.Paint(e.Graphics);
        }
    }
}

namespace FastReport.Utils
{
    public enum UIStyle
    {
        Office2007Black
    }
}
