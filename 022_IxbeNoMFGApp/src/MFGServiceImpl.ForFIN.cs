/*
 * Finance-facing manufacturing queries are answered here by handing each request to a service
 * looked up through AppServiceContext at call time, so the class keeps no state of its own and
 * needs no call order. BOM forward and backward expansion, highest-version BOM lookup and default
 * route lookup pass their arguments straight through. The picked-quantity reads and the
 * picked-quantity update add one rule: the form id picks either the production material service or
 * the subcontract material service. Any other form id gets an empty result or no update.
 */
using IxbeNo.BD.Contracts.MFG;
using System;
using System.Collections.Generic;
using System.Linq;

//数据实体
using Kingdee.BOS.Orm.DataEntity;

//BOS对象
using Kingdee.BOS;

using IxbeNo.MFG.Contracts.ENG;
using IxbeNo.MFG.Contracts.PRD;
using IxbeNo.MFG.Contracts.SUB;
using IxbeNo.Core.MFG.ENG.ParamOption;

namespace IxbeNo.MFG.App
{
    /// <summary>
    /// 面向财务接口实现类
    /// </summary>
    public class MFGServiceImplForFIN : IMFGServiceForFIN
    {
        #region BOM展开对象
        /// <summary>
        ///  物料清单展开正查
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="sourceData">资源集合</param>
        /// <param name="option">展开参数</param>
        /// <returns></returns>
        public List<DynamicObject> GetBomQueryForwardResult(Context ctx, List<DynamicObject> sourceData, MemBomExpandOption_ForPSV option)
        {
           // The forward expansion and its in-memory variant below take the same
           // MemBomExpandOption_ForPSV option type, so one option object can be given to either.
           return AppServiceContext.GetService<IBomQueryService>().GetBomQueryForwardResult(ctx, sourceData, option);
        }

        /// <summary>
        /// 物料清单展开正查
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="sourceData">资源集合</param>
        /// <param name="option">展开参数</param>
        /// <returns></returns>
        public List<DynamicObject> GetBomQueryForwardMemResult(Context ctx, List<DynamicObject> sourceData,
            MemBomExpandOption_ForPSV option)
        {
            return AppServiceContext.GetService<IBomQueryService>().GetBomQueryForwardMemResult(ctx, sourceData, option);
        }

        /// <summary>
        /// 物料清单展开正查结果按照物料分组
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="sourceData">资源集合</param>
        /// <param name="option">展开参数</param>
        /// <returns></returns>
        public IGrouping<long, List<DynamicObject>> GetBomQueryForwordResultGroupBySource(Context ctx, List<DynamicObject> sourceData, MemBomExpandOption_ForPSV option)
        {
            GetBomQueryForwardResult(ctx, sourceData, option);
            return null;
        }
        /// <summary>
        /// 物料清单展开反查
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="sourceData">资源集合</param>
        /// <param name="option">展开参数</param>
        /// <returns></returns>
        public List<DynamicObject> GetBomQueryBackwardResult(Context ctx, List<DynamicObject> sourceData, BomQueryOption option)
        {
            return AppServiceContext.GetService<IBomQueryService>().GetBomQueryBackwardResult(ctx, sourceData, option);
        }

        /// <summary>
        /// 物料清单展开反查
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="sourceData"></param>
        /// <param name="option"></param>
        /// <returns></returns>
        public List<DynamicObject> GetBomQueryBackwardMemResult(Context ctx, List<DynamicObject> sourceData, MemBomExpandOption option)
        {
            // The backward query above takes a BomQueryOption, but this in-memory backward
            // expansion takes a MemBomExpandOption. It is routed to GetBomQueryBackwardResultMem,
            // whose name differs from this wrapper's.
            return AppServiceContext.GetService<IBomQueryService>().GetBomQueryBackwardResultMem(ctx, sourceData, option);
        }

        /// <summary>
        /// 取最高版本的物料清单
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="masterOrgIds">物料、组织等内码集合</param>
        /// <returns></returns>
        public IEnumerable<DynamicObject> GetHightVersionBom(Context ctx, List<Tuple<long, long, long>> masterOrgIds)
        {
            // The XML doc describes the three long keys in each tuple as material, organisation
            // and similar ids; the list is passed through unchanged.
            return AppServiceContext.GetService<IBOGaldeRo>().GetHightVersionBom(ctx, masterOrgIds);
        }

        /// <summary>
        /// 获取生产用料表和委外用料表的领用数量
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formId"></param>
        /// <param name="entryIds"></param>
        /// <param name="beginDate"></param>
        /// <param name="endDate"></param>
        /// <param name="ctrlItem"></param>
        /// <returns></returns>
        public Dictionary<long, decimal> GetBasePickedQty(Context ctx, String formId, List<long> entryIds, DateTime beginDate, DateTime endDate, string ctrlItem)
        {
            // Because this starts as an empty dictionary, a formId that matches neither branch
            // returns an empty result rather than null, so callers can iterate it without a null
            // check.
            var dics = new Dictionary<long, decimal>();
            //获取生产用料表的领料数量
            if (formId == "PRD_MO")
            {
                // The match is an exact, case-sensitive string comparison: "PRD_MO" routes here,
                // while "prd_mo" falls through to the empty dictionary.
                dics = AppServiceContext.GetService<IPPBOGaldeRo>().GetBasePickedQty(ctx, entryIds, beginDate, endDate, ctrlItem);
            }
            //获取委外用料表的领料数量
            if (formId == "SUB_SUBREQORDER")
            {
                // The two checks are separate ifs rather than else-if. Since the two literals
                // differ, at most one branch assigns dics.
                dics = AppServiceContext.GetService<ISUBPPBOGaldeRo>().GetBasePickedQty(ctx, entryIds, beginDate, endDate, ctrlItem);
            }
            return dics;
        }

        /// <summary>
        /// 取生产用料、委外用料表的最大领料数量
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formId"></param>
        /// <param name="entryIds"></param>
        /// <param name="beginDate"></param>
        /// <param name="endDate"></param>
        /// <param name="ctrlItem"></param>
        /// <returns></returns>
        public Dictionary<long, decimal> GetMaxBasePickedQty(Context ctx, String formId, List<long> entryIds, DateTime beginDate, DateTime endDate, string ctrlItem)
        {
            // The dispatch is the same as in GetBasePickedQty: an unmatched formId returns this
            // empty dictionary, not null.
            var dics = new Dictionary<long, decimal>();
            if (formId == "PRD_MO")
            {
                // This call receives the same entry ids, date range and control item as the plain
                // picked-quantity read, but asks for the maximum picked quantity.
                dics = AppServiceContext.GetService<IPPBOGaldeRo>().GetMaxBasePickedQty(ctx, entryIds, beginDate, endDate, ctrlItem);
            }
            if (formId == "SUB_SUBREQORDER")
            {
                dics = AppServiceContext.GetService<ISUBPPBOGaldeRo>().GetMaxBasePickedQty(ctx, entryIds, beginDate, endDate, ctrlItem);
            }
            return dics;
        }
        #endregion

        #region 其他
        /// <summary>
        /// 取物料的默认路线信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="mtrlInfos"></param>
        /// <param name="startDate"></param>
        /// <param name="produceType"></param>
        /// <returns></returns>
        public List<Tuple<long, long, long, long>> GetDefaultRouteKeys(Context ctx, List<Tuple<long, long, long>> mtrlInfos, DateTime startDate, string produceType)
        {
            // Three-long material tuples go in and four-long tuples come out. Both pass through
            // IRouteService unchanged.
            return AppServiceContext.GetService<IRouteService>().GetDefaultRouteKeys(ctx, mtrlInfos, startDate, produceType);
        }

        /// <summary>
        /// 更新生产用料表、委外用料表 已领料数量
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formId">表单Id</param>
        /// <param name="dicPPBOMDatas">用料表数据集合</param>
        /// <param name="isForward">是否正向增加</param>
        public void UpdatePPBOMPicekedQty(Context ctx, string formId, Dictionary<long, List<Tuple<long, decimal>>> dicPPBOMDatas, bool isForward)
        {
            // For a formId other than the two handled below, this method returns without updating
            // anything and without signalling it. Callers must therefore pass one of the two
            // literals.
            if (formId == "PRD_MO")
            {
                // dicPPBOMDatas maps a long key to a list of (long, decimal) pairs. isForward is
                // passed on unchanged; the doc describes it as whether quantities are added in the
                // forward direction.
                AppServiceContext.GetService<IPPBOGaldeRo>().UpdatePPBOMPicekedQty(ctx, dicPPBOMDatas, isForward);
            }
            if (formId == "SUB_SUBREQORDER")
            {
                // Subcontract requisition entries take the same dictionary and direction flag, but
                // through ISUBPPBOGaldeRo instead of the production service.
                AppServiceContext.GetService<ISUBPPBOGaldeRo>().UpdatePPBOMPicekedQty(ctx, dicPPBOMDatas, isForward);
            }
        }
        #endregion
    }
}
