/*
 * Static helpers with no shared state: VB-style color conversion, string format checks,
 * spreadsheet address conversion, Win32 calls for Notepad and screen metrics, currency unit
 * labels, and rewriting of a login URL for the current web request. Column letters go through
 * ConvertTo26, which counts A as 1, and ConvertFrom26, which counts A as 0; RCToA1Format depends
 * on the zero-based side. The URL path runs GetRptLoginUrl, then ConvertToRequestUrl, then
 * CheckNeedReplace and IsPrivateIP, and it reads configuration values and the current HttpContext
 * request, so it must run inside a web request.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;

using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.MeldaRo.Util
{
    public class Tools
    {
        /// <summary>
        /// Win32 fills the POINTAPI with the cursor position in screen pixels; a nonzero return
        /// means success.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        public static extern int GetCursorPos(ref POINTAPI lpPoint);

        /// <summary>
        /// This overload marshals lParam as a string, as WM_SETTEXT in WirteToTextFile needs; the
        /// int overload below serves EM_SETSEL, whose arguments are numbers.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("User32.DLL")]
        public static extern int SendMessage(IntPtr hWnd, uint Msg, int wParam, string lParam);

        [System.Runtime.InteropServices.DllImport("User32.DLL")]
        public static extern int SendMessage(IntPtr hWnd, uint Msg, int wParam, int lParam);

        [System.Runtime.InteropServices.DllImport("User32.DLL")]
        public static extern IntPtr FindWindowEx(IntPtr hwndParent, IntPtr hwndChildAfter, string lpszClass, string lpszWindow);

        [System.Runtime.InteropServices.DllImport("User32.DLL")]
        public static extern IntPtr GetWindow(IntPtr hWnd, uint nCmd);

        //获取指定设备的专有信息
        //http://msdn.microsoft.com/library/default.asp?url=/library/en-us/gdi/devcons_4dvi.asp
        [System.Runtime.InteropServices.DllImport("gdi32.dll")]
        private static extern int GetDeviceCaps(
            IntPtr hdc,         // handle to DC
            int Index);

        #region 颜色转换

        /// <summary>
        /// 将VB颜色转成.NET颜色
        /// </summary>
        /// <param name="iColor"></param>
        /// <returns></returns>
        public static Color FromVBColor(int iColor)
        {
            //依次为
            int R = iColor & 0xFF; //R
            // VB colors are laid out as 0x00BBGGRR with red in the low byte, so each 8-bit shift
            // exposes the next channel: 0x00FF8000 gives R 0, G 128, B 255.
            iColor >>= 8;
            int G = iColor & 0xFF; //G
            iColor >>= 8;
            // Only the low 24 bits are read, so -1 comes out as white; FromChartColor handles -1
            // before it gets here.
            int B = iColor & 0xFF; //B

            // Alpha is forced to 255 because the VB value carries no transparency.
            return Color.FromArgb(0xff, R, G, B);
        }

        /// <summary>
        /// 将.NET颜色转成VB颜色
        /// </summary>
        /// <param name="cColor"></param>
        /// <returns></returns>
        public static int ToVBColor(Color cColor)
        {
            // Inverse of FromVBColor, with blue in bits 16-23, green in 8-15 and red in 0-7; alpha
            // is dropped, so a half-transparent color comes back opaque.
            int iColor = 0;

            //B
            iColor += cColor.B << 16;
            //G
            iColor += cColor.G << 8;
            //R
            iColor += cColor.R;

            return iColor;
        }

        /// <summary>
        /// 将VB图表颜色转换为.NET颜色
        /// </summary>
        /// <param name="iColor"></param>
        /// <returns></returns>
        public static Color FromChartColor(int iColor)
        {
            // -1 is the chart value for no color and maps to Color.Empty; passed to FromVBColor it
            // would read as white.
            if (iColor == -1)
                return Color.Empty;
            else
                return FromVBColor(iColor); ;
        }

        /// <summary>
        /// 将.NET颜色转换为VB图表颜色
        /// </summary>
        /// <param name="cColor"></param>
        /// <returns></returns>
        public static int ToChartColor(Color cColor)
        {
            // Only a value equal to Color.Empty maps back to -1; every other color, even a
            // transparent one, goes through ToVBColor and loses its alpha.
            if (cColor == Color.Empty)
                return -1;
            else
                return ToVBColor(cColor);
        }

        #endregion

        #region 各种格式判断

        /// <summary>
        /// After trimming, the value may have an optional sign, optional integer digits, an
        /// optional point and must end in at least one digit: "-3", ".5" and "+1.25" pass, "5." and
        /// "1e3" fail. Null throws at Trim.
        /// </summary>
        public static bool IsNumeric(string value)
        {
            value = value.Trim();
            if (value.Length == 0)
                return false;
            else if (!Regex.IsMatch(value, @"^[+-]?\d*[.]?\d+$"))
                return false;
            else if (value.Length != System.Text.Encoding.Default.GetByteCount(value))
                return false;
            else
                return true;
        }

        /// <summary>
        /// Same three checks as IsNumeric, but no decimal point is allowed: "+12" passes, "1.0"
        /// fails.
        /// </summary>
        public static bool IsInteger(string value)
        {
            value = value.Trim();
            if (value.Length == 0)
                return false;
            else if (!Regex.IsMatch(value, @"^[+-]?\d+$"))
                return false;
            else if (value.Length != System.Text.Encoding.Default.GetByteCount(value))
                return false;
            else
                return true;
        }

        /// <summary>
        /// Digits only with no sign; leading zeros are kept, so "007" passes.
        /// </summary>
        public static bool IsValidAboveZeroInteger(string value)
        {
            value = value.Trim();
            if (value.Length == 0)
                return false;
            else if (!Regex.IsMatch(value, @"^\d+$"))
                return false;
            else if (value.Length != System.Text.Encoding.Default.GetByteCount(value))
                return false;
            else
                return true;
        }

        /// <summary>
        /// 从1000年开始，而不是从0000年......
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static bool IsValidYear(string value)
        {
            value = value.Trim();
            if (value.Length == 0)
                return false;

            // Four digits with a nonzero first digit, so the upper end is 9999 and "0999" fails.
            return System.Text.RegularExpressions.Regex.IsMatch(value, @"^[1-9][0-9]{3}$");
        }

        public static bool IsYear(string value)
        {
            value = value.Trim();
            if (value.Length == 0)
                return false;

            //年份可以有负数
            return !System.Text.RegularExpressions.Regex.IsMatch(value, @"^[0]$|^[-][1-9]$|^[1-9][0-9]{3}$");
        }

        /// <summary>
        /// 判断期间是否整型
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static bool IsPeriod(string value)
        {
            value = value.Trim();
            if (value.Length == 0)
                return false;

            //期间可以有负数
            return !System.Text.RegularExpressions.Regex.IsMatch(value, @"^[+-]?\d+$");
        }

        public static bool IsValidMonth(string value)
        {
            value = value.Trim();
            if (value.Length == 0)
                return false;

            // Accepts 1 to 12 and allows a leading zero only for 1 to 9: "07" passes, "00" and
            // "012" fail.
            return System.Text.RegularExpressions.Regex.IsMatch(value, @"^0?[1-9]$|^1[0-2]$");
        }

        public static bool IsValidDay(string value)
        {
            value = value.Trim();
            if (value.Length == 0)
                return false;

            // Only the day text is checked, not whether that day exists in any given month.
            return System.Text.RegularExpressions.Regex.IsMatch(value, @"^0?[1-9]$|^[1-2][0-9]$|^3[0,1]$");
        }

        public static bool IsValidDate(string value)
        {
            value = value.Trim();
            if (value.Length == 0)
                return false;

            //允许判断时间差！
            bool bNegativeOffsetDate = System.Text.RegularExpressions.Regex.IsMatch(value, @"^[-]\d+$");

            // A minus sign followed by digits is taken as an offset and accepted. Otherwise the
            // value needs four digits, then one or two digits, then one or two digits, and \1
            // forces both separators (-, / or .) to be the same. No calendar check is made.
            return bNegativeOffsetDate
                || System.Text.RegularExpressions.Regex.IsMatch(value, @"^\d{4}(\-|\/|\.)\d{1,2}\1\d{1,2}$");
        }

        /// <summary>
        /// 是否前后包含空格
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static bool IsStartOrEndBlank(string value)
        {
            // Null, empty and all-whitespace input give false, so true comes back only for text
            // with visible characters and a leading or trailing blank.
            if (Kingdee.BOS.Util.ObjectUtils.IsNullOrEmptyOrWhiteSpace(value))
            {
                return false;
            }

            return  value.Trim().Length != value.Length;
        }

        public static bool IsValidFlex(string flex)
        {
            if (Kingdee.BOS.Util.ObjectUtils.IsNullOrEmptyOrWhiteSpace(flex)) return false;

            // The value is a list of items separated by '|', each expected inside square brackets
            // and made of two or three parts separated by "~+~".
            string[] flexItemArray = flex.Split(new char[] { '|' });

            int flexItemCount = 0;

            foreach (var item in flexItemArray)
            {
                if (!item.StartsWith("[") || !item.EndsWith("]"))
                {
                    return true;
                }
                else
                {
                    // StringSplitOptions.None keeps empty parts, so "[a~+~]" counts as 2 and "[a]"
                    // as 1; the brackets stay attached to the outer parts.
                    flexItemCount = item.Split(new string[] { "~+~" }, StringSplitOptions.None).Length;
                    if (flexItemCount != 2 && flexItemCount != 3)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// 获取当前账簿下，取数函数可取的数据类型×币别组合
        /// </summary>
        /// <param name="funcName"></param>
        /// <returns></returns>
        public static IList<string> GetAllFecthType(string funcName = "Acct")
        {
            IList<string> allFecthType = new List<string>();
            // The name is matched case-insensitively, so "ACCT" and "acct" give the same long
            // list. A name matching no case returns an empty list, null throws at
            // ToLowerInvariant, and each call builds a new list that the caller may change.
            switch (funcName.ToLowerInvariant())
            {
                case "acct":
                    //非数量非外币
                    allFecthType.Add("C");
                    allFecthType.Add("JC");
                    allFecthType.Add("DC");
                    allFecthType.Add("AC");
                    allFecthType.Add("TC");
                    allFecthType.Add("TJC");
                    allFecthType.Add("TDC");
                    allFecthType.Add("TAC");

                    allFecthType.Add("Y");
                    allFecthType.Add("JY");
                    allFecthType.Add("DY");
                    allFecthType.Add("AY");
                    allFecthType.Add("JF");
                    allFecthType.Add("DF");
                    allFecthType.Add("JL");
                    allFecthType.Add("DL");
                    allFecthType.Add("SY");
                    allFecthType.Add("SL");
                    allFecthType.Add("TY");
                    allFecthType.Add("TJY");
                    allFecthType.Add("TDY");
                    allFecthType.Add("TAY");
                    allFecthType.Add("TJF");
                    allFecthType.Add("TDF");
                    allFecthType.Add("TJL");
                    allFecthType.Add("TDL");
                    allFecthType.Add("TSY");
                    allFecthType.Add("TSL");

                    //非数量汇率影响
                    allFecthType.Add("QC");
                    allFecthType.Add("QY");
                    allFecthType.Add("QJF");
                    allFecthType.Add("QDF");
                    allFecthType.Add("QJL");
                    allFecthType.Add("QDL");

                    //数量
                    allFecthType.Add("BG");
                    allFecthType.Add("BD");
                    allFecthType.Add("BJG");
                    allFecthType.Add("BDG");
                    allFecthType.Add("TBG");
                    allFecthType.Add("TBD");
                    allFecthType.Add("TBJG");
                    allFecthType.Add("TBDG");

                    break;
                // acctext returns a subset of the acct codes in its own order.
                case "acctext":
                    allFecthType.Add("JF");
                    allFecthType.Add("DF");

                    allFecthType.Add("QC");
                    allFecthType.Add("QY");
                    allFecthType.Add("QJF");
                    allFecthType.Add("QDF");

                    allFecthType.Add("C");
                    allFecthType.Add("Y");
                    break;
                case "acctcash":
                    allFecthType.Add("Z");
                    allFecthType.Add("Y");

                    break;
                // acctcash and acctcashext return the same two codes.
                case "acctcashext":
                    allFecthType.Add("Z");
                    allFecthType.Add("Y");
                    break;
            }

            return allFecthType;
        }

        //判断是否合法名字
        //不能包含以下字符: * / \ & % $ # < > "
        public static bool IsValidName(string sNewName)
        {
            // Trim throws on null; an empty name after trimming fails, and a name fails if any
            // listed character appears anywhere in it.
            string sName = sNewName.Trim();

            if (sName.Length == 0)
                return false;

            bool bInValid = System.Text.RegularExpressions.Regex.IsMatch(sName, @"[*/\\&%$#<>\x22]");
            return !bInValid;
        }

        /// <summary>
        /// 验证编码是否合法(字母、数字和下划线)
        /// </summary>
        /// <param name="sNewNumber"></param>
        /// <returns></returns>
        public static bool IsValidNumber(string sNewNumber)
        {
            string sNumber = sNewNumber;

            // Null throws here; the value is not trimmed, so a leading or trailing space fails the
            // \w test below.
            if (sNumber.Length == 0) return false;


            // In .NET, \w also matches Unicode letters such as Chinese characters, not only ASCII
            // letters, digits and underscore.
            return System.Text.RegularExpressions.Regex.IsMatch(sNumber, @"^\w*$");
        }
        /// <summary>
        /// 检查表名是否合法，主要是是否有特殊字符,如*..............
        /// </summary>
        /// <param name="sName"></param>
        /// <returns></returns>
        public static bool CheckSheetNameValid(string sName)
        {
            bool bRet = true;
            string strName = sName.Trim();
            strName = strName.Replace("\r", "");
            strName = strName.Replace("\n", "");
            int index = 0;
            int nLen = strName.Length;
            char[] charArray = strName.ToCharArray();
            // Every character in the range 0 to 255 that is not an ASCII letter or digit makes the
            // result false, while characters above 255, such as Chinese, are allowed. "Sheet1" and
            // "表1" pass, "Sheet 1" and "A_B" fail, and an empty name passes.
            foreach (char c in charArray)
            {
                index = (int)c;
                // 65-90 are A-Z, 97-122 are a-z and 48-57 are 0-9.
                if (!((index >= 65 && index <= 90) || (index >= 97 && index <= 122) || (index >= 48 && index <= 57)))
                {
                    if (index >= 0 && index <= 255)
                    {
                        bRet = false;
                    }
                }
            }
            return bRet;
        }

        #endregion

        /// <summary>
        /// 26进制转10进制，只针对ASC码表字母
        /// </summary>
        /// <param name="ascString"></param>
        /// <returns></returns>
        public static int ConvertTo26(string ascString)
        {
            int nRet = 0;
            int nEx = 0;
            for (int i = ascString.Length - 1; i >= 0; i--)
            {
                // '@' is the character just before 'A', so A is 1 and Z is 26, and each position
                // is weighted by 26^k from the right: "AB" = 1*26 + 2 = 28 and "ZZ" = 702. An
                // empty string gives 0.
                int nNum = ascString[i] - (int)'@';
                nRet += nNum * (int)System.Math.Pow(26, nEx);
                nEx++;
            }

            return nRet;
        }

        /// <summary>
        /// 26进制转ASC码，只针对ASC码表字母
        /// </summary>
        /// <param name="number"></param>
        /// <returns></returns>
        public static string ConvertFrom26(int number)
        {
            // Unlike ConvertTo26, numbering here starts at 0: 0 gives "A", 25 gives "Z" and 26
            // gives "AA". A negative number returns an empty string.
            if (number < 0)
                return string.Empty;

            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            do
            {
                // Every letter after the rightmost one is shifted down by one, because there is no
                // zero letter. For 27: 27 % 26 = 1 gives "B" and number becomes 1; the next pass
                // decrements it to 0, giving "A", so the result is "AB", which ConvertTo26 maps
                // back to 28.
                if (builder.Length > 0) number--;
                builder = builder.Insert(0, (char)((number % 26) + (int)'A'));
                number = (number - (number % 26)) / 26;
            } while (number > 0);
            return builder.ToString();
        }

        /// <summary>
        /// A1格式转数组
        /// </summary>
        /// <param name="a1FormatString"></param>
        /// <returns></returns>
        public static int[] ConvertA1ToNumber(string a1FormatString)
        {
            // Dollar signs for absolute references are dropped. The result is [firstRow, firstCol,
            // lastRow, lastCol], with 1-based columns from ConvertTo26.
            a1FormatString = a1FormatString.Replace("$", "");
            int[] result = new int[4];
            string[] split = a1FormatString.Split(':');
            Match m = Regex.Match(split[0], @"^[A-Za-z]+");
            result[1] = ConvertTo26(m.Value);
            split[0] = split[0].Substring(m.Value.Length);
            // The row must be a number without a leading zero, or "*", which becomes row 0. If
            // neither matches, m.Value is empty and Convert.ToInt32 throws a FormatException.
            m = Regex.Match(split[0], @"^[1-9][0-9]*$|^\*$");
            if (m.Value == "*")
                result[0] = 0;
            else
                result[0] = Convert.ToInt32(m.Value);

            if (split.Length > 1)
            {
                m = Regex.Match(split[1], @"^[A-Za-z]+");
                result[3] = ConvertTo26(m.Value);
                split[1] = split[1].Substring(m.Value.Length);
                m = Regex.Match(split[1], @"^[1-9][0-9]*$|^\*$");
                if (m.Value == "*")
                    result[2] = 0;
                else
                    result[2] = Convert.ToInt32(m.Value);
            }
            else
            {
                // A single cell becomes a one-cell range whose two corners are equal.
                result[2] = result[0];
                result[3] = result[1];
            }

            // The corners are put in order so rows and columns each run low to high: "$B$3:A1"
            // first yields [3,2,1,1] and ends as [1,1,3,2].
            if (result[0] > result[2])
            {
                int temp = result[0];
                result[0] = result[2];
                result[2] = temp;
            }

            if (result[1] > result[3])
            {
                int temp = result[1];
                result[1] = result[3];
                result[3] = temp;
            }

            return result;
        }

        /// <summary>
        /// 将RC公式转为A1公式
        /// </summary>
        /// <param name="col"></param>
        /// <param name="row"></param>
        /// <param name="formula"></param>
        public static string RCToA1Format(int col, int row, string formula)
        {
            // Matches R and C, each with an optional bracketed signed offset, such as "RC",
            // "R[2]C" and "R[-1]C[3]"; a bare R or C means offset 0.
            var rcMatches = Regex.Matches(formula, @"R(\[-?[0-9]+\])?C(\[-?[0-9]+\])?");
            if (rcMatches.Count > 0)
            {
                // Longer matches go first, so "R[1]C" is not replaced inside "R[1]C[1]".
                foreach (Match match in rcMatches.Cast<Match>().OrderByDescending(m => m.Length))
                {
                    // Removing R and the brackets, then splitting on C, leaves the row offset and
                    // the column offset, each empty when no bracket was given: "R[-1]C[2]" becomes
                    // "-1" and "2".
                    var rc = match.Value.Replace("R", "").Replace("[", "").Replace("]", "").Split('C');
                    if (rc.Length >= 2)
                    {
                        int rcCol;
                        int rcRow;

                        if (string.IsNullOrWhiteSpace(rc[0]))
                            rcRow = 0;
                        else
                            rcRow = Convert.ToInt32(rc[0]);

                        if (string.IsNullOrWhiteSpace(rc[1]))
                            rcCol = 0;
                        else
                            rcCol = Convert.ToInt32(rc[1]);
                        // Offsets are relative to the given cell. The column goes to the
                        // zero-based ConvertFrom26, and the row gets +1 for display: col 0, row 4
                        // and "R[-1]C[2]" give column 2, which is "C", and row 3 + 1, so the
                        // result is "C4".
                        rcRow += row;
                        rcCol += col;
                        string conStr = string.Format("{0}{1}", ConvertFrom26(rcCol), rcRow + 1);
                        // String.Replace changes every occurrence of this match text, so a
                        // reference that appears several times is converted in one pass.
                        formula = formula.Replace(match.Value, conStr);
                    }
                }
            }

            return formula;
        }
        /// <summary>
        /// 写到Windows的记事本
        /// </summary>
        /// <param name="text"></param>
        public static void WirteToTextFile(string text)
        {
            uint WM_SETTEXT = 12;
            uint EM_SETSEL = 177;
            Process notepad = Process.Start("notepad.exe");
            // Polls until Notepad has created its main window; Refresh is needed because Process
            // caches MainWindowHandle.
            while (notepad.MainWindowHandle == IntPtr.Zero)
            {
                notepad.Refresh();
            }
            // Notepad's text area is its child window of class "Edit".
            IntPtr child = FindWindowEx(notepad.MainWindowHandle, IntPtr.Zero, "Edit", null);
            // WM_SETTEXT replaces the editor content with the text; EM_SETSEL with int.MaxValue
            // for both ends then places the caret at the end.
            SendMessage(child, WM_SETTEXT, 0, text);
            SendMessage(child, EM_SETSEL, int.MaxValue, int.MaxValue);
        }
        /// <summary>
        /// 怎么会找不到这样的方法
        /// </summary>
        /// <param name="n1"></param>
        /// <param name="n2"></param>
        /// <returns></returns>
        public static long HashToLong(int n1, int n2)
        {
            // n1 fills the high 32 bits and n2 is added as a signed value: (1, 2) gives
            // 0x1_0000_0002, while (1, -1) gives 0xFFFFFFFF because the negative n2 borrows from
            // the high half.
            Int64 result = n1;
            result <<= 32;
            result += n2;
            return result;
        }

        public static int CentimetreToPixelsWidth(decimal cent)
        {
            // Zero or negative widths return 0 without creating any window.
            if (cent <= 0)
            {
                return 0;
            }

            // Centimetres become millimetres because GetDeviceCaps reports the screen width in
            // millimetres.
            var mm = cent * 10;

            // A short-lived Panel supplies a window handle for a screen device context; the Panel
            // and the Graphics are both disposed when the using blocks end.
            using (var p = new Panel())
            {
                using (var g = Graphics.FromHwnd(p.Handle))
                {
                    IntPtr hdc = g.GetHdc();
                    // Dividing pixel width by millimetre width gives pixels per millimetre for
                    // this screen.
                    int sizex = GetDeviceCaps(hdc, 4); // 4 HORZSIZE
                    int intSize = GetDeviceCaps(hdc, 8); // 8 HORZRES
                    // The HDC from GetHdc has to be released before the Graphics is disposed.
                    g.ReleaseHdc(hdc);


                    // The cast truncates: at 1920 px over 480 mm (4 px/mm), 2.5 cm = 25 mm gives
                    // 100, and 2.49 cm gives 99.
                    return (int)(((decimal)intSize / (decimal)sizex) * mm);


                }
            }
        }
        public static decimal PixelsToCentimetreWidth(int pixel)
        {
            if (pixel <= 0)
            {
                return 0;
            }

            using (var p = new Panel())
            {
                using (var g = Graphics.FromHwnd(p.Handle))
                {
                    IntPtr hdc = g.GetHdc();
                    int sizex = GetDeviceCaps(hdc, 4); // 4 HORZSIZE
                    int intSize = GetDeviceCaps(hdc, 8); // 8 HORZRES

                    g.ReleaseHdc(hdc);

                    // Inverse of CentimetreToPixelsWidth with no truncation: 100 px at 480 mm per
                    // 1920 px gives 25 mm, and dividing by 10 gives 2.5 cm.
                    return (((decimal)sizex / (decimal)intSize) * (decimal)pixel) / 10;

                }
            }
        }

        public static int GetKDValueType(System.Type type)
        {
            // Int32 maps to 11, decimal to 10, and any other type, including null, to 16; only
            // exact matches count, so long or int? also give 16.
            int kDType = 16;
            if (type == typeof(Int32))
            {
                kDType = 11;
            }
            else if (type == typeof(decimal))
            {
                kDType = 10;
            }

            return kDType;
        }

        public static string GetCurrUnitName(long currUnit)
        {
            // Codes 1 and 2 and any unknown code return the same label; there is no case for code
            // 5. Each label is loaded from ResManager by its resource id for the reporting
            // subsystem.
            switch (currUnit)
            {
                case 1:
                    return ResManager.LoadKDString("元", "002409030021101", SubSystemType.REPORTING);
                case 2:
                    return ResManager.LoadKDString("元", "002409030021101", SubSystemType.REPORTING);
                case 3:
                    return ResManager.LoadKDString("千元", "002409030021096", SubSystemType.REPORTING);
                case 4:
                    return ResManager.LoadKDString("万元", "002409030021097", SubSystemType.REPORTING);
                case 6:
                    return ResManager.LoadKDString("百万元", "002409030021098", SubSystemType.REPORTING);
                default:
                    return ResManager.LoadKDString("元", "002409030021101", SubSystemType.REPORTING);
            }
        }


        public static string GetCurrUnitTransSql(string currUnitField)
        {
            // Builds a SQL CASE over currUnitField, which is inserted as written and so must be a
            // column or SQL expression. Only 1, 3, 4 and 6 have WHEN branches and there is no
            // ELSE, so code 2 or any other value yields NULL in SQL.
            return
            "Case " + currUnitField + @" When 1 Then '" + ResManager.LoadKDString("元", "002409030021101", SubSystemType.REPORTING) + "'"
            + @" When 3 Then '" + ResManager.LoadKDString("千元", "002409030021096", SubSystemType.REPORTING) + "'"
            + @" When 4 Then '" + ResManager.LoadKDString("万元", "002409030021097", SubSystemType.REPORTING) + "'"
            + @" When 6 Then '" + ResManager.LoadKDString("百万元", "002409030021098", SubSystemType.REPORTING) + "'"
            + @" End";
        }

        public static string GetRptLoginUrl()
        {
            string url = RequestUtils.GetLoginUrl();

            // Any non-blank IsRedirectClient value forces the rewrite; when the setting is blank,
            // CheckNeedReplace decides from the host of the current request.
            string redirect = CommonUtil.GetTypeKeyConfig("IsRedirectClient");
            if (string.IsNullOrWhiteSpace(redirect))
            {
                bool checkHost = CheckNeedReplace(System.Web.HttpContext.Current.Request.Url.Host);
                return ConvertToRequestUrl(url, checkHost);
            }

            return Tools.ConvertToRequestUrl(url, true);
        }

        private static string ConvertToRequestUrl(string url, bool force = false, bool? cScheme = null)
        {
            // Reads the current HTTP request, so this works only while HttpContext.Current is set.
            var httpRequestUrl = System.Web.HttpContext.Current.Request.Url;

            if (force || CheckNeedReplace(httpRequestUrl.Host))
            {
                var loginUrl = new Uri(url);
                string scheme = "http";

                // With no override, the scheme of the current request is used unless the login URL
                // uses the alletra scheme, which is kept.
                var compatScheme = cScheme.HasValue ? cScheme.Value : !loginUrl.Scheme.Equals("alletra", StringComparison.OrdinalIgnoreCase);
                scheme = compatScheme ? httpRequestUrl.Scheme : loginUrl.Scheme;


                // The host is taken from the request, then from PublishHostName if that is set,
                // and finally from ForwardLoginUrl further down.
                string hostName = httpRequestUrl.Host;
                string pubHost = CommonUtil.GetTypeKeyConfig("PublishHostName");
                if (!string.IsNullOrWhiteSpace(pubHost))
                {
                    hostName = pubHost;
                }

                // Keeps the request's port unless the request is plain http on its default port;
                // https on 443 therefore starts as ":443", and that port is removed near the end.
                string port = (!httpRequestUrl.Scheme.Equals("http", StringComparison.OrdinalIgnoreCase) ||
                                               !httpRequestUrl.IsDefaultPort)
                                            ? ":" + httpRequestUrl.Port.ToString()
                                            : "";

                // PublishPort is stored without a colon and replaces the port, so 8080 becomes
                // ":8080".
                var appPort = CommonUtil.GetTypeKeyConfig("PublishPort");
                if (!string.IsNullOrWhiteSpace(appPort))
                {
                    port = string.Format(":{0}", appPort);
                }

                // Check ForwardLoginUrl
                string requestScheme = "";
                string fwLoginUrl = CommonUtil.GetTypeKeyConfig("ForwardLoginUrl");
                if (!string.IsNullOrEmpty(fwLoginUrl))
                {
                    var req = System.Web.HttpContext.Current.Request;
                    var arr = fwLoginUrl.Split(new char[] { ':', '/' }, StringSplitOptions.RemoveEmptyEntries);
                    if (arr.Length >= 2)
                    {
                        if (arr[0].StartsWith("{") && arr[0].EndsWith("}"))
                        {
                            var s = arr[0].Replace("{", "").Replace("}", "").Trim();
                            // If the named header is absent, requestScheme stays empty and the
                            // default-port rule further down uses the scheme chosen earlier.
                            if (req.Headers[s] != null)
                            {
                                requestScheme = req.Headers[s];
                            }
                        }
                        else
                        {
                            requestScheme = arr[0];
                        }

                        if (arr[1].StartsWith("{") && arr[1].EndsWith("}"))
                        {
                            var s = arr[1].Replace("{", "").Replace("}", "").Trim();
                            if (req.Headers[s] != null)
                            {
                                // A host header may carry a comma-separated list, and the last
                                // entry is used: "h1,h2" gives "h2".
                                var hosts = req.Headers[s].Split(',');
                                if (hosts.Length > 0)
                                {
                                    hostName = hosts[hosts.Length - 1];
                                }
                            }
                        }
                        else
                        {
                            hostName = arr[1];
                        }

                        // The port part is optional; when present, it replaces any port chosen
                        // earlier, including one from PublishPort.
                        if (arr.Length >= 3)
                        {
                            if (arr[2].StartsWith("{") && arr[2].EndsWith("}"))
                            {
                                var s = arr[2].Replace("{", "").Replace("}", "").Trim();
                                if (req.Headers[s] != null)
                                {
                                    port = ":" + req.Headers[s];
                                }
                            }
                            else
                            {
                                port = ":" + arr[2];
                            }
                        }
                    }
                }

                // With a forwarded scheme, the default port for that scheme is dropped and that
                // scheme is used; without one, the same default-port rule applies to the scheme
                // chosen earlier. For example, a forwarded "https" with port ":443" yields no port
                // in the URL.
                if (!string.IsNullOrEmpty(requestScheme))
                {
                    if ((requestScheme == "http" && port == ":80") ||
                        (requestScheme == "https" && port == ":443"))
                    {
                        port = "";
                    }

                    // A alletra scheme is never replaced by the forwarded scheme.
                    if (scheme.ToLowerInvariant() != "alletra")
                    {
                        scheme = requestScheme;
                    }
                }
                else if ((scheme == "http" && port == ":80") ||
                    (scheme == "https" && port == ":443"))
                {
                    port = "";
                }

                // Only the path and query come from the login URL; its scheme, host and port are
                // rebuilt as above.
                return string.Format("{0}://{1}{2}{3}", scheme, hostName, port, loginUrl.PathAndQuery);
            }

            // When no rewrite applies, the login URL is returned unchanged.
            return url;
        }

        private static bool CheckNeedReplace(string host)
        {
            // A non-blank IsRedirectClient decides the result outright; bool.Parse accepts only
            // true or false, in any letter case, and throws a FormatException on any other text.
            string redirect = CommonUtil.GetTypeKeyConfig("IsRedirectClient");
            if (!string.IsNullOrWhiteSpace(redirect))
            {
                return bool.Parse(redirect);
            }

            bool replace = false;
            System.Net.IPAddress ipAddress;

            // Otherwise a public IPv4 address gives true, a private IPv4 or any IPv6 address gives
            // false, and a host name gives true only if it has a dot after its first character, so
            // "localhost" gives false.
            if (System.Net.IPAddress.TryParse(host, out ipAddress))
            {
                // The address family is checked first because IPAddress.Address is valid only for
                // IPv4, and && skips reading it for IPv6.
                if (ipAddress.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork && !IsPrivateIP(ipAddress.Address))
                {
                    replace = true;
                }
            }
            else
            {
                if (host.IndexOf(".") > 0)
                {
                    replace = true;
                }
            }
            return replace;
        }

        private static bool IsPrivateIP(long ipVal)
        {
            #region 私有地址表
            /*
            A类地址:10.0.0.0--10.255.255.255
            B类地址:172.16.0.0--172.31.255.255
            C类地址:192.168.0.0--192.168.255.255
            */
            #endregion
            long[] arrLoAddr = {
                                   System.Net.IPAddress.Parse("10.0.0.0").Address,
                                   System.Net.IPAddress.Parse("172.16.0.0").Address,
                                   System.Net.IPAddress.Parse("192.168.0.0").Address
                               };

            long[] arrHiAddr = {
                                   System.Net.IPAddress.Parse("10.255.255.255").Address,
                                   System.Net.IPAddress.Parse("172.31.255.255").Address,
                                   System.Net.IPAddress.Parse("192.168.255.255").Address
                               };

            bool isPrivate = false;
            // The input and every bound pass through ToHostOrder, so all comparisons use the same
            // byte order; the loop stops at the first range that contains the address.
            long value = ToHostOrder(ipVal);
            for (int nIndex = arrLoAddr.Length - 1; nIndex >= 0; nIndex--)
            {
                if (value >= ToHostOrder(arrLoAddr[nIndex]) && value <= ToHostOrder(arrHiAddr[nIndex]))
                {
                    isPrivate = true;
                    break;
                }
            }
            return isPrivate;
        }

        private static long ToHostOrder(long address)
        {
            return (uint)System.Net.IPAddress.NetworkToHostOrder((int)address);
        }


    }
}
