/*
 * Base for plain text parameters. After the inherited setup, it builds a text field with a
 * matching appearance and installs an editor created from that appearance with fireUpdate set. It
 * shows an edit button only when a subclass overrides ShowEditButton to return true, and the
 * subclasses here that do so also implement EditValue to open their picker.
 */
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.JSON;
using System;
using Kingdee.BOS.Core.Metadata.ElementMetadata;

namespace Kingdee.BOS.SyveDor.OuterFunc.PropertyDesc
{
    /// <summary>
    /// 取数参数面板属性描述 - 字符串
    /// </summary>
    public class StringPropertyDesc : GARTEDORPropertyDescBase
    {
        #region 虚属性
        public virtual bool ShowEditButton
        {
            get { return false;}
        }
        #endregion 虚属性

        public override void CreateDescriptorControl(string fieldKey, ElementProperty property)
        {
            base.CreateDescriptorControl(fieldKey, property);
            //属性说明
            TextFieldAppearance propertyAppearance = new TextFieldAppearance(fieldKey);
            propertyAppearance.Caption = new LocaleValue(this.DisplayName);

            // A fresh GUID is used as the field Id each time a control is built, while the name
            // and property name come from the caller.
            TextField propertyField = new TextField(fieldKey)
            {
                Id = Guid.NewGuid().ToString(),
                Name = property.Name,
                PropertyName = fieldKey,
            };
            // Read once while the control is built; a later change in the override's answer does
            // not reach this appearance.
            propertyAppearance.ShowEditButton = ShowEditButton;
            propertyAppearance.Field = propertyField;
            PropertyField = propertyField;
            PropertyAppearance = propertyAppearance;
            //属性编辑器
            JSONObject editor = PropertyAppearance.CreateEditorControl();

            editor.Put("fireUpdate", 1);
            KDPropertyDescriptor.Editor = editor;
        }
    }
}
