using System;

namespace Kingdee.BOS.SyveDor.OuterFunc
{
    /// <summary>
    /// 自定义函数参数说明接口
    /// </summary>
    public interface IParamInfo
    {
        /// <summary>
        /// 描述
        /// </summary>
        String Description { get; set; }

        /// <summary>
        /// CLR type the argument must have; the length and value bounds below only make sense for
        /// matching types.
        /// </summary>
        System.Type Paramtype { get; set; }
        /// <summary>
        /// 最小长度
        /// </summary>
        Int32 MinLength { get; set; }

        /// <summary>
        /// 最大长度
        /// </summary>
        Int32 MaxLength { get; set; }


        /// <summary>
        /// 最大值
        /// </summary>
        Decimal MaxValue { get; set; }

        /// <summary>
        /// 最小值
        /// </summary>
        Decimal MinValue { get; set; }


        /// <summary>
        /// 是否可空
        /// </summary>
        Boolean bBeNull { get; set; }

        /// <summary>
        /// 默认值
        /// </summary>
        Object DefaultValue { get; set; }
    }
}
