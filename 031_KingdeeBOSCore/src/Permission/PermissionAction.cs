/*
 * One permission entry: which business object, permission type, item key and name it concerns,
 * whether it allows or denies, and the role and data rule it applies to. It has two notions of
 * identity. Equals and GetHashCode compare seven fields, while ActionHashCode, used by
 * ActionEqual, is a cached hash of only BusinessObjectId, InvName, PermissionType and key. Setting
 * any of those four marks the cache stale. The static GetKey overloads build lookup strings from
 * an object id and item name, replacing the name with its mapped code when
 * Utils.dctPermissionItemIdMap has an entry.
 */
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Permission
{
    [Serializable]
    public class PermissionAction
    {
        /// <summary>
        /// Object type code, a colon, then permission type, item code and allow flag with no
        /// separator between the last three. For example, 12, a type named X, "ab" and true give
        /// "12:XabTrue".
        /// </summary>
        internal const string KEY_FORMAT = "{0}:{1}{2}{3}";
        private List<PermissionAction> _prePermissionAction;
        /// <summary>
        /// True whenever one of the four fields behind ActionHashCode has been set since the hash
        /// was last computed.
        /// </summary>
        private bool _propertyhaschanged = false;
        /// <summary>
        /// Copies the constant into KeyFormat. Because KeyFormat has an internal setter, code in
        /// the same assembly can replace the format the four-argument GetKey uses.
        /// </summary>
        static PermissionAction()
        {
            PermissionAction.KeyFormat = PermissionAction.KEY_FORMAT;
        }
        /// <summary>
        /// New entries allow by default. key, InvName, DataRuleId and BusinessObjectId start as
        /// empty strings; PerItemGroupID and ObjectPermissionItemKey start null.
        /// </summary>
        public PermissionAction()
        {
            Setting = PermissionActionType.Allow;
        }

        private string _key = string.Empty;
        public string key
        {
            get
            {
                return this._key;
            }
            set
            {
                this._key = value;
                _propertyhaschanged = true;
            }
        }
        #region 自定义权限控制码
        private string _invName = string.Empty;
        public string InvName
        {
            get
            {
                return this._invName;
            }
            set
            {
                this._invName = value;
                _propertyhaschanged = true;
            }
        }


        public string PerItemGroupID { get; set; }
        #endregion


        public PermissionActionType Setting { get; set; }


        /// <summary>
        /// Reading creates an empty list if none exists; the setter may store null, which the next
        /// read replaces with a new list.
        /// </summary>
        public List<PermissionAction> PrePermissionAction
        {
            get
            {
                if (this._prePermissionAction == null)
                {
                    this._prePermissionAction = new List<PermissionAction>();
                }
                return this._prePermissionAction;
            }
            set { this._prePermissionAction = value; }
        }
        #region 自定义权限控制法中使用的字段
        private string _dataRuleId = string.Empty;
        /// <summary>
        /// Setting this does not mark the hash stale, because ActionHashCode leaves DataRuleId out;
        /// Equals still compares it.
        /// </summary>
        public string DataRuleId
        {
            get
            {
                return this._dataRuleId;
            }
            set
            {
                this._dataRuleId = value;
            }
        }
        #endregion
        private string _businessObjectId = string.Empty;
        public string BusinessObjectId
        {
            get
            {
                return this._businessObjectId;
            }
            set
            {
                this._businessObjectId = value;
                _propertyhaschanged = true;
            }
        }

        private PermissionType _permissionType;
        public PermissionType PermissionType
        {
            get
            {
                return this._permissionType;
            }
            set
            {
                this._permissionType = value;
                _propertyhaschanged = true;
            }
        }
        public long ApplyToRole { get; set; }

        private int _actionhashcode = 0;
        public int ActionHashCode
        {
            get
            {
                // Zero also stands for "not yet computed", so a string whose hash is 0 is simply
                // rehashed on each read. string.GetHashCode is not guaranteed to match across
                // processes or runtimes, so this value suits in-memory comparison only.
                if (0 == this._actionhashcode || this._propertyhaschanged)
                {
                    // The parts are joined with spaces. For example, object "B1", name "N", a type
                    // named T and key "k" give "B1 N T k".
                    string _thisKey = (this.BusinessObjectId
                        + " " + this.InvName
                        + " " + this.PermissionType.ToString()
                        + " " + this.key);
                    this._actionhashcode = _thisKey.GetHashCode();
                    this._propertyhaschanged = false;
                    return this._actionhashcode;
                }
                else
                {
                    return this._actionhashcode;
                }
            }
        }
        /// <summary>
        /// Compares only the cached hashes, so entries that differ just in Setting, ApplyToRole or
        /// DataRuleId count as equal here. Both arguments must be non-null.
        /// </summary>
        public static bool ActionEqual(PermissionAction action1, PermissionAction action2)
        {
            return action1.ActionHashCode == action2.ActionHashCode;
        }
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            PermissionAction objAction = obj as PermissionAction;
            if (objAction == null)
            {
                return false;
            }
            else
            {
                // Equal only to another PermissionAction whose seven fields all match; == compares
                // the strings by value.
                return this.ApplyToRole == objAction.ApplyToRole &&
                    this.BusinessObjectId == objAction.BusinessObjectId &&
                    this.DataRuleId == objAction.DataRuleId &&
                    this.InvName == objAction.InvName &&
                    this.key == objAction.key &&
                    this.PermissionType == objAction.PermissionType &&
                    this.Setting == objAction.Setting;

            }
        }
        /// <summary>
        /// Hashes the same seven fields Equals compares, joined with dashes, so equal objects get
        /// equal hashes. The hash changes when any of those fields is set, so an entry must not be
        /// changed while it serves as a key in a hash set or dictionary.
        /// </summary>
        public override int GetHashCode()
        {
            string _temp = string.Format("{0}-{1}-{2}-{3}-{4}-{5}-{6}",
               ApplyToRole, BusinessObjectId, DataRuleId, InvName, key, PermissionType.ToString(), Setting);
            return _temp.GetHashCode();
        }

        /// <summary>
        /// Holds whatever the caller assigns; nothing in this class computes or reads it.
        /// </summary>
        private string _unionKey;
        /// <summary>
        /// 权限联合Key
        /// </summary>
        public string ObjectPermissionItemKey
        {
            get
            {
                return _unionKey;
            }
            set
            {
                _unionKey = value;
            }
        }
        internal static string KeyFormat { get; set; }


        /// <summary>
        /// Returns "typeCode:item", using the mapped item code when strInvName is found in
        /// Utils.dctPermissionItemIdMap and the raw name otherwise. For example, type code 7 and an
        /// unmapped name "x" give "7:x".
        /// </summary>
        internal static string GetKey(string strObjectId, string strInvName)
        {
            int iObjectTypeCode = Utils.TryGetObjectTypeCode(strObjectId);
            string strInvCode;
            if (Utils.dctPermissionItemIdMap.TryGetValue(strInvName, out strInvCode))
            {
                return string.Format("{0}:{1}", iObjectTypeCode, strInvCode);
            }
            else
            {
                return string.Format("{0}:{1}", iObjectTypeCode, strInvName);
            }
        }


        /// <summary>
        /// Same name lookup as the two-argument overload, but formatted with KeyFormat, so the
        /// permission type and the allow flag become part of the key.
        /// </summary>
        internal static string GetKey(string strObjectId, PermissionType permissionType, string strInvName, bool bAllow)
        {
            int iObjectTypeCode = Utils.TryGetObjectTypeCode(strObjectId);
            string strInvCode;
            if (Utils.dctPermissionItemIdMap.TryGetValue(strInvName, out strInvCode))
            {
                return string.Format(PermissionAction.KeyFormat, iObjectTypeCode, permissionType, strInvCode, bAllow);
            }
            else
            {
                return string.Format(PermissionAction.KeyFormat, iObjectTypeCode, permissionType, strInvName, bAllow);
            }
        }
    }
}
