/*
 * Edits the settings of a barcode element in the print designer through a WinForms panel.
 * PrepareCtrlValue loads the first selected BarcodeObject into the controls, together with a font
 * style mixed from every selected element. updateElementValue writes the controls back into the
 * element at a given path. Two radio buttons switch between a normal and an advanced mode: each
 * rebuilds the encoding list and shows or hides the advanced-only controls. DataMatrix format and
 * size choices come from a barcode service and are cached in static lists. Font changes collect in
 * _saModified and are merged into the element's style on update.
 */
using Kingdee.BOS.NotePrinting.ZENTEDEX.Style;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Properties;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Core;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Property;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Model.IO;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceFacade.PelvaRa.Print;
using Kingdee.BOS.Util;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;


namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.GUI.Property
{
    /// <summary>条形码控件属性页</summary>
    public class PanelBarcodeSetting : AbstractPropertyPanel
    {
        private OpenFileDialog openFileDialog1;
        private GroupBox groupBox1;
        private Label lbModeSize;
        private ComboBox cbModeTpye;
        private CheckBox chkGenerateLabel;
        private Label label3;
        private ComboBox cbEncodeType;
        private Label lblLabelLocation;
        private Label lblFont;
        private TextBox txtFont;
        private Button btnFont;
        private ComboBox cbLabelLocation;
        private FontDialog fontDialog;
        /// <summary>
        /// Barcode object taken from the first element path in PrepareCtrlValue; updateElementValue
        /// declares its own local of the same name and writes to that local instead.
        /// </summary>
        private BarcodeObject ro;
        private RadioButton rbtAdvanceBarcode;
        private RadioButton rbtNomalBarcoad;
        private TextBox tbModeSize;
        private Label lbdpiTips;
        private TextBox txbdpi;
        private Label lbdpi;
        private Label label4;
        private ComboBox cbMode;
        private Label label5;
        private ComboBox cbRotation;
        private Label lbModeSizeTips;
        private CheckBox chkIsUserDefineStretchingRatio;
        private ToolTip toolTip1;
        private System.ComponentModel.IContainer components;
        private GroupBox groupBoxDm;
        private ComboBox cbDmSize;
        private CheckBox cbDmRectangle;
        private CheckBox cbDmByte;
        private ComboBox cbDmFormat;
        private Label labelDmSize;
        private Label labelDmFormat;
        private NumericUpDown numericUpDownMagnification;
        private Label labelMagnification;
        private TextBox tbUserDefinedStretchingRatio;
        private TextBox textBoxFormat;
        private Label labelFormat;
        private CheckBox checkBoxTranslate;
        /// <summary>
        /// Style mixed from all selected elements by mixFullSa. Its dirty flags are cleared on
        /// load, so later changes, such as a font picked in the dialog, can be told apart when
        /// updateElementValue hands it to replaceDirty.
        /// </summary>
        private StyleAttributes _saModified = null;
        /// <summary>
        /// Accessor used to read and write the format string on a BarcodeObject; it is written only
        /// in advanced mode and set to null otherwise.
        /// </summary>
        private BarcodeFormatProperty barcodeFormatProperty = new BarcodeFormatProperty();
        /// <summary>
        /// Accessor for the ignore-escape-character flag, fed from checkBoxTranslate.
        /// </summary>
        private BarcodeTranslateProperty barcodeTranslateProperty = new BarcodeTranslateProperty();
        /// <summary>
        /// Accessor for the magnification value, fed from numericUpDownMagnification and read back
        /// in InitMagnification.
        /// </summary>
        private BarcodeMagnificationProperty barcodeMagnificationProperty = new BarcodeMagnificationProperty();

        /// <summary>
        /// Only builds the controls; item lists and captions are filled later, when
        /// PrepareCtrlValue runs.
        /// </summary>
        public PanelBarcodeSetting()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 初始化控件
        /// </summary>
        private void InitControls()
        {
            // Normal-mode encoding list. Clearing first keeps repeated calls from the radio
            // handlers from duplicating items. Index 17 here is "Code 128", which PrepareCtrlValue
            // selects by default.
            cbEncodeType.Items.Clear();
            cbEncodeType.Items.AddRange(new object[] { "UPC-A", "UPC-E", "UPC 2 Digit Ext.", "UPC 5 Digit Ext.",
            "EAN-13", "JAN-13", "EAN-8", "ITF-14", "Interleaved 2 of 5", "Standard 2 of 5", "Codabar", "PostNet", "Bookland/ISBN", "Code 11",
            "Code 39", "Code 39 Extended", "Code 93", "Code 128", "Code 128-A", "Code 128-B", "Code 128-C", "LOGMARS", "MSI", "Telepen", "FIM", "Pharmacode","Qrcode" });

            InitControlAlignment();
        }

        /// <summary>
        /// Advanced-mode encoding list; index 1 is "Code 128". Its "DataMatrix" entry is the value
        /// that makes the DataMatrix group appear.
        /// </summary>
        private void InitControlsNew()
        {
            cbEncodeType.Items.Clear();
            cbEncodeType.Items.AddRange(new object[] { "Code 11", "Code 128", "Code 128 A", "Code 128 B", "Code 128 C", "Code 2 Of 5 Standard", "Code 2 Of 5 Interleaved", "Code 2 Of 5 Iata", "Code 2 Of 5 Matrix", "Code 2 Of 5 DataLogic", "Code 32", "Code 39", "Code 39 Full ASCII", "Code 93", "Code 93 Full ASCII", "EAN 13", "EAN 13 + 2 Digits", "EAN 13 + 5 Digits", "EAN 14(GTIN 14)", "EAN 8", "EAN 8 + 2 Digits", "EAN 8 + 5 Digits", "EAN/UCC 128", "Flattermarken", "ISBN 13", "ISBN 13 + 5 Digits", "ISMN", "ISSN", "ISSN + 2 Digits", "ITF 14(GTIN 14)", "LOGMARS", "MSI", "NVE 18", "Pharmacode One-Track", "Pharmacode Two-Track", "Plessey", "Plessey Bidirectional", "PZN7", "PZN8", "Service-ID", "SSCC 18", "Telepen", "Telepen Alpha", "Transaction-ID", "UCC 128", "UPC 12", "UPC A", "UPC A + 2 Digits", "UPC A + 5 Digits", "UPC E", "UPC E + 2 Digits", "UPC E + 5 Digits", "VIN/FIN", "PDF417", "DataMatrix" });

            // The alignment and label-location lists are rebuilt here as well, so switching modes
            // also clears their selections.
            InitControlAlignment();

            InitContorlDataMatrix();
        }

        /// <summary>
        /// Each ItemObject pairs a stored key such as "Center" with localized display text. The key
        /// is what gets written to BarcodeAlign or LabelLocation and matched on load, and the first
        /// entry of each list is the default.
        /// </summary>
        private void InitControlAlignment()
        {
            this.cbModeTpye.Items.Clear();
            this.cbModeTpye.Items.AddRange(new ItemObject[] {
                 new ItemObject("Center", ResManager.LoadKDString("居中", "002024030007021", SubSystemType.Rap)),
                 new ItemObject("Left", ResManager.LoadKDString("居左", "002425030027209", SubSystemType.Rap)),
                 new ItemObject("Right", ResManager.LoadKDString("居右", "002425030027210", SubSystemType.Rap)) });

            this.cbLabelLocation.Items.Clear();
            this.cbLabelLocation.Items.AddRange(new object[] {
                new ItemObject("BottomCenter", ResManager.LoadKDString("下中", "002425030027211", SubSystemType.Rap)),
                new ItemObject("BottomLeft", ResManager.LoadKDString("下左", "002425030027212", SubSystemType.Rap)),
                 new ItemObject("BottomRight", ResManager.LoadKDString("下右", "002425030027213", SubSystemType.Rap)),
                  new ItemObject("TopCenter", ResManager.LoadKDString("上中", "002425030027214", SubSystemType.Rap)),
                   new ItemObject("TopLeft", ResManager.LoadKDString("上左", "002425030027215", SubSystemType.Rap)),
                    new ItemObject("TopRight", ResManager.LoadKDString("上右", "002425030027216", SubSystemType.Rap))
            });
        }

        /// <summary>
        /// Fills the DataMatrix combos from the static caches. The service proxy is created only
        /// when a cache is empty, and at most once per call. If the service returns null or an
        /// empty list, the combo keeps its old items and the next call asks again.
        /// </summary>
        private void InitContorlDataMatrix()
        {
            NewBarcodeServiceProxy proxy = null;
            if (dmFormat == null || dmFormat.Count == 0)
            {
                if (proxy == null)
                {
                    proxy = new NewBarcodeServiceProxy();
                }
                dmFormat = proxy.GetBarcodeConfig("TECIT.TBarCode.DataMatrixFormat");
            }

            if (dmFormat != null && dmFormat.Count > 0)
            {
                this.cbDmFormat.Items.Clear();
                foreach (string item in dmFormat)
                {
                    this.cbDmFormat.Items.Add(item);
                }
            }

            if (dmSize == null || dmSize.Count == 0)
            {
                if (proxy == null)
                {
                    proxy = new NewBarcodeServiceProxy();
                }
                dmSize = proxy.GetBarcodeConfig("TECIT.TBarCode.DataMatrixSize");
            }

            if (dmSize != null && dmSize.Count > 0)
            {
                this.cbDmSize.Items.Clear();
                foreach (string item in dmSize)
                {
                    this.cbDmSize.Items.Add(item);
                }
            }
        }

        /// <summary>
        /// 初始化控件文字
        /// </summary>
        private void InitText()
        {
            // Captions come from the resource manager on every load. label4 is the caption beside
            // cbModeTpye, and lbModeSize labels cbMode, so the later assignment to lbModeSize is
            // the text it ends up showing.
            groupBox1.Text = ResManager.LoadKDString("设置", "002425030027217", SubSystemType.Rap);
            lblLabelLocation.Text = ResManager.LoadKDString("文字位置", "002425030027218", SubSystemType.Rap);
            lbModeSize.Text = ResManager.LoadKDString("对齐方式", "002425030027219", SubSystemType.Rap);
            chkGenerateLabel.Text = ResManager.LoadKDString("显示文字", "002425030027220", SubSystemType.Rap);
            label3.Text = ResManager.LoadKDString("编码", "002425030027221", SubSystemType.Rap);
            lblFont.Text = ResManager.LoadKDString("字体", "002024030007066", SubSystemType.Rap);
            chkIsUserDefineStretchingRatio.Text = ResManager.LoadKDString("自定义拉伸系数", "002425000006155", SubSystemType.Rap);
            lbModeSizeTips.Text = ResManager.LoadKDString("（单位：mm）", "002425000005868", SubSystemType.Rap);
            label5.Text = ResManager.LoadKDString("旋转方式", "002425000005869", SubSystemType.Rap);
            lbModeSize.Text = ResManager.LoadKDString("模宽", "002425000005873", SubSystemType.Rap);
            groupBoxDm.Text = ResManager.LoadKDString("DataMatrix配置", "002425000004896", SubSystemType.Rap);
            labelDmSize.Text = ResManager.LoadKDString("尺寸", "002425000004897", SubSystemType.Rap);
            labelDmFormat.Text = ResManager.LoadKDString("样式", "002024030007096", SubSystemType.Rap);
            cbDmRectangle.Text = ResManager.LoadKDString("是否设置为矩形", "002425000004898", SubSystemType.Rap);
            cbDmByte.Text = ResManager.LoadKDString("是否为二进制", "002425000004899", SubSystemType.Rap);
            labelMagnification.Text = ResManager.LoadKDString("放大倍数", "002425000005627", SubSystemType.Rap);
            lbdpiTips.Text = ResManager.LoadKDString("（范围：72-600）", "002425000005870", SubSystemType.Rap);
            rbtAdvanceBarcode.Text = ResManager.LoadKDString("高级条形码", "002425000005871", SubSystemType.Rap);
            rbtNomalBarcoad.Text = ResManager.LoadKDString("普通条形码", "002425000005872", SubSystemType.Rap);
            label4.Text = ResManager.LoadKDString("对齐方式", "002425030027219", SubSystemType.Rap);
            labelFormat.Text = ResManager.LoadKDString("格式化", "002425000005665", SubSystemType.Rap);
            checkBoxTranslate.Text = ResManager.LoadKDString("忽略转义符", "002425000005666", SubSystemType.Rap);
        }

        #region Designer
        /// <summary>
        /// Designer layout. groupBoxDm starts hidden, tbModeSize starts disabled, and cbEncodeType
        /// is owner-drawn so DrawItem can show a tooltip. cbRotation holds "90" to "360" and cbMode
        /// holds the five mode-size choices compared as strings elsewhere.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.textBoxFormat = new System.Windows.Forms.TextBox();
            this.labelFormat = new System.Windows.Forms.Label();
            this.labelMagnification = new System.Windows.Forms.Label();
            this.numericUpDownMagnification = new System.Windows.Forms.NumericUpDown();
            this.groupBoxDm = new System.Windows.Forms.GroupBox();
            this.labelDmSize = new System.Windows.Forms.Label();
            this.labelDmFormat = new System.Windows.Forms.Label();
            this.cbDmSize = new System.Windows.Forms.ComboBox();
            this.cbDmRectangle = new System.Windows.Forms.CheckBox();
            this.cbDmByte = new System.Windows.Forms.CheckBox();
            this.cbDmFormat = new System.Windows.Forms.ComboBox();
            this.lbModeSizeTips = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.cbRotation = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.cbMode = new System.Windows.Forms.ComboBox();
            this.tbModeSize = new System.Windows.Forms.TextBox();
            this.lbdpiTips = new System.Windows.Forms.Label();
            this.txbdpi = new System.Windows.Forms.TextBox();
            this.lbdpi = new System.Windows.Forms.Label();
            this.rbtAdvanceBarcode = new System.Windows.Forms.RadioButton();
            this.rbtNomalBarcoad = new System.Windows.Forms.RadioButton();
            this.btnFont = new System.Windows.Forms.Button();
            this.txtFont = new System.Windows.Forms.TextBox();
            this.lblFont = new System.Windows.Forms.Label();
            this.lblLabelLocation = new System.Windows.Forms.Label();
            this.cbLabelLocation = new System.Windows.Forms.ComboBox();
            this.lbModeSize = new System.Windows.Forms.Label();
            this.cbModeTpye = new System.Windows.Forms.ComboBox();
            this.chkGenerateLabel = new System.Windows.Forms.CheckBox();
            this.label3 = new System.Windows.Forms.Label();
            this.cbEncodeType = new System.Windows.Forms.ComboBox();
            this.tbUserDefinedStretchingRatio = new System.Windows.Forms.TextBox();
            this.chkIsUserDefineStretchingRatio = new System.Windows.Forms.CheckBox();
            this.fontDialog = new System.Windows.Forms.FontDialog();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.checkBoxTranslate = new System.Windows.Forms.CheckBox();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMagnification)).BeginInit();
            this.groupBoxDm.SuspendLayout();
            this.SuspendLayout();
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.FileName = "openFileDialog1";
            this.openFileDialog1.RestoreDirectory = true;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.checkBoxTranslate);
            this.groupBox1.Controls.Add(this.textBoxFormat);
            this.groupBox1.Controls.Add(this.labelFormat);
            this.groupBox1.Controls.Add(this.labelMagnification);
            this.groupBox1.Controls.Add(this.numericUpDownMagnification);
            this.groupBox1.Controls.Add(this.groupBoxDm);
            this.groupBox1.Controls.Add(this.lbModeSizeTips);
            this.groupBox1.Controls.Add(this.label5);
            this.groupBox1.Controls.Add(this.cbRotation);
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Controls.Add(this.cbMode);
            this.groupBox1.Controls.Add(this.tbModeSize);
            this.groupBox1.Controls.Add(this.lbdpiTips);
            this.groupBox1.Controls.Add(this.txbdpi);
            this.groupBox1.Controls.Add(this.lbdpi);
            this.groupBox1.Controls.Add(this.rbtAdvanceBarcode);
            this.groupBox1.Controls.Add(this.rbtNomalBarcoad);
            this.groupBox1.Controls.Add(this.btnFont);
            this.groupBox1.Controls.Add(this.txtFont);
            this.groupBox1.Controls.Add(this.lblFont);
            this.groupBox1.Controls.Add(this.lblLabelLocation);
            this.groupBox1.Controls.Add(this.cbLabelLocation);
            this.groupBox1.Controls.Add(this.lbModeSize);
            this.groupBox1.Controls.Add(this.cbModeTpye);
            this.groupBox1.Controls.Add(this.chkGenerateLabel);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.cbEncodeType);
            this.groupBox1.Controls.Add(this.tbUserDefinedStretchingRatio);
            this.groupBox1.Controls.Add(this.chkIsUserDefineStretchingRatio);
            this.groupBox1.Dock = System.Windows.Forms.DockStyle.Top;
            this.groupBox1.Location = new System.Drawing.Point(0, 0);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(700, 370);
            this.groupBox1.TabIndex = 3;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "groupBox1";
            // 
            // textBoxFormat
            // 
            this.textBoxFormat.Location = new System.Drawing.Point(398, 156);
            this.textBoxFormat.Name = "textBoxFormat";
            this.textBoxFormat.Size = new System.Drawing.Size(100, 22);
            this.textBoxFormat.TabIndex = 81;
            // 
            // labelFormat
            // 
            this.labelFormat.AutoSize = true;
            this.labelFormat.Location = new System.Drawing.Point(303, 159);
            this.labelFormat.Name = "labelFormat";
            this.labelFormat.Size = new System.Drawing.Size(69, 14);
            this.labelFormat.TabIndex = 80;
            this.labelFormat.Text = "labelFormat";
            // 
            // labelMagnification
            // 
            this.labelMagnification.AutoSize = true;
            this.labelMagnification.Location = new System.Drawing.Point(303, 23);
            this.labelMagnification.Name = "labelMagnification";
            this.labelMagnification.Size = new System.Drawing.Size(101, 14);
            this.labelMagnification.TabIndex = 79;
            this.labelMagnification.Text = "labelMagnification";
            // 
            // numericUpDownMagnification
            // 
            this.numericUpDownMagnification.Location = new System.Drawing.Point(420, 21);
            this.numericUpDownMagnification.Name = "numericUpDownMagnification";
            this.numericUpDownMagnification.Size = new System.Drawing.Size(78, 22);
            this.numericUpDownMagnification.TabIndex = 78;
            // 
            // groupBoxDm
            // 
            this.groupBoxDm.Controls.Add(this.labelDmSize);
            this.groupBoxDm.Controls.Add(this.labelDmFormat);
            this.groupBoxDm.Controls.Add(this.cbDmSize);
            this.groupBoxDm.Controls.Add(this.cbDmRectangle);
            this.groupBoxDm.Controls.Add(this.cbDmByte);
            this.groupBoxDm.Controls.Add(this.cbDmFormat);
            this.groupBoxDm.Location = new System.Drawing.Point(36, 288);
            this.groupBoxDm.Name = "groupBoxDm";
            this.groupBoxDm.Size = new System.Drawing.Size(589, 76);
            this.groupBoxDm.TabIndex = 77;
            this.groupBoxDm.TabStop = false;
            this.groupBoxDm.Text = "groupBoxDm";
            this.groupBoxDm.Visible = false;
            // 
            // labelDmSize
            // 
            this.labelDmSize.AutoSize = true;
            this.labelDmSize.Location = new System.Drawing.Point(259, 25);
            this.labelDmSize.Name = "labelDmSize";
            this.labelDmSize.Size = new System.Drawing.Size(70, 14);
            this.labelDmSize.TabIndex = 5;
            this.labelDmSize.Text = "labelDmSize";
            // 
            // labelDmFormat
            // 
            this.labelDmFormat.AutoSize = true;
            this.labelDmFormat.Location = new System.Drawing.Point(18, 25);
            this.labelDmFormat.Name = "labelDmFormat";
            this.labelDmFormat.Size = new System.Drawing.Size(87, 14);
            this.labelDmFormat.TabIndex = 4;
            this.labelDmFormat.Text = "labelDmFormat";
            // 
            // cbDmSize
            // 
            this.cbDmSize.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbDmSize.FormattingEnabled = true;
            this.cbDmSize.Location = new System.Drawing.Point(354, 21);
            this.cbDmSize.Name = "cbDmSize";
            this.cbDmSize.Size = new System.Drawing.Size(108, 22);
            this.cbDmSize.TabIndex = 3;
            // 
            // cbDmRectangle
            // 
            this.cbDmRectangle.AutoSize = true;
            this.cbDmRectangle.Location = new System.Drawing.Point(262, 52);
            this.cbDmRectangle.Name = "cbDmRectangle";
            this.cbDmRectangle.Size = new System.Drawing.Size(111, 18);
            this.cbDmRectangle.TabIndex = 2;
            this.cbDmRectangle.Text = "cbDmRectangle";
            this.cbDmRectangle.UseVisualStyleBackColor = true;
            // 
            // cbDmByte
            // 
            this.cbDmByte.AutoSize = true;
            this.cbDmByte.Location = new System.Drawing.Point(21, 52);
            this.cbDmByte.Name = "cbDmByte";
            this.cbDmByte.Size = new System.Drawing.Size(82, 18);
            this.cbDmByte.TabIndex = 1;
            this.cbDmByte.Text = "cbDmByte";
            this.cbDmByte.UseVisualStyleBackColor = true;
            // 
            // cbDmFormat
            // 
            this.cbDmFormat.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbDmFormat.FormattingEnabled = true;
            this.cbDmFormat.Location = new System.Drawing.Point(85, 21);
            this.cbDmFormat.Name = "cbDmFormat";
            this.cbDmFormat.Size = new System.Drawing.Size(107, 22);
            this.cbDmFormat.TabIndex = 0;
            // 
            // lbModeSizeTips
            // 
            this.lbModeSizeTips.AutoSize = true;
            this.lbModeSizeTips.Location = new System.Drawing.Point(330, 228);
            this.lbModeSizeTips.Name = "lbModeSizeTips";
            this.lbModeSizeTips.Size = new System.Drawing.Size(89, 14);
            this.lbModeSizeTips.TabIndex = 74;
            this.lbModeSizeTips.Text = "lbModeSizeTips";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(24, 160);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(77, 14);
            this.label5.TabIndex = 73;
            this.label5.Text = "labelRotation";
            // 
            // cbRotation
            // 
            this.cbRotation.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbRotation.FormattingEnabled = true;
            this.cbRotation.Items.AddRange(new object[] {
            "90",
            "180",
            "270",
            "360"});
            this.cbRotation.Location = new System.Drawing.Point(130, 156);
            this.cbRotation.Name = "cbRotation";
            this.cbRotation.Size = new System.Drawing.Size(90, 22);
            this.cbRotation.TabIndex = 72;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(301, 54);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(57, 14);
            this.label4.TabIndex = 71;
            this.label4.Text = "labelAlign";
            // 
            // cbMode
            // 
            this.cbMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbMode.FormattingEnabled = true;
            this.cbMode.Items.AddRange(new object[] {
            "default",
            "auto",
            "min",
            "custom",
            "1.0"});
            this.cbMode.Location = new System.Drawing.Point(131, 224);
            this.cbMode.Name = "cbMode";
            this.cbMode.Size = new System.Drawing.Size(90, 22);
            this.cbMode.TabIndex = 70;
            this.cbMode.SelectedIndexChanged += new System.EventHandler(this.cbMode_SelectedIndexChanged);
            // 
            // tbModeSize
            // 
            this.tbModeSize.Enabled = false;
            this.tbModeSize.Location = new System.Drawing.Point(227, 224);
            this.tbModeSize.Name = "tbModeSize";
            this.tbModeSize.Size = new System.Drawing.Size(97, 22);
            this.tbModeSize.TabIndex = 69;
            // 
            // lbdpiTips
            // 
            this.lbdpiTips.AutoSize = true;
            this.lbdpiTips.Location = new System.Drawing.Point(229, 194);
            this.lbdpiTips.Name = "lbdpiTips";
            this.lbdpiTips.Size = new System.Drawing.Size(54, 14);
            this.lbdpiTips.TabIndex = 68;
            this.lbdpiTips.Text = "lbdpiTips";
            // 
            // txbdpi
            // 
            this.txbdpi.Location = new System.Drawing.Point(131, 190);
            this.txbdpi.Name = "txbdpi";
            this.txbdpi.Size = new System.Drawing.Size(90, 22);
            this.txbdpi.TabIndex = 67;
            // 
            // lbdpi
            // 
            this.lbdpi.AutoSize = true;
            this.lbdpi.Location = new System.Drawing.Point(24, 194);
            this.lbdpi.Name = "lbdpi";
            this.lbdpi.Size = new System.Drawing.Size(26, 14);
            this.lbdpi.TabIndex = 66;
            this.lbdpi.Text = "DPI";
            // 
            // rbtAdvanceBarcode
            // 
            this.rbtAdvanceBarcode.AutoSize = true;
            this.rbtAdvanceBarcode.Location = new System.Drawing.Point(171, 21);
            this.rbtAdvanceBarcode.Name = "rbtAdvanceBarcode";
            this.rbtAdvanceBarcode.Size = new System.Drawing.Size(132, 18);
            this.rbtAdvanceBarcode.TabIndex = 64;
            this.rbtAdvanceBarcode.TabStop = true;
            this.rbtAdvanceBarcode.Text = "rbtAdvanceBarcode";
            this.rbtAdvanceBarcode.UseVisualStyleBackColor = true;
            this.rbtAdvanceBarcode.CheckedChanged += new System.EventHandler(this.rbtAdvanceBarcode_CheckedChanged);
            // 
            // rbtNomalBarcoad
            // 
            this.rbtNomalBarcoad.AutoSize = true;
            this.rbtNomalBarcoad.Location = new System.Drawing.Point(24, 21);
            this.rbtNomalBarcoad.Name = "rbtNomalBarcoad";
            this.rbtNomalBarcoad.Size = new System.Drawing.Size(117, 18);
            this.rbtNomalBarcoad.TabIndex = 63;
            this.rbtNomalBarcoad.TabStop = true;
            this.rbtNomalBarcoad.Text = "rbtNomalBarcoad";
            this.rbtNomalBarcoad.UseVisualStyleBackColor = true;
            this.rbtNomalBarcoad.CheckedChanged += new System.EventHandler(this.rbtNomalBarcoad_CheckedChanged);
            // 
            // btnFont
            // 
            this.btnFont.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnFont.Location = new System.Drawing.Point(408, 120);
            this.btnFont.Name = "btnFont";
            this.btnFont.Size = new System.Drawing.Size(90, 27);
            this.btnFont.TabIndex = 61;
            this.btnFont.Text = "...";
            this.btnFont.UseVisualStyleBackColor = true;
            this.btnFont.Click += new System.EventHandler(this.btnFont_Click);
            // 
            // txtFont
            // 
            this.txtFont.Location = new System.Drawing.Point(91, 122);
            this.txtFont.Name = "txtFont";
            this.txtFont.ReadOnly = true;
            this.txtFont.Size = new System.Drawing.Size(306, 22);
            this.txtFont.TabIndex = 60;
            // 
            // lblFont
            // 
            this.lblFont.AutoSize = true;
            this.lblFont.Location = new System.Drawing.Point(24, 126);
            this.lblFont.Name = "lblFont";
            this.lblFont.Size = new System.Drawing.Size(43, 14);
            this.lblFont.TabIndex = 59;
            this.lblFont.Text = "lblFont";
            // 
            // lblLabelLocation
            // 
            this.lblLabelLocation.AutoSize = true;
            this.lblLabelLocation.Location = new System.Drawing.Point(301, 90);
            this.lblLabelLocation.Name = "lblLabelLocation";
            this.lblLabelLocation.Size = new System.Drawing.Size(92, 14);
            this.lblLabelLocation.TabIndex = 58;
            this.lblLabelLocation.Text = "lblLabelLocation";
            // 
            // cbLabelLocation
            // 
            this.cbLabelLocation.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbLabelLocation.FormattingEnabled = true;
            this.cbLabelLocation.Location = new System.Drawing.Point(408, 86);
            this.cbLabelLocation.Name = "cbLabelLocation";
            this.cbLabelLocation.Size = new System.Drawing.Size(90, 22);
            this.cbLabelLocation.TabIndex = 53;
            // 
            // lbModeSize
            // 
            this.lbModeSize.AutoSize = true;
            this.lbModeSize.Location = new System.Drawing.Point(24, 228);
            this.lbModeSize.Name = "lbModeSize";
            this.lbModeSize.Size = new System.Drawing.Size(67, 14);
            this.lbModeSize.TabIndex = 52;
            this.lbModeSize.Text = "lbModeSize";
            // 
            // cbModeTpye
            // 
            this.cbModeTpye.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbModeTpye.FormattingEnabled = true;
            this.cbModeTpye.Location = new System.Drawing.Point(408, 50);
            this.cbModeTpye.Name = "cbModeTpye";
            this.cbModeTpye.Size = new System.Drawing.Size(90, 22);
            this.cbModeTpye.TabIndex = 51;
            // 
            // chkGenerateLabel
            // 
            this.chkGenerateLabel.AutoSize = true;
            this.chkGenerateLabel.Location = new System.Drawing.Point(24, 88);
            this.chkGenerateLabel.Name = "chkGenerateLabel";
            this.chkGenerateLabel.Size = new System.Drawing.Size(124, 18);
            this.chkGenerateLabel.TabIndex = 45;
            this.chkGenerateLabel.Text = "chkGenerateLabel";
            this.chkGenerateLabel.UseVisualStyleBackColor = true;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(24, 54);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(100, 14);
            this.label3.TabIndex = 44;
            this.label3.Text = "labelEncodeType";
            // 
            // cbEncodeType
            // 
            this.cbEncodeType.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cbEncodeType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbEncodeType.FormattingEnabled = true;
            this.cbEncodeType.ItemHeight = 14;
            this.cbEncodeType.Location = new System.Drawing.Point(97, 51);
            this.cbEncodeType.Name = "cbEncodeType";
            this.cbEncodeType.Size = new System.Drawing.Size(159, 20);
            this.cbEncodeType.TabIndex = 42;
            this.cbEncodeType.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.cbEncodeType_DrawItem);
            this.cbEncodeType.SelectionChangeCommitted += new System.EventHandler(this.cbEncodeType_SelectionChangeCommitted);
            this.cbEncodeType.DropDownClosed += new System.EventHandler(this.cbEncodeType_DropDownClosed);
            // 
            // tbUserDefinedStretchingRatio
            // 
            this.tbUserDefinedStretchingRatio.Location = new System.Drawing.Point(259, 260);
            this.tbUserDefinedStretchingRatio.Name = "tbUserDefinedStretchingRatio";
            this.tbUserDefinedStretchingRatio.Size = new System.Drawing.Size(97, 22);
            this.tbUserDefinedStretchingRatio.TabIndex = 76;
            // 
            // chkIsUserDefineStretchingRatio
            // 
            this.chkIsUserDefineStretchingRatio.AutoSize = true;
            this.chkIsUserDefineStretchingRatio.Location = new System.Drawing.Point(24, 262);
            this.chkIsUserDefineStretchingRatio.Name = "chkIsUserDefineStretchingRatio";
            this.chkIsUserDefineStretchingRatio.Size = new System.Drawing.Size(197, 18);
            this.chkIsUserDefineStretchingRatio.TabIndex = 75;
            this.chkIsUserDefineStretchingRatio.Text = "chkIsUserDefineStretchingRatio";
            this.chkIsUserDefineStretchingRatio.UseVisualStyleBackColor = true;
            this.chkIsUserDefineStretchingRatio.CheckedChanged += new System.EventHandler(this.chkIsUserDefineStretchingRatio_CheckedChanged);
            // 
            // fontDialog
            // 
            this.fontDialog.Color = System.Drawing.SystemColors.ControlText;
            // 
            // checkBoxTranslate
            // 
            this.checkBoxTranslate.AutoSize = true;
            this.checkBoxTranslate.Location = new System.Drawing.Point(370, 190);
            this.checkBoxTranslate.Name = "checkBoxTranslate";
            this.checkBoxTranslate.Size = new System.Drawing.Size(128, 18);
            this.checkBoxTranslate.TabIndex = 82;
            this.checkBoxTranslate.Text = "checkBoxTranslate";
            this.checkBoxTranslate.UseVisualStyleBackColor = true;
            // 
            // PanelBarcodeSetting
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.Controls.Add(this.groupBox1);
            this.Name = "PanelBarcodeSetting";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownMagnification)).EndInit();
            this.groupBoxDm.ResumeLayout(false);
            this.groupBoxDm.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion


        #region override methods

        public override string GetTitle()
        {
            // Uses the same resource key as the group box caption set in InitText.
            return ResManager.LoadKDString("设置", "002425030027217", SubSystemType.Rap);
        }

        public override Ctrl.Common.KDPanel GetPanel()
        {
            // The panel is its own UI; no separate control is created.
            return this;
        }

        protected override void updateElementValue(ElementPath elePath)
        {
            // Only the last component of the path is edited, and it must be a BarcodeObject or
            // this cast throws.
            BarcodeObject ro = (BarcodeObject)elePath.getLastPathComponent();

            //显示文字
            ro.IsGenerateLabel = this.chkGenerateLabel.Checked;

            // The mode chosen by the radio buttons decides which of the settings below are
            // validated and stored.
            ro.IsNewType = this.rbtAdvanceBarcode.Checked;

            //类型
            if (cbEncodeType.SelectedItem != null)
            {
                // Stores the display text of the list entry, such as "Code 128". PrepareCtrlValue
                // matches that text back case-insensitively.
                ro.EncodeType = this.cbEncodeType.SelectedItem.ToString();
            }

            //对齐方式
            if (this.cbModeTpye.SelectedItem != null)
            {
                ro.BarcodeAlign = ((ItemObject)this.cbModeTpye.SelectedItem).value;
            }

            //文字位置
            if (this.cbLabelLocation.SelectedItem != null)
            {
                ro.LabelLocation = ((ItemObject)this.cbLabelLocation.SelectedItem).value;
            }

            // Style is merged only when a font string was shown, which PrepareCtrlValue always
            // sets. The element's style gets the changes carried by _saModified and is then
            // assigned back.
            if (!string.IsNullOrEmpty(this.txtFont.Text))
            {
                IElement element = (IElement)elePath.getLastPathComponent();
                StyleAttributes sa = element.GetNotNullSA();
                sa.replaceDirty(this._saModified);
                element.SetStyleAttribute(sa);
            }

            if (this.cbRotation.SelectedItem != null)
            {
                // Items are the strings "90", "180", "270" and "360", so Convert.ToInt32 turns
                // "270" into 270.
                ro.Rotation = Convert.ToInt32(this.cbRotation.SelectedItem);
            }
            if (ro.IsNewType)
            {
                int dpi = 0;
                // A failed parse leaves dpi at 0, which becomes 96. For example, "abc" gives 96
                // and is accepted, while "700" shows the message and returns. Fields already
                // assigned above keep their new values, and everything below is skipped.
                int.TryParse(this.txbdpi.Text, out dpi);
                if (dpi == 0)
                    dpi = 96;
                if (dpi > 600 || dpi < 72)
                {
                    MessageBox.Show(ResManager.LoadKDString("DPI只能在72到600之间", "002425000005874", SubSystemType.Rap));
                    return;
                }
                ro.DPI = dpi;
            }
            if (this.cbMode.SelectedItem != null)
            {
                ro.ModeSizeTpye = cbMode.SelectedItem.ToString();
                // A size is read only for "custom" and "1.0". For example, "0.35" sets NewModeSize
                // to 0.35 and ModeSize to (long)0.35 = 0, since the cast truncates. Text that
                // fails to parse stores 0.
                if (ro.ModeSizeTpye == "custom" || ro.ModeSizeTpye == "1.0")
                {
                    double d = 0;
                    double.TryParse(this.tbModeSize.Text, out d);
                    ro.NewModeSize = d;
                    ro.ModeSize = (long)d;
                }
            }
            if (this.chkIsUserDefineStretchingRatio.Checked)
            {
                float userDefinedStretchingRatio;
                // Text that is not a number stores null but still sets the flag to true below. A
                // parsed value must lie in (0, 50]: "0" shows the message and returns, while "50"
                // is accepted.
                if (!float.TryParse(this.tbUserDefinedStretchingRatio.Text, out userDefinedStretchingRatio))
                {
                    ro.UserDefinedStretchingRatio = null;
                }
                else
                {
                    if (userDefinedStretchingRatio <= 0 || userDefinedStretchingRatio > 50)
                    {
                        MessageBox.Show(ResManager.LoadKDString("拉伸系数只能在0到50之间", "002425000006156", SubSystemType.Rap));
                        return;
                    }
                    ro.UserDefinedStretchingRatio = userDefinedStretchingRatio;
                }
                ro.IsUserDefineStretchingRatio = true;
            }
            else
            {
                ro.IsUserDefineStretchingRatio = false;
				ro.UserDefinedStretchingRatio = null;
            }

            if (ro.IsNewType)
            {
                // DataMatrix options are written only in advanced mode and when the encoding
                // matches "DataMatrix" ignoring case. Combos with no selection leave the stored
                // size or format unchanged.
                if (StringUtils.EqualsIgnoreCase(ro.EncodeType, "DataMatrix"))
                {
                    ro.DataMatrix.ShallEnForceBinaryEncoding = this.cbDmByte.Checked;
                    ro.DataMatrix.IsRectangular = this.cbDmRectangle.Checked;
                    if (this.cbDmSize.SelectedItem != null)
                        ro.DataMatrix.Size = this.cbDmSize.SelectedItem.ToString();
                    if (this.cbDmFormat.SelectedItem != null)
                        ro.DataMatrix.DataMatrixFormat = this.cbDmFormat.SelectedItem.ToString();
                }
            }

            if (ro.IsNewType)
            {
                // The magnification is passed as the decimal Value of the NumericUpDown; normal
                // mode clears all three extended values to null.
                barcodeFormatProperty.SetValue(ro, this.textBoxFormat.Text);
                barcodeTranslateProperty.SetValue(ro, this.checkBoxTranslate.Checked);
                barcodeMagnificationProperty.SetValue(ro, this.numericUpDownMagnification.Value);
            }
            else
            {
                barcodeFormatProperty.SetValue(ro, null);
                barcodeTranslateProperty.SetValue(ro, null);
                barcodeMagnificationProperty.SetValue(ro, null);
            }
        }

        public override void PrepareSupplyValue(PageContainer core, ElementPath[] eles)
        {
        }

        /// <summary>
        /// 根据选中的元素刷新控件显示
        /// </summary>
        public override void PrepareCtrlValue(ElementPath[] eps)
        {
            // Order matters here. Captions are set, the style is mixed from all paths, and its
            // dirty flags are cleared so later edits can be detected. Only eps[0] supplies the
            // barcode settings, so eps must contain at least one path.
            InitText();

            _saModified = mixFullSa(eps);

            _saModified.clearDirtyFlag();

            ro = (BarcodeObject)eps[0].getLastPathComponent();
            //条码类型

            if (ro.IsNewType)
            {
                InitControlsNew();
                // Default encoding for a new object is "Code 128" in both lists (index 1 here,
                // index 17 in the normal list). The match loop below overrides it when EncodeType
                // is set.
                this.cbEncodeType.SelectedIndex = 1;
            }
            else
            {
                InitControls();
                this.cbEncodeType.SelectedIndex = 17;
            }

            //对齐方式
            this.cbModeTpye.SelectedIndex = 0;

            //文字位置
            this.cbLabelLocation.SelectedIndex = 0;

            //显示文字
            this.chkGenerateLabel.Checked = ro.IsGenerateLabel;

            // Changing Checked raises the radio handlers, which may rebuild the lists and run
            // SetVisable and SetEnable. The stored values are therefore matched after this point.
            if (ro.IsNewType)
                this.rbtAdvanceBarcode.Checked = true;
            else
                this.rbtNomalBarcoad.Checked = true;

            // Case-insensitive match on the display text. If nothing matches, the default
            // selection from above is kept.
            if (ro.EncodeType != null && ro.EncodeType != "")
            {
                string str = ro.EncodeType;
                for (int i = 0, j = this.cbEncodeType.Items.Count; i < j; i++)
                {
                    if (str.ToLowerInvariant() == this.cbEncodeType.Items[i].ToString().ToLowerInvariant())
                    {
                        this.cbEncodeType.SelectedIndex = i;
                        break;
                    }
                }
            }

            // Alignment and label location match the ItemObject keys, not the localized text.
            if (ro.BarcodeAlign != null && ro.BarcodeAlign != "")
            {
                string str = ro.BarcodeAlign;
                for (int i = 0, j = this.cbModeTpye.Items.Count; i < j; i++)
                {
                    if (str.ToLowerInvariant() == ((ItemObject)this.cbModeTpye.Items[i]).value.ToLowerInvariant())
                    {
                        this.cbModeTpye.SelectedIndex = i;
                        break;
                    }
                }
            }

            if (ro.LabelLocation != null && ro.LabelLocation != "")
            {
                string str = ro.LabelLocation;
                for (int i = 0, j = this.cbLabelLocation.Items.Count; i < j; i++)
                {
                    if (str.ToLowerInvariant() == ((ItemObject)this.cbLabelLocation.Items[i]).value.ToLowerInvariant())
                    {
                        this.cbLabelLocation.SelectedIndex = i;
                        break;
                    }
                }
            }

            this.txtFont.Text = makeFontString(this._saModified);

            // A rotation of 0 has no list entry, so the combo keeps whatever it had. Other values
            // are compared as strings, so 90 matches "90".
            if (ro.Rotation != 0)
            {
                for (int i = 0, j = this.cbRotation.Items.Count; i < j; i++)
                {
                    if (ro.Rotation.ToString() == this.cbRotation.Items[i].ToString())
                    {
                        this.cbRotation.SelectedIndex = i;
                        break;
                    }
                }
            }

            // A missing DPI is written back to the object as 96 during loading, not just shown.
            if (ro.DPI == 0)
            {
                ro.DPI = 96;
            }

            this.txbdpi.Text = ro.DPI.ToString();

            // Setting index 0 ("default") raises SelectedIndexChanged, and through it SetEnable,
            // which disables and clears tbModeSize. The stored mode is selected next.
            this.cbMode.SelectedIndex = 0;
            if (ro.ModeSizeTpye != null && ro.ModeSizeTpye != "")
            {
                string str = ro.ModeSizeTpye;
                for (int i = 0, j = this.cbMode.Items.Count; i < j; i++)
                {
                    // Only the stored value is lowercased; this works because every cbMode item is
                    // already lowercase or numeric.
                    if (str.ToLowerInvariant() == this.cbMode.Items[i].ToString())
                    {
                        this.cbMode.SelectedIndex = i;
                        break;
                    }
                }

                // The text is filled after the selection, so the SetEnable run by
                // SelectedIndexChanged does not wipe it. NewModeSize is preferred, and ModeSize is
                // used when it is 0.
                if (ro.ModeSizeTpye == "custom" || ro.ModeSizeTpye == "1.0")
                {
                    this.tbModeSize.Enabled = true;
                    if (ro.NewModeSize != 0)
                        this.tbModeSize.Text = ro.NewModeSize.ToString();
                    else
                        this.tbModeSize.Text = ro.ModeSize.ToString();
                }
            }

            this.chkIsUserDefineStretchingRatio.Checked = ro.IsUserDefineStretchingRatio;
            this.tbUserDefinedStretchingRatio.Text = ro.UserDefinedStretchingRatio.HasValue ? ro.UserDefinedStretchingRatio.Value.ToString() : string.Empty;

            // DataMatrix combos match exactly, with case, on the stored strings. Null items are
            // skipped, and with no match the combo selection is left unchanged.
            if (StringUtils.EqualsIgnoreCase(ro.EncodeType, "DataMatrix"))
            {
                this.groupBoxDm.Visible = true;
                if (!ObjectUtils.IsNullOrEmpty(ro.DataMatrix.DataMatrixFormat))
                {
                    for (int i = 0, j = this.cbDmFormat.Items.Count; i < j; i++)
                    {
                        if (this.cbDmFormat.Items[i] == null)
                            continue;

                        if (ro.DataMatrix.DataMatrixFormat == this.cbDmFormat.Items[i].ToString())
                        {
                            this.cbDmFormat.SelectedIndex = i;
                            break;
                        }
                    }
                }

                if (!ObjectUtils.IsNullOrEmpty(ro.DataMatrix.Size))
                {
                    for (int i = 0, j = this.cbDmSize.Items.Count; i < j; i++)
                    {
                        if (this.cbDmSize.Items[i] == null)
                            continue;

                        if (ro.DataMatrix.Size == this.cbDmSize.Items[i].ToString())
                        {
                            this.cbDmSize.SelectedIndex = i;
                            break;
                        }
                    }
                }

                this.cbDmRectangle.Checked = ro.DataMatrix.IsRectangular;
                this.cbDmByte.Checked = ro.DataMatrix.ShallEnForceBinaryEncoding;
            }
            else
            {
                this.groupBoxDm.Visible = false;
            }

            InitMagnification(ro);

            // Missing values show as empty text and an unchecked box; the false default covers a
            // null flag.
            textBoxFormat.Text = ObjectUtils.Object2String(barcodeFormatProperty.GetValue(ro));
            checkBoxTranslate.Checked = ObjectUtils.Object2Bool(barcodeTranslateProperty.GetValue(ro), false);
        }

        #endregion

        /// <summary>
        /// Does nothing until PrepareCtrlValue has loaded a style.
        /// </summary>
        private void btnFont_Click(object sender, EventArgs e)
        {
            if (this._saModified == null)
            {
                return;
            }
            // Each font attribute falls back to a default when the selection holds mixed values.
            // The defaults are the localized font name, 9pt, and no bold, italic, underline or
            // strikeout.
            string fontName = ResManager.LoadKDString("宋体", "002024030006604", SubSystemType.Rap);
            if (!this._saModified.isUnsureValue(ShareStyleAttributes.FONT_NAME))
            {
                fontName = this._saModified.getFontName();
            }
            float fontSize = 9f;
            if (!this._saModified.isUnsureValue(ShareStyleAttributes.FONT_SIZE))
            {
                fontSize = this._saModified.getFontSize();
            }
            bool isBold = false;
            if (!this._saModified.isUnsureValue(ShareStyleAttributes.FONT_BOLD))
            {
                isBold = this._saModified.isBold();
            }
            bool isItalic = false;
            if (!this._saModified.isUnsureValue(ShareStyleAttributes.FONT_ITALIC))
            {
                isItalic = this._saModified.isItalic();
            }
            bool isUnderline = false;
            if (!this._saModified.isUnsureValue(ShareStyleAttributes.FONT_UNDERLINE))
            {
                isUnderline = this._saModified.isUnderline();
            }
            bool isStrikeThrought = false;
            if (!this._saModified.isUnsureValue(ShareStyleAttributes.FONT_STRIKETHROUGH))
            {
                isStrikeThrought = this._saModified.isStrikeThrough();
            }
            FontStyle style = FontStyle.Regular;
            if (isBold)
            {
                // Plain assignment works here because style is still Regular, which is zero; the
                // later flags are OR-ed in.
                style = FontStyle.Bold;
            }
            if (isItalic)
            {
                style |= FontStyle.Italic;
            }
            if (isUnderline)
            {
                style |= FontStyle.Underline;
            }
            if (isStrikeThrought)
            {
                style |= FontStyle.Strikeout;
            }
            this.fontDialog.Font = new Font(fontName, fontSize, style);
            if (this.fontDialog.ShowDialog() == DialogResult.OK)
            {
                // Only a confirmed dialog changes _saModified; the element itself is updated later
                // in updateElementValue.
                this._saModified.setFont(this.fontDialog.Font);
                this.txtFont.Text = makeFontString(this._saModified);
            }
        }

        /// <summary>
        /// Builds the read-only font summary, for example "name 11pt" followed by the bold and
        /// italic words. Mixed attributes print a localized placeholder. Underline and strikeout
        /// are not included.
        /// </summary>
        private string makeFontString(StyleAttributes sa)
        {
            StringBuilder sb = new StringBuilder();
            if (sa.isUnsureValue(ShareStyleAttributes.FONT_NAME))
            {
                sb.Append(ResManager.LoadKDString("不确定的字体", "002024030007033", SubSystemType.Rap));
            }
            else
            {
                sb.Append(sa.getFontName());
            }
            sb.Append(" ");
            if (sa.isUnsureValue(ShareStyleAttributes.FONT_SIZE))
            {
                sb.Append(ResManager.LoadKDString("不确定的字号", "002024030007036", SubSystemType.Rap));
            }
            else
            {
                // AwayFromZero makes 10.5 show as 11; the default banker's rounding would give 10.
                sb.Append(Math.Round((double)sa.getFontSize(), MidpointRounding.AwayFromZero).ToString());
                sb.Append("pt");
            }
            if (!sa.isUnsureValue(ShareStyleAttributes.FONT_BOLD) && sa.isBold())
            {
                sb.Append("  ");
                sb.Append(ResManager.LoadKDString("加粗", "002024030007039", SubSystemType.Rap));
            }
            if (!sa.isUnsureValue(ShareStyleAttributes.FONT_ITALIC) && sa.isItalic())
            {
                sb.Append("  ");
                sb.Append(ResManager.LoadKDString("倾斜", "002024030007042", SubSystemType.Rap));
            }
            return sb.ToString();
        }

        /// <summary>
        /// For each path, a composite root object supplies the sub-element's mixed style; otherwise
        /// the element's own style is used. Null styles are skipped, the rest are mixed, and the
        /// result is merged with the default style. The casts throw for paths whose root or last
        /// component is not of the expected type.
        /// </summary>
        public static StyleAttributes mixFullSa(ElementPath[] eps)
        {
            ArrayList list = new ArrayList();
            for (int i = 0; i < eps.Length; i++)
            {
                IReportObject rpt = (IReportObject)eps[i].getRootPathComponent();
                IElement ele = (IElement)eps[i].getLastPathComponent();
                StyleAttributes sa = null;
                if (rpt is ICompositeObject)
                {
                    sa = ((ICompositeObject)rpt).mixSubElementStyle(ele);
                }
                else
                {
                    sa = ele.GetStyleAttribute();
                }
                if (sa != null)
                {
                    list.Add(sa);
                }
            }
            StyleAttributes mixedSa = Styles.mixSA((StyleAttributes[])list.ToArray(typeof(StyleAttributes)));
            ShareStyleAttributes ssa = Styles.mergeSSA(new StyleAttributes[] { mixedSa, Styles.getDefaultSA() });
            return Styles.getSA(ssa);
        }

        #region 与控件交互,编码控件显示
        /// <summary>
        /// Static, so the service lists are fetched once and shared by every panel instance for the
        /// life of the process.
        /// </summary>
        private static List<string> dmFormat;
        private static List<string> dmSize;


        /// <summary>
        /// The two radio buttons share a container, so one click raises both handlers. Both route
        /// to the same mode, so the result depends only on which button ends up checked.
        /// </summary>
        private void rbtNomalBarcoad_CheckedChanged(object sender, EventArgs e)
        {
            if (rbtNomalBarcoad.Checked)
            {
                InitControls();
                SetVisable(false);
                SetEnable();
            }
            else
            {
                // InitControlsNew clears the encoding list first, so SetVisable sees no selected
                // item and keeps the DataMatrix group hidden until a choice is made.
                InitControlsNew();
                SetVisable(true);
                SetEnable();
            }
        }

        /// <summary>
        /// Same mode switch as rbtNomalBarcoad_CheckedChanged, driven from the other button.
        /// </summary>
        private void rbtAdvanceBarcode_CheckedChanged(object sender, EventArgs e)
        {
            if (rbtAdvanceBarcode.Checked)
            {
                InitControlsNew();
                SetVisable(true);
                SetEnable();
            }
            else
            {
                InitControls();
                SetVisable(false);
                SetEnable();
            }
        }

        /// <summary>
        /// Hides the advanced-only controls in normal mode. The DataMatrix group also needs
        /// "DataMatrix" to be the selected encoding.
        /// </summary>
        private void SetVisable(bool visable)
        {
            lbdpi.Visible = visable;
            txbdpi.Visible = visable;
            lbdpiTips.Visible = visable;
            lbModeSize.Visible = visable;
            cbMode.Visible = visable;
            tbModeSize.Visible = visable;
            lbModeSizeTips.Visible = visable;
            chkIsUserDefineStretchingRatio.Visible = visable;
            tbUserDefinedStretchingRatio.Visible = visable;
            groupBoxDm.Visible = visable && cbEncodeType.SelectedItem != null && StringUtils.EqualsIgnoreCase(cbEncodeType.SelectedItem.ToString(), "DataMatrix");
            checkBoxTranslate.Visible = visable;
            textBoxFormat.Visible = visable;
            labelFormat.Visible = visable;
            labelMagnification.Visible = visable;
            numericUpDownMagnification.Visible = visable;

        }

        private void SetEnable()
        {
            // The size box is usable only for "custom" and "1.0", and the stretch-ratio checkbox
            // only for "auto".
            tbModeSize.Enabled = cbMode.SelectedItem != null && (cbMode.SelectedItem.ToString() == "custom" || cbMode.SelectedItem.ToString() == "1.0");
            chkIsUserDefineStretchingRatio.Enabled = cbMode.SelectedItem != null && cbMode.SelectedItem.ToString() == "auto";
            tbUserDefinedStretchingRatio.Enabled = chkIsUserDefineStretchingRatio.Enabled && chkIsUserDefineStretchingRatio.Checked;
            // Values of disabled controls are cleared, and the checkbox unchecked, so
            // updateElementValue does not store stale input. For example, leaving "auto" sets
            // IsUserDefineStretchingRatio to false on the next update.
            if (!tbModeSize.Enabled) tbModeSize.Text = "";
            if (!chkIsUserDefineStretchingRatio.Enabled) chkIsUserDefineStretchingRatio.Checked = false;
            if (!tbUserDefinedStretchingRatio.Enabled) tbUserDefinedStretchingRatio.Text = "";
        }

        private void cbMode_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Keeps the size and stretch-ratio controls in step with the chosen mode.
            SetEnable();
        }

        private void chkIsUserDefineStretchingRatio_CheckedChanged(object sender, EventArgs e)
        {
            // The ratio box follows the checkbox but stays disabled whenever the checkbox itself
            // is disabled.
            tbUserDefinedStretchingRatio.Enabled = chkIsUserDefineStretchingRatio.Enabled && chkIsUserDefineStretchingRatio.Checked;
            if (!tbUserDefinedStretchingRatio.Enabled) tbUserDefinedStretchingRatio.Text = "";
        }

        private void cbEncodeType_DrawItem(object sender, DrawItemEventArgs e)
        {
            // Index -1 is raised when there is no item to draw, such as for an empty list, and is
            // skipped.
            if (e.Index != -1)
            {
                // Draw the background of the item.
                e.DrawBackground();
                // Draw the current item text
                e.Graphics.DrawString(cbEncodeType.Items[e.Index].ToString(), e.Font, Brushes.Black, e.Bounds);
                // Show the full text of the selected item as a tooltip.
                if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
                    this.toolTip1.Show(cbEncodeType.Items[e.Index].ToString(), this.cbEncodeType, e.Bounds.X + e.Bounds.Width, e.Bounds.Y + e.Bounds.Height);
                e.DrawFocusRectangle();
            }
        }

        private void cbEncodeType_DropDownClosed(object sender, EventArgs e)
        {
            // Removes the tooltip that DrawItem left beside the highlighted entry.
            this.toolTip1.Hide(this.cbEncodeType);
        }

        /// <summary>
        /// Raised only by user choices, not by SelectedIndex set in code. Picking DataMatrix shows
        /// the group and resets it to the first format and size with both boxes unchecked; any
        /// other choice hides it.
        /// </summary>
        private void cbEncodeType_SelectionChangeCommitted(object sender, EventArgs e)
        {
            if (cbEncodeType.SelectedItem != null)
            {
                if (StringUtils.EqualsIgnoreCase(cbEncodeType.SelectedItem.ToString(), "DataMatrix"))
                {
                    this.groupBoxDm.Visible = true;

                    if (cbDmFormat.Items.Count > 0)
                        cbDmFormat.SelectedIndex = 0;

                    if (this.cbDmSize.Items.Count > 0)
                        cbDmSize.SelectedIndex = 0;

                    cbDmByte.Checked = false;
                    cbDmRectangle.Checked = false;
                    return;
                }
            }
            this.groupBoxDm.Visible = false;
        }

        /// <summary>
        /// The range starts as 1 to the client maximum and is widened to include the stored value
        /// before Value is set, because setting a Value outside the range throws. A missing value
        /// reads as 0, which lowers Minimum to 0 and shows 0.
        /// </summary>
        private void InitMagnification(BarcodeObject barCode)
        {
            if (barCode == null)
                return;

            numericUpDownMagnification.Minimum = 1;
            numericUpDownMagnification.Maximum = BarcodeMagnificationProperty.Magnification_ClientMax;

            int magnification = ObjectUtils.Object2Int(barcodeMagnificationProperty.GetValue(barCode), 0);
            if (magnification > numericUpDownMagnification.Maximum)
                numericUpDownMagnification.Maximum = magnification;

            if (magnification < numericUpDownMagnification.Minimum)
                numericUpDownMagnification.Minimum = magnification;

            numericUpDownMagnification.Value = magnification;
        }

        #endregion



    }
}
