/*
 * Holds one attachment's metadata and optional content, and can be filled from an attachment
 * record held as a DynamicObject. The record constructor copies each field through TryGet, which
 * first checks the record's type for the property. A record type that lacks some fields leaves
 * those members at their defaults (0, null, false) instead of failing. A null or DBNull value is
 * skipped the same way.
 */
using System;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace Kingdee.BOS.Core.Attachment
{
    /// <summary>
    /// 附件数据
    /// 通用附件类
    /// </summary>
    public class AttachmentBase
    {
        /// <summary>
        /// 附件Id
        /// </summary>
        public int Id { get; set; }
        
        /// <summary>
        /// 文件名称
        /// </summary>
        public String FileName { get; set; }
        
        /// <summary>
        /// 文件后缀
        /// </summary>
        public String FileExtName { get; set; }
        
        /// <summary>
        /// 附件存储标识
        /// </summary>
        public String FileStorage { get; set; }
        
        /// <summary>
        /// 文件Id
        /// </summary>
        public String FileId { get; set; }
        
        /// <summary>
        /// 文件内容
        /// </summary>
        public byte[] FileContent { get; set; }
        
        /// <summary>
        /// 是否允许直接下载附件,用于控制附件是否允许直接从地址访问下载，以及是否允许转存第三方系统
        /// </summary>
        public bool AllowDownLoad { get; set; }

        /// <summary>
        /// 附件大小
        /// </summary>
        public double FileSize { get; set; }

        /// <summary>
        /// 附件所属单据的编号
        /// </summary>
        public string BillNo { get; set; }

        /// <summary>
        /// Leaves every member at its default, for callers that set the properties directly.
        /// </summary>
        public AttachmentBase()
        {
        }

        /// <summary>
        /// 取附件记录（BOS_Attachment）的数据；记录类型中没有的属性不取
        /// </summary>
        public AttachmentBase(DynamicObject attachment)
        {
            // A null record gives an object with all defaults, the same as the parameterless
            // constructor.
            if (attachment == null)
            {
                return;
            }
            object value;
            // Each field is read only if it is present and non-null. Convert then changes the
            // stored type into the member type, so a string "12" for Id becomes 12, while a value
            // that cannot be converted throws.
            if (TryGet(attachment, "Id", out value)) this.Id = Convert.ToInt32(value);
            if (TryGet(attachment, "AttachmentName", out value)) this.FileName = Convert.ToString(value);
            if (TryGet(attachment, "ExtName", out value)) this.FileExtName = Convert.ToString(value);
            if (TryGet(attachment, "FileStorage", out value)) this.FileStorage = Convert.ToString(value);
            if (TryGet(attachment, "FileId", out value)) this.FileId = Convert.ToString(value);
            // The content is taken only if the stored value is a byte array; any other type leaves
            // FileContent null rather than throwing.
            if (TryGet(attachment, "Attachment", out value)) this.FileContent = value as byte[];
            if (TryGet(attachment, "IsAllowDownLoad", out value)) this.AllowDownLoad = Convert.ToBoolean(value);
            if (TryGet(attachment, "AttachmentSize", out value)) this.FileSize = Convert.ToDouble(value);
            if (TryGet(attachment, "BillNo", out value)) this.BillNo = Convert.ToString(value);
        }

        /// <summary>
        /// Returns true only when the record type declares the property and its value is neither
        /// null nor DBNull. The value is reset to null first, so a false result never carries an
        /// earlier value.
        /// </summary>
        private static bool TryGet(DynamicObject attachment, string name, out object value)
        {
            value = null;
            // Checking the type's property list first means a name the record type does not
            // declare is never used as an index.
            if (!attachment.DynamicObjectType.Properties.Contains(name))
            {
                return false;
            }
            value = attachment[name];
            return value != null && !(value is DBNull);
        }
    }
}
