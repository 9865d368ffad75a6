using Kingdee.BOS;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;

namespace IxbeNo.MFG.PLN.App.Core.SchSelPolicy
{
    /// <summary>
    /// 委外需求提取方案数据
    /// </summary>
    public class SchSelWOData : AbstractSchSelPolicy
    {
        /// <summary>
        /// Mrp模型编码
        /// </summary>
        protected override string MrpMdlNumber => @"MRP_DP_Subcon_S";

        /// <summary>
        /// 用于变量数据日期范围筛选的键
        /// </summary>
        protected override string DateFilterKey => @"FPlanStartDate";

        /// <summary>
        /// 要提取的需求单据单据类型筛选的键
        /// </summary>
        protected override string BillTypeFilterKey => @"FBillType";

        /// <summary>
        /// 提取方案字段表中产出组织字段的主键
        /// </summary>
        protected override string OrgKey => @"FSubOrgId AS FORGID";

        /// <summary>
        /// 提取方案字段表中范围之外分录主键的字段
        /// </summary>
        protected override string EPkKey => @"FTreeEntity_FEntryID AS FEntryId";

        /// <summary>
        /// 提取方案字段表中范围之外分录行号的字段
        /// </summary>
        protected override string SeqKey => @"FTreeEntity_FSEQ AS FSeq";
    }
}
