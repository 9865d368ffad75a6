/*
 * Binds a data rule, and optionally a detail rule, to an organization id. Equality rests on the
 * organization id plus the DataRuleId string, and the hash combines the same two values, so
 * hash-based sets treat two entries with equal ids as one.
 */
using Kingdee.BOS.Util;
using System;

namespace Kingdee.BOS.Core.Permission
{
    [Serializable]
   public class OrgIdDataRule
    {
        public long OrgId
        {
            get;set;
        }

        public DataRule DataRule
        {
            get;set;
        }
        
        /// <summary>
        /// 上级已忽略组织但小计规则不忽略，类型为基类数据权限时，该规则可作为明细数据权限的Filter
        /// </summary>
        public DataRule DetailDataRule
        {
            get; set;
        }

        public string DataRuleId
        {
            get; set;
        }

        public override bool Equals(object obj)
        {
            if (obj == null || !(obj is OrgIdDataRule))
            {
                // Null or another type falls back to reference equality, which gives false.
                return base.Equals(obj);
            }
            OrgIdDataRule oth = obj as OrgIdDataRule;
            // 比较规则的编码 及 OrdInfo的ID 是否一致即认为相同
            if (string.Compare(oth.DataRuleId, this.DataRuleId) == 0 && oth.OrgId == this.OrgId)
            {
                return true;
            }
            // When the ids differ, reference equality decides, so only the same instance matches.
            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            int hashCode = this.OrgId.GetHashCode();
            // When StringUtils.IsEmpty reports the rule id as empty, the hash is the org id's hash
            // alone.
            if (!StringUtils.IsEmpty(this.DataRuleId))
            {
                hashCode ^= this.DataRuleId.GetHashCode();
            }
            return hashCode;
        }
    }
}
