/*
 * Participant types for a flow: a collection wrapper, a base member with id, name and type id, and
 * a user member. BaseMember implements IDataEntityBase by resolving its ORM entity type once per
 * instance and caching it in a field excluded from serialization. UserMember adds a per-instance
 * store of custom variables that is created on first write and is not serialized either.
 */
using System;
using System.Collections.Generic;

using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.IBPM.Model.Element
{   
    [Serializable]
    [DataEntityType]
    public class MemberCollection
    {
        /// <summary>
        /// 内部参与者集合
        /// </summary>
        [CollectionProperty]
        public List<IMember> Members { get; set; }
    }

    [Serializable]
    [DataEntityType]
    public class BaseMember : IMember, IDataEntityBase
    {
        /// <summary>
        /// NonSerialized, so a deserialized member starts with null here and looks the type up
        /// again on its first call.
        /// </summary>
        [NonSerialized]
        private IDataEntityType _dtCache;

        /// <summary>
        /// 参与者Id
        /// </summary>
        [SimpleProperty]
        public string Id
        {
            get;set;
        }

        /// <summary>
        /// 参与者名称
        /// </summary>
        [SimpleProperty]
        public string Name { get; set; }

        /// <summary>
        /// 参与者类型Id
        /// </summary>
        [SimpleProperty]
        public string ParticipantTypeId { get; set; }

        /// <summary>
        /// 返回参与者类型的编码
        /// </summary>
        /// <returns></returns>
        public virtual string MemberTypeId()
        {
            // Subclasses override both type methods; the base returns a placeholder code and name.
            return "UnKnow";
        }

        /// <summary>
        /// 参与者类型 名称
        /// </summary>
        public virtual string MemberTypeName(Context ctx)
        {
            return "UnKnow";
        }

        public IDataEntityType GetDataEntityType()
        {
            if (_dtCache == null)
            {
                // Looked up by runtime type, so a UserMember caches the UserMember entity type
                // rather than BaseMember's.
                _dtCache = OrmUtils.GetDataEntityType(this.GetType());
            }
            return _dtCache;
        }
    }

    /// <summary>
    /// 用户类型参与者
    /// </summary>
    [Serializable]
    [DataEntityType]
    public class UserMember : BaseMember
    {
        /// <summary>
        /// 自定义变量集合
        /// </summary>
        [NonSerialized]
        [System.Xml.Serialization.XmlIgnore]
        private IDictionary<string, object> _customerVariables;

        /// <summary>
        /// The dictionary is created on the first write; writing an existing key overwrites its
        /// value.
        /// </summary>
        public void SetCustomerVariable(string key, object value)
        {
            if (_customerVariables == null)
            {
                _customerVariables = new Dictionary<string, object>();
            }
            _customerVariables[key] = value;
        }

        public object GetCustomerVariable(string key)
        {
           
            object value = null;
            // An absent store and a missing key both return null, which cannot be told apart from
            // a stored null.
            if (_customerVariables != null && _customerVariables.ContainsKey(key))
            {
                value = (object)_customerVariables[key];
            }
            return value;
        }

        public override string MemberTypeId()
        {
            return "User";
        }

        public override string MemberTypeName(Context ctx)
        {
            // The display name is a localised resource string; ctx is not read.
            return ResManager.LoadKDString("用户", "002013030014059", SubSystemType.BOS);
        }

        /// <summary>
        /// 职位ID
        /// </summary>
        [SimpleProperty]
        public int PostId { get; set; }

        [SimpleProperty]
        public string ParticipantType { get; set; }
    }
}
