/*
 * Collects a group label and a set of checked rows, then closes with DialogResult.OK or Cancel.
 * Clicks on the first column toggle its check value in code, and both those clicks and label edits
 * re-run the check that enables OK only for a non-blank label with at least one checked row.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevComponents.DotNetBar.Controls;
using DevComponents.DotNetBar;

namespace AlvoTo
{
	public class GroupEditor : Office2007Form
	{
		private IContainer components;

		private LabelX labelX1;

		private TextBoxX textBoxX1;

		private ButtonX buttonX1;

		private ButtonX buttonX2;

		private DataGridViewCheckBoxXColumn Column1;

		private DataGridViewTextBoxColumn Column2;

		private LabelX labelX2;

		public DataGridViewX DataGrid
		{
			get;
			private set;
		}

		public string Label => textBoxX1.Text;

		public string Name => GetName();

		public GroupEditor()
		{
			InitializeComponent();
		}

		private void dataGridViewX1_CellClick(object sender, DataGridViewCellEventArgs e)
		{
			if (e.ColumnIndex == 0 && e.RowIndex >= 0)
			{
				// The grid is set to EditProgrammatically, so a checkbox changes only through this
				// toggle, and EndEdit commits it before the OK state is checked again.
				DataGrid[e.ColumnIndex, e.RowIndex].Value = ! (bool)DataGrid[e.ColumnIndex, e.RowIndex].Value;
				DataGrid.EndEdit();
			}
			SetOKButtonState();
		}

		/// <summary>
		/// Lowercases the label and drops only spaces, so "My Group" gives "mygroup"; tabs and
		/// other whitespace stay.
		/// </summary>
		private string GetName()
		{
			string text = "";
			string text2 = textBoxX1.Text.ToLower();
			for (int i = 0; i < text2.Length; i++)
			{
				char c = text2[i];
				if (c != ' ')
				{
					text += c.ToString();
				}
			}
			return text;
		}

		private void textBoxX1_TextChanged(object sender, EventArgs e)
		{
			SetOKButtonState();
		}

		private void SetOKButtonState()
		{
			bool flag = false;
			int num = DataGrid.Rows.Cast<DataGridViewRow>().Any(row => (bool)row.Cells[0].Value) ? 1 : 0;
			if (textBoxX1.Text.Trim() != "")
			{
				flag = true;
			}
			if (flag && num != 0)
			{
				buttonX2.Enabled = true;
			}
			else
			{
				buttonX2.Enabled = false;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			DataGridViewCellStyle dataGridViewCellStyle = new DataGridViewCellStyle();
			labelX1 = new DevComponents.DotNetBar.LabelX();
			textBoxX1 = new DevComponents.DotNetBar.Controls.TextBoxX();
			DataGrid = new DevComponents.DotNetBar.Controls.DataGridViewX();
			Column1 = new DevComponents.DotNetBar.Controls.DataGridViewCheckBoxXColumn();
			Column2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			buttonX1 = new DevComponents.DotNetBar.ButtonX();
			buttonX2 = new DevComponents.DotNetBar.ButtonX();
			labelX2 = new DevComponents.DotNetBar.LabelX();
			((System.ComponentModel.ISupportInitialize)DataGrid).BeginInit();
			this.SuspendLayout();
			labelX1.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			labelX1.Location = new System.Drawing.Point(12, 12);
			labelX1.Name = "labelX1";
			labelX1.Size = new System.Drawing.Size(75, 23);
			labelX1.TabIndex = 0;
			labelX1.Text = "Group Label";
			textBoxX1.Border.Class = "TextBoxBorder";
			textBoxX1.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			textBoxX1.Location = new System.Drawing.Point(93, 15);
			textBoxX1.Name = "textBoxX1";
			textBoxX1.Size = new System.Drawing.Size(335, 20);
			textBoxX1.TabIndex = 1;
			textBoxX1.TextChanged += new System.EventHandler(textBoxX1_TextChanged);
			DataGrid.AllowUserToAddRows = false;
			DataGrid.AllowUserToDeleteRows = false;
			DataGrid.AllowUserToResizeColumns = false;
			DataGrid.AllowUserToResizeRows = false;
			DataGrid.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			DataGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			DataGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[]
			{
				Column1,
				Column2
			});
			dataGridViewCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle.BackColor = System.Drawing.SystemColors.Window;
			dataGridViewCellStyle.Font = new System.Drawing.Font("Arial", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			dataGridViewCellStyle.ForeColor = System.Drawing.SystemColors.ControlText;
			dataGridViewCellStyle.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			dataGridViewCellStyle.SelectionForeColor = System.Drawing.SystemColors.ControlText;
			dataGridViewCellStyle.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
			DataGrid.DefaultCellStyle = dataGridViewCellStyle;
			DataGrid.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
			DataGrid.GridColor = System.Drawing.Color.FromArgb(226, 226, 226);
			DataGrid.Location = new System.Drawing.Point(1, 72);
			DataGrid.Name = "DataGrid";
			DataGrid.Size = new System.Drawing.Size(427, 350);
			DataGrid.TabIndex = 2;
			DataGrid.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(dataGridViewX1_CellClick);
			Column1.Checked = true;
			Column1.CheckState = System.Windows.Forms.CheckState.Indeterminate;
			Column1.CheckValue = null;
			Column1.HeaderText = "Add To Group";
			Column1.Name = "Column1";
			Column2.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			Column2.HeaderText = "Sample ID";
			Column2.Name = "Column2";
			Column2.ReadOnly = true;
			buttonX1.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
			buttonX1.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			buttonX1.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
			buttonX1.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			buttonX1.Location = new System.Drawing.Point(272, 439);
			buttonX1.Name = "buttonX1";
			buttonX1.Size = new System.Drawing.Size(75, 23);
			buttonX1.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
			buttonX1.TabIndex = 3;
			buttonX1.Text = "Cancel";
			buttonX2.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
			buttonX2.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			buttonX2.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
			buttonX2.DialogResult = System.Windows.Forms.DialogResult.OK;
			buttonX2.Enabled = false;
			buttonX2.Location = new System.Drawing.Point(353, 439);
			buttonX2.Name = "buttonX2";
			buttonX2.Size = new System.Drawing.Size(75, 23);
			buttonX2.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
			buttonX2.TabIndex = 4;
			buttonX2.Text = "OK";
			labelX2.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
			labelX2.Location = new System.Drawing.Point(12, 46);
			labelX2.Name = "labelX2";
			labelX2.Size = new System.Drawing.Size(128, 23);
			labelX2.TabIndex = 5;
			labelX2.Text = "Data Sets to Include";
			this.AutoScaleDimensions = new System.Drawing.SizeF(96f, 96f);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(440, 470);
			this.ControlBox = false;
			this.Controls.Add(labelX2);
			this.Controls.Add(buttonX2);
			this.Controls.Add(buttonX1);
			this.Controls.Add(DataGrid);
			this.Controls.Add(textBoxX1);
			this.Controls.Add(labelX1);
			this.DoubleBuffered = true;
			this.Font = new System.Drawing.Font("Arial", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(456, 200);
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "GroupEditor";
			((System.ComponentModel.ISupportInitialize)DataGrid).EndInit();
			this.ResumeLayout(false);
		}
	}
}
