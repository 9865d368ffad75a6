using Kingdee.BOS.BusinessEntity.BusinessFlow;
using Kingdee.BOS.Orm.DataEntity;
using System;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.BusinessEntity.BusinessFlow
{
    /// <summary>
    /// 转换量
    /// </summary>
    [DataEntityType]
    public class SAmount
    {
        /// <summary>
        /// 来源实体的单据体转换量字段
        /// </summary>
        [SimpleProperty()]
        public string SFld { get; set; }

        /// <summary>
        /// 目标实体的单据体转换量字段
        /// </summary>
        [SimpleProperty()]
        public string TFld { get; set; }

        /// <summary>
        /// 转换量
        /// </summary>
        [SimpleProperty()]
        public decimal Val { get; set; }

        #region<Functions>

        /// <summary>
        /// EqualsWithOutAmount
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public static bool EqualsWithOutAmount(SAmount x, SAmount y)
        {
            // Compares only the field names, trimmed and ignoring case, with blank treated as
            // empty; Val is ignored. So "qty " matches "QTY" whatever the amounts.
            bool result;

            // Handle null conditions.
            if (NullEquals(x, y, out result)) return result;

            // Perform a full equality test
            string sFld1 = string.IsNullOrWhiteSpace(x.SFld) ? string.Empty : x.SFld.Trim();
            string sFld2 = string.IsNullOrWhiteSpace(y.SFld) ? string.Empty : y.SFld.Trim();
            if (!StringUtils.EqualsIgnoreCase(sFld1, sFld2)) return false;

            // Perform a full equality test
            string tFld1 = string.IsNullOrWhiteSpace(x.TFld) ? string.Empty : x.TFld.Trim();
            string tFld2 = string.IsNullOrWhiteSpace(y.TFld) ? string.Empty : y.TFld.Trim();
            if (!StringUtils.EqualsIgnoreCase(tFld1, tFld2)) return false;

            return true;
        }

        private static bool NullEquals(object x, object y, out bool result)
        {
            // This one expects both args to be a similar type.
            if (null == x && null == y)
            {
                result = true;
                return true;
            }
            else if (null == x || null == y)
            {
                result = false;
                return true;
            }
            result = false;
            return false;
        }
        #endregion
    }
}
