using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using System.Collections.Generic;
using System.Linq;
using System;
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Rpc;
using System.ServiceModel;

namespace IxbeNo.MFG.Contracts.PLN
{
    /// <summary>
    /// 计划验证服务
    /// </summary>
    [RpcServiceError]
    [ServiceContract]
    public interface IMrpValidationService
    {
        #region 普通计划
        /// <summary>
        /// 验证计划方案数据包是否正确
        /// </summary>
        /// <param name="ctx">当前用户上下文</param>
        /// <param name="mrpDataObject">计划方案数据包</param>
        /// <param name="option">自定义优化选项</param>
        IOperationResult ValidateMrpDataObject(Context ctx, DynamicObject mrpDataObject, OperateOption option);
        #endregion

        #region 计划向导
        /// <summary>
        /// 验证计划向导数据包是否正确
        /// </summary>
        /// <param name="ctx">当前用户上下文</param>
        /// <param name="mrpWizardData">计划方案数据包</param>
        /// <param name="option">自定义优化选项</param>
        IOperationResult ValidateWizardDataObject(Context ctx, DynamicObject mrpWizardData, OperateOption option);

        /// <summary>
        /// 验证计划向导第一步的是否正确
        /// </summary>
        /// <param name="ctx">当前用户上下文</param>
        /// <param name="mrpWizardData">计划方案数据包</param>
        /// <param name="option">自定义优化选项</param>
        IOperationResult ValidateWizardStep1DataObject(Context ctx, DynamicObject mrpWizardData, OperateOption option);
        #endregion

    }
}
