/*
 * Direct transfer documents are fed into MRP supply analysis. The stock org is the supply org and
 * FDate is the finish date. FilterString always requires FStockInFlag '0'. When the scheme has
 * used stocks, OnPrepareQueryObject adds joins that keep only transfers moving stock into those
 * stocks under an MRP-available status, from a source outside them or from a source status not
 * available to MRP.
 */
using System.Linq;
using static IxbeNo.MFG.Common.BusinessEntity.PLN.PlanSchemaDataView;
using System.Text;
using Kingdee.BOS;
using static IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel;
using static IxbeNo.MFG.Common.BusinessEntity.PLN.MrpCalcBillView;

namespace IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.Supply
{
    /// <summary>
    /// 调拨单数据获取（MRP参数设置_参与需求供应分析的供货来源_调拨单）
    /// </summary>
    [IxbeNo.Core.MFG.MrpProgressItem("P0055", "10")]
    public class TDDataPolicy : AbstractSupplyDataPolicy
    {
        /// <summary> 存放数据时的关联单据头日志Key </summary>
        protected override string LogKeyString => Kingdee.BOS.Resource.ResManager.LoadKDString("直接调拨单", "015095000003071", Kingdee.BOS.Resource.SubSystemType.MFG);

        /// <summary> 本策略对应的日志明细 </summary>
        protected override Enu_MrpLogDetailClass DetialClass => Enu_MrpLogDetailClass.KdCalcSupplyTD;

        /// <summary> 供应组织属性 </summary>
        protected override Kingdee.BOS.Core.Metadata.FieldElement.Field SupplyOrgField => TargetFormMetadata.BusinessInfo.GetField("FStockOrgId");

        /// <summary> 取业务完成日期字段，完工日期、完工入库日期、计划完工日期 </summary>
        protected override Kingdee.BOS.Core.Metadata.FieldElement.Field BizFinishDateField
        {
            get
            {
                if (null == TargetFormMetadata)
                    return null;

                return TargetFormMetadata.BusinessInfo.GetField("FDate");
            }
        }

        /// <summary> 计划时根据方案数据信息的约束过滤数据 默认按方案数据过滤 </summary>
        protected override bool UseSchemeFilter { get { return true; } }

        /// <summary> 重载数据过滤方法 </summary>
        protected override void OnPrepareQueryObject(Kingdee.BOS.Core.SqlBuilder.QueryObject queryObj,
            Kingdee.BOS.Core.Metadata.QueryElement.QueryInfo queryInfo)
        {
            // Runs first so the appended joins can refer to the base alias ho.
            base.OnPrepareQueryObject(queryObj, queryInfo);

            // 目标调入信息
            // 有方案的可用仓库，则使用方案设置的仓库，否则为全部可用的仓库，以及只选择目标状态为MRP可用的状态。

            // 获取方案里启用的仓库
            if (!this.MrpGlobalDataContext.SchemaDataView.StockOptionList.Where(o => o.IsUsedStock).Count().Equals(0))
            {
                // Stock ids of the scheme's used stock options become an IN list, e.g. 101 and 102
                // give "in (101,102)".
                var selectedStocks = this.MrpGlobalDataContext.SchemaDataView.StockOptionList.Where(o => o.IsUsedStock).Select(o => o.StockId_Id).ToList();

                // If no stock option is marked used, this block is skipped and the query stays as
                // the base built it.
                var sbFilter = new StringBuilder();
                // MRP计划仓库
                sbFilter.AppendFormat(" inner join {0} on {0}.FIsUsedStock = '1' and {0}.FID = ho.FID ", "T_PLN_MRPSTOCKOPTION");
                // The stock option join is tied both to ho.FID and to the current schema id.
                sbFilter.AppendFormat(" and {0}.FID={1} ", "T_PLN_MRPSTOCKOPTION", this.MrpGlobalDataContext.SchemaDataView.Id);

                // 目标调入仓库
                var destStockField = TargetFormMetadata.BusinessInfo.GetField("FDestStockId");
                // GetQueryTableInfo resolves only the destination stock field; its alias is also
                // used for the source columns below.
                var destStockStatusField = TargetFormMetadata.BusinessInfo.GetField("FDestStockStatusId");
                var srcStockField = TargetFormMetadata.BusinessInfo.GetField("FSrcStockId");
                var srcStockStatusField = TargetFormMetadata.BusinessInfo.GetField("FSrcStockStatusId");
                var destTableInfo = GetQueryTableInfo(queryInfo, destStockField);

                // The destination stock must be one of the scheme's used stocks.
                sbFilter.AppendFormat(" and {0}.{1} in ({2}) ", destTableInfo.TableNameAs, destStockField.FieldName, string.Join(",", selectedStocks));

                // Destination stock status must be MRP-available; an inner join drops rows with no
                // matching status.
                sbFilter.AppendFormat(" inner join t_BD_StockStatus as destStockStatus on {0}.{1} = destStockStatus.FSTOCKSTATUSID and destStockStatus.FAVAILABLEMRP = '1' ",
                        destTableInfo.TableNameAs, destStockStatusField.FieldName);
                // The source status is joined so the condition below can test its MRP flag.
                sbFilter.AppendFormat(" inner join t_BD_StockStatus as srcStockStatus on {0}.{1} = srcStockStatus.FSTOCKSTATUSID ",
                        destTableInfo.TableNameAs, srcStockStatusField.FieldName);

                // 如果源仓库不是方案内的仓库，或者源仓库状态不支持参与MRP，则加入查询条件
                sbFilter.AppendFormat(" and (({0}.{1} not in ({2})) or (srcStockStatus.FAVAILABLEMRP = '0')) ",
                        destTableInfo.TableNameAs, srcStockField.FieldName, string.Join(",", selectedStocks));

                // Example with used stocks 101 and 102: a transfer from 300 into 101 passes, and
                // so does one from 102 into 101 whose source status has FAVAILABLEMRP '0'. A
                // transfer from 102 into 101 with an MRP-available source status is dropped.
                queryObj.SQLFrom += "\r\n" + sbFilter.ToString();
            }
        }

        /// <summary>
        /// The base filter is extended with a stock-in flag condition.
        /// </summary>
        protected override string FilterString
        {
            get
            {
                string filter = base.FilterString;
                // " AND " is added only when the base filter has text, so an empty base yields
                // just the flag condition.
                if (!string.IsNullOrWhiteSpace(filter))
                {
                    filter += " AND ";
                }
                // Example: base "FX=1" becomes "FX=1 AND  FStockInFlag = '0' ".
                filter += " FStockInFlag = '0' ";

                return filter;
            }
        }
    }
}
