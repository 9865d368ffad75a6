using System;

namespace Kingdee.BOS.Log
{
    /// <summary>
    /// 最近搜索记录
    /// </summary>
    [Serializable]
    public class RecentSearchData
    {

        /// <summary>
        /// 单据头ID
        /// </summary>
        public string MsterId { get; set; }

        /// <summary>
        /// 单据头唯一键
        /// </summary>
        public string FID { get; set; }

        /// <summary>
        /// 单据类型BaseFormId
        /// </summary>
        public string BaseFormId { get; set; }

        /// <summary>
        /// 单据类型FormId
        /// </summary>
        public string FormId { get; set; }

        /// <summary>
        /// 用户ID
        /// </summary>
        public long UserId { get; set; }

        /// <summary>
        /// 更新时间
        /// </summary>
        public DateTime UpdateTime { get; set; }
    }
}
