/*
 * Running accumulator for one statistic, defined by a stat cell design, at one group level. stat()
 * is called once per data row, and getValue() reads the current result. _value holds the sum for
 * SUM and AVG or the current extreme for MAX and MIN, and _count counts rows for AVG and COUNT.
 * Two instances are equal when their level and design info are equal, so StatSet uses them as
 * dictionary keys and removes duplicates with Contains.
 */
using Kingdee.BOS.NotePrinting.Ctrl.ExtCommon.Variant;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.SimpleDataGrid.CellValue;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.SimpleDataGrid.Stat
{
    using Kingdee.BOS.Util;
    using System;
    using System.Text;

    public class StatRuntimeValue
    {
        private int _level;
        private CellValueStat _designInfo;

        private int _count;
        private Variant _value;

        public StatRuntimeValue(int level, CellValueStat designInfo)
        {
            this._level = level;
            this._designInfo = designInfo;

            // Starts from a cleared state: count zero and no value.
            clearValue();
        }

        public int getLevel()
        {
            return _level;
        }

        public CellValueStat getDesignInfo()
        {
            return _designInfo;
        }

        public void clearValue()
        {
            _count = 0;
            _value = null;
        }

        public override bool Equals(Object obj)
        {
            if (!(obj is StatRuntimeValue))
            {
                return false;
            }

            StatRuntimeValue stat = (StatRuntimeValue)obj;
            return this._level == stat.getLevel() && this._designInfo.Equals(stat.getDesignInfo());
        }

        public override int GetHashCode()
        {
            // Combines the same two parts that Equals compares, level and design info, so equal
            // instances hash alike. For example, level 1 gives (21*7+1)*21 plus the design hash.
            int result = 7;
            result = 21 * result + _level;
            result = 21 * result + _designInfo.GetHashCode();
            return result;
        }

        public void stat(IWidgetExecuteHelper helper, string ds)
        {
            object value = null;
            Variant variantValue;
            bool empty = true;
            // COUNT never reads the field, so its rows always count as empty values.
            if (!getDesignInfo().isContain(StatType.STAT_COUNT))
            {
                value = helper.DataHelper.GetFieldValue(ds, getDesignInfo().getStatField());
                empty = (value == null);
            }

            // Non-blank values are converted to decimal when possible. If the conversion fails,
            // the raw value is kept as it is.
            if (value != null && !string.IsNullOrWhiteSpace(value.ToString()))
            {
                try
                {
                    value = Convert.ToDecimal(value);
                }
                catch
                {
                }
            }

            variantValue = empty ? Variant.emptyVariant : new Variant(value);

            // The type is a flag set, and the first match in the order SUM, AVG, COUNT, MAX, MIN
            // decides the behavior.
            if (getDesignInfo().isContain(StatType.STAT_SUM))
            {
                if (!empty)
                {
                    getSum().add(variantValue);
                }
            }
            else if (getDesignInfo().isContain(StatType.STAT_AVG))
            {
                if (!empty)
                {
                    getSum().add(variantValue);
                }
                // AVG counts every row but sums only non-empty values. For example, 10, empty and
                // 20 give a sum of 30, a count of 3 and an average of 10.
                this._count++;
            }
            else if (getDesignInfo().isContain(StatType.STAT_COUNT))
            {
                this._count++;
            }
            else if (getDesignInfo().isContain(StatType.STAT_MAX))
            {
                // The first non-empty value, or any larger value, becomes the new maximum. The
                // check against the sentinel covers the seed value that getExtremum places there.
                if (!empty && (unAssignExtremum() || getExtremum().lessThan(variantValue)))
                {
                    this._value = variantValue;
                }
            }
            else if (getDesignInfo().isContain(StatType.STAT_MIN))
            {
                if (!empty && (unAssignExtremum() || getExtremum().greaterThan(variantValue)))
                {
                    this._value = variantValue;
                }
            }
        }

        private bool unAssignExtremum()
        {
            // Unassigned means no value yet, or the double.MaxValue or double.MinValue sentinel. A
            // value that cannot be read as a number counts as assigned.
            if (_value == null)
            {
                return true;
            }

            try
            {
                double val = Convert.ToDouble(_value.getValue());
                return val == double.MaxValue || val == double.MinValue;
            }
            catch
            {
                return false;
            }

        }

        public object getValue()
        {
            // If no type flag matches, the result is the empty variant's value.
            Variant result = Variant.emptyVariant;
            if (getDesignInfo().isContain(StatType.STAT_SUM))
            {
                result = getSum();
            }
            else if (getDesignInfo().isContain(StatType.STAT_AVG))
            {
                result = getAvg();
            }
            else if (getDesignInfo().isContain(StatType.STAT_COUNT))
            {
                result = new Variant(getCount());
            }
            else if (getDesignInfo().isContain(StatType.STAT_MAX))
            {
                result = getMax();
            }
            else if (getDesignInfo().isContain(StatType.STAT_MIN))
            {
                result = getMin();
            }

            return result.getValue();
        }

        private Variant getAvg()
        {
            // A count of zero gives 0 instead of dividing.
            if (getCount() == 0)
            {
                return new Variant(0);
            }
            return new Variant(getSum()).divide(new Variant(getCount()));
        }

        internal int getCount()
        {
            return _count;
        }

        private Variant getSum()
        {
            // SUM and AVG start from 0 on first use, so a sum with no rows reads as 0.
            if (_value == null)
            {
                _value = new Variant(0);
            }
            return _value;
        }

        private Variant getMax()
        {
            // A maximum still equal to its double.MinValue seed reports null.
            if (getExtremum().Equals(double.MinValue))
            {
                return null;
            }
            return getExtremum();
        }

        private Variant getMin()
        {
            if (getExtremum().Equals(double.MaxValue))
            {
                return null;
            }
            return getExtremum();
        }

        private Variant getExtremum()
        {
            // Seeds the slot on first use with the opposite extreme, double.MinValue for MAX and
            // double.MaxValue otherwise, so the first real value always replaces it.
            if (_value == null)
            {
                if (getDesignInfo().isContain(StatType.STAT_MAX))
                {
                    _value = new Variant(double.MinValue);
                }
                else
                {
                    _value = new Variant(double.MaxValue);
                }
            }
            return _value;
        }

        public string toString()
        {
            // Produces "(level|field|type)=(count|value)", with "null" when no value is held.
            StringBuilder result = new StringBuilder();
            result.Append("(");
            result.Append(getLevel());
            result.Append("|");
            result.Append(getDesignInfo().getStatField());
            result.Append("|");
            result.Append(getDesignInfo().getStatType());
            result.Append(")=(");
            result.Append(getCount());
            result.Append("|");
            result.Append((_value == null) ? "null" : _value.ToString());
            result.Append(")");
            return result.ToString();
        }
    }
}
