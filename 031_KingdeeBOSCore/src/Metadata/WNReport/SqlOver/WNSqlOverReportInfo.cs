/*
 * Holds the layout settings of a report: the main data source, the data sources in use, the
 * relations joining them, the main style with its group and chart options, a binary layout and the
 * bound columns. Lists and bytes are not persisted directly. The string properties DataSrcKeys,
 * BindingCols and Layout carry them as JSON or Base64 and rebuild them when set.
 * WNDatasourceRelation joins one column of a parent data source to one column of a child.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.Metadata.WNReport.SqlOver
{
    [Serializable]
	public class WNSqlOverReportInfo
	{
        /// <summary>
        /// Relations start empty; the setter stores the given list, including null.
        /// </summary>
        private List<WNDatasourceRelation> _Relations = new List<WNDatasourceRelation>();

		public WNSqlOverReportInfo()
		{
			BindingColumns = new List<string>();
            DatasourceKeys = new List<string>();
		}

        [SimpleProperty]
        public string MainDatasourceKey
        { get; set; }

        public List<String> DatasourceKeys
        { get; set; }

        [SimpleProperty]
        public string DataSrcKeys
        { 
            get 
            {
                // Serialized on every read, so the text always matches the current list.
                return KDObjectConverter.SerializeObject(DatasourceKeys);
            }
            set
            {
                // Setting the text replaces the whole list with a new one.
                DatasourceKeys = KDObjectConverter.DeserializeObject<List<string>>(value);
            } 
        }
        /// <summary>
        /// 数据源关系
        /// </summary>
        [CollectionProperty]
        public List<WNDatasourceRelation> Relations
        {
            get { return _Relations; }
            set
            {
                _Relations = value;
            }
        }

        [SimpleProperty]
        public BOSEnums.Enu_ReportMainStyle ReportMainStyle
        { get; set; }

        [SimpleProperty]
        public WNSqlOverGroupInfo GroupInfo
        { get; set; }

        [SimpleProperty]
        public WNSqlOverChartInfo ChartInfo
        { get; set; }

        [SimpleProperty]
        public WNSqlOverChartListInfo ChartListInfo
        { get; set; }

        public byte[] DevLayout
        { get; set; }

        [SimpleProperty]
        public string Layout
        {
            get
            {
                // Base64 form of the layout bytes, e.g. bytes 1, 2, 3 give "AQID". Null stays null
                // in both directions, and text that is not valid Base64 makes the setter throw
                // FormatException.
                return DevLayout == null ? null : System.Convert.ToBase64String(DevLayout);
            }
            set
            {
                DevLayout = value == null ? null : System.Convert.FromBase64String(value);
            }
        }

        public List<string> BindingColumns
        { get; set; }

        [SimpleProperty]
        public string BindingCols
        { 
            get
            {
                return KDObjectConverter.SerializeObject(BindingColumns);
            }
            set
            {
                // Same JSON round-trip as DataSrcKeys, here for BindingColumns.
                BindingColumns = KDObjectConverter.DeserializeObject<List<string>>(value);
            } 
        }

        [SimpleProperty]
        public string SimpleSqlRptFormId
        { get; set; }

        /// <summary>
        /// 复制对象
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            return ObjectUtils.CreateCopy(this);
        }
    }

    /// <summary>
    /// 描述
    /// </summary>
    [Serializable]
    public class WNDatasourceRelation : ICloneable
    {
        public WNDatasourceRelation()
        {

        }

        /// <summary>
        /// 带参的构造函数
        /// 用于构造Relation的实例
        /// </summary>
        public WNDatasourceRelation(string parentDatasourceKey, string parentColumnKey, string childDatasourceKey, string childColumnKey)
        {
            // Each relation made through this constructor gets a fresh GUID as its name, so two
            // relations over the same columns still differ by name. The parameterless constructor
            // leaves the name null.
            RelationName = Guid.NewGuid().ToString();
            ParentDatasourceKey = parentDatasourceKey;
            ParentColumnKey = parentColumnKey;
            ChildDatasourceKey = childDatasourceKey;
            ChildColumnKey = childColumnKey;
        }

        [SimpleProperty(true)]
        public string RelationName
        { get; set; }

        /// <summary>
        /// 主数据源
        /// </summary>
        [SimpleProperty]
        public string ParentDatasourceKey
        { get; set; }
        /// <summary>
        /// 主数据源关联字段
        /// </summary>
        [SimpleProperty]
        public string ParentColumnKey
        { get; set; }
        /// <summary>
        /// 下级数据源
        /// </summary>
        [SimpleProperty]
        public string ChildDatasourceKey
        { get; set; }
        /// <summary>
        /// 下级数据源关联字段
        /// </summary>
        [SimpleProperty]
        public string ChildColumnKey
        { get; set; }

        /// <summary>
        /// 复制对象
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            return ObjectUtils.CreateCopy(this);
        }
    }
}
