/*
 * Base description of a print data source: its id, metadata reference, parameters, sort items,
 * field list and post-query grouping settings. Parameters, sorts and fields are untyped lists
 * filled by subclasses, and GetParameter, GetParameters and GetSortFields cast their items back to
 * the parameter and sort types. Reading Fields merges the GroupBy names into the field list, so
 * the grouping columns are always among the requested fields. Two expression holder classes carry
 * computed-field definitions, and PrepareGroupDictionary buckets the grouped ones by group name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Kingdee.BOS.NotePrinting.Ctrl.Common.Util;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Data
{
    /// <summary>
    /// 数据源对象
    /// </summary>
    public abstract class R1PrintDataSource
    {
        //数据源参数
        //排序字段
        //绑定值
        protected IList _params = new ArrayList();
        /// <summary>
        /// Holds R1PrintDataSortItem objects. GetSortFields needs this list to be an ArrayList.
        /// </summary>
        protected IList _sorts = new ArrayList();
        /// <summary>
        /// Holds field names as strings, since the Fields getter compares GroupBy names against it
        /// with Contains.
        /// </summary>
        protected IList _fields = new ArrayList();

        // 数据源ID
        protected string _id;

        //元数据引用
        protected string _reference;

        //数据源加工后再提供给报表来使用的
        //分组排序字
        private List<string> _groupBy = new List<string>();
        //分组后要输出到REPORT的字段。
        private List<string> _groupFields = new List<string>();
        //分组统计的方式
        private int _groupStatType;
        //数据过滤条件
        private string _filterString;

        /// <summary>
        /// Exposed through StatOnceFields. Unlike the private grouping lists, subclasses can also
        /// replace it directly.
        /// </summary>
        protected List<string> _statOnceFields = new List<string>();

        /// <summary>数据源的标识，作为引用。</summary>
        public virtual string Reference
        {
            get { return _reference; }
            set { _reference = value; }
        }

        /// <summary>数据源数据的ID。</summary>
        public virtual string DataSourceId
        {
            get { return _id; }
            set { _id = value; }
        }

        /// <summary>要取的数据项列表。</summary>
        public virtual IList Fields
        {
            // Reading this property changes _fields: each GroupBy name not already present is
            // appended. For example, fields [A,B] with GroupBy [B,C] become [A,B,C] and stay that
            // way. A null field list is returned as null without merging.
            get
            {
                if (_fields == null)
                {
                    return null;
                }
                //把分组排序字段加到查询列里
                foreach (string _groupField in GroupBy)
                {
                    if (!_fields.Contains(_groupField))
                    {
                        _fields.Add(_groupField);
                    }
                }
                return _fields;
            }
            set
            {
                // Replaces the list; the group fields are merged into the new list on the next
                // read.
                _fields = value;
            }
        }

        /// <summary>查询后对结果进行分组，这是对结果集要进行分组排序的字段列表</summary>
        public virtual List<string> GroupBy
        {
            get
            {
                return _groupBy;
            }
            set
            {
                _groupBy = value;
            }
        }

        /// <summary>
        /// 分组后要用到报表上的字段，如&lt;asum&gt;Qty&lt;/asum&gt;，要求将Qty变成&lt;detail&gt;集的字段。
        /// </summary>
        public virtual List<string> GroupFields
        {
            get
            {
                return _groupFields;
            }
            set
            {
                _groupFields = value;
            }
        }

        /// <summary>
        /// 分组统计方式，即要统计（合计）结果，还是要进行选取（top n）取得结果
        /// </summary>
        public virtual int GroupStatType
        {
            get
            {
                return _groupStatType;
            }
            set
            {
                _groupStatType = value;
            }
        }

        /// <summary>
        /// 数据过滤条件
        /// </summary>
        public virtual string FilterString
        {
            get
            {
                return _filterString;
            }
            set
            {
                _filterString = value;
            }
        }

        /// <summary>
        /// 根据参数ID获取对应参数值
        /// </summary>
        /// <param name="id">参数ID</param>
        /// <returns>参数值</returns>
        public R1PrintDataParameter GetParameter(string id)
        {
            // Linear search using case-sensitive string equality. The first parameter with a
            // matching Id wins, and null is returned when none matches.
            for (int i = 0; i < _params.Count; i++)
            {
                string paramID = ((R1PrintDataParameter)_params[i]).Id;
                if (paramID == id)
                {
                    return (R1PrintDataParameter)_params[i];
                }
            }
            return null;
        }

        public R1PrintDataParameter GetParameter(int index)
        {
            // Has no range check of its own, so an index outside 0 to count-1 throws from the
            // list.
            return (R1PrintDataParameter)_params[index];
        }

        /// <summary>
        /// 获得所有参数列表
        /// </summary>
        /// <returns>参数列表</returns>
        public R1PrintDataParameter[] GetParameters()
        {
            R1PrintDataParameter[] parameters = new R1PrintDataParameter[_params.Count];
            // Copies into a new typed array, so changing the array does not change _params. Every
            // element must be an R1PrintDataParameter, or ToArray throws InvalidCastException.
            parameters = (R1PrintDataParameter[])((ArrayList)_params).ToArray(typeof(R1PrintDataParameter));
            return parameters;
        }

        /// <summary>
        /// 取得参数数量
        /// </summary>
        public virtual int GetParamCount()
        {
            return _params.Count;
        }

        /// <summary>
        /// 返回此数据源中的关联参数对象。
        /// </summary>
        /// <returns></returns>
        public R1PrintDataParameter GetAssociateParameter()
        {
            // Returns the first parameter, in list order, whose AssociatedSourceId is not empty,
            // or null when no parameter is linked to another source.
            for (int i = 0, j = GetParamCount(); i < j; i++)
            {
                R1PrintDataParameter param = GetParameter(i);
                if (!StringUtil.IsEmpty(param.AssociatedSourceId))
                {
                    return param;
                }
            }
            return null;
        }

        /// <summary>
        /// 取得一个用于日志显示的信息字符串
        /// </summary>
        public virtual string GetLogString()
        {
            // For example, id ds1 with reference ref1 gives "DS's ID: ds1, MetaDataPK: ref1"; an
            // empty reference leaves out the second part.
            StringBuilder buffer = new StringBuilder("DS's ID: ");
            buffer.Append(DataSourceId);
            if (!StringUtil.IsEmpty(Reference))
            {
                buffer.Append(", MetaDataPK: ");
                buffer.Append(Reference);
            }
            return buffer.ToString();
        }

        /// <summary>
        /// 对数据做二次统计或分组的字段
        /// </summary>
        public virtual List<string> StatOnceFields
        {
            get
            {
                return _statOnceFields;
            }
            set
            {
                _statOnceFields = value;
            }
        }

        /// <summary>
        /// 取得排序项集合。
        /// </summary>
        public R1PrintDataSortItem[] GetSortFields()
        {
            R1PrintDataSortItem[] parameters = new R1PrintDataSortItem[_sorts.Count];
            // _sorts must be an ArrayList, including any list passed to
            // SystemR1PrintDataSource.setSortFields, or the cast throws InvalidCastException.
            parameters = (R1PrintDataSortItem[])((ArrayList)_sorts).ToArray(typeof(R1PrintDataSortItem));
            return parameters;
        }

        #region New variable used for DataLogic calculator

        /// <summary>
        /// These three properties have no initializer and stay null until code in this assembly
        /// assigns them.
        /// </summary>
        internal string GroupExpression { get; set; }

        internal List<DynamicFieldExpression> DynamicFieldExpressions { get; set; }

        internal List<GroupDynamicFieldExpression> GroupFieldExpressions { get; set; }

        #endregion

    }

    /// <summary>
    /// 表达式字段
    /// </summary>
    [Serializable]
    internal class DynamicFieldExpression
    {
        /// <summary>
        /// formid?Column
        /// </summary>
        public string DynamicFieldKey { get; set; }

        /// <summary>
        /// bill.A?bill.B
        /// </summary>
        public string Expression { get; set; }

        /// <summary>
        /// Re[A,B]
        /// </summary>
        public List<string> RegexRefField { get; set; }
    }

    /// <summary>
    /// 表达式分组字段
    /// </summary>
    [Serializable]
    internal class GroupDynamicFieldExpression
    {
        /// <summary>
        /// formid?Column
        /// </summary>
        public string DynamicFieldKey { get; set; }

        /// <summary>
        /// detail?groupFieldName
        /// </summary>
        public string GroupExpression { get; set; }

        /// <summary>
        /// details.A?details.B
        /// </summary>
        public string Expression { get; set; }

        /// <summary>
        /// Re[A,B]
        /// </summary>
        public List<string> RegexRefField { get; set; }

        /// <summary>
        /// Buckets expressions by GroupExpression, keeping list order within each bucket. Null
        /// entries are skipped, and a null GroupExpression goes under the empty-string key. For
        /// example, a(g1), b(no group), c(g1) yields g1 -&gt; [a, c] and "" -&gt; [b].
        /// </summary>
        internal static Dictionary<string, IList<GroupDynamicFieldExpression>> PrepareGroupDictionary(List<GroupDynamicFieldExpression> groupExpList)
        {
            Dictionary<string, IList<GroupDynamicFieldExpression>> result = new Dictionary<string, IList<GroupDynamicFieldExpression>>();

            string groupName;
            foreach (var g in groupExpList)
            {
                if (g == null) continue;

                groupName = (g.GroupExpression == null) ? string.Empty : g.GroupExpression;
                if (!result.ContainsKey(groupName))
                    result[groupName] = new List<GroupDynamicFieldExpression>();
                result[groupName].Add(g);
            }

            return result;
        }
    }
}
