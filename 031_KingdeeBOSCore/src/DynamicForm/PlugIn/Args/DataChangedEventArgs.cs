/*
 * Immutable record of one field change: the changed field, its old and new values, the zero-based
 * row, and an optional flex field. The four-argument constructor rejects a null field, and the
 * flex overload chains to it, so neither path accepts one. Every value sits in a readonly field
 * exposed only through getters, so handlers can read the change but not alter it. The obsolete Key
 * property reads its value from the stored field.
 */
using Kingdee.BOS.Core.Metadata.FieldElement;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn.Args
{
    /// <summary>
    /// 数据更新事件参数，其值通过模型的DataChanged事件传送
    /// </summary>
    public class DataChangedEventArgs
    {
        private readonly Field _field;
        private readonly object _oldValue;
        private readonly object _newValue;
        private readonly int _row;
        /// <summary>
        /// 添加数据内容变化字段定义属性
        /// 目前作用：如果是辅助资料字段，数据定义变化后  在数据内容变化的时候需要有定位
        /// </summary>
        private readonly Field _flexField;

        /// <summary>
        /// 构造一个数据更新参数实例
        /// </summary>
        /// <param name="field">发生改变的属性字段</param>
        /// <param name="oldValue">更新前的值</param>
        /// <param name="newValue">更新后的值</param>
        /// <param name="row">改变的行</param>
        public DataChangedEventArgs(Field field, object oldValue, object newValue, int row)
        {
            // Only the field is checked; old and new values and the row are stored as given, so
            // null values and any row number are accepted.
            if (field == null)
            {
                throw new System.ArgumentNullException("field");
            }

            _field = field;
            _oldValue = oldValue;
            _newValue = newValue;
            _row = row;
        }

        /// <summary>
        /// 构造一个数据更新参数实例
        /// </summary>
        /// <param name="field">发生改变的属性字段</param>
        /// <param name="oldValue">更新前的值</param>
        /// <param name="newValue">更新后的值</param>
        /// <param name="row">改变的行</param>
        /// <param name="flexField">创建数据目标的字段比如辅助资料的字段XXX（#F7.Number）</param>
        public DataChangedEventArgs(Field field, object oldValue, object newValue, int row, Field flexField)
            : this(field, oldValue, newValue, row)
        {
            // The chained constructor has already run, so the null-field check applies here too;
            // flexField itself may be null, as it always is after the four-argument constructor.
            _flexField = flexField;
        }

        /// <summary>
        /// 字段更新后的值
        /// </summary>
        public object NewValue
        {
            get { return _newValue; }
        }

        /// <summary>
        /// 字段更新前的值
        /// </summary>
        public object OldValue
        {
            get { return _oldValue; }
        }

        /// <summary>
        /// 发生改变的属性字段标识，可以是实体属性或控件属性。
        /// </summary>
        /// <remarks>尽量直接使用Field属性，此属性将日后作废。</remarks>
        [System.Obsolete("尽量直接使用Field属性，此属性将日后作废。")]
        public string Key
        {
            get
            {
                // Read from the stored field on each access rather than kept separately, so it
                // always matches Field.Key.
                return _field.Key;
            }
        }

        /// <summary>
        /// 返回改变的字段
        /// </summary>
        public Field Field
        {
            get
            {
                return _field;
            }
        }

        /// <summary>
        /// 返回改变的字段
        ///  辅助资料的字段XXX（#F7.Number）默认改辅助资料字段为空
        /// </summary>
        public Field FlexField
        {
            get
            {
                return _flexField;
            }
        }

        /// <summary>
        /// 所在行号，从0开始
        /// </summary>
        public int Row
        {
            get
            {
                return _row;
            }
        }
    }
}
