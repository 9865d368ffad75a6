using System;
using System.Collections.Generic;

namespace IxbeNo.FIN.Core.Object
{
    /// <summary>
    /// 物料替代关系嵌套关系传值对象
    /// </summary>
    public class MaterialRelationNestLink
    {
        /// <summary>
        /// 父级物料内码
        /// </summary>
        public long PMsterId { get; set; }

        /// <summary>
        /// 子级物料内码
        /// </summary>
        public long CMsterId { get; set; }

        /// <summary>
        /// 是否嵌套，
        /// </summary>
        public bool isNest { get; set; }

        /// <summary>
        /// 被嵌套父级物料内码
        /// </summary>
        public long NestMsterId { get; set; }

        /// <summary>
        /// 关联对象集合
        /// </summary>
        public List<long> RelationLink = new List<long>();
    }
}
