/*
 * Holds one report attachment as plain get/set properties. These are the owning report ID, the
 * file's own ID, its name, size, description and extension, the raw bytes, and creator and
 * modifier stamps. ISerializable is implemented by hand: GetObjectData writes each field under its
 * field name, and the serialization constructor reads the same names back. The two nullable dates
 * need a null-aware conversion when they are read.
 */
using System;
using System.Text;
using System.Runtime.Serialization;

namespace Kingdee.BOS.SyveDor.Entity
{
    /// <summary>
    /// 报表附件对象
    /// </summary>
    [Serializable]
    public class EKDAttachment : ISerializable
    {

        /// <summary>
        /// Both IDs start as Guid.Empty, so an attachment not yet linked to a report or file shows
        /// the empty Guid rather than null.
        /// </summary>
        private Guid _rptID = Guid.Empty;
        /// <summary>
        /// 关联报表实例ID
        /// </summary>
        public Guid RptID
        {
            get { return _rptID; }
            set { _rptID = value; }
        }
        private Guid _fileID = Guid.Empty;
        /// <summary>
        /// 报表附件编码ID
        /// </summary>
        public Guid FileID
        {
            get { return _fileID; }
            set { _fileID = value; }
        }
        private string _fileName;
        /// <summary>
        /// 附件名称
        /// </summary>
        public string FileName
        {
            get { return _fileName; }
            set { _fileName = value; }
        }
        private decimal _fileSize;
        /// <summary>
        /// 文件大小
        /// </summary>
        public decimal FileSize
        {
            get { return _fileSize; }
            set { _fileSize = value; }
        }
        private string _fileDesc;
        /// <summary>
        /// 文件描述
        /// </summary>
        public string FileDesc
        {
            get { return _fileDesc; }
            set { _fileDesc = value; }
        }
        private string _fileExtend;
        /// <summary>
        /// 文件扩展
        /// </summary>
        public string FileExtend
        {
            get { return _fileExtend; }
            set { _fileExtend = value; }
        }
        /// <summary>
        /// Holds the whole file in memory, and serialization writes these bytes into the stream
        /// along with the metadata.
        /// </summary>
        private byte[] _fileBody;
        /// <summary>
        /// 被存储的附件
        /// </summary>
        public byte[] FileBody
        {
            get { return _fileBody; }
            set { _fileBody = value; }
        }

        private long _creatorID ;
        /// <summary>
        /// 创建人
        /// </summary>
        public long CreatorID
        {
            get { return _creatorID; }
            set { _creatorID = value; }
        }
        
        /// <summary>
        /// Null means no creation date was recorded, and it stays null through a serialize and
        /// deserialize round trip.
        /// </summary>
        private Nullable<DateTime>  _createDate = null;
        /// <summary>
        /// 创建日期
        /// </summary>
        public Nullable<DateTime> CreateDate
        {
            get { return _createDate; }
            set { _createDate = value; }
        }

        private long _modifierID;
        /// <summary>
        /// 修改者
        /// </summary>
        public long ModifierID
        {
            get { return _modifierID; }
            set { _modifierID = value; }
        }

        private Nullable<DateTime> _modifyDate = null;
        /// <summary>
        /// 修改日期
        /// </summary>
        public Nullable<DateTime> ModifyDate
        {
            get { return _modifyDate; }
            set { _modifyDate = value; }
        }
        public EKDAttachment() { }
        #region 序列化构造函数
        /// <summary>
        /// 序列化构造函数
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public EKDAttachment(SerializationInfo info, StreamingContext context)
        {
            // The Guid is written as a Guid value but read with GetString and parsed back. The
            // stored value must therefore convert to a valid Guid string, or the Guid constructor
            // throws.
            this._rptID = new Guid(info.GetString("_rptID"));
            this._fileID = new Guid(info.GetString("_fileID"));
            this._fileName = info.GetString("_fileName");
            this._fileSize = info.GetDecimal("_fileSize");
            
            this._fileDesc = info.GetString("_fileDesc");
            this._fileExtend = info.GetString("_fileExtend");
            this._fileBody = (byte[])info.GetValue("_fileBody", typeof(byte[]));

            this._creatorID = info.GetInt64("_creatorID");
            // Reading as object keeps a stored null apart from a real date; a non-null value goes
            // through Convert.ToDateTime, so a boxed DateTime comes back unchanged.
            object createDate = info.GetValue("_createDate", typeof(object));
            this._createDate = createDate == null ? (DateTime?)null : Convert.ToDateTime(createDate);
            this._modifierID = info.GetInt64("_modifierID");
            object modifyDate = info.GetValue("_modifyDate", typeof(object));
            this._modifyDate = modifyDate == null ? (DateTime?)null : Convert.ToDateTime(modifyDate);
            return;
        }
        /// <summary>
        /// 序列化函数
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The write order differs from the read order, with size after description here. This
            // is harmless because SerializationInfo looks values up by name, not by position.
            info.AddValue("_rptID", this._rptID);
            info.AddValue("_fileID", this._fileID);
            info.AddValue("_fileName", this._fileName);
            info.AddValue("_fileDesc", this._fileDesc);
            info.AddValue("_fileSize", this._fileSize);
            info.AddValue("_fileExtend", this._fileExtend);
             info.AddValue("_fileBody", this._fileBody);
            
            info.AddValue("_creatorID", this._creatorID);
            // A null DateTime? is stored as null, which is what the null check in the
            // serialization constructor relies on.
            info.AddValue("_createDate", this._createDate);
            info.AddValue("_modifierID", this._modifierID);
            info.AddValue("_modifyDate", this._modifyDate);
            return;
        }
        #endregion
    }

}
