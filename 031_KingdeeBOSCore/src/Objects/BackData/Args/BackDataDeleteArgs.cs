/*
 * Lists the primary keys to delete after archiving, by table, in both single-key and composite-key
 * form. The constructor leaves both dictionaries null.
 */
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Objects.BackData.Args
{
    /// <summary>
    /// 归档删除参数
    /// </summary>
    [Serializable]
    public class BackDataDeleteArgs
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public BackDataDeleteArgs()
        {
        }

        /// <summary>
        /// 每张表需要删除的主键集合，每次循环完成后调用插件的归档成功事件的时候被成功的ID集合在进行归档删除。
        /// </summary>
        public Dictionary<string, List<string>> TablesPkIds { get; set; }

        /// <summary>
        /// Each inner list holds the values of one row's composite key.
        /// </summary>
        public Dictionary<string, List<List<string>>> TablesUnionPkIds { get; set; }
    }
}
