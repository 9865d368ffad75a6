/*
 * Adds distributed transfer-in bills to MRP supply on top of the base supply policy.
 * OnPrepareQueryObject appends joins to the query's FROM text, driven by the stock and
 * planning-area options of the scheme in MrpGlobalDataContext, and FilterString adds an
 * FStockInFlag test to the base filter.
 */
using System;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using static IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.Common.BusinessEntity.PLN.MrpModel;
using IxbeNo.MFG.PLN.App.MrpModel.Util;

namespace IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.Supply
{
    /// <summary>
    /// 分布式调配供给数据数据包
    /// </summary>
    [IxbeNo.Core.MFG.MrpProgressItemAttribute("P0056", "10")]
    public class TIDataPolicy : AbstractSupplyDataPolicy
    {
        protected override string LogKeyString
        {
            get
            {
                // 分布式调入单
                return ResManager.LoadKDString("分布式调入单", "015095000003322", Kingdee.BOS.Resource.SubSystemType.MFG, new object[0]);
            }
        }

        protected override IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel.Enu_MrpLogDetailClass DetialClass
        {
            get { return Enu_MrpLogDetailClass.KdCalcSupplyTI; }
        }

        protected override Field SupplyOrgField
        {
            get
            {
                return TargetFormMetadata.BusinessInfo.GetField("FStockOrgID");
            }
        }

        protected override Field BizFinishDateField
        {
            get
            {
                return TargetFormMetadata == null ? null : TargetFormMetadata.BusinessInfo.GetField("FDate");
            }
        }

        protected override bool UseSchemeFilter
        {
            get { return true; }
        }
        protected override void OnPrepareQueryObject(Kingdee.BOS.Core.SqlBuilder.QueryObject queryObj, Kingdee.BOS.Core.Metadata.QueryElement.QueryInfo queryInfo)
        {
            base.OnPrepareQueryObject(queryObj, queryInfo);

            // With no used stock option the query is left unchanged, which also keeps the stock id
            // list below from being empty.
            if (MrpGlobalDataContext.SchemaDataView.StockOptionList.Where(o => o.IsUsedStock).Count() <= 0)
                return;

            StringBuilder condition = new StringBuilder();

            var stockIdList = MrpGlobalDataContext.SchemaDataView.StockOptionList.Where(i => i.IsUsedStock).Select(o => o.StockId_Id).ToList();
            var demandOrgList = MrpGlobalDataContext.SchemaDataView.PlanAreaOptionList.Select(o => o.DemandOrgId_Id).ToList();
            var destStockId = TargetFormMetadata.BusinessInfo.GetField("FDestStockID");
            var destStockStatusId = TargetFormMetadata.BusinessInfo.GetField("FDestStockStatusID");
            var purOrgId = TargetFormMetadata.BusinessInfo.GetField("FStockOutOrgID");
            var srcStockId = TargetFormMetadata.BusinessInfo.GetField("FSrcStockID");
            var srcStockStatusId = TargetFormMetadata.BusinessInfo.GetField("FSrcStockStatusID");
            var tableSrcStockId = GetQueryTableInfo(queryInfo, srcStockId);
            var tableOrgId = GetQueryTableInfo(queryInfo, purOrgId);
            // Requires the option table's FID and ho.FID to equal the current scheme's Id, and the
            // destination stock to be a used stock; the destination columns are qualified with the
            // alias resolved for the source-stock field.
            condition.AppendFormat(" inner join {0} on {0}.FIsUsedStock = '1' and {0}.FID = ho.FID ", "T_PLN_MRPSTOCKOPTION");
            condition.AppendFormat(" and {0}.FID={1} ", "T_PLN_MRPSTOCKOPTION", MrpGlobalDataContext.SchemaDataView.Id);
            condition.AppendFormat(" and {0}.{1} in ({2}) ", tableSrcStockId.TableNameAs, destStockId.FieldName, string.Join(",", stockIdList));

            // srcStockStatus is joined on the destination status column and must be MRP-available;
            // destStockStatus is joined on the source status column and is tested only in the OR
            // clause below.
            condition.AppendFormat(" inner join t_BD_StockStatus as srcStockStatus on {0}.{1} = srcStockStatus.FSTOCKSTATUSID and srcStockStatus.FAVAILABLEMRP = '1' ", tableSrcStockId.TableNameAs, destStockStatusId.FieldName);
            condition.AppendFormat(" inner join t_BD_StockStatus as destStockStatus on {0}.{1} = destStockStatus.FSTOCKSTATUSID ", tableSrcStockId.TableNameAs, srcStockStatusId.FieldName);
            // The next two appends form one bracket: a row stays when the outgoing org is not a
            // planning area's demand org, or the source stock is not a used stock, or the status
            // joined on the source column is not MRP-available. Example: with used stocks 100,101
            // and demand org 1, a transfer out of stock 100 in org 1 with an available status is
            // dropped.
            condition.AppendFormat(" and (({0}.{1} not in ({2})) ", tableOrgId.TableNameAs, purOrgId.FieldName, string.Join(",", demandOrgList));
            condition.AppendFormat(" or (({0}.{1} not in ({2})) or (destStockStatus.FAVAILABLEMRP = '0'))) ", tableSrcStockId.TableNameAs, srcStockId.FieldName, string.Join(",", stockIdList));
            queryObj.SQLFrom += "\r\n" + condition.ToString();
        }

        protected override string FilterString
        {
            get
            {
                // Example: a base filter FDocumentStatus='C' becomes FDocumentStatus='C' AND
                // FStockInFlag = '0'; an empty or whitespace base gets the flag test alone.
                string filterString = base.FilterString;
                if (!string.IsNullOrWhiteSpace(filterString))
                {
                    filterString += " AND ";
                }
                filterString += " FStockInFlag = '0' ";
                return filterString;
            }
        }
    }
}
