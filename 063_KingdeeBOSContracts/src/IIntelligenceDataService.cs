using Kingdee.BOS.BusinessEntity;

namespace Kingdee.BOS.Contracts
{
    /// <summary>
    /// 智能问答服务接口
    /// </summary>
    public interface IIntelligenceDataService
    {
        /// <summary>
        /// 获取服务器的urlHost名
        /// </summary>
        /// <returns></returns>
        string GetServiceHostUrl(Context ctx);
        /// <summary>
        /// 使用工作流调用智能问答引擎接口 
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        ResultInfo GetEntryDataAsyn(Context ctx, string data);
    }
}
