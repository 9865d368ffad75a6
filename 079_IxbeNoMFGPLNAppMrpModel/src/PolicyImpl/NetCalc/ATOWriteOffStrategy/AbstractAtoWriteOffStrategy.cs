/*
 * Matches sales forecasts against other demands and records how much of each forecast they
 * consume. WriteOff groups the demands by PlanDimKey. Within a group, forecasts (PLN_FORECAST
 * rows) are taken in ascending demand date. Each forecast takes quantity from matching demands
 * until it is used up. Both sides keep their running total in BaseWriteOffQty on their DataEntity,
 * so an earlier forecast can reduce what a later one is able to take. Subclasses must fill the
 * ForwardDate and BackwardDate windows in InitWriteOffDateInfo, because every date match reads
 * them.
 */
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.Const;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.WriteOff.WriteOffArgs;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using static IxbeNo.MFG.Common.BusinessEntity.PLN.MrpCalcBillView;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.NetCalc.ATOWriteOffStrategy
{

    /// <summary>
    /// 销售预测核销抽象类
    /// </summary>
    public abstract class AbstractAtoWriteOffStrategy
    {
        /// <summary>
        /// 核销方案
        /// </summary>
        public DynamicObject AtoSchemeData { get; set; }
        /// <summary>
        /// 上下文
        /// </summary>
        protected Context Context { get; private set; }
        /// <summary>
        /// 扩展服务提供者
        /// </summary>
        protected IExtendServiceProvider ExtendServiceProvider { get; private set; }
        /// <summary>
        /// 核销关系分录
        /// </summary>
        protected EntryEntity WriteoffRationEntity { get; set; }
        /// <summary>
        /// 全局上下文
        /// </summary>
        protected MrpGlobalDataContext MrpGlobalDataContext { get; private set; }
        /// <summary>
        /// 是否考虑发货数量
        /// </summary>
        public bool IsATOWithShippedQty { get; set; }
        /// <summary>
        /// 核销参数
        /// </summary>
        protected WriteOffArg WriteOffArg { get; set; }

        /// <summary>
        /// Context and MrpGlobalDataContext are read from the provider here. They must be
        /// registered there, because LoadInitData and CreateWriteOffRelationData use both without
        /// null checks.
        /// </summary>
        public AbstractAtoWriteOffStrategy(WriteOffArg writeoffArg, IExtendServiceProvider serviceProvider)
        {
            WriteOffArg = writeoffArg;
            ExtendServiceProvider = serviceProvider;
            Context = serviceProvider.GetService<Context>();
            MrpGlobalDataContext = serviceProvider.GetService<MrpGlobalDataContext>();
        }

        /// <summary>
        /// 初始化销售预测核销策略
        /// </summary>
        /// <param name="atoSchemeData">核销方案数据包</param>
        /// <param name="writeoffRationEntity">核销关系分录</param>
        public virtual void InitStrategy(DynamicObject atoSchemeData, EntryEntity writeoffRationEntity)
        {
            this.AtoSchemeData = atoSchemeData;
            this.WriteoffRationEntity = writeoffRationEntity;
        }

        /// <summary>
        /// 销售预测核销
        /// </summary>
        /// <param name="lstWtriteOffDemand">可核销需求集合</param>
        /// <returns>核销关系数据包集合</returns>
        public virtual IEnumerable<DynamicObject> WriteOff(List<DemandData> lstWtriteOffDemand)
        {
            // 创建返回对象
            List<DynamicObject> lstResult = new List<DynamicObject>();

            // An empty input returns at once, before LoadInitData runs, so no scheme is loaded and
            // IsATOWithShippedQty keeps its previous value.
            if (lstWtriteOffDemand.IsEmpty())
            {
                return lstResult;
            }

            // 初始化数据
            this.LoadInitData();

            // 初始化预测、需求的日期
            this.InitWriteOffDateInfo(lstWtriteOffDemand);

            // 按需求维度进行核销
            var groupbyDemandKeys = lstWtriteOffDemand.GroupBy(p => p.PlanDimKey);
            // Grouping keeps a forecast from consuming demands that have a different planning
            // dimension key.
            foreach (var item in groupbyDemandKeys)
            {
                var result = this.WriteOffBySameDemandKey(item.ToList());
                if (!result.IsEmpty())
                {
                    lstResult.AddRange(result);
                }
            }

            return lstResult;
        }

        /// <summary>
        /// Loads only what InitStrategy did not supply. The scheme is fetched by
        /// WriteOffArg.SchemeId, and FirstOrDefault leaves it null when no record is found.
        /// IsATOWithShippedQty is recomputed on every call, so it then falls back to false.
        /// </summary>
        public void LoadInitData()
        {
            // 加载核销方案
            if(AtoSchemeData==null)
            {
                var meta = (FormMetadata)AppServiceContext.MetadataService.Load(this.Context, "REQ_WRITEOFFSCHEME", true);
                DynamicObject[] doArray = AppServiceContext.ViewService.Load(this.Context, new object[] { WriteOffArg.SchemeId }, meta.BusinessInfo.GetDynamicObjectType());
                AtoSchemeData = doArray.FirstOrDefault();
            }
            // 加载核销关系
            if (WriteoffRationEntity==null)
            {
                // Falls back to the write-off entry of the MRP calculation metadata.
                // CreateWriteOffRelationData builds every relation row from this entity's
                // DynamicObjectType.
                WriteoffRationEntity = MrpGlobalDataContext.MrpDynamicMetaContainer.MrpCalcMetadata.BusinessInfo.GetEntryEntity("FWtiteOffEntity");
            }
            this.IsATOWithShippedQty = this.GetATOWithShippedQty();
        }

        protected virtual List<DynamicObject> WriteOffBySameDemandKey(List<DemandData> lstWtriteOffDemand)
        {
            List<DynamicObject> lstResult = new List<DynamicObject>();
            // 1.预测对象集合（按需求日期正序）
            List<DemandData> lstForecast = (from p in lstWtriteOffDemand
                                            where p.RelationFormId_Id.EqualsIgnoreCase("PLN_FORECAST")
                                            orderby p.DemandDate ascending
                                            select p).ToList();
            // A group with no forecast produces no relations, even if it has demands.
            if (lstForecast.IsEmpty())
            {
                return lstResult;
            }

            // 2.可核销需求集合
            List<DemandData> lstCanWriteOffDemand = lstWtriteOffDemand.Except(lstForecast).ToList();

            // 3.开始核销
            foreach (var item in lstForecast)
            {
                // 预测数量大于已核销数量时，核销
                if (item.BaseOrderQty > item.DataEntity.GetDynamicValue<decimal>("BaseWriteOffQty", 0))
                {
                    // Candidates are recomputed for each forecast, because matching depends on
                    // that forecast's organization and date window.
                    var matchDemands = this.GetMatchDemandByForecast(item, lstCanWriteOffDemand);
                    var result = this.WriteOffForecast(item, matchDemands);
                    if (!result.IsEmpty())
                    {
                        lstResult.AddRange(result);
                    }
                }
            }

            return lstResult;
        }

        protected virtual List<DemandData> GetMatchDemandByForecast(DemandData forecastDemand, List<DemandData> lstWtriteOffDemand)
        {
            List<DemandData> lstResult = new List<DemandData>();
            var lstMatchDemand = (from p in lstWtriteOffDemand
                                  orderby p.DemandDate ascending
                                  select p).ToList();

            foreach (var item in lstMatchDemand)
            {
                // The key is the forecast organization id, an underscore, then the demand
                // organization id. Only pairs listed in RelationKeys can match, and the order of
                // the two ids matters.
                string keys = $"{forecastDemand.DemandOrgId_Id}_{item.DemandOrgId_Id}";
                if (!WriteOffArg.RelationKeys.Contains(keys))
                {
                    continue;
                }

                // These are the window dates prepared by InitWriteOffDateInfo. If a date is
                // absent, DateTime's default value is used.
                DateTime relationStartDate = item.DataEntity.GetDynamicValue<DateTime>("ForwardDate", default(DateTime));
                DateTime relationEndDate = item.DataEntity.GetDynamicValue<DateTime>("BackwardDate", default(DateTime));

                if (this.IsDateScopMatch(forecastDemand, relationStartDate, relationEndDate))
                {
                    lstResult.Add(item);
                }
            }

            return lstResult;
        }

        protected virtual List<DynamicObject> WriteOffForecast(DemandData forecastDemand, List<DemandData> lstWriteoffDemand)
        {
            List<DynamicObject> lstResult = new List<DynamicObject>();

            if (lstWriteoffDemand.IsEmpty())
            {
                return lstResult;
            }
            // Repeats the caller's check so that an override or a direct call cannot write off a
            // forecast that is already fully consumed.
            if (forecastDemand.BaseOrderQty <= forecastDemand.DataEntity.GetDynamicValue<decimal>("BaseWriteOffQty", 0))
            {
                return lstResult;
            }

            foreach (var item in lstWriteoffDemand)
            {
                // 需求数量
                var demandQty = this.GetDemandBaseOrderQty(item);

                // A demand whose effective quantity is already fully written off is skipped.
                if (demandQty <= item.DataEntity.GetDynamicValue<decimal>("BaseWriteOffQty", 0))
                {
                    continue;
                }

                // 计算需求剩余数量
                decimal demandRemainQty = demandQty - item.DataEntity.GetDynamicValue<decimal>("BaseWriteOffQty", 0);
                //预测剩余数量
                decimal writeOffQty = 0;
                decimal forecastRemainqty = forecastDemand.BaseOrderQty - forecastDemand.DataEntity.GetDynamicValue<decimal>("BaseWriteOffQty", 0);

                // The amount written off is the smaller of the two remainders. Example: forecast
                // 100 with 30 written gives 70 left; demand 50 with 10 written gives 40 left. So
                // 40 is written off, and the totals become 70 and 50.
                if (demandRemainQty >= forecastRemainqty)
                {
                    writeOffQty = forecastRemainqty;
                }
                else
                {
                    writeOffQty = demandRemainQty;
                }

                // 修改核销数量
                forecastDemand.DataEntity["BaseWriteOffQty"] = forecastDemand.DataEntity.GetDynamicValue<decimal>("BaseWriteOffQty", 0) + writeOffQty;

                // 修改需求已核销数量
                item.DataEntity["BaseWriteOffQty"] = item.DataEntity.GetDynamicValue<decimal>("BaseWriteOffQty", 0) + writeOffQty;
                var writeOffRelationdata = this.CreateWriteOffRelationData(forecastDemand, item, writeOffQty);
                // 记录核销关系
                lstResult.Add(writeOffRelationdata);

                // 如果预测已核销数量大于等于预测数量则跨出循环
                if (forecastDemand.BaseOrderQty <= forecastDemand.DataEntity.GetDynamicValue<decimal>("BaseWriteOffQty", 0))
                {
                    break;
                }
            }

            return lstResult;
        }

        /// <summary>
        /// 获取需求参与核销的数量
        /// </summary>
        /// <param name="woffDemandData">需求数据包</param>
        /// <returns>核销数量</returns>
        public decimal GetDemandBaseOrderQty(DemandData woffDemandData)
        {
            decimal writeoffQty = woffDemandData.BaseOrderQty;
            // Only these three source forms can add executed quantity. Example with shipped
            // quantity considered and DemandType not "9": order 80 plus exec 20 gives 100. In
            // every other case the result is BaseOrderQty.
            if (woffDemandData.RelationFormId_Id.EqualsIgnoreCase("PRD_PPBOM") || woffDemandData.RelationFormId_Id.EqualsIgnoreCase("SUB_PPBOM") || woffDemandData.RelationFormId_Id.EqualsIgnoreCase("SAL_SaleOrder"))
            {
                // 需求类型为9时，核销数量=需求数量，而不是需求数量+执行数量
                if (woffDemandData.DemandType.Equals("9"))
                {
                    writeoffQty = woffDemandData.BaseOrderQty;
                }

                // 考虑发货数量时，核销数量=需求数量+执行数量
                else if (this.IsATOWithShippedQty)
                {
                    writeoffQty = woffDemandData.BaseOrderQty + woffDemandData.BaseExecQty;
                }

                else
                {
                    writeoffQty = woffDemandData.BaseOrderQty;
                }
            }
            else
            {
                writeoffQty = woffDemandData.BaseOrderQty;
            }

            return writeoffQty;
        }

        /// <summary>
        /// 根据核销数据创建核销关系数据
        /// </summary>
        /// <param name="forecastDemand">预测需求对象</param>
        /// <param name="writeoffDemand">被预测核销对象</param>
        /// <param name="writeOffQty">核销数量</param>
        /// <returns>核销关系数据对象</returns>
        protected DynamicObject CreateWriteOffRelationData(DemandData forecastDemand, DemandData writeoffDemand, decimal writeOffQty)
        {
            // 创建核销关系数据对象
            DynamicObject writeoffRelationData = new DynamicObject(this.WriteoffRationEntity.DynamicObjectType);
            // The forecast side and the consuming demand side are identified by bill number,
            // internal id, entry id and entry sequence.
            writeoffRelationData["ForecastBillNo"] = forecastDemand.RelationBillNo;
            writeoffRelationData["ForecastInterId"] = forecastDemand.RelationInterId;
            writeoffRelationData["ForecastEntryId"] = forecastDemand.RelationEntryId;
            writeoffRelationData["ForecastEntrySeq"] = forecastDemand.RelationEntrySeq;
            writeoffRelationData["WriteOffFormId"] = writeoffDemand.RelationFormId_Id;
            writeoffRelationData["WriteOffBillNo"] = writeoffDemand.RelationBillNo;
            writeoffRelationData["WriteOffInterId"] = writeoffDemand.RelationInterId;
            writeoffRelationData["WriteOffEntryId"] = writeoffDemand.RelationEntryId;
            writeoffRelationData["WriteOffEntrySeq"] = writeoffDemand.RelationEntrySeq;
            // Material and base unit are taken from the forecast only.
            writeoffRelationData["WriteoffMaterialId_Id"] = forecastDemand.MaterialId_Id;
            writeoffRelationData["WriteOffBaseUnitID_Id"] = forecastDemand.BaseUnitID_Id;
            writeoffRelationData["WBaseWriteOffQty"] = writeOffQty;
            // Tags the relation with the current MRP run's ComputeId.
            writeoffRelationData["WComputeId"] = this.MrpGlobalDataContext.ComputeId;

            return writeoffRelationData;
        }

        /// <summary>
        /// 判断核销日期是否符合要求
        /// </summary>
        /// <param name="forecastDemand">预测需求对象</param>
        /// <param name="startDate">需求合法起始日期</param>
        /// <param name="endDate">需求合法截止日期</param>
        /// <returns>true:符合条件，false:不符合条件</returns>
        public bool IsDateScopMatch(DemandData forecastDemand, DateTime startDate, DateTime endDate)
        {
            DateTime forecastStartDate = forecastDemand.DataEntity.GetDynamicValue<DateTime>("ForwardDate", default(DateTime));
            DateTime forecastEndDate = forecastDemand.DataEntity.GetDynamicValue<DateTime>("BackwardDate", default(DateTime));
            // This is an inclusive overlap test, assuming each window's start is not after its
            // end. Example: forecast 1–10 and demand 5–20 match because 10 ≥ 5 and 1 ≤ 20.
            // Forecast 1–4 does not match demand 5–20, because neither forecast date reaches 5.
            return (forecastStartDate.CompareTo(startDate) >= 0 || forecastEndDate.CompareTo(startDate) >= 0)
                && (forecastStartDate.CompareTo(endDate) <= 0 || !(forecastEndDate.CompareTo(endDate) > 0));
        }

        /// <summary>
        /// 获取策略是否考虑发货数量
        /// </summary>
        /// <returns></returns>
        public bool GetATOWithShippedQty()
        {
            bool result = false;
            if (this.AtoSchemeData != null)
            {
                // Only the first WriteOffParam row is read. Without a scheme the result stays
                // false.
                DynamicObjectCollection writeoffParamEntity = this.AtoSchemeData["WriteOffParam"] as DynamicObjectCollection;
                result = writeoffParamEntity.FirstOrDefault().GetDynamicValue<bool>("ATOWithShippedQty", false);
            }
            return result;
        }

        /// <summary>
        /// 初始化预测、需求的日期
        /// </summary>
        /// <param name="lstWtriteOffDemand"></param>
        protected abstract void InitWriteOffDateInfo(List<DemandData> lstWtriteOffDemand);
    }

}
