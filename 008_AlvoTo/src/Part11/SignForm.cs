/*
 * Runs a modal dialog that collects one signature (user ID, password, type and notes) for an
 * analysis group and lists any signatures the group already has in a side tree. The constructor
 * builds the controls, then Initialise stores the group, user name and signature set and puts the
 * panel into either a locked or a new-signature state. Text and selection changes call
 * CheckSignButtonState, which enables Sign only when every required input is present. The Sign and
 * Cancel handlers only set DialogResult, and the caller reads InputUid, Inputppwd, Type, Notes and
 * TimeStamp afterwards.
 */
using System;
using System.IO;
using System.Windows.Forms;

using DevComponents.DotNetBar;

using SyvoVik;

namespace AlvoTo.Part11
{
    public class SignForm : Office2007Form
    {
        #region Data

        private AnalysisGroup _group;
        private bool _isManager;
        /// <summary>
        /// Copied from group.External in Initialise; when true the inputs are masked and disabled,
        /// and the tree gets no "Add New Signature" node.
        /// </summary>
        private bool _locked;
        private Signature _signatures;
        /// <summary>
        /// Captured once with DateTime.Now in Initialise, so the shown date and TimeStamp record
        /// when the dialog opened, not when Sign was clicked.
        /// </summary>
        private DateTime _timeStamp;
        private string _userName;
        private System.ComponentModel.IContainer components;
        private DevComponents.DotNetBar.PanelEx panelEx3;
        private DevComponents.DotNetBar.Controls.TextBoxX dateTextBox;
        private DevComponents.DotNetBar.Controls.ComboBoxEx typeComboBox;
        private DevComponents.DotNetBar.Controls.TextBoxX notesTextBox;
        private DevComponents.DotNetBar.Controls.TextBoxX userId;
        private DevComponents.DotNetBar.Controls.TextBoxX password;
        private DevComponents.Editors.ComboItem comboItem1;
        private DevComponents.Editors.ComboItem comboItem2;
        private DevComponents.Editors.ComboItem comboItem3;
        private DevComponents.DotNetBar.Bar bar1;
        private DevComponents.DotNetBar.LabelItem statusLabel;
        private DevComponents.AdvTree.AdvTree signatureTree;
        private DevComponents.AdvTree.NodeConnector nodeConnector1;
        private DevComponents.DotNetBar.ElementStyle elementStyle1;
        private DevComponents.DotNetBar.ButtonItem cancelButton;
        private DevComponents.DotNetBar.ButtonItem signButton;
        private DevComponents.DotNetBar.LabelItem labelItem1;
        private DevComponents.DotNetBar.Controls.TextBoxX userNameTextBox;

        #endregion

        /// <summary>
        /// InitializeComponent must run first because Initialise writes to the controls it creates.
        /// </summary>
        public SignForm(AnalysisGroup group, string userName, Signature sigs, bool manager)
        {
            InitializeComponent();
            Initialise(group, userName, sigs, manager);
        }

        public string Inputppwd
        {
            get { return password.Text; }
        }

        public string InputUid
        {
            get { return userId.Text; }
        }

        /// <summary>
        /// Maps the selected index to its label, so the order must match comboItem1..3 as added to
        /// the combo; index -1 (nothing chosen) returns null.
        /// </summary>
        public string Type
        {
            get
            {
                string _type = null;
                switch (typeComboBox.SelectedIndex)
                {
                    case 0:
                        _type = "Analysed";
                        break;
                    case 1:
                        _type = "Reviewed";
                        break;
                    case 2:
                        _type = "Witnessed";
                        break;
                }

                return _type;
            }
        }

        public string Notes
        {
            get { return notesTextBox.Text; }
        }

        public DateTime TimeStamp
        {
            get { return _timeStamp; }
        }

        private void CancelButtonClick(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Starts disabled and returns at the first missing input, so Sign ends enabled only if all
        /// three checks pass. For example, userId "abc" with an empty password leaves it disabled.
        /// </summary>
        private void CheckSignButtonState()
        {
            signButton.Enabled = false;

            if (String.IsNullOrEmpty(password.Text))
            {
                return;
            }

            if (String.IsNullOrEmpty(userId.Text))
            {
                return;
            }

            if (typeComboBox.SelectedIndex < 0)
            {
                return;
            }

            signButton.Enabled = true;
        }

        /// <summary>
        /// The handler is detached while the tree is rebuilt so that clearing nodes and the
        /// programmatic selection below do not run it, and it is reattached at the end.
        /// </summary>
        private void ConstructSignatureTree()
        {
            signatureTree.SelectedIndexChanged -= SignatureTreeSelectedIndexChanged;
            signatureTree.Visible = true;
            signatureTree.Nodes.Clear();

            DevComponents.AdvTree.Node existingNode =
                new DevComponents.AdvTree.Node
                {
                    Text = "Existing Signatures",
                    Tag = "existing"
                };
            // Each existing signature becomes a child node whose Tag is the SignatureITem itself;
            // the selection handler tells node kinds apart by Tag type.
            foreach (SignatureITem si in _signatures.Signatures)
            {
                DevComponents.AdvTree.Node sigNode =
                    new DevComponents.AdvTree.Node
                    {
                        Text = si.UserName,
                        Tag = si
                    };

                existingNode.Nodes.Add(sigNode);
            }
            signatureTree.Nodes.Add(existingNode);

            if (!_locked)
            {
                DevComponents.AdvTree.Node newNode =
                    new DevComponents.AdvTree.Node
                    {
                        Text = "Add New Signature",
                        Tag = "new"
                    };
                signatureTree.Nodes.Add(newNode);

                signatureTree.SelectedIndex = signatureTree.Nodes.IndexOf(newNode);
                signatureTree.SelectionBox = true;
                signatureTree.Select();
                signatureTree.SelectedNode = newNode;
            }
            else
            {
                // The locked case selects the group node, whose Tag is the string "existing", so
                // the selection handler leaves the masked fields alone.
                signatureTree.SelectedIndex = signatureTree.Nodes.IndexOf(existingNode);
                signatureTree.SelectionBox = true;
                signatureTree.Select();
                signatureTree.SelectedNode = existingNode;
            }

            signatureTree.Refresh();

            signatureTree.SelectedIndexChanged += SignatureTreeSelectedIndexChanged;
        }

        /// <summary>
        /// Stores the inputs before any SetUi call because those methods read _userName and
        /// _timeStamp.
        /// </summary>
        private void Initialise(
            AnalysisGroup group, string userName, Signature sigs, bool manager)
        {
            _locked = group.External;
            _timeStamp = DateTime.Now;
            _group = group;
            _userName = userName;
            _signatures = sigs;
            _isManager = manager;

            userNameTextBox.ReadOnly = dateTextBox.ReadOnly = true;

            signButton.Enabled = false;

            if (_locked)
            {
                SetUiToLocked();
            }
            else
            {
                SetUiToNewSig();
            }

            // The tree is shown and the form widened to 725 only when at least one signature
            // exists; with an empty list the tree is hidden and the width is 580.
            if (sigs.Signatures.Count > 0)
            {
                Width = 725;
                ConstructSignatureTree();
            }
            else
            {
                signatureTree.Visible = false;
                Width = 580;
            }
        }

        private void PasswordTextChanged(object sender, EventArgs e)
        {
            CheckSignButtonState();
        }

        /// <summary>
        /// Fills the credential and identity fields with mask text and disables every input
        /// including Sign.
        /// </summary>
        private void SetUiToLocked()
        {
            password.Text = "#################";
            userId.Text = "#################";
            userNameTextBox.Text = "#################";
            dateTextBox.Text = "#################";

            notesTextBox.Text = string.Empty;
            typeComboBox.Text = null;

            password.Enabled =
                notesTextBox.Enabled =
                userId.Enabled =
                userNameTextBox.Enabled =
                dateTextBox.Enabled =
                typeComboBox.Enabled =
                signButton.Enabled = false;

            typeComboBox.Enabled = false;
            // The items are re-added in the same order as in SetUiToNewSig so that indices still
            // line up with the Type getter.
            typeComboBox.Items.Clear();
            typeComboBox.Items.Add(comboItem1);
            typeComboBox.Items.Add(comboItem2);
            typeComboBox.Items.Add(comboItem3);

            signButton.Enabled = false;
        }

        private void SetUiToNewSig()
        {
            // Clearing the credentials fires TextChanged, which calls CheckSignButtonState and
            // leaves Sign disabled.
            password.Text =
                userId.Text = null;
            userNameTextBox.Text = _userName;
            dateTextBox.Text = string.Format("{0}", _timeStamp);

            notesTextBox.Text = string.Empty;
            typeComboBox.Text = null;
            password.ReadOnly = notesTextBox.ReadOnly = false;
            typeComboBox.Enabled = true;
            typeComboBox.Items.Clear();
            typeComboBox.Items.Add(comboItem1);
            typeComboBox.Items.Add(comboItem2);
            typeComboBox.Items.Add(comboItem3);

            signButton.Enabled = false;
        }

        private void SignButtonClick(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Runs after Initialise; the status label shows the group's file name without its
        /// extension, and the credential fields are reset again.
        /// </summary>
        private void SignForm_Load(object sender, EventArgs e)
        {
            statusLabel.Text = Path.GetFileNameWithoutExtension(_group.FileName);
            userId.Text = password.Text = null;
            userNameTextBox.Text = _userName;
            dateTextBox.Text = string.Format("{0}", _timeStamp);
        }

        /// <summary>
        /// A selected existing signature is shown read-only with masked credentials; the "new" node
        /// restores the blank input state.
        /// </summary>
        private void SignatureTreeSelectedIndexChanged(object sender, EventArgs e)
        {
            if (signatureTree.SelectedNode.Tag is SignatureITem)
            {
                userId.Text = "#############";
                password.Text = "#############";

                userNameTextBox.Text =
                    ((SignatureITem) signatureTree.SelectedNode.Tag).UserName;
                dateTextBox.Text = string.Format("{0}",
                    ((SignatureITem) signatureTree.SelectedNode.Tag).Time);

                notesTextBox.Text =
                    ((SignatureITem) signatureTree.SelectedNode.Tag).Notes;

                typeComboBox.Text =
                    ((SignatureITem) signatureTree.SelectedNode.Tag).Type;

                password.ReadOnly =
                    notesTextBox.ReadOnly = true;

                typeComboBox.Enabled = false;

                // Writing the mask text fires TextChanged and could enable Sign through
                // CheckSignButtonState if a type index is set, so it is disabled again as the last
                // step.
                signButton.Enabled = false;
            }
            else if (signatureTree.SelectedNode.Tag is string
                     && (string) signatureTree.SelectedNode.Tag == "new")
            {
                SetUiToNewSig();
            }
        }

        private void TypeComboBoxSelectedIndexChanged(object sender, EventArgs e)
        {
            CheckSignButtonState();
        }

        /// <summary>
        /// Releases the designer-created components along with the form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Both userId and password route TextChanged to PasswordTextChanged, and the type combo
        /// routes selection changes to TypeComboBoxSelectedIndexChanged; these wirings keep the
        /// Sign button state current.
        /// </summary>
        private void InitializeComponent()
        {
            panelEx3 = new DevComponents.DotNetBar.PanelEx();
            userNameTextBox = new DevComponents.DotNetBar.Controls.TextBoxX();
            dateTextBox = new DevComponents.DotNetBar.Controls.TextBoxX();
            typeComboBox = new DevComponents.DotNetBar.Controls.ComboBoxEx();
            comboItem1 = new DevComponents.Editors.ComboItem();
            comboItem2 = new DevComponents.Editors.ComboItem();
            comboItem3 = new DevComponents.Editors.ComboItem();
            notesTextBox = new DevComponents.DotNetBar.Controls.TextBoxX();
            userId = new DevComponents.DotNetBar.Controls.TextBoxX();
            password = new DevComponents.DotNetBar.Controls.TextBoxX();
            bar1 = new DevComponents.DotNetBar.Bar();
            statusLabel = new DevComponents.DotNetBar.LabelItem();
            labelItem1 = new DevComponents.DotNetBar.LabelItem();
            cancelButton = new DevComponents.DotNetBar.ButtonItem();
            signButton = new DevComponents.DotNetBar.ButtonItem();
            signatureTree = new DevComponents.AdvTree.AdvTree();
            nodeConnector1 = new DevComponents.AdvTree.NodeConnector();
            elementStyle1 = new DevComponents.DotNetBar.ElementStyle();
            panelEx3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize) (bar1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize) (signatureTree)).BeginInit();
            SuspendLayout();
            // 
            // panelEx3
            // 
            panelEx3.CanvasColor = System.Drawing.SystemColors.Control;
            panelEx3.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            panelEx3.Controls.Add(userNameTextBox);
            panelEx3.Controls.Add(dateTextBox);
            panelEx3.Controls.Add(typeComboBox);
            panelEx3.Controls.Add(notesTextBox);
            panelEx3.Controls.Add(userId);
            panelEx3.Controls.Add(password);
            panelEx3.Dock = System.Windows.Forms.DockStyle.Fill;
            panelEx3.Location = new System.Drawing.Point(145, 0);
            panelEx3.Name = "panelEx3";
            panelEx3.Size = new System.Drawing.Size(574, 134);
            panelEx3.Style.Alignment = System.Drawing.StringAlignment.Center;
            panelEx3.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            panelEx3.Style.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground2;
            panelEx3.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            panelEx3.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            panelEx3.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            panelEx3.Style.GradientAngle = 90;
            panelEx3.TabIndex = 3;
            // 
            // userNameTextBox
            // 
            userNameTextBox.Border.Class = "TextBoxBorder";
            userNameTextBox.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            userNameTextBox.Location = new System.Drawing.Point(16, 8);
            userNameTextBox.Name = "userNameTextBox";
            userNameTextBox.ReadOnly = true;
            userNameTextBox.Size = new System.Drawing.Size(546, 20);
            userNameTextBox.TabIndex = 0;
            userNameTextBox.WatermarkText = "User Label";
            // 
            // dateTextBox
            // 
            dateTextBox.Border.Class = "TextBoxBorder";
            dateTextBox.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            dateTextBox.Location = new System.Drawing.Point(16, 103);
            dateTextBox.Name = "dateTextBox";
            dateTextBox.ReadOnly = true;
            dateTextBox.Size = new System.Drawing.Size(546, 20);
            dateTextBox.TabIndex = 6;
            // 
            // typeComboBox
            // 
            typeComboBox.DisplayMember = "Text";
            typeComboBox.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            typeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            typeComboBox.FormattingEnabled = true;
            typeComboBox.ItemHeight = 14;
            typeComboBox.Items.AddRange(new object[] {comboItem1, comboItem2, comboItem3});
            typeComboBox.Location = new System.Drawing.Point(366, 35);
            typeComboBox.Name = "typeComboBox";
            typeComboBox.Size = new System.Drawing.Size(196, 20);
            typeComboBox.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            typeComboBox.TabIndex = 3;
            typeComboBox.WatermarkText = "Type";
            typeComboBox.SelectedIndexChanged += TypeComboBoxSelectedIndexChanged;
            // 
            // comboItem1
            // 
            comboItem1.Text = "Analysed";
            // 
            // comboItem2
            // 
            comboItem2.Text = "Reviewed";
            // 
            // comboItem3
            // 
            comboItem3.Text = "Witnessed";
            // 
            // notesTextBox
            // 
            notesTextBox.Border.Class = "TextBoxBorder";
            notesTextBox.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            notesTextBox.Location = new System.Drawing.Point(16, 63);
            notesTextBox.Multiline = true;
            notesTextBox.Name = "notesTextBox";
            notesTextBox.Size = new System.Drawing.Size(546, 34);
            notesTextBox.TabIndex = 4;
            notesTextBox.WatermarkText = "Notes";
            // 
            // userId
            // 
            userId.Border.Class = "TextBoxBorder";
            userId.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            userId.Location = new System.Drawing.Point(16, 35);
            userId.Name = "userId";
            userId.Size = new System.Drawing.Size(138, 20);
            userId.TabIndex = 1;
            userId.UseSystemPasswordChar = true;
            userId.WatermarkText = "User ID";
            userId.TextChanged += PasswordTextChanged;
            // 
            // password
            // 
            password.Border.Class = "TextBoxBorder";
            password.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            password.Location = new System.Drawing.Point(179, 35);
            password.Name = "password";
            password.Size = new System.Drawing.Size(168, 20);
            password.TabIndex = 2;
            password.UseSystemPasswordChar = true;
            password.WatermarkText = "Password";
            password.TextChanged += PasswordTextChanged;
            // 
            // bar1
            // 
            bar1.AntiAlias = true;
            bar1.BarType = DevComponents.DotNetBar.eBarType.StatusBar;
            bar1.CanAutoHide = false;
            bar1.CanCustomize = false;
            bar1.CanDockLeft = false;
            bar1.CanDockRight = false;
            bar1.Dock = System.Windows.Forms.DockStyle.Bottom;
            bar1.Font = new System.Drawing.Font("Segoe UI", 9F);
            bar1.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {statusLabel, labelItem1, cancelButton, signButton});
            bar1.Location = new System.Drawing.Point(0, 134);
            bar1.Name = "bar1";
            bar1.Size = new System.Drawing.Size(719, 26);
            bar1.Stretch = true;
            bar1.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            bar1.TabIndex = 8;
            bar1.TabStop = false;
            bar1.Text = "bar1";
            // 
            // statusLabel
            // 
            statusLabel.Name = "statusLabel";
            statusLabel.PaddingLeft = 10;
            statusLabel.Text = "labelItem2";
            // 
            // labelItem1
            // 
            labelItem1.Name = "labelItem1";
            labelItem1.PaddingLeft = 20;
            labelItem1.PaddingRight = 20;
            // 
            // cancelButton
            // 
            cancelButton.ItemAlignment = DevComponents.DotNetBar.eItemAlignment.Far;
            cancelButton.Name = "cancelButton";
            cancelButton.Text = "Cancel";
            cancelButton.Click += CancelButtonClick;
            // 
            // signButton
            // 
            signButton.FixedSize = new System.Drawing.Size(80, 20);
            signButton.Name = "signButton";
            signButton.Text = "Sign";
            signButton.Click += SignButtonClick;
            // 
            // signatureTree
            // 
            signatureTree.AccessibleRole = System.Windows.Forms.AccessibleRole.Outline;
            signatureTree.AllowDrop = true;
            signatureTree.BackColor = System.Drawing.SystemColors.Window;
            signatureTree.BackgroundStyle.Class = "TreeBorderKey";
            signatureTree.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            signatureTree.Dock = System.Windows.Forms.DockStyle.Left;
            signatureTree.LicenseKey = "F962CEC7-CD8F-4911-A9E9-CAB39962FC1F";
            signatureTree.Location = new System.Drawing.Point(0, 0);
            signatureTree.Name = "signatureTree";
            signatureTree.NodesConnector = nodeConnector1;
            signatureTree.NodeStyle = elementStyle1;
            signatureTree.PathSeparator = ";";
            signatureTree.Size = new System.Drawing.Size(145, 134);
            signatureTree.Styles.Add(elementStyle1);
            signatureTree.TabIndex = 10;
            signatureTree.Text = "signatureTree";
            signatureTree.SelectedIndexChanged += SignatureTreeSelectedIndexChanged;
            // 
            // nodeConnector1
            // 
            nodeConnector1.LineColor = System.Drawing.SystemColors.ControlText;
            // 
            // elementStyle1
            // 
            elementStyle1.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            elementStyle1.Name = "elementStyle1";
            elementStyle1.TextColor = System.Drawing.SystemColors.ControlText;
            elementStyle1.TextLineAlignment = DevComponents.DotNetBar.eStyleTextAlignment.Near;
            // 
            // SignForm
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            AutoSize = true;
            ClientSize = new System.Drawing.Size(719, 160);
            Controls.Add(panelEx3);
            Controls.Add(signatureTree);
            Controls.Add(bar1);
            DoubleBuffered = true;
            Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            Name = "SignForm";
            SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            Text = "Data Signature";
            Load += SignForm_Load;
            panelEx3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize) (bar1)).EndInit();
            ((System.ComponentModel.ISupportInitialize) (signatureTree)).EndInit();
            ResumeLayout(false);
        }

        #endregion
    }
}
