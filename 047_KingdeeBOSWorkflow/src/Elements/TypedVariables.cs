/*
 * Defines three workflow variable kinds that differ only in the value type each reports through
 * VariableType: nullable decimal, nullable DateTime and nullable bool.
 */
using System;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Workflow.Elements
{
    /// <summary>
    /// 数值变量
    /// </summary>
    [Serializable]
    [DataEntityType]
    public class NumberVariable : Variable
    {
        public override Type VariableType
        {
            // The type is nullable, so a variable of this kind can also hold no value at all.
            get { return typeof(decimal?); }
        }
    }

    /// <summary>
    /// 日期时间变量
    /// </summary>
    [Serializable]
    [DataEntityType]
    public class DateTimeVariable : Variable
    {
        public override Type VariableType
        {
            get { return typeof(DateTime?); }
        }
    }

    /// <summary>
    /// 布尔变量
    /// </summary>
    [Serializable]
    [DataEntityType]
    public class BooleanVariable : Variable
    {
        public override Type VariableType
        {
            get { return typeof(bool?); }
        }
    }
}
