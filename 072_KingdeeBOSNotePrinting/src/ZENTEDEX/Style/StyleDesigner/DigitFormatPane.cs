/*
 * Builds a Windows Forms pane for editing a style's number format, with a category list on the
 * left and a detail panel on the right whose controls change with the chosen category. setSA loads
 * a StyleAttributes into a shared DataModel through applyPattern, and updateStates then pushes the
 * model values into the widgets. Widget events write the user's changes back into the model,
 * except the ignore-decimal, ignore-zero, hide-trailing-zero and custom-pattern edits, which go
 * straight to the StyleAttributes. The currency binding lists come from the page container's data
 * manager, so SetPageContainer must run before setSA for a bound currency to be restored.
 * ValidateData rejects money or account formats that are bound but lack a data source or field.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.NotePrinting.Ctrl.Common;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Data;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Core;
using Kingdee.BOS.NotePrinting.Util;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using KDMessageBox = Kingdee.BOS.WinForm.KDMessageBox;

namespace Kingdee.BOS.NotePrinting.ZENTEDEX.Style.StyleDesigner
{
    /// <summary>
    /// Detail controls for date, time, fraction, special and custom formats are created lazily the
    /// first time their category is shown and then reused. The controls built in
    /// InitializeComponent exist from construction onward.
    /// </summary>
    public class DigitFormatPane : KDPanel, IStylePane
    {
        private GroupBox gbType = null;
        private ListBox lstType = null;
        /// <summary>
        /// Stays null until SetPageContainer is called; while it is null the data source and field
        /// combos stay empty and bound currency settings cannot be restored.
        /// </summary>
        private PageContainer pageContainer;
        private Panel pnlDetail = null;
        private Label lblDetailType = null;
        private CheckBox chkSplit = null;
        private NumericUpDown nudDecimal = null;
        private Label lblDecimal = null;
        /// <summary>
        /// These four lists, lblDetailType, lblFormatText and txtFormatText remain null until their
        /// category is first displayed, which is why updateStates checks each one before use.
        /// </summary>
        private ListBox lstDate = null;
        private ListBox lstTime = null;
        private ListBox lstFraction = null;
        private ListBox lstSpecial = null;
        private Label lblFormatText = null;
        private TextBox txtFormatText = null;
        private ListBox lstNegative;
        private Label lblNegative;
        private TextBox txtZero;
        private Label lblZero;
        private ComboBox cmbCurrency;
        private Label lblCurrency;
        private GroupBox groupBoxCurrency;
        private ComboBox cmbBindField;
        private ComboBox cmbDataSource;
        private Label lblBindField;
        private Label lblDataSource;
        private RadioButton radDataBind;
        private RadioButton radConstant;
        private static readonly string ITEM = "ITEM";
        private static readonly string TYPE = "TYPE";
        private static readonly string DECIMAL_DIGITS = "DECIMAL_DIGITS";
        private static readonly string MONEY_SYMBOL = "MONEY_SYMBOL";
        private static readonly string KILLO_SEPARATOR = "KILLO_SEPARATOR";
        private static readonly string FORMAT_STRING = "FORMAT_STRING";

        // Digit format types
        private static readonly string NORMAL = "NORMAL";
        // Numeric format
        private static readonly string NUMBER = "NUMBER";
        // Money format
        private static readonly string MONEY = "MONEY";
        // Account format
        private static readonly string ACCOUNT = "ACCOUNT";
        // Date format
        private static readonly string DATE = "DATE";
        // time format
        private static readonly string TIME = "TIME";
        // Percent format
        private static readonly string PERCENT = "PERCENT";
        // Fraction format
        private static readonly string FRACTION = "FRACTION";
        // Science format
        private static readonly string SCIENCE = "SCIENCE";
        // Text format
        private static readonly string TEXT = "TEXT";
        // Special format
        private static readonly string SPECIAL = "SPECIAL";
        // Custom format
        private static readonly string CUSTOM = "CUSTOM";

        // Date format types
        private static readonly string YEAR = "YEAR";
        private static readonly string MONTH = "MONTH";
        private static readonly string DAY = "DAY";
        private static readonly string WEEK = "WEEK";
        // Time format types
        private static readonly string HOUR = "HOUR";
        private static readonly string MINUTE = "MINUTE";
        private static readonly string SECOND = "SECOND";
        // Fraction format types
        private static readonly string ONE = "ONE";
        private static readonly string TWO = "TWO";
        private static readonly string THREE = "THREE";
        private static readonly string FOUR = "FOUR";
        private static readonly string FIVE = "FIVE";
        private static readonly string SIX = "SIX";
        private static readonly string SEVEN = "SEVEN";
        private static readonly string EIGHT = "EIGHT";
        private static readonly string NINE = "NINE";
        private static readonly string TEN = "TEN";
        // Special format types
        private static readonly string POSTALCODE = "POSTALCODE";
        private static readonly string CHINESE_CAPITAL_NUMBER = "CHINESE_CAPITAL_NUMBER";
        private static readonly string CHINESE_MINUSCULE_NUMBER = "CHINESE_MINUSCULE_NUMBER";
        private static readonly string DENOMINATOR = "DENOMINATOR";
        /// <summary>
        /// Set only by setSA. The checkbox handlers and txtFormatText_LostFocus write to it
        /// directly, so those edits skip the model.
        /// </summary>
        private StyleAttributes _sa = null;
        /// <summary>
        /// Holds the format being edited: type index, decimal count, separator, list indices, zero
        /// text and currency binding. initModels and the event handlers read it, so it must exist
        /// before they run.
        /// </summary>
        private DataModel model = null;
        private CheckBox chkIgnoreDecimal;
        private CheckBox chkIgnoreZero;
        private CheckBox chkShowZero;

        /// <summary>
        /// Order matters here: the controls must exist before initModels fills them, and the model
        /// must exist first because selecting a type in initModels fires
        /// lstType_SelectedIndexChanged, which reads the model.
        /// </summary>
        public DigitFormatPane()
        {
            InitializeComponent();

            model = new DataModel();
            initModels();
            Width = 500;
        }

        // Create and lay out the Windows Forms controls
        private void InitializeComponent()
        {
            this.gbType = new System.Windows.Forms.GroupBox();
            this.lstType = new System.Windows.Forms.ListBox();
            this.pnlDetail = new System.Windows.Forms.Panel();
            this.groupBoxCurrency = new System.Windows.Forms.GroupBox();
            this.cmbBindField = new System.Windows.Forms.ComboBox();
            this.cmbDataSource = new System.Windows.Forms.ComboBox();
            this.lblBindField = new System.Windows.Forms.Label();
            this.lblDataSource = new System.Windows.Forms.Label();
            this.lblCurrency = new System.Windows.Forms.Label();
            this.cmbCurrency = new System.Windows.Forms.ComboBox();
            this.radDataBind = new System.Windows.Forms.RadioButton();
            this.radConstant = new System.Windows.Forms.RadioButton();
            this.chkIgnoreZero = new System.Windows.Forms.CheckBox();
            this.chkShowZero = new System.Windows.Forms.CheckBox();
            this.chkIgnoreDecimal = new System.Windows.Forms.CheckBox();
            this.txtZero = new System.Windows.Forms.TextBox();
            this.lblZero = new System.Windows.Forms.Label();
            this.lstNegative = new System.Windows.Forms.ListBox();
            this.lblNegative = new System.Windows.Forms.Label();
            this.chkSplit = new System.Windows.Forms.CheckBox();
            this.nudDecimal = new System.Windows.Forms.NumericUpDown();
            this.lblDecimal = new System.Windows.Forms.Label();
            this.gbType.SuspendLayout();
            this.pnlDetail.SuspendLayout();
            this.groupBoxCurrency.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudDecimal)).BeginInit();
            this.SuspendLayout();
            // 
            // gbType
            // 
            this.gbType.Controls.Add(this.lstType);
            this.gbType.Dock = System.Windows.Forms.DockStyle.Left;
            this.gbType.Location = new System.Drawing.Point(0, 0);
            this.gbType.Name = "gbType";
            this.gbType.Size = new System.Drawing.Size(175, 373);
            this.gbType.TabIndex = 0;
            this.gbType.TabStop = false;
            this.gbType.Text = global::Kingdee.BOS.Resource.ResManager.LoadKDString("分类", "002024030006418", global::Kingdee.BOS.Resource.SubSystemType.NOTEPRINTING);
            // 
            // lstType
            // 
            this.lstType.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lstType.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
            this.lstType.FormattingEnabled = true;
            this.lstType.ItemHeight = 12;
            this.lstType.Location = new System.Drawing.Point(3, 18);
            this.lstType.Name = "lstType";
            this.lstType.Size = new System.Drawing.Size(169, 352);
            this.lstType.TabIndex = 0;
            this.lstType.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.lstType_DrawItem);
            this.lstType.MeasureItem += new System.Windows.Forms.MeasureItemEventHandler(this.lstType_MeasureItem);
            this.lstType.SelectedIndexChanged += new System.EventHandler(this.lstType_SelectedIndexChanged);
            // 
            // pnlDetail
            // 
            this.pnlDetail.Controls.Add(this.groupBoxCurrency);
            this.pnlDetail.Controls.Add(this.chkIgnoreZero);
            this.pnlDetail.Controls.Add(this.chkShowZero);
            this.pnlDetail.Controls.Add(this.chkIgnoreDecimal);
            this.pnlDetail.Controls.Add(this.txtZero);
            this.pnlDetail.Controls.Add(this.lblZero);
            this.pnlDetail.Controls.Add(this.lstNegative);
            this.pnlDetail.Controls.Add(this.lblNegative);
            this.pnlDetail.Controls.Add(this.chkSplit);
            this.pnlDetail.Controls.Add(this.nudDecimal);
            this.pnlDetail.Controls.Add(this.lblDecimal);
            this.pnlDetail.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlDetail.Location = new System.Drawing.Point(175, 0);
            this.pnlDetail.Margin = new System.Windows.Forms.Padding(12);
            this.pnlDetail.Name = "pnlDetail";
            this.pnlDetail.Size = new System.Drawing.Size(525, 373);
            this.pnlDetail.TabIndex = 1;
            // 
            // groupBoxCurrency
            // 
            this.groupBoxCurrency.Controls.Add(this.cmbBindField);
            this.groupBoxCurrency.Controls.Add(this.cmbDataSource);
            this.groupBoxCurrency.Controls.Add(this.lblBindField);
            this.groupBoxCurrency.Controls.Add(this.lblDataSource);
            this.groupBoxCurrency.Controls.Add(this.lblCurrency);
            this.groupBoxCurrency.Controls.Add(this.cmbCurrency);
            this.groupBoxCurrency.Controls.Add(this.radDataBind);
            this.groupBoxCurrency.Controls.Add(this.radConstant);
            this.groupBoxCurrency.Location = new System.Drawing.Point(24, 89);
            this.groupBoxCurrency.Name = "groupBoxCurrency";
            this.groupBoxCurrency.Size = new System.Drawing.Size(349, 98);
            this.groupBoxCurrency.TabIndex = 11;
            this.groupBoxCurrency.TabStop = false;
            this.groupBoxCurrency.Text = global::Kingdee.BOS.Resource.ResManager.LoadKDString("币别", "002425030019684", global::Kingdee.BOS.Resource.SubSystemType.NOTEPRINTING);
            // 
            // cmbBindField
            // 
            this.cmbBindField.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbBindField.FormattingEnabled = true;
            this.cmbBindField.Location = new System.Drawing.Point(180, 72);
            this.cmbBindField.Name = "cmbBindField";
            this.cmbBindField.Size = new System.Drawing.Size(165, 22);
            this.cmbBindField.TabIndex = 7;
            this.cmbBindField.SelectedIndexChanged += new System.EventHandler(this.cmbBindField_SelectedIndexChanged);
            // 
            // cmbDataSource
            // 
            this.cmbDataSource.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbDataSource.FormattingEnabled = true;
            this.cmbDataSource.Location = new System.Drawing.Point(180, 45);
            this.cmbDataSource.Name = "cmbDataSource";
            this.cmbDataSource.Size = new System.Drawing.Size(165, 22);
            this.cmbDataSource.TabIndex = 6;
            this.cmbDataSource.SelectedIndexChanged += new System.EventHandler(this.cmbDataSource_SelectedIndexChanged);
            // 
            // lblBindField
            // 
            this.lblBindField.AutoSize = true;
            this.lblBindField.Location = new System.Drawing.Point(80, 74);
            this.lblBindField.Name = "lblBindField";
            this.lblBindField.Size = new System.Drawing.Size(31, 14);
            this.lblBindField.TabIndex = 5;
            this.lblBindField.Text = global::Kingdee.BOS.Resource.ResManager.LoadKDString("字段", "002024030006856", global::Kingdee.BOS.Resource.SubSystemType.NOTEPRINTING);
            // 
            // lblDataSource
            // 
            this.lblDataSource.AutoSize = true;
            this.lblDataSource.Location = new System.Drawing.Point(80, 49);
            this.lblDataSource.Name = "lblDataSource";
            this.lblDataSource.Size = new System.Drawing.Size(43, 14);
            this.lblDataSource.TabIndex = 4;
            this.lblDataSource.Text = global::Kingdee.BOS.Resource.ResManager.LoadKDString("数据源", "002024030006886", global::Kingdee.BOS.Resource.SubSystemType.NOTEPRINTING);
            // 
            // lblCurrency
            // 
            this.lblCurrency.AutoSize = true;
            this.lblCurrency.Location = new System.Drawing.Point(80, 21);
            this.lblCurrency.Name = "lblCurrency";
            this.lblCurrency.Size = new System.Drawing.Size(55, 14);
            this.lblCurrency.TabIndex = 7;
            this.lblCurrency.Text = global::Kingdee.BOS.Resource.ResManager.LoadKDString("货币符号", "002024030006421", global::Kingdee.BOS.Resource.SubSystemType.NOTEPRINTING);
            // 
            // cmbCurrency
            // 
            this.cmbCurrency.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbCurrency.FormattingEnabled = true;
            this.cmbCurrency.Location = new System.Drawing.Point(180, 17);
            this.cmbCurrency.Name = "cmbCurrency";
            this.cmbCurrency.Size = new System.Drawing.Size(165, 22);
            this.cmbCurrency.TabIndex = 8;
            this.cmbCurrency.SelectedIndexChanged += new System.EventHandler(this.cmbCurrency_SelectedIndexChanged);
            // 
            // radDataBind
            // 
            this.radDataBind.AutoSize = true;
            this.radDataBind.Location = new System.Drawing.Point(13, 48);
            this.radDataBind.Name = "radDataBind";
            this.radDataBind.Size = new System.Drawing.Size(49, 18);
            this.radDataBind.TabIndex = 1;
            this.radDataBind.TabStop = true;
            this.radDataBind.Text = global::Kingdee.BOS.Resource.ResManager.LoadKDString("绑定", "002024030007009", global::Kingdee.BOS.Resource.SubSystemType.NOTEPRINTING);
            this.radDataBind.UseVisualStyleBackColor = true;
            this.radDataBind.CheckedChanged += new System.EventHandler(this.radDataBind_CheckedChanged);
            // 
            // radConstant
            // 
            this.radConstant.AutoSize = true;
            this.radConstant.Location = new System.Drawing.Point(13, 19);
            this.radConstant.Name = "radConstant";
            this.radConstant.Size = new System.Drawing.Size(49, 18);
            this.radConstant.TabIndex = 0;
            this.radConstant.TabStop = true;
            this.radConstant.Text = global::Kingdee.BOS.Resource.ResManager.LoadKDString("常量", "002425030019690", global::Kingdee.BOS.Resource.SubSystemType.NOTEPRINTING);
            this.radConstant.UseVisualStyleBackColor = true;
            this.radConstant.CheckedChanged += new System.EventHandler(this.radConstant_CheckedChanged);
            // 
            // chkIgnoreZero
            // 
            this.chkIgnoreZero.AutoSize = true;
            this.chkIgnoreZero.Location = new System.Drawing.Point(370, 40);
            this.chkIgnoreZero.Name = "chkIgnoreZero";
            this.chkIgnoreZero.Size = new System.Drawing.Size(86, 18);
            this.chkIgnoreZero.TabIndex = 10;
            this.chkIgnoreZero.Text = global::Kingdee.BOS.Resource.ResManager.LoadKDString("为零不显示", "002024030027236", global::Kingdee.BOS.Resource.SubSystemType.NOTEPRINTING);
            this.chkIgnoreZero.UseVisualStyleBackColor = true;
            this.chkIgnoreZero.Visible = false;
            this.chkIgnoreZero.CheckedChanged += new System.EventHandler(this.chkIgnoreZero_CheckedChanged);
            // 
            // chkShowZero
            // 
            this.chkShowZero.AutoSize = true;
            this.chkShowZero.Location = new System.Drawing.Point(24, 64);
            this.chkShowZero.Name = "chkShowZero";
            this.chkShowZero.Size = new System.Drawing.Size(122, 18);
            this.chkShowZero.TabIndex = 10;
            this.chkShowZero.Text = global::Kingdee.BOS.Resource.ResManager.LoadKDString("小数末尾零不显示", "002024030027612", global::Kingdee.BOS.Resource.SubSystemType.NOTEPRINTING);
            this.chkShowZero.UseVisualStyleBackColor = true;
            this.chkShowZero.Visible = false;
            this.chkShowZero.CheckedChanged += new System.EventHandler(this.chkShowZero_CheckedChanged);
            // 
            // chkIgnoreDecimal
            // 
            this.chkIgnoreDecimal.AutoSize = true;
            this.chkIgnoreDecimal.Location = new System.Drawing.Point(24, 40);
            this.chkIgnoreDecimal.Name = "chkIgnoreDecimal";
            this.chkIgnoreDecimal.Size = new System.Drawing.Size(134, 18);
            this.chkIgnoreDecimal.TabIndex = 9;
            this.chkIgnoreDecimal.Text = global::Kingdee.BOS.Resource.ResManager.LoadKDString("打印时忽略精度设置", "002024030014380", global::Kingdee.BOS.Resource.SubSystemType.NOTEPRINTING);
            this.chkIgnoreDecimal.UseVisualStyleBackColor = true;
            this.chkIgnoreDecimal.CheckedChanged += new System.EventHandler(this.chkIgnoreDecimal_CheckedChanged);
            // 
            // txtZero
            // 
            this.txtZero.Location = new System.Drawing.Point(382, 324);
            this.txtZero.Name = "txtZero";
            this.txtZero.Size = new System.Drawing.Size(116, 22);
            this.txtZero.TabIndex = 6;
            this.txtZero.Visible = false;
            this.txtZero.TextChanged += new System.EventHandler(this.txtZero_TextChanged);
            // 
            // lblZero
            // 
            this.lblZero.AutoSize = true;
            this.lblZero.Location = new System.Drawing.Point(379, 297);
            this.lblZero.Name = "lblZero";
            this.lblZero.Size = new System.Drawing.Size(67, 14);
            this.lblZero.TabIndex = 5;
            this.lblZero.Text = global::Kingdee.BOS.Resource.ResManager.LoadKDString("零值显示为", "002024030006424", global::Kingdee.BOS.Resource.SubSystemType.NOTEPRINTING);
            this.lblZero.Visible = false;
            // 
            // lstNegative
            // 
            this.lstNegative.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
            this.lstNegative.FormattingEnabled = true;
            this.lstNegative.ItemHeight = 12;
            this.lstNegative.Location = new System.Drawing.Point(24, 210);
            this.lstNegative.Name = "lstNegative";
            this.lstNegative.Size = new System.Drawing.Size(349, 162);
            this.lstNegative.TabIndex = 4;
            this.lstNegative.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.lstNegative_DrawItem);
            this.lstNegative.MeasureItem += new System.Windows.Forms.MeasureItemEventHandler(this.lstNegative_MeasureItem);
            this.lstNegative.SelectedIndexChanged += new System.EventHandler(this.lstNegative_SelectedIndexChanged);
            // 
            // lblNegative
            // 
            this.lblNegative.Location = new System.Drawing.Point(21, 193);
            this.lblNegative.Name = "lblNegative";
            this.lblNegative.Size = new System.Drawing.Size(60, 14);
            this.lblNegative.TabIndex = 3;
            this.lblNegative.Text = global::Kingdee.BOS.Resource.ResManager.LoadKDString("负数", "002024030006427", global::Kingdee.BOS.Resource.SubSystemType.NOTEPRINTING);
            // 
            // chkSplit
            // 
            this.chkSplit.AutoSize = true;
            this.chkSplit.Location = new System.Drawing.Point(178, 64);
            this.chkSplit.Name = "chkSplit";
            this.chkSplit.Size = new System.Drawing.Size(122, 18);
            this.chkSplit.TabIndex = 2;
            this.chkSplit.Text = global::Kingdee.BOS.Resource.ResManager.LoadKDString("千位分隔符（，）", "002024030006430", global::Kingdee.BOS.Resource.SubSystemType.NOTEPRINTING);
            this.chkSplit.UseVisualStyleBackColor = true;
            this.chkSplit.CheckedChanged += new System.EventHandler(this.chkSplit_CheckedChanged);
            // 
            // nudDecimal
            // 
            this.nudDecimal.Location = new System.Drawing.Point(175, 10);
            this.nudDecimal.Maximum = new decimal(new int[] {
            30,
            0,
            0,
            0});
            this.nudDecimal.Name = "nudDecimal";
            this.nudDecimal.Size = new System.Drawing.Size(117, 22);
            this.nudDecimal.TabIndex = 1;
            this.nudDecimal.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.nudDecimal.ValueChanged += new System.EventHandler(this.nudDecimal_ValueChanged);
            // 
            // lblDecimal
            // 
            this.lblDecimal.AutoSize = true;
            this.lblDecimal.Location = new System.Drawing.Point(21, 16);
            this.lblDecimal.Name = "lblDecimal";
            this.lblDecimal.Size = new System.Drawing.Size(55, 14);
            this.lblDecimal.TabIndex = 0;
            this.lblDecimal.Text = global::Kingdee.BOS.Resource.ResManager.LoadKDString("小数位数", "002024030006433", global::Kingdee.BOS.Resource.SubSystemType.NOTEPRINTING);
            // 
            // DigitFormatPane
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.Controls.Add(this.pnlDetail);
            this.Controls.Add(this.gbType);
            this.Name = "DigitFormatPane";
            this.gbType.ResumeLayout(false);
            this.pnlDetail.ResumeLayout(false);
            this.pnlDetail.PerformLayout();
            this.groupBoxCurrency.ResumeLayout(false);
            this.groupBoxCurrency.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudDecimal)).EndInit();
            this.ResumeLayout(false);

        }
        // Remove the double quotes
        private string removeQuote(string src)
        {
            // Strips one pair of enclosing double quotes, the inverse of addQuote. For example,
            // "\"-\"" becomes "-". Null or empty input is returned unchanged, and text quoted on
            // only one side is left as it is.
            if (string.IsNullOrEmpty(src))
                return src;
            if (src[0] == '"' && src[src.Length - 1] == '"')
                return src.Substring(1, src.Length - 2);
            return src;
        }

        // Add double quotes
        private string addQuote(string src)
        {
            // Wraps non-empty text in double quotes, so "abc" becomes "\"abc\"". Null or empty
            // text is returned as is, so an empty zero field stays empty in the model.
            if (string.IsNullOrEmpty(src))
                return src;
            System.Text.StringBuilder buffer = new System.Text.StringBuilder(src.Length + 2);
            buffer.Append('"');
            buffer.Append(src);
            buffer.Append('"');
            return buffer.ToString();
        }

        // Once a new style was assigned or a 
        // new type was selected, update the states
        // about all the widgets.
        private void updateStates()
        {
            // Setting the index fires lstType_SelectedIndexChanged whenever it actually changes,
            // and that handler shows the detail controls for the type before the values below are
            // assigned to them.
            lstType.SelectedIndex = model.getType(); // type list

            if (nudDecimal != null)
            {
                // Clamped so a model value below the control's Minimum (0 for every category shown
                // here) does not make the NumericUpDown reject it.
                nudDecimal.Value = model.getDecNums() > nudDecimal.Minimum ? model.getDecNums() : nudDecimal.Minimum; // decimal num
            }
            if (chkSplit != null)
            {
                // Assigning Checked fires chkSplit_CheckedChanged when the value changes, which
                // rebuilds the negative samples with or without the separator.
                chkSplit.Checked = model.hasGroupSep(); // group separator option
            }
            if (cmbCurrency != null)
            {
                cmbCurrency.SelectedIndex = model.getCurrencyIndex(); // money symbols, currency
            }
            if (lstNegative != null)
            {
                // Assigned after the decimal count and separator, because their handlers rebuild
                // lstNegative and reselect the old index, while this line applies the model's own
                // value last.
                lstNegative.SelectedIndex = model.getNegativeIndex();
            }
            // Fraction
            if (lstFraction != null)
            {
                lstFraction.SelectedIndex = model.getFractionIndex(); // fraction list
            }
            // Date
            if (lstDate != null)
            {
                lstDate.SelectedIndex = model.getDateIndex(); // date list
            }
            if (lstTime != null)
            {
                lstTime.SelectedIndex = model.getTimeIndex(); // time list
            }
            // Special format
            if (lstSpecial != null)
            {
                lstSpecial.SelectedIndex = model.getSpecialIndex(); // special list
            }
            // Zero
            if (txtZero != null)
            {
                // The model stores the zero text wrapped in quotes by addQuote, so the quotes are
                // stripped for display.
                txtZero.Text = removeQuote(model.getZeroString());
            }
            // Decimal
            if (chkIgnoreDecimal != null)
            {
                // Because the checkbox is set to the model's value,
                // chkIgnoreDecimal_CheckedChanged sees no difference and does not write back to
                // the StyleAttributes. The two checkboxes below work the same way.
                chkIgnoreDecimal.Checked = model.getIgnoreDecimal();
            }
            if (chkIgnoreZero != null)
            {
                chkIgnoreZero.Checked = model.IsIgnoreZero;
            }
            if (chkShowZero != null)
            {
                chkShowZero.Checked = model.isNotShowZero;
            }
            // Custom.
            if (model.getType() == 11)
            {
                // When the type is 11 and the index did not change, the type handler does not
                // fire, so the custom editor may not exist yet and is created here.
                if (txtFormatText == null)
                {
                    ShowControlsForCustom();
                }
                txtFormatText.Text = model.getPattern();
            }

            if (model.getType() == 2 || model.getType() == 3) // 货币和会计格式
            {
                // A currency counts as bound either when the flag is set or when both a data
                // source name and a field name are present.
                if (model.IsCurrencyDataBind || ( !StringUtils.IsEmpty(model.CurrencyDS) && !StringUtils.IsEmpty(model.CurrencyField)))
                {
                    radDataBind.Checked = true;
                    if (pageContainer != null)
                    {
                        IR1DataManager dataManager = pageContainer.GetModel().DataManager;
                        // Selecting the matching data extend fires
                        // cmbDataSource_SelectedIndexChanged, which fills the field combo and
                        // reselects the model's CurrencyField. This only works if
                        // BingCurencDataSourceControl already loaded the items.
                        cmbDataSource.SelectedItem = dataManager.GetDataExtend(model.CurrencyDS);
                    }
                }
                else
                {
                    // Checking the constant option fires radConstant_CheckedChanged, which clears
                    // any data source and field from the model.
                    radConstant.Checked = true;
                }
            }
            else
            {
                // Every type other than money (2) and account (3) falls back to the constant
                // currency mode, which also clears the binding fields in the model.
                this.radConstant.Checked = true;
            }
        }

        // Add item to lists.
        private void initModels()
        {
            // Type names come from DataModel.typeTexts, and their order defines the indices (0
            // normal to 11 custom) tested in lstType_SelectedIndexChanged and updateStates.
            if (DataModel.typeTexts != null && DataModel.typeTexts.Length != 0)
            {
                foreach (string name in DataModel.typeTexts)
                {
                    lstType.Items.Add(name);
                }
                // Fires lstType_SelectedIndexChanged, so the detail panel already matches the
                // model's default type before any style is assigned.
                lstType.SelectedIndex = model.getType();
            }

            // Seeds the negative samples with 2 decimals and no separator, so the list has entries
            // before a style is loaded.
            initNegativeList(2, false);

            // The currency symbols.
            cmbCurrency.Items.Clear();
            cmbCurrency.Items.AddRange(DataModel.currencyTexts);
            // Defaults to the first currency symbol. This fires cmbCurrency_SelectedIndexChanged
            // and stores index 0 in the model.
            cmbCurrency.SelectedIndex = 0;

            // When the server is not compatible with the given build key, both currency mode
            // radios and the binding combos are disabled, leaving only the symbol combo usable.
            if (!CloudIDEUtils.IsCompatibleServerVersion("BUILDVERKEY_20231109"))
            {
                this.radConstant.Enabled = false;
                this.radDataBind.Enabled = false;
                this.cmbDataSource.Enabled = false;
                this.cmbBindField.Enabled = false;
            }
        }

        // Hide all controls in the detail setting panel
        private void HideAllDetailControls()
        {
            // Hides every direct child of the detail panel, including lazily created lists and
            // labels, so each ShowControlsFor method starts from an empty panel. Controls inside
            // groupBoxCurrency are hidden along with their group box.
            if (pnlDetail.Controls == null || pnlDetail.Controls.Count == 0)
                return;
            foreach (Control ctrl in pnlDetail.Controls)
            {
                if (ctrl == null)
                    continue;
                ctrl.Hide();
            }
        }

        // Show controls Number Format type
        private void ShowControlsForNumber()
        {
            // Number format shows decimals, the trailing-zero option, the thousands separator,
            // negative samples and zero text, but no currency group.
            HideAllDetailControls();
            chkIgnoreDecimal.Visible = true;
            lblDecimal.Visible = true;
            nudDecimal.Visible = true;
            nudDecimal.Minimum = new decimal(0);
            chkShowZero.Visible = true;
            chkSplit.Visible = true;
            lblNegative.Visible = true;
            lstNegative.Visible = true;
            lblZero.Visible = true;
            txtZero.Visible = true;
        }

        // Show the controls Money Format type
        private void ShowControlsForCurrency()
        {
            HideAllDetailControls();
            chkIgnoreDecimal.Visible = true;
            lblDecimal.Visible = true;
            nudDecimal.Visible = true;
            nudDecimal.Minimum = new decimal(0);
            chkShowZero.Visible = true;
            lblCurrency.Visible = true;
            cmbCurrency.Visible = true;
            this.groupBoxCurrency.Visible = true;
            lblNegative.Visible = true;
            lstNegative.Visible = true;
            lblZero.Visible = true;
            txtZero.Visible = true;
        }

        // Show the control Account Format type
        private void ShowControlsForAccount()
        {
            // Account format shows the currency group but not the negative list or zero text,
            // which matches the type handler not rebuilding lstNegative for type 3.
            HideAllDetailControls();
            chkIgnoreDecimal.Visible = true;
            lblDecimal.Visible = true;
            nudDecimal.Visible = true;
            nudDecimal.Minimum = new decimal(0);
            chkShowZero.Visible = true;
            lblCurrency.Visible = true;
            cmbCurrency.Visible = true;
            this.groupBoxCurrency.Visible = true;
        }

        // Create the type label
        private void CreateLableDetailType()
        {
            // A single label shared by the date, time, fraction and special categories; it is
            // created once and only re-shown afterwards.
            lblDetailType = new Label();
            lblDetailType.Name = "lblDetailType";
            lblDetailType.Text = global::Kingdee.BOS.Resource.ResManager.LoadKDString("类型", "002024030006436", SubSystemType.NOTEPRINTING);
            lblDetailType.Location = new Point(20, 25);
            lblDetailType.Size = new Size(50, 15);
            pnlDetail.Controls.Add(lblDetailType);
            // Called without a matching SuspendLayout in this method, so it just resumes and
            // applies layout for the newly added label.
            pnlDetail.ResumeLayout();
        }

        // Show controls for Date Format type
        private void ShowControlsForDate()
        {
            HideAllDetailControls();

            // The label is either created here or re-shown, because HideAllDetailControls hid it
            // when another category was chosen.
            if (lblDetailType == null)
            {
                CreateLableDetailType();
            }
            else
            {
                lblDetailType.Visible = true;
            }

            // The list is built only on first use. Selecting index 0 here fires no model update,
            // because the handler is attached after the selection is made.
            if (lstDate == null)
            {
                lstDate = new ListBox();
                lstDate.Name = "lstDate";
                lstDate.Location = new Point(20, 40);
                lstDate.Size = new Size(300, 150);

                lstDate.DrawMode = DrawMode.OwnerDrawVariable;
                lstDate.Items.AddRange(DataModel.dateTexts);
                lstDate.SelectedIndex = 0;

                lstDate.MeasureItem += new MeasureItemEventHandler(lstDate_MeasureItem);
                lstDate.DrawItem += new DrawItemEventHandler(lstDate_DrawItem);
                lstDate.SelectedIndexChanged += new EventHandler(lstDate_SelectedIndexChanged);

                pnlDetail.Controls.Add(lstDate);
            }
            else
            {
                lstDate.Visible = true;
            }
        }

        // Show the components for Time Format type
        private void ShowControlsForTime()
        {
            HideAllDetailControls();

            if (lblDetailType == null)
            {
                CreateLableDetailType();
            }
            else
            {
                lblDetailType.Visible = true;
            }

            if (lstTime == null)
            {
                lstTime = new ListBox();
                lstTime.Name = "lstTime";
                lstTime.Location = new Point(20, 40);
                lstTime.Size = new Size(300, 150);

                lstTime.DrawMode = DrawMode.OwnerDrawVariable;
                lstTime.Items.AddRange(DataModel.timeTexts);
                lstTime.SelectedIndex = 0;

                lstTime.MeasureItem += new MeasureItemEventHandler(lstTime_MeasureItem);
                lstTime.DrawItem += new DrawItemEventHandler(lstTime_DrawItem);
                lstTime.SelectedIndexChanged += new EventHandler(lstTime_SelectedIndexChanged);

                pnlDetail.Controls.Add(lstTime);
            }
            else
            {
                lstTime.Visible = true;
            }
        }

        //  Show components for Percent Format Type
        private void ShowControlsForPercent()
        {
            HideAllDetailControls();
            chkIgnoreDecimal.Visible = true;
            lblDecimal.Visible = true;
            nudDecimal.Visible = true;
            nudDecimal.Minimum = new decimal(0);
            chkShowZero.Visible = true;
        }

        // Show the controls for Fraction Format Type
        private void ShowControlsForFraction()
        {
            HideAllDetailControls();

            if (lblDetailType == null)
            {
                CreateLableDetailType();
            }
            else
            {
                lblDetailType.Visible = true;
            }

            if (lstFraction == null)
            {
                lstFraction = new ListBox();
                lstFraction.Name = "lstFraction";
                lstFraction.Location = new Point(20, 40);
                lstFraction.Size = new Size(300, 150);

                lstFraction.DrawMode = DrawMode.OwnerDrawVariable;
                lstFraction.Items.AddRange(DataModel.fractionTexts);
                lstFraction.SelectedIndex = 0;

                lstFraction.MeasureItem += new MeasureItemEventHandler(lstFraction_MeasureItem);
                lstFraction.DrawItem += new DrawItemEventHandler(lstFraction_DrawItem);
                lstFraction.SelectedIndexChanged += new EventHandler(lstFraction_SelectedIndexChanged);

                pnlDetail.Controls.Add(lstFraction);
            }
            else
            {
                lstFraction.Visible = true;
            }
        }

        // Show the controls for Special Format Type
        private void ShowControlsForSpecial()
        {
            HideAllDetailControls();

            if (lblDetailType == null)
            {
                CreateLableDetailType();
            }
            else
            {
                lblDetailType.Visible = true;
            }

            if (lstSpecial == null)
            {
                lstSpecial = new ListBox();
                lstSpecial.Name = "lstSpecial";
                lstSpecial.Location = new Point(20, 40);
                lstSpecial.Size = new Size(300, 150);

                lstSpecial.DrawMode = DrawMode.OwnerDrawVariable;
                lstSpecial.Items.AddRange(DataModel.specialTexts);
                lstSpecial.SelectedIndex = 0;

                lstSpecial.MeasureItem += new MeasureItemEventHandler(lstSpecial_MeasureItem);
                lstSpecial.DrawItem += new DrawItemEventHandler(lstSpecial_DrawItem);
                lstSpecial.SelectedIndexChanged += new EventHandler(lstSpecial_SelectedIndexChanged);

                pnlDetail.Controls.Add(lstSpecial);
            }
            else
            {
                lstSpecial.Visible = true;
            }

            // Forces a repaint of the panel after the special list is added or re-shown.
            pnlDetail.Refresh();
        }


        // Show controls for FormatString
        private void ShowControlsForCustom()
        {
            HideAllDetailControls();
            // The custom label uses roughly the same spot as the shared type label, which is
            // hidden at this point.
            if (lblFormatText == null)
            {
                lblFormatText = new Label();
                lblFormatText.Name = "lblFormatText";
                lblFormatText.Location = new Point(20, 25);
                lblFormatText.Size = new Size(80, 15);
                lblFormatText.Text = global::Kingdee.BOS.Resource.ResManager.LoadKDString("格式化串", "002024030006439", SubSystemType.NOTEPRINTING);

                pnlDetail.Controls.Add(lblFormatText);
            }
            else
            {
                lblFormatText.Visible = true;
            }

            if (txtFormatText == null)
            {
                txtFormatText = new TextBox();
                txtFormatText.Location = new Point(105, 20);
                txtFormatText.Size = new Size(200, 21);
                txtFormatText.Name = "txtFormatText";
                txtFormatText.Text = "";

                // Pattern edits are committed only on focus loss, not on every keystroke.
                txtFormatText.LostFocus += new EventHandler(txtFormatText_LostFocus);
                pnlDetail.Controls.Add(txtFormatText);
            }
            else
            {
                txtFormatText.Visible = true;
            }
        }

        /// <summary>
        /// Rebuilds the five negative-number samples for the given decimal count and separator
        /// flag, then selects the first one. The order is red in brackets, plain in brackets, red
        /// without sign, plain with minus, red with minus, and callers rely on it when they save
        /// and restore the selected index.
        /// </summary>
        private void initNegativeList(int scale, bool group)
        {
            string dec = "";
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            // Decimal digits count down from scale-1 and wrap past 9. For scale 2 the digits are
            // "10", and for scale 12 they are "109876543210".
            for (int i = scale - 1; i >= 0; i--)
            {
                int j = i;
                if (j >= 10)
                    j %= 10;
                sb.Append(j);
            }

            // A scale of 0 produces no digits, so the sample has no decimal point at all.
            if (sb.Length > 0)
            {
                dec = String.Format(".{0}", sb.ToString());
            }

            // Example: scale 2 with group true gives "(1,234.10)", "1,234.10" and "-1,234.10".
            string number = group ? "1,234" : "1234";

            // clear content if exists
            lstNegative.Items.Clear();

            // red brackets
            string format = string.Format("({0}{1})", number, dec);
            // Color.Red draws the sample in red, while Color.Empty makes lstNegative_DrawItem use
            // the list's normal text color.
            var item = new OwnerDrawItem(format, Color.Red);

            lstNegative.Items.Add(item);
            item = new OwnerDrawItem(format, Color.Empty);
            lstNegative.Items.Add(item);

            // red
            format = string.Format("{0}{1}", number, dec);
            item = new OwnerDrawItem(format, Color.Red);
            lstNegative.Items.Add(item);

            // "-"
            format = string.Format("-{0}", format);
            // The minus sign is prefixed to the unbracketed text, and this string is used for both
            // the plain and the red entries.
            item = new OwnerDrawItem(format, Color.Empty);
            lstNegative.Items.Add(item);

            item = new OwnerDrawItem(format, Color.Red);
            lstNegative.Items.Add(item);

            // Selecting index 0 fires lstNegative_SelectedIndexChanged and writes 0 to the model,
            // which is why callers read the previous index first and restore it after this call.
            lstNegative.SelectedIndex = 0;
        }

        // Draw item common method
        private void DrawItemCommon(string itemName, DrawItemEventArgs e)
        {
            // Draws the item text 5 pixels in from the top-left corner with the event's fore
            // color, so selected rows use the highlight text color. The 20-pixel row height from
            // the MeasureItem handlers leaves room for this offset.
            if (e.Index == -1)
                return;
            // Print text
            e.DrawBackground();
            PointF pointF = new PointF(e.Bounds.X + 5, e.Bounds.Y + 5);
            using (System.Drawing.SolidBrush drawBrush = new SolidBrush(e.ForeColor))
            {
                e.Graphics.DrawString(itemName, e.Font, drawBrush, pointF);
            }
            e.DrawFocusRectangle();
        }

        #region 币别绑定

        /// <summary>
        /// Reloads the data source combo from the page container's data manager and empties the
        /// field combo. A data extend is listed only when the manager returns a non-null object for
        /// its name.
        /// </summary>
        private void BingCurencDataSourceControl()
        {
            this.cmbDataSource.Items.Clear();
            this.cmbBindField.Items.Clear();

            if(this.pageContainer != null)
            {
                IR1DataManager dataManager = this.pageContainer.GetModel().DataManager;
                // The data manager is asked for all data extends, with "param.context" passed as
                // the argument.
                DataExtend[] dataExtends = dataManager.GetAllDataExtends(new string[] { "param.context" });
                if(!ListUtils.IsEmpty(dataExtends))
                {
                    foreach(var item in dataExtends)
                    {
                        if (item == null)
                            continue;

                        var dataObj = dataManager.GetObject(item.Name);
                        if (dataObj != null)
                        {
                            cmbDataSource.Items.Add(item);
                        }
                    }

                    // Nothing is preselected, so the user or updateStates must choose a source
                    // before the field list is filled.
                    cmbDataSource.SelectedIndex = -1;
                }
            }
        }

        /// <summary>
        /// Fills the field combo with the fields of the named data source that refer to currency
        /// base data, and reselects the one that matches the model's CurrencyField. An empty name
        /// or a missing page container leaves the combo untouched.
        /// </summary>
        private void BingCurencyFieldControl(string dsName)
        {
            if(StringUtils.IsEmpty(dsName) || this.pageContainer == null)
                return;

            // Cleared only after the guard, so an early return because the data object is null or
            // empty still leaves an empty list.
            cmbBindField.Items.Clear();

            Field curField = null;
            IR1DataManager dataManager = this.pageContainer.GetModel().DataManager;

            var dsObj = dataManager.GetObject(dsName);
            if (dsObj.IsNullOrEmptyOrWhiteSpace())
                return;

            // Only table-shaped sources, whose object is a List<Field>, supply candidates; any
            // other object type adds nothing and leaves the selection at -1.
            if (dsObj is List<Field>) // table
            {
                var fields = dsObj as List<Field>;
                if (ListUtils.IsEmpty(fields))
                    return;

                foreach(var item in fields)
                {
                    if (item.FieldObject == null)
                        continue;
                    
                    var bdField = item.FieldObject as Kingdee.BOS.Core.Metadata.FieldElement.BaseDataField;
                    // A field qualifies only if its field object is a BaseDataField whose lookup
                    // form id is "BD_Currency".
                    if(bdField != null && bdField.LookUpObject != null && bdField.LookUpObject.FormId == "BD_Currency" )
                    {
                        cmbBindField.Items.Add(item);
                        // The name comparison ignores case, so a stored "FCurrencyId" matches
                        // "fcurrencyid".
                        if(this.model.CurrencyField!= null && StringUtils.EqualsIgnoreCase(item.Name, this.model.CurrencyField))
                        {
                            curField = item;
                        }
                    }
                }
            }

            // Assigning SelectedItem or SelectedIndex fires cmbBindField_SelectedIndexChanged,
            // which writes the chosen field name, or null, back to the model.
            if(curField != null)
            {
                this.cmbBindField.SelectedItem = curField;
            }
            else
                this.cmbBindField.SelectedIndex = -1;
        }

        #endregion

        // Public interface, reflash the states about 
        // all widgets by a certain StyleAttributes.
        public void setSA(StyleAttributes sa)
        {
            // The reference is kept for the handlers that write directly to the style.
            _sa = sa;
            model.setRelatedSA(sa);
            // When the number format is an unsure value, the type list is cleared. Its handler
            // then sets the model type to -1 and hides all detail controls, and no other widget is
            // updated.
            if (sa.isUnsureValue(ShareStyleAttributes.NUMBER_FORMAT))
            {
                lstType.SelectedIndex = -1;
            }
            else
            {
                // The pattern is applied first so the model holds the type and its options, and
                // the three flags below then override it only when the style reports them as sure.
                model.applyPattern(sa.getNumberFormat());
                if (!sa.isUnsureValue(ShareStyleAttributes.IGNORE_DECIMAL))
                {
                    model.setIgnoreDecimal(sa.isIgnoreDecimal());
                }
                if (!sa.isUnsureValue(ShareStyleAttributes.IGNORE_ZERO))
                {
                    model.IsIgnoreZero = sa.isIgnoreZero();
                }
                if (!sa.isUnsureValue(ShareStyleAttributes.SHOW_ZERO))
                {
                    model.isNotShowZero = sa.isNotShowZero();
                }

                // Runs last so the widgets show the fully loaded model.
                updateStates();
            }
        }

        /// <summary>
        /// Stores the container and immediately reloads the data source choices from its data
        /// manager.
        /// </summary>
        public void SetPageContainer(PageContainer core)
        {
            this.pageContainer = core;

            BingCurencDataSourceControl();
        }

        /// <summary>
        /// Returns false and shows a message only when a money or account format is set to data
        /// binding without both a data source and a field; every other case passes.
        /// </summary>
        public bool ValidateData()
        {
            if (model.getType() == 3 || model.getType() == 2)
            {
                if (model.IsCurrencyDataBind)
                {
                    if (StringUtils.IsEmpty(model.CurrencyDS) || StringUtils.IsEmpty(model.CurrencyField))
                    {
                        //show message
                        KDMessageBox.Show(global::Kingdee.BOS.Resource.ResManager.LoadKDString("请先设置币别绑定信息！", "002024000008309", SubSystemType.NOTEPRINTING));
                        return false;
                    }
                }
            }

            return true;
        }

        // Widgets events handlers
        private void lstType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Index mapping: 0 normal, 1 number, 2 money, 3 account, 4 date, 5 time, 6 percent, 7
            // fraction, 8 science, 9 text, 10 special, 11 custom. Any other value, including -1,
            // hides the detail panel.
            int type = lstType.SelectedIndex;
            model.setType(type);
            // Normal or text format
            if (type == 0
                || type == 9)
            {
                HideAllDetailControls();
            }
            // Number format
            else if (type == 1)
            {
                ShowControlsForNumber();

                // Read before the list is rebuilt, because initNegativeList resets the selection
                // to 0 through the change handler.
                int negativeIndex = model.getNegativeIndex();
                initNegativeList(model.getDecNums(), model.hasGroupSep());
                lstNegative.SelectedIndex = negativeIndex;
            }
            // Money format
            else if (type == 2)
            {
                ShowControlsForCurrency();

                int negativeIndex = model.getNegativeIndex();
                // Money samples always show the thousands separator, whatever the model's
                // separator flag says.
                initNegativeList(model.getDecNums(), true);
                lstNegative.SelectedIndex = negativeIndex;
            }
            // Account format
            else if (type == 3)
            {
                // No negative list is rebuilt for account format, because ShowControlsForAccount
                // does not show one.
                ShowControlsForAccount();
            }
            // Date format
            else if (type == 4)
            {
                ShowControlsForDate();
            }
            // Time format
            else if (type == 5)
            {
                ShowControlsForTime();
            }
            // Percent format
            else if (type == 6)
            {
                ShowControlsForPercent();
            }
            // Fraction format
            else if (type == 7)
            {
                ShowControlsForFraction();
            }
            // Science number format
            else if (type == 8)
            {
                // Scientific format uses the same controls as percent: decimals and the two
                // decimal-related checkboxes.
                ShowControlsForPercent();
            }
            // Special format
            else if (type == 10)
            {
                ShowControlsForSpecial();
            }
            // Custom format
            else if (type == 11)
            {
                ShowControlsForCustom();
                // Loads the model's current pattern into the editor each time the custom type is
                // selected.
                txtFormatText.Text = model.getPattern();
            }
            else
                HideAllDetailControls();
        }

        private void lstType_MeasureItem(object sender, MeasureItemEventArgs e)
        {
            if (e.Index == -1)
                return;
            // Fixed row height needed by the owner-drawn list; DrawItemCommon draws the text 5
            // pixels below the row's top.
            e.ItemHeight = 20;
        }

        private void lstType_DrawItem(object sender, DrawItemEventArgs e)
        {
            if (e.Index == -1)
                return;
            // Print text
            string itemName = lstType.Items[e.Index].ToString();
            DrawItemCommon(itemName, e);
        }
        
        private void lstNegative_DrawItem(object sender, DrawItemEventArgs e)
        {
            if (e.Index == -1)
                return;

            OwnerDrawItem item = lstNegative.Items[e.Index] as OwnerDrawItem;
            if (item == null)
                return;

            // Print text
            e.DrawBackground();
            PointF pointF = new PointF(e.Bounds.X + 5, e.Bounds.Y + 5);
            // An item with no color of its own follows the event's fore color, so unselected and
            // selected rows get the list's usual colors.
            Color color = item.ForeColor == Color.Empty ? e.ForeColor : item.ForeColor;
            using (System.Drawing.SolidBrush drawBrush = new SolidBrush(color))
            {
                e.Graphics.DrawString(item.Name, e.Font, drawBrush, pointF);
            }
            e.DrawFocusRectangle();
        }

        private void lstNegative_MeasureItem(object sender, MeasureItemEventArgs e)
        {
            if (e.Index == -1)
                return;
            e.ItemHeight = 20;
        }

        private void nudDecimal_ValueChanged(object sender, EventArgs e)
        {
            // The up-down control has no decimal places and a range of 0 to 30 set in
            // InitializeComponent, so its text parses as a whole number.
            int decima = int.Parse(nudDecimal.Value.ToString());
            model.setDecNums(decima);
            int negativeIndex = lstNegative.SelectedIndex;
            // The separator is shown when the money type is selected or the separator option is
            // on, matching what the type handler uses for money.
            initNegativeList(model.getDecNums(), lstType.SelectedIndex == 2 || model.hasGroupSep());
            lstNegative.SelectedIndex = negativeIndex;
        }

        private void chkSplit_CheckedChanged(object sender, EventArgs e)
        {
            // The model is updated before the list is rebuilt, because the rebuild reads the
            // separator flag back from it.
            model.setHasGroupSep(chkSplit.Checked);
            int negativeIndex = lstNegative.SelectedIndex;
            initNegativeList(model.getDecNums(), model.hasGroupSep());
            lstNegative.SelectedIndex = negativeIndex;
        }

        private void chkIgnoreDecimal_CheckedChanged(object sender, EventArgs e)
        {
            // Writes to the style only when the box differs from the model, so the assignment in
            // updateStates does not send the loaded value back. The two handlers below follow the
            // same rule.
            if (!model.getIgnoreDecimal().Equals(chkIgnoreDecimal.Checked))
            {
                this._sa.setIgnoreDecimal(chkIgnoreDecimal.Checked); // set ignore decimal style
            }
        }

        private void chkIgnoreZero_CheckedChanged(object sender, EventArgs e)
        {
            if (!model.IsIgnoreZero.Equals(chkIgnoreZero.Checked))
            {
                this._sa.setIsIgnoreZero(chkIgnoreZero.Checked);
            }
        }

        private void chkShowZero_CheckedChanged(object sender, EventArgs e)
        {
            if (!model.isNotShowZero.Equals(chkShowZero.Checked))
            {
                this._sa.setShowZero(chkShowZero.Checked);
            }
        }

        private void lstDate_DrawItem(object sender, DrawItemEventArgs e)
        {
            if (e.Index == -1)
                return;
            // Print text
            string itemName = lstDate.Items[e.Index].ToString();
            DrawItemCommon(itemName, e);
        }

        private void lstDate_MeasureItem(object sender, MeasureItemEventArgs e)
        {
            if (e.Index == -1)
                return;
            e.ItemHeight = 20;
        }

        private void lstTime_DrawItem(object sender, DrawItemEventArgs e)
        {
            if (e.Index == -1)
                return;
            // Print text
            string itemName = lstTime.Items[e.Index].ToString();
            DrawItemCommon(itemName, e);
        }

        private void lstTime_MeasureItem(object sender, MeasureItemEventArgs e)
        {
            if (e.Index == -1)
                return;
            e.ItemHeight = 20;
        }

        private void lstFraction_DrawItem(object sender, DrawItemEventArgs e)
        {
            if (e.Index == -1)
                return;
            // Print text
            string itemName = lstFraction.Items[e.Index].ToString();
            DrawItemCommon(itemName, e);
        }

        private void lstFraction_MeasureItem(object sender, MeasureItemEventArgs e)
        {
            if (e.Index == -1)
                return;
            e.ItemHeight = 20;
        }

        private void lstSpecial_DrawItem(object sender, DrawItemEventArgs e)
        {
            if (e.Index == -1)
                return;
            // Print text
            string itemName = lstSpecial.Items[e.Index].ToString();
            DrawItemCommon(itemName, e);
        }

        private void lstSpecial_MeasureItem(object sender, MeasureItemEventArgs e)
        {
            if (e.Index == -1)
                return;
            e.ItemHeight = 20;
        }

        private void txtZero_TextChanged(object sender, EventArgs e)
        {
            // The zero text is saved quoted, for example typing "-" stores "\"-\"", and
            // updateStates strips the quotes again for display.
            model.setZeroString(addQuote(txtZero.Text));
        }

        private void lstNegative_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Also runs during initNegativeList rebuilds, which is why callers restore the saved
            // index afterwards.
            model.setNegativeIndex(lstNegative.SelectedIndex);
        }

        private void lstDate_SelectedIndexChanged(object sender, EventArgs e)
        {
            model.setDateIndex(lstDate.SelectedIndex);
        }

        private void lstTime_SelectedIndexChanged(object sender, EventArgs e)
        {
            model.setTimeIndex(lstTime.SelectedIndex);
        }

        private void lstFraction_SelectedIndexChanged(object sender, EventArgs e)
        {
            model.setFractionIndex(lstFraction.SelectedIndex);
        }

        private void lstSpecial_SelectedIndexChanged(object sender, EventArgs e)
        {
            model.setSpecialIndex(lstSpecial.SelectedIndex);
        }

        private void txtFormatText_LostFocus(object sender, EventArgs e)
        {
            // The pattern is compared case-insensitively, so changing only letter case is not
            // written. The new pattern goes to the style, not the model.
            if (!model.getPattern().Equals(txtFormatText.Text, StringComparison.OrdinalIgnoreCase))
            {
                this._sa.setNumberFormat(txtFormatText.Text);
            }
        }

        private void cmbCurrency_SelectedIndexChanged(object sender, EventArgs e)
        {
            model.setCurrencyIndex(cmbCurrency.SelectedIndex);
        }

        private void cmbDataSource_SelectedIndexChanged(object sender, EventArgs e)
        {
            // load filed items
            var dataExtend = cmbDataSource.SelectedItem as DataExtend;
            // A chosen source fills the field list and stores its name. Clearing the selection
            // removes both the source and the field list, after which the currency pattern is
            // regenerated either way.
            if(dataExtend != null)
            {
                BingCurencyFieldControl(dataExtend.Name);
                model.CurrencyDS = dataExtend.Name;
            }
            else
            {
                // Clearing the field combo below fires cmbBindField_SelectedIndexChanged, which
                // also clears CurrencyField.
                model.CurrencyDS = null;

                this.cmbBindField.Items.Clear();
                this.cmbBindField.SelectedIndex = -1;
            }
            // generate format string and update format string
            this.model.generateCurrencyPattern();

        }

        private void cmbBindField_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Reset first, so that anything short of a valid source and field selection leaves the
            // field name null.
            model.CurrencyField = null;
            // Both indices must be valid. Selecting a field while the source combo is cleared does
            // not bind.
            if (this.cmbDataSource.SelectedIndex >= 0 && cmbBindField.SelectedIndex >= 0)
            {
                Field field = (Field)cmbBindField.SelectedItem;
                if(field != null)
                {
                    model.CurrencyField = field.Name;
                }
            }

            this.model.generateCurrencyPattern();
        }

        private void radDataBind_CheckedChanged(object sender, EventArgs e)
        {
            // The symbol combo and the binding combos are mutually exclusive: binding enables the
            // source and field combos and disables the constant symbol.
            cmbDataSource.Enabled = radDataBind.Checked;
            cmbBindField.Enabled = radDataBind.Checked;
            cmbCurrency.Enabled = !radDataBind.Checked;
            this.model.IsCurrencyDataBind = radDataBind.Checked;
            // Leaving bind mode drops the stored source and field and clears the source combo. Its
            // handler then empties the field list as well.
            if(!radDataBind.Checked)
            {
                this.model.CurrencyDS = null;
                this.model.CurrencyField = null;
                this.cmbDataSource.SelectedIndex = -1;
            }

            // The pattern is regenerated after every mode switch so it reflects the current
            // binding state.
            this.model.generateCurrencyPattern();
        }

        private void radConstant_CheckedChanged(object sender, EventArgs e)
        {
            cmbCurrency.Enabled = radConstant.Checked;
            cmbDataSource.Enabled = !radConstant.Checked;
            cmbBindField.Enabled = !radConstant.Checked;
            // Both radios share the currency group box, so switching fires this handler and
            // radDataBind_CheckedChanged, and each sets the same binding flag.
            this.model.IsCurrencyDataBind = !radConstant.Checked;

            // Choosing a constant symbol drops any bound source and field, just as unchecking bind
            // mode does.
            if(radConstant.Checked)
            {
                this.model.CurrencyDS = null;
                this.model.CurrencyField = null;
                this.cmbDataSource.SelectedIndex = -1;
            }

            this.model.generateCurrencyPattern();
        }
    }
}
