using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Rpc;
using Kingdee.BOS.Util;
using System.ServiceModel;

namespace Kingdee.BOS.Contracts.InitImplementation {
    #region 数据导入和导入模板配置接口
    /// <summary>
    /// 实施初始化助手相关操作接口
    /// </summary>
    [ServiceContract]
    [RpcServiceError]
    public interface IInitDataService {
        /// <summary>
        /// 获取已保存的模板<键：FInitMapInfo>键的集合
        /// </summary>
        /// <param name="ctx">上下文</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObjectCollection GetInitDataTemplateKeys(Context ctx, string strObjectID);

        /// <summary>
        ///   加载导入基础资料时的字段映射文件
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        string LoadInitDataFieldMapConfig(Context ctx, string strObjectID);

        /// <summary>
        /// 保存基础资料导入的字段映射文件
        /// </summary>
        /// <param name="formId">表单ID</param>
        /// <param name="userId">用户Id</param>
        /// <param name="mappingInfo">导入模板的映射信息</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        bool SaveInitDataFieldMapConfig(Context ctx, string formId, long userId, string mappingInfo);
    }
    #endregion
}
