namespace Kingdee.BOS.Core.Warn.Reader
{
    /// <summary>
    /// 消息变量信息读取器接口
    /// </summary>
    public interface IVariableReader
    {
        /// <summary>
        /// 设置LCID语言环境
        /// </summary>
        /// <param name="lcid"></param>
        void SetLCID(int lcid = 2052);
        /// <summary>
        /// 获取数据对应的文本值
        /// </summary>
        /// <param name="warnRowData"></param>
        /// <param name="wsField"></param>
        /// <param name="val"></param>
        /// <returns></returns>
        bool TryGetDisplayValue(Message.WarnRowData warnRowData, WarnVariableField wsField, out object val);
        /// <summary>
        /// 获取数据对应的文本值
        /// </summary>
        /// <param name="warnRowData"></param>
        /// <param name="wsField"></param>
        /// <returns></returns>
        object GetDisplayValue(Message.WarnRowData warnRowData, WarnVariableField wsField);

        /// <summary>
        /// 获取数据对应的值
        /// </summary>
        /// <param name="warnRowData"></param>
        /// <param name="wsField"></param>
        /// <param name="val"></param>
        /// <returns></returns>
        bool TryGetValue(Message.WarnRowData warnRowData, WarnVariableField wsField, out object val);
        /// <summary>
        /// 获取数据对应的值
        /// </summary>
        /// <param name="warnRowData"></param>
        /// <param name="wsField"></param>
        /// <returns></returns>
        object GetValue(Message.WarnRowData warnRowData, WarnVariableField wsField);

    }
}
