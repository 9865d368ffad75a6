/*
 * Declares three service operations around BOM and PPBOM data, each with OperationContract and
 * ServiceFault faults. The first returns its own IOperationResult. The other two are void and
 * report into an IOperationResult the caller creates and passes in.
 */
using System.Collections.Generic;
using System.ServiceModel;
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Rpc;
using IxbeNo.Core.MFG.PRD.ParamOption;

namespace IxbeNo.MFG.Contracts.PRD
{
    /// <summary>
    /// 个人代码分离-1023： 生产订单列表接口
    /// </summary>
    public interface IMoBillListQueryService
    {
        /// <summary>
        /// 根据模拟BOM获取所有ID，转为MO
        /// </summary>
        /// <param name="ctx">Form</param>
        /// <param name="bomIds">用户操作的BOMId</param>
        /// <param name="userOrgIds">用户组织Ids</param>
        /// <returns>对应生成的DataObject;</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IOperationResult GetMoBillListData(Context ctx, List<long> bomIds, List<long> userOrgIds);

        /// <summary>
        /// This takes an operation string alongside the SynsUpdatePPBomOption. The caller must
        /// create the result object beforehand and read outcomes from it afterwards.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void SynsUpDatePPBom(Context ctx, string operation, SynsUpdatePPBomOption updatePPBomOption, IOperationResult result);

        /// <summary>
        /// This is the same shape as SynsUpDatePPBom but without the operation string, again
        /// writing into the caller's result object.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void BgSynsUpDatePPBom(Context ctx, SynsUpdatePPBomOption updatePPBomOption, IOperationResult result);

    }
}
