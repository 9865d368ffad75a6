/*
 * Runs a mobile page for approving workflow tasks in batches. On initialize it gets the pending
 * batches, either by resolving comma-separated assignment ids or from a result object the caller
 * passed in. It also loads the user's to-do rows, the mobile form config and the workflow system
 * parameter, and decides whether the client is a PC. After new data it fills a batch combo and
 * builds one list-view row per bound batch, with a bill card, post and approval action sheets, and
 * a signature block. Client requests and F7, label and button events write the chosen post, action
 * and comment into row fields, using lookup dictionaries keyed by row index that were filled
 * during binding. Submit checks comments and the signature, approves each bound batch (saving its
 * bills first where required), and then shows a progress layer that rebinds whatever is still
 * pending.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Interaction;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Log;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.Mobile;
using Kingdee.BOS.Mobile.Metadata;
using Kingdee.BOS.Mobile.Metadata.ControlDataEntity.Menu;
using Kingdee.BOS.Mobile.PlugIn;
using Kingdee.BOS.Mobile.PlugIn.Args;
using Kingdee.BOS.Mobile.PlugIn.ControlModel;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Assignment;
using Kingdee.BOS.Workflow.Elements;
using Kingdee.BOS.Workflow.Engine;
using Kingdee.BOS.Workflow.Models.EnumStatus;
using Kingdee.BOS.Workflow.Models.Mobile;
using Kingdee.BOS.Workflow.Models.ServiceArgs;
using Kingdee.BOS.Workflow.ServiceHelper;
using Kingdee.BOS.Workflow.ActionEvents;
using Kingdee.BOS.ApprovalFlow.Elements;

namespace Kingdee.BOS.Workflow.PlugIns.Mobile
{
	/// <summary>
	/// Every row-keyed structure here (entry rows, action-sheet keys, dicPost, dicApproval,
	/// dicCommnentMustInput) uses the position within the currently bound pending list. That is not
	/// the position within BatchAssignList, and for a single chosen batch its row is always 0.
	/// </summary>
	[Description("工作流批量审批界面插件"), HotUpdate]
	public class XWFBatchEdit : AbstractMobilePlugin
	{
		/// <summary>
		/// Must run before AfterCreateNewData, because every Bind method reads _batchAssignResult,
		/// _todoList and _mobileFormConfig as set here. If neither custom parameter is present, the
		/// default instance from the field initializer is kept.
		/// </summary>
		public override void OnInitialize(InitializeEventArgs e)
		{
			object customParameter = e.Paramter.GetCustomParameter("AssignIds");
			if (customParameter != null)
			{
				string text = customParameter.ToString();
				// A plain Split keeps empty entries, so text like "a,,b" sends three ids to the
				// service, one of them empty.
				IList<string> assignIds = text.Split(new char[] { ',' });
				this._batchAssignResult = AssignmentServiceHelper.GetBatchAssignIds(base.Context, base.Context.UserId, assignIds);
			}
			else
			{
				customParameter = e.Paramter.GetCustomParameter("wfMobBatchAssignList");
				if (customParameter != null)
				{
					this._batchAssignResult = (customParameter as GetBatchAssignIdsResult);
				}
			}
			// Fills _filterData by reference. The same filter data is handed back to the parent
			// window on Cancel or the "back" layer action, so the list can restore its filter.
			MobileHelper.GetFilterParameter(ref this._filterData, e);
			this._provider = new MobileWFProvider(base.Context);
			// Loads the current user's to-do rows. BindBill and BindApproval later match these
			// rows by FNumber against each assignment's ProcInstNumber.
			this._todoList = this.GetTodoList("WF_AssignmentBill");
			this._mobileFormConfig = this.GetMobileFormConfig("BAS_MobileFormConfig");
			DynamicObject dynamicObject = SystemParameterServiceHelper.Load(base.Context, 0L, 0L, "WF_SystemParameter", 0L, true);
			// This flag gates SetDispositionInfo and the required-comment check on Submit; a
			// missing or unconvertible value counts as false.
			this._useWfDispositionSet = ObjectUtils.Object2Bool(dynamicObject["FUseWfDispositionSet"], false);
			// The first guess comes from the browser capability flag. It is false whenever there
			// is no HTTP context, request or browser info, so calls from outside a web request
			// count as mobile.
			this._isPC = (HttpContext.Current != null && HttpContext.Current.Request != null && HttpContext.Current.Request.Browser != null && !HttpContext.Current.Request.Browser.IsMobileDevice);
			// Refines a PC guess from the user agent, case-insensitively. A match on "ipad" or
			// "android", or on both "win" and "touch", marks the client as mobile. For example, an
			// agent containing "Windows NT" and "Touch" matches "win" and "touch", so _isPC
			// becomes false.
			if (this._isPC)
			{
				Regex regex = new Regex("ipad", RegexOptions.IgnoreCase);
				Regex regex2 = new Regex("android", RegexOptions.IgnoreCase);
				Regex regex3 = new Regex("win", RegexOptions.IgnoreCase);
				Regex regex4 = new Regex("touch", RegexOptions.IgnoreCase);
				string userAgent = (HttpContext.Current == null || HttpContext.Current.Request == null) ? string.Empty : (HttpContext.Current.Request.UserAgent ?? string.Empty);
				bool isMobileAgent = regex.IsMatch(userAgent) || regex2.IsMatch(userAgent) || (regex3.IsMatch(userAgent) && regex4.IsMatch(userAgent));
				this._isPC = !isMobileAgent;
			}
			this.LoadHtmlTemplate();
		}

		/// <summary>
		/// Sets the page and bottom-menu CSS classes and adds the HTML fragment for the batch page
		/// before any data is bound.
		/// </summary>
		private void LoadHtmlTemplate()
		{
			base.View.SetActivePageClassName("kd-mob-xwf-billdetail-wrap approval");
			base.View.SetControlCustomProperty("FTABMENUFIELD", "className", "kd-mob-xwf-bottom-menu-wrap approval");
			base.View.AddHtmlFragments("../mobile/template/wf/xwfBatchEditTpl.html", "");
		}

		/// <summary>
		/// Order matters. BindMobileList sets the signature flags that BindSignature reads.
		/// CreateSubmit adds the Cancel/Submit menu whose keys ButtonClick handles.
		/// </summary>
		public override void AfterCreateNewData(EventArgs e)
		{
			this.BindBatch();
			this.BindMobileList();
			this.BindSignature();
			this.CreateSubmit();
		}

		/// <summary>
		/// Builds the FBatch combo. Option "-1" means all pending batches and shows their count.
		/// Each other option's value is the batch's position in the pending (not HadDeal) list, the
		/// same position BindMobileList filters by.
		/// </summary>
		private void BindBatch()
		{
			List<BatchAssign> source = (from item in this._batchAssignResult.BatchAssignList
			where !item.HadDeal
			select item).ToList<BatchAssign>();
			List<EnumItem> list = new List<EnumItem>();
			
			string value = string.Concat(new object[]
			{
				ResManager.LoadKDString("全选：", "00215573000011027", SubSystemType.WORKFLOW, new object[0]),
				ResManager.LoadKDString("待处理任务批次", "002406000003075", SubSystemType.WORKFLOW, new object[0]),
				"(",
				source.Count,
				")"
			});
			list.Add(new EnumItem(new DynamicObject(EnumItem.EnumItemType))
			{
				Caption = new LocaleValue(value),
				Value = "-1",
				EnumId = "-1"
			});
			// num advances for every pending batch, including ones that get no option, so option
			// values stay aligned with positions. For example, pending [A_1, B, C_3] gives options
			// -1, "0" (A) and "2" (C).
			int num = 0;
			foreach (BatchAssign item in source)
			{
				// Only descriptions containing "_" produce an option. Because of that check,
				// LastIndexOf is never negative here, and the caption keeps the text before the
				// last underscore: "Order_12" becomes "Order".
				if (item != null && !StringUtils.IsEmpty(item.Description) && item.Description.Contains("_"))
				{
					string singleCaption = ResManager.LoadKDString("单选：", "00215573000011028", SubSystemType.WORKFLOW, new object[0]) + item.Description.Substring(0, item.Description.LastIndexOf("_") < 0 ? item.Description.Length : item.Description.LastIndexOf("_"));
					list.Add(new EnumItem(new DynamicObject(EnumItem.EnumItemType))
					{
						Caption = new LocaleValue(singleCaption),
						Value = num.ToString(),
						EnumId = num.ToString()
					});
				}
				num++;
			}
			ComboFieldEditor control = base.View.GetControl<ComboFieldEditor>("FBatch");
			control.SetComboItems(list);
			// Resets the selection to "all" whenever the combo is rebuilt, including the rebuilds
			// after a partial submit.
			this.Model.SetValue("FBatch", "-1");
			base.View.UpdateView("FBatch");
		}

		/// <summary>
		/// A combo pick stores the option value in _batchIndex, -1 for all or a pending-list
		/// position, then rebuilds the rows and signature block for that selection.
		/// </summary>
		public override void DataChanged(DataChangedEventArgs e)
		{
			base.DataChanged(e);
			if (StringUtils.EqualsIgnoreCase(e.Field.Key, "FBatch"))
			{
				this._batchIndex = Convert.ToInt32(e.NewValue);
				this.BindMobileList();
				this.BindSignature();
			}
		}

		/// <summary>
		/// Resolves the signing direction. The user's saved setting wins unless it is System, in
		/// which case the workflow parameter decides. Without a saved signature path it opens the
		/// add-signature form and handles the result in FirstSignatureCallBack; otherwise it opens
		/// the existing-signature form with SignatureCallBack.
		/// </summary>
		protected virtual void ShowSignatureForm()
		{
			MobileWfUserSettingModel mobileWfUserSettingModel = MobileServiceHelper.LoadWorkflowUserSettings(base.Context, base.Context.UserId);
			if (mobileWfUserSettingModel == null)
			{
				// With no stored user settings, a default model is used and its SignDirection
				// decides whether the system parameter is consulted.
				mobileWfUserSettingModel = new MobileWfUserSettingModel();
			}
			MobileSignDirection signDirection = mobileWfUserSettingModel.SignDirection;
			if (signDirection == MobileSignDirection.System)
			{
				DynamicObject dynamicObject = SystemParameterServiceHelper.Load(base.Context, 0L, 0L, "WF_SystemParameter", 0L, true);
				// Portrait is chosen only when FUseMobWfSignDirection is present, non-null and
				// true, and FMobWfSignDirection converts to 2. Every other case falls back to
				// landscape.
				if (dynamicObject != null && dynamicObject.Contains("FUseMobWfSignDirection") && dynamicObject["FUseMobWfSignDirection"] != null && Convert.ToBoolean(dynamicObject["FUseMobWfSignDirection"]) && Convert.ToInt32(dynamicObject["FMobWfSignDirection"]) == 2)
				{
					signDirection = MobileSignDirection.Portrait;
				}
				else
				{
					signDirection = MobileSignDirection.Landscape;
				}
			}
			MobileShowParameter mobileShowParameter = new MobileShowParameter();
			mobileShowParameter.CustomParams["SignDirection"] = signDirection.ToString();
			if (StringUtils.IsEmpty(this._signaturePath))
			{
				mobileShowParameter.FormId = "MOB_AddHandwrittenSign";
				mobileShowParameter.CustomParams["title"] = ResManager.LoadKDString("业务审批手写签名", "0025667030037533", SubSystemType.WORKFLOW, new object[0]);
				// Landscape opens as a bottom pop-up over this page, sized from the "_Bill"
				// appearance of the form's first layout. The width is taken as is and the height
				// is cut to 55%, so an 800 height becomes 440.
				if (signDirection == MobileSignDirection.Landscape)
				{
					mobileShowParameter.OpenStyle.ShowType = ShowType.MobilePopUp;
					mobileShowParameter.ParentPageId = this.View.PageId;
					mobileShowParameter.OffsetStyle = "b";
					FormMetadata cachedFormMetaData = FormMetaDataCache.GetCachedFormMetaData(base.Context, mobileShowParameter.FormId);
					List<LayoutInfo> layoutInfos = cachedFormMetaData.GetLayoutInfos();
					if (layoutInfos != null && layoutInfos.Count > 0)
					{
						LayoutInfo layoutInfo = layoutInfos.FirstOrDefault<LayoutInfo>();
						Appearance appearance = layoutInfo.Appearances.FirstOrDefault((Appearance x) => x.Key == "_Bill");
						if (appearance != null)
						{
							mobileShowParameter.Width = (int)appearance.Width;
							mobileShowParameter.Height = Convert.ToInt32((int)appearance.Height * 0.55);
						}
					}
				}
				base.View.ShowForm(mobileShowParameter, new Action<FormResult>(this.FirstSignatureCallBack));
				return;
			}
			mobileShowParameter.FormId = "MOB_HandwrittenSign";
			mobileShowParameter.CustomParams["title"] = ResManager.LoadKDString("业务审批手写签名", "0025667030037533", SubSystemType.WORKFLOW, new object[0]);
			// The existing-signature form receives the forced-mobile flag and the in-memory
			// signature bytes, so it can show or replace the current signature.
			mobileShowParameter.CustomComplexParams.Add("isMobileEsignature", this._isMobileEsignature);
			mobileShowParameter.CustomComplexParams.Add("mobileEsignature", this._mobileEsignature);
			base.View.ShowForm(mobileShowParameter, new Action<FormResult>(this.SignatureCallBack));
		}

		/// <summary>
		/// Takes a JSON result carrying a path and a base64 signature. Any other result shape is
		/// ignored and the current signature stays.
		/// </summary>
		protected virtual void SignatureCallBack(FormResult formResult)
		{
			if (formResult == null || formResult.ReturnData == null)
			{
				return;
			}
			JSONObject jsonobject = formResult.ReturnData as JSONObject;
			if (jsonobject == null)
			{
				return;
			}
			this._signaturePath = jsonobject.GetString("signaturePath");
			string @string = jsonobject.GetString("signature");
			// An empty signature clears the bytes to null. If some bound batch forces a mobile
			// signature, this makes Submit refuse until the user signs again.
			this._mobileEsignature = (StringUtils.IsEmpty(@string) ? null : Convert.FromBase64String(@string));
			this.InitSignatureInfo();
			this.SetSignatureInfoInPage();
		}

		/// <summary>
		/// Handles the first drawn signature. The return data is image text, possibly a data URL,
		/// which is compressed before it is stored.
		/// </summary>
		private void FirstSignatureCallBack(FormResult formResult)
		{
			if (formResult == null || formResult.ReturnData == null)
			{
				return;
			}
			string text = Convert.ToString(formResult.ReturnData);
			StringBuilder stringBuilder = new StringBuilder();
			string imageData;
			// For a data URL such as "data:image/png;base64,AAAA", num is the index just after the
			// comma, and only the payload after it is compressed. Without a comma, IndexOf gives
			// -1 and num is 0, so the guard fails and the whole text is used.
			if (ImageUtil.IsHtmlBase64Image(text))
			{
				int num = text.IndexOf(',') + 1;
				int imageDataLength = text.Length - num;
				if (imageDataLength > 0 && num > 0 && num + imageDataLength <= text.Length)
				{
					imageData = text.SubStr(num, imageDataLength, "");
					string str = text.SubStr(0, num, "");
					stringBuilder.Append(str);
				}
				else
				{
					imageData = text;
				}
			}
			else
			{
				imageData = text;
			}
			// The compression result is base64 text again, since the branches below decode it with
			// Convert.FromBase64String.
			text = ImageUtil.CompressImage(imageData, 400, 0, CompressImageType.All, 70, 32);
			// When any bound batch forces a mobile signature, the image is kept only in memory.
			// The path gets the marker "mobileEsignature" so later clicks open the
			// existing-signature form, and nothing is written to the user's signet.
			if (this._isMobileEsignature)
			{
				this._signaturePath = (StringUtils.IsEmpty(text) ? string.Empty : "mobileEsignature");
				this._mobileEsignature = (StringUtils.IsEmpty(text) ? null : Convert.FromBase64String(text));
				this.InitSignatureInfo();
				this.SetSignatureInfoInPage();
				return;
			}
			// Otherwise the decoded bytes are compressed again, saved to a temp file (the returned
			// path replaces _signaturePath) and set as the user's signet image. A blank result
			// leaves the bytes null for both calls.
			byte[] array = null;
			if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(text))
			{
				array = (ObjectUtils.IsNullOrEmptyOrWhiteSpace(text) ? null : Convert.FromBase64String(text));
				array = ImageUtil.CompressImage(array, 0, 0, CompressImageType.All, 90, 50, true, false);
			}
			this._signaturePath = UserServiceHelper.SaveSignetToTempFilePath(base.Context, base.Context.UserId, array, this._signaturePath);
			UserServiceHelper.UpdateSignetImage(base.Context, base.Context.UserId, array, this._signaturePath);
			this.WriteSignatureLog();
			this.InitSignatureInfo();
			this.SetSignatureInfoInPage();
		}

		/// <summary>
		/// Records an operation log entry for this form, describing it as the form name plus an
		/// "add" word, with the user id as key. Any exception is logged and swallowed, so logging
		/// never interrupts the signature flow.
		/// </summary>
		private void WriteSignatureLog()
		{
			try
			{
				string text = ResManager.LoadKDString("添加", "00215424030037508", SubSystemType.WORKFLOW, new object[0]);
				LogObject logObject = new LogObject();
				Form form = base.View.BillBusinessInfo.GetForm();
				logObject.Description = string.Format("{0} {1}", form.Name, text);
				logObject.Environment = OperatingEnvironment.PC;
				logObject.ObjectTypeId = form.Id;
				logObject.OperateName = ResManager.LoadKDString("保存", "00215424030037505", SubSystemType.WORKFLOW, new object[0]);
				logObject.pkValue = Convert.ToString(base.Context.UserId);
				logObject.SubSystemId = form.SubsysId;
				LogServiceHelper.WriteLog(base.Context, logObject);
			}
			catch (Exception ex)
			{
				LoggerWithContext.Error(base.Context, "BOS MOBILE", ex.Message, ex);
			}
		}

		/// <summary>
		/// Pushes the preview to the client. The saved path is sent relative with a "../" prefix
		/// and the in-memory bytes as base64; either is an empty string when absent.
		/// </summary>
		private void SetSignatureInfoInPage()
		{
			JSONObject jsonobject = new JSONObject();
			jsonobject["kdid"] = "FSIGNSELECT";
			jsonobject["signature"] = (ObjectUtils.IsNullOrEmptyOrWhiteSpace(this._signaturePath) ? string.Empty : ("../" + this._signaturePath));
			jsonobject["mobileEsignature"] = ((this._mobileEsignature != null) ? Convert.ToBase64String(this._mobileEsignature) : string.Empty);
			base.View.InvokeMobileClientJsMethod("MOB_XWFBatchApprovalTpl.showSignature", jsonobject);
		}

		/// <summary>
		/// The signature label shows the localized "none" text only when no path is set and is
		/// empty otherwise. Nothing happens if the page has no FSIGNSELECT control.
		/// </summary>
		private void InitSignatureInfo()
		{
			string value = ObjectUtils.IsNullOrEmptyOrWhiteSpace(this._signaturePath) ? ResManager.LoadKDString("无", "0025667030037532", SubSystemType.WORKFLOW, new object[0]) : string.Empty;
			Control control = this.View.GetControl("FSIGNSELECT");
			if (control == null)
			{
				return;
			}
			control.SetValue(value);
		}

		/// <summary>
		/// Reads every row of the given config form with no filter. BindApproval looks up the bill
		/// type of each batch here to decide whether a default action applies.
		/// </summary>
		private DynamicObjectCollection GetMobileFormConfig(string formId)
		{
			QueryBuilderParemeter parameter = new QueryBuilderParemeter
			{
				FormId = formId,
				SelectItems = 
				{
					new SelectorItemInfo("FBillType"),
					new SelectorItemInfo("FIsUseDefaultApproval")
				}
			};
			return QueryServiceHelper.GetDynamicObjectCollection(base.Context, parameter, null);
		}

		/// <summary>
		/// Queries to-do rows where the receiver is the current user. When the user has a bill-type
		/// list for the mobile to-do list, the rows are narrowed to those object types.
		/// </summary>
		private DynamicObjectCollection GetTodoList(string formId)
		{
			QueryBuilderParemeter queryBuilderParemeter = new QueryBuilderParemeter();
			queryBuilderParemeter.FormId = formId;
			queryBuilderParemeter.SelectItems.Add(new SelectorItemInfo("FObjectTypeId"));
			// A reference selector for FObjectTypeId.FName comes back as the column
			// "FObjectTypeId_FName", which is what BindBill reads.
			queryBuilderParemeter.SelectItems.Add(new SelectorRefItemInfo("FObjectTypeId.FName"));
			queryBuilderParemeter.SelectItems.Add(new SelectorItemInfo("FCreateTime"));
			queryBuilderParemeter.SelectItems.Add(new SelectorItemInfo("FNumber"));
			queryBuilderParemeter.SelectItems.Add(new SelectorItemInfo("FTitle"));
			string str = string.Format(" FReceiverId = {0}", base.Context.UserId);
			string billTypeList = MobileServiceHelper.GetBillTypeList(base.Context, base.Context.UserId, "MOB_WFTodoList");
			if (!StringUtils.IsEmpty(billTypeList))
			{
				// billTypeList is inserted into the filter text as is, so it must already be a
				// valid comma-separated list for an IN clause.
				str += string.Format(" and (FOBJECTTYPEID in ({0}))", billTypeList);
			}
			queryBuilderParemeter.FilterClauseWihtKey = str;
			return QueryServiceHelper.GetDynamicObjectCollection(base.Context, queryBuilderParemeter, null);
		}

		/// <summary>
		/// Rebuilds the list entry from scratch for the current selection. The resulting list
		/// becomes _boundBatchList, and DoSubmit relies on entry row i matching _boundBatchList[i].
		/// </summary>
		private void BindMobileList()
		{
			// With no batches at all, it returns before touching the entry, so the existing rows,
			// _boundBatchList and signature flags stay as they were.
			if (ListUtils.IsEmpty<BatchAssign>(this._batchAssignResult.BatchAssignList))
			{
				return;
			}
			List<BatchAssign> list = (from item in this._batchAssignResult.BatchAssignList
			where !item.HadDeal
			select item).ToList<BatchAssign>();
			if (this._batchIndex > -1)
			{
				// The indexed Where keeps only the element at _batchIndex. An index outside the
				// pending list yields an empty list and so zero rows.
				list = list.Where((BatchAssign item, int index) => index == this._batchIndex).ToList<BatchAssign>();
			}
			this._boundBatchList = list;
			this.dicApproval.Clear();
			// dicApproval is cleared and the rows are deleted before rebinding, so approval keys
			// always refer to the rows being built now.
			this.View.Model.DeleteEntryData("FMobileListViewEntity");
			this.View.GetControl("FMobileListViewEntity").SetCustomPropertyValue("listEditable", true);
			foreach (BatchAssign batchAssign in list)
			{
				// The row count is read before CreateNewEntryRow, so it is the index of the row
				// about to be created and is passed to every Bind call for that batch.
				int entryRowCount = this.Model.GetEntryRowCount("FMobileListViewEntity");
				this.Model.CreateNewEntryRow("FMobileListViewEntity");
				this.BindBill(batchAssign, entryRowCount);
				this.BindPost(batchAssign, entryRowCount);
				this.BindApproval(batchAssign, entryRowCount);
				// Every batch is checked. _isMobileEsignature becomes true once any batch needs a
				// forced mobile signature, and each such batch is flagged.
				bool isMobileEsignature;
				bool isShowSignature= this.isNeedEsignature(batchAssign, out isMobileEsignature);
				if (isShowSignature)
				{
					this._isShowSignature = true;
					batchAssign.IsShowSignature = true;
				}
				if (isMobileEsignature)
				{
					this._isMobileEsignature = true;
					batchAssign.IsMobileEsignature = true;
				}
			}
			// _formatCondition and the dicPost map are never cleared, so entries from earlier
			// rebuilds stay. Post lookups use first-added keys, which may refer to a batch that
			// used to sit at that row.
			this.View.GetControl<MobileListViewControl>("FMobileListViewEntity").setFormat(this._formatCondition);
			this.View.UpdateView("FMobileListViewEntity");
			this.View.InvokeMobileClientJsMethod("MOB_XWFBatchApprovalTpl.afterLoadBill", new JSONObject());
		}

		/// <summary>
		/// Shows the signature block, marked as required, only when some bound batch needs a
		/// signature and also forces mobile signing. Otherwise the block is hidden.
		/// </summary>
		private void BindSignature()
		{
			if (this._isShowSignature && this._isMobileEsignature)
			{
				base.View.GetControl("FSIGNTITLE").SetCustomPropertyValue("mustinput", true);
				base.View.GetControl("FSIGNFLOWLAYOUT").Visible = true;
				// On a PC only a notice is shown. The block stays visible, and Submit still blocks
				// until in-memory signature bytes exist.
				if (this._isPC)
				{
					base.View.ShowErrMessage(ResManager.LoadKDString("已开启移动端强制手签，请在手机端进行签名审批！", "0025667030039761", SubSystemType.WORKFLOW, new object[0]), "", MessageBoxType.Notice);
					return;
				}
			}
			else
			{
				base.View.GetControl("FSIGNFLOWLAYOUT").Visible = false;
			}
		}

		/// <summary>
		/// Returns whether the batch's current activity demands a signature, and reports through
		/// the out value whether signing must happen on mobile. A missing process or activity, or
		/// an activity of any other type, gives false for both.
		/// </summary>
		private bool isNeedEsignature(BatchAssign batchAssign, out bool isMobileEsignature)
		{
			bool result = false;
			isMobileEsignature = false;
			Process processByVersionId = WorkflowModelServiceHelper.GetProcessByVersionId(this.View.Context, batchAssign.VersionId);
			if (processByVersionId == null)
			{
				return result;
			}
			// The activity is found in the process of the batch's VersionId by matching
			// ActivityId.
			Activity activity = processByVersionId.Activities.FirstOrDefault((Activity x) => x.ActivityId == batchAssign.ActivityId);
			if (activity == null)
			{
				return result;
			}
			if (activity is ApprovalActivity)
			{
				ApprovalActivity approvalActivity = activity as ApprovalActivity;
				result = approvalActivity.Esignature;
				isMobileEsignature = (activity as ApprovalActivity).IsMobileEsignature;
			}
			else if (activity is NativeActivity)
			{
				NativeActivity nativeActivity = activity as NativeActivity;
				// For a native activity only the first ApprovalAction event counts. Its expression
				// values are evaluated with a fresh ActionEventContext, and a null expression
				// counts as false.
				ActionEvent actionEvent = nativeActivity.ActionEvents.FirstOrDefault((ActionEvent item) => item is ApprovalAction);
				if (actionEvent != null && actionEvent is ApprovalAction)
				{
					ApprovalAction approvalAction = actionEvent as ApprovalAction;
					result = (approvalAction != null && approvalAction.Esignature != null && approvalAction.Esignature.GetValue(new ActionEventContext()));
					isMobileEsignature = (approvalAction != null && approvalAction.IsMobileEsignature != null && approvalAction.IsMobileEsignature.GetValue(new ActionEventContext()));
				}
			}
			return result;
		}

		/// <summary>
		/// Sends the bill card for one row to the client. The card has a numbered title, the
		/// assignment count, and one item per assignment. Batches with no assignments get no card.
		/// </summary>
		private void BindBill(BatchAssign batchAssign, int rowIndex)
		{
			if (batchAssign == null || batchAssign.Assigns == null || batchAssign.Assigns.Count == 0)
			{
				return;
			}
			JSONArray jsonarray = new JSONArray();
			JSONObject jsonobject = new JSONObject();
			string description = batchAssign.Description.ToString();
			// The title uses the 1-based row number and the description up to the last underscore,
			// so row 0 with "Expense_5" becomes "No.1 Expense". A description without "_" is used
			// whole.
			jsonobject["title"] = "No." + (rowIndex + 1) + " " + ((description.LastIndexOf("_") > -1) ? description.Substring(0, description.LastIndexOf("_")) : description);
			jsonobject["count"] = batchAssign.Assigns.Count;
			JSONArray billItems = new JSONArray();
			// Every item carries its own assignId plus the comma-joined ids of the whole batch.
			// The openBillDetail request uses that joined list for paging through the batch.
			string str = string.Join(",", (from x in batchAssign.Assigns
			select x.AssignId).ToList<string>());
			foreach (BatchAssignItem batchAssignItem in batchAssign.Assigns)
			{
				JSONObject billItem = new JSONObject();
				billItem["count"] = batchAssign.Assigns.Count.ToString();
				string assignId = batchAssignItem.AssignId;
				string text = batchAssignItem.ProcInstNumber;
				string value = string.Empty;
				string createTime = string.Empty;
				string billTitle = string.Empty;
				// Name, number and time come from the to-do row whose FNumber equals the
				// ProcInstNumber. An unmatched item keeps the full ProcInstNumber and empty name
				// and time.
				foreach (DynamicObject dynamicObject in this._todoList)
				{
					if (text == dynamicObject["FNumber"].ToString())
					{
						// Only a matched number is trimmed at its last underscore; "PI001_3"
						// becomes "PI001".
						text = text.Substring(0, text.LastIndexOf('_') < 0 ? text.Length : text.LastIndexOf('_'));
						value = dynamicObject["FObjectTypeId_FName"].ToString();
						createTime = dynamicObject["FCreateTime"].ToString();
						billTitle = dynamicObject["FTitle"].ToString();
						break;
					}
				}
				billItem["assignId"] = assignId;
				billItem["assignIds"] = str;
				billItem["name"] = value;
				billItem["number"] = text;
				billItem["time"] = createTime;
				billItem["desc"] = batchAssignItem.Title;
				billItems.Add(billItem);
			}
			jsonobject["data"] = billItems;
			jsonarray.Add(jsonobject);
			JSONObject loadBillArgs = new JSONObject();
			loadBillArgs["kdid"] = "FFLOWLAYOUTBILL";
			loadBillArgs["parentKdid"] = "FMOBILELISTVIEWENTITY";
			loadBillArgs["rowIndex"] = rowIndex;
			loadBillArgs["list"] = jsonarray;
			base.View.InvokeMobileClientJsMethod("MOB_XWFBatchApprovalTpl.loadBill", loadBillArgs);
		}

		/// <summary>
		/// Uses the batch's first assignment to stand for the whole batch when reading the process,
		/// the post-relation flag, the post-select setting and the post list. The batch must
		/// therefore have at least one assignment.
		/// </summary>
		private void BindPost(BatchAssign batchAssign, int rowIndex)
		{
			if (batchAssign == null)
			{
				return;
			}
			List<KeyValuePair<int, string>> list = null;
			Process processByAssginId = AssignmentServiceHelper.GetProcessByAssginId(this.View.Context, batchAssign.Assigns[0].AssignId);
			bool hasPostRelation = MobileWFProvider.HasPostRelation(null, processByAssginId);
			bool showPostSelect = WorkflowParticipantServiceHelper.IsShowApprovalPostSelect(this.View.Context, batchAssign.Assigns[0].AssignId);
			list = this._provider.GetPostInfoList(batchAssign.Assigns[0].AssignId);
			// The post field is shown on this row only when there is more than one post, the
			// process has a post relation and post selection is enabled. Every other case adds a
			// hide condition, so each bound row gets exactly one condition from this call.
			if (list != null && list.Count > 1 && hasPostRelation && showPostSelect)
			{
				this._formatCondition.Add(new MobileFormatCondition
				{
					Key = "FFlowLayoutPost",
					Visible = true,
					Row = rowIndex + 1
				});
			}
			else
			{
				this._formatCondition.Add(new MobileFormatCondition
				{
					Key = "FFlowLayoutPost",
					Visible = false,
					Row = rowIndex + 1
				});
			}
			if (list != null && list.Count > 0)
			{
				JSONArray jsonarray = new JSONArray();
				JSONArray postOptions = new JSONArray();
				foreach (KeyValuePair<int, string> keyValuePair in list)
				{
					JSONObject jsonobject = new JSONObject();
					jsonobject["html"] = keyValuePair.Value;
					jsonobject["data"] = keyValuePair.Key.ToString();
					postOptions.Add(jsonobject);
					// Post names are stored under "row_postId", for example "2_15" for post 15 on
					// row 2, and later looked up when an option in "sheetPost_2" is picked. An
					// existing key keeps its first name.
					string key = rowIndex + "_" + keyValuePair.Key.ToString();
					if (!this.dicPost.ContainsKey(key))
					{
						this.dicPost.Add(key, keyValuePair.Value);
					}
				}
				JSONArray postCancelGroup = new JSONArray();
				JSONObject postCancelOption = new JSONObject();
				postCancelOption["html"] = "取消";
				postCancelGroup.Add(postCancelOption);
				jsonarray.Add(postOptions);
				jsonarray.Add(postCancelGroup);
				JSONObject postSheetArgs = new JSONObject();
				// Registers the row's action sheet: the options group followed by a cancel group.
				// BeforeF7Select opens it by the same "sheetPost_{row}" key.
				postSheetArgs["key"] = "sheetPost_" + rowIndex;
				postSheetArgs["views"] = jsonarray;
				base.View.InvokeMobileClientAction("setActionsheet", postSheetArgs);
				// The row's FPostID defaults to the first post in the list, so a post is set even
				// when the field is hidden.
				this.Model.SetValue("FPostID", list[0].Key.ToString(), rowIndex);
			}
		}

		/// <summary>
		/// Opens the batch's approval items for the user, then builds the row's approval action
		/// sheet from the actions of the first assignment. If no actions are returned, no sheet is
		/// registered for the row.
		/// </summary>
		private void BindApproval(BatchAssign batchAssign, int rowIndex)
		{
			if (batchAssign == null)
			{
				return;
			}
			List<string> assignIds = (from t in batchAssign.Assigns
			select t.AssignId).ToList<string>();
			AssignmentServiceHelper.OpenApprovalItems(base.Context, base.Context.UserId, assignIds, true);
			ApprovalAssign approvalAssignByAssignId = AssignmentServiceHelper.GetApprovalAssignByAssignId(base.Context, batchAssign.Assigns[0].AssignId);
			if (approvalAssignByAssignId.ApprovalAction == null)
			{
				return;
			}
			AssignResultCollection approvalAction = approvalAssignByAssignId.ApprovalAction;
			JSONArray jsonarray = new JSONArray();
			JSONArray approvalOptions = new JSONArray();
			string text = string.Empty;
			// A default action applies only when the bill type of the batch's first to-do row has
			// a config row whose FIsUseDefaultApproval prints as "True".
			if (this._mobileFormConfig != null)
			{
				DynamicObject dynamicObject = this._todoList.Where((DynamicObject x) => x["FNumber"].ToString() == batchAssign.Assigns[0].ProcInstNumber).FirstOrDefault<DynamicObject>();
				if (dynamicObject != null)
				{
					DynamicObject billTypeConfig = (from x in this._mobileFormConfig
					where x["FBillType"].ToString() == dynamicObject["FObjectTypeId"].ToString()
					select x).FirstOrDefault<DynamicObject>();
					if (billTypeConfig != null && billTypeConfig.Contains("FIsUseDefaultApproval") && billTypeConfig["FIsUseDefaultApproval"].ToString() == "True")
					{
						// The default is the assignment's DefaultResult when it is set, and
						// otherwise the Id of the first action.
						if (!StringUtils.IsEmpty(approvalAssignByAssignId.DefaultResult))
						{
							text = approvalAssignByAssignId.DefaultResult;
						}
						else if (approvalAction[0] != null)
						{
							text = approvalAction[0].Id;
						}
					}
				}
			}
			foreach (AssignResult assignResult in approvalAction)
			{
				JSONObject jsonobject = new JSONObject();
				jsonobject["html"] = assignResult.Name.ToString();
				jsonobject["data"] = assignResult.Id;
				approvalOptions.Add(jsonobject);
				// The default action is stored under a key with "_default" appended, for example
				// "1_Agree_default". The setApproval request scans for that suffix to preselect
				// defaults, and the picked-item lookup falls back to it.
				string defaultSuffix = (assignResult.Id == text) ? "_default" : string.Empty;
				string key = rowIndex + "_" + assignResult.Id + defaultSuffix;
				if (!this.dicApproval.ContainsKey(key))
				{
					this.dicApproval.Add(key, assignResult.Name.ToString());
				}
			}
			JSONArray approvalCancelGroup = new JSONArray();
			JSONObject approvalCancelOption = new JSONObject();
			approvalCancelOption["html"] = ResManager.LoadKDString("取消", "002406000001926", SubSystemType.WORKFLOW, new object[0]);
			approvalCancelGroup.Add(approvalCancelOption);
			jsonarray.Add(approvalOptions);
			jsonarray.Add(approvalCancelGroup);
			JSONObject approvalSheetArgs = new JSONObject();
			// The sheet key "sheetApproval_{row}" is split at its first underscore in
			// AfterMobileClientRequest to recover the row index.
			approvalSheetArgs["key"] = "sheetApproval_" + rowIndex;
			approvalSheetArgs["views"] = jsonarray;
			base.View.InvokeMobileClientAction("setActionsheet", approvalSheetArgs);
		}

		/// <summary>
		/// Applies disposition settings only when the system parameter FUseWfDispositionSet is on.
		/// The latest matching action recorded per row decides whether a comment is required.
		/// </summary>
		private void SetDispositionInfo(BatchAssign batchAssign, string actionResult, int rowIndex)
		{
			if (!this._useWfDispositionSet)
			{
				return;
			}
			if (batchAssign == null)
			{
				return;
			}
			// Re-reads the first assignment's actions and matches the chosen action id
			// case-insensitively.
			ApprovalAssign approvalAssignByAssignId = AssignmentServiceHelper.GetApprovalAssignByAssignId(base.Context, batchAssign.Assigns[0].AssignId);
			if (approvalAssignByAssignId.ApprovalAction == null)
			{
				return;
			}
			AssignResultCollection approvalAction = approvalAssignByAssignId.ApprovalAction;
			AssignResult assignResult = approvalAction.FirstOrDefault((AssignResult p) => StringUtils.EqualsIgnoreCase(p.Id, actionResult));
			if (assignResult == null)
			{
				// An unknown action registers the row as not requiring a comment only if the row
				// has no entry yet, so an earlier required flag for that row is kept.
				if (!this.dicCommnentMustInput.ContainsKey(rowIndex))
				{
					this.dicCommnentMustInput.Add(rowIndex, false);
				}
				return;
			}
			// A known action overwrites the row's required flag and the opinion label's mustinput
			// at the 1-based row. A non-blank default opinion replaces whatever comment the row
			// holds.
			this.dicCommnentMustInput[rowIndex] = assignResult.OpinionMustInput;
			this.View.GetControl<MobileListViewControl>("FMobileListViewEntity").SetCustomPropertyValue("FLableOpinion", "mustinput", assignResult.OpinionMustInput, rowIndex + 1);
			if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(assignResult.OpinionDefaultValue))
			{
				this.Model.SetValue("FComment", assignResult.OpinionDefaultValue, rowIndex);
			}
		}

		/// <summary>
		/// Dispatches client requests by key. Picked sheet items, default preselection, layer
		/// buttons and bill-detail opening are all handled here.
		/// </summary>
		public override void AfterMobileClientRequest(MobileClientRequestEventArgs args)
		{
			if (args.Key == "kdActionsheetItemClick")
			{
				JSONObject jsonobject = args.Value as JSONObject;
				object obj = jsonobject["key"];
				object selectedValue = jsonobject["value"];
				if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(obj))
				{
					// Sheet keys have the form "prefix_row"; "sheetApproval_3" gives prefix
					// "sheetApproval" and row 3.
					string text = obj.ToString().Substring(0, obj.ToString().IndexOf('_'));
					int num = Convert.ToInt32(obj.ToString().Substring(obj.ToString().IndexOf('_') + 1));
					if (text == "sheetPost")
					{
						string value = "NULL";
						// TryGetValue sets the out value to null on a miss, replacing the "NULL"
						// start value, so an unknown post sends a null name to the client.
						this.dicPost.TryGetValue(num + "_" + selectedValue.ToString(), out value);
						JSONObject postTextArgs = new JSONObject();
						postTextArgs["key"] = "FPOST_ITEM";
						postTextArgs["name"] = value;
						postTextArgs["rowIndex"] = num;
						base.View.InvokeMobileClientJsMethod("MOB_XWFBatchApprovalTpl.setText", postTextArgs);
						this.Model.SetValue("FPostID", selectedValue, num);
						return;
					}
					if (text == "sheetApproval")
					{
						string approvalName;
						// Default actions exist only under the "_default" key, so the plain key is
						// tried first and the suffixed one second.
						if (!this.dicApproval.TryGetValue(num + "_" + selectedValue.ToString(), out approvalName))
						{
							this.dicApproval.TryGetValue(num + "_" + selectedValue.ToString() + "_default", out approvalName);
						}
						JSONObject approvalTextArgs = new JSONObject();
						approvalTextArgs["key"] = "FAPPROVAL_ITEM";
						approvalTextArgs["name"] = approvalName;
						approvalTextArgs["rowIndex"] = num;
						base.View.InvokeMobileClientJsMethod("MOB_XWFBatchApprovalTpl.setText", approvalTextArgs);
						this.Model.SetValue("FApprovalID", selectedValue, num);
						// Rebuilds the same bound list that BindMobileList used, so the row index
						// selects the matching batch for SetDispositionInfo. Indexes out of range
						// are ignored.
						List<BatchAssign> list = (from item in this._batchAssignResult.BatchAssignList
						where !item.HadDeal
						select item).ToList<BatchAssign>();
						if (this._batchIndex > -1)
						{
							list = list.Where((BatchAssign item, int index) => index == this._batchIndex).ToList<BatchAssign>();
						}
						if (!ListUtils.IsEmpty<BatchAssign>(list) && num >= 0 && num < list.Count)
						{
							this.SetDispositionInfo(list[num], selectedValue.ToString(), num);
							return;
						}
					}
					else if (text == "sheetOpinion")
					{
						this.Model.SetValue("FComment", selectedValue, num);
					}
				}
			}
			else if (args.Key == "setApproval")
			{
				List<BatchAssign> pendingBatches = (from item in this._batchAssignResult.BatchAssignList
				where !item.HadDeal
				select item).ToList<BatchAssign>();
				if (this._batchIndex > -1)
				{
					pendingBatches = pendingBatches.Where((BatchAssign item, int index) => index == this._batchIndex).ToList<BatchAssign>();
				}
				foreach (KeyValuePair<string, string> keyValuePair in this.dicApproval)
				{
					if (keyValuePair.Key.Contains("_default"))
					{
						int defaultRow = int.Parse(keyValuePair.Key.Substring(0, keyValuePair.Key.IndexOf('_')));
						string defaultActionId = keyValuePair.Key.Replace("_default", string.Empty).Substring(keyValuePair.Key.IndexOf('_') + 1);
						string defaultActionName = keyValuePair.Value;
						JSONObject defaultApprovalTextArgs = new JSONObject();
						defaultApprovalTextArgs["key"] = "FAPPROVAL_ITEM";
						defaultApprovalTextArgs["name"] = defaultActionName;
						defaultApprovalTextArgs["rowIndex"] = defaultRow;
						base.View.InvokeMobileClientJsMethod("MOB_XWFBatchApprovalTpl.setText", defaultApprovalTextArgs);
						this.Model.SetValue("FApprovalID", defaultActionId, defaultRow);
						if (!ListUtils.IsEmpty<BatchAssign>(pendingBatches) && defaultRow >= 0 && defaultRow < pendingBatches.Count)
						{
							this.SetDispositionInfo(pendingBatches[defaultRow], defaultActionId, defaultRow);
						}
					}
				}
			}
			else if (args.Key == "showLayer")
			{
				if (Convert.ToString(args.Value) == "update")
				{
					this.BindBatch();
					return;
				}
				if (Convert.ToString(args.Value) == "back")
				{
					FormResult result = new FormResult(this._filterData);
					base.View.ReturnToParentWindow(result);
					base.View.Close();
					return;
				}
			}
			else if (args.Key == "openBillDetail" && args.Value != null)
			{
				JSONObject billDetailArgs = args.Value as JSONObject;
				if (billDetailArgs == null)
				{
					return;
				}
				string @string = billDetailArgs.GetString("assignId");
				string assignIdsText = billDetailArgs.GetString("assignIds");
				if (!StringUtils.IsEmpty(@string) && !StringUtils.IsEmpty(assignIdsText))
				{
					string approvalId = @string;
					bool isNavigate = true;
					bool isReadOnly = false;
					string navType = "0";
					List<string> pkList = assignIdsText.Split(new char[]
					{
						','
					}, StringSplitOptions.RemoveEmptyEntries).ToList<string>();
					MobileShowParameter mobileShowParameter = new MobileShowParameter();
					mobileShowParameter.CustomParams["isBatch"] = "1";
					mobileShowParameter.CustomComplexParams["pkList"] = pkList;
					MobileWFProvider mobileWFProvider = new MobileWFProvider(base.View.Context, base.View);
					mobileWFProvider.OpenApprovalDetail(approvalId, navType, isNavigate, isReadOnly, mobileShowParameter, delegate(FormResult res)
					{
					});
				}
			}
		}

		/// <summary>
		/// Replaces the F7 lookup on FPost and FApproval with the row's action sheet registered
		/// during binding. Cancelling the event suppresses the default lookup.
		/// </summary>
		public override void BeforeF7Select(BeforeF7SelectEventArgs e)
		{
			base.BeforeF7Select(e);
			if (StringUtils.EqualsIgnoreCase(e.FieldKey, "FPost"))
			{
				JSONObject jsonobject = new JSONObject();
				jsonobject.Put("key", "sheetPost_" + e.Row);
				base.View.InvokeMobileClientAction("showActionsheet", jsonobject);
				e.Cancel = true;
				return;
			}
			if (StringUtils.EqualsIgnoreCase(e.FieldKey, "FApproval"))
			{
				JSONObject showApprovalSheetArgs = new JSONObject();
				showApprovalSheetArgs.Put("key", "sheetApproval_" + e.Row);
				base.View.InvokeMobileClientAction("showActionsheet", showApprovalSheetArgs);
				e.Cancel = true;
			}
		}

		/// <summary>
		/// FOpinion opens a lookup list of opinion records for the current organization and passes
		/// the clicked row to SetComment. FSIGNSELECT opens the signature form.
		/// </summary>
		public override void LabelClick(LabelClickEventArgs e)
		{
			base.LabelClick(e);
			if (StringUtils.EqualsIgnoreCase(e.Key, "FOpinion"))
			{
				MobileListShowParameter mobileListShowParameter = new MobileListShowParameter();
				mobileListShowParameter.FormId = "MOB_F8List";
				mobileListShowParameter.CustomParams.Add("FormId", "WF_OpinionInfo");
				mobileListShowParameter.CustomParams.Add("ParentFormId", null);
				mobileListShowParameter.IsLookUp = true;
				mobileListShowParameter.UseOrgId = base.Context.CurrentOrganizationInfo.ID;
				mobileListShowParameter.MutilListUseOrgId = string.Empty;
				mobileListShowParameter.ListType = 2;
				mobileListShowParameter.SyncCallBackAction = false;
				base.View.ShowForm(mobileListShowParameter, delegate(FormResult action)
				{
					this.SetComment(action, e.Row);
				});
				return;
			}
			if (StringUtils.EqualsIgnoreCase(e.Key, "FSIGNSELECT"))
			{
				this.ShowSignatureForm();
			}
		}

		/// <summary>
		/// Writes the Name of the first selected row into the row's comment. Return data of any
		/// other type is ignored.
		/// </summary>
		private void SetComment(FormResult result, int rowIndex)
		{
			ListSelectedRowCollection listSelectedRowCollection = result.ReturnData as ListSelectedRowCollection;
			if (listSelectedRowCollection != null)
			{
				this.Model.SetValue("FComment", listSelectedRowCollection[0].Name, rowIndex);
				base.View.UpdateView("FComment", rowIndex);
			}
		}

		public override void ButtonClick(ButtonClickEventArgs e)
		{
			base.ButtonClick(e);
			// Opens the opinion sheet keyed by the menu key; the item picked there is written to
			// FComment at that row in AfterMobileClientRequest.
			if (StringUtils.EqualsIgnoreCase(e.Key, "FButtonOpinion"))
			{
				JSONObject jsonobject = new JSONObject();
				jsonobject.Put("key", "sheetOpinion_" + e.MenuKey);
				base.View.InvokeMobileClientAction("showActionsheet", jsonobject);
				return;
			}
			if (StringUtils.EqualsIgnoreCase(e.Key, "FCancel"))
			{
				FormResult result = new FormResult(this._filterData);
				base.View.ReturnToParentWindow(result);
				base.View.Close();
				return;
			}
			if (StringUtils.EqualsIgnoreCase(e.Key, "FSubmit"))
			{
				// Only rows recorded in dicCommnentMustInput are checked. Each row that requires a
				// comment but has none adds a line with its 1-based number, so row 0 shows as
				// "No.1".
				if (this._useWfDispositionSet)
				{
					string text = string.Empty;
					using (Dictionary<int, bool>.Enumerator enumerator = this.dicCommnentMustInput.GetEnumerator())
					{
						while (enumerator.MoveNext())
						{
							KeyValuePair<int, bool> item = enumerator.Current;
							if (ObjectUtils.IsNullOrEmpty(this.Model.GetValue("FComment", item.Key)) && item.Value)
							{
								text += string.Format(ResManager.LoadKDString("批次No.{0}的审批意见不能为空；", "0025541000003896", SubSystemType.WORKFLOW, new object[0]), item.Key + 1);
								text += "\r\n";
							}
						}
					}
					if (!StringUtils.IsEmpty(text))
					{
						this.View.ShowMessage(text, MessageBoxType.Notice);
						return;
					}
				}
				// A forced mobile signature needs in-memory bytes; a saved signet path alone does
				// not satisfy it.
				if (this._isShowSignature && this._isMobileEsignature && this._mobileEsignature == null)
				{
					base.View.ShowErrMessage(ResManager.LoadKDString("请先进行业务审批手写签名！", "0025667030037467", SubSystemType.WORKFLOW, new object[0]), "", MessageBoxType.Notice);
					return;
				}
				this.DoSubmit(null, null);
			}
		}

		/// <summary>
		/// Approves each bound batch in row order. num tracks the entry row and is incremented on
		/// every path, so CreateApprovalArg reads that batch's own fields. Batches already done or
		/// without a chosen action are skipped, and any error or warning text is collected for one
		/// message at the end.
		/// </summary>
		private void DoSubmit(OperateOption saveOption = null, OperateOption approvalOption = null)
		{
			int num = 0;
			string rows = string.Empty;
			string text = string.Empty;
			bool isSaveWarning = false;
			bool isApprovalWarning = false;

			// The loop works on a copy, so rebinding triggered later (ShowLayer, recursive
			// DoSubmit) does not alter the sequence being walked.
			var list = this._boundBatchList.ToList<BatchAssign>();
			foreach (BatchAssign batchAssign in list)
			{
				if (batchAssign.HadDeal)
				{
					num++;
				}
				else
				{
					ApprovalArg approvalArg = this.CreateApprovalArg(batchAssign, num);
					if (StringUtils.IsEmpty(approvalArg.ActionResult))
					{
						num++;
					}
					else
					{
						if (approvalArg.Option == null)
						{
							approvalArg.Option = approvalOption;
						}
						List<IOperationResult> approvalResults = new List<IOperationResult>();
						// The bill cache and pk list are reset per batch. SubmitValidate fills
						// them and may narrow them to the bills it saved.
						this._dynObjs = new Dictionary<string, DynamicObject>();
						this._pkValueList = new List<Tuple<string, string>>();
						bool isSubmitSave = XBillDetailService.IsSubmitSave(this.View.Context, approvalArg.FormId);
						bool saveValidated = true;
						if (isSubmitSave)
						{
							saveValidated = this.SubmitValidate(approvalArg, saveOption);
							// SubmitValidate reports through the session key "MobSaveResult". The
							// result is removed as soon as it is read, so it cannot be picked up
							// again for the next batch.
							IOperationResult operationResult = this.View.Session.ContainsKey("MobSaveResult") ? (this.View.Session["MobSaveResult"] as IOperationResult) : null;
							if (operationResult != null)
							{
								this.View.Session["MobSaveResult"] = null;
								this.View.Session.Remove("MobSaveResult");
								approvalResults.Add(operationResult);
								OperateResult operateResult = operationResult.OperateResult.FirstOrDefault<OperateResult>();
								if (operateResult != null && operateResult.MessageType == MessageType.Warning)
								{
									text = ResManager.LoadKDString("任务批次", "002406030033816", SubSystemType.WORKFLOW, new object[0]);
									text = string.Concat(new object[]
									{
										text,
										"No.",
										num + 1,
										" ",
										batchAssign.Description.ToString().Substring(0, batchAssign.Description.ToString().LastIndexOf("_") < 0 ? batchAssign.Description.ToString().Length : batchAssign.Description.ToString().LastIndexOf("_"))
									});
									text = text + ResManager.LoadKDString("保存校验：", "00215573000009161", SubSystemType.WORKFLOW, new object[0]) + "\r\n";
									List<BatchAssign> unhandledBatches = (from item in list
									where !item.HadDeal
									select item).ToList<BatchAssign>();
									// A save warning can be confirmed only when this is the sole
									// batch still not done. With more pending batches the user is
									// told to switch to single mode and no confirmation is
									// offered.
									if (unhandledBatches.Count == 1)
									{
										text = text + operateResult.Message + "\r\n";
										isSaveWarning = true;
									}
									else
									{
										text += ResManager.LoadKDString("存在复杂交互确认场景，需切换单选模式处理。", "00215573000011019", SubSystemType.WORKFLOW, new object[0]);
										isSaveWarning = false;
									}
									// The break stops the remaining batches, so a warning is
									// resolved before anything else is approved.
									num++;
									break;
								}
							}
						}
						// Approval runs only if the save step passed. Otherwise approvalResults
						// holds only what the save step left in the session, and the failure
						// branch reports it.
						if (saveValidated)
						{
							approvalResults = this._provider.BatchApproval(approvalArg, this._dynObjs);
						}
						if (approvalResults.Any((IOperationResult t) => !t.IsSuccess))
						{
							text += ResManager.LoadKDString("任务批次", "002406030033816", SubSystemType.WORKFLOW, new object[0]);
							text = string.Concat(new object[]
							{
								text,
								"No.",
								num + 1,
								" ",
								batchAssign.Description.ToString().Substring(0, batchAssign.Description.ToString().LastIndexOf("_") < 0 ? batchAssign.Description.ToString().Length : batchAssign.Description.ToString().LastIndexOf("_"))
							});
							text = text + ResManager.LoadKDString("审批校验：", "00215573000009178", SubSystemType.WORKFLOW, new object[0]) + "\r\n";
							if (approvalResults.Count == 1)
							{
								IOperationResult singleResult = approvalResults.FirstOrDefault<IOperationResult>();
								if (singleResult != null)
								{
									string failMessage = string.Join(";", from t in singleResult.OperateResult
									select t.Message);
									List<BatchAssign> remainingBatches = (from item in list
									where !item.HadDeal
									select item).ToList<BatchAssign>();
									// Per failed result, an interaction context is replaced by a
									// use-the-PC message, and validation errors are joined as
									// "Title--Message" with "<br/>".
									if (singleResult.InteractionContext != null)
									{
										failMessage = ResManager.LoadKDString("存在移动端不支持的交互，请登录金蝶云星空PC端处理。", "002498000008613", SubSystemType.WORKFLOW, new object[0]);
									}
									else if (singleResult.ValidationErrors.Count > 0)
									{
										failMessage = string.Join("<br/>", (from info in singleResult.ValidationErrors
										select info.Title + "--" + info.Message).ToArray<string>());
										// When every validation error is a warning and this is the
										// only pending batch, the warning becomes confirmable. The
										// break then stops further batches, as with save warnings.
										if (singleResult.ValidationErrors.All((ValidationErrorInfo x) => x.Level == ErrorLevel.Warning))
										{
											if (remainingBatches.Count == 1)
											{
												isApprovalWarning = true;
											}
											else
											{
												failMessage = ResManager.LoadKDString("存在复杂交互确认场景，需切换单选模式处理。", "00215573000011019", SubSystemType.WORKFLOW, new object[0]);
												isApprovalWarning = false;
											}
											text = text + failMessage + "\r\n";
											num++;
											break;
										}
									}
									text = text + failMessage + "\r\n";
								}
							}
							else
							{
								foreach (IOperationResult batchResult in approvalResults)
								{
									if (!batchResult.IsSuccess)
									{
										string resultMessage = string.Join(";", from t in batchResult.OperateResult
										select t.Message);
										if (batchResult.InteractionContext != null)
										{
											resultMessage = ResManager.LoadKDString("存在移动端不支持的交互，请登录金蝶云星空PC端处理。", "002498000008613", SubSystemType.WORKFLOW, new object[0]);
										}
										else if (batchResult.ValidationErrors.Count > 0)
										{
											resultMessage = string.Join("<br/>", (from info in batchResult.ValidationErrors
											select info.Title + "--" + info.Message).ToArray<string>());
										}
										text = text + resultMessage + "\r\n";
									}
								}
							}
						}
						else
						{
							// Success sets HadDeal on the same object held in _batchAssignResult,
							// so later binding filters it out and ShowLayer counts it. The row
							// number is appended to rows, for example "0,2,".
							batchAssign.HadDeal = true;
							rows = rows + num + ",";
						}
						num++;
					}
				}
			}
			// The Yes/No prompt appears only for confirmable warnings. Yes turns on ignore-warning
			// in the relevant option, creating it if needed, and reruns DoSubmit, where batches
			// already marked done are skipped. No shows the progress layer.
			if (!StringUtils.IsEmpty(text) && (isSaveWarning || isApprovalWarning))
			{
				this.View.ShowMessage(text, MessageBoxOptions.YesNo, delegate(MessageBoxResult t)
				{
					if (t == MessageBoxResult.Yes)
					{
						if (isSaveWarning)
						{
							if (saveOption == null)
							{
								saveOption = OperateOption.Create();
							}
							OperateOptionUtils.SetIgnoreWarning(saveOption, true);
						}
						if (isApprovalWarning)
						{
							if (approvalOption == null)
							{
								approvalOption = OperateOption.Create();
							}
							OperateOptionUtils.SetIgnoreWarning(approvalOption, true);
						}
						this.DoSubmit(saveOption, approvalOption);
						return;
					}
					this.ShowLayer(rows);
				}, "", MessageBoxType.Notice);
			}
			else if (!StringUtils.IsEmpty(text))
			{
				this.View.ShowMessage(text, MessageBoxOptions.OK, delegate(MessageBoxResult t)
				{
					this.ShowLayer(rows);
				}, "", MessageBoxType.Notice);
			}
			// With no message at all, the progress layer is shown at once.
			if (StringUtils.IsEmpty(text))
			{
				this.ShowLayer(rows);
			}
		}

		/// <summary>
		/// Saves the bills behind a batch before approval when the chosen action requires it. It
		/// returns true when nothing needs saving or the save passes, and false otherwise; failures
		/// and warnings are left in the session for DoSubmit.
		/// </summary>
		private bool SubmitValidate(ApprovalArg arg, OperateOption option = null)
		{
			this.GetApprovalBill(arg);
			if (ListUtils.IsEmpty<KeyValuePair<string, DynamicObject>>(this._dynObjs))
			{
				return false;
			}
			List<DynamicObject> billsToSave = new List<DynamicObject>();
			List<ApprovalItem> approvalItemByAssignIds = AssignmentServiceHelper.GetApprovalItemByAssignIds(this.View.Context, this.View.Context.UserId, arg.AssignIds);
			using (List<ApprovalItem>.Enumerator enumerator = approvalItemByAssignIds.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					ApprovalItem approvalItem = enumerator.Current;
					// A bill is saved only if its assignment's action entry matching ActionResult
					// has bSave equal to 0 and the bill was loaded into _dynObjs.
					if (approvalItem.Actions.Where((AssignResult p) => p.Id == arg.ActionResult && p.bSave == 0).Any<AssignResult>())
					{
						DynamicObject item;
						if (this._dynObjs.TryGetValue(approvalItem.AssignId, out item))
						{
							billsToSave.Add(item);
						}
					}
				}
			}
			if (billsToSave.Count > 0)
			{
				if (option == null)
				{
					option = OperateOption.Create();
				}
				FormMetadata formMetaData = MetaDataServiceHelper.GetFormMetaData(this.View.Context, arg.FormId);
				// Both option variables are set on whatever option is passed in, including an
				// ignore-warning option carried over from a confirmed retry.
				option.SetVariableValue("_IsWFInvokeFlag_", true);
				option.SetVariableValue("Validator_IsAddNumberInfo", true);
				IOperationResult operationResult = BusinessDataServiceHelper.Save(base.Context, formMetaData.BusinessInfo, billsToSave.ToArray(), option, "");
				if (operationResult == null)
				{
					operationResult = new OperationResult();
					operationResult.IsSuccess = false;
					return false;
				}
				if (operationResult.IsSuccess)
				{
					return true;
				}
				// Results that need interactive confirmation or a custom message window cannot be
				// handled on mobile. Each is replaced by a failure telling the user to use the PC
				// client.
				if (operationResult.InteractionContext != null && OperateOptionExt.GetInteractionFlag(operationResult.InteractionContext.Option).Count > 0)
				{
					OperateResult operateResult = new OperateResult
					{
						Message = ResManager.LoadKDString("保存校验存在复杂的交互信息，请登录金蝶云星空PC端处理！", "00215573000011020", SubSystemType.WORKFLOW, new object[0]),
						SuccessStatus = false
					};
					OperationResult operationResult2 = new OperationResult
					{
						IsSuccess = false
					};
					operationResult2.OperateResult.Add(operateResult);
					this.View.Session["MobSaveResult"] = operationResult2;
					return false;
				}
				if (!string.IsNullOrWhiteSpace(operationResult.CustomMessageFormId))
				{
					OperateResult operateResult2 = new OperateResult
					{
						Message = ResManager.LoadKDString("保存校验存在自定义消息处理窗口，请登录金蝶云星空PC端处理！", "00215573000011021", SubSystemType.WORKFLOW, new object[0]),
						SuccessStatus = false
					};
					OperationResult operationResult3 = new OperationResult
					{
						IsSuccess = false
					};
					operationResult3.OperateResult.Add(operateResult2);
					this.View.Session["MobSaveResult"] = operationResult3;
					return false;
				}
				// Partial success with no warnings approves only the bills that saved. For
				// example, saved pk "101" with pairs ("101","A1") and ("102","A2") narrows
				// AssignIds to ["A1"].
				if (operationResult.OperateResult.Any((OperateResult r) => r.SuccessStatus))
				{
					if (operationResult.ValidationErrors.All((ValidationErrorInfo r) => r.Level != ErrorLevel.Warning))
					{
						string[] validPkValues = (from r in (from r in operationResult.OperateResult
						where r.SuccessStatus
						select r.PKValue).Where((object r) => r != null)
						select r.ToString()).ToArray<string>();
						if (validPkValues.Any<string>())
						{
							this._pkValueList = (from r in this._pkValueList
							where validPkValues.Contains(r.Item1)
							select r).ToList<Tuple<string, string>>();
							arg.AssignIds = (from r in this._pkValueList
							select r.Item2).ToList<string>();
						}
						this.View.Session["MobSaveResult"] = operationResult;
						return true;
					}
				}
				// Formats the validation info on the result before the message checks below read
				// it.
				WorkflowPlugInHelper.GetFormatValidationInfo(operationResult);
				if (!operationResult.HasAnyMessage())
				{
					OperateResult operateResult3 = new OperateResult
					{
						Message = ResManager.LoadKDString("操作失败，当前操作没有返回操作结果", "00215573000009165", SubSystemType.WORKFLOW, new object[0]),
						SuccessStatus = false
					};
					OperationResult operationResult4 = new OperationResult
					{
						IsSuccess = false
					};
					operationResult4.OperateResult.Add(operateResult3);
					this.View.Session["MobSaveResult"] = operationResult4;
					return false;
				}
				// Any non-warning error becomes a normal failure message with all validation
				// messages joined by "<br/>".
				if (operationResult.ValidationErrors.Any((ValidationErrorInfo r) => r.Level != ErrorLevel.Warning))
				{
					OperateResult operateResult4 = new OperateResult();
					operateResult4.Message = string.Join("<br/>", (from info in operationResult.ValidationErrors
					select info.Message).ToArray<string>());
					operateResult4.MessageType = MessageType.Normal;
					operateResult4.SuccessStatus = false;
					OperateResult operateResult5 = operateResult4;
					OperationResult operationResult5 = new OperationResult
					{
						IsSuccess = false
					};
					operationResult5.OperateResult.Add(operateResult5);
					this.View.Session["MobSaveResult"] = operationResult5;
					return false;
				}
				// At this point only warnings remain. They are marked with the Warning message
				// type, which is what DoSubmit checks before offering confirm and retry.
				if (operationResult.ValidationErrors.All((ValidationErrorInfo r) => r.Level == ErrorLevel.Warning))
				{
					OperateResult operateResult5 = new OperateResult();
					operateResult5.Message = string.Join("<br/>", (from info in operationResult.ValidationErrors
					select info.Message).ToArray<string>());
					operateResult5.MessageType = MessageType.Warning;
					operateResult5.SuccessStatus = false;
					OperateResult operateResult6 = operateResult5;
					OperationResult operationResult6 = new OperationResult
					{
						IsSuccess = false
					};
					operationResult6.OperateResult.Add(operateResult6);
					this.View.Session["MobSaveResult"] = operationResult6;
					return false;
				}
				OperateResult operateResult8 = new OperateResult
				{
					Message = ResManager.LoadKDString("保存校验存在移动端不支持的交互，请登录金蝶云星空PC端处理！", "00215573000011023", SubSystemType.WORKFLOW, new object[0]),
					SuccessStatus = false
				};
				OperationResult operationResult7 = new OperationResult
				{
					IsSuccess = false
				};
				operationResult7.OperateResult.Add(operateResult8);
				this.View.Session["MobSaveResult"] = operationResult7;
				return false;
			}
			return true;
		}

		/// <summary>
		/// Fills _dynObjs with assignment id to loaded bill. Each pair in _pkValueList is (bill pk,
		/// assignment id), and the first pk seen for an assignment id wins.
		/// </summary>
		private void GetApprovalBill(ApprovalArg arg)
		{
			this._pkValueList = AssignmentServiceHelper.GetBillPKValueByAssignIds(this.View.Context, arg.AssignIds);
			List<string> list = new List<string>();
			Dictionary<string, string> dictionary = new Dictionary<string, string>();
			foreach (Tuple<string, string> tuple in this._pkValueList)
			{
				list.Add(tuple.Item1);
				if (!dictionary.ContainsKey(tuple.Item2))
				{
					dictionary[tuple.Item2] = tuple.Item1;
				}
			}
			FormMetadata cachedFormMetaData = FormMetaDataCache.GetCachedFormMetaData(this.View.Context, arg.FormId);
			// Missing metadata leaves _dynObjs empty, so SubmitValidate returns false for the
			// batch.
			if (cachedFormMetaData == null)
			{
				return;
			}
			BusinessInfo businessInfo = cachedFormMetaData.BusinessInfo;
			if (businessInfo == null)
			{
				return;
			}
			DynamicObject[] array = BusinessDataServiceHelper.Load(this.View.Context, list.ToArray(), businessInfo.GetDynamicObjectType());
			DynamicProperty pkField = businessInfo.GetDynamicObjectType().PrimaryKey;
			foreach (DynamicObject obj in array)
			{
				// Each loaded bill is assigned to every assignment id whose pk matches it
				// case-insensitively, so several assignments can share one bill object.
				foreach (string text in from p in dictionary
				where StringUtils.EqualsIgnoreCase(p.Value, obj[pkField].ToString())
				select p.Key)
				{
					this._dynObjs[text] = obj;
				}
			}
		}

		/// <summary>
		/// Counts over the whole BatchAssignList, not just the bound rows. Nothing done gives
		/// "close", everything done gives "autoback", and a partial result gives "update". With 5
		/// batches and 2 done, the text says 3 remain.
		/// </summary>
		private void ShowLayer(string rows)
		{
			int count = this._batchAssignResult.BatchAssignList.Count;
			int num = this._batchAssignResult.BatchAssignList.Count((BatchAssign x) => x.HadDeal);
			string text = string.Empty;
			string value = string.Empty;
			string layerAction = string.Empty;
			if (num == 0)
			{
				text = ResManager.LoadKDString("您还没有处理任何批次", "002406030037735", SubSystemType.WORKFLOW, new object[0]);
				value = ResManager.LoadKDString("开始处理", "002406030037736", SubSystemType.WORKFLOW, new object[0]);
				layerAction = "close";
			}
			else if (count == num)
			{
				text = ResManager.LoadKDString("处理完成", "002406030037737", SubSystemType.WORKFLOW, new object[0]);
				value = ResManager.LoadKDString("返回列表", "002406030037738", SubSystemType.WORKFLOW, new object[0]);
				layerAction = "autoback";
			}
			else
			{
				text = string.Format(ResManager.LoadKDString("还有{0}个批次待处理", "002406030037739", SubSystemType.WORKFLOW, new object[0]), count - num);
				value = ResManager.LoadKDString("继续处理", "002406030037740", SubSystemType.WORKFLOW, new object[0]);
				layerAction = "update";
				// On a partial result the combo, rows and signature block are rebuilt for the
				// remaining batches before the layer is shown.
				this.BindBatch();
				this.BindMobileList();
				this.BindSignature();
				base.View.InvokeMobileClientJsMethod("MOB_XWFBatchApprovalTpl.bindData", null);
			}
			JSONObject jsonobject = new JSONObject();
			jsonobject.Put("imgurl", "wf_approval.png");
			jsonobject.Put("title", text);
			jsonobject.Put("desc", value);
			jsonobject.Put("rows", rows);
			jsonobject.Put("action", layerAction);
			base.View.InvokeMobileClientJsMethod("MOB_XWFBatchApprovalTpl.showLayer", jsonobject);
		}

		/// <summary>
		/// Builds the approval request for one batch from the fields of the row at rowIndex. The
		/// form id comes from the first assignment's ObjectTypeId.
		/// </summary>
		private ApprovalArg CreateApprovalArg(BatchAssign batchAssign, int rowIndex)
		{
			ApprovalAssign approvalAssignByAssignId = AssignmentServiceHelper.GetApprovalAssignByAssignId(base.Context, batchAssign.Assigns[0].AssignId);
			ApprovalArg approvalArg = new ApprovalArg();
			approvalArg.FormId = approvalAssignByAssignId.ObjectTypeId;
			approvalArg.AssignIds = (from t in batchAssign.Assigns
			select t.AssignId).ToList<string>();
			if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.Model.GetValue("FPostID", rowIndex)))
			{
				approvalArg.PostId = Convert.ToInt32(this.Model.GetValue("FPostID", rowIndex));
			}
			// A blank action leaves ActionResult unset, and DoSubmit then skips the batch as not
			// chosen.
			if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.Model.GetValue("FApprovalID", rowIndex)))
			{
				approvalArg.ActionResult = this.Model.GetValue("FApprovalID", rowIndex).ToString();
			}
			if (this.Model.GetValue("FComment", rowIndex) != null)
			{
				approvalArg.Disposition = this.Model.GetValue("FComment", rowIndex).ToString();
			}
			// The in-memory signature is attached only to batches that need a signature and force
			// mobile signing.
			if (batchAssign.IsShowSignature && batchAssign.IsMobileEsignature && this._mobileEsignature != null)
			{
				approvalArg.MobileEsignature = this._mobileEsignature;
			}
			return approvalArg;
		}

		/// <summary>
		/// Builds the bottom menu with Cancel then Submit; the keys match those handled in
		/// ButtonClick.
		/// </summary>
		private void CreateSubmit()
		{
			List<BaseTabMenu> list = new List<BaseTabMenu>();
			BaseTabMenu item = new BaseTabMenu
			{
				Id = "FCancel",
				Key = "FCancel",
				Caption = new LocaleValue(ResManager.LoadKDString("取消", "002406000001926", SubSystemType.WORKFLOW, new object[0])),
				Type = "click"
			};
			list.Add(item);
			BaseTabMenu submitMenu = new BaseTabMenu
			{
				Id = "FSubmit",
				Key = "FSubmit",
				Caption = new LocaleValue(ResManager.LoadKDString("提交", "002406030037741", SubSystemType.WORKFLOW, new object[0])),
				Type = "click"
			};
			list.Add(submitMenu);
			string value = BaseMenuManager.ParseToString(list);
			base.View.GetControl("FTabMenuField").SetCustomPropertyValue("value", value);
		}

		/// <summary>
		/// Holds every batch for this page. HadDeal flags set in DoSubmit drive filtering in
		/// binding and the counts in ShowLayer.
		/// </summary>
		private GetBatchAssignIdsResult _batchAssignResult = new GetBatchAssignIdsResult();

		/// <summary>
		/// Batches in entry-row order, set by BindMobileList and walked by DoSubmit.
		/// </summary>
		private List<BatchAssign> _boundBatchList = new List<BatchAssign>();

		/// <summary>
		/// -1 binds all pending batches; otherwise it is a position in the pending list taken from
		/// the FBatch option value.
		/// </summary>
		private int _batchIndex = -1;

		/// <summary>
		/// Post visibility conditions appended by BindPost and applied to the list view after each
		/// rebuild.
		/// </summary>
		protected List<MobileFormatCondition> _formatCondition = new List<MobileFormatCondition>();

		private FilterData _filterData = new FilterData();

		private const string FSIGNFLOWLAYOUTKEY = "FSIGNFLOWLAYOUT";

		private const string FSIGNTITLEKEY = "FSIGNTITLE";

		private const string FSIGNSELECTKEY = "FSIGNSELECT";

		private DynamicObjectCollection _todoList;

		/// <summary>
		/// Maps "row_postId" to the post name shown after a post is picked.
		/// </summary>
		private Dictionary<string, string> dicPost = new Dictionary<string, string>();

		/// <summary>
		/// Maps "row_actionId", or "row_actionId_default" for the default action, to the action
		/// name; it is cleared on each rebuild.
		/// </summary>
		private Dictionary<string, string> dicApproval = new Dictionary<string, string>();

		private DynamicObjectCollection _mobileFormConfig;

		/// <summary>
		/// Maps an entry row to whether its chosen action requires a comment; Submit checks it when
		/// disposition settings are on.
		/// </summary>
		private Dictionary<int, bool> dicCommnentMustInput = new Dictionary<int, bool>();

		private MobileWFProvider _provider;

		/// <summary>
		/// The saved signet path, or the marker "mobileEsignature" for an in-memory signature.
		/// Empty means the next click opens the add-signature form.
		/// </summary>
		private string _signaturePath;

		/// <summary>
		/// True once any bound batch requires a signature.
		/// </summary>
		private bool _isShowSignature;

		/// <summary>
		/// True once any bound batch forces signing on mobile.
		/// </summary>
		private bool _isMobileEsignature;

		private byte[] _mobileEsignature;

		/// <summary>
		/// Maps assignment id to loaded bill for the batch being submitted; it is reset per batch
		/// in DoSubmit.
		/// </summary>
		private Dictionary<string, DynamicObject> _dynObjs = new Dictionary<string, DynamicObject>();

		/// <summary>
		/// Pairs of (bill pk, assignment id) for the current batch, possibly narrowed to the bills
		/// that saved.
		/// </summary>
		private List<Tuple<string, string>> _pkValueList = new List<Tuple<string, string>>();

		private bool _useWfDispositionSet;

		/// <summary>
		/// True only for a non-mobile browser whose user agent passed the tablet and touch checks.
		/// </summary>
		private bool _isPC;
	}
}
