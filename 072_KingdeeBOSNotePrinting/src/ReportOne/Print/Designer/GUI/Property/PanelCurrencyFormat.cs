/*
 * Provides the property panel that edits the currency-format settings of one or more selected
 * currency print elements. PrepareSupplyValue stores the data manager in dm and fills the
 * data-source list. PrepareCtrlValue reads dm, so it must run after PrepareSupplyValue.
 * PrepareCtrlValue loads every selected element's CurrencyProperty and compares each with the
 * first, leaving a control blank or unchecked where the values differ. updateElementValue writes
 * the panel back into one element at a time. Event handlers keep visibility, enabled state and the
 * currency-field list in step with the user's choices.
 */
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Data;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Properties;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Core;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Property;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Utils;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Currency;
using Kingdee.BOS.Resource;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.GUI.Property
{
    /// <summary>
    /// 金额属性板
    /// </summary>
    public class PanelCurrencyFormat : AbstractPropertyPanel
    {
        private Label lblUpperLower;
        private ComboBox cmbUpperLower;
        private CheckBox chkPrefix;
        private GroupBox groupBoxCurrency;
        private Label lblCode;
        private ComboBox cmbCode;
        private RadioButton radDataBind;
        private RadioButton radConstant;
        private ComboBox cmbBindField;
        private ComboBox cmbDataSource;
        private Label lblBindField;
        private Label lblDataSource;
        private ComboBox cmbLanguage;
        internal Label lblLanguage;

        /// <summary>
        /// Index 0 is lower-case mode and index 1 is upper-case mode, matching the 0/1 values of
        /// getUpperLower/setUpperLower. InitControls adds these same string instances to
        /// cmbUpperLower, which is what lets updateElementValue compare SelectedItem by reference.
        /// </summary>
        private string[] itemsUpperLower = { ResManager.LoadKDString("小写金额模式", "002425030019651",SubSystemType.NP), ResManager.LoadKDString("大写金额模式", "002425030019654",SubSystemType.NP) };

        /// <summary>
        /// These three texts are swapped into chkPrefix: upper for upper-case mode, lower for
        /// lower-case mode, and unSure when the mode is mixed or unselected.
        /// </summary>
        private static readonly string upper = ResManager.LoadKDString("添加字样前缀", "002425030019657",SubSystemType.NP);
        private static readonly string lower = ResManager.LoadKDString("添加货币符号前缀", "002425030019660",SubSystemType.NP);
        private static readonly string unSure = ResManager.LoadKDString("添加前缀", "002425030019663",SubSystemType.NP);
        private CheckBox chkSuffix;
        private Label label1;
        private CheckBox chkIgnoreDecimal;
        private NumericUpDown dupDecimal;
        private CheckBox chkSplit;
        private TextBox tbSplitCount;
        private Label lbSplitCount;
        private CheckBox chkGroupSep;
        private CheckBox chkIgnoreDZ;
        private CheckBox chkShowCYFirstZero;
        /// <summary>
        /// Delegates loading and saving of the show-first-zero checkbox to the element, so this
        /// panel keeps no copy of that value.
        /// </summary>
        private IsShowFirstZeroCurrencyProperty showFirstZeroProperty = new IsShowFirstZeroCurrencyProperty();

        /// <summary>
        /// Stays null until PrepareSupplyValue assigns it from the page model.
        /// </summary>
        IR1DataManager dm = null;

        public PanelCurrencyFormat()
        {
            InitializeComponent();
        }

        public override string GetTitle()
        {
            return ResManager.LoadKDString("金额", "002024030006736",SubSystemType.NP);
        }

        public override Kingdee.BOS.NotePrinting.Ctrl.Common.KDPanel GetPanel()
        {
            return this;
        }

        /// <summary>
        /// 同步用户自定义属性GUI显示界面
        /// </summary>
        /// <param name="eps"></param>　
        public override void PrepareCtrlValue(ElementPath[] eps)
        {
            // Items are rebuilt on every call, and the control texts are reset, before any
            // selection is made by item.
            InitControls();
            // eps must be non-empty, and every path must end in a CurrencyObject, or the casts
            // throw. The first element's values become the reference values.
            CurrencyObject ro = (CurrencyObject)eps[0].getLastPathComponent();
            CurrencyProperty rp = ro.getCurrencyProperty();
            int _upperLower = rp.getUpperLower();
            Language _language = rp.getLanguage();
            bool _isStartSymbol = rp.IsStartSymbol;
            bool _isEndSymbol = rp.IsEndSymbol;
            bool _IsIgnoreDZ = rp.IsIgnoreDZ;
            bool _isCodeBindDs = rp.isCodeBindDs();
            string _dataSource = rp.getCodeDataSource().GetDs();
            ReportOne.Common.Data.Field _bindField = rp.getCodeBindField().GetField();
            string _constantValue = rp.getCodeConstant();
            bool _isIgnoreDecimal = rp.IsIgnoreDecimal;
            bool _currencySplit = rp.IsCurrencySplit;
            bool _groupSep = rp.IsGroupSep;

            // Each flag becomes true once any later element differs from the first element in that
            // setting, and it is never cleared again.
            bool _isUpperLowerMixed = false;
            bool _isStartSymbolMixed = false;
            bool _isEndSymbolMixed = false;
            bool _isCodeBindDsMixed = false;
            bool _isDataSourceMixed = false;
            bool _isBindFieldMixed = false;
            bool _isConstantValueMixed = false;
            bool _isLanguageMixed = false;
            bool _isIgnoreDecimalMixed = false;
            bool _isCurrencySplitMixed = false;
            bool _isGroupSepMixed = false;

            // Starts at 1 because element 0 supplies the reference values. For example, with three
            // elements whose upperLower values are 0, 1, 0, _isUpperLowerMixed turns true at i =
            // 1, and the `!mixed &&` guard skips the comparison after that.
            for (int i = 1; i < eps.Length; i++)
            {
                ro = (CurrencyObject)eps[i].getLastPathComponent();
                rp = ro.getCurrencyProperty();
                if (!_isUpperLowerMixed && _upperLower != rp.getUpperLower())
                {
                    _isUpperLowerMixed = true;
                }
                // The cast to object makes this a reference comparison, so two distinct Language
                // instances count as different even if they describe the same language.
                if (!_isLanguageMixed && (object)_language != (object)rp.getLanguage())
                {
                    _isLanguageMixed = true;
                }
                if (!_isStartSymbolMixed && _isStartSymbol != rp.IsStartSymbol)
                {
                    _isStartSymbolMixed = true;
                }
                if (!_isEndSymbolMixed && _isEndSymbol != rp.IsEndSymbol)
                {
                    _isEndSymbolMixed = true;
                }
                if (!_isIgnoreDecimalMixed && _isIgnoreDecimal != rp.IsIgnoreDecimal)
                {
                    _isIgnoreDecimalMixed = true;
                }
                if (!_isCodeBindDsMixed && _isCodeBindDs != rp.isCodeBindDs())
                {
                    _isCodeBindDsMixed = true;
                }
                // Data-source names and constant codes are compared without regard to case, so
                // "cny" and "CNY" are not reported as mixed.
                if (!_isDataSourceMixed && string.Compare(_dataSource, rp.getCodeDataSource().GetDs(), StringComparison.OrdinalIgnoreCase) != 0)
                {
                    _isDataSourceMixed = true;
                }
                if (!_isBindFieldMixed && !Kingdee.BOS.NotePrinting.ReportOne.Common.Data.Field.Equals(_bindField, rp.getCodeBindField().GetField()))
                {
                    _isBindFieldMixed = true;
                }
                if (!_isConstantValueMixed && string.Compare(_constantValue, rp.getCodeConstant(), StringComparison.OrdinalIgnoreCase) != 0)
                {
                    _isConstantValueMixed = true;
                }
                if (!_isCurrencySplitMixed && _currencySplit != rp.IsCurrencySplit)
                {
                    _isCurrencySplitMixed = true;
                }
                if (!_isGroupSepMixed && _groupSep != rp.IsGroupSep)
                {
                    _isGroupSepMixed = true;
                }
            }

            //------------------------------------------------------------------------------------------
            if (_isUpperLowerMixed)
            {
                // A mixed mode shows no selection and the neutral prefix text. In this branch the
                // language combo is not touched.
                cmbUpperLower.SelectedIndex = -1;
                chkPrefix.Text = unSure;
            }
            else
            {
                // Only the value 1 means upper case, and any other stored value is shown as
                // lower-case mode (index 0).
                bool useUpper = (_upperLower == 1);
                cmbUpperLower.SelectedIndex = useUpper ? 1 : 0;
                chkPrefix.Text = useUpper ? upper : lower;
                if (_isLanguageMixed)
                    cmbLanguage.SelectedIndex = -1;
                else
                    cmbLanguage.SelectedItem = _language;
            }
            //------------------------------------------------------------------------------------------

            if (_isStartSymbolMixed)
            {
                // A mixed boolean is shown unchecked. Because updateElementValue writes checkbox
                // states unconditionally, saving then sets false on every element.
                chkPrefix.Checked = false;
            }
            else
            {
                chkPrefix.Checked = _isStartSymbol; ;
            }

            if (_isEndSymbolMixed)
            {
                chkSuffix.Checked = false;
            }
            else
            {
                chkSuffix.Checked = _isEndSymbol;
            }

            if (_isIgnoreDecimalMixed)
            {
                chkIgnoreDecimal.Checked = false;
            }
            else
            {
                chkIgnoreDecimal.Checked = _isIgnoreDecimal;
            }

            // rp now refers to the last element of eps (or the first, if there is only one), so
            // the decimal count shown comes from that element. NumericUpDown keeps its default
            // 0–100 range here, and Convert.ToInt32 needs a numeric string or null.
            dupDecimal.Value = Convert.ToInt32(rp.DecimalFormat);
            //------------------------------------------------------------------------------------------
            if (_isCodeBindDsMixed)
            {
                // With neither radio checked, syncCtrlEnabled at the end disables all three
                // currency combos.
                radDataBind.Checked = false;
                radConstant.Checked = false;

                cmbDataSource.SelectedIndex = -1;
                cmbBindField.SelectedIndex = -1;
                cmbCode.SelectedIndex = -1;
            }
            else
            {
                radDataBind.Checked = _isCodeBindDs;
                radConstant.Checked = !_isCodeBindDs;

                if (_isDataSourceMixed)
                {
                    cmbDataSource.SelectedIndex = -1;
                    cmbBindField.SelectedIndex = -1;
                }
                else
                {
                    // This selects the item only if it matches one that PrepareSupplyValue added.
                    // The explicit prepareFieldSupplyValue call that follows rebuilds the field
                    // list even when the selected index did not change and the change handler did
                    // not fire.
                    cmbDataSource.SelectedItem = dm.GetDataExtend(_dataSource);
                    //处理绑定字段下拉列表赋值
                    prepareFieldSupplyValue(_dataSource);

                    if (_isBindFieldMixed)
                    {
                        cmbBindField.SelectedIndex = -1;
                    }
                    else
                    {
                        //数据绑定为列表时，才去给字段combox赋值
                        object o = dm.GetObject(_dataSource);
                        // The field selection is restored only when the data-source object is a
                        // Field list. Otherwise the list stays as prepareFieldSupplyValue left it.
                        if (o is List<ReportOne.Common.Data.Field> fields)
                        {
                            ReportOne.Common.Data.Field bindField = rp.getCodeBindField().GetField();
                            if (bindField != null)
                            {
                                // Only the part of the bound field's name before the first dot is
                                // matched. For example, "a.b" is looked up as "a" among all fields
                                // of the source, not only among those in the combo. FirstOrDefault
                                // yields null when nothing matches.
                                string key = bindField.Name.Split('.')[0];
                                ReportOne.Common.Data.Field item = fields.FirstOrDefault(p => p.Name.Equals(key));

                                cmbBindField.SelectedItem = item;
                            }
                            else
                            {
                                cmbBindField.SelectedIndex = -1;
                            }
                        }
                    }
                }

            }

                // The constant, split, IgnoreDZ and group-separator controls are refreshed
                // whether or not the binding mode agrees.
                if (_isConstantValueMixed)
                {
                    cmbCode.SelectedIndex = -1;
                }
                else
                {
                    cmbCode.SelectedItem = _constantValue;
                }

                if (_isCurrencySplitMixed)
                {
                    chkSplit.Checked = false;
                }
                else
                {
                    chkSplit.Checked = _currencySplit;
                }

                // The split count has no mixed check and comes from the last element. The count
                // box and the first-zero checkbox are usable only while splitting is checked.
                tbSplitCount.Text = rp.CurrencySplitCount.ToString();
                tbSplitCount.Enabled = chkSplit.Checked;
                chkShowCYFirstZero.Enabled = chkSplit.Checked;
                // IgnoreDZ has no mixed check, so the first element's value is shown for the whole
                // selection.
                chkIgnoreDZ.Checked = _IsIgnoreDZ;
                if (_isGroupSepMixed)
                {
                    chkGroupSep.Checked = false;
                }
                else
                {
                    chkGroupSep.Checked = _groupSep;
                }
                // ro is the last element here, so the first-zero state is loaded from that
                // element.
                showFirstZeroProperty.InitCtrlValue(ro, chkShowCYFirstZero);
            //------------------------------------------------------------------------------------------
            syncCtrlEnabled();
        }

        /// <summary>
        /// 把面板上的值传入控件
        /// </summary>
        protected override void updateElementValue(ElementPath elePath)
        {
            // A combo left at index -1 (because values were mixed or nothing was chosen) keeps the
            // element's stored value. Checkboxes, the decimal count and the split flag are always
            // overwritten.
            CurrencyObject ro = (CurrencyObject)elePath.getLastPathComponent();
            CurrencyProperty rp = ro.getCurrencyProperty();

            if (cmbUpperLower.SelectedIndex >= 0)
            {
                // This is a reference comparison that relies on the combo holding the exact
                // instances from itemsUpperLower. Any other selected item is saved as upper-case
                // mode.
                if (cmbUpperLower.SelectedItem == (object)itemsUpperLower[0])
                {
                    rp.setUpperLower(0);
                }
                else
                {
                    rp.setUpperLower(1);
                    // The language is saved only in upper-case mode and only when a language is
                    // selected.
                    if (cmbLanguage.SelectedIndex >= 0)
                        rp.setLanguage((Language)cmbLanguage.SelectedItem);
                }
            }

            rp.IsStartSymbol = chkPrefix.Checked;
            rp.IsEndSymbol = chkSuffix.Checked;
            rp.IsIgnoreDZ = chkIgnoreDZ.Checked;
            rp.IsIgnoreDecimal = chkIgnoreDecimal.Checked;
            // NumericUpDown.Value is a decimal and is stored as text; for example, 2 is stored as
            // "2".
            rp.DecimalFormat = dupDecimal.Value.ToString();

            //------------------------------------------------
            if (radConstant.Checked)
            {
                if (cmbCode.SelectedIndex >= 0)
                {
                    rp.setCodeConstant((string)cmbCode.SelectedItem);
                    rp.getCodeDataSource().SetDs(null);
                    rp.getCodeBindField().SetField(null);
                }
            }
            // The constant is cleared only when a data source is chosen. If no field is selected,
            // the element keeps its previously bound field.
            if (radDataBind.Checked)
            {
                if (cmbDataSource.SelectedIndex >= 0)
                {
                    DataExtend de = (DataExtend)cmbDataSource.SelectedItem;
                    rp.getCodeDataSource().SetDs(de.Name);
                    rp.setCodeConstant(null);
                }

                if (cmbBindField.SelectedIndex >= 0)
                {
                    rp.getCodeBindField().SetField(cmbBindField.SelectedItem as ReportOne.Common.Data.Field);
                }
            }

            rp.IsCurrencySplit = chkSplit.Checked;
            if (chkSplit.Checked)
            {
                int splitCount = 0;
                // Text that fails to parse, such as "abc" or an empty box, saves a split count of
                // 0. The count is written only while splitting is checked.
                int.TryParse(tbSplitCount.Text, out splitCount);
                rp.CurrencySplitCount = splitCount;
            }

            rp.IsGroupSep = chkGroupSep.Checked;
            // The first-zero checkbox is saved through the helper, which also reads its state from
            // the element.
            showFirstZeroProperty.SaveCtrlValue(ro, chkShowCYFirstZero);
        }

        public override void PrepareSupplyValue(PageContainer core, ElementPath[] eps)
        {
            // dm is shared with PrepareCtrlValue and prepareFieldSupplyValue, and both dereference
            // it afterwards.
            dm = core.GetModel().DataManager;
            AbstractTextObject ro = (AbstractTextObject)eps[0].getLastPathComponent();
            IBindDataSource dataSourceStr = ro.GetDataSource();
            cmbDataSource.Items.Clear();
            //去掉合计页和其它的数据源
            var otherdss = dm.GetAllDataExtends(new string[] { "param.context" });
            // Only data extends whose object in dm is non-null are listed. These are the items
            // that PrepareCtrlValue later tries to select.
            foreach (var ds in otherdss)
            {
                var da = dm.GetObject(ds.Name);
                if (da != null)
                {
                    cmbDataSource.Items.Add(ds);
                }
            }
            // The selection is cleared so that PrepareCtrlValue decides which source is shown.
            cmbDataSource.SelectedIndex = -1;
        }

        private void InitControls()
        {
            cmbUpperLower.Items.Clear();
            cmbUpperLower.Items.AddRange(itemsUpperLower);

            cmbLanguage.Items.Clear();
            cmbLanguage.Items.AddRange(Language.SUPPORT_LANGUAGES);

            cmbCode.Items.Clear();
            // The constant currency choices are fixed to these three codes, and setCodeConstant
            // receives one of them.
            string[] currencyCodes = new string[] { "CNY", "HKD", "USD" };
            cmbCode.Items.AddRange(currencyCodes);
            InitControlText();
        }

        /**
          * 准备辅助值
          */
        private void prepareFieldSupplyValue(string dsName)
        {
            // The previous choice is remembered so it can be restored if it is still offered after
            // the list is rebuilt.
            ReportOne.Common.Data.Field oldBindValue = cmbBindField.SelectedItem as ReportOne.Common.Data.Field;

            object obj = dm.GetObject(dsName);
            cmbBindField.Items.Clear();
            // Only a data-source object that is a Field list supplies choices. Any other object,
            // or null, leaves the combo empty.
            if (obj != null && obj is List<ReportOne.Common.Data.Field>)
            {
                List<ReportOne.Common.Data.Field> fields = obj as List<ReportOne.Common.Data.Field>;
                if (fields != null && fields.Count != 0)
                {
                    foreach (ReportOne.Common.Data.Field field in fields)
                    {
                       
                        if (field.FieldObject == null)
                            continue;
                        BaseDataField baseField = field.FieldObject as BaseDataField;
                        //基础字段
                        if (baseField != null && baseField.LookUpObject != null && baseField.LookUpObject.FormId == "BD_Currency")
                        {
                            cmbBindField.Items.Add(field);
                        }
                    }
                }
            }

            // Contains uses item equality, so the old selection is kept only if an equal field is
            // in the rebuilt list. Otherwise the selection is cleared.
            if (oldBindValue != null && cmbBindField.Items.Contains(oldBindValue))
            {
                cmbBindField.SelectedItem = oldBindValue;
            }
            else
                cmbBindField.SelectedIndex = -1;
        }

        /// <summary>
        ///  通过选中情况控制控件可用情况
        /// </summary>
        private void syncCtrlEnabled()
        {
            // The constant combo and the binding combos are enabled only for their own radio
            // button, so both groups are disabled when neither radio is checked.
            cmbCode.Enabled = radConstant.Checked;
            cmbDataSource.Enabled = radDataBind.Checked;
            cmbBindField.Enabled = radDataBind.Checked;
        }

        private void cmbUpperLower_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Index 0 hides the upper-case-only controls (suffix, language, IgnoreDZ). Index 1
            // shows them. Index -1 hides them like lower-case mode but uses the neutral prefix
            // text.
            int index = cmbUpperLower.SelectedIndex;

            if (index == 0)
            {
                chkPrefix.Text = lower;
                chkSuffix.Visible = false;
                lblLanguage.Visible = false;
                cmbLanguage.Visible = false;
                chkIgnoreDZ.Visible = false;
            }
            else if (index == 1)
            {
                chkPrefix.Text = upper;
                chkSuffix.Visible = true;
                lblLanguage.Visible = true;
                cmbLanguage.Visible = true;
                chkIgnoreDZ.Visible = true;
            }
            else
            {
                chkPrefix.Text = unSure;
                chkSuffix.Visible = false;
                lblLanguage.Visible = false;
                cmbLanguage.Visible = false;
                chkIgnoreDZ.Visible = false;
            }
        }

        private void cmbLanguage_SelectedIndexChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// The two radios share the group box, so switching raises both handlers. Each handler sets
        /// all three combos, so the final state is the same whichever runs last.
        /// </summary>
        private void radDataBind_CheckedChanged(object sender, EventArgs e)
        {
            cmbDataSource.Enabled = radDataBind.Checked;
            cmbBindField.Enabled = radDataBind.Checked;
            cmbCode.Enabled = !radDataBind.Checked;
        }

        private void radConstant_CheckedChanged(object sender, EventArgs e)
        {
            cmbCode.Enabled = radConstant.Checked;
            cmbDataSource.Enabled = !radConstant.Checked;
            cmbBindField.Enabled = !radConstant.Checked;
        }

        /// <summary>
        /// A cleared selection (index -1) leaves the current field list unchanged.
        /// </summary>
        private void cmbDataSource_SelectedIndexChanged(object sender, EventArgs e)
        {
            DataExtend dsName = cmbDataSource.SelectedItem as DataExtend;

            if (dsName != null)
            {
                prepareFieldSupplyValue(dsName.Name);
            }
        }

        private void cmbBindField_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// This handler is also attached to chkShowCYFirstZero. There it only re-applies the
        /// enabled state derived from chkSplit.
        /// </summary>
        private void chkSplit_CheckedChanged(object sender, EventArgs e)
        {
            tbSplitCount.Enabled = chkSplit.Checked;
            chkShowCYFirstZero.Enabled = chkSplit.Checked;
        }

        #region InitializerComponent

        /// <summary>
        /// The localized texts are reapplied on every PrepareCtrlValue. The generic chkPrefix text
        /// set here is then replaced by the mode-specific text.
        /// </summary>
        private void InitControlText()
        {
            lblUpperLower.Text = ResManager.LoadKDString("类型", "002024030006436",SubSystemType.NP);
            chkPrefix.Text = ResManager.LoadKDString("添加货币符号(小写)/字样(大写)前缀", "002425030019681",SubSystemType.NP);
            groupBoxCurrency.Text = ResManager.LoadKDString("币别", "002425030019684",SubSystemType.NP);
            lblBindField.Text = ResManager.LoadKDString("字段", "002024030006856",SubSystemType.NP);
            lblDataSource.Text = ResManager.LoadKDString("数据源", "002024030006886",SubSystemType.NP);
            lblCode.Text = ResManager.LoadKDString("币别代码", "002425030019687",SubSystemType.NP);
            radDataBind.Text = ResManager.LoadKDString("绑定", "002024030007009",SubSystemType.NP);
            radConstant.Text = ResManager.LoadKDString("常量", "002425030019690",SubSystemType.NP);
            lblLanguage.Text = ResManager.LoadKDString("语言", "002425030019693",SubSystemType.NP);
            chkSuffix.Text = ResManager.LoadKDString("添加字样后缀", "002425030027250",SubSystemType.NP);
            label1.Text = ResManager.LoadKDString("小数位数", "002024030006433",SubSystemType.NP);
            chkIgnoreDecimal.Text = ResManager.LoadKDString("打印时忽略精度设置", "002024030014380",SubSystemType.NP);
            chkSplit.Text = ResManager.LoadKDString("拆分金额", "002425000005260",SubSystemType.NP);
            lbSplitCount.Text = ResManager.LoadKDString("拆分位数", "002425000005261",SubSystemType.NP);
            chkGroupSep.Text = ResManager.LoadKDString("千位分隔符（，）", "002024030006430",SubSystemType.NP);
            chkIgnoreDZ.Text = ResManager.LoadKDString("人民币大写角分结尾不显示'整'字", "002425030031865",SubSystemType.NP);
            chkShowCYFirstZero.Text = ResManager.LoadKDString("显示首0", "002425030031876",SubSystemType.NP);
        }

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Releases the designer component container when disposing, then defers to the base panel.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the fixed layout and wires the events. chkIgnoreDecimal starts checked, the
        /// language controls start hidden, and dupDecimal keeps the NumericUpDown default range of
        /// 0–100.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblUpperLower = new System.Windows.Forms.Label();
            this.cmbUpperLower = new System.Windows.Forms.ComboBox();
            this.chkPrefix = new System.Windows.Forms.CheckBox();
            this.groupBoxCurrency = new System.Windows.Forms.GroupBox();
            this.cmbBindField = new System.Windows.Forms.ComboBox();
            this.cmbDataSource = new System.Windows.Forms.ComboBox();
            this.lblBindField = new System.Windows.Forms.Label();
            this.lblDataSource = new System.Windows.Forms.Label();
            this.lblCode = new System.Windows.Forms.Label();
            this.cmbCode = new System.Windows.Forms.ComboBox();
            this.radDataBind = new System.Windows.Forms.RadioButton();
            this.radConstant = new System.Windows.Forms.RadioButton();
            this.cmbLanguage = new System.Windows.Forms.ComboBox();
            this.lblLanguage = new System.Windows.Forms.Label();
            this.chkSuffix = new System.Windows.Forms.CheckBox();
            this.label1 = new System.Windows.Forms.Label();
            this.chkIgnoreDecimal = new System.Windows.Forms.CheckBox();
            this.dupDecimal = new System.Windows.Forms.NumericUpDown();
            this.chkSplit = new System.Windows.Forms.CheckBox();
            this.tbSplitCount = new System.Windows.Forms.TextBox();
            this.lbSplitCount = new System.Windows.Forms.Label();
            this.chkGroupSep = new System.Windows.Forms.CheckBox();
            this.chkIgnoreDZ = new System.Windows.Forms.CheckBox();
            this.chkShowCYFirstZero = new System.Windows.Forms.CheckBox();
            this.groupBoxCurrency.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dupDecimal)).BeginInit();
            this.SuspendLayout();
            // 
            // lblUpperLower
            // 
            this.lblUpperLower.AutoSize = true;
            this.lblUpperLower.Location = new System.Drawing.Point(15, 45);
            this.lblUpperLower.Name = "lblUpperLower";
            this.lblUpperLower.Size = new System.Drawing.Size(31, 14);
            this.lblUpperLower.TabIndex = 0;
            this.lblUpperLower.Text = ResManager.LoadKDString("类型", "002024030006436",SubSystemType.NP);
            this.lblUpperLower.Text = "类型";
            // 
            // cmbUpperLower
            // 
            this.cmbUpperLower.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbUpperLower.FormattingEnabled = true;
            this.cmbUpperLower.Location = new System.Drawing.Point(69, 41);
            this.cmbUpperLower.Name = "cmbUpperLower";
            this.cmbUpperLower.Size = new System.Drawing.Size(194, 22);
            this.cmbUpperLower.TabIndex = 1;
            this.cmbUpperLower.SelectedIndexChanged += new System.EventHandler(this.cmbUpperLower_SelectedIndexChanged);
            // 
            // chkPrefix
            // 
            this.chkPrefix.AutoSize = true;
            this.chkPrefix.Location = new System.Drawing.Point(17, 124);
            this.chkPrefix.Name = "chkPrefix";
            this.chkPrefix.Size = new System.Drawing.Size(219, 18);
            this.chkPrefix.TabIndex = 2;
            this.chkPrefix.Text = ResManager.LoadKDString("添加货币符号(小写)/字样(大写)前缀", "002425030019681",SubSystemType.NP);
            this.chkPrefix.UseVisualStyleBackColor = true;
            // 
            // groupBoxCurrency
            // 
            this.groupBoxCurrency.Controls.Add(this.cmbBindField);
            this.groupBoxCurrency.Controls.Add(this.cmbDataSource);
            this.groupBoxCurrency.Controls.Add(this.lblBindField);
            this.groupBoxCurrency.Controls.Add(this.lblDataSource);
            this.groupBoxCurrency.Controls.Add(this.lblCode);
            this.groupBoxCurrency.Controls.Add(this.cmbCode);
            this.groupBoxCurrency.Controls.Add(this.radDataBind);
            this.groupBoxCurrency.Controls.Add(this.radConstant);
            this.groupBoxCurrency.Location = new System.Drawing.Point(17, 173);
            this.groupBoxCurrency.Name = "groupBoxCurrency";
            this.groupBoxCurrency.Size = new System.Drawing.Size(533, 192);
            this.groupBoxCurrency.TabIndex = 3;
            this.groupBoxCurrency.TabStop = false;
            this.groupBoxCurrency.Text = ResManager.LoadKDString("币别", "002425030019684",SubSystemType.NP);
            // 
            // cmbBindField
            // 
            this.cmbBindField.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbBindField.FormattingEnabled = true;
            this.cmbBindField.Location = new System.Drawing.Point(157, 155);
            this.cmbBindField.Name = "cmbBindField";
            this.cmbBindField.Size = new System.Drawing.Size(234, 22);
            this.cmbBindField.TabIndex = 7;
            this.cmbBindField.SelectedIndexChanged += new System.EventHandler(this.cmbBindField_SelectedIndexChanged);
            // 
            // cmbDataSource
            // 
            this.cmbDataSource.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbDataSource.FormattingEnabled = true;
            this.cmbDataSource.Location = new System.Drawing.Point(157, 118);
            this.cmbDataSource.Name = "cmbDataSource";
            this.cmbDataSource.Size = new System.Drawing.Size(234, 22);
            this.cmbDataSource.TabIndex = 6;
            this.cmbDataSource.SelectedIndexChanged += new System.EventHandler(this.cmbDataSource_SelectedIndexChanged);
            // 
            // lblBindField
            // 
            this.lblBindField.AutoSize = true;
            this.lblBindField.Location = new System.Drawing.Point(56, 159);
            this.lblBindField.Name = "lblBindField";
            this.lblBindField.Size = new System.Drawing.Size(31, 14);
            this.lblBindField.TabIndex = 5;
            this.lblBindField.Text = ResManager.LoadKDString("字段", "002024030006856",SubSystemType.NP);
            // 
            // lblDataSource
            // 
            this.lblDataSource.AutoSize = true;
            this.lblDataSource.Location = new System.Drawing.Point(56, 121);
            this.lblDataSource.Name = "lblDataSource";
            this.lblDataSource.Size = new System.Drawing.Size(43, 14);
            this.lblDataSource.TabIndex = 4;
            this.lblDataSource.Text = ResManager.LoadKDString("数据源", "002024030006886",SubSystemType.NP);
            // 
            // lblCode
            // 
            this.lblCode.AutoSize = true;
            this.lblCode.Location = new System.Drawing.Point(54, 57);
            this.lblCode.Name = "lblCode";
            this.lblCode.Size = new System.Drawing.Size(55, 14);
            this.lblCode.TabIndex = 3;
            this.lblCode.Text = ResManager.LoadKDString("币别代码", "002425030019687",SubSystemType.NP);
            // 
            // cmbCode
            // 
            this.cmbCode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbCode.FormattingEnabled = true;
            this.cmbCode.Location = new System.Drawing.Point(157, 54);
            this.cmbCode.Name = "cmbCode";
            this.cmbCode.Size = new System.Drawing.Size(234, 22);
            this.cmbCode.TabIndex = 2;
            // 
            // radDataBind
            // 
            this.radDataBind.AutoSize = true;
            this.radDataBind.Location = new System.Drawing.Point(35, 89);
            this.radDataBind.Name = "radDataBind";
            this.radDataBind.Size = new System.Drawing.Size(49, 18);
            this.radDataBind.TabIndex = 1;
            this.radDataBind.TabStop = true;
            this.radDataBind.Text = ResManager.LoadKDString("绑定", "002024030007009",SubSystemType.NP);
            this.radDataBind.UseVisualStyleBackColor = true;
            this.radDataBind.CheckedChanged += new System.EventHandler(this.radDataBind_CheckedChanged);
            // 
            // radConstant
            // 
            this.radConstant.AutoSize = true;
            this.radConstant.Location = new System.Drawing.Point(35, 27);
            this.radConstant.Name = "radConstant";
            this.radConstant.Size = new System.Drawing.Size(49, 18);
            this.radConstant.TabIndex = 0;
            this.radConstant.TabStop = true;
            this.radConstant.Text = ResManager.LoadKDString("常量", "002425030019690",SubSystemType.NP);
            this.radConstant.UseVisualStyleBackColor = true;
            this.radConstant.CheckedChanged += new System.EventHandler(this.radConstant_CheckedChanged);
            // 
            // cmbLanguage
            // 
            this.cmbLanguage.FormattingEnabled = true;
            this.cmbLanguage.Location = new System.Drawing.Point(344, 41);
            this.cmbLanguage.Name = "cmbLanguage";
            this.cmbLanguage.Size = new System.Drawing.Size(199, 22);
            this.cmbLanguage.TabIndex = 4;
            this.cmbLanguage.Visible = false;
            this.cmbLanguage.SelectedIndexChanged += new System.EventHandler(this.cmbLanguage_SelectedIndexChanged);
            // 
            // lblLanguage
            // 
            this.lblLanguage.AutoSize = true;
            this.lblLanguage.Location = new System.Drawing.Point(280, 45);
            this.lblLanguage.Name = "lblLanguage";
            this.lblLanguage.Size = new System.Drawing.Size(31, 14);
            this.lblLanguage.TabIndex = 5;
            this.lblLanguage.Text = ResManager.LoadKDString("语言", "002425030019693",SubSystemType.NP);
            this.lblLanguage.Visible = false;
            // 
            // chkSuffix
            // 
            this.chkSuffix.AutoSize = true;
            this.chkSuffix.Location = new System.Drawing.Point(17, 147);
            this.chkSuffix.Name = "chkSuffix";
            this.chkSuffix.Size = new System.Drawing.Size(98, 18);
            this.chkSuffix.TabIndex = 6;
            this.chkSuffix.Text = ResManager.LoadKDString("添加字样后缀", "002425030027250",SubSystemType.NP);
            this.chkSuffix.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(15, 75);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(55, 14);
            this.label1.TabIndex = 8;
            this.label1.Text = ResManager.LoadKDString("小数位数", "002024030006433",SubSystemType.NP);
            // 
            // chkIgnoreDecimal
            // 
            this.chkIgnoreDecimal.AutoSize = true;
            this.chkIgnoreDecimal.Checked = true;
            this.chkIgnoreDecimal.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkIgnoreDecimal.Location = new System.Drawing.Point(17, 100);
            this.chkIgnoreDecimal.Name = "chkIgnoreDecimal";
            this.chkIgnoreDecimal.Size = new System.Drawing.Size(134, 18);
            this.chkIgnoreDecimal.TabIndex = 9;
            this.chkIgnoreDecimal.Text = ResManager.LoadKDString("打印时忽略精度设置", "002024030014380",SubSystemType.NP);
            this.chkIgnoreDecimal.UseVisualStyleBackColor = true;
            // 
            // dupDecimal
            // 
            this.dupDecimal.Location = new System.Drawing.Point(174, 73);
            this.dupDecimal.Name = "dupDecimal";
            this.dupDecimal.Size = new System.Drawing.Size(52, 22);
            this.dupDecimal.TabIndex = 10;
            // 
            // chkSplit
            // 
            this.chkSplit.AutoSize = true;
            this.chkSplit.Location = new System.Drawing.Point(17, 13);
            this.chkSplit.Name = "chkSplit";
            this.chkSplit.Size = new System.Drawing.Size(74, 18);
            this.chkSplit.TabIndex = 11;
            this.chkSplit.Text = ResManager.LoadKDString("拆分金额", "002425000005260",SubSystemType.NP);
            this.chkSplit.UseVisualStyleBackColor = true;
            this.chkSplit.CheckedChanged += new System.EventHandler(this.chkSplit_CheckedChanged);
            // 
            // tbSplitCount
            // 
            this.tbSplitCount.Location = new System.Drawing.Point(283, 11);
            this.tbSplitCount.Name = "tbSplitCount";
            this.tbSplitCount.Size = new System.Drawing.Size(89, 22);
            this.tbSplitCount.TabIndex = 12;
            // 
            // lbSplitCount
            // 
            this.lbSplitCount.AutoSize = true;
            this.lbSplitCount.Location = new System.Drawing.Point(171, 14);
            this.lbSplitCount.Name = "lbSplitCount";
            this.lbSplitCount.Size = new System.Drawing.Size(55, 14);
            this.lbSplitCount.TabIndex = 13;
            this.lbSplitCount.Text = ResManager.LoadKDString("拆分位数", "002425000005261",SubSystemType.NP);
            // 
            // chkGroupSep
            // 
            this.chkGroupSep.AutoSize = true;
            this.chkGroupSep.Location = new System.Drawing.Point(283, 100);
            this.chkGroupSep.Name = "chkGroupSep";
            this.chkGroupSep.Size = new System.Drawing.Size(122, 18);
            this.chkGroupSep.TabIndex = 14;
            this.chkGroupSep.Text = ResManager.LoadKDString("千位分隔符（，）", "002024030006430",SubSystemType.NP);
            this.chkGroupSep.UseVisualStyleBackColor = true;
            // 
            // chkIgnoreDZ
            // 
            this.chkIgnoreDZ.AutoSize = true;
            this.chkIgnoreDZ.Location = new System.Drawing.Point(283, 124);
            this.chkIgnoreDZ.Name = "chkIgnoreDZ";
            this.chkIgnoreDZ.Size = new System.Drawing.Size(204, 18);
            this.chkIgnoreDZ.TabIndex = 2;
            this.chkIgnoreDZ.Text = ResManager.LoadKDString("人民币大写角分结尾不显示'整'字", "002425030031865",SubSystemType.NP);
            this.chkIgnoreDZ.UseVisualStyleBackColor = true;
            // 
            // chkShowCYFirstZero
            // 
            this.chkShowCYFirstZero.AutoSize = true;
            this.chkShowCYFirstZero.Location = new System.Drawing.Point(464, 13);
            this.chkShowCYFirstZero.Name = "chkShowCYFirstZero";
            this.chkShowCYFirstZero.Size = new System.Drawing.Size(69, 18);
            this.chkShowCYFirstZero.TabIndex = 11;
            this.chkShowCYFirstZero.Text = ResManager.LoadKDString("显示首0", "002425030031876",SubSystemType.NP);
            this.chkShowCYFirstZero.UseVisualStyleBackColor = true;
            this.chkShowCYFirstZero.CheckedChanged += new System.EventHandler(this.chkSplit_CheckedChanged);
            // 
            // PanelCurrencyFormat
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.Controls.Add(this.chkGroupSep);
            this.Controls.Add(this.lbSplitCount);
            this.Controls.Add(this.tbSplitCount);
            this.Controls.Add(this.chkShowCYFirstZero);
            this.Controls.Add(this.chkSplit);
            this.Controls.Add(this.dupDecimal);
            this.Controls.Add(this.chkIgnoreDecimal);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.chkSuffix);
            this.Controls.Add(this.lblLanguage);
            this.Controls.Add(this.cmbLanguage);
            this.Controls.Add(this.groupBoxCurrency);
            this.Controls.Add(this.chkIgnoreDZ);
            this.Controls.Add(this.chkPrefix);
            this.Controls.Add(this.cmbUpperLower);
            this.Controls.Add(this.lblUpperLower);
            this.Name = "PanelCurrencyFormat";
            this.groupBoxCurrency.ResumeLayout(false);
            this.groupBoxCurrency.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dupDecimal)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
