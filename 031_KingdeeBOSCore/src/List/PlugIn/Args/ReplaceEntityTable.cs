using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.List.PlugIn.Args
{
    /// <summary>
    /// 映射实体表对象
    /// </summary>
    [Serializable]
    public class ReplaceEntityTable
    {
        /// <value>The key.</value>
        public string Key { get; set; }
        /// <value>The name of the original table.</value>
        public string OriginalTable { get; set; }
        /// <value>The name of the alternate table.</value>
        public string ReplaceTable { get; set; }
    }
}
