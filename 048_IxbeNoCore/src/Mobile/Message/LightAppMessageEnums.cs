namespace IxbeNo.Core.Mobile.Message
{
    /// <summary>
    /// 轻应用消息管理枚举
    /// </summary>
    public class LightAppMessageEnums
    {
        /// <summary>
        /// 消息样式枚举
        /// </summary>
        public enum MessageStyle
        {
            /// <summary>
            /// 未知类型（扩展用）
            /// </summary>
            None = 0,

            /// <summary>
            /// 单文本
            /// </summary>
            SimpleText = 1,

            /// <summary>
            /// 表格
            /// </summary>
            Table = 2
        }

        /// <summary>
        /// 查询消息列表选择类型枚举
        /// </summary>
        public enum QueryMessageListSelectType
        {
            /// <summary>
            /// 项
            /// </summary>
            Items = 0,

            /// <summary>
            /// 数量
            /// </summary> 
            Count = 1,

            /// <summary>
            /// 消息源列表
            /// </summary> 
            SourceList = 2
        }
    }
}
