/*
 * Reads sales-order lines as MRP demand. It builds a query that joins compute-data rows registered
 * for the current ComputeId and the matching material data. From the shared RelativeDataEntities
 * list, it removes lines still waiting for advance receipt and, when asked, lines already flagged
 * as MRP-calculated. Each remaining row is then checked: configured materials without a BOM in a
 * normal MRP run are cancelled, rows with no unit are cancelled, and quantities are aligned to
 * base values when the unit is the base unit. Release type is adjusted according to the functions
 * of the supply organisation.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.EnumConst;
using static IxbeNo.Core.MFG.EnumConst.Enums;
using static IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.Common.BusinessEntity.PLN.MrpModel;
using IxbeNo.MFG.Contracts;
using IxbeNo.MFG.Contracts.PLN;
using IxbeNo.MFG.PLN.App.MrpModel;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using KDField = Kingdee.BOS.Core.Metadata.FieldElement.Field;
using DemandData = IxbeNo.MFG.Common.BusinessEntity.PLN.MrpCalcBillView.DemandData;
using MaterialData = IxbeNo.MFG.Common.BusinessEntity.PLN.MrpCalcBillView.MaterialData;

namespace IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.Demand
{
    [MrpProgressItemAttribute("P0022", "10")]
    public class SODataPolicy : AbstractDemandDataPolicy
    {
        /// <summary>
        /// 日志的关键字
        /// </summary>
        protected override string LogKeyString
        {
            // Localised text used as the key when this policy writes log entries.
            get { return ResManager.LoadKDString("销售订单", "015095000003067", SubSystemType.MFG); }
        }

        /// <summary>
        /// 日志明细类别
        /// </summary>
        protected override Enu_MrpLogDetailClass DetialClass
        {
            get { return Enu_MrpLogDetailClass.MftPlanCalcDetailLog; }
        }

        /// <summary>
        /// 指向单据的需求组织字段
        /// </summary>
        protected override KDField DemandOrgField
        {
            // Unlike BizFinishDateField, this does not check TargetFormMetadata for null.
            get { return this.TargetFormMetadata.BusinessInfo.GetField("FSaleOrgId"); }
        }

        /// <summary>
        /// 业务完成的日期字段
        /// </summary>
        protected override KDField BizFinishDateField
        {
            get
            {
                // Returns null when the target form metadata is not loaded.
                return this.TargetFormMetadata == null ? null : TargetFormMetadata.BusinessInfo.GetField("FDeliveryDate");
            }
        }

        /// <summary>
        /// 执行当前数据策略
        /// </summary>
        protected override bool BeforeExecuteDataPolicy()
        {
            if (this.MrpGlobalDataContext.RunMode == Enu_ModelRunMode.TarGetSupply)
            {
                return false;
            }
            var isMultiOrgWriteOff = this.MrpGlobalDataContext.IsEnableMultiOrgWriteOff;
            var isAllowVmiDeferred = this.MrpGlobalDataContext.SchemaDataView.DSOptionList.Where(c => c.IsSelect && c.FormType == "3").ToList().Count > 0;
            // Returning true skips the policy: the sales order policy is skipped only when
            // multi-organisation write-off is enabled and at least one demand source option of form
            // type "3" is selected; target-supply runs always run it.
            return isMultiOrgWriteOff && isAllowVmiDeferred;
        }

        /// <summary>
        /// 进行查询对象的构造
        /// </summary>
        protected override void OnPrepareQueryObject(QueryObject queryObj, QueryInfo queryInfo)
        {
            StringBuilder sbQuerySqlJoin = new StringBuilder();
            var entity = queryInfo.GetEntityTable("FSaleOrderEntry");
            // Four join conditions tie each order entry to its compute-data row: header id, entry
            // id, form id 'SAL_SaleOrder' and the current ComputeId. Lines not registered for this
            // computation are therefore never read.
            sbQuerySqlJoin.AppendFormat(" inner join {0} on {0}.FRelationInterId={1}.fid ", MrpGlobalDataContext.T_MRP_COMPUTEDATA, entity.TableNameAs)
                .AppendFormat(" and {0}.FRelationEntryId={1}.fentryid ", MrpGlobalDataContext.T_MRP_COMPUTEDATA, entity.TableNameAs)
                .AppendFormat(" and {0}.FRelationFormId='{1}' ", MrpGlobalDataContext.T_MRP_COMPUTEDATA, "SAL_SaleOrder")
                .AppendFormat(" and {0}.FComputeId='{1}' ", MrpGlobalDataContext.T_MRP_COMPUTEDATA, MrpGlobalDataContext.ComputeId);
            // Material data is matched on both compute id and the related material id, so only
            // material rows of this computation are joined.
            sbQuerySqlJoin.AppendFormat(" inner join {0} mtrl on mtrl.fcomputeid={1}.fcomputeid and mtrl.fmaterialid={1}.frelationmaterialid \r\n", MrpGlobalDataContext.T_MRP_MATERIALDATA, MrpGlobalDataContext.T_MRP_COMPUTEDATA);
            // The material filter uses the alias mtrl that this join defines.
            sbQuerySqlJoin.AppendLine(OnPrepareMaterialFilter(queryInfo, "mtrl"));
            queryObj.SQLFrom = queryObj.SQLFrom + "\r\n" + sbQuerySqlJoin.ToString();
        }

        /// <summary>
        /// 处理DataEntity数据
        /// </summary>
        protected override void BeforeProcessDataEntities(IEnumerable<DynamicObject> processObjects)
        {
            // An empty batch returns before the base processing and both database filters run.
            if (ListUtils.IsEmpty(processObjects))
            {
                return;
            }

            base.BeforeProcessDataEntities(processObjects);

            // Both filters query the database with ids from processObjects but remove rows from
            // RelativeDataEntities. Priority filling runs after both of them.
            FilterSoEntryByRecadvance(processObjects);
            FilterSoEntryByIsMRPCal(processObjects);

            SimMrpFillPriority(processObjects, "SAL_SaleOrder");

        }

        /// <summary>
        /// 销售订单需要过滤掉需要计算参数为否的数据
        /// </summary>
        private void FilterSoEntryByIsMRPCal(IEnumerable<DynamicObject> processObjects)
        {
            // This filter only applies when the run is limited to demand bills that have not been
            // calculated.
            if (!this.MrpGlobalDataContext.IsOnlyNoCalDemandBill)
                return;
            List<DynamicObject> analyzeObjs = new List<DynamicObject>();
            if (ListUtils.IsEmpty(processObjects)) return;
            analyzeObjs = processObjects.ToList();
            StringBuilder sbQueryForIsMRPCal = new StringBuilder();
            // Distinct entry ids are passed as a table-valued parameter. The query returns those
            // entries whose FISMRPCAL is '1', meaning they were already calculated.
            object[] arrayObj = analyzeObjs.Select(p => p["RelationEntryId"]).Distinct().ToArray();
            string condition = StringUtils.GetSqlWithCardinality(arrayObj.Length, "@FENTRYID");
            sbQueryForIsMRPCal.AppendFormat(" select SALED.FENTRYID,SALED.FID from T_SAL_ORDERENTRY_D SALED INNER JOIN {0}  C ON SALED.FENTRYID=C.FID where SALED.FISMRPCAL='1'  ; ", condition);
            HashSet<long> dicISMRPCal = new HashSet<long>();
            using (IDataReader dataReader = AppServiceContext.DbUtils.ExecuteReader(Context, sbQueryForIsMRPCal.ToString(),
                                                     new List<SqlParam> { new SqlParam("@FENTRYID", KDDbType.udt_inttable, arrayObj) }))
            {
                while (dataReader.Read())
                {
                    long id = Convert.ToInt64(dataReader[0]);
                    // Ids of zero or below are ignored.
                    if (id > 0)
                    {
                        dicISMRPCal.Add(id);
                        continue;
                    }
                }
            }
            if (ListUtils.IsEmpty(dicISMRPCal)) return;
            // Walks backwards so that RemoveAt does not shift the rows still to be visited. For
            // example, removing index 3 of 5 leaves indices 0–2 where they were.
            for (int i = RelativeDataEntities.Count() - 1; i >= 0; i--)
            {
                long entryId = Convert.ToInt64(RelativeDataEntities[i]["RelationEntryId"]);
                if (dicISMRPCal.Contains(entryId))
                {
                    RelativeDataEntities.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// 预处理DataEntity
        /// </summary>
        protected override void PreprocessDataObject(DynamicObject dataEntity, ref bool bCancel)
        {
            DemandData tempData = (DemandData)dataEntity;
            // Looks up the line's material in the demand-source material items by its material id.
            MaterialData materialData = (MaterialData)this.MrpGlobalDataContext.DSMaterialItems[tempData.MaterialId_Id];

            //配置类物料，又不是模拟运算，又没有录入标准BOM（多个BOM均有效，但是都没有标准的）的行，则不参与本次MRP
            //因为使用了V4.6的方案类型的算法，导致到时候到底最后取哪个DS行的物料进行展BOM，不确定；配置历史数据也可能是如此，所以预处理就能够提示出来，不参与计算
            //模拟运算还不确定是否需要提示，因为到时候无法指定具体的方案
            if (this.MrpGlobalDataContext.RunMode == Enu_ModelRunMode.KdRunMrp
                && materialData.ErpClsId == ((int)BOSEnums.Enu_MaterialType.KdPZ).ToString("D") //配置类
                && tempData.BomId_Id <= 0 //没有录入标准BOM
                )
            {
                bCancel = true;
                ExtendServiceProvider.GetService<IMrpLogService>().WriteLog(string.Format(ResManager.LoadKDString("销售订单{0}第{1}行配置类物料{2}没有录入标准BOM，不参与本次MRP计算", "015095000003395", SubSystemType.MFG), tempData.RelationBillNo, tempData.RelationEntrySeq, materialData.MaterialNumber), Enu_MrpLogClass.AllMrpLog, Enu_MrpLogDetailClass.AllMrpDetailLog);
                return;
            }

            // Falls back to the base unit when the line's unit is 0. For example, UnitId 0 and
            // BaseUnitID 10 gives unitId 10, which equals the base unit, so the quantity copy
            // below runs.
            var unitId = tempData.UnitId_Id == 0 ? tempData.BaseUnitID_Id : tempData.UnitId_Id;
            if (unitId == 0)
            {
                bCancel = true;
                ExtendServiceProvider.GetService<IMrpLogService>().WriteLog(string.Format(ResManager.LoadKDString("销售订单{0}第{1}行基本单位和库存单位均为空，不参与本次MRP计算", "015095000017988", SubSystemType.MFG), tempData.RelationBillNo,
                    tempData.RelationEntrySeq), Enu_MrpLogClass.AllMrpLog, Enu_MrpLogDetailClass.AllMrpDetailLog);
                return;
            }


            // When the line is in its base unit, the executed, gross, order and plain quantities
            // take their base values directly.
            if (unitId == tempData.BaseUnitID_Id)
            {
                tempData.ExecQty = tempData.BaseExecQty;
                tempData.GrossQty = tempData.Qty = tempData.OrderQty = tempData.BaseGrossQty;
            }

            // The base step runs only for rows that passed both cancel checks, since those checks
            // return early.
            base.PreprocessDataObject(dataEntity, ref bCancel);
        }

        /// <summary>
        /// 构建计划管控物料的过滤串
        /// </summary>
        protected override string OnPrepareMaterialControlFilter(QueryInfo queryInfo, string materialTableNameAs)
        {
            // An empty string adds no plan-control restriction on materials to the query.
            return string.Empty;
        }

        /// <summary>
        /// 调整需求行的补货类型（方案指定供应组织）
        /// </summary>
        protected override void ProcessDemandReleaseType(DynamicObject dataEntity, MrpMaterialDataForDSView materialRowView)
        {
            var tempData = (DemandData)dataEntity;
            long supplyOrgId = tempData.SupplyOrgId_Id;
            //供货组织为0时，不需要推补货类型，默认使用需求组织的补货类型
            if (supplyOrgId == 0)
            {
                supplyOrgId = tempData.DemandOrgId_Id;
            }
            // When both the supply and demand organisations are 0, the release type is left
            // unchanged.
            if (supplyOrgId > 0)
            {
                // The scheme's material plan settings are applied only for organisations with the
                // GYS_Func function. Organisations that only purchase get the MRP release type.
                if (this.MrpGlobalDataContext.HasOrgFunc(Context, supplyOrgId, BOSEnums.Enu_OrgFuncs.GYS_Func))
                {
                    //供应组织勾选[计划管控]才需询该方案的物料计划属性
                    base.ProcessDemandReleaseType(dataEntity, materialRowView);
                }
                else if (this.MrpGlobalDataContext.HasOrgFunc(Context, supplyOrgId, BOSEnums.Enu_OrgFuncs.Purchase_Institution))
                {
                    // The enum is stored as its numeric string ("D" format), and the BOM is
                    // cleared for the purchasing case.
                    tempData.ReleaseType = Enu_ReleaseType.MRPReleaseType.ToString("D");
                    tempData.BomId_Id = 0;
                }
            }
        }


        /// <summary>
        /// 销售订单需要过滤有预发货通知单的数据
        /// </summary>
        private void FilterSoEntryByRecadvance(IEnumerable<DynamicObject> processObjects)
        {
            List<DynamicObject> analyzeObjs = new List<DynamicObject>();
            if (ListUtils.IsEmpty(processObjects)) return;
            analyzeObjs = processObjects.ToList();
            StringBuilder sbQueryForRecAdvance = new StringBuilder();
            // Distinct order header ids go into a table-valued parameter. The query picks order
            // plan rows that need advance receipt, control sending by PRODUCT, and have a received
            // amount still below the advance amount.
            object[] arrayObj = analyzeObjs.Select(p => p["RelationInterId"]).Distinct().ToArray();
            string condition = StringUtils.GetSqlWithCardinality(arrayObj.Length, "@FID");
            sbQueryForRecAdvance.AppendFormat(" select A.FOrderEntryId,A.FID from T_SAL_ORDERPLAN A INNER JOIN {0}  C ON A.FID=C.FID ", condition)
                .Append(" where A.FNEEDRECADVANCE='1' AND A.FCONTROLSEND='PRODUCT' AND A.FRECAMOUNT < A.FRECADVANCEAMOUNT ; ");
            HashSet<long> dicFEntry = new HashSet<long>();
            HashSet<long> dicFEntryFID = new HashSet<long>();
            using (IDataReader dataReader = AppServiceContext.DbUtils.ExecuteReader(Context, sbQueryForRecAdvance.ToString(),
                                                     new List<SqlParam> { new SqlParam("@FID", KDDbType.udt_inttable, arrayObj) }))
            {
                while (dataReader.Read())
                {
                    long id = Convert.ToInt64(dataReader[0]);
                    // A plan row with an order entry id removes just that entry. When the entry id
                    // is 0, the whole order's header id is recorded instead, which removes every
                    // line of that order.
                    if (id > 0)
                    {
                        dicFEntry.Add(id);
                        continue;
                    }
                    dicFEntryFID.Add(Convert.ToInt64(dataReader[1]));//预发货通知单分录ID为空)
                }
            }
            // Nothing pending means there is nothing to remove.
            if (ListUtils.IsEmpty(dicFEntry) && ListUtils.IsEmpty(dicFEntryFID))
            {
                return;
            }
            for (int i = RelativeDataEntities.Count() - 1; i >= 0; i--)
            {
                long entryId = Convert.ToInt64(RelativeDataEntities[i]["RelationEntryId"]);
                long FID = Convert.ToInt64(RelativeDataEntities[i]["RelationInterId"]);
                // A line is removed when its own entry matched, or when its order matched through
                // a plan row without an entry id.
                if (dicFEntry.Contains(entryId) || dicFEntryFID.Contains(FID))
                {
                    RelativeDataEntities.RemoveAt(i);
                }
            }
        }
    }
}
