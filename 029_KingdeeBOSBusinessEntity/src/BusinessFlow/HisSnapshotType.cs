/*
 * Defines ORM metadata for snapshot records, made up of an id, an XML body, a compressed copy of
 * the XML, a compression type code and a version code. CreateProperties registers five string
 * properties under F-prefixed names with no Alias, and the public getters return the cached
 * handles. Unlike the tracker types, these handle fields are not NonSerialized and there is no
 * OnDeserialization override, so the handles are serialized with the type instead of being looked
 * up again afterwards.
 */
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using System;
using System.Data;

namespace Kingdee.BOS.BusinessEntity.BusinessFlow
{
    /// <summary>
    /// 单据类型：FormTypeId="HisSnapshot" 表单编码：HisSnapshot
    /// </summary>
    [Serializable]
    public class HisSnapshotType : DynamicObjectType
    {
        public const string DEFAULTENTITYNAME = "HisSnapshot";
        /// <summary>
        /// 内码
        /// </summary>
        private DynamicProperty _cIdProperty;

        /// <summary>
        /// 单据XML
        /// </summary>
        private DynamicProperty _xmlBodyProperty;

        /// <summary>
        /// XML压缩后的数据，使用ZIP压缩
        /// </summary>
        private DynamicProperty _xmlZipProperty;

        /// <summary>
        /// 压缩类型
        /// </summary>
        private DynamicProperty _zipTypeProperty;

        /// <summary>
        /// BOS站点修改版本号
        /// 该版本号与V7.0的版本号不同，V7.0的版本号是发现工具发布的版本号
        /// </summary>
        private DynamicProperty _fVersionProperty;

        private void CreateProperties()
        {
            // FCId is the only property here built with SimplePropertyAttribute(true). No Alias is
            // set, so the registered name is the only name it is given.
            _cIdProperty = base.RegisterSimpleProperty("FCId", typeof(string), null, false, new SimplePropertyAttribute(true)
            {});

            // The XML body is declared as DbType.Xml, while the compressed copy registered next is
            // a plain string with no DbType.
            _xmlBodyProperty = base.RegisterSimpleProperty("FXmlBody", typeof(string), null, false, new SimplePropertyAttribute()
            {
                DbType = DbType.Xml
            });

            _xmlZipProperty = base.RegisterSimpleProperty("FXmlZip", typeof(string), null, false, new SimplePropertyAttribute()
            {
            });

            // ZipType is a one-character fixed-length string, so any compression type code stored
            // here must fit in a single character.
            _zipTypeProperty = base.RegisterSimpleProperty("FZipType", typeof(string), null, false, new SimplePropertyAttribute()
            {
                DbType = DbType.StringFixedLength,
                Size = 1
            });

            // FVersion is also a one-character fixed-length string rather than a number, so the
            // version code written here must fit in a single character.
            _fVersionProperty = base.RegisterSimpleProperty("FFVersion", typeof(string), null, false, new SimplePropertyAttribute()
            {
                DbType = DbType.StringFixedLength,
                Size = 1
            });
        }

        /// <summary>
        /// 内码
        /// </summary>
        public DynamicProperty CIdProperty
        {
            get
            {
                return this._cIdProperty;
            }

        }

        /// <summary>
        /// 单据XML
        /// </summary>
        public DynamicProperty XmlBodyProperty
        {
            get
            {
                return this._xmlBodyProperty;
            }

        }

        /// <summary>
        /// XML压缩后的数据，使用ZIP压缩
        /// </summary>
        public DynamicProperty XmlZipProperty
        {
            get
            {
                return this._xmlZipProperty;
            }

        }

        /// <summary>
        /// 压缩类型
        /// </summary>
        public DynamicProperty ZipTypeProperty
        {
            get
            {
                return this._zipTypeProperty;
            }

        }

        /// <summary>
        /// BOS站点修改版本号
        ///             该版本号与V7.0的版本号不同，V7.0的版本号是发现工具发布的版本号
        /// </summary>
        public DynamicProperty FVersionProperty
        {
            get
            {
                return this._fVersionProperty;
            }

        }

    }
}
