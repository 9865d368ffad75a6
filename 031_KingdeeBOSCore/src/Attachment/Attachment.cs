/*
 * Presents one attachment record, held as a DynamicObject, through typed properties that read and
 * write named entries of the base view's DataEntity. String properties turn a missing entry into
 * an empty string. The byte-array and LocaleValue properties return null. The two DateTime
 * properties parse the stored value's text with no null check. Some property names differ from the
 * entry they map to: BillInterID uses "InterID" and AttachmentContent uses "Attachment", so code
 * that reads the DynamicObject directly must use the entry names. Nothing is cached, so every read
 * reflects the current content of the entity.
 */
using System;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Attachment
{
    #region 附件对象实体映射类
    /// <summary>
    /// 附件对象实体映射类
    /// </summary>
    public class Attachment: DynamicObjectView
    {
        /// <summary>
        /// Lets a DynamicObject be used wherever an Attachment is expected. Each conversion builds
        /// a new wrapper around the given object, so two conversions of the same object give two
        /// distinct Attachment instances.
        /// </summary>
        public static implicit operator Attachment(DynamicObject obj)
        {
            return new Attachment(obj);
        }
        public Attachment(DynamicObject obj)
            : base(obj)
        { }

        /// <summary>
        /// 附件ID值
        /// </summary>
        public string Id
        {
            get
            {
                // A missing entry reads as an empty string, never null, so callers cannot tell an
                // unset Id from one set to an empty string.
                if (DataEntity["Id"] != null)
                {
                    return DataEntity["Id"].ToString();
                }
                else
                { 
                    return "";
                }
            }
            set
            {
                // Stores the value as given; assigning null stores null, which the getter then
                // reports as an empty string.
                DataEntity["Id"] = value;
            }
        }

        /// <summary>
        /// 附件所属单据编号
        /// </summary>
        public string BillNo
        {
            get
            {
                if (DataEntity["BillNo"] != null)
                {
                    return DataEntity["BillNo"].ToString();
                }
                else
                {
                    return "";
                }
            }
            set
            {
                DataEntity["BillNo"] = value;
            }
        }

        /// <summary>
        /// 上传附件的单据类型
        /// </summary>
        public string BillType
        {
            get
            {
                if (DataEntity["BillType"] != null)
                {
                    return DataEntity["BillType"].ToString();
                }
                else
                {
                    return "";
                }
            }
            set
            {
                DataEntity["BillType"] = value;
            }
        }

        /// <summary>
        /// 条码需要传入条码的FormuHomeID
        /// </summary>
        public string BillInterID
        {
            get
            {
                // The stored entry is named "InterID", not "BillInterID"; the property name and
                // the entity key differ here.
                if (DataEntity["InterID"] != null)
                {
                    return DataEntity["InterID"].ToString();
                }
                else
                {
                    return "";
                }
            }
            set
            {
                DataEntity["InterID"] = value;
            }
        }

        /// <summary>
        /// 上传附件的单据行类型
        /// </summary>
        public string EntryKey
        {
            get
            {
                if (DataEntity["EntryKey"] != null)
                {
                    return DataEntity["EntryKey"].ToString();
                }
                else
                {
                    return "";
                }
            }
            set
            {
                DataEntity["EntryKey"] = value;
            }
        }

        /// <summary>
        /// 上传附件的单据行FormuHomeID
        /// </summary>
        public string EntryInterID
        {
            get
            {
                if (DataEntity["EntryInterID"] != null)
                {
                    return DataEntity["EntryInterID"].ToString();
                }
                else
                {
                    return "";
                }
            }
            set
            {
                DataEntity["EntryInterID"] = value;
            }
        }

        /// <summary>
        /// 附件名称
        /// </summary>
        public string AttachmentName
        {
            get
            {
                if (DataEntity["AttachmentName"] != null)
                {
                    return DataEntity["AttachmentName"].ToString();
                }
                else
                {
                    return "";
                }
            }
            set
            {
                DataEntity["AttachmentName"] = value;
            }
        }

        /// <summary>
        /// 附件二进制数组
        /// </summary>
        public byte[] AttachmentContent
        {
            get
            {
                // The content is kept under the entry "Attachment". The as-cast returns null when
                // that entry holds something other than a byte array, so callers get null both for
                // no content and for content of another type.
                if (DataEntity["Attachment"] != null)
                {
                    return DataEntity["Attachment"] as byte[];
                }
                else
                {
                    return null;
                }
            }
            set
            {
                DataEntity["Attachment"] = value;
            }
        }

        /// <summary>
        /// 附件大小
        /// </summary>
        public string AttachmentSize
        {
            get
            {
                if (DataEntity["AttachmentSize"] != null)
                {
                    // The size is stored and returned as text, so any arithmetic on it needs
                    // parsing by the caller.
                    return DataEntity["AttachmentSize"].ToString();
                }
                else
                {
                    return "";
                }
            }
            set
            {
                DataEntity["AttachmentSize"] = value;
            }
        }


        /// <summary>
        /// 附件描述
        /// </summary>
        public LocaleValue AttachmentDes
        {
            get
            {
                if (DataEntity["AttachmentDes"] != null)
                {
                    // A stored value that is not a LocaleValue also reads as null because of the
                    // as-cast.
                    return DataEntity["AttachmentDes"] as LocaleValue;
                }
                else
                {
                    return null;
                }
            }
            set
            {
                DataEntity["AttachmentDes"] = value;
            }
        }


        /// <summary>
        /// 上传人
        /// </summary>
        public string UpLoadMen
        {
            get
            {
                if (DataEntity["UpLoadMen"] != null)
                {
                    return DataEntity["UpLoadMen"].ToString();
                }
                else
                {
                    return "";
                }
            }
            set
            {
                DataEntity["UpLoadMen"] = value;
            }
        }

        /// <summary>
        /// 上传时间
        /// </summary>
        public DateTime UpLoadTime
        {
            get
            {
                // The stored value is turned into text and parsed back with DateTime.Parse under
                // the current culture. There is no null check, so a missing entry throws from
                // ToString, and text the culture cannot read as a date throws FormatException.
                return DateTime.Parse(DataEntity["UpLoadTime"].ToString());
            }
            set
            {
                DataEntity["UpLoadTime"] = value;
            }
        }

        /// <summary>
        /// 审批人
        /// </summary>
        public string AuditMen
        {
            get
            {
                if (DataEntity["AuditMen"] != null)
                {
                    return DataEntity["AuditMen"].ToString();
                }
                else
                {
                    return "";
                }
            }
            set
            {
                DataEntity["AuditMen"] = value;
            }
        }

        /// <summary>
        /// 审批时间
        /// </summary>
        public DateTime AuditTime
        {
            get
            {
                // Same parse as UpLoadTime: the entry must be present and its text must be
                // readable as a date in the current culture.
                return DateTime.Parse(DataEntity["AuditTime"].ToString());
            }
            set
            {
                DataEntity["AuditTime"] = value;
            }
        }

    }

    #endregion
}
