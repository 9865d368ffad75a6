using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Orm.DataEntity;
using System;

namespace Kingdee.BOS.Core.Metadata.Operation
{
    /// <summary>
    /// 移动到指定行输入框参数
    /// </summary>
    [Serializable]
    [DataEntityType]
    public class MoveToSpecifyRowParameter : OperationParameter
    {
        /// <summary>
        /// 指定的行号
        /// </summary>
        [SimpleProperty]
        public int SpecifyRowNum { get; set; }
    }
}
