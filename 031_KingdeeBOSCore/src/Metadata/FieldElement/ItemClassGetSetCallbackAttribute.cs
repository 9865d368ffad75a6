/*
 * Makes a dynamic property take its value from a property of the object's parent.
 * BuildGetCallbackHandlers discards any existing get callbacks and installs a single
 * FromParentCallback. That callback reaches the attribute's _parentProperty and reads it from
 * obj.Parent with GetValueFast. When the object has no parent, it returns the property's own
 * DefaultValue. BuildSetCallbackHandlers leaves the set callbacks unchanged.
 */
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    /// <summary>
    /// <para>实现了 从父节点获取属性值的功能</para>
    /// </summary>
    [Serializable]
    internal sealed class ItemClassGetSetCallbackAttribute : GetSetValueCallbackAttribute
    {
        private sealed class FromParentCallback : DynamicPropertyGetValueCallback
        {
            /// <summary>
            /// This field keeps a reference to the owning attribute, so the callback can read the
            /// attribute's private _parentProperty.
            /// </summary>
            private ItemClassGetSetCallbackAttribute _att;

            public FromParentCallback(ItemClassGetSetCallbackAttribute att)
            {
                _att = att;
            }
            public override object GetValue(DynamicObject obj, DynamicProperty property)
            {
                //寻找父节点属性
                object parent = obj.Parent;
                if (parent != null)
                    return _att._parentProperty.GetValueFast((DynamicObject)parent);

                //没有就返回默认值
                return property.DefaultValue;
            }

            public override int Priority
            {
                get
                {
                    // The callback reports a fixed priority of -100.
                    return -100;
                }
            }
        }

        /// <summary>
        /// This is the property read from the parent entity, and it is fixed when the attribute is
        /// constructed.
        /// </summary>
        private readonly DynamicProperty _parentProperty;
        public ItemClassGetSetCallbackAttribute(DynamicProperty parentProperty)
        {
            _parentProperty = parentProperty;
        }

        /// <summary>
        /// 创建属性查值回调
        /// </summary>
        /// <param name="handlers"></param>
        public override void BuildGetCallbackHandlers(IList<DynamicPropertyGetValueCallback> handlers)
        {
            // Clearing first makes the parent lookup the only get handler, so earlier callbacks
            // never run for this property.
            handlers.Clear();   //清除之前的回调
            handlers.Add(new FromParentCallback(this));
        }

        /// <summary>
        /// 创建属性赋值回调
        /// </summary>
        /// <param name="handlers"></param>
        public override void BuildSetCallbackHandlers(IList<DynamicPropertySetValueCallback> handlers)
        {

        }
    }
}
