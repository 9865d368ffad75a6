using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using System.Collections.Generic;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;

namespace Kingdee.BOS.Workflow.Models.Mobile
{
    /// <summary>
    /// Holds the metadata and display settings one form needs on mobile. The models take it in
    /// ConvertDataToJson, though DealDocumentPathModel, DealBillResult and DoneListModel never read
    /// it.
    /// </summary>
    public class BillMobileDataConfig
    {
        /// <summary>
        /// 移动端表单配置
        /// </summary>
        public DynamicObject MobileFormConfig { get; set; }

        /// <summary>
        /// 业务对象元数据
        /// </summary>
        public BusinessInfo Info { get; set; }

        /// <summary>
        /// 业务对象元数据
        /// </summary>
        public FormMetadata Metadata { get; set; }

        /// <summary>
        /// 表头配置
        /// </summary>
        public MobileEntryConfig HeaderConfig { get; set; }

        /// <summary>
        /// 表体配置
        /// </summary>
        public MobileEntryConfig BodyConfig { get; set; }

        /// <summary>
        /// 主单据体
        /// </summary>
        public string MainBillBodyKey { get; set; }

        /// <summary>
        /// 表头配置 键：表单标识, 值：表头配置行DynamicObject
        /// </summary>
        public Dictionary<string, DynamicObject> HeaderConfigDict { get; set; }

        /// <summary>
        /// 表体配置 键：表单标识, 值：字典（键：表体标识，值：表体配置行DynamicObject）
        /// </summary>
        public Dictionary<string, Dictionary<string, DynamicObject>> BodyConfigDict { get; set; }


        /// <summary>
        /// 扩展操作
        /// </summary>
        public List<DynamicObject> ExtOpList { get; set; }

        /// <summary>
        /// 是否合并显示评论区中的附件
        /// </summary>
        public bool IsFileMergeDisplay { get; set; }

        /// <summary>
        /// 各分录行附件与评论区附件统计的附件数量
        /// </summary>
        public JSONObject EntryAttachmentCountData { get; set; }
    }

    /// <summary>
    /// 移动端表单单据体配置
    /// </summary>
    public class MobileEntryConfig
    {
        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="entryKey">单据体标识</param>
        /// <param name="parentEntryKey">父单据体标识 结构为父子关系时需要传入</param>
        public MobileEntryConfig(string entryKey, string parentEntryKey = null, string childEntryKey = null)
        {
            // Only EntryKey is required; parent and child keys stay null unless the entry sits in
            // a parent-child chain.
            EntryKey = entryKey;
            ParentEntryKey = parentEntryKey;
            ChildEntryKey = childEntryKey;
            // Starts empty rather than null, so callers can add keys without a null check.
            FieldKeyList = new List<string>();
        }

        /// <summary>
        /// 单据体标识
        /// </summary>
        public string EntryKey { get; set; }

        /// <summary>
        /// 父单据体标识
        /// </summary>
        public string ParentEntryKey { get; set; }


        /// <summary>
        /// 子单据体标识
        /// </summary>
        public string ChildEntryKey { get; set; }
        /// <summary>
        /// 单据体、字段标识集合
        /// </summary>
        public List<string> FieldKeyList { get; set; }
    }
}
