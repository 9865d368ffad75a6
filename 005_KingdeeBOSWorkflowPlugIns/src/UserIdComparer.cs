/*
 * Treats DynamicObject rows as equal when their "FUSERID" values match, so repeated approvers from
 * approval logs collapse to one, for example under Distinct.
 */
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Workflow.PlugIns
{
    /// <summary>
    /// 用于审批日志日的重复审批人
    /// </summary>
    public class UserIdComparer : IEqualityComparer<DynamicObject>
    {
        public bool Equals(DynamicObject x, DynamicObject y)
        {
            // Two null rows are equal, and a null x never equals a non-null y.
            if (Object.ReferenceEquals(x, null))
                return Object.ReferenceEquals(y, null);

            return x["FUSERID"].ToString() == y["FUSERID"].ToString();
        }

        public int GetHashCode(DynamicObject obj)
        {
            if (Object.ReferenceEquals(obj, null)) return 0;

            return obj["FUSERID"].GetHashCode();
        }
    }
}
