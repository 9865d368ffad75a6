/*
 * Carries one query's filter, sort, grouping, column and entity choices between the list or report
 * code that builds a query and the code that runs it. SQLFilterParameter adds SQL filter rows,
 * summary fields and its own scheme entity. Every constructor runs the virtual InitVariant, which
 * the subclass extends, so the core strings and lists start out non-null. AppendQueryFilter and
 * AppendQueryOrderby merge extra conditions into the existing strings. Clone gives a shallow copy,
 * and GetSelectedEntryEntity caches its answer until SelectedEntities is replaced.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.CommonFilter
{
    [Serializable]
    public class FilterParameter : ICloneable
    {
        //gridview过滤 存档用
        public Dictionary<string, object> CustomOption { get; set; }

        public SchemeEntity SchemeEntity { get; set; }

        /// <summary>
        /// 用户自定义过滤条件
        /// </summary>
        public DynamicObject CustomFilter { get; set; }

        public List<long> IsolationOrgList { get; set; }
        public Dictionary<string, object> SelectedGroupIds { get; set; }
        public string SortString { get; set; }
        public string GroupbyString { get; set; }
        public List<ColumnField> ColumnInfo { get; set; }
        public List<FilterRow> FilterRows { get; set; }
        /// <summary>
        /// InitVariant never assigns BatchFilterRows, SummaryRows, QuickFilter, CustomFilter or the
        /// extra filter strings, so these stay null until a caller sets them.
        /// </summary>
        public List<FilterRow> BatchFilterRows { get; set; }
        public List<SortRow> SortRows { get; set; }
        public List<SummaryField> SummaryRows { get; set; }

        private List<FilterEntity> _selectedEntities;

        /// <summary>
        /// This caches the result of GetSelectedEntryEntity. Replacing SelectedEntities clears it,
        /// but adding to or removing from the existing list in place does not.
        /// </summary>
        private FilterEntity _selectedEntryEntity;

        public List<FilterEntity> SelectedEntities
        {
            get { return _selectedEntities; }
            set
            {
                _selectedEntities = value;
                // Dropping the cache here stops GetSelectedEntryEntity from returning an entity
                // from the previous selection.
                _selectedEntryEntity = null;
            }
        }

        public string StatusFilterString { get; set; }

        private string _FilterString;

        public string FilterString
        {
            get
            {
                return _FilterString;
            }
            set
            {
                _FilterString = value;
            }
        }

        public string QuickFilterString { get; set; }
        public string BatchFilterString { get; set; }

        /// <summary>
        /// 批量过滤时，批量过滤数据的临时表名
        /// </summary>
        public string BatchFilterTempTableName { get; set; }

        /// <summary>
        /// 初始化变量
        /// </summary>
        protected virtual void InitVariant()
        {
            // The base constructor calls this before any subclass constructor body runs, so an
            // override may only touch its own fields. SQLFilterParameter's override just creates a
            // list.
            this.FilterString = string.Empty;
            this.GroupbyString = string.Empty;
            this.SortString = string.Empty;
            this.BatchFilterString = string.Empty;
            this.SelectedGroupIds = new Dictionary<string, object>();
            this.ColumnInfo = new List<ColumnField>();
            this.FilterRows = new List<FilterRow>();
            this.SelectedEntities = new List<FilterEntity>();
            this.SortRows = new List<SortRow>();
            this.IsolationOrgList = new List<long>();
            //gridview过滤 存档用
            this.CustomOption = new Dictionary<string, object>();
        }

        /// <summary>
        /// The defaults from InitVariant are set first and then overwritten, so passing null for
        /// any argument replaces the empty default with null.
        /// </summary>
        public FilterParameter(string filterString, string sortString, string groupbyString, List<ColumnField> columnInfo)
            : this()
        {
            this.FilterString = filterString;
            this.SortString = sortString;
            this.GroupbyString = groupbyString;
            this.ColumnInfo = columnInfo;
        }

        public FilterParameter(string filterString, Object[] filterParameters)
            : this()
        {
            // Only the filter string is taken from the arguments; every other member keeps its
            // InitVariant default.
            this.FilterString = filterString;
        }

        public FilterParameter()
        {
            this.InitVariant();
        }

        /// <summary>
        /// 添加自定义过滤条件
        /// </summary>
        /// <param name="queryFilter"></param>
        public void AppendQueryFilter(string queryFilter)
        {
            // A null or empty condition leaves FilterString unchanged.
            if (queryFilter == null || queryFilter.Length == 0)
                return;

            // Example: FilterString "A=1" plus "B=2 or C=3" gives "(A=1) and (B=2 or C=3) ". The
            // parentheses stop an "or" in either part from binding across the other condition.
            if (FilterString == null || FilterString.Length == 0)
                FilterString = queryFilter;
            else
                FilterString = "(" + FilterString + ") and (" + queryFilter + ") ";

            return;
        }

        /// <summary>
        /// 重载Equals方法。默认object.Equals(this,obj)会比较实例内存地址，改为比较实例属性值。

        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            if (null == obj)
                return false;

            if (obj is FilterParameter)
            {
                FilterParameter temp = (FilterParameter)obj;
                // The three strings and the four lists must be non-null on both sides. Lists are
                // compared element by element in order, so the same items in a different order
                // count as different. Other members, such as QuickFilterString, BatchFilterString
                // or SQLFilterRows, are not compared.
                if (!this.FilterString.Equals(temp.FilterString))
                    return false;//过滤条件不同
                if (!this.FilterString.Equals(temp.FilterString))
                    return false;
                if (!this.GroupbyString.Equals(temp.GroupbyString))
                    return false;
                if (!this.SortString.Equals(temp.SortString))
                    return false;//排序条件不同
                if (this.ColumnInfo.Count != temp.ColumnInfo.Count)
                    return false;//排除列条件不同
                for (int index = 0; index < this.ColumnInfo.Count; index++)
                {
                    if (!this.ColumnInfo[index].Equals(temp.ColumnInfo[index]))
                        return false;
                }
                if (this.FilterRows.Count != temp.FilterRows.Count)
                    return false;//过滤条件不同
                for (int index = 0; index < this.FilterRows.Count; index++)
                {
                    if (!this.FilterRows[index].Equals(temp.FilterRows[index]))
                        return false;
                }
                if (this.SortRows.Count != temp.SortRows.Count)
                    return false;//排序条件不同
                for (int index = 0; index < this.SortRows.Count; index++)
                {
                    if (!this.SortRows[index].Equals(temp.SortRows[index]))
                        return false;
                }
                if (this._selectedEntities.Count != temp.SelectedEntities.Count)
                    return false;//单据体不同
                for (int index = 0; index < this._selectedEntities.Count; index++)
                {
                    if (!this._selectedEntities[index].Equals(temp.SelectedEntities[index]))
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
        /// 重载GetHashCode方法
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public void AppendQueryOrderby(string orderby)
        {
            // If the current sort is blank, the new text replaces it as given, even when that text
            // is blank. Otherwise a non-blank value is appended after a comma: "FBillNo DESC" plus
            // "FID" gives "FBillNo DESC,FID".
            if (string.IsNullOrWhiteSpace(this.SortString))
            {
                this.SortString = orderby;
            }
            else if (!string.IsNullOrWhiteSpace(orderby))
            {
                this.SortString = string.Format("{0},{1}", this.SortString, orderby);
            }
        }

        public bool ForceReresh { get; set; }

        //添加一个Clone,目的是解决ListSelRow,ListData,ListSummaryData 对参数修改导致互相影响

        public object Clone()
        {
            // MemberwiseClone copies references. The clone therefore shares lists, dictionaries
            // and the scheme with the original: assigning a new list to the clone leaves the
            // original alone, but adding items to a shared list shows in both.
            return base.MemberwiseClone();
        }

        //gridview过滤添加 快速过滤存档
        public Dictionary<string, object> QuickFilter { get; set; }

        /// <summary>
        ///  获取选择的单据体信息的key ,只有选择了单据体时才返回结果，即查询所有基本信息时 返回null
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public FilterEntity GetSelectedEntryEntity(BusinessInfo info)
        {
            // A cached entity is returned without consulting info, so a later call with a
            // different BusinessInfo still gets it. A null result is not cached, so a miss repeats
            // the search on every call.
            if (_selectedEntryEntity != null)
            {
                return _selectedEntryEntity;
            }
            // This takes the first selected entity, in list order, whose key resolves in info to
            // an entry entity that is not a sub-entry entity.
            var ent = SelectedEntities.FirstOrDefault(t => IsEntryEntity(info, t));
            if (ent != null)
            {
                _selectedEntryEntity = ent;
            }
            return _selectedEntryEntity;
        }

        private bool IsEntryEntity(BusinessInfo info, FilterEntity filterEntity)
        {
            Entity entity = info.GetEntity(filterEntity.Key);
            // If GetEntity returns null, both type tests are false, so an unknown key counts as
            // not an entry entity.
            return (entity is EntryEntity) && !(entity is SubEntryEntity);
        }
    }

    [Serializable]
    public class SQLFilterParameter : FilterParameter
    {
        /// <summary>
        /// This hides the base SchemeEntity property with a separate one of the subtype. Code that
        /// holds the object as FilterParameter reads and writes the other property.
        /// </summary>
        public SQLFilterSchemeEntity SchemeEntity { get; set; }
        public List<SQLFilterRow> SQLFilterRows { get; set; }

        /// <summary>
        /// 统计字段
        /// </summary>
        public List<Kingdee.BOS.Core.Report.SummaryField> SummaryFields { get; set; }

        public SQLFilterParameter(string filterString, string sortString, string groupbyString, List<ColumnField> columnInfo) : base(filterString, sortString, groupbyString, columnInfo)
        {

        }

        public SQLFilterParameter(string filterString, Object[] filterParameters) : base(filterString, filterParameters)
        {
        }

        public SQLFilterParameter() : base()
        {
           
        }

        /// <summary>
        /// The base constructors call this override, so SQLFilterRows is non-null after any
        /// constructor.
        /// </summary>
        protected override void InitVariant()
        {
            base.InitVariant();
            this.SQLFilterRows = new List<SQLFilterRow>();
        }

        public bool UserParamDisableQueryDb { get; set; }
    }
}
