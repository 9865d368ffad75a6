/*
 * Turns requirement orders of form PLN_REQUIREMENTORDER into MRP demand, keyed on each order's
 * supply organization and supply material. BeforeExecuteDataPolicy runs first. It records in
 * SelectedRo whether the compute data holds any requirement order. It then returns its decision
 * from the multi-org write-off flag, the selected demand-source options and the write-off scheme's
 * source bill types. OnPrepareQueryObject builds its joins by one of two routes chosen from
 * SelectedRo: through the material data and scheme options, or through the selected compute rows.
 * After loading, BeforeProcessDataEntities can drop orders that are already flagged as
 * MRP-calculated.
 */
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.EntityHelper;
using Kingdee.BOS.Core.Metadata.FieldElement;
using static IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Common.BusinessEntity.PLN.MrpModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Core.SqlBuilder;
using System;
using System.Text;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Util;

namespace IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.Demand
{
    /// <summary>
    /// 组织间需求单提取处理
    /// </summary>
    [MrpProgressItem("P0020", "10")]
    public class RODataPolicy : AbstractDemandDataPolicy
    {
        protected override string LogKeyString
        {
            get
            {
                return ResManager.LoadKDString(
                        "组织间需求单",
                        "015095000003066",
                        SubSystemType.MFG);
            }
        }

        protected override IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel.Enu_MrpLogDetailClass DetialClass
        {
            get
            {
                return Enu_MrpLogDetailClass.KdCalcDemRO;
            }
        }

        /// <summary>
        /// The demand organization is read from FSupplyOrgId, which matches the plan-area join on
        /// t0.FSUPPLYORGID in OnPrepareQueryObject.
        /// </summary>
        protected override Field DemandOrgField
        {
            get
            {
                return this.TargetFormMetadata.BusinessInfo.GetField("FSupplyOrgId");
            }
        }

        /// <summary>
        /// Yields FFirmFinishDate, or null while TargetFormMetadata is null.
        /// </summary>
        protected override Field BizFinishDateField
        {
            get
            {
                if (TargetFormMetadata != null)
                {
                    return this.TargetFormMetadata.BusinessInfo.GetField("FFirmFinishDate");
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Because this is false, the material join in OnPrepareQueryObject uses the Materialid
        /// column below instead of MaterialField's column.
        /// </summary>
        protected override bool IsSupplyMaterialid
        {
            get
            {
                // 需求单的需求物料使用FSUPPLYMATERIALID
                return false;
            }
        }
        
        /// <summary>
        /// This is the column name of FSupplyMaterialId, which serves as the material column when
        /// no requirement order is selected.
        /// </summary>
        protected override string Materialid
        {
            get
            {
                return this.TargetFormMetadata.BusinessInfo.GetField("FSupplyMaterialId").FieldName;
            }
        }

        /// <summary>
        /// Set by BeforeExecuteDataPolicy and read by OnPrepareQueryObject to choose its join
        /// branch, so the query must be prepared after that check. It ends up true only when at
        /// least one compute data object has RelationFormId_Id PLN_REQUIREMENTORDER.
        /// </summary>
        private bool SelectedRo { get; set; }

        /// <summary>
        /// SelectedRo is assigned before the KeepAll return, so it is set on every path. The result
        /// is false for KeepAll. Otherwise it is true when all three of these hold: multi-org
        /// write-off is on, a selected DS option has FormType 3, and the write-off scheme check
        /// passes. It is also true whenever the base check is true.
        /// </summary>
        protected override bool BeforeExecuteDataPolicy()
        {
            // 是否选择了组织间需求单进行运算
            SelectedRo = !this.MrpGlobalDataContext.ComputeDataObjects.IsEmpty();
            IEnumerable<DynamicObject> selectedRO;
            if (this.SelectedRo)
            {
                selectedRO = this.MrpGlobalDataContext.ComputeDataObjects.Where(o => o["RelationFormId_Id"].ToString()
                    .Equals("PLN_REQUIREMENTORDER"));
                SelectedRo = !selectedRO.IsEmpty();
            }
            // 开环跳过
            if (this.MrpGlobalDataContext.RunMode == Enu_ModelRunMode.KeepAll)
            {
                return false;
            }

            // 需求单计划订单生成组织是组织间需求单的供应组织
            // 需求单开启多组织核销开关
            // 需求单存在组织间需求单
            
            bool isCanPass = true;
            // FirstOrDefault yields 0 when there are no other-option rows, which skips loading the
            // scheme and leaves isCanPass true.
            long rePassWriteOffSchemeId = this.MrpGlobalDataContext.SchemaDataView.OtherOptionList.Select(c => c.WriteOffScheme_Id).FirstOrDefault();
            if (rePassWriteOffSchemeId > 0)
            {
                // The REQ_WRITEOFFSCHEME record is loaded by id, and FSrcBillType is read from its
                // first WriteOffParam row.
                var meta = AppServiceContext.MetadataService.Load(Context, "REQ_WRITEOFFSCHEME", true) as FormMetadata;
                var writeOffSchemeObj = AppServiceContext.ViewService.LoadSingle(Context, rePassWriteOffSchemeId, meta.BusinessInfo.GetDynamicObjectType());
                var writeoffParamCollection = writeOffSchemeObj.GetDynamicObjectItemValue<DynamicObjectCollection>("WriteOffParam", null);
                string strSrcBillType = writeoffParamCollection.FirstOrDefault().GetDynamicObjectItemValue<string>("FSrcBillType", null);
                var reqOrderFormByDemandConfig = this.MrpGlobalDataContext.SchemaDataView.DemandOptionList.Where(p => p.FormId_Id.Equals("PLN_REQUIREMENTORDER"))
                    .Select(d => d.BillTypeId_Id).ToList();
                if (reqOrderFormByDemandConfig.IsEmpty())
                {
                    reqOrderFormByDemandConfig = new List<string>();
                }
                // This is a substring test. If FSrcBillType is "BT1,BT2", a configured bill type
                // "BT2" passes. If no demand option uses PLN_REQUIREMENTORDER, the list is empty
                // and isCanPass becomes false.
                isCanPass = reqOrderFormByDemandConfig.Any(p => strSrcBillType.Contains(p));
            }
            var isEnableMultiOrgWriteOff = this.MrpGlobalDataContext.IsEnableMultiOrgWriteOff;
            // Any selected DS option row with FormType "3" is enough to make isReqOrderDm true.
            var isReqOrderDm = this.MrpGlobalDataContext.SchemaDataView.DSOptionList.Where(c => c.IsSelect && c.FormType == "3").ToList().Count > 0;
            return (isEnableMultiOrgWriteOff && isReqOrderDm && isCanPass) || base.BeforeExecuteDataPolicy();
        }

        protected override bool UseSchemeFilter
        {
            get
            {
                return true;
            }
        }

        protected override void OnPrepareQueryObject(QueryObject queryObj, QueryInfo queryInfo)
        {
            if (this.MrpGlobalDataContext.RunMode == Enu_ModelRunMode.KeepAll)
            {
                // In KeepAll mode the existing WHERE is wrapped and OR-ed with requirement orders
                // that have FISCLOSED 'A' and status A, B or D, so those rows are fetched even
                // when the original condition rejects them.
                queryObj.SQLWhere = $"({queryObj.SQLWhere}) OR (t0.FISCLOSED = 'A' AND t0.FDOCUMENTSTATUS IN('A','B','D') AND t0.FFORMID = 'PLN_REQUIREMENTORDER') ";
            }
            StringBuilder strFilter = new StringBuilder();
            // 没有需求单数据
            if (!SelectedRo)
            { 
                // Without selected orders, rows are reached through the material data table for
                // the current compute id. With IsSupplyMaterialid false, the join reads as ' inner
                // join <material table> on <material table>.FMaterialId=<alias>.<FSupplyMaterialId
                // column> ', or uses FMasterId when UseMaterialMasterId is true.
                var masterTableInfo = queryInfo.GetEntityTable(this.MaterialField.EntityKey);

                strFilter.AppendFormat(" inner join {0} on {0}.{3}={1}.{2} ",
                    this.MrpGlobalDataContext.T_MRP_MATERIALDATA, masterTableInfo.TableNameAs,
                        this.IsSupplyMaterialid ? this.MaterialField.FieldName : this.Materialid,
                        this.UseMaterialMasterId ? "FMasterId" : "FMaterialId");
                strFilter.AppendFormat(" and {0}.fcomputeid='{1}' ", this.MrpGlobalDataContext.T_MRP_MATERIALDATA,
                    this.MrpGlobalDataContext.ComputeId);
                // 限定物料
                strFilter.AppendLine(this.OnPrepareMaterialFilter(queryInfo, this.MrpGlobalDataContext.T_MRP_MATERIALDATA));

                // 物料受控数据
                strFilter.AppendFormat(
                    $" inner join {this.MrpGlobalDataContext.T_MRP_MATERIALDATA_C}  on {this.MrpGlobalDataContext.T_MRP_MATERIALDATA_C}.fentryid={this.MrpGlobalDataContext.T_MRP_MATERIALDATA}.fentryid ");

                strFilter.AppendFormat(this.OnPrepareMaterialControlFilter(queryInfo,
                   this.MrpGlobalDataContext.T_MRP_MATERIALDATA_C));

                // 关联预测方案的关键条件
                strFilter.AppendFormat(" inner join t_pln_mrpoption ho on ho.fcomputeid={0}.fcomputeid and ho.FID={1} ",
                    this.MrpGlobalDataContext.T_MRP_MATERIALDATA,
                    this.MrpGlobalDataContext.SchemaDataView.Id);

                // The join just built introduces the alias ho, which the later scheme and
                // plan-area joins rely on, and it limits ho to the current scheme id.
                queryObj.SQLFrom += "\r\n" + strFilter.ToString();

                // A fresh builder holds the scheme-range joins as a second block. If the condition
                // below fails, the builder stays empty and only a line break is appended.
                strFilter = new StringBuilder();

                // The scheme filter applies only outside KeepAll and only when metadata is loaded.
                // UseSchemeFilter is always true in this class.
                if (this.MrpGlobalDataContext.RunMode != Enu_ModelRunMode.KeepAll && this.UseSchemeFilter &&
                    TargetFormMetadata != null)
                {
                    // 处理需求范围
                    var bizTableInfo = queryInfo.GetEntityTable(TargetFormMetadata.BusinessInfo.Entrys[0].Key);

                    strFilter.AppendFormat(
                        " inner join t_pln_mrpdsoptionentry dso on dso.fid=ho.fid and dso.fid={0} and dso.fisselect='1' ",
                        this.MrpGlobalDataContext.SchemaDataView.Id);

                    // The form id column is matched only when the form defines one, and the bill
                    // type is matched only when BillTypeField exists.
                    if (!string.IsNullOrWhiteSpace(TargetFormMetadata.BusinessInfo.GetForm().FormIdFieldName))
                    {
                        strFilter.AppendFormat(" and dso.fformid={0}.{1} ",
                            bizTableInfo.TableNameAs,
                            TargetFormMetadata.BusinessInfo.GetForm().FormIdFieldName);
                    }

                    if (this.BillTypeField != null)
                    {
                        var queryTableInfo = this.GetQueryTableInfo(queryInfo, this.BillTypeField);
                        strFilter.AppendFormat(
                            " and dso.fbilltypeid={0}.{1} ", queryTableInfo.TableNameAs,
                            this.BillTypeField.FieldName);
                    }

                    if (this.DocumentStatusField != null)
                    {
                        var queryTableInfo = this.GetQueryTableInfo(queryInfo, this.DocumentStatusField);

                        // 处理单据状态过滤
                        strFilter.AppendFormat(" and (dso.fcsdnoapprove='0' and {0}.{1}='{2}' ",
                            queryTableInfo.TableNameAs,
                            this.DocumentStatusField.FieldName,
                            "C");
                        // When dso.fcsdnoapprove is '0', only status C passes. When it is '1',
                        // every status except Z passes, so a bill in status B is kept only under
                        // '1'.
                        strFilter.AppendFormat(" or dso.fcsdnoapprove='1' and {0}.{1} <> '{2}') ",
                            queryTableInfo.TableNameAs,
                            this.DocumentStatusField.FieldName,
                            "Z");
                    }

                    // 计划范围
                    strFilter.AppendFormat(
                        " inner join T_PLN_MRPPLANAREAOPTION tpao on tpao.fid=ho.fid and tpao.fid={0} and tpao.FDEMANDORGID=t0.FSUPPLYORGID ",
                        this.MrpGlobalDataContext.SchemaDataView.Id);
                }
                // The plan-area join matches tpao.FDEMANDORGID to t0.FSUPPLYORGID, which is
                // consistent with DemandOrgField, and it expects the requirement-order header to
                // be aliased t0.
                queryObj.SQLFrom += "\r\n" + strFilter.ToString();
            }
            else
            {
                // 选择的需求单ro
                Kingdee.BOS.Core.Metadata.QueryElement.EntityTable bizTableInfo = queryInfo.GetEntityTable("FBillHead");
                // With selected orders, rows are limited to compute-data entries for this compute
                // id that point at PLN_REQUIREMENTORDER by header fid. No scheme, bill type,
                // status or plan-area filter is added in this branch.
                string computeDataEntityName = this.MrpGlobalDataContext.T_MRP_COMPUTEDATA;
                string bizTableAs = bizTableInfo.TableNameAs;

                strFilter.AppendFormat(" inner join {0} on {0}.FRelationInterId={1}.fid ", computeDataEntityName, bizTableAs)
                    .AppendFormat(" and {0}.FRelationFormId='{1}' ", computeDataEntityName, "PLN_REQUIREMENTORDER").AppendFormat(
                        " and {0}.FId='{1}' \r\n", computeDataEntityName, this.MrpGlobalDataContext.ComputeId);

                // 与物规表进行关联
                // 处理过滤条件
                strFilter.AppendFormat(
                    " inner join {0} mtrl on mtrl.fcomputeid={1}.fcomputeid and mtrl.fmaterialid={1}.frelationmaterialid \r\n",
                    this.MrpGlobalDataContext.T_MRP_MATERIALDATA,
                    computeDataEntityName);

                // 限定物料
                strFilter.AppendLine(this.OnPrepareMaterialFilter(queryInfo, "mtrl"));

                // Here the material data table is aliased mtrl and matched on frelationmaterialid,
                // so the material filter is built against that alias.
                queryObj.SQLFrom += "\r\n" + strFilter.ToString();
            }
        }

        protected override void BeforeProcessDataEntities(IEnumerable<DynamicObject> processObjects)
        {
            // Base processing runs first, and only then are orders already flagged as
            // MRP-calculated removed.
            base.BeforeProcessDataEntities(processObjects);

            this.FilterDataByIsMRPCal(processObjects);
        }

        protected override void PreprocessDataObject(DynamicObject dataEntity, ref bool bCancel)
        {
            base.PreprocessDataObject(dataEntity, ref bCancel);
        }

        private void FilterDataByIsMRPCal(IEnumerable<DynamicObject> processObjects)
        {
            // 只计算未计算的单据需要进行单据检查
            if (!this.MrpGlobalDataContext.IsOnlyNoCalDemandBill)
            {
                return;
            }

            List<DynamicObject> IDS = new List<DynamicObject>();
            if (processObjects.IsEmpty())
            {
                return;
            }

            IDS = processObjects.ToList();
            StringBuilder strSql = new StringBuilder();
            // Distinct values send each requirement-order header only once, even when several
            // entries share it.
            var fid = IDS.Select(p => p["RelationInterId"]).Distinct().ToArray();
            string fidCondition = StringUtils.GetSqlWithCardinality(fid.Length, "@FID", 1, true);

            strSql.AppendFormat(
                " select FOE.FID from T_PLN_REQUIREMENTORDER FOE INNER JOIN {0}  C ON FOE.FID=C.FID where FOE.FISMRPCAL='1'  ; ", fidCondition);
            HashSet<long> noCalIds = new HashSet<long>();
            using (var reader = AppServiceContext.DbUtils.ExecuteReader(this.Context, strSql.ToString(), new List<SqlParam>() { new SqlParam("@FID", KDDbType.udt_inttable, fid) }))
            {
                while (reader.Read())
                {
                    long noCalId = Convert.ToInt64(reader[0]);

                    if (noCalId > 0)
                    {
                        noCalIds.Add(noCalId);
                    }
                }
            }

            // 无已计算单据
            if (noCalIds.IsEmpty())
            {
                return;
            }

            // 移除已计算的单据
            for (int i = this.RelativeDataEntities.Count() - 1; i >= 0; i--)
            {
                var dataEntity = this.RelativeDataEntities[i];
                var id = Convert.ToInt64(dataEntity["RelationInterId"]);

                if (noCalIds.Contains(id))
                {
                    this.RelativeDataEntities.RemoveAt(i);
                }
            }
        }
    }
}
