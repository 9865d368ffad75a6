/*
 * Carries the outcome of a permission check: a pass flag backed by a private field, whether
 * authorization was performed, and a message. A subclass adds a partial-pass flag and the primary
 * keys that passed.
 */
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Objects.Permission.Objects
{
    /// <summary>
    /// 权限鉴权结果对象
    /// </summary>
    [Serializable]
    public class PermissionAuthedBaseResult
    {
        private bool _bPassed;
        /// <summary>
        /// 是否是数据为空的，如果是则可以绕过权限判断
        /// </summary>
        public bool Passed
        {
            get
            {
                return this._bPassed;
            }
            set
            {
                this._bPassed = value;
            }
        }
        public bool IsPermissionAuthed
        {
            get;
            set;
        }
        public string Message
        {
            get;
            set;
        }
    }

    public class ObjectIdDetialRuleAuthedResult : PermissionAuthedBaseResult
    {
        /// <summary>
        /// 是否是部分数据通过
        /// </summary>
        public bool IsPartPassed
        {
            get;
            set;
        }

        public ObjectIdDetialRuleAuthedResult()
        {
            IsPartPassed = false;
            // Starts as an empty list rather than null, so callers can read or add to PassedPkIds
            // without a null check; its contents matter only when IsPartPassed is true.
            PassedPkIds = new List<string>();
        }

        /// <summary>
        /// IsPartPassed为true的情况下取值
        /// </summary>
        public List<string> PassedPkIds
        {
            get;
            set;
        }
    }
}
