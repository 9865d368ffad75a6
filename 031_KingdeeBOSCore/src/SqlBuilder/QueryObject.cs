/*
 * Holds the parts of one SQL query as separate strings (select list, from, where, group by, order
 * by), along with paging values and a dynamic object type. The extension methods in
 * QueryUtilExtend assemble these parts into a plain or paged statement. GetSelectFieldName maps a
 * field key to its database expression. It does so by reading the SelectFieldAttribute on the
 * properties of DynamicObjectType.
 */
using System; 
using System.Collections.Generic; 
using System.Linq; 
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.Metadata;

namespace Kingdee.BOS.Core.SqlBuilder
{ 
    #region QueryObject 
    [Serializable]
    public class QueryObject
    {
        /// <summary>
        /// 取前多少行
        /// </summary>
        private int topRowCount;
        /// <summary>
        /// 取前多少行
        /// </summary>
        public int TopRowCount
        {
            get { return topRowCount; }
            set { topRowCount = value; }
        }

        /// <summary>
        /// FROM***SQL语句
        /// </summary>
        public string SQLFrom
        {
            set;
            get;
        }


       /// <summary>
        /// SELECT***SQL语句
       /// </summary>
        public string SQLSelect
        {
            set;
            get;
        }

        /// <summary>
        /// 第一次select语句，包含Hint，当HintString为Null时不包换
        /// </summary>
        public string SQLFields
        {
            // Becomes the outer select list of the paged query built by ToSplitPageSqlQueryString,
            // so it must name columns of the inner result.
            set;
            get;
        }

        

        /// <summary>
        /// WHERE***SQL语句
        /// </summary>
        public string SQLWhere
        {
            set;
            get;
        }

        /// <summary>
        /// OrderBye  SQL
        /// </summary>
        public string SQLOrderBy
        {
            set;
            get;
        }

        /// <summary>
        /// GROUP BY***SQL语句
        /// </summary>
        public string SQLGroupBy
        {
            set;
            get;
        }
       
        /// <summary>
        /// IsDistincted增加distincted
        /// </summary>
        public bool IsDistincted
        {
            set;
            get;
        }

        /// <summary>
        /// 起始行
        /// </summary>
        public int StartRow
        {
            // Zero-based offset: ToSplitPageSqlQueryString keeps rows numbered StartRow+1 to
            // StartRow+Limit, so StartRow 20 with Limit 10 gives rows 21 to 30.
            set;
            get;
        }

        /// <summary>
        /// 每页显示行数
        /// </summary>
        public int Limit
        {
            // Zero or less makes ToSplitPageSqlQueryString return the unpaged query.
            set;
            get;
        }

        /// <summary>
        /// 各表引用的别名
        /// </summary>
        public Dictionary<string, string> DicTableAlias { get; set; }

        /// <summary>
        /// 动态对象类型
        /// </summary>
        public DynamicObjectType DynamicObjectType { get; set; }
       

        public QueryObject()
        {
            // Zero means no TOP clause; the query builders add TOP only for a positive count.
            TopRowCount = 0;
        }

        
        /// <summary>
        /// Throws when DynamicObjectType is null or no attribute matches. Keys compare ignoring
        /// case, so "fbillno" matches an attribute with Key "FBillNo", and the first matching
        /// property wins.
        /// </summary>
        public string GetSelectFieldName(string Key)
        {
            if (DynamicObjectType == null)
            {
                throw new KDException("DynamicObjectTypeCreateFailed", ResManager.LoadKDString("查询对象的实体类型未创建", "002024030011845", SubSystemType.BOS));
            }
            foreach (DynamicProperty oProperty in DynamicObjectType.Properties)
            {
                // Each property is cast to DynamicMetadata, and only the first
                // SelectFieldAttribute declared on it is read; inherited attributes are not
                // searched.
                SelectFieldAttribute selectFieldAttribute = (SelectFieldAttribute)((DynamicMetadata)oProperty).GetCustomAttributes(typeof(SelectFieldAttribute), false).FirstOrDefault();
                if (selectFieldAttribute != null && StringUtils.EqualsIgnoreCase(selectFieldAttribute.Key, Key))
                {
                    return selectFieldAttribute.FieldName;
                }
            }
            throw new KDException("KeyNotFind", ResManager.LoadKDString("字段未找到", "002024030011848", SubSystemType.BOS));
        }
    }
    #endregion

    /// <summary>
    /// 动态字段定义
    /// </summary>
    [Serializable]
    public class SelectFieldAttribute
    {
        /// <summary>
        /// 动态字段的名称
        /// </summary>
        public string Key { get; set; }
        /// <summary>
        /// 动态字段对应的数据库的表达式
        /// </summary>
        public string FieldName { get; set; }
    }
} 
