/*
 * Builds the SELECT column list and the matching in-memory row type for a report list query, on
 * top of ListSqlBuilderDT. BuildSQLSelect walks the distinct selected field keys, skips keys with
 * no select field, and for each remaining one appends a SQL column expression and its output name
 * while registering properties on DynamicObjectType. Lookup fields add one aliased id column per
 * distinct control field plus a reference property. Attachment fields add their column plus a file
 * reference property. Other fields add a simple property unless one of that name already exists.
 * The results are stored in SQLSelect and SQLFields as comma-separated text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Core.Metadata.FieldConverter;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Core.Report;
using System.Reflection;

namespace Kingdee.BOS.Core.SqlBuilder
{

    public class WNReportListSqlBuilderDT : ListSqlBuilderDT
    {


        public WNReportListSqlBuilderDT(Context context, QueryInfo queryInfo, SqlBuilderParameter sqlbuilderparameter, string tableName) : base(context, queryInfo, sqlbuilderparameter, tableName)
        {
        }

  /// <summary>
        /// 构建Select语句
        /// </summary>
        protected override void BuildSQLSelect()
        {
            // selectSql and selectFieldNames grow together, one entry each per column, so
            // SQLSelect and SQLFields list the same columns in the same order.
            StringBuilder selectSql = new StringBuilder();
            StringBuilder selectFieldNames = new StringBuilder();

            // 1.构造查询出的元数据类型
            this.DynamicObjectType = new DynamicObjectType("tempObject");

            // 2.增加主键字段,需要给默认值，否则后面取该字段会报错
            DynamicObjectType.RegisterSimpleProperty("fidentityid", typeof(long), null);

            // 用于保存返回数据时对应的字段key，用于构建返回结果
            this.FieldKeyMap = new Dictionary<string, string>();

            // 用于区分表全限定名+表字段
            HashSet<string> tableNameFields = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

            // Holds the control fields already emitted, so two lookup selections that share a
            // control field produce only one id column and register the same property names only
            // once.
            HashSet<BaseDataField> needRegisterIdField = new HashSet<BaseDataField>();
            // Distinct drops repeated keys, so a field requested twice is selected once.
            foreach (string fieldKey in this.SelectFieldKeys.Distinct())
            {
                SelectField selectField = this.QueryInfo.GetSelectField(fieldKey);
                // boField is used only in the attachment branch, where it is cast with as and may
                // be null.
                Field boField = this.QueryInfo.Businessinfo.GetField(fieldKey);
                if (selectField == null)
                {
                    // 不存在查询的字段，因为权限而清除掉,如明细
                    continue;
                }

                // 添加Field
                this.AddFieldToSelected(selectField);

                // 4.如果字段是关联类型(查询的时候关联查询当前字段对应的基础资料的编码名称、编码等)
                if (selectField is SelectLookUpField)
                {
                    SelectLookUpField selectBaseLookUpField = (SelectLookUpField)selectField;

                    BaseDataField controlfield = null;

                    // A SelectComplexLookUpField is also a SelectLookUpField, so it is tested
                    // inside this branch; its control field comes from ControlField instead of
                    // LookUpField.
                    if (selectField is SelectComplexLookUpField )  //处理业务申请单业务类型复杂全局类型的ControlField字段映射
                    {
                        controlfield = ((SelectComplexLookUpField)selectField).ControlField;
                    }
                    else {
                        // This direct cast throws if LookUpField is not a BaseDataField.
                        controlfield = (BaseDataField)selectBaseLookUpField.LookUpField;
                    }

                    if (!needRegisterIdField.Contains( controlfield))
                    {
                        string fullFieldName = selectBaseLookUpField.FullFieldName;
                        // For example, a control field with Key "FMaterialId" gives the column
                        // alias "FMaterialId_Id".
                        string refIdFieldName2 = controlfield.Key + "_Id";
                        selectSql.Append(fullFieldName + " As " + refIdFieldName2).Append(",");

                        selectFieldNames.Append(refIdFieldName2).Append(",");

                        tableNameFields.Add(fullFieldName);
                        // Registers "FMaterialId_Id" as the id column property and
                        // "FMaterialId_Ref" as the referenced object built from it.
                        RegisterRefProperty(controlfield, refIdFieldName2);
                        needRegisterIdField.Add(controlfield);
                    }
                }
                else if (selectField is SelectAttachmentField)
                {
                    selectSql.Append(selectField.GetSelectFieldName()).Append(",");
                    selectFieldNames.Append(selectField.FieldName).Append(",");
                    // If the business field is not an AttachmentField, RegisterAttaRefProperty
                    // returns at once and the column is selected without a registered property.
                    RegisterAttaRefProperty(selectField, boField as AttachmentField);
                }
                else
                {
                    selectSql.Append(selectField.GetSelectFieldName()).Append(",");
                    selectFieldNames.Append(selectField.FieldName).Append(",");
                    // RegisterProperty skips the registration when a property of that name already
                    // exists.
                    RegisterProperty(selectField.FieldName, selectField.PropertyType);
                }
            }

            // 防止最后的Select语句以,结尾，FieldNames同样
            if (selectSql.Length > 0)
            {
                // Each appended column ends with one comma in both builders, so removing one
                // character from each strips the trailing comma.
                selectSql.Remove(selectSql.Length - 1, 1);
                selectFieldNames.Remove(selectFieldNames.Length - 1, 1);
            }
            // When no select field survives, both SQLSelect and SQLFields are empty strings.
            SQLSelect = selectSql.ToString();
            SQLFields = selectFieldNames.ToString();
        }


        /// <summary>
        /// 动态注册属性
        /// </summary>
        /// <param name="selectField"></param>
        /// <param name="field"></param>

        private void RegisterAttaRefProperty(SelectField selectField, AttachmentField field)
        {
            if (field == null)
            {
                return;
            }

            // The file reference property name comes from the field's property name; for example,
            // "FAttach" gives "FAttach_File".
            string name = field.PropertyName + "_File";

            List<Attribute> attributes = new List<Attribute>();
            ReferenceAttribute referenceattribute = new ReferenceAttribute(name);
            referenceattribute.ReferenceObjectProperty = name;
            attributes.Add(referenceattribute);

            // The Id property type of the referenced form sets the default: string ids default to
            // an empty string, all other types to null.
            Type t1 = field.RefFormDynamicObjectType.Properties["Id"].PropertyType;
        
            object defText = null;
            if (t1 == typeof(string))
                defText = string.Empty;


            // The raw value is stored under the select field name; the complex property is ignored
            // by the database layer and aliased to that column through SimplePropertyAttribute.
            this.DynamicObjectType.RegisterSimpleProperty(selectField.FieldName, selectField.PropertyType, defText, false, attributes.ToArray());
            this.DynamicObjectType.RegisterComplexProperty(name, field.RefFormDynamicObjectType, false,
                new DbIgnoreAttribute(),
                 new SimplePropertyAttribute { Alias = selectField.FieldName }

            );
        }

        private void RegisterRefProperty(BaseDataField field, string fieldName)
        {

            // For example, Key "FMaterialId" gives the reference property "FMaterialId_Ref".
            string name = field.Key + "_Ref";

            List<Attribute> attributes = new List<Attribute>();
            ReferenceAttribute referenceattribute = new ReferenceAttribute(name);
            referenceattribute.ReferenceObjectProperty = name;
            attributes.Add(referenceattribute);

            // Unlike the attachment case, the id property takes the referenced Id type and
            // defaults to null for every type.
            Type t1 =  field.RefFormDynamicObjectType.Properties["Id"].PropertyType;


            this.DynamicObjectType.RegisterSimpleProperty(fieldName, t1, null, false, attributes.ToArray());
            this.DynamicObjectType.RegisterComplexProperty(name, field.RefFormDynamicObjectType, false,
                new DbIgnoreAttribute(),
                 new SimplePropertyAttribute { Alias = fieldName }

            );
        }

        private string RegisterProperty(string propertyName, Type propertyType)
        {
            List<Attribute> attributes = new List<Attribute>();

            // Value-type properties get a ValueTypeConverter attached; reference types are
            // registered without a converter.
            if (typeof(System.ValueType).IsAssignableFrom(propertyType))
            {
                attributes.Add(new PropertyConverterAttribute(typeof(ValueTypeConverter)));
            }

            // 有可能属性类型为DynamicObject，此时为范围查询，无需添加属性类型，否则会报属性已存在的错误
            DynamicProperty exsitproperty = null;
            // Registration is skipped when the name already exists, which happens for a range
            // query whose property type is DynamicObject.
            if (!this.DynamicObjectType.Properties.TryGetValue(propertyName, out exsitproperty))
            {
                this.DynamicObjectType.RegisterSimpleProperty(propertyName,
            propertyType, null, false, attributes.ToArray());
            }
            return propertyName;
        }
    }
}
