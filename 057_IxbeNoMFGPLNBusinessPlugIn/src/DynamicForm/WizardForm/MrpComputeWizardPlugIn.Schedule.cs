/*
 * Runs the scheduling steps of the planning wizard. CreateMrpScheduleTask builds a
 * BOS_SCHEDULETYPE record with one schedule entry from the wizard's values, and
 * UpdateScheduleParaStr validates the bill-selection settings and appends filter segments to that
 * entry's parameters. It then saves the priority, a calculation bill and the schedule, and writes
 * an operation log. CheckBomValid reads system profile values to choose between a notice plus an
 * ECN check and opening the PLN_MAINTAINLLC form; GetMaterialIdsByInDemand passes that form its
 * material scope through View.Session. SetComputeNoByCodeRule fills FBillNo from a coding rule,
 * caching the number in _mrpBillNo or _mpsBillNo.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.BusinessFlow;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.WizardForm;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Log;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.VerificationHelper;
using Kingdee.BOS.Workflow.ServiceHelper;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using SCHEDULETYPE = IxbeNo.FIN.Core.Object.ARAP.SCHEDULETYPE;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.PLN;
using IxbeNo.Core.MFG.PLN;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm.WizardForm
{
	/// <summary>
	/// 计划运算向导表单插件
	/// </summary>
	public partial class MrpComputeWizardPlugIn : AbstractWizardFormPlugIn
	{
        #region 创建计划调度任务
        /// <summary>
        /// 创建计划调度任务
        /// </summary>
        /// <returns></returns>
        private bool CreateMrpScheduleTask()
        {
            // The wizard's execute date, interval unit and begin/end times are all read through
            // this typed view of the form's data object.
            MrpWizardView dataObj = (MrpWizardView)this.Model.DataObject;
            // Server date, used as the lower bound for the execute time below.
            DateTime sysDate = MFGServiceHelper.GetSysDate(this.Context);
            //获取调度任务表单数据包
            FormMetadata meta = MetaDataServiceHelper.Load(this.Context, "BOS_SCHEDULETYPE", true) as FormMetadata;
            // The schedule is built from the BOS_SCHEDULETYPE metadata type; the single entry
            // added here carries every timing field.
            var schedule = (SCHEDULETYPE)new DynamicObject(meta.BusinessInfo.GetDynamicObjectType());
            schedule.SCHEDULEINFOList.AddNew();
            SCHEDULETYPE.SCHEDULEINFO entry = schedule.SCHEDULEINFOList.First();
            // The chosen date is kept only when it is not before sysDate; otherwise the run starts
            // two minutes later. Example: sysDate 10:00 and ExecuteDate 09:30 give 10:02,
            // ExecuteDate 11:00 gives 11:00, and no date gives 10:02.
            entry.EXECUTETIME = (dataObj.ExecuteDate.HasValue && !(dataObj.ExecuteDate.Value < sysDate)) ? dataObj.ExecuteDate.Value : sysDate.AddMinutes(2);
            entry.EXECUTEINTERVALUNIT = dataObj.ExecuteIntervalUnit;
            entry.EXECUTEINTERVAL = dataObj.ExecuteInterval;
            // Assembly-qualified type name that the scheduler loads to run the job.
            schedule.SCHEDULECLASS = "IxbeNo.MFG.PLN.App.Core.MrpComputeService,IxbeNo.MFG.PLN.App.Core";
            // A missing begin or end time leaves the window open, using the system minimum and
            // maximum dates.
            entry.BEGINTIME = dataObj.BeginTime.HasValue ? dataObj.BeginTime.Value : KDTimeZone.MinSystemDateTime;
            entry.ENDTIME = dataObj.EndTime.HasValue ? dataObj.EndTime.Value : KDTimeZone.MaxSystemDateTime;
            entry.ISASYNCJOB = true;
            // The task id constant must be set before UpdateScheduleParaStr, which appends its
            // filter segments after this value.
            entry.Parameters = CST_MRPTASKID;

            //更新调度任务参数String，将需求导入表中选单过滤数据更新到任务参数 变量paraMsg 存储日志变更数据
            string paraMsg = String.Empty;
            // On failed validation nothing has been saved yet, so neither the priority, the
            // calculation bill nor the schedule is persisted.
            bool isSuccess = UpdateScheduleParaStr(entry, out paraMsg);
            if (!isSuccess)
            {
                return false;
            }

            //保存优先级
            SavePriority();

            // The calculation bill is saved before the schedule record, so it is already stored if
            // the schedule save throws.
            MrpCalcBillView dynamicObject = GenerateMrpDataObject();

            BusinessDataServiceHelper.Save(this.Context, dynamicObject);

            //保存调度任务
            schedule.Id = SequentialGuid.NewGuid().ToString();
            // The status is stored as the decimal string of the enum value.
            entry.STATUS = ((int)ScheduleStatus.NotStarted).ToString("D");
            // Name and description are multilingual values; the name is reused in the log entry.
            schedule.Name = this.Model.DataObject.GetDynamicValue<LocaleValue>("TaskNameML");
            schedule.DESCRIPTION = this.Model.DataObject.GetDynamicValue<LocaleValue>("TaskDescriptionML");
            BusinessDataServiceHelper.Save(this.Context, schedule);

            //记录日志
            WriteScheduleMrpLog(schedule.Name, paraMsg);
            // Returned only after both saves and the log write have run.
            return true;
        }

        /// <summary>
        ///  更新调度任务参数String，将需求导入表中选单过滤数据更新到任务参数
        /// </summary>
        /// <param name="paraMsg">paraMsg存储日志变更信息</param>
        /// <returns></returns>
        private bool UpdateScheduleParaStr(SCHEDULETYPE.SCHEDULEINFO scheduleEntry, out string paraMsg)
        {
            // Only the two precise-selection checks can set this to false.
            var res = true;
            paraMsg = string.Empty;

            // When precise selection is on, either bills in FEntity or at least one complete
            // filter scheme row is required.
            var isPreciseSelBill = this.View.Model.GetValue<bool>("FIsPreciseSelBill");
            var entity = View.Model.BillBusinessInfo.GetEntity("FEntity");
            var billDatas = View.Model.GetEntityDataObject(entity);
            var schSelEntities = this.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("SchSelEntity");
            // Both failure branches show the same message, built from two resource strings.
            var errorMsg = ResManager.LoadKDString("选单计算作为需求来源，如果勾选精确选单计算，请先选单！", "015098000025385", SubSystemType.MFG);
            errorMsg += ResManager.LoadKDString("或指定单据过滤方案。", "015099000029276", SubSystemType.MFG);
            // With no scheme rows the parameters stay unchanged, and the call fails only if
            // precise selection is on and no bill is selected.
            if (schSelEntities.IsEmpty())
            {
                if (isPreciseSelBill == true && billDatas.IsEmpty()) // 没有精确选单&&没有选单
                {
                    View.ShowErrMessage(errorMsg);
                    res = false;
                }
                return res;
            }

            var filterPars = new List<Tuple<string, string, string>>();
            var schSelMsgSb = new StringBuilder();
            foreach (var schSelentity in schSelEntities)
            {
                // Rows missing either the form id or the scheme id are skipped, so they reach
                // neither the parameters nor the log text.
                var schSelFormId = schSelentity.GetDynamicValue<string>("SchSelFormId_Id");
                var schSelSchemeId = schSelentity.GetDynamicValue<string>("SchSelSchemeId_Id");
                if (!schSelFormId.IsNullOrEmptyOrWhiteSpace() && !schSelSchemeId.IsNullOrEmptyOrWhiteSpace())
                {
                    // 获取每行 (单据ID、过滤方案ID、自定义过滤）,用于获取数据库生成会话
                    var schSelCustFilter = schSelentity.GetDynamicValue<string>("SchSelCustFilter");
                    // The custom filter is kept even when empty; it becomes the third field of the
                    // segment.
                    filterPars.Add(new Tuple<string, string, string>(schSelFormId, schSelSchemeId, schSelCustFilter));

                    // 获取业务对象ID和方案名称,用于记录变更日志
                    var business = schSelentity.GetDynamicValue<DynamicObject>("SchSelFormId");
                    // Display name in the current user's locale; empty when the referenced object
                    // is not loaded.
                    var bizName = business.IsNullOrEmpty()
                        ? string.Empty
                        : business.GetDynamicValue<LocaleValue>("Name")[this.Context.UserLocale.LCID];
                    var schSelScheme = schSelentity.GetDynamicValue<DynamicObject>("SchSelSchemeId");
                    var schSelSchemeName = schSelScheme.IsNullOrEmpty()
                        ? string.Empty
                        : schSelScheme.GetDynamicValue<string>("SchemeName");
                    // The log text gets one "?name#scheme" segment per complete row, matching the
                    // parameter segments.
                    schSelMsgSb.AppendFormat("?{0}#{1}", bizName, schSelSchemeName);
                }
            }

            StringBuilder schedulePars;
            // Parameters and paraMsg change only when at least one row was complete.
            if (!filterPars.IsEmpty())
            {
                schedulePars = new StringBuilder();
                schedulePars.Append(scheduleEntry.Parameters);

                foreach (var item in filterPars)
                {
                    schedulePars.Append("?");
                    // Example: Parameters "T" with rows (F1, S1, X) and (F2, S2, null) become
                    // "T?F1#S1#X?F2#S2#", since a null argument formats as empty text.
                    schedulePars.AppendFormat("{0}#{1}#{2}", item.Item1, item.Item2, item.Item3);
                }

                // 保存成任务参数
                scheduleEntry.Parameters = schedulePars.ToString();

                // 保存日志变更消息
                paraMsg = schSelMsgSb.ToString();
            }

            // Reached only when scheme rows exist; it fails when none of them was complete while
            // precise selection is on and no bill is selected.
            if (isPreciseSelBill && billDatas.IsEmpty()) // 精确选单
            {
                if (filterPars.IsEmpty() || filterPars.Any(w => w.Item1.IsNullOrEmptyOrWhiteSpace()
                                                                || w.Item2.IsNullOrEmptyOrWhiteSpace()))
                {
                    View.ShowErrMessage(errorMsg);
                    res = false;
                }
            }

            return res;
        }

        /// <summary>
        /// 记录调度任务日志
        /// </summary>
        /// <param name="name"></param>
        /// <param name="paraMsg"></param>
        private void WriteScheduleMrpLog(LocaleValue name, String paraMsg)
        {
            // The log entry is filed under the PLN_MRPCALCWIZARD form's id and subsystem.
            FormMetadata meta = MetaDataServiceHelper.Load(this.Context, "PLN_MRPCALCWIZARD", true) as FormMetadata;
            // The description reads "<name> created", followed by the scheme segments from paraMsg
            // when there are any.
            String description = String.Format(ResManager.LoadKDString("{0}已创建", "015098000013381", SubSystemType.MFG), name);
            if (!paraMsg.IsNullOrEmptyOrWhiteSpace())
            {
                description += paraMsg;
            }
            LogObject logObj = new LogObject
            {
                //value为空表示是记录操作日志
                pkValue = "",
                //日志描述
                Description = description,

                OperateName = ResManager.LoadKDString("创建计划调度任务", "015098000013380", SubSystemType.MFG),

                ObjectTypeId = meta.BusinessInfo.GetForm().Id,

                SubSystemId = meta.BusinessInfo.GetForm().SubsysId,

                Environment = OperatingEnvironment.BizOperate
            };
            // Written as a business-operation log entry.
            LogServiceHelper.WriteLog(Context, logObj);
        }

        /// <summary>
        /// Builds the option that scopes the BOM integrity check: the selected bill rows when there
        /// are any, otherwise the organizations of the plan scheme's areas. If the scheme cannot be
        /// loaded, the option holds neither variable.
        /// </summary>
        private OperateOption GetMaterialIdsByInDemand()
        {
            OperateOption option = OperateOption.Create();
            DynamicObjectCollection SelBillDatas = View.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("SelBillData");
            if (SelBillDatas.IsEmpty())
            {
                List<Int64> listOrgIds = new List<long>();
                var schemeId = View.Model.GetValue<Int64>("FSchemaId");
                var schemaData = (PlanSchemaDataView)PlanSchemaServiceHelper.LoadSchemaData(this.Context, schemeId);
                if (schemaData != null)
                {
                    listOrgIds.AddRange(schemaData.PlanAreaOptionList.Select(c => c.DemandOrgId_Id).ToList());
                    listOrgIds.AddRange(schemaData.PlanAreaOptionList.Select(c => c.SupplyOrgId_Id).ToList());

                    // Example: areas (demand 1, supply 2) and (demand 1, supply 3) give [1, 1, 2,
                    // 3], then [1, 2, 3].
                    listOrgIds = listOrgIds.Distinct().ToList();

                    //使用方案中计划区域的需求组织和供应组织
                    option.SetVariableValue("orgIds", listOrgIds);
                }
            }
            else
            {
                //使用选单导入需求
                option.SetVariableValue("MrpWizardSelBillDatas", SelBillDatas);
            }
            
            return option;
        }
        #endregion

        /// <summary>
        /// BOM完整性控制
        /// </summary>
        private void CheckBomValid()
        {
            // Prepared up front but shown only when the control level read below is not "1".
            DynamicFormShowParameter param = new DynamicFormShowParameter();
            param.FormId = "PLN_MAINTAINLLC";
            param.ParentPageId = this.View.PageId;
            param.MultiSelect = false;
            param.Caption = ResManager.LoadKDString("BOM完整性检查", "015098000013661", SubSystemType.MFG);
            // The isFromBOM flag is set to true for the session whether or not a form ends up
            // being shown.
            if (this.View.Session.ContainsKey("isFromBOM"))
            {
                this.View.Session["isFromBOM"] = true;
            }
            else
            {
                this.View.Session.Add("isFromBOM", true);
            }
            EntryEntity entity = this.View.BillBusinessInfo.GetEntryEntity("FEntity");
            // Non-empty rows mean a calculation on selected bills, read from
            // SelCalBomIntCtrlLevel; empty rows mean a full calculation, read from
            // FullCalBomIntCtrlLevel. Both default to "1".
            var billDatas = entity.DynamicProperty.GetValue<DynamicObjectCollection>(this.Model.DataObject);
            if (!billDatas.IsEmpty())
            {
                var ctrlLevel = MFGServiceHelper.GetSystemProfile<string>(this.Context, 0, "MFG_PLNParam", "SelCalBomIntCtrlLevel", "1");
                // At level "1" no integrity form opens: invalid BOMs are only listed, and then the
                // ECN check runs.
                if (ctrlLevel == "1")
                {
                    //校验有效性
                    StringBuilder sb = new StringBuilder();
                    foreach (var billData in billDatas)
                    {
                        var billDataView = new MrpWizardView.SelBillData(billData);
                        // Rows without a BOM id are not checked.
                        if (billDataView.BomId_Id > 0)
                        {
                            // A BOM counts as invalid when it is not loaded, its document status
                            // is not "C", or its forbid status is not "A".
                            if (billDataView.BomId.IsNullOrEmpty() ||
                            !billDataView.BomId.DataEntity.GetDynamicValue<string>("DocumentStatus").EqualsIgnoreCase("C") ||
                             !billDataView.BomId.DataEntity.GetDynamicValue<string>("ForbidStatus").EqualsIgnoreCase("A"))
                            {
                                string materialNumber = billDataView.MaterialId.IsNullOrEmpty() ? string.Empty : billDataView.MaterialId.Number;
                                string bomNumber = billDataView.BomId.IsNullOrEmpty() ? string.Empty : billDataView.BomId.Number;
                                // Example: bill SO001 with sequence 3 gives the prefix "SO001-3";
                                // with sequence 0 it gives just "SO001".
                                string seqNoMsg = billDataView.RelationSeqNo > 0 ? string.Format("-{0}", billDataView.RelationSeqNo) : string.Empty;
                                string message = string.Format("{0}{1}{2}", billDataView.RelationBillNo, seqNoMsg,
                                    string.Format(ResManager.LoadKDString("物料{0}存在无效的（未审核或禁用）Bom版本{1}.", "015098000020266", SubSystemType.MFG), materialNumber, bomNumber));
                                sb.AppendLine(message);
                            }
                        }
                    }
                    if (sb.Length > 0)
                    {
                        // Only a notice: the flow goes on, and the ECN check runs regardless.
                        this.View.ShowMessage(sb.ToString(), MessageBoxType.Notice);
                    }
                    //检查生效ECN
                    this.CheckBomUnEffectECN();
                    return;
                }
                else
                {
                    // IsFullCal tells the integrity form which calculation mode triggered it.
                    param.CustomComplexParams.Add("IsFullCal", false);
                }

            }
            else
            {
                var ctrlLevel = MFGServiceHelper.GetSystemProfile<string>(this.Context, 0, "MFG_PLNParam", "FullCalBomIntCtrlLevel", "1");
                if (ctrlLevel == "1")
                {
                    //检查生效ECN
                    this.CheckBomUnEffectECN();
                    return;
                }
                else
                {
                    param.CustomComplexParams.Add("IsFullCal", true);
                }

            }
            // The scope is handed to the integrity form through the session, replacing any value
            // left by an earlier run.
            OperateOption option = GetMaterialIdsByInDemand();

            if (this.View.Session.ContainsKey("MaterialIdsForIntegrityCheck"))
            {
                this.View.Session["MaterialIdsForIntegrityCheck"] = option;
            }
            else
            {
                this.View.Session.Add("MaterialIdsForIntegrityCheck", option);
            }
            param.CustomComplexParams.Add("FromCalBomIntCtrlLevel", true);

            // The ECN check runs only if the form returns a value that parses as true; a missing
            // or unparsable value leaves it skipped.
            this.View.ShowForm(param, (formResult) =>
            {
                if (!formResult.ReturnData.IsNullOrEmpty())
                {
                    var isUnEffectEcn = false;
                    bool.TryParse(Convert.ToString(formResult.ReturnData), out isUnEffectEcn);
                    if (isUnEffectEcn)
                    {
                        //检查生效ECN
                        this.CheckBomUnEffectECN();
                    }
                }
            });
        }

        /// <summary>
        /// Numbers are fetched at most once per plug-in instance while the cached field is not
        /// null, so repeated calls reuse the same bill number.
        /// </summary>
        private void SetComputeNoByCodeRule()
        {
            Dictionary<string, object> customParams = new Dictionary<string, object>();
            // Custom coding parameters passed through to GetBillNo.
            customParams["CodeTime"] = 0;
            customParams["UpdateMaxNum"] = 1;

            string computeNo = null;
            // The MRP flag takes precedence; the MPS branch below runs only when it is off.
            if (this.View.Model.GetValue<bool>("FIsMrpPlan")) // 计划运算
            {
                if (_mrpBillNo == null)
                {
                    // A temporary bill carrying the scheme id is passed to the coding rule and is
                    // not saved.
                    FormMetadata meta = MetaDataServiceHelper.GetFormMetaData(base.Context, "PLN_MRPCALCBILL");
                    DynamicObject billData = new DynamicObject(meta.BusinessInfo.GetDynamicObjectType());
                    billData["PlanSchemaId"] = this.Model.DataObject["FSchemaId"];
                    // Each branch uses its own coding rule id and takes the first returned BillNo.
                    _mrpBillNo = BusinessDataServiceHelper.GetBillNo(this.Context, "PLN_MRPCALCBILL",
                        new DynamicObject[] { billData }, customParams, "7d6831e4597e4e5aaaabb590145c6dce").First().BillNo;
                }
                // For a simulation run the cached number gets an "S" prefix, for example "MRP001"
                // becomes "SMRP001"; the cached value itself stays without the prefix.
                computeNo = _mrpBillNo;
                if (IsSimCal && !_mrpBillNo.IsNullOrEmptyOrWhiteSpace())
                {
                    computeNo = string.Format("S{0}", _mrpBillNo);
                }
            }

            // If neither flag is set, computeNo stays null and FBillNo is cleared.
            if (!this.View.Model.GetValue<bool>("FIsMrpPlan") && this.View.Model.GetValue<bool>("FIsMpsPlan")) // 独立需求预测计划
            {
                if (_mpsBillNo == null)
                {
                    FormMetadata meta = MetaDataServiceHelper.GetFormMetaData(base.Context, "PLN_MRPCALCBILL");
                    DynamicObject billData = new DynamicObject(meta.BusinessInfo.GetDynamicObjectType());
                    billData["PlanSchemaId"] = this.Model.DataObject["FSchemaId"];
                    _mpsBillNo = BusinessDataServiceHelper.GetBillNo(this.Context, "PLN_MRPCALCBILL",
                        new DynamicObject[] { billData }, customParams, "a31d096c902a4fc3b8c19784b40f7f52").First().BillNo;
                }
                computeNo = _mpsBillNo;
                if (IsSimCal && !_mpsBillNo.IsNullOrEmptyOrWhiteSpace())
                {
                    computeNo = string.Format("S{0}", _mpsBillNo);
                }
            }

            // UpdateView refreshes the field so the new number is displayed.
            this.View.Model.SetValue("FBillNo", computeNo);
            this.View.UpdateView("FBillNo");
        }
	}
}
