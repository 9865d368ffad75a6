/*
 * Declares the engineering service contracts as interfaces. They cover BOM lookup and default-BOM
 * selection, BOM expansion and query, work-calendar calculation, material lead time and default
 * routes. Every member takes a Kingdee.BOS Context as its first argument. Members return ids,
 * DynamicObject rows or plain values, and no interface declares state, so each call stands alone.
 * The partial interfaces combine with any other declaration of the same interface in this
 * namespace; IBomExpandMegaldeRo and IENGCommonService are not partial and are complete here.
 */
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.PLN.Priority;
using IxbeNo.Core.MFG.PLN.Reserved.ReserveArgs;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.Core.MFG.PRD.BackFlush;
using IxbeNo.Core.MFG.PRD.PickedMtrl;
using IxbeNo.Core.MFG.SUB;
using IxbeNo.Core.MFG;
using IxbeNo.MFG.Contracts.ENG;
using IxbeNo.MFG.Contracts.PLN.Reserve;
using IxbeNo.MFG.Contracts.PLN;
using IxbeNo.MFG.Contracts.QM;
using IxbeNo.MFG.Contracts.SFC;
using IxbeNo.MFG.Contracts.SUB;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Log;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using System.Collections;
using System.Linq;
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
using IxbeNo.Core.MFG.ENG.ParamOption;
using IxbeNo.Core.MFG.ENG.Calendar;
using static IxbeNo.Core.MFG.EnumConst.Enums;

namespace IxbeNo.MFG.Contracts.ENG
{
    public partial interface IBOGaldeRo
    {
        /// <summary>
        /// The two GetAllBomIdByAuxProp overloads differ only in how the auxiliary property is
        /// given: as a long id or as a DynamicObject. The two bool flags and the result list are
        /// the same in both.
        /// </summary>
        List<long> GetAllBomIdByAuxProp(Context ctx, long lMaterialMasterId, long lOrgId, long auxpropid, bool isShowApproved, bool isShowUsed);
        List<long> GetAllBomIdByAuxProp(Context ctx, long lMaterialMasterId, long lOrgId, DynamicObject auxpropData, bool isShowApproved, bool isShowUsed);
        /// <summary>
        /// Returns one DynamicObject and hands a second back through the out parameter standBom, so
        /// an implementing class must assign standBom on every path, including any path that
        /// returns null.
        /// </summary>
        DynamicObject GetConfigBom(Context ctx, long bomId, out DynamicObject standBom);
        /// <summary>
        /// The two overloads take the lookup keys in different shapes. A Dictionary&lt;long,
        /// long&gt; can hold only one value per key, while the list of three-long tuples can repeat
        /// a first value and carries a third component.
        /// </summary>
        IEnumerable<DynamicObject> GetDefCfgBoms(Context ctx, Dictionary<long, long> masterOrgIds);
        IEnumerable<DynamicObject> GetDefCfgBoms(Context ctx, List<Tuple<long, long, long>> masterOrgIds);
        /// <summary>
        /// The GetDefaultBomKey overloads vary three things. The material is given as a
        /// DynamicObject or a master id, the auxiliary property is omitted or given as an id or a
        /// DynamicObject, and the choice is passed as an optional int returnTag (default 0) or as
        /// an Enu_BOMUse value.
        /// </summary>
        long GetDefaultBomKey(Context ctx, DynamicObject materialObj, long lOrgId, int returnTag = 0);
        long GetDefaultBomKey(Context ctx, DynamicObject materialObj, long lOrgId, long auxpropId, int returnTag = 0);
        long GetDefaultBomKey(Context ctx, long masterId, long lOrgId, int returnTag = 0);
        /// <summary>
        /// In GetDefaultBomKey(ctx, masterId, orgId, 1), the int literal 1 matches the returnTag
        /// overload exactly. That match beats converting 1 to long, so the call never reaches this
        /// overload. An auxiliary property id must be passed as a long, such as 1L or a long
        /// variable.
        /// </summary>
        long GetDefaultBomKey(Context ctx, long masterId, long lOrgId, long auxpropId, int returnTag = 0);
        /// <summary>
        /// The Enu_BOMUse overloads have no optional parameter, so the enum value is always passed.
        /// </summary>
        long GetDefaultBomKey(Context ctx, long masterId, long lOrgId, Enu_BOMUse firstBomUse);
        long GetDefaultBomKey(Context ctx, long masterId, long lOrgId, long auxpropId, Enu_BOMUse firstBomUse);
        long GetDefaultBomKey(Context ctx, long masterId, long lOrgId, DynamicObject auxpropObject, Enu_BOMUse firstBomUse);
        /// <summary>
        /// Takes a Dictionary&lt;long, long&gt;, so each material key appears at most once. It
        /// returns a flat id list that does not say which pair produced each id.
        /// </summary>
        List<long> GetBomIdByMtrlAndUseOrgIds(Context ctx, Dictionary<long, long> dicMtrlAndUseOrgIds);
        /// <summary>
        /// Takes two separate id lists and returns void. Nothing in the signature stops one id from
        /// appearing in both lists.
        /// </summary>
        void UpdateSkipBatch(Context ctx, List<long> virMtrlIds, List<long> nonVirMtrlIds);
        /// <summary>
        /// Uses the same three-long tuple list as GetDefCfgBoms.
        /// </summary>
        IEnumerable<DynamicObject> GetHightVersionBom(Context ctx, List<Tuple<long, long, long>> masterOrgIds);

        // Called by 057 (its service helpers in 119); signatures as the callers use them.
        void CalMtrlAccuLeadTime(Context ctx);
        /// <summary>
        /// Follows the GetAllBomIdByAuxProp pair, with the auxiliary property given as an id or a
        /// DynamicObject, but takes no bool flags.
        /// </summary>
        List<long> GetApprovedBomIdByOrgId(Context ctx, long lMaterialMasterId, long lOrgId, long auxpropid);
        List<long> GetApprovedBomIdByOrgId(Context ctx, long lMaterialMasterId, long lOrgId, DynamicObject auxpropData);
        /// <summary>
        /// The caller supplies both the fields to select and the OQLFilter, so it controls the
        /// columns and the rows of the returned list.
        /// </summary>
        List<DynamicObject> GetBOM(Context ctx, List<SelectorItemInfo> selectFieldList, OQLFilter oqlFilter);
        /// <summary>
        /// Single-key form of GetHightVersionBom: it returns one long key instead of rows.
        /// </summary>
        long GetHightVersionBomKey(Context ctx, long masterId, long orgId, long auxPropId);
    }

    public interface IBomExpandMegaldeRo
    {
        void ClearBomExpandResult(Context ctx, MemBomExpandOption option);
        /// <summary>
        /// Both expansions take a list of source rows plus a MemBomExpandOption and return a single
        /// DynamicObject, not a list.
        /// </summary>
        DynamicObject ExpandBomForward(Context ctx, List<DynamicObject> lstBomOpenSource, MemBomExpandOption option);
        // Called by 079 (GetRelativeMaterialDataPolicy.cs:114): the forward expansion without the full result detail.
        DynamicObject ExpandBomSimpleForward(Context ctx, List<DynamicObject> srcData, MemBomExpandOption option);
    }

    public partial interface IBomQueryService
    {
        /// <summary>
        /// The two BOM-id lookups take the same id list and differ only by name.
        /// </summary>
        List<DynamicObject> GetBomCobyData(Context ctx, List<long> lstBomId);
        List<DynamicObject> GetBomCobyDataContainNote(Context ctx, List<long> lstBomId);
        /// <summary>
        /// The three forward queries have identical signatures, so the compiler cannot catch a call
        /// to the wrong one.
        /// </summary>
        List<DynamicObject> GetBomQueryForwardResult_ForPSV(Context ctx, List<DynamicObject> sourceData, MemBomExpandOption_ForPSV option);
        List<DynamicObject> GetBomQueryForwardResult(Context ctx, List<DynamicObject> sourceData, MemBomExpandOption_ForPSV option);
        List<DynamicObject> GetBomQueryForwardMemResult(Context ctx, List<DynamicObject> sourceData, MemBomExpandOption_ForPSV option);
        /// <summary>
        /// The backward pair takes different option types: BomQueryOption here and
        /// MemBomExpandOption in the Mem variant.
        /// </summary>
        List<DynamicObject> GetBomQueryBackwardResult(Context ctx, List<DynamicObject> sourceData, BomQueryOption option);
        List<DynamicObject> GetBomQueryBackwardResultMem(Context ctx, List<DynamicObject> sourceData, MemBomExpandOption option);
    }

    public partial interface ICalendarService
    {
        /// <summary>
        /// Returns a Dictionary keyed by long, so each result is found by key rather than by its
        /// position among the input rows, and there is at most one result per key.
        /// </summary>
        Dictionary<long, CalendarCalcResultRowInfo> CalculateWorkCalendarDate(Context ctx, List<CalendarCalcRowInfo> rows);
        DynamicObject GetWorkCalendarData(Context ctx, long lFId, Enu_CalendarOwnerLayerType iTypeCode);
        /// <summary>
        /// The two bools are named arg1 and arg2, so naming them at the call site says nothing
        /// about what each one controls.
        /// </summary>
        WorkCalTreeData GetWorkCalendarSetupTreeData(Context ctx, bool arg1, bool arg2);
    }

    public interface IENGCommonService
    {
        /// <summary>
        /// Both take a decimal base quantity along with the material and return an int.
        /// </summary>
        int GetMaterialLeadTime(Context ctx, DynamicObject material, decimal baseQty);
        int GetMaterialNoQCLead(Context ctx, DynamicObject material, decimal baseQty);
    }

    public partial interface IRouteService
    {
        /// <summary>
        /// Maps each three-long input tuple to a four-long result tuple; startDate and produceType
        /// apply to every row of the call.
        /// </summary>
        List<Tuple<long, long, long, long>> GetDefaultRouteKeys(Context ctx, List<Tuple<long, long, long>> mtrlInfos, DateTime startDate, string produceType);
    }

    public partial interface IWorkCenterService
    {
    }
}
