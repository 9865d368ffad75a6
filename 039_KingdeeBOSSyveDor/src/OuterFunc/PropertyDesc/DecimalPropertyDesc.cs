/*
 * Builds the property-grid editor for a decimal parameter of a report function. The five-argument
 * CreateDescriptorControl wraps the name, default and value type into an ElementProperty and
 * passes it to the two-argument overload. That overload creates a DecimalField and its appearance,
 * stores both on this descriptor and attaches the editor control built from them.
 */
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Designer;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ElementMetadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using System;
using System.Reflection;

namespace Kingdee.BOS.SyveDor.OuterFunc.PropertyDesc
{
    /// <summary>
    /// 小数参数描述
    /// </summary>
    public class DecimalPropertyDesc : GARTEDORPropertyDescBase
    {
        /// <summary>
        /// 创建属性描述控件
        /// </summary>
        /// <param name="fieldKey">属性名,对应elementkey</param>
        /// <param name="displayName">展示名</param>
        /// <param name="desc">属性描述</param>
        /// <param name="valueType">值类型</param>
        /// <param name="defaultValue">默认值</param>
        public override void CreateDescriptorControl(string fieldKey, string displayName, string desc, int valueType, object defaultValue)
        {
            // defaultValue must not be null because ToString is called on it; the default is
            // stored as its text form.
            StaticElementProperty prop = new StaticElementProperty(fieldKey, 0, fieldKey, fieldKey, defaultValue.ToString(),
                valueType, 3, (int)PropertyLock.NONE);
            // 属性的类名
            prop.PropClass = typeof(DecimalPropertyDesc).FullName + ","
                + typeof(DecimalPropertyDesc).Assembly.GetName().Name;
            prop.BindingFlags = 2;
            prop.Name = new LocaleValue(displayName, 2052);
            ElementProperty elementProp = new ElementProperty(prop);
            // Delegates, so both entry points end with the same editor setup.
            CreateDescriptorControl(fieldKey, elementProp);
        }

        /// <summary>
        /// create editor/decriptor control
        /// </summary>
        /// <param name="fieldKey">唯一标识字段</param>
        /// <param name="property">属性</param>
        public override void CreateDescriptorControl(string fieldKey, ElementProperty property)
        {
            // The base setup runs before any field or appearance is created here.
            base.CreateDescriptorControl(fieldKey, property);
            FieldAppearance appearance = new DecimalFieldAppearance(fieldKey);
            // The caption uses this descriptor's DisplayName, while the field's Name below comes
            // from property.Name.
            appearance.Caption = new LocaleValue(DisplayName, 2052);

            // The editor field is a DecimalField so fractional values are kept.
            DecimalField intFieldForEditor = new DecimalField(fieldKey);
            // Each call gives the field a new random Id, so two editors built for the same key
            // still get different ids.
            intFieldForEditor.Id = Guid.NewGuid().ToString();
            intFieldForEditor.Name = property.Name;
            intFieldForEditor.PropertyName = fieldKey;
            (appearance as DecimalFieldAppearance).Field = intFieldForEditor as DecimalField;


            // The decimal field is the one stored as this descriptor's property field.
            this.PropertyField = intFieldForEditor;
            // PropertyField and PropertyAppearance are set before the editor is created, so both
            // already point at this field when the control is built.
            this.PropertyAppearance = appearance;
            var editCtrl = appearance.CreateEditorControl();
            editCtrl.Put("fireUpdate", 1);
            this.KDPropertyDescriptor.Editor = editCtrl;
        }
       
    }
}
