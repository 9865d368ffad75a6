using System.Collections.Generic;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.List.PlugIn.Args
{
    /// <summary>
    /// 复制行数据 方法参数
    /// </summary>
    public class BatchCopyDataEventArgs
    {
        /// <summary>
        /// 主键值列表
        /// </summary>
        public List<object> PrimaryKeyValues { get; set; }
        
        /// <summary>
        /// 数据对象列表
        /// </summary>
        public List<DynamicObject> DataObjects { get; set; }

    }
}
