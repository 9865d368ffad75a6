/*
 * Holds the fixed choices a filter-scheme editor offers (bracket depths, sort directions, AND/OR
 * logic and a growable list of comparison operators), plus SQL null-handling templates, and
 * serializes them to JSON. The constructor seeds two sort types and two logic operators and leaves
 * CompareTypes empty, so callers fill it through AddCompareType before asking for JSON.
 * ToJSONObject pairs each sort and logic value with a localized label and takes the operator list
 * from GetCompareTypes. GetCompareTypes sorts the operators and attaches an input-editor
 * description to day-offset, month and year operators. GetCompareTypesByID looks an operator up
 * again by its Id.
 */
using Kingdee.BOS.JSON;
using Kingdee.BOS.Resource;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.Core.CommonFilter
{
    /// <summary>
    /// 筛选方案元数据
    /// </summary>
    [Serializable]
    public class FilterMetaData
    {
        #region 构造函数

        /// <summary>
        /// 构造函数
        /// </summary>
        public FilterMetaData()
        {
            // Version has a private setter, so within this class only this constructor sets it.
            Version = "1.0";

            // 返回NULL值时转换为0（筛选条件范围内的）
            NullMarks = "ISNULL({0},0)";

            // 返回NULL值时转换为空字符串
            NullMarksExt = "ISNULL({0},'')";

            // ToJSONObject picks each entry's label by casting the enum value to int and indexing
            // a two-element array, so only values that convert to 0 or 1 can be listed here;
            // anything else throws IndexOutOfRangeException during serialization.
            SortTypes = new List<Enu_SortType>();
            SortTypes.Add(Enu_SortType.ASC);
            SortTypes.Add(Enu_SortType.DESC);

            // The same rule as for SortTypes holds: each LogicOperate listed must convert to 0 or
            // 1, because ToJSONObject uses that number to index the two labels.
            Logics = new List<LogicOperate>();
            Logics.Add(LogicOperate.AND);
            Logics.Add(LogicOperate.OR);

            // Starts empty, so ToJSONObject and GetCompareTypes emit no operators until
            // AddCompareType fills this list.
            this.CompareTypes = new List<CompareType>();

        }

        #endregion

        #region 单据属性

        /// <summary>
        /// 左括号列表
        /// </summary>
        public string[] LeftBracket
        {
            get
            {
                // A new array is built on every read, so a caller may change the returned array
                // without affecting later reads. Index i holds i opening brackets, from the empty
                // string at 0 up to ten brackets at 10.
                return new string[] { "", "(", "((", "(((", "((((", "(((((", "((((((", "(((((((", "((((((((", "(((((((((", "((((((((((" };
            }

        }

        /// <summary>
        /// 右括号列表
        /// </summary>
        public string[] RightBracket
        {
            get
            {
                // Like LeftBracket, this is built anew on each read. Index i holds i closing
                // brackets, so a depth picked in one array matches the bracket count at the same
                // index in the other.
                return new string[] { "", ")", "))", "))) ", "))))", "))))) ", "))))))", "))))))) ", "))))))))", "))))))))) ", "))))))))))" };
            }

        }

        /// <summary>
        /// 比较运算符列表
        /// </summary>
        public List<CompareType> CompareTypes { get; set; }

        /// <summary>
        /// 排序方式列表
        /// </summary>
        public List<Enu_SortType> SortTypes { get; set; }

        /// <summary>
        /// 逻辑运算符列表,and和or
        /// </summary>
        public List<LogicOperate> Logics { get; set; }

        /// <summary>
        /// 当前版本
        /// </summary>
        public string Version { get; private set; }

        /// <summary>
        /// 变量标记字段，用于表关系的编写
        /// </summary>
        public string Marks { get; set; }

        /// <summary>
        /// 非空标记字段，用于表关系的编写
        /// </summary>
        public string NullMarks { get; set; }

        /// <summary>
        /// 非空字符串标记
        /// </summary>
        public string NullMarksExt { get; set; }


        public bool IsConditionFilter { get; set; }

        #endregion

        #region 公共方法
        /// <summary>
        /// 添加比较类型
        /// </summary>
        /// <param name="compareType">比较类型</param>
        public void AddCompareType(CompareType compareType)
        {
            // There is no duplicate check here, unlike the list overload below, so adding the same
            // operator twice makes GetCompareTypes emit it twice.
            this.CompareTypes.Add(compareType);
        }

        /// <summary>
        /// 获取单据元数据
        /// </summary>
        /// <returns></returns>
        public JSONObject ToJSONObject()
        {
            // The result has three keys. SortTypes and Logics are arrays of small objects with an
            // id and a Name, and CompareTypes is the array built by the parameterless
            // GetCompareTypes.
            JSONObject result = new JSONObject();

            // 增加排序方式
            string[] sortTypeLabel = new string[] { ResManager.LoadKDString("升序", "002022030011881", SubSystemType.BOS), ResManager.LoadKDString("降序", "002022030011884", SubSystemType.BOS) };
            JSONArray sortTypeArray = new JSONArray();
            for (int j = 0; j < SortTypes.Count; j++)
            {
                JSONObject filterTypeObject = new JSONObject();
                filterTypeObject.Put("ID", SortTypes[j]);
                // The label is chosen by the enum value cast to int, not by list position. For
                // example, a sort type that converts to 1 always gets the second label, wherever
                // it sits in SortTypes.
                filterTypeObject.Put("Name", sortTypeLabel[(int)SortTypes[j]]);
                sortTypeArray.Add(filterTypeObject);
            }
            result.Put("SortTypes", sortTypeArray);

            // 增加逻辑方式
            string[] logicLabel = new string[] { ResManager.LoadKDString("并且", "002022030011887", SubSystemType.BOS), ResManager.LoadKDString("或者", "002022030011890", SubSystemType.BOS) };
            JSONArray logics = new JSONArray();
            for (int j = 0; j < this.Logics.Count; j++)
            {
                JSONObject logicObject = new JSONObject();
                // Logic entries use the key "Value" where sort entries use "ID", so readers of
                // this JSON look for different keys in the two arrays.
                logicObject.Put("Value", this.Logics[j]);
                logicObject.Put("Name", logicLabel[(int)this.Logics[j]]);
                logics.Add(logicObject);
            }
            result.Put("Logics", logics);

            //过滤控件属性
            result.Put("CompareTypes", GetCompareTypes());

            return result;
        }

        public JSONArray GetCompareTypes(bool bQuickPanel)
        {
            JSONArray compares = new JSONArray();
            // Operators are sorted by GroupID and then by Seq converted with Convert.ToInt32, so
            // Seq must be convertible to an integer or the enumeration throws. LINQ ordering is
            // stable, so operators with equal GroupID and Seq keep their insertion order.
            var lstCompare = this.CompareTypes.OrderBy(p => p.GroupID).ThenBy(p => Convert.ToInt32(p.Seq));
            foreach (var type in lstCompare)
            {
                JSONObject compareItem = new JSONObject();
                compareItem.Put("ID", type.Id);
                compareItem.Put("Name", type.Name);
                compareItem.Put("InputCtlType", type.InputCtlType);
                compareItem.Put("DataSouceType", type.DataSourceType);
                compareItem.Put("DataFieldIndex", type.DataFieldIndex);
                compareItem.Put("NeedInput", type.NeedInput);
                compareItem.Put("GroupID", type.GroupID);
                // Value must be non-null for these checks. The comparisons are ordinal and
                // case-insensitive, so "todayin" matches TODAYIN. These day-offset operators get
                // an integer number editor limited to 0–9999, with four integer digits and no
                // decimals.
                if ((type.Value.Equals("TODAYBEFORE", StringComparison.OrdinalIgnoreCase))
                    || (type.Value.Equals("TODAYAFTER", StringComparison.OrdinalIgnoreCase))
                    || (type.Value.Equals("TODAYIN", StringComparison.OrdinalIgnoreCase))
                    || (type.Value.Equals("TODAYBEFOREDAYSBEFORE", StringComparison.OrdinalIgnoreCase))
                    || (type.Value.Equals("TODAYBEFOREDAYSAFTER", StringComparison.OrdinalIgnoreCase))
                    || (type.Value.Equals("TODAYAFTERDAYSBEFORE", StringComparison.OrdinalIgnoreCase))
                    || (type.Value.Equals("TODAYAFTERDAYSAFTER", StringComparison.OrdinalIgnoreCase))
                    || (type.Value.Equals("DAYBEFORETODAY", StringComparison.OrdinalIgnoreCase)))
                {
                    JSONObject editorItem = new JSONObject();
                    editorItem.Put("xtype", "numberfield");
                    editorItem.Put("decimalIntLength", 4);
                    editorItem.Put("decimalPrecision", 0);
                    editorItem.Put("maxValue", 9999);
                    editorItem.Put("minValue", 0);
                    compareItem.Put("Editor", editorItem);
                }
                // This check is separate from the day-offset one above, but no Value can match
                // both because the strings differ, so each item gets at most one Editor. MONTH
                // gets a drop-down date editor fixed to yyyy-MM, between 1900-01 and 9999-12.
                if (type.Value.Equals("MONTH", StringComparison.OrdinalIgnoreCase))
                {
                    JSONObject editorItem = new JSONObject();
                    editorItem.Put("xtype", "datefield");
                    editorItem.Put("showEditButton", true);
                    editorItem.Put("editable", true);
                    editorItem.Put("format", "yyyy-MM");
                    editorItem.Put("displayFormatString", "yyyy-MM");
                    editorItem.Put("mask", "yyyy-MM");
                    editorItem.Put("maxValue", "9999-12");
                    editorItem.Put("minValue", "1900-01");
                    editorItem.Put("isuseregion", false);
                    editorItem.Put("isShowDropDown", true);
                    editorItem.Put("compareType", "3");
                    compareItem.Put("Editor", editorItem);
                }
                else if (type.Value.Equals("YEAR", StringComparison.OrdinalIgnoreCase))
                {
                    JSONObject editorItem = new JSONObject();
                    editorItem.Put("xtype", "datefield");
                    editorItem.Put("showEditButton", true);
                    editorItem.Put("editable", true);
                    editorItem.Put("format", "yyyy");
                    editorItem.Put("displayFormatString", "yyyy");
                    editorItem.Put("mask", "yyyy");
                    editorItem.Put("maxValue", "9999");
                    editorItem.Put("minValue", "1900");
                    editorItem.Put("isuseregion", false);
                    editorItem.Put("isShowDropDown", true);
                    editorItem.Put("compareType", "3");
                    compareItem.Put("Editor", editorItem);
                }
                // Items are appended in sorted order, so the JSON array follows the GroupID/Seq
                // order rather than the order of CompareTypes.
                compares.Add(compareItem);
            }
            return compares;
        }

        /// <summary>
        /// Builds the operator array that ToJSONObject embeds. It follows the same ordering and
        /// editor rules as the overload that takes a flag, but its editor settings are written out
        /// separately here.
        /// </summary>
        public JSONArray GetCompareTypes()
        {
            JSONArray compares = new JSONArray();
            var lstCompare = this.CompareTypes.OrderBy(p => p.GroupID).ThenBy(p => Convert.ToInt32(p.Seq));
            foreach (var type in lstCompare)
            {
                JSONObject compareItem = new JSONObject();
                compareItem.Put("ID", type.Id);
                compareItem.Put("Name", type.Name);
                compareItem.Put("InputCtlType", type.InputCtlType);
                compareItem.Put("DataSouceType", type.DataSourceType);
                compareItem.Put("DataFieldIndex", type.DataFieldIndex);
                compareItem.Put("NeedInput", type.NeedInput);
                compareItem.Put("GroupID", type.GroupID);
                if ((type.Value.Equals("TODAYBEFORE", StringComparison.OrdinalIgnoreCase))
                    || (type.Value.Equals("TODAYAFTER", StringComparison.OrdinalIgnoreCase))
                    || (type.Value.Equals("TODAYIN", StringComparison.OrdinalIgnoreCase))
                    || (type.Value.Equals("TODAYBEFOREDAYSBEFORE", StringComparison.OrdinalIgnoreCase))
                    || (type.Value.Equals("TODAYBEFOREDAYSAFTER", StringComparison.OrdinalIgnoreCase))
                    || (type.Value.Equals("TODAYAFTERDAYSBEFORE", StringComparison.OrdinalIgnoreCase))
                    || (type.Value.Equals("TODAYAFTERDAYSAFTER", StringComparison.OrdinalIgnoreCase))
                    || (type.Value.Equals("DAYBEFORETODAY", StringComparison.OrdinalIgnoreCase)))
                {
                    JSONObject editorItem = new JSONObject();
                    editorItem.Put("xtype", "numberfield");
                    editorItem.Put("decimalIntLength", 4);
                    editorItem.Put("decimalPrecision", 0);
                    editorItem.Put("maxValue", 9999);
                    editorItem.Put("minValue", 0);
                    compareItem.Put("Editor", editorItem);
                }
                if (type.Value.Equals("MONTH", StringComparison.OrdinalIgnoreCase))
                {
                    JSONObject editorItem = new JSONObject();
                    editorItem.Put("xtype", "datefield");
                    editorItem.Put("showEditButton", true);
                    editorItem.Put("editable", true);
                    editorItem.Put("format", "yyyy-MM");
                    editorItem.Put("displayFormatString", "yyyy-MM");
                    editorItem.Put("mask", "yyyy-MM");
                    editorItem.Put("maxValue", "9999-12");
                    editorItem.Put("minValue", "1900-01");
                    editorItem.Put("isuseregion", false);
                    editorItem.Put("isShowDropDown", true);
                    editorItem.Put("compareType", "3");
                    compareItem.Put("Editor", editorItem);
                }
                else if (type.Value.Equals("YEAR", StringComparison.OrdinalIgnoreCase))
                {
                    JSONObject editorItem = new JSONObject();
                    editorItem.Put("xtype", "datefield");
                    editorItem.Put("showEditButton", true);
                    editorItem.Put("editable", true);
                    editorItem.Put("format", "yyyy");
                    editorItem.Put("displayFormatString", "yyyy");
                    editorItem.Put("mask", "yyyy");
                    editorItem.Put("maxValue", "9999");
                    editorItem.Put("minValue", "1900");
                    editorItem.Put("isuseregion", false);
                    editorItem.Put("isShowDropDown", true);
                    editorItem.Put("compareType", "3");
                    compareItem.Put("Editor", editorItem);
                }
                compares.Add(compareItem);
            }
            return compares;
        }

        public CompareType GetCompareTypesByID(string compareID)
        {
            // This is a linear scan in list order. String == is ordinal and case-sensitive, so
            // "Equal" does not match "EQUAL", and when an Id appears more than once the first one
            // added wins.
            foreach (CompareType compare in this.CompareTypes)
            {
                if (compare.Id == (string)compareID)
                {
                    return compare;
                }
            }
            // A miss returns a fresh default CompareType rather than null, so callers cannot
            // detect a missing Id by testing for null, and each miss yields a new instance.
            return new CompareType();
        }

        /// <summary>
        /// 批量添加
        /// </summary>
        /// <param name="compareTypeList">比较类型</param>
        public void AddCompareType(List<CompareType> compareTypeList)
        {
            // A null list throws. List.Contains relies on CompareType's Equals, so that method
            // decides what counts as a duplicate. Because CompareTypes grows as items are added, a
            // repeat inside compareTypeList is skipped as well.
            foreach (var item in compareTypeList)
            {
                if (!CompareTypes.Contains(item))
                {
                    this.AddCompareType(item);
                }
            }
        }

        #endregion

    }
}
