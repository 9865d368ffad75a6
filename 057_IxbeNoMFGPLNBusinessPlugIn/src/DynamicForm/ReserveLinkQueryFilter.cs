/*
 * Filter-screen plug-in for the reserve-link query. OnLoad fills a map of order form IDs to their
 * material-list form IDs and defaults the organization selection. BeforeF7Select then uses that
 * map and the user's permitted organizations to narrow the lookup lists for source form and
 * organization. OnInitialize queues one background MRP acceleration per process, guarded by a
 * shared static flag. ButtonClick rejects an inverted demand-date range before the filter is
 * accepted.
 */
using Kingdee.BOS.Core.CommonFilter.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.KDThread;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.PLN;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm
{
	[Description("预留关系综合查询过滤界面插件")]
	public class ReserveLinkQueryFilter : AbstractCommonFilterPlugIn
	{
		// 生产订单、委外申请单
		private Dictionary<string, string> ppbomFormId = new Dictionary<string, string>();

		/// <summary>
		/// 初始化事件
		/// </summary>
		/// <param name="e"></param>
		public override void OnInitialize(InitializeEventArgs e)
		{
			base.OnInitialize(e);
			// The flag is set before queuing, so later screens opened while the task runs do not
			// queue it again.
			if (!MFGToolsUtil.IsAcceleratedMfgData)
			{
				// 设置标志为已经加速
				MFGToolsUtil.IsAcceleratedMfgData = true;
				// 加速MRP计算
				MainWorker.QuequeTask(this.Context,
					() => MrpComputeServiceHelper.AccelerateMrpCompute(this.Context),
					(result) => {
						// 记录已经加速MRP计算
						MFGToolsUtil.IsAcceleratedMfgData = true;
						// 记录日志
						if (result.Success == false && result.Exception != null)
						{
							LoggerWithContext.Error(this.Context, "PLN", "IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm.ReserveLinkQueryFilter.OnInitialize,Call Method (AccelerateMrpCompute)", result.Exception);
						}
					});
			}
		}

		public override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// This map must be filled before any lookup, because GetBillFormFilterString excludes
			// every form ID found among its values.
			ppbomFormId["PRD_MO"] = "PRD_PPBOM";
			ppbomFormId["SUB_SUBREQORDER"] = "SUB_PPBOM";
			// 设置默认值
			SetDefault();
		}

		/// <summary>
		/// F7之前事件
		/// </summary>
		/// <param name="e"></param>
		public override void BeforeF7Select(BeforeF7SelectEventArgs e)
		{
			base.BeforeF7Select(e);
			string filter = string.Empty;
			switch (e.FieldKey)
			{
				case "FBillFormId":
					filter = GetBillFormFilterString();
					// An empty filter leaves the list's existing filter untouched instead of
					// clearing it.
					if (!string.IsNullOrWhiteSpace(filter))
					{
						e.ListFilterParameter.Filter = filter;
					}
					break;
				case "FMulOrgId":
					// 根据通用过滤关联单据动态设置组织控制
					filter = GetMulOrgIdFilterString();
					if (!string.IsNullOrWhiteSpace(filter))
					{
						e.ListFilterParameter.Filter = filter;
					}

					// When organization-query restriction is on, the lookup hides the "show used"
					// option.
					bool isEnabledForbidOrgQuery = MFGServiceHelper.IsEnabledForbidOrgQuery(this.Context);
					if (isEnabledForbidOrgQuery)
					{
						e.IsShowUsed = false;
					}
					break;
				default:
					break;
			}
		}

		public override void ButtonClick(ButtonClickEventArgs e)
		{
			base.ButtonClick(e);
			// The case-insensitive compare means only the OK button is validated.
			if (e.Key.ToUpper() != "FBtnOK".ToUpper())
				return;
			// Unset dates fall back to MinValue and MaxValue, so a range left open on either side
			// always passes.
			var demandDateFrom = MFGBillUtil.GetValue<DateTime>(this.View.Model, "FDemandDateFrom", -1, DateTime.MinValue, null);
			var demandDateTo = MFGBillUtil.GetValue<DateTime>(this.View.Model, "FDemandDateTo", -1, DateTime.MaxValue, null);
			if (demandDateFrom > demandDateTo)
			{
				e.Cancel = true;
				this.View.ShowErrMessage(ResManager.LoadKDString("需求日期范围结束日期必须大于等于开始日期。", "015098000002948", SubSystemType.MFG));
			}
		}

		/// <summary>
		/// 设置默认值
		/// </summary>
		private void SetDefault()
		{

			DynamicObjectCollection dyObjs = this.View.Model.DataObject["MulOrgId"] as DynamicObjectCollection;
			// 当前来源组织为空，则默认为当前组织
			if (ListUtils.IsEmpty<DynamicObject>(dyObjs))
			{
				// 判断是否有该组织的权限
				List<long> orgIds = PermissionServiceHelper.GetPermissionOrg(this.Context, new BusinessObject() { Id = "PLN_RESERVELINKQUERY" },
				"6e44119a58cb4a8e86f6c385e14a17ad");
				// If the user lacks permission for the current organization, the organization
				// selection stays empty.
				if (!orgIds.Contains(this.View.Context.CurrentOrganizationInfo.ID))
				{ 
					return ;
				}
				this.Model.SetValue("FMulOrgId", this.View.Context.CurrentOrganizationInfo.ID);
			}
		}
		private string GetBillFormFilterString()
		{
			string filter = string.Empty;
			// 找出相关的单据
			List<string> selectFields = new List<string> { "FDstFormId" };
			List<string> entityKeys = new List<string> {
				"FDemandEntity",
				"FSupplyEntity"
			};
			var dataModels = MFGCommonUtil.LoadMrpDataMode(this.View.Context, selectFields, entityKeys);
			// Source form IDs come from both demand and supply rows. Material-list forms are
			// dropped, and duplicates are kept because the IN clause tolerates them.
			var formIds = dataModels.Where(p => !ppbomFormId.Values.Contains(DataEntityExtend.GetDynamicObjectItemValue<string>(p, "DstFormId_Id", ""))).Select(p => DataEntityExtend.GetDynamicObjectItemValue<string>(p, "DstFormId_Id", "")).ToList();
			// 如果没有相关单据则直接返回
			if (!ListUtils.IsEmpty<string>(formIds))
			{
				// In standard edition these switch-controlled forms are removed. RemoveAll drops
				// every duplicate of each one.
				if (this.Context.IsStandardEdition())
				{
					// 删除开关控制的单据
					List<string> delFormIds = new List<string>
					{
						"PLN_REQUIREMENTORDER",
						"ECC_AllThirdOrder",
						"REQ_WriteOffResult",
						"REM_IndepenReqPlan",
						"REM_MixedFlowPlan",
						"REM_ProdSubDayPlan",
						"REM_PPBOM"
					};

					foreach (var item in delFormIds)
					{
						if (formIds.Contains(item))
						{ formIds.RemoveAll(f => f == item); }
					}
				}
				// For example, formIds ["PRD_MO","PUR_PurchaseOrder"] gives FId In
				// ('PRD_MO','PUR_PurchaseOrder','PLN_RESERVE'), with the two listed IDs excluded.
				filter = string.Format("  FId In ('{0}','PLN_RESERVE') and FId <> 'ENG_BomExpandBill'   and FId <> 'MRP_PLANORDER' ", string.Join("','", formIds));
			}
			return filter;
		}
		/// <summary>
		/// 查询界面业务组织只能查询用户匹配数据权限的组织，组织列表中不需要再显示用户没有组织权限的组织
		/// </summary>
		/// <returns>过滤字符串</returns>
		private string GetMulOrgIdFilterString()
		{
			// This uses the same business object and permission item as SetDefault, so the default
			// organization is always one this list allows.
			List<long> orgIds = PermissionServiceHelper.GetPermissionOrg(this.Context, new BusinessObject() { Id = "PLN_RESERVELINKQUERY" },
				"6e44119a58cb4a8e86f6c385e14a17ad");
			string filter = string.Empty;
			if (!ObjectUtils.IsNullOrEmpty(orgIds) && orgIds.Count > 0)
			{
				// For example, orgIds [1,5] gives " FOrgID in (1,5)". An empty list returns an
				// empty string, so no filter is applied.
				filter = string.Format(" FOrgID in ({0})", string.Join<long>(",", orgIds));
			}
			return filter;
		}
	}
}
