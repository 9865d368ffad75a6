/*
 * Checks whether a role id is in a fixed set of system role ids.
 */
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Objects.Permission;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Objects.Permission
{
    public class PermissionRoleUtils
    {
        public static bool IsSysRoleId(long roleId)
        {
            // The set is built anew on each call, and any id other than 6, 7 or 8 yields false.
            HashSet<long> set = new HashSet<long>() { 6L, 7L, 8L };
            return set.Contains(roleId);
        }
    }
}
