/*
 * Keeps two independent sets of permission object IDs, one for functions and one for fields, with
 * add, membership test and list snapshot methods for each. Both are HashSets, so adding an ID that
 * is already present does nothing, and lookups use default string equality, which is
 * case-sensitive.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.Core.Objects.Permission.Objects
{
    /// <summary>
    /// 对象集合
    /// </summary>
    [Serializable]
    public class PermissionObjectCollection
    {
        #region Fields
        /// <summary>
        /// 功能ID集合
        /// </summary>
        private HashSet<string> _funObjectIds;
        /// <summary>
        /// 字段ID集合
        /// </summary>
        private HashSet<string> _fieldObjectIds;

        #endregion
        public PermissionObjectCollection()
        {
            // Both sets are created here, so no other method needs a null check on them.
            this._funObjectIds = new HashSet<string>();
            this._fieldObjectIds = new HashSet<string>();
        }

        /// <summary>
        /// 添加功能ID集合
        /// </summary>
        /// <param name="strObjectTypeIds">功能ID集合</param>
        public void AddFunObjectTypeIds(IEnumerable<string> strObjectTypeIds)
        {
            // Duplicates, whether within the input or already stored, are silently dropped; a null
            // sequence throws when the loop enumerates it.
            foreach (string current in strObjectTypeIds)
            {
                this._funObjectIds.Add(current);
            }
        }
        /// <summary>
        /// 添加功能ID
        /// </summary>
        /// <param name="strObjectTypeId">功能ID</param>
        public void AddFunObjectTypeId(string strObjectTypeId)
        {
            this._funObjectIds.Add(strObjectTypeId);
        }
        /// <summary>
        /// 功能ID是否存在
        /// </summary>
        /// <param name="strObjectTypeId">功能ID</param>
        /// <returns>布尔</returns>
        public bool IsExistFunObjectTypeId(string strObjectTypeId)
        {
            return this._funObjectIds.Contains(strObjectTypeId);
        }
        /// <summary>
        /// 获取功能ID集合
        /// </summary>
        /// <returns>字符串集合</returns>
        public List<string> GetFunObjectTypeIdList()
        {
            // Returns a new List on each call, so changing it does not affect the set; element
            // order follows HashSet enumeration and is not guaranteed to match insertion order.
            return this._funObjectIds.ToList<string>();
        }

        /// <summary>
        /// 添加字段ID集合
        /// </summary>
        /// <param name="strObjectTypeIds">字段ID集合</param>
        public void AddFieldObjectTypeIds(IEnumerable<string> strObjectTypeIds)
        {
            foreach (string current in strObjectTypeIds)
            {
                this._fieldObjectIds.Add(current);
            }
        }
        /// <summary>
        /// 添加字段ID
        /// </summary>
        /// <param name="strObjectTypeId">字段ID</param>
        public void AddFieldObjectTypeId(string strObjectTypeId)
        {
            this._fieldObjectIds.Add(strObjectTypeId);
        }
        /// <summary>
        /// Checks only the field set, so an ID added only as a function ID is not found here.
        /// </summary>
        public bool IsExistFieldObjectTypeId(string strObjectTypeId)
        {
            return this._fieldObjectIds.Contains(strObjectTypeId);
        }
        public List<string> GetFieldObjectTypeIdList()
        {
            return this._fieldObjectIds.ToList<string>();
        }
    }
}
