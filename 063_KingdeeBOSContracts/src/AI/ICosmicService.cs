using Kingdee.BOS.Contracts;
using Kingdee.BOS.Msg;
using Kingdee.BOS.AI;

namespace Kingdee.BOS.Contracts.AI
{
    /// <summary>
    /// 苍穹大模型Api接口
    /// </summary>
    public interface ICosmicService
    {
        /// <summary>
        /// 苍穹大模型Api服务-同步调用
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="configId"></param>
        /// <param name="cosmicGPTReq"></param>
        /// <returns></returns>
        CosmicGPTResp GPTSyncCall(Context ctx, long configId, CosmicGPTReq cosmicGPTReq);

        /// <summary>
        /// 苍穹大模型open4j接口调用
        /// </summary>
        /// <param name="ctx">用户上下文</param>
        /// <param name="configId">智能过程目录Id</param>
        /// <param name="reqUrl">open4j 请求接口地址</param>
        /// <param name="body">Open4J传递参数</param>
        /// <returns></returns>
        AIResponse CallOpenApi(Context ctx, long configId, string reqUrl, string body);
    }
}
