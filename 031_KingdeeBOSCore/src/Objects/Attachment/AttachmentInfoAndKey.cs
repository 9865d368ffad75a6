/*
 * AttachmentInfo is a flat, mostly text copy of an attachment record, built field by field by
 * Parst from a DynamicObject. AttachmentMultiBillKey describes a set of bills for attachment work.
 * It holds a string-to-string map, an optional list view and a list of field keys. It also exposes
 * an event through which subscribers decide whether uploading is allowed.
 */
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Text;

namespace Kingdee.BOS.Core.Objects.Attachment
{
    public class AttachmentInfo
    {
        /// <summary>
        /// 转换DynamicObject的方法
        /// </summary>
        /// <param name="dynObj"></param>
        /// <returns></returns>
        public static AttachmentInfo Parst(DynamicObject dynObj)
        {
            // Each value is read by name from dynObj and converted by ObjectUtils. Text fields
            // become strings, the two user ids become ints with 0 as the fallback, and the
            // download flag becomes a bool with false as the fallback.
            return new AttachmentInfo()
            {
                Id = ObjectUtils.GetString(dynObj["Id"]),
                FormId = ObjectUtils.GetString(dynObj["BillType"]),
                InterId = ObjectUtils.GetString(dynObj["InterID"]),
                BillNo = ObjectUtils.GetString(dynObj["BillNo"]),
                EntryKey = ObjectUtils.GetString(dynObj["EntryKey"]),
                EntryInterId = ObjectUtils.GetString(dynObj["EntryInterID"]),
                FileStorage = ObjectUtils.GetString(dynObj["FileStorage"]),
                FileId = ObjectUtils.GetString(dynObj["FileId"]),
                AttachmentName = ObjectUtils.GetString(dynObj["AttachmentName"]),
                ExtName = ObjectUtils.GetString(dynObj["ExtName"]),
                AliasFileName = ObjectUtils.GetString(dynObj["AliasFileName"]),
                AttachmentSize = ObjectUtils.GetString(dynObj["AttachmentSize"]),
                CreateMenId = ObjectUtils.Object2Int(dynObj["CreateMen_Id"], 0),
                ModifyMenId = ObjectUtils.Object2Int(dynObj["ModifyMen_Id"], 0),
                IsForbidDownLoad = ObjectUtils.Object2Bool(dynObj["IsAllowDownLoad"], false),
                ThumbnailId = ObjectUtils.GetString(dynObj["ThumbnailId"]),
            };
        }

        public string Id { get; set; }

        /// <summary>
        /// FormId is filled from the record's BillType property, not from a property named FormId.
        /// </summary>
        public string FormId { get; set; }

        /// <summary>
        /// InterId comes from the record's InterID property.
        /// </summary>
        public string InterId { get; set; }

        public string BillNo { get; set; }

        public string EntryKey { get; set; }
        /// <summary>
        /// EntryKey and EntryInterId come from the record's EntryKey and EntryInterID properties.
        /// </summary>
        public string EntryInterId { get; set; }

        public string FileStorage { get; set; }

        public string FileId { get; set; }

        public string AttachmentName { get; set; }

        public string ExtName { get; set; }

        public string AliasFileName { get; set; }

        /// <summary>
        /// AttachmentSize is kept as text here, whereas AttachmentBase converts the same record
        /// property to a double.
        /// </summary>
        public string AttachmentSize { get; set; }

        /// <summary>
        /// 创建人
        /// </summary>
        public int CreateMenId { get; set; }

        /// <summary>
        /// 修改人
        /// </summary>
        public int ModifyMenId { get; set; }

        /// <summary>
        /// 禁止附件允许直接下载
        /// </summary>
        public bool IsForbidDownLoad { get; set; }

        /// <summary>
        /// 附件缩略图ID
        /// </summary>
        public string ThumbnailId { get; set; }

    }

    /// <summary>
    /// 附件单据描述
    /// </summary>
    public class AttachmentMultiBillKey
    {
        public Dictionary<string, string> BillInterIdAndNo { get; set; }

        public Core.List.IListView ListView { get; set; } = null;

        public List<string> AttachmentCountFieldKeys { get; set; }

        /// <summary>
        /// When several handlers are subscribed, invoking the multicast delegate runs them all, but
        /// only the last one's return value becomes the result.
        /// </summary>
        public event Func<Core.DynamicForm.IDynamicFormView, bool> CheckUploadableEvent;

        /// <summary>
        /// With no subscribers, uploading is allowed; otherwise the handlers' answer for the given
        /// view is returned.
        /// </summary>
        public bool CheckUploadable(Core.DynamicForm.IDynamicFormView view)
        {
            return this.CheckUploadableEvent == null ? true : this.CheckUploadableEvent(view);
        }
    }
}
