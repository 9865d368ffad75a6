using Kingdee.BOS.Core.Metadata.EntityElement;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn.Args
{
    /// <summary>
    /// 新分录行已创建于界面，但数据还未创建——此事件发生时，相当于模型层的CreateNewEntryRow事件返回的实体已创建。
    /// </summary>
    public class CreateNewEntryEventArgs
    {
        /// <summary>
        /// 实体信息
        /// </summary>
        public Entity Entity
        {
            get;
            set;
        }

        /// <summary>
        /// 新行号
        /// </summary>
        public int Row
        {
            get;
            set;
        }

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="entity">实体信息</param>
        /// <param name="row">新行号</param>
        public CreateNewEntryEventArgs(Entity entity, int row)
        {
            // Row is the index of the row already created in the interface, even though its data
            // has not been created yet.
            Entity = entity;
            Row = row;
        }
    }
}
