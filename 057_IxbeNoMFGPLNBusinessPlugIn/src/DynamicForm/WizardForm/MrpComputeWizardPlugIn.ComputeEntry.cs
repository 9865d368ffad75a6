/*
 * Works out which demand-source selection buttons the plan-compute wizard allows for a plan
 * scheme, and fills the wizard's order lists from bills passed in by another form. LockSelBar
 * disables every selection button and then re-enables only those whose demand-source type is
 * selected in the scheme, recording the matching form ids in CalScopeFormIds.
 * FillOrderListFromOtherForm fills the sales order, forecast and plan order lists from
 * showOption.BillInfos and then calls FillComputeDataEntry. FillComputeDataEntry hands every other
 * form type to its own selection policy.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm.PlugIn.WizardForm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using System;
using System.Collections.Generic;
using System.Linq;
namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm.WizardForm
{
	/// <summary>
	/// 计划运算向导表单插件
	/// </summary>
	public partial class MrpComputeWizardPlugIn : AbstractWizardFormPlugIn
	{
		/// <summary>
		/// 锁住选单
		/// </summary>
		private void LockSelBar(DynamicObject shemaData)
		{
			// All six buttons start disabled and CalScopeFormIds starts empty, so each call
			// rebuilds the state from scratch and later steps only ever enable buttons.
			base.View.GetBarItem("FEntity", "tbSelSOBill").Enabled = false;
			base.View.GetBarItem("FEntity", "tbSelFOBill").Enabled = false;
			base.View.GetBarItem("FEntity", "tbSelPLBill").Enabled = false;
			base.View.GetBarItem("FEntity", "tbSelRoBill").Enabled = false;
			base.View.GetBarItem("FEntity", "tbSelMo").Enabled = false;
			base.View.GetBarItem("FEntity", "tbSelSubReqOrder").Enabled = false;
			this.CalScopeFormIds = new List<string>();
			PlanSchemaDataView planSchemeData = (PlanSchemaDataView)shemaData;
			// For an ROP plan the method stops here, leaving every selection button disabled and
			// the calculation scope empty.
			bool isRop = shemaData.GetDynamicValue("IsRopPlan", false);
			if (isRop)
			{
				return;
			}
			var commEntRow = from c in planSchemeData.DSOptionList
							 where c.FormType == ((int)IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel.Enu_DirectDemandSourceType.KdWriteOff).ToString() && c.IsSelect
							 select c;
			// When a write-off source is selected, only the requirement-order button can be
			// enabled. Every path in this branch returns before the plan order, sales order,
			// forecast, MO and sub-requirement checks run.
			if (commEntRow.ToList().Count > 0)
			{
				var poltEntRow = from c in planSchemeData.DSOptionList
								 where c.FormType == ((int)IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel.Enu_DirectDemandSourceType.KdRO).ToString() && c.IsSelect
								 select c;
				// The write-off scheme is loaded once and cached in the field, so later calls
				// reuse it.
				if (this.writeOffScheme == null)
				{
					this.writeOffScheme = this.GetWriteOffScheme();
				}
				if (this.isEnableMultiOrgWriteOff && this.writeOffScheme != null)
				{
					DynamicObjectCollection writeOffParams = this.writeOffScheme.GetDynamicObjectItemValue<DynamicObjectCollection>("WriteOffParam", null);
					// Only the first write-off parameter row's source bill type string is compared
					// below.
					string srcBillType = writeOffParams.FirstOrDefault<DynamicObject>().GetDynamicObjectItemValue<string>("FSrcBillType", null);
					List<string> writeOffSchemeSrcBillTypes = (from p in planSchemeData.DSOptionList
															   where p.FormId_Id.Equals("PLN_REQUIREMENTORDER")
															   select p.BillTypeId_Id).ToList<string>();
					if (ListUtils.IsEmpty<string>(writeOffSchemeSrcBillTypes))
					{
						writeOffSchemeSrcBillTypes = new List<string>();
					}
					// This is a substring test, not an equality test. If srcBillType were "b1,b2"
					// and a requirement-order row had bill type "b2", the result would be true and
					// the requirement-order button would stay disabled. When no requirement-order
					// rows exist, the list is empty and the result is false.
					bool hasPurchaseSetting = (from p in writeOffSchemeSrcBillTypes
											   select p).Any((string p) => srcBillType.Contains(p));
					if (poltEntRow.ToList().Count > 0 && !hasPurchaseSetting)
					{
						base.View.GetBarItem("FEntity", "tbSelRoBill").Enabled = true;
						this.CalScopeFormIds.Add("PLN_REQUIREMENTORDER");
						return;
					}
				}
				else if (poltEntRow.ToList().Count > 0)
				{
					base.View.GetBarItem("FEntity", "tbSelRoBill").Enabled = true;
					this.CalScopeFormIds.Add("PLN_REQUIREMENTORDER");
				}
				return;
			}
			else
			{
				var poltEntRow = from c in planSchemeData.DSOptionList
								 where c.FormType == ((int)IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel.Enu_DirectDemandSourceType.KdRO).ToString() && c.IsSelect
								 select c;
				if (poltEntRow.ToList().Count > 0)
				{
					base.View.GetBarItem("FEntity", "tbSelRoBill").Enabled = true;
					this.CalScopeFormIds.Add("PLN_REQUIREMENTORDER");
				}
			}
			// From here each source type is checked on its own, so several buttons can be enabled
			// together. CalScopeFormIds gets form ids in the order of these checks.
			var planOrderRow = from c in planSchemeData.DSOptionList
							   where c.FormType == ((int)IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel.Enu_DirectDemandSourceType.KdPL).ToString() && c.IsSelect
							   select c;
			if (planOrderRow.ToList().Count > 0)
			{
				base.View.GetBarItem("FEntity", "tbSelPLBill").Enabled = true;
				this.CalScopeFormIds.Add("PLN_PLANORDER");
			}
			var soRow = from c in planSchemeData.DSOptionList
						where c.FormType == ((int)IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel.Enu_DirectDemandSourceType.KdSO).ToString() && c.IsSelect
						select c;
			if (soRow.ToList().Count > 0)
			{
				base.View.GetBarItem("FEntity", "tbSelSOBill").Enabled = true;
				this.CalScopeFormIds.Add("SAL_SaleOrder");
			}
			var foRow = from c in planSchemeData.DSOptionList
						where c.FormType == ((int)IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel.Enu_DirectDemandSourceType.KdFO).ToString() && c.IsSelect
						select c;
			if (foRow.ToList().Count > 0)
			{
				base.View.GetBarItem("FEntity", "tbSelFOBill").Enabled = true;
				this.CalScopeFormIds.Add("PLN_FORECAST");
			}
			var moRow = from c in planSchemeData.DSOptionList
						where c.FormType == ((int)IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel.Enu_DirectDemandSourceType.KdMO).ToString() && c.IsSelect
						select c;
			if (moRow.ToList().Count > 0)
			{
				base.View.GetBarItem("FEntity", "tbSelMo").Enabled = true;
				this.CalScopeFormIds.Add("PRD_MO");
			}
			var subReq = from c in planSchemeData.DSOptionList
						 where c.FormType == ((int)IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel.Enu_DirectDemandSourceType.KdSUBREQ).ToString() && c.IsSelect
						 select c;
			if (subReq.ToList().Count > 0)
			{
				base.View.GetBarItem("FEntity", "tbSelSubReqOrder").Enabled = true;
				this.CalScopeFormIds.Add("SUB_SUBREQORDER");
			}
		}
		/// <summary>
		/// Builds the wizard's order lists from bills supplied by another form, using planSchemeId
		/// for each fill. If showOption is null, nothing is filled.
		/// </summary>
		protected virtual void FillOrderListFromOtherForm(long planSchemeId)
		{
			if (this.showOption == null)
			{
				return;
			}
			bool existBill = false;
			// The sales order id is matched exactly, while the forecast and plan order ids below
			// ignore case.
			if (this.showOption.BillInfos.Any((Kingdee.BOS.Core.BusinessFlow.ReserveLogic.OriBillInfo p) => p.FormID.Equals("SAL_SaleOrder")))
			{
				this.FillOrderListFromSoList(planSchemeId);
				existBill = true;
			}
			if (this.showOption.BillInfos.Any((Kingdee.BOS.Core.BusinessFlow.ReserveLogic.OriBillInfo p) => p.FormID.EqualsIgnoreCase("PLN_FORECAST")))
			{
				this.FillOrderListFromFoList(planSchemeId);
				existBill = true;
			}
			if (this.showOption.BillInfos.Any((Kingdee.BOS.Core.BusinessFlow.ReserveLogic.OriBillInfo a) => a.FormID.EqualsIgnoreCase("PLN_PLANORDER")))
			{
				this.FillOrderListFromPoList(planSchemeId);
				existBill = true;
			}
			// Strategy filtering, the after-select step and custom property loading run once,
			// after all three lists are filled, and only if at least one of them had bills.
			if (existBill)
			{
				this.FilterByPlanningStrategy();
				this.InvokeAfterSelectBill();
				this.LoadCustPropertyByEFM();
			}
			// Runs whether or not any sales order, forecast or plan order bills were present, so
			// other form types are always handled.
			this.FillComputeDataEntry(planSchemeId);
		}

		/// <summary>
		/// Passes each bill form type other than sales order, forecast and plan order to its
		/// selection policy. It returns early when showOption is null or has no bills.
		/// </summary>
		protected virtual void FillComputeDataEntry(long planSchemeId)
		{
			if (this.showOption == null)
			{
				return;
			}
			if (ListUtils.IsEmpty<Kingdee.BOS.Core.BusinessFlow.ReserveLogic.OriBillInfo>(this.showOption.BillInfos))
			{
				return;
			}
			List<string> lstFormid = new List<string>
			{
				"SAL_SaleOrder",
				"PLN_FORECAST",
				"PLN_PLANORDER"
			};
			// These three form ids are skipped here because FillOrderListFromOtherForm already
			// filled them. This Contains check is case-sensitive.
			var noUdptBillInfos = (from p in this.showOption.BillInfos
								   where !lstFormid.Contains(p.FormID)
								   select p).ToList<Kingdee.BOS.Core.BusinessFlow.ReserveLogic.OriBillInfo>();
			if (ListUtils.IsEmpty<Kingdee.BOS.Core.BusinessFlow.ReserveLogic.OriBillInfo>(noUdptBillInfos))
			{
				return;
			}
			// Groups bills by form id so each policy is called once with all its bills. For
			// example, two PRD_MO bills and one SUB_SUBREQORDER bill give two keys, and PRD_MO's
			// group holds two items.
			var dicBillInfo = (from P in noUdptBillInfos
							   group P by P.FormID into d
							   select d).ToDictionary((d) => d.Key);
			foreach (KeyValuePair<string, IGrouping<string, Kingdee.BOS.Core.BusinessFlow.ReserveLogic.OriBillInfo>> item in dicBillInfo)
			{
				string billFormId = item.Key;
				AbstractSelPlanObjPolicy selDemandCommonPolicy = this.GetSelDemandCommonPolicy(billFormId);
				if (selDemandCommonPolicy == null)
				{
					// A form type with no policy is skipped, and form types later in the
					// dictionary are still filled.
					continue;
				}
				selDemandCommonPolicy.FillDataByOtherFormCall(item.Value.ToList<Kingdee.BOS.Core.BusinessFlow.ReserveLogic.OriBillInfo>());
			}
		}
	}
}
