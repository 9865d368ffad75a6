/*
 * Holds the outcome of a permission check together with the per-organization actions it was
 * computed from. Callers fill OrgActions and then call one of three methods that set Passed.
 * CalculatePassedValue passes if any organization has an allowed action. CalculateIsPassed also
 * weighs deny lists and the default-allowed flag, and records IsExistsPermissionAction.
 * CalculatePassedValueOrgNotIsolated fails as soon as it finds an explicit deny. Each method
 * overwrites Passed, so only the last one called counts.
 */
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.Core.Permission
{
    [Serializable]
    public class PermissionAuthResult
    {
        /// <summary>
        /// PermissionAuth and IsExistsPermissionAction start true while Passed starts false, so a
        /// result that was never calculated denies.
        /// </summary>
        public PermissionAuthResult()
        {
            this.PermissionAuth = true;
            this.IsExistsPermissionAction = true;
        }
        bool _bPassed = false;


        public bool Passed
        {
            get { return this._bPassed; }
            set { this._bPassed = value; }
        }
      
        public void CalculatePassedValue()
        {
            // Flattens every organization's AllowAction list; any entry at all gives Passed true,
            // while deny lists and Properties are ignored. An empty OrgActions gives an empty
            // sequence and Passed false.
            IEnumerable<PermissionAction> AllActions = this.OrgActions.SelectMany(p => p.AllowAction, (p, p1) => p1);
            _bPassed = !(ListUtils.IsEmpty(AllActions));
        }
      

        public void CalculateIsPassed(bool isDefaultAllowed)
        {
            // With no organizations, no action exists and the answer depends on isDefaultAllowed
            // alone.
            if (ListUtils.IsEmpty(this.OrgActions))
            {
                IsExistsPermissionAction = false;
                if (isDefaultAllowed)
                {
                    _bPassed = true;
                    return;
                }
                _bPassed = false;
                return;
            }
            bool existsNotAllowActions = false;//是否经过所有组织的拒绝权限
            bool CheckedContainsAllowActions = false;//被检查的权限的组织中是否包含allowaction
            bool NotAllowEmpty_inCurrentCheckedOrg;
            bool AllowNotEmpty_inCurrentCheckedOrg;
            foreach (Organization currentCheckedOrgActions in OrgActions)
            {
                // Organizations whose Properties is null are skipped entirely, even if their
                // AllowAction list has entries.
                if (currentCheckedOrgActions.Properties != null)
                {
                    NotAllowEmpty_inCurrentCheckedOrg = !ListUtils.IsEmpty(currentCheckedOrgActions.Properties.NotAllowActions);
                    AllowNotEmpty_inCurrentCheckedOrg = !ListUtils.IsEmpty(currentCheckedOrgActions.AllowAction);
                    // Once true this stays true; otherwise it becomes true when this organization
                    // has any NotAllowActions or any AllowAction. So it ends up meaning that some
                    // organization carried an entry of either kind.
                    existsNotAllowActions = (existsNotAllowActions || NotAllowEmpty_inCurrentCheckedOrg) ? true : AllowNotEmpty_inCurrentCheckedOrg;
                    // Becomes true at the first organization with a non-empty AllowAction and then
                    // stays true.
                    CheckedContainsAllowActions = CheckedContainsAllowActions ? true : AllowNotEmpty_inCurrentCheckedOrg;
                }
            }

            bool HasAllowAction = CheckedContainsAllowActions;
            // The default applies only when no organization had any entry. Deny lists never block
            // here: any allow passes. For example, one organization with only a deny entry and
            // isDefaultAllowed true gives Passed false, while all-empty organizations give true.
            if (!existsNotAllowActions)
            {
                if (isDefaultAllowed)
                {
                    HasAllowAction = true;
                }
            }
            // Records whether any organization carried an action entry of either kind.
            IsExistsPermissionAction = existsNotAllowActions;
            _bPassed = HasAllowAction;
        }
        /// <summary>
        /// 2012.04.12
        /// role的checksAllowedRight时，使用的是intersect组织结果集中的权限，而 organization中的policy中的AllowedAcion和NotAllowed却和intersect的结果存储在各自organization,所以导致policy实际上是没什么作用的
        /// 在这种情况下组织是否隔离，功能是否选择了isolatingOrgId 都应该指将isAllowedRight结果返回为true
        /// </summary>
        /// <param name="isDefaultAllowed"></param>
        public void CalculatePassedValueOrgNotIsolated(bool isDefaultAllowed)
        {
            // Unlike CalculateIsPassed, an empty OrgActions passes regardless of isDefaultAllowed
            // and leaves IsExistsPermissionAction unchanged.
            if (ListUtils.IsEmpty(this.OrgActions))
            {
                _bPassed = true;
                return;
            }

            bool existsNotAllowActions = false;//是否经过所有组织的拒绝权限
            bool CheckedContainsAllowActions = false;//被检查的权限的组织中是否包含allowaction


            foreach (Organization currentCheckedOrgActions in OrgActions)
            {
                if (currentCheckedOrgActions.Properties != null)
                {
                    if (currentCheckedOrgActions.Properties.NotAllowActions != null)
                    {
                        foreach (PermissionAction notAllowAction in currentCheckedOrgActions.Properties.NotAllowActions)
                        {
                            // Only entries whose Setting is Deny count; entries in NotAllowActions
                            // with any other Setting are ignored.
                            if (notAllowAction.Setting == PermissionActionType.Deny)
                            {
                                existsNotAllowActions = true;
                                break;
                            }
                        }
                    }
                    // An explicit deny in any organization ends the scan, and the final expression
                    // then yields false.
                    if (existsNotAllowActions)
                    {
                        break;
                    }
                    // Allows are gathered from both Properties.AllowActions and the organization's
                    // own AllowAction list.
                    CheckedContainsAllowActions = CheckedContainsAllowActions || !ListUtils.IsEmpty(currentCheckedOrgActions.Properties.AllowActions);
                    CheckedContainsAllowActions = CheckedContainsAllowActions || !ListUtils.IsEmpty(currentCheckedOrgActions.AllowAction);
                }
            }
            // Passes only when there is no deny and at least one allow, or when no organization
            // has any allow or deny entries and isDefaultAllowed is set.
            _bPassed=!existsNotAllowActions && (CheckedContainsAllowActions || isDefaultAllowed);
        }
        #region Attributes
        public string Message { get; set; }


        public string Id { get; set; }
        /// <summary>
        /// 按组织存的权限分配值,注意要是key不要重复
        /// 案例：checkallowright.perm 这是支持多权限控制码的，考虑到权限的继承性所以这里不添加新的属性，由子集继承（因为一个功能中的多个表之间的权限组织应该是一样的）
        /// 但是考虑到不同的权限控制码允许控制的权限项不同 案例：checkmodifyright.perm需要按照修改组织权限控制，这时就要根据权限控制码取其自己对应的权限分配值
        /// </summary>
        private List<Organization> _OrgActions;
        /// <summary>
        /// Created on first read; assigning null resets it, so the next read returns a new empty
        /// list.
        /// </summary>
        public List<Organization> OrgActions
        {
            get
            {
                if (this._OrgActions == null)
                {
                    this._OrgActions = new List<Organization>();
                }
                return _OrgActions;
            }
            set
            {
                this._OrgActions = value;
            }
        }


        /// <summary>
        /// Set true by the constructor; none of the methods here read or change it.
        /// </summary>
        public bool PermissionAuth { get; set; }


        public bool IsExistsPermissionAction { get; set; }
        #endregion
    }
}
