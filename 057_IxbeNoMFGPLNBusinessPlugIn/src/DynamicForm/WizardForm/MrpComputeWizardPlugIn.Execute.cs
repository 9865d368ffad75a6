/*
 * Checks the plan-computation wizard's "Next" click and then starts the computation.
 * ButtonClick_FNext runs its checks in a fixed order: query-only user, plan schema areas, work
 * calendar coverage of the end date, precise-selection parameters, missing BOM ids, the multi-org
 * write-off scheme and unaudited materials. Any failure sets e.Cancel and returns. Only on step
 * "FPanelStep2" does it go further: it cancels the default navigation, saves demand BOM data, and
 * then calls ExecuteMrpCal for compute styles other than 1 or CheckBomValid for style 1.
 * ExecuteMrpCal either runs the computation on a background worker with a progress bar or creates
 * one scheduled task.
 */
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Core;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.WizardForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.KDThread;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.BD.ServiceHelper;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.Common.BusinessEntity;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.PLN;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm.WizardForm
{
	/// <summary>
	/// 计划运算向导表单插件
	/// </summary>
	public partial class MrpComputeWizardPlugIn : AbstractWizardFormPlugIn
	{
		/// <summary>
		/// 下一步按钮
		/// </summary>
		/// <param name="e"></param>
		protected void ButtonClick_FNext(ButtonClickEventArgs e)
		{
			#region 校验
			// Query-only licensed users are stopped before any schema or entry data is read.
			if (MFGCommonUtil.IsOnlyQueryUser(this.Context))
			{
				View.ShowErrMessage(string.Format(ResManager.LoadKDString("用户“{0}”为仅查询许可用户，不能执行 “下一步” 操作，请联系系统管理员！", "015098000016623", SubSystemType.MFG), this.Context.UserName), "", MessageBoxType.Notice);
				e.Cancel = true;
				return;
			}

			#region 计划方案校验
			PlanSchemaDataView planSchema = null;
			// A schema id of 0 skips every schema-based check below and leaves planSchema null for
			// the hierarchical-plan test on step 2.
			long schemaId = Convert.ToInt64(this.View.Model.DataObject["FSchemaId_Id"]);
			Entity entity = this.View.Model.BillBusinessInfo.GetEntity("FEntity");
			DynamicObjectCollection dyc = this.View.Model.GetEntityDataObject(entity);
			// hasEntry is true when rows were picked in FEntity; it decides whether the
			// precise-selection and BOM id checks apply.
			bool hasEntry = !ListUtils.IsEmpty(dyc);
			if (schemaId > 0)
			{
				planSchema = (PlanSchemaDataView)PlanSchemaServiceHelper.LoadSchemaData(this.Context, schemaId);
				if (ListUtils.IsEmpty(planSchema.PlanAreaOptionList))
				{
					this.View.ShowErrMessage(ResManager.LoadKDString("计划方案需求组织/供应组织不可为空，请先维护计划方案!", "015098000015053", SubSystemType.MFG));
					e.Cancel = true;
					return;
				}

				#region 工作日历(确保计划运算范围在工作日历内)
				DateTime workday = MFGBillUtil.GetValue<DateTime>(this.View.Model, "FEndDate");
				DateTime endDate = workday.Date;
				List<string> errMutliCalInfo = new List<string>();
				Dictionary<long, IGrouping<long/*供应组织ID*/, DynamicObject>> dictOrgCalInfo = new Dictionary<long, IGrouping<long, DynamicObject>>();
				// One supply org id is taken per plan area, so the same org can appear more than
				// once.
				List<long> supplyOrgIdList = planSchema.PlanAreaOptionList.Select(o => o.SupplyOrgId_Id).ToList();
				DynamicObjectCollection dycCalInfos = MrpWizardServiceHelper.GetCalInfoByOrgIds(this.Context, supplyOrgIdList);
				if (!ListUtils.IsEmpty(dycCalInfos))
				{
					// Calendar rows are grouped by org id so each plan area can look up its
					// calendar; only the first row of a group is used.
					dictOrgCalInfo = dycCalInfos.GroupBy(o => o.GetDynamicValue<long>("FORGID", 0)).ToDictionary(d => d.Key, d => d);
					// All calendar ids are loaded in one call as full "ENG_WorkCalCustom" objects,
					// which carry the day list read below.
					object[] calIds = dycCalInfos.Select(o => o.GetDynamicValue<object>("FCALID", null)).ToArray();
					FormMetadata meta = MetaDataServiceHelper.Load(this.Context, "ENG_WorkCalCustom", true) as FormMetadata;
					var objs = BusinessDataServiceHelper.Load(this.Context, calIds, meta.BusinessInfo.GetDynamicObjectType());
					if (!ListUtils.IsEmpty(objs))
					{
						var dictWorkCals = objs.GroupBy(o => o.GetDynamicValue<long>("Id", 0)).ToDictionary(d => d.Key, d => d);
						foreach (DynamicObjectView option in planSchema.PlanAreaOptionList)
						{
							DynamicObject supplyOrg = option.DataEntity.GetDynamicValue<DynamicObject>("SupplyOrgId", null);
							// The org name in the user's language is used only to build the error
							// message.
							string supplyOrgName = supplyOrg.GetDynamicValue<LocaleValue>("Name", null)[this.Context.UserLocale.LCID];
							long orgId = option.DataEntity.GetDynamicValue<long>("SupplyOrgId_Id", 0);
							IGrouping<long, DynamicObject> dyCalorgs;
							// An org with no calendar row, or whose calendar did not load or has
							// no days, is skipped and not reported.
							if (dictOrgCalInfo.TryGetValue(orgId, out dyCalorgs))
							{
								long calId = dyCalorgs.FirstOrDefault().GetDynamicValue<long>("FCALID", 0);
								IGrouping<long, DynamicObject> calInfo;
								if (dictWorkCals.TryGetValue(calId, out calInfo) && calInfo != null)
								{
									var dycList = calInfo.FirstOrDefault().GetDynamicValue<DynamicObjectCollection>("WorkCalData", null);
									if (!ListUtils.IsEmpty(dycList))
									{
										// The latest calendar day is the upper bound. endDate has
										// its time removed, so an end date equal to that day
										// passes, while one a day later adds the org to the error
										// list.
										var lastCalData = dycList.OrderBy(o => o.GetDynamicValue<DateTime>("Day")).LastOrDefault();
										DateTime day = lastCalData.GetDynamicValue<DateTime>("Day");
										if (endDate > day)
										{
											errMutliCalInfo.Add(supplyOrgName);
										}
									}
								}
							}
						}
					}
				}

				if (!ListUtils.IsEmpty(errMutliCalInfo))
				{
					// Distinct keeps an org from being named twice when several plan areas share
					// it.
					this.View.ShowErrMessage($"本次计划运算结束日期超过供应组织{string.Join(",", errMutliCalInfo.Distinct())}的工作日历范围，请延长对应组织工作日历或调整计划方案展望期", "", MessageBoxType.Notice);
					e.Cancel = true;
					return;
				}
				#endregion

				#region 计划方案运算参数
				// Only the first calculation option row of the schema is consulted.
				bool freeLinkByCalBill = planSchema.CalcOptionList[0].FreeLinkByCalBill;

				// With precise selection on and demand coming from picked rows or write-off
				// results, the schema must either release only the reservations of calculated
				// bills or use LinkFreeType "3".
				bool isPreciseSelBill = MFGBillUtil.GetValue<bool>(this.View.Model, "FIsPreciseSelBill");
				if (isPreciseSelBill)
				{
					//精确选单运算=true
					//选单运算作为需求来源 或者 选择冲销结果作为需求来源才进行校验
					if (hasEntry || isWriteOff)
					{
						//  精确计算需要勾选【仅释放参与计算单据的预留关系】，且单据预留模式不是：只预留供需关系
						if (!freeLinkByCalBill && planSchema.CalcOptionList[0].LinkFreeType != "3")
						{
							this.View.ShowErrMessage(ResManager.LoadKDString("选单计算/冲销结果作为需求来源，如果勾选精确选单计算，且选中全部释放预留时，计划方案-运算参数-仅释放参与计算单据的预留关系必须勾选！", "015098000025386", SubSystemType.MFG));
							e.Cancel = true;
							return;
						}
					}
				}
				#endregion
			}
			#endregion

			#region BOMId校验
			if (hasEntry)
			{
				List<string> formids = new List<string>() { "PRD_MO", "PLN_PLANORDER", "SUB_SUBREQORDER" };
				// The check covers only picked rows from MO, plan order or subcontract requisition
				// forms (compared in upper case) that have BomId 0.
				var listSrcData = dyc.Where(i => formids.Contains(i.GetDynamicValue<string>("RelationFormId_Id", null).ToUpperInvariant()) && i.GetDynamicValue<long>("BomId_Id") == 0).ToList();
				if (!ListUtils.IsEmpty(listSrcData))
				{
					StringBuilder sbErrorUseNum = new StringBuilder();
					// A true result means BOM errors were found, and their text comes back in the
					// out builder.
					var result = GetModifyBomEntry(listSrcData, out sbErrorUseNum);
					if (result)
					{
						this.View.ShowErrMessage(sbErrorUseNum.ToString(), "", MessageBoxType.Notice);
						e.Cancel = true;
						return;
					}
				}
			}
			#endregion

			#region 多组织预测冲销校验
			// The profile value is stored as an int, and any nonzero value enables it. It is
			// re-read on every click and kept in the class-level flag.
			isEnableMultiOrgWriteOff = Convert.ToBoolean(MFGServiceHelper.GetSystemProfile<int>(this.Context, 0, "MFG_PLNParam", "IsEnableMultiOrgWriteOff", 0));
			if (isEnableMultiOrgWriteOff && isWriteOff && this.writeOffScheme is null)
			{
				this.View.ShowErrMessage(ResManager.LoadKDString("系统参数【启用多组织预测冲销】勾选后,如果计划方案的运算范围勾选冲销结果，必须录入其它参数-预测冲销方案!", "015098000019052", SubSystemType.MFG));
				e.Cancel = true;
				return;
			}
			#endregion

			// A missing FMtrlUnAuditedValid value counts as unchecked. When unaudited materials
			// exist, the step is cancelled with no message shown from this method.
			if (MFGBillUtil.GetValue<bool>(View.Model, "FMtrlUnAuditedValid", defValue: false) && ExistMtrlUnAudited())
			{
				e.Cancel = true;
				return;
			}

			// 如果不是第二步,就不用处理了
			if (View.CurrentWizardStep.ContainerKey != "FPanelStep2")
			{
				// On any other step, all checks have passed and the wizard moves on normally.
				return;
			}

			#region 分层计划时必须选择计划区
			// A hierarchical plan needs at least one row in FEntityPWS. Here the method returns
			// without setting e.Cancel, saving or computing.
			if (planSchema != null && planSchema.IsHierPlan && this.View.Model.GetEntryRowCount("FEntityPWS") < 1)
			{
				this.View.ShowErrMessage(ResManager.LoadKDString("分层计划时必须选择计划区。", "015098000003290", SubSystemType.MFG));
				return;
			}
			#endregion
			#endregion

			Field field = View.BillBusinessInfo.GetField("FComputeStyle");


			// The compute style is read straight from the data object through the field's dynamic
			// property; style 1 is the in-window computation.
			int computeStyle = Convert.ToInt32(field.DynamicProperty.GetValue(this.Model.DataObject));
			bool isPreciseMrpSel = MFGBillUtil.GetValue<bool>(this.View.Model, "FIsPreciseSelBill");
			#region 精确选单计算与计算范围校验
			if (isPreciseMrpSel)
			{
				//精确选单运算=true
				//选单运算作为需求来源 或者 选择冲销结果作为需求来源才进行校验
				if (!hasEntry && !isWriteOff)
				{
					//  选单计算作为需求来源，如果勾选精确选单计算，请先选单！
					if (computeStyle == 1)
					{
						this.View.ShowErrMessage(ResManager.LoadKDString("选单计算作为需求来源，如果勾选精确选单计算，请先选单！", "015098000025385", SubSystemType.MFG));
						e.Cancel = true;
						return;
					}
				}

			}

			#endregion 精确选单计算与计算范围校验

			#region 单据BOMRowId更新
			//先取消下一步，保存之后再处理 【运算类型】=BOM校验 的逻辑
			//否则会出现如下问题：界面停留在第二步骤，不保存界面就会关闭。
			e.Cancel = true;
			// The save runs only after navigation is cancelled, so the wizard stays on step 2
			// while the demand BOM data is written.
			SaveDemandBOMData();
			#endregion

			if (computeStyle != 1)
			{
				this.ExecuteMrpCal();
			}
			else
			{
				//数据保存完成后，再做【运算类型】=BOM校验 的逻辑,如果BOM没维护，则弹出界面 提示信息。
				CheckBomValid();
			}
		}

		private void ExecuteMrpCal()
		{
			#region 运算
			// The style is re-read from the model rather than passed in by the caller.
			var computeStyle = MFGBillUtil.GetValue<int>(this.View.Model, "FComputeStyle");
			// 界面运算
			if (computeStyle == 1)
			{
				// 隐藏上一步下一步按钮
				this.View.GetControl<Button>("FPrevious").Enabled = false;
				// Both navigation buttons are disabled so the user cannot leave or start a second
				// run while the worker is busy.
				this.View.GetControl<Button>("FNext").Enabled = false;

				// 显示进度条
				this.View.GetControl<Panel>("FPanel5").Visible = true;
				this.View.GetControl<ProgressBar>("FProgressBar").Start(1);
				this.Model.SetValue("FComputeStatus", 2.ToString());
				// With no show option the scene key falls back to "MRP"; the chosen schema is
				// saved as that scene's default before the run.
				var sceneKey = (showOption != null) ? this.showOption.SceneKey : "MRP";
				PlanSchemaServiceHelper.SaveMrpDefaultSchemeIdByScene(this.Context, MFGBillUtil.GetValue<long>(this.View.Model, "FSchemaId"), sceneKey);

				// The flag is reset so that only a failure of this run can mark it.
				_catchThreadException = false;
				// 开始运算
				MainWorker.QuequeTask(View.Context, delegate
				{
					// RunMrp runs on the worker thread; the second delegate runs when the task
					// completes.
					RunMrp();
				}, delegate (AsynResult result)
				{
					if (result.Success == false)
					{
						_catchThreadException = true;
						if (result.Exception != null)
						{
							// 记录到日志
							LoggerWithContext.Error(this.Context, "PLN", "IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm.MrpComputeWizardPlugIn,Call Method (ButtonClick_FNext)", result.Exception);
							string errMsg = ResManager.LoadKDString("计算出现错误,请查看日志...", "015098000002952", SubSystemType.MFG);
							// A failure is logged first. The message shown is the one two inner
							// exceptions deep when it exists, otherwise the generic localized
							// text, and it is kept in _errThrowMessage.
							if (result.Exception.InnerException != null && result.Exception.InnerException.InnerException != null)
							{
								errMsg = result.Exception.InnerException.InnerException.Message;
							}
							_errThrowMessage = errMsg;
						}
					}
				});
			}
			else
			{
				// isRunMrp stops a second scheduled task from being created on a repeated click.
				if (isRunMrp)
				{
					return;
				}

				// 生成任务调度
				bool taskCreated = CreateMrpScheduleTask();

				// If creation fails, nothing is shown and isRunMrp stays false, so a later click
				// can try again.
				if (taskCreated)
				{
					isRunMrp = true;
					this.View.ShowMessage(ResManager.LoadKDString("调度任务已创建，当前界面将会关闭，请到计划任务执行中心查看任务执行状态，立即打开任务执行中心？Y/N", "015098000002961", SubSystemType.MFG), MessageBoxOptions.YesNo, delegate (MessageBoxResult result)
					{
						if (result == MessageBoxResult.Yes)
						{
							if (this.View.ParentFormView != null)
							{
								ListShowParameter show = new ListShowParameter();
								// The list is filtered to schedule types whose class is the MRP
								// compute service, and it opens only when a parent view exists to
								// host it.
								show.ListFilterParameter.Filter = "FSCHEDULECLASS='IxbeNo.MFG.PLN.App.Core.MrpComputeService,IxbeNo.MFG.PLN.App.Core'";
								show.FormId = "BOS_SCHEDULETYPE";
								show.OpenStyle.ShowType = ShowType.MainNewTabPage;
								this.View.ParentFormView.ShowForm(show);
							}
						}
						// The wizard closes whether the user answers Yes or No.
						this.View.Close();
					});
				}
			}
			#endregion
		}
	}
}
