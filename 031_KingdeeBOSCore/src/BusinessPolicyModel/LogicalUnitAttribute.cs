using Kingdee.BOS.JSON;
using System;

namespace Kingdee.BOS.Core.BusinessPolicyModel
{
    /// <summary>
    /// 作业输入属性标记
    /// 可以添加于属性上，标记属性为作业的输入属性
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, Inherited = true, AllowMultiple = false), JsonWithInstClassName]
    public sealed class InputPropertyAttribute : Attribute
    {
        public InputPropertyAttribute()
        {

        }

        /// <summary>The input must be given (the logic units name it as a named argument).</summary>
        public bool IsRequired { get; set; }

        /// <summary>The input is taken from the source data.</summary>
        public bool IsFromSrcData { get; set; }

        /// <summary>The property is an input and an output of the unit.</summary>
        public bool IsInOut { get; set; }
    }

    /// <summary>
    /// 作业输出属性标记
    /// 可以添加于属性上，标记属性为作业的输出属性
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, Inherited =true, AllowMultiple =false), JsonWithInstClassName]
    public sealed class OutputPropertyAttribute : Attribute
    {
        public OutputPropertyAttribute()
        {

        }
    }

}
