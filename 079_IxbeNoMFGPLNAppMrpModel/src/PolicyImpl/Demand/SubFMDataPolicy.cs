/*
 * Supplies MRP with demand rows from subcontract material-feed entries. The flow matches the other
 * demand policies: base query setup, then appended joins to the requisition entry
 * (t_sub_reqorderentry) and its header (t_sub_reqorder) with status and cancel checks, then a
 * demand-option join. BeforeProcessDataEntities then maps each feed entry id to the child supply
 * organization of its subcontract BOM entry in SupplyOrgDictionary.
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
    /// 委外补料单
    /// </summary>
    [MrpProgressItem("P0023", "10")]
    public class SubFMDataPolicy : AbstractDemandDataPolicy
    {
        protected override string LogKeyString
        {
            get { return ResManager.LoadKDString("委外补料单", "015095000003068", SubSystemType.MFG); }
        }

        protected override Enu_MrpLogDetailClass DetialClass
        {
            get { return Enu_MrpLogDetailClass.KdCalcDemSubFM; }
        }

        protected override BaseDataField MaterialField
        {
            get { return this.TargetFormMetadata.BusinessInfo.GetField("FMaterialId") as BaseDataField; }
        }

        protected override Field DemandOrgField
        {
            get { return this.TargetFormMetadata.BusinessInfo.GetField("FSubOrgId"); }
        }

        protected override Field BizFinishDateField
        {
            get
            {
                // The ?. gives null rather than an exception while TargetFormMetadata is null.
                return TargetFormMetadata?.BusinessInfo.GetField("FDate");
            }
        }

        /// <summary>
        /// This forces the scheme filter on, whatever the base class default is.
        /// </summary>
        protected override bool UseSchemeFilter => true;

        protected override void OnPrepareQueryObject(QueryObject queryObj, QueryInfo queryInfo)
        {
            // The base setup must come first, because the joins below use ho from the query it
            // builds.
            base.OnPrepareQueryObject(queryObj, queryInfo);
            var field = this.TargetFormMetadata.BusinessInfo.GetField("FSubReqEntryId");
            // This is the alias of the table holding FSubReqEntryId; the requisition entry is
            // matched on that column.
            var subEntityTable = GetQueryTableInfo(queryInfo, field);

            // The status bounds are text literals, so a one-character fstatus passes only for '2'
            // to '5'.
            var sb = new System.Text.StringBuilder();
            // 仅考虑关联模式下的单据
            sb.AppendFormat(" inner join t_sub_reqorderentry sube_a on sube_a.fentryid={0}.{1} ",
                    subEntityTable.TableNameAs, field.FieldName)
                .AppendFormat(" and sube_a.fstatus>'1' and sube_a.fstatus<'6' ");

            // Requisition headers whose fcancelstatus is not 'A' remove their entries from the
            // result.
            sb.AppendFormat(
                    " inner join t_sub_reqorder sub on sube_a.fid=sub.fid and sub.fcancelstatus='{0}' ", 'A');

            // 需求过滤
            sb.AppendFormat(" inner join t_pln_mrpdemandoption mdo2 on mdo2.fisselect='1' ");
            sb.AppendFormat(" and mdo2.fformid=sub.fformid ");
            // The form id and bill type compared here are those of the joined requisition header
            // sub, not those of the feed document.
            sb.AppendFormat(" and mdo2.fbilltypeid=sub.fbilltype ");
            // Option rows must belong to ho's record and equal the current scheme id, which is
            // written into the SQL.
            sb.AppendFormat(" and mdo2.fid=ho.fid and mdo2.fid={0} ", this.MrpGlobalDataContext.SchemaDataView.Id);

            // The joins are appended after the FROM clause built by the base class.
            queryObj.SQLFrom += sb.ToString();
        }


        protected override void BeforeProcessDataEntities(IEnumerable<DynamicObject> processObjects)
        {
            // An empty batch returns before any id table or query is built.
            if (ListUtils.IsEmpty(processObjects))
            {
                return;
            }

            // Duplicate ids collapse under Distinct, for example 7, 7 and 9 become a cardinality
            // of 2 with the array [7, 9].
            var ids = processObjects.Select(o => o["RelationEntryId"]);
            string subSql = StringUtils.GetSqlWithCardinality(ids.Distinct().Count(), "@FID", startIndex: 1, includeComma: true);

            // Both joins are inner, so feed entries without a BOM entry row are simply absent from
            // the dictionary.
            string sql = $@"SELECT TF.FENTRYID,TP.FCHILDSUPPLYORGID FROM T_SUB_FEEDMTRLENTRY TF INNER JOIN {subSql} t ON TF.FENTRYID = t.FID
                            INNER JOIN T_SUB_PPBOMENTRY_C TP ON TF.FPPBOMENTRYID = TP.FENTRYID ";

            var para = new List<SqlParam>();
            para.Add(new SqlParam("@FID", KDDbType.udt_inttable, ids.Distinct().ToArray()));
            using (var reader = AppServiceContext.DbUtils.ExecuteReader(this.Context, sql.ToString(), para))
            {
                while (reader.Read())
                {
                    long entryId = Convert.ToInt64(reader[0]);
                    long supplyOrgId = Convert.ToInt64(reader[1]);
                    // Each row adds the feed entry id as key and the BOM row's FCHILDSUPPLYORGID
                    // as value.
                    SupplyOrgDictionary.Add(entryId, supplyOrgId);
                }
            }
        }
    }
}
