/*
 * Builds and refreshes the file tree and its hover warnings for this form, and declares small
 * carrier types and delegates used by the rest of the class. RenderTree rebuilds every node from
 * unprocessedRecordBindingSource and _analysisGroups. It reselects the target group's current
 * record, then calls DataTreeSelectedIndexChanged. While it runs, the _renderingTree and
 * _ignoreIndexChange flags are set, and the finally block clears them again. The node styles are
 * created lazily by SetNodeStyles on the first render. Hovering over a record cell fills errorGrid
 * with numbered warning rows and opens a flyout near the cursor.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevComponents.AdvTree;
using DevComponents.DotNetBar;
using AlvoTo.Properties;
using SyvoVik;
using Point = System.Drawing.Point;

namespace AlvoTo;

public partial class BlockadeViewer : Office2007Form
{
	/// <summary>
	/// Pairs a series index with a data point index; note the constructor takes the series first,
	/// then the point.
	/// </summary>
	internal class SeriesIndexer
	{
		public int DataPoint { get; set; }

		public int Series { get; set; }

		public SeriesIndexer(int series, int point)
		{
			Series = series;
			DataPoint = point;
		}
	}

	public enum YAxisMode
	{
		Percentage,
		Concentration,
		Count,
		Normalised
	}

	/// <summary>
	/// A default OpenMessage has Success false and Type Succeed, because Succeed is the enum's zero
	/// value.
	/// </summary>
	public struct OpenMessage
	{
		public enum FailType
		{
			Succeed,
			NExceeded,
			Error
		}

		public bool Success { get; set; }

		public FailType Type { get; set; }
	}

	public delegate void ProcessList(List<SaveRecord> list);

	public delegate OpenMessage AddInvoker(BlockadeViewerRecord processedDatax, bool mssg);

	public delegate OpenMessage AddEventInvoker(DetectedEventRecord processedDatax, bool mssg);

	public delegate OpenMessage AddGroupInvoker(AnalysisGroup group);

	public delegate OpenMessage AddGroup1_2Invoker(AnalysisGroup1_2 group);

	public delegate void AddRawInvoker(SaveRecord processedDatax);

	public delegate void CloseGroupInvoker(AnalysisGroup group);

	public delegate void Flag(bool flag);

	public delegate void FiltersEnabled(bool test);

	public delegate void Alert();

	/// <summary>
	/// All three properties are get-only, so an instance's record, output path and progress window
	/// are fixed at construction.
	/// </summary>
	public class ExportProcessObject
	{
		public string ExportFile { get; }

		public BlockadeViewerRecord Record { get; }

		public SyvoVik.aData.Dialogs.ProgressWindow StatusWindow { get; }

		public ExportProcessObject(BlockadeViewerRecord record, string outFile, SyvoVik.aData.Dialogs.ProgressWindow status)
		{
			Record = record;
			ExportFile = outFile;
			StatusWindow = status;
		}
	}

	internal class SaveValues
	{
		internal SyvoVik.aData.Dialogs.ProgressWindow CallBack { get; set; }

		internal bool OpenNewArchive { get; set; }

		internal string TargetFile { get; set; }

		internal AnalysisGroup TargetGroup { get; set; }
	}

	/// <summary>
	/// Bundles the archive group, input file list and pore and electrolyte parameters into one
	/// object.
	/// </summary>
	protected internal class ChargeValues
	{
		protected internal AnalysisGroup Archive { get; set; }

		protected internal Electrolyte ElectrolyteParams { get; set; }

		protected internal List<string> Files { get; set; }

		protected internal Pore PoreParams { get; set; }

		protected internal ChargeValues(AnalysisGroup archive, List<string> files, Pore pore, Electrolyte electrolyte)
		{
			Archive = archive;
			Files = files;
			PoreParams = pore;
			ElectrolyteParams = electrolyte;
		}
	}

	protected internal class ExportValues
	{
		protected internal AnalysisGroup Group { get; set; }

		protected internal SyvoVik.aData.Dialogs.IProgressCallback ProgressWindow { get; set; }

		protected internal bool Result { get; set; }

		protected internal string SavingTo { get; set; }

		protected internal ExportValues(AnalysisGroup f1, SyvoVik.aData.Dialogs.IProgressCallback f2, string saveLocation)
		{
			Group = f1;
			ProgressWindow = f2;
			SavingTo = saveLocation;
		}
	}

	protected internal class GroupValues
	{
		protected internal AnalysisGroup Group { get; set; }

		protected internal string Message { get; set; }

		protected internal SyvoVik.aData.Dialogs.IProgressCallback ProgressWindow { get; set; }

		protected internal bool Result { get; set; }

		protected internal bool SavingToTempArchive { get; set; }

		protected internal GroupValues(AnalysisGroup f1, SyvoVik.aData.Dialogs.IProgressCallback f2, bool tempArchive)
		{
			Group = f1;
			ProgressWindow = f2;
			SavingToTempArchive = tempArchive;
		}
	}

	protected internal class ProcessValues
	{
		protected internal string File { get; set; }

		protected internal string InternalFile { get; set; }

		protected internal ProcessValues(string f1, string f2)
		{
			File = f1;
			InternalFile = f2;
		}
	}

	private static readonly Random getrandom = new Random();

	private static readonly object syncLock = new object();

	/// <summary>
	/// Converts the screen mouse position to tree client coordinates to find the hovered cell; only
	/// cells whose Tag is a BlockadeViewerRecord go on.
	/// </summary>
	private void result_NodeMouseHover(object sender, EventArgs e)
	{
		Point point = new Point(Control.MousePosition.X, Control.MousePosition.Y);
		Point pt = advTree1.PointToClient(point);
		Cell cellAt = advTree1.GetCellAt(pt);
		if (cellAt == null || cellAt.Tag == null || !(cellAt.Tag is BlockadeViewerRecord))
		{
			return;
		}
		BlockadeViewerRecord blockadeViewerRecord = (BlockadeViewerRecord)cellAt.Tag;
		// The flyout opens only when there is something to list: sample warnings while
		// ShowWarnings is on, or for a sample record, any calibration file with warnings.
		bool flag = ShowWarnings && blockadeViewerRecord.EventRecord.DeSampleRecord.Warnings != null && blockadeViewerRecord.EventRecord.DeSampleRecord.Warnings.Count > 0;
		if (!flag && blockadeViewerRecord.IsSample && blockadeViewerRecord.EventRecord.DeCalibrationFiles != null && blockadeViewerRecord.EventRecord.DeCalibrationFiles.Count > 0)
		{
			flag = blockadeViewerRecord.EventRecord.DeCalibrationFiles.Any((DetectedEventRecord calF) => calF.DeSampleRecord.Warnings != null && calF.DeSampleRecord.Warnings.Count > 0);
		}
		if (!flag)
		{
			return;
		}
		// The grid is cleared on each hover so rows from the previously hovered record don't pile
		// up; num numbers the rows from 1.
		errorGrid.PrimaryGrid.Rows.Clear();
		int num = 1;
		if (blockadeViewerRecord.EventRecord.DeSampleRecord.Warnings != null && blockadeViewerRecord.EventRecord.DeSampleRecord.Warnings.Count > 0)
		{
			foreach (string warning in ((BlockadeViewerRecord)cellAt.Tag).EventRecord.DeSampleRecord.Warnings)
			{
				// Each warning becomes a two-cell row: a bold number aligned top-left and the text
				// wrapped in a left-aligned div.
				string text = $"<div align=\"left\">{warning}</div>";
				DevComponents.DotNetBar.SuperGrid.GridRow gridRow = new DevComponents.DotNetBar.SuperGrid.GridRow();
				DevComponents.DotNetBar.SuperGrid.GridCell gridCell = new DevComponents.DotNetBar.SuperGrid.GridCell($"<b>{num++}:</b>");
				gridCell.CellStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.TopLeft;
				DevComponents.DotNetBar.SuperGrid.GridCell gridCell2 = new DevComponents.DotNetBar.SuperGrid.GridCell(text);
				gridRow.Cells.Add(gridCell);
				gridRow.Cells.Add(gridCell2);
				gridRow.RowHeight = 0;
				errorGrid.PrimaryGrid.Rows.Add(gridRow);
			}
		}
		if (blockadeViewerRecord.IsSample && blockadeViewerRecord.EventRecord.DeCalibrationFiles != null && blockadeViewerRecord.EventRecord.DeCalibrationFiles.Count > 0)
		{
			// At most one "Calibration File Warning" row is added, however many calibration files
			// have warnings, because the loop breaks after the first match.
			foreach (DetectedEventRecord deCalibrationFile in blockadeViewerRecord.EventRecord.DeCalibrationFiles)
			{
				if (ShowWarnings && deCalibrationFile.DeSampleRecord.Warnings != null && deCalibrationFile.DeSampleRecord.Warnings.Count > 0)
				{
					string text2 = $"<div align=\"left\">{"Calibration File Warning"}</div>";
					DevComponents.DotNetBar.SuperGrid.GridRow gridRow2 = new DevComponents.DotNetBar.SuperGrid.GridRow();
					DevComponents.DotNetBar.SuperGrid.GridCell gridCell3 = new DevComponents.DotNetBar.SuperGrid.GridCell($"<b>{num++}:</b>");
					gridCell3.CellStyles.Default.Alignment = DevComponents.DotNetBar.SuperGrid.Style.Alignment.TopLeft;
					DevComponents.DotNetBar.SuperGrid.GridCell gridCell4 = new DevComponents.DotNetBar.SuperGrid.GridCell(text2);
					gridRow2.Cells.Add(gridCell3);
					gridRow2.Cells.Add(gridCell4);
					gridRow2.RowHeight = 0;
					errorGrid.PrimaryGrid.Rows.Add(gridRow2);
					break;
				}
			}
		}
		// num ends one past the last row number, so 2 means exactly one row; that lone row is
		// stretched to at least the grid's height.
		if (num == 2)
		{
			DevComponents.DotNetBar.SuperGrid.GridRow gridRow3 = (DevComponents.DotNetBar.SuperGrid.GridRow)errorGrid.PrimaryGrid.Rows[0];
			if (gridRow3.RowHeight < errorGrid.Height)
			{
				gridRow3.RowHeight = errorGrid.Height;
			}
		}
		// Shows the number of rows added; e.g. two sample warnings plus a calibration row leave
		// num at 4, giving "Warnings:3".
		warningsFlyoutLabel.Text = $"Warnings:{num - 1}";
		_warningFlyOutOpen = true;
		// The flyout is anchored to a zero-size rectangle 22 pixels above the cursor, in screen
		// coordinates.
		flyout1.Show(new Rectangle(new Point(point.X, point.Y - 22), new Size(0, 0)));
	}

	/// <summary>
	/// Shows a bare file name in blue with no Tag; on an exception it reports through HandleError
	/// and returns null.
	/// </summary>
	private Node RenderNode(string rawFile)
	{
		try
		{
			return new Node
			{
				Text = "<font color=\"Blue\">" + rawFile + "</font>"
			};
		}
		catch (Exception e)
		{
			HandleError("", e, terminate: false);
			return null;
		}
	}

	/// <summary>
	/// Shows only the file-name part of SrFileName and tags the node with the SaveRecord; it
	/// returns null after an error, and RenderTree adds the result without checking.
	/// </summary>
	private Node RenderNode(SaveRecord record)
	{
		try
		{
			return new Node
			{
				Text = "<font color=\"Blue\">" + Path.GetFileName(record.SrFileName) + "</font>",
				Tag = record
			};
		}
		catch (Exception e)
		{
			HandleError("", e, terminate: false);
			return null;
		}
	}

	/// <summary>
	/// When recordChanged is false, _ignoreIndexChange stays true for the whole rebuild.
	/// </summary>
	private void RenderTree(bool recordChanged = false)
	{
		try
		{
			_renderingTree = true;
			_ignoreIndexChange = !recordChanged;
			bool expanded = false;
			// Reads the expanded state of the old "unprocessed" root before the nodes are cleared,
			// so the rebuilt node keeps it.
			if (advTree1.Nodes != null && advTree1.Nodes.Count > 0)
			{
				Node node = advTree1.Nodes[0];
				if (node.TagString == "unprocessed")
				{
					expanded = node.Expanded;
				}
			}
			if (_selectedStyle == null)
			{
				SetNodeStyles();
			}
			advTree1.Nodes?.Clear();
			if (_nodeList == null)
			{
				_nodeList = new List<Node>();
			}
			ClearTree();
			if (unprocessedRecordBindingSource.Count > 0)
			{
				Node node2 = new Node("Unprocessed Files")
				{
					TagString = "unprocessed",
					Expanded = expanded
				};
				foreach (SaveRecord item in unprocessedRecordBindingSource)
				{
					node2.Nodes.Add(RenderNode(item));
				}
				advTree1.Nodes.Add(node2);
				_nodeList.Add(node2);
			}
			if (DataRecordCount() > 0)
			{
				// Only the first group's modified flag is reset on each render; the other groups
				// keep theirs.
				_analysisGroups[0].ContainsModifiedData = false;
				foreach (AnalysisGroup analysisGroup in _analysisGroups)
				{
					// With no target group yet, the first group in the list becomes the target,
					// and its current record drives the selection.
					if (_targetAnalysisGroup == null)
					{
						_targetAnalysisGroup = analysisGroup;
					}
					Node node3 = null;
					// A signed group that holds modified data loses its signature. The render then
					// returns at once, leaving only the nodes added so far; the finally block
					// still clears the flags.
					if (analysisGroup.ContainsModifiedData && analysisGroup.Signed)
					{
						analysisGroup.Signed = false;
						DeleteSignature(analysisGroup);
						return;
					}
					Node node4 = new Node(analysisGroup.Label)
					{
						Expanded = analysisGroup.NodeExpanded,
						Tag = analysisGroup
					};
					_nodeList.Add(node4);
					// Style priority is signed, then external when Part11Compliant is on, then
					// modified, then normal.
					if (analysisGroup.Signed)
					{
						node4.Image = Resources.user_key;
						node4.Style = _normalStyle;
					}
					else if (Part11Compliant && analysisGroup.External)
					{
						node4.Image = Resources.user_alert;
						node4.Style = _externalStyle;
					}
					else if (analysisGroup.ContainsModifiedData)
					{
						node4.Style = _editedStyle;
					}
					else
					{
						node4.Style = _normalStyle;
					}
					Node node5 = new Node("Sample Files")
					{
						Tag = analysisGroup,
						Expanded = analysisGroup.SamplesExpanded
					};
					Node node6 = new Node("Calibration Files")
					{
						Tag = analysisGroup,
						Expanded = analysisGroup.CalibrationExpanded
					};
					_nodeList.Add(node5);
					_nodeList.Add(node6);
					// Records with SrType Sample go under "Sample Files" and all other types under
					// "Calibration Files". node3 remembers the node whose record equals the
					// target's CurrentRecord. Exceptions from that comparison are swallowed, and
					// null nodes are skipped.
					foreach (BlockadeViewerRecord item2 in analysisGroup.Data)
					{
						if (item2.EventRecord.DeSampleRecord.SrType == SaveRecordType.Sample)
						{
							Node node7 = RenderNode(item2, analysisGroup.Signed);
							try
							{
								if (node7 != null && _targetAnalysisGroup == analysisGroup && _targetAnalysisGroup.CurrentRecord != null && item2.Equals(_targetAnalysisGroup.CurrentRecord))
								{
									node3 = node7;
								}
							}
							catch
							{
							}
							if (node7 != null)
							{
								node5.Nodes.Add(node7);
								_nodeList.Add(node7);
							}
						}
						else
						{
							Node node8 = RenderNode(item2, analysisGroup.Signed);
							try
							{
								if (node8 != null && _targetAnalysisGroup == analysisGroup && _targetAnalysisGroup.CurrentRecord != null && item2.Equals(_targetAnalysisGroup.CurrentRecord))
								{
									node3 = node8;
								}
							}
							catch
							{
							}
							if (node8 != null)
							{
								node6.Nodes.Add(node8);
								_nodeList.Add(node8);
							}
						}
					}
					// Category nodes with no children are not attached. If the current record
					// wasn't found, the first sample node, or else the first calibration node, is
					// selected instead.
					if (node5.Nodes.Count > 0)
					{
						node4.Nodes.Add(node5);
						if (_targetAnalysisGroup == analysisGroup && node3 == null)
						{
							node3 = node5.Nodes[0];
						}
					}
					if (node6.Nodes.Count > 0)
					{
						node4.Nodes.Add(node6);
						if (_targetAnalysisGroup == analysisGroup && node3 == null)
						{
							node3 = node6.Nodes[0];
						}
					}
					advTree1.Nodes.Add(node4);
					// This runs only for the target group, so other groups leave the selection as
					// it is.
					if (_targetAnalysisGroup == analysisGroup)
					{
						advTree1.SelectedNode = node3;
					}
				}
				// Called once after all groups are built, so selection-dependent UI refreshes
				// against the finished tree.
				DataTreeSelectedIndexChanged(this, new EventArgs());
			}
			// The selection box is shown only while the tree holds any processed or unprocessed
			// files.
			if (DataRecordCount() > 0 || unprocessedRecordBindingSource.Count > 0)
			{
				advTree1.SelectionBox = true;
			}
			else
			{
				advTree1.SelectionBox = false;
			}
		}
		catch (Exception e)
		{
			HandleError("", e, terminate: false);
		}
		finally
		{
			_ignoreIndexChange = false;
			_renderingTree = false;
		}
	}

	/// <summary>
	/// Builds the selected style (yellow vertical gradient), the edited style (red text) and the
	/// external style (goldenrod text). _normalStyle is taken from advTree1.NodeStyle rather than
	/// built new, so setting black text changes that object.
	/// </summary>
	private void SetNodeStyles()
	{
		try
		{
			_selectedStyle = new ElementStyle
			{
				BackColor = Color.FromArgb(252, 253, 215),
				BackColor2 = Color.FromArgb(245, 249, 111),
				BackColorGradientAngle = 90,
				BorderBottomWidth = 1,
				BorderColor = Color.DarkGray,
				BorderLeftWidth = 1,
				BorderRightWidth = 1,
				BorderTopWidth = 1,
				Class = "",
				CornerDiameter = 4,
				CornerType = eCornerType.Square,
				Description = "custome selected",
				Name = "SelectedStyle",
				PaddingBottom = 1,
				PaddingLeft = 1,
				PaddingRight = 1,
				PaddingTop = 1,
				TextColor = Color.Black,
				TextShadowColor = SystemColors.ControlDarkDark,
				TextShadowOffset = new Point(1, 1)
			};
			_editedStyle = new ElementStyle
			{
				Class = "",
				Name = "editedStyle",
				TextColor = Color.Red
			};
			_externalStyle = new ElementStyle
			{
				BackColor = SystemColors.Window,
				BackColor2 = SystemColors.Window,
				BackColorGradientAngle = 90,
				BorderBottom = eStyleBorderType.Solid,
				BorderColor = Color.Transparent,
				BorderLeft = eStyleBorderType.Solid,
				BorderLeftWidth = 1,
				BorderRight = eStyleBorderType.Solid,
				BorderRightWidth = 1,
				BorderTop = eStyleBorderType.Solid,
				BorderTopWidth = 1,
				Class = "",
				CornerDiameter = 4,
				CornerType = eCornerType.Square,
				Description = "Apple",
				Name = "editedStyle",
				PaddingBottom = 1,
				PaddingLeft = 1,
				PaddingRight = 1,
				PaddingTop = 1,
				TextColor = Color.Goldenrod,
				TextShadowColor = SystemColors.ControlDarkDark,
				TextShadowOffset = new Point(1, 1)
			};
			_normalStyle = advTree1.NodeStyle;
			_normalStyle.TextColor = Color.Black;
		}
		catch (Exception e)
		{
			HandleError("", e, terminate: false);
		}
	}

	/// <summary>
	/// The chained assignment sets Enabled to !p on every listed editing and filter control, so a
	/// signed group locks them. Subscribers to OnSignChanged are then told the new state.
	/// </summary>
	private void SetUIToSignedGroup(bool p)
	{
		CurrentGroupSigned = p;
		sampleDetailsInvestigationTextBox.Enabled = (nanoporeTextBox.Enabled = (sampleDetailsPartNoTextBox.Enabled = (sampleDetailsSampleIDTextBox.Enabled = (checkBoxX1.Enabled = (checkBoxX2.Enabled = (calibrationSampleSizeInput.Enabled = (calibrationDilutionInput.Enabled = (calibrationPressureInput.Enabled = (sampleDilutionInput.Enabled = (samplePressureInput.Enabled = (textBoxX5.Enabled = (textBoxX6.Enabled = (textBoxX7.Enabled = (textBoxX8.Enabled = (buttonItem12.Enabled = (clearFiltersButton.Enabled = (buttonItem7.Enabled = (invertFilterButton.Enabled = (applyFiltersToAllCheckBox.Enabled = (textBoxX9.Enabled = (filterButton.Enabled = !p)))))))))))))))))))));
		if (OnSignChanged != null)
		{
			OnSignChanged(p);
		}
	}

	/// <summary>
	/// Depth-first search that returns this node if Compare matches its Tag, otherwise the first
	/// match among its descendants in order. It returns null when nothing matches or an error was
	/// handled.
	/// </summary>
	private Node TestNode(Node node, DetectedEventRecord record)
	{
		Node node2 = null;
		try
		{
			if (Compare(node.Tag, record))
			{
				return node;
			}
			foreach (Node node3 in node.Nodes)
			{
				node2 = TestNode(node3, record);
				if (node2 != null)
				{
					return node2;
				}
			}
		}
		catch (Exception e)
		{
			HandleError("", e, terminate: false);
		}
		return node2;
	}

	/// <summary>
	/// Cancels check changes on any cell tagged with a BlockadeViewerRecord, so record check boxes
	/// can't be toggled from the tree.
	/// </summary>
	private void advTree1_BeforeCheck(object sender, AdvTreeCellBeforeCheckEventArgs e)
	{
		if (e.Cell.Tag is BlockadeViewerRecord)
		{
			e.Cancel = true;
		}
	}
}
