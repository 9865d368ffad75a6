/*
 * Computes a Variant from an object array of arguments and exposes a ParamList describing them.
 */
using System;
using Kingdee.BOS.SyveDor.Util;

namespace Kingdee.BOS.SyveDor.OuterFunc
{
    /// <summary>
    /// 自定义函数接口
    /// </summary>
    public interface IFormula
    {
        Variant Calcaute (Object [] oArrParams);
        ParamList ParamsDescription { get; }
    }
}
