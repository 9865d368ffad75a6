using System.Collections.Generic;

namespace IxbeNo.Core.SCM.STK
{
    /// <summary>
    /// 单据组织使用读取参数
    /// </summary>
    public class BillOrgReadArgs
    {
        /// <summary>
        /// 数据表名称
        /// </summary>
        public string TableName { get; set; }
        /// <summary>
        /// Id字段名称
        /// </summary>
        public string IdFieldName { get; set; }
        /// <summary>
        /// Id列表
        /// </summary>
        public IEnumerable<long> IdList { get; set; }
        /// <summary>
        /// 组织字段名称
        /// </summary>
        public string OrgFieldName { get; set; }
        /// <summary>
        /// 过滤条件
        /// </summary>
        public string Filter { get; set; }
    }
}
