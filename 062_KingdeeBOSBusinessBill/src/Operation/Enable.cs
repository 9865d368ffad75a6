/*
 * Enable operation that takes all of its state-change behaviour from AbstractStateChangeOperation
 * and only supplies a new instance for each use.
 */
#region 命名空间

using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Business.Bill.Utils;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Metadata;

#endregion

namespace Kingdee.BOS.Business.Bill.Operation
{
    /// <summary>
    /// 实现启用操作
    /// </summary>
    public class Enable : AbstractStateChangeOperation
    {
        /// <summary>
        /// 克隆新对象，表明启用操作对象允许多次使用
        /// </summary>
        /// <returns></returns>
        public override IFormOperation GetNewInstance()
        {
            return new Enable();
        }
       
    }

}
