/*
 * Serializable record of where a reference lives: the referenced object type id, the owning table
 * name and the field name. Each is marked as a SimpleProperty.
 */
using System;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Metadata.PreInsertData
{
    [Serializable]
    public class ObjectTypeRefDetail
    {

        /// <summary>
        /// 引用单据的ObjectType
        /// </summary>
        [SimpleProperty]
        public string RefObjectTypeId
        {
            get;
            set;
        }
        /// <summary>
        /// 所属实体表名
        /// </summary>
        [SimpleProperty]
        public string TableName
        {
            get;
            set;
        }

        /// <summary>
        /// 所属字段名称
        /// </summary>
        [SimpleProperty]
        public string FieldName
        {
            get;
            set;
        }
    }
}
