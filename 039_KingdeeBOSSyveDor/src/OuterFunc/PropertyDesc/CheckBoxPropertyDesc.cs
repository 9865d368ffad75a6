/*
 * Turns a property into a checkbox editor. After the base setup, CreateDescriptorControl builds a
 * CheckBoxField and its appearance, both keyed by fieldKey. It stores them as PropertyField and
 * PropertyAppearance and puts the appearance's editor JSON on the descriptor.
 */
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ElementMetadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.JSON;
using Kingdee.BOS.SyveDor.BusinessClass;
using Newtonsoft.Json;
using System;
using System.ComponentModel;

namespace Kingdee.BOS.SyveDor.OuterFunc.PropertyDesc
{
    /// <summary>
    /// 复选框属性
    /// </summary>
    public class CheckBoxPropertyDesc : GARTEDORPropertyDescBase
    {
        public override void CreateDescriptorControl(string fieldKey, ElementProperty property)
        {
            base.CreateDescriptorControl(fieldKey, property);
            CheckBoxFieldAppearance field = new CheckBoxFieldAppearance(fieldKey)
            {
                Caption = new LocaleValue(this.DisplayName, 2052)
            };
            // A new Guid gives each created field its own Id. PropertyName is bound to fieldKey,
            // so the editor reads and writes the property under that key.
            CheckBoxField checkBox = new CheckBoxField(fieldKey)
            {
                Id = Guid.NewGuid().ToString(),
                Name = property.Name,
                PropertyName = fieldKey
            };
            field.Field = checkBox;
            this.PropertyField = checkBox;
            this.PropertyAppearance = field;
            // The editor is created after field.Field is assigned, so the JSON describes the
            // checkbox field and not an empty appearance.
            JSONObject editor = field.CreateEditorControl();
            editor.Put("fireUpdate", 1);
            this.KDPropertyDescriptor.Editor = editor;
        }
    }
}
