/*
 * Carries out the plan-order release step of an MRP run, and every query is limited to the run's
 * compute number (MrpGlobalDataContext.BillNo). OnExecuteLogicUnit reads the first release option
 * row and may first audit requirement orders through AuditRO. It then either saves the run's plan
 * orders in batches through SavePlanOrders or releases them automatically. The release path
 * selects keys by SQL, loads full plan-order objects, marks and saves them, and passes them to
 * IReleaseService; it then reloads three status fields to count outcomes, reopens orders left at
 * release status "2" and writes business log lines. Each helper reads keys with a data reader
 * first and loads objects by those keys afterwards.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.DynamicForm;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EntityHelper;
using static IxbeNo.Core.MFG.EnumConst.Enums;
using static IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.MFG.Contracts.PLN;
using IxbeNo.MFG.App;

namespace IxbeNo.MFG.PLN.App.MrpModel.LogicUnitImpl.Mrp
{
    /// <summary>
    /// 投放计划订单
    /// </summary>
    [StartLog("L0013")]
    [EndLog("L0014")]
    [MrpProgressItemAttribute("P0008", "30")]
    public class ReleaseOrderLogicUnit : AbstractMrpLogicUnit
    {

        /// <summary>
        /// 逻辑单元的描述。子类应该重写此属性。
        /// </summary>
        /// <returns>   The description. </returns>
        public override string Description
        {
            get
            {
                // The text is fetched by resource key through ResManager, so the description
                // follows the current user's language rather than being a fixed literal.
                return ResManager.LoadKDString("本单元主要完成对MRP结果单据的投放操作!", "015095000003018", SubSystemType.PLN, new object[0]);
            }
        }

        /// <summary>
        /// 执行投放计划订单逻辑的方法
        /// </summary>
        protected override void OnExecuteLogicUnit()
        {
            // BLL业务配置的参数与计划参数是关联的，所以获取一个即可
            var release = this.MrpGlobalDataContext.SchemaDataView.ReleaseOptionList.FirstOrDefault();

            // 非BLL业务，选择假设不投放
            if (ObjectUtils.IsNullOrEmpty(release))
            {
                // With no release option row the unit does nothing at all: no audit, no save, no
                // release and no log lines.
                return;
            }

            // AuditRO runs before the release decision, so requirement orders are audited whether
            // or not plan orders are later released.
            if (release.AutoAuditRO)
            {
                AuditRO();
            }

            if (!release.AutoRelease)
            {
                // When automatic release is off, plan orders are only persisted and the method
                // returns here, so none of the release counts or business log lines below are
                // written.
                SavePlanOrders();
                return;
            }

            // 获取有效期
            int validDays = (int)release.ValidDays;

            // 制造当前日期+有效期
            DateTime dtNow = this.MrpGlobalDataContext.SysDateTime;
            // Date drops the time of day before the valid days are added, so the cutoff is
            // midnight; with ValidDays 7, a run at any hour of day D selects orders whose firm
            // start date is on or before midnight of D+7.
            DateTime effectTime = dtNow.Date.AddDays(validDays);

            // 这些参数用于统计单据类型数量
            int prCount = 0;
            // The counters start at zero and stay zero when no order qualifies, so the log lines
            // at the end still run and report zero.
            int proCount = 0;
            int subCount = 0;
            int trCount = 0;
            int otherCount = 0;

            // 先取出满足条件 的内码，一批批处理，根据内码取计划订单对象
            List<object> pkIds = new List<object>();
            // The first entity of the MRP-side plan-order metadata supplies the table and key
            // column used in the SQL; the full objects are loaded later through the other
            // metadata.
            var planOrderEntity = this.MrpGlobalDataContext.MrpDynamicMetaContainer.PlanOrderMetadata_Mrp.BusinessInfo.Entrys[0];

            // Keeps orders of this run whose data source is the MRP computation, whose release
            // type is not O, whose release status is 0, 1 or 2 and whose firm start date is within
            // the cutoff; ToString("D") writes the enum values into the text in their numeric
            // form.
            string sqlfilter = string.Format(" select {0} from {1} where FCOMPUTERNO=@ComputeNo and fdatasource='{2}' and FReleaseType  <> '{3}' and FReleaseStatus in ('0','1','2') and FFirmStartDate <= @EndDate",
                planOrderEntity.EntryPkFieldName,
                planOrderEntity.TableName,
                Enu_PlanOrderDataSource.MrpCompute.ToString("D"),
                Enu_ReleaseType.O.ToString("D"));

            List<SqlParam> parameters = new List<SqlParam>();
            parameters.Add(new SqlParam("@EndDate", KDDbType.Date, effectTime));
            parameters.Add(new SqlParam("@ComputeNo", KDDbType.AnsiString, this.MrpGlobalDataContext.BillNo));

            // All keys are collected and the reader is disposed before any object is loaded, so no
            // reader stays open during the saves and the release below.
            using (IDataReader reader = AppServiceContext.DbUtils.ExecuteReader(this.Context, sqlfilter, parameters))
            {
                while (reader.Read())
                {
                    pkIds.Add(reader[0]);
                }
            }

            // 计划订单的标准对象
            if (!ListUtils.IsEmpty(pkIds))
            {
                // Loading uses PlanOrderMetadata, the full plan-order type, while the SQL above
                // used the MRP-side metadata only for table and column names.
                var planOrders = AppServiceContext.ViewService.Load(this.Context,
                    pkIds.ToArray(),
                    this.MrpGlobalDataContext.MrpDynamicMetaContainer.PlanOrderMetadata.BusinessInfo.GetDynamicObjectType()).ToList();

                // The release settings are copied from the schema's release row, and the three
                // maximum entry counts are cast to int from that row's values.
                ReleaseOption releaseOption = new ReleaseOption();
                releaseOption.AutoRelease = true;
                releaseOption.MaxPurEntryCount = (int)release.PrMaxEntryNo;
                releaseOption.MaxProEntryCount = (int)release.ProMaxEntryNo;
                releaseOption.MaxSubEntryCount = (int)release.SubMaxEntryNo;
                releaseOption.MOBillType = release.MOBillTypeId_Id;
                releaseOption.PurchaseBillType = release.POBillTypeId_Id;
                releaseOption.PurchaseStatus = release.POReleaseStatus;
                releaseOption.SubRequestBillType = release.SubBillTypeId_Id;
                releaseOption.EntrustBillType = release.TrunstBillTypeId_Id;
                releaseOption.DefPurchaseDeptId = release.DefPurchaseDeptId_Id;
                releaseOption.DefPurchaseMan = release.DefPurchaseMan_Id;
                releaseOption.IsPurchaseManByPlan = release.IsPurchaseManByPlan;
                // 新增默认替代料投放到采购、委外单据
                DynamicObject planOrderParam = AppServiceContext.ParagaldeRo.TryGetUserParam(this.Context,
                    "PLN_PLANORDER", "PLN_PlanOrderParam");
                // Carrying substitutes is on only when the user parameter object exists and its
                // IsCarryReplace item is true; a missing parameter leaves it false.
                releaseOption.IsCarryReplace = !ObjectUtils.IsNullOrEmpty(planOrderParam) && planOrderParam.GetDynamicObjectItemValue<bool>("IsCarryReplace", false);

                // 先把单据状态改成已审核
                releaseOption.ActionOption = OperateOption.Create();
                // Every loaded order is set to document status C and release status 2 and saved
                // before release, so the release service receives them in that state and any order
                // it does not move on can be found again by status 2 afterwards.
                foreach (var planOrder in planOrders)
                {
                    planOrder["DocumentStatus"] = "C";
                    planOrder["ReleaseStatus"] = "2";
                }

                AppServiceContext.SaveService.Save(this.Context, planOrders.ToArray());

                // 开始投放
                AppServiceContext.GetMFGService<IReleaseService>().Release(this.Context, planOrders, releaseOption);

                // 需要重新取数
                List<string> retFields = new List<string>();

                // Only these three fields are reloaded, through a sub business info, which keeps
                // the second load light and picks up what the release service wrote.
                retFields.Add("FReleaseType");
                retFields.Add("FDocumentStatus");
                retFields.Add("FReleaseStatus");

                var releaseInfo = this.MrpGlobalDataContext.MrpDynamicMetaContainer.PlanOrderMetadata.BusinessInfo.GetSubBusinessInfo(retFields);

                // The reload reuses the same keys, so every order selected at the start is
                // counted, whatever its outcome.
                planOrders = AppServiceContext.ViewService.Load(this.Context,
                      pkIds.ToArray(),
                      releaseInfo.GetDynamicObjectType()).ToList();
                // 再取单据类型，统计
                var orders = planOrders.GroupBy(p => Convert.ToString(p["ReleaseType"]) + "#" + Convert.ToString(p["ReleaseStatus"])).ToDictionary(d => d.Key);

                // 采购申请
                string prKey = "3#5";
                IGrouping<string, DynamicObject> groupPrOrders = null;
                // Groups are keyed as release type and release status joined by '#', so "3#5"
                // means release type 3 with release status 5; TryGetValue leaves the counter at
                // zero when no order has that pair, and the same holds for the three lookups
                // below.
                if (orders.TryGetValue(prKey, out groupPrOrders))
                {
                    prCount = groupPrOrders.Count();
                }

                // 委外订单
                string subKey = "2#5";
                IGrouping<string, DynamicObject> groupSubOrders = null;
                if (orders.TryGetValue(subKey, out groupSubOrders))
                {
                    subCount = groupSubOrders.Count();
                }

                // 委托加工订单
                string trKey = "4#5";
                IGrouping<string, DynamicObject> groupTrOrders = null;
                if (orders.TryGetValue(trKey, out groupTrOrders))
                {
                    trCount = groupTrOrders.Count();
                }

                // 生产订单
                string proKey = "1#5";
                IGrouping<string, DynamicObject> groupProOrders = null;
                if (orders.TryGetValue(proKey, out groupProOrders))
                {
                    proCount = groupProOrders.Count();
                }

                int total = planOrders.Count();
                // Orders outside the four counted pairs fall into otherCount; for example, 20
                // reloaded orders with 5, 8, 3 and 2 in the four groups leave 2.
                otherCount = total - prCount - proCount - subCount - trCount;

                // 不投放已计划订单的订单, 打开
                List<DynamicObject> others = new List<DynamicObject>();
                foreach (var planOrder in planOrders)
                {
                    string ReleaseStatus = planOrder.GetDynamicValue<string>("ReleaseStatus", null);
                    // Orders still at release status 2 after the release were not moved on, so
                    // they are set back to document status A and release status 0 and collected
                    // for one save.
                    if (ReleaseStatus.Equals("2"))
                    {
                        planOrder["DocumentStatus"] = "A";
                        planOrder["ReleaseStatus"] = "0";
                        others.Add(planOrder);
                    }
                }

                // The second save runs only when at least one order was reset.
                if (!ListUtils.IsEmpty(others))
                {
                    AppServiceContext.SaveService.Save(this.Context,
                                      others.ToArray());
                }
            }

            // 算业务日志
            ExtendServiceProvider.GetService<IMrpLogService>().WriteLog(
                string.Format(
                ResManager.LoadKDString("本次计算自动投放采购申请单共{0}张。", "015095000003019", SubSystemType.PLN),
                    prCount), Enu_MrpLogClass.YWRZ, Enu_MrpLogDetailClass.YWRZZDTFCGSQD, prCount > 0 ? true : false);

            // These three count lines are written on every automatic-release run, even when no
            // order qualified; the last argument is true only when that count is above zero.
            ExtendServiceProvider.GetService<IMrpLogService>().WriteLog(
                string.Format(
                ResManager.LoadKDString("本次计算自动投放委外订单共{0}张。", "015095000003534", SubSystemType.PLN),
                    subCount), Enu_MrpLogClass.YWRZ, Enu_MrpLogDetailClass.YWRZZDTFWWDD, subCount > 0 ? true : false);

            ExtendServiceProvider.GetService<IMrpLogService>().WriteLog(
                string.Format(
                ResManager.LoadKDString("本次计算自动投放生产订单共{0}张。", "015095000003021", SubSystemType.PLN),
                    proCount), Enu_MrpLogClass.YWRZ, Enu_MrpLogDetailClass.YWRZZDTFSCDD, proCount > 0 ? true : false);

            // The line for orders that were not released is written only when otherCount is
            // positive, and its last argument is always true.
            if (otherCount > 0)
            {
                ExtendServiceProvider.GetService<IMrpLogService>().WriteLog(
                string.Format(
                ResManager.LoadKDString("本次计算没能自动投放成功的计划订单共{0}张。", "015095000013663", SubSystemType.PLN),
                    otherCount), Enu_MrpLogClass.YWRZ, Enu_MrpLogDetailClass.YWRZZDTFSBJHDD, true);
            }
        }

        /// <summary>
        /// 保存本次MRP运算计算生成的计划订单
        /// </summary>
        private void SavePlanOrders()
        {
            // 如果运算参数中设置的本次运算的最大保存计划订单数量为0，则直接返回，不保存计划订单
            if (this.MrpMetadataContext.DoSavePlanOrderCount <= 0)
            {
                // A limit of zero or less means no plan order is saved and no log line is written.
                return;
            }
            List<object> pkIds = new List<object>();
            var planOrderEntity = this.MrpGlobalDataContext.MrpDynamicMetaContainer.PlanOrderMetadata_Mrp.BusinessInfo.Entrys[0];

            // TOP takes DoSavePlanOrderCount, so at most that many orders of this run are saved;
            // unlike the release path, there is no release-type or firm-date filter here.
            string sqlfilter = string.Format(" SELECT TOP {3} {0} FROM {1} WHERE FCOMPUTERNO=@ComputeNo AND FDATASOURCE='{2}' AND FRELEASESTATUS IN ('0','1','2') ",
                    planOrderEntity.EntryPkFieldName,
                    planOrderEntity.TableName,
                    Enu_PlanOrderDataSource.MrpCompute.ToString("D"),
                    this.MrpMetadataContext.DoSavePlanOrderCount);

            List<SqlParam> parameters = new List<SqlParam>();
            parameters.Add(new SqlParam("@ComputeNo", KDDbType.AnsiString, this.MrpGlobalDataContext.BillNo));

            using (IDataReader reader = AppServiceContext.DbUtils.ExecuteReader(this.Context, sqlfilter, parameters))
            {
                while (reader.Read())
                {
                    pkIds.Add(reader[0]);
                }
            }

            // 计划订单的标准对象
            if (!ListUtils.IsEmpty(pkIds))
            {
                var planOrders = AppServiceContext.ViewService.Load(this.Context, pkIds.ToArray(),
                    this.MrpGlobalDataContext.MrpDynamicMetaContainer.PlanOrderMetadata.BusinessInfo.GetDynamicObjectType()).ToArray();

                if (!ListUtils.IsEmpty(planOrders))
                {
                    // 保存参数设置
                    OperateOption option = OperateOption.Create();
                    // Warnings and scope checks are ignored, both validation flags are off, and
                    // the three variables are read by handlers in the save operation, so the batch
                    // saves below run without the usual checks.
                    OperateOptionUtils.SetIgnoreWarning(option, true);
                    OperateOptionUtils.SetIgnoreScopeValidateFlag(option, true);
                    OperateOptionUtils.SetBOSValidateFlag(option, false);
                    OperateOptionUtils.SetValidateFlag(option, false);
                    option.SetVariableValue("IgnoreSetPlanOrder", true);    // 跳过统一计划员给计划订单填充默认字段信息的操作
                    option.SetVariableValue("IgnoreReserveLinkChangeService", true);  // 忽略需求跟物料清单下推过程中的需求毛需求跟订单的需求预留互相转换处理
                    option.SetVariableValue("DoSaveAfterMrpGenerate", true);

                    List<DynamicObject> subDynamicObjList = new List<DynamicObject>();

                    // subDynamicCatchCount counts orders added to batches, while
                    // subDynamicOrdersCnt counts only orders in batches that saved successfully;
                    // only the second is logged.
                    int subDynamicCatchCount = 0;

                    int subDynamicOrdersCnt = 0;

                    IOperationResult subDynamicTryResult;

                    foreach (var planOrder in planOrders)
                    {
                        subDynamicObjList.Add(planOrder);
                        ++subDynamicCatchCount;
                        // A batch is saved each time the added count reaches a multiple of
                        // MrpCommitCount; with 250 orders and MrpCommitCount 100, batches of 100
                        // are saved at the 100th and 200th order, and the remaining 50 are saved
                        // after the loop.
                        if (subDynamicCatchCount % this.MrpMetadataContext.MrpCommitCount == 0) //只要达到每批次数值单次保存数据
                        {
                            subDynamicTryResult = AppServiceContext.SaveService.Save(this.Context, MrpGlobalDataContext.MrpDynamicMetaContainer.PlanOrderMetadata.BusinessInfo,
                                                subDynamicObjList.ToArray(), option);
                            if (subDynamicTryResult.IsSuccess)
                            {
                                // 成功一次保存记录一次
                                subDynamicOrdersCnt = subDynamicOrdersCnt + subDynamicObjList.Count;
                                subDynamicObjList.Clear();
                            }
                            else
                            {
                                subDynamicObjList.Clear();
                                // The list is cleared before stopping, so after a failed batch the
                                // tail save after the loop is skipped as well; in the example
                                // above, a failure of the second batch leaves the logged count at
                                // 100.
                                break;//如果保存未成功则停止后续的保存
                            }
                        }
                    }
                    // Saves the last, partial batch that remains when the order count is not a
                    // multiple of MrpCommitCount.
                    if (!ListUtils.IsEmpty(subDynamicObjList))
                    {
                        subDynamicTryResult = AppServiceContext.SaveService.Save(this.Context, MrpGlobalDataContext.MrpDynamicMetaContainer.PlanOrderMetadata.BusinessInfo, subDynamicObjList.ToArray(), option);
                        if (subDynamicTryResult.IsSuccess)
                        {
                            subDynamicOrdersCnt = subDynamicOrdersCnt + subDynamicObjList.Count;
                        }
                    }

                    // The log line is written only when at least one batch saved.
                    if (subDynamicOrdersCnt > 0)
                    {
                        //写日志:自动保存计划订单的数量
                        ExtendServiceProvider.GetService<IMrpLogService>().WriteLog(
                        string.Format(ResManager.LoadKDString("本次计算自动保存计划订单共{0}张。", "015099000029480", SubSystemType.PLN, new object[0]),
                         subDynamicOrdersCnt), Enu_MrpLogClass.ZDRZ, Enu_MrpLogDetailClass.SJQRKCCDJXZDRZ, false);
                    }
                }
            }
        }

        /// <summary>
        /// 审核重新型计划需求单
        /// </summary>
        private void AuditRO()
        {
            List<object> pkIds = new List<object>();
            // The table and key column come from the first entity of the MRP-side
            // requirement-order metadata, even though the variable is named planOrderEntity.
            var planOrderEntity = this.MrpGlobalDataContext.MrpDynamicMetaContainer.RequirementOrderMetadata_Mrp.BusinessInfo.Entrys[0];

            // Only requirement orders of this run with FCREATETYPE 'B' and FISCLOSED 'A' are
            // selected.
            string sqlfilter = string.Format(" SELECT {0} FROM {1} WHERE FCREATETYPE='B' AND FISCLOSED='A' AND FCOMPUTERNO=@ComputeNo ",
                    planOrderEntity.EntryPkFieldName,
                    planOrderEntity.TableName);

            List<SqlParam> parameters = new List<SqlParam>();
            parameters.Add(new SqlParam("@ComputeNo", KDDbType.AnsiString, this.MrpGlobalDataContext.BillNo));

            using (IDataReader reader = AppServiceContext.DbUtils.ExecuteReader(this.Context, sqlfilter, parameters))
            {
                while (reader.Read())
                {
                    pkIds.Add(reader[0]);
                }
            }

            // Returns without loading anything when no requirement order matches, and again below
            // when the load yields nothing.
            if (ListUtils.IsEmpty(pkIds))
            {
                return;
            }

            var requireOrders = AppServiceContext.ViewService.Load(this.Context, pkIds.ToArray(),
                    this.MrpGlobalDataContext.MrpDynamicMetaContainer.RequirementOrderMetadata.BusinessInfo.GetDynamicObjectType());

            if (ListUtils.IsEmpty(requireOrders))
            {
                return;
            }

            // The approve date is the run's system date with the time dropped, and the approver is
            // the current context user; each loaded order also gets document status C before the
            // single save below.
            DateTime dtNow = this.MrpGlobalDataContext.SysDateTime.Date;
            foreach (var requireOrder in requireOrders)
            {
                requireOrder.SetDynamicObjectItemValue("ApproverId_Id", this.Context.UserId);
                requireOrder.SetDynamicObjectItemValue("DocumentStatus", "C");
                requireOrder.SetDynamicObjectItemValue("ApproveDate", dtNow);
            }

            // 不检查操作权限
            MFGDataManagerUtil.SaveData(this.Context,
                requireOrders,
                this.MrpGlobalDataContext.MrpDynamicMetaContainer.RequirementOrderMetadata.BusinessInfo.GetDynamicObjectType(),
                false);
        }
    }
}
