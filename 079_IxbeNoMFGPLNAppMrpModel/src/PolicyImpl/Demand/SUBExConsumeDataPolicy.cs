/*
 * Reads outsourcing over-consumption bills as MRP demand. Demand organisation comes from
 * FStockOrgId, the finish date from FDate, and the scheme filter is enabled. The parent's query is
 * narrowed to stocks the scheme marks as used (plus 0), and its filter string gets an extra
 * FStockFlag = '0' condition.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.EnumConst;
using static IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.Common.BusinessEntity.PLN.MrpModel;
using IxbeNo.MFG.PLN.App.MrpModel;
using System.Collections.Generic;
using System.Linq;
using KDField = Kingdee.BOS.Core.Metadata.FieldElement.Field;

namespace IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.Demand
{
    /// <summary>
    /// 委外超耗单数据策略类
    /// </summary>
    [MrpProgressItemAttribute("P0073", "10")]
    public class SUBExConsumeDataPolicy : AbstractDemandDataPolicy
    {
        /// <summary>
        /// 日志的关键字
        /// </summary>
        protected override string LogKeyString
        {
            //委外超耗
            get { return ResManager.LoadKDString("委外超耗单", "0151515153518000019741", SubSystemType.MFG); }
        }

        /// <summary>
        /// 日志明细类别
        /// </summary>
        protected override Enu_MrpLogDetailClass DetialClass
        {
            // Log detail entries from this policy go under the over-consumption detail class.
            get { return Enu_MrpLogDetailClass.SubExConsumeDetailLog; }
        }

        /// <summary>
        /// 指向单据的需求组织字段
        /// </summary>
        protected override KDField DemandOrgField
        {
            get { return this.TargetFormMetadata.BusinessInfo.GetField("FStockOrgId"); }
        }

        /// <summary>
        /// 业务完成的日期字段
        /// </summary>
        protected override KDField BizFinishDateField
        {
            get
            {
                // Returns null when the target form metadata is not loaded.
                return this.TargetFormMetadata == null ? null : TargetFormMetadata.BusinessInfo.GetField("FDate");
            }
        }

        /// <summary>
        /// 是否使用方案对历史加工单的数据过滤
        /// </summary>
        protected override bool UseSchemeFilter
        {
            // Returning true turns on the scheme-based filtering of historical bills in the
            // parent.
            get { return true; }
        }

        /// <summary>
        /// 进行查询对象的构造
        /// </summary>
        protected override void OnPrepareQueryObject(QueryObject queryObj, QueryInfo queryInfo)
        {
            // The base query is built first; the stock condition is then appended to whatever
            // WHERE clause it produced.
            base.OnPrepareQueryObject(queryObj, queryInfo);

            #region 过滤条件
            //单位仓库
            List<long> lstStockID = MrpGlobalDataContext.SchemaDataView.StockOptionList.Where(i => i.IsUsedStock)
                .Select(o => o.StockId_Id)
                .ToList();

            //如果空，允许手工录入时取单据头，即为0
            lstStockID.Add(0);

            // The stock field's table alias is resolved through GetQueryTableInfo, so the
            // condition names the table that holds FStockId.
            var sField = this.TargetFormMetadata.BusinessInfo.GetField("FStockId");
            EntityTable queryTableInfo = GetQueryTableInfo(queryInfo, sField);
            // The IN list is never empty because 0 is always added. For example, used stocks 101
            // and 205 give IN (101,205,0).
            queryObj.SQLWhere += string.Format(" AND {0}.{1} IN ({2}) ", queryTableInfo.TableNameAs, sField.FieldName, string.Join(",", lstStockID));
            #endregion

        }

        /// <summary>
        /// 业务过滤字段串
        /// </summary>
        protected override string FilterString
        {
            get {
                var result = base.FilterString;

                #region 委外超耗特有过滤条件

                //委外超耗待抵数量过滤
                
                if (!string.IsNullOrWhiteSpace(result))
                {
                    // AND is added only when the parent filter is non-empty. An empty parent
                    // yields just " FStockFlag = '0' ", while "X" yields "X AND  FStockFlag = '0'
                    // ".
                    result += " AND ";
                }
                result += " FStockFlag = '0' ";
                #endregion

                return result; }
        }
    }
}
