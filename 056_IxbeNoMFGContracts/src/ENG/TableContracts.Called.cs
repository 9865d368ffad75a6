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
    public interface IBOGaldeRo
    {
        List<long> GetAllBomIdByAuxProp(Context ctx, long lMaterialMasterId, long lOrgId, long auxpropid, bool isShowApproved, bool isShowUsed);
        List<long> GetAllBomIdByAuxProp(Context ctx, long lMaterialMasterId, long lOrgId, DynamicObject auxpropData, bool isShowApproved, bool isShowUsed);
        DynamicObject GetConfigBom(Context ctx, long bomId, out DynamicObject standBom);
        IEnumerable<DynamicObject> GetDefCfgBoms(Context ctx, Dictionary<long, long> masterOrgIds);
        IEnumerable<DynamicObject> GetDefCfgBoms(Context ctx, List<Tuple<long, long, long>> masterOrgIds);
        long GetDefaultBomKey(Context ctx, DynamicObject materialObj, long lOrgId, int returnTag = 0);
        long GetDefaultBomKey(Context ctx, DynamicObject materialObj, long lOrgId, long auxpropId, int returnTag = 0);
        long GetDefaultBomKey(Context ctx, long masterId, long lOrgId, int returnTag = 0);
        long GetDefaultBomKey(Context ctx, long masterId, long lOrgId, long auxpropId, int returnTag = 0);
        long GetDefaultBomKey(Context ctx, long masterId, long lOrgId, Enu_BOMUse firstBomUse);
        long GetDefaultBomKey(Context ctx, long masterId, long lOrgId, long auxpropId, Enu_BOMUse firstBomUse);
        long GetDefaultBomKey(Context ctx, long masterId, long lOrgId, DynamicObject auxpropObject, Enu_BOMUse firstBomUse);
        List<long> GetBomIdByMtrlAndUseOrgIds(Context ctx, Dictionary<long, long> dicMtrlAndUseOrgIds);
        void UpdateSkipBatch(Context ctx, List<long> virMtrlIds, List<long> nonVirMtrlIds);
        IEnumerable<DynamicObject> GetHightVersionBom(Context ctx, List<Tuple<long, long, long>> masterOrgIds);
    }

    public interface IBomExpandMegaldeRo
    {
        void ClearBomExpandResult(Context ctx, MemBomExpandOption option);
        DynamicObject ExpandBomForward(Context ctx, List<DynamicObject> lstBomOpenSource, MemBomExpandOption option);
    }

    public interface IBomQueryService
    {
        List<DynamicObject> GetBomCobyData(Context ctx, List<long> lstBomId);
        List<DynamicObject> GetBomCobyDataContainNote(Context ctx, List<long> lstBomId);
        List<DynamicObject> GetBomQueryForwardResult_ForPSV(Context ctx, List<DynamicObject> sourceData, MemBomExpandOption_ForPSV option);
        List<DynamicObject> GetBomQueryForwardResult(Context ctx, List<DynamicObject> sourceData, MemBomExpandOption_ForPSV option);
        List<DynamicObject> GetBomQueryForwardMemResult(Context ctx, List<DynamicObject> sourceData, MemBomExpandOption_ForPSV option);
        List<DynamicObject> GetBomQueryBackwardResult(Context ctx, List<DynamicObject> sourceData, BomQueryOption option);
        List<DynamicObject> GetBomQueryBackwardResultMem(Context ctx, List<DynamicObject> sourceData, MemBomExpandOption option);
    }

    public interface ICalendarService
    {
        Dictionary<long, CalendarCalcResultRowInfo> CalculateWorkCalendarDate(Context ctx, List<CalendarCalcRowInfo> rows);
        DynamicObject GetWorkCalendarData(Context ctx, long lFId, Enu_CalendarOwnerLayerType iTypeCode);
        WorkCalTreeData GetWorkCalendarSetupTreeData(Context ctx, bool arg1, bool arg2);
    }

    public interface IENGCommonService
    {
        int GetMaterialLeadTime(Context ctx, DynamicObject material, decimal baseQty);
        int GetMaterialNoQCLead(Context ctx, DynamicObject material, decimal baseQty);
    }

    public interface IRouteService
    {
        List<Tuple<long, long, long, long>> GetDefaultRouteKeys(Context ctx, List<Tuple<long, long, long>> mtrlInfos, DateTime startDate, string produceType);
    }

    public interface IWorkCenterService
    {
    }
}
