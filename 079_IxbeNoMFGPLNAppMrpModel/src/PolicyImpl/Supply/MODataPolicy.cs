/*
 * Feeds production order rows into the MRP run as supply. It uses FPrdOrgId as the supply
 * organization, FPlanFinishDate as the finish date, no document status field, and the plan scheme
 * filter. Its plan-confirm condition also accepts rows whose FStatus is above the KdPlan status
 * value. After the policy executes, and before the base post-processing, it reads the workshop of
 * each collected production order entry and records it in the shared SupplyInfoWorkshopIdMaps,
 * keyed by form id, header id and entry id.
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Contracts;
using IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.Demand;
using IxbeNo.MFG.PLN.App.MrpModel.Util;
using IxbeNo.MFG.PLN.Common.BusinessEntity;
using static IxbeNo.Core.MFG.EnumConst.Enums;
using static IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel;
using static IxbeNo.MFG.Common.BusinessEntity.PLN.MrpCalcBillView;
using static IxbeNo.MFG.Common.BusinessEntity.PLN.PlanSchemaDataView;

namespace IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.Supply
{
    /// <summary>
    /// 生产订单供应策略
    /// </summary>
    [MrpProgressItemAttribute("P0044", "10")]
    public class MODataPolicy : AbstractSupplyDataPolicy
    {

        /// <summary>
        /// 供应类型名称
        /// </summary>
        protected override string LogKeyString
        {
            get
            {
                return ResManager.LoadKDString("生产订单", "015095000003078", SubSystemType.MFG, new object[0]);
            }
        }

        /// <summary>
        /// 运算日志类型
        /// </summary>
        protected override Enu_MrpLogDetailClass DetialClass
        {
            get { return Enu_MrpLogDetailClass.KdCalcSupplyMO; }
        }

        /// <summary>
        /// 指定供应组织字段
        /// </summary>
        protected override Field SupplyOrgField
        {
            get { return TargetFormMetadata.BusinessInfo.GetField("FPrdOrgId"); }
        }

        /// <summary>
        /// 指定供应组织字段
        /// </summary>
        protected override BillStatusField DocumentStatusField
        {
            // No document status field is given for production orders.
            get { return null; }
        }

        /// <summary>
        /// 是否使用计划方案过滤业务数据
        /// </summary>
        protected override bool UseSchemeFilter
        {
            get { return true; }
        }

        /// <summary>
        /// 计划确认过滤条件
        /// 可由具体供应类型重写,如果包含FStatus字段,则跳过缓存检查,始终进行检查
        /// </summary>
        protected override string PlanConfirmFilterString
        {
            get
            {
                var statusField = TargetFormMetadata.BusinessInfo.GetField("FStatus");
                var statusFieldTable = base.GetQueryTableInfo(TargetFormMetadata.BusinessInfo.GetQueryInfo(), statusField);
                // When FStatus maps to a query table, the returned " or ..." clause also accepts
                // rows whose status compares above the quoted KdPlan number; otherwise the base
                // condition is used.
                if (statusFieldTable != null)
                {
                    return string.Format(" or {0}.{1}>'{2}' ", statusFieldTable.TableNameAs
                        , statusField.FieldName, (int)IxbeNo.Core.MFG.EnumConst.Enums.Enu_MOREQ_Status.KdPlan);
                }
                return base.PlanConfirmFilterString;
            }
        }


        /// <summary>
        /// 业务数据完工日期字段
        /// </summary>
        protected override Field BizFinishDateField
        {
            get { return this.TargetFormMetadata == null ? null : this.TargetFormMetadata.BusinessInfo.GetField("FPlanFinishDate"); }
        }

        protected override void AfterExecuteDataPolicy()
        {
            // Workshop ids are collected before the base post-processing runs.
            this.CollectSupplyInfoWorkshopId();
            base.AfterExecuteDataPolicy();
        }

        private void CollectSupplyInfoWorkshopId()
        {
            // The collection is skipped entirely when the first other-option row has
            // NoDealException set.
            if (this.MrpGlobalDataContext.SchemaDataView.OtherOptionList.First().NoDealException)
            {
                return;
            }
            // Uses the distinct RelationEntryId values of the collected entities; a missing value
            // reads as 0.
            var entryIds = RelativeDataEntities.Select(s => s.GetDynamicValue("RelationEntryId", 0L)).Distinct().ToArray();
            if (!ListUtils.IsEmpty(entryIds))
            {
                var entryIdsCardinalityAlias = StringUtils.GetSqlWithCardinality(entryIds.Length, "@EntryIds");
                var sqlParam = new SqlParam("@EntryIds", KDDbType.udt_inttable, entryIds);
                // Entries whose FWORKSHOPID is not above 0 return no row and add nothing to the
                // map.
                string queryStr = $@" SELECT T1.FID, T1.FENTRYID, T1.FWORKSHOPID FROM T_PRD_MOENTRY T1 INNER JOIN {entryIdsCardinalityAlias} TT ON TT.FID=T1.FENTRYID AND T1.FWORKSHOPID>0 ";

                using (var dr = AppServiceContext.DBService.ExecuteReader(Context, queryStr, new List<SqlParam> { sqlParam }))
                {
                    while (dr.Read())
                    {
                        var recordKey = Convert.ToInt64(dr["FID"]);
                        var recordKey2 = Convert.ToInt64(dr["FENTRYID"]);
                        // The key joins form id, header id and entry id with '|', e.g. header 10
                        // and entry 25 give "<formId>|10|25".
                        var recKey = $"{this.TargetFormId}|{recordKey}|{recordKey2}";
                        var workshopId = Convert.ToInt64(dr["FWORKSHOPID"]);
                        // AddOrUpdate replaces any earlier value for the same key with the
                        // workshop just read.
                        this.MrpGlobalDataContext.SupplyInfoWorkshopIdMaps.AddOrUpdate(recKey, workshopId, (k, v) => workshopId);
                    }
                }
            }
        }
    }
}
