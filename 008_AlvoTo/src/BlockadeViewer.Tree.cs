/*
 * Runs the data tree that lists analysis groups, their sample and calibration lists, and their
 * records. The handlers veto selections, drags and collapses that the current group's state does
 * not allow, and they record each node's expanded state on its AnalysisGroup. A drop moves a
 * BlockadeViewerRecord within its group's Data or into another group, and then the tree is redrawn
 * with RenderTree. Dragging into or out of a Gold Standard group instead makes a compressed copy.
 * That copy is then reopened from _currentCopyArchive through LoadIDFS, which reads either the
 * igfx2 format or the older igfx format from SolFS storage.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using DevComponents.AdvTree;
using DevComponents.DotNetBar.Controls;
using DevComponents.DotNetBar;
using Nevron.Chart;
using SyvoVik;
using ExConfig;
using AlvoTo.Properties;
using SolFS;
using ProtoBuf;
using System.IO;
using Ionic.Zip;
using Ionic.Crc;
using SignalProcessor;
using System.Linq;
using DevComponents.Editors;
using SmartAssembly.ReportUsage;
using VCA;
using Archive;
using Task = System.Threading.Tasks.Task;
using System.Threading.Tasks;

namespace AlvoTo
{
	public partial class BlockadeViewer
	{
		#region Data Tree
		#region advTree1  

		/// <summary>
		/// Sets the shared _collapsing flag, the same flag set by the collapse handler.
		/// </summary>
		private void advTree1_BeforeExpand(object sender, AdvTreeNodeCancelEventArgs e)
		{
			_collapsing = true;
		}
		/// <summary>
		/// For the target group only, stops a collapse of the list holding the current record and
		/// of the group's own node, and marks them expanded. Collapsing the other list, or any node
		/// of another group, goes ahead.
		/// </summary>
		private void advTree1_BeforeCollapse(object sender, AdvTreeNodeCancelEventArgs e)
		{
			_collapsing = true;
			if (e.Node.Tag == null) return;
			if (e.Node.Tag is AnalysisGroup)
			{
				AnalysisGroup group = (AnalysisGroup)e.Node.Tag;
				if (group != _targetAnalysisGroup) return;
				if (e.Node.Text == "Sample Files")
				{
					if (group.CurrentRecord.IsSample)
					{
						group.SamplesExpanded = true;
						e.Cancel = true;
						return;
					}
				}
				else if (e.Node.Text == "Calibration Files")
				{
					if (!group.CurrentRecord.IsSample)
					{
						group.CalibrationExpanded = true;
						e.Cancel = true;
						return;
					}
				}
				else
				{
					// A node tagged with the target group whose text is neither list label, such
					// as the group's own node, is kept open.
					group.NodeExpanded = true;
					e.Cancel = true;
				}
			}
		}
		#endregion

		#region advTree1 Events

		/// <summary>
		/// Blocks selection of null nodes, of root nodes and of level 1 nodes tagged
		/// AnalysisGroup1_2. For a DetectedEventRecord node selected by code, the cell under the
		/// mouse decides the outcome.
		/// </summary>
		private void DataTreeBeforeNodeSelect(object sender, AdvTreeNodeCancelEventArgs e)
		{
			try
			{
				if (e.Node == null)
				{
					e.Cancel = true;
				}
				else if (e.Node.Level < 1)
				{
					e.Cancel = true;
				}
				else if (e.Node.Level == 1 && e.Node.Tag != null && e.Node.Tag is AnalysisGroup1_2)
				{
					e.Cancel = true;
				}
				else if (e.Action == eTreeAction.Code && e.Node.Tag != null && e.Node.Tag is DetectedEventRecord)
				{
					// The cursor position is in screen coordinates, so it is converted to tree
					// client coordinates before the hit test.
					System.Drawing.Point point = this.advTree1.PointToClient(Cursor.Position);
					Cell cell = this.advTree1.GetCellAt(point);
					if (cell != null && cell.TagString != null)
					{
						// Cells tagged with a DetectedEventRecord, or with TagString "calibrated",
						// cancel the selection. Any other tagged cell allows it. If the cell has
						// no TagString, Cancel is left as it was.
						if ((cell.Tag is DetectedEventRecord || cell.TagString == "calibrated"))
						{
							e.Cancel = true;
						}
						else
						{
							e.Cancel = false;
						}
					}
				}
			}
			catch (Exception ex)
			{
				HandleError("", ex, false);
			}
		}

		/// <summary>
		/// Only nodes at level 2 or below that are tagged with a BlockadeViewerRecord may be
		/// dragged. Signed groups and Gold Standard groups never start a drag. The Part 11 check
		/// has no return, but the later checks only ever set Cancel to true, so a cancel there
		/// holds.
		/// </summary>
		private void DataTreeBeforeNodeDragStart(object sender, AdvTreeNodeCancelEventArgs e)
		{
			try
			{
				if (CurrentGroupSigned)
				{
					e.Cancel = true;
					return;
				}
				if (CurrentGroupIsGoldStandard)
				{
					if (MessageBoxEx.Show("To maintain the integrity of a Gold Standard Measurement, you cannot move a recording in or out of the measurement group." + Environment.NewLine + " The software will take a copy of the measurement group to allow this action. Click OK to continue.", "Gold Standard", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
					{
						try
						{
							// The copy written here is read back through _currentCopyArchive on
							// the next line.
							MakeCompressedCopyofCurrentGroup();
							var tempGroup = LoadIDFS(_currentCopyArchive);
							if (tempGroup != null)
							{
								// The "_copy" suffix and the cleared Assistant keep the copy from
								// being treated as a Gold Standard. Each record is repointed to
								// the copy's file and marked unmodified.
								tempGroup.Label = tempGroup.Label + "_copy";
								tempGroup.Assistant = null;
								if (tempGroup.Data != null && tempGroup.Data.Count > 0)
								{
									foreach (var blockadeViewerRecord in tempGroup.Data)
									{
										blockadeViewerRecord.ArchiveFile = tempGroup.FileName;
										blockadeViewerRecord.OldArchiveFile = tempGroup.FileName;
										blockadeViewerRecord.EventRecord.DeModified = false;
									}
								}
								// The copy replaces the original at the same index, so the group
								// keeps its place in the tree.
								var index = _analysisGroups.IndexOf(_targetAnalysisGroup);
								if (index >= 0 && index < _analysisGroups.Count)
								{
									_analysisGroups[index] = tempGroup;
								}
								SaveGroup(tempGroup);
							}
						}
						catch
						{
							// do nothing
						}
					}

					// The drag is cancelled even after OK, and the next drag acts on the copy.
					e.Cancel = true;
					RenderTree(true);
					return;
				}

				if (Part11Compliant)
				{
					if (_targetAnalysisGroup.External)
					{
						e.Cancel = true;
					}
				}

				if (e.Node.Level < 2)
				{
					e.Cancel = true;
				}
				else
				{
					if (e.Node.Tag == null || !(e.Node.Tag is BlockadeViewerRecord))
					{
						e.Cancel = true;
					}
				}
			}
			catch (Exception ex)
			{
				HandleError("", ex, false);
			}
		}

		/// <summary>
		/// Works out the destination group and the index in its Data from the dropped node's new
		/// level. It refuses a drop that mixes sample and calibration records, or that targets a
		/// Gold Standard, signed or Part 11 external group. It then moves the record and redraws
		/// the tree. position starts at -2, so a level that never sets it leads to no in-group
		/// move.
		/// </summary>
		private void DataTreeAfterNodeDrop(object sender, TreeDragDropEventArgs e)
		{
			try
			{
				try
				{
					if (e.NewParentNode == null || e.OldParentNode == null || e.Node.Tag is BlockadeViewerRecord == false)
					{
						e.Cancel = true;
						return;
					}
				}
				catch
				{
					e.Cancel = true;
					return;
				}

				// Level 1 means the record landed directly under a group node. Level 2 means under
				// a sample or calibration list. Level 3 means onto another record.
				var level = e.Node.Level;
				var position = -2;
				AnalysisGroup analysisGroupToMoveTo = null;
				AnalysisGroup analysisGroupMovedFrom = null;

				// moved from
				if (e.OldParentNode.Tag is AnalysisGroup)
				{
					analysisGroupMovedFrom = (AnalysisGroup)e.OldParentNode.Tag;
				}

				switch (level)
				{
					case 0:
						e.Cancel = true;
						RenderTree(true);
						return;
					case 1:
						if (e.NewParentNode.Tag is AnalysisGroup)
						{
							analysisGroupToMoveTo = (AnalysisGroup)e.NewParentNode.Tag;
						}
						if (analysisGroupMovedFrom != null && analysisGroupToMoveTo != null && analysisGroupMovedFrom != analysisGroupToMoveTo)
						{
							// dropped onto sample/cal list
							// find whether dropping record onto sample group
							if (((BlockadeViewerRecord)e.Node.Tag).IsSample)
							{
								// Across groups, samples go to the front of Data and calibrations
								// go to the first calibration index. A negative index, such as
								// none found, becomes 0.
								position = 0;
							}
							else
							{
								position = GetIndexOfFirstCalibrationFile(analysisGroupToMoveTo);
							}
							if (position < 0) position = 0;

							if (Settings.Default.CollectImprovementData)
							{
								UsageCounter.ReportUsage(Features.Moved_files_between_group.ToString());
							}
						}
						else
						{
							e.Cancel = true;
							RenderTree(true);
							return;
						}
						break;
					case 2:
						if (e.NewParentNode.Tag is AnalysisGroup)
						{
							analysisGroupToMoveTo = (AnalysisGroup)e.NewParentNode.Tag;
						}
						var recordToInsert = (BlockadeViewerRecord)e.Node.Tag;
						// InsertPosition counts within the list node. The record already at that
						// slot decides whether the drop mixes types.
						position = e.InsertPosition;
						if (position < 0) position = 0;
						var dropRecord = (BlockadeViewerRecord)e.NewParentNode.Nodes[position].Tag;
						if (recordToInsert.EventRecord.DeSampleRecord.SrType != dropRecord.EventRecord.DeSampleRecord.SrType)
						{
							// cannot drop calibration on sample or vice versa
							e.Cancel = true;
							RenderTree(true);
							return;
						}
						if (!recordToInsert.IsSample)
						{
							// Converts a position within the calibration list into a position in
							// Data. For example, slot 1 with the first calibration at index 4
							// gives 5.
							position = position + GetIndexOfFirstCalibrationFile(analysisGroupToMoveTo);
						}
						if (Settings.Default.CollectImprovementData)
						{
							UsageCounter.ReportUsage(Features.Moved_files_between_group.ToString());
						}
						break;
					case 3:
						// A record node sits under a list node, so the group is taken from the
						// grandparent.
						if (e.NewParentNode.Parent.Tag is AnalysisGroup)
						{
							analysisGroupToMoveTo = (AnalysisGroup)e.NewParentNode.Parent.Tag;
						}
						if (e.NewParentNode.Tag is BlockadeViewerRecord)
						{
							if (((BlockadeViewerRecord)e.NewParentNode.Tag).EventRecord.DeSampleRecord.SrType !=
								((BlockadeViewerRecord)e.Node.Tag).EventRecord.DeSampleRecord.SrType)
							{
								// cannot drop calibration on sample or vice versa
								e.Cancel = true;
								RenderTree(true);
								return;
							}
							// The target is the index in Data of the record dropped onto.
							// InsertPosition is reset to 0 so that the increments below add one.
							position = analysisGroupToMoveTo.Data.IndexOf((BlockadeViewerRecord)e.NewParentNode.Tag);
							e.InsertPosition = 0;
							if (Settings.Default.CollectImprovementData)
							{
								UsageCounter.ReportUsage(Features.Moved_files_between_group.ToString());
							}
						}
						break;
				}

				// confirm movement in/out a gold standard
				if (analysisGroupToMoveTo != null && analysisGroupToMoveTo.Assistant != null && analysisGroupToMoveTo.Assistant.Assistant == AssistantType.GoldStandard)
				{
					if (MessageBoxEx.Show("To maintain the integrity of a Gold Standard Measurement, you cannot move a recording in or out of the measurement group." + Environment.NewLine + " The software will take a copy of the measurement group to allow this action. Click OK to continue.", "Gold Standard", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
					{
						MakeCompressedCopyofGroup(analysisGroupToMoveTo);
						AnalysisGroup tempGroup = LoadIDFS(_currentCopyArchive);
						if (tempGroup != null)
						{
							tempGroup.Label = tempGroup.Label + "_copy";
							tempGroup.Assistant = null;
							foreach (BlockadeViewerRecord id in tempGroup.Data)
							{
								id.ArchiveFile = tempGroup.FileName;
								id.OldArchiveFile = tempGroup.FileName;
								id.EventRecord.DeModified = false;
							}
							_analysisGroups[_analysisGroups.IndexOf(analysisGroupToMoveTo)] = tempGroup;
							SaveGroup(tempGroup);
							if (Settings.Default.CollectImprovementData)
							{
								UsageCounter.ReportUsage(Features.Moved_files_between_group.ToString());
							}
						}
					}
					e.Cancel = true;
					RenderTree(true);
					return;
				}
				else if (analysisGroupToMoveTo != null && analysisGroupToMoveTo.Signed)
				{
					e.Cancel = true;
					RenderTree(true);
					return;
				}
				else if (analysisGroupToMoveTo != null && Part11Compliant && analysisGroupToMoveTo.External)
				{
					e.Cancel = true;
					RenderTree(true);
					return;
				}

				if (analysisGroupMovedFrom != null && analysisGroupToMoveTo != null)
				{
					if (analysisGroupMovedFrom != analysisGroupToMoveTo)
					{
						// moved between analysis groups
						if (e.Node != null && e.Node.Tag != null && e.Node.Tag is BlockadeViewerRecord)
						{
							var record = (BlockadeViewerRecord)e.Node.Tag;
							// A non-negative InsertPosition places the record one slot after the
							// computed position.
							if (e.InsertPosition >= 0)
							{
								position++;
							}
							// The record is removed from the source before being added to the
							// destination. Empty groups are then deleted, which may remove the
							// source group.
							_dataMovedBetweenGroups = true;
							RemoveDataFromAnalysisGroup(analysisGroupMovedFrom, record, false);
							AddDataToAnalysisGroup(analysisGroupToMoveTo, record, position);
							advTree1.SelectedNode = e.Node;
							ChangeAnalysisGroupTo(analysisGroupToMoveTo);
							DeleteEmptyAnalysisGroups();
							UpdateGraphs();
							record.EventRecord.DeModified = true;
							analysisGroupMovedFrom.ContainsModifiedData = true;
							analysisGroupToMoveTo.ContainsModifiedData = true;
						}
					}
					else
					{
						if (e.Node != null && e.Node.Tag != null && e.Node.Tag is BlockadeViewerRecord)
						{
							var record = (BlockadeViewerRecord)e.Node.Tag;
							int currentPosition = analysisGroupMovedFrom.Data.IndexOf(record);
							// Dropping a record back onto its own index changes nothing, so the
							// tree is just redrawn.
							if (currentPosition == position)
							{
								e.Cancel = true;
								RenderTree(true);
								return;
							}
							// correct the new position if we are moving down the list, because the items on the list are moved up 1                            
							if (currentPosition > position && e.InsertPosition >= 0)
							{
								position++;
							}
							if (((BlockadeViewerRecord)e.Node.Tag) is BlockadeViewerRecord)
							{
								// The bounds check against the destination's Count guards the
								// Insert. An out-of-range position leaves Data unchanged.
								if (position >= 0 && position < analysisGroupToMoveTo.Data.Count)
								{
									analysisGroupMovedFrom.Data.Remove(record);
									analysisGroupToMoveTo.Data.Insert(position, record);
									advTree1.SelectedNode = e.Node;
									ChangeAnalysisGroupTo(analysisGroupToMoveTo);
									UpdateGraphs();
									if (Settings.Default.CollectImprovementData)
									{
										UsageCounter.ReportUsage(Features.Moved_files_between_group.ToString());
									}
								}
							}
						}
					}
				}
				RenderTree(true);
			}
			catch (Exception ex)
			{
				HandleError("", ex, false);
			}
		}

		/// <summary>
		/// Returns null when the storage cannot be opened, when no group file matches, or on any
		/// exception. The search folder comes from the directory of FileProcessor.GroupItem.
		/// </summary>
		private AnalysisGroup LoadIDFS(string fileName)
		{
			try
			{
				string fileSpecification = Path.GetDirectoryName(SignalProcessor.FileProcessor.GroupItem) + Path.DirectorySeparatorChar;
				// The registration key is set before any storage object is created.
				SolFSStorage.SetRegistrationKey(SignalProcessor.FileProcessor.SolKey);
				using (SolFSStorage storage = new SolFSStorage
				{
					FileName = fileName,
					PageSize = 65536
				})
				{
					try
					{
						storage.Open(StorageOpenMode.smOpen);
					}
					catch (ESolFSError)
					{
						return null;
					}
					var instance = new StorageSearch();
					// The folder itself must be found before its files are searched. An *.igfx2
					// file is preferred over *.igfx.
					if (storage.FindFirstEx(fileSpecification, 2, ref instance, 1u))
					{
						if (storage.FindFirstEx(fileSpecification + "*.igfx2", 1, ref instance, 1u))
						{
							SolFSStream stream = new SolFSStream(storage, instance.FullName, false, true, false, true, true);
							// The search is closed before reading. The read happens inside the
							// return expression, so it finishes before the using block disposes
							// the storage.
							storage.FindClose(ref instance);
							return LoadIGFX2(stream, fileName);
						}
						else
						{
							if (storage.FindFirstEx(fileSpecification + "*.igfx", 1, ref instance, 1u))
							{
								SolFSStream stream = new SolFSStream(storage, instance.FullName, false, true, false, true, true);
								storage.FindClose(ref instance);
								return LoadIGFX(stream, fileName);
							}
						}
					}
					storage.FindClose(ref instance);
				}
			}
			catch (Exception)
			{
				// do nothing
			}
			return null;
		}

		/// <summary>
		/// Converts the older AnalysisGroup1_2 format. Each record takes the DataStyle at its own
		/// index, so DataStyle needs at least as many entries as Data.
		/// </summary>
		private AnalysisGroup LoadIGFX(SolFSStream stream, string fileName)
		{
			AnalysisGroup result = new AnalysisGroup() { Data = new List<BlockadeViewerRecord>() };
			AnalysisGroup1_2 group1 = Serializer.Deserialize<AnalysisGroup1_2>(stream);
			int index = 0;
			// Records point at the storage name with its extension changed, so "run.dat" gives
			// "run.idfs".
			string archive = Path.ChangeExtension(fileName, ".idfs");
			result.FileName = archive;
			result.OldGroup = archive;
			// index++ runs inside the deferred Select as the foreach pulls each item, so records
			// and styles pair up in order.
			foreach (var record in group1.Data.Select(detectedEventRecord => new BlockadeViewerRecord { EventRecord = detectedEventRecord, DataStyle = group1.DataStyle[index++], ArchiveFile = archive, OldArchiveFile = archive }))
			{
				result.Data.Add(record);
			}
			result.NodeExpanded = group1.NodeExpanded;
			result.Label = group1.Label;
			result.Name = group1.Name;
			result.SamplesExpanded = group1.SamplesExpanded;
			return result;
		}

		private AnalysisGroup LoadIGFX2(SolFSStream stream, string fileName)
		{
			try
			{
				AnalysisGroup group = Serializer.Deserialize<AnalysisGroup>(stream);
				// Archives written without a FileName get one from the storage name. Every record
				// is then repointed to that name, whatever it held before.
				string archiveFile = group.FileName;
				if (string.IsNullOrEmpty(archiveFile))
				{
					archiveFile = Path.ChangeExtension(fileName, ".idfs");
					group.FileName = group.OldGroup = archiveFile;
				}
				if (group != null)
				{
					if (group.Data != null)
					{
						foreach (var record in group.Data)
						{
							record.ArchiveFile = record.OldArchiveFile = archiveFile;
						}
					}
				}
				return group;
			}
			catch (Exception)
			{
				// do nothing
				return null;
			}
		}
		#endregion

		#region Expansion persistence
		/// <summary>
		/// Keeps the group's flags in step with the tree. Level 0 sets NodeExpanded, and at level 1
		/// the node's text picks samples or calibrations. List nodes with any other text are
		/// ignored.
		/// </summary>
		private void DataTreeAfterCollapse(object sender, AdvTreeNodeEventArgs e)
		{
			try
			{
				switch (e.Node.Level)
				{
					case 0:
						if (e.Node.Tag != null && e.Node.Tag is AnalysisGroup)
						{
							((AnalysisGroup)e.Node.Tag).NodeExpanded = e.Node.Expanded;
						}
						break;
					case 1:
						if (e.Node.Tag != null && e.Node.Tag is AnalysisGroup)
						{
							if (e.Node.Text == "Sample Files")
							{
								((AnalysisGroup)e.Node.Tag).SamplesExpanded = e.Node.Expanded;
							}
							else if (e.Node.Text == "Calibration Files")
							{
								((AnalysisGroup)e.Node.Tag).CalibrationExpanded = e.Node.Expanded;
							}
						}
						break;
				}
			}
			catch (Exception ex)
			{
				HandleError("", ex, false);
			}
		}


		/// <summary>
		/// Mirrors the collapse handler, recording the expanded state after an expand.
		/// </summary>
		private void DataTreeAfterExpand(object sender, AdvTreeNodeEventArgs e)
		{
			try
			{
				switch (e.Node.Level)
				{
					case 0:
						if (e.Node.Tag != null && e.Node.Tag is AnalysisGroup)
						{
							((AnalysisGroup)e.Node.Tag).NodeExpanded = e.Node.Expanded;
						}
						break;
					case 1:
						if (e.Node.Tag != null && e.Node.Tag is AnalysisGroup)
						{
							if (e.Node.Text == "Sample Files")
							{
								((AnalysisGroup)e.Node.Tag).SamplesExpanded = e.Node.Expanded;
							}
							else if (e.Node.Text == "Calibration Files")
							{
								((AnalysisGroup)e.Node.Tag).CalibrationExpanded = e.Node.Expanded;
							}
						}
						break;
				}
			}
			catch (Exception ex)
			{
				HandleError("", ex, false);
			}
		}
		#endregion
		#endregion


	}
}
