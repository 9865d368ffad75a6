/*
 * Lets a planning-computation wizard open selection dialogs that pull demand bills or materials
 * into its entry grid. For demand, a toolbar handler asks GetSelDemandCommonPolicy for a selection
 * policy. That method reads the plan schema from FSchemaId, derives the MPS-only and
 * unprocessed-sales-order flags, and gathers the source bills already in FEntity.
 * GetSelBillPolicyByFormId then picks the policy class that matches the demand form id, and the
 * handler runs it. Material selection also needs a plan schema to load first. The instance fields
 * at the end hold the wizard's run state, such as bill numbers, the compute result and several
 * flags.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args.WizardForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.WizardForm;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.KDThread;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.BD.ServiceHelper;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.Core.MFG.PLN.Priority;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using static IxbeNo.MFG.Common.BusinessEntity.PLN.PlanSchemaDataView;
using IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm.WizardForm.SelPlanObj;
using IxbeNo.MFG.ServiceHelper.PLN;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Reflection;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm.WizardForm
{
	[Description("计划运算向导表单插件")]
	public partial class MrpComputeWizardPlugIn : AbstractWizardFormPlugIn
	{
		/// <summary>
		/// Runs the demand selection policy for one source form. When no schema loads, or the form
		/// id matches no known type, the policy is null and nothing more happens.
		/// </summary>
		private void BarItemClick_SelDemandCommAction(string demandFormid)
		{
			AbstractSelPlanObjPolicy selDemandCommonPolicy = this.GetSelDemandCommonPolicy(demandFormid);
			if (selDemandCommonPolicy != null)
			{
				selDemandCommonPolicy.Execute();
			}
		}

		private AbstractSelPlanObjPolicy GetSelDemandCommonPolicy(string demandFormid)
		{
			AbstractSelPlanObjPolicy result = null;
			// The schema id defaults to 0 when the field is empty. If LoadSchemaData then returns
			// null, the user gets a notice and the method returns null.
			BaseDataField field = (base.View as IDynamicFormView).BillBusinessInfo.GetField("FSchemaId") as BaseDataField;
			long value = MFGBillUtil.GetValue<long>(this.Model, field.Key, -1, 0L, null);
			PlanSchemaDataView planSchemaDataView = (PlanSchemaDataView)PlanSchemaServiceHelper.LoadSchemaData(base.Context, value);
			if (planSchemaDataView == null)
			{
				(base.View as IDynamicFormView).ShowMessage(ResManager.LoadKDString("请先选择计划方案!", "015098000002954", SubSystemType.MFG, new object[0]), MessageBoxType.Notice);
				return result;
			}
			// Limiting the selection to MPS materials needs MPS ticked and MRP unticked. With both
			// ticked, or only MRP ticked, the flag stays false.
			bool onlyMpsMaterial = false;
			if (!MFGBillUtil.GetValue<bool>((base.View as IDynamicFormView).Model, "FIsMrpPlan", -1, false, null) && MFGBillUtil.GetValue<bool>((base.View as IDynamicFormView).Model, "FIsMpsPlan", -1, false, null))
			{
				onlyMpsMaterial = true;
			}
			Entity entity = (base.View as IDynamicFormView).BillBusinessInfo.GetEntity("FEntity");
			DynamicObjectCollection entityDataObject = (base.View as IDynamicFormView).Model.GetEntityDataObject(entity);
			// Each existing FEntity row becomes an OriBillInfo built from its relation form id,
			// header id and entry id, so the policy knows which bills are already listed.
			// Convert.ToString turns a null cell into an empty string.
			List<OriBillInfo> bills = (from c in entityDataObject
			select new OriBillInfo(Convert.ToString(c["RelationFormId_Id"]), Convert.ToString(c["RelationInterId"]), Convert.ToString(c["RelationEntryId"]))).ToList<OriBillInfo>();
			bool onlyShowUnCalcSO = MFGBillUtil.GetValue<bool>((base.View as IDynamicFormView).Model, "FIsOnlyShowUnCalcSO", -1, false, null);
			result = this.GetSelBillPolicyByFormId(demandFormid, planSchemaDataView, onlyMpsMaterial, onlyShowUnCalcSO, bills);
			return result;
		}

		/// <summary>
		/// Matching ignores case, so "prd_mo" still yields SelMODemandData. The checks are separate
		/// ifs, but the ids are distinct, so at most one matches. An unknown id returns null. The
		/// method is public virtual, so a derived plug-in can add or replace form types.
		/// </summary>
		public virtual AbstractSelPlanObjPolicy GetSelBillPolicyByFormId(string demandFormid, PlanSchemaDataView psDataView, bool isOnlyMpsMaterial, bool isOnlyShowUnCalcSo, List<OriBillInfo> bills)
		{
			AbstractSelPlanObjPolicy result = null;
			if (StringUtils.EqualsIgnoreCase(demandFormid, "PLN_REQUIREMENTORDER"))
			{
				result = new SelRODemandData(base.Context, base.View as IDynamicFormView, psDataView, isOnlyMpsMaterial, isOnlyShowUnCalcSo, bills);
			}
			if (StringUtils.EqualsIgnoreCase(demandFormid, "PLN_PLANORDER"))
			{
				result = new SelPLDemandData(base.Context, base.View as IDynamicFormView, psDataView, isOnlyMpsMaterial, isOnlyShowUnCalcSo, bills);
			}
			if (StringUtils.EqualsIgnoreCase(demandFormid, "PLN_FORECAST"))
			{
				result = new SelFODemandData(base.Context, base.View as IDynamicFormView, psDataView, isOnlyMpsMaterial, isOnlyShowUnCalcSo, bills);
			}
			if (StringUtils.EqualsIgnoreCase(demandFormid, "SAL_SaleOrder"))
			{
				result = new SelSODemandData(base.Context, base.View as IDynamicFormView, psDataView, isOnlyMpsMaterial, isOnlyShowUnCalcSo, bills);
			}
			if (StringUtils.EqualsIgnoreCase(demandFormid, "PRD_MO"))
			{
				result = new SelMODemandData(base.Context, base.View as IDynamicFormView, psDataView, isOnlyMpsMaterial, isOnlyShowUnCalcSo, bills);
			}
			if (StringUtils.EqualsIgnoreCase(demandFormid, "SUB_SUBREQORDER"))
			{
				result = new SelSubReqOrderDemandData(base.Context, base.View as IDynamicFormView, psDataView, isOnlyMpsMaterial, isOnlyShowUnCalcSo, bills);
			}
			if (StringUtils.EqualsIgnoreCase(demandFormid, "PLN_SIMUMRPBILL"))
			{
				// Simulation bills always pass false for the unprocessed-sales-order filter,
				// whatever FIsOnlyShowUnCalcSO holds.
				result = new SelSimBillDemandData(base.Context, base.View as IDynamicFormView, psDataView, isOnlyMpsMaterial, false, bills);
			}
			return result;
		}

		/// <summary>
		/// The loaded schema is only checked here for presence and is not passed on.
		/// SelMaterialData receives just the view.
		/// </summary>
		private void BarItemClick_SelMaterialBill()
		{
			BaseDataField field = (base.View as IDynamicFormView).BillBusinessInfo.GetField("FSchemaId") as BaseDataField;
			long value = MFGBillUtil.GetValue<long>(this.Model, field.Key, -1, 0L, null);
			PlanSchemaDataView planSchemaDataView = (PlanSchemaDataView)PlanSchemaServiceHelper.LoadSchemaData(base.Context, value);
			if (planSchemaDataView == null)
			{
				(base.View as IDynamicFormView).ShowMessage(ResManager.LoadKDString("请先选择计划方案!", "015098000002954", SubSystemType.MFG, new object[0]), MessageBoxType.Notice);
				return;
			}
			AbstractSelPlanObjPolicy selMaterialData = new SelMaterialData(base.View);
			if (selMaterialData != null)
			{
				selMaterialData.Execute();
			}
		}

		private const string KEY_STYLEMANAGER_POLICY = "_WizardWebFormView_";

		/// <summary>
		/// Protected, so derived wizard plug-ins can read or replace the display option.
		/// </summary>
		protected ShowMRPWizardOption showOption;

		private string _mrpBillNo;

		private string _mpsBillNo;

		private bool _catchThreadException;

		private IOperationResult _computeResult;

		private bool _advSchedulePanelVisible;

		private bool isEnableMultiOrgWriteOff;

		private bool isWriteOff;

		private DynamicObject writeOffScheme;

		private bool isRunMrp;

		private bool isDireCalc;

		private bool IsSimCal;
	}
}
