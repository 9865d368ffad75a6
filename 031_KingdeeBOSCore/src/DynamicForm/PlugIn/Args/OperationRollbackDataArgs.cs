/*
 * A base argument class holds the data entities of an operation's transaction in a settable array.
 * The rollback subclass adds nothing beyond a constructor that passes that array through to the
 * base.
 */
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn.Args
{
    /// <summary>
    /// 业务操作事务事件参数基类
    /// </summary>
    public abstract class OperationTransactionArgs
    {
        public DynamicObject[] DataEntitys
        {
            get; set;
        }

        public OperationTransactionArgs(DynamicObject[] objs)
        {
            DataEntitys = objs;
        }
    }

    /// <summary>
    /// 业务操作事务回滚后事件参数
    /// </summary>
    public class OperationRollbackDataArgs : OperationTransactionArgs
    {
        public OperationRollbackDataArgs(DynamicObject[] objs) : base(objs)
        { }
    }
}
