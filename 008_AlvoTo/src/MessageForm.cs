/*
 * Borderless message dialog: Message gets or sets its centred, word-wrapped label text, and its OK
 * button returns DialogResult.OK.
 */
using System.Windows.Forms;

using DevComponents.DotNetBar;

namespace AlvoTo
{
    public partial class MessageForm : OfficeForm
    {
        public string Message
        {
            get { return this.labelX1.Text; }
            set { this.labelX1.Text = value; }
        }

        public MessageForm()
        {
            InitializeComponent();
        }
    }
}
