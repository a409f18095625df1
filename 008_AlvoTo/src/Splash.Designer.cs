using DevComponents.DotNetBar;

namespace AlvoTo
{
    public partial class Splash
    {
        private System.ComponentModel.IContainer components = null;
        private LabelX titleLabel;
        private LabelX noticeLabel;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.titleLabel = new DevComponents.DotNetBar.LabelX();
            this.noticeLabel = new DevComponents.DotNetBar.LabelX();
            this.SuspendLayout();
            // 
            // titleLabel
            // 
            this.titleLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.titleLabel.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Bold);
            this.titleLabel.Location = new System.Drawing.Point(0, 0);
            this.titleLabel.Name = "titleLabel";
            this.titleLabel.Size = new System.Drawing.Size(400, 110);
            this.titleLabel.TabIndex = 0;
            this.titleLabel.TextAlignment = System.Drawing.StringAlignment.Center;
            // 
            // noticeLabel
            // 
            this.noticeLabel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.noticeLabel.Location = new System.Drawing.Point(0, 110);
            this.noticeLabel.Name = "noticeLabel";
            this.noticeLabel.Size = new System.Drawing.Size(400, 30);
            this.noticeLabel.TabIndex = 1;
            this.noticeLabel.Text = "Starting";
            this.noticeLabel.TextAlignment = System.Drawing.StringAlignment.Center;
            // 
            // Splash
            // 
            this.ClientSize = new System.Drawing.Size(400, 140);
            this.Controls.Add(this.titleLabel);
            this.Controls.Add(this.noticeLabel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "Splash";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Brirorex Data Suite";
            this.ResumeLayout(false);
        }
    }
}
