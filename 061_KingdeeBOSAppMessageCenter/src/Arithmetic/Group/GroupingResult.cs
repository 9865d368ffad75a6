/*
 * Holds one bucket produced by GroupingArithmetic: the fields it was grouped on, the rows in it,
 * and their values joined with underscores.
 */
using Kingdee.BOS.MessageCenter.Model;
using System.Collections.Generic;

namespace Kingdee.BOS.App.MessageCenter.Arithmetic.Group
{
    public class GroupingResult
    {
        /// <summary>
        /// 分组字段
        /// </summary>
        public List<string> GroupFields { get; set; }

        /// <summary>
        /// 分组数据行键值集合
        /// </summary>
        public DataKeyValueCollection DataKeyValueCollection { get; set; }

        /// <summary>
        /// 分组字段值结果(使用‘_’分隔值)
        /// </summary>
        public string GroupFieldValue { get; set; }

        /// <summary>
        /// Starts with empty collections so a new bucket can take rows at once. GroupingArithmetic
        /// then replaces GroupFields with its own list.
        /// </summary>
        public GroupingResult()
        {
            this.DataKeyValueCollection = new DataKeyValueCollection();
            this.GroupFields = new List<string>();
        }
    }
}
