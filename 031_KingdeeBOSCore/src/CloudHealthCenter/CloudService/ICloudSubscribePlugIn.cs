using Kingdee.BOS.BusinessEntity;

namespace Kingdee.BOS.Core.CloudHealthCenter.CloudService
{
    /// <summary>
    /// Subscribe and UnSubscribe act for one user; GetSubscribedInfo reads back that user's state.
    /// </summary>
    public interface ICloudSubscribePlugIn
    {
        /// <summary>
        /// 设置服务项
        /// </summary>
        /// <param name="serviceItem"></param>
        void SetItemInfo(CloudServiceItem serviceItem);

        /// <summary>
        /// 订阅
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="userId">订阅用户</param>
        void Subscribe(Context ctx, long userId);

        /// <summary>
        /// 取消
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="userId">解除订阅的用户</param>
        void UnSubscribe(Context ctx, long userId);

        /// <summary>
        /// 获取订阅信息
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="userId">订阅用户ID</param>
        /// <returns>数据</returns>
        ResultInfo GetSubscribedInfo(Context ctx, long userId);
    }
}
