using System;

namespace Kingdee.BOS.Core.BusinessFlow.ServiceArgs
{
    /// <summary>
    /// 根据实体内码加载业务流程实例的参数
    /// </summary>
    [Serializable]
    public class LoadInstancesByEntityIdArgs
    {
        /// <param name="formId">单据标识</param>
        /// <param name="entityKey">实体标识</param>
        /// <param name="entityIds">实体内码</param>
        public LoadInstancesByEntityIdArgs(string formId, string entityKey, long[] entityIds)
        {
            this.FormId = formId;
            this.EntityKey = entityKey;
            this.EntityIds = entityIds;
        }

        /// <summary>
        /// 单据标识
        /// </summary>
        public string FormId { get; set; }

        /// <summary>
        /// 实体标识
        /// </summary>
        public string EntityKey { get; set; }

        /// <summary>
        /// 实体内码
        /// </summary>
        public long[] EntityIds { get; set; }
    }
}
