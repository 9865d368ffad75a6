using System;
using System.Collections.Generic;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.List.PlugIn.Args
{
    /// <summary>
    /// 列表取数参数
    /// </summary>
    public class FilterArgs : AbstractListArgs
    {
        private List<string> _AppendLoadFieldList;

        /// <summary>
        /// 取数过滤条件
        /// </summary>
        public string FilterString { get; set; }

        /// <summary>
        /// 快速过滤过滤条件
        /// </summary>
        public string QuickFilterString { get; set; }

        /// <summary>
        /// 分录汇总过滤条件
        /// </summary>
        public string EntrySummaryFilterString { get; set; }

        /// <summary>
        /// 表头统计过滤条件
        /// </summary>
        public string HeadSummaryFilterString { get; set; }

        /// <summary>
        /// 动态实体字段里含有表达式，过滤时需要得到真实字段进行过滤
        /// </summary>
        public Dictionary<string, FieldExpression> FieldExpressions { get; set; }

        /// <summary>
        /// 排序字段
        /// </summary>
        public string SortString { get; set; }

        /// <summary>
        /// 业务流程过滤条件
        /// </summary>
        public string StatusFilterString { get; set; }

        /// <summary>
        /// 附加取数字段
        /// </summary>
        public List<string> AppendLoadFieldList
        {
            get
            {
                // Created lazily on first read, so callers can add fields without checking for
                // null; the property never returns null.
                if (_AppendLoadFieldList == null)
                {
                    _AppendLoadFieldList = new List<string>();
                }
                return _AppendLoadFieldList;
            }
        }

        /// <summary>
        /// 列表设置列
        /// </summary>
        public List<ColumnField> ColumnFields { get; private set; }

        /// <summary>
        /// 辅助资料过滤范围
        /// </summary>
        public List<FilterEntity> SelectedEntities { get; set; }

        /// <summary>
        /// 附加扩展表数
        /// </summary>
        public List<ExtJoinTableDescription> ExtJoinTables { get; set; }

        /// <summary>
        /// 计算列需要Sql参数
        /// </summary>
        public List<SqlParam> SqlParams { get; set; }

        /// <summary>
        /// 自定义过滤条件
        /// 存放GridFilter条件
        /// 参考 内部客户端 FilterVisit的ConvertFilterGridType方法 
        /// 后台组织如下C#代码
        /// result["FFormId"] = (long)12917;
        /// result[DataFields.Name] = "12917";
        /// result[DataFields.Value] = "12917";
        /// result[DataFields.Comparison] = "eq";
        /// result[DataFields.Type] = "auto";
        /// result.Add("FieldCaption", "评估模型ID");
        /// result.Add("EditType", "integer");
        /// result.Add("ComboItems", new List object>());
        /// 最后组织RestClient的请求参数；如：
        /// JObject data = new JObject();
        /// data.Add("GridFilter", filterGridArray);
        /// </summary>
        public DynamicObject CustomFilter { get; set; }

        /// <summary>
        /// SqlType 查询类型
        /// <see cref="SQLType"/>
        /// </summary>
        public int SQLType { get; set; }

        /// <summary>
        /// 禁用数据权限条件
        /// 正常情况关闭数据权限，需要特别慎重就给最终SQL再拼接sqlRule
        /// </summary>
        public bool DisableDataRule { get; set; }
        
        /// <summary>
        /// Leaves ColumnFields null; only the other constructor sets it.
        /// </summary>
        public FilterArgs()
        {
            this.ExtJoinTables = new List<ExtJoinTableDescription>();
            this.SqlParams = new List<SqlParam>();
            //列表基本取数场景，由于物理分页（limit）引起的数据会出现混乱问题，所以此处强制设置查询类型
            this.SQLType = 2;
            
            // Lookups by field key ignore case, so "FName" and "fname" hit the same entry.
            this.FieldExpressions = new Dictionary<string, FieldExpression>(StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// 列表取数参数构造方法
        /// </summary>
        /// <param name="columnFields">需要取数的列集合</param>
        public FilterArgs(List<ColumnField> columnFields)
        {
            this.ColumnFields = columnFields;
            this.ExtJoinTables = new List<ExtJoinTableDescription>();
            this.SqlParams = new List<SqlParam>();
            //列表基本取数场景，由于物理分页（limit）引起的数据会出现混乱问题，所以此处强制设置查询类型
            this.SQLType = 2;
            this.FieldExpressions = new Dictionary<string, FieldExpression>(StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// 追加过滤条件
        /// </summary>
        /// <param name="queryFilter">过滤条件</param>
        /// <param name="linkSymbol">连接符 and or</param>
        public void AppendQueryFilter(string queryFilter,string linkSymbol)
        {
            // An empty filter is ignored, so the existing FilterString is left unchanged.
            if (StringUtils.IsEmpty(queryFilter)) return;

            // With no existing filter the new one is taken as is, with no brackets or link word.
            if (StringUtils.IsEmpty(this.FilterString))
            {
                FilterString = queryFilter;
                return;
            }
            // Both sides are bracketed so that an OR inside either part cannot change the other.
            // For example, "A" then "B or C" with AND gives "(A) AND (B or C)".
            FilterString = string.Format("({0}) {2} ({1})", FilterString, queryFilter,linkSymbol);
        }

        /// <summary>
        /// 追加过滤条件
        /// </summary>
        /// <param name="queryFilter">过滤条件</param>
        public void AppendQueryFilter(string queryFilter)
        {
            // Uses AND, so each appended filter narrows the result.
            this.AppendQueryFilter(queryFilter, "AND");
        }

        /// <summary>
        /// 追加排序
        /// </summary>
        /// <param name="orderby"></param>
        public void AppendQueryOrderby(string orderby)
        {
            // With no existing sort, orderby is taken as is, even when it is null or blank.
            if (string.IsNullOrWhiteSpace(this.SortString))
            {
                this.SortString = orderby;
                return;
            }
            if (!string.IsNullOrWhiteSpace(orderby))
            {
                // The new sort is added after the old one, so earlier sort keys keep priority. For
                // example, "FDate" then "FBillNo" gives "FDate,FBillNo".
                this.SortString = string.Format("{0},{1}", this.SortString, orderby);
            }
        }
    }
}
