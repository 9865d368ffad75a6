/*
 * Supplies the sales-order data for entries whose business type is CONSIGNMENT, plugging
 * SAL_SaleOrder field bindings into AbstractOrderDataPolicy. The base class drives the query and
 * calls OnPrepareExtJoinTalbes and OnPrepareWhereFilter, and each override runs the base step
 * before adding its own join or filter. The join ties the query to the sales-order entries picked
 * in ODSSOption.SelBillObjs. The filter keeps only consignment rows, the exact complement of the
 * filter SODataPolicy adds when the consign parameter is on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.DataEntity;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.BD.ServiceHelper;
using IxbeNo.Core.MFG.EntityHelper;
namespace IxbeNo.MFG.PLN.App.Core.OrderDSState.DataPolicy
{
    /// <summary>
    /// 销售委外订单数据提供
    /// </summary>
    public class SOCSDataPolicy : AbstractOrderDataPolicy
    {
        #region 抽象属性实现
        protected override string _TargetFormId => "SAL_SaleOrder";

        protected override string _TargetFEntryId => "FSaleOrderEntry_FEntryID";

        /// <summary>
        /// Each field property calls GetField on every read; nothing is cached here.
        /// </summary>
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
        /// SQL expression for the open quantity: stock base quantity, minus the transferred-out
        /// quantity, plus transfer returns. For example, 100 - 40 + 5 = 65.
        /// </summary>
        protected override string BusinessQtyField => "FStockBaseQty - FStockBaseTransJoinQty + FTRANSRETURNBASEQTY";

        protected override string MrpMdlNumber => "MRP_DP_SO_D";

        #endregion 抽象属性实现

        #region 抽象方法实现

        protected override void OnPrepareExtJoinTalbes(QueryBuilderParemeter qbPara, List<SqlParam> sqlParams)
        {
            base.OnPrepareExtJoinTalbes(qbPara, sqlParams);
            // An empty selection skips the join entirely.
            if (ListUtils.IsEmpty(ODSSOption.SelBillObjs))
            {
                return;
            }

            // Only selected rows related to SAL_SALEORDER, compared ignoring case, contribute.
            // Distinct drops repeated entry ids, so each id appears once in the parameter table.
            var sellIds = ODSSOption.SelBillObjs
                .Where(w => StringUtils.EqualsIgnoreCase(w.GetDynamicValue("RelationFormId_Id", (string)null), "SAL_SALEORDER"))
                .Select(s => s.GetDynamicValue<object>("RelationEntryId")).Distinct().ToArray();//单据分录ID
            // When no selected row points at a sales order, no join is added and the query keeps
            // only what the base prepared.
            if (ListUtils.IsEmpty(sellIds))
            {
                return;
            }
            var tab = new ExtJoinTableDescription();
            tab.TableNameAs = "TTBO";
            tab.FieldName = "FID";
            // The parameterised subquery over @SellBillIds is wrapped in parentheses so it can act
            // as the derived table aliased TTBO, with its FID paired against the entry-id key.
            tab.TableName = $"({StringUtils.GetSqlWithCardinality(sellIds.Length, "@SellBillIds", 1, false)})";
            tab.ScourceKey = _TargetFEntryId;
            // Each id is converted to Int64 before it fills the int-table parameter.
            sqlParams.Add(new SqlParam("@SellBillIds", KDDbType.udt_inttable, sellIds.Select(s => Convert.ToInt64(s)).ToArray()));
            qbPara.ExtJoinTables.Add(tab);
        }

        protected override void OnPrepareWhereFilter(QueryObject queryObj, List<SqlParam> sqlParams)
        {
            base.OnPrepareWhereFilter(queryObj, sqlParams);
            // The filter is joined to any existing condition with AND, so it only narrows the base
            // filter and never widens it.
            string filter = " FBusinessType = 'CONSIGNMENT' ";
            queryObj.SQLWhere = StringUtils.JoinFilterString(queryObj.SQLWhere, filter, "AND");
        }

        #endregion 抽象方法实现
    }
}
