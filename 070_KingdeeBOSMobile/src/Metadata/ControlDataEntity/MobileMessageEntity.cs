using System;

namespace Kingdee.BOS.Mobile.Metadata.ControlDataEntity
{
    /// <summary>
    /// 短信
    /// </summary>
    [Serializable]
    public class MobileMessageEntity
    {
        /// <summary>
        /// 电话号
        /// </summary>
        public string phoneNumber { get; set; }

        /// <summary>
        /// 短信文字
        /// </summary>
        public string smsbody { get; set; }

        /// <summary>
        /// 短信时间
        /// </summary>
        public string date { get; set; }

        /// <summary>
        /// 短信类型1为接收，2为发送
        /// </summary>
        public int typeId { get; set; }

        /// <summary>
        /// 短信Id
        /// </summary>
        public int thread_id { get; set; }
    }
}
