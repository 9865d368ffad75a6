/*
 * Turns rows of a bill form into the MRP run's list of manually added BOM materials. Each row
 * carries the BOM and auxiliary property attached to it. A subclass supplies the bill metadata and
 * its fields. From these, this class builds the filter (demand orgs, in-scope materials, base
 * quantity), the FROM joins (material master, org and plan-strategy limits, material entry to bill
 * head, chosen bill types) and the matching table-valued SQL parameters. BeforeExecuteDataPolicy
 * fills the bill type ids and the FilterString getter fills the material ids; the joins and
 * parameters are added only when those lists are already non-empty.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.ENG.BomExpand;
using IxbeNo.MFG.App;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.MaterialScope.ManualBomEntry
{
    /// <summary>
    /// 处理单据中的手工附件信息(BOM、辅助属性)
    /// </summary>
	public abstract class AbstractGetBomAddedMtrlPolicy : AbstractMaterialDataPolicy
    {
        private List<string> BillTypeIds = new List<string>();

        private List<long> materialIds = new List<long>();

        protected abstract FormMetadata BillFormMeta { get; }

        /// <summary>
        /// 单据表中的物料字段；
        /// </summary>
        protected abstract Field MaterialField { get; }

        /// <summary>
        /// 单据主表中的物料字段
        /// </summary>
        protected abstract Field HeadMaterialField { get; }

        /// <summary>
        /// 单据中的需求组织字段
        /// </summary>
        protected abstract Field DemandOrgField { get; }

        /// <summary>
        /// 单据中的BOMEntryId(适用于所有含物料的需求单据，包括CSD需求单据和个性化的需求单据)
        /// </summary>
        protected abstract Field BomEntryField { get; }

        /// <summary>
        /// 单据中的基本数量字段
        /// </summary>
        protected abstract Field BizBaseQtyField { get; }

        /// <summary>
        /// Takes the first bill type field of the first entity, i.e. the bill head; it is null when
        /// there is no metadata or no such field.
        /// </summary>
        protected virtual BillTypeField BillTypeField
        {
            get
            {
                return BillFormMeta == null ? null : BillFormMeta.BusinessInfo.Entrys[0].Fields.FirstOrDefault(o => o is BillTypeField) as BillTypeField;
            }
        }

        protected virtual BillStatusField CancelStatusField
        {
            get
            {
                return TargetFormMetadata == null ? null : BillFormMeta.BusinessInfo.GetField("FCancelStatus") as BillStatusField;
            }
        }

        protected virtual string BillHeadTableAs
        {
            get { return "bh"; }
        }

        protected virtual string RealBillHeadTableAs
        {
            get { return "bh"; }
        }

        protected virtual string mtrlEntryTableAs
        {
            get { return "be"; }
        }

        /// <summary>
        /// Compared with each demand option's FormId_Id to decide which bill types belong to this
        /// bill; empty when no metadata is set.
        /// </summary>
        protected virtual string FormIdOfBillType
        {
            get { return BillFormMeta == null ? string.Empty : BillFormMeta.BusinessInfo.GetForm().Id; }
        }

        #region implement base-methods
        /// <summary>
        /// Builds the demand part of the WHERE clause and joins it to the base filter with " and ",
        /// or uses it alone when the base filter is blank.
        /// </summary>
        protected override string FilterString
        {
            get
            {
                string str = base.FilterString;
                // A true seed, so every later clause can be added with a leading " and " without
                // checking whether it is the first.
                string demandFilter = " 1 =1 ";

                // Demand orgs of all plan areas, duplicates removed; with orgs 100001 and 100002
                // the clause becomes "<alias>.<org field> in (100001,100002)".
                var lstDemandOrgs = this.MrpGlobalDataContext.SchemaDataView.PlanAreaOptionList
                                    .Select(o => o.DemandOrgId_Id)
                                    .Distinct();
                // With no demand org field or no plan areas, the org limit is left out instead of
                // writing an empty IN list.
                if (DemandOrgField != null && !lstDemandOrgs.IsEmpty())
                {
                    demandFilter += string.Format(" and {0}.{1} in ({2})",
                        GetFieldTableAs(DemandOrgField),
                        DemandOrgField.FieldName, string.Join(",", lstDemandOrgs));
                }

                if (BomEntryField != null)
                {
                    // The material id list is stored in the field here so that
                    // OnPrepareSqlParameter can later pass the same ids as @FMaterialIds.
                    materialIds = this.MrpGlobalDataContext.MaterialDataPkIds.ToList();
                    if (materialIds != null && materialIds.Count > 0)
                    {
                        // The exists clause matches the head material field against the
                        // table-valued @FMaterialIds parameter, keeping only bills for in-scope
                        // materials.
                        string sqlExistor = StringUtils.GetSqlWithCardinality(materialIds.Distinct().Count(), "@FMaterialIds", 1, false);
                        demandFilter += string.Format(" and exists( {0} where FID = {1}.{2})", sqlExistor, GetFieldTableAs(HeadMaterialField), HeadMaterialField.FieldName);
                    }
                }

                // Subclasses can override this step to replace or drop the quantity condition.
                AppendQtyFilterString(ref demandFilter);

                // With a base filter "A", the result is "A and  1 =1  and …"; with a blank base
                // filter, only the demand filter is returned.
                str += (ObjectUtils.IsNullOrEmptyOrWhiteSpace(str) ? "" : " and ") + demandFilter;

                return str;
            }
        }

        /// <summary>
        /// Keeps rows whose base quantity is above zero, and always keeps rows with FMaterialType
        /// '2' whatever their quantity.
        /// </summary>
        protected virtual void AppendQtyFilterString(ref string demandFilter)
        {
            if (BizBaseQtyField != null)
            {
                demandFilter += string.Format(" and ({0}.{1} >0 OR FMaterialType='2') ", GetFieldTableAs(BizBaseQtyField), BizBaseQtyField.FieldName);
            }
        }

        /// <summary>
        /// Returns true at once for MPS runs or when all plan objects take part. In that case the
        /// bill type list is not filled.
        /// </summary>
        protected override bool BeforeExecuteDataPolicy()
        {
            if (this.MrpGlobalDataContext.RunMode == Enums.PLN_MrpModel.Enu_ModelRunMode.Mps || this.MrpGlobalDataContext.IsAllPlanObjects)
            {
                return true;
            }

            // Must run before OnPrepareQueryObject and OnPrepareSqlParameter, which both read
            // BillTypeIds to decide on the bill-type join and its parameter.
            BillTypeIds = GetDemandBillTypeInScope(this.MrpGlobalDataContext.SchemaData);
            // Only the first calc option and the first other option are read; the result is true
            // only when CsdWillQty is off and ForceOverlay is on.
            return !this.MrpGlobalDataContext.SchemaDataView.CalcOptionList.First().CsdWillQty
                    && this.MrpGlobalDataContext.SchemaDataView.OtherOptionList.First().ForceOverlay;
        }

        protected override void OnPrepareQueryObject(QueryObject queryObj, Kingdee.BOS.Core.Metadata.QueryElement.QueryInfo queryInfo)
        {
            base.OnPrepareQueryObject(queryObj, queryInfo);

            #region 反连使用组织和供应组织
            // Union of the demand and supply orgs of all plan areas, duplicates removed, used to
            // limit which material records are joined.
            string strLinkOrgs = string.Join(",",
                this.MrpGlobalDataContext.SchemaDataView.PlanAreaOptionList.Select(o => o.DemandOrgId_Id)
                .Union(this.MrpGlobalDataContext.SchemaDataView.PlanAreaOptionList.Select(o => o.SupplyOrgId_Id)));

            // "0" keeps the IN list valid SQL when no plan area gives an org.
            if (string.IsNullOrWhiteSpace(strLinkOrgs))
            {
                strLinkOrgs = "0";
            }
            #endregion

            // Table of the entity that holds the material field; it is joined under the material
            // entry alias below.
            string strTableName = BillFormMeta.BusinessInfo.GetEntity(MaterialField.EntityKey).TableName;
            var joinMasterTableObj = queryInfo.GetEntityTable("FBillHead");

            StringBuilder strJoinTable = new StringBuilder();
            // 组织控制
            strJoinTable.AppendFormat(" inner join {0} on {0}.FMasterId={1}.FMasterId ", "T_BD_MATERIAL", joinMasterTableObj.TableNameAs);

            // When materials are not shared, only material records of the linked orgs are kept;
            // when shared, every org's record matches by master id.
            if (!this.MrpGlobalDataContext.bMtrlShare)
            {
                strJoinTable.AppendFormat(" and {0}.FUseOrgId in ({1}) \r\n", joinMasterTableObj.TableNameAs, strLinkOrgs);
            }

            // Order matters: each later join refers to aliases set up by earlier ones
            // (T_BD_MATERIAL, then the material entry, then the bill head, then the bill type
            // table).
            strJoinTable.AppendFormat(this.GetMaterialPlanStrategyFilterString(queryInfo));
            strJoinTable.AppendFormat(" inner join {0} as {1} on {1}.{2}={3}.FMaterialId ", strTableName, mtrlEntryTableAs, MaterialField.FieldName, "T_BD_MATERIAL");
            strJoinTable.AppendFormat(this.GetBillJoinMtrlEntrySql());

            // The join matches the bill head's bill type field against the table-valued
            // @FBillTypeId parameter, which OnPrepareSqlParameter adds under the same condition.
            if (BillTypeIds != null && BillTypeIds.Count() > 0)
            {
                string strBillTypeIdFilterPara = StringUtils.GetSqlWithCardinality(BillTypeIds.Distinct().Count(), "@FBillTypeId", 2, true);
                strJoinTable.AppendFormat(" inner join {0} v on v.fid = {1}.{2}", strBillTypeIdFilterPara, BillHeadTableAs, BillTypeField.FieldName);
            }

            // Appended after whatever the base class already put in SQLFrom, so the joins can use
            // its FBillHead alias.
            queryObj.SQLFrom += "\r\n" + strJoinTable.ToString();
        }

        protected override void OnPrepareQueryParameter(QueryBuilderParemeter para)
        {
            base.OnPrepareQueryParameter(para);
        }

        /// <summary>
        /// Each parameter is added only under the same condition that put its name into the SQL, so
        /// a name is never passed without being used, or the reverse.
        /// </summary>
        protected override void OnPrepareSqlParameter(ref List<SqlParam> lstParam)
        {
            base.OnPrepareSqlParameter(ref lstParam);
            if (BillTypeIds != null && BillTypeIds.Count() > 0)
            {
                SqlParam para = new SqlParam("@FBillTypeId", Kingdee.BOS.KDDbType.udt_varchartable, BillTypeIds.Distinct().ToArray<string>());
                lstParam.AddRange(new SqlParam[] { para });
            }

            if (materialIds != null && materialIds.Count > 0)
            {
                SqlParam para = new SqlParam("@FMaterialIds", KDDbType.udt_inttable, materialIds.Distinct().ToArray());
                lstParam.AddRange(new SqlParam[] { para });
            }
        }

        /// <summary>
        /// The expand source row is built before the base call runs, and it is kept only when the
        /// base step did not cancel the row.
        /// </summary>
        protected override void PreprocessDataObject(DynamicObject dataEntity, ref bool bCancel)
        {
            // Reads MaterialId, BaseUnitID_Id, UseOrgId_Id, BomId_Id, MasterId and AuxpropId from
            // the entity.
            DynamicObject expandCachedDao = this.CreateBomExpandSorceData(dataEntity);

            base.PreprocessDataObject(dataEntity, ref bCancel);

            if (!bCancel)
            {
                this.MrpGlobalDataContext.PPBomManulAddMaterial.Add(expandCachedDao);
            }
        }

        /// <summary>
        /// Any base column whose text contains "BomId" or "AuxpropId" is removed, so the subclass's
        /// own BomId_Id and AuxpropId columns from AddBomAndAuxpropField are the only ones
        /// selected.
        /// </summary>
        protected override string[] OnPrepareSelectFields()
        {
            var lstFields = base.OnPrepareSelectFields().ToList();
            lstFields = lstFields.Where(p => !p.Contains("BomId") && !p.Contains("AuxpropId")).ToList();
            AddBomAndAuxpropField(lstFields);
            return lstFields.ToArray();
        }
        #endregion

        /// <summary>
        /// 添加手工物料对应的BomId和辅助属性Id列
        /// </summary>
        public abstract void AddBomAndAuxpropField(List<string> lstSelectField);

        /// <summary>
        /// 虽然目前生产订单中新增的BOM也只能有一条记录，
        /// 但为避免影响范围太大，进行关联时仍然关联BILL表体（即BOM表头）
        /// </summary>
        /// <returns></returns>
        protected virtual string GetBillJoinMtrlEntrySql()
        {
            // With the default aliases "be" and "bh" the join is written; when a subclass makes
            // the two aliases equal, the entry and the head are the same table and no join is
            // needed.
            string joinBHAndBE = string.Empty;
            if (mtrlEntryTableAs.Trim().EqualsIgnoreCase(BillHeadTableAs.Trim()))
            {
                return joinBHAndBE;
            }

            // The first entity is the bill head; it is joined under the head alias by FID to the
            // material entry rows.
            var billTable = BillFormMeta.BusinessInfo.Entrys[0].TableName;
            joinBHAndBE = string.Format("INNER JOIN {0} AS {1} ON {1}.FID = {2}.FID"
            , billTable
            , BillHeadTableAs
            , mtrlEntryTableAs);
            return joinBHAndBE;

        }

        /// <summary>
        /// 根据基础资料的数据对象，填充本地的数据源对象
        /// </summary>
        /// <param name="dataEntity">从OQL语句的结果，基础物料的数据对象，对应实体为EXP_MATERIAL</param>
        /// <returns>本地的数据对象</returns>
        private DynamicObject CreateBomExpandSorceData(DynamicObject dataEntity)
        {
            // Fills a BOM forward-expand source row: the material, the base unit and, as its
            // demand org, the row's use org.
            BomForwardSourceDynamicRow result = (BomForwardSourceDynamicRow)BomForwardSourceDynamicRow.CreateInstance();
            result.MaterialId_Id = dataEntity.GetDynamicValue<long>("MaterialId", 0);
            result.BaseUnitId_Id = dataEntity.GetDynamicValue<long>("BaseUnitID_Id", 0);
            result.DemandOrgId_Id = dataEntity.GetDynamicValue<long>("UseOrgId_Id", 0);
            result.BomId_Id = dataEntity.GetDynamicValue<long>("BomId_Id", 0); // BD_BOM_S.FBomId
            // A zero BOM id means the bill row names no BOM. The default standard BOM is then
            // looked up by master id, org and auxiliary property.
            if (result.BomId_Id == 0)
            {
                result.BomId_Id = MFGBomHelperUtil.GetDefaultStandBomIdByOrgId(
                    Context,
                    dataEntity.GetDynamicValue<long>("MasterId", 0),
                    result.DemandOrgId_Id,
                    dataEntity.GetDynamicValue<long>("AuxpropId", 0));
            }
            return result.DataEntity;
        }

        /// <summary>
        /// 获取需求范围的需求单据类型
        /// </summary>
        private List<string> GetDemandBillTypeInScope(DynamicObject schemeInfo)
        {
            // Returns null when there is no metadata, no scheme or no demand options; callers
            // treat null like an empty list.
            if (BillFormMeta == null || schemeInfo == null || schemeInfo["DemandOption"] == null) { return null; }

            DynamicObjectCollection lstDemand = schemeInfo["DemandOption"] as DynamicObjectCollection;
            if (lstDemand.Count() == 0) { return null; }

            // Keeps the bill type ids of demand options that are selected and belong to this
            // bill's form; the form id comparison ignores case.
            var lstBillType = (from o in lstDemand
                               where o["FormId_Id"].ToString().EqualsIgnoreCase(this.FormIdOfBillType)
                               && Convert.ToBoolean(o["IsSelect"])
                               select o["BillTypeId_Id"].ToString());

            if (lstBillType == null || lstBillType.Count() == 0) { return new List<string>(); }

            return lstBillType.ToList();
        }

        /// <summary>
        /// Maps a field to the SQL alias its table is queried under, so filters written against
        /// field tables use the join aliases.
        /// </summary>
        protected string GetFieldTableAs(Field field)
        {
            // The head table is checked first; a field in neither the head table nor the material
            // table keeps its real table name.
            if (BillFormMeta.BusinessInfo.Entrys[0].TableName.EqualsIgnoreCase(field.TableName))
            {
                return RealBillHeadTableAs;
            }
            if (MaterialField.TableName.EqualsIgnoreCase(field.TableName))
            {
                return mtrlEntryTableAs;
            }

            return field.TableName;
        }
    }
}
