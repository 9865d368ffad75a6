/*
 * Holds the subsystems a permission applies to; the getter creates the list on first access, so it
 * is never null and callers add to it in place.
 */
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Permission
{
    [Serializable]
    public class PermissionScope
    {
        private List<string> _subSystemScope = null;

        /// <summary>
        /// 子系统权限范围
        /// </summary>
        public List<string> SubSystemScope
        {
            get
            {
                if (_subSystemScope == null)
                {
                    _subSystemScope = new List<string>();
                }
                return _subSystemScope;
            }
        }

    }
}
