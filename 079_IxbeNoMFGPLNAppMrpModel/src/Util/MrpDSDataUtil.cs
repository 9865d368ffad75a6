/*
 * Prepares MRP supply and demand rows before matching. Supply dates are snapped onto the
 * material's work calendar and turned into a start-to-end window, and yield rates are corrected.
 * Demand rows get their priority, in-stock org, BOM, release type and plan-dimension keys, and the
 * same keys are used for split-set entries and safe stock. Quantity converters move requirements
 * between substitute and main BOM entries, between standard and gross usage, and from child to
 * parent, applying fixed and variable scrap. Most helpers read and fill caches on the
 * MrpGlobalDataContext taken from the service provider, so that context must already hold the
 * materials involved. Database helpers load split sets, order substitutions and material ids by
 * policy, map source bill rows to demand ids, and merge reserve links that share source, parent
 * and demand.
 */
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.BusinessFlow;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.BD;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.ENG;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.PLN;
using IxbeNo.Core.MFG.PLN.MrpEntity;
using IxbeNo.Core.SCM;
using IxbeNo.MFG;
using IxbeNo.MFG.App;
using IxbeNo.MFG.App.Util;
using IxbeNo.MFG.Common.BusinessEntity.BD;
using IxbeNo.MFG.Common.BusinessEntity.ENG;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.Common.BusinessEntity.PLN.MrpModel;
using IxbeNo.MFG.Contracts;
using IxbeNo.MFG.Contracts.PLN;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Enu_MrpLogClass = IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel.Enu_MrpLogClass;
using Enu_MrpLogDetailClass = IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel.Enu_MrpLogDetailClass;
using Enu_SupplyOrder = IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel.Enu_SupplyOrder;
using Enu_ConsumeType = IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel.Enu_ConsumeType;
using Enu_MrpDemandExtendControl = IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel.Enu_MrpDemandExtendControl;
using Enu_ReleaseType = IxbeNo.Core.MFG.EnumConst.Enums.Enu_ReleaseType;
using Enu_PlanStrategy = IxbeNo.Core.MFG.EnumConst.Enums.Enu_PlanStrategy;
using Enu_PlanMode = IxbeNo.Core.MFG.EnumConst.Enums.Enu_PlanMode;
using Enu_ScrapRateType = IxbeNo.Core.MFG.EnumConst.Enums.Enu_ScrapRateType;
using Enu_BomExpandRowControl = IxbeNo.Core.MFG.EnumConst.Enums.BomExpand.Enu_BomExpandRowControl;

namespace IxbeNo.MFG.PLN.App.MrpModel.Util
{
    /// <summary>
    /// 动态平衡数据辅助
    /// </summary>
    public static class MrpDSDataUtil
    {
        /// <summary>
        /// 跟新供给数据的时间范围
        /// 如果是库存的供给，无供给时间，采用系统时间
        /// 根据物料默认工作日历，
        /// 检查供给时间是否在当前年度日历中
        /// 如果超出年度日历范围，则将供给时间更新为供给日历的首个工作日
        /// 其他供给，采用供给中供给日期【验证的提前、延后】进行计算得到时间范围
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="supplyData"></param>
        /// <param name="materialData"></param>
        public static void UpdateSupplyDateScope(Context ctx, DynamicObject supplyData, DynamicObject materialData)
        {
            // A null provider means a supply date pulled back into the calendar range is changed
            // without writing any MRP log entry.
            UpdateSupplyDateScope(ctx, supplyData, materialData, null);
        }


        /// <summary>
        /// 跟新供给数据的时间范围
        /// 如果是库存的供给，无供给时间，采用系统时间
        /// 根据物料默认工作日历，
        /// 检查供给时间是否在当前年度日历中
        /// 如果超出年度日历范围，则将供给时间更新为供给日历的首个工作日
        /// 其他供给，采用供给中供给日期【验证的提前、延后】进行计算得到时间范围
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="supplyData"></param>
        /// <param name="materialData"></param>
        /// <param name="serviceProvider"></param>
        public static void UpdateSupplyDateScope(Context ctx, DynamicObject supplyData, DynamicObject materialData, IExtendServiceProvider serviceProvider)
        {
            // Typed views over the raw supply and material rows; every date and day-id change
            // below is made through the supply view.
            MrpCalcBillView.SupplyData item = supplyData;
            MrpMaterialDataForDSView materialDataForDSView = materialData;
            // A supply with no date, such as an inventory row, starts from the system minimum
            // date, so it is treated as available from the earliest possible moment.
            if (!item.SupplyDate.HasValue)
            {
                item.SupplyDate = KDTimeZone.MinSystemDateTime;
            }
            // The calendar comes from the material's WorkCalId. When none loads, the calendar
            // steps are skipped, and the window later runs from the supply date to the far-future
            // end date without day ids.
            CalendarCacheObject calendarCacheObject = MFGCalendarHelperUtil.LoadCalendarCacheObject(ctx, materialDataForDSView.WorkCalId, false);
            if (!ObjectUtils.IsNullOrEmpty(calendarCacheObject))
            {
                // The original date is kept for the range comparison and for the log text.
                var originalSupplyDate = item.SupplyDate;
                // An offset of zero snaps the date onto a work day of this calendar. A null result
                // is handled below as a date outside the calendar's loaded range.
                item.SupplyDate = calendarCacheObject.GetWorkDate(item.SupplyDate, 0L, false, default(DateTime?));
                if (!item.SupplyDate.HasValue)
                {
                    // Out-of-range dates are clamped. Anything on or before the first work day
                    // becomes that day, and anything later becomes the last work day. For example,
                    // with calendar rows covering one year, a supply dated two years later is
                    // treated as supplied on that year's last work day.
                    DateTime minDate = calendarCacheObject.MinWorkDateRow.GetDynamicValue("Day", default(DateTime));
                    if (originalSupplyDate <= minDate)
                    {
                        item.SupplyDate = minDate;
                    }
                    else
                    {
                        item.SupplyDate = calendarCacheObject.MaxWorkDateRow.GetDynamicValue("Day", default(DateTime));
                    }

                    // Only callers that pass a provider get a system-log entry naming the bill row
                    // and both dates.
                    if (serviceProvider != null)
                    {
                        // The bill reference reads "billNo/seq" when the entry sequence is
                        // positive, and is just the bill number otherwise.
                        var billRowId = (item.RelationEntrySeq > 0) ? $"{item.RelationBillNo}/{item.RelationEntrySeq}" : item.RelationBillNo;
                        // Both dates in the message use only the date part, written as
                        // year-month-day.
                        var reasonText = string.Format(ResManager.LoadKDString("供应单据{0}供给日期{1}超出工作日历范围，将其视为{2}的供应进行匹配。", "0151515153522000028406", SubSystemType.PLN), billRowId, originalSupplyDate.Value.Date.ToString("yyyy-MM-dd"), item.SupplyDate.Value.Date.ToString("yyyy-MM-dd"));
                        serviceProvider.GetService<IMrpLogService>().WriteLog(reasonText, Enu_MrpLogClass.SystemLog, Enu_MrpLogDetailClass.MrpMsgDetailLog, false);
                    }
                }
            }
            // Supplies from these forms, and plan orders whose RelationEntryId is blank, have
            // their date pushed by the material's receipt check lead time. All other supplies keep
            // the calendar-adjusted date.
            HashSet<string> set = new HashSet<string>
            {
                "PRD_MO",
                "SUB_SUBREQORDER",
                "PUR_Requisition",
                "PUR_PurchaseOrder"
            };
            if ((set.Contains(item.RelationFormId_Id) ||
                (item.RelationFormId_Id.Equals("PLN_PLANORDER") && string.IsNullOrWhiteSpace(item.RelationEntryId))))
            {
                //根据物料上维护的接收（提前、拖期）天数检查供应时间
                UpdateSupplyDateByCheckLeadTime(ctx, item, materialDataForDSView);
            }
            // Supplies dated before the material's StartDate are moved forward to it, comparing
            // dates only. This step relies on both SupplyDate and StartDate having values.
            if (item.SupplyDate.Value.Date < materialDataForDSView.StartDate.Value.Date)
            {
                item.SupplyDate = materialDataForDSView.StartDate;
            }
            // Default window when no calendar applies: it starts at the supply date and has an
            // open far-future end.
            item.StartDate = item.SupplyDate;
            item.EndDate = new DateTime(9999, 12, 31);
            if (ObjectUtils.IsNullOrEmpty(calendarCacheObject))
            {
                return;
            }
            DynamicObject dynamicObject = null;
            DynamicObject endRow = null;
            DynamicObject supplyDateRow = null;
            // When a calendar row exists for the supply date, the window is measured in work days
            // using row InterIds. Example: SupplyDayId 120, AllowStockAheadDay 3 and
            // AllowStockDelayDay 2 give day ids 117 and 122. Each id maps back to its calendar day
            // plus the supply's time of day, so a supply at 08:00 keeps 08:00 at both ends.
            if (calendarCacheObject.TryGetDateEntityRow(item.SupplyDate, out supplyDateRow))
            {
                // The calendar row's InterId serves as the day index that the ahead and delay
                // counts are added to.
                item.SupplyDayId = ((WorkCalCustomBillView.WorkCalData)supplyDateRow).InterId;
                item.StartDayId = item.SupplyDayId - materialDataForDSView.AllowStockAheadDay;
                if (calendarCacheObject.TryGetDateEntityRowByInterId(item.StartDayId, out dynamicObject))
                {
                    item.StartDate = ((WorkCalCustomBillView.WorkCalData)dynamicObject).Day.Value.Date + item.SupplyDate.Value.TimeOfDay;

                }
                else
                {
                    // A start id that falls before the loaded calendar clamps to the first work
                    // day.
                    item.StartDate = ((WorkCalCustomBillView.WorkCalData)calendarCacheObject.MinWorkDateRow).Day.Value.Date + item.SupplyDate.Value.TimeOfDay;

                }
                item.EndDayId = item.SupplyDayId + materialDataForDSView.AllowStockDelayDay;
                if (calendarCacheObject.TryGetDateEntityRowByInterId(item.EndDayId, out endRow))
                {

                    item.EndDate = ((WorkCalCustomBillView.WorkCalData)endRow).Day.Value.Date + item.SupplyDate.Value.TimeOfDay;
                }
                else
                {
                    // An end id that falls past the loaded calendar clamps to the last work day.
                    item.EndDate = ((WorkCalCustomBillView.WorkCalData)calendarCacheObject.MaxWorkDateRow).Day.Value.Date + item.SupplyDate.Value.TimeOfDay;
                }
            }
        }

        /// <summary>
        /// 根据物料上维护的接收（提前、拖期）天数检查供应时间
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="supplyData"></param>
        /// <param name="materialData"></param>
        public static void UpdateSupplyDateByCheckLeadTime(Context ctx, MrpCalcBillView.SupplyData supplyData, MrpMaterialDataForDSView materialData)
        {
            // Null rows leave the supply untouched.
            if (supplyData == null || materialData == null)
            {
                return;
            }
            long leadTime = 0;
            long calendarId = materialData.WorkCalId;
            // CheckLeadTime is divided by the numeric value that ToEnumValue(1) returns for
            // CheckLeadTimeType, then rounded up to whole days. Example: 5 divided by 2 gives 2.5,
            // which becomes 3.
            leadTime = decimal.ToInt64(Math.Ceiling(materialData.CheckLeadTime / materialData.CheckLeadTimeType.ToEnumValue(1)));
            // A zero or negative lead time leaves the date as is. A positive one moves the date
            // that many work days on the material's calendar, starting from the current supply
            // date.
            if (leadTime > 0)
            {
                supplyData.SupplyDate = MFGCalendarHelperUtil.GetWorkDate(ctx, supplyData.SupplyDate.Value, leadTime, calendarId, new DateTime?(supplyData.SupplyDate.Value), false);
            }
        }

        /// <summary>
        /// 库存会受消耗策略影响
        /// </summary>
        /// <param name="mrpGlobalDataContext"></param>
        /// <param name="supplyData"></param>
        public static void UpdateInvSupplyDateByConsumeType(MrpGlobalDataContext mrpGlobalDataContext, DynamicObject supplyData)
        {
            // Only inventory rows (STK_Inventory, compared case-insensitively) are affected. Null
            // rows and every other supply return at once.
            if (supplyData == null)
            {
                return;
            }
            string relationformid = supplyData.GetDynamicValue<string>("RelationFormId_Id", null);
            if (!relationformid.EqualsIgnoreCase("STK_Inventory"))
            {
                return;
            }

            // Only the first calculation option of the plan schema is consulted, so CalcOptionList
            // must hold at least one entry.
            PlanSchemaDataView.CalcOption calcOption = mrpGlobalDataContext.SchemaDataView.CalcOptionList.First();
            // Options are stored as strings, so the enum values are compared in decimal text form.
            // With the ET supply order and the FIFO consume type, inventory gets the far-future
            // date, which places it after any supply with an ordinary date.
            if (calcOption.SupplyOrder == ((int)Enu_SupplyOrder.ET).ToString("D") && calcOption.ConsumeType == ((int)Enu_ConsumeType.FIFO).ToString("D"))
            {
                supplyData["SupplyDate"] = new DateTime(9999, 12, 31);
            }
        }

        /// <summary>
        /// 重设库存的供给时间
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="mrpGlobalDataContext"></param>
        public static void ResetInvSupplyDateByConsumeType(Context ctx, MrpGlobalDataContext mrpGlobalDataContext)
        {
            // Rewrites the supply date of every inventory row in the run's supply temp table with
            // one statement. The system-minimum default means no change. The InvSupplyDateSetCD
            // profile switch takes priority and uses the calculation's system date. Otherwise the
            // ET plus FIFO combination uses a fixed constant date, and any other setup leaves the
            // table alone.
            DateTime invSupplyDate = KDTimeZone.MinSystemDateTime.Date;
            bool bInvSupplyDaySetCD = AppServiceContext.CommonService.GetSystemProfile(ctx, 0L, "MFG_PLNParam", "InvSupplyDateSetCD", false);
            if (bInvSupplyDaySetCD)
            {
                invSupplyDate = mrpGlobalDataContext.SysDateTime.Date;
            }
            else
            {
                PlanSchemaDataView.CalcOption calcOption = mrpGlobalDataContext.SchemaDataView.CalcOptionList.First();
                if (calcOption.SupplyOrder == ((int)Enu_SupplyOrder.ET).ToString("D") && calcOption.ConsumeType == ((int)Enu_ConsumeType.FIFO).ToString("D"))
                {
                    invSupplyDate = new DateTime(1993, 8, 8);
                }
            }

            // Only a date later than the system minimum triggers the update. The table name comes
            // from the context, while both values are bound as parameters.
            if (invSupplyDate > KDTimeZone.MinSystemDateTime.Date)
            {
                string sql = $"UPDATE {mrpGlobalDataContext.T_MRP_SUPPLYDATA} SET FSUPPLYDATE=@SUPPLYDATE WHERE FRELATIONFORMID=@SUPPLYFORMID; ";
                var parameters = new List<SqlParam>();
                parameters.Add(new SqlParam("@SUPPLYDATE", KDDbType.DateTime, invSupplyDate));
                parameters.Add(new SqlParam("@SUPPLYFORMID", KDDbType.AnsiString, "STK_Inventory"));
                AppServiceContext.DbUtils.Execute(ctx, sql, parameters);
            }
        }

        /// <summary>
        /// 更新供应的成品率（考虑物料的成套投料）
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="supplyData">供应数据（t_mrp_supplydata）</param>
        /// <param name="materialData">物料参数数据（t_mrp_materialdata）</param>
        public static void UpdateSupplyYieldRate(Context ctx, DynamicObject supplyData, DynamicObject materialData)
        {
            // A yield rate that is zero or below, or above 100, is replaced by 100, and so is any
            // rate on a material whose CsdYieldRate is off. Example: 0 and 120 both become 100,
            // and 95 stays 95 only when CsdYieldRate is set.
            MrpCalcBillView.SupplyData supplyRow = supplyData;
            MrpMaterialDataForDSView materialDS = materialData;
            if ((supplyRow.YieldRate <= 0) ||
                (supplyRow.YieldRate > 100) ||
                (!materialDS.CsdYieldRate))
            {
                supplyRow.YieldRate = 100;
            }
        }

        /// <summary>
        /// 重设需求的优先级
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="demandDataEntities"></param>
        public static void ResetDemandPriority(Context ctx, IEnumerable<DynamicObject> demandDataEntities)
        {
            // Safe-stock demands keep their priority and every other demand is set to 0, so only
            // safe-stock rows can still carry a non-zero priority.
            foreach (DynamicObject demandRow in demandDataEntities)
            {
                if (!demandRow.GetDynamicValue<string>("RelationFormId_Id", null).EqualsIgnoreCase("BD_SAFESTOCKBILL"))
                {
                    demandRow["Priority"] = 0;
                }
            }
        }

        /// <summary>
        /// 更新需求的供应组织
        /// </summary>
        /// <param name="demandData"></param>
        public static void UpdateDemandInstockOrgId(this IExtendServiceProvider provider, DynamicObject demandData)
        {
            // Fills InstockOrgId only when it is unset. The supply org is used if it has the
            // inventory function, otherwise the demand org if it has it. If neither qualifies, the
            // field stays as it was.
            Context ctx = provider.GetService<Context>();
            MrpGlobalDataContext mrpGlobalDataContext = provider.GetService<MrpGlobalDataContext>();
            MrpCalcBillView.DemandData demandRowView = demandData;
            if (demandRowView.InstockOrgId_Id > 0)
            {
                return;
            }
            if (mrpGlobalDataContext.HasOrgFunc(ctx, demandRowView.SupplyOrgId_Id, BOSEnums.Enu_OrgFuncs.Inventory))
            {
                demandRowView.InstockOrgId_Id = demandRowView.SupplyOrgId_Id;
                return;
            }
            if (mrpGlobalDataContext.HasOrgFunc(ctx, demandRowView.DemandOrgId_Id, BOSEnums.Enu_OrgFuncs.Inventory))
            {
                demandRowView.InstockOrgId_Id = demandRowView.DemandOrgId_Id;
                return;
            }
        }

        /// <summary>
        /// 更新需求的BOM信息，仅计算时使用
        /// </summary>
        /// <param name="demandData"></param>
        /// <param name="materialItem"></param>
        public static void UpdateDemandBomId(this IExtendServiceProvider provider, DynamicObject demandData, DynamicObject materialItem)
        {
            // A BOM is only looked up for demands that have a supply org and no BOM yet, so an
            // existing BOM is never replaced.
            MrpCalcBillView.DemandData demandRowView = demandData;
            if (demandRowView.SupplyOrgId_Id <= 0 ||
                demandRowView.BomId_Id > 0)
            {
                return;
            }
            MrpMaterialDataForDSView materialDS = materialItem;
            Context ctx = provider.GetService<Context>();
            MrpGlobalDataContext mrpGlobalDataContext = provider.GetService<MrpGlobalDataContext>();
            // Takes the default standard BOM for the material's master id in the supply org,
            // narrowed by the demand's aux property.
            demandRowView.BomId_Id = MFGBomHelperUtil.GetDefaultStandBomIdByOrgId(ctx, materialDS.MasterId, demandRowView.SupplyOrgId_Id, demandRowView.AuxPropId_Id);
        }

        /// <summary>
        /// 根据需求的单据类型获取需求的分配类型（由高到低）
        /// </summary>
        /// <param name="formId"></param>
        /// <returns></returns>
        public static string GetDemandTypeByFormId(string formId)
        {
            // Unlisted form ids give an empty string. The codes run from 1 to 7 in the order of
            // the cases.
            string demandType = string.Empty;
            switch (formId)
            {
                case "SAL_SaleOrder":
                    demandType = "1";
                    break;
                case "PLN_FORECAST":
                    demandType = "2";
                    break;
                case "PLN_REQUIREMENTORDER":
                    demandType = "3";
                    break;
                case "BD_SAFESTOCKBILL":
                    demandType = "4";
                    break;
                case "PRD_MO":
                    demandType = "5";
                    break;
                case "SUB_SUBREQORDER":
                    demandType = "6";
                    break;
                case "PLN_PLANORDER":
                    demandType = "7";
                    break;
            }
            return demandType;
        }

        /// <summary>
        /// 根据需求和物料信息处理需求的放行类型
        /// </summary>
        /// <param name="dataEntity"></param>
        /// <param name="materialData"></param>
        public static void ProcessDemandReleaseType(this IExtendServiceProvider provider, DynamicObject dataEntity, DynamicObject materialData)
        {
            Context ctx = provider.GetService<Context>();
            MrpGlobalDataContext mrpGlobalDataContext = provider.GetService<MrpGlobalDataContext>();
            MrpMetadataContext metaContext = provider.GetService<MrpMetadataContext>();

            MrpCalcBillView.DemandData demandRowView = dataEntity;
            MrpMaterialDataForDSView mrpMaterialData = materialData;
            // Starts from the material row's ErpClsId. When bMtrlShare is false, this value is
            // replaced with the one held for the same material in the demand's supply org.
            var strErpClsId = mrpMaterialData.ErpClsId;
            if (!mrpGlobalDataContext.bMtrlShare)
            {
                GetErpClsIdBySupplyMtrlInfo(ctx, mrpGlobalDataContext, metaContext, demandRowView, materialData, ref strErpClsId);
            }

            // A non-numeric or empty value parses as 0 and so falls through to NoPlan.
            int nErpCls = 0;
            int.TryParse(strErpClsId, out nErpCls);
            // Codes 2, 5, 9, 12 and 13 give Plan, 3 gives Instock, and every other code gives
            // NoPlan. The release type is stored as the enum's decimal string.
            switch (nErpCls)
            {
                case 2:
                case 5:
                case 9:
                case 12:
                case 13:
                    demandRowView.ReleaseType = ((int)((int)Enu_ReleaseType.Plan)).ToString("D");
                    break;
                case 3:
                    demandRowView.ReleaseType = ((int)((int)Enu_ReleaseType.Instock)).ToString("D");
                    break;
                default:
                    demandRowView.ReleaseType = ((int)((int)Enu_ReleaseType.NoPlan)).ToString("D");
                    break;
            }
            // The supply-type step runs last, so an explicit SupplyType on the row overrides the
            // class-based choice.
            ProcessDemandReleaseTypeBySupplyType(demandRowView);
        }

        /// <summary>
        /// 依据供应类型设置放行类型
        /// </summary>
        /// <param name="demandRowView"></param>
        public static void ProcessDemandReleaseTypeBySupplyType(MrpCalcBillView.DemandData demandRowView)
        {
            // A blank SupplyType keeps the release type. C, Z and W, in any case, map to NoPlan,
            // Plan and Instock, and any other letter changes nothing.
            string supplyType = demandRowView.DataEntity.GetDynamicObjectItemValue("SupplyType", string.Empty);
            if (string.IsNullOrWhiteSpace(supplyType))
            {
                return;
            }
            if (supplyType.EqualsIgnoreCase("C"))//生产委外
            {
                demandRowView.ReleaseType = ((int)Enu_ReleaseType.NoPlan).ToString("D");
            }
            if (supplyType.EqualsIgnoreCase("Z"))//采购汇总
            {
                demandRowView.ReleaseType = ((int)Enu_ReleaseType.Plan).ToString("D");
            }
            if (supplyType.EqualsIgnoreCase("W"))//采购委外
            {
                demandRowView.ReleaseType = ((int)Enu_ReleaseType.Instock).ToString("D");
            }
        }

        /// <summary>
        /// MrpMps投放量是否可以参与计算
        /// </summary>
        /// <param name="mrpGlobalDataContext"></param>
        /// <param name="demandRowView"></param>
        /// <param name="materialRowView"></param>
        /// <returns></returns>
        public static bool IsMrpMpsDemandCanCal(MrpGlobalDataContext mrpGlobalDataContext, MrpCalcBillView.DemandData demandRowView, MrpCalcBillView.MaterialData materialRowView)
        {
            // Returns false to drop a demand from this run. MPS-only runs drop materials whose
            // PlanningStrategy is not "0", and MRP-only runs drop materials whose strategy is not
            // KdMPS. In both modes a demand flagged ProMaterialFlag or IsSafeDmd is kept. When
            // neither mode is set, every demand is kept.
            if (mrpGlobalDataContext.IsMpsPlanOnly)
            {
                if ((!materialRowView.PlanningStrategy.Equals("0")) &&
                    (!MrpNetCalcUtil.HasDemandExtendAttribute(demandRowView, Enu_MrpDemandExtendControl.ProMaterialFlag)) &&
                    (!MrpNetCalcUtil.HasDemandExtendAttribute(demandRowView, Enu_MrpDemandExtendControl.IsSafeDmd)))
                {
                    return false;
                }
            }
            else if (mrpGlobalDataContext.IsMrpPlanOnly)
            {
                if (materialRowView.PlanningStrategy != ((int)Enu_PlanStrategy.KdMPS).ToString("D") &&
                     (!MrpNetCalcUtil.HasDemandExtendAttribute(demandRowView, Enu_MrpDemandExtendControl.ProMaterialFlag)) &&
                     (!MrpNetCalcUtil.HasDemandExtendAttribute(demandRowView, Enu_MrpDemandExtendControl.IsSafeDmd)))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 根据供应物料参数计算ErpClsId
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="mrpGlobalDataContext"></param>
        /// <param name="mrpMetadataContext"></param>
        /// <param name="demandRowView"></param>
        /// <param name="materialData"></param>
        /// <param name="strErpClsId"></param>
        private static void GetErpClsIdBySupplyMtrlInfo(Context ctx, MrpGlobalDataContext mrpGlobalDataContext, MrpMetadataContext mrpMetadataContext, MrpCalcBillView.DemandData demandRowView, MrpMaterialDataForDSView materialData, ref string strErpClsId)
        {
            // Without a supply org, the caller's value is left as it is.
            if (demandRowView.SupplyOrgId_Id <= 0)
            {
                return;
            }

            long masterId = materialData.MasterId;
            // The cache key joins master id and supply org. For example, master 1001 in org 1
            // gives "1001_1".
            string inStockMtrlKey = $"{masterId}_{demandRowView.SupplyOrgId_Id}";
            DynamicObject inStockMtrlInfo = null;

            long planOrgItemPkId = 0;
            if (!mrpGlobalDataContext.MaterialDataPkIdsEx.TryGetValue(inStockMtrlKey, out planOrgItemPkId))
            {
                // On a cache miss the value is reset to "0" first, so a supply org without this
                // material ends in NoPlan. Otherwise the material's id in that org is resolved,
                // its lite record is loaded, and ErpClsID is taken from its first base entry.
                strErpClsId = "0";
                long supplyMaterialItemPKId = MFGBaseDataHelperUtil.GetBaseDataPkId2(ctx, "BD_MATERIAL", masterId, demandRowView.SupplyOrgId_Id);
                inStockMtrlInfo = MFGDataManagerUtil.LoadDataWithCache(ctx, new object[] { supplyMaterialItemPKId }, mrpMetadataContext.MaterialDTLite).FirstOrDefault() as DynamicObject;
                if (inStockMtrlInfo != null)
                {
                    strErpClsId = ((MaterialView)inStockMtrlInfo).MaterialBaseList.First().ErpClsID;
                    return;
                }
            }
            else
            {
                // On a cache hit, the DS material items are used when that collection is
                // populated, and the general material cache otherwise. Both are indexed by the
                // same pk id.
                if (ListUtils.IsEmpty(mrpGlobalDataContext.DSMaterialItems))
                {
                    inStockMtrlInfo = mrpGlobalDataContext.MaterialDataObject(planOrgItemPkId);
                }
                else
                {
                    inStockMtrlInfo = mrpGlobalDataContext.DSMaterialItems[planOrgItemPkId];
                }
                strErpClsId = inStockMtrlInfo["erpclsid"].ToString();
            }
        }


        /// <summary>
        /// 转换替代需求量
        /// </summary>
        /// <param name="mrpRelationLinkData"></param>
        /// <param name="lSrcQty"></param>
        /// <param name="srcBomEntryInfo"></param>
        /// <param name="dstBomEntryInfo"></param>
        /// <param name="bCsdSrcFixScrapQty"></param>
        /// <param name="bCsdDstFixScrapQty"></param>
        /// <param name="bCsdSrcScrap"></param>
        /// <param name="bCsdDstScrap"></param>
        /// <returns></returns>
        public static decimal ConvertSubsQty(this MrpRelationLinkData mrpRelationLinkData, decimal lSrcQty,
                                        MrpBomEntryExtInfo srcBomEntryInfo, MrpBomEntryExtInfo dstBomEntryInfo,
                                        bool bCsdSrcFixScrapQty, bool bCsdDstFixScrapQty, bool bCsdSrcScrap, bool bCsdDstScrap)
        {
            // Converts a requirement on the source BOM entry into the equal requirement on the
            // destination entry, and returns the input unchanged when either entry info is
            // missing. Each entry's usage per parent unit is its numerator over its denominator
            // times the Qty of the entry's parent object. A lot-based detail row, when present,
            // supplies numerator, denominator, fixed scrap and scrap rate in place of the entry's
            // own values.
            if (srcBomEntryInfo == null || dstBomEntryInfo == null) return lSrcQty;
            BomView.TreeEntity sBomEntryView = srcBomEntryInfo.BomEntryRow;
            BomView.BOMCHILDLOTBASEDQTY sEntryDetailView = srcBomEntryInfo.BomEntryDetailRow;
            DynamicObject erpBillSEntry = sBomEntryView.DataEntity.Parent as DynamicObject;
            BomView.TreeEntity dBomEntryView = dstBomEntryInfo.BomEntryRow;
            BomView.BOMCHILDLOTBASEDQTY dEntryDetailView = dstBomEntryInfo.BomEntryDetailRow;
            DynamicObject erpBillDEntry = dBomEntryView.DataEntity.Parent as DynamicObject;

            //最终结果
            decimal lDstQty = 0;
            decimal lSrcScrapRatio = 0, lDstScrapRatio = 0;
            // The parent object's Qty scales each side's denominator, so a parent Qty of 2 halves
            // that side's usage per unit.
            decimal lSrcParentQty = Convert.ToDecimal(erpBillSEntry["Qty"]);
            decimal lDstParentQty = Convert.ToDecimal(erpBillDEntry["Qty"]);
            //换算替代料的工艺参数
            decimal lSrcFixScrapQty = sEntryDetailView == null ? sBomEntryView.BaseFixscrapQty : sEntryDetailView.BASEFIXSCRAPQTYLOT;
            decimal lSrcNumerator = sEntryDetailView == null ? sBomEntryView.BaseNumerator : sEntryDetailView.BASENUMERATORLOT;
            decimal lSrcDenominator = (sEntryDetailView == null ? sBomEntryView.BaseDenominator : sEntryDetailView.BASEDENOMINATORLOT) * lSrcParentQty;
            //参数不参与损耗计算
            lSrcFixScrapQty = bCsdSrcFixScrapQty && bCsdSrcScrap ? lSrcFixScrapQty : 0;
            //换算替代料的工艺参数
            decimal lDstFixScrapQty = dEntryDetailView == null ? dBomEntryView.BaseFixscrapQty : dEntryDetailView.BASEFIXSCRAPQTYLOT;
            decimal lDstNumerator = dEntryDetailView == null ? dBomEntryView.BaseNumerator : dEntryDetailView.BASENUMERATORLOT;
            decimal lDstDenominator = (dEntryDetailView == null ? dBomEntryView.BaseDenominator : dEntryDetailView.BASEDENOMINATORLOT) * lDstParentQty;

            // A fixed scrap quantity counts only when both its own flag and the scrap flag are
            // set. The source side is gated the same way above.
            lDstFixScrapQty = bCsdDstFixScrapQty && bCsdDstScrap ? lDstFixScrapQty : 0;

            // Fixed-rate mode treats scrap as a share of the gross, so each ratio is 1 minus
            // rate/100. A destination ratio of 0, from a rate of 100, is replaced by 1, as is the
            // ratio when destination scrap is not considered.
            if (mrpRelationLinkData.OwnerContext.ScrapRateType == Enu_ScrapRateType.FixScrapRate)
            {
                lSrcScrapRatio = 1 -
                        (sEntryDetailView == null ? sBomEntryView.FSCRAPRATE : sEntryDetailView.SCRAPRATELOT) / 100;
                lSrcScrapRatio = bCsdSrcScrap ? lSrcScrapRatio : 1;

                lDstScrapRatio = 1 -
                        (dEntryDetailView == null ? dBomEntryView.FSCRAPRATE : dEntryDetailView.SCRAPRATELOT) / 100;
                lDstScrapRatio = lDstScrapRatio == 0 || !bCsdDstScrap ? 1 : lDstScrapRatio;

                // Removes the source fixed scrap, converts the net through both usages and scrap
                // ratios, then adds the destination fixed scrap.
                lDstQty = lDstFixScrapQty + (((lSrcQty - lSrcFixScrapQty) * lSrcScrapRatio * lDstNumerator * lSrcDenominator) /
                                                   (lDstScrapRatio * lSrcNumerator * lDstDenominator));
            }
            else
            {
                // In variable mode each ratio is 1 plus rate/100. Example: the source uses 2 per 1
                // with rate 10, and the destination uses 1 per 1 with rate 0. With both parent Qty
                // 1 and no fixed scrap, 22 gives 22 × 1 × 1 × 1 / (1.1 × 2 × 1) = 10.
                lSrcScrapRatio = 1 +
                        (sEntryDetailView == null ? sBomEntryView.FSCRAPRATE : sEntryDetailView.SCRAPRATELOT) / 100;
                lSrcScrapRatio = bCsdSrcScrap ? lSrcScrapRatio : 1;

                lDstScrapRatio = 1 +
                        (dEntryDetailView == null ? dBomEntryView.FSCRAPRATE : dEntryDetailView.SCRAPRATELOT) / 100;
                lDstScrapRatio = bCsdDstScrap ? lDstScrapRatio : 1;

                lDstQty = lDstFixScrapQty + (((lSrcQty - lSrcFixScrapQty) * lDstScrapRatio * lDstNumerator * lSrcDenominator) /
                                                                (lSrcScrapRatio * lSrcNumerator * lDstDenominator));
            }
            return lDstQty;
        }

        /// <summary>
        /// 将子件需求量转换为标准用量
        /// </summary>
        /// <param name="mrpRelationLinkData"></param>
        /// <param name="stdQty"></param>
        /// <param name="bomEntryInfo"></param>
        /// <param name="csdFixScrapQty"></param>
        /// <param name="csdScrap"></param>
        /// <returns></returns>
        public static decimal ConvertStdQty(this MrpRelationLinkData mrpRelationLinkData, decimal stdQty,
                                        MrpBomEntryExtInfo bomEntryInfo,
                                        bool csdFixScrapQty, bool csdScrap)
        {
            // Turns a standard, scrap-free child quantity into the gross quantity including scrap,
            // and returns the input when entry info is missing. Fixed scrap is added only when
            // both flags are set. Example with rate 5, fixed scrap 3 and standard 100: variable
            // mode gives 3 + 105 = 108, and fixed-rate mode gives 3 + 100 / 0.95, about 108.26.
            if (bomEntryInfo == null) return stdQty;
            BomView.TreeEntity bomEntryView = bomEntryInfo.BomEntryRow;
            BomView.BOMCHILDLOTBASEDQTY entryDetailView = bomEntryInfo.BomEntryDetailRow;
            DynamicObject erpBillEntry = bomEntryView.DataEntity.Parent as DynamicObject;

            //最终结果
            decimal lTempQty = 0;
            decimal lScrapRatio = 0;
            decimal lParentQty = Convert.ToDecimal(erpBillEntry["Qty"]);

            //换算替代料的工艺参数
            decimal lFixScrapQty = entryDetailView == null ? bomEntryView.BaseFixscrapQty : entryDetailView.BASEFIXSCRAPQTYLOT;

            //参数不参与损耗计算
            lFixScrapQty = csdFixScrapQty && csdScrap ? lFixScrapQty : 0;

            // Fixed-rate mode divides the standard quantity by 1 minus rate/100, while variable
            // mode multiplies it by 1 plus rate/100.
            if (mrpRelationLinkData.OwnerContext.ScrapRateType == Enu_ScrapRateType.FixScrapRate)
            {
                lScrapRatio = 1 -
                        (entryDetailView == null ? bomEntryView.FSCRAPRATE : entryDetailView.SCRAPRATELOT) / 100;
                lScrapRatio = csdScrap ? lScrapRatio : 1;
                lTempQty = lFixScrapQty + ((stdQty) / (lScrapRatio));
            }
            else
            {
                lScrapRatio = 1 +
                        (entryDetailView == null ? bomEntryView.FSCRAPRATE : entryDetailView.SCRAPRATELOT) / 100;
                lScrapRatio = csdScrap ? lScrapRatio : 1;
                lTempQty = lFixScrapQty + (stdQty * lScrapRatio);
            }
            return lTempQty;
        }

        /// <summary>
        /// 将子件需求量转换为标准用量
        /// </summary>
        /// <param name="mrpRelationLinkData"></param>
        /// <param name="baseQty"></param>
        /// <param name="bomEntryInfo"></param>
        /// <param name="csdFixScrapQty"></param>
        /// <param name="csdScrap"></param>
        /// <returns></returns>
        public static decimal ConvertToStdQty(this MrpRelationLinkData mrpRelationLinkData, decimal baseQty,
                                        MrpBomEntryExtInfo bomEntryInfo,
                                        bool csdFixScrapQty, bool csdScrap)
        {
            // The inverse of ConvertStdQty: fixed scrap is removed first, then the scrap rate.
            // Continuing the example, 108 in variable mode gives (108 − 3) / 1.05 = 100. In
            // fixed-rate mode, 108.26 gives 105.26 × 0.95, about 100.
            if (bomEntryInfo == null) return baseQty;
            BomView.TreeEntity bomEntryView = bomEntryInfo.BomEntryRow;
            BomView.BOMCHILDLOTBASEDQTY entryDetailView = bomEntryInfo.BomEntryDetailRow;
            DynamicObject erpBillEntry = bomEntryView.DataEntity.Parent as DynamicObject;

            //最终结果
            decimal lTempQty = 0;
            decimal lScrapRatio = 0;
            decimal lParentQty = Convert.ToDecimal(erpBillEntry["Qty"]);

            //换算替代料的工艺参数
            decimal lFixScrapQty =
                entryDetailView == null ? bomEntryView.BaseFixscrapQty : entryDetailView.BASEFIXSCRAPQTYLOT;

            //参数不参与损耗计算
            lFixScrapQty = csdFixScrapQty && csdScrap ? lFixScrapQty : 0;

            // Fixed-rate mode multiplies the net by 1 minus rate/100, while variable mode divides
            // it by 1 plus rate/100.
            if (mrpRelationLinkData.OwnerContext.ScrapRateType == Enu_ScrapRateType.FixScrapRate)
            {
                lScrapRatio = 1 -
                        (entryDetailView == null ? bomEntryView.FSCRAPRATE : entryDetailView.SCRAPRATELOT) / 100;
                lScrapRatio = csdScrap ? lScrapRatio : 1;
                lTempQty = (baseQty - lFixScrapQty) * lScrapRatio;
            }
            else
            {
                lScrapRatio = 1 +
                        (entryDetailView == null ? bomEntryView.FSCRAPRATE : entryDetailView.SCRAPRATELOT) / 100;
                lScrapRatio = csdScrap ? lScrapRatio : 1;
                lTempQty = (baseQty - lFixScrapQty) / (lScrapRatio);
            }
            return lTempQty;
        }

        /// <summary>
        /// 转换父项数量,基本处理流程:
        /// 考虑损耗时： 父项数量 = （库存需求数量 - 固定损耗量）x 每项数量的分子 x 每项数量的分母 / （每项数量的分母... x 每项数量的分子)
        /// 不考虑损耗时：父项数量 = （库存需求数量） x 每项数量的分子 x 每项数量的分母 / 每项数量的分母 x 每项数量的分子)
        /// </summary>
        /// <param name="mrpRelationLinkData"></param>
        /// <param name="lBaseQty"></param>
        /// <param name="mrpBomEntryExtInfo"></param>
        /// <param name="bCsdFixScrapQty"></param>
        /// <param name="bCsdScrap"></param>
        /// <param name="plbomEntryView"></param>
        /// <param name="demandRowView"></param>
        /// <returns></returns>
        public static decimal ConvertParentQty(this MrpRelationLinkData mrpRelationLinkData, decimal lBaseQty, MrpBomEntryExtInfo mrpBomEntryExtInfo, bool bCsdFixScrapQty, bool bCsdScrap
                                            = false, PlanOrderBillView.PLBOMENTRY plbomEntryView = null, MrpCalcBillView.DemandData demandRowView = null)
        {
            // Converts a child's base requirement into the parent quantity it serves, and returns
            // the input when BOM entry info is missing.
            if (mrpBomEntryExtInfo == null)
            {
                return lBaseQty;
            }
            BomView.TreeEntity bomEntryView = mrpBomEntryExtInfo.BomEntryRow;
            BomView.BOMCHILDLOTBASEDQTY entryDetailView = mrpBomEntryExtInfo.BomEntryDetailRow;
            DynamicObject erpBillEntry = bomEntryView.DataEntity.Parent as DynamicObject;
            decimal lParentQty = Convert.ToDecimal(erpBillEntry["Qty"]);
            decimal lScrap = 0;

            decimal lNumerator = entryDetailView == null ? bomEntryView.BaseNumerator : entryDetailView.BASENUMERATORLOT;
            // The usage ratio comes from the lot detail row when present and from the entry
            // otherwise. The denominator is scaled by the parent object's Qty.
            decimal lDenominator = (entryDetailView == null ? bomEntryView.BaseDenominator : entryDetailView.BASEDENOMINATORLOT) * lParentQty;
            // A plan order BOM row, when given, replaces both numerator and denominator. Its
            // denominator is used as it is, without the parent Qty factor.
            lNumerator = plbomEntryView == null ? lNumerator : plbomEntryView.BaseNumerator;
            lDenominator = plbomEntryView == null ? lDenominator : plbomEntryView.BASEDENOMINATOR;
            // With a demand row, the ratio is rescaled by the demand's numerator and denominator
            // relative to the first substitution entry stored under the demand's DPlanDimKey. That
            // key must exist in SubstitutionDataObjects.
            if (demandRowView != null)
            {
                BomView.TreeEntity substituteEntryView = mrpRelationLinkData.OwnerContext.SubstitutionDataObjects[demandRowView.DPlanDimKey].Values.FirstOrDefault();
                lNumerator *= demandRowView.BaseNumerator / substituteEntryView.BaseNumerator;
                lDenominator *= demandRowView.BaseDenominator / substituteEntryView.BaseDenominator;
            }
            decimal lFixScrapQty = entryDetailView == null ? bomEntryView.BaseFixscrapQty : entryDetailView.BASEFIXSCRAPQTYLOT;

            //参数不参与损耗计算
            lFixScrapQty = bCsdFixScrapQty ? lFixScrapQty : 0;

            // Without scrap, fixed scrap is ignored as well, and parent = child × denominator /
            // numerator. Example: 100 × 1 / 2 = 50.
            if (bCsdScrap == false)
            {
                return (lBaseQty * lDenominator) / lNumerator;
            }

            //固定损耗和变动损耗   
            if (mrpRelationLinkData.OwnerContext.ScrapRateType == Enu_ScrapRateType.FixScrapRate)
            {
                // Fixed-rate mode removes fixed scrap (only when bCsdFixScrapQty is set),
                // multiplies the rest by 1 minus rate/100, then applies the ratio.
                decimal lScrapRatio = 1 - (entryDetailView == null ? bomEntryView.FSCRAPRATE : entryDetailView.SCRAPRATELOT) / 100;
                lScrap = ((lBaseQty - lFixScrapQty) * lScrapRatio * lDenominator) / lNumerator;

            }
            else
            {
                // Variable mode divides by 1 plus rate/100. Example: child 108, fixed scrap 3,
                // rate 5, numerator 2, denominator 1 and parent Qty 1 give (105 × 1) / (1.05 × 2)
                // = 50.
                decimal lScrapRatio = 1 + (entryDetailView == null ? bomEntryView.FSCRAPRATE : entryDetailView.SCRAPRATELOT) / 100;
                lScrap = ((lBaseQty - lFixScrapQty) * lDenominator) / (lScrapRatio * lNumerator);

            }

            return lScrap;
        }

        /// <summary>
        /// 获取单位id
        /// </summary>
        /// <param name="materialid"></param>
        /// <returns></returns>
        public static long GetMaterialUnitId(this IExtendServiceProvider provider, long materialid)
        {
            // Picks the unit a material is planned in: the production unit by default, the
            // purchase unit for class WG, and the subcontract unit for class WW. Materials in the
            // run's cache are read from it.
            long unitid = 0;
            MrpGlobalDataContext mrpGlobalDataContext = provider.GetService<MrpGlobalDataContext>();
            int nErpCls = 0;
            if (mrpGlobalDataContext.MaterialDataPkIds.Contains(materialid))
            {
                MrpCalcBillView.MaterialData materialData = mrpGlobalDataContext.MaterialDataObject(materialid);
                unitid = materialData.PrdUnitId;
                int.TryParse(materialData.ErpClsId, out nErpCls);
                switch (nErpCls)
                {
                    case (int)IxbeNo.Core.BD.Enums.Enu_MtrlErpClsID.WG:
                        unitid = materialData.PurUnitId;
                        break;
                    case (int)IxbeNo.Core.BD.Enums.Enu_MtrlErpClsID.WW:
                        unitid = materialData.SubUnitId;
                        break;
                    default:
                        break;
                }
                return unitid;
            }

            // A material outside the run's cache is loaded as a lite record, and the first entry
            // of each unit list is used. It must therefore have produce and base entries, plus a
            // purchase or subcontract entry for WG or WW.
            var ctx = provider.GetService<Context>();
            MrpMetadataContext metaContext = provider.GetService<MrpMetadataContext>();
            var mtrlInfo = MFGDataManagerUtil.LoadDataWithCache(ctx, new object[] { materialid }, metaContext.MaterialDTLite).FirstOrDefault() as DynamicObject;
            MaterialView mrpMaterialData = mtrlInfo;
            unitid = mrpMaterialData.MaterialProduceList.FirstOrDefault().ProduceUnitId_Id;
            var strErpClsId = mrpMaterialData.MaterialBaseList.FirstOrDefault().ErpClsID;
            int.TryParse(strErpClsId, out nErpCls);
            switch (nErpCls)
            {
                case (int)IxbeNo.Core.BD.Enums.Enu_MtrlErpClsID.WG:
                    unitid = mrpMaterialData.MaterialPurchaseList.FirstOrDefault().PurchaseUnitID_Id;
                    break;
                case (int)IxbeNo.Core.BD.Enums.Enu_MtrlErpClsID.WW:
                    unitid = mrpMaterialData.MaterialSubconList.FirstOrDefault().SubconUnitId_Id;
                    break;
                default:
                    break;
            }
            return unitid;
        }

        /// <summary>
        /// 修改Bom展开结果集供应组织
        /// </summary>
        /// <param name="provider"></param>
        /// <param name="bomExpandResultList"></param>
        /// <param name="bBomExpandSupplyManager"></param>
        public static void ModifyBomExpandItemSupplyOrg(IExtendServiceProvider provider, IEnumerable<IxbeNo.MFG.Common.BusinessEntity.ENG.BomExpand.BomExpandView.BomExpandResult> bomExpandResultList, bool bBomExpandSupplyManager)
        {
            MrpGlobalDataContext mrpGlobalDataContext = provider.GetService<MrpGlobalDataContext>();
            // Only child rows (BomLevel above 0) change. Root rows are left as they are.
            foreach (var rowView in bomExpandResultList)
            {
                IxbeNo.MFG.Common.BusinessEntity.ENG.BomExpand.BomExpandView.BomExpandResult entry = rowView;

                //处理子项标识
                if (entry.BomLevel > 0)
                {
                    // The pick org becomes the in-stock org for every child row.
                    entry.InstockOrgId_Id = entry.PickOrgId_Id;  //入库组织
                    //供应商管理库存的处理
                    if ((entry.HasControlAttribute(Enu_BomExpandRowControl.BuyMgr) == true) &&
                        (bBomExpandSupplyManager == false) &&
                        (entry.SupplyManagerId_Id > 0) &&
                        (entry.SupplyOrgId_Id > 0)
                        )
                    {

                        // This step applies only when the BuyMgr control is set, the
                        // supply-manager option is off, and both ids are present. The supply
                        // manager is then read from the run's cache.
                        SupplyManagerView supplyManagerView = mrpGlobalDataContext.GetSupplyManager(entry.SupplyManagerId_Id);

                        if (supplyManagerView != null)
                        {
                            // A supply manager with forbid status "A", whose span from
                            // EffectiveDate to DisableDate includes the calculation date, clears
                            // the row's supply org and BOM. Both ends are inclusive and compared
                            // by date only.
                            if (supplyManagerView.ForbidStatus == 'A'.ToString())
                            {
                                if (supplyManagerView.EffectiveDate != null && supplyManagerView.EffectiveDate <= Convert.ToDateTime(mrpGlobalDataContext.SysDateTime.ToShortDateString())
                                    && supplyManagerView.DisableDate != null && supplyManagerView.DisableDate >= Convert.ToDateTime(mrpGlobalDataContext.SysDateTime.ToShortDateString())
                                    )
                                {
                                    entry.SupplyOrgId_Id = 0;
                                    entry.BomId_Id = 0;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 合并预留链接数据
        /// </summary>
        /// <param name="reserveLinks"></param>
        /// <param name="lstDelLink"></param>
        /// <returns></returns>
        public static List<DynamicObject> MegerReserveLinks(List<DynamicObject> reserveLinks, out List<DynamicObject> lstDelLink)
        {
            List<DynamicObject> megerReserveLinks = new List<DynamicObject>();
            lstDelLink = new List<DynamicObject>();
            // The result is the same list object as the input, so removals and additions below
            // change the caller's list too. A null input yields a new empty list. Empty and
            // single-item input return without any merging.
            megerReserveLinks = reserveLinks ?? new List<DynamicObject>();
            if (ListUtils.IsEmpty(reserveLinks))
            {
                return megerReserveLinks;
            }
            if (reserveLinks.Count == 1)
            {
                return megerReserveLinks;
            }

            // Links are grouped by source, parent and demand form, inter and entry ids, each
            // trimmed and blank when missing. Only links that agree on all nine merge.
            var reserveLinkGroups = reserveLinks.GroupBy(p => new
            {
                SrcFormID_Id = p.GetDynamicObjectItemValue("SrcFormID_Id", "").Trim(),
                SrcInterID = p.GetDynamicObjectItemValue("SrcInterID", "").Trim(),
                SrcEntryID = p.GetDynamicObjectItemValue("SrcEntryID", "").Trim(),

                ParentFormID_Id = p.GetDynamicObjectItemValue("ParentFormID_Id", "").Trim(),
                ParentInterID = p.GetDynamicObjectItemValue("ParentInterID", "").Trim(),
                ParentEntryID = p.GetDynamicObjectItemValue("ParentEntryID", "").Trim(),

                DemandFormID_Id = p.GetDynamicObjectItemValue("DemandFormID_Id", "").Trim(),
                DemandInterID = p.GetDynamicObjectItemValue("DemandInterID", "").Trim(),
                DemandEntryID = p.GetDynamicObjectItemValue("DemandEntryID", "").Trim()
            });

            foreach (var reserveLinkGroup in reserveLinkGroups)
            {
                var reserveLinkList = reserveLinkGroup.ToList();

                //一组中需要几次数据才需要合并
                if (reserveLinkList.Count > 1)
                {
                    // Groups of one are skipped. In a larger group the first link absorbs the
                    // rest, and the absorbed links are reported through lstDelLink and removed
                    // from the result.
                    var lstDelLinks = new List<DynamicObject>();
                    var megerReserveLink = MegerReserveLinkBySameGroup(reserveLinkList, out lstDelLinks);
                    if (!ListUtils.IsEmpty(lstDelLinks))
                    {
                        lstDelLink.AddRange(lstDelLinks);
                        foreach (var item in lstDelLinks)
                        {
                            megerReserveLinks.Remove(item);
                        }
                    }
                    // The surviving link is already in the list as its group's first member, so
                    // the Contains check keeps it from being added twice.
                    if (!megerReserveLinks.Contains(megerReserveLink))
                    {
                        megerReserveLinks.Add(megerReserveLink);
                    }
                }
            }
            return megerReserveLinks;
        }

        /// <summary>
        /// 合并同组的预留链接数据，第一条保留，其余的并入第一条
        /// </summary>
        /// <param name="reserveLinks"></param>
        /// <param name="removeLink"></param>
        /// <returns></returns>
        public static DynamicObject MegerReserveLinkBySameGroup(IEnumerable<DynamicObject> reserveLinks, out List<DynamicObject> removeLink)
        {
            bool isFirst = true;
            DynamicObject megerReserveLink = null;
            DynamicObjectCollection megerEntryRows = null;
            decimal baseFixScrapQty = 0;
            // The group's fixed scrap is not summed. The first positive BaseFixScrapQty found is
            // written to the kept link, or 0 if there is none. Example: three links with demand
            // 10, 5, 5 and fixed scrap 0, 2, 2 become one link with demand 20 and fixed scrap 2,
            // and the other two are returned in removeLink.
            List<DynamicObject> fixScrapLinks = reserveLinks.Where(p => p.GetDynamicObjectItemValue<decimal>("BaseFixScrapQty", 0m) > 0).ToList();
            if (!ListUtils.IsEmpty(fixScrapLinks))
            {
                baseFixScrapQty = fixScrapLinks.FirstOrDefault().GetDynamicObjectItemValue<decimal>("BaseFixScrapQty", 0m);
            }
            removeLink = new List<DynamicObject>();
            foreach (DynamicObject reserveLink in reserveLinks)
            {
                if (isFirst)
                {
                    megerReserveLink = reserveLink;
                    megerReserveLink["BaseFixScrapQty"] = baseFixScrapQty;
                    megerEntryRows = megerReserveLink["Entity"] as DynamicObjectCollection;
                }
                else
                {
                    removeLink.Add(reserveLink);
                    // Demand quantities are summed onto the kept link.
                    megerReserveLink["BaseDemandQty"] = megerReserveLink.GetDynamicObjectItemValue<decimal>("BaseDemandQty", 0m) + reserveLink.GetDynamicObjectItemValue<decimal>("BaseDemandQty", 0m);
                    DynamicObjectCollection entryRows = reserveLink["Entity"] as DynamicObjectCollection;
                    foreach (DynamicObject entryRow in entryRows)
                    {
                        // Entries of absorbed links are deep-cloned into the kept link's
                        // collection, not moved.
                        megerEntryRows.Add(OrmUtils.Clone(entryRow, true, true) as DynamicObject);
                    }
                }
                isFirst = false;
            }
            // Once all entries are collected, entries that point at the same supply are merged as
            // well.
            MegerReserveLinkEntry(megerReserveLink);
            return megerReserveLink;
        }

        /// <summary>
        /// 合并预留链接中相同供应的分录
        /// </summary>
        /// <param name="reserveLink"></param>
        public static void MegerReserveLinkEntry(DynamicObject reserveLink)
        {
            MrpReserveLinkView reserveLinkView = new MrpReserveLinkView(reserveLink);
            // A link with fewer than two entries is left unchanged.
            if (reserveLinkView.EntityList.Count < 2)
            {
                return;
            }
            // Supply inter ids of entries with LinkType "4". Any merge group touching one of these
            // ids is left unmerged.
            List<string> lstLinkSupplyInterIds = reserveLinkView.EntityList.Where(p => p.LinkType.Equals("4")).Select(p => p.SupplyInterID).ToList();
            // Only entries with a blank SupplyEntryID are grouped, by supply form and inter id
            // plus the trimmed reserve bill and stock ids. ToList materializes the groups, so
            // removing entries from EntityList later does not disturb this loop.
            var entryGroups = reserveLinkView.EntityList
                .Where(p => string.IsNullOrWhiteSpace(OtherExtend.StringNullTrim(p.SupplyEntryID)))
                .GroupBy(p => new
                {
                    SupplyFormID_Id = p.SupplyFormID_Id,
                    SupplyInterID = p.SupplyInterID,
                    SupplyEntryID = OtherExtend.StringNullTrim(p.SupplyEntryID),
                    ReserveBillInterID = OtherExtend.StringNullTrim(p.ReserveBillInterID),
                    ReserveBillEntryID = OtherExtend.StringNullTrim(p.ReserveBillEntryID),
                    StockFormId_Id = OtherExtend.StringNullTrim(p.StockFormId_Id),
                    StockInterId = OtherExtend.StringNullTrim(p.StockInterId),
                    StockEntryId = OtherExtend.StringNullTrim(p.StockEntryId)
                }).ToList();

            foreach (var entryGroup in entryGroups)
            {
                if (entryGroup.Count() <= 1)
                {
                    continue;
                }
                bool hasLinkSupply = false;
                foreach (var entryRow in entryGroup)
                {
                    if (lstLinkSupplyInterIds.Contains(entryRow.SupplyInterID))
                    {
                        hasLinkSupply = true;
                        break;
                    }
                }
                if (hasLinkSupply)
                {
                    continue;
                }
                // The first entry carries the group's total BaseSupplyQty and the others are
                // removed. Example: two matching entries of 4 and 6 leave one entry of 10.
                decimal sumSupplyQty = entryGroup.Sum(p => p.BaseSupplyQty);
                bool isFirst = true;
                foreach (var entryRow in entryGroup)
                {
                    if (isFirst)
                    {
                        entryRow.BaseSupplyQty = sumSupplyQty;
                    }
                    else
                    {
                        reserveLinkView.EntityList.Remove(entryRow);
                    }
                    isFirst = false;
                }
            }
        }

        /// <summary>
        /// 取需求类型优先级
        /// </summary>
        /// <param name="formId"></param>
        /// <returns></returns>
        public static int GetDemandPriority(string formId)
        {
            // Sales orders get 99, forecasts 90, PRD_MO 80, requirement orders 70 and every other
            // form 0. This order differs from GetDemandTypeByFormId, where the requirement order
            // comes before PRD_MO.
            int priority = 0;
            switch (formId)
            {
                case "SAL_SaleOrder":
                    priority = 99;
                    break;
                case "PLN_FORECAST":
                    priority = 90;
                    break;
                case "PRD_MO":
                    priority = 80;
                    break;
                case "PLN_REQUIREMENTORDER":
                    priority = 70;
                    break;
                default:
                    priority = 0;
                    break;
            }
            return priority;
        }


        /// <summary>
        /// 刷新需求的分配特征
        /// </summary>
        /// <param name="demandRowView"></param>
        /// <param name="provider"></param>
        public static void FillDemandRowPlanDim(this MrpCalcBillView.DemandData demandRowView, IExtendServiceProvider provider)
        {
            List<string> lstAuxValues = new List<string>();
            MrpGlobalDataContext mrpGlobalDataContext = provider.GetService<MrpGlobalDataContext>();
            // The demand's material must be in the run's material cache, since its master id and
            // flags are read without a null check.
            MrpCalcBillView.MaterialData materialData = mrpGlobalDataContext.MaterialDataObject(demandRowView.MaterialId_Id);
            lstAuxValues = GetDemandRowPlanDim(demandRowView, provider, demandRowView.AuxPropId_Id);
            // DPlanDimKey uses only the dimension values. PlanDimKey also adds the MTO number when
            // the material's IsMtoAffectPlan is set and MtoNo is not blank.
            string strSupplyDim = String.Join("_", lstAuxValues);
            string strDemandDim = strSupplyDim;
            if (materialData.IsMtoAffectPlan &&
                !string.IsNullOrWhiteSpace(demandRowView.MtoNo))
            {
                strDemandDim = strDemandDim + "_" + demandRowView.MtoNo;
            }
            // With dimension values, both keys are the master id plus an MD5 of the joined text.
            // Example: master 1001 with values "5" and "A" hashes "5_A" for DPlanDimKey, and
            // "5_A_" plus the MTO number for PlanDimKey.
            if (!ListUtils.IsEmpty(lstAuxValues))
            {
                demandRowView.DPlanDimKey = materialData.MasterId.ToString() + "_" + strSupplyDim.ToMD5String();
                demandRowView.PlanDimKey = materialData.MasterId.ToString() + "_" + strDemandDim.ToMD5String();
                return;
            }
            else if (!StringUtils.IsEmpty(strDemandDim))
            {
                // With only an MTO number, the text hashed for PlanDimKey is "_" plus that number,
                // while DPlanDimKey is the bare master id.
                demandRowView.DPlanDimKey = materialData.MasterId.ToString();
                demandRowView.PlanDimKey = materialData.MasterId.ToString() + "_" + strDemandDim.ToMD5String();
                return;
            }
            else
            {
                // With no dimension at all, both keys are the bare master id.
                demandRowView.PlanDimKey = demandRowView.DPlanDimKey = materialData.MasterId.ToString();
                return;
            }
        }


        /// <summary>
        /// 获取需求所匹配的物料拆分集
        /// </summary>
        /// <param name="demandRowView"></param>
        /// <param name="demandSplitSet"></param>
        /// <param name="provider"></param>
        /// <returns></returns>
        public static List<DynamicObject> GetMatchDemandSplitSetEntry(MrpCalcBillView.DemandData demandRowView, DynamicObject demandSplitSet, IExtendServiceProvider provider)
        {
            // Returns the split-set entries that apply to a demand, and an empty list for a null
            // set. An entry matches when the demand date falls within its effect and expire dates,
            // both inclusive. Its plan dimension must also equal the demand's DPlanDimKey, and for
            // BOM-driven materials its BOM must agree with the demand's.
            List<DynamicObject> lstSplitSetEntry = new List<DynamicObject>();
            if (demandSplitSet == null)
            {
                return lstSplitSetEntry;
            }
            MrpGlobalDataContext mrpGlobalDataContext = provider.GetService<MrpGlobalDataContext>();
            // A demand without a date is tested against the calculation's system date.
            DateTime demandDate = demandRowView.DemandDate != null ? demandRowView.DemandDate.Value : mrpGlobalDataContext.SysDateTime;
            MrpCalcBillView.MaterialData materialData = mrpGlobalDataContext.MaterialDataObject(demandRowView.MaterialId_Id);
            DynamicObjectCollection splitSetEntryRows = demandSplitSet["DemandSplitEntry"] as DynamicObjectCollection;
            foreach (var splitSetEntryRow in splitSetEntryRows)
            {
                //1、检查日期
                DateTime effectDate = splitSetEntryRow.GetDynamicValue<DateTime>("EffectDate", default(DateTime));
                DateTime expireDate = splitSetEntryRow.GetDynamicValue<DateTime>("ExpireDate", default(DateTime));
                if (demandDate < effectDate || demandDate > expireDate)
                {
                    continue;
                }
                //2、检查特征
                string strPlanDim = splitSetEntryRow.GetDynamicValue<string>("PlanDim", null);
                // An entry without a stored PlanDim gets one built like DPlanDimKey, from the
                // entry's aux property and the demand's BOM. The value is written back to the row,
                // so later calls reuse it.
                if (string.IsNullOrWhiteSpace(strPlanDim))
                {

                    long auxPropId = splitSetEntryRow.GetDynamicValue<long>("AuxPropId_Id", 0);
                    List<string> lstAuxValues = GetDemandRowPlanDim(demandRowView, provider, auxPropId);
                    string strAuxDim = String.Join("_", lstAuxValues);
                    if (!ListUtils.IsEmpty(lstAuxValues))
                    {
                        strPlanDim = materialData.MasterId + "_" + strAuxDim.ToMD5String();
                    }
                    else
                    {
                        strPlanDim = materialData.MasterId.ToString();
                    }
                    splitSetEntryRow["PlanDim"] = strPlanDim;
                }
                // Entries whose dimension differs from the demand's DPlanDimKey are skipped before
                // the BOM check.
                if (demandRowView.DPlanDimKey != strPlanDim)
                {
                    continue;
                }
                else
                {
                    //3、检查BOM
                    if (materialData.IsBomAffectPlan)
                    {
                        // The BOMs must both be missing or both be present with equal master ids.
                        // A demand without a BOM counts as master id 0.
                        var bomId = demandRowView.BomId_Id;
                        var bomMasterId = bomId == 0 ? 0 : demandRowView.BomId.MsterID;

                        long enrtyBomId = 0;
                        long enrtyBomMasterId = 0;
                        var bomInfo = splitSetEntryRow["BomId"] as DynamicObject;

                        if (bomInfo != null)
                        {
                            enrtyBomId = Convert.ToInt64(bomInfo["Id"]);
                            enrtyBomMasterId = Convert.ToInt64(bomInfo["MsterID"]);
                        }

                        if ((bomId <= 0 && enrtyBomId > 0) ||
                            (bomId > 0 && enrtyBomId <= 0) ||
                            bomMasterId != enrtyBomMasterId)
                        {
                            continue;
                        }
                    }

                    lstSplitSetEntry.Add(splitSetEntryRow);
                }

            }
            return lstSplitSetEntry;
        }

        /// <summary>
        /// 获取需求行的物料分配特征
        /// </summary>
        /// <param name="demandRowView"></param>
        /// <param name="provider"></param>
        /// <param name="auxPropId"></param>
        /// <returns></returns>
        public static List<string> GetDemandRowPlanDim(MrpCalcBillView.DemandData demandRowView, IExtendServiceProvider provider, long auxPropId)
        {
            // Values are ordered BOM master id first, then aux keys, and this order shapes the
            // hashed keys callers build. The BOM id is included only for BOM-driven materials with
            // a loaded BOM.
            List<string> lstAuxValues = new List<string>();
            MrpGlobalDataContext mrpGlobalDataContext = provider.GetService<MrpGlobalDataContext>();
            MrpCalcBillView.MaterialData materialData = mrpGlobalDataContext.MaterialDataObject(demandRowView.MaterialId_Id);
            if (materialData.IsBomAffectPlan && demandRowView.BomId_Id > 0 && demandRowView.BomId != null)
            {
                lstAuxValues.Add(Convert.ToString(demandRowView.BomId.MsterID));
            }
            List<string> lstAuxDim = new List<string>();
            // Aux keys are computed only when the material has planning aux properties and no
            // cached result exists for "master#auxPropId". A cached result comes back through
            // TryGetValue, and a new result is cached for later rows. With aux id 0, or without
            // planning aux properties, the list stays empty.
            if (auxPropId != 0)
            {
                Context ctx = provider.GetService<Context>();
                IEnumerable<long> mtrlPlanAuxProps = null;
                if (mrpGlobalDataContext.MaterialPlanAuxIdCache.TryGetValue(demandRowView.MaterialId.MsterID, out mtrlPlanAuxProps) &&
                !ListUtils.IsEmpty(mtrlPlanAuxProps) &&
                !mrpGlobalDataContext.DicMtrlAuxDimKeys.TryGetValue($"{demandRowView.MaterialId.MsterID}#{auxPropId}", out lstAuxDim))
                {
                    lstAuxDim = AppServiceContext.AuxService.GetAuxKeysByAuxPropId(ctx, auxPropId, mtrlPlanAuxProps);
                    // 存放参数
                    mrpGlobalDataContext.DicMtrlAuxDimKeys[$"{demandRowView.MaterialId.MsterID}#{auxPropId}"] = lstAuxDim;
                }
            }
            lstAuxValues.AddRange(lstAuxDim);
            return lstAuxValues;
        }

        /// <summary>
        /// 生计安全库存的CalSafeStockKey
        /// </summary>
        /// <param name="safeStockData"></param>
        /// <param name="safeStockRowData"></param>
        /// <param name="provider"></param>
        public static string GetSafeStockRowPlanDim(DynamicObject safeStockData, DynamicObject safeStockRowData, IExtendServiceProvider provider)
        {
            // Builds the safe-stock key from MaterialIdKey_Id, the plan BOM's master id and
            // PlanAuxPty_Id, in the same way as the demand keys, and then appends the material's
            // use org. The result is master_hash_org with dimension values and master_org without.
            // The hash computed before the check is discarded when the list is empty.
            string calSafeStockKey = string.Empty;
            List<string> lstAuxValues = new List<string>();
            long materialIdKey = safeStockRowData.GetDynamicValue<long>("MaterialIdKey_Id", 0);
            MrpGlobalDataContext mrpGlobalDataContext = provider.GetService<MrpGlobalDataContext>();
            MrpCalcBillView.MaterialData materialData = mrpGlobalDataContext.MaterialDataObject(materialIdKey);
            if (materialData.IsBomAffectPlan)
            {
                var planBomId = safeStockRowData.GetDynamicValue<DynamicObject>("PlanBomId", null);
                if (planBomId != null)
                {
                    lstAuxValues.Add(planBomId.GetDynamicValue<string>("msterID", null));
                }

            }
            long planAuxPty = safeStockRowData.GetDynamicValue<long>("PlanAuxPty_Id", 0);
            List<string> lstAuxDim = new List<string>();
            if (planAuxPty != 0)
            {
                Context ctx = provider.GetService<Context>();
                IEnumerable<long> mtrlPlanAuxProps = null;
                if (mrpGlobalDataContext.MaterialPlanAuxIdCache.TryGetValue(materialData.MasterId, out mtrlPlanAuxProps) &&
                !ListUtils.IsEmpty(mtrlPlanAuxProps) &&
                !mrpGlobalDataContext.DicMtrlAuxDimKeys.TryGetValue($"{materialData.MasterId}#{planAuxPty}", out lstAuxDim))
                {
                    lstAuxDim = AppServiceContext.AuxService.GetAuxKeysByAuxPropId(ctx, planAuxPty, mtrlPlanAuxProps);
                    // 存放参数
                    mrpGlobalDataContext.DicMtrlAuxDimKeys[$"{materialData.MasterId}#{planAuxPty}"] = lstAuxDim;
                }
            }
            lstAuxValues.AddRange(lstAuxDim);
            string strAuxDim = String.Join("_", lstAuxValues);
            calSafeStockKey = strAuxDim.ToMD5String();
            if (!ListUtils.IsEmpty(lstAuxValues))
            {
                calSafeStockKey = materialData.MasterId + "_" + calSafeStockKey + "_" + materialData.UseOrgId_Id.ToString();
                return calSafeStockKey;
            }
            else
            {
                calSafeStockKey = materialData.MasterId + "_" + materialData.UseOrgId_Id.ToString();
                return calSafeStockKey;
            }
        }

        /// <summary>
        /// 获取物料工作日历
        /// </summary>
        /// <param name="mrpGlobalDataContext"></param>
        /// <param name="lFid"></param>
        /// <param name="iTypeCode"></param>
        /// <returns></returns>
        public static long FindWorkCalId(this MrpGlobalDataContext mrpGlobalDataContext, long lFid, int iTypeCode)
        {
            // Resolves the calendar id for the given id and type code from the work-calendar tree
            // preloaded in the context.
            return MFGCalendarHelperUtil.GetWorkCalId(mrpGlobalDataContext.WorkCalTreeData, lFid, iTypeCode);
        }

        /// <summary>
        /// 补齐计划订单的计划组织
        /// </summary>
        /// <param name="provider"></param>
        /// <param name="planOrderBillView"></param>
        public static void UpdatePlInstockOrgId(this IExtendServiceProvider provider, MrpPlanOrderBillView planOrderBillView)
        {
            // Follows the same rule as for demands. An existing in-stock org is kept; otherwise
            // the supply org is used, then the demand org, whichever has the inventory function.
            Context ctx = provider.GetService<Context>();
            MrpGlobalDataContext mrpGlobalDataContext = provider.GetService<MrpGlobalDataContext>();
            if (planOrderBillView.InStockOrgId_Id > 0)
            {
                return;
            }
            if (mrpGlobalDataContext.HasOrgFunc(ctx, planOrderBillView.SupplyOrgId_Id, BOSEnums.Enu_OrgFuncs.Inventory))
            {
                planOrderBillView.InStockOrgId_Id = planOrderBillView.SupplyOrgId_Id;
                return;
            }
            if (mrpGlobalDataContext.HasOrgFunc(ctx, planOrderBillView.DemandOrgId_Id, BOSEnums.Enu_OrgFuncs.Inventory))
            {
                planOrderBillView.InStockOrgId_Id = planOrderBillView.DemandOrgId_Id;
                return;
            }
        }

        /// <summary>
        /// 将具体单位量转换标准用量
        /// </summary>
        /// <param name="mrpRelationLinkData"></param>
        /// <param name="baseQty"></param>
        /// <param name="bomEntryInfo"></param>
        /// <returns></returns>
        public static decimal ActQtyToStdQty(this IxbeNo.Core.MFG.PLN.MrpEntity.MrpRelationLinkData mrpRelationLinkData, decimal baseQty, IxbeNo.Core.MFG.PLN.MrpEntity.MrpBomEntryExtInfo bomEntryInfo)
        {
            // A plain ratio on the entry's own numerator and denominator that ignores lot detail,
            // parent Qty and scrap. A zero denominator counts as 1. Example: 10 × 2 / 4 = 5.
            if (bomEntryInfo == null) return baseQty;
            BomView.TreeEntity bomEntryView = bomEntryInfo.BomEntryRow;
            decimal lStdQty = 0m;
            lStdQty = baseQty * bomEntryView.BaseNumerator / (bomEntryView.BaseDenominator == 0 ? 1 : bomEntryView.BaseDenominator);
            return lStdQty;
        }

        /// <summary>
        /// 获取与该物料匹配的物料拆分集
        /// </summary>
        /// <param name="materialId"></param>
        /// <param name="demandSplitSetMetadata"></param>
        /// <returns></returns>
        public static DynamicObject GetDemandSplitSetByMtrId(Context ctx, long materialId, FormMetadata demandSplitSetMetadata)
        {
            DynamicObject demandSplitSet = null;
            // Reads the first split set for the material that passes the document and forbid
            // status filters, then loads the full object. Returns null when there is none.
            string sql = @" select fid from t_Pln_Demandsplitset where fmaterialid = @FID " +
                            " and fdocumentstatus='C' and fforbidstatus='A' ";
            List<SqlParam> parameters = new List<SqlParam>();
            SqlParam parameter1 = new SqlParam("@FID", KDDbType.Int64, materialId);
            parameters.Add(parameter1);
            long demandSplitSetId = 0;
            using (IDataReader reader = AppServiceContext.DbUtils.ExecuteReader(ctx, sql, parameters))
            {
                while (reader.Read())
                {
                    // Only the first matching row is used.
                    demandSplitSetId = Convert.ToInt64(reader[0]);
                    break;
                }
            }
            if (demandSplitSetId > 0)
            {
                var beSplitDatas = AppServiceContext.ViewService.Load(ctx, new object[] { demandSplitSetId }, demandSplitSetMetadata.BusinessInfo.GetDynamicObjectType());
                if (!ListUtils.IsEmpty(beSplitDatas))
                {
                    demandSplitSet = beSplitDatas.First();
                }
            }
            return demandSplitSet;
        }

        /// <summary>
        /// 获取与该物料匹配的一组物料拆分集
        /// </summary>
        /// <param name="lstMaterialId"></param>
        /// <param name="demandSplitSetMetadata"></param>
        /// <returns></returns>
        public static DynamicObject[] GetDemandSplitSetByMtrId(Context ctx, IEnumerable<long> lstMaterialId, FormMetadata demandSplitSetMetadata)
        {
            // Returns null, not an empty array, for an empty id list or when nothing matches.
            // Distinct ids go in a table-valued parameter, and the generated cardinality clause
            // joins against it.
            DynamicObject[] demandSplitSets = null;
            if (ListUtils.IsEmpty(lstMaterialId))
            {
                return demandSplitSets;
            }

            List<SqlParam> parameters = new List<SqlParam>();
            SqlParam parameter1 = new SqlParam("@FID", KDDbType.udt_inttable, lstMaterialId.Distinct().ToArray());
            parameters.Add(parameter1);
            string sTempWhereID = StringUtils.GetSqlWithCardinality(lstMaterialId.Distinct().Count<long>(), "@FID", 1);

            string sql = string.Format(@" select a.fid from t_Pln_Demandsplitset a " +
                           " inner join {0} b on (a.fmaterialid=b.FID) " +
                            " where a.fdocumentstatus='C' and a.fforbidstatus='A' ", sTempWhereID);

            List<object> demandSplitSetIds = new List<object>();
            using (IDataReader reader = AppServiceContext.DbUtils.ExecuteReader(ctx, sql, parameters))
            {
                while (reader.Read())
                {
                    demandSplitSetIds.Add(Convert.ToInt64(reader[0]));
                }
            }
            if (!ListUtils.IsEmpty(demandSplitSetIds))
            {
                demandSplitSets = AppServiceContext.ViewService.Load(ctx, demandSplitSetIds.ToArray(), demandSplitSetMetadata.BusinessInfo.GetDynamicObjectType());
            }
            return demandSplitSets;
        }

        /// <summary>
        /// 获取与该物料匹配的一组订单替代
        /// </summary>
        /// <param name="lstMaterialId"></param>
        /// <param name="sustitueMetadata"></param>
        /// <returns></returns>
        public static DynamicObject[] GetOrderSustitueByMtrId(Context ctx, IEnumerable<long> lstMaterialId, FormMetadata sustitueMetadata)
        {
            DynamicObject[] lsts = null;
            if (ListUtils.IsEmpty(lstMaterialId))
            {
                return lsts;
            }

            List<SqlParam> parameters = new List<SqlParam>();
            SqlParam parameter1 = new SqlParam("@FID", KDDbType.udt_inttable, lstMaterialId.Distinct().ToArray());
            parameters.Add(parameter1);
            string sTempWhereID = StringUtils.GetSqlWithCardinality(lstMaterialId.Distinct().Count<long>(), "@FID", 1);


            // Finds substitutions with FREPTYPE "1" whose main items use any of the materials,
            // filtered by status as for split sets. Returns null when nothing is found.
            string sql = string.Format(@" select a.FID  from T_ENG_SUBSTITUTE a inner join T_ENG_SUBSTITUTEMAINITEMS b on a.FID =b.FID " +
                                    " and  a.FREPTYPE='1'" +
                                       " inner join {0} c on (b.fmaterialid=c.FID) " +
                                        " where a.fdocumentstatus='C' and a.fforbidstatus='A' ", sTempWhereID);
            // Only these entry fields are loaded, through a sub business info built from the list.
            List<string> subCols = new List<string>();
            subCols.Add("FMainPriority");
            subCols.Add("FMaterialID");
            subCols.Add("FAuxPropID");
            subCols.Add("FBomId");
            subCols.Add("FPriority");
            subCols.Add("FSubMaterialID");
            subCols.Add("FSubAuxPropID");
            subCols.Add("FSubBomId");
            List<object> ids = new List<object>();
            using (IDataReader reader = AppServiceContext.DbUtils.ExecuteReader(ctx, sql, parameters))
            {
                while (reader.Read())
                {
                    ids.Add(Convert.ToInt64(reader[0]));
                }
            }
            if (!ListUtils.IsEmpty(ids))
            {
                // A substitution matched through several main items appears more than once in the
                // reader, so ids are deduplicated before loading.
                lsts = AppServiceContext.ViewService.Load(ctx, ids.Distinct().ToArray(), sustitueMetadata.BusinessInfo.GetSubBusinessInfo(subCols).GetDynamicObjectType());
            }
            return lsts;
        }

        /// <summary>
        /// 获取MTO、外购件的物料ID
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static HashSet<long> GetMTOAndIHTMaterialId(Context ctx)
        {
            HashSet<long> res = new HashSet<long>();
            // Collects, with no organization filter, the ids of materials whose planning record
            // points at a manufacture policy with plan mode "1" or "2". The set removes
            // duplicates.
            string sql = @" select b.fmaterialid from " +
                                    " t_pln_manufacturepolicy a inner join t_bd_materialplan b on a.fid=b.fmfgpolicyid " +
                                    " and a.fplanmode in ('1','2') ";
            using (IDataReader reader = AppServiceContext.DbUtils.ExecuteReader(ctx, sql))
            {
                while (reader.Read())
                {
                    res.Add(Convert.ToInt64(reader[0]));
                }
            }
            return res;
        }

        /// <summary>
        /// 设置物料清单专用字段-MTO订单/项目号
        /// </summary>
        /// <param name="mrpGlobalDataContext"></param>
        /// <param name="planOrderDataView"></param>
        /// <param name="plBomRowView"></param>
        public static void SetMtoNo(MrpGlobalDataContext mrpGlobalDataContext, PlanOrderBillView planOrderDataView, PlanOrderBillView.PLBOMENTRY plBomRowView)
        {
            // Copies the plan order's MtoNo to a BOM row only when the order has one and the row
            // has none. The copy is also limited to child materials whose PlanMode is KdMTO or
            // ATO.
            if (String.IsNullOrWhiteSpace(planOrderDataView.MtoNo))
            {
                return;
            }
            if (!string.IsNullOrWhiteSpace(plBomRowView.MTONo))
            {
                return;
            }
            MrpCalcBillView.MaterialData mtrlDataObj = mrpGlobalDataContext.MaterialDataObject(plBomRowView.MaterialIdChild_Id);
            if (mtrlDataObj != null)
            {
                if (mtrlDataObj.PlanMode == ((int)Enu_PlanMode.KdMTO).ToString("D")
                    || mtrlDataObj.PlanMode == ((int)Enu_PlanMode.ATO).ToString("D"))
                {
                    plBomRowView.MTONo = planOrderDataView.MtoNo;
                    return;
                }
            }
            else
            {
                // Materials missing from the run's cache are checked against the lazily built
                // MtoAndHITMtrs id set instead.
                if (mrpGlobalDataContext.MtoAndHITMtrs.Value.Contains(plBomRowView.MaterialIdChild_Id))
                {
                    plBomRowView.MTONo = planOrderDataView.MtoNo;
                    return;
                }
            }
        }

        /// <summary>
        /// 设置物料清单专用字段-MTO订单/项目号
        /// </summary>
        /// <param name="mrpGlobalDataContext"></param>
        /// <param name="planOrderDataView"></param>
        /// <param name="plBomRowView"></param>
        public static void SetMtoNoInDS(MrpGlobalDataContext mrpGlobalDataContext, PlanOrderBillView planOrderDataView, PlanOrderBillView.PLBOMENTRY plBomRowView)
        {
            // Applies the same rule as SetMtoNo, but reads the child material from the DS material
            // items.
            if (String.IsNullOrWhiteSpace(planOrderDataView.MtoNo))
            {
                return;
            }
            if (!string.IsNullOrWhiteSpace(plBomRowView.MTONo))
            {
                return;
            }
            MrpMaterialDataForDSView mtrlDataObj = mrpGlobalDataContext.DSMaterialItems[plBomRowView.MaterialIdChild_Id];
            if (mtrlDataObj != null)
            {
                if (mtrlDataObj.PlanMode == ((int)Enu_PlanMode.KdMTO).ToString("D")
                    || mtrlDataObj.PlanMode == ((int)Enu_PlanMode.ATO).ToString("D"))
                {
                    plBomRowView.MTONo = planOrderDataView.MtoNo;
                    return;
                }
            }
            else
            {
                if (mrpGlobalDataContext.MtoAndHITMtrs.Value.Contains(plBomRowView.MaterialIdChild_Id))
                {
                    plBomRowView.MTONo = planOrderDataView.MtoNo;
                    return;
                }
            }
        }

        /// <summary>
        /// 获取指定需求单据集合物料内码集合，要求单据内码/分录内码必须不为空
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="lstDemand"></param>
        /// <param name="demandEntryEntity"></param>
        /// <param name="serviceProvider"></param>
        /// <returns></returns>
        public static List<object> GetDemandEntryIdsByDemandInfo(Context ctx, List<OriBillInfo> lstDemand, Entity demandEntryEntity, IExtendServiceProvider serviceProvider)
        {
            List<object> res = new List<object>();
            // Maps source bill rows to demand entry ids in the run's demand temp table. The form,
            // inter and entry ids are bulk-inserted into a session table and joined on. An empty
            // list returns an empty result.
            if (ListUtils.IsEmpty(lstDemand))
            {
                return res;
            }
            MrpGlobalDataContext mrpGlobalDataContext = serviceProvider.GetService<MrpGlobalDataContext>();

            using (var session = new SessionScope())
            {
                string reservequerytabledefine = @"(FFormId varchar(36), FInterId varchar(36),FEntryId varchar(36))";
                // The session table exists only inside this scope and is dropped once the ids have
                // been read.
                String resversequerytable = DBUtils.CreateSessionTemplateTable(ctx, "TM_PLN_RESERVEQUERY", reservequerytabledefine);

                System.Data.DataTable dt = AppServiceContext.Utils.CreateReserveMemTable(resversequerytable);
                System.Data.DataRow dr;
                foreach (var demand in lstDemand)
                {
                    dr = dt.NewRow();
                    dr.BeginEdit();
                    dr["FFormId"] = demand.FormID;
                    dr["FInterId"] = demand.InterID;
                    // An empty entry id is stored as a single space, so the join compares
                    // FRELATIONENTRYID with that value.
                    dr["FEntryId"] = (demand.EntryID.Length > 0) ? demand.EntryID : " ";
                    dr.EndEdit();
                    dt.Rows.Add(dr);
                }
                if (dt.Rows.Count > 0)
                {
                    DBUtils.BulkInserts(ctx, dt);
                }

                // An index is built only when there are more than 100 demands.
                if (lstDemand.Count() > 100)
                {
                    AppServiceContext.DbUtils.BuildTemplateTableIndexSql(ctx, resversequerytable, "FEntryId,FInterId,FFormId", "IDX_TM_RESERVEQUERY_INTERID");
                }
                StringBuilder strSql = new StringBuilder();
                strSql.AppendFormat(" select t0.{0} from {1} t0 \r\n", demandEntryEntity.EntryPkFieldName, mrpGlobalDataContext.T_MRP_DEMANDDATA);
                strSql.AppendFormat(" inner join {0} t2 on t0.FRELATIONFORMID=t2.FFormId and t0.FRELATIONINTERID=t2.FInterId and t0.FRELATIONENTRYID=t2.FEntryId \r\n", resversequerytable);

                using (IDataReader reader = AppServiceContext.DbUtils.ExecuteReader(ctx, strSql.ToString()))
                {
                    while (reader.Read())
                    {
                        // Values are read by the entity's entry primary-key column name.
                        res.Add(reader[demandEntryEntity.EntryPkFieldName]);
                    }
                }
                DBUtils.DropSessionTemplateTable(ctx, resversequerytable);
            }

            if (!ListUtils.IsEmpty(res))
            {
                // Duplicate input rows return the same entry more than once, so the ids are
                // deduplicated.
                res = res.Distinct().ToList();
            }
            return res;
        }
    }
}
