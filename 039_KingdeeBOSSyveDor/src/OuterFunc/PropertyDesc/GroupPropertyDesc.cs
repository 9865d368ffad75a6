/*
 * Abstract base for group pickers that read from the BOS_FORMGROUP form. Subclasses supply the
 * table name through DBTableName. CreateDescriptorControl builds a GroupField that shows and finds
 * entries by FNumber. It defines a minimal reference entity type holding only ID and Number, then
 * stores the field, its appearance and the editor JSON on the descriptor.
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ElementMetadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using System;

namespace Kingdee.BOS.SyveDor.OuterFunc.PropertyDesc
{
    /// <summary>
    /// 分组属性
    /// </summary>
    public abstract class GroupPropertyDesc : BaseDataPropertyDesc
    {
        public override string BaseDataFormID => "BOS_FORMGROUP";

        public override void CreateDescriptorControl(string fieldKey, ElementProperty property)
        {
            base.CreateDescriptorControl(fieldKey, property);
            GroupFieldAppearance field = new GroupFieldAppearance(fieldKey)
            {
                Caption = new LocaleValue(this.DisplayName, 2052)
            };
            // TableName, the lookup object and the reference type all draw on the same DBTableName
            // and DBPrimaryKey values, so a subclass changes them all together by overriding those
            // properties.
            GroupField groupField = new GroupField(fieldKey)
            {
                Id = Guid.NewGuid().ToString(),
                Name = property.Name,
                PropertyName = fieldKey,
                NameProperty = new BaseDataFieldRefProperty("FName", "Name"),
                NumberProperty = new BaseDataFieldRefProperty("FNumber", "Number"),
                SrcDisplayFieldName = "FNumber",
                SrcFindFieldName = "FNumber",
                TableName = DBTableName,
                AllowEditGroup = 0,
                AllowEidt = 0,
                LookUpObject = GetLookUpObject(),
                FieldType = 127
            };
            // The reference entity type is aliased to the group table. It registers ID as a long
            // primary key mapped to DBPrimaryKey, and Number mapped to FNumber, which matches
            // NumberProperty above.
            groupField.RefFormDynamicObjectType = new DynamicObjectType(BaseDataFormID, null, null, default(DataEntityTypeFlag),
                new object[] { new DataEntityTypeAttribute() { Alias = DBTableName } });
            groupField.RefFormDynamicObjectType.RegisterSimpleProperty("ID", typeof(long), 0, false,
                new object[] { new SimplePropertyAttribute(true) { Alias = DBPrimaryKey } });
            groupField.RefFormDynamicObjectType.RegisterSimpleProperty("Number", typeof(string), "", false,
                new object[] { new SimplePropertyAttribute() { Alias = "FNumber" } });
            field.Field = groupField;
            this.PropertyField = groupField;
            this.PropertyAppearance = field;
            JSONObject editor = field.CreateEditorControl();
            editor.Put("fireUpdate", 1);
            this.KDPropertyDescriptor.Editor = editor;
        }
    }
}
