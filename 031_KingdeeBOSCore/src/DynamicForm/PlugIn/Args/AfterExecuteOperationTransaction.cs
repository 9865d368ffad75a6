/*
 * Event argument for the after-transaction event. The selected rows are fixed when the object is
 * built, while DataEntitys is writable and stays null until someone assigns it.
 */
using Kingdee.BOS.Orm.DataEntity;
using System.Collections.Generic;
namespace Kingdee.BOS.Core.DynamicForm.PlugIn.Args
{
    public class AfterExecuteOperationTransaction
    {
        /// <summary>
        /// 用户界面选中的行列表
        /// </summary>
        public IEnumerable<ExtendedDataEntity> SelectedRows
        {
            get;
            private set;
        }
        /// <summary>
        /// 执行前数据包
        /// </summary>
        public DynamicObject[] DataEntitys
        {
            get;
            set;
        }
        public AfterExecuteOperationTransaction(IEnumerable<ExtendedDataEntity> rows)
        {
            SelectedRows = rows;
        }
    }
}
