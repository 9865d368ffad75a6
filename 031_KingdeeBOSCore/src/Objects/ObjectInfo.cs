/*
 * Defines the parameter objects passed to batch base-data queries and to integrated bill creation.
 * BatchBaseDataQueryParam pairs a query builder parameter with NumberRow entries and a dictionary
 * of dynamic objects. Each NumberRow ties a base-data number to an entry row.
 * CreateIntegratedParam bundles the context with the source and target form ids and a list of
 * field keys.
 */
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Metadata;
using Newtonsoft.Json;
using Kingdee.BOS.Orm;

namespace Kingdee.BOS.Core.Objects
{
    /// <summary>
    /// 单据批量操作数据查询所需要的信息
    /// </summary>
    public class BatchBaseDataQueryParam
    {
        /// <summary>
        /// 编码集合信息
        /// </summary>
        public List<NumberRow> NumberRows { get; set; }

        /// <summary>
        /// 单据动态对象集合
        /// </summary>
        public Dictionary<string, DynamicObject> Data { get; set; }

        /// <summary>
        /// 数据查询对象
        /// </summary>
        public Kingdee.BOS.Core.SqlBuilder.QueryBuilderParemeter QueryParameter { get; set; }

        /// <summary>
        /// Sets NumberRows to an empty list, so callers can add rows right after construction. Data
        /// is left null, and the parameter is stored as given.
        /// </summary>
        public BatchBaseDataQueryParam(Kingdee.BOS.Core.SqlBuilder.QueryBuilderParemeter parameter)
        {
            if (NumberRows == null)
            {
                NumberRows = new List<NumberRow>();
            }
            this.QueryParameter = parameter;
        }
    }

    /// <summary>
    /// 编码信息
    /// </summary>
    public class NumberRow
    {
        /// <summary>
        /// 基础资料编码
        /// </summary>
        public string Number { get; set; }

        /// <summary>
        /// 分录行号
        /// </summary>
        public int Row { get; set; }

        /// <summary>
        /// Stores the number and row exactly as passed. It does no validation, so a null or empty
        /// number and any row value are accepted.
        /// </summary>
        public NumberRow(string number, int row)
        {
            this.Number = number;
            this.Row = row;
        }
    }


    /// <summary>
    /// 一体化建单需要的参数
    /// </summary>
    public class CreateIntegratedParam
    {
        public Context Context { get; set; }

        /// <summary>
        /// 首创关系-源单行内码集合
        /// </summary>
        public List<string> FieldKeys { get; set; }

        /// <summary>
        /// 关联关系-源单formid
        /// </summary>
        public string SourceFormId { get; set; }

        /// <summary>
        /// 关系关系-目标单formid
        /// </summary>
        public string TagFormId { get; set; }

        /// <summary>
        /// Assigns all four arguments directly. The list is held by reference, so later changes to
        /// the caller's list also show through FieldKeys.
        /// </summary>
        public CreateIntegratedParam(Context ctx, string sourceFormId, string tagFormId,List<string> fieldKeys)
        {
            Context = ctx;
            this.SourceFormId = sourceFormId;
            this.TagFormId = tagFormId;
            this.FieldKeys = fieldKeys;
        }
    }
}
