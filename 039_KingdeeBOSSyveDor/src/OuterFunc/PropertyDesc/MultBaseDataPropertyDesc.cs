/*
 * Base for multi-select base-data properties. Subclasses override BaseDataFormID, DBTableName and
 * DBPrimaryKey (default "FID") to choose the form, table and key column. CreateDescriptorControl
 * uses these to build a MulBaseDataField with a lookup object and a minimal reference type of ID
 * and Number. DefaultValue wraps a string default into a JSONArray, which ValueToString then reads
 * back.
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
    /// 多选基础资料属性
    /// </summary>
    public class MultBaseDataPropertyDesc : GARTEDORPropertyDescBase
    {
        /// <summary>
        /// A DynamicObject gives its Number. A JSONArray gives only its first element, so ["A","B"]
        /// reads as "A". Any other value, including null, gives "".
        /// </summary>
        public override string ValueToString
        {
            get
            {
                if (Value is DynamicObject)
                {
                    return (Value as DynamicObject)["Number"].ToString();
                }

                if (Value is JSONArray)
                {
                    return (Value as JSONArray)[0].ToString();
                }

                return "";
            }
        }

        /// <summary>
        /// With these defaults the lookup and the reference type have no form id and no table alias
        /// until a subclass overrides them.
        /// </summary>
        public virtual string BaseDataFormID
        {
            get
            {
                return string.Empty;
            }
        }

        public virtual string DBTableName
        {
            get
            {
                return string.Empty;
            }
        }

        public virtual string DBPrimaryKey
        {
            get
            {
                return "FID";
            }
        }

        /// <summary>
        /// Virtual hook for a selection filter; the default returns no filter.
        /// </summary>
        public virtual string GetFilter(FunctionElementAdpter adpter)
        {
            return string.Empty;
        }

        public override void CreateDescriptorControl(string fieldKey, ElementProperty property)
        {
            base.CreateDescriptorControl(fieldKey, property);
            MulBaseDataFieldAppearance field = new MulBaseDataFieldAppearance(fieldKey)
            {
                Caption = new LocaleValue(this.DisplayName, 2052)
            };
            // Display and lookup both use FNumber, and FName and FNumber are mapped to the Name
            // and Number properties.
            MulBaseDataField baseData = new MulBaseDataField(fieldKey)
            {
                Id = Guid.NewGuid().ToString(),
                Name = property.Name,
                PropertyName = fieldKey,
                NameProperty = new BaseDataFieldRefProperty("FName", "Name"),
                NumberProperty = new BaseDataFieldRefProperty("FNumber", "Number"),
                SrcDisplayFieldName = "FNumber",
                SrcFindFieldName = "FNumber",
                LookUpObject = GetLookUpObject(),
                FieldType = 127
            };
            // The reference type maps ID, a long primary key, to DBPrimaryKey and Number to
            // FNumber. The Number mapping is what ValueToString reads from a selected
            // DynamicObject.
            baseData.RefFormDynamicObjectType = new DynamicObjectType(BaseDataFormID, null, null, default(DataEntityTypeFlag),
                new object[] { new DataEntityTypeAttribute() { Alias = DBTableName } });
            baseData.RefFormDynamicObjectType.RegisterSimpleProperty("ID", typeof(long), 0, false,
                new object[] { new SimplePropertyAttribute(true) { Alias = DBPrimaryKey } });
            baseData.RefFormDynamicObjectType.RegisterSimpleProperty("Number", typeof(string), "", false,
                new object[] { new SimplePropertyAttribute() { Alias = "FNumber" } });
            field.Field = baseData;
            this.PropertyField = baseData;
            this.PropertyAppearance = field;
            JSONObject editor = field.CreateEditorControl();
            editor.Put("fireUpdate", 1);
            this.KDPropertyDescriptor.Editor = editor;
        }

        /// <summary>
        /// Creates a new lookup object on every call, built from the current BaseDataFormID and
        /// DBPrimaryKey overrides.
        /// </summary>
        private LookUpObject GetLookUpObject()
        {
            return new LookUpObject() { FormId = BaseDataFormID, PkFieldName = DBPrimaryKey };
        }

        public override object DefaultValue
        {
            get
            {
                // A non-blank string default such as "X" becomes the one-element array ["X"], the
                // shape a multi-select value takes. A blank string or a default of another type is
                // returned unchanged.
                if (!string.IsNullOrWhiteSpace(base.DefaultValue as string))
                {
                    JSONArray array = new JSONArray();
                    array.Add(base.DefaultValue);
                    return array;
                }

                return base.DefaultValue;
            }
        }
    }
}
