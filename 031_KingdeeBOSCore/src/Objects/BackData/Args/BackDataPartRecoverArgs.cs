/*
 * Carries the input and results of a partial recovery for specific forms. Every collection has a
 * private setter and is created in the constructor, so plugins fill these instances instead of
 * replacing them.
 */
using Kingdee.BOS.Core.BackData;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Objects.BackData.Args
{
    /// <summary>
    /// 部分反归档，入参参数
    /// </summary>
    [Serializable]
    public class BackDataPartRecoverArgs
    {
        /// <summary>
        /// 执行请求的用户上下文
        /// </summary>
        public Context Context { get; set; }

        /// <summary>
        /// 实际执行的任务计划的结束时间
        /// </summary>
        public DateTime EndDate { get; set; }

        /// <summary>
        /// 校验结果
        /// </summary>
        public Dictionary<string, bool> CheckResults { get; private set; }

        /// <summary>
        /// 表标识集合：key-单据标识、value-表名、字段名、主键值、归档日期、归档来源任务计划
        /// <para>上述字段搜集，只取用“部分反归档接口”归档实际所使用的字段，目的为了性能高效</para>
        /// </summary>
        public Dictionary<string, Dictionary<string, string>> FormDataIds { get; private set; }


        /// <summary>
        /// 指定单据的数据反归档失败时返回的提示信息
        /// </summary>
        public List<BackDataPartRecoverErrorMsg> ErrorMessages { get; private set; }

        /// <summary>
        /// 归档表信息，存储归档执行的相关信息
        /// </summary>
        public Dictionary<string, List<BackDataTable>> BackDataTables { get; private set; }

        /// <summary>
        /// The dictionaries are created with case-insensitive keys and ErrorMessages starts as an
        /// empty list, so none of the four collections is ever null.
        /// </summary>
        public BackDataPartRecoverArgs()
        {
            // Keys are compared case-insensitively, so "AbC" and "abc" refer to the same entry.
            // This also applies to FormDataIds and BackDataTables.
            this.CheckResults = new Dictionary<string, bool>(StringComparer.OrdinalIgnoreCase);
            this.ErrorMessages = new List<BackDataPartRecoverErrorMsg>();
            this.FormDataIds = new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);
            this.BackDataTables=new Dictionary<string, List<BackDataTable>>(StringComparer.OrdinalIgnoreCase);
        }
    }
}
