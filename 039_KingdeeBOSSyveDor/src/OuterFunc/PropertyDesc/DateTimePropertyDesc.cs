/*
 * Turns a property into a date-time editor. CreateDescriptorControl runs the base setup, builds a
 * DateTimeField and its appearance keyed by fieldKey, and copies the descriptor's IsMustInput onto
 * the field. It then stores both on the descriptor and attaches the appearance's editor JSON.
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
    public class DateTimePropertyDesc : GARTEDORPropertyDescBase
    {
        public override void CreateDescriptorControl(string fieldKey, ElementProperty property)
        {
            base.CreateDescriptorControl(fieldKey, property);
            DateTimeFieldAppearance field = new DateTimeFieldAppearance(fieldKey)
            {
                Caption = new LocaleValue(this.DisplayName, 2052)
            };
            DateTimeField checkBox = new DateTimeField(fieldKey)
            {
                Id = Guid.NewGuid().ToString(),
                Name = property.Name,
                PropertyName = fieldKey,
                MustInput =this.IsMustInput ? 1 : 0
            };
            field.Field = checkBox;
            this.PropertyField = checkBox;
            this.PropertyAppearance = field;
            // Built after field.Field is set, so the editor JSON reflects the configured date-time
            // field.
            JSONObject editor = field.CreateEditorControl();
            editor.Put("fireUpdate", 1);
            this.KDPropertyDescriptor.Editor = editor;
        }
    }
}
