/*
 * Edits one servo's settings, kept in a single settings object, and moves them between on-screen
 * controls, .kpd files and a serial port. Picking a port opens it and reads the servo's model
 * number and settings block. ShowData then copies every value into the track bars and check boxes,
 * and each control's change handler writes the user's edit back into the same object. Writing
 * sends that object as one checksummed frame and reloads it from the reply. The Write button stays
 * disabled until a read succeeds. Model changes need confirmation and are undone through
 * servoModelIndex.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Reflection;
using System.Windows.Forms;
using IcsServoManager.Properties;

namespace IcsServoManager
{
    public class MainForm : Form
    {
        /// <summary>
        /// kpdファイルジャンプテーブル
        /// キーがファイル名
        /// 内容がフルパス
        /// </summary>
        private Dictionary<string, string> kpdFiles = new Dictionary<string, string>();

        /// <summary>
        /// Shared settings object. ShowData reads it, the change handlers write single fields into
        /// it, and serial replies overwrite it byte by byte through its indexer.
        /// </summary>
        private RSx rsx = new RSx();
        /// <summary>
        /// Used only by AssignDeviceNames to get the table that maps device names to port names.
        /// </summary>
        private ManagedDevices devices = new ManagedDevices();

        /// <summary>
        /// Read only in the constructor, so it must be set before the form is created. The wider
        /// window shows the right-hand column of controls, placed at x from 438, which the narrow
        /// width hides.
        /// </summary>
        public static bool IsWorksMode = false;


        /// <summary>
        /// コンポート名とデバイス名の対応ディクショナリ
        /// キーがデバイス名、値がコンポート名
        /// </summary>
        private Dictionary<string, string> devicesTable;

        /// <summary>
        /// Model index last read from or written to the servo, -1 before any. A cancelled model
        /// change returns the selector to it.
        /// </summary>
        private int servoModelIndex = -1;


        #region == フォームイベント ==

        /// <summary>
        /// Builds the controls, appends the assembly version to the title, sizes the window for the
        /// mode and sets starting positions for the offset and balance bars.
        /// </summary>
        public MainForm()
        {
            InitializeComponent();
            Assembly asm = Assembly.GetExecutingAssembly();
            this.Text += string.Format(" Ver.{0}", asm.GetName().Version);
            if (IsWorksMode)
            {
                // Twice the single-column width, so both columns of the 850-pixel-wide layout are
                // visible.
                this.Width = 428 + 428;
            }
            else
            {
                this.Width = 428;
            }

            //フォントサイズはシステムに依存するので自動取得し合わせます
            this.Font = SystemInformation.MenuFont;

            // Set after InitializeComponent so they replace the zero positions the designer gives
            // these three bars.
            offsetTrackBar.Position = 128;
            balanceHTrackBar.Position = 58981;
            balanceLTrackBar.Position = 58981;
        }

        #endregion

        #region == Windowsフォームデザイナにより生成されたコード ==

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
        protected override void Dispose(bool disposing)
        {
            // components holds the serial port, so disposing the form also disposes the port.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.loadButton = new System.Windows.Forms.ToolStripButton();
            this.saveButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripLabel1 = new System.Windows.Forms.ToolStripLabel();
            this.comSelectBox = new System.Windows.Forms.ToolStripComboBox();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripLabel2 = new System.Windows.Forms.ToolStripLabel();
            this.servoSelectBox = new System.Windows.Forms.ToolStripComboBox();
            this.strc1TrackBar = new IcsServoManager.LabelTrackBar();
            this.speedTrackBar = new IcsServoManager.LabelTrackBar();
            this.strc2TrackBar = new IcsServoManager.LabelTrackBar();
            this.punchTrackBar = new IcsServoManager.LabelTrackBar();
            this.dbandTrackBar = new IcsServoManager.LabelTrackBar();
            this.dampTrackBar = new IcsServoManager.LabelTrackBar();
            this.currLimitTrackBar = new IcsServoManager.LabelTrackBar();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.revOnRadioButton = new System.Windows.Forms.RadioButton();
            this.revOffRadioButton = new System.Windows.Forms.RadioButton();
            this.readButton = new System.Windows.Forms.Button();
            this.writeButton = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.modelTypeTextBox = new System.Windows.Forms.TextBox();
            this.bupTrackBar = new IcsServoManager.LabelTrackBar();
            this.protectTrackBar = new IcsServoManager.LabelTrackBar();
            this.balanceLTrackBar = new IcsServoManager.LabelTrackBar();
            this.constTrackBar = new IcsServoManager.LabelTrackBar();
            this.offsetTrackBar = new IcsServoManager.LabelTrackBar();
            this.freq1CheckBox = new System.Windows.Forms.CheckBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.freq2CheckBox = new System.Windows.Forms.CheckBox();
            this.overWriteCheckBox = new System.Windows.Forms.CheckBox();
            this.label2 = new System.Windows.Forms.Label();
            this.modelSelectBox = new System.Windows.Forms.ComboBox();
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.serialPort = new System.IO.Ports.SerialPort(this.components);
            this.balanceHTrackBar = new IcsServoManager.LabelTrackBar();
            this.toolStrip1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStrip1
            // 
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.loadButton,
            this.saveButton,
            this.toolStripSeparator1,
            this.toolStripLabel1,
            this.comSelectBox,
            this.toolStripSeparator2,
            this.toolStripLabel2,
            this.servoSelectBox});
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(850, 25);
            this.toolStrip1.TabIndex = 2;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // loadButton
            // 
            this.loadButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.loadButton.Image = global::IcsServoManager.Properties.Resources.openHS;
            this.loadButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.loadButton.Name = "loadButton";
            this.loadButton.Size = new System.Drawing.Size(23, 22);
            this.loadButton.Text = "toolStripButton1";
            this.loadButton.ToolTipText = "Load setting file";
            this.loadButton.Click += new System.EventHandler(this.loadButton_Click);
            // 
            // saveButton
            // 
            this.saveButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.saveButton.Image = global::IcsServoManager.Properties.Resources.saveHS;
            this.saveButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.saveButton.Name = "saveButton";
            this.saveButton.Size = new System.Drawing.Size(23, 22);
            this.saveButton.Text = "toolStripButton2";
            this.saveButton.ToolTipText = "Save setting file";
            this.saveButton.Click += new System.EventHandler(this.saveButton_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripLabel1
            // 
            this.toolStripLabel1.Name = "toolStripLabel1";
            this.toolStripLabel1.Size = new System.Drawing.Size(32, 22);
            this.toolStripLabel1.Text = "COM";
            // 
            // comSelectBox
            // 
            this.comSelectBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comSelectBox.Name = "comSelectBox";
            this.comSelectBox.Size = new System.Drawing.Size(160, 25);
            this.comSelectBox.SelectedIndexChanged += new System.EventHandler(this.comSelectBox_SelectedIndexChanged);
            this.comSelectBox.DropDown += new System.EventHandler(this.comSelectBox_DropDown);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripLabel2
            // 
            this.toolStripLabel2.Name = "toolStripLabel2";
            this.toolStripLabel2.Size = new System.Drawing.Size(26, 22);
            this.toolStripLabel2.Text = "File";
            // 
            // servoSelectBox
            // 
            this.servoSelectBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.servoSelectBox.Name = "servoSelectBox";
            this.servoSelectBox.Size = new System.Drawing.Size(125, 25);
            this.servoSelectBox.SelectedIndexChanged += new System.EventHandler(this.servoSelectBox_SelectedIndexChanged);
            this.servoSelectBox.DropDown += new System.EventHandler(this.servoSelectBox_DropDown);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.revOnRadioButton);
            this.groupBox2.Controls.Add(this.revOffRadioButton);
            this.groupBox2.Location = new System.Drawing.Point(12, 335);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(400, 48);
            this.groupBox2.TabIndex = 10;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Reverse";
            // 
            // revOnRadioButton
            // 
            this.revOnRadioButton.AutoSize = true;
            this.revOnRadioButton.Location = new System.Drawing.Point(97, 20);
            this.revOnRadioButton.Name = "revOnRadioButton";
            this.revOnRadioButton.Size = new System.Drawing.Size(93, 22);
            this.revOnRadioButton.TabIndex = 2;
            this.revOnRadioButton.TabStop = true;
            this.revOnRadioButton.Text = "Reverse On";
            this.revOnRadioButton.UseVisualStyleBackColor = true;
            this.revOnRadioButton.MouseClick += new System.Windows.Forms.MouseEventHandler(this.reverseRadioButton_MouseClick);
            // 
            // revOffRadioButton
            // 
            this.revOffRadioButton.AutoSize = true;
            this.revOffRadioButton.Location = new System.Drawing.Point(210, 20);
            this.revOffRadioButton.Name = "revOffRadioButton";
            this.revOffRadioButton.Size = new System.Drawing.Size(94, 22);
            this.revOffRadioButton.TabIndex = 3;
            this.revOffRadioButton.TabStop = true;
            this.revOffRadioButton.Text = "Reverse Off";
            this.revOffRadioButton.UseVisualStyleBackColor = true;
            this.revOffRadioButton.MouseClick += new System.Windows.Forms.MouseEventHandler(this.reverseRadioButton_MouseClick);
            // 
            // readButton
            // 
            this.readButton.Image = global::IcsServoManager.Properties.Resources.ZoomHS;
            this.readButton.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.readButton.Location = new System.Drawing.Point(42, 389);
            this.readButton.Name = "readButton";
            this.readButton.Size = new System.Drawing.Size(160, 42);
            this.readButton.TabIndex = 11;
            this.readButton.Text = "Read";
            this.readButton.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.readButton.UseVisualStyleBackColor = true;
            this.readButton.Click += new System.EventHandler(this.readButton_Click);
            // 
            // writeButton
            // 
            this.writeButton.Enabled = false;
            this.writeButton.Image = global::IcsServoManager.Properties.Resources.EditTableHS;
            this.writeButton.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.writeButton.Location = new System.Drawing.Point(223, 389);
            this.writeButton.Name = "writeButton";
            this.writeButton.Size = new System.Drawing.Size(160, 42);
            this.writeButton.TabIndex = 12;
            this.writeButton.Text = "Write";
            this.writeButton.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.writeButton.UseVisualStyleBackColor = true;
            this.writeButton.Click += new System.EventHandler(this.writeButton_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 41);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(36, 18);
            this.label1.TabIndex = 13;
            this.label1.Text = "Type";
            // 
            // modelTypeTextBox
            // 
            this.modelTypeTextBox.Location = new System.Drawing.Point(63, 37);
            this.modelTypeTextBox.Name = "modelTypeTextBox";
            this.modelTypeTextBox.Size = new System.Drawing.Size(167, 25);
            this.modelTypeTextBox.TabIndex = 14;
            this.modelTypeTextBox.TextChanged += new System.EventHandler(this.modelTypeTextBox_TextChanged);
            // 
            // freq1CheckBox
            // 
            this.freq1CheckBox.AutoSize = true;
            this.freq1CheckBox.Location = new System.Drawing.Point(90, 21);
            this.freq1CheckBox.Name = "freq1CheckBox";
            this.freq1CheckBox.Size = new System.Drawing.Size(98, 22);
            this.freq1CheckBox.TabIndex = 0;
            this.freq1CheckBox.Text = "Frequency 1";
            this.freq1CheckBox.UseVisualStyleBackColor = true;
            this.freq1CheckBox.MouseClick += new System.Windows.Forms.MouseEventHandler(this.reverseRadioButton_MouseClick);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.freq2CheckBox);
            this.groupBox1.Controls.Add(this.freq1CheckBox);
            this.groupBox1.Location = new System.Drawing.Point(439, 379);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(398, 48);
            this.groupBox1.TabIndex = 22;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Drive Frequency";
            // 
            // freq2CheckBox
            // 
            this.freq2CheckBox.AutoSize = true;
            this.freq2CheckBox.Location = new System.Drawing.Point(211, 21);
            this.freq2CheckBox.Name = "freq2CheckBox";
            this.freq2CheckBox.Size = new System.Drawing.Size(98, 22);
            this.freq2CheckBox.TabIndex = 1;
            this.freq2CheckBox.Text = "Frequency 2";
            this.freq2CheckBox.UseVisualStyleBackColor = true;
            this.freq2CheckBox.MouseClick += new System.Windows.Forms.MouseEventHandler(this.reverseRadioButton_MouseClick);
            // 
            // overWriteCheckBox
            // 
            this.overWriteCheckBox.AutoSize = true;
            this.overWriteCheckBox.Location = new System.Drawing.Point(439, 40);
            this.overWriteCheckBox.Name = "overWriteCheckBox";
            this.overWriteCheckBox.Size = new System.Drawing.Size(198, 22);
            this.overWriteCheckBox.TabIndex = 23;
            this.overWriteCheckBox.Text = "Overwrite Balance and Offset";
            this.overWriteCheckBox.UseVisualStyleBackColor = true;
            this.overWriteCheckBox.Click += new System.EventHandler(this.overWriteCheckBox_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(252, 41);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(82, 18);
            this.label2.TabIndex = 24;
            this.label2.Text = "Model Select";
            // 
            // modelSelectBox
            // 
            this.modelSelectBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.modelSelectBox.FormattingEnabled = true;
            this.modelSelectBox.Items.AddRange(new object[] {
            "1",
            "2",
            "3",
            "4",
            "5"});
            this.modelSelectBox.Location = new System.Drawing.Point(340, 36);
            this.modelSelectBox.Name = "modelSelectBox";
            this.modelSelectBox.Size = new System.Drawing.Size(70, 26);
            this.modelSelectBox.TabIndex = 25;
            this.modelSelectBox.SelectedIndexChanged += new System.EventHandler(this.modelSelectBox_SelectedIndexChanged);
            // 
            // openFileDialog
            // 
            this.openFileDialog.DefaultExt = "kpd";
            this.openFileDialog.Filter = "KPD File (*.kpd)|*.kpd|All File (*.*)|*.*";
            // 
            // saveFileDialog
            // 
            this.saveFileDialog.DefaultExt = "kpd";
            this.saveFileDialog.Filter = "KPD File (*.kpd)|*.kpd|All File (*.*)|*.*";
            // 
            // serialPort
            // 
            this.serialPort.BaudRate = 1200;
            this.serialPort.ReadTimeout = 500;
            // 
            // balanceHTrackBar
            // 
            this.balanceHTrackBar.DefaultValue = ((uint)(0u));
            this.balanceHTrackBar.Enabled = false;
            this.balanceHTrackBar.Font = new System.Drawing.Font("MeiryoKe_PGothic", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World, ((byte)(128)));
            this.balanceHTrackBar.LabelText = "Balance H (L)";
            this.balanceHTrackBar.Location = new System.Drawing.Point(439, 160);
            this.balanceHTrackBar.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.balanceHTrackBar.Maximum = ((uint)(65535u));
            this.balanceHTrackBar.Minimum = ((uint)(0u));
            this.balanceHTrackBar.Name = "balanceHTrackBar";
            this.balanceHTrackBar.Position = ((uint)(0u));
            this.balanceHTrackBar.Size = new System.Drawing.Size(400, 38);
            this.balanceHTrackBar.TabIndex = 26;
            this.balanceHTrackBar.PositionChange += new System.EventHandler(this.balanceHTrackBar_PositionChange);
            // 
            // offsetTrackBar
            // 
            this.offsetTrackBar.DefaultValue = ((uint)(0u));
            this.offsetTrackBar.Enabled = false;
            this.offsetTrackBar.Font = new System.Drawing.Font("MeiryoKe_PGothic", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World, ((byte)(128)));
            this.offsetTrackBar.LabelText = "Offset";
            this.offsetTrackBar.Location = new System.Drawing.Point(438, 336);
            this.offsetTrackBar.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.offsetTrackBar.Maximum = ((uint)(255u));
            this.offsetTrackBar.Minimum = ((uint)(0u));
            this.offsetTrackBar.Name = "offsetTrackBar";
            this.offsetTrackBar.Position = ((uint)(0u));
            this.offsetTrackBar.Size = new System.Drawing.Size(398, 36);
            this.offsetTrackBar.TabIndex = 21;
            this.offsetTrackBar.PositionChange += new System.EventHandler(this.offsetTrackBar_PositionChange);
            // 
            // constTrackBar
            // 
            this.constTrackBar.DefaultValue = ((uint)(0u));
            this.constTrackBar.Font = new System.Drawing.Font("MeiryoKe_PGothic", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World, ((byte)(128)));
            this.constTrackBar.LabelText = "Constant";
            this.constTrackBar.Location = new System.Drawing.Point(439, 248);
            this.constTrackBar.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.constTrackBar.Maximum = ((uint)(255u));
            this.constTrackBar.Minimum = ((uint)(1u));
            this.constTrackBar.Name = "constTrackBar";
            this.constTrackBar.Position = ((uint)(1u));
            this.constTrackBar.Size = new System.Drawing.Size(398, 36);
            this.constTrackBar.TabIndex = 19;
            this.constTrackBar.PositionChange += new System.EventHandler(this.constTrackBar_PositionChange);
            // 
            // balanceLTrackBar
            // 
            this.balanceLTrackBar.DefaultValue = ((uint)(0u));
            this.balanceLTrackBar.Enabled = false;
            this.balanceLTrackBar.Font = new System.Drawing.Font("MeiryoKe_PGothic", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World, ((byte)(128)));
            this.balanceLTrackBar.LabelText = "Balance L (R)";
            this.balanceLTrackBar.Location = new System.Drawing.Point(439, 204);
            this.balanceLTrackBar.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.balanceLTrackBar.Maximum = ((uint)(65535u));
            this.balanceLTrackBar.Minimum = ((uint)(0u));
            this.balanceLTrackBar.Name = "balanceLTrackBar";
            this.balanceLTrackBar.Position = ((uint)(0u));
            this.balanceLTrackBar.Size = new System.Drawing.Size(398, 36);
            this.balanceLTrackBar.TabIndex = 18;
            this.balanceLTrackBar.PositionChange += new System.EventHandler(this.balanceLTrackBar_PositionChange);
            // 
            // protectTrackBar
            // 
            this.protectTrackBar.DefaultValue = ((uint)(0u));
            this.protectTrackBar.Font = new System.Drawing.Font("MeiryoKe_PGothic", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World, ((byte)(128)));
            this.protectTrackBar.LabelText = "Protect";
            this.protectTrackBar.Location = new System.Drawing.Point(439, 116);
            this.protectTrackBar.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.protectTrackBar.Maximum = ((uint)(255u));
            this.protectTrackBar.Minimum = ((uint)(0u));
            this.protectTrackBar.Name = "protectTrackBar";
            this.protectTrackBar.Position = ((uint)(0u));
            this.protectTrackBar.Size = new System.Drawing.Size(398, 36);
            this.protectTrackBar.TabIndex = 16;
            this.protectTrackBar.PositionChange += new System.EventHandler(this.protectTrackBar_PositionChange);
            // 
            // bupTrackBar
            // 
            this.bupTrackBar.DefaultValue = ((uint)(90u));
            this.bupTrackBar.Font = new System.Drawing.Font("MeiryoKe_PGothic", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World, ((byte)(128)));
            this.bupTrackBar.LabelText = "Backup Charactor";
            this.bupTrackBar.Location = new System.Drawing.Point(439, 72);
            this.bupTrackBar.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.bupTrackBar.Maximum = ((uint)(255u));
            this.bupTrackBar.Minimum = ((uint)(0u));
            this.bupTrackBar.Name = "bupTrackBar";
            this.bupTrackBar.Position = ((uint)(90u));
            this.bupTrackBar.Size = new System.Drawing.Size(398, 36);
            this.bupTrackBar.TabIndex = 15;
            this.bupTrackBar.PositionChange += new System.EventHandler(this.bupTrackBar_PositionChange);
            // 
            // currLimitTrackBar
            // 
            this.currLimitTrackBar.DefaultValue = ((uint)(80u));
            this.currLimitTrackBar.Font = new System.Drawing.Font("MeiryoKe_PGothic", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World, ((byte)(128)));
            this.currLimitTrackBar.LabelText = "Current Limit";
            this.currLimitTrackBar.Location = new System.Drawing.Point(438, 292);
            this.currLimitTrackBar.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.currLimitTrackBar.Maximum = ((uint)(255u));
            this.currLimitTrackBar.Minimum = ((uint)(0u));
            this.currLimitTrackBar.Name = "currLimitTrackBar";
            this.currLimitTrackBar.Position = ((uint)(80u));
            this.currLimitTrackBar.Size = new System.Drawing.Size(398, 36);
            this.currLimitTrackBar.TabIndex = 9;
            this.currLimitTrackBar.PositionChange += new System.EventHandler(this.currLimitTrackBar_PositionChange);
            // 
            // dampTrackBar
            // 
            this.dampTrackBar.DefaultValue = ((uint)(25u));
            this.dampTrackBar.Font = new System.Drawing.Font("MeiryoKe_PGothic", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World, ((byte)(128)));
            this.dampTrackBar.LabelText = "Damping";
            this.dampTrackBar.Location = new System.Drawing.Point(12, 292);
            this.dampTrackBar.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.dampTrackBar.Maximum = ((uint)(255u));
            this.dampTrackBar.Minimum = ((uint)(0u));
            this.dampTrackBar.Name = "dampTrackBar";
            this.dampTrackBar.Position = ((uint)(25u));
            this.dampTrackBar.Size = new System.Drawing.Size(398, 36);
            this.dampTrackBar.TabIndex = 8;
            this.dampTrackBar.PositionChange += new System.EventHandler(this.dampTrackBar_PositionChange);
            // 
            // dbandTrackBar
            // 
            this.dbandTrackBar.DefaultValue = ((uint)(4u));
            this.dbandTrackBar.Font = new System.Drawing.Font("MeiryoKe_PGothic", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World, ((byte)(128)));
            this.dbandTrackBar.LabelText = "Dead Band";
            this.dbandTrackBar.Location = new System.Drawing.Point(12, 248);
            this.dbandTrackBar.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.dbandTrackBar.Maximum = ((uint)(5u));
            this.dbandTrackBar.Minimum = ((uint)(0u));
            this.dbandTrackBar.Name = "dbandTrackBar";
            this.dbandTrackBar.Position = ((uint)(4u));
            this.dbandTrackBar.Size = new System.Drawing.Size(398, 36);
            this.dbandTrackBar.TabIndex = 7;
            this.dbandTrackBar.PositionChange += new System.EventHandler(this.dbandTrackBar_PositionChange);
            // 
            // punchTrackBar
            // 
            this.punchTrackBar.DefaultValue = ((uint)(6u));
            this.punchTrackBar.Font = new System.Drawing.Font("MeiryoKe_PGothic", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World, ((byte)(128)));
            this.punchTrackBar.LabelText = "Punch";
            this.punchTrackBar.Location = new System.Drawing.Point(12, 204);
            this.punchTrackBar.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.punchTrackBar.Maximum = ((uint)(30u));
            this.punchTrackBar.Minimum = ((uint)(0u));
            this.punchTrackBar.Name = "punchTrackBar";
            this.punchTrackBar.Position = ((uint)(6u));
            this.punchTrackBar.Size = new System.Drawing.Size(398, 36);
            this.punchTrackBar.TabIndex = 6;
            this.punchTrackBar.PositionChange += new System.EventHandler(this.punchTrackBar_PositionChange);
            // 
            // strc2TrackBar
            // 
            this.strc2TrackBar.DefaultValue = ((uint)(182u));
            this.strc2TrackBar.Font = new System.Drawing.Font("MeiryoKe_PGothic", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World, ((byte)(128)));
            this.strc2TrackBar.LabelText = "Stretch 2";
            this.strc2TrackBar.Location = new System.Drawing.Point(12, 116);
            this.strc2TrackBar.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.strc2TrackBar.Maximum = ((uint)(255u));
            this.strc2TrackBar.Minimum = ((uint)(0u));
            this.strc2TrackBar.Name = "strc2TrackBar";
            this.strc2TrackBar.Position = ((uint)(182u));
            this.strc2TrackBar.Size = new System.Drawing.Size(398, 36);
            this.strc2TrackBar.TabIndex = 5;
            this.strc2TrackBar.PositionChange += new System.EventHandler(this.strc2TrackBar_PositionChange);
            // 
            // speedTrackBar
            // 
            this.speedTrackBar.DefaultValue = ((uint)(124u));
            this.speedTrackBar.Font = new System.Drawing.Font("MeiryoKe_PGothic", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World, ((byte)(128)));
            this.speedTrackBar.LabelText = "Speed";
            this.speedTrackBar.Location = new System.Drawing.Point(12, 160);
            this.speedTrackBar.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.speedTrackBar.Maximum = ((uint)(127u));
            this.speedTrackBar.Minimum = ((uint)(0u));
            this.speedTrackBar.Name = "speedTrackBar";
            this.speedTrackBar.Position = ((uint)(0u));
            this.speedTrackBar.Size = new System.Drawing.Size(398, 36);
            this.speedTrackBar.TabIndex = 4;
            this.speedTrackBar.PositionChange += new System.EventHandler(this.speedTrackBar_PositionChange);
            // 
            // strc1TrackBar
            // 
            this.strc1TrackBar.DefaultValue = ((uint)(20u));
            this.strc1TrackBar.Font = new System.Drawing.Font("MeiryoKe_PGothic", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World, ((byte)(128)));
            this.strc1TrackBar.LabelText = "Stretch 1";
            this.strc1TrackBar.Location = new System.Drawing.Point(12, 72);
            this.strc1TrackBar.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.strc1TrackBar.Maximum = ((uint)(255u));
            this.strc1TrackBar.Minimum = ((uint)(0u));
            this.strc1TrackBar.Name = "strc1TrackBar";
            this.strc1TrackBar.Position = ((uint)(20u));
            this.strc1TrackBar.Size = new System.Drawing.Size(398, 36);
            this.strc1TrackBar.TabIndex = 3;
            this.strc1TrackBar.PositionChange += new System.EventHandler(this.strc1TrackBar_PositionChange);
            // 
            // MainForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.ClientSize = new System.Drawing.Size(850, 441);
            this.Controls.Add(this.balanceHTrackBar);
            this.Controls.Add(this.modelSelectBox);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.overWriteCheckBox);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.offsetTrackBar);
            this.Controls.Add(this.constTrackBar);
            this.Controls.Add(this.balanceLTrackBar);
            this.Controls.Add(this.protectTrackBar);
            this.Controls.Add(this.bupTrackBar);
            this.Controls.Add(this.modelTypeTextBox);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.writeButton);
            this.Controls.Add(this.readButton);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.currLimitTrackBar);
            this.Controls.Add(this.dampTrackBar);
            this.Controls.Add(this.dbandTrackBar);
            this.Controls.Add(this.punchTrackBar);
            this.Controls.Add(this.strc2TrackBar);
            this.Controls.Add(this.speedTrackBar);
            this.Controls.Add(this.strc1TrackBar);
            this.Controls.Add(this.toolStrip1);
            this.Font = new System.Drawing.Font("メイリオ", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "MainForm";
            this.Text = "Garlelix ICS Servo Manager";
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private ToolStrip toolStrip1;
        private ToolStripButton loadButton;
        private ToolStripButton saveButton;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripLabel toolStripLabel1;
        private ToolStripComboBox comSelectBox;
        private LabelTrackBar strc1TrackBar;
        private LabelTrackBar speedTrackBar;
        private ToolStripSeparator toolStripSeparator2;
        private LabelTrackBar strc2TrackBar;
        private LabelTrackBar punchTrackBar;
        private LabelTrackBar dbandTrackBar;
        private LabelTrackBar dampTrackBar;
        private LabelTrackBar currLimitTrackBar;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.RadioButton revOnRadioButton;
        private System.Windows.Forms.RadioButton revOffRadioButton;
        private System.Windows.Forms.Button readButton;
        private System.Windows.Forms.Button writeButton;
        private ToolStripComboBox servoSelectBox;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox modelTypeTextBox;
        private LabelTrackBar bupTrackBar;
        private LabelTrackBar protectTrackBar;
        private LabelTrackBar balanceLTrackBar;
        private LabelTrackBar constTrackBar;
        private LabelTrackBar offsetTrackBar;
        private System.Windows.Forms.CheckBox freq1CheckBox;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.CheckBox freq2CheckBox;
        private System.Windows.Forms.CheckBox overWriteCheckBox;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox modelSelectBox;
        private System.Windows.Forms.ToolStripLabel toolStripLabel2;
        private System.Windows.Forms.OpenFileDialog openFileDialog;
        private System.Windows.Forms.SaveFileDialog saveFileDialog;
        /// <summary>
        /// Opened at 1200 baud with a 500 ms read timeout, so a silent servo makes each ReadByte in
        /// Synchronize fail after half a second.
        /// </summary>
        private System.IO.Ports.SerialPort serialPort;
        private LabelTrackBar balanceHTrackBar;

        #endregion

        #region == ドロップダウン ==

        /// <summary>
        /// Rebuilds the port list every time the list opens, so ports added while the program runs
        /// appear.
        /// </summary>
        private void comSelectBox_DropDown(object sender, EventArgs e)
        {
            AssignDeviceNames();
        }
        /// <summary>
        /// COM Port 割り当て関数
        /// </summary>
        private void AssignComPort()
        {
            // The list is cleared before enumeration, so if GetPortNames throws, the box is left
            // empty with no Disconnect entry.
            comSelectBox.Items.Clear();

            List<string> portList = new List<string>();

            try
            {
                string[] comNames = SerialPort.GetPortNames();
                foreach (string port in comNames)
                {
                    // Names longer than four characters lose a trailing non-digit. For example
                    // "COM11x" becomes "COM11", while "COM10" and "COM3" stay as they are.
                    if (port.Length > 4)            //COM10以上ならば
                    {
                        char[] nums = port.ToCharArray();
                        if (!char.IsDigit(nums[nums.Length - 1]))
                            portList.Add(port.Substring(0, port.Length - 1));
                        else
                            portList.Add(port);
                    }
                    else
                    {
                        portList.Add(port);
                    }
                }
            }
            catch
            {
                return;
            }

            //配列化
            string[] comPorts = portList.ToArray();

            //コンポートの数字順にソート
            StringComparer comparer = new StringComparer();
            Array.Sort(comPorts, comparer);

            // The Disconnect entry always sits at index 0, and comSelectBox_SelectedIndexChanged
            // treats index 0 as "no port".
            comSelectBox.Items.Add(Resources.Disconnect);
            comSelectBox.Items.AddRange(comPorts);
        }
        /// <summary>
        /// COM Port 割り当て関数
        /// </summary>
        private void AssignDeviceNames()
        {
            // Tracks the widest device name, so the drop-down can be wider than the box itself.
            int maxStrWidth = 0;

            try
            {
                //ポート番号リストを取得しデバイス名を用いたテーブルを作成する
                devicesTable = devices.GetComportDeviceNames();

                // With no named devices, the list falls back to raw port names. devicesTable then
                // stays empty, and the selection handler uses the shown text as the port name.
                if (devicesTable.Count == 0)
                {
                    AssignComPort();

                    return;
                }

                comSelectBox.Items.Clear();
                comSelectBox.Items.Add(Resources.Disconnect);
                foreach (string item in devicesTable.Keys)
                {
                    comSelectBox.Items.Add(item);

                    maxStrWidth = Math.Max(maxStrWidth, TextRenderer.MeasureText(item, comSelectBox.Font).Width);
                }

                // Adds 20 pixels to the widest measured name. For example, a widest name of 300 px
                // gives a 320 px drop-down.
                comSelectBox.DropDownWidth = maxStrWidth + 20;
            }
            catch
            {
                // Any failure while building the device table also falls back to raw port names.
                AssignComPort();
            }
        }

        #endregion

        /// <summary>
        /// Opens the chosen port and, on success, reads the servo at once, so the controls show its
        /// settings and writing becomes possible.
        /// </summary>
        private void comSelectBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Closed before anything else, so every new selection, including Disconnect, starts
            // from a closed port.
            serialPort.Close();

            bool opened = false;
            if (comSelectBox.SelectedIndex > 0)
            {
                try
                {
                    // devicesTable is keyed by display name. When AssignComPort filled the box
                    // with raw port names, the name shown is the port name itself.
                    string portName;
                    if (devicesTable == null || !devicesTable.TryGetValue(comSelectBox.Text, out portName))
                        portName = comSelectBox.Text;
                    serialPort.PortName = portName;

                    serialPort.Open();
                    // Waits 50 ms and then checks IsOpen before any data is exchanged.
                    System.Threading.Thread.Sleep(50);
                    if (!serialPort.IsOpen)
                    {
                        MessageBox.Show(Resources.CouldNotOpenComport);
                        // Setting index 0 raises this handler again, which goes through the
                        // Disconnect branch.
                        comSelectBox.SelectedIndex = 0;

                        return;
                    }

                    opened = true;
                }
                catch
                {
                    MessageBox.Show(Resources.CouldNotOpenComport);
                    comSelectBox.SelectedIndex = 0;
                }

                // Lets the message box and combo box repaint before the blocking serial read that
                // follows.
                Application.DoEvents();
            }
            else
            {
                MessageBox.Show(Resources.ComportIsDisconnected);
                return;
            }

            if (opened)
            {
                // OverWriteOffset is set as in readButton_Click, so that balance and offset come
                // from the servo on the first read after connecting, and then follows the box again.
                rsx.OverWriteOffset = true;
                if (!ReadServoData())
                    MessageBox.Show(Resources.CouldNotReadData);
                else
                {
                    ShowData();
                    writeButton.Enabled = true;
                }
                rsx.OverWriteOffset = overWriteCheckBox.Checked;
            }
        }

        /// <summary>
        /// Copies every field of rsx into its control. Setting the model text also raises
        /// modelTypeTextBox_TextChanged, which stores the same text back. Any exception from a
        /// value the controls cannot take is reported as invalid data.
        /// </summary>
        private void ShowData()
        {
            try
            {
                bupTrackBar.Position = rsx.BackupCharactor;
                strc1TrackBar.Position = rsx.Stretch1;
                speedTrackBar.Position = rsx.Speed;
                punchTrackBar.Position = rsx.Punch;
                dbandTrackBar.Position = rsx.DeadBand;
                dampTrackBar.Position = rsx.Damping;
                protectTrackBar.Position = rsx.Protect;
                strc2TrackBar.Position = rsx.Stretch2;
                balanceHTrackBar.Position = rsx.BalanceHigh;
                balanceLTrackBar.Position = rsx.BalanceLow;
                constTrackBar.Position = rsx.Constant;
                currLimitTrackBar.Position = rsx.CurrentLimit;
                offsetTrackBar.Position = rsx.Offset;
                // Exactly one of the two radio buttons is checked, so the group always shows the
                // current direction.
                if (rsx.Reverse)
                    revOnRadioButton.Checked = true;
                else
                    revOffRadioButton.Checked = true;

                freq1CheckBox.Checked = rsx.Frequency1;
                freq2CheckBox.Checked = rsx.Frequency2;

                modelTypeTextBox.Text = rsx.ModelName;
            }
            catch
            {
                MessageBox.Show(Resources.InvalidData);
            }
        }
        #region == ロード&セーブボタン ==

        /// <summary>
        /// rsx.Load reports success as a bool, and the controls are refreshed only when it
        /// succeeds.
        /// </summary>
        private void loadButton_Click(object sender, EventArgs e)
        {
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                if (rsx.Load(openFileDialog.FileName))
                    ShowData();
            }
        }

        /// <summary>
        /// The confirmation is shown only when rsx.Save returns true.
        /// </summary>
        private void saveButton_Click(object sender, EventArgs e)
        {
            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                if (rsx.Save(saveFileDialog.FileName))
                    MessageBox.Show(Resources.SaveDone);
            }
        }

        #endregion

        #region == アプリケーションフォルダのリフレッシュ ==

        /// <summary>
        /// Lists the .kpd files in the program's startup folder, sorted with the project's
        /// comparer. Each file's name without extension is shown and mapped to its full path in
        /// kpdFiles.
        /// </summary>
        private void servoSelectBox_DropDown(object sender, EventArgs e)
        {
            string[] kpdList = Directory.GetFiles(Application.StartupPath, "*.kpd");
            StringComparer comparer = new StringComparer();
            Array.Sort(kpdList, comparer);

            servoSelectBox.Items.Clear();
            kpdFiles.Clear();

            foreach (string kpd in kpdList)
            {
                // On Windows a three-letter pattern also matches longer extensions such as .kpdx,
                // so only .kpd files are kept; their names without the extension are unique keys.
                if (!Path.GetExtension(kpd).Equals(".kpd", StringComparison.OrdinalIgnoreCase))
                    continue;
                string key = Path.GetFileNameWithoutExtension(kpd);
                kpdFiles.Add(key, kpd);

                servoSelectBox.Items.Add(key);
            }
        }

        /// <summary>
        /// Loads the chosen file into rsx and shows it. SelectedIndex is -1 after Items.Clear, so
        /// clearing the list loads nothing.
        /// </summary>
        private void servoSelectBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (servoSelectBox.SelectedIndex != -1)
            {
                try
                {
                    string key = servoSelectBox.Items[servoSelectBox.SelectedIndex].ToString();

                    // Checked again here because the file may have been removed after the list was
                    // built.
                    if (File.Exists(kpdFiles[key]))
                    {
                        if (rsx.Load(kpdFiles[key]))
                            ShowData();
                        else
                            MessageBox.Show(string.Format(Resources.CouldNotOpenFile, kpdFiles[key]));
                    }
                    else
                        MessageBox.Show(string.Format(Resources.FileDoesNotExsist, key));
                }
                catch
                {
                }
            }
        }

        #endregion

        #region == 通信関係 ==

        /// <summary>
        /// Sends tx and then reads exactly rx.Length bytes one at a time. It returns false if the
        /// port is closed or any byte times out. The caller sizes rx to the full reply, because a
        /// short reply fails on the read timeout.
        /// </summary>
        private bool Synchronize(byte[] tx, ref byte[] rx)
        {
            if (!serialPort.IsOpen)
                return false;

            // Clearing both buffers first keeps leftover bytes from an earlier exchange out of
            // this reply.
            serialPort.DiscardInBuffer();
            serialPort.DiscardOutBuffer();

            serialPort.Write(tx, 0, tx.Length);

            for (int i = 0; i < rx.Length; ++i)
            {
                try
                {
                    rx[i] = (byte)serialPort.ReadByte();
                }
                catch
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// A write counts as accepted only when the full reply arrives and its last byte equals
        /// RSx.Acknowledge.
        /// </summary>
        private bool Write(byte[] tx, ref byte[] rx)
        {
            if (Synchronize(tx, ref rx))
            {
                if (rx[rx.Length - 1] != RSx.Acknowledge)
                    return false;
            }
            else
                return false;

            return true;
        }

        /// <summary>
        /// A read counts as valid when the last byte equals the byte sum, modulo 256, of everything
        /// between the header and that last byte.
        /// </summary>
        private bool Read(byte[] tx, ref byte[] rx)
        {
            if (Synchronize(tx, ref rx))
            {
                byte chksum = 0;
                // For example, a 3-byte reply 0x?? 0x20 0x20 has the sum 0x20 over its single data
                // byte, which matches. Bytes 0x10 and 0xF5 sum to 0x05 after byte wrap.
                for (int i = 1; i < rx.Length - 1; ++i)
                    chksum = (byte)(chksum + rx[i]);
                if (chksum != rx[rx.Length - 1])
                    return false;
            }
            else
                return false;

            return true;
        }

        /// <summary>
        /// On a successful read the Write button is enabled. A failed read shows nothing here, and
        /// writing stays as it was.
        /// </summary>
        private void readButton_Click(object sender, EventArgs e)
        {
            // OverWriteOffset stays true only for this read, so that balance and offset are taken
            // from the servo. Afterwards, even after a failed read, it follows overWriteCheckBox
            // again.
            rsx.OverWriteOffset = true;

            if (ReadServoData())
            {
                MessageBox.Show("Reading is complete.");

                writeButton.Enabled = true;
            }

            rsx.OverWriteOffset = overWriteCheckBox.Checked;
        }

        /// <summary>
        /// サーボからデータを読み込む的なメソッド
        /// </summary>
        /// <returns>成功すればtrue</returns>
        private bool ReadServoData()
        {

            // モード取得
            byte[] tx = new byte[] { RSx.CommandReadSelect };
            // One header byte, one model byte and one checksum byte.
            byte[] rx = new byte[3];//ヘッダ+データ+チェックサム

            if (!Read(tx, ref rx))
                return false;

            // Detached so that setting SelectedIndex from the servo's reply does not run the
            // confirm-and-write handler.
            modelSelectBox.SelectedIndexChanged -= new System.EventHandler(this.modelSelectBox_SelectedIndexChanged);
            int modelIndex = 0;
            // The model number is in the high nibble: 0x00 to 0x40 give indexes 0 to 4. Any other
            // byte leaves modelIndex at 0.
            switch (rx[1])
            {
                case 0x00:
                    modelIndex = 0;
                    break;
                case 0x10:
                    modelIndex = 1;
                    break;
                case 0x20:
                    modelIndex = 2;
                    break;
                case 0x30:
                    modelIndex = 3;
                    break;
                case 0x40:
                    modelIndex = 4;
                    break;
            }

            modelSelectBox.SelectedIndex = modelIndex;
            // Remembered so that a cancelled model change can put the selector back to this value.
            servoModelIndex = modelIndex;
            modelSelectBox.SelectedIndexChanged += new System.EventHandler(this.modelSelectBox_SelectedIndexChanged);

            // Pauses 250 ms between the model request and the data request.
            System.Threading.Thread.Sleep(250);
            // データ取得
            tx = new byte[] { RSx.CommandRead };
            // The 18-byte reply is header, data and checksum. The copy below reads rx[i + 1] for
            // each index of RomData, so RomData must not be longer than 17 bytes.
            rx = new byte[18];//ヘッダ+データ+チェックサム

            if (!Read(tx, ref rx))
                return false;

            for (int i = 0/*remove header*/; i < rsx.RomData.Length; ++i)
                rsx[i] = rx[i + 1];//remove header

            ShowData();

            return true;

        }

        private void writeButton_Click(object sender, EventArgs e)
        {
            if (WriteServoData())
            {
                MessageBox.Show("Writing is complete.");
            }
        }

        /// <summary>
        /// Builds an 18-byte frame. It holds the write command, rsx bytes 0 to 15 and a checksum
        /// over those 16 bytes. After the acknowledgement, rsx is replaced with the data the servo
        /// echoes back.
        /// </summary>
        private bool WriteServoData()
        {
            byte[] tx = new byte[18];
            // The reply is one byte longer than the request, and its last byte must be the
            // acknowledgement.
            byte[] rx = new byte[19];

            // コマンドとデータ部設定
            tx[0] = RSx.CommandWrite;
            for (int i = 1; i < tx.Length - 1; ++i)
                tx[i] = rsx[i - 1];

            // チェックサム計算
            byte chksum = 0;
            // This is the same sum Read checks: bytes 1 to 16 added with byte wrap, without the
            // command byte.
            for (int i = 1; i < tx.Length - 1; ++i)
                chksum = (byte)(chksum + tx[i]);
            tx[tx.Length - 1] = chksum;

            if (!Write(tx, ref rx))
            {
                MessageBox.Show(Resources.CouldNotWriteData);
                return false;
            }

            // Copying the reply back makes the controls show what the servo returned rather than
            // what was sent.
            for (int i = 0 /* remove header */; i < rsx.RomData.Length; ++i)
                rsx[i] = rx[i + 1];/* remove header */

            ShowData();

            return true;
        }

        #endregion

        /// <summary>
        /// The balance and offset bars are editable only while the box is checked, and
        /// rsx.OverWriteOffset follows the same state.
        /// </summary>
        private void overWriteCheckBox_Click(object sender, EventArgs e)
        {
            balanceHTrackBar.Enabled = overWriteCheckBox.Checked;
            balanceLTrackBar.Enabled = overWriteCheckBox.Checked;
            offsetTrackBar.Enabled = overWriteCheckBox.Checked;
            rsx.OverWriteOffset = overWriteCheckBox.Checked;
        }

        /// <summary>
        /// Writes the newly chosen model number to the servo after confirmation, then reads the
        /// full settings block again, because it can change with the model.
        /// </summary>
        private void modelSelectBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // With no open port the selector keeps the user's choice, but servoModelIndex is left
            // unchanged.
            if (!serialPort.IsOpen)
            {
                MessageBox.Show(Resources.CouldNotOpenComport);
                return;
            }

            DialogResult dlgRes = MessageBox.Show(Resources.ConfirmChangeModelNumber, Resources.DialogTitleConfirm, MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
            if (dlgRes == DialogResult.Cancel)
            {
                // The handler is detached while SelectedIndex returns to the servo's model.
                // Otherwise the reset would re-enter this method, show the confirmation again and
                // possibly write that model.
                modelSelectBox.SelectedIndexChanged -= new System.EventHandler(this.modelSelectBox_SelectedIndexChanged);
                modelSelectBox.SelectedIndex = servoModelIndex;
                modelSelectBox.SelectedIndexChanged += new System.EventHandler(this.modelSelectBox_SelectedIndexChanged);
                return;
            }

            byte[] tx = new byte[3];
            byte[] rx = new byte[4];

            // モード書き込み
            tx[0] = RSx.CommandWriteSelect;
            // The index goes into the high nibble, for example index 3 becomes 0x30. Byte 2
            // repeats it, because the checksum of a single data byte is that byte.
            tx[1] = (byte)(this.modelSelectBox.SelectedIndex << 4);
            tx[2] = tx[1];

            if (!Write(tx, ref rx))
            {
                MessageBox.Show(Resources.CouldNotReadData);
                return;
            }
            // Updated only after the servo acknowledges, so a later cancel returns to the model
            // the servo really has.
            servoModelIndex = modelSelectBox.SelectedIndex;

            // Waits 500 ms after the model write before asking for the settings block.
            System.Threading.Thread.Sleep(500);
            tx = new byte[] { RSx.CommandRead };
            rx = new byte[18];//ヘッダ+データ+チェックサム

            if (!Read(tx, ref rx))
            {
                MessageBox.Show(Resources.CouldNotReadData);
                return;
            }

            for (int i = 0/*remove header*/; i < rsx.RomData.Length; ++i)
                rsx[i] = rx[i + 1];//remove header

            ShowData();
        }

        #region == TrackBarの制御実装 ==

        /// <summary>
        /// Each bar's maximum fits in a byte, so the cast from the bar's uint position keeps the
        /// value. For example, Stretch 1 at 255 gives 0xFF.
        /// </summary>
        private void strc1TrackBar_PositionChange(object sender, EventArgs e)
        {
            rsx.Stretch1 = (byte)strc1TrackBar.Position;
        }

        private void strc2TrackBar_PositionChange(object sender, EventArgs e)
        {
            rsx.Stretch2 = (byte)strc2TrackBar.Position;
        }

        private void speedTrackBar_PositionChange(object sender, EventArgs e)
        {
            rsx.Speed = (byte)speedTrackBar.Position;
        }

        private void punchTrackBar_PositionChange(object sender, EventArgs e)
        {
            rsx.Punch = (byte)punchTrackBar.Position;
        }

        private void dbandTrackBar_PositionChange(object sender, EventArgs e)
        {
            rsx.DeadBand = (byte)dbandTrackBar.Position;
        }

        private void dampTrackBar_PositionChange(object sender, EventArgs e)
        {
            rsx.Damping = (byte)dampTrackBar.Position;
        }

        private void bupTrackBar_PositionChange(object sender, EventArgs e)
        {
            //ショップ設定により書き換え不可
        }

        private void protectTrackBar_PositionChange(object sender, EventArgs e)
        {
            rsx.Protect = (byte)protectTrackBar.Position;
        }

        /// <summary>
        /// Balance values go through uncast because these bars range from 0 to 65535.
        /// </summary>
        private void balanceHTrackBar_PositionChange(object sender, EventArgs e)
        {
            rsx.BalanceHigh = balanceHTrackBar.Position;
        }

        private void balanceLTrackBar_PositionChange(object sender, EventArgs e)
        {
            rsx.BalanceLow = balanceLTrackBar.Position;
        }

        private void constTrackBar_PositionChange(object sender, EventArgs e)
        {
            rsx.Constant = (byte)constTrackBar.Position;
        }

        private void currLimitTrackBar_PositionChange(object sender, EventArgs e)
        {
            rsx.CurrentLimit = (byte)currLimitTrackBar.Position;
        }

        private void offsetTrackBar_PositionChange(object sender, EventArgs e)
        {
            rsx.Offset = (byte)offsetTrackBar.Position;
        }

        private void reverseRadioButton_CheckedChanged(object sender, EventArgs e)
        {
        }

        #endregion

        private void modelTypeTextBox_TextChanged(object sender, EventArgs e)
        {
            rsx.ModelName = modelTypeTextBox.Text;
        }

        /// <summary>
        /// Shared by both radio buttons and both frequency check boxes, and it rebuilds the whole
        /// flag byte from their current states. Reverse is bit 0x01, frequency 1 is 0x02 and
        /// frequency 2 is 0x04. For example, reverse on with only frequency 2 gives 0x05.
        /// </summary>
        private void reverseRadioButton_MouseClick(object sender, MouseEventArgs e)
        {
            int val = 0x00;
            if (revOnRadioButton.Checked) val = val | 0x01;

            val = val | ((freq1CheckBox.Checked) ? 0x02 : 0x00);
            val = val | ((freq2CheckBox.Checked) ? 0x04 : 0x00);

            rsx.Flag = (byte)val;
        }
    }
}
