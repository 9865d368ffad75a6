/*
 * Declares a service contract for the SMT list documents tied to production order entries:
 * validating, generating, querying, deleting and auditing them. Every member carries
 * OperationContract and FaultContract(ServiceFault). All members except GetPPBomSMTObjs, which
 * returns DynamicObject rows, return an IOperationResult.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Rpc;
using System.Collections.Generic;
using System.ServiceModel;

namespace IxbeNo.MFG.Contracts.SFC
{
    /// <summary>
    ///  SMT上料表分录生成物料表单据据
    /// </summary>
    public interface IPPBOMSMTService
    {
        /// <summary>
        /// It takes SMT document ids and returns the validation outcome as an IOperationResult.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IOperationResult ValidatePPBomSMT(Context ctx, List<long> ppbomSmtIds);

        // 物料表单据分录生成物料表分录
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IOperationResult GenerateDetails(Context ctx, DynamicObject ppbomSMTobj, List<long> selectedBomsmtIds);

        /// <summary>
        /// It creates the documents from order entry ids, while GenerateDetails fills entries on an
        /// existing document object.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IOperationResult GeneratePPBomSMT(Context ctx, List<long> moEntryIds);

        // 根据生产订单分录查询物料表单据
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<DynamicObject> GetPPBomSMTObjs(Context ctx, List<long> moEntryIds);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IOperationResult DeletePPBomSMTByMoEntryId(Context ctx, List<long> moEntryIds);

        /// <summary>
        /// It takes order entry objects, not ids.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IOperationResult AuditPPBomSMTByMoEntry(Context ctx, List<DynamicObject> moEntryLst);
    }
}
