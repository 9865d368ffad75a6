/*
 * Defines a text field whose value is read through another base-data field named by
 * ControlFieldKey: it is the referenced record's property named by SrcDisplayFieldName. It adds
 * the control field to query selections and builds list query columns pointing at the control
 * field's column. It strips the import bit from its function control. During metadata checks it
 * warns when the control field or display property is unset. RegisterDynamicProperty adds nothing
 * and FieldName always reads as empty.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.Metadata.ElementMetadata;
using Kingdee.BOS.Util;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using System.Data;
using Kingdee.BOS.Log;
using Kingdee.BOS.Core.BasedataController;
using Kingdee.BOS.Core.DynamicForm;

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    /// <summary>
    /// 引用基础资料属性 字段类似动态生成的字段，有编码名称属性和源属性
    /// </summary>
    [Serializable]
    public class BasePropertyField : TextField
    {
        #region 构造方法
        /// <summary>
        /// 构造方法
        /// </summary>
        public BasePropertyField()
            : this("")
        {
        }

        /// <summary>
        /// Starts at 62575; every assignment goes through FilterFunControl and then
        /// MustIncludeFunControl.
        /// </summary>
        private int _funControl = 62575;
        /// <summary>
        /// 构造方法
        /// </summary>
        public BasePropertyField(string key) : base(key)
        {
            // SummaryType -1 means no list total, per the value list on that property; the source
            // display type starts empty.
            ElementType = 14;
            this.SummaryType = -1;
            this.SrcBaseDataDisplayType = "";
            this.DefaultSizeGetType = 0;
        }
        #endregion

        #region 属性值

        ///<summary>
        ///字段类型
        ///</summary>
        [DefaultValue(14)]
        [SimpleProperty]
        public override int ElementType
        {
            get
            {
                return base.ElementType;
            }
            set
            {
                base.ElementType = value;
            }
        }

        /// <summary>
        /// Adds no property to the data entity type, so the field has no stored slot; its value
        /// comes from GetFieldValue.
        /// </summary>
        protected internal override void RegisterDynamicProperty(DynamicObjectType dt)
        {
        }

        /// <summary>
        /// 添加查询标识列
        /// </summary>
        public override void AddNoteSelectedItem(List<SelectorItemInfo> selectedItems)
        {
            // Without a display property there is nothing to read, so neither the control field
            // nor this field's column is added.
            if (ObjectUtils.IsNullOrEmpty(this.SrcDisplayFieldName))
            {
                return;
            }

            // 添加查询标识值列
            if (selectedItems.Exists(p => p.Key.Equals(ControlFieldKey, StringComparison.OrdinalIgnoreCase)) == false)
            {
                // Added at most once, compared case-insensitively, so the query fetches the record
                // this field reads from.
                selectedItems.Add(new SelectorItemInfo(ControlFieldKey));
            }

            // 添加查询值列
            base.AddNoteSelectedItem(selectedItems);
        }

        /// <summary>
        /// 获取字段值
        /// </summary>
        /// <param name="dataEntity"></param>
        public override object GetFieldValue(DynamicObject dataEntity)
        {
            // Null unless the control field is a BaseDataField holding a record on this row and a
            // display property name is set. For example, if SrcDisplayFieldName names the record's
            // number property, the result is that record's number.
            object returnVal = null;
            if (this.ControlField is BaseDataField baseDataField)
            {
                // 通过标识标识字段先获取相关的联动的基础资料信息
                DynamicObject baseFieldData = baseDataField.GetFieldValue(dataEntity) as DynamicObject;
                if (baseFieldData != null)
                {
                    if (this.SrcDisplayFieldName != null)
                    {
                        returnVal = baseDataField.GetRefPropertyValue(baseFieldData, this.SrcDisplayFieldName);
                    }
                }
            }

            return returnVal;
        }

        /// <summary>
        /// 合计类型
        /// 值的含义：-1：表示不支持列表合计，0：求和，1：平均值，2：最大值，3：最小值，4：记数
        /// </summary>
        [SimpleProperty]
        [DefaultValue(-1)]
        public int SummaryType
        {
            get;
            set;
        }

        /// <summary>
        /// 功能控制
        /// </summary>
        [SimpleProperty]
        [DefaultValue(62575)]
        public override int FunControl
        {
            get { return _funControl; }
            set
            {
                // Import is stripped first, then the result passes through MustIncludeFunControl
                // before being stored.
                this._funControl = FilterFunControl(value);
                _funControl = MustIncludeFunControl(_funControl);
            }
        }

        /// <summary>
        /// 获取功能控制的默认值，每个字段的类中可以重写该属性，控制缺省的功能控制属性
        /// </summary>
        protected override int DefaultFunControl
        {
            // Same value as the field initializer and the DefaultValue attribute.
            get { return 62575; }
        }

        /// <summary>
        /// 过滤功能控制，基础资料属性字段不支持导入
        /// </summary>
        protected override int FilterFunControl(int funControl)
        {
            // Subtracts only when every bit of the import flag is set, so no other bit is touched.
            // For an import flag of 4, 7 becomes 3 and 3 stays 3.
            if ((funControl & Field.FUNCONTROL_IMPORT_FIELD) == Field.FUNCONTROL_IMPORT_FIELD)
            {
                funControl = funControl - Field.FUNCONTROL_IMPORT_FIELD;
            }

            return funControl;
        }

        /// <summary>
        /// 获取组合F7对应另一个显示值
        /// 例如：部门（物料），在单据上：物料显示的值去部门（物料）的id，通过id获取另一个值
        /// </summary>
        /// <param name="basedataField"></param>
        /// <param name="baseFieldData">物料字段的值</param>
        /// <returns>另一个字段的值</returns>
        private object GetCombinedFieldValue(BaseDataField basedataField, DynamicObject baseFieldData)
        {
            // 引用部门字段编码
            string fieldKey = basedataField.GetRefPropertyValue(baseFieldData, this.SrcDisplayFieldName) as string;
            // Uses the control record's display property as a key into the combined info. If that
            // key names a base-data field, it returns the nested record's name or number, chosen
            // by which one that field's SrcDisplayFieldName matches. Otherwise it returns the raw
            // property value.
            CombinedField combinedField = this.SourceField as CombinedField;
            // 如果是组合基础资料F7字段
            Field field = combinedField.CombinedInfo.GetField(fieldKey);
            if (field is BaseDataField)
            {
                // 当前的字段的值是组合的基础资料F7
                FieldAppearance fieldAppearance = combinedField.CombinedInfo.GetAppearance(fieldKey) as FieldAppearance;
                BaseDataFieldAppearance baseDataFieldAppearance = fieldAppearance as BaseDataFieldAppearance;
                // 另一个字段的值

                DynamicObject dataObj = baseFieldData[field.PropertyName] as DynamicObject;
                object objVal = string.Empty;
                if (baseDataFieldAppearance.Field.NameProperty != null && StringUtils.EqualsIgnoreCase(baseDataFieldAppearance.Field.SrcDisplayFieldName, baseDataFieldAppearance.Field.NameProperty.Key))
                {
                    objVal = GetDisplayString(dataObj, baseDataFieldAppearance.Field.NameProperty.PropertyName);
                }
                else if (baseDataFieldAppearance.Field.NumberProperty != null && StringUtils.EqualsIgnoreCase(baseDataFieldAppearance.Field.SrcDisplayFieldName, baseDataFieldAppearance.Field.NumberProperty.Key))
                {
                    objVal = GetDisplayString(dataObj, baseDataFieldAppearance.Field.NumberProperty.PropertyName);
                }

                // When SrcDisplayFieldName matches neither name nor number, the initial empty
                // string is returned. A non-string value becomes null through the as-cast.
                return objVal as string;
            }

            // 如果非基础资料直接返回源属性的值
            return baseFieldData[field.PropertyName];
        }

        //获取基础资料类型字段的值，目前包括基础资料、引用基础资料属性字段
        private object GetDisplayString(object basedataObject, string propertyName)
        {
            // Null when the value is not a DynamicObject; a LocaleValue is converted to its string
            // form and other values come back unchanged.
            DynamicObject dataObj = basedataObject as DynamicObject;
            if (dataObj == null)
            {
                return null;
            }

            object objVal = dataObj[propertyName];

            if (objVal is LocaleValue)
            {
                objVal = objVal.ToString();
            }

            return objVal;
        }

        /// <summary>
        /// 引用源字段的基础资料显示为编码或者名称，空标识编码
        /// </summary>
        [SimpleProperty]
        public string SrcDisplayFieldName
        {
            get;
            set;
        }

        /// <summary>
        /// 字段标识
        /// </summary>
        public override string FieldName
        {
            get
            {
                // Always empty and assignments are discarded, so no column of its own is named for
                // this field.
                return "";
            }
            set
            {
            }
        }

        /// <summary>
        /// 基础资料数据来源类型
        /// </summary>
        [SimpleProperty]
        [DefaultValue("")]
        public string SrcBaseDataDisplayType
        {
            get;
            set;
        }


        /// <summary>
        /// 由该标签字段带来的数字型字段精度获取方式
        /// </summary>
        [SimpleProperty]
        [DefaultValue(0)]
        public int DefaultSizeGetType
        {
            get;
            set;
        }

        #endregion

        #region 方法
        internal override List<SelectField> GetSelectFields(QueryInfo queryInfo, EntityTable entityTable)
        {
            // Holds up to two select fields. The list stays empty unless the control field exists
            // in the query's business info with a non-blank column name.
            List<SelectField> result = new List<SelectField>();

            BaseDataField baseDatafield = queryInfo.Businessinfo.GetField(this.ControlFieldKey) as BaseDataField;
            if (baseDatafield != null && !baseDatafield.FieldName.IsNullOrEmptyOrWhiteSpace())
            {
                // An assistant-data source also gets a filter-only column keyed as this key plus
                // .FNumber, so F_X gives F_X.FNumber. Its caption is the field name plus a code
                // suffix in locale ids 2052, 3076 and 1033.
                if (this.SourceField is AssistantField)//如果是辅助资料,则需要返回分子类表的辅助资料查询字段
                {
                    SelectField sf1 = baseDatafield.GetSelectRefField(this.SrcDisplayFieldName, entityTable, false);
                    if (sf1 != null)
                    {
                        sf1.Key = this.Key + ".FNumber";
                        sf1.FieldName = this.Key;
                        var name = (LocaleValue)this.Name.Clone();
                        sf1.Caption = new LocaleValue((string)this.Name);
                        sf1.Caption[2052] = string.Format("{0}.{1}", name[2052], "编码");
                        sf1.Caption[3076] = string.Format("{0}.{1}", name[3076], "編碼");
                        sf1.Caption[1033] = string.Format("{0}.{1}", name[1033], "Code");
                        sf1.ColIndex = this.ListTabIndex;
                        sf1.FieldType = this.SourceField == null ? SqlStorageType.SqlNVarchar : (SqlStorageType)this.SourceField.FieldType;
                        if (string.IsNullOrWhiteSpace(this.ControlField.Suffix))
                        {
                            // Without a suffix the column sits on the control field's entity
                            // alias. With one, it sits on the table registered as entity key,
                            // underscore, suffix; entity FEntity and suffix L give FEntity_L.
                            sf1.FullFieldName = this.ControlField.Entity.TableAlias + "." + this.ControlField.FieldName;
                        }
                        else
                        {
                            sf1.FullFieldName = string.Format("{0}.{1}", queryInfo.GetEntityTable($"{this.ControlField.Entity.Key}_{this.ControlField.Suffix}").TableNameAs, this.ControlField.FieldName);
                        }
                        (sf1 as SelectComplexLookUpField).LookUpField = this.SourceField as ILookUpField;
                        sf1.Visible = Enu_SelectFieldVisble.Filter;
                        result.Add(sf1);
                    }
                }


                // The main display column is keyed and captioned as this field. It is typed from
                // the source field, or nvarchar when there is none.
                SelectField sf = baseDatafield.GetSelectRefField(this.SrcDisplayFieldName, entityTable, true, this);
                
                if (sf != null)
                {
                    sf.Key = this.Key;
                    sf.FieldName = this.Key;
                    sf.Caption = this.Name;
                    sf.ColIndex = this.ListTabIndex;
                    sf.FieldType = this.SourceField == null ? SqlStorageType.SqlNVarchar : (SqlStorageType)this.SourceField.FieldType;
                    sf.DatabaseType = this.SourceField == null ? 0 : this.SourceField.DatabaseType;
                    if (string.IsNullOrWhiteSpace(this.ControlField.Suffix))
                    {
                        sf.FullFieldName = this.ControlField.Entity.TableAlias + "." + this.ControlField.FieldName;
                    }
                    else
                    {
                        sf.FullFieldName = string.Format("{0}.{1}", queryInfo.GetEntityTable($"{this.ControlField.Entity.Key}_{this.ControlField.Suffix}").TableNameAs, this.ControlField.FieldName);
                    }
                    result.Add(sf);
                }
                // For a lookup source field, the display column takes the source's column name and
                // is forced to nvarchar, overriding the type set above.
                if (sf is SelectComplexLookUpField && this.SourceField is ILookUpField)
                {
                    (sf as SelectComplexLookUpField).LookUpField = this.SourceField as ILookUpField;
                    (sf as SelectComplexLookUpField).DispalyFieldName = this.SourceField.FieldName;
                    sf.FieldType = SqlStorageType.SqlNVarchar;
                }
            }
            return result;
        }

        /// <summary>
        /// 源字段
        /// </summary>
        public Field SourceField { get; set; }

        public override PropertyCheckResult Check(AbstractBusinessMetadata metadata, int currentLocaleId, List<ElementProperty> propertys, ISV isv)
        {
            // Base checks run first; the two extra checks only append warnings to the same result.
            var result = base.Check(metadata, currentLocaleId, propertys, isv);

            CheckControlField(metadata, propertys, result);

            CheckSrcDispField(metadata, propertys, result);

            return result;
        }

        private void CheckControlField(AbstractBusinessMetadata metadata, List<ElementProperty> propertys, PropertyCheckResult checkResult)
        {
            string propertyKey = "ControlFieldKey";
            ElementProperty propertyDefine = null;

            // Skipped when the property list has no ControlFieldKey entry or the metadata is not
            // form metadata.
            if (TryGetPropertyDefine(propertys, propertyKey, out propertyDefine) == false)
            {
                return;
            }

            FormMetadata fromMetadata = metadata as FormMetadata;
            if (fromMetadata == null)
            {
                return;
            }

            Field controlField = fromMetadata.BusinessInfo.GetField(this.ControlFieldKey);

            if (controlField == null)
            {
                // Formats in two steps: the resource text first, then the property's display name
                // into its {0} placeholder. The result is added as a warning, not an error.
                string format = string.Format("{0}", ResManager.LoadKDString("未设置{0}，运行时将不会自动绑定数据", "002024030022810", SubSystemType.BOS));
                string formatReplace = string.Format(format, propertyDefine.Name.ToString());
                checkResult.Add(formatReplace, metadata.Id, metadata.Name.ToString(), this.Key, this.Name.ToString(), propertyKey, propertyDefine.Name.ToString(), PropertyCheckResultRow.CheckResultType.Warning);
            }
        }

        private void CheckSrcDispField(AbstractBusinessMetadata metadata, List<ElementProperty> propertys, PropertyCheckResult checkResult)
        {
            string propertyKey = "SrcDisplayFieldName";
            ElementProperty propertyDefine = null;

            if (TryGetPropertyDefine(propertys, propertyKey, out propertyDefine) == false)
            {
                return;
            }

            // Null, empty and whitespace-only names all count as unset here.
            if (string.IsNullOrWhiteSpace(this.SrcDisplayFieldName))
            {
                string format = string.Format("{0}", ResManager.LoadKDString("未设置{0}，运行时将不会自动绑定数据", "002024030022810", SubSystemType.BOS));
                string formatReplace = string.Format(format, propertyDefine.Name.ToString());
                checkResult.Add(formatReplace, metadata.Id, metadata.Name.ToString(), this.Key, this.Name.ToString(), propertyKey, propertyDefine.Name.ToString(), PropertyCheckResultRow.CheckResultType.Warning);
            }
        }
        #endregion
    }
}
