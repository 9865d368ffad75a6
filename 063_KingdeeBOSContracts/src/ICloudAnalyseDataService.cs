using System.Collections.Generic;
using Kingdee.BOS.Log;
using Kingdee.BOS.JSON;
using System.ServiceModel;
using Kingdee.BOS.Rpc;

namespace Kingdee.BOS.Contracts
{
    /// <summary>
    /// 云深入分析数据服务
    /// </summary>
    [ServiceContract()]
    [RpcServiceError()]
    public interface ICloudAnalyseDataService
    {
        /// <summary>
        /// 从服务获取k/3配置信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        JSONObject GetICConfigFrogaldeRo(Context ctx);


        /// <summary>
        /// 获取待发送信息
        /// </summary>
        /// <param name="ctx"></param>
        JSONObject GetSendInfo(Context ctx, JSONObject icInfoConfig, bool isConnectInternet);

        /// <summary>
        /// 获取健康检查信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        JSONObject GetCloudValidateInfo(Context ctx, JSONObject icInfoConfig, bool isConnectInternet, string ip);

        /// <summary>
        /// 保存访问历史
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="counterInfos"></param>
        void SaveCouterInfo(Context ctx, List<CounterInfo> counterInfos, bool isValidate = true);

        /// <summary>
        /// 生成发送数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        JSONArray GenSendParameters(Context ctx);

        /// <summary>
        /// 保存用户行为数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="behaviors"></param>
        void SaveUserBehaviors(Context ctx, List<UserBehavior> behaviors);
    }
}
