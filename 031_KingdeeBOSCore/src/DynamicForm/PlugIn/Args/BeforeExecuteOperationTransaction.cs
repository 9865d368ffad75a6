/*
 * Gives handlers the selected rows before an operation's transaction. A handler may set Cancel
 * with a CancelMessage or replace DataEntitys. SelectedRows is fixed at construction and held as
 * the same enumerable passed in.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn.Args
{
    public class BeforeExecuteOperationTransaction
    {

        public IEnumerable<ExtendedDataEntity> SelectedRows { get; private set; }
        /// <summary>
        /// 获取或者设置操作是否取消
        /// </summary>
        public Boolean Cancel { get; set; }

        /// <summary>
        /// 获取或设置取消操作时的提示信息
        /// </summary>
        public string CancelMessage { get; set; }


        /// <summary>
        /// 操作的数据实体集合
        /// </summary>
        public DynamicObject[] DataEntitys { get; set; }


        public BeforeExecuteOperationTransaction(IEnumerable<ExtendedDataEntity> rows)
        {
            SelectedRows = rows;
        }
    }
}
