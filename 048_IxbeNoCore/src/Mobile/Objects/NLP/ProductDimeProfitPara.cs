using Kingdee.BOS.Core.DynamicForm;

namespace IxbeNo.Core.Mobile.Objects.NLP
{
    /// <summary>
    /// 获取主导产品定量分析报表参数
    /// </summary>
    public class ProductDimeProfitPara
    {
        /// <summary>
        /// 业务单元Id
        /// </summary>
        public long orgId { get; set; }

        /// <summary>
        /// 单元名称
        /// </summary>
        public string orgName { get; set; }

        /// <summary>
        /// 提供service给前端页面请求数据
        /// </summary>
        public string MethodName { get; set; }

        /// <summary>
        /// 主导产品排名字段标识
        /// </summary>
        public MobileEnums.ProductRankingFiled RangeFiled { get; set; }

        /// <summary>
        /// 物料ID
        /// </summary>
        public long MaterialId { get; set; }

        /// <summary>
        /// 升降序
        /// </summary>
        public MobileEnums.SortOrder SortOrder { get; set; }
    }
}
