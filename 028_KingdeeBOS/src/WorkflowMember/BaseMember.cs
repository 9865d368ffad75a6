/*
 * Forms the ORM-mapped base for workflow participants. Id, Name and ParticipantTypeId are simple
 * properties, subclasses override the two type methods, and the entity type is looked up from the
 * runtime type once and then cached on the instance.
 */
using System;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace Kingdee.BOS.WorkflowMember
{
    /// <summary>
    /// 流程参与者基类；具体类型（如UserMember）给出类型编码和名称
    /// </summary>
    [Serializable]
    [DataEntityType]
    public class BaseMember : IMember
    {
        /// <summary>
        /// NonSerialized keeps the cached type out of binary serialization, so a deserialized
        /// member looks it up again on its first GetDataEntityType call.
        /// </summary>
        [NonSerialized]
        private IDataEntityType _dtCache;

        /// <summary>
        /// 参与者Id
        /// </summary>
        [SimpleProperty]
        public string Id { get; set; }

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
        /// 参与者类型的编码
        /// </summary>
        public virtual string MemberTypeId()
        {
            // A subclass that does not override this returns the placeholder "UnKnow".
            return "UnKnow";
        }

        /// <summary>
        /// 参与者类型的名称
        /// </summary>
        public virtual string MemberTypeName(Context ctx)
        {
            return "UnKnow";
        }

        /// <summary>
        /// 实体类型（每个实例取一次后缓存）
        /// </summary>
        public IDataEntityType GetDataEntityType()
        {
            if (this._dtCache == null)
            {
                this._dtCache = OrmUtils.GetDataEntityType(this.GetType());
            }
            return this._dtCache;
        }
    }
}
