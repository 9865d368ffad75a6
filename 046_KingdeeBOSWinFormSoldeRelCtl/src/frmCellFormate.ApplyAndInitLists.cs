/*
 * Turns the choices on a cell-format form into new range properties for the current workbook's
 * selection, and fills that form's lists and panels. The Set* methods each read one group of
 * controls and store a result in a form field (newDctHAlign, newDctFont, newDctBorder,
 * newDctBackColor and the like). Each does nothing when the workbook has no selection. SetFont is
 * the only one that can return false. The Init* methods add list items at fixed positions, and
 * SetCellTypePanelVisiable, SetNumberPanel and SetNumberFormat read those items back by index, so
 * item order must match between them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Kingdee.BOS.MeldaRo.Enums;
using Kingdee.BOS.Resource;
using Kingdee.BOS.WinForm.Ctrl;
using Kingdee.BOS.WinForm.GARTEDOR20Lib;
using Kingdee.BOS.WinForm.GARTEDORCommon.ShowMsg;

namespace Kingdee.BOS.WinForm.SoldeRelCtl
{
	public partial class frmCellFormate : KDDynamicForm
	{
		/// <summary>
		/// Picks alignment by comparing the combo captions with localized strings, so captions are
		/// matched as text, not by index. A caption that matches no branch leaves newDctHAlign or
		/// newDctVAlign as it was. Horizontal and vertical "center" share one resource key and so
		/// one caption. blnMergeCell is only ever set true here; an unchecked box leaves its
		/// earlier value. Always returns true.
		/// </summary>
		private bool SetAlign()
		{
			var flag = true;
			if (currWorkBook.Selection != null)
			{
				var horizontalCaption = cmbHorizontalAlign.SelectedItem == null ? "" : cmbHorizontalAlign.SelectedItem.ToString();
				var verticalCaption = cmbVerticalAlign.SelectedItem == null ? "" : cmbVerticalAlign.SelectedItem.ToString();
				if (horizontalCaption == ResManager.LoadKDString("常规", "002417030020417", SubSystemType.BOS, new object[0]))
				{
					newDctHAlign = currWorkBook.Selection.GetRangeNewProperty(GARTEDOREnums.enuHAlign.HorzAlignNormal);
				}
				else if (horizontalCaption == ResManager.LoadKDString("靠左", "002417030020482", SubSystemType.BOS, new object[0]))
				{
					newDctHAlign = currWorkBook.Selection.GetRangeNewProperty(GARTEDOREnums.enuHAlign.HorzAlignLeft);
				}
				else if (horizontalCaption == ResManager.LoadKDString("居中", "002417030020483", SubSystemType.BOS, new object[0]))
				{
					newDctHAlign = currWorkBook.Selection.GetRangeNewProperty(GARTEDOREnums.enuHAlign.HorzAlignCenter);
				}
				else if (horizontalCaption == ResManager.LoadKDString("靠右", "002417030020484", SubSystemType.BOS, new object[0]))
				{
					newDctHAlign = currWorkBook.Selection.GetRangeNewProperty(GARTEDOREnums.enuHAlign.HorzAlignRight);
				}
				if (verticalCaption == ResManager.LoadKDString("靠上", "002417030020485", SubSystemType.BOS, new object[0]))
				{
					newDctVAlign = currWorkBook.Selection.GetRangeNewProperty(GARTEDOREnums.enuVAlign.VertAlignTop);
				}
				else if (verticalCaption == ResManager.LoadKDString("居中", "002417030020483", SubSystemType.BOS, new object[0]))
				{
					newDctVAlign = currWorkBook.Selection.GetRangeNewProperty(GARTEDOREnums.enuVAlign.VertAlignCenter);
				}
				else if (verticalCaption == ResManager.LoadKDString("靠下", "002417030020486", SubSystemType.BOS, new object[0]))
				{
					newDctVAlign = currWorkBook.Selection.GetRangeNewProperty(GARTEDOREnums.enuVAlign.VertAlignBottom);
				}
				if (chkAutoNewLine.Checked)
				{
					autoNewLine = true;
				}
				else
				{
					autoNewLine = false;
				}
				if (chkMergeCell.Checked)
				{
					blnMergeCell = true;
				}
			}
			return flag;
		}

		/// <summary>
		/// Builds the font from name, style index and size, then the text color. It returns false
		/// only when the size is rejected, and then newDctFont and newDctForeColor are not
		/// assigned. With no font selected the name stays empty, and with an empty size box the
		/// size stays 11.
		/// </summary>
		private bool SetFont()
		{
			var result = true;
			if (currWorkBook.Selection != null)
			{
				var fontName = "";
				var fontStyle = FontStyle.Regular;
				var num = 11;
				if (lstFont.SelectedItem != null)
				{
					fontName = lstFont.SelectedItem.ToString();
				}
				if (lstFontType.SelectedItem != null)
				{
					var selectedIndex = lstFontType.SelectedIndex;
					// Style index follows the list order: 0 regular, 1 italic, 2 bold, 3 bold
					// italic. Any other index keeps Regular.
					switch (selectedIndex)
					{
						case 0:
							break;
						case 1:
							fontStyle |= FontStyle.Italic;
							break;
						case 2:
							fontStyle |= FontStyle.Bold;
							break;
						case 3:
							fontStyle = (fontStyle | FontStyle.Italic | FontStyle.Bold);
							break;
					}
				}
				if (txtFontSize.Text != "" && txtFontSize.Text != null)
				{
					// num is reset to 0 before TryParse, so non-numeric text such as "12a" parses
					// to 0 and fails the range check below.
					num = 0;
					int.TryParse(txtFontSize.Text, out num);
					// Accepts 1 to 408 only. For example, "409" and "0" both show the message and
					// return false, while "408" passes. The non-short-circuit | evaluates both
					// comparisons.
					if (0 >= num | num >= 409)
					{
						ShowMsgHelper.ShowMessage(ResManager.LoadKDString("字体大小必须介于0至409之间且为整数！", "002417030020461", SubSystemType.BOS, new object[0]));
						result = false;
						return result;
					}
				}
				// An Indeterminate checkbox adds neither flag. Since fontStyle was built from
				// scratch above, the style then carries no strikeout (and, below, no underline).
				if (chkStrikeout.CheckState != CheckState.Indeterminate)
				{
					if (chkStrikeout.Checked)
					{
						fontStyle |= FontStyle.Strikeout;
					}
					else
					{
						fontStyle &= ~FontStyle.Strikeout;
					}
				}
				if (chkUnderLine.CheckState != CheckState.Indeterminate)
				{
					if (chkUnderLine.Checked)
					{
						fontStyle |= FontStyle.Underline;
					}
					else
					{
						fontStyle &= ~FontStyle.Underline;
					}
				}
				newDctFont = currWorkBook.Selection.GetRangeNewFont(fontName, num, fontStyle);
				var color = (Color)colorFont.EditValue;
				// Color.Empty, meaning no color picked, is sent as black.
				if (color == Color.Empty)
				{
					color = Color.Black;
				}
				newDctForeColor = currWorkBook.Selection.GetRangeNewProperty(color);
			}
			return result;
		}

		/// <summary>
		/// Packs each of the six border lines (top, middle and bottom horizontals; left, middle and
		/// right verticals) into its own dictionary. Each key is prefixed with that line's name, so
		/// GetRangeNewBorder can tell which line a value belongs to. Every compound array is null.
		/// The values come from form fields set elsewhere. Always returns true.
		/// </summary>
		private bool SetBorder()
		{
			var flag = true;
			if (currWorkBook.Selection != null)
			{
				var hTopBorder = new Dictionary<string, object>();
				var hMidBorder = new Dictionary<string, object>();
				var hBottomBorder = new Dictionary<string, object>();
				var vLeftBorder = new Dictionary<string, object>();
				var vMidBorder = new Dictionary<string, object>();
				var vRightBorder = new Dictionary<string, object>();
				hTopBorder.Add("HTopColor", hTopColor);
				hTopBorder.Add("HTopWidth", hTopWidth);
				hTopBorder.Add("HTopDashStyle", hTopDashStyle);
				hTopBorder.Add("HTopVisible", blnHBorderTop);
				hTopBorder.Add("HTopCompoundArray", null);
				hMidBorder.Add("HMidColor", hMidColor);
				hMidBorder.Add("HMidWidth", hMidWidth);
				hMidBorder.Add("HMidDashStyle", hMidDashStyle);
				hMidBorder.Add("HMidVisible", blnHBorderMid);
				hMidBorder.Add("HMidCompoundArray", null);
				hBottomBorder.Add("HBottomColor", hBottomColor);
				hBottomBorder.Add("HBottomWidth", hBottomWidth);
				hBottomBorder.Add("HBottomDashStyle", hBottomDashStyle);
				hBottomBorder.Add("HBottomVisible", blnHBorderBottom);
				hBottomBorder.Add("HBottomCompoundArray", null);
				vLeftBorder.Add("VLeftColor", vLeftColor);
				vLeftBorder.Add("VLeftWidth", vLeftWidth);
				vLeftBorder.Add("VLeftDashStyle", vLeftDashStyle);
				vLeftBorder.Add("VLeftVisible", blnVBorderLeft);
				vLeftBorder.Add("VLeftCompoundArray", null);
				vMidBorder.Add("VMidColor", vMidColor);
				vMidBorder.Add("VMidWidth", vMidWidth);
				vMidBorder.Add("VMidDashStyle", vMidDashStyle);
				vMidBorder.Add("VMidVisible", blnVBorderMid);
				vMidBorder.Add("VMidCompoundArray", null);
				vRightBorder.Add("VRightColor", vRightColor);
				vRightBorder.Add("VRightWidth", vRightWidth);
				vRightBorder.Add("VRightDashStyle", vRightDashStyle);
				vRightBorder.Add("VRightVisible", blnVBorderRight);
				vRightBorder.Add("VRightCompoundArray", null);
				newDctBorder = currWorkBook.Selection.GetRangeNewBorder(hTopBorder, hMidBorder, hBottomBorder, vLeftBorder, vMidBorder, vRightBorder);
			}
			return flag;
		}

		private bool SetBackGround()
		{
			var flag = true;
			if (currWorkBook.Selection != null)
			{
				// A Transparent pick leaves newDctBackColor unchanged, so no background change is
				// produced.
				var color = (Color)backColor.EditValue;
				if (color != Color.Transparent)
				{
					newDctBackColor = currWorkBook.Selection.GetRangeNewProperty(color);
				}
			}
			return flag;
		}

		/// <summary>
		/// Reads the selection but changes no field and always returns true.
		/// </summary>
		private bool SetProtect()
		{
			var result = true;
			var selection = currWorkBook.Selection;
			return result;
		}

		/// <summary>
		/// The insertion order here gives the indexes 0 to 10 that SetCellTypePanelVisiable
		/// switches on: 0 general, 1 number, 2 date, and so on to 10 custom. Reordering items needs
		/// the same change there.
		/// </summary>
		private void InitCellType()
		{
			lstCellType.Items.Add(ResManager.LoadKDString("常规", "002417030020417", SubSystemType.BOS, new object[0]));
			lstCellType.Items.Add(ResManager.LoadKDString("数值", "002417030020487", SubSystemType.BOS, new object[0]));
			lstCellType.Items.Add(ResManager.LoadKDString("日期", "002417030020240", SubSystemType.BOS, new object[0]));
			lstCellType.Items.Add(ResManager.LoadKDString("时间", "002417030020347", SubSystemType.BOS, new object[0]));
			lstCellType.Items.Add(ResManager.LoadKDString("货币", "002417030020488", SubSystemType.BOS, new object[0]));
			lstCellType.Items.Add(ResManager.LoadKDString("会计专用", "002417030031750", SubSystemType.BOS, new object[0]));
			lstCellType.Items.Add(ResManager.LoadKDString("百分比", "002417030020489", SubSystemType.BOS, new object[0]));
			lstCellType.Items.Add(ResManager.LoadKDString("科学记数", "002417030020490", SubSystemType.BOS, new object[0]));
			lstCellType.Items.Add(ResManager.LoadKDString("文本", "002417030020491", SubSystemType.BOS, new object[0]));
			lstCellType.Items.Add(ResManager.LoadKDString("特殊", "002417030020492", SubSystemType.BOS, new object[0]));
			lstCellType.Items.Add(ResManager.LoadKDString("自定义", "002417030020493", SubSystemType.BOS, new object[0]));
		}

		/// <summary>
		/// Brings the panel for the given cell-type index to the front and makes it enabled and
		/// visible. Other panels are not hidden here; being brought forward is what puts this one
		/// on top.
		/// </summary>
		private void SetCellTypePanelVisiable(int cellTypeIndex)
		{
			var num = cellTypeIndex;
			switch (num)
			{
				case 0:
					panelGeneral.BringToFront();
					panelGeneral.Enabled = true;
					panelGeneral.Visible = true;
					break;
				case 1:
					panelNumber.BringToFront();
					panelNumber.Enabled = true;
					panelNumber.Visible = true;
					break;
				case 2:
					panelDate.BringToFront();
					panelDate.Enabled = true;
					panelDate.Visible = true;
					break;
				case 3:
					panelTime.BringToFront();
					panelTime.Enabled = true;
					panelTime.Visible = true;
					break;
				case 4:
					panelCurrency.BringToFront();
					panelCurrency.Enabled = true;
					panelCurrency.Visible = true;
					break;
				case 5:
					panelAccount.BringToFront();
					panelAccount.Enabled = true;
					panelAccount.Visible = true;
					break;
				case 6:
					panelPercent.BringToFront();
					panelPercent.Enabled = true;
					panelPercent.Visible = true;
					break;
				case 7:
					panelScientific.BringToFront();
					panelScientific.Enabled = true;
					panelScientific.Visible = true;
					break;
				case 8:
					panelText.BringToFront();
					panelText.Enabled = true;
					panelText.Visible = true;
					break;
				case 9:
					panelSpecial.BringToFront();
					panelSpecial.Enabled = true;
					panelSpecial.Visible = true;
					break;
				case 10:
					panelCustomer.BringToFront();
					panelCustomer.Enabled = true;
					panelCustomer.Visible = true;
					break;
				// Any index outside 0 to 10, such as -1 when the list has no selection, falls back
				// to the general panel.
				default:
					panelGeneral.BringToFront();
					panelGeneral.Enabled = true;
					panelGeneral.Visible = true;
					break;
			}
		}

		/// <summary>
		/// Four fixed slots read by index elsewhere. Slots 0 and 1 use parentheses, and 2 and 3 a
		/// minus sign. Slots 0 and 3 are red, 1 and 2 black. SetNumberPanel selects a slot from
		/// these two traits, and SetNumberFormat rewrites their text.
		/// </summary>
		private void InitListNegative()
		{
			lstViewNegative.Items.Add("(1234.10)");
			lstViewNegative.Items.Add("(1234.10)");
			lstViewNegative.Items.Add("-1234.10");
			lstViewNegative.Items.Add("-1234.10");
			lstViewNegative.Items[0].ForeColor = Color.Red;
			lstViewNegative.Items[1].ForeColor = Color.Black;
			lstViewNegative.Items[2].ForeColor = Color.Black;
			lstViewNegative.Items[3].ForeColor = Color.Red;
		}

		/// <summary>
		/// Sample renderings shown as date format choices. Entries with Chinese characters go
		/// through ResManager, and purely numeric or English ones are added as literals.
		/// </summary>
		private void InitListDate()
		{
			lstDate.Items.Add("*2001/3/14");
			lstDate.Items.Add(ResManager.LoadKDString("*2001年3月14日", "002417030020494", SubSystemType.BOS, new object[0]));
			lstDate.Items.Add(ResManager.LoadKDString("2001年3月14日", "002417030020495", SubSystemType.BOS, new object[0]));
			lstDate.Items.Add(ResManager.LoadKDString("2001年3月", "002417030020496", SubSystemType.BOS, new object[0]));
			lstDate.Items.Add(ResManager.LoadKDString("3月14日", "002417030020497", SubSystemType.BOS, new object[0]));
			lstDate.Items.Add(ResManager.LoadKDString("星期三", "002417030020466", SubSystemType.BOS, new object[0]));
			lstDate.Items.Add(ResManager.LoadKDString("周三", "002417030020473", SubSystemType.BOS, new object[0]));
			lstDate.Items.Add("2001-3-14");
			lstDate.Items.Add("2001-3-14 1:30 PM");
			lstDate.Items.Add("2001-3-14 13:30");
			lstDate.Items.Add("01-3-14");
			lstDate.Items.Add("3-14");
			lstDate.Items.Add("3-14-01");
			lstDate.Items.Add("03-14-01");
			lstDate.Items.Add("14-Mar");
			lstDate.Items.Add("14-Mar-01");
			lstDate.Items.Add("Mar-01");
			lstDate.Items.Add("March-01");
			lstDate.Items.Add("Mar");
		}

		/// <summary>
		/// Time format samples follow the same pattern: literals for digit forms, localized strings
		/// for forms with Chinese units.
		/// </summary>
		private void InitListTime()
		{
			lstTime.Items.Add("*13:30:55");
			lstTime.Items.Add("13:30");
			lstTime.Items.Add("1:30 PM");
			lstTime.Items.Add("13:30:55");
			lstTime.Items.Add("13:30:55 PM");
			lstTime.Items.Add(ResManager.LoadKDString("13时30分", "002417030020498", SubSystemType.BOS, new object[0]));
			lstTime.Items.Add(ResManager.LoadKDString("13时30分55秒", "002417030020499", SubSystemType.BOS, new object[0]));
		}

		/// <summary>
		/// Slot 0 is the localized "none" entry, followed by three currency symbols.
		/// </summary>
		private void InitCmbCySymbol()
		{
			cmbCySymbol.Properties.Items.Add(ResManager.LoadKDString("无", "002417030022523", SubSystemType.BOS, new object[0]));
			cmbCySymbol.Properties.Items.Add("¥");
			cmbCySymbol.Properties.Items.Add("$");
			cmbCySymbol.Properties.Items.Add("£");
		}

		/// <summary>
		/// Same four entries as the currency symbol list, with "none" at slot 0.
		/// </summary>
		private void InitCmbAcctSymbol()
		{
			cmbAcctSymbol.Properties.Items.Add(ResManager.LoadKDString("无", "002417030022523", SubSystemType.BOS, new object[0]));
			cmbAcctSymbol.Properties.Items.Add("¥");
			cmbAcctSymbol.Properties.Items.Add("$");
			cmbAcctSymbol.Properties.Items.Add("£");
		}

		/// <summary>
		/// Mirrors InitListNegative with a currency symbol and thousands separator, keeping the
		/// same paren/minus and red/black layout per slot.
		/// </summary>
		private void InitListCyNegative()
		{
			lstViewCyNegative.Items.Add("(¥1,234.10)");
			lstViewCyNegative.Items.Add("(¥1,234.10)");
			lstViewCyNegative.Items.Add("¥-1,234.10");
			lstViewCyNegative.Items.Add("¥-1,234.10");
			lstViewCyNegative.Items[0].ForeColor = Color.Red;
			lstViewCyNegative.Items[1].ForeColor = Color.Black;
			lstViewCyNegative.Items[2].ForeColor = Color.Black;
			lstViewCyNegative.Items[3].ForeColor = Color.Red;
		}

		private void InitListSpecial()
		{
			lstSpecial.Items.Add(ResManager.LoadKDString("邮政编码", "002417030020500", SubSystemType.BOS, new object[0]));
			lstSpecial.Items.Add(ResManager.LoadKDString("中文小写数字", "002417030020501", SubSystemType.BOS, new object[0]));
			lstSpecial.Items.Add(ResManager.LoadKDString("中文大写数字", "002417030020502", SubSystemType.BOS, new object[0]));
		}

		/// <summary>
		/// Custom number format strings. Where a semicolon appears, the part before it formats
		/// positive values and the part after it formats negative ones.
		/// </summary>
		private void InitListCustomer()
		{
			lstCustomer.Items.Add("0");
			lstCustomer.Items.Add("0.00");
			lstCustomer.Items.Add("###0.00;(###0.00)");
			lstCustomer.Items.Add("###0.00;-###0.00");
			lstCustomer.Items.Add("#,##0.00;(#,##0.00)");
			lstCustomer.Items.Add("#,##0.00;-#,##0.00");
			lstCustomer.Items.Add("¥###0.00;(¥###0.00)");
			lstCustomer.Items.Add("¥###0.00;¥-###0.00");
			lstCustomer.Items.Add("¥#,##0.00;(¥#,##0.00)");
			lstCustomer.Items.Add("¥#,##0.00;¥-#,##0.00");
			lstCustomer.Items.Add("0.00E+000");
			lstCustomer.Items.Add("0.00%");
			lstCustomer.Items.Add("###0.00%;-###0.00%");
			lstCustomer.Items.Add("#,##0.00%;-#,##0.00%");
		}

		/// <summary>
		/// Shows the example text as it is, with no formatting, and clears the per-type
		/// description.
		/// </summary>
		private void SetGeneralPanel()
		{
			lblExample.Text = strExampleText;
			lblGernalDesc.Text = ResManager.LoadKDString("常规单元格格式不包括任何特定的数字格式。", "002417030020503", SubSystemType.BOS, new object[0]);
			lblCellTypeDesc.Text = "";
		}

		private void SetNumberPanel()
		{
			txtDigits.Text = strNumberDigits;
			// A KDNumberFormat supplies the separator flag directly. Otherwise it is guessed from
			// the displayed text: "1,234" has a comma at index 1, giving true, while ",5" has it
			// at index 0 and gives false.
			if (currWorkBook.ActiveCell.Format is KDNumberFormat)
			{
				chkUseThousand.Checked = ((KDNumberFormat)currWorkBook.ActiveCell.Format).ShowSeparator;
			}
			else
			{
				chkUseThousand.Checked = currWorkBook.ActiveCell.Text.Trim().IndexOf(",") > 0;
			}
			lstViewNegative.Focus();
			// Chooses the negative-style slot from two traits. Red with parentheses in the cell
			// text gives slot 0, red without gives 3, black with parentheses gives 1, and black
			// without gives 2.
			if (blnNegativeRed)
			{
				if (currWorkBook.ActiveCell.Text.Trim().Contains("(") && currWorkBook.ActiveCell.Text.Trim().Contains(")"))
				{
					lstViewNegative.Items[0].Selected = true;
				}
				else
				{
					lstViewNegative.Items[3].Selected = true;
				}
			}
			else if (currWorkBook.ActiveCell.Text.Trim().Contains("(") && currWorkBook.ActiveCell.Text.Trim().Contains(")"))
			{
				lstViewNegative.Items[1].Selected = true;
			}
			else
			{
				lstViewNegative.Items[2].Selected = true;
			}
			lblCellTypeDesc.Text = ResManager.LoadKDString("数值格式用于一般数字的表示。货币格式则提供货币值计算的专用格式。", "002417030020504", SubSystemType.BOS, new object[0]);
		}

		/// <summary>
		/// Rebuilds the negative-style samples and the composite format string from the separator
		/// box and digit count, then renders strExampleValue with them into lblExample. blnParseOK
		/// keeps whether that value was numeric.
		/// </summary>
		private void SetNumberFormat()
		{
			var text = "0";
			int num;
			var integerSample = "";
			strExampleFormater = "";
			if (chkUseThousand.Checked)
			{
				integerSample = "1,234";
			}
			else
			{
				integerSample = "1234";
			}
			var negativeSample = integerSample;
			// Unparsable digit text leaves num at 0, giving no decimals.
			int.TryParse(txtDigits.EditValue.ToString().Trim(), out num);
			if (num > 0)
			{
				// Takes the last num characters of strNumberSample as the decimal sample, so num
				// must not exceed its length.
				negativeSample = integerSample + "." + strNumberSample.Substring(strNumberSample.Length - num);
			}
			lstViewNegative.Items[0].Text = "(" + negativeSample + ")";
			lstViewNegative.Items[1].Text = "(" + negativeSample + ")";
			lstViewNegative.Items[2].Text = "-" + negativeSample;
			lstViewNegative.Items[3].Text = "-" + negativeSample;
			if (chkUseThousand.Checked)
			{
				if (num > 0)
				{
					// "0".PadRight(num, '0') yields num zeros. For example, num = 2 gives
					// "{0:0,0.00}", which renders 1234.5 as "1,234.50".
					strExampleFormater = "{0:0,0." + text.PadRight(num, '0') + "}";
				}
				else
				{
					strExampleFormater = "{0:0,0.}";
				}
			}
			else if (num > 0)
			{
				strExampleFormater = "{0:0." + text.PadRight(num, '0') + "}";
			}
			else
			{
				strExampleFormater = "{0:0.}";
			}
			// Colors are set again on every call to keep the red/black pattern of each slot.
			lstViewNegative.Items[0].ForeColor = Color.Red;
			lstViewNegative.Items[1].ForeColor = Color.Black;
			lstViewNegative.Items[2].ForeColor = Color.Black;
			lstViewNegative.Items[3].ForeColor = Color.Red;
			var exampleNumber = default(double);
			blnParseOK = double.TryParse(strExampleValue, out exampleNumber);
			if (blnParseOK)
			{
				var exampleText = string.Format(strExampleFormater, exampleNumber);
				// When a parenthesis slot is selected, the minus sign is removed and the text
				// wrapped instead. For example, -1234.5 with the separator and 2 digits becomes
				// "-1,234.50" and then "(1,234.50)". The label's color is not changed here.
				if (exampleNumber < 0.0 && (lstViewNegative.Items[0].Selected || lstViewNegative.Items[1].Selected))
				{
					exampleText = "(" + exampleText.Replace("-", "") + ")";
				}
				lblExample.Text = exampleText;
			}
			else
			{
				// Non-numeric example values are shown unformatted.
				lblExample.Text = strExampleValue;
			}
		}
	}
}
