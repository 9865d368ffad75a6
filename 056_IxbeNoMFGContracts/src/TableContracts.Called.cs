/*
 * Declares part of the manufacturing common service contract, ICommonService, as signatures only;
 * whatever class implements the interface supplies the behaviour. Nearly every member takes the
 * caller's Context first and otherwise passes plain values, enums, lists or platform data objects.
 * Several members come as overloads that differ by one extra filter or owner argument, and a few
 * return extra results through out parameters. Adding or changing any signature here obliges every
 * implementing class to match it exactly.
 */
using IxbeNo.Core.MFG.Common;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.SFS.Utils;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.Contracts.ENG;
using IxbeNo.MFG.Contracts;
using Kingdee.BOS.Computing;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.FileServer.Core.Object;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Orm.Metadata;
using Kingdee.BOS.Resource;
using Kingdee.BOS.SQL;
using Kingdee.BOS.Util;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
// Contracts that MFGServiceFactory's table names and that upper parts (022, 078, 079) call through
// AppServiceContext.GetService<T>/GetMFGService<T>: their operations are added with the callers' part.
using System;
using System.Collections.Generic;
using System.Data;
using Kingdee.BOS;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.Metadata.PreInsertData.DataType;
using IxbeNo.Core.BD;
using Kingdee.BOS.Core.Base.Object;
using enumBillStatus = Kingdee.BOS.Core.Enums.BOSEnums.Enu_BillStatus;
using enumMoStatus = IxbeNo.Core.MFG.EnumConst.Enums.Enu_MOREQ_Status;

namespace IxbeNo.MFG.Contracts
{
    public partial interface ICommonService
    {
        /// <summary>
        /// entityKey is optional; a caller that omits it passes an empty string, not null.
        /// </summary>
        List<DynamicObject> GetBaseBillInfo(Context ctx, string formId, List<Kingdee.BOS.Core.Metadata.SelectorItemInfo> selFields, string strFilter, string entityKey = "");
        /// <summary>
        /// acctSystemId is optional and is 0 when the caller leaves it out.
        /// </summary>
        long GetDefCurrencyAndExchangeTypeByBizOrgID(Context ctx, long subOrgId, long acctSystemId = 0);
        /// <summary>
        /// Omitting defValue passes default(T): null for a string or other reference type, 0 for a
        /// number, false for a bool.
        /// </summary>
        T GetMfgCommonParamByMeta<T>(Context ctx, string formId, string paramSetKey, string paramName, T defValue = default(T));
        /// <summary>
        /// Besides the returned rows, the out list lstLockFieldMaps must be assigned by any
        /// implementation before it returns normally, as C# requires of out parameters;
        /// lockLotField is optional and null when omitted.
        /// </summary>
        DynamicObjectCollection GetSourceDataByPolicy(Context ctx, string srcFormId, string curFormId, List<long> lstSrcEntityRowId, List<string> lstlockFieldKey, out List<Kingdee.BOS.Core.Metadata.ConvertElement.FieldMapElement> lstLockFieldMaps, Kingdee.BOS.Core.Metadata.FieldElement.LotField lockLotField = null);
        /// <summary>
        /// Same shape as GetSourceDataByPolicy, including the out list of field maps, but for one
        /// related flexible field instead of a list of field keys.
        /// </summary>
        DynamicObjectCollection GetSourceAuxDataByPolicy(Context ctx, string srcFormId, string curFormId, List<long> lstSrcEntityRowId, Kingdee.BOS.Core.Metadata.FieldElement.RelatedFlexGroupField flexField, out List<Kingdee.BOS.Core.Metadata.ConvertElement.FieldMapElement> lstLockFieldMaps);
        void ClearSystemProfileCacheData(Context ctx);
        /// <summary>
        /// These three status-message lookups take no Context, so callers can use them without one;
        /// each maps a list of enum values to a list of strings.
        /// </summary>
        List<string> GetBillStatusMsg(List<enumBillStatus> billStatus);
        List<string> GetBillCancelStatusMsg(List<Kingdee.BOS.Core.Enums.BOSEnums.Enu_CancelStatus> billCancelStatus);
        List<string> GetMoEntityStatusMsg(List<enumMoStatus> moEntityStatus);
        DateTime GetSysDate(Context ctx);
        /// <summary>
        /// The parameters are capitalised here (OrgId, Category, Key, DefValue), and C# named
        /// arguments are case-sensitive, so callers naming them must spell them this way; DefValue
        /// defaults to default(T).
        /// </summary>
        T GetSystemProfile<T>(Context ctx, long OrgId, string Category, string Key, T DefValue = default(T));
        /// <summary>
        /// paramList is optional and null when omitted.
        /// </summary>
        DynamicObjectCollection GetDynamicObjectCollection(Context ctx, QueryBuilderParemeter para, List<SqlParam> paramList = null);
        List<string> CheckInputFlexColumn(string curMaterialName, string curAuxPtyName, bool curIsCheckAffectPlan, DynamicObject item, Dictionary<long, string> dictAuxPropId, BusinessInfo flexBussiness);
        bool CheckRefItemsIsNeedWarm(Context ctx, string formID, long materialId);
        /// <summary>
        /// This overload checks one id and takes a resultCount; the generic overload below takes a
        /// sequence of ids of type T and no count, and GetAllExitsDataRefResults takes one id
        /// without a count.
        /// </summary>
        List<BaseDataRefResult> GetExitsDataRefResults(Context ctx, string baseDataFromId, List<BaseDataRefItem> datas, object id, Type pkType, int resultCount);
        List<BaseDataRefResult> GetExitsDataRefResults<T>(Context ctx, string baseDataFromId, List<BaseDataRefItem> datas, IEnumerable<T> ids, Type pkType);
        List<BaseDataRefResult> GetAllExitsDataRefResults(Context ctx, string baseDataFromId, List<BaseDataRefItem> datas, object id, Type pkType);
        /// <summary>
        /// needToCheckItems is optional and null when omitted.
        /// </summary>
        List<BaseDataRefItem> GetBaseDataRefItem(Context ctx, string baseDataFromId, List<ObjectTypeRef> needToCheckItems = null);
        Dictionary<string, UnitConvert> GetUnitConvertRates(Context ctx, List<string> lstRateKeys);
        bool DeleteWrokFlowByBIllId(Context ctx, string formId, List<object> lstBillId);
        List<long> ValidateMtrlHasAllocated(Context ctx, List<long> lstMtrl, long PrdOrgId);

        // 080 (MFGServiceHelper): members 022 CommonService has, as 022 writes them
        void DeleteBusinessConflictData(Context ctx, List<long> confilctEntryIds, string confilctFormId, string srcBillType);

        DynamicObject DoFieldMapping(Context ctx, DynamicObject billLinkDataEntity, DynamicObject sourceDataEntity, DynamicObject targetDataEntity);

        /// <summary>
        /// DoStartNetworkCtrlAll below differs only by the FormOperation argument; both take the
        /// bills as a dictionary from an id object to a string.
        /// </summary>
        List<Kingdee.BOS.Core.NetworkCtrl.NetworkCtrlResult> DoStartNetworkCtrl(Context ctx, BusinessInfo businessInfo, Dictionary<object, string> lstBillIdNum);

        List<Kingdee.BOS.Core.NetworkCtrl.NetworkCtrlResult> DoStartNetworkCtrlAll(Context ctx, BusinessInfo businessInfo, Kingdee.BOS.Core.Metadata.FormElement.FormOperation operation, Dictionary<object, string> lstBillIdNum);

        Kingdee.BOS.Core.Metadata.ConvertElement.ConvertRuleElement GetConvertRule(IDynamicFormView view, string sourceFormId, string targetFormId);

        DynamicObject GetFieldMapping(Context ctx, string mappingName);

        DynamicObjectCollection GetMFGBusinessConflict(Context ctx, string bizBillType, string srcBillType);

        /// <summary>
        /// Same as the overload above plus a list of organization ids.
        /// </summary>
        DynamicObjectCollection GetMFGBusinessConflict(Context ctx, string bizBillType, string srcBillType, List<long> orgIds);

        DynamicObject GetMaterialStockFromProduce(Context ctx, long useOrgId, long materialId);

        DynamicObject GetMaterialStockFromStock(Context ctx, long useOrgId, long materialId);

        List<string> GetNetworkCtrl(Context ctx, List<string> billIds, string netCtrlId);

        List<long> GetOrgByBizRelationOrgs(Context ctx, long sourceOrgId, List<long> bizRelationshipTypeIds);

        List<long> GetPermtedOrgList(Context ctx, string formId, string permItem, string orgFunctions);

        Dictionary<DynamicObject, string> GetPlanDimensionString(Context ctx, string curMaterialName, string curAuxPtyName, string bomName, string strMtoNoName, List<DynamicObject> rowData);

        string GetSrcSplitBillFormId(Context ctx, string srcBillNo, long srcEntryId);

        List<DynamicObject> GetStockInfosByBizOrgRel(Context ctx, long orgId, long brTypePk, bool isPositive);

        List<DynamicObject> GetUserLinkInfo(Context ctx, long userId);

        void InsertBusinessConflictData(Context ctx, List<DynamicObject> savaData);

        bool IsEnabledForbidOrgQuery(Context ctx);

        /// <summary>
        /// masteriId and materialId are both longs, so positional callers must keep their order;
        /// materialId is optional and 0 when omitted.
        /// </summary>
        Boolean IsMaterialInvptyAffectPlan(Context ctx, long masteriId, long useOrgId, long InvptyId, long materialId = 0);

        void UpdateConsumeAndNoInStockQty(Context ctx, Dictionary<long, string> DctMoeIdBillTypeIds);

        // Called by 057 (its service helpers in 119); signatures as the callers use them.
        void ClearMFGCacheData(Context ctx);
        void DeleteAllBusinessConflictData(Context ctx, string confilctFormId, string srcBillType);
        /// <summary>
        /// The two overloads differ only by userId; the shorter one passes no user.
        /// </summary>
        void DeleteAllBusinessConflictData(Context ctx, string confilctFormId, string srcBillType,long userId);
        Kingdee.BOS.Core.Enums.BOSEnums.Enu_BaseDataPolicyType GetBaseDataPolicyType(Context ctx, string formId);
        Dictionary<long, string> GetBillType(Context ctx, List<long> fIds, string formId);
        List<long> GetCustIdsByCustMasterIds(Context ctx, List<long> custMasterIds);
        /// <summary>
        /// Takes no Context and returns nothing; both results come back through num1 and num2,
        /// which any implementation must assign before returning normally.
        /// </summary>
        void GetDecimalGcb(decimal dec1, decimal dec2, out long num1, out long num2);
        Dictionary<long, long> GetMaterialMasterid(Context ctx, List<long> lstMaterialId);
        List<string> GetNetWorkCtrlrecordsByFormId(Context ctx, string formId);
        Dictionary<long, string> GetOrgName(Context ctx, List<long> orgIds);
        List<DynamicObject> GetStockInfo(Context ctx, List<long> orgIds);
        /// <summary>
        /// pkIds is an object array, so keys of any type can be passed; loadReferenceData defaults
        /// to false and option to null.
        /// </summary>
        DynamicObject[] LoadWithCache(Context ctx, object[] pkIds, DynamicObjectType type, bool loadReferenceData = false, OperateOption option = null);
    }
}
