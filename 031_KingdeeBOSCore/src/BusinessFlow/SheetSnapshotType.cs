/*
 * Describes the stored shape of a bill-collaboration snapshot as a dynamic entity type named
 * SheetSnapshot. A snapshot has an id, an XML body, create and modify times, a version string and
 * a collection of rows. Construction maps the type to a table, using the default name unless one
 * is given. It then registers every property once through CreateProperties and keeps each returned
 * DynamicProperty in a field exposed by a read-only property. Those fields are set only on the
 * construction path, so they are non-null once the object exists.
 */
using System;

using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Orm.Metadata;

namespace Kingdee.BOS.Core.BusinessFlow
{
    /// <summary>
    /// 单据协同快照实体类型定义
    /// </summary>
    [Serializable]
    public partial class SheetSnapshotType : DynamicObjectType
    {
        /// <summary>
        /// 单据协同快照默认表名
        /// </summary>
        private const string DEFAULTTABLENAME = "t_bf_instanceSnap";

        /// <summary>
        /// 主键
        /// </summary>
        private DynamicProperty _cIdProperty;

        /// <summary>
        /// 字段清单
        /// </summary>
        private DynamicProperty _xmlBodyProperty;

        /// <summary>
        /// 创建时间
        /// </summary>
        private DynamicProperty _createTimeProperty;

        /// <summary>
        /// 修改时间
        /// </summary>
        private DynamicProperty _modifyTimeProperty;


        /// <summary>
        /// 分录
        /// </summary>
        private DynamicProperty _rowsProperty;

        /// <summary>
        /// 标准版本
        /// </summary>
        private DynamicProperty _fversionProperty;

        /// <summary>
        /// 主键
        /// </summary>
        public DynamicProperty CIdProperty
        {
            get
            {
                return _cIdProperty;
            }
        }

        /// <summary>
        /// 字段清单
        /// </summary>
        public DynamicProperty XmlBodyProperty
        {
            get
            {
                return _xmlBodyProperty;
            }
        }

        /// <summary>
        /// 创建时间
        /// </summary>
        public DynamicProperty CreateTimeProperty
        {
            get
            {
                return _createTimeProperty;
            }
        }
        /// <summary>
        /// 修改时间
        /// </summary>
        public DynamicProperty ModifyTimeProperty
        {
            get
            {
                return _modifyTimeProperty;
            }
        }

        /// <summary>
        /// 分录
        /// </summary>
        public DynamicProperty RowsProperty
        {
            get
            {
                return _rowsProperty;
            }
        }

        /// <summary>
        /// 标准版本
        /// </summary>
        public DynamicProperty FVersionProperty
        {
            get
            {
                return _fversionProperty;
            }
        }

        /// <summary>
        /// 构造方法
        /// </summary>
        public SheetSnapshotType()
            : this(DEFAULTTABLENAME)
        {
        }

        /// <summary>
        /// Maps the type to the given table and registers its properties.
        /// </summary>
        public SheetSnapshotType(string tableName)
            : base("SheetSnapshot", null, null, default(DataEntityTypeFlag), new DataEntityTypeAttribute { Alias = tableName })
        {
            // Must run during construction, because every property getter returns null until the
            // fields are registered.
            this.CreateProperties();
        }

        /// <summary>
        /// 创建属性
        /// </summary>
        private void CreateProperties()
        {
            // The id is a string stored as non-Unicode AnsiString, and its attribute is built with
            // the true flag, like the id properties of the other entities here.
            this._cIdProperty = RegisterSimpleProperty("FCId", typeof(System.String), null, false,
                new SimplePropertyAttribute(true)
                {
                    DbType = System.Data.DbType.AnsiString
                });
            // The whole field list is kept as one value, so its column is typed DbType.Xml.
            this._xmlBodyProperty = RegisterSimpleProperty("FXmlBody", typeof(System.String), null, false,
                new SimplePropertyAttribute()
                {
                    DbType = System.Data.DbType.Xml
                });
            // Both time properties keep short names in code and map to F-prefixed columns through
            // Alias; FCId and FXmlBody set no Alias.
            this._createTimeProperty = RegisterSimpleProperty("CreateTime", typeof(System.DateTime), null, false,
                new SimplePropertyAttribute()
                {
                    Alias = "FCreateTime"
                });
            this._modifyTimeProperty = RegisterSimpleProperty("ModifyTime", typeof(System.DateTime), null, false,
                new SimplePropertyAttribute()
                {
                    Alias = "FModifyTime"
                });
            // Registered under the name FVersion but aliased FFVersion, so the property name and
            // the mapped name differ.
            this._fversionProperty = RegisterSimpleProperty("FVersion", typeof(System.String), null, false,
                new SimplePropertyAttribute()
                {
                    Alias = "FFVersion"
                });

            // 行实体
            SheetSnapRowType rowType = new SheetSnapRowType();
            // Registered last. Each snapshot type builds its own SheetSnapRowType, so two
            // SheetSnapshotType instances never share a row type object.
            this._rowsProperty = RegisterCollectionProperty("Rows", rowType, null);
        }
    }
}
