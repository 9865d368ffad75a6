/*
 * Runs a wizard that starts automatic matching (write-off) for one or more settlement
 * organizations and shows the outcome. BeforeBindData builds _autoMatchStencil over the model's
 * data object, loads the schemes allowed for the match type, the permitted organizations and their
 * start and close dates, and then fills the organization and scheme grids from the user's saved
 * parameters or from defaults. Leaving the first step checks the selections and the generation
 * date. Leaving the second step either stores a timed job (method "2") or starts one server task
 * per selected organization, keeping task ids in _tasks and the schedule grid.
 * OnQueryProgressValue polls those tasks and, at 100, jumps to the result step and loads the
 * results that the result buttons display.
 */
using Kingdee.BOS;
using Kingdee.BOS.Computing;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args.WizardForm;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.DynamicForm.PlugIn.WizardForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.Permission.Objects;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.VerificationHelper;
using Kingdee.BOS.VerificationHelper.Verifiers;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.Core.Match;
using IxbeNo.FIN.Core.Object.ARAP;
using IxbeNo.FIN.Core.Parameters;
using IxbeNo.FIN.ServiceHelper;
using IxbeNo.FIN.ServiceHelper.ARAP;
using IxbeNo.FIN.ServiceHelper.BillOperation;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.ServiceModel;

namespace IxbeNo.FIN.Business.PlugIn.Match
{
	/// <summary>
	/// Every handler below relies on _autoMatchStencil, which is only assigned in BeforeBindData.
	/// </summary>
	[Description("自动核销向导")]
	public class AutoStencilWizardEdit : AbstractWizardFormPlugIn
	{
		/// <summary>
		/// Keys of controls and fields on the wizard form. The handlers mostly pass the same keys
		/// as string literals, so a key renamed in the form must be changed in both places.
		/// </summary>
		private const string FMATCHTYPE = "FMatchType";

		private const string FSEQID = "FSeqId";

		private const string MatchSchedule = "FMatchSchedule";

		private const string FMATCHSCHEMEID = "FMatchSchemeID";

		private const string FSELECTSCHEME = "FSelectScheme";

		private const string FORGID = "FOrgId";

		private const string FSELECTORG = "FSelectOrg";

		private const string FCONTACTUNITID = "FContactUnitId";

		private const string FMultCurrencyId = "FMultCurrencyId";

		/// <summary>
		/// Wizard step keys: WizardStepChanging validates when leaving FWizard0 and FWizard1, and
		/// OnQueryProgressValue jumps to FWizard3 when matching finishes.
		/// </summary>
		private const string ONEWIZAID = "FWizard0";

		private const string TWOWIZAID = "FWizard1";

		private const string THREEWIZAID = "FWizard2";

		private const string TFourWIZAID = "FWizard3";

		private const string FFINISH = "FFINISH";

		private const string FOrgEntry = "FOrgEntry";

		private const string FMatchSchemeEntry = "FMatchSchemeEntry";

		private const string BTN_CANCELKEY = "FCancel";

		private const string BTN_PREVIOUSKEY = "FPrevious";

		private const string BTN_NEXTKEY = "FNext";

		private const string BTN_FINISHKEY = "FFinish";

		private const string FViewMatchBill = "FVIEWMATCHBILL";

		private const string FMatchRecord = "FMATCHRECORD";

		private const string FSpecialMatch = "FSPECIALMATCH";

		private const string FViewCheckResult = "FVIEWCHECKRESULT";

		private const string FDateMatch = "FDateMatch";

		private const string FStartDate = "FStartDate";

		private const string FGenDate = "FGenDate";

		private const string FBillHead = "FBillHead";

		private const string FMatchMethodRadioGroup = "FMatchMethodRadioGroup";

		private const string FDirectRadio = "FDirectRadio";

		private const string FAutoRadio = "FAutoRadio";

		private const string FSchedulePanel = "FSchedulePanel";

		private const string FDatePanel = "FDatePanel";

		/// <summary>
		/// Reads through _autoMatchStencil, so it is only usable after BeforeBindData has run.
		/// </summary>
		protected string MatchType
		{
			get
			{
				return _autoMatchStencil.FMatchType;
			}
		}

		/// <summary>
		/// Gate for GetReturnInfo: set before a run or a re-query and cleared by GetReturnInfo, so
		/// results are fetched once per arming.
		/// </summary>
		private bool _isAllorQuty = false;

		/// <summary>
		/// Typed wrapper over the view model's data object; its entry lists are the live grid rows,
		/// so changes made through it show in the grids.
		/// </summary>
		private Ap_AutoMatchStencil _autoMatchStencil;

		/// <summary>
		/// Maps each organization started in CallCalService to its server task id. It is null until
		/// the first run, and it is polled by OnQueryProgressValue and read by ShowCheckResult.
		/// </summary>
		private Dictionary<Ap_AutoMatchStencil.Organization, string> _tasks;

		/// <summary>
		/// Match record ids filled by MatchServiceHelper.GetReturnInfo and passed to the match
		/// record list.
		/// </summary>
		private List<long> _recordIds;

		/// <summary>
		/// Collects the operation results and validation errors of the last run for ShowMessage.
		/// </summary>
		private IOperationResult _results;

		/// <summary>
		/// One id per wizard instance, written to every timing match row, every timing scheme row
		/// and the schedule's Parameters so the timed service can link them.
		/// </summary>
		private string _matchTaskId = SequentialGuid.NewGuid().ToString("N");

		/// <summary>
		/// Parameters of every organization started in the last run, kept so that GetReturnInfo can
		/// query that run's results later.
		/// </summary>
		private List<MatchParameters> _matchParas;

		private Dictionary<string, int> ProgressWithComputeId;

		/// <summary>
		/// Last known percent per organization. It is reset when leaving FWizard1 and averaged into
		/// the overall progress value.
		/// </summary>
		private Dictionary<long, int> org_progress;

		/// <summary>
		/// Earliest allowed generation date per organization: the day after its latest close date,
		/// otherwise its start date.
		/// </summary>
		private Dictionary<long, DateTime> _closeDateValueByOrgID;

		private Dictionary<long, DateTime> _closeDateInfos;

		/// <summary>
		/// Start date per organization; an organization without an entry here never appears in the
		/// organization grid.
		/// </summary>
		private Dictionary<long, DateTime> _startDateInfos;

		/// <summary>
		/// Organizations the user holds the matching permission for, as found in BeforeBindData.
		/// </summary>
		private List<long> _permitSettlesOrgIds;

		/// <summary>
		/// Checks the license for view-only operation against the opened form's name, or against an
		/// empty name if any link in the metadata chain is null.
		/// </summary>
		public override void PreOpenForm(PreOpenFormEventArgs e)
		{
			base.PreOpenForm(e);
			string formID = "";
			if (e.OpenParameter != null && e.OpenParameter.FormMetaData != null && e.OpenParameter.FormMetaData.BusinessInfo != null && e.OpenParameter.FormMetaData.BusinessInfo.GetForm() != null && e.OpenParameter.FormMetaData.BusinessInfo.GetForm().Name != null)
			{
				formID = e.OpenParameter.FormMetaData.BusinessInfo.GetForm().Name.ToString();
			}
			LicenseVerifier.CheckViewOnlyOperation(e.Context, formID);
		}

		public override void BeforeBindData(EventArgs e)
		{
			base.BeforeBindData(e);
			// Turns off the schedule grid's own progress bar and turns on the one on the Next
			// button, which shows while matching runs.
			base.View.GetControl<EntryGrid>("FMatchSchedule").SetProgressBar(false);
			((Control)base.View.GetControl<Button>("FNext")).SetCustomPropertyValue("ShowProgressBar", true);
			// Must come before everything below, since the config lookup, the date loading and the
			// binding all read it.
			_autoMatchStencil = new Ap_AutoMatchStencil(base.View.Model, base.View.Model.DataObject);
			// The first config found for the current match type supplies the form id that the
			// schemes are queried from.
			MatchTypeConfig matchTypeConfig = (from m in MatchServiceHelper.GetMatchTypeConfigs(base.View.Context, $"t_AP_MatchTypeConfig.FMatchType = '{_autoMatchStencil.FMatchType}'")
				select m).FirstOrDefault();
			// By default only schemes with document status 'C' and forbid status 'A' are listed,
			// with no explicit order.
			QueryBuilderParemeter paremeter = new QueryBuilderParemeter
			{
				FormId = matchTypeConfig.MatchSchemeFromId,
				SelectItems = SelectorItemInfo.CreateItems("FMatchSchemeID"),
				FilterClauseWihtKey = " FDOCUMENTSTATUS='C' and FFORBIDSTATUS='A' "
			};
			// Match types "1" and "3" also require FJOINWIZARDMATCH = '1' and sort by FSEQNO, then
			// scheme id, so the default grid order follows the schemes' own sequence.
			if (_autoMatchStencil.FMatchType == "1" || _autoMatchStencil.FMatchType == "3")
			{
				paremeter.SelectItems = SelectorItemInfo.CreateItems("FMatchSchemeID,FSEQNO");
				paremeter.FilterClauseWihtKey = " FDOCUMENTSTATUS='C' and FFORBIDSTATUS='A' AND FJOINWIZARDMATCH='1' ";
				paremeter.OrderByClauseWihtKey = " FSEQNO,FMATCHSCHEMEID ASC";
			}
			DynamicObjectCollection dySchemes = QueryServiceHelper.GetDynamicObjectCollection(base.View.Context, paremeter);
			// Organizations on which the user holds the permission item with this fixed id for
			// this form.
			List<long> matchScope = CommonServiceHelper.GetPermissionOrgIdList(base.View.Context, base.View.Model.BusinessInfo.GetForm().Id, "59c5e82ba0344251b3a27d24f7627ea5");
			DynamicObject dyUser = null;
			// Must run before BindDataToPage, because binding keeps only organizations found in
			// _startDateInfos.
			SetSettleOrgInfo(matchScope);
			// A failed load of saved user parameters is swallowed; dyUser stays null and the
			// defaults are bound instead.
			try
			{
				dyUser = UserParamterServiceHelper.Load(base.Context, base.View.Model.BusinessInfo, base.Context.UserId, base.View.Model.BusinessInfo.GetForm().Id);
			}
			catch (Exception)
			{
			}
			BindDataToPage(dyUser, dySchemes, matchScope);
			((Control)base.View.GetControl<Panel>("FSchedulePanel")).Visible = false;
		}

		public override void OnInitialize(InitializeEventArgs e)
		{
			// Double-click must be enabled on the scheme grid or EntityRowDoubleClick never fires
			// for it; the value-changed rule drives the panel switching.
			base.OnInitialize(e);
			base.View.GetControl<EntryGrid>("FMatchSchemeEntry").SetFireDoubleClickEvent(fired: true);
			AddFieldDataChangedEventHandler();
		}

		public override void EntityRowDoubleClick(EntityRowClickEventArgs e)
		{
			OpenSchemeDetail(e);
		}

		/// <summary>
		/// Re-arms the result query for the parameters of the last run, discarding earlier record
		/// ids and messages before GetReturnInfo fills them again.
		/// </summary>
		private void ReGetReturnInfo()
		{
			_isAllorQuty = true;
			_recordIds = new List<long>();
			_results = new OperationResult();
			GetReturnInfo();
		}

		public override void ButtonClick(ButtonClickEventArgs e)
		{
			// Only the four result buttons are handled; any other key falls through and does
			// nothing.
			string key = e.Key;
			if (!(key == "FVIEWMATCHBILL"))
			{
				if (key == "FMATCHRECORD")
				{
					ReGetReturnInfo();
					MatchCalParameters para = new MatchCalParameters
					{
						MatchType = _autoMatchStencil.FMatchType
					};
					// All record ids go under an empty bill key, so the record list is filtered
					// only by these ids and the match type.
					para.CallBillInfo.Add("", _recordIds);
					BaseFunction.ShowMAtchRecordList(base.View, para);
				}
				else
				{
					if (!(key == "FSPECIALMATCH"))
					{
						if (key == "FVIEWCHECKRESULT")
						{
							ShowCheckResult();
						}
						return;
					}
					// Special matching opens as a modal form whose form id comes from the match
					// type config.
					MatchTypeConfig matchType = (from m in MatchServiceHelper.GetMatchTypeConfigs(base.View.Context, $"FMatchType = '{_autoMatchStencil.FMatchType}'")
						select m).FirstOrDefault();
					DynamicFormShowParameter showParameter = new DynamicFormShowParameter();
					showParameter.FormId = matchType.SpecialMatchFromId;
					showParameter.OpenStyle.ShowType = ShowType.Modal;
					base.View.ShowForm(showParameter);
				}
			}
			else
			{
				// Queries the results again so the message reflects the current state, not a
				// cached one.
				ReGetReturnInfo();
				ShowMessage(_results);
			}
		}

		public override void BeforeUpdateValue(BeforeUpdateValueEventArgs e)
		{
			base.BeforeUpdateValue(e);
			// Rejects a generation date that is earlier than the selected organizations allow.
			SetGenBussinessWhenBeforeUpdate(e);
		}

		public override void WizardStepChanging(WizardStepChangingEventArgs e)
		{
			// There is no old step on the first display, so nothing is validated.
			if (e.OldWizardStep == null)
			{
				return;
			}
			string key = e.OldWizardStep.Key;
			if (!(key == "FWizard0"))
			{
				if (!(key == "FWizard1"))
				{
					// Going back from the result step skips straight to the first step, so the
					// progress step is never re-entered backwards.
					if (key == "FWizard3")
					{
						if (e.UpDownEnum == UpDownEnum.Up)
						{
							e.JumpWizardStepKey = "FWizard0";
						}
					}
					return;
				}
				// Progress per organization is reset whenever FWizard1 is left, so a new run never
				// averages in stale percentages.
				org_progress = new Dictionary<long, int>();
				if (e.UpDownEnum != UpDownEnum.Down)
				{
					// When going back with the timed method, the Next caption that was changed to
					// "create timing" on entering is restored.
					if (!(_autoMatchStencil.FMatchMethodRadioGroup == "2"))
					{
						return;
					}
					((Control)base.View.GetControl<Button>("FNext")).Text = ResManager.LoadKDString("下一步", "003192000019804", SubSystemType.FIN);
					return;
				}
				// Both the generation date and the end date must pass IsValidDate before anything
				// else is checked.
				if (!(Convert.ToDateTime(base.View.Model.GetValue("FGenDate")).IsValidDate()) || !(Convert.ToDateTime(base.View.Model.GetValue("FDateMatch")).IsValidDate()))
				{
					e.Cancel = true;
				}
				else if (base.View.Model.GetValue("FStartDate") != null && DateTime.Compare(Convert.ToDateTime(base.View.Model.GetValue("FStartDate")), Convert.ToDateTime(base.View.Model.GetValue("FDateMatch"))) > 0)
				{
					base.View.ShowMessage(ResManager.LoadKDString("开始日期不能大于结束日期", "003249000003739", SubSystemType.FIN), MessageBoxOptions.OK);
					e.Cancel = true;
				}
				else if (_autoMatchStencil.FMatchMethodRadioGroup == "2")
				{
					// A timed job needs a task name, because it becomes the schedule's name in
					// CreateSchedule.
					if (string.IsNullOrEmpty(_autoMatchStencil.FTaskName))
					{
						base.View.ShowErrMessage(ResManager.LoadKDString("以下必录项不能为空：[任务名称] ", "003192000019805", SubSystemType.FIN), "");
						e.Cancel = true;
					}
					else
					{
						// The timing rows, the scheme rows and the schedule are only written after
						// the user confirms with Yes; the wizard then closes. The timing rows must
						// exist before the schedule that points at them by _matchTaskId.
						base.View.ShowMessage(ResManager.LoadKDString("请确认是否创建定时核销？创建成功后，请到执行计划列表中查看任务执行状态。", "003192000019806", SubSystemType.FIN), MessageBoxOptions.YesNo, delegate(MessageBoxResult result)
						{
							if (result == MessageBoxResult.Yes)
							{
								InsertTimingMatch();
								InsertTimingMatchScheme();
								CreateSchedule();
								base.View.Close();
							}
							else
							{
								if (result == MessageBoxResult.No)
								{
									e.Cancel = true;
								}
							}
						});
						// Set right away so that the wizard stays on this step while the
						// confirmation box is open.
						e.Cancel = true;
					}
				}
				else
				{
					// Saves the current selections as user parameters, so the next opening takes
					// the BindDataHasUserHistory path.
					UserParamterServiceHelper.Save(base.Context, base.View.BusinessInfo, base.View.Model.DataObject, base.View.Model.BusinessInfo.GetForm().Id, base.Context.UserId, "");
					// If the tasks started, every navigation button is locked and the progress bar
					// starts; OnQueryProgressValue re-enables only Finish when done.
					if (CallCalService())
					{
						((Control)base.View.GetControl<Button>("FCancel")).Enabled = false;
						((Control)base.View.GetControl<Button>("FFinish")).Enabled = false;
						((Control)base.View.GetControl<Button>("FNext")).Enabled = false;
						((Control)base.View.GetControl<Button>("FPrevious")).Enabled = false;
						base.View.GetControl<ProgressBar>("FProgressBar").Start(2);
						// Arms GetReturnInfo so that the finished run's results are fetched once.
						_isAllorQuty = true;
						_recordIds = new List<long>();
						_results = new OperationResult();
					}
					else
					{
						e.Cancel = true;
					}
				}
			}
			else if (e.UpDownEnum == UpDownEnum.Down)
			{
				// The first step needs at least one organization and one scheme selected.
				if (!OneWizaidCheck())
				{
					e.Cancel = true;
				}
				else
				{
					DateTime minbussDate = default(DateTime);
					DateTime newGenbussiDate = Convert.ToDateTime(base.View.Model.GetValue("FGenDate"));
					// Instead of blocking, a generation date below the minimum of the selected
					// organizations is raised to that minimum.
					if (!checkIsPassGenDate(newGenbussiDate, out minbussDate))
					{
						base.View.Model.SetValue("FGenDate", minbussDate);
					}
					if (_autoMatchStencil.FMatchMethodRadioGroup == "2")
					{
						((Control)base.View.GetControl<Button>("FNext")).Text = ResManager.LoadKDString("创建定时", "003192000019803", SubSystemType.FIN);
					}
				}
			}
		}

		public override void OnQueryProgressValue(QueryProgressValueEventArgs e)
		{
			e.Caption = ResManager.LoadKDString("正在进行核销", "003176000001819", SubSystemType.FIN);
			foreach (KeyValuePair<Ap_AutoMatchStencil.Organization, string> task in _tasks)
			{
				// A task value of a single space is treated as having no task; such organizations
				// are not polled and get no progress entry.
				SimplifySimpleComputeTask computeTask = ((!(task.Value != " ")) ? null : MatchServiceHelper.GetSimplifyTask(base.View.Context, task.Value));
				// The schedule row is found by organization id; CallCalService adds each _tasks
				// entry together with its row.
				Ap_AutoMatchStencil.FMatchSchedule schedule = _autoMatchStencil.FMatchScheduleList.Where((Ap_AutoMatchStencil.FMatchSchedule r) => r.FSettOrgId_Id == task.Key.Id).FirstOrDefault();
				if (computeTask != null)
				{
					if (!org_progress.Keys.Contains(schedule.FSettOrgId_Id))
					{
						org_progress.Add(schedule.FSettOrgId_Id, 0);
					}
					// Status values 3, 4 and 5 count as finished and pin the row at 100; otherwise
					// the task's own progress is copied.
					if (computeTask.Status == (ComputeStatus)3 || computeTask.Status == (ComputeStatus)4 || computeTask.Status == (ComputeStatus)5)
					{
						schedule.FSchedule = 100L;
						org_progress[schedule.FSettOrgId_Id] = 100;
					}
					else
					{
						schedule.FSchedule = computeTask.Progress;
						org_progress[schedule.FSettOrgId_Id] = computeTask.Progress;
					}
					// The caption shows the last non-empty progress text reported by any task in
					// this poll.
					if (!string.IsNullOrEmpty(computeTask.ProgressDescri))
					{
						e.Caption = computeTask.ProgressDescri;
					}
				}
			}
			base.View.UpdateView("FMatchSchedule");
			// Overall value: 100 when every schedule row is at 100, otherwise the integer average
			// of org_progress. For example, two organizations at 40 and 75 give 115 / 2 = 57. It
			// is also 100 when there are no tasks or no progress entries.
			int value = 0;
			bool flag = true;
			foreach (Ap_AutoMatchStencil.FMatchSchedule scheduleRow in _autoMatchStencil.FMatchScheduleList)
			{
				if (scheduleRow.FSchedule < 100)
				{
					flag = false;
					break;
				}
			}
			if (!flag)
			{
				if (_tasks.Count > 0)
				{
					value = ((org_progress.Count <= 0) ? 100 : (org_progress.Values.Sum() / org_progress.Count));
				}
				else
				{
					value = 100;
				}
			}
			else
			{
				value = 100;
			}
			e.Value = value;
			// On completion it forces the jump to the result step, enables Finish and fetches the
			// results. The _isAllorQuty gate keeps later polls from querying again.
			if (value >= 100)
			{
				base.View.JumpToWizardStep("FWizard3", jumpForce: true);
				((Control)base.View.GetControl<Button>("FFinish")).Enabled = true;
				GetReturnInfo();
			}
		}

		/// <summary>
		/// Writes the given text to t_ar_test through a parameter, storing an empty string for
		/// null.
		/// </summary>
		private void InsertLogDebug(Context ctx, string strTest)
		{
			string sSql = "Insert into t_ar_test (FTest) values (@FTest) ";
			List<SqlParam> paramList = new List<SqlParam>
			{
				new SqlParam("@FTest", KDDbType.String, strTest ?? string.Empty)
			};
			DBServiceHelper.Execute(ctx, sSql, paramList);
		}

		/// <summary>
		/// Maps the opening wizard form to the form of its matching scheme; any other form id gives
		/// an empty string. It is virtual so other wizards can add mappings.
		/// </summary>
		protected virtual string GetBusenessObjFormID()
		{
			string currentFormID = base.View.OpenParameter.FormId;
			string result = "";
			if (currentFormID != null)
			{
				switch (currentFormID)
				{
				case "AP_PayMatck":
					result = "AP_MatchScheme";
					break;
				case "AP_BillingMatck":
					result = "AP_BillingMatchScheme";
					break;
				case "AR_Matck":
					result = "AR_MatchScheme";
					break;
				case "AR_BillingMatck":
					result = "AR_BillingMatchScheme";
					break;
				case "ER_MatchWizard":
					result = "ER_MatchScheme";
					break;
				}
			}
			return result;
		}

		private void OpenSchemeDetail(EntityRowClickEventArgs e)
		{
			// Only rows of the scheme grid open a scheme; double-clicks on other grids are
			// ignored.
			if (!e.Key.EqualsIgnoreCase("FMatchSchemeEntry"))
			{
				return;
			}
			string matchFormID = GetBusenessObjFormID();
			// Viewing requires the functional permission on the scheme form, checked before the
			// form is opened.
			if (!CheckPerssionViewByID(matchFormID))
			{
				base.View.ShowErrMessage(ResManager.LoadKDString("您没有核销方案的查看权限！", "003176000009201", SubSystemType.FIN), "");
				return;
			}
			BillShowParameter showParam = new BillShowParameter();
			showParam.FormId = GetBusenessObjFormID();
			showParam.ParentPageId = base.View.PageId;
			showParam.Status = OperationStatus.VIEW;
			showParam.AllowNavigation = false;
			showParam.OpenStyle.ShowType = ShowType.Modal;
			// The scheme's primary key is the base data id held in FMatchSchemeID of the clicked
			// row; the scheme opens read-only and modal, with navigation off.
			showParam.PKey = base.View.Model.GetBaseDataID("FMatchSchemeID", e.Row).ToString();
			base.View.ShowForm(showParam);
		}

		/// <summary>
		/// Sets FStartDate to the latest start date among the selected organizations. Because
		/// startDate begins at its default, the latest date wins even when row 0 is not selected.
		/// Each selected organization must have an entry in _startDateInfos or the lookup throws.
		/// </summary>
		private void setStartDate()
		{
			DateTime startDate = default(DateTime);
			for (int index = 0; index < _autoMatchStencil.FOrgEntryList.Count; index++)
			{
				if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(_autoMatchStencil.FOrgEntryList) && _autoMatchStencil.FOrgEntryList[index].FSelectOrg && _autoMatchStencil.FOrgEntryList[index].FOrgId_Id > 0)
				{
					DateTime tmpDate = _startDateInfos[_autoMatchStencil.FOrgEntryList[index].FOrgId_Id];
					if (index == 0)
					{
						startDate = tmpDate;
					}
					if (tmpDate > startDate)
					{
						startDate = tmpDate;
					}
				}
			}
			Model.SetValue("FStartDate", startDate);
		}

		/// <summary>
		/// Every success entry is renamed to the "match succeeded" title, and every validation
		/// error becomes a failed entry. If both are empty, one prompt saying there is no data to
		/// match is shown instead.
		/// </summary>
		private void ShowMessage(IOperationResult operationResult)
		{
			OperateResultCollection operationResultCollecton = new OperateResultCollection();
			foreach (OperateResult singleMessage in operationResult.OperateResult)
			{
				singleMessage.Name = ResManager.LoadKDString("核销成功", "003182000009431", SubSystemType.FIN);
				operationResultCollecton.Add(singleMessage);
			}
			foreach (ValidationErrorInfo validationErrorInfo in operationResult.ValidationErrors)
			{
				OperateResult opResult = new OperateResult
				{
					Message = validationErrorInfo.Message,
					Name = validationErrorInfo.Title,
					MessageType = MessageType.Normal,
					SuccessStatus = false
				};
				operationResultCollecton.Add(opResult);
			}
			if (operationResultCollecton.Count <= 0)
			{
				operationResultCollecton.Add(new OperateResult
				{
					Message = ResManager.LoadKDString("没有可核销的数据", "003192000014661", SubSystemType.FIN),
					Name = ResManager.LoadKDString("提示", "003192000014662", SubSystemType.FIN),
					MessageType = MessageType.Prompt,
					SuccessStatus = true
				});
			}
			base.View.ShowOperateResult(operationResultCollecton, "BOS_BatchTips");
		}

		/// <summary>
		/// The report label is cleared on every call. The service is only queried when the gate is
		/// armed, and the gate is cleared first so repeated polls at 100 do not query again.
		/// </summary>
		private void GetReturnInfo()
		{
			((Control)base.View.GetControl("FReportLabel")).Text = "";
			try
			{
				if (_isAllorQuty)
				{
					_isAllorQuty = false;
					MatchServiceHelper.GetReturnInfo(base.View.Context, _matchParas, _results, _recordIds);
				}
			}
			catch (Exception ex)
			{
				// A query failure is recorded as a SysError validation error in _results, so it
				// surfaces through ShowMessage instead of propagating.
				_results.ValidationErrors.Add(new ValidationErrorInfo("", "", 0, 0, "10", ex.Message, "", ErrorLevel.SysError));
			}
		}

		private bool CallCalService()
		{
			// When any selected organization is locked, NetworkControl has already shown the
			// reasons and no task is started.
			if (!NetworkControl())
			{
				try
				{
					// Each run starts with an empty task map and an empty schedule grid, so only
					// the organizations started now are polled.
					_tasks = new Dictionary<Ap_AutoMatchStencil.Organization, string>();
					_autoMatchStencil.FMatchScheduleList.Clear();
					if (_autoMatchStencil.FMatchScheduleList.Count > 0)
					{
						_autoMatchStencil.FMatchScheduleList.RemoveAt(0);
					}
					DynamicObjectType typeSchedule = base.View.Model.BusinessInfo.GetEntity("FMatchSchedule").DynamicObjectType;
					Ap_AutoMatchStencil.FMatchSchedule schedule = null;
					_matchParas = new List<MatchParameters>();
					// The selected scheme ids are taken in grid order and shared by every
					// organization, so moving a row changes the order the service receives.
					List<object> selectedSchemeId = _autoMatchStencil.FMatchSchemeEntryList.Where((Ap_AutoMatchStencil.FMatchSchemeEntry r) => r.FSelectScheme).Select((Ap_AutoMatchStencil.FMatchSchemeEntry r) => (object)r.FMatchSchemeID_Id).ToList();
					foreach (Ap_AutoMatchStencil.FOrgEntry orgItem in _autoMatchStencil.FOrgEntryList)
					{
						if (orgItem.FSelectOrg && orgItem.FOrgId_Id > 0)
						{
							MatchParameters para = new MatchParameters();
							para.SettOrgId = orgItem.FOrgId_Id;
							para.SettOrg = (NameNumberView)orgItem.FOrgId;
							para.iMatchType = 2;
							// When no contact units are chosen, they come from the user's data
							// rules: suppliers for match types "1" and "2", customers otherwise.
							// If the data rule filter is empty, ContactUnitId is left as
							// constructed.
							if (orgItem.FContactUnitId.Count == 0)
							{
								if (_autoMatchStencil.FMatchType == "1" || _autoMatchStencil.FMatchType == "2")
								{
									GetSupplierByDataRule(para, orgItem.FOrgId_Id);
								}
								else
								{
									GetCustomerByDataRule(para, orgItem.FOrgId_Id);
								}
							}
							else
							{
								para.ContactUnitId = orgItem.FContactUnitId.Select((DynamicObject item) => Convert.ToInt64(item["FContactUnitId_Id"])).ToList();
							}
							para.MultCurrencyId = (from item in orgItem.FMultCurrencyId
								select item["FMultCurrencyId_Id"]).ToList();
							para.SelectedSchemeId = selectedSchemeId;
							// For match type "3", records are generated in batches only when the
							// BATCHMATCHCOUNT system profile value is above zero.
							if (_autoMatchStencil.FMatchType == "3")
							{
								DynamicObjectCollection sysparams = MatchServiceHelper.GetSystemprofile(base.View.Context, "BATCHMATCHCOUNT");
								if (sysparams.Count > 0 && Convert.ToInt64(sysparams[0]["FVALUE"]) > 0)
								{
									para.BatchGeneRecord = true;
								}
							}
							para.MatchType = _autoMatchStencil.FMatchType;
							para.SpecialMatch = false;
							para.UserId = base.View.Context.UserId;
							para.MatchFromId = base.View.Model.BusinessInfo.GetForm().Id;
							para.GenBillDate = Convert.ToDateTime(base.View.Model.GetValue("FGenDate"));
							// The service receives the day after the chosen end date as the match
							// bill date.
							para.MatchBillDate = Convert.ToDateTime(base.View.Model.GetValue("FDateMatch")).AddDays(1.0);
							para.MatchStartDate = Convert.ToDateTime(base.View.Model.GetValue("FStartDate"));
							// Starts the server match for this organization and returns its task
							// id. The id, a new schedule row and the parameters are recorded
							// together so that polling and result queries line up.
							string taskId = MatchServiceHelper.Match(base.View.Context, para);
							_tasks.Add(orgItem.FOrgId, taskId);
							schedule = new Ap_AutoMatchStencil.FMatchSchedule(base.View.Model, new DynamicObject(typeSchedule));
							_autoMatchStencil.FMatchScheduleList.Add(schedule);
							schedule.FSettOrgId_Id = orgItem.FOrgId_Id;
							schedule.FTaskId = taskId;
							_matchParas.Add(para);
						}
					}
					base.View.UpdateView("FMatchSchedule");
					return true;
				}
				catch (CommunicationException)
				{
					base.View.ShowErrMessage(ResManager.LoadKDString("后台服务没有启动，请先启动后台服务，再进行核销！", "003192000021400", SubSystemType.FIN), "");
					return false;
				}
				catch (Exception ex2)
				{
					throw ex2;
				}
			}
			return false;
		}

		/// <summary>
		/// Returns true when any selected organization is busy with special matching or with
		/// special write-off. Both checks always run, so the user sees every blocked organization
		/// in one result list.
		/// </summary>
		private bool NetworkControl()
		{
			bool cancel = false;
			List<long> orgList = (from r in _autoMatchStencil.FOrgEntryList
				where r.FSelectOrg
				select r.FOrgId_Id).ToList();
			Dictionary<long, bool> orgLock = MatchServiceHelper.SpecialNetworkControl(base.View.Context, orgList, new string[1]
			{
				_autoMatchStencil.FMatchType
			});
			OperateResultCollection opResultColl = new OperateResultCollection();
			foreach (KeyValuePair<long, bool> networkOrg in orgLock)
			{
				if (!networkOrg.Value)
				{
					continue;
				}
				// The organization name for the message is taken from the organization grid row
				// with the locked id.
				LocaleValue orgName = _autoMatchStencil.FOrgEntryList.Where((Ap_AutoMatchStencil.FOrgEntry r) => r.FOrgId_Id == networkOrg.Key).Select((Ap_AutoMatchStencil.FOrgEntry r) => r.FOrgId.Name).FirstOrDefault();
				OperateResult opRlt = new OperateResult
				{
					Message = string.Format(ResManager.LoadKDString("结算组织【{0}】正在特殊业务核销中！", "003176000001822", SubSystemType.FIN), orgName),
					Name = ResManager.LoadKDString("核销失败", "003176000001825", SubSystemType.FIN),
					MessageType = MessageType.Normal,
					SuccessStatus = false
				};
				opResultColl.Add(opRlt);
			}
			orgLock = MatchServiceHelper.WriteOffNetworkControl(base.View.Context, orgList, new string[1]
			{
				_autoMatchStencil.FMatchType
			});
			foreach (KeyValuePair<long, bool> writeOffOrg in orgLock)
			{
				if (!writeOffOrg.Value)
				{
					continue;
				}
				LocaleValue writeOffOrgName = _autoMatchStencil.FOrgEntryList.Where((Ap_AutoMatchStencil.FOrgEntry r) => r.FOrgId_Id == writeOffOrg.Key).Select((Ap_AutoMatchStencil.FOrgEntry r) => r.FOrgId.Name).FirstOrDefault();
				OperateResult writeOffResult = new OperateResult
				{
					Message = string.Format(ResManager.LoadKDString("结算组织【{0}】正在特殊业务转销中！", "003192000017760", SubSystemType.FIN), writeOffOrgName),
					Name = ResManager.LoadKDString("核销失败", "003176000001825", SubSystemType.FIN),
					MessageType = MessageType.Normal,
					SuccessStatus = false
				};
				opResultColl.Add(writeOffResult);
			}
			if (opResultColl.Count > 0)
			{
				base.View.ShowOperateResult(opResultColl, "BOS_BatchTips");
				cancel = true;
			}
			return cancel;
		}

		public override void EntryBarItemClick(BarItemClickEventArgs e)
		{
			// Moving up is ignored on the first row and moving down on the last, so ExchangeData
			// never leaves the list bounds.
			int iRow = base.View.Model.GetEntryCurrentRowIndex("FMatchSchemeEntry");
			string barItemKey = e.BarItemKey;
			if (!(barItemKey == "tbMoveUp"))
			{
				if (barItemKey == "tbMoveDown" && iRow < base.View.Model.GetEntryRowCount("FMatchSchemeEntry") - 1)
				{
					ExchangeData(iRow, bMoveUp: false);
				}
			}
			else if (iRow > 0)
			{
				ExchangeData(iRow, bMoveUp: true);
			}
		}

		/// <summary>
		/// Moves a scheme row one place, then numbers FSeqId 1..n in list order. For example, rows
		/// A, B, C with C moved up become A, C, B numbered 1, 2, 3. That FSeqId is what
		/// InsertTimingMatchScheme stores.
		/// </summary>
		private void ExchangeData(int iRow, bool bMoveUp)
		{
			Ap_AutoMatchStencil.FMatchSchemeEntry schemeEntry = _autoMatchStencil.FMatchSchemeEntryList[iRow];
			_autoMatchStencil.FMatchSchemeEntryList.Remove(schemeEntry);
			long schemeId = schemeEntry.FMatchSchemeID_Id;
			bool isSelected = schemeEntry.FSelectScheme;
			_autoMatchStencil.FMatchSchemeEntryList.Insert(bMoveUp ? (iRow - 1) : (iRow + 1), schemeEntry);
			schemeEntry.FSelectScheme = isSelected;
			schemeEntry.FMatchSchemeID_Id = schemeId;
			int newSequenCeId = 1;
			foreach (Ap_AutoMatchStencil.FMatchSchemeEntry entry in _autoMatchStencil.FMatchSchemeEntryList)
			{
				entry.FSeqId = newSequenCeId;
				newSequenCeId++;
			}
		}

		private bool OneWizaidCheck()
		{
			if (!_autoMatchStencil.FOrgEntryList.Any((Ap_AutoMatchStencil.FOrgEntry o) => o.FSelectOrg))
			{
				base.View.ShowErrMessage(ResManager.LoadKDString("请选择一个结算组织！", "003176000001828", SubSystemType.FIN), "");
				return false;
			}
			if (!_autoMatchStencil.FMatchSchemeEntryList.Any((Ap_AutoMatchStencil.FMatchSchemeEntry o) => o.FSelectScheme))
			{
				base.View.ShowErrMessage(ResManager.LoadKDString("请选择一个核销方案！", "003176000001831", SubSystemType.FIN), "");
				return false;
			}
			return true;
		}

		/// <summary>
		/// Earliest allowed generation date per organization. It is exposed so subclasses can read
		/// or replace it.
		/// </summary>
		protected Dictionary<long, DateTime> CloseDateValueByOrgID
		{
			get
			{
				return _closeDateValueByOrgID;
			}
			set
			{
				_closeDateValueByOrgID = value;
			}
		}

		private void SetSettleOrgInfo(List<long> orgIds)
		{
			// The permitted organizations must be stored first, because the date lookups below
			// receive them.
			_permitSettlesOrgIds = orgIds;
			SetStartDateAndCloseDateInfo();
		}

		/// <summary>
		/// Close dates go in first as the day after closing, then start dates are added with
		/// AddWithoutExists. An organization closed through day 30 thus gets day 31, and an
		/// organization never closed gets its start date.
		/// </summary>
		protected virtual void SetStartDateAndCloseDateInfo()
		{
			_closeDateInfos = GetOrgLastestCloseAccountDate(_permitSettlesOrgIds, _autoMatchStencil.FMatchType);
			_startDateInfos = GetOrgStartDate(_permitSettlesOrgIds, _autoMatchStencil.FMatchType);
			_closeDateValueByOrgID = new Dictionary<long, DateTime>();
			foreach (KeyValuePair<long, DateTime> closeDateValue in _closeDateInfos)
			{
				_closeDateValueByOrgID.Add(closeDateValue.Key, closeDateValue.Value.AddDays(1.0));
			}
			foreach (KeyValuePair<long, DateTime> startDateValue in _startDateInfos)
			{
				_closeDateValueByOrgID.AddWithoutExists(startDateValue.Key, startDateValue.Value);
			}
		}

		/// <summary>
		/// The base class returns no close dates; subclasses supply them for their own ledgers.
		/// </summary>
		protected virtual Dictionary<long, DateTime> GetOrgLastestCloseAccountDate(List<long> settleOrgs, string matchType)
		{
			return new Dictionary<long, DateTime>();
		}

		/// <summary>
		/// The base class returns no start dates, so without an override no organization passes the
		/// binding filter and the organization grid stays empty.
		/// </summary>
		protected virtual Dictionary<long, DateTime> GetOrgStartDate(List<long> settleOrgs, string matchType)
		{
			return new Dictionary<long, DateTime>();
		}

		protected void SetGenBussinessWhenBeforeUpdate(BeforeUpdateValueEventArgs e)
		{
			if (!e.Key.Equals("FGenDate"))
			{
				return;
			}
			// An unparsable value leaves newValue at DateTime's minimum, which is below any
			// nonzero minimum and so gets rejected.
			DateTime.TryParse(Convert.ToString(e.Value), out var newValue);
			DateTime tt = default(DateTime);
			// With no organization selected there is no minimum to check, so any date is accepted.
			if (!_autoMatchStencil.FOrgEntryList.Any((Ap_AutoMatchStencil.FOrgEntry o) => o.FSelectOrg))
			{
				return;
			}
			if (!checkIsPassGenDate(newValue, out tt))
			{
				// The message names the minimum date in the wording for the current match type.
				string tip = " ";
				string text = GetShowInfo();
				tip = string.Format(text, tt.ToShortDateString());
				base.View.ShowMessage(tip, MessageBoxType.Notice);
				e.Cancel = true;
			}
		}

		/// <summary>
		/// The minimum is the largest CloseDateValueByOrgID value among the selected organizations
		/// that have a start date. For example, minimums of day 5 and day 12 give day 12, so day 10
		/// is rejected and day 12 is accepted. When no organization qualifies, the minimum stays at
		/// its default and everything passes.
		/// </summary>
		private bool checkIsPassGenDate(DateTime newValue, out DateTime genMinBussDate)
		{
			DateTime tt = default(DateTime);
			foreach (Ap_AutoMatchStencil.FOrgEntry orgEntryLst in _autoMatchStencil.FOrgEntryList)
			{
				if (orgEntryLst.FSelectOrg && _startDateInfos.Any((KeyValuePair<long, DateTime> o) => o.Key == orgEntryLst.FOrgId_Id) && tt < CloseDateValueByOrgID[orgEntryLst.FOrgId_Id])
				{
					tt = CloseDateValueByOrgID[orgEntryLst.FOrgId_Id];
				}
			}
			genMinBussDate = tt;
			if (newValue < tt)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Picks the message for the kind of bill being generated: match types "2", "4" and "1"
		/// have their own text, and any other type uses the receivable matching text.
		/// </summary>
		private string GetShowInfo()
		{
			string tip = "";
			if (_autoMatchStencil.FMatchType == "2")
			{
				tip = ResManager.LoadKDString("自动产生应付单的业务日期需要大于等于{0}。", "003176000009202", SubSystemType.FIN);
			}
			else if (_autoMatchStencil.FMatchType == "4")
			{
				tip = ResManager.LoadKDString("自动产生应收单的业务日期需要大于等于{0}。", "003176000009203", SubSystemType.FIN);
			}
			else if (_autoMatchStencil.FMatchType == "1")
			{
				tip = ResManager.LoadKDString("自动产生应付核销单的业务日期需要大于等于{0}。", "003176000009204", SubSystemType.FIN);
			}
			else
			{
				tip = ResManager.LoadKDString("自动产生应收核销单的业务日期需要大于等于{0}。", "003176000009205", SubSystemType.FIN);
			}
			return tip;
		}

		/// <summary>
		/// Checks the functional permission with this fixed permission item id on the given form
		/// under the current subsystem, with permission control switched on.
		/// </summary>
		protected bool CheckPerssionViewByID(string periMissionFormID)
		{
			string formPermissionPkId = "6e44119a58cb4a8e86f6c385e14a17ad";
			BusinessObject targetForm = new BusinessObject();
			targetForm.Id = periMissionFormID;
			targetForm.SubSystemId = base.View.OpenParameter.SubSystemId;
			targetForm.PermissionControl = 1;
			PermissionAuthResult res = PermissionServiceHelper.FuncPermissionAuth(base.Context, targetForm, formPermissionPkId);
			return res.Passed;
		}

		private void BindDataToPage(DynamicObject dyUser, DynamicObjectCollection dySchemes, List<long> orgs)
		{
			// Without saved user parameters the defaults are bound; otherwise the saved layout is
			// restored and merged with what is currently available.
			if (dyUser == null)
			{
				BindDataNoUserHistory(dySchemes, orgs);
			}
			else
			{
				BindDataHasUserHistory(dyUser, dySchemes, orgs);
			}
		}

		/// <summary>
		/// Lists each permitted organization that has a start date, selecting only the user's
		/// current organization. Every queried scheme is selected and numbered in query order.
		/// </summary>
		private void BindDataNoUserHistory(DynamicObjectCollection dySchemes, List<long> orgs)
		{
			int sequenceNum = 1;
			DynamicObjectType typeOrg = base.View.Model.BusinessInfo.GetEntity("FOrgEntry").DynamicObjectType;
			Ap_AutoMatchStencil.FOrgEntry orgEntries = null;
			_autoMatchStencil.FOrgEntryList.Clear();
			foreach (long j in orgs)
			{
				if (_startDateInfos.Any((KeyValuePair<long, DateTime> p) => p.Key == j))
				{
					orgEntries = new Ap_AutoMatchStencil.FOrgEntry(base.View.Model, new DynamicObject(typeOrg));
					_autoMatchStencil.FOrgEntryList.Add(orgEntries);
					orgEntries.FOrgId_Id = j;
					orgEntries.FSelectOrg = j == base.View.Context.CurrentOrganizationInfo.ID;
				}
			}
			DynamicObjectType typeScheme = base.View.Model.BusinessInfo.GetEntity("FMatchSchemeEntry").DynamicObjectType;
			Ap_AutoMatchStencil.FMatchSchemeEntry schemeEntries = null;
			_autoMatchStencil.FMatchSchemeEntryList.Clear();
			foreach (DynamicObject scheme in dySchemes)
			{
				schemeEntries = new Ap_AutoMatchStencil.FMatchSchemeEntry(base.View.Model, new DynamicObject(typeScheme));
				_autoMatchStencil.FMatchSchemeEntryList.Add(schemeEntries);
				schemeEntries.FMatchSchemeID_Id = Convert.ToInt64(scheme["FMatchSchemeID"]);
				schemeEntries.FSelectScheme = true;
				schemeEntries.FSeqId = sequenceNum;
				sequenceNum++;
			}
		}

		/// <summary>
		/// Restores saved organizations that still have a start date. In edition 0 the saved
		/// selection is kept, and in every other edition all of them are selected. Permitted
		/// organizations not yet listed are then appended, and these are selected only in edition
		/// 1.
		/// </summary>
		private void BindDataHasUserHistory(DynamicObject dyUser, DynamicObjectCollection dySchemes, List<long> orgs)
		{
			int sequenceNum = 1;
			Ap_AutoMatchStencil userScheme = new Ap_AutoMatchStencil(dyUser);
			DynamicObjectType typeOrg = base.View.Model.BusinessInfo.GetEntity("FOrgEntry").DynamicObjectType;
			Ap_AutoMatchStencil.FOrgEntry orgEntries = null;
			_autoMatchStencil.FOrgEntryList.Clear();
			foreach (Ap_AutoMatchStencil.FOrgEntry org in userScheme.FOrgEntryList)
			{
				if (_startDateInfos.Any((KeyValuePair<long, DateTime> p) => p.Key == org.FOrgId_Id))
				{
					orgEntries = new Ap_AutoMatchStencil.FOrgEntry(base.View.Model, new DynamicObject(typeOrg));
					_autoMatchStencil.FOrgEntryList.Add(orgEntries);
					orgEntries.FOrgId_Id = org.FOrgId_Id;
					if (base.Context.ProductEdition == 0)
					{
						orgEntries.FSelectOrg = org.FSelectOrg;
					}
					else
					{
						orgEntries.FSelectOrg = true;
					}
				}
			}
			foreach (long j in orgs)
			{
				if (_startDateInfos.Any((KeyValuePair<long, DateTime> p) => p.Key == j) && !_autoMatchStencil.FOrgEntryList.Any((Ap_AutoMatchStencil.FOrgEntry p) => p.FOrgId_Id == j))
				{
					orgEntries = new Ap_AutoMatchStencil.FOrgEntry(base.View.Model, new DynamicObject(typeOrg));
					_autoMatchStencil.FOrgEntryList.Add(orgEntries);
					orgEntries.FOrgId_Id = j;
					if (base.Context.ProductEdition == 1)
					{
						orgEntries.FSelectOrg = true;
					}
				}
			}
			DynamicObjectType typeScheme = base.View.Model.BusinessInfo.GetEntity("FMatchSchemeEntry").DynamicObjectType;
			Ap_AutoMatchStencil.FMatchSchemeEntry schemeEntries = null;
			_autoMatchStencil.FMatchSchemeEntryList.Clear();
			// Saved schemes with a non-null scheme keep their saved sequence and selection,
			// whether or not the current query returned them.
			foreach (Ap_AutoMatchStencil.FMatchSchemeEntry scheme in userScheme.FMatchSchemeEntryList)
			{
				schemeEntries = new Ap_AutoMatchStencil.FMatchSchemeEntry(base.View.Model, new DynamicObject(typeScheme));
				if (scheme.FMatchSchemeID != null)
				{
					_autoMatchStencil.FMatchSchemeEntryList.Add(schemeEntries);
					schemeEntries.FMatchSchemeID_Id = scheme.FMatchSchemeID_Id;
					schemeEntries.FSeqId = scheme.FSeqId;
					schemeEntries.FSelectScheme = scheme.FSelectScheme;
				}
			}
			// New schemes are appended as selected, numbered after the restored rows. For example,
			// 3 restored rows and 2 new schemes give sequences 4 and 5.
			sequenceNum = _autoMatchStencil.FMatchSchemeEntryList.Count + 1;
			foreach (DynamicObject dy in dySchemes)
			{
				if (!_autoMatchStencil.FMatchSchemeEntryList.Any((Ap_AutoMatchStencil.FMatchSchemeEntry p) => p.FMatchSchemeID_Id == Convert.ToInt64(dy["FMatchSchemeID"])))
				{
					schemeEntries = new Ap_AutoMatchStencil.FMatchSchemeEntry(base.View.Model, new DynamicObject(typeScheme));
					_autoMatchStencil.FMatchSchemeEntryList.Add(schemeEntries);
					schemeEntries.FMatchSchemeID_Id = Convert.ToInt64(dy["FMatchSchemeID"]);
					schemeEntries.FSelectScheme = true;
					schemeEntries.FSeqId = sequenceNum;
					sequenceNum++;
				}
			}
		}

		/// <summary>
		/// Registers MatchMethodChanged on value changes of the method radio group and its two
		/// radio buttons on the header.
		/// </summary>
		private void AddFieldDataChangedEventHandler()
		{
			base.View.RuleContainer.AddPluginRule("FBillHead", RaiseEventType.ValueChanged, MatchMethodChanged, new string[3]
			{
				"FMatchMethodRadioGroup",
				"FDirectRadio",
				"FAutoRadio"
			});
		}

		private void MatchMethodChanged(BOSActionExecuteContext actionContext)
		{
			// A change raised without any data entity is ignored.
			if (actionContext == null || actionContext.DataEntities.OfType<DynamicObject>().Count() <= 0)
			{
				return;
			}
			// Method "2" hides the date panel, shows the schedule panel moved up to top 73 and
			// renames Next to "create timing". Any other method restores the date panel and the
			// "next" caption.
			if (_autoMatchStencil.FMatchMethodRadioGroup == "2")
			{
				((Control)base.View.GetControl<Panel>("FDatePanel")).Visible = false;
				((Control)base.View.GetControl<Panel>("FSchedulePanel")).Visible = true;
				((Control)base.View.GetControl<Panel>("FSchedulePanel")).SetTop(73);
				((Control)base.View.GetControl<Button>("FNext")).Text = ResManager.LoadKDString("创建定时", "003192000019803", SubSystemType.FIN);
			}
			else
			{
				((Control)base.View.GetControl<Panel>("FDatePanel")).Visible = true;
				((Control)base.View.GetControl<Panel>("FSchedulePanel")).Visible = false;
				((Control)base.View.GetControl<Button>("FNext")).Text = ResManager.LoadKDString("下一步", "003192000019804", SubSystemType.FIN);
			}
		}

		/// <summary>
		/// Builds one timing match row per selected organization, each with a fresh sequence id and
		/// the shared _matchTaskId. Contact unit and currency ids are joined with commas (for
		/// example "101,205"), giving an empty string when none are chosen.
		/// </summary>
		private void InsertTimingMatch()
		{
			List<TimingMatch> matches = new List<TimingMatch>();
			foreach (Ap_AutoMatchStencil.FOrgEntry orgItem in _autoMatchStencil.FOrgEntryList)
			{
				if (!orgItem.FSelectOrg)
				{
					continue;
				}
				TimingMatch match = new TimingMatch();
				match.FID = DBServiceHelper.GetSequenceInt64(base.Context, "T_AP_TIMINGMATCH", 1).FirstOrDefault();
				match.MatchTaskId = _matchTaskId;
				match.SettleOrgId = orgItem.FOrgId_Id;
				string contactUnitId = "";
				foreach (DynamicObject dyContactUnit in orgItem.FContactUnitId)
				{
					contactUnitId = contactUnitId + dyContactUnit["FContactUnitId_Id"].ToString() + ",";
				}
				contactUnitId = contactUnitId.TrimEnd(',');
				match.ContactUnitId = contactUnitId;
				string currencyId = "";
				foreach (DynamicObject dyCurrency in orgItem.FMultCurrencyId)
				{
					currencyId = currencyId + dyCurrency["FMultCurrencyId_Id"].ToString() + ",";
				}
				currencyId = currencyId.TrimEnd(',');
				match.CurrencyId = currencyId;
				match.MatchType = _autoMatchStencil.FMatchType;
				match.MatchFormId = base.View.BillBusinessInfo.GetForm().Id;
				matches.Add(match);
			}
			MatchServiceHelper.InsertTimingMatch(base.Context, matches);
		}

		/// <summary>
		/// Writes one row per selected scheme with its current FSeqId, so the timed run uses the
		/// grid order at the moment of confirmation.
		/// </summary>
		private void InsertTimingMatchScheme()
		{
			foreach (Ap_AutoMatchStencil.FMatchSchemeEntry schemeItem in _autoMatchStencil.FMatchSchemeEntryList)
			{
				if (schemeItem.FSelectScheme)
				{
					long entryId = DBServiceHelper.GetSequenceInt64(base.Context, "T_AP_TIMINGMATCHSCHEME", 1).FirstOrDefault();
					string matchTaskId = _matchTaskId;
					long schemeId = schemeItem.FMatchSchemeID_Id;
					long seqId = schemeItem.FSeqId;
					MatchServiceHelper.InsertTimingMatchScheme(base.Context, entryId, matchTaskId, schemeId, seqId);
				}
			}
		}

		/// <summary>
		/// Builds a BOS_SCHEDULETYPE record with a single schedule info row that runs the timing
		/// match service class asynchronously. Its Parameters holds _matchTaskId, which ties it to
		/// the rows written just before.
		/// </summary>
		private void CreateSchedule()
		{
			FormMetadata meta = MetaDataServiceHelper.Load(base.Context, "BOS_SCHEDULETYPE", true) as FormMetadata;
			SCHEDULETYPE scheduleobj = (SCHEDULETYPE)new DynamicObject(meta.BusinessInfo.GetDynamicObjectType());
			scheduleobj.SCHEDULEINFOList.AddNew();
			scheduleobj.Name = new LocaleValue(_autoMatchStencil.FTaskName, base.Context.UserLocale.LCID);
			scheduleobj.DESCRIPTION = new LocaleValue(_autoMatchStencil.FTaskDescription, base.Context.UserLocale.LCID);
			scheduleobj.SCHEDULECLASS = "IxbeNo.FIN.App.Core.Match.TimingMatchService,IxbeNo.FIN.App.Core";
			scheduleobj.CREATETIME = TimeServiceHelper.GetSystemDateTime(base.Context);
			scheduleobj.SCHEDULEINFOList.First().EXECUTEINTERVALUNIT = _autoMatchStencil.FExecuteIntervalUnit;
			scheduleobj.SCHEDULEINFOList.First().EXECUTEINTERVAL = _autoMatchStencil.FExecuteInterval;
			// Unset times default as follows: execute time to the server's current time, begin
			// time to the system minimum and end time to the system maximum, so the job has no
			// time window unless one was entered.
			scheduleobj.SCHEDULEINFOList.First().EXECUTETIME = ((!_autoMatchStencil.FExecuteTime.HasValue) ? TimeServiceHelper.GetSystemDateTime(base.Context) : _autoMatchStencil.FExecuteTime);
			scheduleobj.SCHEDULEINFOList.First().BEGINTIME = (_autoMatchStencil.FBeginTime.HasValue ? _autoMatchStencil.FBeginTime.Value : KDTimeZone.MinSystemDateTime);
			scheduleobj.SCHEDULEINFOList.First().ENDTIME = (_autoMatchStencil.FEndTime.HasValue ? _autoMatchStencil.FEndTime.Value : KDTimeZone.MaxSystemDateTime);
			scheduleobj.SCHEDULEINFOList.First().ISASYNCJOB = true;
			scheduleobj.SCHEDULEINFOList.First().Parameters = _matchTaskId;
			scheduleobj.Id = SequentialGuid.NewGuid().ToString("N");
			// The schedule is saved in the Wait status under a new id.
			scheduleobj.SCHEDULEINFOList.First().STATUS = Kingdee.BOS.Core.ScheduleStatus.Wait.ToString("D");
			BusinessDataServiceHelper.Save(base.Context, (DynamicObject)scheduleobj);
		}

		private void GetCustomerByDataRule(MatchParameters para, long orgId_Id)
		{
			// Customers must have document status 'C', forbid status 'A' and FISTRADE = '1', and
			// must be used by this organization; the user's data rule filter for customers is
			// appended to that.
			string filter = $"FDOCUMENTSTATUS = 'C' AND FFORBIDSTATUS ='A' AND FISTRADE = '1' AND FUseOrgId = {orgId_Id}";
			DataRuleFilterParamenter cusPara = new DataRuleFilterParamenter("BD_Customer");
			cusPara.ParentFormId = base.View.Model.BusinessInfo.GetForm().Id;
			cusPara.IsLookUp = true;
			cusPara.bzIsolateOrgIds.Add(orgId_Id);
			DataRuleFilterObject cus = PermissionServiceHelper.LoadDataRuleFilter(base.Context, cusPara);
			// The customer list is only queried when a data rule filter exists; otherwise
			// ContactUnitId is left untouched.
			if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(cus.FilterString))
			{
				filter += $" AND {cus.FilterString}";
				QueryBuilderParemeter customerPare = new QueryBuilderParemeter
				{
					FormId = "BD_Customer",
					SelectItems = SelectorItemInfo.CreateItems("FCUSTID"),
					FilterClauseWihtKey = filter
				};
				DynamicObjectCollection poCustomers = QueryServiceHelper.GetDynamicObjectCollection(base.Context, customerPare);
				para.ContactUnitId = (from item in poCustomers
					select Convert.ToInt64(item["FCUSTID"])).ToList();
			}
		}

		private void GetSupplierByDataRule(MatchParameters para, long orgId_Id)
		{
			// Same as the customer lookup, but for suppliers and without the FISTRADE condition.
			string filter = $"FDOCUMENTSTATUS = 'C' AND FFORBIDSTATUS ='A' AND FUseOrgId = {orgId_Id}";
			DataRuleFilterParamenter supPara = new DataRuleFilterParamenter("BD_Supplier");
			supPara.ParentFormId = base.View.Model.BusinessInfo.GetForm().Id;
			supPara.IsLookUp = true;
			supPara.bzIsolateOrgIds.Add(orgId_Id);
			DataRuleFilterObject sup = PermissionServiceHelper.LoadDataRuleFilter(base.Context, supPara);
			if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(sup.FilterString))
			{
				filter += $" AND {sup.FilterString}";
				QueryBuilderParemeter supplierPare = new QueryBuilderParemeter
				{
					FormId = "BD_Supplier",
					SelectItems = SelectorItemInfo.CreateItems("FSupplierId"),
					FilterClauseWihtKey = filter
				};
				DynamicObjectCollection poSuppliers = QueryServiceHelper.GetDynamicObjectCollection(base.Context, supplierPare);
				para.ContactUnitId = (from item in poSuppliers
					select Convert.ToInt64(item["FSupplierId"])).ToList();
			}
		}

		private void ShowCheckResult()
		{
			// Nothing is shown before a run has started tasks.
			if (_tasks == null || _tasks.Count == 0)
			{
				return;
			}
			// Only tasks with a non-blank id are queried for check results.
			List<string> tasks = _tasks.Where((KeyValuePair<Ap_AutoMatchStencil.Organization, string> task) => !ObjectUtils.IsNullOrEmptyOrWhiteSpace(task.Value)).Select((KeyValuePair<Ap_AutoMatchStencil.Organization, string> task) => task.Value).ToList();
			List<CheckResult> results = MatchServiceHelper.GetMatchCheckResults(base.Context, tasks);
			CheckResult checkResult = new CheckResult();
			foreach (CheckResult result in results)
			{
				if (result.CheckResultDetail.Count <= 0)
				{
					continue;
				}
				// Details from all tasks are merged by their integer key. The first list found for
				// a key is kept, and the lists of later tasks are appended to it.
				foreach (KeyValuePair<int, List<CheckResultDetailEntry>> item in result.CheckResultDetail)
				{
					if (!checkResult.CheckResultDetail.Keys.Contains(item.Key))
					{
						checkResult.CheckResultDetail.Add(item.Key, item.Value);
					}
					else
					{
						checkResult.CheckResultDetail[item.Key].AddRange(item.Value);
					}
				}
			}
			// If no task reports any detail, a notice is shown instead of the analysis form.
			if (checkResult.CheckResultDetail == null || checkResult.CheckResultDetail.Count == 0)
			{
				base.View.ShowMessage(ResManager.LoadKDString("没有可显示的检查结果", "003192000024709", SubSystemType.FIN), MessageBoxType.Notice);
				return;
			}
			DynamicFormShowParameter showPara = new DynamicFormShowParameter();
			showPara.FormId = "CheckResultAnalysis";
			showPara.ParentPageId = base.View.PageId;
			// The merged result reaches the CheckResultAnalysis form through the "CheckResult"
			// custom parameter.
			showPara.CustomComplexParams.Add("CheckResult", checkResult);
			base.View.ShowForm(showPara);
		}
	}
}
