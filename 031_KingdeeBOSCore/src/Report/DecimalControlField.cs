/*
 * Pairs the name of a field that holds a precision with the name of the field whose decimal places
 * it controls. Both names are plain strings stored without checks, and the two-argument
 * constructor chains to the empty one and then stores them.
 */
namespace Kingdee.BOS.Core.Report
{
    /// <summary>
    /// 小数点控制列
    /// </summary>
    [System.Serializable]
    public sealed class DecimalControlField
    {
        public DecimalControlField(string decimalControlFieldName,string byDecimalControlFieldName):this()
        {
            this.DecimalControlFieldName = decimalControlFieldName;
            this.ByDecimalControlFieldName = byDecimalControlFieldName;
        }

        public DecimalControlField()
        {
        }

        /// <summary>
        /// 精度字段
        /// </summary>
        public string DecimalControlFieldName { get; set; }
        /// <summary>
        /// 被控制的字段
        /// </summary>
        public string ByDecimalControlFieldName { get; set; }
    }
}
