/*
 * Sets up the plan order bill plugin when the form initializes. It registers rules on the view's
 * rule container that link handler methods to value changes on header fields (FBillHead), child
 * material rows (FEntity) and co-product rows (FEntityCoby). It then loads bill type data into
 * fields. Each rule gives the entity, the event kinds that trigger it, the handler and the field
 * keys it watches, and some also give a predicate. The fields keep their values on the plugin
 * instance between events.
 */
using System.Collections.Generic;
using System.ComponentModel;

using Kingdee.BOS.BusinessEntity.BillType;
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.ServiceHelper;

using IxbeNo.MFG.BusinessCommon.BillPlugIn;
using IxbeNo.MFG.ServiceHelper.PLN;


namespace IxbeNo.MFG.PLN.Business.PlugIn.Bill
{
	[Description("计划订单单据插件")]
	public partial class PlanOrderEdit : AbstractMFGBillPlugIn
	{
		private long _oldUnitId;
		private FormBusinessService planWorkCalendarCalcService;
		private FormBusinessService planWorkCalendarCalcServiceSingleOrg;
		private FormBusinessService firmWorkCalendarCalcService;
		/// <summary>
		/// Filled in OnInitialize with the bill types of PRD_MO, read with the ProductType setting
		/// "1" and MoBillTypeParaSetting. It is protected, so derived plugins can read it.
		/// </summary>
		protected List<SimpleBillType> prdBillTypes;
		/// <summary>
		/// Filled in OnInitialize with the bill types of SUB_SUBREQORDER, read with the SubType
		/// setting "1" and SubReqOrderParamSetting.
		/// </summary>
		private List<SimpleBillType> subBillTypes;
		/// <summary>
		/// Holds the default release bill type that PlanOrderServiceHelper returns for
		/// PUR_Requisition. It is set once in OnInitialize.
		/// </summary>
		private string purBillType;
		private bool supplyOrgIsChanged;
		private long lastAuxpropId;
		private long lastAuxpropIdChild;
		private BusinessInfo _materialSubBusinessInfo;

		/// <summary>
		/// Registers every rule once, when the view initializes. Where a rule lists several
		/// RaiseEventType values joined with |, it fires on any of those event kinds, for example
		/// initialize, data load, row add or copy. FPlanStartDate and FBaseSugQty each have two
		/// handlers. Each handler is gated by SinglePlanFinishDatePredicate, called with false for
		/// the plain handler and true for the SingleOrg handler, so the predicate result decides
		/// which of the pair runs. Like every rule here, the predicate is not checked now; it is
		/// evaluated when the event is raised. The three bill type lookups run after all rules are
		/// registered and query through this.Context.
		/// </summary>
		public override void OnInitialize(InitializeEventArgs e)
		{
			// The base initialization runs first, before any rule is added or bill type is loaded.
			base.OnInitialize(e);

			//供应组织变更，刷新释放类型
			this.View.RuleContainer.AddPluginRule(
			"FBillHead",
			RaiseEventType.ValueChanged | RaiseEventType.Initialize, SetReleaseTypeItems,
			new string[] { "FSupplyOrgId" });

			//初始化时设置表头货主
			View.RuleContainer.AddPluginRule(
            "FBillHead",
            RaiseEventType.Initialize, SetBillHeadOwner4Init,
            new string[] { "FSupplyOrgId", "FReleaseType" });

			//物料变更，根据替代关系表、BOM表、供需组织属性判断默认供应物料
			this.View.RuleContainer.AddPluginRule(
				"FBillHead",
				RaiseEventType.ValueChanged, SetSupplyMaterialId,
				new string[] { "FSupplyOrgId", "FMaterialId" });

			//设置“下达库存组织”默认值
			View.RuleContainer.AddPluginRule(
            "FBillHead",
            RaiseEventType.ValueChanged, SetInStockOrgIdDefault,
            new string[] { "FSupplyOrgId", "FDemandOrgId", "FSupplyMaterialId" });

			//BOM表头，BOM变更后更新页面展开字段
			this.View.RuleContainer.AddPluginRule(
				"FBillHead",
				RaiseEventType.ValueChanged, BomIdChange,
				new string[] { "FBomId" });


			//子项，子项物料变化后，子项物控类型为按单锁定时，更新按单号
			View.RuleContainer.AddPluginRule(
				"FEntity",
				RaiseEventType.ValueChanged | RaiseEventType.Initialize | RaiseEventType.RowAdded | RaiseEventType.RowInserted | RaiseEventType.RowCopied | RaiseEventType.DataLoaded | RaiseEventType.BeforeUpDateView,
				LockChildMtoNo,
				new string[] { "FMaterialIdChild" }
				);

			//订单抬头-物料，物料变化后，子项物控类型为按单锁定时，更新按单号
			this.View.RuleContainer.AddPluginRule(
				"FBillHead",
				RaiseEventType.ValueChanged | RaiseEventType.Initialize | RaiseEventType.RowAdded | RaiseEventType.RowInserted | RaiseEventType.RowCopied | RaiseEventType.DataLoaded | RaiseEventType.BeforeUpDateView,
				LockMtoNoHead,
				new string[] { "FMaterialId" }
				);

			//计划开工日期变化后，更新 投入计划和产出计划
			this.View.RuleContainer.AddPluginRule(
				"FBillHead",
				RaiseEventType.ValueChanged, PlanStartDateChange,
				o => SinglePlanFinishDatePredicate(o, false),
				new string[] { "FPlanStartDate", "FMaterialId" });

			//计划开工日期变化后，更新 投入计划和产出计划
			this.View.RuleContainer.AddPluginRule(
				"FBillHead",
				RaiseEventType.ValueChanged, SingleOrgPlanStartDateChange,
				o => SinglePlanFinishDatePredicate(o, true),
				new string[] { "FPlanStartDate", "FMaterialId", "FPrdDeptId" });

			//计划确定日期变化后，更新投入计划日期和产出计划
			this.View.RuleContainer.AddPluginRule(
				"FBillHead",
				RaiseEventType.ValueChanged, FirmStartDateChange,
				new string[] { "FFirmStartDate", "FSupplyOrgId", "FSupplyMaterialId", "FPrdDeptId" });

			//计划数量改变，更新 投入计划和产出计划
			this.View.RuleContainer.AddPluginRule(
				"FBillHead",
				RaiseEventType.ValueChanged, PlanStartDateQtyChange,
				o => SinglePlanFinishDatePredicate(o, false),
				new string[] { "FBaseSugQty" });

			//计划数量改变，更新 投入计划和产出计划
			this.View.RuleContainer.AddPluginRule(
				"FBillHead",
				RaiseEventType.ValueChanged, SingleOrgPlanStartDateQtyChange,
				o => SinglePlanFinishDatePredicate(o, true),
				new string[] { "FBaseSugQty" });

			//确认数量改变
			this.View.RuleContainer.AddPluginRule(
				"FBillHead",
				RaiseEventType.ValueChanged, FirmStartDateQtyChange,
				new string[] { "FBaseFirmQty" });




			//子项物料改变
			this.View.RuleContainer.AddPluginRule("FEntity", RaiseEventType.ValueChanged, this.ChildMaterialChange, new string[] { "FMaterialIdChild" });
			//计划确定日期、投料车间
			this.View.RuleContainer.AddPluginRule("FBillHead", RaiseEventType.ValueChanged, this.ResetPlBomDemandDate,
				new string[] { "FFirmStartDate", "FPrdDeptId" });
			//1.投料方式，是否考虑报废，固定损耗，物料属性，报废率，使用率，需求数量,供应组织变化; 2.分子分母变化
			this.View.RuleContainer.AddPluginRule("FEntity", RaiseEventType.ValueChanged, this.ResetPlBomQtyByNoND,
				new string[] { "FDosageType", "FIsGetScrap", "FBaseFixScrapQTY", "FMaterialTypeChild", "FScrapRate", "FUseRate", "FBaseFirmQty", "FSupplyOrgId" });
			// A change to the numerator or the denominator goes to ResetPlBomQtyByND. This is a
			// different handler from ResetPlBomQtyByNoND, which the other quantity inputs above
			// trigger.
			this.View.RuleContainer.AddPluginRule("FEntity", RaiseEventType.ValueChanged, this.ResetPlBomQtyByND,
				new string[] { "FBaseNumerator", "FBASEDENOMINATOR" });
			//子项供应组织
			this.View.RuleContainer.AddPluginRule("FEntity", RaiseEventType.ValueChanged, this.ChildSupplyOrgChange, new string[] { "FChildSupplyOrgId" });
			//设置默认下达单据类型
			this.View.RuleContainer.AddPluginRule("FBillHead", RaiseEventType.ValueChanged, SetDefaultReleaseBillType,
				new string[] { "FReleaseType", "FMaterialId" });
			//联副产品物料
			this.View.RuleContainer.AddPluginRule("FEntityCoby", RaiseEventType.ValueChanged, SetBomCopyIdDefault, new string[] { "FMaterialIdCoby", "FISBACKFLUSH" });
			//读取生产订单单据类型
			this.prdBillTypes = BusinessDataServiceHelper.GetBillTypeInfos(this.Context, "PRD_MO", "ProductType", "1", "MoBillTypeParaSetting");
			//读取委外订单单据类型
			this.subBillTypes = BusinessDataServiceHelper.GetBillTypeInfos(this.Context, "SUB_SUBREQORDER", "SubType", "1", "SubReqOrderParamSetting");
			//读取采购申请默认单据类型
			this.purBillType = PlanOrderServiceHelper.GetDefaultReleaseBillType(this.Context, "PUR_Requisition");
		}
	}
}
