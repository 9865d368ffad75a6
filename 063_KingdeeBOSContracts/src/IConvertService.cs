/*
 * Declares the contract for bill conversion: pushing or drawing data from source forms into target
 * forms, managing convert rules, listing convertible bills and flows, resolving organizations,
 * converting unit quantities, reading link and tracker data, checking ISV ownership and correcting
 * tail differences. The interface carries ServiceContract, and most members carry
 * OperationContract with ServiceFault as their fault type. PushByRuleKey and GetTargetOptionalOrgs
 * lack OperationContract, so WCF does not expose them as remote operations. Most methods take the
 * caller's Context first.
 */
using System.Collections.Generic;
using System.ServiceModel;
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.Metadata.StateTracker;
using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Rpc;

namespace Kingdee.BOS.Contracts
{
    [ServiceContract]
    public interface IConvertService
    {
        #region 转换

        /// <summary>
        /// Takes its inputs bundled in PushByRuleKeyArgs and returns the same
        /// ConvertOperationResult type as Push and Draw.
        /// </summary>
        ConvertOperationResult PushByRuleKey(Context ctx, PushByRuleKeyArgs pushByRuleKeyArgs);

        /// <summary>
        /// option defaults to null and validPermission to true, so a caller that passes neither
        /// still asks for permission validation.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        ConvertOperationResult Push(Context ctx, PushArgs serviceArgs, OperateOption option = null, bool validPermission = true);

        /// <summary>
        /// Returns its own ConvertBeforeDrawResult type rather than a ConvertOperationResult, as a
        /// call separate from Draw below.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        ConvertBeforeDrawResult BeforeDraw(Context ctx, BeforeDrawArgs serviceArgs);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        ConvertOperationResult Draw(Context ctx, DrawArgs serviceArgs, OperateOption option = null);

        /// <summary>
        /// Given link objects, a BillTrackerElement and a target id, returns the matching rows as a
        /// DynamicObject array.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObject[] GetTrackerData(Context ctx, DynamicObject[] linkObjs, BillTrackerElement billTracker, string targetId);

        #endregion 转换

        /// <summary>
        /// Takes the same rule and selected rows as IsOrgMapValueEmpty and returns a long
        /// organization id.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        long GetDefaultOrgId(Context ctx, ConvertRuleElement rule, ListSelectedRowCollection selectedRows);

        /// <summary>
        /// Uses the args-and-result style of PushByRuleKey and, like it, has no OperationContract.
        /// </summary>
        GetTargetOptionalOrgsResult GetTargetOptionalOrgs(Context ctx, GetTargetOptionalOrgsArgs args);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        bool IsOrgMapValueEmpty(Context ctx, ConvertRuleElement rule, ListSelectedRowCollection selectedRows);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<ConvertRuleElement> GetConvertRules(Context ctx, string sourceFormID, string targetFormID);

        /// <summary>
        /// Every convert rule whose source is the form, whatever its target.
        /// </summary>
        [OperationContract(Name = "GetConvertRulesBySource")]
        [FaultContract(typeof(ServiceFault))]
        List<ConvertRuleElement> GetConvertRules(Context ctx, string sourceFormID);

        /// <summary>
        /// notIncludeInvisible defaults to false here but to true in GetTargetForms, so when the
        /// argument is omitted the two treat invisible bills differently.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<ConvertBillElement> GetConvertBills(Context ctx, FormOperationEnum op, string formID, bool notIncludeInvisible = false);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        GetConvertBusinessFlowsResult GetConvertBusinessFlows(Context ctx, GetConvertBusinessFlowsArgs serviceArgs);

        /// <summary>
        /// flowId defaults to null when omitted.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void SplitConvertRule(Context ctx, string flowId = null);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<ConvertRulePath> GetAllPaths(Context ctx);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<ConvertBillElement> GetTargetForms(Context ctx, string sourceFormId, bool notIncludeInvisible = true);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        ConvertRuleMetaData GetConvertRule(Context ctx, string Id);

        /// <summary>
        /// Same as the overload above, plus a runTime flag.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        ConvertRuleMetaData GetConvertRule(Context ctx, string Id, bool runTime);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<ConvertRuleMetaData> GetRulesByFormId(Context ctx, string sourceFormId, string targetFormId);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObjectCollection GetRules(Context ctx);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void SaveRules(Context ctx, List<ConvertRuleMetaData> rules, string[] oldIds, ISV isv);

        /// <summary>
        /// Same as the SaveRules above, plus an OperateOption.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void SaveRules(Context ctx, List<ConvertRuleMetaData> rules, string[] oldIds, ISV isv, OperateOption option);

        /// <summary>
        /// Deletes by a source and target form pair, whereas DeleteRule takes one rule id.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void DeleteRules(Context ctx, string sourceFormId, string targetFormId);

        /// <summary>
        /// Has the same shape as IsExistConvertRuleID: a string id in and a bool out.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        bool IsConvertRuleExist(Context ctx, string id);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        ConvertFrom[] GetConvertFormIds(Context ctx, FormOperationEnum op, string formId);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObjectCollection GetRuleDatas(Context ctx, string sourceFormId, string targetFormId);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void DeleteRule(Context ctx, string ruleId);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObject[] GetBillNos(Context ctx, DynamicObject[] linkObjs);

        /// <summary>
        /// The three unit methods take a material id and decimal quantities. Going by their
        /// parameters, this one goes from a given unit to the base unit, the next goes from a base
        /// quantity to a destination unit, and the third goes between a source unit and a
        /// destination unit.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        decimal GetBaseUnitQty(Context ctx, long materialId, long unitId, decimal qty);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        decimal GetDestUnitQtyByBaseQty(Context ctx, long materialId, long destUnitId, decimal baseqty);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        decimal GetUnitTransQty(Context ctx, long materialId, long srcunitId, long destunitId, decimal qty);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        bool IsExistConvertRuleID(Context ctx, string convertRuleId);

        /// <summary>
        /// IsPush and IsDraw take a BusinessInfo and one BOSDynamicRow, and no Context.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        bool IsPush(BusinessInfo businessInfo, BOSDynamicRow dyRow);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        bool IsDraw(BusinessInfo businessInfo, BOSDynamicRow dyRow);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObjectCollection GetStateLinkAmount(Context ctx, DynamicObject entityData, BusinessInfo businessInfo, BillTrackerElement billTracker, string targetStateKey);

        /// <summary>
        /// This overload is keyed by a source and a target BusinessStateElement and an array of
        /// source ids, instead of one entity's data and a tracker.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObjectCollection GetStateLinkAmount(Context ctx, BusinessStateElement sourceState,
            BusinessStateElement targetState, long[] sourceIds);

        /// <summary>
        /// IsSameIsv compares against an ISV object, while IsKingdeeIsv takes only a package id.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        bool IsSameIsv(Context ctx, ISV isv, string packageId);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        bool IsKingdeeIsv(Context ctx, string packageId);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void UpdateConvertRuleVersion(Context ctx, ConvertRuleMetaData baseMeta);

        /// <summary>
        /// Passes the entities together with their BusinessInfo and a TailDiffType, and returns an
        /// IOperationResult.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IOperationResult CorrectTailDiff(Context ctx, TailDiffType diffType, DynamicObject[] dataEntitis, BusinessInfo bInfo);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        bool GetEnableWhyNoData(Context ctx);

        /// <summary>
        /// Unlike GetConvertBills, this has no notIncludeInvisible parameter.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<ConvertBillElement> GetConvertBillsWithDisable(Context ctx, FormOperationEnum op, string formID);
    }
}
