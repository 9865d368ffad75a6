using Kingdee.BOS.Util;

namespace Kingdee.BOS.BusinessEntity.VelvaLia.Crad
{
    #region 云之家卡片数据格式封装类

    /// <summary>
    /// 卡片数据描述类
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class XTCardData<T>
    {
        /// <summary>
        /// Fresh cards start as read and not expired, stamped with the current time in milliseconds
        /// and version "1.0".
        /// </summary>
        public XTCardData()
        {
            cardUnread = false;
            cardExpired = false;
            //单位为毫秒的时间戳
            cardUpdatetime = DateTimeFormatUtils.CurrentTimeMillis();
            // The card version is fixed at "1.0" here, so callers that need another version must
            // overwrite it after construction.
            version = "1.0";
        }

        /// <summary>
        /// 卡片是否未读，true:卡片为未读状态 false:卡片为已读状态
        /// </summary>
        public bool cardUnread { get; set; }

        /// <summary>
        /// 卡片是否过期（卡片对应的业务单据是否有效），true:卡片业务已经被处理，false:卡片未被处理
        /// </summary>
        public bool cardExpired { get; set; }

        /// <summary>
        /// 单位为毫秒的时间戳。  可使用工具类获取： DateTimeFormatUtils.CurrentTimeMillis()
        /// </summary>
        public long cardUpdatetime { get; set; }

        /// <summary>
        /// 卡片数据的版本号，最新版本为”1.0”，云之家目前只支持这个版本，如需升级，请联系开发者。
        /// </summary>
        public string version { get; set; }

        /// <summary>
        /// 卡片内容（根据云之家已公开接口进行设置）
        /// </summary>
        public T cardData { get; set; }
    }
    #endregion
}
