/*
 * Supplies ordinary sales-order data to AbstractOrderDataPolicy with the same SAL_SaleOrder field
 * bindings as SOCSDataPolicy, but with a different open-quantity expression. The base class runs
 * the query and calls the two hooks below, each of which first runs the base step. The join ties
 * the query to the sales-order entries chosen in ODSSOption.SelBillObjs. The where hook removes
 * consignment rows only when DataUtils.IsConsign is on, so with the parameter off every business
 * type stays in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.DataEntity;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;

namespace IxbeNo.MFG.PLN.App.Core.OrderDSState.DataPolicy
{
    /// <summary>
    /// 销售订单数提供
    /// </summary>
    public class SODataPolicy : AbstractOrderDataPolicy
    {
        #region 抽象属性实现

        protected override string _TargetFormId => "SAL_SaleOrder";

        protected override string _TargetFEntryId => "FSaleOrderEntry_FEntryID";

        protected override Field OrgField => TargetFormMetadata.BusinessInfo.GetField("FSaleOrgId");

        protected override Field CustField => TargetFormMetadata.BusinessInfo.GetField("FCustId");

        protected override Field SalerField => TargetFormMetadata.BusinessInfo.GetField("FSalerId");

        protected override Field DateField => TargetFormMetadata.BusinessInfo.GetField("FDeliveryDate");

        protected override Field BillNoField => TargetFormMetadata.BusinessInfo.GetField("FBillNo");

        protected override string BillSeqKey => "FSaleOrderEntry_FSeq";

        protected override Field MaterialField => TargetFormMetadata.BusinessInfo.GetField("FMaterialId");

        protected override Field AuxPropField => TargetFormMetadata.BusinessInfo.GetField("FAuxPropId");

        protected override Field BomField => TargetFormMetadata.BusinessInfo.GetField("FBomId");

        protected override Field MtoNoField => TargetFormMetadata.BusinessInfo.GetField("FMtoNo");

        protected override Field BaseUnitField => TargetFormMetadata.BusinessInfo.GetField("FBaseUnitId");

        /// <summary>
        /// Open quantity is stock base quantity, minus the stocked-out quantity, plus the
        /// returned-back quantity. For example, 100 - 60 + 10 = 50.
        /// </summary>
        protected override string BusinessQtyField => "FStockBaseQty - FSTOCKBASESTOCKOUTQTY + FSTOCKBASEREBACKQTY";

        protected override string MrpMdlNumber => "MRP_DP_SO_D";

        #endregion 抽象属性实现

        #region 抽象方法

        protected override void OnPrepareExtJoinTalbes(QueryBuilderParemeter qbPara, List<SqlParam> sqlParams)
        {
            base.OnPrepareExtJoinTalbes(qbPara, sqlParams);
            if (ListUtils.IsEmpty(ODSSOption.SelBillObjs))
            {
                return;
            }

            // Keeps selected rows whose RelationFormId_Id equals SAL_SALEORDER ignoring case, and
            // drops duplicate entry ids.
            var sellIds = ODSSOption.SelBillObjs
                .Where(w => StringUtils.EqualsIgnoreCase(w.GetDynamicValue("RelationFormId_Id", (string)null), "SAL_SALEORDER"))
                .Select(s => s.GetDynamicValue<object>("RelationEntryId")).Distinct().ToArray();//单据分录ID
            // No matching selection means no extra join.
            if (ListUtils.IsEmpty(sellIds))
            {
                return;
            }
            var tab = new ExtJoinTableDescription();
            tab.TableNameAs = "TTBO";
            tab.FieldName = "FID";
            tab.TableName = $"({StringUtils.GetSqlWithCardinality(sellIds.Length, "@SellBillIds", 1, false)})";
            tab.ScourceKey = _TargetFEntryId;
            // The ids go into the int-table parameter as the objects read from the selection,
            // without conversion.
            sqlParams.Add(new SqlParam("@SellBillIds", KDDbType.udt_inttable, sellIds));
            qbPara.ExtJoinTables.Add(tab);
        }

        protected override void OnPrepareWhereFilter(QueryObject queryObj, List<SqlParam> sqlParams)
        {
            base.OnPrepareWhereFilter(queryObj, sqlParams);
            // With the consign parameter off, sales orders of every business type are kept. With
            // it on, this filter and the one in SOCSDataPolicy split the sales orders into two
            // disjoint sets.
            if (!DataUtils.IsConsign(Context))
            {
                return;
            }

            // The filter is joined to the existing condition with AND, so it only narrows the base
            // filter.
            string filter = " FBusinessType <> 'CONSIGNMENT' ";
            queryObj.SQLWhere = StringUtils.JoinFilterString(queryObj.SQLWhere, filter, "AND");
        }

        #endregion 抽象方法

    }
}
