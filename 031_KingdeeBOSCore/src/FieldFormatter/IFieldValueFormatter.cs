namespace Kingdee.BOS.Core.FieldFormatter
{
    /// <summary>
    /// 字段值格式化接口
    /// </summary>
    public interface IFieldValueFormatter
    {

        /// <summary>
        /// 尝试获取格式化值
        /// </summary>
        /// <param name="formatterContext">字段值格式化参数</param>
        /// <param name="val">字段值格式化结果</param>
        bool TryGetFormatValue(FieldValueFormatterContext formatterContext, out object val);


        /// <summary>
        /// 获取格式化字段值
        /// </summary>
        object GetFormatValue(FieldValueFormatterContext formatterContext);
    }
}
