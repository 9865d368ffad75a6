/*
 * Tracks, for a data grid with a fixed number of grouping levels, which field each level groups on
 * and the value that level held on the last row read, so the print engine can tell where a group
 * ends. updateValue copies the current row's field values in through IWidgetExecuteHelper.
 * getLevelOfGroupEnd compares the row now under the data source against those values and returns
 * the outermost level that changed, and IsFirstFieldGroupEnd narrows that to the first level that
 * has a field. Multilingual values (List<LocaleValue>) are compared as current-culture strings.
 * GetCurGroundRemainRowNumber counts the rows left in the current group and caches each group's
 * last row in this instance.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.Datagrid.Context
{
    public class GroupRuntimeValue
    {
        /// <summary>
        /// Indexed by level and the same length as _values; a null entry means that level has no
        /// grouping field and is skipped by updateValue and by the value checks in
        /// getLevelOfGroupEnd.
        /// </summary>
        private string[] _fields; // 分组字段
        /// <summary>
        /// Holds the values from the last updateValue or setGroupValue call; null means not yet
        /// set, and clearValues resets every level to null.
        /// </summary>
        private object[] _values; // 分组字段的当前值
        /// <summary>
        /// Maps a GroupValueObj string key of the current group values to the absolute row position
        /// of that group's last row; only GetCurGroundRemainRowNumber reads and fills it.
        /// </summary>
        private ConcurrentDictionary<string, int> _groupRowDp = new ConcurrentDictionary<string, int>();

        /// <summary>
        /// 根据分组级数初始化
        /// </summary>
        /// <param name="levels">分组级数</param>
        public GroupRuntimeValue(int levels)
        {
            // Both arrays get the same length, which getLevels reports; fields and values start as
            // null.
            _fields = new string[levels];
            _values = new object[levels];
        }

        /// <summary>
        ///   设置第level级分组的分组要素
        /// </summary>
        /// <param name="level"></param>
        /// <param name="field"></param>
        public void setGroupField(int level, string field)
        {
            _fields[level] = field;
        }

        /// <summary>
        ///   清空值状态
        /// </summary>
        public void clearValues()
        {
            for (int i = _values.Length - 1; i >= 0; i--)
            {
                _values[i] = null;
            }
        }

        /// <summary>
        ///   设置当前值
        /// </summary>
        /// <param name="level">分组下标</param>
        /// <param name="value">当前值</param>
        public void setGroupValue(int level, object value)
        {
            _values[level] = value;
        }

        /// <summary>
        /// 获取分组级数
        /// </summary>
        /// <returns>分组级数</returns>
        public int getLevels()
        {
            return _values.Length;
        }

        /// <summary>
        /// 获取第Level级的分组字段
        /// </summary>
        /// <param name="level">分组下标</param>
        /// <returns>分组要素</returns>
        public string getGroupField(int level)
        {
            return _fields[level];
        }

        /// <summary>
        ///   获取当前值
        /// </summary>
        /// <param name="level">分组下标</param>
        /// <returns>当前值</returns>
        public object getGroupValue(int level)
        {
            return _values[level];
        }

        /// <summary>
        ///   判断是否为同一个分组域
        /// </summary>
        /// <retrun>true/false</retrun>
        public override bool Equals(object another)
        {
            // Two instances match only when they have the same level count and every level's value
            // matches; the grouping fields themselves are not compared.
            if (another is GroupRuntimeValue)
            {
                var other = (GroupRuntimeValue) another;
                if (getLevels() == other.getLevels())
                {
                    // Levels are checked from the deepest up. Both null counts as equal; null here
                    // with a value there, or a value here that Equals rejects (including null
                    // there), counts as different.
                    for (int i = getLevels() - 1; i >= 0; i--)
                    {
                        var objI = getGroupValue(i);
                        var objJ = other.getGroupValue(i);
                        if (objI == null && objJ != null)
                        {
                            return false;
                        }
                        // Multilingual values are compared by their current-culture text rather
                        // than as list objects.
                        if (objI is List<LocaleValue> && objJ is List<LocaleValue>)
                        {
                            var objIStr = GetCurrentValueByLocaleValue(objI as List<LocaleValue>);
                            var objJStr = GetCurrentValueByLocaleValue(objJ as List<LocaleValue>);
                            if (!objIStr.Equals(objJStr))
                            {
                                return false;
                            }
                        }
                        else if (objI != null && !objI.Equals(objJ))
                        {
                            return false;
                        }
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        ///   更新分组域的所有当前值
        /// </summary>
        /// <param name="helper">辅助类</param>
        /// <param name="ds">数据源</param>
        public void updateValue(IWidgetExecuteHelper helper, string ds)
        {
            // Levels without a field keep whatever value they had, as left by setGroupValue or
            // clearValues.
            for (int i = 0, size = getLevels(); i < size; i++)
            {
                string field = getGroupField(i);
                if (field != null)
                {
                    var value = helper.DataHelper.GetFieldValue(ds, field);
                    setGroupValue(i, value);
                }
            }
        }

        /// <summary>
        ///   返回结束的组，当为detail列表结束时，返回0，当无组段结束时，返回-1
        /// </summary>
        /// <param name="helper">辅助类</param>
        /// <param name="ds">数据源</param>
        /// <returns>结束组段</returns>
        public int getLevelOfGroupEnd(IWidgetExecuteHelper helper, string ds)
        {
            // Scans from the outermost level, so the first changed level wins. Example with three
            // levels whose fields are null, A, B: old A=x, new A=x, old B=1, new B=2 returns 2; if
            // A had also changed it would return 1.
            for (int i = 0, size = getLevels(); i < size; i++)
            {
                string field = getGroupField(i);
                if (field == null)
                {
                    // A level without a field reports 0 only once the data source is at EOF;
                    // otherwise it is passed over.
                    if (helper.DataHelper.IsEOF(ds))
                    {
                        return 0;
                    }
                }
                else
                {
                    var newValue = helper.DataHelper.GetFieldValue(ds, field);
                    var oldValue = getGroupValue(i);
                    // An unset old value counts as a change only when the new row has a value; two
                    // nulls match.
                    if (oldValue == null)
                    {
                        if (newValue != null)
                        {
                            return i;
                        }
                    }
                    // 多语言字段，需要转换为当前环境语言，不能直接用集合进行比较，否则会出问题
                    else if (newValue is List<LocaleValue> && oldValue is List<LocaleValue>)
                    {
                        var newValue1 = GetCurrentValueByLocaleValue(newValue as List<LocaleValue>);
                        var oldValue1 = GetCurrentValueByLocaleValue(oldValue as List<LocaleValue>);
                        if (!oldValue1.Equals(newValue1))
                        {
                            return i;
                        }
                    }
                    else if (!oldValue.Equals(newValue))
                    {
                        return i;
                    }
                }
            }
            return -1;
        }

        /// <summary>
        ///   多语言集合转成当前语言的字符串
        /// </summary>
        private string GetCurrentValueByLocaleValue(List<LocaleValue> lvObjs)
        {
            // Joins the non-empty current-culture texts of the entries with commas; entries with
            // no text for the current LCID are dropped, and an empty list yields an empty string.
            var strs = new List<string>();
            foreach (var lv in lvObjs)
            {
                var value = string.Empty;
                lv.TryGetValue(CultureInfo.CurrentCulture.LCID, out value);
                if (!string.IsNullOrEmpty(value))
                {
                    strs.Add(value);
                }
            }
            return string.Join(",", strs.ToArray());
        }

        /// <summary>
        /// 克隆对象
        /// </summary>
        public object clone()
        {
            // Copies fields and values into a new instance with the same level count; the value
            // objects themselves are shared, not duplicated, and the row cache is not carried
            // over, so the copy starts with an empty cache.
            var newObj = new GroupRuntimeValue(getLevels());
            for (int i = 0, size = getLevels(); i < size; i++)
            {
                newObj.setGroupField(i, getGroupField(i));
                if (getGroupValue(i) != null)
                {
                    newObj.setGroupValue(i, getGroupValue(i));
                }
            }
            return newObj;
        }


        /// <summary>
        /// Returns true only when a group ended and the level that ended is the lowest-indexed
        /// level with a non-blank field; no ended group, or no field on any level, gives false.
        /// Example: with fields null, A, B, getLevelOfGroupEnd returning 1 gives true and returning
        /// 2 gives false.
        /// </summary>
        public bool IsFirstFieldGroupEnd(IWidgetExecuteHelper helper, string ds)
        {
            // 判断第一个设置了分组字段的分组是否结束
            var isFirstFieldGroupChanged = false;
            var changedLevel = getLevelOfGroupEnd(helper, ds);
            var layoutLevelNum = getLevels();
            if (changedLevel != -1)
            {
                // 分组分栏分节属性设置为分组要素一，但是设计中又设置分组要素二的分栏分节属性，导致同一个单据导出或者预览时出现几个部分页面效果不一致
                for (var i = 0; i < layoutLevelNum; i++)
                {
                    if (_fields != null && _fields.Count() > i && !string.IsNullOrWhiteSpace(_fields[i]))
                    {
                        isFirstFieldGroupChanged = changedLevel == i;
                        break;
                    }
                }
            }
            return isFirstFieldGroupChanged;
        }

        internal int GetCurGroundRemainRowNumber(IWidgetExecuteHelper helper, string ds)
        {
            // With a single level the method returns 0 without touching the data source.
            var levels = getLevels();
            if (levels == 1) // 对于没有分组统计，要不然在打印进入 Excel 引擎时会耗时巨大
            {
                return 0;
            }
            // 以当前行各级分组（第1级起）的值作为缓存Key：
            // 1) 如果该分组依赖已经缓存，则直接由缓存的分组末行计算剩余行
            // 2) 如果未缓存，则从当前行向后遍历，直到分组依赖值改变，并缓存该分组的末行位置
            var curGroups = new List<string> { string.Empty };
            // Level 0 is not read; its slot holds an empty string so list indexes match level
            // numbers. Offset 0 in GetOriginalFieldValue is the current row, matching the curIndex
            // offsets used below.
            for (var i = 1; i < levels; i++)
            {
                var groupField = getGroupField(i);
                if (groupField == null)
                {
                    // If any level from 1 up has no field, the answer is simply the number of rows
                    // after the current position: with 20 rows at position 7 this gives 12.
                    return helper.DataHelper.GetRowsCount(ds) - helper.DataHelper.GetCurrentPositon(ds) - 1;
                }
                var curObj = helper.DataHelper.GetOriginalFieldValue(ds, groupField, 0);
                var localeValue = curObj as List<LocaleValue>;
                // Values are turned into strings, so the cache key and the comparisons below work
                // on text.
                string groupValue = localeValue != null ? GetCurrentValueByLocaleValue(localeValue) : ObjectUtils.Object2String(curObj);
                curGroups.Add(groupValue);
            }

            var groupValueObj = new GroupValueObj(curGroups); // 当前分组依赖值
            // The key is each value followed by ';', so values empty, A, B give ";A;B;".
            var key = groupValueObj.ToString(); // 缓存Key
            // 1.已缓存则直接使用
            int remainCount; // 分组末行位置
            if (_groupRowDp.TryGetValue(key, out remainCount))
            {
                // The cache stores an absolute row, so the same group reached at a later row gets
                // a smaller count: a cached end of 13 at position 11 gives 2.
                return remainCount - helper.DataHelper.GetCurrentPositon(ds);
            }
            // 2.未缓存则向后遍历
            var curIndex = 1; // 相对当前行的偏移
            var totalRows = helper.DataHelper.GetRowsCount(ds); // 单据中总共的行数
            // 数据行很多时逐行计算分组耗时巨大，故最大统计条数限制为10w条（也避免死循环）
            var maxLoopCount = Math.Min(totalRows, 100000);
            // 向后遍历，直到分组依赖值改变
            while (true)
            {
                // A row belongs to the group only when every level from 1 up has the same text as
                // the current row. Example: at position 10 with rows 11 to 13 matching and row 14
                // differing, curIndex stops at 4, row 13 is cached as the end and 3 is returned.
                var isSameGroupValue = true;
                for (var i = 1; i < levels; i++)
                {
                    var groupField = getGroupField(i);
                    var targetObj = helper.DataHelper.GetOriginalFieldValue(ds, groupField, curIndex);
                    var localeValue = targetObj as List<LocaleValue>;
                    string groupValue = localeValue != null ? GetCurrentValueByLocaleValue(localeValue) : ObjectUtils.Object2String(targetObj);
                    isSameGroupValue = isSameGroupValue && curGroups[i] == groupValue;
                }
                if (!isSameGroupValue)
                {
                    break;
                }
                curIndex++;
                if (helper.DataHelper.GetCurrentPositon(ds) + curIndex > maxLoopCount)
                {
                    // When position plus offset passes the limit, the offset falls back to 1, so
                    // the method returns 0 and caches the current position as the group end.
                    curIndex = 1;
                    break;
                }
            }

            // 缓存分组末行位置
            _groupRowDp[key] = helper.DataHelper.GetCurrentPositon(ds) + curIndex - 1;
            return curIndex - 1;
        }

        /// <summary>
        /// Wraps the list of per-level strings; here only its ToString is used, as the cache key.
        /// </summary>
        internal class GroupValueObj
        {
            private readonly List<string> GroupValueList;

            internal GroupValueObj(List<string> groupValueList)
            {
                GroupValueList = groupValueList;
            }

            /// <summary>
            /// Equal when both lists are null, or when both have the same length and the same
            /// strings in the same order.
            /// </summary>
            public override bool Equals(object obj)
            {
                var compareObj = obj as GroupValueObj;
                if (compareObj == null) return false;
                if (GroupValueList == null && compareObj.GroupValueList == null) return true;
                if (GroupValueList == null || compareObj.GroupValueList == null) return false;
                var count = GroupValueList.Count;
                if (count != compareObj.GroupValueList.Count) return false;
                for (var i = 0; i < compareObj.GroupValueList.Count; i++)
                {
                    var currentItem = GroupValueList[i];
                    var compareItem = compareObj.GroupValueList[i];
                    if (currentItem != compareItem) return false;
                }
                return true;
            }

            public override int GetHashCode()
            {
                // The hash comes from the same string form as ToString, so lists that are Equal
                // hash alike.
                return this.ToString().GetHashCode();
            }

            public override string ToString()
            {
                var keyBuilder = new StringBuilder();
                foreach (var groupValue in GroupValueList)
                {
                    keyBuilder.Append(groupValue);
                    keyBuilder.Append(';');
                }
                return keyBuilder.ToString();
            }

        }
    }
}
