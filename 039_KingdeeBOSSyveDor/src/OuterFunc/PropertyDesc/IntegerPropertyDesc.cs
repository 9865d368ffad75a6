/*
 * Builds the property-grid editor for a whole-number parameter and turns its value into text for
 * report calculation. The five-argument CreateDescriptorControl wraps the name, default and value
 * type into an ElementProperty and passes it to the two-argument overload. That overload creates
 * an IntegerField with no decimals, lets subclasses limit its range through SetDataScope, and
 * attaches the editor. ValueToString converts the stored value to an int string.
 */
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Designer;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ElementMetadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using System;

namespace Kingdee.BOS.SyveDor.OuterFunc.PropertyDesc
{
    /// <summary>
    /// 整型参数描述
    /// </summary>
    public class IntegerPropertyDesc : GARTEDORPropertyDescBase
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
            // defaultValue must not be null because ToString is called on it. The class recorded
            // below is always IntegerPropertyDesc, also for subclasses such as DayPropertyDesc,
            // because typeof names this type.
            StaticElementProperty prop = new StaticElementProperty(fieldKey, 0, fieldKey, fieldKey, defaultValue.ToString(),
                valueType, 3, (int)PropertyLock.NONE);
            // 属性的类名
            prop.PropClass = typeof(IntegerPropertyDesc).FullName + ","
                + typeof(IntegerPropertyDesc).Assembly.GetName().Name;
            prop.BindingFlags = 2;
            prop.Name = new LocaleValue(displayName, 2052);
            ElementProperty elementProp = new ElementProperty(prop);
            CreateDescriptorControl(fieldKey, elementProp);
        }

        /// <summary>
        /// create editor/decriptor control
        /// </summary>
        /// <param name="fieldKey">唯一标识字段</param>
        /// <param name="property">属性</param>
        public override void CreateDescriptorControl(string fieldKey, ElementProperty property)
        {
            base.CreateDescriptorControl(fieldKey, property);
            IntegerFieldAppearance appearance = new IntegerFieldAppearance(fieldKey);
            appearance.Caption = new LocaleValue(DisplayName, 2052);

            IntegerField intFieldForEditor = new IntegerField(fieldKey);
            intFieldForEditor.Id = Guid.NewGuid().ToString();
            intFieldForEditor.Name = property.Name;
            intFieldForEditor.PropertyName = fieldKey;
            // 小数位数
            intFieldForEditor.FieldScale = 0;
            // Runs after the scale is set and before the field goes onto the appearance. A
            // subclass range such as [1,max()] is therefore already on the field when the editor
            // is created.
            SetDataScope(intFieldForEditor);
            appearance.Field = intFieldForEditor;

            this.PropertyField = intFieldForEditor;
            this.PropertyAppearance = appearance;
            var editCtrl = appearance.CreateEditorControl();
            editCtrl.Put("fireUpdate", 1);
            this.KDPropertyDescriptor.Editor = editCtrl;
        }

        /// <summary>
        /// 此处预留给后续大于0的子类型使用
        /// </summary>
        public virtual void SetDataScope(IntegerField field)
        {
        }

        /// <summary>
        /// A null, empty or whitespace Value gives "0". Otherwise Convert.ToInt32 rounds fractions
        /// to the nearest integer, with halves going to even: 2.5 gives "2" and 3.6 gives "4". A
        /// string like "12" gives "12", but a non-integer string such as "3.6" throws
        /// FormatException.
        /// </summary>
        public override string ValueToString
        {
            get
            {
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.Value))
                {
                    //若未设置值，返回0；此分支理论上已经不会出现，若金额未有输入值，根据所输的过滤条件，可以做默认值
                    return "0";
                }
                else
                {
                    //计算报表处理属性值属于强类型定义，此处转为int型值，否则将发生类型不一致的错误
                    return Convert.ToInt32(Value).ToString();
                }
            }
        }
    }

}
