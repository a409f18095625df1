/*
 * Progress dialog driven from a background thread through the IProgressCallback methods. Each
 * update method first blocks on _initEvent until OnLoad has run, then uses Invoke to run the
 * matching private Do... method synchronously on the form's UI thread, which changes the label,
 * progress bar, button or title. Cancellation flows the other way: closing the form or calling
 * AbortWork sets _abortEvent, which the worker polls through IsAborting. End closes the form
 * unless it is already closing.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;
using DevComponents.DotNetBar;

namespace SyvoVik.aData.Dialogs
{
    public class ProgressWindow : Office2007Form, IProgressCallback
    {
        /// <summary>
        /// Stays signalled once set; nothing in this class resets it.
        /// </summary>
        private readonly ManualResetEvent _abortEvent = new ManualResetEvent(false);
        /// <summary>
        /// Gate opened in OnLoad; until then every Invoke-based update waits.
        /// </summary>
        private readonly ManualResetEvent _initEvent = new ManualResetEvent(false);
        private LabelX labelX1;
        private DevComponents.DotNetBar.Controls.ProgressBarX progressBarX1;
        private ButtonX buttonX1;
        /// <summary>
        /// Cleared in OnClosing so End does not try to close a form that is already closing.
        /// </summary>
        private bool _requiresClose = true;
        /// <summary>
        /// Title captured when the range is set and used as the prefix of the percentage title.
        /// </summary>
        private string _titleRoot = "";

        public ProgressWindow()
        {
            InitializeComponent();
            FirstMouseEvent = null;
            RecordFirstMouseEvent = false;
        }

        public bool IsAborting
        {
            get
            {
                // A zero timeout only samples the event without blocking.
                return _abortEvent.WaitOne(0, false);
            }
        }

        public void AbortWork()
        {
            _abortEvent.Set();
        }

        /// <summary>
        /// Must be called from a thread other than the UI thread while the form is still loading,
        /// because on the UI thread WaitOne would block the very thread that raises Load. Invoke is
        /// synchronous, so the caller waits until the UI thread has applied the change.
        /// </summary>
        public void Begin(int minimum, int maximum)
        {
            _initEvent.WaitOne();
            // Invoke needs a window handle, so one is created if the form has none.
            if (!IsHandleCreated) CreateHandle();

            Invoke(new RangeInvoker(DoBegin), new object[] { minimum, maximum });
        }

        public void Begin()
        {
            _initEvent.WaitOne();
            if (!IsHandleCreated) CreateHandle();

            Invoke(new MethodInvoker(DoBegin));
        }

        /// <summary>
        /// Sets Visible directly on the calling thread, without waiting on _initEvent or going
        /// through Invoke.
        /// </summary>
        public void ButtonVisible(bool val)
        {
            buttonX1.Visible = val;
        }

        public void End()
        {
            if (_requiresClose)
            {
                _initEvent.WaitOne();
                if (!IsHandleCreated) CreateHandle();

                Invoke(new MethodInvoker(DoEnd));
            }
        }

        /// <summary>
        /// Marks the form as closing and signals abort before base handling, so any close, by the
        /// button or otherwise, reaches the worker through IsAborting.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            _requiresClose = false;
            AbortWork();
            base.OnClosing(e);
        }

        public void Increment(int val)
        {
            _initEvent.WaitOne();
            if (!IsHandleCreated) CreateHandle();

            Invoke(new IncrementInvoker(DoIncrement), new object[] { val });
        }

        /// <summary>
        /// Opens the gate only after the base Load handling has run, so waiting worker calls
        /// proceed against a loaded form.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            ControlBox = false;
            _initEvent.Set();
        }

        public void SetMarquee(bool flag)
        {
            _initEvent.WaitOne();
            if (!IsHandleCreated) CreateHandle();

            Invoke(new MarqueInvoker(DoSetMarquee), new object[] { flag });
        }

        public void SetRange(int minimum, int maximum)
        {
            _initEvent.WaitOne();
            if (!IsHandleCreated) CreateHandle();

            Invoke(new RangeInvoker(DoSetRange), new object[] { minimum, maximum });
        }

        public void SetText(string text)
        {
            try
            {
                _initEvent.WaitOne();
                if (!IsHandleCreated) CreateHandle();

                Invoke(new SetTextInvoker(DoSetText), new object[] { text });
            }
            catch
            {
                //Nezáleží na výjimce - přežijeme bez titulku nebo bez nápisu ve stavovém řádku...
            }
        }

        public void SetTitle(string text)
        {
            try
            {
                _initEvent.WaitOne();
                if (!IsHandleCreated) CreateHandle();

                Invoke(new SetTextInvoker(DoSetTitle), new object[] { text });
            }
            catch
            {
                //Nezáleží na výjimce - přežijeme bez titulku nebo bez nápisu ve stavovém řádku...
            }
        }

        /// <summary>
        /// Same effect as StepTo.
        /// </summary>
        public void SetStageTo(int val)
        {
            StepTo(val);
        }

        public void StepTo(int val)
        {
            _initEvent.WaitOne();
            if (!IsHandleCreated) CreateHandle();

            Invoke(new StepToInvoker(DoStepTo), new object[] { val });
        }

        private void DoBegin(int minimum, int maximum)
        {
            DoBegin();
            DoSetRange(minimum, maximum);
        }

        /// <summary>
        /// Re-enables the button and keeps the title bar without a control box.
        /// </summary>
        private void DoBegin()
        {
            buttonX1.Enabled = true;
            ControlBox = false;
        }

        private void DoEnd()
        {
            Close();
        }

        private void DoIncrement(int val)
        {
            // Adds val to the bar's value, then refreshes the title percentage; the bar text
            // itself is updated only by DoStepTo.
            progressBarX1.Increment(val);
            UpdateStatusText();
        }

        private void DoSetMarquee(bool flag)
        {
            if (flag)
            {
                // Marquee mode shows no percentage, so the bar text is hidden.
                progressBarX1.ProgressType = DevComponents.DotNetBar.eProgressItemType.Marquee;
                progressBarX1.TextVisible = false;
            }
            else
            {
                progressBarX1.ProgressType = DevComponents.DotNetBar.eProgressItemType.Standard;
                progressBarX1.TextVisible = true;
            }
        }

        private void DoSetRange(int minimum, int maximum)
        {
            progressBarX1.Minimum = minimum;
            progressBarX1.Maximum = maximum;
            progressBarX1.Value = minimum;
            // Records the current title as the prefix UpdateStatusText appends to, so a later
            // SetTitle is overwritten on the next increment until the range is set again.
            _titleRoot = Text;
        }

        private void DoSetText(string text)
        {
            labelX1.Text = text;
        }

        private void DoSetTitle(string s)
        {
            Text = s;
        }

        private void DoStepTo(int val)
        {
            progressBarX1.Value = val;
            // Percent is Value*100 divided by the span: a value of 50 on a 0..200 range shows 25%.
            // The span must not be zero.
            if (progressBarX1.ProgressType == DevComponents.DotNetBar.eProgressItemType.Standard)
                progressBarX1.Text = string.Format("{0}%", progressBarX1.Value * 100 / (progressBarX1.Maximum - progressBarX1.Minimum));
            else
                progressBarX1.Text = "";
        }

        private void UpdateStatusText()
        {
            // The title becomes the stored prefix plus the percentage: with the prefix Copying and
            // a value of 30 on 0..60 it reads "Copying - 50% complete". If no range was set, the
            // prefix is empty.
            Text = _titleRoot + string.Format(" - {0}% complete", progressBarX1.Value * 100 / (progressBarX1.Maximum - progressBarX1.Minimum));
        }

        private void buttonX1_Click(object sender, EventArgs e)
        {
            // Setting DialogResult closes a form shown with ShowDialog, which runs OnClosing and
            // so signals abort.
            if (buttonX1.Visible)
                DialogResult = DialogResult.OK;
        }

        private void ProgressWindow_MouseClick(object sender, MouseEventArgs e)
        {
            // Keeps only the first click while recording is on; later clicks are ignored until
            // FirstMouseEvent is cleared.
            if (RecordFirstMouseEvent && FirstMouseEvent == null)
                FirstMouseEvent = e;
        }

        /// <summary>
        /// Uchovává indikaci, zda se má zaznamenat první událost
        /// klepnutí myší na okno.
        /// </summary>
        public bool RecordFirstMouseEvent
        {
            get;
            set;
        }

        /// <summary>
        /// Uchovává zaznamenanou událost klepnutí myši, viz
        /// vlastnost RecordFirstMouseEvent
        /// </summary>
        public MouseEventArgs FirstMouseEvent
        {
            get;
            set;
        }

        /// <summary>
        /// Designer layout with the label, progress bar and button stacked in a fixed 293 by 100
        /// dialog. The bar starts in Marquee mode, so percentages appear only after
        /// SetMarquee(false).
        /// </summary>
        private void InitializeComponent()
        {
            this.labelX1 = new DevComponents.DotNetBar.LabelX();
            this.progressBarX1 = new DevComponents.DotNetBar.Controls.ProgressBarX();
            this.buttonX1 = new DevComponents.DotNetBar.ButtonX();
            this.SuspendLayout();
            // 
            // labelX1
            // 
            this.labelX1.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX1.Location = new System.Drawing.Point(12, 12);
            this.labelX1.Name = "labelX1";
            this.labelX1.Size = new System.Drawing.Size(269, 23);
            this.labelX1.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.labelX1.TabIndex = 0;
            this.labelX1.TextAlignment = System.Drawing.StringAlignment.Center;
            // 
            // progressBarX1
            // 
            this.progressBarX1.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.progressBarX1.Location = new System.Drawing.Point(12, 41);
            this.progressBarX1.Name = "progressBarX1";
            this.progressBarX1.ProgressType = DevComponents.DotNetBar.eProgressItemType.Marquee;
            this.progressBarX1.Size = new System.Drawing.Size(269, 23);
            this.progressBarX1.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.progressBarX1.TabIndex = 1;
            this.progressBarX1.Text = "0%";
            // 
            // buttonX1
            // 
            this.buttonX1.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.buttonX1.ColorTable = DevComponents.DotNetBar.eButtonColor.Flat;
            this.buttonX1.Location = new System.Drawing.Point(108, 70);
            this.buttonX1.Name = "buttonX1";
            this.buttonX1.Size = new System.Drawing.Size(75, 23);
            this.buttonX1.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.buttonX1.TabIndex = 2;
            this.buttonX1.Text = "buttonX1";
            this.buttonX1.Click += new System.EventHandler(this.buttonX1_Click);
            // 
            // ProgressWindow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(293, 100);
            this.ControlBox = false;
            this.Controls.Add(this.buttonX1);
            this.Controls.Add(this.progressBarX1);
            this.Controls.Add(this.labelX1);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "ProgressWindow";
            this.ShowInTaskbar = false;
            this.Text = "ProgressWindow";
            this.MouseClick += new System.Windows.Forms.MouseEventHandler(this.ProgressWindow_MouseClick);
            this.ResumeLayout(false);

        }

        #region Nested type: IncrementInvoker

        /// <summary>
        /// These typed delegates let Invoke pass arguments to the private Do... methods on the UI
        /// thread.
        /// </summary>
        public delegate void IncrementInvoker(int val);

        #endregion

        #region Nested type: MarqueInvoker

        public delegate void MarqueInvoker(bool flag);

        #endregion

        #region Nested type: RangeInvoker

        public delegate void RangeInvoker(int minimum, int maximum);

        #endregion

        #region Nested type: SetTextInvoker

        public delegate void SetTextInvoker(string text);

        #endregion

        #region Nested type: StepToInvoker

        public delegate void StepToInvoker(int val);


        #endregion
    }
}
