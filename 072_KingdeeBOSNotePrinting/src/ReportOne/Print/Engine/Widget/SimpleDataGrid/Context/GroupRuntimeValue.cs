/*
 * For each group level, remembers the field that defines the group and the value it had on the
 * last record processed, and finds where a new record breaks the grouping. Level i pairs
 * _fields[i] with _values[i]; a level with a null field, such as level 0 in
 * SimpleGridExecuteContext, stands for the whole grid. updateValue copies the current record's
 * values in, and getLevelOfGroupEnd compares the current record against them.
 */
namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.SimpleDataGrid.Context
{
    public class GroupRuntimeValue
    {
        private string[] _fields;
        private object[] _values;

        /// <summary>
        /// The level count fixes the length of both arrays and cannot change afterwards.
        /// </summary>
        public GroupRuntimeValue(int levels)
        {
            _fields = new string[levels];
            _values = new object[levels];
        }

        public void setGroupField(int level, string field)
        {
            _fields[level] = field;
        }

        /// <summary>
        /// Clears the stored values but keeps the group fields.
        /// </summary>
        public void clearValues()
        {
            for (int i = _values.Length - 1; i >= 0; i--)
            {
                _values[i] = null;
            }
        }

        public void setGroupValue(int level, object value)
        {
            _values[level] = value;
        }

        public int getLevels()
        {
            return _values.Length;
        }

        public string getGroupField(int level)
        {
            return _fields[level];
        }

        public object getGroupValue(int level)
        {
            return _values[level];
        }

        /// <summary>
        /// Only values are compared, not fields. The level counts must match, and two nulls at a
        /// level count as equal.
        /// </summary>
        public override bool Equals(object another)
        {
            if (another is GroupRuntimeValue)
            {
                GroupRuntimeValue value = (GroupRuntimeValue)another;
                if (getLevels() == value.getLevels())
                {
                    for (int i = getLevels() - 1; i >= 0; i--)
                    {
                        object anotherValue = value.getGroupValue(i);
                        object myValue = getGroupValue(i);
                        if (myValue == null && anotherValue != null)
                        {
                            return false;
                        }
                        bool equ = object.Equals(myValue, anotherValue);
                        if (!equ)
                        {
                            return false;
                        }
                    }

                    return true;
                }
            }

            return false;
        }

        public void updateValue(IWidgetExecuteHelper helper, string ds)
        {
            // Levels with a null field keep whatever value they already had.
            for (int i = 0, len = getLevels(); i < len; i++)
            {
                string groupField = getGroupField(i);
                if (groupField != null)
                {
                    object value = helper.DataHelper.GetFieldValue(ds, groupField);
                    setGroupValue(i, value);
                }
            }
        }

        /// <summary>
        /// Returns the lowest level whose group ends at the current record, or -1 when none does; a
        /// null-field level reports 0 only at end of data. Example: stored [null, "A", "X"] with a
        /// record giving "A" and "Y" returns 2. If the first field had changed instead, 1 would be
        /// returned whatever happened at level 2.
        /// </summary>
        public int getLevelOfGroupEnd(IWidgetExecuteHelper helper, string ds)
        {
            for (int i = 0, len = getLevels(); i < len; i++)
            {
                string groupField = getGroupField(i);

                if (groupField == null)
                {
                    if (helper.DataHelper.IsEOF(ds))
                    {
                        return (0);
                    }
                    else continue;
                }

                object stateValue = helper.DataHelper.GetFieldValue(ds, groupField);
                object runtimeValue = getGroupValue(i);

                // A stored null ends the group only when the record now has a value; a null
                // followed by null counts as unchanged.
                if (runtimeValue == null)
                {
                    if (stateValue != null)
                    {
                        return (i);
                    }
                }
                else
                {
                    if (!runtimeValue.Equals(stateValue))
                    {
                        return (i);
                    }
                }
            }
            return (-1);
        }

        /// <summary>
        /// Copies field names and non-null values into a new instance; the result is typed object,
        /// so callers cast it.
        /// </summary>
        public object clone()
        {
            GroupRuntimeValue copy = new GroupRuntimeValue(getLevels());
            for (int i = 0, count = getLevels(); i < count; i++)
            {
                copy.setGroupField(i, getGroupField(i));

                if (!(getGroupValue(i) is null))
                    copy.setGroupValue(i, getGroupValue(i));
            }
            return copy;
        }
    }
}
