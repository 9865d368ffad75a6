/*
 * Marks an appearance property for the designer; the parameterless form means true, so a bare
 * [ControlProperty] shows the property and [ControlProperty(false)] hides it.
 */
using System;

namespace Kingdee.BOS.Core.Metadata
{
    /// <summary>
    /// 标明一个外观属性是否作为控件属性在设计器中出现
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public sealed class ControlPropertyAttribute : Attribute
    {
        public ControlPropertyAttribute()
            : this(true)
        {
        }

        public ControlPropertyAttribute(bool isControlProperty)
        {
            this.IsControlProperty = isControlProperty;
        }

        public bool IsControlProperty { get; private set; }
    }
}
