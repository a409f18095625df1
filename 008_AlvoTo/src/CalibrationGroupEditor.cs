/*
 * Lets the user build the calibration sets of an analysis group by dragging records from the
 * right-hand tree of the group's data onto the left-hand tree of sets. Each set holds two Guid
 * lists, sample ids and calibration ids, and the left tree is never edited in place: an add,
 * delete or drop changes those lists and then RenderGroupsTree rebuilds the tree from them. Edits
 * land directly on the group's own list, and OK only flags the group as modified and closes the
 * dialog.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DevComponents.AdvTree;
using DevComponents.DotNetBar;
using SyvoVik;

namespace AlvoTo
{
    public partial class CalibrationGroupEditor : OfficeForm
    {
        /// <summary>
        /// Label of the samples branch; deleteButton_Click compares node text against it to tell
        /// the two level-one branches apart, so renaming it in one place but not the other changes
        /// what Delete clears.
        /// </summary>
        private const string SamplesText = "Samples";
        private readonly AnalysisGroup _analysisGroup;
        private readonly List<CalibrationSet> _calibrationSets;
        private BlockadeViewerRecord _dragGroup;

        public CalibrationGroupEditor(AnalysisGroup group)
        {
            InitializeComponent();
            // A null list is replaced before it is stored below, so the editor and the group share
            // one list object and no copy-back is needed when the dialog closes.
            if (group.CalibrationSets == null)
            {
                group.CalibrationSets = new List<CalibrationSet>();
            }

            _calibrationSets = group.CalibrationSets;
            _analysisGroup = group;
            RenderGroupsTree();
            RenderSamplesTree();
        }

        private void addGroupButton_Click(object sender, EventArgs e)
        {
            _calibrationSets.Add(new CalibrationSet { Id = Guid.NewGuid() });
            RenderGroupsTree();
        }

        /// <summary>
        /// The node level decides what goes: level 0 a whole set, level 1 one of its two id lists,
        /// level 2 a single id; with nothing selected nothing happens. Every group-tree node
        /// carries its set in Tag, so there is no need to walk up to a parent.
        /// </summary>
        private void deleteButton_Click(object sender, EventArgs e)
        {
            if (mainTree.SelectedNode == null)
            {
                return;
            }

            switch (mainTree.SelectedNode.Level)
            {
                case 0:
                    {
                        var cs = (CalibrationSet)mainTree.SelectedNode.Tag;
                        _calibrationSets.Remove(cs);
                    }
                    break;
                case 1:
                    {
                        var cs = (CalibrationSet)mainTree.SelectedNode.Tag;
                        // Any level-one node whose text is not the samples label is treated as the
                        // calibration branch.
                        if (mainTree.SelectedNode.Text.Equals(SamplesText))
                        {
                            if (cs.SampleIds != null)
                            {
                                cs.SampleIds.Clear();
                            }

                            if (cs.SampleFiles != null)
                            {
                                cs.SampleFiles.Clear();
                            }
                        }
                        else
                        {
                            if (cs.CalibrationIds != null)
                            {
                                cs.CalibrationIds.Clear();
                            }

                            if (cs.CalibrationFiles != null)
                            {
                                cs.CalibrationFiles.Clear();
                            }
                        }
                    }
                    break;
                case 2:
                    {
                        string id = mainTree.SelectedNode.Text;
                        var cs = (CalibrationSet)mainTree.SelectedNode.Tag;
                        bool removedFile = false;
                        if (cs.CalibrationIds != null)
                        {
                            // Runs backwards so RemoveAt does not shift items not yet visited;
                            // every copy of a duplicated id is removed, and any match also clears
                            // the whole calibration file list.
                            for (int i = cs.CalibrationIds.Count - 1; i >= 0; i--)
                            {
                                if (cs.CalibrationIds[i].ToString().Equals(id))
                                {
                                    removedFile = true;
                                    cs.CalibrationIds.RemoveAt(i);
                                    if (cs.CalibrationFiles != null)
                                    {
                                        cs.CalibrationFiles.Clear();
                                    }
                                }
                            }
                        }

                        // Sample ids are searched only when no calibration id matched, so a Guid
                        // present in both lists needs two presses to leave the set: the first
                        // removes the calibration entry, the second the sample entry.
                        if (!removedFile && cs.SampleIds != null)
                        {
                            for (int i = cs.SampleIds.Count - 1; i >= 0; i--)
                            {
                                if (cs.SampleIds[i].ToString().Equals(id))
                                {
                                    removedFile = true;
                                    cs.SampleIds.RemoveAt(i);
                                    if (cs.SampleFiles != null)
                                    {
                                        cs.SampleFiles.Clear();
                                    }
                                }
                            }
                        }
                    }
                    break;
            }

            RenderGroupsTree();
        }

        /// <summary>
        /// Acts only on records dragged from the samples tree; the target node's Tag, set to its
        /// set at every level, names the set to add to.
        /// </summary>
        private void mainTree_AfterNodeDrop(object sender, TreeDragDropEventArgs e)
        {
            if (e.Node.Tag is BlockadeViewerRecord && e.NewParentNode != null)
            {
                var bvr = (BlockadeViewerRecord)e.Node.Tag;
                var calibrationSet = (CalibrationSet)e.NewParentNode.Tag;
                // The list is chosen by the record's type, not by the branch it was dropped on: a
                // sample record dropped on "Calibration Files" still goes into SampleIds. Ids are
                // appended with no duplicate check.
                if (bvr.EventRecord.DeSampleRecord.SrType == SaveRecordType.Sample)
                {
                    if (calibrationSet.SampleIds == null)
                    {
                        calibrationSet.SampleIds = new List<Guid>();
                    }

                    calibrationSet.SampleIds.Add(bvr.EventRecord.DeID);
                }
                else
                {
                    if (calibrationSet.CalibrationIds == null)
                    {
                        calibrationSet.CalibrationIds = new List<Guid>();
                    }

                    calibrationSet.CalibrationIds.Add(bvr.EventRecord.DeID);
                }
            }

            // Both trees are rebuilt from the data even when the drop was ignored above, whatever
            // nodes the drop itself moved.
            RenderGroupsTree();
            RenderSamplesTree();
        }

        /// <summary>
        /// Setting DialogResult closes the modal form; nothing else needs writing because edits
        /// already went into the group's list.
        /// </summary>
        private void okButton_Click(object sender, EventArgs e)
        {
            _analysisGroup.ContainsModifiedData = true;
            DialogResult = DialogResult.OK;
        }

        private void RenderGroupsTree()
        {
            mainTree.Nodes.Clear();
            int i = 0;
            foreach (CalibrationSet cs in _calibrationSets)
            {
                // Groups are labelled by position, not by their Guid, so deleting Group-0 of three
                // renumbers the remaining two to Group-0 and Group-1.
                Node groupNode = new Node("Group-" + i++) { Tag = cs, Expanded = true };
                Node samplesNode = new Node(SamplesText) { Tag = cs, Expanded = true };
                if (cs.SampleIds != null)
                {
                    foreach (Guid s in cs.SampleIds)
                    {
                        Node sampleNode = new Node(s.ToString()) { Tag = cs };
                        samplesNode.Nodes.Add(sampleNode);
                    }
                }

                Node calibrationNode = new Node("Calibration Files") { Tag = cs, Expanded = true };
                if (cs.CalibrationIds != null)
                {
                    foreach (Guid s in cs.CalibrationIds)
                    {
                        Node calibrationFile = new Node(s.ToString()) { Tag = cs };
                        calibrationNode.Nodes.Add(calibrationFile);
                    }
                }

                groupNode.Nodes.Add(samplesNode);
                groupNode.Nodes.Add(calibrationNode);
                mainTree.Nodes.Add(groupNode);
            }

            mainTree.Refresh();
        }

        /// <summary>
        /// Records of type Sample go under the first branch and all other types under the second;
        /// each node shows the sample name with the record id in an extra cell, and its Tag holds
        /// the record for dragging.
        /// </summary>
        private void RenderSamplesTree()
        {
            samplesTree.Nodes.Clear();
            Node samplesNode = new Node(SamplesText) { Expanded = true };
            Node calibrationNode = new Node("Calibration Files") { Expanded = true };
            foreach (var r in _analysisGroup.Data)
            {
                if (r.EventRecord.DeSampleRecord.SrType == SaveRecordType.Sample)
                {
                    Node sampleNode = new Node(r.EventRecord.DeSampleName) { Tag = r };
                    Cell cell = new Cell { Text = r.EventRecord.DeID.ToString() };
                    sampleNode.Cells.Add(cell);
                    samplesNode.Nodes.Add(sampleNode);
                }
                else
                {
                    Node sampleNode = new Node(r.EventRecord.DeSampleName) { Tag = r };
                    Cell cell = new Cell { Text = r.EventRecord.DeID.ToString() };
                    sampleNode.Cells.Add(cell);
                    calibrationNode.Nodes.Add(sampleNode);
                }
            }

            samplesTree.Nodes.Add(samplesNode);
            samplesTree.Nodes.Add(calibrationNode);
        }

        private void samplesTree_NodeDragStart(object sender, EventArgs e)
        {
            _dragGroup = (BlockadeViewerRecord)samplesTree.SelectedNode.Tag;
        }
    }
}
