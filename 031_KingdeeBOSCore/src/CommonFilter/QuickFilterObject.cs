/*
 * Quick filter built on FilterObject. Fields added with AddQuickFilterField become filter rows,
 * joined by AND or OR according to AndFilterrowLogic, whenever the stored settings leave no rows.
 * GetFilterRows then writes the trimmed search keyword into each row whose field key is FNumber
 * before producing JSON. GetAllFilterFieldList returns quick-filter JSON for the panel fields
 * whose column names also appear in the full field list, and BuildFilterSQL passes the object to
 * FilterSqlBuilder.
 */
using Kingdee.BOS.JSON;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.Core.CommonFilter
{
    /// <summary>
    /// 快速过滤
    /// </summary>
    [Serializable]
    public class QuickFilterObject : FilterObject
    {
        /// <summary>
        /// Pending quick-filter fields in the order they were added. They become rows only through
        /// BuildFilterRows.
        /// </summary>
        private List<QuickFilterField> _quickFilterField = new List<QuickFilterField>();

        /// <summary>
        /// 快速过滤按行的过滤规则（AND还是OR）
        /// </summary>
        public bool AndFilterrowLogic { get; set; }

        /// <summary>
        /// 关键字快速查询内容
        /// </summary>
        public string SearchKeyWord { get; set; }

        public QuickFilterObject() : base()
        {
            //默认为And规则
            AndFilterrowLogic = true;
        }

        /// <summary>
        /// Takes the parent's full field list and filter metadata, so GetAllFilterFieldList checks
        /// against the same fields as the parent.
        /// </summary>
        public QuickFilterObject(FilterObject parentFilterObject)
            : base()
        {
            this._allFilterFieldList = parentFilterObject.AllFilterFieldList;
            this.FilterMetaData = parentFilterObject.FilterMetaData;

            //默认为And规则
            AndFilterrowLogic = true;
        }

        ///<summary>
        ///构建条件查询最终sql语句
        ///</summary>
        ///<param name="ctx">用户上下文环境</param>
        ///<returns>条件查询sql语句</returns>
        protected override string BuildFilterSQL(Context ctx, DateTime? now = default(DateTime?))
        {
            // Gives the builder this object's blank-splitting switch and special characters, and
            // returns its SQL unchanged.
            FilterSqlBuilder sqlBuilder = new FilterSqlBuilder(ctx, now, this.IgnoreOracleNLSCOMP)
            {
                BlankSplitQueryEnabled = this.BlankSplitQueryEnabled, //是否支持空格拆分内容
                SpecialChars = this.SpecialChars
            };

            string sql = sqlBuilder.BuildFilterSQL(this, true, true);
            return sql;
        }

        /// <summary>
        /// 设置快速过滤的字段
        /// </summary>
        /// <param name="quickFilterField">导航栏过滤字段名</param>
        public void AddQuickFilterField(QuickFilterField quickFilterField)
        {
            this._quickFilterField.Add(quickFilterField);
        }

        /// <summary>
        /// Empties the pending fields before reapplying an empty setting, so the rebuild in
        /// SetJsonSetting has no quick fields to turn into rows.
        /// </summary>
        public void ClearQuickFilterField()
        {
            this._quickFilterField.Clear();
            SetJsonSetting("");
        }

        protected override void SetJsonSetting(string jsonString)
        {
            base.SetJsonSetting(jsonString);
            //如果json里的字段列表为空
            //需要先根据_quickFilterField的列表构建出对应的FilterColumns
            if (this.FilterRows.Count == 0)
            {
                BuildFilterRows();
            }
        }

        /// <summary>
        /// Appends one row per pending field, in order, to FilterRows without clearing it, so both
        /// callers run it only while the row list is empty.
        /// </summary>
        private void BuildFilterRows()
        {
            foreach (var quickFilterField in _quickFilterField)
            {
                var filterField = GetFilterField(quickFilterField.FieldName);
                // Wraps the entity key in commas so the match is on whole keys, ignoring case. For
                // example, ",FEntity," is found in ",FBillHead,FEntity," but not in ",FEntityA,".
                var compareKey = ($",{filterField.EntityKey},");
                //不传递selectedEntities，相当于空，不做任何过滤
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(selectedEntities) && selectedEntities.IndexOf(compareKey, StringComparison.OrdinalIgnoreCase) < 0)
                {
                    continue;
                }

                FilterRow filterColumn = new FilterRow();
                filterColumn.FilterField = filterField;
                // Uses the comparison type whose Id matches the requested one, ignoring case. If
                // none matches it falls back to the first one offered, and it stays null when the
                // field offers none.
                filterColumn.CompareType = filterField.CompareType.FirstOrDefault(o => o.Id.EqualsIgnoreCase(quickFilterField.CompareType));
                if (filterColumn.CompareType == null)
                {
                    filterColumn.CompareType = filterField.CompareType.FirstOrDefault();
                }
                filterColumn.Logic = AndFilterrowLogic ? LogicOperate.AND : LogicOperate.OR;
                this.FilterRows.Add(filterColumn);
            }
        }

        public override JSONArray GetAllFilterFieldList()
        {
            JSONArray fieldRows = new JSONArray();
            // Collects column names from the full field list, compared ignoring case, so "FDate"
            // and "FDATE" count as the same column.
            System.Collections.Generic.HashSet<string> listColumns = new System.Collections.Generic.HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (FilterField filterField in this._allFilterFieldList)
            {
                if (!listColumns.Contains(filterField.FieldName))
                    listColumns.Add(filterField.FieldName);
            }
            // Output follows the order of _filterFieldList. Entries with a null or empty column
            // name, or with a column missing from the full list, are skipped.
            foreach (FilterField filterField in this._filterFieldList)
            {

                if (filterField.FieldName != null && filterField.FieldName != "")
                {
                    if (listColumns.Contains(filterField.FieldName))
                        fieldRows.Add(filterField.GetQuickFilterJSONObject());
                }
            }
            listColumns = null;
            return fieldRows;
        }

        public override JSONArray GetFilterRows()
        {
            var jsonRows = new JSONArray();
            // Rows are also built here when none exist yet.
            if (this.FilterRows == null || this.FilterRows.Count == 0)
            {
                BuildFilterRows();
            }
            //快速过滤，key值取自输入框内容
            string searchKeyWords = string.Empty;
            if (!string.IsNullOrWhiteSpace(SearchKeyWord))
            {
                // Removes percent signs before trimming, so " %abc% " becomes "abc". A null or
                // whitespace keyword leaves the empty string.
                searchKeyWords = SearchKeyWord.Replace("%", "").Trim();
            }
            foreach (var row in this.FilterRows)
            {
                //对于key的快速过滤规则需要动态传输进来
                if (row.FilterField.Key.EqualsIgnoreCase("FNumber"))
                {
                    // Overwrites whatever value the row held on every call, so the current keyword
                    // replaces any earlier one.
                    row.Value = searchKeyWords;
                }
                var jsonRow = row.ToJSONObject();
                jsonRows.Add(jsonRow);
            }
            return jsonRows;

        }
    }
}
