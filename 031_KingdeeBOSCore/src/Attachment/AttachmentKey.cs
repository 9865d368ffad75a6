/*
 * Describes which attachments to fetch for a bill or a bill row, and can travel as a string.
 * ConvertToString and ConvertFromString round-trip it through KDObjectConverter, leaving out
 * Metadata, which is marked JsonIgnore. GetListFilter turns the key fields into a SQL condition
 * unless ListFilter already supplies one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Util;
using Newtonsoft.Json;

namespace Kingdee.BOS.Core.Attachment
{
    /// <summary>
    /// 附件标识类
    /// </summary>
    [Serializable]
    public class AttachmentKey
    {
        public static string ConvertToString(AttachmentKey key)
        {
           return KDObjectConverter.SerializeObject(key);
        }
        public static AttachmentKey ConvertFromString(String info)
        {
            return KDObjectConverter.DeserializeObject<AttachmentKey>(info);
        }

		/// <summary>
		/// Builds a temporary bill id from the view's PageId cut to its first 36 characters, or
		/// from the literal "Id" when PageId is blank. A 40-character page id gives "Temp_" plus
		/// its first 36 characters, and a blank one gives "Temp_Id".
		/// </summary>
		public static string LoadTempBillInterId(IDynamicFormView view)
        {
			var tempId = "Id";
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(view.PageId))
            {
                tempId = view.PageId;
                if (tempId.Length > 36)
                {
                    tempId = tempId.Substring(0, 36);
                }
            }
            return "Temp_" + tempId;
        }

        /// <summary>
        /// Strings default to single spaces rather than empty strings, EntryInterID to "-1" and
        /// FilterMode to Head, so a filter built from a fresh key matches only rows stored with
        /// those same values. The lists start empty and TempBillInterID stays null.
        /// </summary>
        public AttachmentKey()
        { 
            BillNo = " ";
            BillType =" ";
            BillInterID =" ";
            EntryInterID = "-1";
            FilterMode = AttachFilterMode.Head;
            EntryKey = " ";
            RowIndex = 0;
            AttachmentCountFieldKeys = new List<string>();
            BillInterIds = new List<string>();
            
        }

        /// <summary>
        /// 附件所属单据编号
        /// </summary>
        public string BillNo { get; set; }

        /// <summary>
        /// 上传附件的单据类型
        /// </summary>
        public string BillType { get; set; }

        /// <summary>
        /// 条码需要传入条码的FormuHomeID 
        /// </summary>
        public string BillInterID { get; set; }
		/// <summary>
		/// 临时单据ID
		/// </summary>
		public string TempBillInterID { get; set; }
        /// <summary>
        /// 条码需要传入条码的FormuHomeID 
        /// </summary>
        public List<string> BillInterIds { get; set; }

        /// <summary>
        /// 上传附件的单据行类型 
        /// </summary>
        public string EntryKey { get; set; }

        /// <summary>
        /// 上传附件的单据行FormuHomeID 
        /// </summary>
        public string EntryInterID { get; set; }

        /// <summary>
        /// 当前附件所在行的操作状态
        /// </summary>
        public OperationStatus OperationStatus { get; set; }

        /// <summary>
        /// 是否强制启动编辑等处理操作
        /// </summary>
        public bool ForceEnableAttachOperate { get; set; }

        public int RowIndex { get; set; }

        /// <summary>
        /// 返回附件数量,识别是否有附件标记的字段key
        /// </summary>
        public List<string> AttachmentCountFieldKeys { get; set; }

        /// <summary>
        /// 获取附件方式
        /// </summary>
        public AttachFilterMode FilterMode { get; set; }

        /// <summary>
        /// 弹性域分类处理
        /// </summary>
        [JsonIgnore]
        public FormMetadata Metadata { get; set; }

        public string ListFilter { get; set; }
        public string GetListFilter()
        {
            // A non-blank ListFilter is returned unchanged and skips the escaping below. Otherwise
            // All mode matches on bill type and bill id only, and every other mode also requires
            // the entry key and entry id. For BillType "B" and BillInterID "7" in All mode, the
            // result is FBILLTYPE='B' and FINTERID='7'.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.ListFilter))
            {
                if (FilterMode == AttachFilterMode.All)
                {
                    return string.Format("FBILLTYPE='{0}' and FINTERID='{1}'", EscapeSqlValue(this.BillType), EscapeSqlValue(this.BillInterID));
                }
                else
                {
                    return string.Format("FBILLTYPE='{0}' and FINTERID='{1}' and FENTRYKEY='{2}' and FENTRYINTERID='{3}'", EscapeSqlValue(this.BillType), EscapeSqlValue(this.BillInterID), EscapeSqlValue(EntryKey), EscapeSqlValue(EntryInterID));
                }
            }
            else
            {
                return this.ListFilter;
            }
        }

        private static string EscapeSqlValue(string value)
        {
            // Doubles each single quote so a value stays inside its quoted literal, e.g. O'Neil
            // becomes O''Neil. Null stays null, which string.Format prints as nothing, giving ''.
            return value == null ? null : value.Replace("'", "''");
        }
    }


}
