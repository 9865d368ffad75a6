/*
 * Drives a system-parameter edit form that sits inside a parent form whose data object carries
 * OrgId. OnInitialize registers rules that show or hide groups of controls when certain flags or
 * the rework type change. AfterBindData then brings each guarded setting into line: when the
 * parent's OrgId is zero or less the field stays editable, otherwise it is locked and overwritten
 * with the value GetParamter returns for zero ids. DataChanged asks the user to confirm risky
 * switches and writes the old value back on refusal, using NeedChange so those write-backs do not
 * prompt again. On save, side effects go to services, and the price-rule button opens a child form
 * whose returned list is written back as one comma-joined string.
 */
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.VerificationHelper;
using IxbeNo.BD.ServiceHelper;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.Core.Util;
using IxbeNo.FIN.HS.Common.BusinessEntity;
using IxbeNo.FIN.HS.Common.Core;
using IxbeNo.FIN.HS.ServiceHelper;
using IxbeNo.FIN.ServiceHelper;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;

namespace IxbeNo.FIN.HS.Business.PlugIn.Parameters
{
	[Description("存货核算系统参数")]
	public class SystemParameterEdit : AbstractDynamicFormPlugIn
	{
		/// <summary>
		/// Holds the list returned by the price-rule form opened through OpenForm; it stays null
		/// until that form returns data.
		/// </summary>
		protected List<string> AutoGetPriceSetting
		{
			get;
			private set;
		}

		public override void OnInitialize(InitializeEventArgs e)
		{
			if (this.View.ParentFormView != null)
			{
				// Retitles the parent's FOrgId control with a localized resource string, then
				// sends the parent view's pending actions so the change reaches the parent's
				// client and not only this view.
				this.View.ParentFormView.GetControl("FOrgId").SetCustomPropertyValue("Title", ResManager.LoadKDString("核算组织", "003043000010709", SubSystemType.FIN, new object[0]));
				this.View.SendDynamicFormAction(this.View.ParentFormView);
			}
			// Each rule binds a handler to the head entity and to the field named in its array, so
			// the handler receives the head row when that field changes and recomputes control
			// visibility from it.
			this.View.RuleContainer.AddPluginRule("FBillHead", (RaiseEventType)3, new Action<DynamicObject, object>(this.ReWorkCalTypeChange), new string[]
			{
				"FReWorkCalType"
			});
			this.View.RuleContainer.AddPluginRule("FBillHead", (RaiseEventType)3, new Action<DynamicObject, object>(this.FIFOSeqCalChange), new string[]
			{
				"FCHKFIFOSEQCAL"
			});
			this.View.RuleContainer.AddPluginRule("FBillHead", (RaiseEventType)3, new Action<DynamicObject, object>(this.EnableCalTaskQuene), new string[]
			{
				"FEnableCalTaskQuene"
			});
			// InitalData is registered with a different event type and an empty field list, unlike
			// the field-bound rules around it.
			this.View.RuleContainer.AddPluginRule("FBillHead", (RaiseEventType)2, new Action<DynamicObject, object>(this.InitalData), new string[0]);
			this.View.RuleContainer.AddPluginRule("FBillHead", (RaiseEventType)3, new Action<DynamicObject, object>(this.ChkCalAvgforReturn), new string[]
			{
				"FCHKCALAVGFORRETURN"
			});
		}

		private void BandingBillForm()
		{
			string arg = string.Format("'{0}'", string.Join("','", this.GetBillFormFilter()));
			List<EnumItem> list = new List<EnumItem>();
			DynamicObjectCollection dynamicObjectCollection = InStockEstimateServiceHelper.GetBillFormAndNameFromMeta(base.Context, arg);
			if (dynamicObjectCollection != null && dynamicObjectCollection.Count > 0)
			{
				List<DynamicObject> sortedBillForms = (from i in dynamicObjectCollection
				orderby i["FBILLFORMID"]
				select i).ToList<DynamicObject>();
				foreach (DynamicObject current in sortedBillForms)
				{
					EnumItem enumItem = new EnumItem();
					enumItem.EnumId = current["FBILLFORMID"].ToString();
					enumItem.Value = current["FBILLFORMID"].ToString();
					enumItem.Caption = new LocaleValue(current["FName"].ToString(), base.Context.UserLocale.LCID);
					list.Add(enumItem);
				}
			}
			ComboFieldEditor control = this.View.GetControl<ComboFieldEditor>("FNoDealWhenAcctging");
			control.SetComboItems(list);
		}

		protected virtual List<string> GetBillFormFilter()
		{
			return new List<string>
			{
				"HS_AdjustmentBill",
				"HS_HSBillList",
				"HS_OTHERSTOCKCALLIST",
				"HS_INSTOCKESTIMATE",
				"HS_OutStockEstimateReport",
				"HS_OutSrcInStockCal",
				"CB_WipBom",
				"CB_PRODUCTINGCOUNT",
				"CB_MAINTAINWORK",
				"CB_EQUIVALCOEFFICIENT",
				"CB_ALLOCSTANDARDDATA",
				"CB_EXPENSECOLLECTION",
				"CB_INITPRODUCECOSTADJ"
			};
		}

		public override void ButtonClick(ButtonClickEventArgs e)
		{
			// The key is upper-cased before comparing, so the button matches whatever case its key
			// is stored in.
			if (e.Key.ToUpperInvariant() == "FPRICESETLINK")
			{
				this.AutoInStockEstiSetting();
			}
		}

		public override void DataChanged(DataChangedEventArgs e)
		{
			base.DataChanged(e);
			if (e.Field.Key.ToUpperInvariant() == "FPROACCNTGROUPTYPE")
			{
				this.OnProAccntGroupTypeChange();
			}
			if (e.Field.Key.ToUpperInvariant().Equals("FALLOWHSTIME"))
			{
				this.SetHsTimeControlEnable();
			}
			if (e.Field.Key.ToUpperInvariant().Equals("FCLOSEALLPRODUCTMANAGEDATA"))
			{
				// Both prompts run only while NeedChange is true. On No, the callback writes the
				// opposite value back with NeedChange false, so a DataChanged raised by that write
				// skips the prompt instead of asking again.
				bool value = this.View.Model.GetValue("FCloseAllProductManageData", 0, false);
				if (value && this.NeedChange)
				{
					this.View.ShowMessage(ResManager.LoadKDString("关闭全产品管理数据追踪后，将导致无法实现全产品管理，请确认是否关闭？", "003043000022147", SubSystemType.FIN, new object[0]), MessageBoxOptions.YesNo, delegate(MessageBoxResult resultData)
					{
						if (resultData == MessageBoxResult.No)
						{
							this.NeedChange = false;
							this.View.BusinessInfo.BeginInit();
							this.View.Model.SetValue("FCloseAllProductManageData", false);
							this.View.UpdateView("FCloseAllProductManageData");
							this.View.BillBusinessInfo.EndInit();
							this.NeedChange = true;
						}
					}, "", MessageBoxType.Notice);
				}
				else if (!value && this.NeedChange)
				{
					this.View.ShowMessage(ResManager.LoadKDString("反关闭全产品管理数据追踪后，反关闭之前产生的数据仍然无法实现全产品管理，请确认是否反关闭？", "003043000022148", SubSystemType.FIN, new object[0]), MessageBoxOptions.YesNo, delegate(MessageBoxResult resultData)
					{
						if (resultData == MessageBoxResult.No)
						{
							this.NeedChange = false;
							this.View.BusinessInfo.BeginInit();
							this.View.Model.SetValue("FCloseAllProductManageData", true);
							this.View.UpdateView("FCloseAllProductManageData");
							this.View.BillBusinessInfo.EndInit();
							this.NeedChange = true;
						}
					}, "", MessageBoxType.Notice);
				}
			}
			if (e.Field.Key.ToUpperInvariant().Equals("FREWORKCALTYPE") || e.Field.Key.ToUpperInvariant().Equals("FUSELASTAVRPRICE"))
			{
				// FReWorkCalType falls back to 1 when missing, so only an explicit 2 enters the
				// checks below. Example: type 2 with FUSELASTAVRPRICE ticked hits the first
				// branch, while type 2 alone, changed through FREWORKCALTYPE, hits the second.
				int reWorkCalType = this.View.Model.GetValue("FReWorkCalType", 0, 1);
				bool useLastAvgPrice = this.View.Model.GetValue("FUSELASTAVRPRICE", 0, false);
				if (2 == reWorkCalType && useLastAvgPrice)
				{
					// The callback does not look at the button pressed; it undoes whichever field
					// the user just changed. A changed rework type goes back to e.OldValue with
					// its loop fields hidden; a changed last-average-price box is cleared.
					this.View.ShowMessage(ResManager.LoadKDString("【返工计算：循环计算】与【启用加权平均价按上次加权平均单价暂估成本】不能同时启用！", "003043000029477", SubSystemType.FIN, new object[0]), MessageBoxOptions.OKCancel, delegate(MessageBoxResult resultData)
					{
						this.NeedChange = false;
						this.View.BusinessInfo.BeginInit();
						if (e.Field.Key.ToUpperInvariant().Equals("FREWORKCALTYPE"))
						{
							this.View.GetControl("FLoopCount").Visible = false;
							this.View.UpdateView("FLoopCount");
							this.View.GetControl("FPriceVarRate").Visible = false;
							this.View.UpdateView("FPriceVarRate");
							this.View.Model.SetValue("FReWorkCalType", e.OldValue);
							this.View.UpdateView("FReWorkCalType");
						}
						else
						{
							this.View.Model.SetValue("FUSELASTAVRPRICE", false);
							this.View.UpdateView("FUSELASTAVRPRICE");
						}
						this.View.BillBusinessInfo.EndInit();
						this.NeedChange = true;
					}, "", MessageBoxType.Notice);
				}
				else if (2 == reWorkCalType && e.Field.Key.ToUpperInvariant().Equals("FREWORKCALTYPE"))
				{
					// OK reveals FLoopCount and FPriceVarRate. Any other answer hides them and
					// restores the previous rework type.
					this.View.ShowMessage(ResManager.LoadKDString("当存在入库序列负数量或者期初负结存，导致当期计算的加权平均数量较小时，返工循环计算次数越多，循环计算后的单价偏差越大，请谨慎使用。", "003043000027664", SubSystemType.FIN, new object[0]), MessageBoxOptions.OKCancel, delegate(MessageBoxResult resultData)
					{
						if (resultData == MessageBoxResult.OK)
						{
							this.NeedChange = false;
							this.View.BusinessInfo.BeginInit();
							this.View.GetControl("FLoopCount").Visible = true;
							this.View.UpdateView("FLoopCount");
							this.View.GetControl("FPriceVarRate").Visible = true;
							this.View.UpdateView("FPriceVarRate");
							this.View.BillBusinessInfo.EndInit();
							this.NeedChange = true;
							return;
						}
						this.NeedChange = false;
						this.View.BusinessInfo.BeginInit();
						this.View.GetControl("FLoopCount").Visible = false;
						this.View.UpdateView("FLoopCount");
						this.View.GetControl("FPriceVarRate").Visible = false;
						this.View.UpdateView("FPriceVarRate");
						this.View.Model.SetValue("FReWorkCalType", e.OldValue);
						this.View.UpdateView("FReWorkCalType");
						this.View.BillBusinessInfo.EndInit();
						this.NeedChange = true;
					}, "", MessageBoxType.Notice);
				}
			}
			if (e.Field.Key.ToUpperInvariant().Equals("FPOOROUTSRCTYPE"))
			{
				// Moving the value away from 1 needs a Yes, and No restores e.OldValue. Example:
				// old value 1, new value 2 prompts, and answering No puts 1 back.
				if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(e.NewValue) && Convert.ToInt32(e.NewValue) != Convert.ToInt32(1) && this.NeedChange)
				{
					this.View.ShowMessage(ResManager.LoadKDString("切换为按领料套数下达，将无法切回按订单下达，请确认是否切换？", "003043000022587", SubSystemType.FIN, new object[0]), MessageBoxOptions.YesNo, delegate(MessageBoxResult resultData)
					{
						if (resultData == MessageBoxResult.No)
						{
							this.NeedChange = false;
							this.View.BusinessInfo.BeginInit();
							this.View.Model.SetValue("FPOOROUTSRCTYPE", e.OldValue);
							this.View.UpdateView("FPOOROUTSRCTYPE");
							this.View.BillBusinessInfo.EndInit();
							this.NeedChange = true;
						}
					}, "", MessageBoxType.Notice);
				}
				else if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(e.NewValue) || Convert.ToInt32(e.NewValue) == Convert.ToInt32(1))
				{
					// A blank value or 1 is refused while NeedChange is true: the callback
					// restores e.OldValue whatever is clicked, so once the field has left 1 it
					// cannot be set back from this form. Example: old 2, user picks 1, the message
					// shows and the field returns to 2.
					if (this.NeedChange)
					{
						this.View.ShowMessage(ResManager.LoadKDString("当前状态不允许切回按订单下达!", "003043000026011", SubSystemType.FIN, new object[0]), MessageBoxOptions.OK, delegate(MessageBoxResult resultData)
						{
							this.NeedChange = false;
							this.View.BusinessInfo.BeginInit();
							this.View.Model.SetValue("FPOOROUTSRCTYPE", e.OldValue);
							this.View.UpdateView("FPOOROUTSRCTYPE");
							this.View.BillBusinessInfo.EndInit();
							this.NeedChange = true;
						}, "", MessageBoxType.Notice);
					}
				}
			}
			if (e.Field.Key.ToUpperInvariant().Equals("FCOSTMAINTAINNETNOTCTRL"))
			{
				// Reapplies the org lock, so when the parent OrgId is positive the user's change
				// is replaced by the stored parameter.
				this.SetCostMaintainControl();
			}
		}

		/// <summary>
		/// Three outcomes from the parent's OrgId and FALLOWHSTIME. An org of zero or less with the
		/// box ticked shows both time fields and leaves FALLOWHSTIME's own visibility as it was. An
		/// org of zero or less without the box shows the box and hides the times. A positive org
		/// hides all three.
		/// </summary>
		private void SetHsTimeControlEnable()
		{
			if (this.View.ParentFormView == null)
			{
				return;
			}
			// OrgId is read from the parent form's data object, which is why the method returns
			// early when there is no parent view.
			long num = Convert.ToInt64(this.View.ParentFormView.Model.DataObject["OrgId"]);
			bool flag = Convert.ToBoolean(this.View.Model.GetValue("FALLOWHSTIME"));
			if (num <= 0L)
			{
				if (flag)
				{
					this.View.StyleManager.SetVisible("FHSBEGINTIME", "HS", true);
					this.View.StyleManager.SetVisible("FHSENDTIME", "HS", true);
					return;
				}
			}
			if (num <= 0L)
			{
				this.View.StyleManager.SetVisible("FALLOWHSTIME", "HS", true);
				this.View.StyleManager.SetVisible("FHSBEGINTIME", "HS", false);
				this.View.StyleManager.SetVisible("FHSENDTIME", "HS", false);
				return;
			}
			this.View.StyleManager.SetVisible("FALLOWHSTIME", "HS", false);
			this.View.StyleManager.SetVisible("FHSBEGINTIME", "HS", false);
			this.View.StyleManager.SetVisible("FHSENDTIME", "HS", false);
		}

		private void SetMRBNoToWWDDControlEnable()
		{
			if (this.View.ParentFormView == null)
			{
				return;
			}
			long num = Convert.ToInt64(this.View.ParentFormView.Model.DataObject["OrgId"]);
			if (num <= 0L)
			{
				this.View.GetControl("FChkMRBNoToWWDD").Enabled = true;
				return;
			}
			this.View.GetControl("FChkMRBNoToWWDD").Enabled = false;
			object paramter = SystemParameterServiceHelper.GetParamter(base.Context, 0L, 0L, "HS_SystemParameter", "FChkMRBNoToWWDD", 0L);
			this.View.Model.SetValue("FChkMRBNoToWWDD", paramter != null && Convert.ToBoolean(paramter));
			this.View.UpdateView("FChkMRBNoToWWDD");
		}

		private void SetCloseAllProductManageDataEnable()
		{
			if (this.View.ParentFormView == null)
			{
				return;
			}
			long num = Convert.ToInt64(this.View.ParentFormView.Model.DataObject["OrgId"]);
			if (num <= 0L)
			{
				this.View.GetControl("FCloseAllProductManageData").Enabled = true;
				return;
			}
			this.View.GetControl("FCloseAllProductManageData").Enabled = false;
			object paramter = SystemParameterServiceHelper.GetParamter(base.Context, 0L, 0L, "HS_SystemParameter", "FCloseAllProductManageData", 0L);
			this.View.Model.SetValue("FCloseAllProductManageData", paramter != null && Convert.ToBoolean(paramter));
			this.View.UpdateView("FCloseAllProductManageData");
		}

		/// <summary>
		/// Shared pattern for checkbox parameters. With a non-positive parent OrgId the field stays
		/// editable and keeps its bound value. With a positive one it is disabled and replaced by
		/// the stored value fetched with zero ids, where null becomes false. key and propertyName
		/// may differ: FSETTLENOCALAVG reads SETTLENOCALAVG.
		/// </summary>
		private void SetDataCenterParamsEnable(string key, string propertyName)
		{
			if (this.View.ParentFormView == null)
			{
				return;
			}
			long num = Convert.ToInt64(this.View.ParentFormView.Model.DataObject["OrgId"]);
			if (num <= 0L)
			{
				this.View.GetControl(key).Enabled = true;
				return;
			}
			this.View.GetControl(key).Enabled = false;
			object paramter = SystemParameterServiceHelper.GetParamter(base.Context, 0L, 0L, "HS_SystemParameter", propertyName, 0L);
			this.View.Model.SetValue(key, paramter != null && Convert.ToBoolean(paramter));
			this.View.UpdateView(key);
		}

		/// <summary>
		/// Same locking, but the stored value is written unconverted, and null, empty or whitespace
		/// falls back to def. Example: an unset CALTASKCOUNT makes FCALTASKCOUNT show "10".
		/// </summary>
		private void SetDataCenterParams(string key, string propertyName, string def)
		{
			if (this.View.ParentFormView == null)
			{
				return;
			}
			long num = Convert.ToInt64(this.View.ParentFormView.Model.DataObject["OrgId"]);
			if (num <= 0L)
			{
				this.View.GetControl(key).Enabled = true;
				return;
			}
			this.View.GetControl(key).Enabled = false;
			object paramter = SystemParameterServiceHelper.GetParamter(base.Context, 0L, 0L, "HS_SystemParameter", propertyName, 0L);
			this.View.Model.SetValue(key, ObjectUtils.IsNullOrEmptyOrWhiteSpace(paramter) ? def : paramter);
			this.View.UpdateView(key);
		}

		/// <summary>
		/// paramName serves as both the field key and the parameter name. Only null triggers def,
		/// so an empty stored string is written as empty rather than replaced.
		/// </summary>
		private void SetDataCenterParamsForMutiSelect(string paramName, string def)
		{
			if (this.View.ParentFormView == null)
			{
				return;
			}
			long num = Convert.ToInt64(this.View.ParentFormView.Model.DataObject["OrgId"]);
			if (num <= 0L)
			{
				this.View.GetControl(paramName).Enabled = true;
				return;
			}
			this.View.GetControl(paramName).Enabled = false;
			object paramter = SystemParameterServiceHelper.GetParamter(base.Context, 0L, 0L, "HS_SystemParameter", paramName, 0L);
			this.View.Model.SetValue(paramName, (paramter == null) ? def : paramter);
			this.View.UpdateView(paramName);
		}

		/// <summary>
		/// Group type "3" forces FPROGROUPSDARDSET to 0 and locks it. Any other value only unlocks
		/// the field and keeps what was set. The method is virtual, so a derived form can replace
		/// this rule; it runs both on bind and on change.
		/// </summary>
		public virtual void OnProAccntGroupTypeChange()
		{
			string value = this.View.Model.DataObject.GetValue<string>("FPROACCNTGROUPTYPE");
			if (value == "3")
			{
				this.View.Model.SetValue("FPROGROUPSDARDSET", 0);
				this.View.GetControl("FPROGROUPSDARDSET").Enabled = false;
				return;
			}
			this.View.GetControl("FPROGROUPSDARDSET").Enabled = true;
		}

		/// <summary>
		/// Runs once data is bound, so the helpers see both the loaded values and the parent's
		/// OrgId before deciding to lock and overwrite.
		/// </summary>
		public override void AfterBindData(EventArgs e)
		{
			base.AfterBindData(e);
			this.OnProAccntGroupTypeChange();
			this.SetHsTimeControlEnable();
			this.SetDataCenterParamsEnable("FChkMRBNoToWWDD", "FChkMRBNoToWWDD");
			this.SetDataCenterParamsEnable("FCloseAllProductManageData", "FCloseAllProductManageData");
			this.SetDataCenterParamsEnable("FCHKZEROCOSTSETTOAVGCAL", "FCHKZEROCOSTSETTOAVGCAL");
			this.SetDataCenterParamsEnable("FChkNoDeleteBillCalData", "FChkNoDeleteBillCalData");
			this.SetDataCenterParamsEnable("FISENABLEMUSTQTY", "FISENABLEMUSTQTY");
			this.SetDataCenterParamsEnable("FUSELASTAVRPRICE", "FUSELASTAVRPRICE");
			this.SetDataCenterParamsEnable("FUNAUDITCLEARCOST", "FUNAUDITCLEARCOST");
			this.SetDataCenterParamsEnable("FSETTLENOCALAVG", "SETTLENOCALAVG");
			// The default is "0", and the field FPRICECALPRECISION reads the parameter
			// PRICECALPRECISION.
			this.SetDataCenterParams("FPRICECALPRECISION", "PRICECALPRECISION", Convert.ToInt32(0).ToString());
			// Builds "HS_HSBillList,HS_OTHERSTOCKCALLIST" as the multi-select default used when
			// the stored value is null.
			string arg = string.Format("{0},{1}", "HS_HSBillList", "HS_OTHERSTOCKCALLIST");
			this.SetDataCenterParamsForMutiSelect("FNoDealWhenAcctging", arg);
			this.SetDataCenterParams("FPOOROUTSRCTYPE", "FPOOROUTSRCTYPE", Convert.ToInt32(1).ToString());
			this.SetDataCenterParams("FCALMATERIALTYPE", "FCALMATERIALTYPE", "0");
			this.SetDataCenterParams("FISSHOWNOTCALCOMPLETE", "FISSHOWNOTCALCOMPLETE", "0");
			this.SetDataCenterParams("FEnableCalTaskQuene", "FEnableCalTaskQuene", "0");
			this.SetDataCenterParams("FCALTASKCOUNT", "CALTASKCOUNT", "10");
			this.SetDataCenterParams("FCALRESCOUNT", "CALRESCOUNT", "100");
			this.SetDataCenterParams("FCalQueueMaxCPURate", "FCalQueueMaxCPURate", "0");
			this.SetDataCenterParams("FCalQueueMaxMemRate", "FCalQueueMaxMemRate", "0");
			this.SetCostMaintainControl();
			FinUtil.FINStdLockField(this.View, new string[]
			{
				"FChkNoCheckIOSBill",
				"FShowMatertypeByAcctgOrg"
			});
			// Called directly with the head object so the six queue controls match the loaded
			// flag, not only later changes to it.
			this.EnableCalTaskQuene(this.View.Model.DataObject, null);
		}

		public override void BeforeF7Select(BeforeF7SelectEventArgs e)
		{
			base.BeforeF7Select(e);
			// Only the FPROGROUPSDARDSET lookup is narrowed. The finished filter reads "
			// FDOCUMENTSTATUS = 'C' AND FFORBIDSTATUS = 'A'  and FSCOPE = '1' and  FALLOCTYPE='0'
			// ", and other lookups keep their default list.
			if (e.FieldKey.ToUpperInvariant() == "FPROGROUPSDARDSET")
			{
				StringBuilder stringBuilder = new StringBuilder();
				stringBuilder.AppendFormat(" FDOCUMENTSTATUS = 'C' AND FFORBIDSTATUS = 'A' ", new object[0]);
				stringBuilder.AppendFormat(" and FSCOPE = '{0}' and  FALLOCTYPE='0' ", 1);
				e.ListFilterParameter.Filter = stringBuilder.ToString();
			}
		}

		public override void BeforeDoOperation(BeforeDoOperationEventArgs e)
		{
			base.BeforeDoOperation(e);
			// Only the SAVE operation, matched case-insensitively, triggers these steps, and they
			// run before the save proceeds.
			if (e.Operation.FormOperation.Operation.ToUpperInvariant() == "SAVE")
			{
				// The close flag goes to SetEnumItemInvalid together with the names of
				// ProOrderType values 3, 4 and 5, for the enum identified by the fixed id.
				bool value = this.View.Model.GetValue("FCloseAllProductManageData", 0, false);
				List<string> list = new List<string>();
				list.Add(((ProOrderType)3).ToString());
				list.Add(((ProOrderType)4).ToString());
				list.Add(((ProOrderType)5).ToString());
				CommonServiceHelper.SetEnumItemInvalid(base.Context, "0a23f08e-5296-42cd-8051-08c4b540d1c8", list, value);
				string noDealBillForms = this.View.Model.GetValue("FNoDealWhenAcctging", 0, string.Empty);
				// An empty selection is saved as "None". Because the multi-select default applies
				// only to null, "None" is what the field shows after reload.
				if (noDealBillForms == string.Empty)
				{
					this.View.Model.SetValue("FNoDealWhenAcctging", "None");
				}
				long num = Convert.ToInt64(this.View.ParentFormView.Model.DataObject["OrgId"]);
				// The task count is pushed to the service only when the parent OrgId is zero or
				// less, the same case in which the field is editable.
				if (num <= 0L)
				{
					int param = Convert.ToInt32(this.View.Model.DataObject["CALTASKCOUNT"]);
					CommonServiceHelper.SetCalTaskCount(base.Context, param);
				}
			}
		}

		/// <summary>
		/// FLoopCount and FPriceVarRate show only when the rework type is 2 and FReWorkCalType is
		/// itself visible; a blank or any other value hides both.
		/// </summary>
		private void ReWorkCalTypeChange(DynamicObject dyRow, object dy)
		{
			bool visible = false;
			if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(dyRow["ReWorkCalType"]))
			{
				int num = Convert.ToInt32(dyRow["ReWorkCalType"]);
				if (2 == num && this.View.GetControl("FReWorkCalType").Visible)
				{
					visible = true;
				}
			}
			this.View.StyleManager.SetVisible("FLoopCount", "ReWorkCalType", visible);
			this.View.StyleManager.SetVisible("FPriceVarRate", "ReWorkCalType", visible);
		}

		/// <summary>
		/// FCHKFIFONESTSELECT is shown only while FCHKFIFOSEQCAL is ticked, and a blank value
		/// counts as unticked.
		/// </summary>
		private void FIFOSeqCalChange(DynamicObject dyRow, object dy)
		{
			bool visible = false;
			if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(dyRow["FCHKFIFOSEQCAL"]))
			{
				if (Convert.ToBoolean(dyRow["FCHKFIFOSEQCAL"]))
				{
					visible = true;
				}
			}
			this.View.StyleManager.SetVisible("FCHKFIFONESTSELECT", "FCHKFIFOSEQCAL", visible);
		}

		/// <summary>
		/// Shows the FPriceSetLink button, whose click opens the price-rule form, only while
		/// FCHKCALAVGFORRETURN is ticked.
		/// </summary>
		private void ChkCalAvgforReturn(DynamicObject dyRow, object dy)
		{
			bool visible = false;
			if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(dyRow["FCHKCALAVGFORRETURN"]))
			{
				if (Convert.ToBoolean(dyRow["FCHKCALAVGFORRETURN"]))
				{
					visible = true;
				}
			}
			this.View.StyleManager.SetVisible("FPriceSetLink", "FCHKFIFOSEQCAL", visible);
		}

		/// <summary>
		/// Shows or hides the four queue limits and their two image controls together from the
		/// FEnableCalTaskQuene flag, with blank counting as off.
		/// </summary>
		private void EnableCalTaskQuene(DynamicObject dyRow, object dy)
		{
			bool visible = false;
			if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(dyRow["FEnableCalTaskQuene"]))
			{
				if (Convert.ToBoolean(dyRow["FEnableCalTaskQuene"]))
				{
					visible = true;
				}
			}
			this.View.StyleManager.SetVisible("FCALTASKCOUNT", "FEnableCalTaskQuene", visible);
			this.View.StyleManager.SetVisible("FCALRESCOUNT", "FEnableCalTaskQuene", visible);
			this.View.StyleManager.SetVisible("FCalQueueMaxCPURate", "FEnableCalTaskQuene", visible);
			this.View.StyleManager.SetVisible("FCalQueueMaxMemRate", "FEnableCalTaskQuene", visible);
			this.View.StyleManager.SetVisible("FImgCPURate", "FEnableCalTaskQuene", visible);
			this.View.StyleManager.SetVisible("FImgMemRate", "FEnableCalTaskQuene", visible);
		}

		/// <summary>
		/// A blank or zero FLoopCount becomes 7. FTrackPeriodCount shows only when EnableSplitTable
		/// is true, and FImg1 follows the visibility of FReWorkCalType.
		/// </summary>
		private void InitalData(DynamicObject dyRow, object dy)
		{
			object value = this.View.Model.GetValue("FLoopCount");
			if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(value) || Convert.ToInt32(value) == 0)
			{
				this.View.Model.SetValue("FLoopCount", 7);
			}
			if (CommonServiceHelper.EnableSplitTable(base.Context))
			{
				this.View.StyleManager.SetVisible("FTrackPeriodCount", "EnableSplitTable", true);
			}
			else
			{
				this.View.StyleManager.SetVisible("FTrackPeriodCount", "EnableSplitTable", false);
			}
			bool visible = this.View.GetControl("FReWorkCalType").Visible;
			this.View.StyleManager.SetVisible("FImg1", "FImg1", visible);
		}

		private void SetCostMaintainControl()
		{
			// Uses "false" when the stored parameter is blank; otherwise the stored value is
			// converted to bool.
			this.SetDataCenterParamsByKeyAndName("FCOSTMAINTAINNETNOTCTRL", SystemParaKeyConst.HS_COSTMAINTAINNETNOTCTRL, "false");
		}

		/// <summary>
		/// Like SetDataCenterParams, but a non-blank stored value is converted to bool before being
		/// written, so the field always receives a boolean or the def string.
		/// </summary>
		private void SetDataCenterParamsByKeyAndName(string paramKey, string paramName, string def)
		{
			if (this.View.ParentFormView == null)
			{
				return;
			}
			long num = Convert.ToInt64(this.View.ParentFormView.Model.DataObject["OrgId"]);
			if (num <= 0L)
			{
				this.View.GetControl(paramKey).Enabled = true;
				return;
			}
			this.View.GetControl(paramKey).Enabled = false;
			object paramter = SystemParameterServiceHelper.GetParamter(base.Context, 0L, 0L, "HS_SystemParameter", paramName, 0L);
			if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(paramter))
			{
				this.View.Model.SetValue(paramKey, def);
			}
			else
			{
				this.View.Model.SetValue(paramKey, Convert.ToBoolean(paramter));
			}
			this.View.UpdateView(paramKey);
		}

		private void AutoInStockEstiSetting()
		{
			// Opens the price-rule form with the default show type; its returned list reaches
			// FCHKCALPRICERULER through the OpenForm callback.
			this.OpenForm("HS_CHKCALPRICERULERSET", "", false, ShowType.Default);
		}

		private void OpenForm(string strFormID, string strDefBillTypeId = "", bool bIsFromOutCal = false, ShowType type = (ShowType)7)
		{
			// Copies the parent's OrgId into this view's open parameters under finOrgID before
			// showing the child form, which is parented to this page.
			long num = Convert.ToInt64(this.View.ParentFormView.Model.DataObject["OrgId"]);
			DynamicFormShowParameter dynamicFormShowParameter = new DynamicFormShowParameter();
			dynamicFormShowParameter.FormId = strFormID;
			dynamicFormShowParameter.ParentPageId = this.View.PageId;
			dynamicFormShowParameter.OpenStyle.ShowType = type;
			this.View.OpenParameter.SetCustomParameter("finOrgID", num);
			this.View.ShowForm(dynamicFormShowParameter, delegate(FormResult result)
			{
				string a;
				// Only the price-rule form writes back, and a null return leaves the field
				// untouched. The list is joined with commas, so ["A", "B"] becomes "A,B" in
				// FCHKCALPRICERULER.
				if ((a = strFormID) != null && a == "HS_CHKCALPRICERULERSET" && result.ReturnData != null)
				{
					this.AutoGetPriceSetting = (result.ReturnData as List<string>);
					string value = string.Join(",", this.AutoGetPriceSetting);
					this.View.Model.SetValue("FCHKCALPRICERULER", value);
				}
			});
		}

		/// <summary>
		/// True except while a DataChanged callback writes a field back. The close-flag and
		/// FPOOROUTSRCTYPE prompts check it, so a write-back does not raise a second prompt.
		/// </summary>
		private bool NeedChange = true;
	}
}
