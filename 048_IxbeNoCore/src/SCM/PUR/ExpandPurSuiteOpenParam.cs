using System;

namespace IxbeNo.Core.SCM.PUR
{
    /// <summary>
    /// 展开子件参数
    /// </summary>
    [Serializable]
    public struct ExpandPurSuiteOpenParam
    {
        /// <summary>
        /// 组织内码
        /// </summary>
        public long OrgId;
        /// <summary>
        /// 父项BOM内码
        /// </summary>
        public long ParantBomId;
        /// <summary>
        /// 父项物料内码
        /// </summary>
        public long ParentMatId;
        /// <summary>
        /// 父项行ID
        /// </summary>
        public string ParentRowId;
    }
}
