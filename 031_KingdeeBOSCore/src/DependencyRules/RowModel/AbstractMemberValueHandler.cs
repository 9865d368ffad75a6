/*
 * Base for handlers that read and write one field's value on a row: RowHandle turns whatever
 * object a caller passes into the row's own data object, and subclasses override GetValue and
 * SetValue to work on that object, optionally through Model.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata.FieldElement;
using System;

namespace Kingdee.BOS.Core.DependencyRules.RowModel
{
    /// <summary>
    /// 对属性的操作
    /// </summary>
    internal abstract class AbstractMemberValueHandler : IMemberValueHandler
    {
        public Field Field;
        protected IDynamicFormModel Model;
        /// <summary>
        /// Maps a caller's source object to the data object that holds this field;
        /// GetTargetDataEntity and the subclasses call it before each read or write.
        /// </summary>
        protected Func<object, object> RowHandle;




        /// <summary>
        /// Func&lt;object, object&gt;返回当前行的映射对象object就是DynamicObject
        /// </summary>
        public AbstractMemberValueHandler(IDynamicFormModel model, Field field, Func<object, object> rowHandle)
        {
            this.Model = model;
            this.Field = field;
            this.RowHandle = rowHandle;

        }
        /// <summary>
        /// 获取这一行的DynamicObject，不是字段的，是对应对象的
        /// </summary>
        /// <param name="sourceDataEntity"></param>
        public object GetTargetDataEntity(object sourceDataEntity)
        {
            return RowHandle(sourceDataEntity);
        }

        /// <summary>
        /// The default returns null and the SetValue below ignores its input, so a handler that
        /// overrides neither reads nothing and writes nothing.
        /// </summary>
        public virtual object GetValue(object sourceDataEntity)
        {

            return null;
        }

        public virtual void SetValue(object dataEntity, int rowIndex, object value)
        {


        }

        public virtual bool IsReadonly
        {
            get
            {

                // A handler with no field, or a field with no dynamic property, counts as
                // read-only.
                if (Field == null || Field.DynamicProperty == null)
                {
                    return true;
                }

                return this.Field.DynamicProperty.IsReadOnly;
            }
        }
    }
}
