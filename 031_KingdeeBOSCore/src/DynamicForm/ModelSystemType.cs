namespace Kingdee.BOS.Core.DynamicForm
{
    /// <summary>
    /// Values of Form.ModeTypeSubId that the form model tests.
    /// </summary>
    public static class ModelSystemType
    {
        /// <summary>
        /// 功能类表单：数据包带 ItemClass 集合（见 BusinessInfo 的 ItemClass 注册，仅 402）
        /// </summary>
        public const int FUNC = 402;
    }
}
