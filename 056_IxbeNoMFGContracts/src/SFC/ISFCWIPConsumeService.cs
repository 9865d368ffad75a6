/*
 * Defines the remote operations for work-in-process write-off. Each one takes the caller's Context
 * and reports failures through a ServiceFault contract. Three UpdateConsumeMemOper variants share
 * one shape: a dictionary of long ids keyed by long, a per-key Enu_SysParaDecuctionTime map, a
 * form id, an audit value passed as a string, and optional entry objects. The two longer variants
 * add a Boolean that defaults to false. Because the optional parameters come last, callers that
 * omit them pass the same arguments as to the base method. GetDecuctionTime takes work order entry
 * ids and a single deduction-time setting and returns a list of ids.
 */
using Kingdee.BOS.Rpc;
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Orm.DataEntity;
using static IxbeNo.Core.MFG.EnumConst.Enums;
using IxbeNo.MFG.Contracts;
using IxbeNo.MFG.SFS.Common.Core.ReturnValue;
using System.Collections.Generic;
using System.ServiceModel;

namespace IxbeNo.MFG.Contracts.SFC
{
    /// <summary>
    /// 在制冲销
    /// </summary>
    public interface ISFCWIPConsumeService
    {
        #region 在制冲销

        /// <param name="ctx"></param>
        /// <param name="OptMOEntryIds"></param>
        /// <param name="sysParaDecuctionTime"></param>
        /// <param name="formId"></param>
        /// <param name="isAudit"></param>
        /// <param name="ObjectEntrys"></param>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        void UpdateConsumeMemOper(Context ctx, Dictionary<long, long> OptMOEntryIds, Dictionary<long, Enu_SysParaDecuctionTime> sysParaDecuctionTime, string formId, string isAudit, List<DynamicObject> ObjectEntrys = null);

        /// <param name="ctx"></param>
        /// <param name="OptMOEntryIds"></param>
        /// <param name="sysParaDecuctionTime"></param>
        /// <param name="formId"></param>
        /// <param name="isAudit"></param>
        /// <param name="ObjectEntrys"></param>
        /// <param name="isUseFinishQtyConsumeMemOper">是否使用完工数冲销在制</param>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        void UpdateConsumeMemOperUseFinishQtyConsumeMemOper(Context ctx,
            Dictionary<long, long> OptMOEntryIds,
            Dictionary<long, Enu_SysParaDecuctionTime> sysParaDecuctionTime,
            string formId, string isAudit,
            List<DynamicObject> ObjectEntrys = null,
            bool isUseFinishQtyConsumeMemOper = false);

        /// <summary>
        /// Unlike the dictionary-based variants, this one takes a flat list of entry ids and a
        /// single Enu_SysParaDecuctionTime value that applies to every id in entryIds. Entries that
        /// need different settings therefore need separate calls, and nothing is returned, so
        /// failures surface only as a ServiceFault.
        /// </summary>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        void UpdateConsumeMemForPPbomCh(Context ctx, List<long> entryIds, Enu_SysParaDecuctionTime sysParaDecuctionTime);

        /// <summary>
        /// PP BOM投料在制冲销
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="OptMOEntryIds"></param>
        /// <param name="sysParaDecuctionTime"></param>
        /// <param name="formId"></param>
        /// <param name="isAudit"></param>
        /// <param name="ObjectEntrys"></param>
        /// <param name="isUseQuaQtyConsumeMemOper">是否使用合格数冲销在制</param>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        void UpdateConsumeMemOperUseQuaQtyConsumeMemOper(Context ctx,
            Dictionary<long, long> OptMOEntryIds,
            Dictionary<long, Enu_SysParaDecuctionTime> sysParaDecuctionTime,
            string formId, string isAudit,
            List<DynamicObject> ObjectEntrys = null,
            bool isUseQuaQtyConsumeMemOper = false);

        /// <summary>
        /// 获取扣除时间
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="moEntryIds">工单Id</param> 
        /// <param name="sysParaDecuctionTime"></param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        List<long> GetDecuctionTime(Context ctx, List<long> moEntryIds, Enu_SysParaDecuctionTime sysParaDecuctionTime);
        #endregion 在制冲销

    }
}
