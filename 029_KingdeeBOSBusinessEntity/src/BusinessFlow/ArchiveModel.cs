/*
 * Declares two dynamic entity types, one for archive file rows and one for archive log rows. Each
 * has a default entity name and a private CreateProperties method that registers its columns and
 * stores the resulting property objects in fields. The public accessors only return those stored
 * objects, so they hold null until CreateProperties has run on the instance.
 */
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using System;
using System.Data;

namespace Kingdee.BOS.BusinessEntity.BusinessFlow
{
    /// <summary>
    /// ArchiveFile所对应的动态类型
    /// </summary>
    [Serializable]
    public class ArchiveFileType : DynamicObjectType
    {
        public const string DEFAULTENTITYNAME = "ArchiveFile";

        private DynamicProperty _fileIdProperty;
        private DynamicProperty _fileNameProperty;
        private DynamicProperty _fileContextProperty;
        private DynamicProperty _zipTypeProperty;
        /// <summary>
        /// Marked NonSerialized, so serialization skips this field and a deserialized instance has
        /// it null; the other property fields are serialized.
        /// </summary>
        [NonSerialized]
        private DynamicProperty _createTimeProperty;

        private void CreateProperties()
        {
            // Only FFileId is registered with SimplePropertyAttribute(true), the same form
            // DataDetail uses for its Id.
            _fileIdProperty = RegisterSimpleProperty("FFileId", typeof(string), null, false, new SimplePropertyAttribute(true));
            _fileNameProperty = RegisterSimpleProperty("FFileName", typeof(string), null, false, new SimplePropertyAttribute());
            _fileContextProperty = RegisterSimpleProperty("FFileContext", typeof(string), null, false, new SimplePropertyAttribute());
            // FZipType is mapped to a fixed-length string column of size 1, so it holds a single
            // character.
            _zipTypeProperty = RegisterSimpleProperty("FZipType", typeof(string), null, false, new SimplePropertyAttribute { DbType = System.Data.DbType.StringFixedLength, Size = 1 });
            _createTimeProperty = RegisterSimpleProperty("FCreateTime", typeof(DateTime), null, false, new SimplePropertyAttribute()); ;
        }

        /// <summary>
        /// Returns the property registered as FFileId, for use with GetValue and SetValue on
        /// objects of this type.
        /// </summary>
        public DynamicProperty FileIdProperty
        {
            get { return _fileIdProperty; }
        }

        public DynamicProperty FileNameProperty
        {
            get { return _fileNameProperty; }
        }

        public DynamicProperty FileContextProperty
        {
            get { return _fileContextProperty; }
        }

        public DynamicProperty ZipTypeProperty
        {
            get { return _zipTypeProperty; }
        }

        public DynamicProperty CreateTimeProperty
        {
            get { return _createTimeProperty; }
        }
    }
    /// <summary>
    /// ArchiveLog所对应的动态类型
    /// </summary>
    [Serializable]
    public class ArchiveLogType : DynamicObjectType
    {
        public const string DEFAULTENTITYNAME = "ArchiveLog";

        private DynamicProperty _logIdProperty;
        private DynamicProperty _tTableIdProperty;
        private DynamicProperty _tIdProperty;
        private DynamicProperty _fileIdProperty;
        /// <summary>
        /// Like the create time in ArchiveFileType, the backup time field is NonSerialized and is
        /// left out when the type is serialized.
        /// </summary>
        [NonSerialized]
        private DynamicProperty _backUpTimeProperty;

        private void CreateProperties()
        {
            // The log's ids are all long values, and FLogId alone gets
            // SimplePropertyAttribute(true).
            _logIdProperty = RegisterSimpleProperty("FLogId", typeof(long), null, false, new SimplePropertyAttribute(true));
            _tTableIdProperty = RegisterSimpleProperty("FTTableId", typeof(long), null, false, new SimplePropertyAttribute());
            _tIdProperty = RegisterSimpleProperty("FTId", typeof(long), null, false, new SimplePropertyAttribute());
            _fileIdProperty = RegisterSimpleProperty("FFileId", typeof(long), null, false, new SimplePropertyAttribute());
            _backUpTimeProperty = RegisterSimpleProperty("FBackUpTime", typeof(DateTime), null, false, new SimplePropertyAttribute()); ;
        }

        public DynamicProperty LogIdProperty
        {
            get { return _logIdProperty; }
        }
        public DynamicProperty TTableIdProperty
        {
            get { return _tTableIdProperty; }
        }
        public DynamicProperty TIdProperty
        {
            get { return _tIdProperty; }
        }
        public DynamicProperty FileIdProperty
        {
            get { return _fileIdProperty; }
        }
        public DynamicProperty BackUpTimeProperty
        {
            get { return _backUpTimeProperty; }
        }
    }
}
