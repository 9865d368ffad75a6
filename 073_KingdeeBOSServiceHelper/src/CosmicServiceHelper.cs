/*
 * Calls ICosmicService with an AI configuration id, either for a synchronous request built from a
 * CosmicGPTReq or for a raw open-API call. Each method opens a service instance, forwards its
 * arguments and closes the instance in finally, even when the call throws.
 */
using Kingdee.BOS.AI;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Contracts.AI;

namespace Kingdee.BOS.ServiceHelper
{
    /// <summary>
    /// Cosmic服务接口帮助类
    /// </summary>
    public static class CosmicServiceHelper
    {
        /// <summary>
        /// 同步调用Cosmic GPT接口
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="configId">AI配置Id</param>
        /// <param name="cosmicGPTReq">请求实体</param>
        /// <returns>GPT同步结果</returns>
        public static CosmicGPTResp GPTSyncCall(Context ctx, long configId, CosmicGPTReq cosmicGPTReq)
        {
            ICosmicService service = ServiceFactory.GetService<ICosmicService>(ctx);
            CosmicGPTResp result;
            try
            {
                // The request entity goes to the service as given, and the CosmicGPTResp it
                // returns is passed back without inspection.
                result = service.GPTSyncCall(ctx, configId, cosmicGPTReq);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
            return result;
        }

        public static AIResponse CallOpenApi(Context ctx, long configId, string reqUrl, string body)
        {
            ICosmicService service = ServiceFactory.GetService<ICosmicService>(ctx);
            AIResponse result;
            try
            {
                // reqUrl and body travel as plain strings with no encoding or validation here; the
                // reply comes back wrapped in an AIResponse.
                result = service.CallOpenApi(ctx, configId, reqUrl, body);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
            return result;
        }
    }
}
