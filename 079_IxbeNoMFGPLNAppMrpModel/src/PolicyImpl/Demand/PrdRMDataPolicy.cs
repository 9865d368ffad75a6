/*
 * Supplies MRP with demand rows taken from production material-return entries.
 * OnPrepareQueryObject lets the base class build the query first. It then appends inner joins to
 * SQLFrom, so a return entry survives only if its linked entry in t_prd_moentry_a and header in
 * t_prd_mo pass the status and cancel checks, and the scheme's demand options select its form and
 * bill type. BeforeProcessDataEntities runs on each batch of fetched objects. It fills
 * SupplyOrgDictionary with the child supply organization of the BOM entry that each return line
 * points to.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG;
using static IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel;
using IxbeNo.MFG.App;

namespace IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.Demand
{
    /// <summary>
    /// 生产退料单
    /// </summary>
    [MrpProgressItem("P0018", "10")]
    public class PrdRMDataPolicy : AbstractDemandDataPolicy
    {
        protected override string LogKeyString
        {
            get { return ResManager.LoadKDString("生产退料单", "015095000003065", SubSystemType.MFG); }
        }

        protected override Enu_MrpLogDetailClass DetialClass
        {
            get { return Enu_MrpLogDetailClass.KdCalcDemPrdRM; }
        }

        protected override BaseDataField MaterialField
        {
            // Each read resolves the key against the target form's metadata again; the as cast
            // gives null if FMaterialId is not a BaseDataField.
            get { return this.TargetFormMetadata.BusinessInfo.GetField("FMaterialId") as BaseDataField; }
        }

        protected override Field DemandOrgField
        {
            get { return this.TargetFormMetadata.BusinessInfo.GetField("FPrdOrgId"); }
        }

        protected override Field BizFinishDateField
        {
            get
            {
                // The ?. means this yields null instead of throwing while TargetFormMetadata is
                // null.
                return TargetFormMetadata?.BusinessInfo.GetField("FDate");
            }
        }

        /// <summary>
        /// Nothing is changed here; the scheme filter setting is whatever the base class returns.
        /// </summary>
        protected override bool UseSchemeFilter => base.UseSchemeFilter;

        protected override void OnPrepareQueryObject(QueryObject queryObj, QueryInfo queryInfo)
        {
            // This must run first, because the joins appended below refer to aliases already in
            // the query, including ho.
            base.OnPrepareQueryObject(queryObj, queryInfo);
            // This is the alias of the first entity's table; the demand-option join matches its
            // fformid and fbilltype.
            var mainEntity = queryInfo.GetEntityTable(this.TargetFormMetadata.BusinessInfo.Entrys[0].Key);
            var field = this.TargetFormMetadata.BusinessInfo.GetField("FMoEntryId");
            // This is the alias of the table holding FMoEntryId, which need not be the first
            // entity's table.
            var subEntityTable = GetQueryTableInfo(queryInfo, field);

            // The bounds 1 and 6 are written inside quotes, so fstatus is compared as text; a
            // one-character status passes only for '2' to '5'.
            var sb = new System.Text.StringBuilder();
            // 仅考虑关联模式下的单据
            sb.AppendFormat(" inner join t_prd_moentry_a moe_a on moe_a.fentryid={0}.{1} ",
                    subEntityTable.TableNameAs, field.FieldName)
                .AppendFormat(" and moe_a.fstatus>'{0}' and moe_a.fstatus<'{1}' ",
                    1, 6);

            // Only headers whose fcancelstatus is 'A' join, so entries of any other header drop
            // out.
            sb.AppendFormat(
                    " inner join t_prd_mo mo on moe_a.fid=mo.fid and mo.fcancelstatus='{0}' ", 'A');

            // 需求过滤
            sb.AppendFormat(" inner join t_pln_mrpdemandoption mdo2 on mdo2.fisselect='1' ");
            sb.AppendFormat(" and mdo2.fformid={0}.fformid ", mainEntity.TableNameAs);
            sb.AppendFormat(" and mdo2.fbilltypeid={0}.fbilltype ", mainEntity.TableNameAs);
            // The scheme id is written into the SQL text. mdo2.fid must also equal ho.fid, so only
            // option rows of the current scheme match.
            sb.AppendFormat(" and mdo2.fid=ho.fid and mdo2.fid={0} ", this.MrpGlobalDataContext.SchemaDataView.Id);

            // The joins are appended rather than assigned, so joins already added by the base
            // class stay in place.
            queryObj.SQLFrom += sb.ToString();
        }

        protected override void BeforeProcessDataEntities(IEnumerable<DynamicObject> processObjects)
        {
            // With no objects, nothing is queried and the dictionary is left as it is.
            if (ListUtils.IsEmpty(processObjects))
            {
                return;
            }

            // With RelationEntryId values 101, 101 and 102, Distinct gives a cardinality of 2 and
            // the parameter array [101, 102].
            var ids = processObjects.Select(o => o["RelationEntryId"]);
            string subSql = StringUtils.GetSqlWithCardinality(ids.Distinct().Count(), "@FID", startIndex: 1, includeComma: true);

            // The joins are inner, so a return entry with no matching BOM entry row gets no
            // dictionary key.
            string sql = $@"SELECT TR.FENTRYID,TP.FCHILDSUPPLYORGID FROM T_PRD_RETURNMTRLENTRY TR INNER JOIN {subSql} t ON TR.FENTRYID = t.FID
                            INNER JOIN T_PRD_PPBOMENTRY_C TP ON TR.FPPBOMENTRYID = TP.FENTRYID ";

            var para = new List<SqlParam>();
            para.Add(new SqlParam("@FID", KDDbType.udt_inttable, ids.Distinct().ToArray()));
            using (var reader = AppServiceContext.DbUtils.ExecuteReader(this.Context, sql.ToString(), para))
            {
                while (reader.Read())
                {
                    long entryId = Convert.ToInt64(reader[0]);
                    long supplyOrgId = Convert.ToInt64(reader[1]);
                    // The key is the return entry id and the value is FCHILDSUPPLYORGID from the
                    // BOM entry row.
                    SupplyOrgDictionary.Add(entryId, supplyOrgId);
                }
            }
        }
    }
}
