using System;
using Kingdee.BOS.Core.Metadata.EntityElement;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn.Args
{
    /// <summary>
    /// 分录批量填充成功后事件参数
    /// </summary>
    public class AfterBatchFillEventArgs : EventArgs
    {
        /// <param name="entity">批量填充的分录</param>
        /// <param name="fieldKey">批量填充的字段Key</param>
        /// <param name="row">基准行</param>
        public AfterBatchFillEventArgs(EntryEntity entity, string fieldKey, int row)
        {
            this.Entity = entity;
            this.FieldKey = fieldKey;
            this.Row = row;
        }

        /// <summary>
        /// 批量填充的分录
        /// </summary>
        public EntryEntity Entity { get; private set; }

        /// <summary>
        /// 批量填充的字段Key
        /// </summary>
        public string FieldKey { get; private set; }

        /// <summary>
        /// 基准行
        /// </summary>
        public int Row { get; private set; }
    }
}
