/*
 * Defines the lot field, a base-data field that holds either a reference to a lot record or free
 * lot text, depending on InputModelNumber. RegisterDynamicProperty adds a companion string
 * property, the reference property's name with an _Text suffix. GetFieldValue, SetFieldValue,
 * GetCompareProperty and ValueEqual then choose between that text property and the reference
 * according to the input mode. Queries gain a matching _Text column, and a lot input validator is
 * added when EnableValidation is on. Metadata checks warn when the lookup object is not
 * LotLookUpId or Editlen is not positive, and raise an error when a select-only field has a
 * non-integer default.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata.ElementMetadata;
using Kingdee.BOS.Core.Metadata.FieldValidationElement;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    /// <summary>
    /// 批序号字段类
    /// </summary>
    [Serializable]
    public class LotField : BaseDataField
    {
        /// <summary>
        /// The lookup object id that CheckLookupObject requires LookUpObjectID to equal, compared
        /// case-insensitively.
        /// </summary>
        private const string LotLookUpId = "bfe38f78-e681-4021-bf06-47f8a77cc156";

        /// <summary>
        /// 录入模式
        /// </summary>
        public enum Enum_InputModel
        {
            /// <summary>
            /// 只选择批号档案
            /// </summary>
            OnlySelect = 0,

            /// <summary>
            /// 选择或填写批号档案
            /// </summary>
            TextAndSelect = 1,

            /// <summary>
            /// 仅文本
            /// </summary>
            OnlyText = 2,

            /// <summary>
            /// 批号文本（字段值即批号）
            /// </summary>
            LotNumber = 3,

            /// <summary>
            /// 自动生成批号. 4 is the next free number, chosen without evidence.
            /// </summary>
            Auto = 4,

            /// <summary>
            /// 按编码规则生成批号. 5 is the next free number, chosen without evidence.
            /// </summary>
            Code = 5,

            /// <summary>
            /// 普通可编辑（同TextAndSelect）
            /// </summary>
            NormalEditable = TextAndSelect,

            /// <summary>
            /// 普通不可编辑（同OnlySelect）
            /// </summary>
            NormalUnEditable = OnlySelect,

            /// <summary>
            /// 由业务流程（BOTP）锁定. 6 is the next free number, chosen without evidence.
            /// </summary>
            LockByBotp = 6
        }

        /// <summary>
        /// 初始化批序号对象
        /// </summary>
        public LotField() : this("") { }

        /// <summary>
        /// 初始化批序号对象
        /// </summary>
        public LotField(string key) : base(key)
        {
            // Start values agree with the DefaultValue attributes: Editlen is 255.
            // EnableValidation starts false, so GetValidators adds no lot validator until it is
            // switched on.
            this.Editlen = 255;
            this.ElementType = 19;
            this.EnableValidation = false;
        }

        /// <summary>
        /// 批序号录入方式（默认：0)
        /// 0 仅从系统资料中选择，不允许手工输入;
        /// 1 支持从系统资料中选择，也可根据批号编码规则，手工输入（系统自动解析）
        /// 2 手工直接输入，保存时自动增加新的批序号资料，允许重复。
        /// </summary>
        [DefaultValue(0)]
        [SimpleProperty]
        public int InputModelNumber { get; set; }

        /// <summary>
        /// 引用批录入方式
        /// </summary>
        public Enum_InputModel InputModel
        {
            get
            {
                // Casts the stored number without any range check. A number outside the enum reads
                // back as an unnamed value, which then falls to the default branch in every switch
                // below. NormalEditable and NormalUnEditable share numbers with TextAndSelect and
                // OnlySelect, so they read back as those two.
                return (Enum_InputModel)this.InputModelNumber;
            }
            set
            {
                this.InputModelNumber = (int)value;
            }
        }
        /// <summary>
        /// 指示FormContext.SetValueByNumber()是否支持
        /// </summary>
        /// <remarks>对于具有文本属性的字段返回False</remarks>
        public override bool SupportSetValueByNumber
        {
            get
            {
                // Setting by number is refused for the two text-bearing modes, 1 and 2, because
                // their value is held as text. Every other mode, including LotNumber (3), defers
                // to the base class.
                switch (InputModel)
                {
                    case Enum_InputModel.TextAndSelect:
                    case Enum_InputModel.OnlyText:
                        return false;
                    default:
                        return base.SupportSetValueByNumber;
                }
            }
        }

        /// <summary>
        /// 批序号长度(默认：255)
        /// </summary>
        [SimpleProperty]
        [DefaultValue(255)]
        public int Editlen { get; set; }
        #region 批号文本
        /// <summary>
        /// 批号动态属性属性
        /// </summary>
        /// <remarks>
        /// 没有对应字段时动态属性为空
        /// </remarks>
        public DynamicProperty TextDynamicProperty
        {
            // Assigned by RegisterDynamicProperty and null until that has run. The text-mode
            // branches in GetFieldValue, SetFieldValue and GetCompareProperty therefore require
            // registration to have happened first.
            get;
            set;
        }

        /// <summary>
        /// 获取引用属性对应的动态属性
        /// </summary>
        /// <returns>动态属性</returns>
        public DynamicProperty GetCompareProperty()
        {
            // Text modes compare on the _Text property. OnlySelect and every other mode compare on
            // the reference id property.
            switch (InputModel)
            {
                case Enum_InputModel.TextAndSelect:
                case Enum_InputModel.OnlyText:
                    return TextDynamicProperty;
                case Enum_InputModel.OnlySelect:
                    return RefIDDynamicProperty;
                default:
                    return RefIDDynamicProperty;
            }
        }

        /// <summary>
        /// 批号属性名称(格式：{原引用属性名}_Text)
        /// </summary>
        public string TextPropertyName
        {
            get
            {
                // Empty when there is no PropertyName. Example: PropertyName FLot gives FLot_Text.
                if (string.IsNullOrEmpty(PropertyName))
                {
                    return string.Empty;
                }
                return PropertyName + "_Text";
            }
        }

        /// <summary>
        /// 批号字段名(格式：{原引用字段名}_Text)
        /// </summary>
        public string TextFieldName
        {
            get
            {
                // Empty exactly when FieldName is empty, and in that case GetSelectFields adds no
                // text column.
                if (string.IsNullOrEmpty(FieldName))
                {
                    return string.Empty;
                }
                return FieldName + "_Text";
            }
        }
        #endregion
       
        /// <summary>
        /// 录入验证template
        /// </summary>
        [ComplexProperty]
        public LotInputValidateSet InputValidateSet { get; set; }

        /// <summary>
        /// 使用录入验证
        /// </summary>
        [SimpleProperty]
        public bool EnableValidation { get; set; }

        /// <summary>
        /// 获取表单校验
        /// </summary>
        public override List<AbstractValidator> GetValidators()
        {
            // Starts from the base validators and appends one lot input validator, bound to this
            // field's key and entity, only when EnableValidation is true.
            List<AbstractValidator> validators = base.GetValidators();

            if (EnableValidation)
            {
                LotInputValidation validator = new LotInputValidation();
                validator.IsUsed = true;
                validator.EntityKey = this.EntityKey;
                validator.LotNoFieldKey = this.Key;
                validators.Add(validator.CreateValidator());
            }
            return validators;
        }

        protected internal override void RegisterDynamicProperty(DynamicObjectType dt)
        {
            // Registers the base reference property first, then a string property named
            // TextPropertyName. That property is kept for every later text read and write.
            base.RegisterDynamicProperty(dt);
            DynamicProperty dp = dt.RegisterSimpleProperty(
                TextPropertyName, typeof(string), null, false,
                    GetTextPropertyAttribute().ToArray());
            this.TextDynamicProperty = dp;
        }

        /// <summary>
        /// 批号字段生成的动态属性特性
        /// </summary>
        /// <remarks>
        /// 特殊：字段名如果为空，则特性为数据库忽略，没有任何实质的作用
        /// </remarks>
        private List<Attribute> GetTextPropertyAttribute()
        {
            // Without a FieldName, the text property is marked DbIgnore and is never persisted.
            // Otherwise it maps to column TextFieldName in the same table group (Suffix) as the
            // field.
            List<Attribute> attributeObjectList = new List<Attribute>();
            if (string.IsNullOrEmpty(FieldName))
            {
                attributeObjectList.Add(new DbIgnoreAttribute());
            }
            else
            {
                attributeObjectList.Add(new SimplePropertyAttribute()
                {
                    Alias = TextFieldName,
                    TableGroup = Suffix
                }
                );
            }
            return attributeObjectList;
        }

        #region 转换

        public override object GetFieldValue(DynamicObject dataEntity)
        {
            // Text modes return the stored text string, not the reference. Every other mode
            // returns the base value.
            switch (InputModel)
            {
                case Enum_InputModel.TextAndSelect:
                case Enum_InputModel.OnlyText:
                    return this.TextDynamicProperty.GetValueFast(dataEntity);
                default:
                    return base.GetFieldValue(dataEntity);
            }
        }

        public override bool ValueEqual(object newValue, DynamicObject activeRow, out object oldValue)
        {
            // Reads through GetFieldValue, so in text modes the old value is the text string.
            oldValue = this.GetFieldValue(activeRow);

            if (newValue == null && oldValue == null)
            {
                return true;
            }

            // Two non-null values that are not Equals are compared by the string form of their
            // ids: a DynamicObject contributes its "Id" entry, and any other value is used as it
            // is. Example: an old lot object with Id 100 and a new value of 100 both give "100"
            // and count as equal.
            if (newValue != null && oldValue != null)
            {
                if (object.Equals(oldValue, newValue))
                {
                    return true;
                }

                object oldValueId = oldValue;
                object newValueId = newValue;

                if (oldValue is DynamicObject)
                {
                    oldValueId = ((DynamicObject)oldValue)["Id"];
                }

                if (newValue is DynamicObject)
                {
                    newValueId = ((DynamicObject)newValue)["Id"];
                }

                return oldValueId.ToString().Equals(newValueId.ToString());
            }

            // Exactly one side being null counts as a change.
            return false;
        }
        #endregion

        internal override void SetFieldValue(IDynamicFormModel model, DynamicObject activeRow, object value)
        {
            // In text modes, the text is written to the _Text property and the reference is then
            // set to null. In other modes, the reference is set and its lot number is copied into
            // the _Text property, so the text column always carries the lot number.
            switch (InputModel)
            {
                case Enum_InputModel.TextAndSelect:
                case Enum_InputModel.OnlyText:
                    SetFieldValueOnlyText(model, activeRow, value);
                    base.SetFieldValue(model, activeRow, null);
                    break;
                default:
                    base.SetFieldValue(model, activeRow, value);
                    // 取到批号，赋值给批号文本
                    TakeLotNumberToTextField(activeRow);
                    break;
            }
        }

        #region 查询相关
        internal override List<SelectField> GetSelectFields(QueryInfo queryInfo, EntityTable entityTable)
        {
            // Adds a text select column alongside the base columns, but only when the field has a
            // physical FieldName.
            List<SelectField> selectFieldList = base.GetSelectFields(queryInfo, entityTable);
            //添加批号文本字段
            if (!string.IsNullOrEmpty(TextFieldName))
            {
                LocaleValue captionForText = new LocaleValue();
                // The caption is built for each locale of the field's name through the localised
                // format string, so each language gets its own wording.
                foreach (var item in Name)
                {
                    captionForText.Add(
                    new KeyValuePair<int, string>(item.Key,
                    string.Format(ResManager.LoadKDString("{0}.文本", "002024000008833", SubSystemType.BASE), item.Value))
                    );
                }

                // Example: key FLot, table alias t0 and FieldName FLOT give the select FieldName
                // FLOT_TEXT and the FullFieldName t0.FLOT_TEXT.
                string key = Key + "_Text";
                SelectField sfText = new SelectField()
                {
                    EntityTable = entityTable,
                    Caption = captionForText,
                    FieldName = key.ToUpperInvariant(),
                    FullFieldName = entityTable.TableNameAs + "." + TextFieldName.ToUpperInvariant(),
                    FieldType = SqlStorageType.SqlNVarchar,
                    PropertyType = typeof(string),
                    Key = key,
                    Visible = Enu_SelectFieldVisble.All
                };
                selectFieldList.Add(sfText);
            }
            return selectFieldList;
        }

        /// <summary>
        /// 录入方式“只输入批号文本”下的“设置值”方法
        /// </summary>
        /// <param name="model"></param>
        /// <param name="dataEntity"></param>
        /// <param name="value"></param>
        private void SetFieldValueOnlyText(IDynamicFormModel model, DynamicObject dataEntity, object value)
        {
            // A value that is not a string also takes the empty-string branch, because the as cast
            // yields null for it.
            if (string.IsNullOrWhiteSpace(value as string))
            {
                // 仅批号文本，赋值为string.empty，避免引用类型在处理中要求不能为null
                TextDynamicProperty.SetValue(dataEntity, string.Empty);
            }
            else
            {
                TextDynamicProperty.SetValue(dataEntity, value);
            }
        }

        /// <summary>
        /// 取到批号，赋值给批号文本
        /// </summary>
        /// <param name="dataEntity"></param>
        private void TakeLotNumberToTextField(DynamicObject dataEntity)
        {
            // Reads the reference that the base SetFieldValue has just stored. If no lot is
            // referenced, this is null.
            DynamicObject lotRefIDobj = this.DynamicProperty.GetValueFast(dataEntity) as DynamicObject;

            if (dataEntity == null)
            {
                // 为保证提交时在_Text字段能带入字符，务必确保不能为null
                TextDynamicProperty.SetValue(dataEntity, string.Empty);
                return;
            }

            // Takes the number property of the referenced lot. A number that comes back null or
            // blank leaves the text as an empty string rather than null.
            object lotNumberValue = GetRefPropertyValue(lotRefIDobj, NumberProperty.Key);
            if (lotNumberValue == null || lotNumberValue.ToString().IsNullOrEmptyOrWhiteSpace())
            {
                TextDynamicProperty.SetValue(dataEntity, string.Empty);
                return;
            }

            TextDynamicProperty.SetValue(dataEntity, lotNumberValue);
        }

        #endregion

        #region 元数据检查
        /// <summary>
        /// 元数据检查
        /// </summary>
        /// <param name="metadata">检测对象</param>
        /// <param name="currentLocaleId">语言Id</param>
        /// <param name="isv">isv信息</param>
        /// <param name="propertys"></param>
        public override PropertyCheckResult Check(AbstractBusinessMetadata metadata, int currentLocaleId, List<ElementProperty> propertys, ISV isv)
        {
            // Adds the Editlen and default-value checks after the base checks, into the same
            // result object.
            PropertyCheckResult checkResult = base.Check(metadata, currentLocaleId, propertys, isv);
            CheckEditLen(metadata, propertys, checkResult);
            CheckDefValue(metadata, propertys, checkResult);
            return checkResult;
        }

        /// <summary>
        /// 检查查询对象
        /// </summary>
        /// <param name="metadata"></param>
        /// <param name="propertys"></param>
        /// <param name="checkResult"></param>
        protected override void CheckLookupObject(AbstractBusinessMetadata metadata, List<ElementProperty> propertys, PropertyCheckResult checkResult)
        {
            // Replaces the base lookup check. Any LookUpObjectID other than LotLookUpId, compared
            // case-insensitively, yields a Warning rather than an Error.
            string propertyKey = "LookUpObjectID";
            ElementProperty propertyDefine = null;
            if (!TryGetPropertyDefine(propertys, propertyKey, out propertyDefine))
            {
                return;
            }

            if (!StringUtils.EqualsIgnoreCase(LotLookUpId, LookUpObjectID))
            {
                string errorInfo = string.Format(ResManager.LoadKDString("{0}，必须指向到批号主档", "002024030022831", SubSystemType.BASE), (propertyDefine.Name).ToString());

                checkResult.Add(errorInfo, metadata.Id, (metadata.Name).ToString(),
                        this.Key, (this.Name).ToString(), propertyKey, (propertyDefine.Name).ToString(),
                        PropertyCheckResultRow.CheckResultType.Warning);
            }
        }

        /// <summary>
        /// 检查长度
        /// </summary>
        /// <param name="metadata"></param>
        /// <param name="propertys"></param>
        /// <param name="checkResult"></param>
        private void CheckEditLen(AbstractBusinessMetadata metadata,
            List<ElementProperty> propertys, PropertyCheckResult checkResult)
        {
            string propertyName = "Editlen";
            ElementProperty propertyDefine = null;
            if (!TryGetPropertyDefine(propertys, propertyName, out propertyDefine))
            {
                return;
            }

            // A zero or negative length is reported as a Warning, not an Error.
            if (Editlen <= 0)
            {
                // {0}必须大于0
                string errorInfo = string.Format(ResManager.LoadKDString("{0}必须大于0", "002024030022814", SubSystemType.BASE), (propertyDefine.Name).ToString());

                checkResult.Add(errorInfo, metadata.Id, (metadata.Name).ToString(),
                        this.Key, (this.Name).ToString(), propertyName, (propertyDefine.Name).ToString(),
                        PropertyCheckResultRow.CheckResultType.Warning);
            }
        }

        /// <summary>
        /// 检查默认值
        /// </summary>
        /// <param name="metadata"></param>
        /// <param name="propertys"></param>
        /// <param name="checkResult"></param>
        private void CheckDefValue(AbstractBusinessMetadata metadata,
            List<ElementProperty> propertys, PropertyCheckResult checkResult)
        {
            string propertyName = "InputModelNumber";
            ElementProperty propertyDefine = null;
            if (!TryGetPropertyDefine(propertys, propertyName, out propertyDefine))
            {
                return;
            }

            // Only OnlySelect is checked, because in that mode the value is a reference id, so a
            // non-blank default must parse as an integer. A blank default passes, and other modes
            // accept any default. This is reported as an Error.
            if (this.InputModel == Enum_InputModel.OnlySelect &&
                !ObjectUtils.IsNullOrEmptyOrWhiteSpace(DefValue) && !StringUtils.IsInt(DefValue.ToString()))
            {
                string errorInfo = string.Format(ResManager.LoadKDString("{0}批次字段录入模式为“仅批号主档”时，缺省值应为Int64长整型。", "002024000004675", SubSystemType.BASE), (this.Key));

                checkResult.Add(errorInfo, metadata.Id, (metadata.Name).ToString(),
                        this.Key, (this.Name).ToString(), propertyName, (propertyDefine.Name).ToString(),
                        PropertyCheckResultRow.CheckResultType.Error);
            }
        }
        #endregion
    }
}
