/*
 * Serializable parameter object for metadata change logging. It names an object, a locale, a type
 * and a primary key range, plus a backup flag and table.
 */
using System;

namespace Kingdee.BOS.Core.Objects.Metadata
{
    /// <summary>
    /// 元数据变更日志参数
    /// </summary>
    [Serializable]
    public class MetadataLogParam
    {
        /// <summary>
        /// LocaleId defaults to 2052 and IsBackUp to false; ObjectId and both key bounds stay null
        /// until set.
        /// </summary>
        public MetadataLogParam()
        {
            LocaleId = 2052;
            IsBackUp = false;
        }

        /// <summary>
        /// Sets the id and locale; ObjectType stays 0 and both key bounds stay null.
        /// </summary>
        public MetadataLogParam(string objectId, int localeId)
        {
            ObjectId = objectId;
            LocaleId = localeId;
            IsBackUp = false;
        }
        /// <summary>
        /// 元数据或表单id
        /// </summary>
        public string ObjectId { get; set; }

        /// <summary>
        /// 语言
        /// </summary>
        public int LocaleId { get; set; }

        /// <summary>
        /// 元数据类型
        /// </summary>
        public int ObjectType { get; set; }

        /// <summary>
        /// 元数据或表单最小主键id
        /// </summary>
        public string MinRowPkId { get; set; }

        /// <summary>
        /// 元数据或表单最大主键id
        /// </summary>
        public string MaxRowPkId { get; set; }

        /// <summary>
        /// IsBackUp and BackUpTable are plain data here; nothing in this class links one to the
        /// other.
        /// </summary>
        public bool IsBackUp { get; set; }
        public string BackUpTable { get; set; }
    }
}
