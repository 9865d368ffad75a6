/*
 * Pairs one SortField with a sort direction, forming one chosen sort key in SortObject's row list.
 * It serializes itself to JSON for the client, and it defines value equality on both field and
 * direction, with a hash taken from the field alone.
 */
using Kingdee.BOS.JSON;
using System;

namespace Kingdee.BOS.Core.CommonFilter
{
    /// <summary>
    ///  已选择排序字段的参数类
    /// </summary>
    [Serializable]
    public class SortRow
    {
        /// <summary>
        /// 选中的排序字段
        /// </summary>
        public SortField SortField { get; set; }

        /// <summary>
        /// 升降序Asc|Desc
        /// </summary>
        public Enu_SortType SortType { get; set; }

        #region Constructor

        /// <summary>
        /// After this constructor SortField is never null; the two-argument constructor stores
        /// whatever it is given, including null.
        /// </summary>
        public SortRow()
        {
            this.SortType = Enu_SortType.ASC;
            this.SortField = new SortField();
        }

        public SortRow(SortField sortField,Enu_SortType sortType)
        {
            this.SortField = sortField;
            this.SortType = sortType;
        }

        public override string ToString()
        {

            // Shows the caption converted to string, two spaces, then the direction name.
            return (string)SortField.Caption + "  " + SortType.ToString();
        }
        #endregion

        /// <summary>
        /// 转换为JSON格式，文件往后台传
        /// </summary>
        /// <returns></returns>
        public JSONObject ToJSONObject()
        {
            // Returns null when SortField is null, and SortObject.GetSortRows relies on that to
            // skip such rows.
            JSONObject row = null;
            if (SortField != null)
            {
                row = new JSONObject();
                // Puts the field's key string under Key.
                row.Put("Key", (object)SortField.Key);
                row.Put("Caption", (object)SortField.Caption);
                row.Put("FieldName", (object)SortField.FieldName);
                row.Put("SortType", (object)SortType);
            }
            return row;
        }

        /// <summary>
        /// 重写equals比较器
        /// </summary>
        /// <param name="obj">object对象</param>
        /// <returns>是否相等</returns>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            // Two rows are equal only when both directions match and SortField.Equals holds; any
            // non-SortRow argument gives false.
            if (obj is SortRow)
            {
                SortRow sortRow = (SortRow)obj;

                if (!this.SortType.Equals(sortRow.SortType))
                {
                    return false;
                }
                if (!this.SortField.Equals(sortRow.SortField))
                {
                    return false;
                }
            }
            else
            {
                return false;
            }

            return true;
            
        }

        /// <summary>
        /// 重写hashcode
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // Hashes the sort field, so two rows that are Equal have the same hash code.
            return this.SortField == null ? 0 : this.SortField.GetHashCode();
        }
    }
}
