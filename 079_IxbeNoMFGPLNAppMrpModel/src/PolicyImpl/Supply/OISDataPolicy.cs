/*
 * Supply policy for other inbound bills. It always applies the scheme filter, so the base query
 * joins the scheme's selected supply options. It filters organisations by FStockOrgId and uses
 * FDate as the business finish date. When the scheme lists stock options, it keeps only rows whose
 * stock is marked as used there. FilterString also adds FSTOCKFLAG = '0'.
 */
using static Kingdee.BOS.Context;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG;
using static IxbeNo.MFG.Common.BusinessEntity.PLN.MrpCalcBillView;
using static IxbeNo.MFG.Common.BusinessEntity.PLN.PlanSchemaDataView;
using System;
using System.Linq;
using System.Text;
using Kingdee.BOS.Resource;
using IxbeNo.MFG.Contracts.PLN;
using Enu_MrpLogDetailClass = IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel.Enu_MrpLogDetailClass;

namespace IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.Supply
{
    /// <summary>
    /// 供给策略--其它入库
    /// </summary>
    [MrpProgressItemAttribute("P0045", "10")]
    public class OISDataPolicy : AbstractSupplyDataPolicy
    {
        /// <summary>
        /// Scheme stock option table joined in OnPrepareQueryObject.
        /// </summary>
        private const string MRPSTOCKOPTION = "T_PLN_MRPSTOCKOPTION";

        protected override string LogKeyString
        {
            get
            {
                return ResManager.LoadKDString("其它入库单", "015095000003079", SubSystemType.MFG);
            }
        }

        protected override Enu_MrpLogDetailClass DetialClass
        {
            get { return Enu_MrpLogDetailClass.KdCalcSupplyOIS; }
        }

        protected override Field SupplyOrgField
        {
            get { return this.TargetFormMetadata.BusinessInfo.GetField("FStockOrgId"); }
        }

        /// <summary>
        /// 方案是否使用单据过滤
        /// </summary>
        protected override bool UseSchemeFilter
        {
            get
            {
                return true;
            }
        }

        protected override void OnPrepareQueryObject(QueryObject queryObj, Kingdee.BOS.Core.Metadata.QueryElement.QueryInfo queryInfo)
        {
            base.OnPrepareQueryObject(queryObj, queryInfo);

            // A scheme with no stock options gets no stock join, so rows are not limited by stock.
            if (this.MrpGlobalDataContext.SchemaDataView.StockOptionList.Count <= 0)
                return;

            var joinSB = new StringBuilder();

            var okStockField = this.TargetFormMetadata.BusinessInfo.GetField("FSTOCKID");
            var psEntityTable = GetQueryTableInfo(queryInfo, okStockField);
            // Keeps a row only when this scheme has a stock option row for the row's FSTOCKID with
            // FIsUsedStock '1'; Fid is tied both to ho.Fid and to the scheme id.
            joinSB.AppendFormat(" inner join {0} on {0}.FIsUsedStock='1' ", MRPSTOCKOPTION)
                  .AppendFormat(" and {0}.FStockId={1}.{2} and {0}.Fid=ho.Fid ", MRPSTOCKOPTION, psEntityTable.TableNameAs, okStockField.FieldName)
                  .AppendFormat(" and {0}.FID={1} ", MRPSTOCKOPTION, this.MrpGlobalDataContext.SchemaDataView.Id);

            queryObj.SQLFrom += "\r\n" + joinSB.ToString();
        }

        /// <summary>
        /// FDate serves as the finish date; without target form metadata there is no field and null
        /// is returned.
        /// </summary>
        protected override Field BizFinishDateField
        {
            get
            {
                if (this.TargetFormMetadata != null)
                {
                    return this.TargetFormMetadata.BusinessInfo.GetField("FDate");
                }
                return null;
            }
        }

        /// <summary>
        /// 其他入库单过滤。
        /// </summary>
        protected override string FilterString
        {
            get
            {
                // The base filter is kept and joined with AND only when it is not blank, so no
                // dangling AND is produced.
                string resultString = base.FilterString;
                if (!string.IsNullOrWhiteSpace(resultString))
                {
                    resultString += " AND ";
                }
                resultString += " FSTOCKFLAG = '0' " ;             
                return resultString;
            }
        }
    }
}
