/*
 * Supplies ordinary sales-order lines to the demand report as a policy of the shared demand-data
 * base class. It reads the same form and fields as the consignment policy, but measures execution
 * by stock-out and returned-back quantities instead of transfer quantities. Its WHERE step always
 * drops return-type lines. Only when IsConsign is set does it also drop consignment lines, leaving
 * those lines out of this policy's rows.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.SqlBuilder;
using System.Collections.Generic;

namespace IxbeNo.MFG.PLN.App.Core.DynamicReport.Demand
{
    public class SODataPolicy : AbstractDemandDataPolicy
    {
        public SODataPolicy(DataPolicyContext context) : base(context)
        {
        }

        protected override Field BillTypeField => TargetFormMetadata.BusinessInfo.GetField("FBillTypeID");

        protected override Field DateField => TargetFormMetadata.BusinessInfo.GetField("FDeliveryDate");

        protected override Field MaterialField => TargetFormMetadata.BusinessInfo.GetField("FMaterialId");

        protected override Field OrgField => TargetFormMetadata.BusinessInfo.GetField("FSaleOrgId");

        protected override List<string> FilterFields => new List<string> { "FBusinessType", "FReturnType" };
        protected override string MrpMdlNumber => "MRP_DP_SO_D";
        protected override List<string> SelectedItems
        {
            get
            {
                var items = base.SelectedItems;
                items.Add(string.Format("{0} AS {1}", "FBillNo", ResultStandar.BillNo));
                items.Add(string.Format("{0} AS {1}", "FSaleOrderEntry_FSeq", ResultStandar.Seq));
                items.Add(string.Format("{0} AS {1}", "FID", ResultStandar.Id));
                items.Add(string.Format("{0} AS {1}", "FSaleOrderEntry_FEntryID", ResultStandar.EntryId));
                items.Add(string.Format("{0} AS {1}", "FMtoNo", ResultStandar.MtoNo));
                items.Add(string.Format("{0} AS {1}", "FBomId", ResultStandar.BomId));
                items.Add(string.Format("{0} AS {1}", "FAuxPropId", ResultStandar.AuxPropId));
                items.Add(string.Format("{0} AS {1}", "FBaseUnitId", ResultStandar.BaseUnitId));
                items.Add(string.Format("{0} AS {1}", "FDocumentStatus", ResultStandar.DocumentStatus));
                items.Add(string.Format("{0} AS {1}", "FStockBaseQty", ResultStandar.BusinessQty));
                // Executed quantity is stock-out minus quantity returned back, and demand is
                // ordered minus executed. For example, 100 ordered, 40 out and 10 back gives
                // executed 30 and demand 70.
                items.Add(string.Format("{0} AS {1}", "FSTOCKBASESTOCKOUTQTY-FSTOCKBASEREBACKQTY", ResultStandar.ExcuteQty));
                items.Add(string.Format("{0} AS {1}", "FStockBaseQty - FSTOCKBASESTOCKOUTQTY + FSTOCKBASEREBACKQTY", ResultStandar.DemandQty));
                return items;
            }
        }
        protected override string TargetFormId => "SAL_SaleOrder";
        protected override void OnPrepareWhereFilter(QueryObject queryObj, List<SqlParam> sqlParams)
        {
            base.OnPrepareWhereFilter(queryObj, sqlParams);
            // The map is keyed by upper-cased field names. Both keys used below come from
            // FilterFields, so that list must keep both fields, even though the business-type key
            // is read only in the IsConsign branch.
            var mapList = GetFiledTableMap(queryObj, FilterFields);
            var rtTablePre = mapList["FRETURNTYPE"];
            var whereExpress = string.Format(" {0}FReturnType<>'RETURN' ", rtTablePre);
            queryObj.SQLWhere = SQLWhereAppend(queryObj.SQLWhere, whereExpress);
            // When IsConsign is false, consignment lines stay in the result. When it is true, a
            // second appended condition removes them.
            if (!IsConsign)
                return;
            var btTablePre = mapList["FBUSINESSTYPE"];
            whereExpress = string.Format(" {0}FBusinessType <> 'CONSIGNMENT' ", btTablePre);
            queryObj.SQLWhere = SQLWhereAppend(queryObj.SQLWhere, whereExpress);
        }
    }
}
