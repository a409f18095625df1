// Stand-in for IDFSExplorer.exe, the product's separate archive explorer program, which the main
// window's "Archive Explorer" starts: a plain window that opens an archive the user picks, through
// the archive storage the program uses (SolFS), and lists its folders and files.
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Archive;
using SolFS;

namespace IDFSExplorer
{
    internal static class Program
    {
        [STAThread]
        private static void Main()
        {
            Application.EnableVisualStyles();
            Application.Run(new ExplorerForm());
        }
    }

    internal sealed class ExplorerForm : Form
    {
        private readonly TreeView _tree = new TreeView { Dock = DockStyle.Fill };

        public ExplorerForm()
        {
            Text = "Archive Explorer";
            ClientSize = new Size(480, 560);
            var openButton = new Button { Text = "Open Archive...", Dock = DockStyle.Top };
            openButton.Click += (sender, e) => OpenArchive();
            Controls.Add(_tree);
            Controls.Add(openButton);
        }

        private void OpenArchive()
        {
            using (var dialog = new OpenFileDialog { Filter = "Archives (*.idfs, *.idf2)|*.idfs;*.idf2|All files|*.*" })
            {
                if (dialog.ShowDialog(this) != DialogResult.OK)
                    return;
                try
                {
                    SolFSStorage.SetRegistrationKey(IDFS.SolKey);
                    using (var storage = new SolFSStorage { FileName = dialog.FileName, PageSize = 65536 })
                    {
                        storage.Open(StorageOpenMode.somOpenExisting);
                        _tree.Nodes.Clear();
                        var archive = _tree.Nodes.Add(Path.GetFileName(dialog.FileName));
                        AddEntries(storage, "", archive.Nodes);
                        archive.ExpandAll();
                    }
                    Text = "Archive Explorer - " + dialog.FileName;
                }
                catch (Exception error)
                {
                    MessageBox.Show(this, error.Message, "Archive Explorer", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>The folders of a folder of the archive, each with what it holds, then its files.</summary>
        private static void AddEntries(SolFSStorage storage, string folder, TreeNodeCollection nodes)
        {
            var search = new StorageSearch();
            for (var found = storage.FindFirstEx(Path.Combine(folder, "*"), StorageSearchKind.FoldersOnly, ref search, 1); found; found = storage.FindNext(ref search))
                AddEntries(storage, search.FullName, nodes.Add(search.FileName).Nodes);
            for (var found = storage.FindFirstEx(Path.Combine(folder, "*"), StorageSearchKind.FilesOnly, ref search, 1); found; found = storage.FindNext(ref search))
                nodes.Add(search.FileName);
            storage.FindClose(ref search);
        }
    }
}
