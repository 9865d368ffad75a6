/*
 * Drives the number, alignment and font tabs of a cell-format dialog against the workbook's
 * current selection. The Init methods read the selection through currWorkBook, fill the lists, and
 * set each control to the selection's shared value, or to -1, empty or Indeterminate when the
 * selected cells differ. Event handlers keep each text box, its list and the preview label in
 * step, rebuild the preview Font, and raise IsAlignTabChanged or IsFontTabChanged. The number
 * handlers render strExampleValue into lblExample, and GetCellTypeAndNumDigtis turns the active
 * cell type into a type-list index while filling strNumberDigits and, for two types,
 * blnNegativeRed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Kingdee.BOS.MeldaRo.Util;
using Kingdee.BOS.MeldaRo.Enums;
using Kingdee.BOS.WinForm.GARTEDOR20Lib;
using Kingdee.BOS.WinForm.Ctrl;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.WinForm.SoldeRelCtl
{
    public partial class frmCellFormate : KDDynamicForm
    {
        //处理特殊格式
        private void lstSpecial_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Non-numeric examples skip every special format and are shown unchanged in the else
            // branch.
            if (Tools.IsNumeric(strExampleValue))//示例为数字样式时，特殊格式类型变化引起形状样式改变
            {
                NumberConvert numberConvert = new NumberConvert();
                string strText = "";
                // An index outside 0 to 2 matches no case and leaves strText empty, so the label
                // is cleared.
                switch (lstSpecial.SelectedIndex)
                {
                    case 0://邮政编码
                        if (strExampleValue.Length < 6)//前边用零补至6位
                        {
                            // "0".PadRight(n, '0') yields n zeros when n is at least 1, which it
                            // is here because the length is below 6; for example "123" gives n = 3
                            // and the result "000123". Values of six or more characters are left
                            // as they are.
                            strText = "0".PadRight(6 - strExampleValue.Length, '0') + strExampleValue;
                        }
                        else
                        {
                            strText = strExampleValue;
                        }
                        break;
                    case 1://中文小写数字
                        if (strExampleValue.Contains("-"))//如果是负数，去掉负号再转
                        {
                            // Every '-' is removed, so the Chinese text shows only the magnitude
                            // and loses the sign.
                            strText = strExampleValue.Replace("-", "");
                        }
                        else
                        {
                            strText = strExampleValue;
                        }
                        // The unsigned value goes through TryRoundValue before conversion; the two
                        // Chinese cases differ only in the boolean passed to ConvertToChnText.
                        strText = TryRoundValue(strText);
                        strText = numberConvert.ConvertToChnText(strText, false);
                        break;
                    case 2://中文大写数字
                        if (strExampleValue.Contains("-"))//如果是负数，去掉负号再转
                        {
                            strText = strExampleValue.Replace("-", "");
                        }
                        else
                        {
                            strText = strExampleValue;
                        }
                        strText = TryRoundValue(strText);
                        strText = numberConvert.ConvertToChnText(strText, true);
                        break;
                }
                this.lblExample.Text = strText;
            }
            else
            {
                this.lblExample.Text = strExampleValue;
            }
        }
        //处理其他新增格
        private void lstCustomer_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (Tools.IsNumeric(strExampleValue))//示例为数字样式时，新增格式类型变化引起形状样式改变
            {
                // The pattern is reset on each call so that a case which sets none leaves it
                // empty, and String.Format then returns an empty label.
                strExampleFormater = "";
                double dblValue;
                string strText = "";
                // blnParseOK is kept on the form, and it can still be false after Tools.IsNumeric
                // passed, in which case the raw example is shown.
                blnParseOK = double.TryParse(strExampleValue, out dblValue);
                this.txtCustomerType.EditValue = lstCustomer.SelectedItem.ToString();
                int lstSelectedIndex = this.lstCustomer.SelectedIndex;
                switch (lstSelectedIndex)
                {
                    case 0:
                        strExampleFormater = "{0:0}";
                        break;
                    case 1:
                    case 2:
                    case 3:
                    case 4:
                    case 5:
                        strExampleFormater = "{0:0.00}";
                        break;
                    case 6:
                    case 7:
                    case 8:
                    case 9:
                        // The currency cases format with the zh-CHS culture, so the symbol and
                        // grouping do not depend on the machine's current culture, and they return
                        // early without using strExampleFormater.
                        System.Globalization.CultureInfo culture = new System.Globalization.CultureInfo("zh-CHS");
                        strText = dblValue.ToString("C2", culture);
                        // Because | binds tighter than &&, this reads as dblValue < 0 && (index 6
                        // or 8); for example -1234.5 at index 6 loses its minus sign and is
                        // wrapped in parentheses.
                        if (dblValue < 0 && lstSelectedIndex == 6 | lstSelectedIndex == 8)
                        {
                            strText = "(" + strText.Replace("-", "") + ")";
                        }
                        this.lblExample.Text = strText;
                        return;
                    case 10:
                        strExampleFormater = "{0:E2}";
                        break;
                    case 11:
                    case 12:
                        strExampleFormater = "{0:0.00%}";
                        break;
                    case 13:
                        // Unlike case 11 and 12, P2 is formatted with the current culture and also
                        // returns early.
                        this.lblExample.Text = dblValue.ToString("P2");
                        return;
                }
                if (blnParseOK)//处理可能出现的负号
                {
                    // Worked values for -1234.5: index 0 gives "-1235", index 1 gives "-1234.50",
                    // index 10 gives "-1.23E+003", and index 11 gives "-123450.00%", since the %
                    // format multiplies by 100.
                    strText = String.Format(strExampleFormater, dblValue);
                    // Only indexes 2 and 4 can reach this check with a format set, because 6 and 8
                    // already returned; they show negatives in parentheses, so -1234.5 at index 2
                    // becomes "(1234.50)".
                    if (dblValue < 0 && (lstSelectedIndex == 2 | lstSelectedIndex == 4 | lstSelectedIndex == 6 | lstSelectedIndex == 8))
                    {
                        strText = "(" + strText.Replace("-", "") + ")";
                    }
                    this.lblExample.Text = strText;
                }
                else
                {
                    this.lblExample.Text = strExampleValue;
                }
            }
            else
            {
                this.lblExample.Text = strExampleValue;
            }
        }
        /// <summary>
        /// 获取单元格类型及小数位数
        /// </summary>
        /// <returns></returns>
        private int GetCellTypeAndNumDigtis()
        {
            // A mixed selection, or a type name not listed below, returns 0 and leaves
            // strNumberDigits and blnNegativeRed unchanged.
            int lstSelectedIndex = 0;//默认为常规样式时为0
            if (currWorkBook.Selection.IsSameCellType())
            {
                string ctrName = currWorkBook.ActiveCellTypeName;
                // Each returned index lines up with the cases of InitSelectCellPanel: 0 general, 1
                // number, 2 date, 3 time, 4 currency, 5 accounting, 6 percent, 7 scientific, 8
                // text and 9 special. Both MaskCellType and KDChnCellType map to 9.
                switch (ctrName)
                {
                    case "CurrencyCellType":
                        lstSelectedIndex = 4;
                        // Only the currency and number cases also read NegativeRed. Types without
                        // a decimal setting default the digits to "2".
                        strNumberDigits = (currWorkBook.ActiveCell.Format as KDCurrencyFormat).DecimalPlaces.ToString();
                        blnNegativeRed = (currWorkBook.ActiveCell.Format as KDCurrencyFormat).NegativeRed;
                        break;
                    case "KDAccountCellType":
                        lstSelectedIndex = 5;
                        strNumberDigits = (currWorkBook.ActiveCell.Format as KDAccountFormat).DecimalPlaces.ToString();
                        break;
                    case "DateTimeCellType":
                        // Date and time share one cell type, so the shown text decides. It counts
                        // as time when it holds both the localized hour and minute words, or when
                        // it holds ':' without '-'; "12:30" gives 3, while text with both ':' and
                        // '-' gives 2.
                        if ((currWorkBook.ActiveCell.Text.Contains(ResManager.LoadKDString("时", "002417030022554", SubSystemType.STSTATUS)) && currWorkBook.ActiveCell.Text.Contains(ResManager.LoadKDString("分", "002417030022533", SubSystemType.STSTATUS))) | (currWorkBook.ActiveCell.Text.Contains(":") && !currWorkBook.ActiveCell.Text.Contains("-")))
                        {
                            lstSelectedIndex = 3;//时间型
                        }
                        else
                        {
                            lstSelectedIndex = 2;//日期型
                        }
                        strNumberDigits = "2";
                        break;
                    case "KDScientCountCellType":
                        lstSelectedIndex = 7;
                        strNumberDigits = (currWorkBook.ActiveCell.Format as KDScientCountFormat).DecimalPlaces.ToString();
                        break;
                    case "GeneralCellType":
                        lstSelectedIndex = 0;
                        strNumberDigits = "2";
                        break;
                    case "MaskCellType":
                        lstSelectedIndex = 9;
                        strNumberDigits = "2";
                        break;
                    case "NumberCellType":
                        lstSelectedIndex = 1;
                        strNumberDigits = (currWorkBook.ActiveCell.Format as KDNumberFormat).DecimalPlaces.ToString();
                        blnNegativeRed = (currWorkBook.ActiveCell.Format as KDNumberFormat).NegativeRed;
                        break;
                    case "PercentCellType":
                    case "KDPercentCellType":
                        lstSelectedIndex = 6;
                        strNumberDigits = (currWorkBook.ActiveCell.Format as KDPercentFormat).DecimalPlaces.ToString();
                        break;
                    case "TextCellType":
                        lstSelectedIndex = 8;
                        strNumberDigits = "2";
                        break;
                    case "KDChnCellType":
                        lstSelectedIndex = 9;
                        strNumberDigits = "2";
                        break;
                }
            }
            return lstSelectedIndex;
        }
        /// <summary>
        /// 初始化选中单元格面板
        /// </summary>
        private void InitSelectCellPanel()
        {
            // The visible panel is switched first, and then the chosen panel is filled; the
            // number, currency and accounting cases also apply their format settings after the
            // panel is set up.
            int lstSelectedIndex = this.lstCellType.SelectedIndex;
            SetCellTypePanelVisiable(lstSelectedIndex);

            // An index of -1 or above 10 only calls SetCellTypePanelVisiable and fills no panel.
            switch (lstSelectedIndex)
            {
                case 0://常规 
                    SetGeneralPanel();
                    break;
                case 1://数值
                    SetNumberPanel();
                    SetNumberFormat();
                    break;
                case 2://日期
                    SetDatePanel();
                    break;
                case 3://时间
                    SetTimePanel();
                    break;
                case 4://货币
                    SetCurrencyPanel();
                    SetCurrencyFormat();
                    break;
                case 5://会计专用
                    SetAccountPanel();
                    SetAccountFormat();
                    break;
                case 6://百分比
                    SetPercentPanel();
                    break;
                case 7://科学计算
                    SetSciencePanel();
                    break;
                case 8://文本
                    SetTextPanel();
                    break;
                case 9://特殊格式
                    SetSpecialPanel();
                    break;
                case 10://自定义
                    SetCustomPanel();
                    break;
            }
        }
        #region 设置对齐方式
        private void cmbHorizontalAlign_SelectedIndexChanged(object sender, EventArgs e)
        {
            // -1 is the index InitHorizontalAlign sets for a mixed selection, so the flag is true
            // only while a concrete alignment is chosen.
            if (cmbHorizontalAlign.SelectedIndex == -1)
            {
                IsAlignTabChanged = false;
            }
            else
            {
                IsAlignTabChanged = true;
            }
        }
        private void cmbVerticalAlign_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cmbVerticalAlign.SelectedIndex == -1)
            {
                IsAlignTabChanged = false;
            }
            else
            {
                IsAlignTabChanged = true;
            }
        }
        private void chkAutoNewLine_CheckedChanged(object sender, EventArgs e)
        {
            // Any toggle, including one back to the first state, marks the alignment tab as
            // changed; nothing in these handlers clears the flag again.
            IsAlignTabChanged = true;
        }
        private void chkMergeCell_CheckedChanged(object sender, EventArgs e)
        {
            IsAlignTabChanged = true;
        }

        private void InitHorizontalAlign()
        {
            // The items are appended without clearing the list, and their order has to match the
            // indexes set in the switch below.
            cmbHorizontalAlign.Properties.Items.Add(ResManager.LoadKDString("常规", "002417030020417", SubSystemType.STSTATUS));
            cmbHorizontalAlign.Properties.Items.Add(ResManager.LoadKDString("靠左", "002417030020482", SubSystemType.STSTATUS));
            cmbHorizontalAlign.Properties.Items.Add(ResManager.LoadKDString("居中", "002417030020483", SubSystemType.STSTATUS));
            cmbHorizontalAlign.Properties.Items.Add(ResManager.LoadKDString("靠右", "002417030020484", SubSystemType.STSTATUS));

            if (currWorkBook.Selection.IsSameHorizontalAlign())
            {
                GARTEDOREnums.enuHAlign enuHAlignment = currWorkBook.Selection.HorizontalAlignment;
                switch (enuHAlignment)
                {
                    // Any other value of the enum falls to the default case and shows as General.
                    case GARTEDOREnums.enuHAlign.General:
                        cmbHorizontalAlign.SelectedIndex = 0;
                        break;
                    case GARTEDOREnums.enuHAlign.Left:
                        cmbHorizontalAlign.SelectedIndex = 1;
                        break;
                    case GARTEDOREnums.enuHAlign.Center:
                        cmbHorizontalAlign.SelectedIndex = 2;
                        break;
                    case GARTEDOREnums.enuHAlign.Right:
                        cmbHorizontalAlign.SelectedIndex = 3;
                        break;
                    default:
                        cmbHorizontalAlign.SelectedIndex = 0;
                        break;
                }
            }
            else
            {
                cmbHorizontalAlign.SelectedIndex = -1;
            }
        }
        private void InitVerticalAlign()
        {
            cmbVerticalAlign.Properties.Items.Add(ResManager.LoadKDString("靠上", "002417030020485", SubSystemType.STSTATUS));
            cmbVerticalAlign.Properties.Items.Add(ResManager.LoadKDString("居中", "002417030020483", SubSystemType.STSTATUS));
            cmbVerticalAlign.Properties.Items.Add(ResManager.LoadKDString("靠下", "002417030020486", SubSystemType.STSTATUS));

            if (currWorkBook.Selection.IsSameVerticalAlign())
            {
                GARTEDOREnums.enuVAlign enuVAlignment = currWorkBook.Selection.VerticalAlignment;
                switch (enuVAlignment)
                {
                    case GARTEDOREnums.enuVAlign.Top:
                        cmbVerticalAlign.SelectedIndex = 0;
                        break;
                    case GARTEDOREnums.enuVAlign.Center:
                        cmbVerticalAlign.SelectedIndex = 1;
                        break;
                    case GARTEDOREnums.enuVAlign.Bottom:
                        cmbVerticalAlign.SelectedIndex = 2;
                        break;
                    // Unlike horizontal alignment, an unknown vertical value shows as Bottom
                    // rather than as the first item.
                    default:
                        cmbVerticalAlign.SelectedIndex = 2;
                        break;
                }
            }
            else
            {
                // Leaving the box blank keeps a mixed selection from being shown as one alignment.
                cmbVerticalAlign.SelectedIndex = -1;
            }
        }
        private void InitAutoNewLine()
        {
            // The box is checked only when the selection reports automatic line wrapping.
            chkAutoNewLine.Checked = currWorkBook.Selection.IsSelectionAutoNewLined();
        }
        private void InitMergedCell()
        {
            // The box is checked only for the selMergeStatusContain status; every other merge
            // status leaves it unchecked.
            chkMergeCell.Checked = currWorkBook.ActiveSheet.SelectionMergedStatus == GARTEDOREnums.SelectionMergedStatus.selMergeStatusContain;
        }
        #endregion

        #region 设置字体
        void txtFont_TextChanged(object sender, EventArgs e)
        {
            String strFont = this.txtFont.Text;
            // The match is exact and case-sensitive, and the first hit wins; typed text that
            // matches no item leaves the list selection as it was.
            for (int i = 0; i != this.lstFont.ItemCount; i++)
            {
                if (this.lstFont.Items[i].ToString() == strFont)
                {
                    this.lstFont.SelectedIndex = i;
                    break;
                }
            }
        }
        void txtFontType_TextChanged(object sender, EventArgs e)
        {
            String strFontType = this.txtFontType.Text;
            for (int i = 0; i != this.lstFontType.ItemCount; i++)
            {
                // IsFontTabChanged is raised only when the typed text names one of the four
                // styles.
                if (this.lstFontType.Items[i].ToString() == strFontType)
                {
                    this.lstFontType.SelectedIndex = i;
                    IsFontTabChanged = true;
                    break;
                }
            }
        }
        void txtFontSize_TextChanged(object sender, EventArgs e)
        {
            int i = 0;
            String strFontSize = this.txtFontSize.Text;
            Int32 intFontSize;
            // Text that does not parse leaves intFontSize at 0, so empty or non-numeric input does
            // nothing.
            Int32.TryParse(strFontSize, out intFontSize);
            if (intFontSize != 0)
            {
                for (i = 0; i != this.lstFontSize.ItemCount; i++)
                {
                    if (Convert.ToInt32(this.lstFontSize.Items[i]) == intFontSize)
                    {
                        this.lstFontSize.SelectedIndex = i;
                        break;
                    }
                }
                // The loop leaves i equal to ItemCount only when no listed size matched, such as
                // 15. In that case the preview is rebuilt directly at that size, because no list
                // selection will do it.
                if (i == this.lstFontSize.ItemCount)
                {
                    Font font = this.fontlblPreview.Font;
                    FontFamily fontFamily;
                    if (this.txtFont.Text == "")
                    {
                        fontFamily = font.FontFamily;
                    }
                    else
                    {
                        // The FontFamily constructor throws ArgumentException for a name that is
                        // not installed, so a typed name that cannot be found keeps the preview's
                        // current family.
                        try
                        {
                            fontFamily = new FontFamily(this.txtFont.Text);
                        }
                        catch (ArgumentException)
                        {
                            fontFamily = font.FontFamily;
                        }
                    }
                    this.fontlblPreview.Font = new Font(fontFamily, Convert.ToSingle(intFontSize), font.Style);
                    CheckCommonFont();
                }
            }
        }
        void lstFont_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.lstFont.SelectedItem != null)
            {
                this.txtFont.Text = this.lstFont.SelectedItem.ToString();
                Font font = this.fontlblPreview.Font;
                // Names in lstFont come from FontFamily.Families in InitFont; the new Font keeps
                // the preview's size and style and replaces only the family.
                FontFamily fontFamily = new FontFamily(this.txtFont.Text);
                this.fontlblPreview.Font = new Font(fontFamily, font.Size, font.Style);
                CheckCommonFont();
                IsFontTabChanged = true;
            }
        }
        void lstFontType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.lstFontType.SelectedItem != null)
            {
                this.txtFontType.Text = this.lstFontType.SelectedItem.ToString();
                Font font = this.fontlblPreview.Font;
                FontStyle style;
                // The cases follow the item order of InitFontType; choosing Italic or Bold adds
                // that flag to the current style and removes the other one. For example,
                // Bold|Underline with Italic chosen becomes Italic|Underline.
                switch (lstFontType.SelectedIndex)
                {
                    case 0://常规
                        style = FontStyle.Regular;
                        break;
                    case 1://倾斜
                        style = font.Style | FontStyle.Italic;//加斜体
                        if (style.HasFlag(FontStyle.Bold))
                        {
                            style = style & (~FontStyle.Bold);//去粗体
                        }
                        break;
                    case 2://加粗
                        style = font.Style | FontStyle.Bold;//加粗体
                        if (style.HasFlag(FontStyle.Italic))
                        {
                            style = style & (~FontStyle.Italic);//去斜体
                        }
                        break;
                    case 3://倾斜 加粗
                        style = font.Style | FontStyle.Italic | FontStyle.Bold;
                        break;
                    default: style = FontStyle.Regular;
                        break;
                }
                // Strikeout and underline are then set again from the two checkboxes, so the
                // Regular case, which clears every flag, does not drop them.
                if (chkStrikeout.Checked)
                {
                    style = style | FontStyle.Strikeout;
                }
                else
                {
                    style = style & (~FontStyle.Strikeout);
                }
                if (chkUnderLine.Checked)
                {
                    style = style | FontStyle.Underline;
                }
                else
                {
                    style = style & (~FontStyle.Underline);
                }
                // This Font constructor keeps the family and size of the existing preview font and
                // applies only the new style.
                this.fontlblPreview.Font = new Font(font, style);
                CheckCommonFont();
                IsFontTabChanged = true;
            }
        }
        void lstFontSize_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.lstFontSize.SelectedItem != null)
            {
                this.txtFontSize.Text = this.lstFontSize.SelectedItem.ToString();
                Font font = this.fontlblPreview.Font;
                Single fontSize;
                // The list holds whole numbers added as int, so their text parses as a Single
                // here.
                Single.TryParse(this.txtFontSize.Text, out fontSize);
                FontFamily fontFamily;
                if (this.txtFont.Text == "")
                {
                    fontFamily = font.FontFamily;
                }
                else
                {
                    try
                    {
                        fontFamily = new FontFamily(this.txtFont.Text);
                    }
                    catch (ArgumentException)
                    {
                        fontFamily = font.FontFamily;
                    }
                }
                // The family comes from txtFont when it names an installed family; otherwise the
                // preview keeps its current family, as in txtFontSize_TextChanged.
                this.fontlblPreview.Font = new Font(fontFamily, fontSize, font.Style);
                CheckCommonFont();
                IsFontTabChanged = true;
            }
        }

        void colorFont_ColorChanged(object sender, EventArgs e)
        {
            // The editor's value is unboxed as a Color and used only for the preview's text color.
            this.fontlblPreview.ForeColor = (Color)this.colorFont.EditValue;
            CheckCommonFont();
            IsFontTabChanged = true;
        }
        void chkCommonFont_CheckedChanged(object sender, EventArgs e)
        {
            // Only checking the box applies the default set: the localized default face if it is
            // in the list, the first style, size 11 if listed, and black. Unchecking leaves every
            // control as it is.
            if (this.chkCommonFont.Checked)
            {
                for (int i = 0; i != this.lstFont.ItemCount; i++)
                {
                    if (this.lstFont.Items[i].ToString() == ResManager.LoadKDString("宋体", "002417030020190", SubSystemType.STSTATUS))
                    {
                        this.lstFont.SelectedIndex = i;
                        break;
                    }
                }
                // Each assignment here goes through the matching handler, which updates the
                // preview and calls CheckCommonFont in turn.
                this.lstFontType.SelectedIndex = 0;
                for (int i = 0; i != this.lstFontSize.ItemCount; i++)
                {
                    if (Convert.ToInt32(this.lstFontSize.Items[i]) == 11)
                    {
                        this.lstFontSize.SelectedIndex = i;
                        break;
                    }
                }
                // Uses the named Color.Black, the same value CheckCommonFont compares against.
                this.colorFont.EditValue = System.Drawing.Color.Black;
            }
        }
        void chkStrikeout_CheckedChanged(object sender, EventArgs e)
        {
            // Strikeout is set or cleared on the current preview style, so the other style flags
            // and the font size stay as they are.
            Font font = this.fontlblPreview.Font;
            FontStyle fontStyle;
            if (chkStrikeout.Checked)
            {
                fontStyle = font.Style | FontStyle.Strikeout;
            }
            else
            {
                fontStyle = font.Style & (~FontStyle.Strikeout);
            }
            this.fontlblPreview.Font = new Font(font, fontStyle);
            CheckCommonFont();
            IsFontTabChanged = true;
        }
        void chkUnderLine_CheckedChanged(object sender, EventArgs e)
        {
            // This works like chkStrikeout_CheckedChanged but for the underline flag.
            Font font = this.fontlblPreview.Font;
            FontStyle fontStyle;
            if (chkUnderLine.Checked)
            {
                fontStyle = font.Style | FontStyle.Underline;
            }
            else
            {
                fontStyle = font.Style & (~FontStyle.Underline);
            }
            this.fontlblPreview.Font = new Font(font, fontStyle);
            CheckCommonFont();
            IsFontTabChanged = true;
        }

        /// <summary>
        /// This runs after every font edit, so the default-font box follows whatever the controls
        /// hold. It is checked only when all six conditions hold at once.
        /// </summary>
        private void CheckCommonFont()
        {
            // The size must be exactly "11", so text such as "11.0" does not count. Color equality
            // compares name state as well as ARGB, so an unnamed black color or Color.Empty from a
            // mixed selection does not match Color.Black.
            if ((this.txtFont.Text == ResManager.LoadKDString("宋体", "002417030020190", SubSystemType.STSTATUS)) && (this.txtFontType.Text == ResManager.LoadKDString("常规", "002417030020417", SubSystemType.STSTATUS))
                && (this.txtFontSize.Text == "11") && (this.chkStrikeout.Checked == false) && (this.chkUnderLine.Checked == false) && ((Color)this.colorFont.EditValue == Color.Black))
            {
                this.chkCommonFont.Checked = true;
            }
            else
            {
                this.chkCommonFont.Checked = false;
            }
        }
        private void InitFont()
        {
            // Families without a regular style are left out, so the list shows only faces that the
            // preview can draw in regular style.
            FontFamily[] list = FontFamily.Families;

            for (int i = 0; i < list.Length; i++)
            {
                if (list[i].IsStyleAvailable(FontStyle.Regular))
                {
                    this.lstFont.Items.Add(list[i].Name);
                }
            }

            // A selection with mixed faces leaves both the list and the text box blank rather than
            // showing one of the faces.
            if (currWorkBook.Selection.IsSameFontName())
            {
                // If the active cell's face is not in the list, SelectedItem stays null and the
                // font box is left empty.
                this.lstFont.SelectedItem = currWorkBook.ActiveCell.Font.Name;
                this.txtFont.Text = this.lstFont.SelectedItem != null ? this.lstFont.SelectedItem.ToString() : "";
            }
            else
            {
                this.lstFont.SelectedIndex = -1;
                this.txtFont.Text = "";
            }
        }
        private void InitFontType()
        {
            this.lstFontType.Items.Add(ResManager.LoadKDString("常规", "002417030020417", SubSystemType.STSTATUS));
            this.lstFontType.Items.Add(ResManager.LoadKDString("倾斜", "002417030020513", SubSystemType.STSTATUS));
            this.lstFontType.Items.Add(ResManager.LoadKDString("加粗", "002417030020514", SubSystemType.STSTATUS));
            this.lstFontType.Items.Add(ResManager.LoadKDString("倾斜 加粗", "002417030020515", SubSystemType.STSTATUS));

            // The index is reset first, so a selection that matches none of the four checks keeps
            // no style and an empty text box.
            this.lstFontType.SelectedIndex = -1;
            // The checks run in order regular, bold, italic, then bold with italic, and each index
            // follows the item order added above, where 1 is italic and 2 is bold.
            if (this.currWorkBook.Selection.IsSameFontStyle(FontStyle.Regular))
            {
                this.lstFontType.SelectedIndex = 0;
            }
            else if (this.currWorkBook.Selection.IsSameFontStyle(FontStyle.Bold))
            {
                this.lstFontType.SelectedIndex = 2;
            }
            else if (this.currWorkBook.Selection.IsSameFontStyle(FontStyle.Italic))
            {
                this.lstFontType.SelectedIndex = 1;
            }
            else if (this.currWorkBook.Selection.IsFontBoldAndItalic())
            {
                this.lstFontType.SelectedIndex = 3;
            }

            if (this.lstFontType.SelectedItem != null)
            {
                this.txtFontType.Text = this.lstFontType.SelectedItem.ToString();
            }
            else
            {
                this.txtFontType.Text = "";
            }
        }
        private void InitFontSize()
        {
            // The list is rebuilt from scratch with 17 sizes: 6, 8, 9 to 13, every even size from
            // 14 to 26, then 36, 48 and 72.
            this.lstFontSize.BeginUpdate();
            this.lstFontSize.Items.Clear();
            this.lstFontSize.Items.Add(6);
            this.lstFontSize.Items.Add(8);
            for (int i = 9; i <= 13; i++)
            {
                this.lstFontSize.Items.Add(i);
            }
            for (int i = 14; i < 28; i += 2)
            {
                this.lstFontSize.Items.Add(i);
            }
            this.lstFontSize.Items.Add(36);
            this.lstFontSize.Items.Add(48);
            this.lstFontSize.Items.Add(72);
            this.lstFontSize.CancelUpdate();
            if (currWorkBook.Selection.IsSameFontSize())
            {
                // Convert.ToInt32 rounds a fractional size to the nearest whole number, with
                // halves going to the even number, so 10.5 becomes 10. A size that is not listed
                // selects nothing, but it still appears in the text box.
                this.lstFontSize.SelectedItem = Convert.ToInt32(currWorkBook.ActiveCell.Font.Size);
                this.txtFontSize.Text = Convert.ToInt32(currWorkBook.ActiveCell.Font.Size).ToString();
            }
            else
            {
                this.lstFontSize.SelectedIndex = -1;
                this.txtFontSize.Text = "";
            }
        }
        private void InitFontColor()
        {
            if (currWorkBook.Selection.IsSameFontColor())
            {
                this.colorFont.EditValue = currWorkBook.ActiveCell.ForeColor;
            }
            else
            {
                // Color.Empty marks a mixed color, and it never equals Color.Black in
                // CheckCommonFont.
                this.colorFont.EditValue = System.Drawing.Color.Empty;
            }
        }
        private void InitFontUnderLine()
        {
            if (currWorkBook.Selection.IsAllFontUnderLine())
            {
                // Indeterminate covers both a mixed selection and one where no cell is underlined,
                // because only the all-underlined case is told apart.
                this.chkUnderLine.CheckState = CheckState.Checked;
            }
            else
            {
                this.chkUnderLine.CheckState = CheckState.Indeterminate;
            }
        }
        private void InitFontStrikeout()
        {
            if (currWorkBook.Selection.IsAllFontStrikeout())
            {
                // This works like InitFontUnderLine: the box is checked only when every selected
                // cell has strikeout, and it is Indeterminate otherwise.
                this.chkStrikeout.CheckState = CheckState.Checked;
            }
            else
            {
                this.chkStrikeout.CheckState = CheckState.Indeterminate;
            }
        }
        private void InitFontPreview()
        {
            //遮挡kdrect，便于实时刷新显示区域
            this.fontPreviewRect.SendToBack();
            // The preview panel is brought in front of the rectangle that was sent back, and it is
            // given a white background so that the sample text is drawn on a plain surface.
            this.fontPanellblPreview.BringToFront();
            this.fontPanellblPreview.BackColor = Color.White;
            this.fontlblPreview.TextAlign = ContentAlignment.MiddleCenter;
            // The sample text comes from the resource table and is centered in the preview label.
            this.fontlblPreview.Text = ResManager.LoadKDString("金蝶软件   AaBbCc","002417030020516",SubSystemType.STSTATUS);
        }
        #endregion
    }
}
