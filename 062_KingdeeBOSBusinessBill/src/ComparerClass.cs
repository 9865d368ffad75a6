/*
 * Compares DynamicObject rows by the value of one property, whose name is given to the constructor
 * and held in Pkname. Both values are turned into strings and compared without regard to case.
 */
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using System.Collections.Generic;



namespace Kingdee.BOS.Business.Bill
{
    /// <summary>
    /// 实体对比类
    /// </summary>
    class ComparerClass : IEqualityComparer<DynamicObject>
    {
        /// <summary>
        /// 主键id
        /// </summary>
        public string Pkname
        {
            get;
            set;
        }
        /// <summary>
        /// 带入主键id
        /// </summary>
        /// <param name="pkname"></param>
        public ComparerClass(string pkname)
        {
            this.Pkname = pkname;
        }
        /// <summary>
        /// 实体对比
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public bool Equals(DynamicObject a, DynamicObject b)
        {
            // Two null rows count as equal; a null row never equals a non-null one.
            if (a == null && b == null)
            {
                return true;
            }
            else if (a != null && b != null)
            {
                // Two rows whose key values are both null count as equal.
                if (a[Pkname] == null && b[Pkname] == null)
                {
                    return true;
                }
                else if (a[Pkname] != null && b[Pkname] != null)
                {
                    // Values are compared as strings, ignoring case, so "ABC" and "abc" match, and
                    // 5 matches "5".
                    if (a[Pkname].ToString().EqualsIgnoreCase(b[Pkname].ToString()))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// 获取HashCode
        /// </summary>
        /// <param name="dy"></param>
        /// <returns></returns>
        public int GetHashCode(DynamicObject dy)
        {
            // Returns the comparer's own hash, so every row gets the same code and hashed
            // collections decide equality by Equals alone.
            return base.GetHashCode();
        }
    }

}
