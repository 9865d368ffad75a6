/*
 * Supplies data from SUB_PPBOM to AbstractOrderDataPolicy, mapping that form's material, BOM,
 * need-date, auxiliary property and unit fields. The base class runs the query and calls
 * OnPrepareExtJoinTalbes, which runs the base step and then ties the rows to entries chosen in
 * ODSSOption.SelBillObjs. Unlike the sales policies, the selection refers to SUB_SUBREQORDER
 * entries. For that reason, the join key is the FSubReqEntryId1 field on the target rows rather
 * than this form's own entry id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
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
using IxbeNo.MFG.Common;

namespace IxbeNo.MFG.PLN.App.Core.OrderDSState.DataPolicy
{
    /// <summary>
    /// 委外订单数据提供
    /// </summary>
    public class SUBODataPolicy : AbstractOrderDataPolicy
    {
        #region 抽象属性实现

        protected override string _TargetFormId => "SUB_PPBOM";

        protected override string _TargetFEntryId => "FEntity_FEntryID";

        protected override Field OrgField => TargetFormMetadata.BusinessInfo.GetField("FSubOrgId");

        protected override Field CustField => null;

        protected override Field SalerField => null;

        protected override Field DateField => TargetFormMetadata.BusinessInfo.GetField("FNeedDate2");

        protected override Field BillNoField => TargetFormMetadata.BusinessInfo.GetField("FBillNo");

        protected override string BillSeqKey => "FEntity_FSeq";

        protected override Field MaterialField => TargetFormMetadata.BusinessInfo.GetField("FMaterialID2");

        protected override Field AuxPropField => TargetFormMetadata.BusinessInfo.GetField("FAuxPropID");

        protected override Field BomField => TargetFormMetadata.BusinessInfo.GetField("FBomId2");

        protected override Field MtoNoField => TargetFormMetadata.BusinessInfo.GetField("FMTONO");

        protected override Field BaseUnitField => TargetFormMetadata.BusinessInfo.GetField("FBaseUnitID1");

        /// <summary>
        /// Open quantity is the need quantity, minus the picked quantity, plus the two return
        /// quantities. For example, 100 - 70 + 5 + 3 = 38.
        /// </summary>
        protected override string BusinessQtyField => "FBaseNeedQty-FBasePickedQty+FBaseGoodReturnQty+FBaseIncDefectReturnQty";

        protected override string MrpMdlNumber => "MRP_DP_SubPPBOM_D";

        #endregion 抽象属性实现

        #region 抽象方法实现

        protected override void OnPrepareExtJoinTalbes(QueryBuilderParemeter qbPara, List<SqlParam> sqlParams)
        {
            base.OnPrepareExtJoinTalbes(qbPara, sqlParams);
            // With nothing selected, no join is added.
            if (ListUtils.IsEmpty(ODSSOption.SelBillObjs))
            {
                return;
            }

            // Selected rows qualify only when their related form is SUB_SUBREQORDER, compared
            // ignoring case. Their distinct entry ids become the join set.
            var sellIds = ODSSOption.SelBillObjs
                .Where(w => StringUtils.EqualsIgnoreCase(w.GetDynamicValue("RelationFormId_Id", (string)null), "SUB_SUBREQORDER"))
                .Select(s => s.GetDynamicValue<object>("RelationEntryId")).Distinct().ToArray();//单据分录ID
            // If no row qualifies, the query keeps only what the base prepared.
            if (ListUtils.IsEmpty(sellIds))
            {
                return;
            }
            var tab = new ExtJoinTableDescription();
            tab.TableNameAs = "TTBO";
            tab.FieldName = "FID";
            // The parameterised subquery is parenthesised so it can serve as the derived table
            // aliased TTBO.
            tab.TableName = $"({StringUtils.GetSqlWithCardinality(sellIds.Length, "@SellBillIds", 1, false)})";
            // Pairs the derived table's FID with FSubReqEntryId1, since the selected ids belong to
            // SUB_SUBREQORDER entries, not to SUB_PPBOM entries.
            tab.ScourceKey = "FSubReqEntryId1";
            // The ids are passed as read from the selection, without conversion.
            sqlParams.Add(new SqlParam("@SellBillIds", KDDbType.udt_inttable, sellIds));
            qbPara.ExtJoinTables.Add(tab);
        }
        #endregion 抽象方法实现
    }
}
