using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevComponents.AdvTree;
using DevComponents.DotNetBar;
using ExoidLogger;
using SyvoVik.aData.Dialogs;
using AlvoTo.Properties;

namespace AlvoTo
{
    /// <summary>
    /// The program's open dialog. It lists the folders and files of the data directory (kept in
    /// Settings.DataDirectory) as a tree, showing only the files of the current filter, sortable by
    /// name, date or size. Either a single file or a whole folder can be opened.
    /// </summary>
    public partial class BelvoniaOpenDialog : OfficeForm
    {
        /// <summary>
        /// Raised when the data directory is changed from this dialog. The owner keeps the new
        /// directory and calls RefreshDialog.
        /// </summary>
        public delegate void SyvoVikDirectoryChange(string dataDirectory);

        public event SyvoVikDirectoryChange OnSyvoVikChange;

        /// <summary>
        /// Raw recordings and the CSV traces that the raw-file buttons convert.
        /// </summary>
        private static readonly string[] RawDataExtensions = { ".irbd", ".csv" };

        /// <summary>
        /// The processed datasets MainForm.LoadFile opens: archives, group files and the older
        /// blockade files it converts.
        /// </summary>
        private static readonly string[] NPSExtensions = { ".idfs", ".idf2", ".idax", ".ibfx", ".ibfx2", ".igfx", ".igfx2" };

        private static readonly Image[,] FolderImages =
        {
            { Resources.folder_32, Resources.folder_16 },
            { Resources.folder_open_32, Resources.folder_open_16 }
        };

        private readonly Logger _logger;
        private string[] _extensions = NPSExtensions;
        private string _dataDirectory;
        private CurrentSort _sort = CurrentSort.Name;

        public BelvoniaOpenDialog(Logger logger)
        {
            InitializeComponent();
            _logger = logger;
            folderPicture.Image = FolderImage(FolderType.Closed, IconSize.Large);
            SelectedFiles = new List<string>();
        }

        /// <summary>
        /// True when a folder, not a file, was opened. SelectedFiles then holds the folder's files
        /// that pass the filter.
        /// </summary>
        public bool DirectorySelected { get; private set; }

        /// <summary>
        /// The files opened: the one file chosen, or the filtered files of the chosen folder.
        /// </summary>
        public List<string> SelectedFiles { get; private set; }

        /// <summary>
        /// The full path of the file or folder chosen; null when nothing was chosen.
        /// </summary>
        public string SelectedItem { get; private set; }

        /// <summary>
        /// Shows raw data files. The listing is rebuilt when the dialog is shown, or at once with
        /// refresh.
        /// </summary>
        public void SetFilterToRawDataFiles(bool refresh)
        {
            SetFilter(RawDataExtensions, "Raw data files", refresh);
        }

        /// <summary>
        /// Shows the processed datasets of the NPS unit.
        /// </summary>
        public void SetFilterToNPSFiles(bool refresh)
        {
            SetFilter(NPSExtensions, "Datasets", refresh);
        }

        /// <summary>
        /// Lists the data directory again: its folders (their contents are read when they are
        /// expanded) and the files that pass the filter, in the current order.
        /// </summary>
        public void RefreshDialog()
        {
            fileTree.Nodes.Clear();
            directoryLabel.Text = _dataDirectory;
            if (string.IsNullOrEmpty(_dataDirectory) || !Directory.Exists(_dataDirectory))
            {
                return;
            }

            fileTree.Nodes.AddRange(ListDirectory(new DirectoryInfo(_dataDirectory)));
            SortNodes(fileTree.Nodes);
        }

        private void SetFilter(string[] extensions, string name, bool refresh)
        {
            _extensions = extensions;
            filterLabel.Text = name + " (" + string.Join(", ", extensions.Select(e => "*" + e)) + ")";
            if (refresh)
            {
                RefreshDialog();
            }
        }

        private static Image FolderImage(FolderType type, IconSize size)
        {
            return FolderImages[(int)type, (int)size];
        }

        /// <summary>
        /// One node per sub-folder and per file passing the filter. Folders carry a date cell,
        /// files a date and a size cell, for the sort comparers.
        /// </summary>
        private Node[] ListDirectory(DirectoryInfo directory)
        {
            var nodes = new List<Node>();
            try
            {
                foreach (var folder in directory.GetDirectories())
                {
                    var node = new Node(folder.Name) { Tag = folder, Image = FolderImage(FolderType.Closed, IconSize.Small) };
                    node.Cells.Add(DateCell(folder.LastWriteTime));
                    // A placeholder child makes the folder expandable before it is read.
                    node.Nodes.Add(new Node());
                    nodes.Add(node);
                }

                foreach (var file in directory.GetFiles().Where(Passes))
                {
                    var node = new Node(file.Name) { Tag = file };
                    node.Cells.Add(DateCell(file.LastWriteTime));
                    node.Cells.Add(new Cell { Name = "sizeCell", Tag = file.Length, Text = SizeText(file.Length) });
                    nodes.Add(node);
                }
            }
            catch (Exception ex)
            {
                // An unreadable folder shows as empty.
                _logger?.LogError("Could not list " + directory.FullName, ex, "BelvoniaOpenDialog");
            }
            return nodes.ToArray();
        }

        private bool Passes(FileInfo file)
        {
            return _extensions.Contains(file.Extension.ToLowerInvariant());
        }

        private static Cell DateCell(DateTime date)
        {
            return new Cell { Name = "dateCell", Tag = date, Text = date.ToString("g") };
        }

        private static string SizeText(long bytes)
        {
            if (bytes < 1024)
            {
                return bytes + " B";
            }
            return bytes < 1024 * 1024 ? (bytes / 1024.0).ToString("0.0") + " KB" : (bytes / (1024.0 * 1024.0)).ToString("0.0") + " MB";
        }

        private IComparer Comparer()
        {
            switch (_sort)
            {
                case CurrentSort.Date:
                    return new NodeDateComparer();
                case CurrentSort.DateReverse:
                    return new NodeDateComparerReverse();
                case CurrentSort.Size:
                    return new NodeSizeComparer();
                case CurrentSort.SizeReverse:
                    return new NodeSizeComparerReverse();
                default:
                    // By name, folders before files.
                    var reverse = _sort == CurrentSort.NameReverse ? -1 : 1;
                    return Comparer<Node>.Create((x, y) => (x.Tag is DirectoryInfo) == (y.Tag is DirectoryInfo)
                        ? reverse * string.Compare(x.Text, y.Text, StringComparison.CurrentCultureIgnoreCase)
                        : (x.Tag is DirectoryInfo ? -1 : 1));
            }
        }

        /// <summary>
        /// Orders the nodes and the children of read folders. The order is stable, so nodes the
        /// comparer finds equal keep their places.
        /// </summary>
        private void SortNodes(NodeCollection nodes)
        {
            var comparer = Comparer();
            var sorted = nodes.Cast<Node>().OrderBy(n => n, Comparer<Node>.Create(comparer.Compare)).ToArray();
            nodes.Clear();
            nodes.AddRange(sorted);
            foreach (var node in sorted.Where(n => n.Nodes.Count > 0 && n.Nodes[0].Tag != null))
            {
                SortNodes(node.Nodes);
            }
        }

        /// <summary>
        /// A second click on the current key reverses the order.
        /// </summary>
        private void Sort(CurrentSort key, CurrentSort reverse)
        {
            _sort = _sort == key ? reverse : key;
            var selected = fileTree.SelectedNode;
            SortNodes(fileTree.Nodes);
            fileTree.SelectedNode = selected;
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            if (!Visible)
            {
                return;
            }
            // Every opening starts from the saved data directory, with nothing chosen.
            _dataDirectory = Settings.Default.DataDirectory;
            DirectorySelected = false;
            SelectedItem = null;
            SelectedFiles = new List<string>();
            RefreshDialog();
            openButton.Enabled = false;
        }

        private void fileTree_BeforeExpand(object sender, AdvTreeNodeCancelEventArgs e)
        {
            var node = e.Node;
            if (node.Nodes.Count == 1 && node.Nodes[0].Tag == null && node.Tag is DirectoryInfo folder)
            {
                node.Nodes.Clear();
                node.Nodes.AddRange(ListDirectory(folder));
                SortNodes(node.Nodes);
            }
        }

        private void fileTree_AfterExpand(object sender, AdvTreeNodeEventArgs e)
        {
            e.Node.Image = FolderImage(FolderType.Open, IconSize.Small);
        }

        private void fileTree_AfterCollapse(object sender, AdvTreeNodeEventArgs e)
        {
            e.Node.Image = FolderImage(FolderType.Closed, IconSize.Small);
        }

        private void fileTree_AfterNodeSelect(object sender, AdvTreeNodeEventArgs e)
        {
            openButton.Enabled = e.Node?.Tag is FileSystemInfo;
        }

        private void fileTree_DoubleClick(object sender, EventArgs e)
        {
            if (fileTree.SelectedNode?.Tag is FileInfo)
            {
                openButton.PerformClick();
            }
        }

        private void openButton_Click(object sender, EventArgs e)
        {
            var item = fileTree.SelectedNode?.Tag as FileSystemInfo;
            if (item == null)
            {
                return;
            }

            SelectedItem = item.FullName;
            DirectorySelected = item is DirectoryInfo;
            SelectedFiles = DirectorySelected
                ? ((DirectoryInfo)item).GetFiles().Where(Passes).Select(f => f.FullName).OrderBy(f => f).ToList()
                : new List<string> { item.FullName };
            DialogResult = DialogResult.OK;
        }

        private void sortNameButton_Click(object sender, EventArgs e)
        {
            Sort(CurrentSort.Name, CurrentSort.NameReverse);
        }

        private void sortDateButton_Click(object sender, EventArgs e)
        {
            Sort(CurrentSort.Date, CurrentSort.DateReverse);
        }

        private void sortSizeButton_Click(object sender, EventArgs e)
        {
            Sort(CurrentSort.Size, CurrentSort.SizeReverse);
        }

        private void changeDirectoryButton_Click(object sender, EventArgs e)
        {
            using (var dialog = new FolderBrowserDialog { SelectedPath = _dataDirectory, Description = "Choose the data directory" })
            {
                if (dialog.ShowDialog(this) != DialogResult.OK || dialog.SelectedPath == _dataDirectory)
                {
                    return;
                }
                _dataDirectory = dialog.SelectedPath;
                _logger?.Log("Data directory changed to " + _dataDirectory, "BelvoniaOpenDialog");
            }

            if (OnSyvoVikChange != null)
            {
                OnSyvoVikChange(_dataDirectory);
            }
            else
            {
                RefreshDialog();
            }
        }
    }
}
