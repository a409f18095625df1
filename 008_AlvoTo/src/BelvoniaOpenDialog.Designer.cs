namespace AlvoTo
{
    partial class BelvoniaOpenDialog
    {
        private System.ComponentModel.IContainer components = null;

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
            this.folderPicture = new System.Windows.Forms.PictureBox();
            this.directoryLabel = new DevComponents.DotNetBar.LabelX();
            this.changeDirectoryButton = new DevComponents.DotNetBar.ButtonX();
            this.sortLabel = new DevComponents.DotNetBar.LabelX();
            this.sortNameButton = new DevComponents.DotNetBar.ButtonX();
            this.sortDateButton = new DevComponents.DotNetBar.ButtonX();
            this.sortSizeButton = new DevComponents.DotNetBar.ButtonX();
            this.fileTree = new DevComponents.AdvTree.AdvTree();
            this.nodeConnector1 = new DevComponents.AdvTree.NodeConnector();
            this.elementStyle1 = new DevComponents.DotNetBar.ElementStyle();
            this.filterLabel = new DevComponents.DotNetBar.LabelX();
            this.cancelButton = new DevComponents.DotNetBar.ButtonX();
            this.openButton = new DevComponents.DotNetBar.ButtonX();
            ((System.ComponentModel.ISupportInitialize)(this.folderPicture)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.fileTree)).BeginInit();
            this.SuspendLayout();
            // 
            // folderPicture
            // 
            this.folderPicture.Location = new System.Drawing.Point(12, 12);
            this.folderPicture.Name = "folderPicture";
            this.folderPicture.Size = new System.Drawing.Size(32, 32);
            this.folderPicture.TabIndex = 0;
            this.folderPicture.TabStop = false;
            // 
            // directoryLabel
            // 
            this.directoryLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.directoryLabel.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.directoryLabel.Location = new System.Drawing.Point(50, 12);
            this.directoryLabel.Name = "directoryLabel";
            this.directoryLabel.Size = new System.Drawing.Size(392, 32);
            this.directoryLabel.TabIndex = 1;
            // 
            // changeDirectoryButton
            // 
            this.changeDirectoryButton.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.changeDirectoryButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.changeDirectoryButton.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.changeDirectoryButton.Location = new System.Drawing.Point(448, 15);
            this.changeDirectoryButton.Name = "changeDirectoryButton";
            this.changeDirectoryButton.Size = new System.Drawing.Size(100, 26);
            this.changeDirectoryButton.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.changeDirectoryButton.TabIndex = 2;
            this.changeDirectoryButton.Text = "Change...";
            this.changeDirectoryButton.Click += new System.EventHandler(this.changeDirectoryButton_Click);
            // 
            // sortLabel
            // 
            this.sortLabel.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.sortLabel.Location = new System.Drawing.Point(12, 52);
            this.sortLabel.Name = "sortLabel";
            this.sortLabel.Size = new System.Drawing.Size(50, 23);
            this.sortLabel.TabIndex = 3;
            this.sortLabel.Text = "Sort by";
            // 
            // sortNameButton
            // 
            this.sortNameButton.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.sortNameButton.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.sortNameButton.Location = new System.Drawing.Point(68, 52);
            this.sortNameButton.Name = "sortNameButton";
            this.sortNameButton.Size = new System.Drawing.Size(70, 23);
            this.sortNameButton.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.sortNameButton.TabIndex = 4;
            this.sortNameButton.Text = "Name";
            this.sortNameButton.Click += new System.EventHandler(this.sortNameButton_Click);
            // 
            // sortDateButton
            // 
            this.sortDateButton.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.sortDateButton.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.sortDateButton.Location = new System.Drawing.Point(144, 52);
            this.sortDateButton.Name = "sortDateButton";
            this.sortDateButton.Size = new System.Drawing.Size(70, 23);
            this.sortDateButton.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.sortDateButton.TabIndex = 5;
            this.sortDateButton.Text = "Date";
            this.sortDateButton.Click += new System.EventHandler(this.sortDateButton_Click);
            // 
            // sortSizeButton
            // 
            this.sortSizeButton.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.sortSizeButton.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.sortSizeButton.Location = new System.Drawing.Point(220, 52);
            this.sortSizeButton.Name = "sortSizeButton";
            this.sortSizeButton.Size = new System.Drawing.Size(70, 23);
            this.sortSizeButton.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.sortSizeButton.TabIndex = 6;
            this.sortSizeButton.Text = "Size";
            this.sortSizeButton.Click += new System.EventHandler(this.sortSizeButton_Click);
            // 
            // fileTree
            // 
            this.fileTree.AccessibleRole = System.Windows.Forms.AccessibleRole.Outline;
            this.fileTree.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.fileTree.BackColor = System.Drawing.SystemColors.Window;
            this.fileTree.BackgroundStyle.Class = "TreeBorderKey";
            this.fileTree.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.fileTree.LicenseKey = "YOUR-ADVTREE-LICENSE-KEY";
            this.fileTree.Location = new System.Drawing.Point(12, 81);
            this.fileTree.Name = "fileTree";
            this.fileTree.NodesConnector = this.nodeConnector1;
            this.fileTree.NodeStyle = this.elementStyle1;
            this.fileTree.PathSeparator = ";";
            this.fileTree.Size = new System.Drawing.Size(536, 300);
            this.fileTree.Styles.Add(this.elementStyle1);
            this.fileTree.TabIndex = 7;
            this.fileTree.BeforeExpand += new DevComponents.AdvTree.AdvTreeNodeCancelEventHandler(this.fileTree_BeforeExpand);
            this.fileTree.AfterExpand += new DevComponents.AdvTree.AdvTreeNodeEventHandler(this.fileTree_AfterExpand);
            this.fileTree.AfterCollapse += new DevComponents.AdvTree.AdvTreeNodeEventHandler(this.fileTree_AfterCollapse);
            this.fileTree.AfterNodeSelect += new DevComponents.AdvTree.AdvTreeNodeEventHandler(this.fileTree_AfterNodeSelect);
            this.fileTree.DoubleClick += new System.EventHandler(this.fileTree_DoubleClick);
            // 
            // nodeConnector1
            // 
            this.nodeConnector1.LineColor = System.Drawing.SystemColors.ControlText;
            // 
            // elementStyle1
            // 
            this.elementStyle1.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.elementStyle1.Name = "elementStyle1";
            this.elementStyle1.TextColor = System.Drawing.SystemColors.ControlText;
            // 
            // filterLabel
            // 
            this.filterLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.filterLabel.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.filterLabel.Location = new System.Drawing.Point(12, 393);
            this.filterLabel.Name = "filterLabel";
            this.filterLabel.Size = new System.Drawing.Size(374, 23);
            this.filterLabel.TabIndex = 8;
            this.filterLabel.Text = "Datasets (*.idfs, *.idf2, *.idax, *.ibfx, *.ibfx2, *.igfx, *.igfx2)";
            // 
            // cancelButton
            // 
            this.cancelButton.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cancelButton.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Image = global::AlvoTo.Properties.Resources.cancel_261;
            this.cancelButton.Location = new System.Drawing.Point(392, 387);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 35);
            this.cancelButton.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.cancelButton.TabIndex = 10;
            this.cancelButton.Text = "Cancel";
            // 
            // openButton
            // 
            this.openButton.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.openButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.openButton.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.openButton.Enabled = false;
            this.openButton.Image = global::AlvoTo.Properties.Resources.ok_26;
            this.openButton.Location = new System.Drawing.Point(473, 387);
            this.openButton.Name = "openButton";
            this.openButton.Size = new System.Drawing.Size(75, 35);
            this.openButton.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.openButton.TabIndex = 9;
            this.openButton.Text = "Open";
            this.openButton.Click += new System.EventHandler(this.openButton_Click);
            // 
            // BelvoniaOpenDialog
            // 
            this.AcceptButton = this.openButton;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(560, 430);
            this.Controls.Add(this.folderPicture);
            this.Controls.Add(this.directoryLabel);
            this.Controls.Add(this.changeDirectoryButton);
            this.Controls.Add(this.sortLabel);
            this.Controls.Add(this.sortNameButton);
            this.Controls.Add(this.sortDateButton);
            this.Controls.Add(this.sortSizeButton);
            this.Controls.Add(this.fileTree);
            this.Controls.Add(this.filterLabel);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.openButton);
            this.DoubleBuffered = true;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(420, 300);
            this.Name = "BelvoniaOpenDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Open";
            ((System.ComponentModel.ISupportInitialize)(this.folderPicture)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.fileTree)).EndInit();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.PictureBox folderPicture;
        private DevComponents.DotNetBar.LabelX directoryLabel;
        private DevComponents.DotNetBar.ButtonX changeDirectoryButton;
        private DevComponents.DotNetBar.LabelX sortLabel;
        private DevComponents.DotNetBar.ButtonX sortNameButton;
        private DevComponents.DotNetBar.ButtonX sortDateButton;
        private DevComponents.DotNetBar.ButtonX sortSizeButton;
        private DevComponents.AdvTree.AdvTree fileTree;
        private DevComponents.AdvTree.NodeConnector nodeConnector1;
        private DevComponents.DotNetBar.ElementStyle elementStyle1;
        private DevComponents.DotNetBar.LabelX filterLabel;
        private DevComponents.DotNetBar.ButtonX cancelButton;
        private DevComponents.DotNetBar.ButtonX openButton;
    }
}
