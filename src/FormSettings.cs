/*
 * Edits a working copy of tAppSettings through one window: a tree on the left selects which
 * settings panel is shown on the right. The constructor copies the caller's settings and tags each
 * page panel with its path string. On Load, InitializeSettings fills the controls from the copy,
 * then the tagged panels are moved out of their design-time tab pages and the tree is built from
 * the same tags. AfterSelect shows the panel whose tag matches the selected node. Save runs
 * ValidateSettings, which writes the controls back into Settings, and the dialog closes with OK
 * only if every page passes.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO.Ports;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;

namespace DeviceMan
{
    /// <summary>
    /// Modal dialog; after it returns OK the caller reads the edited values from Settings.
    /// </summary>
    public class FormSettings : Form
    {
        /// <summary>
        /// Working copy that all pages read from and write to; it is a new instance, not the object
        /// passed to the constructor.
        /// </summary>
        public tAppSettings Settings;
        /// <summary>
        /// Font chosen on the Terminal page, kept apart from Settings and written back into its six
        /// font fields only by ValidateSettings.
        /// </summary>
        private Font ATerminalFont;
        /// <summary>
        /// Page requested by the caller; it is used only in FormSettings_Load to pick the first
        /// tree node.
        /// </summary>
        private tSettingsPages SelectedPage;

        private IContainer components = null;
        private Panel panelMainSettings;
        private FontDialog terminalFontDialog;
        private SplitContainer splitContainerSettings;
        private TreeView treeViewSettings;
        private TabControl tabTerminal;
        private TabPage tabPageAppSettings;
        private Panel panelApp;
        private Panel panelControl;
        private Button buttonCancel;
        private Button buttonOk;
        private Panel panelPageTitle;
        private Label labelPageTitle;
        private ComboBox comboBoxDateTimeFormat;
        private Label labelDateTimeFormat;
        private TabPage tabPageCommTCPIP;
        private Panel panelCommTCPIP;
        private Button buttonTCPAES256GenerateRandomKey;
        private PictureBox pictureBoxTCPPort4;
        private MaskedTextBox maskedTextBoxTCPPortAES256Key4;
        private PictureBox pictureBoxTCPPort3;
        private MaskedTextBox maskedTextBoxTCPPortAES256Key3;
        private PictureBox pictureBoxTCPPort2;
        private MaskedTextBox maskedTextBoxTCPPortAES256Key2;
        private PictureBox pictureBoxTCPPort1;
        private MaskedTextBox maskedTextBoxTCPPortAES256Key1;
        private Label labelTCPPortAES256Key;
        private CheckBox checkBoxTCPPortAES256;
        private TextBox textBoxTCPPortPassword;
        private Label labelTCPPortPassword;
        private CheckBox checkBoxTCPPortPassword;
        private CheckBox checkBoxDisplayRawCommunication;
        private TabPage tabPageCommSerial;
        private Panel panelCommSerial;
        private Panel panelSettingsComHandshake;
        private CheckBox checkBoxSettingsComRTSEnabled;
        private CheckBox checkBoxSettingsComDTREnabled;
        private RadioButton radioButtonComHandshakeRTSXO;
        private RadioButton radioButtonComHandshakeXO;
        private RadioButton radioButtonComHandshakeRTS;
        private RadioButton radioButtonComHandshakeNone;
        private Label labelSettingsComHandshake;
        private Panel panelSettingsComStopBits;
        private RadioButton radioButtonComStopBits2;
        private RadioButton radioButtonComStopBits1p5;
        private RadioButton radioButtonComStopBits1;
        private RadioButton radioButtonComStopBits0;
        private Label labelSettingsComStopBits;
        private Panel panelSettingsComDataBits;
        private RadioButton radioButtonComDataBits9;
        private RadioButton radioButtonComDataBits8;
        private Label labelSettingsComDataBits;
        private Panel panelSettingsComParity;
        private RadioButton radioButtonComParitySpace;
        private RadioButton radioButtonComParityOdd;
        private RadioButton radioButtonComParityNone;
        private RadioButton radioButtonComParityMark;
        private RadioButton radioButtonComParityEven;
        private Label labelSettingsComParity;
        private TabPage tabPageComm;
        private Panel panelComm;
        private CheckBox checkBoxSettingsComEchoLocal;
        private CheckBox checkBoxSettingsComSendLE;
        private TabPage tabPageTerminal;
        private Panel panelTerminal;
        private TextBox textBoxTerminalFont;
        private Button buttonTerminalFontDefault;
        private Button buttonTerminalFontChange;
        private Label labelTerminalFont;
        private Label labelCaptureFilePath;
        private Button buttonCaptureFilePathBrowse;
        private TextBox textBoxCaptureFilePath;
        private CheckBox checkBoxSyncReaderTime;

        /// <summary>
        /// Only stores state here; controls are filled later, in the Load handler, after the event
        /// handlers are wired up.
        /// </summary>
        public FormSettings(tAppSettings AppSettings, tSettingsPages SettingsPage)
        {
            // Must come first: the panels must exist before their tags are set, and these
            // assignments replace the empty tags the designer gives some of them.
            InitializeComponent();
            panelPageTitle.BackColor = VelnoriaColorTable.Pantone533C();
            labelPageTitle.ForeColor = Color.White;

            // Copy settings values
            Settings = new tAppSettings();
            // Settings starts as a fresh tAppSettings filled by CopyFrom, so Cancel leaves the
            // caller's object untouched.
            Settings.CopyFrom(AppSettings);

            // Save page selection
            SelectedPage = SettingsPage;

            // Initialize page tags
            panelApp.Tag          = SettingsNodes[(int)tSettingsPages.App];
            // Field initializers run before this constructor body, so SettingsNodes is already
            // filled here; each panel's tag is its path in the tree.
            panelComm.Tag         = SettingsNodes[(int)tSettingsPages.Comm];
            panelCommSerial.Tag   = SettingsNodes[(int)tSettingsPages.CommSerial];
            panelCommTCPIP.Tag    = SettingsNodes[(int)tSettingsPages.CommTCPIP];
            panelTerminal.Tag     = SettingsNodes[(int)tSettingsPages.Terminal];
        }

        /// <summary>
        /// Indexed by tSettingsPages, so the order must match the enum. A '|' separates tree
        /// levels. The spaces are kept because the split parts become node text and the rejoined
        /// tags must equal these strings exactly.
        /// </summary>
        public string[] SettingsNodes     = new string[] { " Application ", 
                                                           " Communication ",
                                                           " Communication | Serial Port ",
                                                           " Communication | TCP/IP ",
                                                           " Terminal "
                                                         };
        /// <summary>
        /// Parallel to SettingsNodes: the page title for node N is entry N here, looked up in
        /// treeViewSettings_AfterSelect.
        /// </summary>
        public string[] SettingsPageTitles = new string[] { "Application Settings" ,
                                                            "Communication",
                                                            "Communication: Serial Port",
                                                            "Communication: TCP/IP",
                                                            "Terminal Window"
                                                          };

        /// <summary>
        /// The numeric values index both arrays above; adding a page means adding an entry to each
        /// array at the same position.
        /// </summary>
        public enum tSettingsPages
        {
            App,
            Comm,
            CommSerial,
            CommTCPIP,
            Terminal
        }

        /// <summary>
        /// Copies Settings into the controls. Both CheckedChanged handlers are wired at this point,
        /// so setting a checkbox can uncheck its counterpart.
        /// </summary>
        private void InitializeSettings(object sender, EventArgs e)
        {
            Text = string.Format("{0} - Settings", tAssemblyAttributes.AssemblyTitle);
            // Any exception jumps to the catch. Controls filled before the failure keep their
            // values, and ValidateSettings later overwrites Settings from those controls.
            try
            {
                comboBoxDateTimeFormat.Items.Clear();
                comboBoxDateTimeFormat.Items.AddRange(tAppSettings.DateFormatStr);
                // Only 0, 1 and 2 are accepted. Anything else becomes 0 before it is used as
                // SelectedIndex, which throws for an index outside the item list.
                if ((Settings.DateFormat < 0) || (Settings.DateFormat >= 3))
                    Settings.DateFormat = 0;
                comboBoxDateTimeFormat.SelectedIndex = Settings.DateFormat;

                textBoxCaptureFilePath.Text = Settings.CaptureFilePath;
                checkBoxDisplayRawCommunication.Checked = Settings.DisplayRawCommunication;
                checkBoxSyncReaderTime.Checked = Settings.SyncReaderDateTimeUponConnection;

                // Serial Port Settings
                switch (Settings.ComPortParity)
                {
                    // Parity.None and any unlisted value fall to the default branch and select the
                    // None radio button.
                    case Parity.Even: radioButtonComParityEven.Checked = true; break;
                    case Parity.Mark: radioButtonComParityMark.Checked = true; break;
                    case Parity.Odd: radioButtonComParityOdd.Checked = true; break;
                    case Parity.Space: radioButtonComParitySpace.Checked = true; break;
                    default: radioButtonComParityNone.Checked = true; break;
                }
                // Only 9 selects the nine-bit button; 7, 8 or any other stored value shows as 8
                // and is saved back as 8.
                if (Settings.ComPortDataBits == 9)
                    radioButtonComDataBits9.Checked = true;
                else
                    radioButtonComDataBits8.Checked = true;

                // StopBits.One and any unlisted value select the "1" radio button.
                switch (Settings.ComPortStopBits)
                {
                    case StopBits.None: radioButtonComStopBits0.Checked = true; break;
                    case StopBits.OnePointFive: radioButtonComStopBits1p5.Checked = true; break;
                    case StopBits.Two: radioButtonComStopBits2.Checked = true; break;
                    default: radioButtonComStopBits1.Checked = true; break;
                }
                // This pairing of radio buttons to Handshake values is mirrored by the else-if
                // chain in ValidateSettings, so each button saves the same value that checked it
                // here.
                switch (Settings.ComPortHandshake)
                {
                    case Handshake.RequestToSend: radioButtonComHandshakeRTS.Checked = true; break;
                    case Handshake.RequestToSendXOnXOff: radioButtonComHandshakeRTSXO.Checked = true; break;
                    case Handshake.XOnXOff: radioButtonComHandshakeXO.Checked = true; break;
                    default: radioButtonComHandshakeNone.Checked = true; break;
                }
                checkBoxSettingsComDTREnabled.Checked = Settings.F_DTREnabled;
                checkBoxSettingsComRTSEnabled.Checked = Settings.F_RTSEnabled;

                // Communication Settings
                checkBoxSettingsComSendLE.Checked = Settings.F_SendLE;
                checkBoxSettingsComEchoLocal.Checked = Settings.F_EchoLocal;

                // TCP/IP Settings
                checkBoxTCPPortPassword.Checked = Settings.TCPPasswordEnabled;
                textBoxTCPPortPassword.Text = Settings.TCPPassword;
                // Called directly because setting Checked to its current value raises no
                // CheckedChanged. Without this call the password box could stay enabled while
                // unchecked.
                checkBoxTCPPortPassword_CheckedChanged(sender, e);

                // Set after the password box. If both flags are true, checking this box unchecks
                // the password box through its handler, so AES wins.
                checkBoxTCPPortAES256.Checked = Settings.TCPPortAES256Enabled;
                // Setting the four texts raises their TextChanged handlers. The icons only update
                // there if the boxes are already enabled, hence the refresh on the next call.
                DoSetAES256Key(Settings.AES256Key1,
                               Settings.AES256Key2,
                               Settings.AES256Key3,
                               Settings.AES256Key4);
                // Enables or disables the key boxes and the generate button to match the checkbox,
                // and redraws the four status icons from the text just loaded.
                checkBoxTCPPortAES256_CheckedChanged(sender, e);

                // Rebuilt from the six stored parts; an unusable combination throws and is handled
                // by the catch below.
                ATerminalFont = new Font(Settings.TerminalFontName,
                                         Settings.TerminalFontSize,
                                         Settings.TerminalFontStyle,
                                         Settings.TerminalFongGraphUnit,
                                         Settings.TerminalFontGdiSet,
                                         Settings.TerminalFontGdiVertical);
                textBoxTerminalFont.Text = ATerminalFont.ToString();
            }
            catch 
            {
                // Falls back to default settings and the same Courier New 10 pt font that
                // buttonTerminalFontDefault_Click sets.
                Settings = new tAppSettings();
                ATerminalFont = new Font("Courier New", 10, FontStyle.Regular, GraphicsUnit.Point, 0);
            }
        }

        /// <summary>
        /// Copies the controls into Settings page by page. On the first failure it shows which page
        /// failed and returns false. Pages handled before the failure have already been written
        /// into Settings.
        /// </summary>
        private bool ValidateSettings()
        {
            // Each page has its own try block so the error message can name its tree path from
            // SettingsNodes.
            try
            {
                Settings.DateFormat = comboBoxDateTimeFormat.SelectedIndex;
                Settings.CaptureFilePath = textBoxCaptureFilePath.Text;
                Settings.DisplayRawCommunication = checkBoxDisplayRawCommunication.Checked;
                Settings.SyncReaderDateTimeUponConnection = checkBoxSyncReaderTime.Checked;
            }
            catch (Exception e)
            {
                MessageBox.Show("Unable to save settings:\r\n    " + SettingsNodes[(int)tSettingsPages.App] + "\r\n" + e.Message,
                                string.Format("{0} - Settings Error", tAssemblyAttributes.AssemblyTitle),
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            try
            {
                Settings.F_SendLE = checkBoxSettingsComSendLE.Checked;
                Settings.F_EchoLocal = checkBoxSettingsComEchoLocal.Checked;
            }
            catch (Exception e)
            {
                MessageBox.Show("Unable to save settings:\r\n    " + SettingsNodes[(int)tSettingsPages.Comm] + "\r\n" + e.Message,
                                string.Format("{0} - Settings Error", tAssemblyAttributes.AssemblyTitle),
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            try
            {
                Settings.F_DTREnabled = checkBoxSettingsComDTREnabled.Checked;
                Settings.F_RTSEnabled = checkBoxSettingsComRTSEnabled.Checked;
                // The first checked radio button wins. With none checked, the last else stores the
                // default (None, 8, One, None).
                if (radioButtonComParityEven.Checked)
                    Settings.ComPortParity = Parity.Even;
                else if (radioButtonComParityMark.Checked)
                    Settings.ComPortParity = Parity.Mark;
                else if (radioButtonComParityOdd.Checked)
                    Settings.ComPortParity = Parity.Odd;
                else if (radioButtonComParitySpace.Checked)
                    Settings.ComPortParity = Parity.Space;
                else
                    Settings.ComPortParity = Parity.None;

                if (radioButtonComDataBits9.Checked)
                    Settings.ComPortDataBits = 9;
                else
                    Settings.ComPortDataBits = 8;

                if (radioButtonComStopBits0.Checked)
                    Settings.ComPortStopBits = StopBits.None;
                else if (radioButtonComStopBits1p5.Checked)
                    Settings.ComPortStopBits = StopBits.OnePointFive;
                else if (radioButtonComStopBits2.Checked)
                    Settings.ComPortStopBits = StopBits.Two;
                else
                    Settings.ComPortStopBits = StopBits.One;

                if (radioButtonComHandshakeRTS.Checked)
                    Settings.ComPortHandshake = Handshake.RequestToSend;
                else if (radioButtonComHandshakeXO.Checked)
                    Settings.ComPortHandshake = Handshake.XOnXOff;
                else if (radioButtonComHandshakeRTSXO.Checked)
                    Settings.ComPortHandshake = Handshake.RequestToSendXOnXOff;
                else
                    Settings.ComPortHandshake = Handshake.None;
            }
            catch (Exception e)
            {
                MessageBox.Show("Unable to save settings:\r\n    " + SettingsNodes[(int)tSettingsPages.CommSerial] + "\r\n" + e.Message,
                                string.Format("{0} - Settings Error", tAssemblyAttributes.AssemblyTitle),
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            try
            {
                Settings.TCPPasswordEnabled = checkBoxTCPPortPassword.Checked;
                Settings.TCPPassword = textBoxTCPPortPassword.Text;
                Settings.TCPPortAES256Enabled = checkBoxTCPPortAES256.Checked;

                // Each of the four key lines runs the same rule: a parsable line is stored; an
                // unparsable line stops the save only when AES is enabled, and otherwise stores 0.
                UInt64 TempKey;
                // Example: "01-23-45-67-89-AB-CD-EF" parses to 0x0123456789ABCDEF and is stored as
                // AES256Key1.
                if (DoConvertTo64Key(maskedTextBoxTCPPortAES256Key1.Text, out TempKey))
                    Settings.AES256Key1 = TempKey;
                else if (checkBoxTCPPortAES256.Checked)
                {
                    // Selecting the node raises AfterSelect, which shows the TCP/IP panel so the
                    // bad line is visible when the message appears.
                    treeViewSettings.SelectedNode = DoFindNodeByTag(treeViewSettings.Nodes, SettingsNodes[(int)tSettingsPages.CommTCPIP]);
                    MessageBox.Show("AES-256 Encryption Key has an error in line 1",
                                    "AE-256 Key Error", 
                                    MessageBoxButtons.OK, 
                                    MessageBoxIcon.Error);
                    // Focus is tried only when the box can take it, for example when it is visible
                    // and enabled.
                    if (maskedTextBoxTCPPortAES256Key1.CanFocus)
                        maskedTextBoxTCPPortAES256Key1.Focus();
                    return false;
                }
                else
                    Settings.AES256Key1 = 0;
                if (DoConvertTo64Key(maskedTextBoxTCPPortAES256Key2.Text, out TempKey))
                    Settings.AES256Key2 = TempKey;
                else if (checkBoxTCPPortAES256.Checked)
                {
                    treeViewSettings.SelectedNode = DoFindNodeByTag(treeViewSettings.Nodes, SettingsNodes[(int)tSettingsPages.CommTCPIP]);
                    MessageBox.Show("AES-256 Encryption Key has an error in line 2",
                                    "AE-256 Key Error",
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Error);
                    if (maskedTextBoxTCPPortAES256Key2.CanFocus)
                        maskedTextBoxTCPPortAES256Key2.Focus();
                    return false;
                }
                else
                    Settings.AES256Key2 = 0;
                if (DoConvertTo64Key(maskedTextBoxTCPPortAES256Key3.Text, out TempKey))
                    Settings.AES256Key3 = TempKey;
                else if (checkBoxTCPPortAES256.Checked)
                {
                    treeViewSettings.SelectedNode = DoFindNodeByTag(treeViewSettings.Nodes, SettingsNodes[(int)tSettingsPages.CommTCPIP]);
                    MessageBox.Show("AES-256 Encryption Key has an error in line 3",
                                    "AE-256 Key Error",
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Error);
                    if (maskedTextBoxTCPPortAES256Key3.CanFocus)
                        maskedTextBoxTCPPortAES256Key3.Focus();
                    return false;
                }
                else
                    Settings.AES256Key3 = 0;
                if (DoConvertTo64Key(maskedTextBoxTCPPortAES256Key4.Text, out TempKey))
                    Settings.AES256Key4 = TempKey;
                else if (checkBoxTCPPortAES256.Checked)
                {
                    treeViewSettings.SelectedNode = DoFindNodeByTag(treeViewSettings.Nodes, SettingsNodes[(int)tSettingsPages.CommTCPIP]);
                    MessageBox.Show("AES-256 Encryption Key has an error in line 4",
                                    "AE-256 Key Error",
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Error);
                    if (maskedTextBoxTCPPortAES256Key4.CanFocus)
                        maskedTextBoxTCPPortAES256Key4.Focus();
                    return false;
                }
                else
                    Settings.AES256Key4 = 0;
            }
            catch (Exception e)
            {
                MessageBox.Show("Unable to save settings:\r\n    " + SettingsNodes[(int)tSettingsPages.CommTCPIP] + "\r\n" + e.Message,
                                string.Format("{0} - Settings Error", tAssemblyAttributes.AssemblyTitle),
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            try
            {
                // Copies the current font, whether loaded, chosen or reset to the default, into
                // the six fields that InitializeSettings rebuilds it from.
                Settings.TerminalFontName = ATerminalFont.Name;
                Settings.TerminalFontSize = ATerminalFont.Size;
                Settings.TerminalFontStyle = ATerminalFont.Style;
                Settings.TerminalFongGraphUnit = ATerminalFont.Unit;
                Settings.TerminalFontGdiSet = ATerminalFont.GdiCharSet;
                Settings.TerminalFontGdiVertical = ATerminalFont.GdiVerticalFont;
            }
            catch (Exception e)
            {
                MessageBox.Show("Unable to save settings:\r\n    " + SettingsNodes[(int)tSettingsPages.Terminal] + "\r\n" + e.Message,
                                string.Format("{0} - Settings Error", tAssemblyAttributes.AssemblyTitle),
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            // Reached only when every page was written.
            return true;
        }

        /// <summary>
        /// Makes sure the node path for TreeBranch[0..TreeBranchIndex] exists under NodesList,
        /// reusing nodes already present, then recurses one level deeper until the array is used
        /// up.
        /// </summary>
        private static void DoCreateTreeBranch(TreeNodeCollection NodesList, string[] TreeBranch, int TreeBranchIndex)
        {
            // Ends the recursion once TreeBranchIndex passes the last part; a negative index does
            // nothing.
            if ((TreeBranchIndex >= 0) && (TreeBranch.Length > TreeBranchIndex))
            {
                bool TheBranchIsFound = false;
                string Tag = string.Empty;
                // Rejoins the parts up to this level with '|'. For " Communication | TCP/IP " at
                // index 1, the parts " Communication " and " TCP/IP " give back the full original
                // tag.
                for (int i = 0; i < TreeBranchIndex + 1; i++)
                {
                    if (Tag.Length > 0)
                        Tag += "|";
                    Tag += TreeBranch[i];
                }

                // Search for existing branch
                foreach (TreeNode ANode in NodesList)
                {
                    // Existing nodes are matched by their full tag, not by display text, so two
                    // nodes with the same text under different parents stay distinct.
                    if ((ANode.Tag != null) && (ANode.Tag is string))
                    {
                        if (((string)ANode.Tag).Equals(Tag))
                        {
                            // Found: the next level is built under this node, so " Communication |
                            // Serial Port " and " Communication | TCP/IP " share one "
                            // Communication " parent.
                            DoCreateTreeBranch(ANode.Nodes, TreeBranch, TreeBranchIndex + 1);
                            TheBranchIsFound = true;
                            break;
                        }
                    }
                }

                // Add missing branch
                if (!TheBranchIsFound)
                {
                    // Not found: a new node is created with this level's part as its text and the
                    // joined path as its tag, and the next level is built under it.
                    TreeNode NewNode = new TreeNode();
                    NewNode.Text = TreeBranch[TreeBranchIndex];
                    NewNode.Tag = Tag;
                    NodesList.Add(NewNode);
                    DoCreateTreeBranch(NewNode.Nodes, TreeBranch, TreeBranchIndex + 1);
                }
            }
        }

        /// <summary>
        /// Depth-first, pre-order search that returns the first node whose string tag equals
        /// NodeTag, or null. Nodes without a string tag are skipped together with their children.
        /// </summary>
        private static TreeNode DoFindNodeByTag(TreeNodeCollection NodesList, string NodeTag)
        {
            TreeNode TargetNode = null;
            foreach (TreeNode ANode in NodesList)
            {
                if ((ANode != null) && (ANode.Tag is string))
                {
                    // A match at this level wins before its children are searched; otherwise the
                    // subtree is searched and a hit there ends the loop.
                    if (((string)ANode.Tag).Equals(NodeTag))
                        TargetNode = ANode;
                    else 
                        TargetNode = DoFindNodeByTag(ANode.Nodes, NodeTag);
                    if (TargetNode != null)
                        break;
                }
            }
            return TargetNode;
        }

        /// <summary>
        /// Order matters: controls are filled first, then the panels are moved and the tree is
        /// built, and selecting a node last shows its page.
        /// </summary>
        private void FormSettings_Load(object sender, EventArgs e)
        {
            InitializeSettings(sender, e);

            treeViewSettings.Nodes.Clear();
            try
            {
                // Panels get increasing tab indexes from 10 in tab-page order, which is also the
                // order in which the tree nodes are added.
                int TabIndex = 10;
                // Removes the tab control and title panel from Panel2 so that only the tagged page
                // panels, and then the title, are hosted there.
                splitContainerSettings.Panel2.Controls.Clear();
                foreach (TabPage APage in tabTerminal.TabPages)
                {
                    foreach (Control AControl in APage.Controls)
                    {
                        // Only panels with a string tag become pages, so every page panel needs a
                        // tag from the constructor to appear.
                        if ((AControl is Panel) && (AControl.Tag != null) && (AControl.Tag is string))
                        {
                            AControl.TabIndex = TabIndex++;
                            // Adding the panel to Panel2 takes it out of its tab page, because a
                            // control has one parent.
                            splitContainerSettings.Panel2.Controls.Add(AControl);
                            // Each tag is split into levels, so " Communication | Serial Port "
                            // becomes a child node " Serial Port " under " Communication ".
                            DoCreateTreeBranch(treeViewSettings.Nodes, ((string)AControl.Tag).Split('|'), 0);
                        }
                    }
                }
                // All pages start hidden; AfterSelect shows the one matching the selected node.
                foreach (Control AControl in splitContainerSettings.Panel2.Controls)
                    AControl.Visible = false;
                // Added after the hiding loop, so the title band stays visible above whichever
                // page is shown.
                splitContainerSettings.Panel2.Controls.Add(panelPageTitle);
            }
            catch
            {
                // Any failure here leaves an empty tree rather than a partly built one.
                treeViewSettings.Nodes.Clear();
            }
            try
            {
                // Expanded first so that a child node selected below is visible.
                treeViewSettings.ExpandAll();
                try
                {
                    // Setting SelectedNode raises AfterSelect, which shows the page. An enum value
                    // beyond the array throws and falls to the second lookup.
                    treeViewSettings.SelectedNode = DoFindNodeByTag(treeViewSettings.Nodes, SettingsNodes[(int)SelectedPage]);
                }
                catch { treeViewSettings.SelectedNode = DoFindNodeByTag(treeViewSettings.Nodes, "Settings"); }
            }
            catch { }
        }

        /// <summary>
        /// Shows the panel whose tag equals the selected node's tag, hides every other tagged
        /// panel, and sets the title from the parallel arrays.
        /// </summary>
        private void treeViewSettings_AfterSelect(object sender, TreeViewEventArgs e)
        {
            bool ThePageFound = false;
            foreach (Control AControl in splitContainerSettings.Panel2.Controls)
            {
                if ((AControl is Panel) && (AControl.Tag != null) && (AControl.Tag is string))
                {
                    // A selected node with no string tag hides every page and leaves ThePageFound
                    // false, which blanks the title.
                    if (treeViewSettings.SelectedNode.Tag != null)
                    {
                        if (treeViewSettings.SelectedNode.Tag is string)
                        {
                            string TagStr = (string)treeViewSettings.SelectedNode.Tag;

                            // Process Settings Controls
                            if (((string)AControl.Tag).Equals((string)TagStr))
                            {
                                // Display selection
                                try
                                {
                                    string[] SplitTagStr = TagStr.Split('|');
                                    if ((SplitTagStr != null) && (SplitTagStr.Length > 0))
                                    {
                                        // Display Control's Page
                                        try
                                        {
                                            // The tag's position in SettingsNodes picks the title;
                                            // a tag not found there gives -1 and the generic
                                            // "Settings" title.
                                            int TitleIndex = Array.IndexOf<string>(SettingsNodes, TagStr);
                                            if ((TitleIndex >= 0) && (TitleIndex < SettingsPageTitles.Length))
                                                labelPageTitle.Text = SettingsPageTitles[TitleIndex];
                                            else
                                                labelPageTitle.Text = "Settings";
                                        }
                                        catch
                                        {
                                            labelPageTitle.Text = "Settings";
                                        }

                                        // Display Control
                                        AControl.Visible = true;
                                        ThePageFound = true;
                                    }
                                    continue;
                                }
                                catch { continue; }
                            }
                            else 
                                AControl.Visible = false;
                        }
                        else
                            AControl.Visible = false;
                    }
                    else
                        AControl.Visible = false;
                }
            }
            // Clears the title when no panel matched, so it never shows the name of a hidden page.
            if (!ThePageFound)
                labelPageTitle.Text = "";
        }

        /// <summary>
        /// DialogResult is set only after a successful save, so a failed validation keeps the
        /// dialog open. Cancel closes through the DialogResult set on buttonCancel.
        /// </summary>
        private void buttonOk_Click(object sender, EventArgs e)
        {
            if (ValidateSettings())
                DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Accepts a folder only if it passes the write check; the dialog reopens after each
        /// rejection until a valid folder is chosen or the user cancels.
        /// </summary>
        private void buttonCaptureFilePathBrowse_Click(object sender, EventArgs e)
        {
            // Select folder for capture file
            FolderBrowserDialog CaptureFileFolderDialog = new FolderBrowserDialog();
            CaptureFileFolderDialog.Description = "Select folder for capture file.\r\nEnsure you have full write permissions for the selected folder.";
            CaptureFileFolderDialog.SelectedPath = textBoxCaptureFilePath.Text;

            // The dialog keeps its SelectedPath between rounds, so it reopens on the folder that
            // was just rejected.
            while (CaptureFileFolderDialog.ShowDialog() == DialogResult.OK)
            {
                // Only a folder for which tDiskWriter.HasWritePermission returns true reaches the
                // read-only path box.
                if (tDiskWriter.HasWritePermission(CaptureFileFolderDialog.SelectedPath))
                {
                    textBoxCaptureFilePath.Text = CaptureFileFolderDialog.SelectedPath;
                    break;
                }
                else
                {
                    MessageBox.Show("You do not have all write permission for the selected folder.",
                                    "Write Permission Verification", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// Password and AES are mutually exclusive: checking this box unchecks AES, which raises
        /// the AES handler and disables the key inputs.
        /// </summary>
        private void checkBoxTCPPortPassword_CheckedChanged(object sender, EventArgs e)
        {
            if (checkBoxTCPPortPassword.Checked)
                checkBoxTCPPortAES256.Checked = false;
            textBoxTCPPortPassword.Enabled = checkBoxTCPPortPassword.Checked;
        }

        /// <summary>
        /// Enables the four key boxes and the generate button only while AES is on, and refreshes
        /// each status icon, since a change to Enabled raises no TextChanged.
        /// </summary>
        private void checkBoxTCPPortAES256_CheckedChanged(object sender, EventArgs e)
        {
            if (checkBoxTCPPortAES256.Checked)
                checkBoxTCPPortPassword.Checked = false;
            maskedTextBoxTCPPortAES256Key1.Enabled = checkBoxTCPPortAES256.Checked;
            // With the box disabled, the handler clears the icon; with it enabled, the icon shows
            // whether the current text parses.
            maskedTextBoxTCPPortAES256Key1_TextChanged(sender, e);
            maskedTextBoxTCPPortAES256Key2.Enabled = checkBoxTCPPortAES256.Checked;
            maskedTextBoxTCPPortAES256Key2_TextChanged(sender, e);
            maskedTextBoxTCPPortAES256Key3.Enabled = checkBoxTCPPortAES256.Checked;
            maskedTextBoxTCPPortAES256Key3_TextChanged(sender, e);
            maskedTextBoxTCPPortAES256Key4.Enabled = checkBoxTCPPortAES256.Checked;
            maskedTextBoxTCPPortAES256Key4_TextChanged(sender, e);
            buttonTCPAES256GenerateRandomKey.Enabled = checkBoxTCPPortAES256.Checked;
        }

        private void maskedTextBoxTCPPortAES256Key1_TextChanged(object sender, EventArgs e)
        {
            if (maskedTextBoxTCPPortAES256Key1.Enabled)
            {
                UInt64 TempKey;
                if (DoConvertTo64Key(maskedTextBoxTCPPortAES256Key1.Text, out TempKey))
                    pictureBoxTCPPort1.Image = DeviceMan.Properties.Resources.acc;
                else
                    pictureBoxTCPPort1.Image = DeviceMan.Properties.Resources.Cross;
            }
            else
                pictureBoxTCPPort1.Image = null;
        }

        private void maskedTextBoxTCPPortAES256Key2_TextChanged(object sender, EventArgs e)
        {
            if (maskedTextBoxTCPPortAES256Key2.Enabled)
            {
                UInt64 TempKey;
                if (DoConvertTo64Key(maskedTextBoxTCPPortAES256Key2.Text, out TempKey))
                    pictureBoxTCPPort2.Image = DeviceMan.Properties.Resources.acc;
                else
                    pictureBoxTCPPort2.Image = DeviceMan.Properties.Resources.Cross;
            }
            else
                pictureBoxTCPPort2.Image = null;
        }

        private void maskedTextBoxTCPPortAES256Key3_TextChanged(object sender, EventArgs e)
        {
            if (maskedTextBoxTCPPortAES256Key3.Enabled)
            {
                UInt64 TempKey;
                if (DoConvertTo64Key(maskedTextBoxTCPPortAES256Key3.Text, out TempKey))
                    pictureBoxTCPPort3.Image = DeviceMan.Properties.Resources.acc;
                else
                    pictureBoxTCPPort3.Image = DeviceMan.Properties.Resources.Cross;
            }
            else
                pictureBoxTCPPort3.Image = null;
        }

        private void maskedTextBoxTCPPortAES256Key4_TextChanged(object sender, EventArgs e)
        {
            if (maskedTextBoxTCPPortAES256Key4.Enabled)
            {
                UInt64 TempKey;
                if (DoConvertTo64Key(maskedTextBoxTCPPortAES256Key4.Text, out TempKey))
                    pictureBoxTCPPort4.Image = DeviceMan.Properties.Resources.acc;
                else
                    pictureBoxTCPPort4.Image = DeviceMan.Properties.Resources.Cross;
            }
            else
                pictureBoxTCPPort4.Image = null;
        }

        /// <summary>
        /// Parses one key line into 64 bits, high nibble first. Dashes are ignored, case is folded,
        /// and any other character or a digit count other than 16 returns false with OutKey left at
        /// 0.
        /// </summary>
        private bool DoConvertTo64Key(string AKeyStr, out UInt64 OutKey)
        {
            OutKey = 0;
            int LetterCount = 0;
            UInt64 ConvertedKey = 0;
            // ToUpper lets lowercase a–f pass the range check below.
            string UppCaseKeyStr = AKeyStr.ToUpper();
            if (UppCaseKeyStr.Length > 0)
            {
                for (int i = 0; i < UppCaseKeyStr.Length; i++)
                {
                    char AChar = UppCaseKeyStr[i];
                    // Each hex digit shifts the value four bits left and adds the digit:
                    // "01-23-45-67-89-AB-CD-EF" gives 0x0123456789ABCDEF.
                    if ((AChar >= '0') && (AChar <= '9'))
                    {
                        LetterCount++;
                        byte BiNib = (byte)(AChar - '0');
                        // Digit Nibble
                        ConvertedKey <<= 4;
                        ConvertedKey += (byte)(BiNib & 0x0F);
                    }
                    else if ((AChar >= 'A') && (AChar <= 'F'))
                    {
                        LetterCount++;
                        byte BiNib = (byte)((AChar - 'A') + 10);
                        // Alpha Nibble
                        ConvertedKey <<= 4;
                        ConvertedKey += (byte)(BiNib & 0x0F);
                    }
                    else if (AChar != '-')
                        return false;
                }
            }
            // An empty string gives 0 digits, and a string with more than 16 digits shifts its top
            // digits out; the count check rejects both.
            if (LetterCount != 16)
                return false;
            OutKey = ConvertedKey;
            return true;
        }

        /// <summary>
        /// Reverse of DoConvertTo64Key: eight bytes, most significant first, as uppercase two-digit
        /// hex joined by dashes, matching the key boxes' mask; 0 gives "00-00-00-00-00-00-00-00".
        /// </summary>
        private string DoConvertFrom64Key(UInt64 AKey)
        {
            // Example: 0x0123456789ABCDEF >> 56 is 0x01, giving "01", and the last byte gives
            // "EF".
            string KeyStr =  ((AKey >> 56) & 0xFF).ToString("X2");
                   KeyStr += "-" + ((AKey >> 48) & 0xFF).ToString("X2");
                   KeyStr += "-" + ((AKey >> 40) & 0xFF).ToString("X2");
                   KeyStr += "-" + ((AKey >> 32) & 0xFF).ToString("X2");
                   KeyStr += "-" + ((AKey >> 24) & 0xFF).ToString("X2");
                   KeyStr += "-" + ((AKey >> 16) & 0xFF).ToString("X2");
                   KeyStr += "-" + ((AKey >> 8) & 0xFF).ToString("X2");
                   KeyStr += "-" +  (AKey & 0xFF).ToString("X2");
            return KeyStr;
        }

        /// <summary>
        /// Each assignment raises that box's TextChanged handler, which updates its status icon
        /// when the box is enabled.
        /// </summary>
        private void DoSetAES256Key(UInt64 Key1, UInt64 Key2, UInt64 Key3, UInt64 Key4)
        {
            maskedTextBoxTCPPortAES256Key1.Text = DoConvertFrom64Key(Key1);
            maskedTextBoxTCPPortAES256Key2.Text = DoConvertFrom64Key(Key2);
            maskedTextBoxTCPPortAES256Key3.Text = DoConvertFrom64Key(Key3);
            maskedTextBoxTCPPortAES256Key4.Text = DoConvertFrom64Key(Key4);
        }

        /// <summary>
        /// Fills all four key lines with 32 random bytes (256 bits) from the platform's
        /// cryptographic random generator.
        /// </summary>
        private void buttonTCPAES256GenerateRandomKey_Click(object sender, EventArgs e)
        {
            // Generate Random Number
            UInt64[] OutKey = new UInt64[4];
            byte[] OutBytes = new byte[32];
            using (RandomNumberGenerator R = RandomNumberGenerator.Create())
                R.GetBytes(OutBytes);
            for (int i = 0; i < 4; i++)
            {
                UInt64 Seg = 0;
                for (int j = 0; j < 8; j++)
                {
                    Seg <<= 8;
                    Seg += (UInt64)OutBytes[(i * 8) + j];
                }
                OutKey[i] = Seg;
            }

            // Only the text boxes change; Settings gets the new key only when Save succeeds.
            DoSetAES256Key(OutKey[0], OutKey[1], OutKey[2], OutKey[3]);
        }

        /// <summary>
        /// Opens the font dialog on the current font and keeps any result other than Cancel.
        /// </summary>
        private void buttonTerminalFontChange_Click(object sender, EventArgs e)
        {
            terminalFontDialog.Font = ATerminalFont;
            DialogResult TheResult = terminalFontDialog.ShowDialog();
            if (TheResult != DialogResult.Cancel)
            {
                ATerminalFont = terminalFontDialog.Font;
                textBoxTerminalFont.Text = ATerminalFont.ToString();
            }
        }

        /// <summary>
        /// Resets to Courier New 10 pt regular, the same font InitializeSettings falls back to.
        /// </summary>
        private void buttonTerminalFontDefault_Click(object sender, EventArgs e)
        {
            Font DefaultFont = new Font("Courier New", 10, FontStyle.Regular, GraphicsUnit.Point, 0);
            ATerminalFont = DefaultFont;
            textBoxTerminalFont.Text = DefaultFont.ToString();
        }

        /// <summary>
        /// Disposes the designer's component container along with the form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds every control, lays each settings page out in its own tab page, and wires the
        /// event handlers used above. The key boxes use a mask of eight two-character groups
        /// separated by dashes, which is 16 positions per line, the digit count DoConvertTo64Key
        /// requires.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FormSettings));
            this.panelMainSettings = new Panel();
            this.splitContainerSettings = new SplitContainer();
            this.treeViewSettings = new TreeView();
            this.tabTerminal = new TabControl();
            this.tabPageAppSettings = new TabPage();
            this.panelApp = new Panel();
            this.checkBoxSyncReaderTime = new CheckBox();
            this.labelCaptureFilePath = new Label();
            this.buttonCaptureFilePathBrowse = new Button();
            this.textBoxCaptureFilePath = new TextBox();
            this.checkBoxDisplayRawCommunication = new CheckBox();
            this.comboBoxDateTimeFormat = new ComboBox();
            this.labelDateTimeFormat = new Label();
            this.tabPageComm = new TabPage();
            this.panelComm = new Panel();
            this.checkBoxSettingsComEchoLocal = new CheckBox();
            this.checkBoxSettingsComSendLE = new CheckBox();
            this.tabPageCommSerial = new TabPage();
            this.panelCommSerial = new Panel();
            this.panelSettingsComHandshake = new Panel();
            this.checkBoxSettingsComRTSEnabled = new CheckBox();
            this.checkBoxSettingsComDTREnabled = new CheckBox();
            this.radioButtonComHandshakeRTSXO = new RadioButton();
            this.radioButtonComHandshakeXO = new RadioButton();
            this.radioButtonComHandshakeRTS = new RadioButton();
            this.radioButtonComHandshakeNone = new RadioButton();
            this.labelSettingsComHandshake = new Label();
            this.panelSettingsComStopBits = new Panel();
            this.radioButtonComStopBits2 = new RadioButton();
            this.radioButtonComStopBits1p5 = new RadioButton();
            this.radioButtonComStopBits1 = new RadioButton();
            this.radioButtonComStopBits0 = new RadioButton();
            this.labelSettingsComStopBits = new Label();
            this.panelSettingsComDataBits = new Panel();
            this.radioButtonComDataBits9 = new RadioButton();
            this.radioButtonComDataBits8 = new RadioButton();
            this.labelSettingsComDataBits = new Label();
            this.panelSettingsComParity = new Panel();
            this.radioButtonComParitySpace = new RadioButton();
            this.radioButtonComParityOdd = new RadioButton();
            this.radioButtonComParityNone = new RadioButton();
            this.radioButtonComParityMark = new RadioButton();
            this.radioButtonComParityEven = new RadioButton();
            this.labelSettingsComParity = new Label();
            this.tabPageCommTCPIP = new TabPage();
            this.panelCommTCPIP = new Panel();
            this.buttonTCPAES256GenerateRandomKey = new Button();
            this.pictureBoxTCPPort4 = new PictureBox();
            this.maskedTextBoxTCPPortAES256Key4 = new MaskedTextBox();
            this.pictureBoxTCPPort3 = new PictureBox();
            this.maskedTextBoxTCPPortAES256Key3 = new MaskedTextBox();
            this.pictureBoxTCPPort2 = new PictureBox();
            this.maskedTextBoxTCPPortAES256Key2 = new MaskedTextBox();
            this.pictureBoxTCPPort1 = new PictureBox();
            this.maskedTextBoxTCPPortAES256Key1 = new MaskedTextBox();
            this.labelTCPPortAES256Key = new Label();
            this.checkBoxTCPPortAES256 = new CheckBox();
            this.textBoxTCPPortPassword = new TextBox();
            this.labelTCPPortPassword = new Label();
            this.checkBoxTCPPortPassword = new CheckBox();
            this.tabPageTerminal = new TabPage();
            this.panelTerminal = new Panel();
            this.textBoxTerminalFont = new TextBox();
            this.buttonTerminalFontDefault = new Button();
            this.buttonTerminalFontChange = new Button();
            this.labelTerminalFont = new Label();
            this.panelPageTitle = new Panel();
            this.labelPageTitle = new Label();
            this.terminalFontDialog = new FontDialog();
            this.panelControl = new Panel();
            this.buttonCancel = new Button();
            this.buttonOk = new Button();
            this.panelMainSettings.SuspendLayout();
            ((ISupportInitialize)(this.splitContainerSettings)).BeginInit();
            this.splitContainerSettings.Panel1.SuspendLayout();
            this.splitContainerSettings.Panel2.SuspendLayout();
            this.splitContainerSettings.SuspendLayout();
            this.tabTerminal.SuspendLayout();
            this.tabPageAppSettings.SuspendLayout();
            this.panelApp.SuspendLayout();
            this.tabPageComm.SuspendLayout();
            this.panelComm.SuspendLayout();
            this.tabPageCommSerial.SuspendLayout();
            this.panelCommSerial.SuspendLayout();
            this.panelSettingsComHandshake.SuspendLayout();
            this.panelSettingsComStopBits.SuspendLayout();
            this.panelSettingsComDataBits.SuspendLayout();
            this.panelSettingsComParity.SuspendLayout();
            this.tabPageCommTCPIP.SuspendLayout();
            this.panelCommTCPIP.SuspendLayout();
            ((ISupportInitialize)(this.pictureBoxTCPPort4)).BeginInit();
            ((ISupportInitialize)(this.pictureBoxTCPPort3)).BeginInit();
            ((ISupportInitialize)(this.pictureBoxTCPPort2)).BeginInit();
            ((ISupportInitialize)(this.pictureBoxTCPPort1)).BeginInit();
            this.tabPageTerminal.SuspendLayout();
            this.panelTerminal.SuspendLayout();
            this.panelPageTitle.SuspendLayout();
            this.panelControl.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelMainSettings
            // 
            this.panelMainSettings.Controls.Add(this.splitContainerSettings);
            this.panelMainSettings.Dock = DockStyle.Fill;
            this.panelMainSettings.Location = new Point(3, 3);
            this.panelMainSettings.Name = "panelMainSettings";
            this.panelMainSettings.Padding = new Padding(3);
            this.panelMainSettings.Size = new Size(578, 389);
            this.panelMainSettings.TabIndex = 3;
            // 
            // splitContainerSettings
            // 
            this.splitContainerSettings.Dock = DockStyle.Fill;
            this.splitContainerSettings.Location = new Point(3, 3);
            this.splitContainerSettings.Name = "splitContainerSettings";
            this.splitContainerSettings.Panel1.Controls.Add(this.treeViewSettings);
            this.splitContainerSettings.Panel1MinSize = 150;
            this.splitContainerSettings.Panel2.Controls.Add(this.tabTerminal);
            this.splitContainerSettings.Panel2.Controls.Add(this.panelPageTitle);
            this.splitContainerSettings.Panel2MinSize = 350;
            this.splitContainerSettings.Size = new Size(572, 383);
            this.splitContainerSettings.SplitterDistance = 150;
            this.splitContainerSettings.TabIndex = 0;
            // 
            // treeViewSettings
            // 
            this.treeViewSettings.Dock = DockStyle.Fill;
            this.treeViewSettings.Location = new Point(0, 0);
            this.treeViewSettings.Name = "treeViewSettings";
            this.treeViewSettings.Size = new Size(150, 383);
            this.treeViewSettings.TabIndex = 5;
            this.treeViewSettings.AfterSelect += new TreeViewEventHandler(this.treeViewSettings_AfterSelect);
            // 
            // tabTerminal
            // 
            this.tabTerminal.Controls.Add(this.tabPageAppSettings);
            this.tabTerminal.Controls.Add(this.tabPageComm);
            this.tabTerminal.Controls.Add(this.tabPageCommSerial);
            this.tabTerminal.Controls.Add(this.tabPageCommTCPIP);
            this.tabTerminal.Controls.Add(this.tabPageTerminal);
            this.tabTerminal.Dock = DockStyle.Fill;
            this.tabTerminal.Location = new Point(0, 25);
            this.tabTerminal.Name = "tabTerminal";
            this.tabTerminal.SelectedIndex = 0;
            this.tabTerminal.Size = new Size(418, 358);
            this.tabTerminal.TabIndex = 1;
            // 
            // tabPageAppSettings
            // 
            this.tabPageAppSettings.Controls.Add(this.panelApp);
            this.tabPageAppSettings.Location = new Point(4, 22);
            this.tabPageAppSettings.Name = "tabPageAppSettings";
            this.tabPageAppSettings.Padding = new Padding(3);
            this.tabPageAppSettings.Size = new Size(410, 332);
            this.tabPageAppSettings.TabIndex = 1;
            this.tabPageAppSettings.Text = "App";
            this.tabPageAppSettings.UseVisualStyleBackColor = true;
            // 
            // panelApp
            // 
            this.panelApp.AutoScroll = true;
            this.panelApp.Controls.Add(this.checkBoxSyncReaderTime);
            this.panelApp.Controls.Add(this.labelCaptureFilePath);
            this.panelApp.Controls.Add(this.buttonCaptureFilePathBrowse);
            this.panelApp.Controls.Add(this.textBoxCaptureFilePath);
            this.panelApp.Controls.Add(this.checkBoxDisplayRawCommunication);
            this.panelApp.Controls.Add(this.comboBoxDateTimeFormat);
            this.panelApp.Controls.Add(this.labelDateTimeFormat);
            this.panelApp.Dock = DockStyle.Fill;
            this.panelApp.Location = new Point(3, 3);
            this.panelApp.Name = "panelApp";
            this.panelApp.Size = new Size(404, 326);
            this.panelApp.TabIndex = 0;
            this.panelApp.TabStop = true;
            this.panelApp.Tag = "";
            // 
            // checkBoxSyncReaderTime
            // 
            this.checkBoxSyncReaderTime.AutoSize = true;
            this.checkBoxSyncReaderTime.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.checkBoxSyncReaderTime.Location = new Point(13, 80);
            this.checkBoxSyncReaderTime.Margin = new Padding(2);
            this.checkBoxSyncReaderTime.Name = "checkBoxSyncReaderTime";
            this.checkBoxSyncReaderTime.Size = new Size(307, 17);
            this.checkBoxSyncReaderTime.TabIndex = 6;
            this.checkBoxSyncReaderTime.Text = "Offer Reader Date/Time Synchronization With PC";
            this.checkBoxSyncReaderTime.UseVisualStyleBackColor = true;
            // 
            // labelCaptureFilePath
            // 
            this.labelCaptureFilePath.AutoSize = true;
            this.labelCaptureFilePath.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.labelCaptureFilePath.Location = new Point(10, 37);
            this.labelCaptureFilePath.Name = "labelCaptureFilePath";
            this.labelCaptureFilePath.Size = new Size(109, 13);
            this.labelCaptureFilePath.TabIndex = 2;
            this.labelCaptureFilePath.Text = "Capture File Path:";
            // 
            // buttonCaptureFilePathBrowse
            // 
            this.buttonCaptureFilePathBrowse.Location = new Point(334, 32);
            this.buttonCaptureFilePathBrowse.Name = "buttonCaptureFilePathBrowse";
            this.buttonCaptureFilePathBrowse.Size = new Size(67, 23);
            this.buttonCaptureFilePathBrowse.TabIndex = 4;
            this.buttonCaptureFilePathBrowse.Text = "Browse...";
            this.buttonCaptureFilePathBrowse.UseVisualStyleBackColor = true;
            this.buttonCaptureFilePathBrowse.Click += new EventHandler(this.buttonCaptureFilePathBrowse_Click);
            // 
            // textBoxCaptureFilePath
            // 
            this.textBoxCaptureFilePath.Location = new Point(129, 34);
            this.textBoxCaptureFilePath.Name = "textBoxCaptureFilePath";
            this.textBoxCaptureFilePath.ReadOnly = true;
            this.textBoxCaptureFilePath.Size = new Size(199, 20);
            this.textBoxCaptureFilePath.TabIndex = 3;
            // 
            // checkBoxDisplayRawCommunication
            // 
            this.checkBoxDisplayRawCommunication.AutoSize = true;
            this.checkBoxDisplayRawCommunication.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.checkBoxDisplayRawCommunication.Location = new Point(13, 59);
            this.checkBoxDisplayRawCommunication.Margin = new Padding(2);
            this.checkBoxDisplayRawCommunication.Name = "checkBoxDisplayRawCommunication";
            this.checkBoxDisplayRawCommunication.Size = new Size(257, 17);
            this.checkBoxDisplayRawCommunication.TabIndex = 5;
            this.checkBoxDisplayRawCommunication.Text = "Display Raw Communication with Reader";
            this.checkBoxDisplayRawCommunication.UseVisualStyleBackColor = true;
            // 
            // comboBoxDateTimeFormat
            // 
            this.comboBoxDateTimeFormat.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxDateTimeFormat.FormattingEnabled = true;
            this.comboBoxDateTimeFormat.Location = new Point(129, 7);
            this.comboBoxDateTimeFormat.Name = "comboBoxDateTimeFormat";
            this.comboBoxDateTimeFormat.Size = new Size(199, 21);
            this.comboBoxDateTimeFormat.TabIndex = 1;
            // 
            // labelDateTimeFormat
            // 
            this.labelDateTimeFormat.AutoSize = true;
            this.labelDateTimeFormat.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.labelDateTimeFormat.Location = new Point(10, 10);
            this.labelDateTimeFormat.Name = "labelDateTimeFormat";
            this.labelDateTimeFormat.Size = new Size(113, 13);
            this.labelDateTimeFormat.TabIndex = 0;
            this.labelDateTimeFormat.Text = "Date/Time Format:";
            // 
            // tabPageComm
            // 
            this.tabPageComm.Controls.Add(this.panelComm);
            this.tabPageComm.Location = new Point(4, 22);
            this.tabPageComm.Name = "tabPageComm";
            this.tabPageComm.Padding = new Padding(3);
            this.tabPageComm.Size = new Size(410, 332);
            this.tabPageComm.TabIndex = 5;
            this.tabPageComm.Text = "Comm";
            this.tabPageComm.UseVisualStyleBackColor = true;
            // 
            // panelComm
            // 
            this.panelComm.AutoScroll = true;
            this.panelComm.Controls.Add(this.checkBoxSettingsComEchoLocal);
            this.panelComm.Controls.Add(this.checkBoxSettingsComSendLE);
            this.panelComm.Dock = DockStyle.Fill;
            this.panelComm.Location = new Point(3, 3);
            this.panelComm.Name = "panelComm";
            this.panelComm.Size = new Size(404, 326);
            this.panelComm.TabIndex = 0;
            this.panelComm.TabStop = true;
            this.panelComm.Tag = "";
            // 
            // checkBoxSettingsComEchoLocal
            // 
            this.checkBoxSettingsComEchoLocal.AutoSize = true;
            this.checkBoxSettingsComEchoLocal.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.checkBoxSettingsComEchoLocal.Location = new Point(10, 33);
            this.checkBoxSettingsComEchoLocal.Name = "checkBoxSettingsComEchoLocal";
            this.checkBoxSettingsComEchoLocal.Size = new Size(203, 17);
            this.checkBoxSettingsComEchoLocal.TabIndex = 1;
            this.checkBoxSettingsComEchoLocal.Text = "Echo Typed Characters Locally";
            this.checkBoxSettingsComEchoLocal.UseVisualStyleBackColor = true;
            // 
            // checkBoxSettingsComSendLE
            // 
            this.checkBoxSettingsComSendLE.AutoSize = true;
            this.checkBoxSettingsComSendLE.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.checkBoxSettingsComSendLE.Location = new Point(10, 10);
            this.checkBoxSettingsComSendLE.Name = "checkBoxSettingsComSendLE";
            this.checkBoxSettingsComSendLE.Size = new Size(211, 17);
            this.checkBoxSettingsComSendLE.TabIndex = 0;
            this.checkBoxSettingsComSendLE.Text = "Send Line Ends With Line Feeds";
            this.checkBoxSettingsComSendLE.UseVisualStyleBackColor = true;
            // 
            // tabPageCommSerial
            // 
            this.tabPageCommSerial.Controls.Add(this.panelCommSerial);
            this.tabPageCommSerial.Location = new Point(4, 22);
            this.tabPageCommSerial.Name = "tabPageCommSerial";
            this.tabPageCommSerial.Padding = new Padding(3);
            this.tabPageCommSerial.Size = new Size(410, 332);
            this.tabPageCommSerial.TabIndex = 3;
            this.tabPageCommSerial.Text = "Comm-Serial";
            this.tabPageCommSerial.UseVisualStyleBackColor = true;
            // 
            // panelCommSerial
            // 
            this.panelCommSerial.AutoScroll = true;
            this.panelCommSerial.Controls.Add(this.panelSettingsComHandshake);
            this.panelCommSerial.Controls.Add(this.labelSettingsComHandshake);
            this.panelCommSerial.Controls.Add(this.panelSettingsComStopBits);
            this.panelCommSerial.Controls.Add(this.labelSettingsComStopBits);
            this.panelCommSerial.Controls.Add(this.panelSettingsComDataBits);
            this.panelCommSerial.Controls.Add(this.labelSettingsComDataBits);
            this.panelCommSerial.Controls.Add(this.panelSettingsComParity);
            this.panelCommSerial.Controls.Add(this.labelSettingsComParity);
            this.panelCommSerial.Dock = DockStyle.Fill;
            this.panelCommSerial.Location = new Point(3, 3);
            this.panelCommSerial.Name = "panelCommSerial";
            this.panelCommSerial.Size = new Size(404, 326);
            this.panelCommSerial.TabIndex = 0;
            this.panelCommSerial.TabStop = true;
            this.panelCommSerial.Tag = "";
            // 
            // panelSettingsComHandshake
            // 
            this.panelSettingsComHandshake.Controls.Add(this.checkBoxSettingsComRTSEnabled);
            this.panelSettingsComHandshake.Controls.Add(this.checkBoxSettingsComDTREnabled);
            this.panelSettingsComHandshake.Controls.Add(this.radioButtonComHandshakeRTSXO);
            this.panelSettingsComHandshake.Controls.Add(this.radioButtonComHandshakeXO);
            this.panelSettingsComHandshake.Controls.Add(this.radioButtonComHandshakeRTS);
            this.panelSettingsComHandshake.Controls.Add(this.radioButtonComHandshakeNone);
            this.panelSettingsComHandshake.Location = new Point(223, 112);
            this.panelSettingsComHandshake.Name = "panelSettingsComHandshake";
            this.panelSettingsComHandshake.Size = new Size(138, 120);
            this.panelSettingsComHandshake.TabIndex = 7;
            // 
            // checkBoxSettingsComRTSEnabled
            // 
            this.checkBoxSettingsComRTSEnabled.AutoSize = true;
            this.checkBoxSettingsComRTSEnabled.Location = new Point(0, 88);
            this.checkBoxSettingsComRTSEnabled.Name = "checkBoxSettingsComRTSEnabled";
            this.checkBoxSettingsComRTSEnabled.Size = new Size(90, 17);
            this.checkBoxSettingsComRTSEnabled.TabIndex = 10;
            this.checkBoxSettingsComRTSEnabled.Text = "RTS Enabled";
            this.checkBoxSettingsComRTSEnabled.UseVisualStyleBackColor = true;
            // 
            // checkBoxSettingsComDTREnabled
            // 
            this.checkBoxSettingsComDTREnabled.AutoSize = true;
            this.checkBoxSettingsComDTREnabled.Dock = DockStyle.Top;
            this.checkBoxSettingsComDTREnabled.Location = new Point(0, 68);
            this.checkBoxSettingsComDTREnabled.Name = "checkBoxSettingsComDTREnabled";
            this.checkBoxSettingsComDTREnabled.Padding = new Padding(0, 2, 0, 0);
            this.checkBoxSettingsComDTREnabled.Size = new Size(138, 19);
            this.checkBoxSettingsComDTREnabled.TabIndex = 9;
            this.checkBoxSettingsComDTREnabled.Text = "DTR Enabled";
            this.checkBoxSettingsComDTREnabled.UseVisualStyleBackColor = true;
            // 
            // radioButtonComHandshakeRTSXO
            // 
            this.radioButtonComHandshakeRTSXO.AutoSize = true;
            this.radioButtonComHandshakeRTSXO.Dock = DockStyle.Top;
            this.radioButtonComHandshakeRTSXO.Location = new Point(0, 51);
            this.radioButtonComHandshakeRTSXO.Margin = new Padding(0);
            this.radioButtonComHandshakeRTSXO.Name = "radioButtonComHandshakeRTSXO";
            this.radioButtonComHandshakeRTSXO.Size = new Size(138, 17);
            this.radioButtonComHandshakeRTSXO.TabIndex = 7;
            this.radioButtonComHandshakeRTSXO.Text = "RTS/CTS + XOn/XOff";
            this.radioButtonComHandshakeRTSXO.UseVisualStyleBackColor = true;
            // 
            // radioButtonComHandshakeXO
            // 
            this.radioButtonComHandshakeXO.AutoSize = true;
            this.radioButtonComHandshakeXO.Dock = DockStyle.Top;
            this.radioButtonComHandshakeXO.Location = new Point(0, 34);
            this.radioButtonComHandshakeXO.Margin = new Padding(0);
            this.radioButtonComHandshakeXO.Name = "radioButtonComHandshakeXO";
            this.radioButtonComHandshakeXO.Size = new Size(138, 17);
            this.radioButtonComHandshakeXO.TabIndex = 6;
            this.radioButtonComHandshakeXO.Text = "XOn/XOff";
            this.radioButtonComHandshakeXO.UseVisualStyleBackColor = true;
            // 
            // radioButtonComHandshakeRTS
            // 
            this.radioButtonComHandshakeRTS.AutoSize = true;
            this.radioButtonComHandshakeRTS.Dock = DockStyle.Top;
            this.radioButtonComHandshakeRTS.Location = new Point(0, 17);
            this.radioButtonComHandshakeRTS.Margin = new Padding(0);
            this.radioButtonComHandshakeRTS.Name = "radioButtonComHandshakeRTS";
            this.radioButtonComHandshakeRTS.Size = new Size(138, 17);
            this.radioButtonComHandshakeRTS.TabIndex = 5;
            this.radioButtonComHandshakeRTS.Text = "RTS/CTS";
            this.radioButtonComHandshakeRTS.UseVisualStyleBackColor = true;
            // 
            // radioButtonComHandshakeNone
            // 
            this.radioButtonComHandshakeNone.AutoSize = true;
            this.radioButtonComHandshakeNone.Dock = DockStyle.Top;
            this.radioButtonComHandshakeNone.Location = new Point(0, 0);
            this.radioButtonComHandshakeNone.Margin = new Padding(0);
            this.radioButtonComHandshakeNone.Name = "radioButtonComHandshakeNone";
            this.radioButtonComHandshakeNone.Size = new Size(138, 17);
            this.radioButtonComHandshakeNone.TabIndex = 4;
            this.radioButtonComHandshakeNone.Text = "None";
            this.radioButtonComHandshakeNone.UseVisualStyleBackColor = true;
            // 
            // labelSettingsComHandshake
            // 
            this.labelSettingsComHandshake.AutoSize = true;
            this.labelSettingsComHandshake.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.labelSettingsComHandshake.Location = new Point(136, 112);
            this.labelSettingsComHandshake.Name = "labelSettingsComHandshake";
            this.labelSettingsComHandshake.Size = new Size(81, 13);
            this.labelSettingsComHandshake.TabIndex = 6;
            this.labelSettingsComHandshake.Text = "Flow Control:";
            // 
            // panelSettingsComStopBits
            // 
            this.panelSettingsComStopBits.Controls.Add(this.radioButtonComStopBits2);
            this.panelSettingsComStopBits.Controls.Add(this.radioButtonComStopBits1p5);
            this.panelSettingsComStopBits.Controls.Add(this.radioButtonComStopBits1);
            this.panelSettingsComStopBits.Controls.Add(this.radioButtonComStopBits0);
            this.panelSettingsComStopBits.Location = new Point(78, 112);
            this.panelSettingsComStopBits.Name = "panelSettingsComStopBits";
            this.panelSettingsComStopBits.Size = new Size(61, 79);
            this.panelSettingsComStopBits.TabIndex = 5;
            // 
            // radioButtonComStopBits2
            // 
            this.radioButtonComStopBits2.AutoSize = true;
            this.radioButtonComStopBits2.Dock = DockStyle.Top;
            this.radioButtonComStopBits2.Location = new Point(0, 51);
            this.radioButtonComStopBits2.Margin = new Padding(0);
            this.radioButtonComStopBits2.Name = "radioButtonComStopBits2";
            this.radioButtonComStopBits2.Size = new Size(61, 17);
            this.radioButtonComStopBits2.TabIndex = 7;
            this.radioButtonComStopBits2.Text = "2";
            this.radioButtonComStopBits2.UseVisualStyleBackColor = true;
            // 
            // radioButtonComStopBits1p5
            // 
            this.radioButtonComStopBits1p5.AutoSize = true;
            this.radioButtonComStopBits1p5.Dock = DockStyle.Top;
            this.radioButtonComStopBits1p5.Location = new Point(0, 34);
            this.radioButtonComStopBits1p5.Margin = new Padding(0);
            this.radioButtonComStopBits1p5.Name = "radioButtonComStopBits1p5";
            this.radioButtonComStopBits1p5.Size = new Size(61, 17);
            this.radioButtonComStopBits1p5.TabIndex = 6;
            this.radioButtonComStopBits1p5.Text = "1.5";
            this.radioButtonComStopBits1p5.UseVisualStyleBackColor = true;
            // 
            // radioButtonComStopBits1
            // 
            this.radioButtonComStopBits1.AutoSize = true;
            this.radioButtonComStopBits1.Dock = DockStyle.Top;
            this.radioButtonComStopBits1.Location = new Point(0, 17);
            this.radioButtonComStopBits1.Margin = new Padding(0);
            this.radioButtonComStopBits1.Name = "radioButtonComStopBits1";
            this.radioButtonComStopBits1.Size = new Size(61, 17);
            this.radioButtonComStopBits1.TabIndex = 5;
            this.radioButtonComStopBits1.Text = "1";
            this.radioButtonComStopBits1.UseVisualStyleBackColor = true;
            // 
            // radioButtonComStopBits0
            // 
            this.radioButtonComStopBits0.AutoSize = true;
            this.radioButtonComStopBits0.Dock = DockStyle.Top;
            this.radioButtonComStopBits0.Location = new Point(0, 0);
            this.radioButtonComStopBits0.Margin = new Padding(0);
            this.radioButtonComStopBits0.Name = "radioButtonComStopBits0";
            this.radioButtonComStopBits0.Size = new Size(61, 17);
            this.radioButtonComStopBits0.TabIndex = 4;
            this.radioButtonComStopBits0.Text = "0";
            this.radioButtonComStopBits0.UseVisualStyleBackColor = true;
            // 
            // labelSettingsComStopBits
            // 
            this.labelSettingsComStopBits.AutoSize = true;
            this.labelSettingsComStopBits.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.labelSettingsComStopBits.Location = new Point(10, 112);
            this.labelSettingsComStopBits.Name = "labelSettingsComStopBits";
            this.labelSettingsComStopBits.Size = new Size(62, 13);
            this.labelSettingsComStopBits.TabIndex = 4;
            this.labelSettingsComStopBits.Text = "Stop Bits:";
            // 
            // panelSettingsComDataBits
            // 
            this.panelSettingsComDataBits.Controls.Add(this.radioButtonComDataBits9);
            this.panelSettingsComDataBits.Controls.Add(this.radioButtonComDataBits8);
            this.panelSettingsComDataBits.Location = new Point(220, 10);
            this.panelSettingsComDataBits.Name = "panelSettingsComDataBits";
            this.panelSettingsComDataBits.Size = new Size(84, 46);
            this.panelSettingsComDataBits.TabIndex = 3;
            // 
            // radioButtonComDataBits9
            // 
            this.radioButtonComDataBits9.AutoSize = true;
            this.radioButtonComDataBits9.Dock = DockStyle.Top;
            this.radioButtonComDataBits9.Location = new Point(0, 17);
            this.radioButtonComDataBits9.Margin = new Padding(0);
            this.radioButtonComDataBits9.Name = "radioButtonComDataBits9";
            this.radioButtonComDataBits9.Size = new Size(84, 17);
            this.radioButtonComDataBits9.TabIndex = 2;
            this.radioButtonComDataBits9.Text = "9";
            this.radioButtonComDataBits9.UseVisualStyleBackColor = true;
            // 
            // radioButtonComDataBits8
            // 
            this.radioButtonComDataBits8.AutoSize = true;
            this.radioButtonComDataBits8.Dock = DockStyle.Top;
            this.radioButtonComDataBits8.Location = new Point(0, 0);
            this.radioButtonComDataBits8.Margin = new Padding(0);
            this.radioButtonComDataBits8.Name = "radioButtonComDataBits8";
            this.radioButtonComDataBits8.Size = new Size(84, 17);
            this.radioButtonComDataBits8.TabIndex = 1;
            this.radioButtonComDataBits8.Text = "8";
            this.radioButtonComDataBits8.UseVisualStyleBackColor = true;
            // 
            // labelSettingsComDataBits
            // 
            this.labelSettingsComDataBits.AutoSize = true;
            this.labelSettingsComDataBits.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.labelSettingsComDataBits.Location = new Point(151, 10);
            this.labelSettingsComDataBits.Name = "labelSettingsComDataBits";
            this.labelSettingsComDataBits.Size = new Size(63, 13);
            this.labelSettingsComDataBits.TabIndex = 2;
            this.labelSettingsComDataBits.Text = "Data Bits:";
            // 
            // panelSettingsComParity
            // 
            this.panelSettingsComParity.AutoSize = true;
            this.panelSettingsComParity.Controls.Add(this.radioButtonComParitySpace);
            this.panelSettingsComParity.Controls.Add(this.radioButtonComParityOdd);
            this.panelSettingsComParity.Controls.Add(this.radioButtonComParityNone);
            this.panelSettingsComParity.Controls.Add(this.radioButtonComParityMark);
            this.panelSettingsComParity.Controls.Add(this.radioButtonComParityEven);
            this.panelSettingsComParity.Location = new Point(59, 10);
            this.panelSettingsComParity.Name = "panelSettingsComParity";
            this.panelSettingsComParity.Size = new Size(77, 96);
            this.panelSettingsComParity.TabIndex = 1;
            // 
            // radioButtonComParitySpace
            // 
            this.radioButtonComParitySpace.AutoSize = true;
            this.radioButtonComParitySpace.Dock = DockStyle.Top;
            this.radioButtonComParitySpace.Location = new Point(0, 68);
            this.radioButtonComParitySpace.Margin = new Padding(0);
            this.radioButtonComParitySpace.Name = "radioButtonComParitySpace";
            this.radioButtonComParitySpace.Size = new Size(77, 17);
            this.radioButtonComParitySpace.TabIndex = 5;
            this.radioButtonComParitySpace.Text = "Space";
            this.radioButtonComParitySpace.UseVisualStyleBackColor = true;
            // 
            // radioButtonComParityOdd
            // 
            this.radioButtonComParityOdd.AutoSize = true;
            this.radioButtonComParityOdd.Dock = DockStyle.Top;
            this.radioButtonComParityOdd.Location = new Point(0, 51);
            this.radioButtonComParityOdd.Margin = new Padding(0);
            this.radioButtonComParityOdd.Name = "radioButtonComParityOdd";
            this.radioButtonComParityOdd.Size = new Size(77, 17);
            this.radioButtonComParityOdd.TabIndex = 4;
            this.radioButtonComParityOdd.Text = "Odd";
            this.radioButtonComParityOdd.UseVisualStyleBackColor = true;
            // 
            // radioButtonComParityNone
            // 
            this.radioButtonComParityNone.AutoSize = true;
            this.radioButtonComParityNone.Dock = DockStyle.Top;
            this.radioButtonComParityNone.Location = new Point(0, 34);
            this.radioButtonComParityNone.Margin = new Padding(0);
            this.radioButtonComParityNone.Name = "radioButtonComParityNone";
            this.radioButtonComParityNone.Size = new Size(77, 17);
            this.radioButtonComParityNone.TabIndex = 3;
            this.radioButtonComParityNone.Text = "None";
            this.radioButtonComParityNone.UseVisualStyleBackColor = true;
            // 
            // radioButtonComParityMark
            // 
            this.radioButtonComParityMark.AutoSize = true;
            this.radioButtonComParityMark.Dock = DockStyle.Top;
            this.radioButtonComParityMark.Location = new Point(0, 17);
            this.radioButtonComParityMark.Margin = new Padding(0);
            this.radioButtonComParityMark.Name = "radioButtonComParityMark";
            this.radioButtonComParityMark.Size = new Size(77, 17);
            this.radioButtonComParityMark.TabIndex = 2;
            this.radioButtonComParityMark.Text = "Mark";
            this.radioButtonComParityMark.UseVisualStyleBackColor = true;
            // 
            // radioButtonComParityEven
            // 
            this.radioButtonComParityEven.AutoSize = true;
            this.radioButtonComParityEven.Dock = DockStyle.Top;
            this.radioButtonComParityEven.Location = new Point(0, 0);
            this.radioButtonComParityEven.Margin = new Padding(0);
            this.radioButtonComParityEven.Name = "radioButtonComParityEven";
            this.radioButtonComParityEven.Size = new Size(77, 17);
            this.radioButtonComParityEven.TabIndex = 1;
            this.radioButtonComParityEven.Text = "Even";
            this.radioButtonComParityEven.UseVisualStyleBackColor = true;
            // 
            // labelSettingsComParity
            // 
            this.labelSettingsComParity.AutoSize = true;
            this.labelSettingsComParity.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.labelSettingsComParity.Location = new Point(10, 10);
            this.labelSettingsComParity.Name = "labelSettingsComParity";
            this.labelSettingsComParity.Size = new Size(43, 13);
            this.labelSettingsComParity.TabIndex = 0;
            this.labelSettingsComParity.Text = "Parity:";
            // 
            // tabPageCommTCPIP
            // 
            this.tabPageCommTCPIP.Controls.Add(this.panelCommTCPIP);
            this.tabPageCommTCPIP.Location = new Point(4, 22);
            this.tabPageCommTCPIP.Name = "tabPageCommTCPIP";
            this.tabPageCommTCPIP.Padding = new Padding(3);
            this.tabPageCommTCPIP.Size = new Size(410, 332);
            this.tabPageCommTCPIP.TabIndex = 2;
            this.tabPageCommTCPIP.Text = "Comm-TCP/IP";
            this.tabPageCommTCPIP.UseVisualStyleBackColor = true;
            // 
            // panelCommTCPIP
            // 
            this.panelCommTCPIP.Controls.Add(this.buttonTCPAES256GenerateRandomKey);
            this.panelCommTCPIP.Controls.Add(this.pictureBoxTCPPort4);
            this.panelCommTCPIP.Controls.Add(this.maskedTextBoxTCPPortAES256Key4);
            this.panelCommTCPIP.Controls.Add(this.pictureBoxTCPPort3);
            this.panelCommTCPIP.Controls.Add(this.maskedTextBoxTCPPortAES256Key3);
            this.panelCommTCPIP.Controls.Add(this.pictureBoxTCPPort2);
            this.panelCommTCPIP.Controls.Add(this.maskedTextBoxTCPPortAES256Key2);
            this.panelCommTCPIP.Controls.Add(this.pictureBoxTCPPort1);
            this.panelCommTCPIP.Controls.Add(this.maskedTextBoxTCPPortAES256Key1);
            this.panelCommTCPIP.Controls.Add(this.labelTCPPortAES256Key);
            this.panelCommTCPIP.Controls.Add(this.checkBoxTCPPortAES256);
            this.panelCommTCPIP.Controls.Add(this.textBoxTCPPortPassword);
            this.panelCommTCPIP.Controls.Add(this.labelTCPPortPassword);
            this.panelCommTCPIP.Controls.Add(this.checkBoxTCPPortPassword);
            this.panelCommTCPIP.Dock = DockStyle.Fill;
            this.panelCommTCPIP.Location = new Point(3, 3);
            this.panelCommTCPIP.Name = "panelCommTCPIP";
            this.panelCommTCPIP.Size = new Size(404, 326);
            this.panelCommTCPIP.TabIndex = 0;
            // 
            // buttonTCPAES256GenerateRandomKey
            // 
            this.buttonTCPAES256GenerateRandomKey.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.buttonTCPAES256GenerateRandomKey.Location = new Point(78, 207);
            this.buttonTCPAES256GenerateRandomKey.Name = "buttonTCPAES256GenerateRandomKey";
            this.buttonTCPAES256GenerateRandomKey.Size = new Size(198, 23);
            this.buttonTCPAES256GenerateRandomKey.TabIndex = 9;
            this.buttonTCPAES256GenerateRandomKey.Text = "Generate New Random Key";
            this.buttonTCPAES256GenerateRandomKey.UseVisualStyleBackColor = true;
            this.buttonTCPAES256GenerateRandomKey.Click += new EventHandler(this.buttonTCPAES256GenerateRandomKey_Click);
            // 
            // pictureBoxTCPPort4
            // 
            this.pictureBoxTCPPort4.Image = ((Image)(resources.GetObject("pictureBoxTCPPort4.Image")));
            this.pictureBoxTCPPort4.Location = new Point(282, 182);
            this.pictureBoxTCPPort4.Name = "pictureBoxTCPPort4";
            this.pictureBoxTCPPort4.Size = new Size(20, 18);
            this.pictureBoxTCPPort4.TabIndex = 28;
            this.pictureBoxTCPPort4.TabStop = false;
            // 
            // maskedTextBoxTCPPortAES256Key4
            // 
            this.maskedTextBoxTCPPortAES256Key4.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.maskedTextBoxTCPPortAES256Key4.Location = new Point(78, 181);
            this.maskedTextBoxTCPPortAES256Key4.Mask = "AA-AA-AA-AA-AA-AA-AA-AA";
            this.maskedTextBoxTCPPortAES256Key4.Name = "maskedTextBoxTCPPortAES256Key4";
            this.maskedTextBoxTCPPortAES256Key4.Size = new Size(198, 20);
            this.maskedTextBoxTCPPortAES256Key4.TabIndex = 8;
            this.maskedTextBoxTCPPortAES256Key4.TextChanged += new EventHandler(this.maskedTextBoxTCPPortAES256Key4_TextChanged);
            // 
            // pictureBoxTCPPort3
            // 
            this.pictureBoxTCPPort3.Image = ((Image)(resources.GetObject("pictureBoxTCPPort3.Image")));
            this.pictureBoxTCPPort3.Location = new Point(282, 156);
            this.pictureBoxTCPPort3.Name = "pictureBoxTCPPort3";
            this.pictureBoxTCPPort3.Size = new Size(20, 18);
            this.pictureBoxTCPPort3.TabIndex = 26;
            this.pictureBoxTCPPort3.TabStop = false;
            // 
            // maskedTextBoxTCPPortAES256Key3
            // 
            this.maskedTextBoxTCPPortAES256Key3.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.maskedTextBoxTCPPortAES256Key3.Location = new Point(78, 155);
            this.maskedTextBoxTCPPortAES256Key3.Mask = "AA-AA-AA-AA-AA-AA-AA-AA";
            this.maskedTextBoxTCPPortAES256Key3.Name = "maskedTextBoxTCPPortAES256Key3";
            this.maskedTextBoxTCPPortAES256Key3.Size = new Size(198, 20);
            this.maskedTextBoxTCPPortAES256Key3.TabIndex = 7;
            this.maskedTextBoxTCPPortAES256Key3.TextChanged += new EventHandler(this.maskedTextBoxTCPPortAES256Key3_TextChanged);
            // 
            // pictureBoxTCPPort2
            // 
            this.pictureBoxTCPPort2.Image = ((Image)(resources.GetObject("pictureBoxTCPPort2.Image")));
            this.pictureBoxTCPPort2.Location = new Point(282, 130);
            this.pictureBoxTCPPort2.Name = "pictureBoxTCPPort2";
            this.pictureBoxTCPPort2.Size = new Size(20, 18);
            this.pictureBoxTCPPort2.TabIndex = 24;
            this.pictureBoxTCPPort2.TabStop = false;
            // 
            // maskedTextBoxTCPPortAES256Key2
            // 
            this.maskedTextBoxTCPPortAES256Key2.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.maskedTextBoxTCPPortAES256Key2.Location = new Point(78, 129);
            this.maskedTextBoxTCPPortAES256Key2.Mask = "AA-AA-AA-AA-AA-AA-AA-AA";
            this.maskedTextBoxTCPPortAES256Key2.Name = "maskedTextBoxTCPPortAES256Key2";
            this.maskedTextBoxTCPPortAES256Key2.Size = new Size(198, 20);
            this.maskedTextBoxTCPPortAES256Key2.TabIndex = 6;
            this.maskedTextBoxTCPPortAES256Key2.TextChanged += new EventHandler(this.maskedTextBoxTCPPortAES256Key2_TextChanged);
            // 
            // pictureBoxTCPPort1
            // 
            this.pictureBoxTCPPort1.Image = ((Image)(resources.GetObject("pictureBoxTCPPort1.Image")));
            this.pictureBoxTCPPort1.Location = new Point(282, 104);
            this.pictureBoxTCPPort1.Name = "pictureBoxTCPPort1";
            this.pictureBoxTCPPort1.Size = new Size(20, 18);
            this.pictureBoxTCPPort1.TabIndex = 22;
            this.pictureBoxTCPPort1.TabStop = false;
            // 
            // maskedTextBoxTCPPortAES256Key1
            // 
            this.maskedTextBoxTCPPortAES256Key1.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.maskedTextBoxTCPPortAES256Key1.Location = new Point(78, 103);
            this.maskedTextBoxTCPPortAES256Key1.Mask = "AA-AA-AA-AA-AA-AA-AA-AA";
            this.maskedTextBoxTCPPortAES256Key1.Name = "maskedTextBoxTCPPortAES256Key1";
            this.maskedTextBoxTCPPortAES256Key1.Size = new Size(198, 20);
            this.maskedTextBoxTCPPortAES256Key1.TabIndex = 5;
            this.maskedTextBoxTCPPortAES256Key1.TextChanged += new EventHandler(this.maskedTextBoxTCPPortAES256Key1_TextChanged);
            // 
            // labelTCPPortAES256Key
            // 
            this.labelTCPPortAES256Key.AutoSize = true;
            this.labelTCPPortAES256Key.Location = new Point(17, 87);
            this.labelTCPPortAES256Key.Name = "labelTCPPortAES256Key";
            this.labelTCPPortAES256Key.Size = new Size(126, 13);
            this.labelTCPPortAES256Key.TabIndex = 4;
            this.labelTCPPortAES256Key.Text = "AES-256 Encryption Key:";
            // 
            // checkBoxTCPPortAES256
            // 
            this.checkBoxTCPPortAES256.AutoSize = true;
            this.checkBoxTCPPortAES256.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.checkBoxTCPPortAES256.Location = new Point(10, 61);
            this.checkBoxTCPPortAES256.Name = "checkBoxTCPPortAES256";
            this.checkBoxTCPPortAES256.Size = new Size(250, 17);
            this.checkBoxTCPPortAES256.TabIndex = 3;
            this.checkBoxTCPPortAES256.Text = "Channel 1 AES-256 Encryption Enabled";
            this.checkBoxTCPPortAES256.UseVisualStyleBackColor = true;
            this.checkBoxTCPPortAES256.CheckedChanged += new EventHandler(this.checkBoxTCPPortAES256_CheckedChanged);
            // 
            // textBoxTCPPortPassword
            // 
            this.textBoxTCPPortPassword.Location = new Point(78, 33);
            this.textBoxTCPPortPassword.Name = "textBoxTCPPortPassword";
            this.textBoxTCPPortPassword.PasswordChar = '*';
            this.textBoxTCPPortPassword.Size = new Size(198, 20);
            this.textBoxTCPPortPassword.TabIndex = 2;
            // 
            // labelTCPPortPassword
            // 
            this.labelTCPPortPassword.AutoSize = true;
            this.labelTCPPortPassword.Location = new Point(17, 36);
            this.labelTCPPortPassword.Name = "labelTCPPortPassword";
            this.labelTCPPortPassword.Size = new Size(56, 13);
            this.labelTCPPortPassword.TabIndex = 1;
            this.labelTCPPortPassword.Text = "Password:";
            // 
            // checkBoxTCPPortPassword
            // 
            this.checkBoxTCPPortPassword.AutoSize = true;
            this.checkBoxTCPPortPassword.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.checkBoxTCPPortPassword.Location = new Point(10, 10);
            this.checkBoxTCPPortPassword.Name = "checkBoxTCPPortPassword";
            this.checkBoxTCPPortPassword.Size = new Size(191, 17);
            this.checkBoxTCPPortPassword.TabIndex = 0;
            this.checkBoxTCPPortPassword.Text = "Channel 1 Password Enabled";
            this.checkBoxTCPPortPassword.UseVisualStyleBackColor = true;
            this.checkBoxTCPPortPassword.CheckedChanged += new EventHandler(this.checkBoxTCPPortPassword_CheckedChanged);
            // 
            // tabPageTerminal
            // 
            this.tabPageTerminal.Controls.Add(this.panelTerminal);
            this.tabPageTerminal.Location = new Point(4, 22);
            this.tabPageTerminal.Name = "tabPageTerminal";
            this.tabPageTerminal.Padding = new Padding(3);
            this.tabPageTerminal.Size = new Size(410, 332);
            this.tabPageTerminal.TabIndex = 6;
            this.tabPageTerminal.Text = "Terminal";
            this.tabPageTerminal.UseVisualStyleBackColor = true;
            // 
            // panelTerminal
            // 
            this.panelTerminal.Controls.Add(this.textBoxTerminalFont);
            this.panelTerminal.Controls.Add(this.buttonTerminalFontDefault);
            this.panelTerminal.Controls.Add(this.buttonTerminalFontChange);
            this.panelTerminal.Controls.Add(this.labelTerminalFont);
            this.panelTerminal.Dock = DockStyle.Fill;
            this.panelTerminal.Location = new Point(3, 3);
            this.panelTerminal.Name = "panelTerminal";
            this.panelTerminal.Size = new Size(404, 326);
            this.panelTerminal.TabIndex = 0;
            // 
            // textBoxTerminalFont
            // 
            this.textBoxTerminalFont.Location = new Point(52, 7);
            this.textBoxTerminalFont.Name = "textBoxTerminalFont";
            this.textBoxTerminalFont.ReadOnly = true;
            this.textBoxTerminalFont.Size = new Size(349, 20);
            this.textBoxTerminalFont.TabIndex = 1;
            this.textBoxTerminalFont.TabStop = false;
            // 
            // buttonTerminalFontDefault
            // 
            this.buttonTerminalFontDefault.Location = new Point(153, 33);
            this.buttonTerminalFontDefault.Name = "buttonTerminalFontDefault";
            this.buttonTerminalFontDefault.Size = new Size(115, 23);
            this.buttonTerminalFontDefault.TabIndex = 3;
            this.buttonTerminalFontDefault.Text = "Set Default Font";
            this.buttonTerminalFontDefault.UseVisualStyleBackColor = true;
            this.buttonTerminalFontDefault.Click += new EventHandler(this.buttonTerminalFontDefault_Click);
            // 
            // buttonTerminalFontChange
            // 
            this.buttonTerminalFontChange.Location = new Point(52, 33);
            this.buttonTerminalFontChange.Name = "buttonTerminalFontChange";
            this.buttonTerminalFontChange.Size = new Size(95, 23);
            this.buttonTerminalFontChange.TabIndex = 2;
            this.buttonTerminalFontChange.Text = "Choose Font";
            this.buttonTerminalFontChange.UseVisualStyleBackColor = true;
            this.buttonTerminalFontChange.Click += new EventHandler(this.buttonTerminalFontChange_Click);
            // 
            // labelTerminalFont
            // 
            this.labelTerminalFont.AutoSize = true;
            this.labelTerminalFont.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.labelTerminalFont.Location = new Point(10, 10);
            this.labelTerminalFont.Name = "labelTerminalFont";
            this.labelTerminalFont.Size = new Size(36, 13);
            this.labelTerminalFont.TabIndex = 0;
            this.labelTerminalFont.Text = "Font:";
            // 
            // panelPageTitle
            // 
            this.panelPageTitle.Controls.Add(this.labelPageTitle);
            this.panelPageTitle.Dock = DockStyle.Top;
            this.panelPageTitle.Location = new Point(0, 0);
            this.panelPageTitle.Name = "panelPageTitle";
            this.panelPageTitle.Padding = new Padding(1);
            this.panelPageTitle.Size = new Size(418, 25);
            this.panelPageTitle.TabIndex = 0;
            // 
            // labelPageTitle
            // 
            this.labelPageTitle.BackColor = Color.Transparent;
            this.labelPageTitle.Dock = DockStyle.Fill;
            this.labelPageTitle.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.labelPageTitle.Location = new Point(1, 1);
            this.labelPageTitle.Name = "labelPageTitle";
            this.labelPageTitle.Size = new Size(416, 23);
            this.labelPageTitle.TabIndex = 0;
            this.labelPageTitle.Text = "labelPageTitle";
            this.labelPageTitle.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // terminalFontDialog
            // 
            this.terminalFontDialog.Color = SystemColors.ControlText;
            // 
            // panelControl
            // 
            this.panelControl.Controls.Add(this.buttonCancel);
            this.panelControl.Controls.Add(this.buttonOk);
            this.panelControl.Dock = DockStyle.Bottom;
            this.panelControl.Location = new Point(3, 392);
            this.panelControl.Name = "panelControl";
            this.panelControl.Size = new Size(578, 66);
            this.panelControl.TabIndex = 4;
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = AnchorStyles.Right;
            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.buttonCancel.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.buttonCancel.Image = DeviceMan.Properties.Resources.close_32;
            this.buttonCancel.Location = new Point(436, 12);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new Size(130, 42);
            this.buttonCancel.TabIndex = 3;
            this.buttonCancel.Text = "  Cancel";
            this.buttonCancel.TextAlign = ContentAlignment.MiddleRight;
            this.buttonCancel.TextImageRelation = TextImageRelation.ImageBeforeText;
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // buttonOk
            // 
            this.buttonOk.Anchor = AnchorStyles.Left;
            this.buttonOk.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.buttonOk.Image = DeviceMan.Properties.Resources.save_32;
            this.buttonOk.Location = new Point(12, 12);
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Size = new Size(120, 42);
            this.buttonOk.TabIndex = 2;
            this.buttonOk.Text = "  Save";
            this.buttonOk.TextAlign = ContentAlignment.MiddleRight;
            this.buttonOk.TextImageRelation = TextImageRelation.ImageBeforeText;
            this.buttonOk.UseVisualStyleBackColor = true;
            this.buttonOk.Click += new EventHandler(this.buttonOk_Click);
            // 
            // FormSettings
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(584, 461);
            this.Controls.Add(this.panelMainSettings);
            this.Controls.Add(this.panelControl);
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new Size(598, 494);
            this.Name = "FormSettings";
            this.Padding = new Padding(3);
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Velnoria Device Manager";
            this.Load += new EventHandler(this.FormSettings_Load);
            this.panelMainSettings.ResumeLayout(false);
            this.splitContainerSettings.Panel1.ResumeLayout(false);
            this.splitContainerSettings.Panel2.ResumeLayout(false);
            ((ISupportInitialize)(this.splitContainerSettings)).EndInit();
            this.splitContainerSettings.ResumeLayout(false);
            this.tabTerminal.ResumeLayout(false);
            this.tabPageAppSettings.ResumeLayout(false);
            this.panelApp.ResumeLayout(false);
            this.panelApp.PerformLayout();
            this.tabPageComm.ResumeLayout(false);
            this.panelComm.ResumeLayout(false);
            this.panelComm.PerformLayout();
            this.tabPageCommSerial.ResumeLayout(false);
            this.panelCommSerial.ResumeLayout(false);
            this.panelCommSerial.PerformLayout();
            this.panelSettingsComHandshake.ResumeLayout(false);
            this.panelSettingsComHandshake.PerformLayout();
            this.panelSettingsComStopBits.ResumeLayout(false);
            this.panelSettingsComStopBits.PerformLayout();
            this.panelSettingsComDataBits.ResumeLayout(false);
            this.panelSettingsComDataBits.PerformLayout();
            this.panelSettingsComParity.ResumeLayout(false);
            this.panelSettingsComParity.PerformLayout();
            this.tabPageCommTCPIP.ResumeLayout(false);
            this.panelCommTCPIP.ResumeLayout(false);
            this.panelCommTCPIP.PerformLayout();
            ((ISupportInitialize)(this.pictureBoxTCPPort4)).EndInit();
            ((ISupportInitialize)(this.pictureBoxTCPPort3)).EndInit();
            ((ISupportInitialize)(this.pictureBoxTCPPort2)).EndInit();
            ((ISupportInitialize)(this.pictureBoxTCPPort1)).EndInit();
            this.tabPageTerminal.ResumeLayout(false);
            this.panelTerminal.ResumeLayout(false);
            this.panelTerminal.PerformLayout();
            this.panelPageTitle.ResumeLayout(false);
            this.panelControl.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
