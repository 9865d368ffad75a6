/*
 * Supplies consignment sales-order lines to the demand report as one policy built on the shared
 * demand-data base class. It names the form, plus the bill type, delivery date, material and sales
 * organization fields. It adds its own columns, with their result aliases, to the base selection.
 * After the base WHERE filter is built, it appends a condition that keeps consignment lines and
 * drops return-type lines. Its MRP model number is the same one the ordinary sales-order policy
 * uses.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.SqlBuilder;
using System.Collections.Generic;

namespace IxbeNo.MFG.PLN.App.Core.DynamicReport.Demand
{
    public class SOCSDataPolicy : AbstractDemandDataPolicy
    {
        public SOCSDataPolicy(DataPolicyContext context) : base(context)
        {
        }

        protected override Field BillTypeField => TargetFormMetadata.BusinessInfo.GetField("FBillTypeID");

        protected override Field DateField => TargetFormMetadata.BusinessInfo.GetField("FDeliveryDate");

        protected override Field MaterialField => TargetFormMetadata.BusinessInfo.GetField("FMaterialId");

        protected override Field OrgField => TargetFormMetadata.BusinessInfo.GetField("FSaleOrgId");

        /// <summary>
        /// Both fields are listed here so that OnPrepareWhereFilter can look up their table
        /// prefixes. The lookups there use the upper-cased names, so renaming a field means
        /// changing both places.
        /// </summary>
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
                // Executed quantity is the base quantity joined into transfers minus the quantity
                // returned from transfers, and demand is ordered minus executed. For example, 100
                // ordered, 30 joined and 5 returned gives executed 25 and demand 75.
                items.Add(string.Format("{0} AS {1}", "FStockBaseTransJoinQty-FTRANSRETURNBASEQTY", ResultStandar.ExcuteQty));
                items.Add(string.Format("{0} AS {1}", "FStockBaseQty - FStockBaseTransJoinQty + FTRANSRETURNBASEQTY", ResultStandar.DemandQty));
                return items;
            }
        }
        protected override string TargetFormId => "SAL_SaleOrder";
        protected override void OnPrepareWhereFilter(QueryObject queryObj, List<SqlParam> sqlParams)
        {
            // The base filter is built first, and the consignment condition is then appended to
            // whatever the base produced.
            base.OnPrepareWhereFilter(queryObj, sqlParams);
            var mapList = GetFiledTableMap(queryObj, FilterFields);
            var btTablePre = mapList["FBUSINESSTYPE"];
            var rtTablePre = mapList["FRETURNTYPE"];
            // The prefixes tie each column to the table that the query builder mapped it to, so
            // the condition still resolves after the joins.
            var whereExpress = string.Format(" {0}FBusinessType = 'CONSIGNMENT' AND {1}FReturnType<>'RETURN' ", btTablePre, rtTablePre);
            queryObj.SQLWhere = SQLWhereAppend(queryObj.SQLWhere, whereExpress);
        }
    }
}
