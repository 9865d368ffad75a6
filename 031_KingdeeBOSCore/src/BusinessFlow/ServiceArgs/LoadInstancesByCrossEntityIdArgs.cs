using System;

namespace Kingdee.BOS.Core.BusinessFlow.ServiceArgs
{
    /// <summary>
    /// 跨实体按内码加载业务流程实例的参数（全流程跟踪服务给出、再传回）
    /// </summary>
    [Serializable]
    public class LoadInstancesByCrossEntityIdArgs
    {
    }
}
