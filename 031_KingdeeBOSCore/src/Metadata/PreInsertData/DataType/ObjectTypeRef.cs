/*
 * Adds an id and the object's own type id to the reference fields inherited from
 * ObjectTypeRefDetail. The id is created lazily as a GUID on first read when empty. ObjectTypeId
 * starts as a single space.
 */
using System;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Metadata.PreInsertData.DataType
{
    /// <summary>
    /// 预置数据的ObjectTypeRef
    /// </summary>
    [Serializable]
    public class ObjectTypeRef : ObjectTypeRefDetail
    {
        protected string id;

        public ObjectTypeRef(): base()
        {
            // Matches the DefaultValue(" ") declared on ObjectTypeId.
            this.ObjectTypeId = " ";
        }

        /// <summary>
        /// ID
        /// </summary>
        [SimpleProperty(true)]//如果为空生成ID
        public string Id
        {
            get {
                // The first read of an empty id stores a new GUID, so later reads return that same
                // value; setting null or "" makes the next read generate a fresh one.
                id = string.IsNullOrEmpty(id) ? Guid.NewGuid().ToString() : id;
                return id;
            }
            set { id = value; }
        }

        /// <summary>
        /// 本身的objectTypeId
        /// </summary>
        [SimpleProperty]
        [System.ComponentModel.DefaultValue(" ")]
        public string ObjectTypeId
        {
            get;
            set;
        }

    }
}
