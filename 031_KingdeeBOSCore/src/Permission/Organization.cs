/*
 * Permission-side view of an organization: its number, function ids, forbid status, accounting
 * type, the actions allowed in it, and a PermissionProperties object created in the constructor.
 * Clone copies id, name, function ids, forbid status and account type. The copy leaves Number
 * null, gets a fresh AllowAction and Properties, and shares the FunctionIds list with the
 * original.
 */
using Kingdee.BOS.Core.Enums;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Permission
{
    [Serializable]
    public class Organization : BaseItem
    {
        private List<long> _FunctionIds;
        public Organization()
            : base()
        {
            this.Properties = new PermissionProperties();
        }

        public string Number { get; set; }


        /// <summary>
        /// Created on first read. The setter accepts null, in which case the next read creates a
        /// new empty list.
        /// </summary>
        public List<long> FunctionIds
        {
            get
            {
                if (_FunctionIds == null)
                {
                    _FunctionIds = new List<long>();
                }
                return _FunctionIds;
            }
            set { _FunctionIds = value; }
        }


        public BOSEnums.Enu_ForbidStatus ForbidStatus { get; set; }


        public string AcctOrgType { get; set; }


        /// <summary>
        /// 克隆组织对象
        /// </summary>
        /// <returns></returns>
        public Organization Clone()
        {
            // Reading FunctionIds here creates the list on the original if it was null. The copy
            // then holds that same list, so adding to either organization's FunctionIds changes
            // both.
            return new Organization()
            {
                Id = this.Id,
                Name = this.Name,
                FunctionIds = this.FunctionIds,
                ForbidStatus = this.ForbidStatus,
                AcctOrgType = this.AcctOrgType
            };
        }
        private List<PermissionAction> _AllowAction;
        /// <summary>
        /// 允许权限行为
        /// 优先级低
        /// </summary>
        public List<PermissionAction> AllowAction
        {
            get
            {

                if (this._AllowAction == null)
                {
                    this._AllowAction = new List<PermissionAction>();
                }
                return _AllowAction;
            }
        }


        /// <summary>
        /// Set only by the constructor. PermissionAuthResult reads its NotAllowActions and
        /// AllowActions when it works out a result.
        /// </summary>
        public PermissionProperties Properties { get; private set; }
    }
}
