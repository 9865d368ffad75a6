/*
 * Returns one shared DynamicRowModel as a read-only value and points it at the current row before
 * each read.
 */
using System;
using System.Data;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.DependencyRules.RowModel
{
    // 只读的常量字段绑定
    internal class ConstMemberValueHandler : IMemberValueHandler
    {
        public readonly DynamicRowModel ConstValue;
        private Func<object, object> RowHandle;
        public ConstMemberValueHandler(DynamicRowModel rowModel, Func<object, object> rowHandle)
        {
            ConstValue = rowModel;
            this.RowHandle = rowHandle;
        }

        #region IMemberValueHander 成员

        public object GetValue(object dataEntity)
        {
            // The same instance is rebound on every call, so a result kept from an earlier call
            // now shows the latest row.
            ConstValue.SetRowContext((DynamicObject)this.RowHandle(dataEntity), -1);
            return ConstValue;
        }

        public void SetValue(object dataEntity, int index, object value)
        {
            throw new ReadOnlyException();
        }

        /// <summary>
        /// 属性是否只读
        /// </summary>
        public bool IsReadonly => true;

        #endregion
    }
}
