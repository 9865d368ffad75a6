/*
 * Prepares the MRP run in normal mode: registers the service provider in the run options, reads
 * the multi-org write-off setting, and checks each plan area's demand and supply organizations for
 * a usable work calendar. It then optionally regenerates material low-level codes, loads the
 * low-level code dictionary into the global context, and optionally calculates demand priority.
 * Organizations without a calendar, or whose calendar has no production day, get their id set to 0
 * in the plan area before InitalSchemeDataOrgInfo is called. BOM nesting, or an empty low-level
 * code dictionary, aborts the run through MrpServiceContainerUtil.ThrowAbortedMessageException.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.App.Core;
using Kingdee.BOS.Core;
using Kingdee.BOS.Log;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.MFG.App;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.MFG.PLN.App.MrpModel.Util;
using K3Contract = IxbeNo.MFG.Contracts;
using BOSResManager = Kingdee.BOS.Resource.ResManager;
using IxbeNo.MFG.PLN.App.MrpModel.MrpDynamicPolicy;
using CommonBusinessEntity = IxbeNo.MFG.Common.BusinessEntity;
using IxbeNo.Core.MFG.PLN.MrpModel;
using IxbeNo.Core.MFG;
using static IxbeNo.MFG.Common.BusinessEntity.PLN.PlanSchemaDataView;
using Enu_MrpLogClass = IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel.Enu_MrpLogClass;
using Enu_MrpLogDetailClass = IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel.Enu_MrpLogDetailClass;

namespace IxbeNo.MFG.PLN.App.MrpModel.LogicUnitImpl.Mrp
{
    /// <summary>
    /// 初始化MRP计算环境
    /// </summary>
    [IxbeNo.Core.MFG.StartLog("L0009")]
    [IxbeNo.Core.MFG.EndLog("L0010")]
    [IxbeNo.Core.MFG.MrpProgressItem("P0006", "5")]
    public class InitializeLogicUnit : AbstractMrpLogicUnit
    {
        /// <summary>
        /// Returns true only when the run mode is NormalMode.
        /// </summary>
        protected override bool BeforeExecuteLogicUnit()
        {
            return this.MrpGlobalDataContext.RunMode == IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel.Enu_ModelRunMode.NormalMode;
        }

        protected override void OnExecuteLogicUnit()
        {
            //获取IOC容器对象
            this.MrpGlobalDataContext.Option.SetVariableValue(typeof(IExtenderProviderService).AssemblyQualifiedName, this.ExtendServiceProvider);
            //获取预测冲销启用参数
            this.MrpGlobalDataContext.IsEnableMultiOrgWriteOff = Convert.ToBoolean(new IxbeNo.MFG.App.CommonService().GetSystemProfile<int>(this.Context, 0, "MFG_PLNParam", "IsEnableMultiOrgWriteOff"));
            // With write-off disabled, an error is logged but initialization continues.
            if (!this.MrpGlobalDataContext.IsEnableMultiOrgWriteOff)
            {
                ExtendServiceProvider.GetService<K3Contract.PLN.IMrpLogService>().WriteLog(BOSResManager.LoadKDString("没有启用多组织预测冲销，无法进行ATO冲销！", "015095000039174", Kingdee.BOS.Resource.SubSystemType.PLN), Enu_MrpLogClass.Error, Enu_MrpLogDetailClass.Others);
            }
            // Calendar checks run before low-level codes and priorities, so plan areas already
            // carry zeroed org ids by then.
            this.CheckOrgWorkCal();
            #region 低位码运算
            // Reads settings from the first entry of OtherOptionList; First throws if that list is
            // empty, so the schema must supply at least one entry.
            if (this.MrpGlobalDataContext.SchemaDataView.OtherOptionList.First().AutoMaintainLLC)//取自动维护物料低位码参数
            {
                this.ProgressMessage = BOSResManager.LoadKDString("正在进行低位码运算...", "015095000003005", Kingdee.BOS.Resource.SubSystemType.PLN);
                //创建PLN_MAINTAINLLC报表元数据
                FormMetadata fm = AppMetadataContext.LoadWithNoVerCheck(this.Context, "PLN_MAINTAINLLC");
                //构建低位码参数option对象
                LowestBomCodeOption option = new LowestBomCodeOption(fm);
                // Marks the low-level code run as MRP-driven, includes substitute materials and
                // suppresses detail output.
                option.IsFromMrpCalc = true;
                option.IncludeSubstitute = true;//包含替代物料;
                option.IsShowDetail = false;
                option.ExtendOption.SetVariableValue("MrpExtendServiceProvider", this.ExtendServiceProvider);
                //存在利用ioc替换实现，增加ExtendServiceProvider参数
                Kingdee.BOS.Core.DynamicForm.IOperationResult result = ExtendServiceProvider.GetService<K3Contract.PLN.IBomCheckService>().GenerateLowestBomCode(this.Context, option);
                // A failed low-level code generation is logged as BOM nesting, and the run is
                // aborted with the nested-LLC error id.
                if (!result.IsSuccess)
                {
                    ExtendServiceProvider.GetService<K3Contract.PLN.IMrpLogService>().WriteLog(BOSResManager.LoadKDString("BOM存在嵌套，请进行BOM嵌套检查。", "015095000003006", Kingdee.BOS.Resource.SubSystemType.PLN), Enu_MrpLogClass.BomView, Enu_MrpLogDetailClass.NestDownLLc);
                    MrpServiceContainerUtil.ThrowAbortedMessageException(this.ExtendServiceProvider, MFGErrorIdConst.PLNErrorId.MrpLLCNestedError);//成品物料存在BOM套嵌时
                }
            }
            #endregion

            #region  加载物料的低位码
            this.ProgressMessage = BOSResManager.LoadKDString("正在加载物料低位码数据...", "015095000003007", Kingdee.BOS.Resource.SubSystemType.PLN);
            // Sets progress to 50 after the optional low-level code step.
            this.ProgressValue = 50;//对低位码进行赋值,设置为50。对进度进行相应处理
            // This local shadows the inherited property; the low-level code dictionary is stored
            // on the instance returned by the service provider.
            var MrpGlobalDataContext = this.ExtendServiceProvider.GetService<MrpGlobalDataContext>();
            //获取镜像物料低位码
            OperateOption customizeOption = OperateOption.Create();
            customizeOption.SetVariableValue("MrpExtendServiceProvider", this.ExtendServiceProvider);
            // The dictionary comes from the IMRPCustomizePolicy service; the provider is passed
            // through the option so the policy can resolve its own services.
            MrpGlobalDataContext.DicLowestBomcode = this.ExtendServiceProvider.GetService<IMRPCustomizePolicy>().GetDicLowestBomCode(this.Context, customizeOption);
            // An empty or missing dictionary is logged and aborts the run with the LLC-not-exist
            // error id.
            if (ListUtils.IsEmpty(MrpGlobalDataContext.DicLowestBomcode))
            {
                ExtendServiceProvider.GetService<K3Contract.PLN.IMrpLogService>().WriteLog(BOSResManager.LoadKDString("获取低位码数据为空。", "015095000003008", Kingdee.BOS.Resource.SubSystemType.PLN), Enu_MrpLogClass.BomView, Enu_MrpLogDetailClass.NestDownLLc);
                //低位码获取为空的场合，检查是否有成品BOM
                MrpServiceContainerUtil.ThrowAbortedMessageException(this.ExtendServiceProvider, MFGErrorIdConst.PLNErrorId.LLCNotExistError);
            }
            #endregion  
            #region 需求优先级运算
            // Priority calculation runs only when AutoCalcPriority is set on the same first option
            // entry.
            if (this.MrpGlobalDataContext.SchemaDataView.OtherOptionList.First().AutoCalcPriority)
            {
                this.ProgressMessage = BOSResManager.LoadKDString("正在进行需求优先级运算...", "015095000003009", Kingdee.BOS.Resource.SubSystemType.PLN);
                // A run covering all plan objects calculates priority for all data; otherwise only
                // the selected source bills are passed.
                if (this.MrpGlobalDataContext.IsAllPlanObjects)
                {
                    //计算全部数据的优先级
                    this.ExtendServiceProvider.GetService<K3Contract.PLN.IPriorityCalcService>().CalcPriority(Context);
                }
                else
                {
                    //获取计划
                    List<OriBillInfo> oriBillList = this.MrpGlobalDataContext.ComputeDataObjects.Select(c =>
                    {
                        // Each compute data object is cast to ComputeData to get its relation
                        // form, header and entry ids.
                        var computeData = (CommonBusinessEntity.PLN.MrpCalcBillView.ComputeData)c;
                        return new OriBillInfo(computeData.RelationFormId_Id, computeData.RelationInterId, computeData.RelationEntryId);
                    }).ToList();
                    this.ExtendServiceProvider.GetService<K3Contract.PLN.IPriorityCalcService>().CalcPriority(Context, oriBillList);
                }
            }
            #endregion
        }
        /// <summary>
        /// Checks each plan area's demand and supply organization for a work calendar, zeroes the
        /// ids of organizations that fail, and records failed ids in lstErrOrgId. An organization
        /// that recurs in later areas is then zeroed without being checked or logged again.
        /// </summary>
        private void CheckOrgWorkCal()
        {
            // Holds each failed id before it is zeroed. Example: areas A (demand 1, supply 2) and
            // B (demand 2, supply 3), with org 2 lacking a calendar: A's supply is logged and
            // zeroed, then B's demand is zeroed silently from this list.
            List<long> lstErrOrgId = new List<long>();
            var log = ExtendServiceProvider.GetService<K3Contract.PLN.IMrpLogService>();
            //处理下顺序
            foreach (PlanAreaOption area in this.MrpGlobalDataContext.SchemaDataView.PlanAreaOptionList)
            {
                // An org that already failed is zeroed with no second log entry.
                if (lstErrOrgId.Contains(area.DemandOrgId_Id))
                {
                    area.DemandOrgId_Id = 0;
                }
                else if (0 == this.MrpGlobalDataContext.FindWorkCalId(area.DemandOrgId_Id, 1))
                {
                    // FindWorkCalId returned 0, meaning no calendar was found for the demand org.
                    string str = string.Format(BOSResManager.LoadKDString("计划方案中的组织{0}没有工作日历，该组织下的物料不能参与MRP运算！", "015095000013856", Kingdee.BOS.Resource.SubSystemType.PLN), area.DemandOrgId.Name);
                    log.WriteLog(str, Enu_MrpLogClass.Cal, Enu_MrpLogDetailClass.AddAndMinus, false);
                    //处理免得后续下面用到
                    lstErrOrgId.Add(area.DemandOrgId_Id);
                    area.DemandOrgId_Id = 0;
                }
                else
                {
                    // Passing orgs are not cached, so their calendar id is looked up again for
                    // each area they appear in.
                    var calId = this.MrpGlobalDataContext.FindWorkCalId(area.DemandOrgId_Id, 1);
                    var workCal = MFGCalendarHelperUtil.LoadCalendarCacheObject(this.Context, calId);
                    // When the calendar cache object is null, the org is neither logged nor
                    // zeroed.
                    if (workCal != null)//存在工作日历
                    {
                        // A calendar with no maximum work date row is treated as having no
                        // production day, and the org is rejected.
                        if (null == workCal.MaxWorkDateRow)
                        {
                            string msg = string.Format(BOSResManager.LoadKDString("计划方案中组织【{0}】上的工作日历未设置【是否生产】，该组织下的物料不能参与MRP运算！", "015095000019531", Kingdee.BOS.Resource.SubSystemType.PLN), area.DemandOrgId.Name);
                            ExtendServiceProvider.GetService<K3Contract.PLN.IMrpLogService>().WriteLog(msg, Enu_MrpLogClass.Cal, Enu_MrpLogDetailClass.AddAndMinus, false);
                            //处理免得后续下面用到
                            lstErrOrgId.Add(area.DemandOrgId_Id);
                            area.DemandOrgId_Id = 0;
                        }
                        else
                        {
                            var maxWorkDay = ((CommonBusinessEntity.ENG.WorkCalCustomBillView.WorkCalData)workCal.MaxWorkDateRow).Day;
                            // A calendar that ends before the horizon end date only produces a log
                            // entry; the org stays in the run.
                            if (maxWorkDay < this.MrpGlobalDataContext.EndDate.Date)
                            {
                                string msg = string.Format(BOSResManager.LoadKDString("展望期结束日期超出需求组织【{0}】上的工作日历最大工作日期【{1}】，需延长设置工作日历至【{2}】！", "015095000015185", Kingdee.BOS.Resource.SubSystemType.PLN), area.DemandOrgId.Name, maxWorkDay, this.MrpGlobalDataContext.EndDate.Date);
                                ExtendServiceProvider.GetService<K3Contract.PLN.IMrpLogService>().WriteLog(msg, Enu_MrpLogClass.Cal, Enu_MrpLogDetailClass.AddAndMinus, false);
                            }
                        }
                    }
                }
                // The supply org uses the same rules as the demand org, but each rejection ends
                // the iteration with continue, since nothing else in the loop body remains.
                if (lstErrOrgId.Contains(area.SupplyOrgId_Id))
                {
                    area.SupplyOrgId_Id = 0;
                    continue;
                }
                if (0 == this.MrpGlobalDataContext.FindWorkCalId(area.SupplyOrgId_Id, 1))
                {
                    string str = string.Format(BOSResManager.LoadKDString("计划方案中的组织{0}没有工作日历，该组织下的物料不能参与MRP运算！", "015095000013856", Kingdee.BOS.Resource.SubSystemType.PLN), area.SupplyOrgId.Name);
                    log.WriteLog(str, Enu_MrpLogClass.Cal, Enu_MrpLogDetailClass.AddAndMinus, false);
                    lstErrOrgId.Add(area.SupplyOrgId_Id);
                    area.SupplyOrgId_Id = 0;
                    continue;
                }
                // The supply calendar is fetched by a second FindWorkCalId call, the same way as
                // for the demand org.
                var supplyCalId = this.MrpGlobalDataContext.FindWorkCalId(area.SupplyOrgId_Id, 1);
                var supplyWorkCal = MFGCalendarHelperUtil.LoadCalendarCacheObject(this.Context, supplyCalId);
                // A null supply calendar object falls through without a log entry or zeroing.
                if (supplyWorkCal != null)//存在工作日历
                {
                    if (null == supplyWorkCal.MaxWorkDateRow)
                    {
                        string msg = string.Format(BOSResManager.LoadKDString("计划方案中组织【{0}】上的工作日历未设置【是否生产】，该组织下的物料不能参与MRP运算！", "015095000019531", Kingdee.BOS.Resource.SubSystemType.PLN), area.SupplyOrgId.Name);
                        ExtendServiceProvider.GetService<K3Contract.PLN.IMrpLogService>().WriteLog(msg, Enu_MrpLogClass.Cal, Enu_MrpLogDetailClass.AddAndMinus, false);
                        //处理免得后续下面用到
                        lstErrOrgId.Add(area.SupplyOrgId_Id);
                        area.SupplyOrgId_Id = 0;
                        continue;
                    }

                    var supplyMaxWorkDay = ((CommonBusinessEntity.ENG.WorkCalCustomBillView.WorkCalData)supplyWorkCal.MaxWorkDateRow).Day;
                    // Compares dates only; being later than EndDate's date is a warning, not a
                    // rejection.
                    if (supplyMaxWorkDay < this.MrpGlobalDataContext.EndDate.Date)
                    {
                        string msg = string.Format(BOSResManager.LoadKDString("展望期结束日期超出供应组织【{0}】上的工作日历最大工作日期【{1}】，需延长设置工作日历至【{2}】！", "015095000015186", Kingdee.BOS.Resource.SubSystemType.PLN), area.SupplyOrgId.Name, supplyMaxWorkDay, this.MrpGlobalDataContext.EndDate.Date);
                        ExtendServiceProvider.GetService<K3Contract.PLN.IMrpLogService>().WriteLog(msg, Enu_MrpLogClass.Cal, Enu_MrpLogDetailClass.AddAndMinus, false);
                    }
                }
            }
            // Called once, after every plan area has had its failing org ids set to 0.
            this.MrpGlobalDataContext.InitalSchemeDataOrgInfo();
        }

        public override string Description
        {
            get { return BOSResManager.LoadKDString("主要完成MRP计算环境的初始化", "015095000003010", Kingdee.BOS.Resource.SubSystemType.PLN); }
        }
    }
}
