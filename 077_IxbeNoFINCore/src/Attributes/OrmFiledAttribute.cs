/*
 * Attribute holding an ORM field name, a formula string, a field Type and a flag marking
 * calculation-only transit fields.
 */
using System;

namespace IxbeNo.FIN.Core.Attributes
{
    public class OrmFiledAttribute : Attribute
    {
        public string OrmFiledName { get; set; }

        public string Formula { get; set; }

        public Type FieldType { get; set; }

        /// <summary>
        /// 类似余额状态这种特殊字段，用于计算，但最后不会输出到差异表、更新实体或者鸡蛋库表，仅做中转用途
        /// </summary>
        public Boolean SpecialField { get; set; }
    }
}
