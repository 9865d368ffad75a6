using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Authentication.DC;

namespace Kingdee.BOS.Contracts
{
    /// <summary>
    /// 动态口令卡服务接口
    /// </summary>
    public interface IDynamicPasswordCardService
    {
        /// <summary>
        /// 更新动态口令卡绑定状态
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="dynamicPasswordId"></param>
        /// <param name="bindingStatus"></param>
        /// <param name="userId">绑定用户id，解绑为0</param>
        void UpdateBindingStatus(Context ctx, int dynamicPasswordId, string bindingStatus, int userId);

        /// <summary>
        /// 更新动态口令卡的种子
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="serialNumber"></param>
        /// <param name="secretKey"></param>
        void UpdateSecretKey(Context ctx, string serialNumber, string secretKey);

        /// <summary>
        /// 检索动态口令卡信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        DynamicPasswordInfo GetDynamicPasswordInfo(Context ctx, int id);

        /// <summary>
        /// 更新用户动态口令卡
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="userId">绑定用户id</param>
        /// <param name="dynamicPasswordCardId">动态口令卡Id</param>
        void UpdateUserDynamicPassword(Context ctx,int userId,int dynamicPasswordCardId);

        /// <summary>
        /// 检索动态口令卡信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        DynamicPasswordInfo GetDynamicPasswordInfoByUserId(Context ctx, int userId);
    }
}
