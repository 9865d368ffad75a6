/*
 * Describes a user-type workflow member with post, assignment, activity and participant-type
 * fields. It also keeps a per-instance dictionary of extension variables that is left out of
 * binary and XML serialization.
 */
using Kingdee.BOS.Core;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Kingdee.BOS.WorkflowMember
{
    [Serializable]
    [DataEntityType]
    public class UserMember : BaseMember
    {
        #region 自定义程序变量（用于扩展）
        /// <summary>
        /// Created only on the first set, so it is null before that and after binary
        /// deserialization; both accessors allow for this.
        /// </summary>
        [NonSerialized, XmlIgnore]
        IDictionary<string, Object> _customerVariables;

        /// <summary>
        /// Overwrites any earlier value under the same key, and a null key makes the dictionary
        /// throw.
        /// </summary>
        public void SetCustomerVariable(string key, Object value)
        {
            if (this._customerVariables == null)
            {
                this._customerVariables = new Dictionary<string, object>();
            }
            this._customerVariables[key] = value;
        }

        /// <summary>
        /// Returns null both for an absent key and for a stored null, so callers cannot tell these
        /// two cases apart.
        /// </summary>
        public Object GetCustomerVariable(string key)
        {
            Object result = null;
            if (this._customerVariables != null && this._customerVariables.ContainsKey(key))
            {
                result = this._customerVariables[key];
            }

            return result;
        }
        #endregion

        public override string MemberTypeId()
        {
            return "User";
        }

        public override string MemberTypeName(Context ctx)
        {
            return Kingdee.BOS.Resource.ResManager.LoadKDString("用户", "002013030014059", Kingdee.BOS.Resource.SubSystemType.WORKFLOW);
        }

        [SimpleProperty]
        public int PostId { get; set; }
        [SimpleProperty]
        public string AssignId{ get; set; }
        [SimpleProperty]
        public int ActivityId{ get; set; }
        [SimpleProperty]
        public string ParticipantType{ get; set; }
    }


}
