using System.ServiceModel;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Rpc;

namespace Kingdee.BOS.Contracts
{
    /// <summary>
    /// 追溯服务接口
    /// </summary>
    public interface ITrackService : IOperationService
    {
        /// <summary>
        /// 追溯
        /// </summary>
        /// <param name="expandNode">跨实体扩展追溯节点</param>
        /// <param name="isFindAll">是否是查找所有匹配的策略（目前逻辑无论true 还是 false，都是查找所有的）</param>
        /// <param name="isCrossSameState">跳过相同状态单据</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IOperationResult Track(Context ctx, DynamicObject expandNode, string operationNumber,
            BusinessInfo info = null, bool isFindAll = false, bool isCrossSameState = true);

        //特殊处理：追溯报监算盘链接复制(包含间接追溯)
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IOperationResult TrackLinkCopy(Context ctx, DynamicObject expandNode, string operationNumber,
        BusinessInfo info = null, bool onlyDirectLinkBill = true);

        //特殊处理：追溯报监算盘链接复制(弹出追溯界面，复制某个节点数据)
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IOperationResult TrackLinkCopy(Context ctx, DynamicObject expandNode,DynamicObject targetNode, string operationNumber,
        BusinessInfo info = null);
    }
}
