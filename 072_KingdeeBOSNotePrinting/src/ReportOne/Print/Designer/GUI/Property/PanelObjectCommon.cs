/*
 * Edits the shared settings of one or more selected report objects: name, position, size,
 * fill-container flags, lock, not-print, barcode prefix and suffix, and a not-export flag.
 * PrepareSupplyValue stores the page container and the first selected element, and verify depends
 * on both. PrepareCtrlValue fills the controls from the selection and sets the multi-select and
 * resizable flags. Those flags are then read by syncEnabled and updateElementValue, so
 * PrepareCtrlValue must run before either. Where selected objects disagree on a flag, the matching
 * check box is set to Indeterminate, and updateElementValue then leaves that flag alone on each
 * path it is given.
 */
using Kingdee.BOS.NotePrinting.Ctrl.Common;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Properties;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Core;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Property;
using KDMessageBox = Kingdee.BOS.WinForm.KDMessageBox;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.GUI.Property
{
    public class PanelObjectCommon : AbstractPropertyPanel
	{
        /// <summary>
        /// Key looked up in an element's unsupported-property list; when it is found there, the
        /// not-print check box is hidden.
        /// </summary>
        public static readonly string NSP_NoPrint = "noprint";
		private TextBox txbName;
		private Label lblLeftTopX;
		private NumericUpDown nudLeftTopX;
		private NumericUpDown nudLeftTopY;
		private Label lblLeftTopY;
		private NumericUpDown nudWidth;
		private Label lblWidth;
		private NumericUpDown nudHeight;
		private Label lblHeight;
		private NumericUpDown nudRightButtomX;
		private Label lblRightButtomX;
		private NumericUpDown nudRightButtomY;
		private Label lblRightButtomY;
		private CheckBox chkNotPrint;
		private CheckBox chkLock;
		private GroupBox gbCommon;
		private GroupBox gbDockFill;
		private CheckBox chkVerticalFill;
		private CheckBox chkHorizontalFill;
		private GroupBox gbScript;
		private RichTextBox rtbBackScript;
		private Button btnBackWizard;
		private Label lblBackScript;
		private Button btnFrontWizard;
		private Label lblFrontScript;
		private RichTextBox rtbFrontScript;
		private Label lblName;
        private System.Windows.Forms.GroupBox barCode;
        private Label preLabel;
        private TextBox preCode;
        private Label sufLabel;
        private TextBox sufCode;
        private CheckBox ckWhiteSpaceIgnoreCode;
        private CheckBox checkBoxNotExport;
        /// <summary>
        /// Both resizable flags start from the first selected object and are ANDed across the whole
        /// selection in PrepareCtrlValue, so they end up true only when every object is resizable
        /// on that axis.
        /// </summary>
        private bool _isHResizable = false;
        private bool _isVResizable = false;
        private bool _isMultiSelected = false;
        /// <summary>
        /// Set by PrepareSupplyValue. verify uses it to read existing ids, and updateElementValue
        /// uses it to fire the rename event.
        /// </summary>
        private PageContainer m_Core = null;
        private IElement m_CurrentEle = null;
        /// <summary>
        /// Decides whether the not-export option applies to an element and reads or writes its
        /// value.
        /// </summary>
        private NotExportProperty notExportProperty = new NotExportProperty();

        public PanelObjectCommon()
		{
			this.InitializeComponent();
            // Must follow InitializeComponent, because it replaces the placeholder text the
            // designer code gives the not-export box.
            InitControlText();
        }

        public override string GetTitle()
		{
			// The same title is used as the caption of verify's message boxes.
			return ResManager.LoadKDString(ResManager.LoadKDString(ResManager.LoadKDString("通用", "002024030006961", SubSystemType.QT, new object[0]), "002024030006961", SubSystemType.QT, new object[0]), "002024030006961", SubSystemType.QT, new object[0]);
		}

		public override  KDPanel GetPanel()
		{
			return this;
		}

		public override void PrepareSupplyValue(PageContainer core, ElementPath[] eps)
		{
            m_Core = core;
            // Expects at least one path, and keeps only the first element; verify checks names
            // only for a single selection.
            m_CurrentEle = (IElement)eps[0].getLastPathComponent();
        }

		public override void PrepareCtrlValue(ElementPath[] eps)
		{
            // A null or empty selection leaves every control as it was.
            if (eps == null || eps.Length == 0) return;

            IElement ele = eps[0].getLastPathComponent() as IElement;
            if (ele == null) return;

            if (eps.Length == 1)
            {
                this._isMultiSelected = false;
                this.txbName.ReadOnly = false;
                this.txbName.Text = ele.GetId().ToString();
            }
            else
            {
                this._isMultiSelected = true;
                this.txbName.ReadOnly = true;
                this.txbName.Text = "";
            }
            IReportObject obj = (IReportObject)eps[0].getLastPathComponent();
            // With several objects, position and size cannot be edited and show zero; the
            // right-bottom boxes are always disabled by the designer code.
            if (this._isMultiSelected)
            {
                this.nudLeftTopX.Enabled = false;
                this.nudLeftTopY.Enabled = false;
                this.nudHeight.Enabled = false;
                this.nudWidth.Enabled = false;
                this.nudLeftTopX.Value = 0;
                this.nudLeftTopY.Value = 0;
                this.nudHeight.Value = 0;
                this.nudWidth.Value = 0;
                this.nudRightButtomX.Value = 0;
                this.nudRightButtomY.Value = 0;
            }
            else
            {
                this.nudLeftTopX.Enabled = true;
                this.nudLeftTopY.Enabled = true;
                this.nudHeight.Enabled = true;
                this.nudWidth.Enabled = true;
                this.nudLeftTopX.Value = obj.getXLom();
                this.nudLeftTopY.Value = obj.getYLom();
                this.nudWidth.Value = obj.getWidthLom();
                this.nudHeight.Value = obj.getHeightLom();
                // Right-bottom corner is derived, not stored: x 100 and width 250 give 350.
                this.nudRightButtomX.Value = int.Parse((obj.getXLom() + obj.getWidthLom()).ToString());
                this.nudRightButtomY.Value = int.Parse((obj.getYLom() + obj.getHeightLom()).ToString());
            }
            this._isHResizable = obj.isHorizontalResizable();
            this._isVResizable = obj.isVerticalResizable();

            //条码前后缀的展示，只有文本对象和货币对象支持
            if (obj is Print.Designer.Element.TextObject || obj is Print.Designer.Element.Currency.CurrencyObject)
            {
                this.barCode.Visible = true;
            }
            else
            {
                this.barCode.Visible = false;
            }

            // A prefix that is only whitespace is shown as an empty box.
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(obj.getPreBarCode()))
            {
                this.preCode.Text = obj.getPreBarCode();
            }
            else
            {
                this.preCode.Text = "";
            }
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(obj.getSufBarCode()))
            {
                this.sufCode.Text = obj.getSufBarCode();
            }
            else
            {
                this.sufCode.Text = "";
            }

            // The whitespace-ignore box is shown only when this server version check passes;
            // updateElementValue writes its state either way.
            if (NotePrinting.Util.CloudIDEUtils.IsCompatibleServerVersion("BUILDVERKEY_20230921"))
            {
                this.ckWhiteSpaceIgnoreCode.Checked = obj.WhiteSpaceIgnoreBarCode;
                this.ckWhiteSpaceIgnoreCode.Visible = true;
            }
            else
            {
                this.ckWhiteSpaceIgnoreCode.Visible = false;
            }

            // Values of the first object are the baseline; the loop compares every object, the
            // first included, against them, and a single mismatch marks that flag as different.
            bool hFillValue = obj.isHorizontalFill();
            bool vFillValue = obj.isVerticalFill();
            bool hFillDifferent = false;
            bool vFillDifferent = false;
            bool isLockValue = obj.isLocked();
            bool isLockDifferent = false;
            bool isNotPrintValue = obj.IsHide();
            bool isNotPrintDifferent = false;
            // Once any selected element lists the not-print key as unsupported, this becomes true
            // and stays true, and later not-print comparisons are skipped.
            bool isUnsupportedByAll = PanelObjectCommon.isUnsupported(ele, NSP_NoPrint);
            for (int i = 0; i < eps.Length; i++)
            {
                obj = (IReportObject)eps[i].getLastPathComponent();
                ele = eps[i].getLastPathComponent() as IElement;
                if (ele == null) continue;
                if (!hFillDifferent && hFillValue != obj.isHorizontalFill())
                {
                    hFillDifferent = true;
                }
                if (!vFillDifferent && vFillValue != obj.isVerticalFill())
                {
                    vFillDifferent = true;
                }
                if (!isUnsupportedByAll)
                {
                    isUnsupportedByAll = PanelObjectCommon.isUnsupported(ele, NSP_NoPrint);
                    if (!isNotPrintDifferent && isNotPrintValue != ele.IsHide())
                    {
                        isNotPrintDifferent = true;
                    }
                }
                // For example, with three objects where one is not horizontally resizable, this
                // ends false and the horizontal fill box is disabled.
                this._isHResizable = (this._isHResizable && obj.isHorizontalResizable());
                this._isVResizable = (this._isVResizable && obj.isVerticalResizable());
                if (!isLockDifferent && isLockValue != obj.isLocked())
                {
                    isLockDifferent = true;
                }
            }
            this.chkHorizontalFill.Enabled = this._isHResizable;
            this.chkVerticalFill.Enabled = this._isVResizable;
            if (hFillDifferent)
            {
                this.chkHorizontalFill.CheckState = CheckState.Indeterminate;
            }
            else
            {
                this.chkHorizontalFill.Checked = hFillValue;
            }
            if (vFillDifferent)
            {
                this.chkVerticalFill.CheckState = CheckState.Indeterminate;
            }
            else
            {
                this.chkVerticalFill.Checked = vFillValue;
            }
            if (isLockDifferent)
            {
                this.chkLock.CheckState = CheckState.Indeterminate;
            }
            else
            {
                this.chkLock.Checked = isLockValue;
            }
            if (isUnsupportedByAll)
            {
                chkNotPrint.Visible = false;
                this.chkNotPrint.Checked = false;
            }
            else
            {
                chkNotPrint.Visible = true;
                this.chkNotPrint.CheckState = isNotPrintDifferent ? CheckState.Indeterminate : (isNotPrintValue ? CheckState.Checked : CheckState.Unchecked);
            }
            // Runs after the fill boxes are set so that position and size enablement reflects
            // their final state.
            syncEnabled();

            //导出不显示
            InitNotExport(ele as AbstractElement);
        }

        protected override void updateElementValue(ElementPath elePath)
        {
            IReportObject obj = (IReportObject)elePath.getLastPathComponent();

            // For a multiple selection, position, size and name are left untouched. The check-box
            // values below are applied to every element, except that a box left Indeterminate
            // keeps each element's own value.
            if (!_isMultiSelected)
            {
                // Width and height are written only when the object is resizable on that axis,
                // matching the enablement set by syncEnabled.
                obj.setXLom(getXValue());
                obj.setYLom(getYValue());
                if (_isHResizable)
                {
                    obj.setWidthLom(getWidthValue());
                }
                if (_isVResizable)
                {
                    obj.setHeightLom(getHeightValue());
                }
                string oldId = obj.GetId();
                string newId = txbName.Text;
                // Ids are compared ignoring case, so changing only case, such as Text1 to TEXT1,
                // keeps the old id and fires no rename event.
                if (!String.Equals(oldId, newId, StringComparison.OrdinalIgnoreCase))
                {
                    obj.SetId(newId);
                    m_Core.GetModel().FireRenameEvent(elePath, oldId, newId);
                }
            }

            if (chkNotPrint.CheckState != CheckState.Indeterminate) obj.SetHide(chkNotPrint.Checked);
            if (chkHorizontalFill.CheckState != CheckState.Indeterminate) obj.setHorizontalFill(chkHorizontalFill.Checked);
            if (chkVerticalFill.CheckState != CheckState.Indeterminate) obj.setVerticalFill(chkVerticalFill.Checked);
            if (chkLock.CheckState != CheckState.Indeterminate) obj.setLocked(chkLock.Checked);

            //条码
            obj.setPreBarCode(preCode.Text);
            obj.setSufBarCode(sufCode.Text);
            obj.WhiteSpaceIgnoreBarCode = this.ckWhiteSpaceIgnoreCode.Checked;

            //导出不显示
            SetNotExport(obj as AbstractElement);
        }

		public override bool verify()
		{
            // Names are not edited for a multiple selection, so there is nothing to check.
            if (_isMultiSelected)
            {
                return true;
            }
            string newId = this.txbName.Text;
            // The duplicate check runs before the empty check; an empty name is rejected only when
            // it is not already in the existing-id list.
            IList exist = m_Core.GetModel().GetExistIds(m_CurrentEle);
            if (exist.Contains(newId))
            {
                KDMessageBox.Show(ResManager.LoadKDString("名称已存在，请重新输入。", "002024030006967", SubSystemType.QT, new object[0]), GetTitle());

                return false;
            }else if (String.IsNullOrEmpty(newId))
            {
                KDMessageBox.Show(ResManager.LoadKDString("名称不能为空，请重新输入。", "002024030006970", SubSystemType.QT, new object[0]), GetTitle());

                return false;
            }

            return true;
		}

        /// <summary>
        /// Returns true at the first character outside digits, ASCII letters and underscore; the
        /// ranges reject [ \ ] ^ and the backtick, and every character above 'z'. An empty string
        /// returns false.
        /// </summary>
        static bool isInvalidString(String str)
        {
            for (int i = 0; i < str.Length; ++i)
            {
                char c = str[i];
                if (c < '0' || (c > '9' && c < 'A') || (c > 'Z' && c < '_')  || c == '`' || c > 'z')
                {
                    return true;
                }
            }
            return false;
        }

		/// <summary>
		/// Elements that do not implement IPropertyUnsupported support every key.
		/// </summary>
		private static bool isUnsupported(IElement ele, string key)
		{
			if (ele is IPropertyUnsupported)
			{
				IList obj = ((IPropertyUnsupported)ele).getUnsupportedPropertyKeys();
				return obj.Contains(key);
			}
			return false;
		}

        /// <summary>
        /// The group locations stack the common group first, then fill, then barcode, with the
        /// script group hidden. Only the left-top X box allows negatives, down to -100000. The
        /// right-bottom maximum of 200000 covers the largest position, 100000, plus the largest
        /// size, 100000.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblName = new System.Windows.Forms.Label();
            this.txbName = new System.Windows.Forms.TextBox();
            this.lblLeftTopX = new System.Windows.Forms.Label();
            this.nudLeftTopX = new System.Windows.Forms.NumericUpDown();
            this.nudLeftTopY = new System.Windows.Forms.NumericUpDown();
            this.lblLeftTopY = new System.Windows.Forms.Label();
            this.nudWidth = new System.Windows.Forms.NumericUpDown();
            this.lblWidth = new System.Windows.Forms.Label();
            this.nudHeight = new System.Windows.Forms.NumericUpDown();
            this.lblHeight = new System.Windows.Forms.Label();
            this.nudRightButtomX = new System.Windows.Forms.NumericUpDown();
            this.lblRightButtomX = new System.Windows.Forms.Label();
            this.nudRightButtomY = new System.Windows.Forms.NumericUpDown();
            this.lblRightButtomY = new System.Windows.Forms.Label();
            this.chkNotPrint = new System.Windows.Forms.CheckBox();
            this.chkLock = new System.Windows.Forms.CheckBox();
            this.gbCommon = new System.Windows.Forms.GroupBox();
            this.gbDockFill = new System.Windows.Forms.GroupBox();
            this.chkVerticalFill = new System.Windows.Forms.CheckBox();
            this.chkHorizontalFill = new System.Windows.Forms.CheckBox();
            this.gbScript = new System.Windows.Forms.GroupBox();
            this.rtbBackScript = new System.Windows.Forms.RichTextBox();
            this.btnBackWizard = new System.Windows.Forms.Button();
            this.lblBackScript = new System.Windows.Forms.Label();
            this.rtbFrontScript = new System.Windows.Forms.RichTextBox();
            this.btnFrontWizard = new System.Windows.Forms.Button();
            this.lblFrontScript = new System.Windows.Forms.Label();
            this.barCode = new System.Windows.Forms.GroupBox();
            this.preLabel = new System.Windows.Forms.Label();
            this.preCode = new System.Windows.Forms.TextBox();
            this.sufLabel = new System.Windows.Forms.Label();
            this.sufCode = new System.Windows.Forms.TextBox();
            this.ckWhiteSpaceIgnoreCode = new System.Windows.Forms.CheckBox();
            this.checkBoxNotExport = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.nudLeftTopX)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudLeftTopY)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudWidth)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudHeight)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudRightButtomX)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudRightButtomY)).BeginInit();
            this.gbCommon.SuspendLayout();
            this.gbDockFill.SuspendLayout();
            this.gbScript.SuspendLayout();
            this.barCode.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblName
            // 
            this.lblName.AutoSize = true;
            this.lblName.Location = new System.Drawing.Point(14, 17);
            this.lblName.Name = "lblName";
            this.lblName.Size = new System.Drawing.Size(29, 12);
            this.lblName.TabIndex = 0;
            this.lblName.Text = global::Kingdee.BOS.Resource.ResManager.LoadKDString("名称", "002024030006946", Kingdee.BOS.Resource.SubSystemType.QT);
            // 
            // txbName
            // 
            this.txbName.Location = new System.Drawing.Point(95, 13);
            this.txbName.Name = "txbName";
            this.txbName.Size = new System.Drawing.Size(363, 21);
            this.txbName.TabIndex = 1;
            // 
            // lblLeftTopX
            // 
            this.lblLeftTopX.AutoSize = true;
            this.lblLeftTopX.Location = new System.Drawing.Point(15, 41);
            this.lblLeftTopX.Name = "lblLeftTopX";
            this.lblLeftTopX.Size = new System.Drawing.Size(71, 12);
            this.lblLeftTopX.TabIndex = 2;
            this.lblLeftTopX.Text = global::Kingdee.BOS.Resource.ResManager.LoadKDString("左上角（X）", "002024030006973", Kingdee.BOS.Resource.SubSystemType.QT);
            // 
            // nudLeftTopX
            // 
            this.nudLeftTopX.Location = new System.Drawing.Point(141, 39);
            this.nudLeftTopX.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
            this.nudLeftTopX.Name = "nudLeftTopX";
            this.nudLeftTopX.Size = new System.Drawing.Size(80, 21);
            this.nudLeftTopX.TabIndex = 3;
            this.nudLeftTopX.Minimum = new decimal(new int[] {
            100000,
            0,
            0,
            -2147483648});
            // 
            // nudLeftTopY
            // 
            this.nudLeftTopY.Location = new System.Drawing.Point(141, 65);
            this.nudLeftTopY.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
            this.nudLeftTopY.Name = "nudLeftTopY";
            this.nudLeftTopY.Size = new System.Drawing.Size(80, 21);
            this.nudLeftTopY.TabIndex = 5;
            // 
            // lblLeftTopY
            // 
            this.lblLeftTopY.AutoSize = true;
            this.lblLeftTopY.Location = new System.Drawing.Point(15, 67);
            this.lblLeftTopY.Name = "lblLeftTopY";
            this.lblLeftTopY.Size = new System.Drawing.Size(71, 12);
            this.lblLeftTopY.TabIndex = 4;
            this.lblLeftTopY.Text = global::Kingdee.BOS.Resource.ResManager.LoadKDString("左上角（Y）", "002024030006976", Kingdee.BOS.Resource.SubSystemType.QT);
            // 
            // nudWidth
            // 
            this.nudWidth.Location = new System.Drawing.Point(141, 92);
            this.nudWidth.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
            this.nudWidth.Name = "nudWidth";
            this.nudWidth.Size = new System.Drawing.Size(80, 21);
            this.nudWidth.TabIndex = 7;
            // 
            // lblWidth
            // 
            this.lblWidth.AutoSize = true;
            this.lblWidth.Location = new System.Drawing.Point(15, 93);
            this.lblWidth.Name = "lblWidth";
            this.lblWidth.Size = new System.Drawing.Size(29, 12);
            this.lblWidth.TabIndex = 6;
            this.lblWidth.Text = global::Kingdee.BOS.Resource.ResManager.LoadKDString("宽度", "002024030006919", Kingdee.BOS.Resource.SubSystemType.QT);
            // 
            // nudHeight
            // 
            this.nudHeight.Location = new System.Drawing.Point(378, 92);
            this.nudHeight.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
            this.nudHeight.Name = "nudHeight";
            this.nudHeight.Size = new System.Drawing.Size(80, 21);
            this.nudHeight.TabIndex = 9;
            // 
            // lblHeight
            // 
            this.lblHeight.AutoSize = true;
            this.lblHeight.Location = new System.Drawing.Point(240, 93);
            this.lblHeight.Name = "lblHeight";
            this.lblHeight.Size = new System.Drawing.Size(29, 12);
            this.lblHeight.TabIndex = 8;
            this.lblHeight.Text = global::Kingdee.BOS.Resource.ResManager.LoadKDString("高度", "002024030006922", Kingdee.BOS.Resource.SubSystemType.QT);
            // 
            // nudRightButtomX
            // 
            this.nudRightButtomX.Enabled = false;
            this.nudRightButtomX.Location = new System.Drawing.Point(378, 39);
            this.nudRightButtomX.Maximum = new decimal(new int[] {
            200000,
            0,
            0,
            0});
            this.nudRightButtomX.Name = "nudRightButtomX";
            this.nudRightButtomX.Size = new System.Drawing.Size(80, 21);
            this.nudRightButtomX.TabIndex = 11;
            // 
            // lblRightButtomX
            // 
            this.lblRightButtomX.AutoSize = true;
            this.lblRightButtomX.Location = new System.Drawing.Point(240, 41);
            this.lblRightButtomX.Name = "lblRightButtomX";
            this.lblRightButtomX.Size = new System.Drawing.Size(71, 12);
            this.lblRightButtomX.TabIndex = 10;
            this.lblRightButtomX.Text = global::Kingdee.BOS.Resource.ResManager.LoadKDString("右下角（X）", "002024030006979", Kingdee.BOS.Resource.SubSystemType.QT);
            // 
            // nudRightButtomY
            // 
            this.nudRightButtomY.Enabled = false;
            this.nudRightButtomY.Location = new System.Drawing.Point(378, 65);
            this.nudRightButtomY.Maximum = new decimal(new int[] {
            200000,
            0,
            0,
            0});
            this.nudRightButtomY.Name = "nudRightButtomY";
            this.nudRightButtomY.Size = new System.Drawing.Size(80, 21);
            this.nudRightButtomY.TabIndex = 13;
            // 
            // lblRightButtomY
            // 
            this.lblRightButtomY.AutoSize = true;
            this.lblRightButtomY.Location = new System.Drawing.Point(240, 67);
            this.lblRightButtomY.Name = "lblRightButtomY";
            this.lblRightButtomY.Size = new System.Drawing.Size(71, 12);
            this.lblRightButtomY.TabIndex = 12;
            this.lblRightButtomY.Text = global::Kingdee.BOS.Resource.ResManager.LoadKDString("右下角（Y）", "002024030006982", Kingdee.BOS.Resource.SubSystemType.QT);
            // 
            // chkNotPrint
            // 
            this.chkNotPrint.AutoSize = true;
            this.chkNotPrint.Location = new System.Drawing.Point(17, 128);
            this.chkNotPrint.Name = "chkNotPrint";
            this.chkNotPrint.Size = new System.Drawing.Size(60, 16);
            this.chkNotPrint.TabIndex = 14;
            this.chkNotPrint.Text = global::Kingdee.BOS.Resource.ResManager.LoadKDString("不打印", "002024030006943", Kingdee.BOS.Resource.SubSystemType.QT);
            this.chkNotPrint.UseVisualStyleBackColor = true;
            // 
            // chkLock
            // 
            this.chkLock.AutoSize = true;
            this.chkLock.Location = new System.Drawing.Point(183, 128);
            this.chkLock.Name = "chkLock";
            this.chkLock.Size = new System.Drawing.Size(48, 16);
            this.chkLock.TabIndex = 15;
            this.chkLock.Text = global::Kingdee.BOS.Resource.ResManager.LoadKDString("锁定", "002024030006985", Kingdee.BOS.Resource.SubSystemType.QT);
            this.chkLock.UseVisualStyleBackColor = true;
            // 
            // gbCommon
            // 
            this.gbCommon.Controls.Add(this.checkBoxNotExport);
            this.gbCommon.Controls.Add(this.nudLeftTopX);
            this.gbCommon.Controls.Add(this.chkLock);
            this.gbCommon.Controls.Add(this.lblName);
            this.gbCommon.Controls.Add(this.chkNotPrint);
            this.gbCommon.Controls.Add(this.txbName);
            this.gbCommon.Controls.Add(this.nudRightButtomY);
            this.gbCommon.Controls.Add(this.lblLeftTopX);
            this.gbCommon.Controls.Add(this.lblRightButtomY);
            this.gbCommon.Controls.Add(this.lblLeftTopY);
            this.gbCommon.Controls.Add(this.nudRightButtomX);
            this.gbCommon.Controls.Add(this.nudLeftTopY);
            this.gbCommon.Controls.Add(this.lblRightButtomX);
            this.gbCommon.Controls.Add(this.lblWidth);
            this.gbCommon.Controls.Add(this.nudHeight);
            this.gbCommon.Controls.Add(this.nudWidth);
            this.gbCommon.Controls.Add(this.lblHeight);
            this.gbCommon.Dock = System.Windows.Forms.DockStyle.Top;
            this.gbCommon.Location = new System.Drawing.Point(0, 0);
            this.gbCommon.Name = "gbCommon";
            this.gbCommon.Size = new System.Drawing.Size(490, 154);
            this.gbCommon.TabIndex = 16;
            this.gbCommon.TabStop = false;
            // 
            // gbDockFill
            // 
            this.gbDockFill.Controls.Add(this.chkVerticalFill);
            this.gbDockFill.Controls.Add(this.chkHorizontalFill);
            this.gbDockFill.Dock = System.Windows.Forms.DockStyle.Top;
            this.gbDockFill.Location = new System.Drawing.Point(0, 154);
            this.gbDockFill.Name = "gbDockFill";
            this.gbDockFill.Size = new System.Drawing.Size(490, 51);
            this.gbDockFill.TabIndex = 17;
            this.gbDockFill.TabStop = false;
            this.gbDockFill.Text = global::Kingdee.BOS.Resource.ResManager.LoadKDString("充满容器", "002024030006988", Kingdee.BOS.Resource.SubSystemType.QT);
            // 
            // chkVerticalFill
            // 
            this.chkVerticalFill.AutoSize = true;
            this.chkVerticalFill.Location = new System.Drawing.Point(183, 21);
            this.chkVerticalFill.Name = "chkVerticalFill";
            this.chkVerticalFill.Size = new System.Drawing.Size(72, 16);
            this.chkVerticalFill.TabIndex = 1;
            this.chkVerticalFill.Text = global::Kingdee.BOS.Resource.ResManager.LoadKDString("纵向充满", "002024030006991", Kingdee.BOS.Resource.SubSystemType.QT);
            this.chkVerticalFill.UseVisualStyleBackColor = true;
            this.chkVerticalFill.CheckedChanged += new System.EventHandler(this.chkVerticalFill_CheckedChanged);
            // 
            // chkHorizontalFill
            // 
            this.chkHorizontalFill.AutoSize = true;
            this.chkHorizontalFill.Location = new System.Drawing.Point(17, 21);
            this.chkHorizontalFill.Name = "chkHorizontalFill";
            this.chkHorizontalFill.Size = new System.Drawing.Size(72, 16);
            this.chkHorizontalFill.TabIndex = 0;
            this.chkHorizontalFill.Text = global::Kingdee.BOS.Resource.ResManager.LoadKDString("横向充满", "002024030006994", Kingdee.BOS.Resource.SubSystemType.QT);
            this.chkHorizontalFill.UseVisualStyleBackColor = true;
            this.chkHorizontalFill.CheckedChanged += new System.EventHandler(this.chkHorizontalFill_CheckedChanged);
            // 
            // barCode
            // 
            this.barCode.Controls.Add(this.preLabel);
            this.barCode.Controls.Add(this.preCode);
            this.barCode.Controls.Add(this.sufLabel);
            this.barCode.Controls.Add(this.sufCode);
            this.barCode.Controls.Add(this.ckWhiteSpaceIgnoreCode);
            this.barCode.Dock = System.Windows.Forms.DockStyle.Top;
            this.barCode.Location = new System.Drawing.Point(0, 205);
            this.barCode.Name = "barCode";
            this.barCode.Size = new System.Drawing.Size(700, 66);
            this.barCode.TabIndex = 18;
            this.barCode.TabStop = false;
            this.barCode.Text = global::Kingdee.BOS.Resource.ResManager.LoadKDString("前后缀", "002024030026656", Kingdee.BOS.Resource.SubSystemType.QT);
            // 
            // preLabel
            // 
            this.preLabel.AutoSize = true;
            this.preLabel.Location = new System.Drawing.Point(14, 17);
            this.preLabel.Name = "preLabel";
            this.preLabel.Size = new System.Drawing.Size(29, 12);
            this.preLabel.TabIndex = 0;
            this.preLabel.Text = global::Kingdee.BOS.Resource.ResManager.LoadKDString("前缀", "002024030026654", Kingdee.BOS.Resource.SubSystemType.QT);
            // 
            // preCode
            // 
            this.preCode.Location = new System.Drawing.Point(45, 13);
            this.preCode.Name = "preCode";
            this.preCode.Size = new System.Drawing.Size(70, 21);
            this.preCode.TabIndex = 1;
            // 
            // sufLabel
            // 
            this.sufLabel.AutoSize = true;
            this.sufLabel.Location = new System.Drawing.Point(152, 20);
            this.sufLabel.Name = "sufLabel";
            this.sufLabel.Size = new System.Drawing.Size(29, 12);
            this.sufLabel.TabIndex = 2;
            this.sufLabel.Text = global::Kingdee.BOS.Resource.ResManager.LoadKDString("后缀", "002024030026655", Kingdee.BOS.Resource.SubSystemType.QT);
            // 
            // sufCode
            // 
            this.sufCode.Location = new System.Drawing.Point(188, 15);
            this.sufCode.Name = "sufCode";
            this.sufCode.Size = new System.Drawing.Size(70, 21);
            this.sufCode.TabIndex = 3;
            // 
            // gbScript
            // 
            this.gbScript.Controls.Add(this.rtbBackScript);
            this.gbScript.Controls.Add(this.btnBackWizard);
            this.gbScript.Controls.Add(this.lblBackScript);
            this.gbScript.Controls.Add(this.rtbFrontScript);
            this.gbScript.Controls.Add(this.btnFrontWizard);
            this.gbScript.Controls.Add(this.lblFrontScript);
            this.gbScript.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gbScript.Location = new System.Drawing.Point(0, 310);
            this.gbScript.Name = "gbScript";
            this.gbScript.Size = new System.Drawing.Size(490, 115);
            this.gbScript.TabIndex = 19;
            this.gbScript.TabStop = false;
            this.gbScript.Text = global::Kingdee.BOS.Resource.ResManager.LoadKDString("脚本", "002024030006949", Kingdee.BOS.Resource.SubSystemType.QT);
            this.gbScript.Visible = false;
            // 
            // rtbBackScript
            // 
            this.rtbBackScript.Location = new System.Drawing.Point(255, 37);
            this.rtbBackScript.Name = "rtbBackScript";
            this.rtbBackScript.Size = new System.Drawing.Size(215, 80);
            this.rtbBackScript.TabIndex = 5;
            this.rtbBackScript.Text = "";
            // 
            // btnBackWizard
            // 
            this.btnBackWizard.Location = new System.Drawing.Point(395, 11);
            this.btnBackWizard.Name = "btnBackWizard";
            this.btnBackWizard.Size = new System.Drawing.Size(75, 23);
            this.btnBackWizard.TabIndex = 4;
            this.btnBackWizard.Text = global::Kingdee.BOS.Resource.ResManager.LoadKDString("向导", "002024030006952", Kingdee.BOS.Resource.SubSystemType.QT);
            this.btnBackWizard.UseVisualStyleBackColor = true;
            // 
            // lblBackScript
            // 
            this.lblBackScript.AutoSize = true;
            this.lblBackScript.Location = new System.Drawing.Point(253, 16);
            this.lblBackScript.Name = "lblBackScript";
            this.lblBackScript.Size = new System.Drawing.Size(65, 12);
            this.lblBackScript.TabIndex = 3;
            this.lblBackScript.Text = global::Kingdee.BOS.Resource.ResManager.LoadKDString("后处理脚本", "002024030006955", Kingdee.BOS.Resource.SubSystemType.QT);
            // 
            // rtbFrontScript
            // 
            this.rtbFrontScript.Location = new System.Drawing.Point(14, 37);
            this.rtbFrontScript.Name = "rtbFrontScript";
            this.rtbFrontScript.Size = new System.Drawing.Size(215, 80);
            this.rtbFrontScript.TabIndex = 2;
            this.rtbFrontScript.Text = "";
            // 
            // btnFrontWizard
            // 
            this.btnFrontWizard.Location = new System.Drawing.Point(154, 11);
            this.btnFrontWizard.Name = "btnFrontWizard";
            this.btnFrontWizard.Size = new System.Drawing.Size(75, 23);
            this.btnFrontWizard.TabIndex = 1;
            this.btnFrontWizard.Text = global::Kingdee.BOS.Resource.ResManager.LoadKDString("向导", "002024030006952", Kingdee.BOS.Resource.SubSystemType.QT);
            this.btnFrontWizard.UseVisualStyleBackColor = true;
            // 
            // lblFrontScript
            // 
            this.lblFrontScript.AutoSize = true;
            this.lblFrontScript.Location = new System.Drawing.Point(14, 16);
            this.lblFrontScript.Name = "lblFrontScript";
            this.lblFrontScript.Size = new System.Drawing.Size(65, 12);
            this.lblFrontScript.TabIndex = 0;
            this.lblFrontScript.Text = global::Kingdee.BOS.Resource.ResManager.LoadKDString("前处理脚本", "002024030006958", Kingdee.BOS.Resource.SubSystemType.QT);
            // 
            // checkBoxNotExport
            // 
            this.checkBoxNotExport.AutoSize = true;
            this.checkBoxNotExport.Location = new System.Drawing.Point(348, 128);
            this.checkBoxNotExport.Name = "checkBoxNotExport";
            this.checkBoxNotExport.Size = new System.Drawing.Size(134, 18);
            this.checkBoxNotExport.TabIndex = 16;
            this.checkBoxNotExport.Text = "checkBoxNotExport";
            this.checkBoxNotExport.UseVisualStyleBackColor = true;
            // 
            // ckWhiteSpaceIgnoreCode
            // 
            this.ckWhiteSpaceIgnoreCode.AutoSize = true;
            this.ckWhiteSpaceIgnoreCode.Location = new System.Drawing.Point(19, 43);
            this.ckWhiteSpaceIgnoreCode.Name = "ckWhiteSpaceIgnoreCode";
            this.ckWhiteSpaceIgnoreCode.Size = new System.Drawing.Size(146, 18);
            this.ckWhiteSpaceIgnoreCode.TabIndex = 4;
            this.ckWhiteSpaceIgnoreCode.Text = global::Kingdee.BOS.Resource.ResManager.LoadKDString("值为空格不显示前后缀", "002024000007580", Kingdee.BOS.Resource.SubSystemType.QT);
            this.ckWhiteSpaceIgnoreCode.UseVisualStyleBackColor = true;
            // 
            // PanelObjectCommon
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.Controls.Add(this.gbScript);
            this.Controls.Add(this.barCode);
            this.Controls.Add(this.gbDockFill);
            this.Controls.Add(this.gbCommon);
            this.Name = "PanelObjectCommon";
            ((System.ComponentModel.ISupportInitialize)(this.nudLeftTopX)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudLeftTopY)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudWidth)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudHeight)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudRightButtomX)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudRightButtomY)).EndInit();
            this.gbCommon.ResumeLayout(false);
            this.gbCommon.PerformLayout();
            this.gbDockFill.ResumeLayout(false);
            this.gbDockFill.PerformLayout();
            this.barCode.ResumeLayout(false);
            this.barCode.PerformLayout();
            this.gbScript.ResumeLayout(false);
            this.gbScript.PerformLayout();
            this.ResumeLayout(false);

        }

		/// <summary>
		/// Within a single selection, a checked fill box disables the position and size boxes on
		/// its axis. Size stays disabled when the object is not resizable on that axis. For
		/// multiple selections nothing changes, because PrepareCtrlValue has already disabled these
		/// boxes.
		/// </summary>
		private void syncEnabled()
		{
			if (!_isMultiSelected)
            {
                this.nudLeftTopX.Enabled = !this.chkHorizontalFill.Checked;
                if (this._isHResizable)
                {
                    this.nudWidth.Enabled = !this.chkHorizontalFill.Checked;
                }
                else
                {
                    this.nudWidth.Enabled = false;
                }
                this.nudLeftTopY.Enabled = !this.chkVerticalFill.Checked;
                if (this._isVResizable)
                {
                    this.nudHeight.Enabled = !this.chkVerticalFill.Checked;
                }
                else
                {
                    this.nudHeight.Enabled = false;
                }
            }
		}

        private int getXValue()
        {
            // The boxes use no decimal places, so the decimal prints as an integer string; a value
            // of 120 gives "120", which parses to 120.
            return int.Parse(nudLeftTopX.Value.ToString());
        }
        private int getYValue()
        {
            return int.Parse(nudLeftTopY.Value.ToString());
        }
        private int getWidthValue()
        {
            return int.Parse(nudWidth.Value.ToString());
        }
        private int getHeightValue()
        {
            return int.Parse(nudHeight.Value.ToString());
        }
        private void chkHorizontalFill_CheckedChanged(object sender, EventArgs e)
        {
            // Also fires when PrepareCtrlValue changes the box in code, so enablement follows
            // loaded values as well as clicks.
            syncEnabled();
        }

        private void chkVerticalFill_CheckedChanged(object sender, EventArgs e)
        {
            syncEnabled();
        }
        /// <summary>
        /// 初始化控件
        /// </summary>
        private void InitControlText()
        {
            this.checkBoxNotExport.Text = ResManager.LoadKDString("导出不显示", "002024030034059", Kingdee.BOS.Resource.SubSystemType.QT);
        }

        /// <summary>
        /// 初始化导出不显示选项
        /// </summary>
        /// <param name="element"></param>
        private void InitNotExport(AbstractElement element)
        {
            // The box is hidden when there is no element or BuildProperty rejects it.
            if (element == null || !this.notExportProperty.BuildProperty(element))
            {
                this.checkBoxNotExport.Visible = false;
            }
            else
            {
                this.checkBoxNotExport.Visible = true;
                // The stored value is converted with Convert.ToBoolean before it is shown.
                bool blValue = Convert.ToBoolean(this.notExportProperty.GetValue(element));
                this.checkBoxNotExport.Checked = blValue;
            }
        }

        /// <summary>
        /// 保存导出不显示属性
        /// </summary>
        /// <param name="element"></param>
        private void SetNotExport(AbstractElement element)
        {
            // Elements that BuildProperty rejects keep their current value.
            if (element == null || !this.notExportProperty.BuildProperty(element))
            {
                return;
            }

            this.notExportProperty.SetValue(element, this.checkBoxNotExport.Checked);
        }
	}
}
