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

        /// <summary>
        /// 按主实例内码加载（同一主实例的流程实例一起）
        /// </summary>
        public bool LoadByMasterId { get; set; }

        /// <summary>
        /// 只加载金额（携带量）方案
        /// </summary>
        public bool OnlyAmountScheme { get; set; }
    }
}
