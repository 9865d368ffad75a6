/*
 * Builds the preview text and the starting selections for each number-format panel of the cell
 * format dialog. Choosing an entry in lstCellType shows the matching panel and calls its
 * Set...Panel method, which picks list or combo entries from strExampleText or from the active
 * cell of currWorkBook. The number, currency and accounting panels then call a Set...Format method
 * that renders strExampleValue into lblExample; the other panels render it inside their panel
 * method. Later edits to digit boxes, symbol combos or list selections rerun the same methods, and
 * most of these handlers also set IsFormatTabChanged. The fields strNumberDigits,
 * strExampleFormater and blnParseOK are shared by all panels, so a valid decimal count typed in
 * one panel is loaded by the next panel shown.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Kingdee.BOS.MeldaRo.Util;
using Kingdee.BOS.Resource;
using Kingdee.BOS.WinForm;
using Kingdee.BOS.WinForm.Ctrl;
using Kingdee.BOS.WinForm.GARTEDOR20Lib;
using Kingdee.BOS.WinForm.GARTEDORCommon;
using ShowMsg = Kingdee.BOS.WinForm.GARTEDORCommon.ShowMsg;


namespace Kingdee.BOS.WinForm.SoldeRelCtl
{
    public partial class frmCellFormate : KDDynamicForm
    {
        #region << 日期格式面板 辅助方法 >>

        /// <summary>
        ///  目前可以识别的日期样式如下:
        ///  yyyy/M/d(xxxx/10/26)
        ///  yyyy年M月d日(xxxx年10月26日)
        ///  yyyy年M月d日(yyyy年M月)
        ///  M月d日(10月26日)
        ///  M月d日(M月)
        ///  yyyy年(xxxx年)
        ///  yyyy年(yyy年)
        ///  M月(10月)
        ///  d日(26日)
        ///  yyyy-M-d(xxxx-10-26)--DateTimeFormat.ShortDatePattern
        ///  EEEE,yyyy年MM月dd日(星期二，xxxx年xx月xx日)--DateTimeFormat.LongDatePattern
        ///  yyyy年M月d日EEEE(xxxx年xx月xx日 星期二)
        ///  yyyy年M月d日EEEE(yyyy年M月【某年某月必须有最少一个周】)
        ///  M月d日EEEE(10月26日 星期二)
        ///  M月d日EEEE(M月x周【某月必须有最少一个周】)
        ///  
        ///  目前不能识别的日期格式如下:
        ///  yyyy年M月d日(10月26日)
        ///  yyyy年M月d日(26日)
        ///  d日(星期二)
        ///  M月d日(xx月xx日 星期一)
        ///  M月d日(xx月 星期一)
        ///  
        ///  此类方法用于根据额外的条件限制，重新定位当前选择的样式
        /// </summary>
        private void SetDatePanel()
        {
            // The branches are tested in order and the first match wins, so the slash test takes
            // priority over everything below; when no branch matches, lstDate keeps whatever item
            // it already had selected.
            if (strExampleText.Contains(@"/"))
            {
                lstDate.SelectedIndex=0;
            }
            else if ((strExampleText.Contains(ResManager.LoadKDString("年", "002417030022521", SubSystemType.BOS))) && (strExampleText.Contains(ResManager.LoadKDString("月", "002417030022529", SubSystemType.BOS))) && (strExampleText.Contains(ResManager.LoadKDString("日", "002417030022530", SubSystemType.BOS))))
            {
                // Reached when the text holds 年, 月 and 日 together; the characters come from
                // ResManager, so matching follows the localized resource strings rather than fixed
                // literals.
                lstDate.SelectedIndex=2;
            }
            else if ((strExampleText.Contains(ResManager.LoadKDString("年", "002417030022521", SubSystemType.BOS))) && (strExampleText.Contains(ResManager.LoadKDString("月", "002417030022529", SubSystemType.BOS))) && !(strExampleText.Contains(ResManager.LoadKDString("日", "002417030022530", SubSystemType.BOS))))
            {
                // Year and month without day, for text shaped like xxxx年M月.
                lstDate.SelectedIndex=3;
            }
            else if (!(strExampleText.Contains(ResManager.LoadKDString("年", "002417030022521", SubSystemType.BOS))) && (strExampleText.Contains(ResManager.LoadKDString("月", "002417030022529", SubSystemType.BOS))) && (strExampleText.Contains(ResManager.LoadKDString("日", "002417030022530", SubSystemType.BOS))))
            {
                // Month and day without year.
                lstDate.SelectedIndex=4;
            }
            // 星期二，xxxx年xx月xx日
            else if (strExampleText.Contains(ResManager.LoadKDString("星期", "002417030020505", SubSystemType.BOS)))
            {
                // Text with 星期 lands here only when it failed the 年/月/日 tests above, so text that
                // also carries all three of those characters is caught by the earlier branch
                // first.
                lstDate.SelectedIndex=5;
            }
            // yyyy年M月d日星期二    xxxx年xx月xx日 星期二
            // yyyy年M月d日星期二    yyyy年M月【某年某月必须有最少一个周】
            //10月26日 星期二        10月26日 星期二
            //10月26日 星期二        M月x周【某月必须有最少一个周】
            else if (strExampleText.Contains(ResManager.LoadKDString("周", "002417030022531", SubSystemType.BOS)))
            {
                // Text with 周 reaches item 6 only if it matched none of the 年/月/日 or 星期 tests
                // above.
                lstDate.SelectedIndex=6;
            }
            else if ((strExampleText.IndexOf("-") != strExampleText.LastIndexOf("-")) && (strExampleText.IndexOf("-") == 4) && !(strExampleText.Contains(":")))
            {
                // Two or more hyphens, the first at index 4 (after a four-character year), and no
                // colon; the colon test keeps date-time text out of this branch so it falls
                // through to the AM/PM and colon branches below.
                lstDate.SelectedIndex=7;
            }
            else if ((strExampleText.Contains("AM") | strExampleText.Contains("PM")))
            {
                // AM or PM anywhere selects item 8 ahead of the plain colon test; the
                // non-short-circuit | gives the ordinary OR result here.
                lstDate.SelectedIndex=8;
            }
            else if ((strExampleText.Contains(":")) && !(strExampleText.Contains("AM") | strExampleText.Contains("PM")))
            {
                // A colon without AM or PM.
                lstDate.SelectedIndex=9;
            }
            else if ((strExampleText.Trim().Length == 7) && (strExampleText.IndexOf("-") != strExampleText.LastIndexOf("-")) && (strExampleText.IndexOf("-") == 2) && (strExampleText.LastIndexOf("-") - strExampleText.IndexOf("-") == 1))
            {
                // Seven characters after trimming, with two hyphens at indices 2 and 3 (last minus
                // first equals 1); the length is measured on the trimmed text while positions are
                // measured on the untrimmed text.
                lstDate.SelectedIndex=10;
            }
            else if (strExampleText.IndexOf("-") == strExampleText.LastIndexOf("-") && strExampleText.IndexOf("-") == 1)
            {
                // Exactly one hyphen, at index 1; IndexOf equals LastIndexOf for zero or one
                // hyphen, and requiring position 1 rules out the no-hyphen case where both are -1.
                lstDate.SelectedIndex=11;
            }
            else if ((strExampleText.Trim().Length == 7) && (strExampleText.IndexOf("-") != strExampleText.LastIndexOf("-")) && (strExampleText.IndexOf("-") == 1))
            {
                // Seven trimmed characters with two or more hyphens, the first at index 1.
                lstDate.SelectedIndex=12;
            }
            else if ((strExampleText.Trim().Length == 7) && (strExampleText.IndexOf("-") != strExampleText.LastIndexOf("-")) && (strExampleText.IndexOf("-") == 2) && (strExampleText.LastIndexOf("-") - strExampleText.IndexOf("-") == 2))
            {
                // Seven trimmed characters with the first hyphen at index 2 and the last at index
                // 4.
                lstDate.SelectedIndex = 13;
            }
            else if (strExampleText.Contains("January") | strExampleText.Contains("February") | strExampleText.Contains("March") 
                | strExampleText.Contains("April") | strExampleText.Contains("August") | strExampleText.Contains("September") 
                | strExampleText.Contains("October") | strExampleText.Contains("November") | strExampleText.Contains("December"))
            {
                // Full English month names are tested before abbreviations because an abbreviation
                // such as Jan is a substring of its full name; swapping the two branches would
                // send full names into the abbreviation logic.
                lstDate.SelectedIndex = 17;
            }
            else if (strExampleText.Contains("Jan") | strExampleText.Contains("Feb") | strExampleText.Contains("Mar")
                | strExampleText.Contains("Apr") | strExampleText.Contains("May") | strExampleText.Contains("June") | strExampleText.Contains("July")
                | strExampleText.Contains("Aug") | strExampleText.Contains("Sep") | strExampleText.Contains("Oct")
                | strExampleText.Contains("Nov") | strExampleText.Contains("Dec"))
            {
                // Within abbreviated month text, hyphens pick the item: two or more give 15, a
                // single hyphen at index 2 gives 14, at index 3 gives 16, none gives 18; a single
                // hyphen elsewhere leaves the selection unchanged.
                if (strExampleText.IndexOf("-") != strExampleText.LastIndexOf("-"))
                {
                    lstDate.SelectedIndex = 15;
                }
                else if (strExampleText.Contains("-") && strExampleText.IndexOf("-") == strExampleText.LastIndexOf("-"))
                {
                    if (strExampleText.LastIndexOf("-") == 2)
                    {
                     lstDate.SelectedIndex = 14;
                    }
                    else if (strExampleText.LastIndexOf("-") == 3)
                    {
                        lstDate.SelectedIndex = 16;
                    }
                }
                else if (!strExampleText.Contains("-"))
                {
                  lstDate.SelectedIndex = 18;
                }
            
            }
            // The preview is the selected list item's own text, not strExampleValue formatted.
            lblExample.Text = lstDate.SelectedItem.ToString();
            lblCellTypeDesc.Text = ResManager.LoadKDString("日期格式把日期和时间系列显示为日期值。以星号（*）开头的日期格式响应操作系统特定区域日期和时间设置的更改。不带星号的格式不受操作系统设置的影响。", "002417030020506", SubSystemType.BOS);
        }

        #endregion

        #region << 时间格式面板 辅助方法 >>

        /// <summary>
        ///  目前可以识别的时间样式如下:
        ///  h时m分s秒
        ///  h时m分s秒A/P
        ///  h时m分s秒AM/PM
        ///  UF_MINH时UF_MINM秒A/P
        ///  UF_MINH时UF_MINM秒AM/PM
        ///  
        ///  目前不能识别的时间格式如下:
        ///  UF_MINH时UF_MINM秒
        ///  
        ///  此类方法用于根据额外的条件限制，重新定位当前选择的样式
        /// </summary>
        private void SetTimePanel()
        {
            // First match wins: 秒 selects 6 and 分 alone selects 5; otherwise the colon count
            // decides, and since IndexOf equals LastIndexOf for zero or one colon and differs for
            // two or more, one of the last two branches always runs.
            if (strExampleText.Contains(ResManager.LoadKDString("秒", "002417030022532", SubSystemType.BOS)))
            {
                lstTime.SelectedIndex=6;
            }
            else if (strExampleText.Contains(ResManager.LoadKDString("分", "002417030022533", SubSystemType.BOS))
                && !(strExampleText.Contains(ResManager.LoadKDString("秒", "002417030022532", SubSystemType.BOS))))
            {
                lstTime.SelectedIndex=5;
            }
            else if (strExampleText.IndexOf(":") == strExampleText.LastIndexOf(":"))
            {
                // Any uppercase M is taken as an AM/PM marker: one or no colon with M gives 2,
                // without it 1.
                if (strExampleText.Contains("M"))
                {
                    lstTime.SelectedIndex = 2;
                }
                else
                {
                    lstTime.SelectedIndex=1;
                }
            }
            else if (strExampleText.IndexOf(":") != strExampleText.LastIndexOf(":"))
            {
                // Two or more colons: 4 with an M, 3 without.
                if (strExampleText.Contains("M"))
                {
                    lstTime.SelectedIndex = 4;
                }
                else
                {
                    lstTime.SelectedIndex=3;
                }
            }
            // As for dates, the preview is the chosen list entry's text.
            lblExample.Text = lstTime.SelectedItem.ToString();
            lblCellTypeDesc.Text = ResManager.LoadKDString("时间格式把日期和时间系列显示为时间值。以星号（*）开头的时间格式响应操作系统特定区域日期和时间设置的更改。不带星号的格式不受操作系统设置的影响。", "002417030020507", SubSystemType.BOS);
        }

        #endregion

        #region << 货币格式面板 辅助方法 >>

        private void SetCurrencyPanel()
        {
            // Only a cell already of CurrencyCellType has its symbol read back from its displayed
            // text, testing ¥, $ and £ in that order and falling back to 0 (no symbol); any other
            // cell type starts on item 1, the index SetCurrencyFormat maps to zh-CHS.
            if (currWorkBook.ActiveCellTypeName == "CurrencyCellType")
            {
                if (currWorkBook.ActiveCell.Text.Trim().Contains("¥"))
                {
                    cmbCySymbol.SelectedIndex = 1;
                }
                else if (currWorkBook.ActiveCell.Text.Trim().Contains("$"))
                {
                    cmbCySymbol.SelectedIndex = 2;
                }
                else if (currWorkBook.ActiveCell.Text.Trim().Contains("£"))
                {
                    cmbCySymbol.SelectedIndex = 3;
                }
                else
                {
                    cmbCySymbol.SelectedIndex = 0;
                }
            }
            else
            {
                cmbCySymbol.SelectedIndex = 1;
            }


            // The negative-number item is chosen from blnNegativeRed and whether the cell text
            // shows parentheses, matching the colors SetCurrencyFormat paints: item 0 red with
            // parentheses, 1 black with parentheses, 2 black with minus, 3 red with minus.
            lstViewCyNegative.Focus();
            if (blnNegativeRed)
            {
                if (currWorkBook.ActiveCell.Text.Trim().Contains("(") && currWorkBook.ActiveCell.Text.Trim().Contains(")"))
                {
                    lstViewCyNegative.Items[0].Selected = true;
                }
                else
                {
                    lstViewCyNegative.Items[3].Selected = true;
                }
            }
            else
            {
                if (currWorkBook.ActiveCell.Text.Trim().Contains("(") && currWorkBook.ActiveCell.Text.Trim().Contains(")"))
                {
                    lstViewCyNegative.Items[1].Selected = true;
                }
                else
                {
                   lstViewCyNegative.Items[2].Selected = true;
                }
            }

            // Loads the shared decimal count; SetCurrencyFormat reads it back from
            // txtCyDigits.EditValue.
            txtCyDigits.Text = strNumberDigits;
            lblCellTypeDesc.Text = ResManager.LoadKDString("货币格式用于表示一般货币数值。", "002417030020508", SubSystemType.BOS);
        }

        private void SetCurrencyFormat()
        {
            string decimalStr = @"0";
            string CurrencyStr = @"1,234.";

            this.strExampleFormater = "";
            double result;
            string strExample = "";
            CultureInfo culture = null;

            // Get the current number from selection
            int intDigitCounts;
            // A non-numeric digits value leaves intDigitCounts at 0, since TryParse writes 0 on
            // failure.
            Int32.TryParse(txtCyDigits.EditValue.ToString().Trim(), out intDigitCounts);

            // The list sample is 1,234. followed by the last intDigitCounts characters of
            // strNumberSample; with 2 digits, the final two characters of strNumberSample are
            // appended.
            CurrencyStr = CurrencyStr + strNumberSample.Substring(strNumberSample.Length - intDigitCounts);

            string strSymbol = cmbCySymbol.SelectedItem.ToString();

            // Index 0 means no symbol; indexes 1 to 3 pick a culture whose C format supplies the
            // symbol, and on that path strExampleFormater stays empty and is not used.
            if(cmbCySymbol.SelectedIndex > 0)
            {
                this.lstViewCyNegative.Items[0].Text = @"(" + strSymbol + CurrencyStr + @")";
                this.lstViewCyNegative.Items[1].Text = @"(" + strSymbol + CurrencyStr + @")";
                this.lstViewCyNegative.Items[2].Text = strSymbol + @"-" + CurrencyStr;
                this.lstViewCyNegative.Items[3].Text = strSymbol + @"-" + CurrencyStr;
                
                if(cmbCySymbol.SelectedIndex == 1)
                {
                    culture = new CultureInfo("zh-CHS");
                }
                else if(cmbCySymbol.SelectedIndex == 2)
                {
                    culture = new CultureInfo("en-US");
                }
                else if(cmbCySymbol.SelectedIndex == 3)
                {
                    culture = new CultureInfo("en-GB");
                }

            }
            else
            {
                this.lstViewCyNegative.Items[0].Text = @"(" + CurrencyStr + @")";
                this.lstViewCyNegative.Items[1].Text = @"(" + CurrencyStr + @")";
                this.lstViewCyNegative.Items[2].Text = @"-" + CurrencyStr;
                this.lstViewCyNegative.Items[3].Text = @"-" + CurrencyStr;
                // Without a symbol the preview uses a custom pattern: with 3 digits,
                // "0".PadRight(3, '0') gives 000 and the pattern {0:0.000}; with 0 digits it is
                // {0:0}, with no decimal point.
                strExampleFormater = intDigitCounts > 0 ? @"{0:0." + decimalStr.PadRight(intDigitCounts, '0') + @"}" : @"{0:0}";
            }

            

            // Colors are reset on every call so the item order stays fixed: 0 and 3 red, 1 and 2
            // black, the same mapping SetCurrencyPanel relies on when it picks an item.
            this.lstViewCyNegative.Items[0].ForeColor = Color.Red;
            this.lstViewCyNegative.Items[1].ForeColor = Color.Black;
            this.lstViewCyNegative.Items[2].ForeColor = Color.Black;
            this.lstViewCyNegative.Items[3].ForeColor = Color.Red;

            // blnParseOK is shared state recording whether the current strExampleValue parses
            // under the current culture's number rules.
            blnParseOK = double.TryParse(strExampleValue, out result);

            if (blnParseOK)
            {
                if (culture != null)
                {
                    
                    // C with a precision gives the culture's symbol, grouping and negative layout,
                    // e.g. 1234.5 with C2 under en-US gives $1,234.50.
                    strExample = result.ToString("C" + intDigitCounts, culture);
                    
                }
                else
                {
                    strExample = string.Format(strExampleFormater, result);
                }
                // Negatives are reshaped to follow the chosen negative item. For $, a
                // parenthesized result such as ($1,234.50) becomes $-1,234.50 when item 2 or 3 is
                // selected; for every other choice, minus signs are dropped and the text wrapped
                // in parentheses when item 0 or 1 is selected, e.g. -1234.50 becomes (1234.50).
                if (result < 0)
                {
                    if(cmbCySymbol.SelectedIndex == 2)
                    {
                        if (this.lstViewCyNegative.Items[2].Selected | this.lstViewCyNegative.Items[3].Selected)
                        {
                            strExample = strExample.Replace("($", "$-");
                            strExample = strExample.Replace(")", "");
                        }
                    }
                    else
                    {
                        if ((this.lstViewCyNegative.Items[0].Selected | this.lstViewCyNegative.Items[1].Selected))
                        {
                            strExample = @"(" + strExample.Replace(@"-", "") + @")";
                        }
                    }
                }
                this.lblExample.Text = strExample;
            }
            else
            {
                // Unparsable input is shown unchanged.
                this.lblExample.Text = strExampleValue;
            }
        }

        #endregion

        #region << 会计格式面板 辅助方法 >>

        private void SetAccountPanel()
        {
            // Same symbol detection as the currency panel, keyed on KDAccountCellType.
            if (currWorkBook.ActiveCellTypeName == "KDAccountCellType")
            {
                if (currWorkBook.ActiveCell.Text.Trim().Contains("¥"))
                {
                    cmbAcctSymbol.SelectedIndex = 1;
                }
                else if (currWorkBook.ActiveCell.Text.Trim().Contains("$"))
                {
                    cmbAcctSymbol.SelectedIndex = 2;
                }
                else if (currWorkBook.ActiveCell.Text.Trim().Contains("£"))
                {
                    cmbAcctSymbol.SelectedIndex = 3;
                }
                else
                {
                    cmbAcctSymbol.SelectedIndex = 0;
                }
            }
            else
            {
                cmbAcctSymbol.SelectedIndex = 1;
            }

            txtAcctDigits.Text = strNumberDigits;
            lblCellTypeDesc.Text = ResManager.LoadKDString("会计专用格式数值为零显示为“-”。", "002417030031751", SubSystemType.BOS);
        }

        private void SetAccountFormat()
        {
            double result;
            string strExample = "";
            CultureInfo culture = null;

            // Get the current number from selection
            int intUseComma;
            // intUseComma is the decimal count: it becomes the precision of C or N below, and a
            // failed parse leaves 0.
            Int32.TryParse(txtAcctDigits.EditValue.ToString().Trim(), out intUseComma);

            string strSymbol = cmbAcctSymbol.SelectedItem.ToString();

            bool blnIsZero = false;

            // Choosing a symbol sets blnIsZero, which only decides whether a zero value shows the
            // symbol before the dash.
            if (cmbAcctSymbol.SelectedIndex > 0)
            {
                blnIsZero = true;
                if (cmbAcctSymbol.SelectedIndex == 1)
                {
                    culture = new CultureInfo("zh-CHS");
                }
                else if (cmbAcctSymbol.SelectedIndex == 2)
                {
                    culture = new CultureInfo("en-US");
                }
                else if (cmbAcctSymbol.SelectedIndex == 3)
                {
                    culture = new CultureInfo("en-GB");
                }
                // Pattern 2 lays negatives out as symbol, minus, number, so -1234.5 with C2 under
                // en-US becomes $-1,234.50; a CultureInfo built with its constructor is writable,
                // so this assignment is allowed.
                culture.NumberFormat.CurrencyNegativePattern = 2;

            }

            blnParseOK = double.TryParse(strExampleValue, out result);

            if (blnParseOK)
            {
                // Zero is shown as a dash, e.g. ¥- with the yuan symbol chosen or a bare - without
                // one; this check runs before formatting, so zero never reaches the C or N format.
                if (result == 0)
                {
                    strExample = blnIsZero ? (strSymbol + @"-") : @"-";
                }
                else if (culture != null)
                {
                    strExample = result.ToString(@"C" + intUseComma, culture);
                }
                else
                {
                    // No symbol: N format with the current culture's grouping, e.g. 1234.5 with 2
                    // digits gives 1,234.50 in a culture that groups with commas.
                    strExample = result.ToString(@"N" + intUseComma);
                }
                this.lblExample.Text = strExample;
            }
            else
            {
                this.lblExample.Text = strExampleValue;
            }
        }

        #endregion

        #region << 百分比格式面板 辅助方法 >>

        private void SetPercentPanel()
        {
            string decimalStr = @"0";
            this.strExampleFormater = "";

            // Writes the shared count into the box and then reads it back through EditValue, so
            // the pattern is built from what the box holds.
            txtPercentDigits.Text = strNumberDigits;

            // Get the current number from selection
            int decimalCount;
            Int32.TryParse(txtPercentDigits.EditValue.ToString().Trim(), out decimalCount);

            if (decimalCount > 0)
            {
                // With 2 digits the pattern is {0:0.00%}; the % specifier multiplies by 100, so
                // 0.1234 shows as 12.34%, and {0:0%} with 0 digits shows 12%.
                this.strExampleFormater = @"{0:0." + decimalStr.PadRight(decimalCount, '0') + @"%}";
            }
            else
            {
                this.strExampleFormater = @"{0:0%}";
            }

            double result;
            blnParseOK = double.TryParse(strExampleValue, out result);
            if (blnParseOK)
            {
                this.lblExample.Text = string.Format(strExampleFormater, result);
            }
            else
            {
                this.lblExample.Text = strExampleValue;
            }
            lblCellTypeDesc.Text = ResManager.LoadKDString("百分比格式将单元格中数值乘以100，并以百分数形式显示。", "002417030020509", SubSystemType.BOS);
        }

        #endregion

        #region << 科学计数格式面板 辅助方法 >>

        private void SetSciencePanel()
        {
            this.strExampleFormater = "";

            txtScientific.Text = strNumberDigits;

            // Get the current number from selection
            int positionCount;
            Int32.TryParse(txtScientific.EditValue.ToString().Trim(), out positionCount);

            // With 2 digits the pattern is {0:E2}, so 12345 shows as 1.23E+004; the E format
            // writes at least three exponent digits.
            this.strExampleFormater = @"{0:E" + positionCount + @"}";

            double result;
            blnParseOK = double.TryParse(strExampleValue, out result);
            if (blnParseOK)
            {
                this.lblExample.Text = string.Format(strExampleFormater, result);
            }
            else
            {
                this.lblExample.Text = strExampleValue;
            }

            lblCellTypeDesc.Text = "";
        }

        #endregion

        #region << 文本格式面板 辅助方法 >>

        private void SetTextPanel()
        {
            // The value is shown exactly as entered; no parse is attempted.
            this.lblExample.Text = strExampleValue;
            lblTextDesc.Text = ResManager.LoadKDString("在文本单元格格式中，数字作为文本处理。单元格输入的内容与显示的内容完全一致。", "002417030020510", SubSystemType.BOS);
            this.lblCellTypeDesc.Text = "";
        }

        #endregion

        #region << 特殊格式面板 辅助方法 >>

        private void SetSpecialPanel()
        {
            Kingdee.BOS.MeldaRo.Util.NumberConvert convert = new Kingdee.BOS.MeldaRo.Util.NumberConvert();

            // A KDChnCellType range shows the value as Chinese number text, upper-case form when
            // ToUpper is set (item 2) and lower-case otherwise (item 1); any other type selects
            // item 0.
            KDChnCellType chnType = this.currWorkBook.ActiveCell.GetCellRangeType() as KDChnCellType;
            if (chnType != null)
            {
                // The value is first rounded to the active cell's former decimal places; when the
                // result is null or empty, lblExample keeps its previous text.
                string value = TryRoundValue(strExampleValue);
                if (!chnType.ToUpper)
                {
                    lstSpecial.SelectedIndex = 1;
                    if (!ObjectUtils.IsNullOrEmpty(value))
                    {
                        this.lblExample.Text = convert.ConvertToChnText(value, false);
                    }
                }
                else
                {
                    lstSpecial.SelectedIndex = 2;
                    if (!ObjectUtils.IsNullOrEmpty(value))
                    {
                        this.lblExample.Text = convert.ConvertToChnText(value, true);
                    }
                }
            }
            else
            {
                this.lstSpecial.SelectedIndex = 0;
                // Other types pad short values with trailing zeros to six characters: 123 becomes
                // 123 plus 000, giving 123000, and 12345 gains a single 0; six or more characters
                // are shown as is.
                if (strExampleValue.Length < 6)
                {
                    this.lblExample.Text = strExampleValue + "0".PadRight(6 - strExampleValue.Length, '0');
                }
                else
                {
                    this.lblExample.Text = strExampleValue;
                }
            }

            this.lblCellTypeDesc.Text = ResManager.LoadKDString("特殊格式可用于跟踪数据列表及数据库的值。", "002417030020511", SubSystemType.BOS);
        }

        private string TryRoundValue(string value)
        {
            // Rounds only when the value is present, numeric and the old format has a positive
            // decimal count, e.g. 3.14159 with 2 places goes through MathUtil.Round to two places;
            // every other case returns the input unchanged.
            if (!ObjectUtils.IsNullOrEmpty(value) && Tools.IsNumeric( value.ToString()))
            {
                int decimalPlaces = TryGetOldDecimalPalces();

                if (decimalPlaces > 0)
                {
                    // Convert.ToDecimal parses with the current culture.
                    decimal money = Convert.ToDecimal(value);
                    money = MathUtil.Round(money, decimalPlaces);
                    return money.ToString();
                }
            }

            return value;
        }

        /// <summary>
        /// The decimal places of the active cell's number format before this dialog changes it (0 when it has none).
        /// </summary>
        private int TryGetOldDecimalPalces()
        {
            // A cell format that is not a KDDecimalFormat counts as 0 places, which makes
            // TryRoundValue skip rounding.
            KDDecimalFormat format = currWorkBook.ActiveCell.Format as KDDecimalFormat;
            return format == null ? 0 : format.DecimalPlaces;
        }
        

        #endregion

        #region << 自定义格式面板 辅助方法 >>

        private void SetCustomPanel()
        {
            this.strExampleFormater = "";
            // Always starts on the second custom entry and copies its text into txtCustomerType;
            // the preview uses a fixed two-decimal pattern whatever that entry holds, so 1234.567
            // shows as 1234.57.
            lstCustomer.SelectedIndex = 1;
            this.txtCustomerType.Text = this.lstCustomer.SelectedItem.ToString();
            this.strExampleFormater = @"{0:0.00}";
            double result;
            blnParseOK = double.TryParse(strExampleValue, out result);
            if (blnParseOK)
            {
                this.lblExample.Text = string.Format(strExampleFormater, result);
            }
            else
            {
                this.lblExample.Text = strExampleValue;
            }
            lblCellTypeDesc.Text = ResManager.LoadKDString("以现有格式为基础，生成自定义的数字格式。", "002417030020512", SubSystemType.BOS);
        }
        #endregion

        #region << 事件方法 >>

        private void lstCellType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The null and -1 checks let a cleared selection pass without touching any panel.
            if (lstCellType.SelectedItem != null)
            {
                int selectIndex = lstCellType.SelectedIndex;

                if (selectIndex != -1)
                {
                    // The panel is made visible before its Set... method fills it, and every valid
                    // index marks the format tab as changed.
                    this.SetCellTypePanelVisiable(selectIndex);
                    IsFormatTabChanged = true;
                    // Indexes follow the lstCellType item order; number, currency and accounting
                    // fill their controls first and then render the preview, so the Format call
                    // must stay after the Panel call.
                    switch (selectIndex)
                    {
                        case 0:
                            SetGeneralPanel();
                            break;
                        case 1:
                            SetNumberPanel();//数值
                            SetNumberFormat();
                            break;
                        case 2:
                            SetDatePanel();//日期
                            break;
                        case 3:
                            SetTimePanel();//时间
                            break;
                        case 4:
                            SetCurrencyPanel();//货币
                            SetCurrencyFormat();
                            break;
                        case 5:
                            SetAccountPanel();//会计专用
                            SetAccountFormat();
                            break;
                        case 6:
                            SetPercentPanel();//百分比
                            break;
                        case 7:
                            SetSciencePanel();//科学计数
                            break;
                        case 8:
                            SetTextPanel();//文本
                            break;
                        case 9:
                            SetSpecialPanel();//特殊
                            break;
                        case 10:
                            SetCustomPanel();//自定义
                            break;
                    }
                }
            }
        }

        #endregion

        #region << 数值格式面板 事件方法 >>

        /// <summary>
        /// Rebuilds the number preview whenever the negative-number choice changes.
        /// </summary>
        private void lstViewNegative_SelectedIndexChanged(object sender, EventArgs e)
        {
            IsFormatTabChanged = true;
            SetNumberFormat();
        }

        #endregion

        private void lstViewCyNegative_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The selected negative item decides the parenthesis handling of negative currency
            // previews, so the preview is rebuilt on every change.
            SetCurrencyFormat();
        }

        #region << 时间格式面板 事件方法 >>

        private void lstTime_SelectedIndexChanged(object sender, EventArgs e)
        {
            IsFormatTabChanged = true;
            // The preview is replaced only while lstCellType shows the localized 时间 entry, so a
            // selection made under another type leaves lblExample alone; the flag is set either
            // way.
            if (lstCellType.SelectedItem.ToString() == ResManager.LoadKDString("时间", "002417030020347", SubSystemType.BOS) && lstTime.SelectedItem != null)
            {
                this.lblExample.Text = this.lstTime.SelectedItem.ToString();
            }
        }

        #endregion

        #region << 日期格式面板 事件方法 >>

        private void lstDate_SelectedIndexChanged(object sender, EventArgs e)
        {
            IsFormatTabChanged = true;
            // Same guard as for times, keyed on the localized 日期 entry.
            if (lstCellType.SelectedItem.ToString() == ResManager.LoadKDString("日期", "002417030020240", SubSystemType.BOS) && lstDate.SelectedItem != null)
            {
                this.lblExample.Text = this.lstDate.SelectedItem.ToString();
            }
        }

        #endregion

        #region << 数值格式面板 事件方法 >>

        private void txtDigits_TextChanged(object sender, EventArgs e)
        {
            // Accepts 0 to 16 inclusive; Convert.ToInt32 of a null EditValue gives 0. An
            // out-of-range value only shows the message, leaving strNumberDigits and the preview
            // as they were.
            if (0 <= Convert.ToInt32(txtDigits.EditValue) && Convert.ToInt32(txtDigits.EditValue) < 17)
            {
                IsFormatTabChanged = true;
                // Stores the text in the shared strNumberDigits, which each digits panel loads
                // when shown.
                strNumberDigits = this.txtDigits.Text;
                SetNumberFormat();
            }
            else
            {
                ShowMsg.ShowMsgHelper.ShowMessage(ResManager.LoadKDString("小数位数的有效范围为0~16！", "002417030020462", SubSystemType.BOS));
            }
        }
       
        #endregion

        #region << 数值格式面板 事件方法 >>

        private void chkUseThousand_CheckedChanged(object sender, EventArgs e)
        {
            IsFormatTabChanged = true;
            SetNumberFormat();
        }
        #endregion

        private void txtCyDigits_TextChanged(object sender, EventArgs e)
        {
            // Same 0 to 16 rule as txtDigits_TextChanged, rendering the currency preview instead.
            if (0 <= Convert.ToInt32(txtCyDigits.EditValue) && Convert.ToInt32(txtCyDigits.EditValue) < 17)
            {
                IsFormatTabChanged = true;
                strNumberDigits = this.txtCyDigits.Text;
                SetCurrencyFormat();
            }
            else
            {
                ShowMsg.ShowMsgHelper.ShowMessage(ResManager.LoadKDString("小数位数的有效范围为0~16！", "002417030020462", SubSystemType.BOS));
            }
        }

        private void cmbCySymbol_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Refreshes the currency preview for the new symbol; SetCurrencyFormat also rewrites
            // the negative-item texts and the culture used.
            SetCurrencyFormat();
        }

        #region << 会计专用格式面板 事件方法 >>

        private void txtAcctDigits_TextChanged(object sender, EventArgs e)
        {
            // Same 0 to 16 rule, rendering the accounting preview.
            if (0 <= Convert.ToInt32(txtAcctDigits.EditValue) && Convert.ToInt32(txtAcctDigits.EditValue) < 17)
            {
                IsFormatTabChanged = true;
                strNumberDigits = this.txtAcctDigits.Text;
                SetAccountFormat();
            }
            else
            {
                ShowMsg.ShowMsgHelper.ShowMessage(ResManager.LoadKDString("小数位数的有效范围为0~16！", "002417030020462", SubSystemType.BOS));
            }
        }

        private void cmbAcctSymbol_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Refreshes the accounting preview; a symbol change also alters how zero is shown.
            SetAccountFormat();
        }

        #endregion

        #region << 百分比格式面板 事件方法 >>

        private void txtPercentDigits_TextChanged(object sender, EventArgs e)
        {
            // Same 0 to 16 rule; SetPercentPanel writes strNumberDigits back into this box, and it
            // was just set to this box's own text.
            if (0 <= Convert.ToInt32(txtPercentDigits.EditValue) && Convert.ToInt32(txtPercentDigits.EditValue) < 17)
            {
                IsFormatTabChanged = true;
                strNumberDigits = this.txtPercentDigits.Text;
                SetPercentPanel();
            }
            else
            {
                ShowMsg.ShowMsgHelper.ShowMessage(ResManager.LoadKDString("小数位数的有效范围为0~16！", "002417030020462", SubSystemType.BOS));
            }
        }

        #endregion

        #region << 科学计数格式面板 事件方法 >>

        private void txtScientific_TextChanged(object sender, EventArgs e)
        {
            // Same 0 to 16 rule; SetSciencePanel writes the stored count back into this box and
            // rebuilds the E pattern from it.
            if (0 <= Convert.ToInt32(txtScientific.EditValue) && Convert.ToInt32(txtScientific.EditValue) < 17)
            {
                IsFormatTabChanged = true;
                strNumberDigits = this.txtScientific.Text;
                SetSciencePanel();
            }
            else
            {
                ShowMsg.ShowMsgHelper.ShowMessage(ResManager.LoadKDString("小数位数的有效范围为0~16！", "002417030020462", SubSystemType.BOS));
            }
        }
        #endregion
    }
}
