/*
 * Feeds planned order rows into the MRP run as supply. It reads the material from
 * FSupplyMaterialId, uses FSupplyOrgId as the supply organization, FFirmFinishDate as the finish
 * date, and the plan scheme filter. Its plan-confirm condition also accepts rows whose
 * FReleaseStatus is above the KdPlan value. After execution, it reads the production department of
 * each collected planned order header and records it as the workshop in the shared
 * SupplyInfoWorkshopIdMaps, keyed only by form id and header id. It then hands over to the base
 * post-processing.
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EntityHelper;
using static IxbeNo.Core.MFG.EnumConst.Enums;
using static IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel;
using static IxbeNo.MFG.Common.BusinessEntity.PLN.MrpCalcBillView;
using IxbeNo.MFG.PLN.App.MrpModel.Util;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.App;
using static IxbeNo.MFG.Common.BusinessEntity.PLN.PlanSchemaDataView;
using IxbeNo.MFG.Contracts;
using IxbeNo.MFG.PLN.Common.BusinessEntity;
using IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.Demand;

namespace IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.Supply
{
    /// <summary>
    /// 计划订单供应策略
    /// </summary>
    [MrpProgressItemAttribute("P0048", "10")]
    public class PLDataPolicy : AbstractSupplyDataPolicy
    {

        /// <summary>
        /// 供应类型名称
        /// </summary>
        protected override string LogKeyString
        {
            get
            {
                return ResManager.LoadKDString("计划订单", "015095000003082", SubSystemType.MFG, new object[0]);
            }
        }

        /// <summary>
        /// 运算日志类型
        /// </summary>
        protected override Enu_MrpLogDetailClass DetialClass
        {
            get { return Enu_MrpLogDetailClass.KdCalcSupplyPL; }
        }

        /// <summary>
        /// 指定供应组织字段
        /// </summary>
        protected override Field SupplyOrgField
        {
            get { return TargetFormMetadata.BusinessInfo.GetField("FSupplyOrgId"); }
        }

        /// <summary>
        /// 供应物料字段
        /// </summary>
        protected override BaseDataField MaterialField
        {
            // The "as" cast yields null if FSupplyMaterialId is not a base data field.
            get { return TargetFormMetadata.BusinessInfo.GetField("FSupplyMaterialId") as BaseDataField; }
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
        /// 可由具体供应类型重写,如果包含FReleaseStatus字段,则跳过缓存检查,始终进行检查
        /// </summary>
        protected override string PlanConfirmFilterString
        {
            get
            {
                var relseaStatusField = TargetFormMetadata.BusinessInfo.GetField("FReleaseStatus");
                var relseaStatusFieldTable = base.GetQueryTableInfo(TargetFormMetadata.BusinessInfo.GetQueryInfo(), relseaStatusField);
                if (relseaStatusFieldTable != null)
                {
                    // The clause also accepts rows whose release status compares above the quoted
                    // KdPlan number; when FReleaseStatus has no query table, the base condition is
                    // returned.
                    return string.Format(" or {0}.{1}>'{2}' ", relseaStatusFieldTable.TableNameAs
                        , relseaStatusField.FieldName, (int)IxbeNo.Core.MFG.EnumConst.Enums.Enu_PL_ReleaseStatus.KdPlan);
                }
                return base.PlanConfirmFilterString;
            }
        }

        /// <summary>
        /// 业务数据完工日期字段
        /// </summary>
        protected override Field BizFinishDateField
        {
            get { return this.TargetFormMetadata == null ? null : this.TargetFormMetadata.BusinessInfo.GetField("FFirmFinishDate"); }
        }

        protected override void AfterExecuteDataPolicy()
        {
            // Workshop ids are collected before the base post-processing runs.
            this.CollectSupplyInfoWorkshopId();
            base.AfterExecuteDataPolicy();
        }

        private void CollectSupplyInfoWorkshopId()
        {
            // Skipped when the first other-option row has NoDealException set.
            if (this.MrpGlobalDataContext.SchemaDataView.OtherOptionList.First().NoDealException)
            {
                return;
            }
            // Collects distinct RelationInterId header ids, whereas the production order policy
            // uses entry ids.
            var header_Ids = RelativeDataEntities.Select(s => s.GetDynamicValue("RelationInterId", 0L)).Distinct().ToArray();
            if (!ListUtils.IsEmpty(header_Ids))
            {
                var header_IdsCardinalityAlias = StringUtils.GetSqlWithCardinality(header_Ids.Length, "@Ids");
                var sqlParam = new SqlParam("@Ids", KDDbType.udt_inttable, header_Ids);
                // FPRDDEPTID is read as the workshop; orders whose department is not above 0 give
                // no row.
                string queryStr = $@" SELECT T0.FID, T0.FPRDDEPTID AS FWORKSHOPID FROM T_PLN_PLANORDER T0 INNER JOIN {header_IdsCardinalityAlias} TT ON TT.FID=T0.FID AND T0.FPRDDEPTID>0 ";
                using (var dr = AppServiceContext.DBService.ExecuteReader(Context, queryStr, new List<SqlParam> { sqlParam }))
                {
                    while (dr.Read())
                    {
                        var recordKey = Convert.ToInt64(dr["FID"]);
                        // The key ends with an empty entry part, e.g. header 10 gives
                        // "<formId>|10|", so one workshop is recorded per order.
                        var recKey = $"{this.TargetFormId}|{recordKey}|";
                        var workshopId = Convert.ToInt64(dr["FWORKSHOPID"]);
                        // A later read for the same key replaces the stored workshop.
                        this.MrpGlobalDataContext.SupplyInfoWorkshopIdMaps.AddOrUpdate(recKey, workshopId, (k, v) => workshopId);
                    }
                }
            }
        }
    }
}
