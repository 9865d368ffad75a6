/*
 * Arguments raised before new entry rows are created, carrying the entity and the row count; a
 * handler can set Cancel, which defaults to false, and all members are settable.
 */
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn.Args
{
    public class BeforeCreateNewEntryEventArgs
    {
        public Entity Entity { get; set; }

        public int RowCount { get; set; }

        /// <summary>
        /// 取消
        /// </summary>
        public bool Cancel { get; set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="rowCount"></param>
        public BeforeCreateNewEntryEventArgs(Entity entity, int rowCount)
        {
            this.Entity = entity;
            this.RowCount = rowCount;
        }
    }
}
