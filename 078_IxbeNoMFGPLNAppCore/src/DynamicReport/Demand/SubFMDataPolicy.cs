/*
 * Supplies lines of the form SUB_FEEDMTRL to the demand report through the shared demand-data base
 * class. It has no bill type field and takes the whole actual base quantity as demand. After the
 * base query object is prepared, it appends inner joins to the requisition entry and header
 * tables, linked through FSubReqEntryId. Only lines survive whose entry status lies in a fixed
 * range, whose header cancel status is 'A', and whose header bill type is one chosen under
 * SUB_SUBREQORDER in the query parameters. OrderBillTypeId gathers those chosen bill types.
 */
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Util;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace IxbeNo.MFG.PLN.App.Core.DynamicReport.Demand
{
    public class SubFMDataPolicy : AbstractDemandDataPolicy
    {
        public SubFMDataPolicy(DataPolicyContext context) : base(context)
        {
        }

        /// <summary>
        /// There is no bill type field on this form; bill types are restricted through the
        /// requisition header join instead.
        /// </summary>
        protected override Field BillTypeField => null;

        protected override Field DateField => TargetFormMetadata.BusinessInfo.GetField("FDate");

        protected override Field MaterialField => TargetFormMetadata.BusinessInfo.GetField("FMaterialId");

        protected override Field OrgField => TargetFormMetadata.BusinessInfo.GetField("FSubOrgId");

        protected override List<string> NeedSelectFilterFields => null;

        protected override string MrpMdlNumber => "MRP_DP_SubFM_D";
        protected override List<string> SelectedItems
        {
            get
            {
                var items = base.SelectedItems;
                items.Add(string.Format("{0} AS {1}", "FBillNo", ResultStandar.BillNo));
                items.Add(string.Format("{0} AS {1}", "FEntity_FSeq", ResultStandar.Seq));
                items.Add(string.Format("{0} AS {1}", "FID", ResultStandar.Id));
                items.Add(string.Format("{0} AS {1}", "FEntity_FEntryID", ResultStandar.EntryId));
                items.Add(string.Format("{0} AS {1}", "FMtoNo", ResultStandar.MtoNo));
                items.Add(string.Format("{0} AS {1}", "FBomId", ResultStandar.BomId));
                items.Add(string.Format("{0} AS {1}", "FAuxPropId", ResultStandar.AuxPropId));
                items.Add(string.Format("{0} AS {1}", "FBaseUnitId", ResultStandar.BaseUnitId));
                items.Add(string.Format("{0} AS {1}", "FDocumentStatus", ResultStandar.DocumentStatus));
                items.Add(string.Format("{0} AS {1}", "FBaseActualQty", ResultStandar.BusinessQty));
                // Executed is 0, so demand equals the actual base quantity. For example, 8 actual
                // gives demand 8.
                items.Add(string.Format("{0} AS {1}", "0", ResultStandar.ExcuteQty));
                items.Add(string.Format("{0} AS {1}", "FBaseActualQty", ResultStandar.DemandQty));
                return items;
            }
        }

        /// <summary>
        /// Collects every bill type id listed under any DemandBill key equal to SUB_SUBREQORDER,
        /// ignoring case. Duplicates are kept, and the list is empty when no key matches.
        /// </summary>
        protected List<string> OrderBillTypeId
        {
            get
            {
                List<string> baseBillTypeId = new List<string>();

                foreach (var id in this.DataPolicyContext.QueryParameter.DemandBill.Keys)
                {
                    if (StringUtils.EqualsIgnoreCase(id, "SUB_SUBREQORDER"))
                        baseBillTypeId.AddRange(this.DataPolicyContext.QueryParameter.DemandBill[id]);
                }
                return baseBillTypeId;
            }
        }
        protected override void OnPrepareQueryObject(QueryObject queryObj, QueryInfo queryInfo)
        {
            // The joins are appended to the FROM text the base call leaves behind, and they use
            // the alias that the query info gives the link field's table.
            base.OnPrepareQueryObject(queryObj, queryInfo);
            var fieldInfos = TargetFormMetadata.BusinessInfo.GetField("FSubReqEntryId");
            var tableInfo = GetQueryTableInfo(queryInfo, fieldInfos);
            var sbSQL = new StringBuilder();
            sbSQL.AppendFormat(" inner join t_sub_reqorderentry sube_a on sube_a.fentryid={0}.{1} ", tableInfo.TableNameAs, fieldInfos.FieldName)
                 .AppendFormat(" and sube_a.fstatus>'{0}' and sube_a.fstatus<'{1}' ", "1", "6");
            sbSQL.AppendFormat(" inner join t_sub_reqorder sub on sube_a.fid=sub.fid and sub.fcancelstatus='{0}' ", 'A');
            // Each bill type is quoted, with embedded single quotes doubled and null turned into
            // an empty literal. An empty list leaves one empty literal inside the IN list.
            sbSQL.AppendFormat(" and sub.fbilltype in ('{0}') ", string.Join("','", this.OrderBillTypeId.Select(x => (x ?? string.Empty).Replace("'", "''"))));
            queryObj.SQLFrom += sbSQL.ToString();
        }
        protected override string TargetFormId => "SUB_FEEDMTRL";
    }
}
