/*
 * Subclass of DescriptionAttribute that only forwards its text to the base constructor and adds no
 * members.
 */
using System;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.SqlBuilder;

namespace IxbeNo.Core.Mobile.Attribute
{
    /// <summary>
    /// 别名描述
    /// </summary>
    public class AliasDescriptionAttribute : System.ComponentModel.DescriptionAttribute
    {
        public AliasDescriptionAttribute(string description) : base(description) { }
    }
}
