/*
 * Hands the source rows and the three group keys to handlers before grouping. A handler may
 * replace SourceData and the keys. SourceBusinessInfo and GroupByMode have private setters and
 * keep the values given to the constructor.
 */
using System;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Metadata.ConvertElement.PlugIn.Args
{
    /// <summary>
    /// 引用分组前事件参数
    /// </summary>
    public class BeforeGroupByEventArgs : EventArgs
    {
        /// <summary>
        /// The head, entry and sub-entry keys are stored as given, and null or empty strings are
        /// not rejected. The collection is kept by reference, so edits to its rows reach the
        /// caller.
        /// </summary>
        public BeforeGroupByEventArgs(DynamicObjectCollection sourceData, BusinessInfo sourceBusinessInfo, GroupByMode groupByMode, string headGroupKey, string entryGroupKey, string subEntryGroupKey)
        {
            this.SourceData = sourceData;
            this.SourceBusinessInfo = sourceBusinessInfo;
            this.GroupByMode = groupByMode;
            this.HeadGroupKey = headGroupKey;
            this.EntryGroupKey = entryGroupKey;
            this.SubEntryGroupKey = subEntryGroupKey;
        }
        /// <summary>
        /// 源单数据
        /// </summary>
        public DynamicObjectCollection SourceData { get; set; }

        /// <summary>
        /// 来源业务对象
        /// </summary>
        public BusinessInfo SourceBusinessInfo { get; private set; }

        /// <summary>
        /// 分组方式
        /// </summary>
        public GroupByMode GroupByMode { get; private set; }

        /// <summary>
        /// 主表分组字段
        /// </summary>
        public string HeadGroupKey { get; set; }

        /// <summary>
        /// 单据体分组字段
        /// </summary>
        public string EntryGroupKey { get; set; }

        /// <summary>
        /// 子单据体分组字段
        /// </summary>
        public string SubEntryGroupKey { get; set; }
    }
}
