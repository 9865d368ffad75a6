/*
 * Defines combinable product-edition flags and a class attribute that records which editions
 * provide a class.
 */
using System;

namespace Kingdee.BOS.VersionInfor
{
    /// <summary>
    /// 产品版本（可组合）
    /// </summary>
    [Flags]
    public enum ProductVersionSet
    {
        /// <summary>
        /// Each value is its own bit, so SS | EMS is 5, and membership is tested with a mask or
        /// HasFlag.
        /// </summary>
        SS = 1,
        EMP = 2,
        EMS = 4,
        YUN = 8
    }

    /// <summary>
    /// 标在类上：提供它的产品版本
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class ProductVersionAttribute : Attribute
    {
        public ProductVersionAttribute(ProductVersionSet versions)
        {
            this.Versions = versions;
        }

        public ProductVersionSet Versions { get; private set; }
    }
}
