using DevComponents.DotNetBar;

namespace AlvoTo
{
    /// <summary>
    /// Shown while the main window is made: the program's name and the step the start is at.
    /// </summary>
    public partial class Splash : Office2007Form
    {
        public Splash()
        {
            InitializeComponent();
            titleLabel.Text = "Brirorex Data Suite Beta";
        }

        /// <summary>
        /// Shows the current step at once: the start runs before the message loop, so the labels
        /// are painted here.
        /// </summary>
        public void SetNotice(string notice)
        {
            noticeLabel.Text = notice;
            titleLabel.Refresh();
            noticeLabel.Refresh();
        }
    }
}
