/*
 * Configures the shared extraction-policy base for sales orders. It supplies the MRP model number
 * and filters variable data by FDeliveryDate. It maps FSaleOrgId to FORGID and the FSaleOrderEntry
 * entry id and sequence columns to FEntryId and FSeq, and it narrows the customer filter with an
 * extra condition.
 */
using Kingdee.BOS;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;

namespace IxbeNo.MFG.PLN.App.Core.SchSelPolicy
{
    /// <summary>
    /// 销售订单提取方案数据
    /// </summary>
    public class SchSelSOData : AbstractSchSelPolicy
    {
        /// <summary>
        /// Mrp模型编码
        /// </summary>
        protected override string MrpMdlNumber => @"MRP_DP_SO_D";

        /// <summary>
        /// 用于变量数据日期范围筛选的键
        /// </summary>
        protected override string DateFilterKey => @"FDeliveryDate";

        /// <summary>
        /// 提取方案字段表中产出组织字段的主键
        /// </summary>
        protected override string OrgKey => @"FSaleOrgId AS FORGID";

        /// <summary>
        /// 提取方案字段表中范围之外分录主键的字段
        /// </summary>
        protected override string EPkKey => @"FSaleOrderEntry_FEntryID AS FEntryId";

        /// <summary>
        /// 提取方案字段表中范围之外分录行号的字段
        /// </summary>
        protected override string SeqKey => @"FSaleOrderEntry_FSEQ AS FSeq";

        /// <summary>
        /// 获取客户属性过滤字符串
        /// </summary>
        protected override string GetCustFilterStr()
        {
            string custFilter = base.GetCustFilterStr();
            string csdNoApproveFilter = GetCsdNoApproveFilter();
            // The base customer filter and the GetCsdNoApproveFilter condition are joined with
            // AND, so extracted rows must satisfy both.
            custFilter = StringUtils.JoinFilterString(custFilter, csdNoApproveFilter, @"AND");

            return custFilter;
        }
    }
}
