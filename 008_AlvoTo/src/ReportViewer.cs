/*
 * Shows a FastReport preview in a maximized form, with a DotNetBar toolbar in place of the
 * preview's own toolbar, which is hidden. The toolbar buttons call the preview's navigation and
 * print methods, and its PageChanged event keeps the page box and the "of N" label up to date.
 * Save exports the report to PDF. The PDF's permissions depend on the flag passed to the
 * constructor.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using FastReport.Export.Pdf;
using DevComponents.DotNetBar;

namespace AlvoTo
{
	public class ReportViewer : Form
	{
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// FastReport Preview control.
		/// </summary>
		public FastReport.Preview.PreviewControl previewControl;
	    /// <summary>
	    /// Set once in the constructor. SaveButtonClick reads it to choose between the restricted
	    /// and the unrestricted PDF settings.
	    /// </summary>
	    private bool _part11Compliant;
	    private Bar bar1;
	    private ButtonItem printButton;
	    private ButtonItem saveButton;
	    private SaveFileDialog saveFileDialog1;
	    private ButtonItem firstButton;
	    private ButtonItem priorButton;
	    private TextBoxItem positionTextBox;
	    private LabelItem positionLabel;
	    private ButtonItem nextButton;
	    private ButtonItem lastButton;
	    private ButtonItem closeButton;

	    /// <summary>
		/// Creates an instance of the class.
		/// </summary>
		public ReportViewer(bool part11Compliant)
		{
			InitializeComponent();
            _part11Compliant = part11Compliant;
            // Until the first page change, the box keeps its designer value "1" and the label
            // stays blank.
            previewControl.PageChanged += new System.EventHandler(previewControl1_PageChanged);
            positionLabel.Text = "";
		}
        private void previewControl1_PageChanged(object sender, EventArgs e)
        {
            // Shows PageNo and PageCount as the preview reports them; a PageCount of 5 gives "of
            // 5".
            positionTextBox.Text = previewControl.PageNo.ToString();
            positionLabel.Text = string.Format("of {0}", previewControl.PageCount);
        }

	    private void  CloseButtonClick(object sender, EventArgs e)
		{
			// On a form shown with ShowDialog, setting DialogResult closes it and returns OK to
			// the caller.
			this.DialogResult = DialogResult.OK;
		}

		private void FirstButtonClick(object sender, EventArgs e)
		{
			this.previewControl.First();
		}

		private void LastButtonClick(object sender, EventArgs e)
		{
			this.previewControl.Last();
		}

		private void NextButtonClick(object sender, EventArgs e)
		{
			this.previewControl.Next();
		}

		private void PrintButtonClick(object sender, EventArgs e)
		{
			this.previewControl.Print();
		}

		private void PriorButtonClick(object sender, EventArgs e)
		{
			this.previewControl.Prior();
		}

	    private void SaveButtonClick(object sender, EventArgs e)
		{
			PDFExport pdf;
            // The compliant branch forbids modifying, annotating and copying, and sets an owner
            // password. The other branch allows all three and sets no password.
            if (_part11Compliant)
		        pdf = new PDFExport {
		            AllowModify = false,
		            AllowAnnotate = false,
		            AllowCopy = false,
		            Author = "Belvonia Science",
		            OwnerPassword = "OWNER_PASSWORD_PLACEHOLDER" //Hard coded password used as there is no need for users to open the PDF so the owner password needs to be able to be opened as well.
		        };
            else
                pdf = new PDFExport
                {
                    AllowAnnotate = true,
                    AllowModify = true,
                    AllowCopy = true,
                    Author = "Belvonia Science"
                };
            saveFileDialog1.CheckFileExists = false;
            // The built-in overwrite prompt is off, so the File.Exists check below rejects
            // existing names instead of offering to replace them.
            saveFileDialog1.OverwritePrompt = false; //Custom message provided below
			if (saveFileDialog1.ShowDialog() == DialogResult.OK)
			{
			    try
			    {
                    if (File.Exists(saveFileDialog1.FileName))
                    {
                        MessageBoxEx.Show(this, "A file with this name already exists, please save under a different name", "File Exists", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        // Ends the save without exporting; the user must click Save again to pick
                        // another name.
                        return;
                    }
			        // AddExtension is false, so a name typed without ".pdf" is saved exactly as
			        // typed.
			        previewControl.Report.Export(pdf, saveFileDialog1.FileName);
			    }
			    catch
			    {
			        // Any exception from the check or the export shows only this generic message.
			        MessageBoxEx.Show(this, "Could not save this report", "Save Failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
			    }
			}
		}


		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			if ( disposing && ( this.components != null ) ) {
				this.components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
		    System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ReportViewer));
		    this.previewControl = new FastReport.Preview.PreviewControl();
		    this.bar1 = new DevComponents.DotNetBar.Bar();
		    this.printButton = new DevComponents.DotNetBar.ButtonItem();
		    this.saveButton = new DevComponents.DotNetBar.ButtonItem();
		    this.firstButton = new DevComponents.DotNetBar.ButtonItem();
		    this.priorButton = new DevComponents.DotNetBar.ButtonItem();
		    this.positionTextBox = new DevComponents.DotNetBar.TextBoxItem();
		    this.positionLabel = new DevComponents.DotNetBar.LabelItem();
		    this.nextButton = new DevComponents.DotNetBar.ButtonItem();
		    this.lastButton = new DevComponents.DotNetBar.ButtonItem();
		    this.closeButton = new DevComponents.DotNetBar.ButtonItem();
		    this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
		    ((System.ComponentModel.ISupportInitialize)(this.bar1)).BeginInit();
		    this.SuspendLayout();
			// 
			// previewControl
			// 
		    this.previewControl.AutoScroll = true;
		    this.previewControl.BackColor = System.Drawing.SystemColors.AppWorkspace;
		    FastReport.PreviewButtons fr3Buttons1 = FastReport.PreviewButtons.Print | FastReport.PreviewButtons.Save | FastReport.PreviewButtons.Zoom | FastReport.PreviewButtons.Navigation | FastReport.PreviewButtons.Close;
		    this.previewControl.Buttons = fr3Buttons1;
		    this.previewControl.Dock = System.Windows.Forms.DockStyle.Fill;
		    this.previewControl.Font = new System.Drawing.Font("Tahoma", 8F);
		    this.previewControl.Location = new System.Drawing.Point(0, 25);
		    this.previewControl.Name = "previewControl";
		    this.previewControl.PageOffset = new System.Drawing.Point(10, 10);
		    this.previewControl.RightToLeft = System.Windows.Forms.RightToLeft.No;
		    this.previewControl.SaveInitialDirectory = null;
		    this.previewControl.Size = new System.Drawing.Size(471, 365);
		    this.previewControl.TabIndex = 0;
		    this.previewControl.ToolbarVisible = false;
		    FastReport.Utils.UIStyle fr3Style1 = FastReport.Utils.UIStyle.Office2007Black;
		    this.previewControl.UIStyle = fr3Style1;
		    // 
		    // bar1
		    // 
		    this.bar1.AntiAlias = true;
		    this.bar1.Dock = System.Windows.Forms.DockStyle.Top;
		    this.bar1.Font = new System.Drawing.Font("Segoe UI", 9F);
		    this.bar1.IsMaximized = false;
		    this.bar1.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
		      this.printButton,
		      this.saveButton,
		      this.firstButton,
		      this.priorButton,
		      this.positionTextBox,
		      this.positionLabel,
		      this.nextButton,
		      this.lastButton,
		      this.closeButton});
		    this.bar1.Location = new System.Drawing.Point(0, 0);
		    this.bar1.Name = "bar1";
		    this.bar1.Size = new System.Drawing.Size(471, 25);
		    this.bar1.Stretch = true;
		    this.bar1.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
		    this.bar1.TabIndex = 1;
		    this.bar1.TabStop = false;
		    this.bar1.Text = "bar1";
		    // 
		    // printButton
		    // 
		    this.printButton.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
		    this.printButton.Image = global::AlvoTo.Properties.Resources.printer;
		    this.printButton.Name = "printButton";
		    this.printButton.Text = "Print";
		    this.printButton.Click += new System.EventHandler(this.PrintButtonClick);
		    // 
		    // saveButton
		    // 
		    this.saveButton.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
		    this.saveButton.Image = global::AlvoTo.Properties.Resources.disk;
		    this.saveButton.Name = "saveButton";
		    this.saveButton.Text = "Save";
		    this.saveButton.Click += new System.EventHandler(this.SaveButtonClick);
		    // 
		    // firstButton
		    // 
		    this.firstButton.BeginGroup = true;
		    this.firstButton.Image = global::AlvoTo.Properties.Resources.control_start;
		    this.firstButton.Name = "firstButton";
		    this.firstButton.Text = "buttonItem3";
		    this.firstButton.Click += new System.EventHandler(this.FirstButtonClick);
		    // 
		    // priorButton
		    // 
		    this.priorButton.Image = global::AlvoTo.Properties.Resources.control_play_back;
		    this.priorButton.Name = "priorButton";
		    this.priorButton.Text = "buttonItem4";
		    this.priorButton.Click += new System.EventHandler(this.PriorButtonClick);
		    // 
		    // positionTextBox
		    // 
		    this.positionTextBox.Name = "positionTextBox";
		    this.positionTextBox.Text = "1";
		    this.positionTextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
		    this.positionTextBox.TextBoxWidth = 25;
		    this.positionTextBox.WatermarkColor = System.Drawing.SystemColors.GrayText;
		    // 
		    // positionLabel
		    // 
		    this.positionLabel.Name = "positionLabel";
		    this.positionLabel.Text = "labelItem1";
		    // 
		    // nextButton
		    // 
		    this.nextButton.Image = global::AlvoTo.Properties.Resources.control_play;
		    this.nextButton.Name = "nextButton";
		    this.nextButton.Text = "buttonItem5";
		    this.nextButton.Click += new System.EventHandler(this.NextButtonClick);
		    // 
		    // lastButton
		    // 
		    this.lastButton.Image = global::AlvoTo.Properties.Resources.control_end;
		    this.lastButton.Name = "lastButton";
		    this.lastButton.Text = "buttonItem6";
		    this.lastButton.Click += new System.EventHandler(this.LastButtonClick);
		    // 
		    // closeButton
		    // 
		    this.closeButton.BeginGroup = true;
		    this.closeButton.Name = "closeButton";
		    this.closeButton.Text = "Close";
		    this.closeButton.Click += new System.EventHandler(this.CloseButtonClick);
		    // 
		    // saveFileDialog1
		    // 
		    this.saveFileDialog1.AddExtension = false;
		    this.saveFileDialog1.Filter = "PDF files|*.pdf";
		    // 
		    // ReportViewer
		    // 
		    this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
		    this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
		    this.ClientSize = new System.Drawing.Size(471, 390);
		    this.Controls.Add(this.previewControl);
		    this.Controls.Add(this.bar1);
		    this.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
		    this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
		    this.Name = "ReportViewer";
		    this.Text = "Report Preview";
		    this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
		    ((System.ComponentModel.ISupportInitialize)(this.bar1)).EndInit();
		    this.ResumeLayout(false);
		}
		#endregion
	}
}
