/*
 * Treats direct-transfer documents as MRP demand, with the stock-out organization as the demand
 * organization. When the plan scheme marks some stocks as used, OnPrepareQueryObject keeps only
 * transfers out of a used stock whose status counts for MRP into a stock that is outside the used
 * list or whose status does not count. With no stock options, or none marked used, the query stays
 * as the base class built it. FilterString adds a FStockOutFlag = '0' condition to the base
 * filter.
 */
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG;
using static IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel;
using static IxbeNo.MFG.Common.BusinessEntity.PLN.PlanSchemaDataView;

namespace IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.Demand
{
    /// <summary>
    /// 直接调拨单
    /// </summary>
    [MrpProgressItem("P0026", "10")]
    public class TDDataPolicy : AbstractDemandDataPolicy
    {
        protected override string LogKeyString
        {
            get { return ResManager.LoadKDString("直接调拨单", "015095000003071", SubSystemType.MFG); }
        }

        protected override Enu_MrpLogDetailClass DetialClass
        {
            get { return Enu_MrpLogDetailClass.KdCalcDemTD; }
        }

        /// <summary>
        /// 需求组织
        /// </summary>
        protected override Field DemandOrgField
        {
            get { return this.TargetFormMetadata.BusinessInfo.GetField("FStockOutOrgId"); }
        }

        /// <summary>
        /// 业务完成日期
        /// </summary>
        protected override Field BizFinishDateField
        {
            get
            {
                // The ?. yields null while TargetFormMetadata is null, rather than throwing.
                return TargetFormMetadata?.BusinessInfo.GetField("FDate");
            }
        }

        /// <summary>
        /// 需要过滤方案子项中
        /// </summary>
        protected override bool UseSchemeFilter => true;

        /// <summary>
        /// 重写准备查询集
        /// </summary>
        /// <param name="queryObj"></param>
        /// <param name="queryInfo"></param>
        protected override void OnPrepareQueryObject(QueryObject queryObj, QueryInfo queryInfo)
        {
            // The base query is set up first; the joins below refer to its ho alias.
            base.OnPrepareQueryObject(queryObj, queryInfo);

            // 如果存量仓库归类为空这个时候就不需要过滤了
            if (ListUtils.IsEmpty(this.MrpGlobalDataContext.SchemaDataView.StockOptionList))
            {
                // Without any stock options, no stock join or status join is added.
                return;
            }

            // The options are grouped by IsUsedStock, giving at most two groups keyed true and
            // false.
            var groupedStockOpts =
                this.MrpGlobalDataContext.SchemaDataView.StockOptionList.GroupBy(o => o.IsUsedStock)
                    .ToDictionary(o => o.Key);

            // 当有使用的仓库才处理
            IGrouping<bool, StockOption> usedIgrouping;
            // When every option is unused, there is no true group and the query is left alone.
            if (!groupedStockOpts.TryGetValue(true, out usedIgrouping))
            {
                return;
            }

            var sb = new StringBuilder();
            // The used ids are written directly into IN lists; for example, ids 10 and 20 give in
            // (10,20).
            var usedStockIdList = usedIgrouping.Select(o => o.StockId_Id).ToList();

            var srcStockField = this.TargetFormMetadata.BusinessInfo.GetField("FSrcStockId");
            var srcStockStatusField = this.TargetFormMetadata.BusinessInfo.GetField("FSrcStockStatusId");
            var destStockField = this.TargetFormMetadata.BusinessInfo.GetField("FDestStockId");
            var destStockStatusField = this.TargetFormMetadata.BusinessInfo.GetField("FDestStockStatusId");

            // All four stock columns are qualified with this single alias, which is the one of the
            // table holding FDestStockId.
            var mainEntity = GetQueryTableInfo(queryInfo, destStockField);

            // 仓库过滤
            sb.AppendFormat(" inner join {0} on {0}.FIsUsedStock = '1' and {0}.FID = ho.FID ", "T_PLN_MRPSTOCKOPTION");
            // The option rows must match both ho.FID and the current scheme id.
            sb.AppendFormat(" and {0}.FID={1} ", "T_PLN_MRPSTOCKOPTION", this.MrpGlobalDataContext.SchemaDataView.Id);
            sb.AppendFormat(" and {0}.{1} in ({2}) ", mainEntity.TableNameAs, srcStockField.FieldName, string.Join(",", usedStockIdList));
            // On the source side, the stock must be in the used list and its status must have
            // FAVAILABLEMRP = '1'.
            sb.AppendFormat(" inner join t_BD_StockStatus as srcStockStatus on {0}.{1} = srcStockStatus.FSTOCKSTATUSID and srcStockStatus.FAVAILABLEMRP = '1' ", mainEntity.TableNameAs, srcStockStatusField.FieldName);
            sb.AppendFormat(" inner join t_BD_StockStatus as destStockStatus on {0}.{1} = destStockStatus.FSTOCKSTATUSID ", mainEntity.TableNameAs, destStockStatusField.FieldName);
            // On the destination side, a row is kept if the target stock is not in the list or its
            // status has FAVAILABLEMRP = '0'. With used stocks 10 and 20, a transfer from 10 to 30
            // is kept. A transfer from 10 to 20 with an MRP-available status is dropped. A
            // transfer from 10 to 20 whose status has '0' is kept.
            sb.AppendFormat(" and (({0}.{1} not in ({2})) or (destStockStatus.FAVAILABLEMRP = '0')) ", mainEntity.TableNameAs, destStockField.FieldName, string.Join(",", usedStockIdList));

            // A line break separates the new joins from the FROM text built by the base class.
            queryObj.SQLFrom += $"\r\n{sb.ToString()}";
        }

        /// <summary>
        /// 过滤条件
        /// </summary>
        protected override string FilterString
        {
            get
            {
                // The base filter may be empty or whitespace.
                string filter = base.FilterString;
                // 加上单据的条件
                if (!string.IsNullOrWhiteSpace(filter))
                {
                    // AND is added only when the base has text, so an empty base yields just the
                    // flag condition, and a base of A yields A AND FStockOutFlag = '0'.
                    filter += " AND ";
                }

                // This condition always applies, whatever the base filter holds.
                filter += " FStockOutFlag = '0' ";
                return filter;
            }
        }
    }
}
