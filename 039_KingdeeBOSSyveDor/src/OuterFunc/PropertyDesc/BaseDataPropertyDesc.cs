/*
 * Abstract base for parameters whose value is a base-data record chosen by lookup. Subclasses name
 * the target form, table and key by overriding BaseDataFormID, DBTableName and DBPrimaryKey.
 * CreateDescriptorControl reads these to build a base-data field and a lookup object that point at
 * the same form and table. The field's referenced object type exposes an ID mapped to the key
 * column and a Number mapped to FNumber. The value is held either as a DynamicObject or, for
 * string defaults, as a JSON array, and ValueToString reduces both to a number string.
 */
using Kingdee.BOS.Core.Metadata.ElementMetadata;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using System;

namespace Kingdee.BOS.SyveDor.OuterFunc.PropertyDesc
{
    /// <summary>
    /// 取数参数面板属性描述 - 基础资料
    /// </summary>
    public abstract class BaseDataPropertyDesc : GARTEDORPropertyDescBase
    {
        #region 字段
        /// <summary>
        /// 业务对象ID
        /// </summary>
        private string _baseDataFormID = string.Empty;

        /// <summary>
        /// 业务对象表
        /// </summary>
        private string _dbTableName = string.Empty;

        /// <summary>
        /// 业务对象表主键
        /// </summary>
        private string _dbPrimaryKey = "FID";
        #endregion 字段

        #region 属性
        /// <summary>
        /// 属性值编码
        /// </summary>
        public virtual string ValueToString
        {
            get
            {
                // A selected record yields its Number, and a JSON array yields its first element
                // only. Any other value, including null, gives an empty string.
                if (this.Value is DynamicObject)
                {
                    return (this.Value as DynamicObject)["Number"].ToString();
                }
                else if (this.Value is JSONArray)//集合字段数据转换(升级兼容)
                {
                    return (this.Value as JSONArray)[0].ToString();
                }
                return "";
            }
        }

        /// <summary>
        /// 业务对象ID
        /// </summary>
        public virtual string BaseDataFormID
        {
            // Empty by default; subclasses such as the amount-unit parameter override it to name
            // their target form.
            get
            {
                return _baseDataFormID;
            }
        }

        /// <summary>
        /// 业务对象表
        /// </summary>
        public virtual string DBTableName
        {
            get
            {
                return _dbTableName;
            }
        }

        /// <summary>
        /// 业务对象表主键
        /// </summary>
        public virtual string DBPrimaryKey
        {
            get
            {
                // FID unless overridden. It is used both as the lookup key field and as the column
                // alias of the registered ID property.
                return _dbPrimaryKey;
            }
        }
        #endregion 属性

        #region 方法
        /// <summary>
        /// 获取参数过滤条件
        /// </summary>
        /// <returns></returns>
        public virtual string GetFilter(FunctionElementAdpter adpter)
        {
            // The base supplies no filter. Overrides get the adapter, so they can build a filter
            // from the function's other parameters.
            return string.Empty;
        }
        #endregion 方法

        #region 继承方法
        public override void CreateDescriptorControl(string fieldKey, ElementProperty property)
        {
            // The base setup runs first, so the field, appearance and editor assigned below are
            // the ones left in place.
            base.CreateDescriptorControl(fieldKey, property);
            // 属性说明
            BaseDataFieldAppearance propertyAppearance = new BaseDataFieldAppearance(fieldKey);
            propertyAppearance.Caption = new LocaleValue(this.DisplayName);
            // 创建属性字段
            BaseDataField propertyField = new BaseDataField(fieldKey)
            {
                Id = Guid.NewGuid().ToString(),
                Name = property.Name,
                PropertyName = fieldKey,
                NameProperty = new BaseDataFieldRefProperty("FName", "Name"),
                NumberProperty = new BaseDataFieldRefProperty("FNumber", "Number"),
                SrcDisplayFieldName = "FNumber",
                SrcFindFieldName = "FNumber",
                LookUpObject = this.GetLookUpObject(),
                FieldType = 127,
                RefFormDynamicObjectType = new DynamicObjectType(this.BaseDataFormID, null, null, 0, new DataEntityTypeAttribute
                {
                    Alias = this.DBTableName
                })
            };
            // ID is registered as a 64-bit value mapped to the primary key column. Number maps to
            // FNumber, matching the display and find field names above, and ValueToString later
            // reads Number from the selected record.
            propertyField.RefFormDynamicObjectType.RegisterSimpleProperty("ID", typeof(Int64), 0, false, new SimplePropertyAttribute(true)
            {
                Alias = this.DBPrimaryKey
            });
            propertyField.RefFormDynamicObjectType.RegisterSimpleProperty("Number", typeof(string), "", false, new SimplePropertyAttribute
            {
                Alias = "FNumber"
            });
            // The field is attached to the appearance before both are stored, so the editor built
            // from PropertyAppearance describes this field.
            propertyAppearance.Field = propertyField;
            PropertyField = propertyField;
            PropertyAppearance = propertyAppearance;
            //属性编辑器
            var editor = PropertyAppearance.CreateEditorControl();
            // Same editor flag as the text parameter sets, so both kinds of parameter are
            // configured alike.
            editor.Put("fireUpdate", 1);
            KDPropertyDescriptor.Editor = editor;
        }

        protected LookUpObject GetLookUpObject()
        {
            // The lookup uses the same form, key and table as the referenced object type, and
            // reuses the form ID as its Id.
            var result = new LookUpObject();
            result.FormId = BaseDataFormID;
            result.PkFieldName = DBPrimaryKey;
            result.TableName = DBTableName;
            result.Id = BaseDataFormID;
            return result;
        }

        public override object DefaultValue
        {
            get
            {
                // Example: a stored default "A001" becomes the array ["A001"], which ValueToString
                // reads back as "A001". A blank or non-string default is returned unchanged.
                if (!string.IsNullOrWhiteSpace(base.DefaultValue as string))//默认值是字符串=>转化成JSArray(升级兼容)
                {
                    var jsArray = new JSONArray();
                    jsArray.Add(base.DefaultValue);
                    return jsArray;
                }
                return base.DefaultValue;
            }
        }
        #endregion 继承方法
    }
}
