// IxbeNo.MFG.ServiceHelper.ENG: engineering-data helpers (BOM, calendar, material tree, lead time) over 056's ENG contracts.
using System;
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using IxbeNo.Core.MFG.ENG.Calendar;
using IxbeNo.Core.MFG.ENG.MaterialTree;
using IxbeNo.Core.MFG.ENG.ParamOption;
using IxbeNo.MFG.Contracts;
using IxbeNo.MFG.Contracts.ENG;
using IxbeNo.MFG.Contracts.SFC;
using static IxbeNo.Core.MFG.EnumConst.Enums;

namespace IxbeNo.MFG.ServiceHelper.ENG
{
    /// <summary>BOM版本校验的一行：单据分录、其BOM、物料、组织及物料的主档内码</summary>
    public class BomVerValidateParam
    {
        /// <summary>
        /// Plain public fields with no constructor or validation, so any id left unset reads as 0.
        /// </summary>
        public long entryId;
        public long currentBomId;
        public long materialId;
        public long orgId;
        /// <summary>
        /// msterId is kept apart from materialId: the summary ties it to the material's master
        /// record, while materialId is the material itself.
        /// </summary>
        public long msterId;
    }

    /// <summary>物料清单</summary>
    public static partial class BOGaldeRoHelper
    {
        /// <summary>
        /// Returns the configuration BOM for bomId and hands back the standard BOM through
        /// standBom. The value passed in through standBom is never read, because it is forwarded as
        /// an out argument, which the service must assign before returning normally.
        /// </summary>
        public static DynamicObject GetConfigBom(Context ctx, long bomId, ref DynamicObject standBom)
        {
            // Each call obtains its own service instance from MFGServiceFactory using the session
            // context. Nothing is cached between calls, so every helper in this file costs one
            // acquire and one close.
            IBOGaldeRo service = MFGServiceFactory.GetService<IBOGaldeRo>(ctx);
            try
            {
                return service.GetConfigBom(ctx, bomId, out standBom);
            }
            finally
            {
                // Closing sits in finally so the instance is released even when the service call
                // throws; the exception still reaches the caller after the close.
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>物料主档、使用组织及辅助属性下的默认配置BOM</summary>
        public static IEnumerable<DynamicObject> GetDefCfgBoms(Context ctx, long masterId, long orgId, long auxPropId)
        {
            IBOGaldeRo service = MFGServiceFactory.GetService<IBOGaldeRo>(ctx);
            try
            {
                // The single (master, organization, auxiliary property) triple is wrapped in a
                // one-element list because the service takes a batch. For example, masterId 1001,
                // orgId 1 and auxPropId 0 become [(1001, 1, 0)].
                return service.GetDefCfgBoms(ctx, new List<Tuple<long, long, long>> { Tuple.Create(masterId, orgId, auxPropId) });
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>物料主档→使用组织下的最高版本BOM（返回的行按 type 取数：FID, FNUMBER, FNAME）</summary>
        public static IEnumerable<DynamicObject> GetHightVersionBom(Context ctx, Dictionary<long, long> masterOrgIds, DynamicObjectType type)
        {
            // Each master→organization pair becomes a triple with the auxiliary-property slot
            // fixed at 0, so {1001→1, 1002→5} gives the keys (1001,1,0) and (1002,5,0). Because
            // dictionary keys are unique, a master can be sent under only one organization per
            // call, and an empty dictionary sends an empty key list.
            List<Tuple<long, long, long>> keys = new List<Tuple<long, long, long>>();
            foreach (KeyValuePair<long, long> item in masterOrgIds)
            {
                keys.Add(Tuple.Create(item.Key, item.Value, 0L));
            }
            // The service is acquired only after the keys are built, so no instance is held open
            // during the loop.
            IBOGaldeRo service = MFGServiceFactory.GetService<IBOGaldeRo>(ctx);
            try
            {
                return service.GetHightVersionBom(ctx, keys);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }
    }

    /// <summary>BOM展开</summary>
    public static partial class BomExpandServiceHelper
    {
        /// <summary>内存中正向展开BOM</summary>
        public static DynamicObject ExpandBomForwardMen(Context ctx, List<DynamicObject> lstBomOpenSource, MemBomExpandOption option)
        {
            IBomExpandMegaldeRo service = MFGServiceFactory.GetService<IBomExpandMegaldeRo>(ctx);
            try
            {
                // The in-memory source rows and the expansion option go to ExpandBomForward
                // unchanged, and the single DynamicObject it returns is passed back as is.
                return service.ExpandBomForward(ctx, lstBomOpenSource, option);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }
    }

    /// <summary>工作日历</summary>
    public static partial class CalendarServiceHelper
    {
        /// <summary>
        /// lFId and iTypeCode are passed through unchanged; the enum tells the service which owner
        /// layer the id belongs to.
        /// </summary>
        public static DynamicObject GetWorkCalendarData(Context ctx, long lFId, Enu_CalendarOwnerLayerType iTypeCode)
        {
            ICalendarService service = MFGServiceFactory.GetService<ICalendarService>(ctx);
            try
            {
                return service.GetWorkCalendarData(ctx, lFId, iTypeCode);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// arg1 and arg2 are forwarded untouched, and callers that omit arg2 send false.
        /// </summary>
        public static WorkCalTreeData GetWorkCalendarSetupTreeData(Context ctx, bool arg1, bool arg2 = false)
        {
            ICalendarService service = MFGServiceFactory.GetService<ICalendarService>(ctx);
            try
            {
                return service.GetWorkCalendarSetupTreeData(ctx, arg1, arg2);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>按工作日历推算日期：每行一个起始日与天数，结果按行键返回</summary>
        public static Dictionary<long, CalendarCalcResultRowInfo> CalculateWorkCalendarDate(Context ctx, List<CalendarCalcRowInfo> calendarCalcRowInfos)
        {
            ICalendarService service = MFGServiceFactory.GetService<ICalendarService>(ctx);
            try
            {
                // All rows go to the service in one call, and the dictionary it returns, keyed by
                // long, is handed back without change.
                return service.CalculateWorkCalendarDate(ctx, calendarCalcRowInfos);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }
    }

    /// <summary>工程数据通用服务</summary>
    public static class ENGServiceHelper
    {
        /// <summary>物料按需求数量的提前期（天）</summary>
        public static int GetMaterialLeadTime(Context ctx, DynamicObject material, decimal baseQty)
        {
            IENGCommonService service = MFGServiceFactory.GetService<IENGCommonService>(ctx);
            try
            {
                // The material object and its quantity go straight to the service. This helper
                // adds no rounding and no checks, so a null material or a zero quantity reaches
                // the service as given.
                return service.GetMaterialLeadTime(ctx, material, baseQty);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>物料按需求数量的提前期（天），不含检验提前期</summary>
        public static int GetMaterialNoQCLead(Context ctx, DynamicObject material, decimal baseQty)
        {
            IENGCommonService service = MFGServiceFactory.GetService<IENGCommonService>(ctx);
            try
            {
                // Same call shape as GetMaterialLeadTime, but it targets the service's
                // GetMaterialNoQCLead, so the two helpers differ only in which service method
                // produces the number.
                return service.GetMaterialNoQCLead(ctx, material, baseQty);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }
    }

    /// <summary>物料树</summary>
    public static class MaterialTreeServiceHelper
    {
        /// <summary>
        /// The ids are typed object and forwarded as given, with no conversion or de-duplication,
        /// together with the level limit.
        /// </summary>
        public static MaterialTreeObject GetMaterialTree(Context ctx, List<object> materialIds, int level)
        {
            IMaterialTreeService service = MFGServiceFactory.GetService<IMaterialTreeService>(ctx);
            try
            {
                return service.GetMaterialTree(ctx, materialIds, level);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }
    }

    /// <summary>取单据的数据模型（单元测试插件用）</summary>
    public static class GetModelServiceHelper
    {
        /// <summary>
        /// The model for formId is returned exactly as the service builds it, with no further setup
        /// here.
        /// </summary>
        public static IDynamicFormModel GetModel(Context ctx, string formId)
        {
            IGetModelService service = MFGServiceFactory.GetService<IGetModelService>(ctx);
            try
            {
                return service.GetModel(ctx, formId);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }
    }
}
