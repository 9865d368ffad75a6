/*
 * Accumulates one statistic (sum, average, count, maximum or minimum) at one group level over the
 * data rows passed to stat, and returns the result through getValue. StatSet matches instances by
 * level plus design info, so Equals and GetHashCode decide which cells share one accumulator. Each
 * stat call applies the design filter, skips entries already counted for once-per-entry stats,
 * checks field permission, reads the value, converts it to decimal where possible and folds it
 * into _value and _count. clearValue resets the accumulators between groups, areas or pages, and
 * the owner sets StatFinish once the value is final.
 */
using System.Text;
using System.Collections.Generic;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Log;
using Kingdee.BOS.NotePrinting.DataProvider;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.Datagrid.CellValue;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Common;
using System;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Data;
using Kingdee.BOS.NotePrinting.Ctrl.ExtCommon.Variant;
using Kingdee.BOS.NotePrinting.Framework.Config;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.Datagrid.Stat
{
    public class StatRuntimeValue
    {
        /// <summary>
        /// Stat type values tested with isContain on the design info. Both stat and getValue check
        /// them in the order sum, average, count, maximum, minimum, so the first one contained
        /// picks the branch.
        /// </summary>
        private const int RP_STATTYPE_SUM = 16;
        private const int RP_STATTYPE_AVG = 32;
        private const int RP_STATTYPE_MAX = 64;
        private const int RP_STATTYPE_MIN = 128;
        private const int RP_STATTYPE_COUNT = 256;

        /// <summary>
        /// Set when the field fails the permission check; getValue then shows "***" if nothing had
        /// been accumulated.
        /// </summary>
        bool noPermission = false;

        int _level;

        CellValueStat _designInfo;

        /// <summary>
        /// Rows seen by average and count statistics; the average also counts rows whose value is
        /// empty.
        /// </summary>
        int _count = 0;

        /// <summary>
        /// Holds the running sum or the current extremum, and is null before the first value. Sum
        /// and average seed it with Variant(0), or with an empty string Variant when the first
        /// value is text.
        /// </summary>
        Variant _value;

        internal bool StatFinish;

        /// <summary>
        /// Null until the first value is read, then fixed for the life of this instance, because
        /// clearValue does not reset it.
        /// </summary>
        private bool? getOriginalValue = null;

        /// <summary>
        /// Entry key values already accumulated, used when the design info counts each entry once.
        /// </summary>
        private HashSet<object> statOnceSet = new HashSet<object>();

        /// <summary>
        /// Caches the entry key field name for each stat field; an entry is added only when the
        /// lookup succeeds.
        /// </summary>
        private Dictionary<string, string> statFieldEntryPkDict = new Dictionary<string, string>();

        private BusinessInfo businessInfo = null;

        /// <summary>
        /// Calling clearValue here makes every accumulator field start from its reset state.
        /// </summary>
        public StatRuntimeValue(int level, CellValueStat designInfo)
        {
            _level = level;
            _designInfo = designInfo;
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

        /// <summary>
        /// Resets the accumulators and flags for a new group, area or page. It keeps the level, the
        /// design info, the original-value decision and the cached BusinessInfo.
        /// </summary>
        public void clearValue()
        {
            _count = 0;
            _value = null;
            noPermission = false;
            StatFinish = false;
            if (statOnceSet != null)
            {
                statOnceSet.Clear();
            }
            if (statFieldEntryPkDict != null)
            {
                statFieldEntryPkDict.Clear();
            }
        }

        /// <summary>
        /// Two instances are equal when both level and design info are equal. StatSet relies on
        /// this to find the shared accumulator for a cell, both through IndexOf and as a Hashtable
        /// key.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is StatRuntimeValue))
            {
                return false;
            }
            else
            {
                StatRuntimeValue dividerStyle = (StatRuntimeValue)obj;
                return this._level == dividerStyle.getLevel()
                     && this._designInfo.Equals(dividerStyle.getDesignInfo());
            }
        }

        public override int GetHashCode()
        {
            // Example: level 2 gives (7 * 21 + 2) * 21 = 3129, plus the design info hash.
            int result = 7;
            result = 21 * result + this._level;
            result = 21 * result + this._designInfo.GetHashCode();
            return result;
        }

        /// <summary>
        /// Decides once whether the stat field appears in the runtime config's original-value field
        /// list, compared case-insensitively. If it does, the original value is read from row index
        /// 0; otherwise the normal field value is read.
        /// </summary>
        private object GetStatFieldValue(IWidgetExecuteHelper helper, string ds)
        {
            string statField = getDesignInfo().getStatField();
            if (getOriginalValue == null)
            {
                // Set to false before the lookup, so a missing engine, model or config leaves it
                // false and the lookup is never retried.
                getOriginalValue = false;
                var engine = helper.GetCurPrintEngine();
                if (engine != null && engine.CurrentRuntimeModel != null && engine.CurrentRuntimeModel.ConfigInstance != null)
                {
                    // 统计取原值。
                    RuntimeConfig config = engine.CurrentRuntimeModel.ConfigInstance;
                    IList<object> originalFields = RuntimeConfigArgUtil.GetStatOriginalFieldList(config);
                    if (originalFields != null)
                    {
                        foreach (object field in originalFields)
                        {
                            if (StringUtils.EqualsIgnoreCase(statField, ObjectUtils.Object2String(field)))
                            {
                                getOriginalValue = true;
                                break;
                            }
                        }
                    }
                }
            }
            // 是统计原值取原值。
            if (getOriginalValue.Value)
            {
                // 只取主数据表数据
                return helper.DataHelper.GetOriginalFieldValue(ds, statField, 0);
            }
            return helper.DataHelper.GetFieldValue(ds, getDesignInfo().getStatField());
        }

        /// <summary>
        /// Adds the current row of data source ds to the statistic. The order of steps matters: the
        /// filter and the once-per-entry check both return before any value is read.
        /// </summary>
        public void stat(IWidgetExecuteHelper helper, string ds)
        {
            object statFieldValue = null;
            Variant tmpStatValue;
            bool valueIsNull = true;
            if (!StatHelper.IsNeedStat(helper, ds, getDesignInfo().StatFilter))
                return;

            string statField = getDesignInfo().getStatField();
            object entryPkValue = null;
            // For once-per-entry stats this hands back the row's entry key through entryPkValue,
            // and returns early if that key was already accumulated.
            if (IsEntryPkValueStated(helper, ds, ref entryPkValue))
                return;

            // Count statistics skip the permission check and the value read, so statFieldValue
            // stays null and valueIsNull stays true.
            if (!getDesignInfo().isContain(RP_STATTYPE_COUNT))
            { //计数时，不用取值
                // 检验表权限
                bool hasPermission = helper.DataHelper.HasPermission(ds, getDesignInfo().getStatField());
                if (!hasPermission)
                {
                    // Marks the statistic as denied and drops the row without counting it.
                    noPermission = true;
                    return;
                }
                // 统计函数支持统计原值
                statFieldValue = GetStatFieldValue(helper, ds);
                // A value whose text is empty counts as null. A value made only of spaces does
                // not, but it stays text because the decimal conversion below skips it.
                if (statFieldValue != null && !string.IsNullOrEmpty(statFieldValue.ToString()))
                {
                    valueIsNull = false;
                }
            }

            // 统计函数转换
            if (statFieldValue != null && !string.IsNullOrWhiteSpace(statFieldValue.ToString()))
            {
                // Values that fail conversion keep their original type, so text fields accumulate
                // as strings.
                try
                {
                    statFieldValue = Convert.ToDecimal(statFieldValue);
                }
                catch
                {
                }
            }

            tmpStatValue = valueIsNull ? Variant.emptyVariant : new Variant(statFieldValue);
            if (getDesignInfo().isContain(RP_STATTYPE_SUM))
            {
                if (!valueIsNull)
                {
                    // The seed is Variant(0) when the first value is not a string, and an empty
                    // string otherwise.
                    if (_value == null || _value == Variant.emptyVariant)
                    {
                        if (!tmpStatValue.isString())
                        {
                            _value = new Variant(0);
                        }
                        else
                        {
                            _value = new Variant(string.Empty);
                        }
                    }
                    _value.add(tmpStatValue);
                }
            }
            else if (getDesignInfo().isContain(RP_STATTYPE_AVG))
            {
                if (!valueIsNull)
                {
                    if (_value == null || _value == Variant.emptyVariant)
                    {
                        if (!tmpStatValue.isString())
                        {
                            _value = new Variant(0);
                        }
                        else
                        {
                            _value = new Variant(string.Empty);
                        }
                    }
                    _value.add(tmpStatValue);
                }
                // Counts every row that passed the filter and checks, empty or not. For example,
                // values 10, empty and 20 give a sum of 30 over a count of 3, so the average is
                // 10.
                _count++;
            }
            else if (getDesignInfo().isContain(RP_STATTYPE_COUNT))
            {
                _count++;//不用判断valueIsNull，count统计项可以统计非null null空字符串。
            }
            else if (getDesignInfo().isContain(RP_STATTYPE_MAX))
            {
                // unAssignExtremum is checked first, so while _value is still null the first
                // non-empty value is taken directly.
                if (!valueIsNull && (unAssignExtremum()
                                    || getExtremum().lessThan(tmpStatValue)))
                {
                    _value = tmpStatValue;
                }
            }
            else if (getDesignInfo().isContain(RP_STATTYPE_MIN))
            {
                if (!valueIsNull && (unAssignExtremum()
                                    || getExtremum().greaterThan(tmpStatValue)))
                {
                    _value = tmpStatValue;
                }
            }
            // once
            if (entryPkValue != null && getDesignInfo().IsStatOnceField)
            {
                if (statOnceSet == null) statOnceSet = new HashSet<object>();
                // The entry key is recorded only after the row has been accumulated; rows dropped
                // by the filter or the permission check never reach this point.
                statOnceSet.Add(entryPkValue);
            }
        }

        /// <summary>
		/// 尚未赋统计值
		/// </summary>
		/// <returns>尚未赋统计值</returns>
		private bool unAssignExtremum() {
            // Treats null, or a value equal to double.MaxValue or double.MinValue, as no extremum
            // yet. A value that cannot be converted to double, such as text, counts as assigned.
            if (_value == null)
            {
                return true;
            }
            else
            {
                try
                {
                    double dv = Convert.ToDouble(_value.getValue());
                    return dv == double.MaxValue || dv == double.MinValue;
                }
                catch
                {
                    return false;
                }
            }
		}

        /// <summary>
        /// Builds the output from the accumulators in the same type order as stat. A minimum or
        /// maximum still holding its decimal seed, or an average with no data, yields the value of
        /// the empty Variant.
        /// </summary>
        public object getValue()
        {
            if (!getDesignInfo().isContain(RP_STATTYPE_COUNT))
            {
                // "***" is returned only when permission was denied and nothing had been
                // accumulated before that.
                if (_value == null && noPermission)
                {
                    return "***";
                }
            }
            Variant varValue = Variant.emptyVariant;
            if (getDesignInfo().isContain(RP_STATTYPE_SUM))
            {
                varValue = getSumVar();
            }
            else if (getDesignInfo().isContain(RP_STATTYPE_AVG))
            {
                varValue = getAvgVar();
            }
            else if (getDesignInfo().isContain(RP_STATTYPE_COUNT))
            {
                varValue = new Variant(getCount());
            }
            else if (getDesignInfo().isContain(RP_STATTYPE_MAX))
            {
                if (getMax() != null && !getMax().getValue().Equals(decimal.MinValue))
                {
                    varValue = getMax();
                }
            }
            else if (getDesignInfo().isContain(RP_STATTYPE_MIN))
            {
                if (getMin() != null && !getMin().getValue().Equals(decimal.MaxValue))
                {
                    varValue = getMin();
                }
            }
            return varValue.getValue();
        }

        /// <summary>
        /// A text average returns the accumulated string value unchanged. Otherwise the sum is
        /// divided by the row count; for example, 30 over 3 rows gives 10.
        /// </summary>
        private Variant getAvgVar()
        {
            if (_value != null && _value.isString())
            {
                return _value;
            }
            else if (getCount() == 0)
            {
                return Variant.emptyVariant;
            }
            else if (getSumVar() == Variant.emptyVariant)
            {
                return Variant.emptyVariant;
            }
            else
            {
                return new Variant(getSum()).divide(new Variant(getCount()));
            }
        }

        internal int getCount()
        {
            return _count;
        }

        /// <summary>
        /// getSum seeds zero when empty, while getSumVar below seeds the empty Variant. As a
        /// result, a sum over no rows outputs empty rather than 0.
        /// </summary>
        private Variant getSum()
        {
            if (_value == null)
            {
                _value = new Variant(0);
            }

            return _value;
        }

        private Variant getSumVar()
        {
            if (_value == null)
            {
                _value = Variant.emptyVariant;
            }

            return _value;
        }

        /// <summary>
        /// Returns null while the extremum still equals the decimal.MinValue seed that getExtremum
        /// sets for maximum statistics.
        /// </summary>
        private Variant getMax()
        {
            if (getExtremum().Equals(decimal.MinValue))
            {
                return null;
            }
            return getExtremum();
        }

        private Variant getMin()
        {
            if (getExtremum().Equals(decimal.MaxValue))
            {
                return null;
            }
            return getExtremum();
        }

        /// <summary>
        /// Seeds _value on first use: decimal.MinValue for maximum, decimal.MaxValue otherwise, so
        /// any real value compares past it.
        /// </summary>
        private Variant getExtremum()
        {
            if (_value == null)
            {
                if (getDesignInfo().isContain(RP_STATTYPE_MAX))
                {
                    _value = new Variant(decimal.MinValue);
                }
                else
                {
                    _value = new Variant(decimal.MaxValue);
                }
            }

            return _value;
        }

        /// <summary>
        /// Builds debug text of the form (level|field|type)=(count|value), for example
        /// (0|amount|16)=(3|30). It is a plain method, not an override of ToString.
        /// </summary>
        public string toString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("(");
            sb.Append(getLevel());
            sb.Append("|");
            sb.Append(getDesignInfo().getStatField());
            sb.Append("|");
            sb.Append(getDesignInfo().getStatType());
            sb.Append(")=(");
            sb.Append(getCount());
            sb.Append("|");
            sb.Append(_value == null ? "null" : _value.ToString());
            sb.Append(")");

            return sb.ToString();
        }

        /// <summary>
        /// Returns true when this row's entry key was already accumulated. It only acts for
        /// once-per-entry stats that have a field, and resolves the field's entity through
        /// BusinessInfo to get the entry key field name. Any missing link returns false and leaves
        /// entryPkValue null, so the row is accumulated normally.
        /// </summary>
        private bool IsEntryPkValueStated(IWidgetExecuteHelper helper, string ds, ref object entryPkValue)
        {
            bool isStated = false;
            string field = getDesignInfo().getStatField();
            if (StringUtils.IsEmpty(field))
                return isStated;

            if (!getDesignInfo().IsStatOnceField)
                return isStated;

            string entryPKFieldName = null;
            if (statFieldEntryPkDict == null)
            {
                statFieldEntryPkDict = new Dictionary<string, string>();
            }
            // 尽量从缓存中取
            if (statFieldEntryPkDict.ContainsKey(field))
            {
                entryPKFieldName = statFieldEntryPkDict[field];
            }
            else
            {
                var businessInfo = GetBusinessInfo(helper);
                if (businessInfo == null)
                    return isStated;
                var fieldEle = businessInfo.GetField(field);
                if (fieldEle == null)
                    return isStated;
                var entityEle = businessInfo.GetEntity(fieldEle.EntityKey);
                if (entityEle == null)
                    return isStated;
                entryPKFieldName = entityEle.EntryPkFieldName;
                statFieldEntryPkDict[field] = entryPKFieldName;
            }

            // An empty entry key field name leaves the row unchecked, and a null key value is
            // never treated as already seen.
            if (!StringUtils.IsEmpty(entryPKFieldName))
            {
                entryPkValue = helper.DataHelper.GetFieldValue(ds, entryPKFieldName);
                if (entryPkValue != null && statOnceSet.Contains(entryPkValue))
                {
                    isStated = true;
                }
            }
            return isStated;
        }

        /// <summary>
        /// Caches the BusinessInfo of a BaseDataProvider once it is found. Other providers leave it
        /// null, so the lookup runs again on the next call.
        /// </summary>
        private BusinessInfo GetBusinessInfo(IWidgetExecuteHelper helper)
        {
            if (businessInfo == null)
            {
                if (helper != null && helper.GetCurPrintEngine() != null
                    && helper.GetCurPrintEngine().CurrentRuntimeModel != null)
                {
                    AbstractPrintDataProvider dataProvider = helper.GetCurPrintEngine().CurrentRuntimeModel.DataProvider;
                    if (dataProvider is BaseDataProvider)
                    {
                        businessInfo = (dataProvider as BaseDataProvider).BusinessInfo;
                    }
                }
            }
            return businessInfo;
        }
    }
}
