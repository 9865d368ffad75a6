using System;

namespace Kingdee.BOS.BusinessEntity.Organizations
{
    /// <summary>
    /// 组织职能
    /// </summary>
    [Serializable]
    public class OrgFuncs
    {
        /// <summary>
        /// 职能内码
        /// </summary>
        public long Id { get; set; }

        /// <summary>
        /// 职能名称
        /// </summary>
        public string Name { get; set; }
    }
}
