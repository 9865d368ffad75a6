/*
 * Packages one form operation for the integration hub: the form, the operation ID and code, the
 * affected bill IDs held as a single string, and the loaded data objects.
 */
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Objects.IscHub
{
    [Serializable]
    public class ActionOperationData
    {
        /// <summary>
        /// 表单ID
        /// </summary>
        public string FormId { get; set; }
        /// <summary>
        /// 操作ID
        /// </summary>
        public long OperationId { get; set; }

        /// <summary>
        /// 操作Code
        /// </summary>
        public string OperationCode { get; set; }

        /// <summary>
        /// 单据内码FID
        /// </summary>
        public string Ids { get; set; }

        /// <summary>
        /// 单据动态数组
        /// </summary>
        public IEnumerable<DynamicObject> DynamicObjects { get; set; }
    }
}
