using System.Collections.Generic;

namespace IxbeNo.MFG.PLN.App.Core.BomIntegrityCheck.Options
{
    /// <summary>
    /// 数据查询条件
    /// </summary>
    public class QueryOption
    {
        /// <summary>
        /// 单据标识
        /// </summary>
        public string FormId { get; set; }

        /// <summary>
        /// 查询字段
        /// </summary>
        public List<string> SelFields { get; set; }

        /// <summary>
        /// 过滤内码
        /// </summary>
        public List<long> PkIds { get; set; }

        /// <summary>
        /// 过滤的KEY
        /// </summary>
        public string PkKey { get; set; }
    }
}
