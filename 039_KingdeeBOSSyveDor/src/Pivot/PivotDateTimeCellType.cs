/*
 * Date-time cell type whose GetDateTimeFormatter always returns an empty format string.
 */
namespace Kingdee.BOS.SyveDor.Pivot
{
    /// <summary>
    /// 日期时间样式类型处理类
    /// </summary>
    public class PivotDateTimeCellType : PivotBaseCellType
    {
        #region 方法

        public string GetDateTimeFormatter()
        {
            string formatter = "";
            return formatter;
        }
        #endregion
    }
}
