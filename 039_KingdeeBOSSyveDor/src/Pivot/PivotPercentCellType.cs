/*
 * Builds a spreadsheet-style percent format string. It picks a grouped or ungrouped pattern
 * depending on whether Separator is blank, then adds as many decimal zeros as DecimalPlaces asks
 * for.
 */
using System.ComponentModel;

namespace Kingdee.BOS.SyveDor.Pivot
{
    /// <summary>
    /// 百分比样式类型处理类
    /// </summary>
    public class PivotPercentCellType : PivotBaseCellType
    {

        #region 属性
        /// <summary>
        /// 小数位数
        /// </summary>
        [DefaultValue(-1)]
        public int DecimalPlaces { get; set; }
       

        /// <summary>
        /// 小数点分隔符
        /// </summary>
        [DefaultValue("")]
        public string DecimalSeparator { get; set; }

        /// <summary>
        /// 负数是否红色显示
        /// </summary>
        [DefaultValue(false)]
        public bool NegativeRed { get; set; }
        /// <summary>
        /// 百分符号
        /// </summary>
        [DefaultValue("")]
        public string PercentSign { get; set; }
        /// <summary>
        /// 正数显示格式
        /// </summary>
        [DefaultValue("")]
        public string PositiveFormat { get; set; }

        /// <summary>
        /// 分隔符
        /// </summary>
        [DefaultValue("")]
        public string Separator { get; set; }
        #endregion

        #region 方法
        /// <summary>
        /// 得到格式化样式
        /// </summary>
        /// <returns></returns>
        public string GetPercentFormatter()
        {
            // Only Separator and DecimalPlaces affect the result. Zero or negative DecimalPlaces
            // gives a whole percentage such as "0%".
            string format = "";
            if (string.IsNullOrWhiteSpace(this.Separator))
            {
                if (this.DecimalPlaces > 0)
                {
                    // "0".PadRight(n, '0') yields n zeros for n of 1 or more. For example,
                    // DecimalPlaces 3 gives "0.000%".
                    format = string.Format("0.{0}%", "0".PadRight(this.DecimalPlaces, '0'));
                }
                else
                {
                    format = "0%";
                }
            }
            else if (this.DecimalPlaces > 0)
            {
                // Any non-blank Separator makes the pattern group thousands; for example, two
                // decimals give "#,##0.00%". The separator's own character is not used.
                format = string.Format("#,##0.{0}%", "0".PadRight(this.DecimalPlaces, '0'));
            }
            else
            {
                format = string.Format("#,##0%");
            }
            return format;
        }
        #endregion
    }
}
