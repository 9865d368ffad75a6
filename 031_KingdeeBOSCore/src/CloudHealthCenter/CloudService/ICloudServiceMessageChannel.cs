using Kingdee.BOS.BusinessEntity;

namespace Kingdee.BOS.Core.CloudHealthCenter.CloudService
{
    /// <summary>
    /// Sends a cloud service message and reports the result, rather than throwing an exception.
    /// </summary>
    public interface ICloudServiceMessageChannel
    {
        /// <summary>
        /// 通知消息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="message">发送信息</param>
        ResultInfo Send(Context ctx, CloudServiceMessage message);
    }
}
