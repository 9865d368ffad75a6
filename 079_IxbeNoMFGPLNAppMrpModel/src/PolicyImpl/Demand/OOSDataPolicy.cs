/*
 * Loads other-outbound-stock bill rows as MRP demand. The stock organization is the demand
 * organization and FDate is the finish date, and the scheme filter is turned on. After the base
 * query is built, rows are limited to stocks marked as used in the scheme, but only when the
 * scheme lists stock options. FilterString adds the outbound flag condition to whatever filter the
 * base returns.
 */
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Resource;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EnumConst;
using static IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel;
using IxbeNo.MFG.Common.BusinessEntity.PLN.MrpModel;
using System.Text;

namespace IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.Demand
{
    [MrpProgressItem("P0013", "10")]  //锁定对应xml文件配置的进度条显示
    public class OOSDataPolicy : AbstractDemandDataPolicy
    {

        protected override string LogKeyString
        {
            get
            {
                return ResManager.LoadKDString("其他出库单", "015095000003061", SubSystemType.PLN);
            }
        }

        protected override Enu_MrpLogDetailClass DetialClass
        {
            get
            {
                return Enu_MrpLogDetailClass.KdCalcDemOOS;
            }
        }

        protected override Field DemandOrgField
        {
            get { return this.TargetFormMetadata.BusinessInfo.GetField(BusinessInfoConst.StockOrgId); }
        }

        protected override Field BizFinishDateField
        {
            get
            {
                if (TargetFormMetadata != null)
                {
                    return this.TargetFormMetadata.BusinessInfo.GetField("FDate");
                }
                return null;
            }
        }
        protected override bool UseSchemeFilter
        {
            get
            {
                return true;
            }
        }

        protected override void OnPrepareQueryObject(QueryObject queryObj, QueryInfo queryInfo)
        {
            // The base call must come first: the stock join below refers to alias ho, which this
            // method does not add itself.
            base.OnPrepareQueryObject(queryObj, queryInfo);
            // With no stock options in the scheme, rows from every stock are kept.
            if (this.MrpGlobalDataContext.SchemaDataView.StockOptionList.Count <= 0)
            {
                return;
            }

            StringBuilder sb = new StringBuilder();
            Field stockField = TargetFormMetadata.BusinessInfo.GetField("FStockId");
            // Finds the query table that holds the stock field, so the join compares against the
            // right alias.
            EntityTable entityTable = GetQueryTableInfo(queryInfo, stockField);
            sb.AppendFormat(" inner join {0} on {0}.FIsUsedStock='1' ", BusinessInfoConst.T_PLN_MRPSTOCKOPTION)
            .AppendFormat(" and {0}.FStockId={1}.{2} and {0}.Fid=ho.Fid ", BusinessInfoConst.T_PLN_MRPSTOCKOPTION, entityTable.TableNameAs, stockField.FieldName)
            .AppendFormat(" and {0}.FID={1} ", BusinessInfoConst.T_PLN_MRPSTOCKOPTION, this.MrpGlobalDataContext.SchemaDataView.Id);
            queryObj.SQLFrom = queryObj.SQLFrom + "\r\n" + sb.ToString();
        }


        protected override string FilterString
        {
            get
            {
                // The base filter is joined with AND only when it is non-blank. Example: "A=1"
                // becomes "A=1 AND  FStockFlag = '0' ", and an empty base gives just the flag
                // clause.
                string filterStr = base.FilterString;
                if (!string.IsNullOrWhiteSpace(filterStr))
                {
                    filterStr += " AND ";
                }
                filterStr += " FStockFlag = '0' ";//出入库标识=出库
                return filterStr;
            }
            
        }

    }
}
