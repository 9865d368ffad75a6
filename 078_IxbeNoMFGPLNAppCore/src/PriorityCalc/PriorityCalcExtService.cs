/*
 * Recalculates and saves the priority of entries on three kinds of bill: sales orders, forecasts
 * and production orders. Each bill type has its own method, and all three follow the same steps.
 * Optional bill infos narrow the run to given headers and entries, and PriorityCalcUtil returns
 * the entry ids to calculate; the chosen headers are then loaded with only the fields the
 * calculation needs. A first pass over the qualifying entries gathers material ids, and customer
 * ids for sales orders and forecasts, so their factors can be fetched in bulk. A second pass sets
 * per-entry values on one shared PriorityCalcOption and calls Run on one PriorityCalcEngine per
 * entry, then all loaded bills are saved in one call.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.App;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.PLN.App.Core.PriorityCalc
{
    /// <summary>
    /// 优先级计算服务
    /// </summary>
    public class PriorityCalcExtService
    {
        /// <summary>
        /// 按销售订单
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="bills"></param>
        public void CalcPriorityForSO(Context ctx, IEnumerable<OriBillInfo> bills = null)
        {
            // Header ids from the caller. The list is passed by ref to GetPkIdByMrpPolicy, so the
            // ids loaded later are whatever that call leaves in it.
            List<long> baseIds = new List<long>();
            // Entry ids from the caller. If it stays empty (bills null or empty, or no item with
            // an EntryID), every entry in srcStdTraceIds is calculated; otherwise it is a second
            // filter applied after srcStdTraceIds.
            HashSet<long> setTraceSrcs = new HashSet<long>();
            if (!ListUtils.IsEmpty(bills))
            {
                foreach (var item in bills)
                {
                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(item.InterID))
                    {
                        // A value that Convert.ToInt64 cannot turn into a number throws here,
                        // which stops the run before any order is loaded.
                        baseIds.Add(Convert.ToInt64(item.InterID));
                    }
                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(item.EntryID))
                    {
                        setTraceSrcs.Add(Convert.ToInt64(item.EntryID));
                    }
                }
            }

            // The returned entry ids decide which entries both loops below handle. An empty result
            // returns before anything is loaded or saved.
            List<long> srcStdTraceIds = PriorityCalcUtil.GetPkIdByMrpPolicy(ctx, "SAL_SaleOrder", "FSaleOrderEntry_FEntryID", "MRP_DP_SO_D", ref baseIds).ToList();
            if (ListUtils.IsEmpty(srcStdTraceIds))
            {
                return;
            }
            // The time part is dropped so the current date compares by whole days with DemandDate,
            // which is truncated the same way.
            DateTime currDate = AppServiceContext.GetSysDate(ctx).Date;

            PriorityCalcOption option = new PriorityCalcOption(currDate);

            FormMetadata fmd = AppServiceContext.MetadataService.Load(ctx, "SAL_SaleOrder") as FormMetadata;
            // Only these fields are loaded onto the orders and entries. FPriority is among them,
            // so its value on the entries is part of what Save writes at the end.
            BusinessInfo viewSubBiz = fmd.BusinessInfo.GetSubBusinessInfo(new List<string>()
            {
                "FSaleOrgId",
                "FCustId",
                "FMaterialId",
                "FBaseUnitQty",
                "FDeliveryDate",
                "FPriority"
            });
            // Loads the headers whose ids remain in baseIds after the policy call.
            DynamicObject[] orders = AppServiceContext.ViewService.Load(ctx, baseIds.Select(s => s as object).ToArray(), viewSubBiz.GetDynamicObjectType());

            List<long> materialIds = new List<long>();
            List<long> customerIds = new List<long>();

            foreach (DynamicObject so in orders)
            {
                // The customer is collected per order before its entries are checked, so an order
                // whose entries are all skipped still adds its customer. Ids of zero or less are
                // dropped and duplicates are kept.
                long custId = so.GetDynamicValue<long>("CustId_Id");
                if (custId > 0)
                {
                    customerIds.Add(custId);
                }

                DynamicObjectCollection entitys = so.GetDynamicValue<DynamicObjectCollection>("SaleOrderEntry");
                foreach (DynamicObject entity in entitys)
                {
                    long fid = entity.GetDynamicValue<long>("Id");
                    if (!srcStdTraceIds.Contains(fid))
                    {
                        continue;
                    }
                    // An empty caller set means no restriction; otherwise an entry must be in both
                    // sets.
                    if (!ListUtils.IsEmpty(setTraceSrcs))
                    {
                        if (!setTraceSrcs.Contains(fid))
                        {
                            continue;
                        }
                    }
                    long mtrlId = entity.GetDynamicValue<long>("MaterialId_Id");
                    if (mtrlId > 0)
                    {
                        materialIds.Add(mtrlId);
                    }
                }
            }

            // The factor lookups are made once for all collected ids, before the engine is
            // created.
            option.DctMtrlFactorDatas = PriorityCalcUtil.GetMtrlFactor(ctx, materialIds);
            option.DctCustPriority = PriorityCalcUtil.GetCustFactor(ctx, customerIds);

            // Parameters are read for the current date. PriorityParamTimePt is the first of them
            // whose PARAMTYPE is "1" and whose ISGENERALPARAM is true, or null if none matches.
            option.DctProprityDatas = PriorityCalcUtil.GetPriorityParam(ctx, currDate);
            // 业务类型，取制单日期=当前日期 ，全局参数对应的时间要素
            option.PriorityParamTimePt = option.DctProprityDatas.Values.Where(w => w.GetDynamicValue<String>("PARAMTYPE") == "1" && w.GetDynamicValue<bool>("ISGENERALPARAM")).FirstOrDefault(); ;

            // One engine serves every entry. It gets the same option object that the loop then
            // changes, so each per-entry field must be assigned before Run is called.
            PriorityCalcEngine ruleEngine = new PriorityCalcEngine(ctx, option);
            foreach (DynamicObject so in orders)
            {
                // Org and customer are taken from the order header, so all entries of one order
                // share them.
                option.OrgId = so.GetDynamicValue<long>("SaleOrgId_Id");
                option.CustomerId = so.GetDynamicValue<long>("CustId_Id");

                DynamicObjectCollection entitys = so.GetDynamicValue<DynamicObjectCollection>("SaleOrderEntry");
                foreach (DynamicObject entity in entitys)
                {
                    var fid = entity.GetDynamicValue<long>("Id");
                    if (!srcStdTraceIds.Contains(fid))
                    {
                        continue;
                    }
                    if (!ListUtils.IsEmpty(setTraceSrcs))
                    {
                        if (!setTraceSrcs.Contains(fid))
                        {
                            continue;
                        }
                    }

                    option.OrderEntry = entity; // 初始化计算，需先设置计算前参数
                    option.MaterialId = entity.GetDynamicValue<long>("MaterialId_Id");
                    option.Qty = entity.GetDynamicValue<decimal>("BaseUnitQty");
                    // For example, a delivery at 15:30 becomes midnight of the same day.
                    option.DemandDate = entity.GetDynamicValue<DateTime>("DeliveryDate").Date; // 时间计算时，去除时分秒
                    ruleEngine.Run();
                }
            }
            // All loaded orders are saved together, including orders where no entry passed the
            // filters.
            AppServiceContext.SaveService.Save(ctx, orders);
        }

        /// <summary>
        /// 预测单
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="bills"></param>
        public void CalcPriorityForFO(Context ctx, IEnumerable<OriBillInfo> bills = null)
        {
            List<long> baseIds = new List<long>();
            HashSet<long> setTraceSrcs = new HashSet<long>();
            if (!ListUtils.IsEmpty(bills))
            {
                foreach (var item in bills)
                {
                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(item.InterID))
                    {
                        baseIds.Add(Convert.ToInt64(item.InterID));
                    }
                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(item.EntryID))
                    {
                        setTraceSrcs.Add(Convert.ToInt64(item.EntryID));
                    }
                }
            }

            // Forecasts use their own form id, entry key and policy code. As with sales orders, an
            // empty result returns before loading.
            List<long> srcStdTraceIds = PriorityCalcUtil.GetPkIdByMrpPolicy(ctx, "PLN_FORECAST", "FEntity_FEntryID", "MRP_DP_FO_D", ref baseIds).ToList();
            if (ListUtils.IsEmpty(srcStdTraceIds))
            {
                return;
            }
            DateTime currDate = AppServiceContext.GetSysDate(ctx).Date;

            PriorityCalcOption option = new PriorityCalcOption(currDate);

            FormMetadata fmd = AppServiceContext.MetadataService.Load(ctx, "PLN_FORECAST") as FormMetadata;
            BusinessInfo viewSubBiz = fmd.BusinessInfo.GetSubBusinessInfo(new List<string>()
            {
                "FForeOrgId",
                "FCustId",
                "FMaterialId",
                "FBaseQty",
                "FStartDate",
                "FPriority"
            });
            DynamicObject[] orders = AppServiceContext.ViewService.Load(ctx, baseIds.Select(s => s as object).ToArray(), viewSubBiz.GetDynamicObjectType());

            List<long> materialIds = new List<long>();
            List<long> customerIds = new List<long>();

            // On forecasts the customer is held on each entry rather than on the header. Both ids
            // are collected only for entries that pass the filters, and zero values and duplicates
            // are kept.
            foreach (DynamicObject so in orders)
            {
                DynamicObjectCollection entitys = so.GetDynamicValue<DynamicObjectCollection>("PLN_FORECASTENTRY");
                foreach (DynamicObject entity in entitys)
                {
                    long fid = entity.GetDynamicValue<long>("Id");
                    if (!srcStdTraceIds.Contains(fid))
                    {
                        continue;
                    }
                    if (!ListUtils.IsEmpty(setTraceSrcs))
                    {
                        if (!setTraceSrcs.Contains(fid))
                        {
                            continue;
                        }
                    }
                    long mtrlId = entity.GetDynamicValue<long>("MaterialId_Id");
                    materialIds.Add(mtrlId);

                    long custId = entity.GetDynamicValue<long>("CustId_Id");
                    customerIds.Add(custId);
                }
            }

            option.DctMtrlFactorDatas = PriorityCalcUtil.GetMtrlFactor(ctx, materialIds);
            option.DctCustPriority = PriorityCalcUtil.GetCustFactor(ctx, customerIds);

            // Same parameter lookup and time-parameter choice as for sales orders.
            option.DctProprityDatas = PriorityCalcUtil.GetPriorityParam(ctx, currDate);
            // 业务类型，取制单日期=当前日期 ，全局参数对应的时间要素
            option.PriorityParamTimePt = option.DctProprityDatas.Values.Where(w => w.GetDynamicValue<String>("PARAMTYPE") == "1" && w.GetDynamicValue<bool>("ISGENERALPARAM")).FirstOrDefault(); ;

            PriorityCalcEngine ruleEngine = new PriorityCalcEngine(ctx, option);
            foreach (DynamicObject so in orders)
            {
                // Only the org comes from the header; CustomerId is set from each entry below.
                option.OrgId = so.GetDynamicValue<long>("ForeOrgId_Id");

                DynamicObjectCollection entitys = so.GetDynamicValue<DynamicObjectCollection>("PLN_FORECASTENTRY");
                foreach (DynamicObject entity in entitys)
                {
                    var fid = entity.GetDynamicValue<long>("Id");
                    if (!srcStdTraceIds.Contains(fid))
                    {
                        continue;
                    }
                    if (!ListUtils.IsEmpty(setTraceSrcs))
                    {
                        if (!setTraceSrcs.Contains(fid))
                        {
                            continue;
                        }
                    }

                    option.OrderEntry = entity; // 初始化计算，需先设置计算前参数
                    option.CustomerId = entity.GetDynamicValue<long>("CustId_Id");
                    option.MaterialId = entity.GetDynamicValue<long>("MaterialId_Id");
                    option.Qty = entity.GetDynamicValue<decimal>("BaseQty");
                    option.DemandDate = entity.GetDynamicValue<DateTime>("StartDate").Date; // 时间计算时，去除时分秒
                    ruleEngine.Run();
                }
            }
            // Every loaded forecast is saved in one call after all runs finish.
            AppServiceContext.SaveService.Save(ctx, orders);
        }

        /// <summary>
        /// 按生产订单
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="bills"></param>
        public void CalcPriorityForMO(Context ctx, IEnumerable<OriBillInfo> bills = null)
        {
            List<long> baseIds = new List<long>();
            HashSet<long> setTraceSrcs = new HashSet<long>();
            if (!ListUtils.IsEmpty(bills))
            {
                foreach (var item in bills)
                {
                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(item.InterID))
                    {
                        baseIds.Add(Convert.ToInt64(item.InterID));
                    }
                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(item.EntryID))
                    {
                        setTraceSrcs.Add(Convert.ToInt64(item.EntryID));
                    }
                }
            }

            //生产类型为委外加工的不计算优先级
            string sqlOther = " FStatus>'1' and FStatus<'5' and FReqType='2' ";

            // The extra condition is passed to GetPkIdByMrpPolicy, and the policy code is empty
            // here, unlike the other two bill types. FStatus is compared as a string, so
            // single-character codes sorting strictly between '1' and '5', such as '2', '3' and
            // '4', qualify.
            List<long> srcStdTraceIds = PriorityCalcUtil.GetPkIdByMrpPolicy(ctx, "PRD_MO", "FTreeEntity_FEntryID", string.Empty, ref baseIds, sqlOther).ToList();
            if (ListUtils.IsEmpty(srcStdTraceIds))
            {
                return;
            }
            DateTime currDate = AppServiceContext.GetSysDate(ctx).Date;

            PriorityCalcOption option = new PriorityCalcOption(currDate);

            FormMetadata fmd = AppServiceContext.MetadataService.Load(ctx, "PRD_MO") as FormMetadata;
            BusinessInfo viewSubBiz = fmd.BusinessInfo.GetSubBusinessInfo(new List<string>()
            {
                "FPrdOrgId",
                "FMaterialId",
                "FBaseUnitQty",
                "FPlanFinishDate",
                "FPriority"
            });
            DynamicObject[] orders = AppServiceContext.ViewService.Load(ctx, baseIds.Select(s => s as object).ToArray(), viewSubBiz.GetDynamicObjectType());

            // Only materials are collected, because production orders are calculated without a
            // customer.
            List<long> materialIds = new List<long>();

            foreach (DynamicObject so in orders)
            {
                DynamicObjectCollection entitys = so.GetDynamicValue<DynamicObjectCollection>("TreeEntity");
                foreach (DynamicObject entity in entitys)
                {
                    long fid = entity.GetDynamicValue<long>("Id");
                    if (!srcStdTraceIds.Contains(fid))
                    {
                        continue;
                    }
                    if (!ListUtils.IsEmpty(setTraceSrcs))
                    {
                        if (!setTraceSrcs.Contains(fid))
                        {
                            continue;
                        }
                    }
                    long mtrlId = entity.GetDynamicValue<long>("MaterialId_Id");
                    materialIds.Add(mtrlId);
                }
            }

            option.DctMtrlFactorDatas = PriorityCalcUtil.GetMtrlFactor(ctx, materialIds);
            // An empty map is assigned here because the option constructor leaves this property
            // null.
            option.DctCustPriority = new Dictionary<long, int>();

            option.DctProprityDatas = PriorityCalcUtil.GetPriorityParam(ctx, currDate);
            // 业务类型，取制单日期=当前日期 ，全局参数对应的时间要素
            option.PriorityParamTimePt = option.DctProprityDatas.Values.Where(w => w.GetDynamicValue<String>("PARAMTYPE") == "1" && w.GetDynamicValue<bool>("ISGENERALPARAM")).FirstOrDefault(); ;

            // 生产订单无客户维度
            option.CustomerId = 0;
            // CustomerId stays 0 for every run, since the loop below never reassigns it.
            PriorityCalcEngine ruleEngine = new PriorityCalcEngine(ctx, option);
            foreach (DynamicObject so in orders)
            {
                // Org comes from the production order header and is shared by its entries.
                option.OrgId = so.GetDynamicValue<long>("PrdOrgId_Id");

                DynamicObjectCollection entitys = so.GetDynamicValue<DynamicObjectCollection>("TreeEntity");
                foreach (DynamicObject entity in entitys)
                {
                    long fid = entity.GetDynamicValue<long>("Id");
                    if (!srcStdTraceIds.Contains(fid))
                    {
                        continue;
                    }
                    if (!ListUtils.IsEmpty(setTraceSrcs))
                    {
                        if (!setTraceSrcs.Contains(fid))
                        {
                            continue;
                        }
                    }

                    option.OrderEntry = entity; // 初始化计算，需先设置计算前参数
                    option.MaterialId = entity.GetDynamicValue<long>("MaterialId_Id");
                    option.Qty = entity.GetDynamicValue<decimal>("BaseUnitQty");
                    // The planned finish date serves as the demand date, truncated to the day as
                    // for the other bill types.
                    option.DemandDate = entity.GetDynamicValue<DateTime>("PlanFinishDate").Date; // 时间计算时，去除时分秒
                    ruleEngine.Run();
                }
            }
            // Every loaded production order is saved in one call after all runs finish.
            AppServiceContext.SaveService.Save(ctx, orders);
        }


    }
}
