/*
 * Formats a date taken from a bill field into one segment of a generated code. FormatOriValue
 * parses the filled value and renders it with FormatString, which is either a .NET date format or
 * one of the names DayOfYear, Y33 and M. It then cuts or pads the text to Length. The Y33 path
 * uses Seed and ProjectValue to map a year onto a cycle of 33 digits and letters, and the M path
 * writes months 10 to 12 as single letters.
 */
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Core;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.SCM.Contracts;
using System;
using System.Linq;
using System.Text;

namespace IxbeNo.SCM.App.Core.RuleCode.CodeItem
{
    class DateFieldCodeItem : BillFieldCodeItem
    {
        /// <summary>
        /// 年份为33进制时的起始值
        /// </summary>
        public String Seed { get; set; }

        /// <summary>
        /// 计算起始年份的项目
        /// </summary>
        public String ProjectValue { get; set; }

        public DateFieldCodeItem(String billFieldKey)
            : base(billFieldKey)
        {
        }

        protected override String FormatOriValue()
        {
            // When the row has no item and a replacement character is set, the whole segment is
            // that character repeated Length times; for example '*' with Length 4 gives "****".
            if (!haveItem && this.ReChar != '\0')
            {
                return new String(this.ReChar, this.Length);
            }

            DateTime fValue = DateTime.MinValue;
            String strValue = "";
            if (null != this.oriValue && !String.IsNullOrEmpty(this.oriValue.ToString()))
            {
                // A value that fails to parse leaves fValue at DateTime.MinValue, which is handled
                // the same as no value. The date text is then empty, and only padding can fill the
                // segment.
                DateTime.TryParse(this.oriValue.ToString(), out fValue);
            }
            if (fValue != DateTime.MinValue)
            {
                if (String.IsNullOrWhiteSpace(this.FormatString))
                {
                    strValue = fValue.ToShortDateString();
                }
                else
                {
                    if (this.FormatString == "DayOfYear")
                    {//计算当年的第几天
                        strValue = fValue.DayOfYear.ToString();
                    }
                    else if (this.FormatString == "Y33")
                    {//计算33进制的年份
                        strValue = Get33CharSysOfYear(fValue);
                    }
                    else if (this.FormatString == "M")
                    {//计算当年月份
                        strValue = GetCharSysOfMonth(fValue);
                    }
                    else
                    {
                        strValue = fValue.ToString(this.FormatString);
                    }
                }
            }
            StringBuilder oriString = new StringBuilder();
            if (this.Length == 0)
            {// 流水长度为0，只能有格式化序列
                oriString.Append(strValue);
            }
            else
            {
                // With CutStyle "1" the first Length characters are kept, otherwise the last ones
                // are; "ABCDEF" with Length 4 gives "ABCD" or "CDEF".
                if (this.Length <= strValue.Length)
                {// 格式化序列大于等于流水长度，不能补位；能够截位，则按指定的格式截位
                    if (this.CutStyle.Equals("1"))
                    {//左侧截取
                        oriString.Append(strValue.Substring(0, this.Length));
                    }
                    else
                    {// 右侧截取
                        oriString.Append(strValue.Substring(strValue.Length - this.Length, this.Length));
                    }
                }
                else
                {// 格式化序列小于流水长度，需要左补位或右补位
                    // Padding needs both an AddChar and an AddStyle of "0" (left) or "1" (right).
                    // "7" with Length 3 and AddChar '0' gives "007" or "700"; any other AddStyle
                    // leaves the text shorter than Length.
                    if (this.AddChar != '\0' && this.AddStyle.Equals("0"))
                    {// 左侧补位
                        oriString.Append(new String(this.AddChar, this.Length - strValue.Length));
                    }
                    oriString.Append(strValue);
                    if (this.AddChar != '\0' && this.AddStyle.Equals("1"))
                    {// 右侧补位
                        oriString.Append(new String(this.AddChar, this.Length - strValue.Length));
                    }
                }
            }

            return oriString.ToString();
        }

        /// <summary>
        /// 根据传进来的参数，返回固定的格式化字符串
        /// </summary>
        /// <param name="dateValue"></param>
        /// <returns></returns>
        private String Get33CharSysOfYear(DateTime dateValue)
        {
            //计算偏移后的值
            int value = GetFormatProjectValue(this.ProjectValue) + (dateValue.Year - Convert.ToInt32(this.Seed)) % 33;

            //计算小于0时的偏移值
            if (value < 0)
            {
                // The modulo applies only to the year difference, so a year before Seed can make
                // the sum negative, and adding 33 brings it back into range. With ProjectValue "0"
                // and a year one before Seed, -1 + 33 = 32, which is shown as 'Y'.
                return GetFormatCharValue(value + 33);
            }

            // A large ProjectValue can push the sum past 32, so it wraps around. ProjectValue "2"
            // and a year five after Seed give 2 + 5 = 7, which is shown as "7".
            return GetFormatCharValue(value % 33);
        }

        private String GetCharSysOfMonth(DateTime dateValue)
        {
            // "MM" always gives two digits, so dropping the first character turns "07" into "7",
            // and the letters keep every month to one character.
            String fMonth = dateValue.ToString("MM");
            switch (fMonth)
            {
                //>=10的月份 用A，B,C 表示
                case "10":
                    fMonth = "A";
                    break;
                case "11":
                    fMonth = "B";
                    break;
                case "12":
                    fMonth = "C";
                    break;
                default:
                    fMonth = fMonth.Substring(1);
                    break;
            }
            return fMonth;
        }

        /// <summary>
        /// 格式化用于计算起始年份的项目
        /// </summary>
        /// <param name="projectValue"></param>
        /// <returns></returns>
        private int GetFormatProjectValue(String projectValue)
        {
            //若为数字，则直接返回转换后的整形
            if (StringUtils.IsNumeric(projectValue))
            {
                return Convert.ToInt32(projectValue);
            }

            // A non-numeric ProjectValue is read from its first character, using the reverse of
            // GetFormatCharValue: 'A' gives 10, 'J' gives 18 and 'P' gives 23.
            int value = (int)projectValue[0];

            if ((int)'I' <= value && value < (int)'O')
            {
                return value - 56;
            }
            if ((int)'O' <= value && value <= (int)'Z')
            {
                return value - 57;
            }

            return value - 55;
        }

        private String GetFormatCharValue(int value)
        {
            if (value <= 9)
            {
                return Convert.ToString(value);
            }

            char result;
            if (18 <= value && value < 23)
            {
                result = (char)(value + 56);
            }
            else if (23 <= value && value < 33)
            {
                result = (char)(value + 57);
            }
            else
            {
                result = (char)(value + 55);
            }

            return Convert.ToString(result);
        }
    }
}
