namespace AlvoTo
{
    partial class CalibrationGroupEditor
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
            this.bar1 = new DevComponents.DotNetBar.Bar();
            this.okButton = new DevComponents.DotNetBar.ButtonItem();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.mainTree = new DevComponents.AdvTree.AdvTree();
            this.node1 = new DevComponents.AdvTree.Node();
            this.nodeConnector1 = new DevComponents.AdvTree.NodeConnector();
            this.elementStyle1 = new DevComponents.DotNetBar.ElementStyle();
            this.samplesTree = new DevComponents.AdvTree.AdvTree();
            this.node2 = new DevComponents.AdvTree.Node();
            this.nodeConnector2 = new DevComponents.AdvTree.NodeConnector();
            this.elementStyle2 = new DevComponents.DotNetBar.ElementStyle();
            this.addGroupButton = new DevComponents.DotNetBar.ButtonItem();
            this.deleteButton = new DevComponents.DotNetBar.ButtonItem();
            ((System.ComponentModel.ISupportInitialize)(this.bar1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.mainTree)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.samplesTree)).BeginInit();
            this.SuspendLayout();
            // 
            // bar1
            // 
            this.bar1.AntiAlias = true;
            this.bar1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.bar1.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.bar1.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.addGroupButton,
            this.deleteButton,
            this.okButton});
            this.bar1.Location = new System.Drawing.Point(0, 447);
            this.bar1.Name = "bar1";
            this.bar1.Size = new System.Drawing.Size(593, 35);
            this.bar1.Stretch = true;
            this.bar1.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.bar1.TabIndex = 0;
            this.bar1.TabStop = false;
            this.bar1.Text = "bar1";
            // 
            // okButton
            // 
            this.okButton.ItemAlignment = DevComponents.DotNetBar.eItemAlignment.Far;
            this.okButton.Name = "okButton";
            this.okButton.Text = "OK";
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.mainTree);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.samplesTree);
            this.splitContainer1.Size = new System.Drawing.Size(593, 447);
            this.splitContainer1.SplitterDistance = 304;
            this.splitContainer1.TabIndex = 1;
            // 
            // mainTree
            // 
            this.mainTree.AccessibleRole = System.Windows.Forms.AccessibleRole.Outline;
            this.mainTree.AllowDrop = true;
            this.mainTree.BackColor = System.Drawing.SystemColors.Window;
            this.mainTree.BackgroundStyle.Class = "TreeBorderKey";
            this.mainTree.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.mainTree.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mainTree.LicenseKey = "YOUR-ADVTREE-LICENSE-KEY";
            this.mainTree.Location = new System.Drawing.Point(0, 0);
            this.mainTree.Name = "mainTree";
            this.mainTree.Nodes.AddRange(new DevComponents.AdvTree.Node[] {
            this.node1});
            this.mainTree.NodesConnector = this.nodeConnector1;
            this.mainTree.NodeStyle = this.elementStyle1;
            this.mainTree.PathSeparator = ";";
            this.mainTree.Size = new System.Drawing.Size(304, 447);
            this.mainTree.Styles.Add(this.elementStyle1);
            this.mainTree.TabIndex = 0;
            this.mainTree.Text = "advTree1";
            this.mainTree.AfterNodeDrop += new DevComponents.AdvTree.TreeDragDropEventHandler(this.mainTree_AfterNodeDrop);
            // 
            // node1
            // 
            this.node1.Expanded = true;
            this.node1.Name = "node1";
            this.node1.Text = "node1";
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
            // samplesTree
            // 
            this.samplesTree.AccessibleRole = System.Windows.Forms.AccessibleRole.Outline;
            this.samplesTree.AllowDrop = true;
            this.samplesTree.BackColor = System.Drawing.SystemColors.Window;
            this.samplesTree.BackgroundStyle.Class = "TreeBorderKey";
            this.samplesTree.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.samplesTree.Dock = System.Windows.Forms.DockStyle.Fill;
            this.samplesTree.LicenseKey = "YOUR-ADVTREE-LICENSE-KEY";
            this.samplesTree.Location = new System.Drawing.Point(0, 0);
            this.samplesTree.Name = "samplesTree";
            this.samplesTree.Nodes.AddRange(new DevComponents.AdvTree.Node[] {
            this.node2});
            this.samplesTree.NodesConnector = this.nodeConnector2;
            this.samplesTree.NodeStyle = this.elementStyle2;
            this.samplesTree.PathSeparator = ";";
            this.samplesTree.Size = new System.Drawing.Size(285, 447);
            this.samplesTree.Styles.Add(this.elementStyle2);
            this.samplesTree.TabIndex = 0;
            this.samplesTree.Text = "advTree1";
            this.samplesTree.NodeDragStart += new System.EventHandler(this.samplesTree_NodeDragStart);
            // 
            // node2
            // 
            this.node2.Expanded = true;
            this.node2.Name = "node2";
            this.node2.Text = "node2";
            // 
            // nodeConnector2
            // 
            this.nodeConnector2.LineColor = System.Drawing.SystemColors.ControlText;
            // 
            // elementStyle2
            // 
            this.elementStyle2.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.elementStyle2.Name = "elementStyle2";
            this.elementStyle2.TextColor = System.Drawing.SystemColors.ControlText;
            // 
            // addGroupButton
            // 
            this.addGroupButton.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.addGroupButton.Image = global::AlvoTo.Properties.Resources.add_file_26;
            this.addGroupButton.Name = "addGroupButton";
            this.addGroupButton.Text = "Add Group";
            this.addGroupButton.Click += new System.EventHandler(this.addGroupButton_Click);
            // 
            // deleteButton
            // 
            this.deleteButton.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.deleteButton.Image = global::AlvoTo.Properties.Resources.delete_26;
            this.deleteButton.Name = "deleteButton";
            this.deleteButton.Text = "Delete Item";
            this.deleteButton.Click += new System.EventHandler(this.deleteButton_Click);
            // 
            // CalibrationGroupEditor
            // 
            this.ClientSize = new System.Drawing.Size(593, 482);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.bar1);
            this.DoubleBuffered = true;
            this.Name = "CalibrationGroupEditor";
            this.Text = "CalibrationGroupEditor";
            ((System.ComponentModel.ISupportInitialize)(this.bar1)).EndInit();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.mainTree)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.samplesTree)).EndInit();
            this.ResumeLayout(false);
        }

        private DevComponents.DotNetBar.Bar bar1;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private DevComponents.AdvTree.AdvTree mainTree;
        private DevComponents.AdvTree.Node node1;
        private DevComponents.AdvTree.NodeConnector nodeConnector1;
        private DevComponents.DotNetBar.ElementStyle elementStyle1;
        private DevComponents.DotNetBar.ButtonItem okButton;
        private DevComponents.AdvTree.AdvTree samplesTree;
        private DevComponents.AdvTree.Node node2;
        private DevComponents.AdvTree.NodeConnector nodeConnector2;
        private DevComponents.DotNetBar.ElementStyle elementStyle2;
        private DevComponents.DotNetBar.ButtonItem addGroupButton;
        private DevComponents.DotNetBar.ButtonItem deleteButton;
    }
}
