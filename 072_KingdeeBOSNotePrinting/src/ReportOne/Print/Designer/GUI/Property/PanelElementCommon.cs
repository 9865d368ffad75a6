/*
 * Edits the common properties of the selected layout elements: name, a "do not print" flag, and
 * the prefix, suffix and blank-value option for data grid cells. PrepareCtrlValue fills the
 * controls from one or more selected elements and records whether several are selected.
 * PrepareSupplyValue stores the page container and the first element, which verify later needs for
 * the duplicate-name check. verify checks the typed name, and updateElementValue then writes the
 * control values back to each element path it is given.
 */
using KDMessageBox = Kingdee.BOS.WinForm.KDMessageBox;
namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.GUI.Property
{
    using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
    using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Core;
    using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Property;
    using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Grid.DataGrid;
    using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.GUI.Property.Script;
    using Kingdee.BOS.NotePrinting.Util;
    using Kingdee.BOS.Resource;
    using Kingdee.BOS.Util;
    using System;
    using System.Collections;
    using System.Drawing;
    using System.Runtime.CompilerServices;
    using System.Windows.Forms;
    using DataGridCell = Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Grid.DataGrid.DataGridCell;

    public class PanelElementCommon : AbstractPropertyPanel
    {
        /// <summary>
        /// Property key looked up in an element's unsupported-key list; when present, the no-print
        /// checkbox is hidden.
        /// </summary>
        public static readonly string NSP_NoPrint = "noprint";
        private CheckBox ckWhiteSpaceIgnoreCode;
        private GroupBox barCode;
        private Button btnBackWizard;
        private Button btnFrontWizard;
        private CheckBox chkNoPrint;
        private PageContainer _core;
        private IElement _currentEle;
        protected ScriptEditor _edtPreScript;
        protected ScriptEditor _edtScript;
        protected bool _isMultiSelected;
        private GroupBox gbScript;
        private Label lblBackScript;
        private Label lblFrontScript;
        private Label lblName;
        private Label preLabel;
        private TextBox preCode;
        private Panel pnlButtom;
        private Panel pnlTop;
        private RichTextBox rtbBackScript;
        private RichTextBox rtbFrontScript;
        private Label sufLabel;
        private TextBox sufCode;
        private TextBox txtName;

        public PanelElementCommon()
        {
            this.InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.pnlTop = new Panel();
            this.txtName = new TextBox();
            this.lblName = new Label();
            this.chkNoPrint = new CheckBox();
            this.pnlButtom = new Panel();
            this.gbScript = new GroupBox();
            this.rtbBackScript = new RichTextBox();
            this.btnBackWizard = new Button();
            this.lblBackScript = new Label();
            this.rtbFrontScript = new RichTextBox();
            this.btnFrontWizard = new Button();
            this.lblFrontScript = new Label();
            this.barCode = new GroupBox();
            this.preLabel = new Label();
            this.preCode = new TextBox();
            this.sufLabel = new Label();
            this.sufCode = new TextBox();
            this.pnlTop.SuspendLayout();
            this.pnlButtom.SuspendLayout();
            this.gbScript.SuspendLayout();
            this.barCode.SuspendLayout();
            this.ckWhiteSpaceIgnoreCode = new CheckBox();
            base.SuspendLayout();
            this.pnlTop.Controls.Add(this.chkNoPrint);
            this.pnlTop.Controls.Add(this.txtName);
            this.pnlTop.Controls.Add(this.lblName);
            this.pnlTop.Location = new Point(0, 0);
            this.pnlTop.Name = "pnlTop";
            this.pnlTop.Size = new Size(700, 0x44);
            this.pnlTop.TabIndex = 0;
            this.txtName.Location = new Point(0x4d, 13);
            this.txtName.Name = "txtName";
            this.txtName.Size = new Size(0x1cb, 0x16);
            this.txtName.TabIndex = 0;
            this.lblName.AutoSize = true;
            this.lblName.Location = new Point(0x1a, 0x13);
            this.lblName.Name = "lblName";
            this.lblName.Size = new Size(0x1f, 14);
            this.lblName.TabIndex = 0;
            this.lblName.Text = ResManager.LoadKDString("名称", "002024030006946", SubSystemType.WinForm, new object[0]);
            this.chkNoPrint.AutoSize = true;
            this.chkNoPrint.Location = new Point(30, 0x2f);
            this.chkNoPrint.Name = "chkNoPrint";
            this.chkNoPrint.Size = new Size(0x3e, 0x12);
            this.chkNoPrint.TabIndex = 1;
            this.chkNoPrint.Text = ResManager.LoadKDString("不打印", "002024030006943", SubSystemType.WinForm, new object[0]);
            this.chkNoPrint.UseVisualStyleBackColor = true;
            this.pnlButtom.Controls.Add(this.gbScript);
            this.pnlButtom.Location = new Point(0, 150);
            this.pnlButtom.Name = "pnlButtom";
            this.pnlButtom.Size = new Size(700, 200);
            this.pnlButtom.TabIndex = 1;
            this.gbScript.Controls.Add(this.rtbBackScript);
            this.gbScript.Controls.Add(this.btnBackWizard);
            this.gbScript.Controls.Add(this.lblBackScript);
            this.gbScript.Controls.Add(this.rtbFrontScript);
            this.gbScript.Controls.Add(this.btnFrontWizard);
            this.gbScript.Controls.Add(this.lblFrontScript);
            this.gbScript.Dock = DockStyle.Bottom;
            this.gbScript.Location = new Point(0, -17);
            this.gbScript.Name = "gbScript";
            this.gbScript.Size = new Size(700, 0xd9);
            this.gbScript.TabIndex = 0;
            this.gbScript.TabStop = false;
            this.gbScript.Text = ResManager.LoadKDString("脚本", "002024030006949", SubSystemType.WinForm, new object[0]);
            this.gbScript.Visible = false;
            this.rtbBackScript.Location = new Point(0x173, 0x34);
            this.rtbBackScript.Name = "rtbBackScript";
            this.rtbBackScript.Size = new Size(0x11a, 0x9f);
            this.rtbBackScript.TabIndex = 8;
            this.rtbBackScript.Text = "";
            this.btnBackWizard.Location = new Point(0x23b, 0x13);
            this.btnBackWizard.Name = "btnBackWizard";
            this.btnBackWizard.Size = new Size(0x52, 0x1b);
            this.btnBackWizard.TabIndex = 7;
            this.btnBackWizard.Text = ResManager.LoadKDString("向导", "002024030006952", SubSystemType.WinForm, new object[0]);
            this.btnBackWizard.UseVisualStyleBackColor = true;
            this.lblBackScript.AutoSize = true;
            this.lblBackScript.Location = new Point(0x170, 0x1b);
            this.lblBackScript.Name = "lblBackScript";
            this.lblBackScript.Size = new Size(0x43, 14);
            this.lblBackScript.TabIndex = 6;
            this.lblBackScript.Text = ResManager.LoadKDString("后处理脚本", "002024030006955", SubSystemType.WinForm, new object[0]);
            this.rtbFrontScript.Location = new Point(0x1b, 0x34);
            this.rtbFrontScript.Name = "rtbFrontScript";
            this.rtbFrontScript.Size = new Size(0x11a, 0x9f);
            this.rtbFrontScript.TabIndex = 5;
            this.rtbFrontScript.Text = "";
            this.btnFrontWizard.Location = new Point(0xe3, 0x13);
            this.btnFrontWizard.Name = "btnFrontWizard";
            this.btnFrontWizard.Size = new Size(0x52, 0x1b);
            this.btnFrontWizard.TabIndex = 4;
            this.btnFrontWizard.Text = ResManager.LoadKDString("向导", "002024030006952", SubSystemType.WinForm, new object[0]);
            this.btnFrontWizard.UseVisualStyleBackColor = true;
            this.lblFrontScript.AutoSize = true;
            this.lblFrontScript.Location = new Point(0x1a, 0x1b);
            this.lblFrontScript.Name = "lblFrontScript";
            this.lblFrontScript.Size = new Size(0x43, 14);
            this.lblFrontScript.TabIndex = 3;
            this.lblFrontScript.Text = ResManager.LoadKDString("前处理脚本", "002024030006958", SubSystemType.WinForm, new object[0]);
            this.barCode.Controls.Add(this.preLabel);
            this.barCode.Controls.Add(this.preCode);
            this.barCode.Controls.Add(this.sufLabel);
            this.barCode.Controls.Add(this.sufCode);
            this.barCode.Controls.Add(this.ckWhiteSpaceIgnoreCode);
            this.barCode.Location = new Point(0, 0x4a);
            this.barCode.Name = "barCode";
            this.barCode.Size = new Size(700, 70);
            this.barCode.TabIndex = 0x12;
            this.barCode.TabStop = false;
            this.barCode.Text = ResManager.LoadKDString("前后缀", "002024030026656", SubSystemType.WinForm, new object[0]);
            this.preLabel.AutoSize = true;
            this.preLabel.Location = new Point(0x1a, 20);
            this.preLabel.Name = "preLabel";
            this.preLabel.Size = new Size(0x1f, 14);
            this.preLabel.TabIndex = 0;
            this.preLabel.Text = ResManager.LoadKDString("前缀", "002024030026654", SubSystemType.WinForm, new object[0]);
            this.preCode.Location = new Point(0x3d, 15);
            this.preCode.Name = "preCode";
            this.preCode.Size = new Size(0x51, 0x16);
            this.preCode.TabIndex = 1;
            this.sufLabel.AutoSize = true;
            this.sufLabel.Location = new Point(0xa5, 20);
            this.sufLabel.Name = "sufLabel";
            this.sufLabel.Size = new Size(0x1f, 14);
            this.sufLabel.TabIndex = 2;
            this.sufLabel.Text = ResManager.LoadKDString("后缀", "002024030026655", SubSystemType.WinForm, new object[0]);
            this.sufCode.Location = new Point(0xc9, 15);
            this.sufCode.Name = "sufCode";
            this.sufCode.Size = new Size(0x51, 0x16);
            this.sufCode.TabIndex = 3;
            this.ckWhiteSpaceIgnoreCode.AutoSize = true;
            this.ckWhiteSpaceIgnoreCode.Location = new Point(0x1d, 0x2e);
            this.ckWhiteSpaceIgnoreCode.Name = "ckWhiteSpaceIgnoreCode";
            this.ckWhiteSpaceIgnoreCode.Size = new Size(0x92, 0x12);
            this.ckWhiteSpaceIgnoreCode.TabIndex = 4;
            this.ckWhiteSpaceIgnoreCode.Text = ResManager.LoadKDString("值为空格不显示前后缀", "002024000007580", SubSystemType.WinForm, new object[0]);
            this.ckWhiteSpaceIgnoreCode.UseVisualStyleBackColor = true;
            base.AutoScaleDimensions = new SizeF(7f, 14f);
            base.Controls.Add(this.pnlButtom);
            base.Controls.Add(this.pnlTop);
            base.Controls.Add(this.barCode);
            base.Name = "PanelElementCommon";
            this.pnlTop.ResumeLayout(false);
            this.pnlTop.PerformLayout();
            this.pnlButtom.ResumeLayout(false);
            this.gbScript.ResumeLayout(false);
            this.gbScript.PerformLayout();
            this.barCode.ResumeLayout(false);
            this.barCode.PerformLayout();
            base.ResumeLayout(false);
        }

        /// <summary>
        /// Returns true when any character falls outside 0-9, A-Z, a-z and '_'. The range '_'..'z'
        /// also holds '`', so that character is excluded on its own. For example, "a_1" passes and
        /// "a-b" fails on '-'. An empty string returns false, so verify checks for it separately.
        /// </summary>
        private static bool isInvalidString(string str)
        {
            for (int i = 0; i < str.Length; i++)
            {
                char ch = str[i];
                if (((ch < '0') || (ch > '9')) && (((ch < 'A') || (ch > 'Z')) && (((ch < '_') || (ch > 'z')) || (ch == '`'))))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// True only when the element implements IPropertyUnsupported and lists the key; any other
        /// element supports every key.
        /// </summary>
        private static bool isUnsupported(IElement ele, string key)
        {
            if (ele is IPropertyUnsupported)
            {
                IList list = ((IPropertyUnsupported)ele).getUnsupportedPropertyKeys();
                return list.Contains(key);
            }
            return false;
        }

        public override string GetTitle()
        {
            return ResManager.LoadKDString("通用", "002024030006961", SubSystemType.WinForm, new object[0]);
        }

        /// <summary>
        /// The first element gives the baseline values, and the loop compares every later element
        /// against it to detect mixed values.
        /// </summary>
        public override void PrepareCtrlValue(ElementPath[] eps)
        {
            IElement lastPathComponent = (IElement)eps[0].getLastPathComponent();
            // The name stays editable only for a single selection, because several elements cannot
            // share one new name.
            if (eps.Length > 1)
            {
                this._isMultiSelected = true;
                this.txtName.Enabled = false;
                this.txtName.Text = "";
            }
            else
            {
                this._isMultiSelected = false;
                this.txtName.Enabled = true;
                this.txtName.Text = lastPathComponent.GetId();
            }
            bool isHide = lastPathComponent.IsHide();
            bool hideDiffers = false;
            bool noPrintUnsupported = isUnsupported(lastPathComponent, NSP_NoPrint);
            string script = lastPathComponent.GetScript();
            bool scriptDiffers = false;
            string preScript = lastPathComponent.GetPreScript();
            bool preScriptDiffers = false;
            for (int i = 1; i < eps.Length; i++)
            {
                lastPathComponent = (IElement)eps[i].getLastPathComponent();
                // Once any element rejects the no-print key, hide values are no longer compared,
                // because the checkbox will be hidden anyway.
                if (!noPrintUnsupported)
                {
                    noPrintUnsupported = isUnsupported(lastPathComponent, NSP_NoPrint);
                    if (!hideDiffers && (isHide != lastPathComponent.IsHide()))
                    {
                        hideDiffers = true;
                    }
                }
                if (!scriptDiffers && !string.Equals(script, lastPathComponent.GetScript()))
                {
                    scriptDiffers = true;
                }
                if (!preScriptDiffers && !string.Equals(preScript, lastPathComponent.GetPreScript()))
                {
                    preScriptDiffers = true;
                }
            }
            // A hidden checkbox, or one over a selection with mixed hide values, is shown
            // unchecked.
            if (noPrintUnsupported)
            {
                this.chkNoPrint.Visible = false;
                this.chkNoPrint.Checked = false;
            }
            else
            {
                this.chkNoPrint.Visible = true;
                if (hideDiffers)
                {
                    this.chkNoPrint.Checked = false;
                }
                else
                {
                    this.chkNoPrint.Checked = isHide;
                }
            }

            // After the loop this variable holds the last selected element, or the first when only
            // one is selected, so the prefix group and texts below reflect that element.
            if (lastPathComponent is DataGridCell)
            {
                this.barCode.Visible = true;
            }
            else
            {
                this.barCode.Visible = false;
            }

            // A prefix that is null, empty or whitespace is shown as an empty box.
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(lastPathComponent.getPreCellCode()))
            {
                this.preCode.Text = lastPathComponent.getPreCellCode();
            }
            else
            {
                this.preCode.Text = "";
            }
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(lastPathComponent.getSufCellCode()))
            {
                this.sufCode.Text = lastPathComponent.getSufCellCode();
            }
            else
            {
                this.sufCode.Text = "";
            }
            // The blank-value option is shown only for compatible server versions. When it is
            // hidden, its Checked state is left unchanged here.
            if(CloudIDEUtils.IsCompatibleServerVersion("BUILDVERKEY_20230921"))
            {
                this.ckWhiteSpaceIgnoreCode.Checked = lastPathComponent.WhiteSpaceIgnoreCellCode;
                this.ckWhiteSpaceIgnoreCode.Visible = true;
            }
            else
            {
                this.ckWhiteSpaceIgnoreCode.Visible = false;
            }
        }

        /// <summary>
        /// Must run before verify, which reads both fields.
        /// </summary>
        public override void PrepareSupplyValue(PageContainer core, ElementPath[] eps)
        {
            this._core = core;
            this._currentEle = (IElement)eps[0].getLastPathComponent();
        }

        /// <summary>
        /// Called for each selected element path. A rename happens only for a single selection. The
        /// comparison ignores case, so changing "Cell1" to "CELL1" is not applied and fires no
        /// rename event. The hide flag, prefix, suffix and blank-value option are written to every
        /// element, so a mixed selection takes the values shown in the panel.
        /// </summary>
        protected override void updateElementValue(ElementPath elePath)
        {
            IElement lastPathComponent = (IElement)elePath.getLastPathComponent();
            if (!this._isMultiSelected)
            {
                string id = lastPathComponent.GetId();
                string newId = this.txtName.Text;
                if (!string.Equals(id, newId, StringComparison.OrdinalIgnoreCase))
                {
                    lastPathComponent.SetId(newId);
                    this._core.GetModel().FireRenameEvent(elePath, id, newId);
                }
            }
            lastPathComponent.SetHide(this.chkNoPrint.Checked);
            lastPathComponent.setPreCellCode(this.preCode.Text);
            lastPathComponent.setSufCellCode(this.sufCode.Text);
            lastPathComponent.WhiteSpaceIgnoreCellCode = this.ckWhiteSpaceIgnoreCode.Checked;
        }

        /// <summary>
        /// Multi-selection skips the checks because the name is not edited. For a single element
        /// the checks run in order: allowed characters, then existing names, then empty. The empty
        /// check comes last because an empty string passes the character check.
        /// </summary>
        public override bool verify()
        {
            if (this._isMultiSelected)
            {
                return true;
            }
            string str = this.txtName.Text;
            if (isInvalidString(str))
            {
                KDMessageBox.Show(ResManager.LoadKDString("名称只能包含字母、数字、下划线。", "002024030006964", SubSystemType.WinForm, new object[0]), this.GetTitle());
                return false;
            }
            // The ids are requested for the element captured in PrepareSupplyValue.
            IList existIds = this._core.GetModel().GetExistIds(this._currentEle);
            if (existIds.Contains(str))
            {
                KDMessageBox.Show(ResManager.LoadKDString("名称已存在，请重新输入。", "002024030006967", SubSystemType.WinForm, new object[0]), this.GetTitle());
                return false;
            }
            else if (string.IsNullOrEmpty(str))
            {
                KDMessageBox.Show(ResManager.LoadKDString("名称不能为空，请重新输入。", "002024030006970", SubSystemType.WinForm, new object[0]), this.GetTitle());
                return false;
            }
            return true;
        }
    }
}
