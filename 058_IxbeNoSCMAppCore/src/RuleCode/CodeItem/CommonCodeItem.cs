/*
 * Holds the settings of one segment of a code rule and turns a raw value into the segment's text.
 * FillItemValue sets oriValue from a row, and subclasses may override it to read a field.
 * FormatValue then stores the result of FormatOriValue in FormatedValue, which CodeByValue exposes
 * only for segments whose CodeByType is "1".
 */
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.Linq;
using System.Text;

namespace IxbeNo.SCM.App.Core.RuleCode.CodeItem
{
    internal class CommonCodeItem
    {
        protected object oriValue = null;

        public long CodeRuleId { get; set; }

        /// <summary>
        /// 同一满足条件编码规则，名称唯一
        /// </summary>
        public int Seq { get; set; }

        public BusinessInfo BillInfo { get; set; }

        public virtual Context Context { get; set; }

        public string MasterEntityKey { get; set; }

        /// <summary>
        /// 元素类型
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// 编码长度
        /// </summary>
        public int Length { get; set; }

        public int OldLength { get; set; }
        /// <summary>
        /// 截取方式：0右截(默认)，1左截
        /// </summary>
        public string CutStyle { get; set; }

        public char Seperator { get; set; }

        public char AddChar { get; set; }

        /// <summary>
        /// 补齐方式
        /// </summary>
        public string AddStyle { get; set; }

        public char ReChar { get; set; }

        public string CodeByType { get; set; }

        public string CodeElement { get; set; }

        /// <summary>
        /// Returns the formatted value only when CodeByType is "1", and an empty string for any
        /// other type.
        /// </summary>
        public string CodeByValue
        {
            get
            {
                if (CodeByType.Equals("1"))
                {
                    return this.FormatedValue;
                }
                return "";
            }
        }

        public string FormatedValue { get; protected set; }


        public string FormatString { get; set; }

        public bool MustInput { get; set; }

        protected bool haveItem = true;

        /// <summary>
        /// The base version stores the row object itself as the raw value and always reports
        /// success.
        /// </summary>
        public virtual bool FillItemValue(ExtendedDataEntity rowData)
        {
            oriValue = rowData;
            return true;
        }

        public void FormatValue()
        {
            FormatedValue = FormatOriValue();
        }
        /// <summary>
        /// First applies upper or lower case according to FormatString, then cuts or pads to
        /// Length; a Length of 0 keeps the whole value.
        /// </summary>
        protected virtual string FormatOriValue()
        {
            StringBuilder sb = new StringBuilder();

            var value = this.oriValue == null ? "" : this.oriValue.ToString();

            switch (this.FormatString.ToUpper())
            {
                case "ALLUPPERCASE":
                    value = value.ToUpper();
                    break;
                case "ALLLOWERCASE":
                    value = value.ToLower();
                    break;
            }

            if (Length == 0)
            {
                sb.Append(value);
            }
            else
            {
                // Example with Length 4 and value "ABCDEF": CutStyle "1" keeps the left part
                // "ABCD", and any other style keeps the right part "CDEF".
                if (Length <= value.Length)
                {
                    if (CutStyle.Equals("1"))
                    {
                        sb.Append(value.Substring(0, Length));
                    }
                    else
                    {
                        sb.Append(value.Substring(value.Length - Length, Length));
                    }
                }
                else
                {
                    // Example with Length 4, value "7" and AddChar '0': AddStyle "0" pads on the
                    // left to "0007", "1" pads on the right to "7000", and any other style or a
                    // '\0' AddChar leaves "7" shorter than Length.
                    if (AddChar != '\0' && AddStyle.Equals("0"))
                    {
                        sb.Append(new string(AddChar, Length - value.Length));
                    }
                    sb.Append(value);
                    if (AddChar != '\0' && AddStyle.Equals("1"))
                    {
                        sb.Append(new string(AddChar, Length - value.Length));
                    }
                }
            }
            return sb.ToString();
        }
    }
}
