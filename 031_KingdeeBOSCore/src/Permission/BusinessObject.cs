/*
 * Carries the context of one permission check on a business object: the organization it applies
 * to, the user, control flags, and three dictionaries. The dictionaries map organization fields to
 * ids and names, and bill-number fields to values; each is created only when first read. OrgId can
 * be set only by the constructors. Any id that is zero or negative becomes CONST_OrgDefValue
 * (-99), the system-level default organization.
 */
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Permission
{
    [Serializable]
    public class BusinessObject:BaseStringItem
    {
        /// <summary>
        /// Sentinel organization id, used whenever no positive organization is given.
        /// </summary>
        public const long CONST_OrgDefValue = -99;


        #region attributes


        private Dictionary<string, long> orgFieldAndValue;


        private Dictionary<string, string> orgFieldAndName;


        private Dictionary<string, object> billNoFieldAndValue;
        #endregion


        public string pkId { get; set; }


        public string SubSystemId { get; set; }


        public string TopClassId { get; set; }


        public virtual int PermissionControl { get; set; }


        /// <summary>
        /// 控制码 取得是否控制权限
        /// 存储的是物务对象ID
        /// </summary>
        public string PermissionObjectID { get; set; }


        /// <summary>
        /// 用户id（权限根据角色存储，取得权限的是根据用户和组织确定）
        /// </summary>
        public long UserId { get; set; }


        public bool IsAllAction { get; set; }


        public bool IsDefaultAllowed { get; set; }


        /// <summary>
        /// 系统级权限组织缺省参数 -99,用于鉴权时，业务对象的测试支持
        /// </summary>
        public BusinessObject()
            : base()
        {
            // Defaults are the sentinel org, PermissionControl 1, and IsAllAction and
            // IsDefaultAllowed both false. The long constructor runs this first and then replaces
            // OrgId.
            this.OrgId = CONST_OrgDefValue;
            this.PermissionControl = 1;
            this.IsAllAction = false;
            this.IsDefaultAllowed = false;
        }


        /// <summary>
        /// 根据指定的组织构造业务对象 
        /// </summary>
        /// <param name="lngOrgId"></param>
        public BusinessObject(long lngOrgId)
            : this()
        {
            //组织小于零的组织是特殊的，默认权限组织
            if (lngOrgId > 0)
            {
                // For example, 1001 is kept, while 0 or -5 both become -99.
                this.OrgId = lngOrgId;
            }
            else
            {
                this.OrgId = CONST_OrgDefValue;
            }
        }


        /// <summary>
        /// The private setter means the organization cannot change after construction.
        /// </summary>
        public long OrgId { get; private set; }


        /// <summary>
        /// Created on first read and then returned as the same instance. With no setter, callers
        /// fill it by adding to the returned reference.
        /// </summary>
        public Dictionary<string, long> OrgFieldAndValue
        {
            get
            {
                if (null == orgFieldAndValue)
                {
                    orgFieldAndValue = new Dictionary<string, long>();
                }
                return orgFieldAndValue;
            }
        }
  
        /// <summary>
        /// Lazily created in the same way as OrgFieldAndValue; the key is the organization field
        /// and the value its name.
        /// </summary>
        public Dictionary<string, string> OrgFieldAndName
        {
            get
            {
                if (null == orgFieldAndName)
                {
                    orgFieldAndName = new Dictionary<string, string>();
                }
                return orgFieldAndName;
            }
        }


        /// <summary>
        /// BillNO字段名称和字段值对应Dictionary
        /// FieldName/Key    FieldValue/Value
        /// </summary>
        public Dictionary<string, object> BillNoFieldAndValue
        {
            // Created on first read, so an untouched BusinessObject never allocates this
            // dictionary.
            get
            {
                if (null == billNoFieldAndValue)
                {
                    billNoFieldAndValue = new Dictionary<string, object>();
                }
                return billNoFieldAndValue;
            }
        }
    }
}
