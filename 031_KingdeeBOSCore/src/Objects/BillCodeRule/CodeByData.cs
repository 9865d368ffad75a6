/*
 * One field condition for numbering by data: the field key, a KDDbType value and the value to
 * compare, held as object.
 */
using System;

namespace Kingdee.BOS.Core.Objects.BillCodeRule
{
    [Serializable]
    public class CodeByData
    {
        /// <summary>
        /// 按字段执行字段
        /// </summary>
        public string FieldKey { get; set; }
        /// <summary>
        /// 算子
        /// </summary>
        public KDDbType KdDbType { get; set; }
        /// <summary>
        /// 算子值
        /// </summary>
        public Object FieldValue { get; set; }
    }
}
