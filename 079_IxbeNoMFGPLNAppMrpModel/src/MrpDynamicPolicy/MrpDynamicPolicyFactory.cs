/*
 * Sets up and adjusts MRP planning data: it picks the run's metadata object (simulation or
 * regular), loads the customization policy named in a system parameter, and recalculates demand
 * and plan-order dates against work calendars and material lead times. The date methods all work
 * on typed views cast from the DynamicObject rows they receive, and they look materials up in the
 * shared MrpGlobalDataContext. Outside simulation runs they keep dates from falling before the
 * material's start date or today. ProcessPlanOrderDateField sets the firm dates before it copies
 * them to co-by-product rows, so that order of steps must be kept.
 */
using System;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.DataEntity.Metadata;
using Kingdee.BOS.JSON;
using Kingdee.BOS.KDThread;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceFacade.KDServiceFx;
using Kingdee.BOS.Util;
using IxbeNo.MFG.App;
using static IxbeNo.MFG.App.AppServiceContext;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using static IxbeNo.MFG.Common.BusinessEntity.PLN.MrpCalcBillView;
using IxbeNo.MFG.Common.BusinessEntity.PLN.MrpModel;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.PLN;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.PLN.App.MrpModel.MrpDynamicPolicy.Mrp;
using IxbeNo.MFG.PLN.App.MrpModel.MrpDynamicPolicy.SimMrp;
using IxbeNo.MFG.PLN.App.MrpModel.Util;
using IxbeNo.Core.MFG.EntityHelper;

namespace IxbeNo.MFG.PLN.App.MrpModel.MrpDynamicPolicy
{
    /// <summary>
    /// MRP动态策略工厂类，用于创建MRP动态元数据及客制化策略
    /// </summary>
    public static class MrpDynamicPolicyFactory
    {
        /// <summary>
        /// 获取MRP动态元数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="mrpDataObject"></param>
        /// <returns></returns>
        public static AbstractMrpDynamicMeta GetMrpDynamicMeta(Context ctx, DynamicObject mrpDataObject)
        {
            // 整个方案的元数据信息
            AbstractMrpDynamicMeta dynamicMeta = null;
            // A missing or null FIsSimCal converts to false, so such a run gets the regular
            // MRPDynamicMeta.
            bool isSimCal = Convert.ToBoolean(mrpDataObject["FIsSimCal"]);

            if (isSimCal)
            {
                dynamicMeta = new SimMrpDynamicMeta();
            }
            else
            {
                dynamicMeta = new MRPDynamicMeta();
            }

            // Both metadata kinds are loaded the same way, from the plan's Id as a string; the
            // caller gets back an object that is already initialized.
            dynamicMeta.InitMrpDynamicMeta(ctx, mrpDataObject["Id"].ToString());
            return dynamicMeta;
        }

        #region 客制化接口
        /// <summary>
        /// 优先选择启用的客户化实现类：系统参数中有值且启用，没有则选默认的MrpCommonPolicy
        /// </summary>
        /// <param name="ctx">当前登录上下文</param>
        /// <returns>实例化好的客制化接口</returns>
        public static IMRPCustomizePolicy GetMrpCustomizePolicy(Context ctx)
        {
            // Starts from the default policy, which is returned whenever the parameter is blank,
            // equals the default, or names a type that cannot be resolved.
            IMRPCustomizePolicy customizePolicy = new MrpCommonPolicy();

            // Builds the "Namespace.Type,AssemblyName" form that Type.GetType can resolve, so the
            // value stored in the parameter must use the same format.
            string policyName = typeof(MrpCommonPolicy).FullName + "," + typeof(MrpCommonPolicy).Assembly.GetName().Name;

            // The default policy name is passed as the fallback value, so an unset parameter reads
            // back as the default and no reflection happens.
            string customerPolicyName = IxbeNo.MFG.App.AppServiceContext.Utils.GetMfgCommonParamByMeta<string>(ctx, "MFG_COMMONPARAMSET", "MRPPOLICYPARAMSET", "IMRPCUSTOMIZEPOLICY", policyName);

            if (! string.IsNullOrWhiteSpace(customerPolicyName) && ! policyName.Equals(customerPolicyName))
            {
                // Type.GetType without throwOnError returns null for an unknown type, and that
                // leaves the default policy in place.
                Type customerPolicyType = Type.GetType(customerPolicyName);
                if (customerPolicyType != null)
                {
                    // Activator.CreateInstance needs a public parameterless constructor on the
                    // configured type.
                    object customerPolicy = Activator.CreateInstance(customerPolicyType);
                    // A direct cast is used, so a configured type that does not implement
                    // IMRPCustomizePolicy throws InvalidCastException here instead of falling
                    // back.
                    customizePolicy = (IMRPCustomizePolicy)customerPolicy;
                }
            }

            return customizePolicy;
        }
        #endregion 客制化接口
        #region 更新需求日期为开始运算日期
        /// <summary>
        /// 需求日期不能小于开始运算日期
        /// 需求日期小于开始运算日期，那么【需求日期】=【需求完成日期】=【开始运算日期】，同时需要修改【是否调整为最早供应日期】为True
        /// </summary>
        /// <param name="demandRow"></param>
        /// <param name="materialData"></param>
        public static void UpdateDelayDemandToStarDate(MrpGlobalDataContext mrpGlobalDataContext, IxbeNo.MFG.Common.BusinessEntity.PLN.MrpCalcBillView.DemandData demandDataRow, IxbeNo.MFG.Common.BusinessEntity.PLN.MrpModel.MrpMaterialDataForDSView materialDataRow)
        {
            // Simulation allows demand dates before the start date unless the simulation option
            // to adjust to the earliest supply date is set; otherwise nothing is moved or flagged.
            if (mrpGlobalDataContext.IsSimMrp && !mrpGlobalDataContext.IsSimulateAdjustWillInDate)
            {
                return;
            }

            // Example: demand date 3rd, material start 5th: demand date and plan finish date both
            // become the 5th, and the row is tagged DelayAction.
            if (demandDataRow.DemandDate < materialDataRow.StartDate)
            {
                demandDataRow.DemandDate = demandDataRow.PlanFinishDate = materialDataRow.StartDate;
                // Tags the row so later netting can tell that its date was pushed forward and is
                // not the original request.
                MrpNetCalcUtil.AddDemandExtendAttribute(demandDataRow,
                        IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel.Enu_MrpDemandExtendControl.DelayAction);
            }

            // 计划模拟里需求日期调整为最早供应日期，模拟运算后的排序日期也同时调整
            if (mrpGlobalDataContext.IsSimulateAdjustWillInDate)
            {
                // This check does not test IsSimMrp, so whenever the flag is set the sort date
                // follows the possibly moved demand date.
                demandDataRow.SortDate = demandDataRow.DemandDate;
            }
        }
        #endregion 更新需求日期为开始运算日期

        #region 日期计算相关
        /// <summary>
        /// 更新需求日期为工作日历上的工作日；非计划模拟时需求日期不早于物料开始运算日期。
        /// 注：需求完成日期与需求日期相同
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="mrpGlobalDataContext"></param>
        /// <param name="demandDataRow"></param>
        /// <param name="materialDataRow"></param>
        public static void UpdateDemandFinishDate(Context ctx, MrpGlobalDataContext mrpGlobalDataContext, DynamicObject demandData, DynamicObject materialData)
        {
            // The untyped rows are cast to their typed views; the casts fail if the caller passes
            // rows of another kind.
            IxbeNo.MFG.Common.BusinessEntity.PLN.MrpModel.MrpMaterialDataForDSView materialDataRow = (IxbeNo.MFG.Common.BusinessEntity.PLN.MrpModel.MrpMaterialDataForDSView)materialData;
            IxbeNo.MFG.Common.BusinessEntity.PLN.MrpCalcBillView.DemandData demandDataRow = (IxbeNo.MFG.Common.BusinessEntity.PLN.MrpCalcBillView.DemandData)demandData;
            // 工作日历优先取需求行上的工作日历，没有则取物料信息上的工作日历
            long workCalId = demandDataRow.WorkCalId_Id == 0 ? materialDataRow.WorkCalId : demandDataRow.WorkCalId_Id;
            // An offset of 0 snaps the demand date onto a working day of the chosen calendar, with
            // the material start date as the lower bound argument; DemandDate.Value throws if the
            // date is null.
            demandDataRow.DemandDate = MFGCalendarHelperUtil.GetWorkDate(ctx,
                demandDataRow.DemandDate.Value, 0, workCalId, materialDataRow.StartDate, true);
            // Only regular MRP clamps to the start date, because simulation keeps earlier dates.
            if (!mrpGlobalDataContext.IsSimMrp && demandDataRow.DemandDate < materialDataRow.StartDate)
            {
                demandDataRow.DemandDate = materialDataRow.StartDate;
            }
            // The finish date is kept equal to the final demand date on every path.
            demandDataRow.PlanFinishDate = demandDataRow.DemandDate;
        }

        /// <summary>
        /// 按物料检查周期调整需求日期：需求日期=需求日期-物料检查提前期；如果调整后早于当前物料运算开始计划日期，则等于物料运算开始计划日期
        /// （注意：需根据物料的检查周期时间单位进行调整提前期）
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="mrpGlobalDataContext"></param>
        /// <param name="demandDataRow"></param>
        /// <param name="materialDataRow"></param>
        public static void UpdateDemandDateByCheckLeadTime(Context ctx, MrpGlobalDataContext mrpGlobalDataContext, DynamicObject demandData, DynamicObject materialData)
        {

            IxbeNo.MFG.Common.BusinessEntity.PLN.MrpCalcBillView.DemandData demandDataRow = (IxbeNo.MFG.Common.BusinessEntity.PLN.MrpCalcBillView.DemandData)demandData;
            // The material is looked up again in the global context by the demand's material id;
            // the materialData argument is not used for this.
            IxbeNo.MFG.Common.BusinessEntity.PLN.MrpCalcBillView.MaterialData materialDataRow = (IxbeNo.MFG.Common.BusinessEntity.PLN.MrpCalcBillView.MaterialData)mrpGlobalDataContext.MaterialDataObject(demandDataRow.MaterialId_Id);
            long checkLeadTime = 0;
            long workCalID = demandDataRow.WorkCalId_Id == 0 ? materialDataRow.WorkCalId : demandDataRow.WorkCalId_Id;
            // 根据物料的检查周期时间单位调整提前期
            checkLeadTime = decimal.ToInt64(Math.Ceiling(materialDataRow.CheckLeadTime / materialDataRow.CheckLeadTimeType.ToEnumValue(1)));
            // A zero or negative result leaves the demand row untouched, and that includes its
            // finish date.
            if (checkLeadTime > 0)
            {
                // With no calendar on the demand row or the material, falls back to the calendar
                // of the demand organization.
                if (workCalID <= 0)
                {
                    workCalID = MrpDSDataUtil.FindWorkCalId(mrpGlobalDataContext, demandDataRow.DemandOrgId_Id, (int)IxbeNo.Core.MFG.EnumConst.Enums.Enu_CalendarOwnerLayerType.KdOrgan);
                }
                // Moves the demand date back by checkLeadTime working days, so inspection can
                // finish before the original demand date.
                demandDataRow.DemandDate = MFGCalendarHelperUtil.GetWorkDate(ctx,
                    demandDataRow.DemandDate.Value, -checkLeadTime, workCalID, materialDataRow.StartDate, false);
                if (!mrpGlobalDataContext.IsSimMrp && demandDataRow.DemandDate < materialDataRow.StartDate)
                {
                    demandDataRow.DemandDate = materialDataRow.StartDate;
                }
                demandDataRow.PlanFinishDate = demandDataRow.DemandDate;
            }
        }
        #endregion

        /// <summary>
        /// 根据供应组织工作日历、物料提前期计算计划订单的日期,拆行时日期的处理
        /// </summary>
        /// <param name="planOrderData"></param>
        public static void ProcessPlanOrderDateField(this IExtendServiceProvider provider, DynamicObject demandRow, DynamicObject planOrderData)
        {
            Context ctx = provider.GetService<Context>();
            MrpGlobalDataContext mrpGlobalDataContext = provider.GetService<MrpGlobalDataContext>();
            MrpMetadataContext mrpMetadataContext = provider.GetService<MrpMetadataContext>();
            IxbeNo.MFG.Common.BusinessEntity.PLN.PlanOrderBillView planOrderDataRow = (IxbeNo.MFG.Common.BusinessEntity.PLN.PlanOrderBillView)planOrderData;
            IxbeNo.MFG.Common.BusinessEntity.PLN.MrpCalcBillView.MaterialData materialDataRow = (IxbeNo.MFG.Common.BusinessEntity.PLN.MrpCalcBillView.MaterialData)mrpGlobalDataContext.MaterialDataObject(planOrderDataRow.SupplyMaterialId_Id);
            IxbeNo.MFG.Common.BusinessEntity.PLN.MrpCalcBillView.DemandData demandDataRow = (IxbeNo.MFG.Common.BusinessEntity.PLN.MrpCalcBillView.DemandData)demandRow;
            // The material is found by the supply material id. If it is absent, the error message
            // shows the number of the demand-side material and the supply org id.
            if (materialDataRow == null)
            {
                var demandMaterialData = (IxbeNo.MFG.Common.BusinessEntity.PLN.MrpCalcBillView.MaterialData)mrpGlobalDataContext.MaterialDataObject(planOrderDataRow.MaterialId_Id);
                MrpServiceContainerUtil.ThrowAbortedException((IExtendServiceProvider)provider, IxbeNo.Core.MFG.MFGErrorIdConst.PLNErrorId.MrpUnknownError, new object[]
                {
                    string.Format(Kingdee.BOS.Resource.ResManager.LoadKDString("物料【{0}】在物料范围内不存在，导致计划订单日期计算出错，供应组织内码为：【{1}】，原因分析：1.对应的供应组织未设置工作日历 2.物料未分配到供应组织下", "015095000038342", Kingdee.BOS.Resource.SubSystemType.MFG),
                    demandMaterialData.MaterialNumber, planOrderDataRow.SupplyOrgId_Id)
                });
            }
            string releaseType = planOrderDataRow.ReleaseType;
            // Rows with release type "3" are not checked for a BOM. For other rows a missing BOM
            // raises a BomInvalid exception row, unless the schema option turns off exception
            // handling.
            if (!releaseType.Equals("3") && planOrderDataRow.BomId_Id == 0L && !mrpGlobalDataContext.SchemaDataView.OtherOptionList.First().NoDealException)
            {
                MrpAdjustUtil.CreateMrpExceptionRow(provider, planOrderDataRow, IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpException.Enu_MrpExceptionCode.BomInvalid, IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpException.MrpExceptionGroup.BomInvalid);
            }
            long workCalId = 0L;
            long supplyWorkCalId = 0L;
            // The supply calendar comes from the production department when one is set, and
            // otherwise from the supply organization.
            if (planOrderDataRow.PrdDeptId_Id > 0L)
            {
                supplyWorkCalId = MrpDSDataUtil.FindWorkCalId(mrpGlobalDataContext, planOrderDataRow.PrdDeptId_Id, (int)IxbeNo.Core.MFG.EnumConst.Enums.Enu_CalendarOwnerLayerType.KdDepart);
            }
            if (supplyWorkCalId == 0L)
            {
                supplyWorkCalId = MrpDSDataUtil.FindWorkCalId(mrpGlobalDataContext, planOrderDataRow.SupplyOrgId_Id, (int)IxbeNo.Core.MFG.EnumConst.Enums.Enu_CalendarOwnerLayerType.KdOrgan);
            }
            workCalId = supplyWorkCalId;
            // workCalId follows the supply calendar unless the supply and demand organizations
            // differ; in that case the demand organization's calendar is used. It only feeds
            // workDate.
            if (planOrderDataRow.SupplyOrgId_Id != planOrderDataRow.DemandOrgId_Id)
            {
                workCalId = MrpDSDataUtil.FindWorkCalId(mrpGlobalDataContext, planOrderDataRow.DemandOrgId_Id, (int)IxbeNo.Core.MFG.EnumConst.Enums.Enu_CalendarOwnerLayerType.KdOrgan);
            }
            DateTime sysDate = mrpGlobalDataContext.SysDateTime;
            // Cuts the time part off by formatting to a short date string and parsing it again, so
            // timeNow is midnight of the system date.
            DateTime timeNow = Convert.ToDateTime(sysDate.ToShortDateString());
            // workDate and supplyWorkDate are today snapped onto the demand-side calendar and the
            // supply calendar. They replace dates that fall before today.
            DateTime? workDate = MFGCalendarHelperUtil.GetWorkDate(ctx, timeNow, 0L, workCalId, timeNow, false);
            DateTime? supplyWorkDate = MFGCalendarHelperUtil.GetWorkDate(ctx, timeNow, 0L, supplyWorkCalId, timeNow, false);
            if (supplyWorkCalId > 0L)
            {
                // When the supply calendar is known, the finish date is first snapped onto one of
                // its working days, and all lead times are counted from there.
                planOrderDataRow.PlanFinishDate = MFGCalendarHelperUtil.GetWorkDate(ctx, planOrderDataRow.PlanFinishDate.Value, 0L, supplyWorkCalId, supplyWorkDate, bGetPreDay: false);
            }
            decimal checkTimes = default(decimal);
            checkTimes = materialDataRow.CheckLeadTime / (decimal)materialDataRow.CheckLeadTimeType.ToEnumValue(1);
            // A variable lot size of 0 is treated as 1 to avoid dividing by zero.
            decimal variableLotSize = (materialDataRow.VarLeadTimeLotSize == 0m) ? 1m : materialDataRow.VarLeadTimeLotSize;
            // Total lead days are fixed time plus quantity × variable time per lot plus check
            // time, each divided by its unit factor, then rounded up. Example with factors of 1:
            // fixed 2, variable 1 per 10, quantity 25, check 0 gives 2 + 2.5 = 4.5, which becomes
            // 5.
            long leadTimes = decimal.ToInt64(Math.Ceiling(materialDataRow.FixLeadTime / (decimal)materialDataRow.FixLeadTimeType.ToEnumValue(1) + planOrderDataRow.BaseSugQty * (materialDataRow.VarLeadTime / (decimal)materialDataRow.VarLeadTimeType.ToEnumValue(1)) / variableLotSize + checkTimes));
            // For safety-stock demand (not an ROP plan, and with lead dates not required for
            // safety stock), the order starts on the snapped date and finishes leadTimes working
            // days later, instead of being scheduled backward.
            if (demandDataRow.RelationFormId_Id.Equals("BD_SAFESTOCKBILL") && leadTimes > 0L && !mrpGlobalDataContext.IsRopPlan && !mrpMetadataContext.SafeStockNeedLeadDate)
            {
                planOrderDataRow.PlanStartDate = planOrderDataRow.PlanFinishDate;
                planOrderDataRow.PlanFinishDate = MFGCalendarHelperUtil.GetWorkDate(ctx, planOrderDataRow.PlanFinishDate.Value, leadTimes, supplyWorkCalId, materialDataRow.StartDate, false);
            }
            else
            {
                planOrderDataRow.PlanStartDate = MFGCalendarHelperUtil.GetWorkDate(ctx, planOrderDataRow.PlanFinishDate.Value, -leadTimes, supplyWorkCalId, materialDataRow.StartDate, bGetPreDay: false);
            }
            if (!mrpGlobalDataContext.IsSimMrp)
            {
                // Outside simulation, a demand date before today is replaced by today's working
                // day on the demand-side calendar.
                planOrderDataRow.DemandDate = ((!(planOrderDataRow.DemandDate < timeNow)) ? planOrderDataRow.DemandDate : workDate);
            }
            // The start date is saved before clamping; the exception check below compares it with
            // the clamped value.
            DateTime? planStartDate = planOrderDataRow.PlanStartDate;
            if (!mrpGlobalDataContext.IsSimMrp && planOrderDataRow.PlanStartDate < materialDataRow.StartDate)
            {
                planOrderDataRow.PlanStartDate = materialDataRow.StartDate;
            }
            // leadTimes already includes the check time, so the start is scheduled from the full
            // finish date. The finish is then moved back by the check days, leaving time for
            // inspection before the demand.
            if (checkTimes > 0m)
            {
                long checkLeadTimes = decimal.ToInt64(Math.Ceiling(checkTimes));
                planOrderDataRow.PlanFinishDate = MFGCalendarHelperUtil.GetWorkDate(ctx, planOrderDataRow.PlanFinishDate.Value, -checkLeadTimes, supplyWorkCalId, materialDataRow.StartDate, false);
            }
            // Outside simulation, start and finish dates before today are both moved to today's
            // working day on the supply calendar.
            if (!mrpGlobalDataContext.IsSimMrp && planOrderDataRow.PlanStartDate < timeNow)
            {
                planOrderDataRow.PlanStartDate = supplyWorkDate;
            }
            if (!mrpGlobalDataContext.IsSimMrp)
            {
                planOrderDataRow.PlanFinishDate = ((!(planOrderDataRow.PlanFinishDate < timeNow)) ? planOrderDataRow.PlanFinishDate : supplyWorkDate);
            }
            // The firm dates take the final plan dates; the co-by-product copy below reads
            // FirmStartDate, so these assignments must come before it.
            planOrderDataRow.FirmFinishDate = planOrderDataRow.PlanFinishDate;
            planOrderDataRow.FirmStartDate = planOrderDataRow.PlanStartDate;
            DateTime? oldStartDate = planStartDate;
            DateTime? newStartDate = planOrderDataRow.PlanStartDate;
            // Raises PlanStartTimeBeforeToday only when clamping moved the start later. The
            // original start is passed as OldPlanStartDate, and a null on either side makes the
            // comparison false.
            if (oldStartDate < newStartDate && !mrpGlobalDataContext.SchemaDataView.OtherOptionList.First().NoDealException)
            {
                OperateOption vars = OperateOption.Create();
                vars.SetVariableValue("OldPlanStartDate", planStartDate);
                MrpAdjustUtil.CreateMrpExceptionRow(provider, planOrderDataRow, IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpException.Enu_MrpExceptionCode.PlanStartTimeBeforeToday, IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpException.MrpExceptionGroup.PlanStartTimeBeforeToday, vars);
            }
            // With no co-by-product list, the dates on the order itself are complete.
            if (planOrderDataRow.PLCOBYENTRYList == null)
            {
                return;
            }
            // Each co-by-product row receives the order's final FirmStartDate.
            foreach (PlanOrderBillView.PLCOBYENTRY pre in planOrderDataRow.PLCOBYENTRYList)
            {
                ProcessPlanOrderCopyDateField(((DynamicObjectView)planOrderDataRow).DataEntity, ((DynamicObjectView)pre).DataEntity);
            }
        }

        /// <summary>
        /// 根据工作中心、物料数据，根据完成日期计算计划开始日期
        /// </summary>
        /// <param name="finishDate">完成日期</param>
        /// <param name="provider">计算所需参数</param>
        /// <returns></returns>
        public static DateTime CalStartDateTime(long materialId, long demandOrgId, long departId, decimal baseDemandQty, DateTime finishDate, IExtendServiceProvider provider)
        {
            MrpGlobalDataContext mrpGlobalDataContext = provider.GetService<MrpGlobalDataContext>();
            Context ctx = provider.GetService<Context>();

            IxbeNo.MFG.Common.BusinessEntity.PLN.MrpCalcBillView.MaterialData materialDataRow = (IxbeNo.MFG.Common.BusinessEntity.PLN.MrpCalcBillView.MaterialData)mrpGlobalDataContext.MaterialDataObject(materialId);
            if (materialDataRow == null)
            {
                // An unknown material has no lead-time data, so the finish date is returned
                // unchanged as the start.
                return finishDate;
            }

            decimal checkTimes = 0;

            checkTimes = materialDataRow.CheckLeadTime / materialDataRow.CheckLeadTimeType.ToEnumValue(1);

            // 可变批量 
            decimal variableLotSize = (materialDataRow.VarLeadTimeLotSize == 0) ? 1 : materialDataRow.VarLeadTimeLotSize;
            // Uses the same lead-day formula as plan orders, with baseDemandQty taking the place
            // of the suggested quantity; the check time is included and rounded up with the rest.
            long leadTimes = decimal.ToInt64(Math.Ceiling(materialDataRow.FixLeadTime / materialDataRow.FixLeadTimeType.ToEnumValue(1) + baseDemandQty *
                        (materialDataRow.VarLeadTime / materialDataRow.VarLeadTimeType.ToEnumValue(1)) / variableLotSize + checkTimes));

            DateTime startTime = finishDate;
            // This overload takes an owner id and layer type instead of a calendar id, and it
            // resolves the calendar from the department when one is given and from the demand
            // organization otherwise.
            if (departId > 0)
            {
                startTime = MFGCalendarHelperUtil.GetWorkDate(ctx, finishDate, -leadTimes, departId, (int)IxbeNo.Core.MFG.EnumConst.Enums.Enu_CalendarOwnerLayerType.KdDepart, true);
            }
            else
            {
                startTime = MFGCalendarHelperUtil.GetWorkDate(ctx, finishDate, -leadTimes, demandOrgId, (int)IxbeNo.Core.MFG.EnumConst.Enums.Enu_CalendarOwnerLayerType.KdOrgan, true);
            }
            return startTime;
        }

        /// <summary>
        /// 复制生产订单时日期的处理
        /// </summary>
        /// <param name="planOrderData"></param>
        /// <param name="cobyRow"></param>
        public static void ProcessPlanOrderCopyDateField(DynamicObject planOrderData, DynamicObject cobyRow)
        {
            // Only the firm start date is copied; the other dates on the co-by-product row are
            // left as they are.
            cobyRow["FirmStartDate"] = planOrderData["FirmStartDate"];
        }
    }
}
