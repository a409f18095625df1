/*
 * Shows a fixed-size error dialog with two multiline message boxes and Send / Don't Send buttons
 * that close it with DialogResult Yes or No. Callers can replace the upper and lower messages
 * through SetForeText and SetAftText. Any exception in these steps goes to
 * ErrorHandler.HandleError with terminate false.
 */
using System;
using System.Drawing;
using System.Windows.Forms;


namespace AlvoTo
{
	public class ErrorDialog : DevComponents.DotNetBar.Office2007Form
	{
		private System.ComponentModel.IContainer components;
		private DevComponents.DotNetBar.Controls.TextBoxX textBoxX1;
		private DevComponents.DotNetBar.Controls.TextBoxX textBoxX2;
		private DevComponents.DotNetBar.ButtonX buttonX1;
		private DevComponents.DotNetBar.ButtonX buttonX2;
		private DevComponents.DotNetBar.LabelX labelX1;
		public ErrorDialog()
		{
			InitializeComponent();
		}
		/// <summary>
		/// Sets the lower box's text, then Refresh repaints the whole form at once so the new
		/// message shows without waiting for the message loop.
		/// </summary>
		public void SetAftText(string message)
		{
			try
			{
				((Control)textBoxX2).Text=message;
				((Control)this).Refresh();
			}
			catch(Exception e)
			{
				HandleError("",e,false);
			}
		}
		/// <summary>
		/// Repaints only the upper box, then Update paints whatever form region is still invalid.
		/// </summary>
		public void SetForeText(string message)
		{
			try
			{
				((Control)textBoxX1).Text=message;
				((Control)textBoxX1).Refresh();
				((Control)this).Update();
			}
			catch(Exception e)
			{
				HandleError("",e,false);
			}
		}

		private void ErrorDialog_Load(object sender, System.EventArgs e)
		{
			try
			{
				((Control)textBoxX2).BackColor=((Control)textBoxX1).BackColor=((Control)this).BackColor;
			}
			catch(Exception exc)
			{
				HandleError("", exc, false);
			}
		}
		/// <summary>
		/// mssg is not used; terminate is passed on unchanged.
		/// </summary>
		private void HandleError(string mssg, Exception e, bool terminate)
		{
			ErrorHandler.HandleError(e, terminate, true);
		}
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// InitializeComponent never assigns components, so it can still be null here.
				if(components != null)
				{
					components.Dispose();
				}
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ErrorDialog));
			this.textBoxX1 = new DevComponents.DotNetBar.Controls.TextBoxX();
			this.textBoxX2 = new DevComponents.DotNetBar.Controls.TextBoxX();
			this.buttonX1 = new DevComponents.DotNetBar.ButtonX();
			this.buttonX2 = new DevComponents.DotNetBar.ButtonX();
			this.labelX1 = new DevComponents.DotNetBar.LabelX();
			((Control)this).SuspendLayout();
			// 
			// textBoxX1
			// 
			this.textBoxX1.Border.Class = "TextBoxBorder";
			this.textBoxX1.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			((Control)this.textBoxX1).Location = new System.Drawing.Point(2, 4);
			((TextBoxBase)this.textBoxX1).Multiline = true;
			((Control)this.textBoxX1).Name = "textBoxX1";
			((Control)this.textBoxX1).Size = new System.Drawing.Size(309, 50);
			((Control)this.textBoxX1).TabIndex = 0;
			((Control)this.textBoxX1).Text = "This Application has suffered a Fatal Error and will now have to be shut down.  We" +
	" are very sorry for the inconvenience.";
			// 
			// textBoxX2
			// 
			this.textBoxX2.Border.Class = "TextBoxBorder";
			this.textBoxX2.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			((Control)this.textBoxX2).Location = new System.Drawing.Point(2, 99);
			((TextBoxBase)this.textBoxX2).Multiline = true;
			((Control)this.textBoxX2).Name = "textBoxX2";
			((Control)this.textBoxX2).Size = new System.Drawing.Size(309, 54);
			((Control)this.textBoxX2).TabIndex = 1;
			((Control)this.textBoxX2).Text = "We have created a report that will help us improve this application and directly" +
	" address any issues you may be experiencing.  This report will be treated as conf" +
	"idential. ";
			// 
			// buttonX1
			// 
			((Control)this.buttonX1).AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
			this.buttonX1.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
			this.buttonX1.DialogResult = System.Windows.Forms.DialogResult.Yes;
			((Control)this.buttonX1).Location = new System.Drawing.Point(43, 170);
			((Control)this.buttonX1).Name = "buttonX1";
			((Control)this.buttonX1).Size = new System.Drawing.Size(75, 23);
			((DevComponents.DotNetBar.PopupItemControl)this.buttonX1).Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
			((Control)this.buttonX1).TabIndex = 2;
			((Control)this.buttonX1).Text = "Send";
			// 
			// buttonX2
			// 
			((Control)this.buttonX2).AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
			this.buttonX2.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
			this.buttonX2.DialogResult = System.Windows.Forms.DialogResult.No;
			((Control)this.buttonX2).Location = new System.Drawing.Point(178, 170);
			((Control)this.buttonX2).Name = "buttonX2";
			((Control)this.buttonX2).Size = new System.Drawing.Size(75, 23);
			((DevComponents.DotNetBar.PopupItemControl)this.buttonX2).Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
			((Control)this.buttonX2).TabIndex = 3;
			((Control)this.buttonX2).Text = "Don\'t Send";
			// 
			// labelX1
			// 
			((DevComponents.DotNetBar.BaseItemControl)this.labelX1).BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			((Control)this.labelX1).Font = new System.Drawing.Font("Microsoft Sans Serif", 10f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			((Control)this.labelX1).Location = new System.Drawing.Point(26, 66);
			((Control)this.labelX1).Name = "labelX1";
			((Control)this.labelX1).Size = new System.Drawing.Size(267, 23);
			((Control)this.labelX1).TabIndex = 4;
			((Control)this.labelX1).Text = "Please tell Belvonia Science about this problem";
			// 
			// ErrorDialog
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			((Form)this).ClientSize = new System.Drawing.Size(312, 205);
			((Control)this).Controls.Add(this.labelX1);
			((Control)this).Controls.Add(this.buttonX2);
			((Control)this).Controls.Add(this.buttonX1);
			((Control)this).Controls.Add(this.textBoxX2);
			((Control)this).Controls.Add(this.textBoxX1);
			this.DoubleBuffered = true;
			((Control)this).Font = new System.Drawing.Font("Arial", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			((Form)this).FormBorderStyle = FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			((Control)this).Name = "ErrorDialog";
			((Control)this).Text = "Application Error";
			this.Load += new EventHandler(ErrorDialog_Load);
			((Control)this).ResumeLayout(false);
		}
		#endregion
	}
}
