using System;

namespace Kingdee.BOS.Core.Objects.BackData.Args
{
    /// <summary>
    /// 归档获取表数据时传递的参数
    /// </summary>
    [Serializable]
    public class BackDataGetPkValueArgs
    {

        /// <summary>
        /// 主键字段名称
        /// </summary>
        public string PkFieldName { get; set; }
    }
}
