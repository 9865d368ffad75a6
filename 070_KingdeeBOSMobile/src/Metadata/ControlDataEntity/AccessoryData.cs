using System;
using System.Collections.Generic;
using Kingdee.BOS.JSON;
using Kingdee.BOS;

namespace Kingdee.BOS.Mobile.Metadata.ControlDataEntity
{
    /// <summary>
    /// Attachment list for one bill, identified by FormId and BillId.
    /// </summary>
    public class AccessoryData
    {
        /// <summary>
        /// 表单Id
        /// </summary>
        public string FormId { get; set; }

        /// <summary>
        /// 单据内码
        /// </summary>
        public string BillId { get; set; }

        /// <summary>
        /// 附件表单Id (005 XWFFeedbackEdit: WF_DiscussAttachment / WF_DiscussAttachmentHis)
        /// </summary>
        public string AttachFormId { get; set; }

        private List<File> files;

        /// <summary>
        /// No initializer is set, so Data is null until assigned and serializes as null.
        /// </summary>
        public List<File> Data
        {
            get
            {
                return files;
            }
            set
            {
                files = value;
            }
        }

        /// <summary>
        /// ToString and ToJsonString return the same serialized JSON.
        /// </summary>
        public override string ToString()
        {
            return KDObjectConverter.SerializeObject(this);
        }

        public string ToJsonString()
        {
            return KDObjectConverter.SerializeObject(this);
        }
    }

    public class File
    {
        /// <summary>
        /// New attachments default to editable.
        /// </summary>
        public File()
        {
            this.IsEdit = true;
        }
        /// <summary>
        /// 附件名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 附件后缀
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// 附件Id
        /// </summary>
        public string FileID { get; set; }

        /// <summary>
        /// 附件大小 (005 XWFFeedbackEdit writes it rounded to 2 decimals)
        /// </summary>
        public decimal FileSize { get; set; }

        /// <summary>
        /// 是否可编辑
        /// </summary>
        public bool IsEdit { get; set; }

        /// <summary>
        /// 是否字段附件
        /// </summary>
        public bool IsFieldFile { get; set; }

        /// <summary>
        /// 附件显示顺序
        /// </summary>
        public int FileIndex { get; set; }

        /// <summary>
        /// 别名
        /// </summary>
        public string AliasName { get; set; }

    }
}
