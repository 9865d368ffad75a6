/*
 * Records which fields were put up for a permission check, which of them were allowed and which
 * denied, alongside an Organization, and answers whether a field may be used. The three sets are
 * created on first access and compare keys case-insensitively. FieldAllow treats any field not in
 * the requested set as allowed. The static helpers combine several results: FieldIsAllow needs one
 * allowing result, while FieldIsAllowAndDenyFirst lets a deny in any result override every allow.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.Core.Permission
{
    [Serializable]
    public class FieldAuthResult
    {
        private HashSet<string> _AllowFieldList;

        /// <summary>
        /// 允许的字段列表
        /// </summary>
        public HashSet<string> AllowFieldList
        {
            get
            {
                if (_AllowFieldList == null)
                {
                    // Case-insensitive, so "FName" and "FNAME" count as the same field.
                    _AllowFieldList = new HashSet<string>(StringComparer.InvariantCultureIgnoreCase);
                }
                return _AllowFieldList;
            }
        }

        private HashSet<string> _AllFieldList;

        /// <summary>
        /// 申请权限的全部字段
        /// </summary>
        public HashSet<string> AllFieldList
        {
            get
            {
                if (_AllFieldList == null)
                {
                    _AllFieldList = new HashSet<string>(StringComparer.InvariantCultureIgnoreCase);
                }
                return _AllFieldList;
            }
        }

        private HashSet<string> _DenyFieldList;

        public HashSet<string> DenyFieldList
        {
            get
            {
                if (_DenyFieldList == null)
                {
                    _DenyFieldList = new HashSet<string>(StringComparer.InvariantCultureIgnoreCase);
                }
                return _DenyFieldList;
            }
        }

        public bool FieldAllow(string strKey)
        {
            // Fields never put up for a check are allowed; only requested fields need an entry in
            // AllowFieldList to pass.
            if (!AllFieldList.Contains(strKey))
            {
                return true;
            }
            if (AllowFieldList.Contains(strKey))
            {
                return true;
            }
            return false;
        }

        public bool FieldIsDenyed(string strKey)
        {
            if (DenyFieldList.Contains(strKey))
            {
                return true;
            }
            return false;
        }

        public Organization Org
        {
            get;set;
        }

        /// <summary>
        /// Example: with results [deny X] and [allow X], in either order, X is rejected, since a
        /// deny stops the loop and overrides any allow seen so far. An empty list returns false.
        /// </summary>
        public static bool FieldIsAllowAndDenyFirst(List<FieldAuthResult> allowViewFieldList, string strfieldKey)
        {
            bool allow = false;
            bool isDenyed = false;
            foreach (FieldAuthResult result in allowViewFieldList)
            {
                if (result.FieldIsDenyed(strfieldKey))
                {
                    isDenyed = true;
                    break;
                }
                if (result.FieldAllow(strfieldKey))
                {
                    allow = true;
                }
            }
            if (isDenyed)
            {
                return false;
            }
            return allow;
        }

        /// <summary>
        /// 字段是否被权限允许的
        /// </summary>
        /// <param name="allowViewFieldList"></param>
        /// <param name="strfieldKey"></param>
        /// <returns></returns>
        public static bool FieldIsAllow( List<FieldAuthResult> allowViewFieldList, string strfieldKey)
        {
           
            // An empty list returns false, even though any single result would allow a field it
            // never requested.
            bool allow = false;
            foreach (FieldAuthResult result in allowViewFieldList)
            {
                if (result.FieldAllow(strfieldKey))
                {
                    allow = true;
                    break;
                }
            }
            return allow;
        }
    }
}
