/*
 * Supplies lines of the form SUB_RETURNMTRL to the demand report through the shared demand-data
 * base class. It uses the date, material and subcontract organization fields and has no bill type
 * field. Each line counts its full base quantity as demand, and document status is a constant.
 * After the base query object is prepared, it appends inner joins to the requisition entry and
 * header tables through FSubReqEntryId. Those joins keep only lines whose entry status lies in a
 * fixed range, whose header cancel status is 'A', and whose bill type is one chosen under
 * SUB_SUBREQORDER.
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
    public class SubRMDataPolicy : AbstractDemandDataPolicy
    {
        public SubRMDataPolicy(DataPolicyContext context) : base(context)
        {
        }

        protected override Field BillTypeField => null;

        protected override Field DateField => TargetFormMetadata.BusinessInfo.GetField("FDate");

        protected override Field MaterialField => TargetFormMetadata.BusinessInfo.GetField("FMaterialId");

        protected override Field OrgField => TargetFormMetadata.BusinessInfo.GetField("FSubOrgId");

        /// <summary>
        /// Only the return type is named as a filter field to select; this class adds no WHERE
        /// condition on it.
        /// </summary>
        protected override List<string> NeedSelectFilterFields => new List<string> { "FReturnType" };

        protected override string MrpMdlNumber => "MRP_DP_SubRM_D";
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
                // Document status is a constant literal rather than a column, so every row carries
                // the same value.
                items.Add(string.Format("{0} AS {1}", "''", ResultStandar.DocumentStatus));
                items.Add(string.Format("{0} AS {1}", "FBaseQty", ResultStandar.BusinessQty));
                // Executed is 0, so demand equals the base quantity. For example, 4 units gives
                // business 4 and demand 4.
                items.Add(string.Format("{0} AS {1}", "0", ResultStandar.ExcuteQty));
                items.Add(string.Format("{0} AS {1}", "FBaseQty", ResultStandar.DemandQty));
                return items;
            }
        }

        /// <summary>
        /// Gathers every bill type id listed under any DemandBill key equal to SUB_SUBREQORDER,
        /// ignoring case. Duplicates are kept, and the list is empty when nothing matches.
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
            base.OnPrepareQueryObject(queryObj, queryInfo);
            // The link field's table alias comes from the query info, so the join condition points
            // at the table the base preparation placed it in.
            var fieldInfos = TargetFormMetadata.BusinessInfo.GetField("FSubReqEntryId");
            var tableInfo = GetQueryTableInfo(queryInfo, fieldInfos);
            var sbSQL = new StringBuilder();
            sbSQL.AppendFormat(" inner join t_sub_reqorderentry sube_a on sube_a.fentryid={0}.{1} ", tableInfo.TableNameAs, fieldInfos.FieldName)
                 .AppendFormat(" and sube_a.fstatus>'{0}' and sube_a.fstatus<'{1}' ", "1", "6");
            sbSQL.AppendFormat(" inner join t_sub_reqorder sub on sube_a.fid=sub.fid and sub.fcancelstatus='{0}' ", 'A');
            // Single quotes inside each bill type are doubled and null becomes an empty literal.
            // An empty list still produces one empty literal in the IN list.
            sbSQL.AppendFormat(" and sub.fbilltype in ('{0}') ", string.Join("','", this.OrderBillTypeId.Select(x => (x ?? string.Empty).Replace("'", "''"))));
            queryObj.SQLFrom += sbSQL.ToString();
        }
        protected override string TargetFormId => "SUB_RETURNMTRL";
    }
}
