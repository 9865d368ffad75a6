using System.Collections.Generic;

namespace Kingdee.BOS.Core.Allocate
{
    /// <summary>
    /// 分配模型
    /// </summary>
    public class AllocateModel<T>
    {
        /// <summary>
        /// 组装模型
        /// </summary>
        public AllocateModel()
        {
            // Parents starts empty, not null, so walking up the tree needs no null check.
            this.Parents = new List<AllocateModel<T>>();
        }

        /// <summary>
        /// 主键Id
        /// </summary>
        public T PKValue { get; set; }

        /// <summary>
        /// 父级
        /// </summary>
        public List<AllocateModel<T>> Parents { get; set; }
    }
}
