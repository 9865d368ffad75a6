/*
 * Supplies transfer-application data from STK_TRANSFERAPPLY to AbstractOrderDataPolicy, binding
 * its stock organisation, date, material and unit fields. The base class runs the query and calls
 * OnPrepareExtJoinTalbes. After the base step, that hook adds a join tying the query to the
 * STK_TRANSFERAPPLY entries picked in ODSSOption.SelBillObjs, matched on this form's own entry id.
 * No where filter is added here.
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
    /// 调拨申请数据提供
    /// </summary>
    public class TSADataPolicy : AbstractOrderDataPolicy
    {
        #region 抽象属性实现

        protected override string _TargetFormId => "STK_TRANSFERAPPLY";

        protected override string _TargetFEntryId => "FEntity_FEntryID";

        protected override Field OrgField => TargetFormMetadata.BusinessInfo.GetField("FStockOrgId");

        protected override Field CustField => null;

        protected override Field SalerField => null;

        protected override Field DateField => TargetFormMetadata.BusinessInfo.GetField("FDate");

        protected override Field BillNoField => TargetFormMetadata.BusinessInfo.GetField("FBillNo");

        protected override string BillSeqKey => "FEntity_FSeq";

        protected override Field MaterialField => TargetFormMetadata.BusinessInfo.GetField("FMaterialId");

        protected override Field AuxPropField => TargetFormMetadata.BusinessInfo.GetField("FAuxPropId");

        protected override Field BomField => TargetFormMetadata.BusinessInfo.GetField("FBomId");

        protected override Field MtoNoField => TargetFormMetadata.BusinessInfo.GetField("FMtoNo");

        protected override Field BaseUnitField => TargetFormMetadata.BusinessInfo.GetField("FBaseUnitId");

        /// <summary>
        /// Open quantity is the base quantity, minus FNOTransOutReBaseQty, plus FRETransOutBaseQty
        /// and FNOTransInLoBaseQty. For example, 100 - 20 + 5 + 10 = 95.
        /// </summary>
        protected override string BusinessQtyField => "FBASEQTY-FNOTransOutReBaseQty+FRETransOutBaseQty+FNOTransInLoBaseQty";

        protected override string MrpMdlNumber => "MRP_DP_TFA_D";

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

            // Selected rows count only when their related form is STK_TRANSFERAPPLY, compared
            // ignoring case. Repeated entry ids are dropped.
            var sellIds = ODSSOption.SelBillObjs
                .Where(w => StringUtils.EqualsIgnoreCase(w.GetDynamicValue("RelationFormId_Id", (string)null), "STK_TRANSFERAPPLY"))
                .Select(s => s.GetDynamicValue<object>("RelationEntryId")).Distinct().ToArray();//单据分录ID
            // With no such rows, no join is added.
            if (ListUtils.IsEmpty(sellIds))
            {
                return;
            }
            var tab = new ExtJoinTableDescription();
            tab.TableNameAs = "TTBO";
            tab.FieldName = "FID";
            // The parameterised subquery is parenthesised to serve as the derived table TTBO,
            // whose FID is paired with FEntity_FEntryID.
            tab.TableName = $"({StringUtils.GetSqlWithCardinality(sellIds.Length, "@SellBillIds", 1, false)})";
            tab.ScourceKey = _TargetFEntryId;
            // The ids are passed as read from the selection, without conversion.
            sqlParams.Add(new SqlParam("@SellBillIds", KDDbType.udt_inttable, sellIds));
            qbPara.ExtJoinTables.Add(tab);
        }
        #endregion 抽象方法实现
    }
}
