/*
 * Represents one line of a filter condition (optional brackets, a field, a comparison operator, a
 * value, and the AND/OR that joins it to the next line) and serializes it to JSON. The FilterField
 * and Value setters raise change events, and a value handler can replace the value being stored.
 * The event delegates are marked NonSerialized, so a deserialized row starts with no handlers.
 * Equality looks at caption, brackets, logic, row index, value and field, but not at the operator.
 */
using Kingdee.BOS.JSON;
using System;

namespace Kingdee.BOS.Core.CommonFilter
{
    /// <summary>
    /// 表达式对象
    /// </summary>
    [Serializable]
    public class FilterRow
    {
        /// <summary>
        /// Because this field is left out of serialization, subscribers have to attach again after
        /// a row is deserialized.
        /// </summary>
        [NonSerialized]
        private FilterRowValueChangeHandler mOnFilterRowValueChange;

        [NonSerialized]
        private FilterRowsFieldChangeHandler mOnFilterRowFieldChange;

        /// <summary>
        /// 事件委托字段不参与序列化，故使用显式的事件访问器
        /// </summary>
        public event FilterRowValueChangeHandler OnFilterRowValueChange
        {
            // Delegate.Combine appends the handler to the invocation list. Delegate.Remove drops
            // the handler's last occurrence and leaves the list unchanged if the handler is
            // absent.
            add { mOnFilterRowValueChange =
                    (FilterRowValueChangeHandler)System.Delegate.Combine(mOnFilterRowValueChange, value); }
            remove { mOnFilterRowValueChange =
                    (FilterRowValueChangeHandler)System.Delegate.Remove(mOnFilterRowValueChange, value); }
        }

        public event FilterRowsFieldChangeHandler OnFilterRowFieldChange
        {
            add
            {
                mOnFilterRowFieldChange =
                    (FilterRowsFieldChangeHandler)System.Delegate.Combine(mOnFilterRowFieldChange, value);
            }
            remove
            {
                mOnFilterRowFieldChange =
                    (FilterRowsFieldChangeHandler)System.Delegate.Remove(mOnFilterRowFieldChange, value);
            }
        }

        #region 构造函数

        public FilterRow()
        {
            // Every string starts empty rather than null, so Equals, which calls Equals on these
            // strings, works on a default row.
            LeftBracket = "";
            FilterField = new FilterField();
            CompareType = new CompareType();
            Value = "";
            RightBracket = "";
            Logic = LogicOperate.AND;
            FieldCaption = "";
        }

        public FilterRow
            (
                string left,
                FilterField field,
                CompareType compareType,
                string value,
                string right,
                LogicOperate logic,
                Enu_ColType fieldType,
                string fieldCaption
            )
        {
            LeftBracket = left;
            FilterField = field;
            // Only CompareType is replaced when null; the other arguments are stored as given. No
            // handlers can be attached yet, so the FilterField and Value setters raise no events
            // here.
            CompareType = compareType == null ? new CompareType() : compareType;
            Value = value;
            RightBracket = right;
            Logic = logic;
            FieldCaption = fieldCaption;
        }

        #endregion

        #region 单据属性

        public string LeftBracket { get; set; }

        public FilterField FilterField
        {
            get
            {
                return fieldField;
            }
            set
            {
                // The event fires only when a handler is attached and the new field differs by !=.
                // Handlers run before the assignment, so the row still holds the old field while
                // they run. Setting NewField in the event args does not change what is stored.
                if (mOnFilterRowFieldChange != null && fieldField != value)
                {
                    FilterRowFieldChangeEventArgs e = new FilterRowFieldChangeEventArgs(this, fieldField, value);
                    mOnFilterRowFieldChange(this, e);
                }
                fieldField = value;
            }
        }

        private FilterField fieldField = new FilterField();

        public CompareType CompareType { get; set; }

        public string Value
        {
            get
            {
                return value;
            }
            set
            {
                // Unlike the field setter, this fires on every assignment, even of an equal value,
                // and then stores e.NewValue, so handlers can rewrite the value. For example, a
                // handler doing e.NewValue = GetNotNullValue(e.NewValue) turns an assigned "null"
                // into "". Several handlers share one args object, so later handlers see earlier
                // rewrites.
                if (mOnFilterRowValueChange != null)
                {
                    FilterRowValueChangeEventArgs e = new FilterRowValueChangeEventArgs(this, this.value, value);
                    mOnFilterRowValueChange(this, e);
                    this.value = e.NewValue;
                }
                else
                {
                    this.value = value;
                }
            }
        }

        private string value = "";

        public string RightBracket { get; set; }

        public LogicOperate Logic { get; set; }

        /// <summary>
        /// 行索引
        /// </summary>
        public int RowIndex { get; set; }

        /// <summary>
        /// 字段标签值
        /// </summary>
        public string FieldCaption { get; set; }

        #endregion

        #region 公共方法

        public JSONObject ToJSONObject()
        {
            JSONObject JSONOb = new JSONObject();
            // The operator is written as its Id only, and FieldCaption and RowIndex are not part
            // of this JSON. FilterField and CompareType must be non-null.
            JSONOb.Put("Left", LeftBracket);
            JSONOb.Put("FieldName", FilterField.FieldName);
            JSONOb.Put("Compare", CompareType.Id);
            JSONOb.Put("Value", Value);
            JSONOb.Put("Right", RightBracket);
            JSONOb.Put("Logic", Logic);
            return JSONOb;
        }

        public JSONObject ToJSONObjectForBatchFilter()
        {
            // This is a reduced form with no brackets and no operator, used for batch filtering.
            JSONObject JSONOb = new JSONObject();
            JSONOb.Put("FieldName", FilterField.FieldName);
            JSONOb.Put("Value", Value);
            JSONOb.Put("Logic", Logic);
            return JSONOb;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            if (obj is FilterRow)
            {
                FilterRow x = (FilterRow)obj;
                // FieldCaption, LeftBracket, RightBracket and Value of this row are dereferenced,
                // so they must be non-null. CompareType is not compared, so two rows that differ
                // only in their operator are equal.
                if (!FieldCaption.Equals(x.FieldCaption))
                {
                    return false;
                }
                if (!LeftBracket.Equals(x.LeftBracket))
                {
                    return false;
                }
                if (!Logic.Equals(x.Logic))
                {
                    return false;
                }
                if (!RightBracket.Equals(x.RightBracket))
                {
                    return false;
                }
                if (!RowIndex.Equals(x.RowIndex))
                {
                    return false;
                }
                if (!Value.Equals(x.Value))
                {
                    return false;
                }
                if (!FilterField.Equals(x.FilterField))
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Hashes Value only, so rows that are Equal always hash the same.
        /// </summary>
        public override int GetHashCode()
        {
            return this.Value == null ? 0 : this.Value.GetHashCode();
        }

        /// <summary>
        /// 取得非空值，空白或"null"时返回空字符串
        /// </summary>
        /// <param name="inputValue"></param>
        /// <returns></returns>
        public static string GetNotNullValue(string inputValue)
        {
            // The "null" check is case-sensitive, and the input is returned untrimmed. For
            // example, "  " and "null" give "", while "NULL" and " a " come back unchanged.
            if (inputValue != null
                && inputValue.Trim().Length > 0
                && !inputValue.Equals("null"))
            {
                return inputValue;
            }
            return "";
        }

        #endregion
    }

    #region 事件处理类

    /// <summary>
    /// 值修改的自定义参数
    /// </summary>
    public class FilterRowValueChangeEventArgs : EventArgs
    {
        /// <summary>
        /// 旧值
        /// </summary>
        public string OldValue { get; set; }

        /// <summary>
        /// 新值
        /// </summary>
        public string NewValue { get; set; }

        /// <summary>
        /// 当前过滤条目
        /// </summary>
        public FilterRow CurrentFilterRow { get; set; }

        /// <summary>
        /// 构造函数，传入当前行及修改前和修改后的值
        /// </summary>
        /// <param name="currRow"></param>
        /// <param name="oldValue"></param>
        /// <param name="newValue"></param>
        public FilterRowValueChangeEventArgs(FilterRow currRow, string oldValue, string newValue)
        {
            CurrentFilterRow = currRow;
            OldValue = oldValue;
            NewValue = newValue;
        }
    }

    /// <summary>
    /// 字段修改的自定义参数
    /// </summary>
    public class FilterRowFieldChangeEventArgs : EventArgs
    {
        /// <summary>
        /// 旧值
        /// </summary>
        public FilterField OldField { get; set; }

        /// <summary>
        /// 新值
        /// </summary>
        public FilterField NewField { get; set; }

        /// <summary>
        /// 当前过滤条目
        /// </summary>
        public FilterRow CurrentFilterRow { get; set; }

        /// <summary>
        /// 构造函数，传入当前行及修改前和修改后的字段
        /// </summary>
        /// <param name="currRow"></param>
        /// <param name="oldField"></param>
        /// <param name="newField"></param>
        public FilterRowFieldChangeEventArgs(FilterRow currRow, FilterField oldField, FilterField newField)
        {
            CurrentFilterRow = currRow;
            OldField = oldField;
            this.NewField = newField;
        }
    }

    #endregion
}
