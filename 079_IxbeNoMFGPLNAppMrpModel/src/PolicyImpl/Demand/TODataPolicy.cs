/*
 * Builds the MRP demand query for distributed transfer documents. The base query is extended with
 * raw joins that keep a transfer only if its source warehouse is a used stock of the current plan
 * scheme with an MRP-available status and its receiving side is not already covered by the scheme.
 * The filter string also requires FStockOutFlag = '0'. OnPrepareQueryObject reads the scheme's
 * stock and plan-area options from MrpGlobalDataContext and appends SQL to QueryObject.SQLFrom
 * after the base call has built it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EnumConst;
using static IxbeNo.Core.MFG.EnumConst.Enums;
using IxbeNo.MFG.App;
using IxbeNo.MFG.ServiceHelper;

namespace IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.Demand
{
    /// <summary>
    /// 分布式调拨单获取需求数据 策略类
    /// </summary>    
    [MrpProgressItem("P0027", "10")]
    public class TODataPolicy : AbstractDemandDataPolicy
    {
        protected override string LogKeyString => ResManager.LoadKDString("分布式调出单", "015095000003072", SubSystemType.MFG);
        protected override Enums.PLN_MrpModel.Enu_MrpLogDetailClass DetialClass => Enums.PLN_MrpModel.Enu_MrpLogDetailClass.KdCalcDemTO;

        /// <summary>
        /// 需求组织字段
        /// </summary>
        protected override Field DemandOrgField => TargetFormMetadata.BusinessInfo.GetField("FStockOrgID");
        protected override Field BizFinishDateField => TargetFormMetadata?.BusinessInfo.GetField("FDate");

        protected override bool UseSchemeFilter => true;

        protected override void OnPrepareQueryObject(QueryObject queryObj, QueryInfo queryInfo)
        {
            base.OnPrepareQueryObject(queryObj, queryInfo);

            // 若无使用库存
            if (this.MrpGlobalDataContext.SchemaDataView.StockOptionList.Where(o => o.IsUsedStock).Count() <= 0)
            {
                return;
            }

            // 使用库存，且是物理库存
            StringBuilder sbWhere = new StringBuilder();
            List<long> lstStockIds = this.MrpGlobalDataContext.SchemaDataView.StockOptionList.Where(i => i.IsUsedStock).Select(o => o.StockId_Id).ToList();
            // If the plan has no plan-area rows this list is empty and every receiving
            // organisation counts as outside it.
            List<long> lstUseOrgIds = this.MrpGlobalDataContext.SchemaDataView.PlanAreaOptionList.Select(o => o.SupplyOrgId_Id).ToList();
            // 仓库类型遗留： 若调入方仓库不在使用库存里面且仓库类型为虚拟仓库
            Field fSrcStockIdField = TargetFormMetadata.BusinessInfo.GetField("FSrcStockID");
            Field fSrcStockStatusIdField = TargetFormMetadata.BusinessInfo.GetField("FSrcStockStatusID");
            Field fInOrgIdField = TargetFormMetadata.BusinessInfo.GetField("FStockInOrgID");
            Field fDestStockIdField = TargetFormMetadata.BusinessInfo.GetField("FDestStockID");
            Field fDestStockStatusIdField = TargetFormMetadata.BusinessInfo.GetField("FDestStockStatusID");
            EntityTable srcStockTable = GetQueryTableInfo(queryInfo, fSrcStockIdField);
            EntityTable destOrgTable = GetQueryTableInfo(queryInfo, fInOrgIdField);
            // The stock option table is tied to the current scheme Id, and the source stock must
            // be in the used-stock list; both status tables are joined, but only the source status
            // must be MRP available here.
            sbWhere.AppendFormat(" inner join {0} on {0}.FIsUsedStock = '1' and {0}.FID = ho.FID ", "T_PLN_MRPSTOCKOPTION");
            sbWhere.AppendFormat(" and {0}.FID={1} ", "T_PLN_MRPSTOCKOPTION", this.MrpGlobalDataContext.SchemaDataView.Id);
            // 源仓库取使用库存+启用仓库保证库存有效性
            sbWhere.AppendFormat(" and {0}.{1} in ({2}) ", srcStockTable.TableNameAs, fSrcStockIdField.FieldName,
                string.Join(",", lstStockIds));

            sbWhere.AppendFormat(" inner join t_BD_StockStatus as srcStockStatus on {0}.{1} = srcStockStatus.FSTOCKSTATUSID and srcStockStatus.FAVAILABLEMRP = '1' ", 
                srcStockTable.TableNameAs, fSrcStockStatusIdField.FieldName);
            sbWhere.AppendFormat(" inner join t_BD_StockStatus as destStockStatus on {0}.{1} = destStockStatus.FSTOCKSTATUSID ", 
                srcStockTable.TableNameAs, fDestStockStatusIdField.FieldName);

            // 库存仓库与仓库类型
            sbWhere.Append(lstUseOrgIds.Count > 0 ? string.Format(" and (({0}.{1} not in ({2})) ",
                destOrgTable.TableNameAs, fInOrgIdField.FieldName, string.Join(",", lstUseOrgIds)) : " and ((1 = 1) ");

            // 库存组织和仓库允许MRP计算
            sbWhere.AppendFormat(" or (({0}.{1} not in ({2})) or (destStockStatus.FAVAILABLEMRP = '0'))) ",
                srcStockTable.TableNameAs, fDestStockIdField.FieldName, string.Join(",", lstStockIds));

            // The fragment starts with inner joins and is added on a new line to the SQLFrom that
            // the base call produced.
            queryObj.SQLFrom += "\r\n" + sbWhere.ToString();
        }

        protected override string FilterString
        {
            get
            {
                // Adds the transfer-out flag test to the inherited filter and inserts AND only
                // when the inherited filter is non-blank; a blank base gives just FStockOutFlag =
                // '0'.
                string filter = base.FilterString;
                if (!string.IsNullOrWhiteSpace(filter))
                {
                    filter += " AND ";
                }
                filter += " FStockOutFlag = '0' ";

                return filter;
            }
        }
    }
}
