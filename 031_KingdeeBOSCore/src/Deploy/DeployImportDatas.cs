using System;
using System.Collections.Generic;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Metadata;

namespace Kingdee.BOS.Core.Deploy
{
    /// <summary>
    /// 导入数据
    /// </summary>
    [Serializable]
    public class DeployImportDatas
    {
        /// <summary>
        /// 导入单据的FormId
        /// </summary>
        public string FormId { get; set; }

        /// <summary>
        /// 过滤条件
        /// </summary>
        public string FormFilter { get; set; }

        /// <summary>
        /// 导入的元数据
        /// </summary>
        public BusinessInfo ImportBusinessInfo { get; set; }

        /// <summary>
        /// 导入数据
        /// </summary>
        public DynamicObject[] ImportDatas { get; set; }

        /// <summary>
        /// 用于唯一还原的fkey
        /// </summary>
        public List<string> Fkeys { get; set; }

        /// <summary>
        /// 是否覆盖，true-覆盖，false-不覆盖
        /// </summary>
        public bool IsUpdate { get; set; }
    }
}
