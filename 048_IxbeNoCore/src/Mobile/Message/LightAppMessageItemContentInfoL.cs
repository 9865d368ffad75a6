using Kingdee.BOS;

namespace IxbeNo.Core.Mobile.Message
{
    /// <summary>
    /// 消息子项内容实体
    /// </summary>
    public class LightAppMessageItemContentInfoL
    {
        /// <summary>
        /// Id
        /// </summary>
        public long Id { get; set; }

        /// <summary>
        /// Pid
        /// </summary>
        public long MsgId { get; set; }

        /// <summary>
        /// Title
        /// </summary>
        public LocaleValue Title { get; set; }

        /// <summary>
        /// Content
        /// </summary>
        public LocaleValue Content { get; set; }

        /// <summary>
        /// OptionalParameters
        /// </summary>
        public LocaleValue OptionalParameters { get; set; }
    }
}
