/*
 * Loads REM_ProdSubDayPlan entries as supply rows, one per entry, keyed by FEntity_FEntryID. The
 * supply quantity is the plan quantity net of FBaseRushBackQty. OnPrepareJoinFilter extends the
 * base join step with an inner join to the V_ENG_PRODUCTLINEF8 view, which keeps only entries
 * whose product line has FMAINLINETYPE '0'. That join is added only when the product line field's
 * table already has an alias in the query.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.SqlBuilder;
using System.Collections.Generic;
using System.Text;

namespace IxbeNo.MFG.PLN.App.Core.DynamicReport.Supply
{
    /// <summary>
    /// 生产补料计划供需
    /// </summary>
    public class REMProdSubDayPlanDataPolicy : AbstractSupplyDataPolicy
    {
        public REMProdSubDayPlanDataPolicy(DataPolicyContext context) : base(context)
        {
        }

        /// <summary>
        /// 单据类型字段
        /// </summary>
        protected override Field BillTypeField
        {
            get { return this.TargetFormMetadata.BusinessInfo.GetField("FBillTypeID"); }
        }

        /// <summary>
        /// 供需日期字段
        /// </summary>
        protected override Field DateField
        {
            get { return this.TargetFormMetadata.BusinessInfo.GetField("FNeedDate"); }
        }

        /// <summary>
        /// 物料字段
        /// </summary>
        protected override Field MaterialField
        {
            get { return this.TargetFormMetadata.BusinessInfo.GetField("FMaterialId"); }
        }

        /// <summary>
        /// 组织字段
        /// </summary>
        protected override Field OrgField
        {
            get { return this.TargetFormMetadata.BusinessInfo.GetField("FPrdOrgId"); }
        }

        protected override string MrpMdlNumber
        {
            get { return "MRP_DP_PRDSUBDAYP_S"; }
        }

        protected override List<string> SelectedItems
        {
            get
            {
                List<string> items = base.SelectedItems;
                items.Add(string.Format("{0} AS {1}", "FBillNo", ResultStandar.BillNo));

                //单据需要单据行分录处理，filed,别名
                items.Add(string.Format("{0} AS {1}", "FEntity_FSEQ", ResultStandar.Seq));
                items.Add(string.Format("{0} AS {1}", "FID", ResultStandar.Id));
                // The entry id is selected per entry, and GetEntryId below names the same field
                // key.
                items.Add(string.Format("{0} AS {1}", "FEntity_FEntryID", ResultStandar.EntryId));
                items.Add(string.Format("{0} AS {1}", "FPlanTraceNo", ResultStandar.MtoNo));
                items.Add(string.Format("{0} AS {1}", "FBomId", ResultStandar.BomId));
                items.Add(string.Format("{0} AS {1}", "FAuxProperty", ResultStandar.AuxPropId));
                items.Add(string.Format("{0} AS {1}", "FBaseUnitID", ResultStandar.BaseUnitId));
                items.Add(string.Format("{0} AS {1}", "FDocumentStatus", ResultStandar.DocumentStatus));
                //别名
                items.Add(string.Format("{0} AS {1}", "FBasePlanQty", ResultStandar.BusinessQty));
                items.Add(string.Format("{0} AS {1}", "0", ResultStandar.ExcuteQty));
                // Supply is computed in SQL as FBasePlanQty minus FBaseRushBackQty. For example,
                // 40 minus 15 gives a SupplyQty of 25.
                items.Add(string.Format("{0} AS {1}", "FBasePlanQty-FBaseRushBackQty", ResultStandar.SupplyQty));
                
                return items;
            }
        }

        public override string GetEntryId
        {
            get
            {
                return "FEntity_FEntryID";
            }
        }

        protected override string TargetFormId
        {
            get { return "REM_ProdSubDayPlan"; }
        }

        protected override void OnPrepareJoinFilter(QueryObject queryObj, List<SqlParam> sqlParams)
        {
            // The base join preparation runs first, so the product line join is appended after the
            // FROM text it produces.
            base.OnPrepareJoinFilter(queryObj, sqlParams);

            Field productLineField = this.TargetFormMetadata.BusinessInfo.GetField("FProductLineId");
            string tableAlias = string.Empty;
            // If the product line table has no alias in this query, no join is added and rows are
            // not restricted by product line.
            if (queryObj.DicTableAlias.TryGetValue(productLineField.TableName, out tableAlias))
            {
                StringBuilder innerJoin = new StringBuilder();
                // Joining on the product line id with FMAINLINETYPE='0' drops entries whose
                // product line is missing from the view or has a different type value.
                innerJoin.Append(string.Format(" INNER JOIN V_ENG_PRODUCTLINEF8  REMT0 ON {0}.{1}=REMT0.FID AND REMT0.FMAINLINETYPE='0' ", tableAlias, productLineField.FieldName));
                // The join is appended after the existing FROM text with a separating space,
                // rather than replacing that text.
                queryObj.SQLFrom = string.Format("{0} {1}", queryObj.SQLFrom, innerJoin.ToString());
            }
        }
    }
}
