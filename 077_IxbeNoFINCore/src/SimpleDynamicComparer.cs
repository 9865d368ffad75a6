/*
 * Compares DynamicObject instances only on the property names passed to the constructor, using the
 * ToString text of each value.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.FIN.Core
{
    /// <summary>
    /// 简易动态对象比较器，只作相等判断
    /// </summary>
    public class SimpleDynamicComparer : System.Collections.Generic.IEqualityComparer<Kingdee.BOS.Orm.DataEntity.DynamicObject>
    {
        private List<string> listProp=new List<string>();

        public SimpleDynamicComparer(string[] propNames)
        {
            listProp.AddRange(propNames);
        }

        #region IEqualityComparer<DynamicObject> 成员

        /// <summary>
        /// Returns false when either object is null. A property is skipped when either side's value
        /// is null, so null against "A" still matches, while "1" against "2" returns false.
        /// </summary>
        public bool Equals(DynamicObject x, DynamicObject y)
        {
            object o1, o2;
            if (x == null || y == null)
            {
                return false;
            }
            foreach (string s in this.listProp)
            {
                o1 = x[s];
                o2 = y[s];
                if (o1 != null && o2 != null)
                {
                    if (!o1.ToString().Equals(o2.ToString()))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Hashes the string form of the whole object rather than the listed properties.
        /// </summary>
        public int GetHashCode(DynamicObject obj)
        {
            return obj.ToString().GetHashCode();
        }

        #endregion
    }

}
