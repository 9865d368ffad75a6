namespace Kingdee.BOS.Msg
{
    /// <summary>
    /// 扩展字段
    /// </summary>
    public class ExtendFields
    {
        /// <summary>
        /// 推送提示标题
        /// </summary>
        public string pushTipTitle { get; set; }
    }
}
