/*
 * Supplies subcontract material-list lines of the form SUB_PPBOM to the demand report through the
 * shared demand-data base class. It uses the second-material, need-date and subcontract
 * organization fields, and has no bill type field. The IncludeScrap parameter picks either the
 * need quantity or the must quantity as the base requirement, both for the selected columns and
 * for the WHERE filter, so the two stay consistent. The query is joined to requisition entries and
 * headers, filtered by the chosen statuses, cancel status 'A' and the bill types chosen under
 * SUB_SUBREQORDER. Rows are kept only when their remaining demand is positive.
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
    public class SubPPBOMDataPolicy : AbstractDemandDataPolicy
    {
        public SubPPBOMDataPolicy(DataPolicyContext context) : base(context)
        {
        }

        protected override Field BillTypeField => null;

        protected override Field DateField => TargetFormMetadata.BusinessInfo.GetField("FNeedDate2");

        protected override Field MaterialField => TargetFormMetadata.BusinessInfo.GetField("FMaterialID2");

        protected override Field OrgField => TargetFormMetadata.BusinessInfo.GetField("FSubOrgId");

        /// <summary>
        /// Every column in the WHERE formula must be listed here, because OnPrepareWhereFilter
        /// looks up each column's table prefix from this list by its upper-cased name.
        /// </summary>
        protected override List<string> FilterFields => new List<string> { "FMaterialType", "FBaseMustQty", "FBaseNeedQty", "FBasePickedQty", "FBaseGoodReturnQty", "FBaseIncDefectReturnQty", "FBaseReturnQty" };

        protected override List<string> NeedSelectFilterFields => new List<string> { "FMaterialType" };

        protected override string MrpMdlNumber => "MRP_DP_SubPPBOM_D";
        protected override List<string> SelectedItems
        {
            get
            {
                var items = base.SelectedItems;
                items.Add(string.Format("{0} AS {1}", "FBillNo", ResultStandar.BillNo));
                items.Add(string.Format("{0} AS {1}", "FEntity_FSeq", ResultStandar.Seq));
                items.Add(string.Format("{0} AS {1}", "FID", ResultStandar.Id));
                items.Add(string.Format("{0} AS {1}", "FEntity_FEntryID", ResultStandar.EntryId));
                items.Add(string.Format("{0} AS {1}", "FMTONO", ResultStandar.MtoNo));
                items.Add(string.Format("{0} AS {1}", "FBomId2", ResultStandar.BomId));
                items.Add(string.Format("{0} AS {1}", "FAuxPropID", ResultStandar.AuxPropId));
                items.Add(string.Format("{0} AS {1}", "FBaseUnitID1", ResultStandar.BaseUnitId));
                items.Add(string.Format("{0} AS {1}", "FDocumentStatus", ResultStandar.DocumentStatus));
                // Executed is the same in both branches, and demand is the base requirement minus
                // executed. For example, must 100, need 105, picked 60, good return 5, defect
                // return 2 and return 3 give executed 56, demand 44 without scrap and 49 with
                // scrap.
                if (this.DataPolicyContext.QueryParameter.IncludeScrap)
                {
                    items.Add(string.Format("{0} AS {1}", "FBaseNeedQty", ResultStandar.BusinessQty));
                    items.Add(string.Format("{0} AS {1}", "FBasePickedQty-FBaseGoodReturnQty-FBaseIncDefectReturnQty+FBaseReturnQty", ResultStandar.ExcuteQty));
                    items.Add(string.Format("{0} AS {1}", "FBaseNeedQty-FBasePickedQty+FBaseGoodReturnQty+FBaseIncDefectReturnQty-FBaseReturnQty", ResultStandar.DemandQty));
                }
                else
                {
                    items.Add(string.Format("{0} AS {1}", "FBaseMustQty", ResultStandar.BusinessQty));
                    items.Add(string.Format("{0} AS {1}", "FBasePickedQty-FBaseGoodReturnQty-FBaseIncDefectReturnQty+FBaseReturnQty", ResultStandar.ExcuteQty));
                    items.Add(string.Format("{0} AS {1}", "FBaseMustQty-FBasePickedQty+FBaseGoodReturnQty+FBaseIncDefectReturnQty-FBaseReturnQty", ResultStandar.DemandQty));
                }

                return items;
            }
        }
        /// <summary>
        /// Replaces the base bill type list with the bill types chosen under any DemandBill key
        /// equal to SUB_SUBREQORDER, ignoring case. This list feeds the header join below.
        /// </summary>
        protected override List<string> BillTypeId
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
            var fieldInfos = TargetFormMetadata.BusinessInfo.GetField("FSubReqEntryId1");
            var tableInfo = GetQueryTableInfo(queryInfo, fieldInfos);
            var sbSQL = new StringBuilder();
            // When no SubStatus is chosen, entries are kept whose status text lies strictly
            // between '1' and '6'. Otherwise only the listed statuses are kept, each quoted with
            // embedded single quotes doubled.
            if (ListUtils.IsEmpty(this.DataPolicyContext.QueryParameter.SubStatus))
            {
                sbSQL.AppendFormat(" inner join t_sub_reqorderentry sube_a on sube_a.fentryid={0}.{1} ", tableInfo.TableNameAs, fieldInfos.FieldName)
                   .AppendFormat(" and sube_a.fstatus > '{0}' and sube_a.fstatus<'{1}' \r\n", 1, 6);
            }
            else
            {
                sbSQL.AppendFormat(" inner join t_sub_reqorderentry sube_a on sube_a.fentryid={0}.{1} ", tableInfo.TableNameAs, fieldInfos.FieldName)
                     .AppendFormat(" and sube_a.fstatus IN ('{0}') \r\n", string.Join("','", this.DataPolicyContext.QueryParameter.SubStatus.Select(x => (x ?? string.Empty).Replace("'", "''"))));
            }
            // Only headers with cancel status 'A' and a bill type from BillTypeId remain. An empty
            // BillTypeId leaves a single empty literal in the IN list.
            sbSQL.AppendFormat(" inner join t_sub_reqorder sub on sube_a.fid=sub.fid and sub.fcancelstatus='{0}' ", 'A');
            sbSQL.AppendFormat(" and sub.fbilltype in ('{0}') ", string.Join("','", this.BillTypeId.Select(x => (x ?? string.Empty).Replace("'", "''"))));
            queryObj.SQLFrom += sbSQL.ToString();
        }

        protected override string TargetFormId => "SUB_PPBOM";
        protected override void OnPrepareWhereFilter(QueryObject queryObj, List<SqlParam> sqlParams)
        {
            base.OnPrepareWhereFilter(queryObj, sqlParams);
            var mapList = GetFiledTableMap(queryObj, FilterFields);
            var actualQtyTable = mapList["FBASEMUSTQTY"];
            var pickedQtyTable = mapList["FBASEPICKEDQTY"];
            var goodreturnqtyTable = mapList["FBASEGOODRETURNQTY"];
            var incdefectreturnqtyTable = mapList["FBASEINCDEFECTRETURNQTY"];
            var returnqtyTable = mapList["FBASERETURNQTY"];
            // Keeps only rows whose remaining demand is positive, using the same formula as
            // DemandQty. For example, must 50 and picked 50 with no returns gives 0, so the row is
            // excluded; over-picked rows drop out too.
            string whereExpress = string.Format(" ({0}FBASEMUSTQTY - {1}FBASEPICKEDQTY + {2}FBASEGOODRETURNQTY + {3}FBASEINCDEFECTRETURNQTY - {4}FBASERETURNQTY) >0",
                    actualQtyTable, pickedQtyTable, goodreturnqtyTable, incdefectreturnqtyTable, returnqtyTable);
            // With IncludeScrap the formula switches to the need quantity, so the filter matches
            // the DemandQty that was selected.
            if (this.DataPolicyContext.QueryParameter.IncludeScrap)
            {
                whereExpress = string.Format(" ({0}FBASENEEDQTY - {1}FBASEPICKEDQTY + {2}FBASEGOODRETURNQTY + {3}FBASEINCDEFECTRETURNQTY - {4}FBASERETURNQTY) >0",
                      mapList["FBASENEEDQTY"], pickedQtyTable, goodreturnqtyTable, incdefectreturnqtyTable, returnqtyTable);
            }
            queryObj.SQLWhere = SQLWhereAppend(queryObj.SQLWhere, whereExpress);
        }
    }
}
