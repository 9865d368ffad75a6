using Kingdee.BOS.Orm.DataEntity;
using System;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn.Args
{
    /// <summary>
    /// 删除分录行后事件传入参数
    /// </summary>
    public class AfterDeleteRowEventArgs : EventArgs
    {
        /// <summary>
        /// 分录标识
        /// </summary>
        public string EntityKey { get; set; }

        /// <summary>
        /// 行标识
        /// </summary>
        public int Row { get; set; }

        /// <summary>
        /// 删除后的DataEntity行数据
        /// </summary>
        public DynamicObject DataEntity { get; set; }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="entityKey">分录标识</param>
        /// <param name="row">行标识</param>
        public AfterDeleteRowEventArgs(string entityKey, int row, DynamicObject rowDataEntity)
        {
            // DataEntity holds the row data as passed by the caller and may be null.
            this.EntityKey = entityKey;
            this.Row = row;
            this.DataEntity = rowDataEntity;
        }
    }
}
