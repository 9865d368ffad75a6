/*
 * Holds the settings for group subtotal rows: the column names that flag a grouping row and give
 * its level, the default and dynamic-filter group-by strings, and, for each group field, the list
 * of fields to total under it. The constructor sets the flag and level column names and creates a
 * case-insensitive map.
 */
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Report
{
    /// <summary>
    /// 分组汇总信息
    /// </summary>
    [Serializable]
    public sealed class GroupSummaryInfo
    {
        /// <summary>
        /// 分组汇总信息
        /// </summary>
        public GroupSummaryInfo()
        {
            this.GroupLevelFieldName =  "FGROUPLEVEL";
            this.GroupingFieldName = "FGROUPING";            
            this.GroupFieldRelationDspFieldList = new Dictionary<string, List<string>>(StringComparer.InvariantCultureIgnoreCase);

        }
        /// <summary>
        /// 分隔线字段
        /// </summary>
        public string GroupingFieldName { get; set; } //存储是否分组行

        /// <summary>
        /// 层级字段
        /// </summary>
        public string GroupLevelFieldName { get; set; }
       

        /// <summary>
        /// 缺省分组字符串
        /// </summary>
        public string DefaultGroupbyString { get; set; }
        /// <summary>
        /// 动态过滤分组字符串
        /// </summary>
        public string DynamicFilterGroupbyString { get; set; }


        /// <summary>
        /// 存储每个分组下需要汇总的字段集，其中key为当前分组字段名，floatTotalField代表当前分组字段下需要显示汇总的数字字段
        /// </summary>
        public Dictionary<string, List<string>> GroupFieldRelationDspFieldList { get; set; }

        public void AddGroupFieldRelationDspField(string groupFieldName, List<string> dspFieldNames)
        {
            if (GroupFieldRelationDspFieldList == null)
            {
                GroupFieldRelationDspFieldList = new Dictionary<string, List<string>>();
            }
            // Indexer assignment replaces any list already stored for the same group field instead
            // of throwing. It stores the caller's list reference itself, so later changes the
            // caller makes to that list show here.
            GroupFieldRelationDspFieldList[groupFieldName] = dspFieldNames;            
        }

    }
}
