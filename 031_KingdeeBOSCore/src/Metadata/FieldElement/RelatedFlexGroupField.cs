/*
 * Represents a group of related dimension values on a form, whose sub-fields come from a related
 * business info (RelateFlexBusinessInfo). RegisterDynamicProperty builds the runtime model from
 * that info: an id property plus an object-valued reference property. SetFieldValue later keeps
 * those two properties in step. GetSelectFields adds one query column per related field, plus name
 * and number columns for lookup fields. For display, GetBindSinleValueWithContext turns each
 * related field into a JSON entry of value, binding name, row, type code and visibility flag, and
 * GetNameNumber or GetDisplayNameByDisType join those entries into text.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Serialization;
using Kingdee.BOS.JSON;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Core.Metadata.ElementMetadata;
using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;
using Kingdee.BOS.Core.ReportFilter;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.DataEntity.Metadata.Service;
using Newtonsoft.Json;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Core.Enums;
using Enu_FlexDimFormatType = Kingdee.BOS.Core.Enums.BOSEnums.Enu_FlexDimFormatType;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    /// <summary>
    /// 关联基础资料（核算维度表需要。核算维度就是单据上直接显示基础资料，选择后会回写到核算维度表扩展字段私有表）
    /// 基础资料指基本数据类型，如：编码、名称、金额等
    /// </summary>
    [Serializable]
    public class RelatedFlexGroupField : TextField, IRelatedFlexGroupField
    {
        /// <summary>
        /// Parameterless construction chains to the key constructor with an empty key, so
        /// ElementType is already 60523 when FieldType is assigned 0x7f here; only this constructor
        /// assigns FieldType.
        /// </summary>
        public RelatedFlexGroupField() : this("")
        {
            this.FieldType = (int)0x7f;
        }
        /// <summary>
        /// Field keys that decide the visibility flag written into each bind entry. While the list
        /// is empty, every related field is flagged "1". Once it has any entry, only keys found
        /// here after ToUpperInvariant are flagged "1", so entries stored in lower case never
        /// match.
        /// </summary>
        public System.Collections.Generic.List<string> listBaseBindFieldKeys = new System.Collections.Generic.List<string>();
        /// <summary>
        /// Sets ElementType to 60523. GetBindSinleValueWithContext writes this ElementType as the
        /// type code of base data entries, and GetNameNumber and GetDisplayNameByDisType switch on
        /// the literal "60523". If ElementType were given another value, those entries would land
        /// in the default branches.
        /// </summary>
        public RelatedFlexGroupField(string key) : base(key)
        {
            this.ElementType = 60523;
        }

        /// <summary>
        /// 元素类型
        /// </summary>
        [DefaultValue(60523)]
        [SimpleProperty]
        public override int ElementType
        {
            get => base.ElementType;
            set => base.ElementType = value;
        }
        /// <summary>
        /// 基础资料内码的映射属性
        /// </summary>
        [JsonIgnore]
        public DynamicProperty RefIDDynamicProperty { get; set; }

        /// <summary>
        /// 关联的(参照)表体类型（主要用于生成动态模型）
        /// </summary>
        [JsonIgnore]
        public DynamicObjectType RefFormDynamicObjectType { get; set; }

        /// <summary>
        /// 关联基础资料所挂载单据体中的表信息
        /// 关联的单据体字段（核算维度表单据体的主键字段，存的是核算维度表主键）
        /// </summary>
        public BusinessInfo RelateFlexBusinessInfo { get; set; }

        /// <summary>
        /// 关联基础资料所挂载的原始基础资料字段
        /// </summary>
        [SimpleProperty]
        public string RelatedBaseDataFlexGroupField { get; set; }

        /// <summary>
        /// 基础资料挂载核算维度关系字段（核算维度关联字段）
        /// </summary>
        [SimpleProperty]
        public string RelatedBDFlexGroupLinkField { get; set; }

        /// <summary>
        /// 关联的核算维度表的关联项目字段
        /// 不为空时，传参对象为关联的该项目组对象
        /// </summary>
        [SimpleProperty]
        public string RelatedBDFlexItemLinkField { get; set; }
        /// <summary>
        /// Display style of the group; GetBaseFieldData prefixes the base data field name to the
        /// display value only when this is POPUPBOX and the popup parameter is on.
        /// </summary>
        [SimpleProperty]
        public FlexType.Format FlexDisplayFormat { get; set; }
        /// <summary>
        /// 核算维度样式
        /// </summary>
        public FlexType BDFlexType { get; set; }


        /// <summary>
        /// 核算维度表的关联项目，需要注册到关联单据体的附加属性中
        /// </summary>
        public Dictionary<string, DynamicObject> ItemPropertys { get; set; }

        /// <summary>
        /// Read by RegisterDTOProperty as the type of the complex DTO property it registers under
        /// this field's Key.
        /// </summary>
        [JsonIgnore]
        public DTOType RefDTOType { get => _refDTOType; set => _refDTOType = value; }
        DTOType _refDTOType;

        /// <summary>
        /// 核算维度显示格式类型（编码/名称，编码，名称）
        /// </summary>
        public Enu_FlexDimFormatType DimFormatType { get; set; }

        /// <summary>
        /// Registers one complex DTO property whose name is Key and whose type is RefDTOType.
        /// </summary>
        protected internal override void RegisterDTOProperty(DTOType dt)
        {
            var dcp = new DTOComplexProperty() { Name = Key, Type = RefDTOType };
            dt.RegisterProperty(dcp);
        }

        /// <summary>
        /// The note type gets a plain string property named by Key, with the same alias. The
        /// Contains check keeps a repeated call, or any property already registered under that
        /// name, from being registered twice.
        /// </summary>
        public override void RegisterNoteDynamicProperty(DynamicObjectType dt)
        {
            if (!dt.Properties.Contains(this.Key))
            {
                dt.RegisterSimpleProperty(this.Key,
                    typeof(string),
                    null,
                    false,
                    new SimplePropertyAttribute()
                    {
                        Alias = this.Key
                    }
                    );
            }
        }

        /// <summary>
        /// Makes the note query also select the field named by RelatedBaseDataFlexGroupField before
        /// the base adds its own items. The match is case-insensitive, so this method adds it at
        /// most once.
        /// </summary>
        public override void AddNoteSelectedItem(List<SelectorItemInfo> selectedItems)
        {
            if (!selectedItems.Exists(p => p.Key.Equals(this.RelatedBaseDataFlexGroupField, System.StringComparison.OrdinalIgnoreCase)))
            {
                selectedItems.Add(new SelectorItemInfo(this.RelatedBaseDataFlexGroupField));
            }
            base.AddNoteSelectedItem(selectedItems);
        }

        /// <summary>
        /// Builds the runtime model: a shared-cache reference type taken from the related business
        /// info, an id property named PropertyName + "_Id", and an object property named
        /// PropertyName. Without RelateFlexBusinessInfo nothing is registered, and
        /// RefIDDynamicProperty and RefFormDynamicObjectType keep whatever values they already had.
        /// </summary>
        protected internal override void RegisterDynamicProperty(DynamicObjectType dt)
        {
            if(RelateFlexBusinessInfo == null)
            {
                return;
            }

            // Only the first entity of the related info is used, and the as cast gives null when
            // it is not a HeadEntity. That entity and the related form together define the
            // reference type's columns.
            var enity = RelateFlexBusinessInfo.GetEntity(0) as HeadEntity;

            //构造类型
            var refType = BusinessInfo.BuilderHeaderDataType(RelateFlexBusinessInfo.GetForm(), enity);
            refType.CacheType = DataEntityCacheType.Share;
            RefFormDynamicObjectType = refType;

            //构造属性
            var rfgAttribute = new RelatedFlexGroupAttribute(this.PropertyName,this.Key);
            // The id property reuses this field's own property attributes and adds a
            // RelatedFlexGroupAttribute plus a ReferenceAttribute whose ReferenceObjectProperty is
            // PropertyName. This links the stored id to the object property registered below.
            var attrls = this.GetPropertyAttribute();
            attrls.Add(rfgAttribute);
            var refAtt = new ReferenceAttribute(this.PropertyName) { ReferenceObjectProperty = this.PropertyName };
            attrls.Add(refAtt);
            // RefFormDynamicObjectType must already be assigned here, because the id property
            // takes the type of the reference type's Id property. The stored id therefore has the
            // same type as the referenced object's key.
            RefIDDynamicProperty = dt.RegisterSimpleProperty(this.PropertyName + "_Id", RefFormDynamicObjectType.Properties["Id"].PropertyType, null, false, attrls.ToArray());

            // The object-valued property carries DbIgnoreAttribute, so the id property above is
            // the one carrying the column attributes.
            var dyp = dt.RegisterComplexProperty(this.PropertyName, refType, false, new DbIgnoreAttribute() { });

            // SetFieldValue writes through this property and casts it to IComplexProperty, so it
            // must be the complex property registered just above.
            this.DynamicProperty = dyp;
        }

        [SimpleProperty]
        [DefaultValue(0x7f)]
        public override int FieldType
        {
            get => base.FieldType;
            set => base.FieldType = value;
        }
        /// <summary>
        /// Reports long as the value type even though the class derives from a text field.
        /// </summary>
        public override Type GetPropertyType() => typeof(long);
        /// <summary>
        /// Returns the base select fields followed by one sub-column per related field. Generated
        /// names run Key_1, Key_2 and so on in creation order. For Key F1 with a plain field A and
        /// a lookup field B that has both name and number properties: A gets F1_1, B gets F1_2, B's
        /// name F1_3 and B's number F1_4.
        /// </summary>
        internal override List<SelectField> GetSelectFields(QueryInfo queryInfo, EntityTable entityTable)
        {
            var returnSelectFields = base.GetSelectFields(queryInfo, entityTable);
            // 基础资料字段不用走对应显示字段方法，所以需要将排序与过滤的可见性清除掉
            if (returnSelectFields.Count > 0)
            {
                // Only the first base select field is adjusted. The value drops by 1 when the
                // Filter flag is present and by 2 when the Sort flag is present, and the result
                // becomes that field's visibility.
                var visible = returnSelectFields[0].Visible;
                var val = (int)visible;
                if ((visible & Enu_SelectFieldVisble.Filter) == Enu_SelectFieldVisble.Filter)
                {
                    val--;
                }
                if ((visible & Enu_SelectFieldVisble.Sort) == Enu_SelectFieldVisble.Sort)
                {
                    val -= 2;
                }
                visible = (Enu_SelectFieldVisble)val;

                returnSelectFields[0].Visible = visible;
            }
            // Sub-columns read from the related info's first entry table and its _L companion.
            // Both get aliases from the entity table keyed by Key and Key_Lang, and both use the
            // related form's primary key field name.
            if (RelateFlexBusinessInfo != null)
            {
                //当前组对应表
                var currentTable = new Table
                {
                    TableName = RelateFlexBusinessInfo.Entrys[0].TableName,
                    TableNameAs = entityTable.GetSubTableAs(this.Key),
                    PkFieldName = RelateFlexBusinessInfo.GetForm().PkFieldName
                };
                // The qualified key is built after the initializer because it needs both the alias
                // and the key column set there.
                currentTable.PkFullFieldName = $"{currentTable.TableNameAs}.{currentTable.PkFieldName}";

                var currentTableL = new Table
                {
                    TableName = $"{RelateFlexBusinessInfo.Entrys[0].TableName}_L",
                    TableNameAs = entityTable.GetSubTableAs($"{this.Key}_Lang"),
                    PkFieldName = RelateFlexBusinessInfo.GetForm().PkFieldName
                };
                currentTableL.PkFullFieldName = $"{currentTableL.TableNameAs}.{currentTableL.PkFieldName}";

                // Every sub-column starts fully visible. The index keeps counting across the
                // lookup name and number columns, so generated names never repeat within this
                // field.
                var visible = Enu_SelectFieldVisble.All;
                var index = 1;
                var fields = RelateFlexBusinessInfo.GetFieldList();
                foreach (var field in fields)
                {
                    SelectFlexField sField = null;
                    var caption = new LocaleValue();
                    var parentField = this;
                    // The caption joins this field's name and the related field's name in the
                    // order chosen by DimFormatType in MargeCaption.
                    caption = MargeCaption(parentField.Name, field.Name);
                    var sFieldName = $"{Key}_{index.ToString()}";
                    index++;
                    // Key becomes Key.fieldKey, so related field FDEPT under F1 is F1.FDEPT.
                    // DispalyFieldName is the related column, FieldName is the generated alias,
                    // and FullFieldName points at this field's own column in the owning table.
                    sField = new SelectFlexField
                    {
                        Key = $"{Key}.{field.Key}",
                        Caption = caption,
                        DispalyFieldName = field.FieldName,
                        EntityTable = entityTable,
                        FieldName = sFieldName,
                        FieldType = (SqlStorageType)field.FieldType,
                        FlexGroupField = parentField,
                        FullFieldName = $"{entityTable.TableNameAs}.{this.FieldName.ToUpperInvariant()}",
                        IsLocale = false,
                        PropertyType = field.GetPropertyType(),
                        SrcTable = currentTable,
                        IsDisplayProperty = true,
                        Visible = visible,
                        SubFlexType = SelectFlexField.SubFlexFieldType.Default
                    };
                    // Multilingual text fields read from the _L table and are marked as
                    // locale-dependent.
                    if (field is MultiLangTextField)
                    {
                        sField.IsLocale = true;
                        sField.SrcTable = currentTableL;

                    }
                    if (sField != null)
                    {
                        returnSelectFields.Add(sField);
                    }

                    // For a lookup field, the raw sub-column is hidden and stops being a display
                    // property. Its text is exposed instead through name and number columns that
                    // join the lookup object's table under an alias built from Key and the field
                    // key.
                    if (field is ILookUpField && ((ILookUpField)field).LookUpObject != null)
                    {
                        sField.Visible = Enu_SelectFieldVisble.None;
                        sField.IsDisplayProperty = false;

                        SelectFlexLookUpField nameField = null;
                        SelectFlexLookUpField numberField = null;

                        var flookField = field as ILookUpField;
                        var lookTable = new Table
                        {
                            TableName = flookField.LookUpObject.TableName,
                            TableNameAs = entityTable.GetSubTableAs($"{Key}_{field.Key}"),
                            PkFieldName = flookField.LookUpObject.PkFieldName
                        };
                        lookTable.PkFullFieldName = $"{lookTable.TableNameAs}.{lookTable.PkFieldName}";
                        var llookTable = new Table
                        {
                            TableName = $"{flookField.LookUpObject.TableName}_L",
                            TableNameAs = entityTable.GetSubTableAs($"{Key}_{field.Key}_Lang"),
                            PkFieldName = flookField.LookUpObject.PkFieldName
                        };
                        llookTable.PkFullFieldName = $"{llookTable.TableNameAs}.{llookTable.PkFieldName}";
                        // The name column exists only when the lookup has a name property. It
                        // reads from the lookup's _L table when the name is localized. It stays
                        // visible only if SrcDisplayFieldName equals the name property key,
                        // ignoring case; otherwise it is hidden and not a display property.
                        if (flookField.NameProperty != null)
                        {
                            sFieldName = $"{Key}_{index.ToString()}";
                            index++;
                            nameField = new SelectFlexLookUpField
                            {
                                Key = $"{Key}.{field.Key}.{flookField.NameProperty.Key}",
                                Caption = GetCaption("name", parentField.Name, field.Name),
                                DispalyFieldName = field.FieldName,
                                EntityTable = entityTable,
                                FieldName = sFieldName,
                                FieldType = SqlStorageType.SqlNVarchar,
                                FlexGroupField = parentField,
                                FullFieldName = $"{entityTable.TableNameAs}.{this.FieldName.ToUpperInvariant()}",
                                IsLocale = false,
                                PropertyType = typeof(string),
                                SrcTable = currentTable,
                                IsDisplayProperty = true,
                                Visible = visible,
                                LookUpField2 = flookField,
                                DispalyFieldName2 = flookField.LookUpObject.NameFieldName,
                                IsLocale2 = flookField.LookUpObject.NameFieldIsLocale == 1,
                                SrcTable2 = lookTable,
                                ColIndex = 2,
                                SubFlexType = SelectFlexField.SubFlexFieldType.Name
                            };
                            if (flookField.LookUpObject.NameFieldIsLocale == 1)
                            {
                                nameField.SrcTable2 = llookTable;
                            }
                            // 非基础资料显示
                            if (!Kingdee.BOS.Util.StringUtils.EqualsIgnoreCase(flookField.SrcDisplayFieldName, flookField.NameProperty.Key))
                            {
                                nameField.Visible = Enu_SelectFieldVisble.None;
                                nameField.IsDisplayProperty = false;
                            }
                        }
                        // The number column follows the same pattern, with ColIndex 1 against the
                        // name column's 2. It never reads a localized table, and it is created
                        // visible rather than being hidden like the name column.
                        if (flookField.NumberProperty != null)
                        {
                            sFieldName = $"{Key}_{index.ToString()}";
                            index++;
                            numberField = new SelectFlexLookUpField
                            {
                                Key = $"{Key}.{field.Key}.{flookField.NumberProperty.Key}",
                                Caption = GetCaption("code", parentField.Name, field.Name),
                                DispalyFieldName = field.FieldName,
                                EntityTable = entityTable,
                                FieldName = sFieldName,
                                FieldType = SqlStorageType.SqlNVarchar,
                                FlexGroupField = parentField,
                                FullFieldName = $"{entityTable.TableNameAs}.{this.FieldName.ToUpperInvariant()}",
                                IsLocale = false,
                                PropertyType = typeof(string),
                                SrcTable = currentTable,
                                IsDisplayProperty = true,
                                Visible = visible,
                                LookUpField2 = flookField,
                                DispalyFieldName2 = flookField.LookUpObject.NumberFieldName,
                                IsLocale2 = false,
                                SrcTable2 = lookTable,
                                ColIndex = 1,
                                SubFlexType = SelectFlexField.SubFlexFieldType.Number
                            };
                            // （针对映射基础资料编码带出的情况）
                            if (Kingdee.BOS.Util.StringUtils.EqualsIgnoreCase(flookField.SrcDisplayFieldName, flookField.NumberProperty.Key))
                            {
                                numberField.IsDisplayProperty = true;
                                numberField.Visible = visible;
                            }
                        }

                        // Name is appended before number, so each lookup field contributes its
                        // hidden sub-column, then its name column, then its number column.
                        if (nameField != null)
                        {
                            returnSelectFields.Add(nameField);
                        }
                        if (numberField != null)
                        {
                            returnSelectFields.Add(numberField);
                        }
                    }
                }
            }

            return returnSelectFields;
        }


        /// <summary>
        /// 获取说明
        /// 组名称 + “.” + type + 组名称 + “.” + 字段名称  注：type参数固定为“name”或者“code”
        /// </summary>
        /// <param name="type"></param>
        /// <param name="fieldCaption"></param>
        /// <param name="detailCaption"></param>
        /// <returns></returns>
        private LocaleValue GetCaption(string type, LocaleValue fieldCaption, LocaleValue detailCaption)
        {
            // Builds caption1 as the related field caption plus a per-locale suffix for locales
            // 2052, 1033 and 3076, then combines it with the group caption according to
            // DimFormatType. With group caption "Flex", field caption "Dept" and type "name" in
            // locale 1033: Dim gives "Dept.Name", Dim_Flex gives "Dept.Name.Flex", and any other
            // format gives "Flex.Dept.Name". The combined forms keep only locales present in the
            // group caption.
            var parentCaption = fieldCaption.Clone() as LocaleValue;
            var currentCaption = detailCaption.Clone() as LocaleValue;//当前组名称
            var caption1 = new LocaleValue((string)currentCaption);

            // Only "name" and "code" add a suffix; any other type leaves caption1 as the plain
            // field caption.
            if (type == "name")
            {
                caption1[2052] = (string)new LocaleValue($"{currentCaption[2052]}.{ResManager.LoadKDString("名称", "002024030011776", SubSystemType.BOS, new object[] { })}", 2052);
                caption1[1033] = $"{currentCaption[1033]}.{"Name"}";
                caption1[3076] = $"{currentCaption[3076]}.{ResManager.LoadKDString("名稱", "002022030032829", SubSystemType.BOS, new object[] { })}";
            }
            if (type == "code")
            {
                caption1[2052] = (string)new LocaleValue($"{currentCaption[2052]}.{ResManager.LoadKDString("编码", "002024030022652", SubSystemType.BOS, new object[] { })}", 2052);
                caption1[1033] = $"{currentCaption[1033]}.{"Code"}";
                caption1[3076] = $"{currentCaption[3076]}.{ResManager.LoadKDString("編碼", "002024030032810", SubSystemType.BOS, new object[] { })}";
            }

            if (DimFormatType == Enu_FlexDimFormatType.Dim)
            {
                return caption1;
            }
            var caption = new LocaleValue();
            foreach (var p in parentCaption)
            {
                var currentValue = DimFormatType == Enu_FlexDimFormatType.Dim_Flex ? caption1[p.Key] : p.Value;
                var detailValue = DimFormatType == Enu_FlexDimFormatType.Dim_Flex ? p.Value : caption1[p.Key];
                caption.Add(new KeyValuePair<int, string>(p.Key, $"{currentValue}.{detailValue}"));
            }
            return caption;
        }


        /// <summary>
        /// Joins the group caption and a related field caption per locale. A null group caption
        /// returns the field caption instance, and a null field caption returns the group caption
        /// instance. Otherwise, with group "Flex" and field "Dept": the default gives "Flex.Dept",
        /// Dim_Flex gives "Dept.Flex", and Dim gives "Dept". Locales are taken from the group
        /// caption only.
        /// </summary>
        private LocaleValue MargeCaption(LocaleValue parentFieldCaption, LocaleValue fieldCaption)
        {
            LocaleValue caption = new LocaleValue();
            if (parentFieldCaption == null)
            {
                caption = fieldCaption;
            }
            else
            {
                if (fieldCaption == null)
                {
                    caption = parentFieldCaption;
                }
                else
                {
                    foreach (KeyValuePair<int, string> p in parentFieldCaption)
                    {
                        string currentValue = p.Value;
                        string detailValue = $".{fieldCaption[p.Key]}";
                        if (DimFormatType == Enu_FlexDimFormatType.Dim_Flex)//如果设置了核算维度优先显示维度名称，那么当前标题需要跟缓存中缓存的维表名称内容替换下，新增的字段无法按这样的逻辑做，会影响核算维度名称的显示，比如新增的字段应 部门编码.部门名称.新增字段编码 而非按 部门编码.新增字段编码.部门名称
                        {
                            currentValue = fieldCaption[p.Key];
                            detailValue = $".{p.Value}";
                        }
                        else if (DimFormatType == Enu_FlexDimFormatType.Dim)
                        {
                            currentValue = fieldCaption[p.Key];
                            detailValue = string.Empty;
                        }
                        caption.Add(new KeyValuePair<int, string>(p.Key, $"{currentValue}{detailValue}"));
                    }
                }
            }
            return caption;
        }
        /// <summary>
        /// Appends "." and sFieldName to every locale of the caption, so "Flex" with F1_3 gives
        /// "Flex.F1_3". A null caption gives an empty LocaleValue.
        /// </summary>
        private LocaleValue MargeSelectFlexCaption(string sFieldName, LocaleValue parentFieldCaption)
        {
            LocaleValue caption = new LocaleValue();
            if (parentFieldCaption == null)
            {
                return caption;
            }
            foreach (KeyValuePair<int, string> p in parentFieldCaption)
            {
                caption.Add(new KeyValuePair<int, string>(p.Key, $"{p.Value}.{sFieldName}"));
            }
            return caption;
        }

        /// <summary>
        /// Keeps the object property and the id property in step. A DynamicObject is set on the
        /// object property and its "Id" on the id property. Otherwise, an int or long is loaded
        /// through the model as a reference of the complex property's type. Any other type, such as
        /// the string "12", or a load returning null, clears both. Nothing happens when
        /// DynamicProperty is null and the value is not a DynamicObject.
        /// </summary>
        internal override void SetFieldValue(IDynamicFormModel model, DynamicObject activeRow, object value)
        {
            if (value is DynamicObject)
            {
                object pkey = ((DynamicObject)value)["Id"];
                this.DynamicProperty.SetValue(activeRow, value);
                this.RefIDDynamicProperty.SetValue(activeRow, pkey);
            }
            else if (DynamicProperty != null)
            {
                var cpt = ((IComplexProperty)this.DynamicProperty).ComplexPropertyType as DynamicObjectType;

                // Convert.ToString lets the "0" test catch int 0 and long 0 as well as the string
                // "0". Any of these, blank or null values, and an empty object[] clear both
                // properties.
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(value) || Convert.ToString(value) == "0" || (value is object[] && (value as object[]).Length == 0))
                {
                    DynamicProperty.SetValue(activeRow, null);
                    RefIDDynamicProperty.SetValue(activeRow, null);
                }
                else
                {
                    DynamicObject refData = null;
                    if (value.GetType() == typeof(long) || value.GetType() == typeof(int))
                    {
                        refData = model.LoadReferenceData(cpt, value);
                    }

                    if (refData != null)
                    {
                        DynamicProperty.SetValue(activeRow, refData);
                        RefIDDynamicProperty.SetValue(activeRow, value);
                    }
                    else
                    {
                        DynamicProperty.SetValue(activeRow, null);
                        RefIDDynamicProperty.SetValue(activeRow, null);
                    }
                }
            }
        }


        /// <summary>
        /// 获取核算维度显示名称
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public string GetDisplayName(DynamicObject value)
        {
            // Walks the related fields in Tabindex order and appends one bind entry per field with
            // row 0 and no context. It then joins them with the group separator through the object
            // overload, so dimension entries follow BDFlexType.DisplayNameSpecies.
            JSONArray bindArrayValue = new JSONArray();

            var fileds = this.RelateFlexBusinessInfo.GetFieldList().OrderBy(p => p.Tabindex).ToList();

            foreach (var field in fileds)
            {
                this.GetBindSinleValue(field.Key, value, bindArrayValue, 0);
            }

            return GetDisplayName(bindArrayValue, this.BDFlexType.Separator);
        }
        /// <summary>
        /// 获取核算维度显示名称
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public string GetDisplayName(IDynamicFormView view, DynamicObject value, BaseDataField baseDataField, DynamicObject baseDataObj, FlexType.EnumDisplayNameSpecies dispNameSpec = FlexType.EnumDisplayNameSpecies.CODEANDNAME, RelatedFlexGroupFieldAppearance fieldApp = null, Dictionary<string, string> flexTypeDict = null)
        {
            // Builds the same bind entries, but lets the base data field's controller reorder
            // them. Keys returned by FlexValueDisplayOrder come first in that order, and the rest
            // follow in Tabindex order. For fields A, B, C and a controller order of [C], the
            // entries are C, A, B. Only the keys drive GetBindSinleValue; the Field values are
            // carried along but never read.
            JSONArray bindArrayValue = new JSONArray();
            Dictionary<string, Field> dictFldAftOder = new Dictionary<string, Field>();

            // With a layout, keys come from its field appearances in Tabindex order, each mapped
            // to the appearance's own field. A duplicate key would make Add throw.
            if (fieldApp != null)
            {
                var appFields = fieldApp.RelateFlexLayoutInfo.GetFieldAppearances().OrderBy(p => p.Tabindex).ToList();
                foreach (var field in appFields)
                {
                    dictFldAftOder.Add(field.Key, (Field)fieldApp.Field);
                }
            }
            else
            {
                var fields = this.RelateFlexBusinessInfo.GetFieldList();
                if (!ListUtils.IsEmpty(fields))
                {
                    fields = fields.OrderBy(p => p.Tabindex).ToList();
                }

                foreach (var field in fields)
                {
                    dictFldAftOder.Add(field.Key, field);
                }

            }

            // Each key returned here must be one of the collected keys and must not repeat.
            // Otherwise the indexer throws KeyNotFoundException or Add throws ArgumentException.
            List<string> fieldOrder = baseDataField.Controller.FlexValueDisplayOrder(view, baseDataObj);
            Dictionary<string, Field> dictFldAftOderB = new Dictionary<string, Field>();
            foreach (var key in fieldOrder)
            {
                dictFldAftOderB.Add(key, dictFldAftOder[key]);
                dictFldAftOder.Remove(key);
            }
            foreach (var kv in dictFldAftOder)
            {
                dictFldAftOderB[kv.Key] = kv.Value;
            }

            foreach (KeyValuePair<string, Field> kv in dictFldAftOderB)
            {
                this.GetBindSinleValue(kv.Key, value, bindArrayValue, 0);
            }

            // Any species other than CODEANDNAME goes through GetDisplayNameByDisType, which keeps
            // only dimension entries. CODEANDNAME uses GetNameNumber, which keeps entries of every
            // type code.
            if (dispNameSpec != FlexType.EnumDisplayNameSpecies.CODEANDNAME)
            {
                return GetDisplayNameByDisType(dispNameSpec, bindArrayValue, this.BDFlexType.Separator, flexTypeDict);
            }
            else
            {
                return GetDisplayName(bindArrayValue, this.BDFlexType.Separator);
            }
        }

        /// <summary>
        /// Same join as GetDisplayName(object, string), except that dimension entries yield their
        /// bind value at index 1 whatever DisplayNameSpecies is.
        /// </summary>
        public string GetNumber(object value, string spileChar = ";")
        {
            return GetNameNumber(value, spileChar, true);
        }

        public string GetDisplayName(object value, string spileChar = ";")
        {
            return GetNameNumber(value, spileChar, false);
        }

        /// <summary>
        /// Joins the first element of each bind entry with spileChar, choosing the text by the type
        /// code at index 3. A value that is not a JSONArray returns an empty string. Each element
        /// must itself be a JSONArray, or the foreach cast throws. For entries "Sales" (default
        /// code), 0 (code 56) and true (code 175), the result is "Sales;" followed by the localized
        /// Yes text.
        /// </summary>
        private string GetNameNumber(object value, string spileChar = ";", bool bNumber = false)
        {
            JSONArray bindArrayValue = value as JSONArray;
            if (bindArrayValue == null)
            {
                return "";
            }
            //InName 表示核算维度显示名称
            List<string> InName = new List<string>();
            foreach (JSONArray p in bindArrayValue)
            {
                object v1 = p[0];
                // Skips null or blank values and values whose text is exactly two double quotes,
                // with or without one space between them.
                if (v1 != null && !string.IsNullOrWhiteSpace(v1.ToString()) && !v1.ToString().Equals("\"\"") && !v1.ToString().Equals("\" \""))
                {
                    switch (p[3].ToString())
                    {
                        // Checkbox text TRUE or FALSE, in any case, becomes the localized Yes or
                        // No; any other text adds nothing.
                        case "175"/*checkbox*/:
                            string strv1 = string.Empty;
                            if (v1.ToString().ToUpperInvariant().Equals("FALSE"))
                            {
                                strv1 = Kingdee.BOS.Resource.ResCacheManager.No;
                            }
                            else if (v1.ToString().ToUpperInvariant().Equals("TRUE"))
                            {
                                strv1 = Kingdee.BOS.Resource.ResCacheManager.Yes;
                            }
                            if (!StringUtils.IsEmpty(strv1))
                            {
                                InName.Add(strv1);
                            }
                            break;

                        // Codes 56 and 106 drop a value whose text is "0" and keep every other
                        // value unchanged.
                        case "56"/*integer*/:
                        case "106":
                            if (v1.ToString() != "0")
                            {
                                InName.Add(v1.ToString());
                            }
                            break;

                        // For a dimension entry, v1 is the [display, bind] array from
                        // GetBaseFieldData. With fewer than two elements, as when the row was null
                        // or the base field has only one of name and number, nothing is added.
                        // Otherwise bNumber takes bind, NAME takes display, CODE takes bind, and
                        // any other species gives "bind/display", such as "D01/Sales", with double
                        // quotes stripped.
                        case "60523"/*核算维度*/:
                            var dispName = "";

                            if (bNumber)
                            {
                                dispName = ((JSONArray)v1).Count > 1 ? ((JSONArray)v1)[1].ToString() : null;
                            }
                            else if (BDFlexType.DisplayNameSpecies == FlexType.EnumDisplayNameSpecies.NAME)
                            {
                                dispName = ((JSONArray)v1).Count > 1 ? ((JSONArray)v1)[0].ToString() : null;
                            }
                            else if (BDFlexType.DisplayNameSpecies == FlexType.EnumDisplayNameSpecies.CODE)
                            {
                                dispName = ((JSONArray)v1).Count > 1 ? ((JSONArray)v1)[1].ToString() : null;
                            }
                            else
                            {
                                dispName = ((JSONArray)v1).Count > 1 ? string.Format("{0}/{1}", ((JSONArray)v1)[1].ToString(), ((JSONArray)v1)[0].ToString()) : null;
                            }

                            if (!string.IsNullOrWhiteSpace(dispName))
                            {
                                InName.Add(dispName.ToString().Replace("\"", ""));
                            }

                            break;

                        // Code 231 keeps the value's text as is, double quotes included.
                        case "231":
                            InName.Add(v1.ToString());
                            break;

                        // Every other code adds the value's text with all double quotes removed.
                        default:
                            InName.Add(v1.ToString().Replace("\"", ""));
                            break;
                    }
                }
            }
            return string.Join(spileChar, InName);
        }

        /// <summary>
        /// Works like GetNameNumber, but only dimension entries (code 60523) contribute, and the
        /// species comes from the dispName argument rather than BDFlexType. Entries of every other
        /// code are dropped. TYPEANDNAME gives "type:display", where the type is looked up in
        /// flexTypeDict using the upper-cased text after the first "__" in the entry's binding
        /// name.
        /// </summary>
        public string GetDisplayNameByDisType(FlexType.EnumDisplayNameSpecies dispName, object value, string spileChar = ";", Dictionary<string, string> flexTypeDict = null)
        {
            JSONArray bindArrayValue = value as JSONArray;
            if (bindArrayValue == null)
            {
                return "";
            }
            //InName 表示核算维度显示名称
            List<string> InName = new List<string>();
            foreach (JSONArray p in bindArrayValue)
            {
                object v1 = p[0];
                if (v1 != null && !string.IsNullOrWhiteSpace(v1.ToString()) && !v1.ToString().Equals("\"\"") && !v1.ToString().Equals("\" \""))
                {
                    switch (p[3].ToString())
                    {
                        case "60523"/*核算维度*/:
                            var flexName = "";

                            if (dispName == FlexType.EnumDisplayNameSpecies.NAME)
                            {
                                flexName = ((JSONArray)v1).Count > 1 ? ((JSONArray)v1)[0].ToString() : null;
                            }
                            else if (dispName == FlexType.EnumDisplayNameSpecies.CODE)
                            {
                                flexName = ((JSONArray)v1).Count > 1 ? ((JSONArray)v1)[1].ToString() : null;
                            }
                            else if (dispName == FlexType.EnumDisplayNameSpecies.TYPEANDNAME)
                            {
                                // Binding name "$$F1__FDEPT" gives FDEPT. With flexTypeDict
                                // mapping FDEPT to "Department" and display "Sales", the text is
                                // "Department:Sales". A missing "__", an empty or null dictionary,
                                // or a missing key leaves the type empty, giving ":Sales".
                                if (((JSONArray)v1).Count > 1)
                                {
                                    string strType = string.Empty;
                                    string colName = Kingdee.BOS.Util.ObjectUtils.Object2String(p[1]);
                                    if (!string.IsNullOrWhiteSpace(colName) && colName.IndexOf("__") != -1)
                                    {
                                        colName = colName.Substring(colName.IndexOf("__") + 2);
                                        if (flexTypeDict != null && flexTypeDict.Count > 0 && !string.IsNullOrWhiteSpace(colName))
                                        {
                                            if (flexTypeDict.ContainsKey(colName.ToUpperInvariant()))
                                            {
                                                strType = flexTypeDict[colName.ToUpperInvariant()];
                                            }
                                        }
                                    }

                                    string dispValue = Kingdee.BOS.Util.ObjectUtils.Object2String(((JSONArray)v1)[0]);

                                    flexName = string.Format("{0}:{1}", strType, dispValue == null ? "" : dispValue);
                                }
                            }
                            else
                            {
                                // Any remaining species, including CODEANDNAME, formats as
                                // "bind/display".
                                flexName = ((JSONArray)v1).Count > 1 ? string.Format("{0}/{1}", ((JSONArray)v1)[1].ToString(), ((JSONArray)v1)[0].ToString()) : null;
                            }

                            if (!string.IsNullOrWhiteSpace(flexName))
                            {
                                InName.Add(flexName.ToString().Replace("\"", ""));
                            }

                            break;

                        default:
                            break;
                    }
                }
            }
            return string.Join(spileChar, InName);
        }

        /// <summary>
        /// 获取核算维度值
        /// </summary>
        /// <param name="fieldKey">核算维度表字段key</param>
        /// <param name="value">核算维度表信息</param>
        /// <param name="bindArrayValue">核算维度值</param>
        /// <param name="row"></param>
        /// <param name="blnSingle"></param>
        public void GetBindSinleValue(string fieldKey, DynamicObject value, JSONArray bindArrayValue, int row, bool blnSingle = false)
        {
            // Passes no context, so GetBaseFieldData never adds the popup type-name prefix through
            // this overload.
            GetBindSinleValueWithContext(fieldKey, value, bindArrayValue, row, blnSingle, null);
        }

        /// <summary>
        /// 获取核算维度值（带上下文）
        /// </summary>
        /// <param name="fieldKey">核算维度表字段key</param>
        /// <param name="value">核算维度表信息</param>
        /// <param name="bindArrayValue">核算维度值</param>
        /// <param name="row"></param>
        /// <param name="blnSingle"></param>
        /// <param name="ctx">上下文</param>
        public void GetBindSinleValueWithContext(string fieldKey, DynamicObject value, JSONArray bindArrayValue, int row, bool blnSingle = false, Context ctx = null)
        {
            //核算维度整组控制判断
            Field controlField = this.RelateFlexBusinessInfo.GetField(fieldKey);
            // Appends at most one entry for fieldKey, laid out as [value, "$$Key__fieldKey", row,
            // type code, visibility]; a key unknown to the related info adds nothing. Base data
            // fields store the [display, bind] array from GetBaseFieldData with this field's
            // ElementType as the code. Other fields store their property value with their own
            // FieldType. The display methods read positions 0, 1 and 3.
            if (controlField == null)
            {
                return;
            }
            //"1"控制字段显示，"0"控制字段隐藏
            string isShow = "1";
            if (this.listBaseBindFieldKeys.Count > 0)
            {
                if (this.listBaseBindFieldKeys.Contains(fieldKey.ToUpperInvariant()))
                {
                    isShow = "1";
                }
                else
                {
                    isShow = "0";
                }
            }
            if (controlField is BaseDataField)
            {
                // A null data object still produces a complete entry whose value array holds one
                // empty string, so each known related field keeps its slot.
                if (value == null)
                {
                    JSONArray temBindKeyValuePariValue;
                    DynamicObject BaseDataDynamicObject = null;
                    temBindKeyValuePariValue = new JSONArray();
                    bindArrayValue.Add(temBindKeyValuePariValue);
                    this.GetBaseFieldData(BaseDataDynamicObject, temBindKeyValuePariValue, (BaseDataField)controlField, blnSingle);
                    // With blnSingle the row position holds -1 instead of the caller's row.
                    if (!blnSingle)
                    {
                        temBindKeyValuePariValue.Add(row);
                    }
                    else
                    {
                        temBindKeyValuePariValue.Add(-1);
                    }
                    temBindKeyValuePariValue.Add(this.ElementType.ToString());
                    temBindKeyValuePariValue.Add(isShow);
                }
                else if (value.DynamicObjectType.Properties.ContainsKey(((BaseDataField)controlField).PropertyName))
                {
                    JSONArray temBindKeyValuePariValue;
                    // The base data object is read through the field's PropertyName. When value's
                    // type has no such property, no entry is added for this field at all.
                    DynamicObject BaseDataDynamicObject = value[((BaseDataField)controlField).PropertyName] as DynamicObject;
                    if (controlField != null)
                    {
                        temBindKeyValuePariValue = new JSONArray();
                        bindArrayValue.Add(temBindKeyValuePariValue);
                        // 根据上下文判断弹框模式下是否显示核算维度类型名称
                        bool IsShowFlexTypeNameInPopupBoxMode = ctx != null && SysParameterUtils.GetIsShowFlexTypeNameInPopupBoxMode(ctx);
                        // The type-name prefix is requested only when a context is given and the
                        // popup-mode system parameter is on. GetBaseFieldData also requires
                        // FlexDisplayFormat to be POPUPBOX.
                        this.GetBaseFieldData(BaseDataDynamicObject, temBindKeyValuePariValue, (BaseDataField)controlField, blnSingle, IsShowFlexTypeNameInPopupBoxMode);
                        if (!blnSingle)
                        {
                            temBindKeyValuePariValue.Add(row);
                        }
                        else
                        {
                            temBindKeyValuePariValue.Add(-1);
                        }
                        temBindKeyValuePariValue.Add(this.ElementType.ToString());
                        temBindKeyValuePariValue.Add(isShow);
                    }
                }
            }
            else
            {
                // Non-base-data fields use the same layout, but position 3 carries the related
                // field's own FieldType, so the display switch can treat checkbox and integer
                // values specially.
                if (value == null)
                {
                    JSONArray temBindKeyValuePariValue = new JSONArray();
                    bindArrayValue.Add(temBindKeyValuePariValue);
                    temBindKeyValuePariValue.Add("");
                    temBindKeyValuePariValue.Add("$$" + Key + "__" + controlField.Key);
                    temBindKeyValuePariValue.Add(row);
                    temBindKeyValuePariValue.Add(controlField.FieldType.ToString());
                    temBindKeyValuePariValue.Add(isShow);
                }
                else if (value.DynamicObjectType.Properties.ContainsKey(controlField.PropertyName))
                {
                    var propValue = value[controlField.PropertyName];
                    if (controlField != null)
                    {
                        JSONArray temBindKeyValuePariValue = new JSONArray();
                        bindArrayValue.Add(temBindKeyValuePariValue);
                        // Null becomes an empty string. Dates become yyyy-MM-dd for date-only
                        // fields and yyyy-MM-dd HH:mm:ss for other date-time fields, with
                        // DateTime.MinValue treated as empty. Any other value is stored unchanged.
                        if (propValue == null)
                        {
                            temBindKeyValuePariValue.Add("");
                        }
                        else if (controlField is DateTimeField)
                        {
                            DateTime v = (DateTime)propValue;
                            if (v == DateTime.MinValue)
                            {
                                temBindKeyValuePariValue.Add("");
                            }
                            else
                            {
                                string valstr = "";
                                if ((controlField is DateField))
                                {
                                    valstr = v.ToString("yyyy-MM-dd");
                                }
                                else
                                {
                                    valstr = v.ToString("yyyy-MM-dd HH:mm:ss");
                                }

                                temBindKeyValuePariValue.Add(valstr);
                            }
                        }
                        else
                        {
                            temBindKeyValuePariValue.Add(propValue);
                        }
                        temBindKeyValuePariValue.Add(string.Format("$${0}__{1}", Key, controlField.Key));
                        temBindKeyValuePariValue.Add(row);
                        temBindKeyValuePariValue.Add(controlField.FieldType.ToString());
                        temBindKeyValuePariValue.Add(isShow);
                    }
                }
            }
        }

        /// <summary>
        /// Delegates to the base data field's controller, passing the key, the base data object and
        /// the optional context.
        /// </summary>
        public bool IsValComControl(string key, BaseDataField basedataField, DynamicObject baseDataObj, Context ctx = null)
        {
            return basedataField.Controller.IsValComControl(key, baseDataObj, ctx);
        }

        /// <summary>
        /// 将基础资料字段数据绑定到返回结果中
        /// </summary>
        /// <param name="bindRowObject">当前行数据</param>
        /// <param name="bindKeyValuePariValue">传出的绑定对象</param>
        /// <param name="baseField">基础资料字段</param>
        /// <param name="blnIsSingle">是否单值更新</param>
        private void GetBaseFieldData(DynamicObject bindRowObject, JSONArray bindKeyValuePariValue, BaseDataField baseField, bool blnIsSingle = false, bool IsShowFlexTypeNameInPopupBoxMode = false)
        {
            // Adds a value array and the binding name "$$Key__fieldKey" to the entry. The array
            // holds one empty string when there is no row or the field has neither name nor
            // number. It holds one element when only one of them exists, and otherwise two:
            // display value, then bind value. Only the two-element form yields text for dimension
            // entries in GetNameNumber.
            JSONArray tpValue = new JSONArray();
            bindKeyValuePariValue.Add(tpValue);
            bindKeyValuePariValue.Add(string.Format("$${0}__{1}", this.Key, baseField.Key));
            if (bindRowObject != null)
            {
                bool blnHasNumberProp = baseField.NumberProperty != null;
                bool blnHasNameProp = baseField.NameProperty != null;
                if (!blnHasNumberProp && !blnHasNameProp)
                {
                    tpValue.Add("");
                    return;
                }
                if (!blnHasNumberProp)
                {
                    // With only a name property, its value is used, reduced to a string when it is
                    // a LocaleValue.
                    var result2 = bindRowObject[baseField.NameProperty.PropertyName];
                    //核算维度特殊处理，多语言暂时取当前语言
                    if (result2 is LocaleValue)
                    {
                        result2 = result2.ToString();
                    }

                    tpValue.Add(result2);
                    return;
                }
                if (!blnHasNameProp)
                {
                    tpValue.Add(bindRowObject[baseField.NumberProperty.PropertyName]);
                    return;
                }
                object displayValue = string.Empty;

                // SrcFormDisplayFieldKey wins when it is not blank; otherwise SrcDisplayFieldName
                // is used. A match with the name key or number key reads that property, and a
                // match with a RefProperties key reads that reference property. No match leaves an
                // empty string.
                string displayFieldKey = !ObjectUtils.IsNullOrEmptyOrWhiteSpace(baseField.SrcFormDisplayFieldKey) ? baseField.SrcFormDisplayFieldKey : baseField.SrcDisplayFieldName;
                if (StringUtils.EqualsIgnoreCase(displayFieldKey, baseField.NameProperty.Key))
                {
                    displayValue = bindRowObject[baseField.NameProperty.PropertyName];
                }
                else if (StringUtils.EqualsIgnoreCase(displayFieldKey, baseField.NumberProperty.Key))
                {
                    displayValue = bindRowObject[baseField.NumberProperty.PropertyName];
                }
                else
                {
                    BaseDataFieldRefProperty refProperty = baseField.RefProperties.FirstOrDefault(a => StringUtils.EqualsIgnoreCase(a.Key, displayFieldKey));
                    if (refProperty != null)
                    {
                        displayValue = bindRowObject[refProperty.PropertyName];
                    }
                }

                if (displayValue is LocaleValue)
                {
                    displayValue = displayValue.ToString();
                }

                // 条件：弹框模式 + 环境参数开启 + 显示值不为空 + 基础资料名称不为空
                if (this.FlexDisplayFormat == FlexType.Format.POPUPBOX && IsShowFlexTypeNameInPopupBoxMode
                    && displayValue != null && !string.IsNullOrWhiteSpace(displayValue.ToString())
                    && baseField != null && baseField.Name != null)
                {
                    // With base field name "Department" and display "Sales", the value becomes
                    // "Department:Sales".
                    displayValue = $"{baseField.Name.ToString()}:{displayValue}";
                }

                tpValue.Add(displayValue);

                // The bind value is the number when SrcFindFieldName equals the number key,
                // ignoring case, and the name in every other case, including a blank
                // SrcFindFieldName.
                object bindValue = string.Empty;
                if (StringUtils.EqualsIgnoreCase(baseField.SrcFindFieldName, baseField.NumberProperty.Key))
                {
                    bindValue = bindRowObject[baseField.NumberProperty.PropertyName];
                }
                else
                {
                    bindValue = bindRowObject[baseField.NameProperty.PropertyName];
                }
                if (bindValue is LocaleValue)
                {
                    bindValue = bindValue.ToString();
                }
                tpValue.Add(bindValue);
            }
            else
            {
                tpValue.Add("");
            }
        }
        /// <summary>
        /// Runs the base checks first, then the two checks below, all adding rows to the same
        /// result object.
        /// </summary>
        public override PropertyCheckResult Check(
            AbstractBusinessMetadata metadata, int currentLocaleId, List<ElementProperty> propertys, ISV isv)
        {
            var result = base.Check(metadata, currentLocaleId, propertys, isv);
            CheckRelatedBDField(metadata, propertys, result);
            CheckRelatedBDFlexItemLinkField(metadata, propertys, result);
            return result;
        }

        /// <summary>
        /// Runs only when the property list defines RelatedBaseDataFlexGroupField and the metadata
        /// is FormMetadata. It adds an error row when the form's business info has no field with
        /// that key.
        /// </summary>
        private void CheckRelatedBDField(
            AbstractBusinessMetadata metadata, List<ElementProperty> propertys, PropertyCheckResult checkResult)
        {
            ElementProperty elementProperty;
            string PropertyName = "RelatedBaseDataFlexGroupField";
            if (!this.TryGetPropertyDefine(propertys, PropertyName, out elementProperty))            
                return;

            var formMetaData = metadata as FormMetadata;
            if (formMetaData == null) return;
            var targetField = formMetaData.BusinessInfo.GetField(this.RelatedBaseDataFlexGroupField);

            if (targetField == null)
            {
                var message = string.Format(
                    ResManager.LoadKDString("必须设置{0}", "002022030022829", SubSystemType.BOS),
                    elementProperty.Name.ToString());

                checkResult.Add(message, metadata.Id, metadata.Name.ToString(), this.Key, this.Name.ToString()
                    , elementProperty.PropertyName, elementProperty.Name.ToString(), PropertyCheckResultRow.CheckResultType.Error);
            }            
        }


        /// <summary>
        /// Runs only when the property list defines RelatedBDFlexItemLinkField. It adds an error
        /// row when the setting is null, empty or whitespace; unlike the check above, it does not
        /// look the key up in the form.
        /// </summary>
        private void CheckRelatedBDFlexItemLinkField(
            AbstractBusinessMetadata metadata, List<ElementProperty> propertys, PropertyCheckResult checkResult)
        {
            ElementProperty elementProperty;
            string PropertyName = "RelatedBDFlexItemLinkField";
            if (!this.TryGetPropertyDefine(propertys, PropertyName, out elementProperty))
                return;

            if (string.IsNullOrWhiteSpace(this.RelatedBDFlexItemLinkField))
            {
                var message = string.Format(
                    ResManager.LoadKDString("必须设置{0}", "002022030022829", SubSystemType.BOS),
                    elementProperty.Name.ToString());

                checkResult.Add(message, metadata.Id, metadata.Name.ToString(), this.Key, this.Name.ToString()
                    , elementProperty.PropertyName, elementProperty.Name.ToString(), PropertyCheckResultRow.CheckResultType.Error);
            }
        }
    }

}
