using System;

namespace Kingdee.BOS.Core.Objects.Permission.Objects
{
    /// <summary>
    /// 权限字段错误的参数
    /// </summary>
    [Serializable]
    public class BaseDataFieldFilterParamenter
    {
        /// <summary>
        /// 列表类型
        /// </summary>
        public String ObjectTypeId { get; set; }

        /// <summary>
        /// 权限字段错误的KEY
        /// </summary>
        public String FieldKey { get; set; }
    }
}
