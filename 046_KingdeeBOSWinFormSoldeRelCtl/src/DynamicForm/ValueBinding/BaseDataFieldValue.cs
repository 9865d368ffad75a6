namespace Kingdee.BOS.WinForm.SoldeRelCtl.DynamicForm.ValueBinding
{
    /// <summary>
    /// 基础资料字段值类
    /// </summary>
    public class BaseDataFieldValue
    {
        /// <summary>
        /// 数据类型
        /// </summary>
        public BaseDataFieldValueType ValueType { get; set; }

        /// <summary>
        /// 值
        /// </summary>
        public object Value { get; set; }
    }
}
