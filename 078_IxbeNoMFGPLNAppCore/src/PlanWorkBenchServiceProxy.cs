/*
 * Implements IPlanWorkBenchService by handing each call to a new PlanWorkBenchService instance and
 * returning its result unchanged.
 */
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.MFG.Contracts.PLN;

namespace IxbeNo.MFG.PLN.App.Core 
{ 
    /// <summary>
    /// 拉动工作台的实现
    /// </summary>
    public class PlanWorkBenchServiceProxy : IxbeNo.MFG.Contracts.PLN.IPlanWorkBenchService
    {
        /// <summary>
        /// Each method builds its own PlanWorkBenchService, so no instance is reused across calls
        /// or methods. Arguments, including the optional defaults, pass through as received.
        /// </summary>
        public List<object> GetMaterialByFilter(Context ctx, FilterParameter filterParameter, List<object> materialLst = null)
        {
            PlanWorkBenchService instance = new PlanWorkBenchService();
            return instance.GetMaterialByFilter(ctx, filterParameter, materialLst);
        }

        public IEnumerable<DynamicObject> GetSupplyOrgBomId(Context ctx, long materialId, long supplyOrgId, long demandBomId = 0)
        {
            PlanWorkBenchService instance = new PlanWorkBenchService();
            return instance.GetSupplyOrgBomId(ctx, materialId, supplyOrgId, demandBomId);
        }

        public IEnumerable<DynamicObject> GetSupplyOrgBomIdByPriority(Context ctx, string formId, long entryId)
        {
            PlanWorkBenchService instance = new PlanWorkBenchService();
            return instance.GetSupplyOrgBomIdByPriority(ctx, formId, entryId);
        }

        /// <summary>
        /// The compute id and filter go to the instance as given; the proxy itself does not check
        /// for empty materialIds or null arguments.
        /// </summary>
        public IEnumerable<DynamicObject> BuildPlanWorkBenchItems(Context ctx, IEnumerable<long> materialIds, FilterParameter filterParam, string strComputeId)
        {
            PlanWorkBenchService instance = new PlanWorkBenchService();
            return instance.BuildPlanWorkBenchItems(ctx, materialIds, filterParam, strComputeId);
        }
    }
}
