/*
 * Builds the filter form for the reserve link trace-back query. OnInitialize queues a background
 * MRP acceleration call once, guarded by a shared flag, and only logs a failure so the form still
 * opens. OnLoad fills ppbomFormId and then preselects the current organization when the user has
 * permission for it. The ppbomFormId map must be filled before BeforeF7Select runs, because the
 * bill form lookup uses it to exclude forms. BeforeF7Select narrows the bill form and organization
 * lookups, and ButtonClick stops OK when the demand date range is reversed.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.CommonFilter.PlugIn;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.KDThread;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.ServiceHelper;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm
{
    /// <summary>
    /// 预留关系追溯查询过滤界面插件
    /// </summary>
    [Description("预留关系追溯查询过滤界面插件")]
    public class ReserveLinkTraceBackFilter : AbstractCommonFilterPlugIn
    {
        /// <summary>
        /// Maps a source order form id to its component-list form id; only the values are read, to
        /// exclude those forms from the bill form lookup.
        /// </summary>
        private Dictionary<string, string> ppbomFormId = new Dictionary<string, string>();
        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
            // The flag is set to true before the task is queued, so another open of this form does
            // not queue a second run while the first is pending.
            if (!MFGToolsUtil.IsAcceleratedMfgData)
            {
                // 开启异步线程执行刷新
                MFGToolsUtil.IsAcceleratedMfgData = true;
                MainWorker.QuequeTask(this.Context,
                    () => IxbeNo.MFG.ServiceHelper.PLN.MrpComputeServiceHelper.AccelerateMrpCompute(this.Context),
                    (result) => {
                        // The flag stays true even when the call failed, so this method will not
                        // queue the call again while the flag remains set.
                        MFGToolsUtil.IsAcceleratedMfgData = true;

                        if (!result.Success && result.Exception != null)
                        {
                            // 异步线程发生异常，记录日志，但是，不影响页面打开
                            LoggerWithContext.Error(this.Context, "PLN", "IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm.ReserveLinkTraceBackFilter.OnInitialize,Call Method (AccelerateMrpCompute)", result.Exception);
                        }
                    });
            }
        }

        public override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Filled here rather than in the field initializer, so the map is ready before any
            // lookup button on the loaded form is used.
            this.ppbomFormId["PRD_MO"] = "PRD_PPBOM";
            ppbomFormId["SUB_SUBREQORDER"] = "SUB_PPBOM";
            this.SetDefault();
        }

        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);

            string text = string.Empty;
            if (e.FieldKey == "FBillFormId")
            {
                this.GetBillFormFilterString(e);
            }
            else if (e.FieldKey == "FMulOrgId")
            {
                // An empty string means the user has no permitted organizations; in that case no
                // filter is set and the lookup list is not narrowed.
                text = this.GetMulOrgIdFilterString();
                if (!string.IsNullOrWhiteSpace(text))
                {
                    e.ListFilterParameter.Filter = text;
                }
                // When the forbid-organization-query option is enabled, hide the used-records
                // display in the organization lookup.
                if (MFGServiceHelper.IsEnabledForbidOrgQuery(base.Context))
                {
                    e.IsShowUsed = false;
                }
            }
        }

        public override void ButtonClick(ButtonClickEventArgs e)
        {
            base.ButtonClick(e);
            if (e.Key.ToUpper() == "FBtnOK".ToUpper())
            {
                // 需求结束时间应带出默认的需求结束时间 --用户输入必须大于等于需求开始时间。
                DateTime fBeginTime = MFGBillUtil.GetValue<DateTime>(this.View.Model, "FDemandDateBegin", -1, DateTime.MinValue, null);
                // An empty begin date reads as DateTime.MinValue and an empty end date as
                // DateTime.MaxValue, so a range with one side empty never fails the check below.
                DateTime fEndTime = MFGBillUtil.GetValue<DateTime>(this.View.Model, "FDemandDateEnd", -1, DateTime.MaxValue, null);
                if (fBeginTime > fEndTime)
                {
                    e.Cancel = true;
                    this.View.ShowErrMessage(ResManager.LoadKDString("需求日期范围结束日期必须大于等于开始日期。", "015098000002948", SubSystemType.MFG, new object[0]), "", MessageBoxType.Notice);
                }
            }
        }

        /// <summary>
        /// 设置默认值
        /// </summary>
        public void SetDefault()
        {
            // A default is applied only when the user has not already chosen organizations.
            DynamicObjectCollection mulOrgIds = this.View.Model.DataObject["MulOrgId"] as DynamicObjectCollection;
            if (mulOrgIds.IsEmpty())
            {
                // 权限校验
                List<long> permissionOrg = PermissionServiceHelper.GetPermissionOrg(this.Context, new Kingdee.BOS.Core.Permission.BusinessObject
                {
                    Id = "PLN_ReserveTraceBack"
                }, "6e44119a58cb4a8e86f6c385e14a17ad");
                // If the current organization is not in the permitted list, the field is left
                // empty instead of holding an organization the user cannot query.
                if (!permissionOrg.Contains(this.View.Context.CurrentOrganizationInfo.ID))
                {
                    return;
                }
                this.Model.SetValue("FMulOrgId", this.View.Context.CurrentOrganizationInfo.ID);
            }
        }
        /// <summary>
        /// 单据类型
        /// </summary>
        /// <param name="e"></param>
        private void GetBillFormFilterString(BeforeF7SelectEventArgs e)
        {
            // 目标单据类型
            Context ctx = this.View.Context;
            // 元数据实体标识（汇总表 or 明细表）
            List<string> dstFields = new List<string>
            {
                "FDstFormId"
            };

            // 明细表数据体
            List<string> pEntityKey = new List<string>
            {
                "FDemandEntity",
                "FSupplyEntity"
            };

            // Loads the target form id field from the demand and supply entries of the MRP data
            // model; each row carries a DstFormId_Id value.
            IEnumerable<DynamicObject> dsObj = MFGCommonUtil.LoadMrpDataMode(ctx, dstFields, pEntityKey);
            // 目标单据类型
            List<string> data = dsObj.Where(p => !this.ppbomFormId.Values.Contains(p.GetDynamicObjectItemValue("DstFormId_Id", "")))
                .Select(p => p.GetDynamicObjectItemValue("DstFormId_Id", "")).ToList();
            // With no target forms found, neither the filter nor the join is applied, so the
            // lookup shows its unfiltered list.
            if (!data.IsEmpty())
            {
                data.Add("PLN_RESERVE"); //备料单
                data = data.Distinct().ToList();
                // On the standard edition, these business forms are removed from the list of
                // allowed forms.
                if (ctx.IsStandardEdition())
                {
                    // 除去K0基础版没有的标准业务单据
                    var serStrs = new List<string>(){ "PLN_REQUIREMENTORDER", "ECC_AllThirdOrder",
                "REQ_WriteOffResult","REM_IndepenReqPlan","REM_MixedFlowPlan","REM_ProdSubDayPlan","REM_PPBOM"};
                    foreach (var serStr in serStrs)
                        if (data.Contains(serStr))
                            data.Remove(serStr);
                }
                // These two forms are excluded by the list filter even if they appear in the
                // collected form ids.
                string filterStr = $" FId <> 'ENG_BomExpandBill' " +
                    $"  and FId <> 'MRP_PLANORDER' ";
                e.ListFilterParameter.Filter = filterStr;

                // An inner join of FID against the rows of fn_StrSplit over @Query keeps only
                // forms whose id is among the collected ids.
                ExtJoinTableDescription eJoinTabDesc = new ExtJoinTableDescription()
                {
                    FieldName = "FID",
                    JoinOption = QueryBuilderParemeter.JoinOption.InnerJoin,
                    ScourceKey = "FID",
                    TableName = "table(fn_StrSplit(@Query,',',2))",
                    TableNameAs = "Tmp"
                };

                // The distinct form ids are passed as the @Query value that the join table splits.
                SqlParam sqlParam = new SqlParam("@Query", KDDbType.String, data.Distinct().ToArray());

                var showParameter = e.DynamicFormShowParameter as ListShowParameter;
                showParameter.ExtJoinTables.Add(eJoinTabDesc);
                showParameter.SqlParams = new List<SqlParam>() { sqlParam };
            }
        }

        private string GetMulOrgIdFilterString()
        {
            List<long> permissionOrg = PermissionServiceHelper.GetPermissionOrg(base.Context, new Kingdee.BOS.Core.Permission.BusinessObject
            {
                Id = "PLN_ReserveTraceBack"
            }, "6e44119a58cb4a8e86f6c385e14a17ad");
            string result = string.Empty;
            // 添加管理范围过滤
            if (!ObjectUtils.IsNullOrEmpty(permissionOrg) && permissionOrg.Count > 0)
            {
                // For permitted organizations 1 and 100 this yields " FOrgID in (1,100)".
                result = string.Format(" FOrgID in ({0})", string.Join(",", permissionOrg));
            }
            return result;
        }
    }
}
