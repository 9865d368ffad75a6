/*
 * Defines a text field whose value holds one text per language. RegisterDynamicProperty registers
 * it as a locale property, and GetSelectFields reads it from the entity's language table.
 * ValueEqual compares old and new values as LocaleValue, and GetValidators appends a validator for
 * entering all languages. SetFieldValue first lets AutoFillMultiLang copy the current language's
 * text into the other languages in use, and the base setter runs only when that declines.
 * IsMultiInput is read by the appearance to choose a single-line or multi-line editor.
 */
namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Text;
    using Kingdee.BOS;
    using Kingdee.BOS.Orm.DataEntity;
    using Kingdee.BOS.Util;

    using Kingdee.BOS.Core.DynamicForm;
    using System.Data;
    using Kingdee.BOS.Orm.Metadata.DataEntity;
    using Kingdee.BOS.Core.Const;
    using Kingdee.BOS.Core.Validation;
    using Kingdee.BOS.Core.Metadata.FormValidationElement;
    using Kingdee.BOS.Core.Metadata.EntityElement;
    using Kingdee.BOS.Core.DependencyRules;
    using Kingdee.BOS.Orm;
    using Kingdee.BOS.Core.Enums;
    using Kingdee.BOS.Core.Metadata.QueryElement;
    using Kingdee.BOS.Resource;
    using System.Collections;

    /// <summary>
    /// 多语言文本字段
    /// </summary>
    [Serializable]
    public class MultiLangTextField : TextField
    {
        public MultiLangTextField()
            : this("")
        {
        }

        public MultiLangTextField(string key)
            : base(key)
        {
            this.ElementType = 36;
        }

        /// <summary>
        /// 元素类型
        /// </summary>
        [DefaultValue(36)]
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
        /// 是否多行输入
        /// </summary>
        [SimpleProperty]
        public bool IsMultiInput
        {
            get;
            set;
        }

        /// <summary>
        /// 是否必须输入所有语言的文本
        /// </summary>
        [SimpleProperty]
        [DefaultValue(false)]
        public bool MustInputAllMultiLang
        {
            get;
            set;
        }

        public override List<AbstractValidator> GetValidators()
        {
            List<AbstractValidator> resultValidators = base.GetValidators();
            // The validator is added on every call; this method does not read
            // MustInputAllMultiLang itself. The validator is keyed by this field's Key and
            // receives this field's EntityKey, so it targets this field's entity.
            MustInputAllMultiLangValidation validation = new MustInputAllMultiLangValidation();
            validation.FieldKey = this.Key;
            AbstractValidator vator = validation.CreateValidator();
            //动态添加的就在这设置比较靠谱
            vator.EntityKey = this.EntityKey;
            resultValidators.Add(vator);
            return resultValidators;
        }

        /// <summary>
        /// 注册字段动态属性
        /// </summary>
        /// <param name="dt"></param>
        protected internal override void RegisterDynamicProperty(DynamicObjectType dt)
        {
            // The property is registered through LocaleHelper with the entity's primary key type
            // and language relation table, then kept in DynamicProperty, where ValueEqual reads
            // the old value. Its attributes come from GetPropertyAttribute, so a subclass that
            // overrides that method changes how the column is mapped.
            DynamicProperty localeProp = LocaleHelper.RegisterLocalePropertyCvp(dt, this.PropertyName, this.GetPropertyType(), this.GetPropertyAttribute().ToArray(), this.Entity.PkFieldType, this.Entity.CvpRelationTableL);
            this.DynamicProperty = localeProp;
        }

        /// <summary>
        /// 获取字段标识
        /// </summary>
        /// <returns></returns>
        internal override List<Core.Metadata.QueryElement.SelectField> GetSelectFields(Kingdee.BOS.Core.Metadata.QueryElement.QueryInfo queryInfo, Kingdee.BOS.Core.Metadata.QueryElement.EntityTable entityTable)
        {
            List<SelectField> ret = new List<SelectField>();
            // A field without a database column returns an empty list.
            if (!string.IsNullOrEmpty(this.FieldName))
            {
                Table srcTable = new Table();
                // The relation table is used only when relation use is not stopped globally, this
                // field has a CvpProviderId and the entity table names a relation table. Otherwise
                // the language table is the entity table with an _L suffix: T_ITEM aliased t0
                // reads T_ITEM_L aliased t0_L.
                if (!CvpUtils.StopUseCvp && !String.IsNullOrEmpty(this.CvpProviderId) && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(entityTable.CvpRelationTable))
                {
                    //cvp表
                    srcTable.TableName = entityTable.CvpRelationTableL;
                    srcTable.TableNameAs = entityTable.CvpRelationTableLAs;
                }
                else
                {
                    //默认表
                    srcTable.TableName = entityTable.TableName + "_L";
                    srcTable.TableNameAs = entityTable.TableNameAs + "_L";
                }

                // Header fields join the language table on the entity's primary key, entry fields
                // on the entry key.
                if (this.Entity is HeadEntity)
                {
                    srcTable.PkFieldName = entityTable.PkFieldName;
                }
                else
                {
                    srcTable.PkFieldName = entityTable.EntryPkFieldName;
                }

                srcTable.PkFullFieldName = srcTable.TableNameAs + "." + srcTable.PkFieldName;

                // The qualified name is also upper-cased: with alias t0_L and FieldName FName,
                // FullFieldName is t0_L.FNAME.
                SelectMultiLangField field = new SelectMultiLangField()
                {
                    Key = this.Key,
                    Caption = this.Name,
                    FieldName = this.Key.ToUpperInvariant(),  // 返回大写，避免结果集中有重复字段
                    FullFieldName = srcTable.TableNameAs + "." + this.FieldName.ToUpperInvariant(),
                    EntityTable = entityTable,
                    FieldType = (SqlStorageType)this.FieldType,
                    PropertyType = this.GetPropertyType(),
                    Visible = Enu_SelectFieldVisble.All,
                    SrcTable = srcTable,
                };

                field.ColIndex = this.ListTabIndex;
                ret.Add(field);
            }

            return ret;
        }

        /// <summary>
        /// 重写设置字段值
        /// </summary>
        /// <param name="model"></param>
        /// <param name="activeRow"></param>
        /// <param name="value"></param>
        internal override void SetFieldValue(IDynamicFormModel model, DynamicObject activeRow, object value)
        {
            // 多语言字段值设置不同的逻辑
            if (this.AutoFillMultiLang(model, activeRow, value))
            {
                // 已由自动补全多语言完成赋值
                return;
            }

            // Reached only when AutoFillMultiLang declined, that is, when its conditions do not
            // all hold.
            base.SetFieldValue(model, activeRow, value);
        }

        /// <summary>
        /// 检查新旧值是否相等
        /// </summary>
        /// <param name="newValue"></param>
        /// <param name="activeRow"></param>
        /// <param name="oldValue"></param>
        /// <returns></returns>
        public override bool ValueEqual(object newValue, DynamicObject activeRow, out object oldValue)
        {
            // Without a registered property the old value is treated as null.
            if (DynamicProperty != null)
            {
                oldValue = DynamicProperty.GetValue(activeRow);
            }
            else
            {
                oldValue = null;
            }

            if (newValue == null && oldValue == null)
            {
                return true;
            }

            // When only one side is null the result is false. A plain string new value is wrapped
            // in a LocaleValue before comparing. Any other type that is not a LocaleValue leaves
            // nValue null, so the result is true only if the old value is not a LocaleValue
            // either.
            if (newValue != null && oldValue != null)
            {
                LocaleValue oValue = oldValue as LocaleValue;
                LocaleValue nValue = newValue as LocaleValue;

                if (newValue is string && nValue == null)
                {
                    nValue = new LocaleValue(Convert.ToString(newValue));
                }

                return object.Equals(oValue, nValue);
            }

            return false;
        }

        #region private methods
        /// <summary>
        /// 自动补齐其他语言的文本值，有时候未设置所有语言的文本，需要自动补齐，作为默认值
        /// 前提是系统用到了多余1种语言
        /// </summary>
        /// <param name="value">当保存时，要整体设置多语言value</param>
        /// <returns>true：由当前方法设置了value，需短路后续操作</returns>
        private bool AutoFillMultiLang(IDynamicFormModel model, DynamicObject activeRow, object value)
        {
            List<int> useLangs = model.Context.UseLanguageIds;
            // Applies only when autofill on save is on, more than one language is in use, the
            // value is not blank and the form was opened as new. Otherwise it returns false and
            // the caller falls back to the base setter.
            if (model.Context.AutoFillLanWhenSave && useLangs.Count > 1
                && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(value)
                && model.OpenParameter.Status == OperationStatus.ADDNEW)
            {
                // 当前语言
                int curLangId = System.Globalization.CultureInfo.CurrentCulture.LCID;
                // oldValue is the field's current text as a string. Other-language entries equal
                // to it are treated as leftover copies and get replaced below.
                string oldValue = ObjectUtils.GetString((LocaleValue)model.GetValue(this));

                List<KeyValuePair<int, string>> items = new List<KeyValuePair<int, string>>();

                // 根据参数类型做不同的数据格式化处理
                Type valueType = value.GetType();
                // The input is normalized into (LCID, text) pairs. A plain string becomes one pair
                // for the current culture, typed pairs are copied, and any other enumerable must
                // hold dictionaries with Key and Value entries. A string is tested first because
                // it is also enumerable.
                if (valueType == typeof(string))
                {
                    // 文本类型，赋值给默认语言
                    items.Add(new KeyValuePair<int, string>(curLangId, value.ToString()));
                }
                else if (typeof(IEnumerable<KeyValuePair<int, string>>).IsAssignableFrom(valueType))
                {
                    IEnumerable<KeyValuePair<int, string>> inputs = (IEnumerable<KeyValuePair<int, string>>)value;
                    foreach (KeyValuePair<int, string> entry in inputs)
                    {
                        items.Add(new KeyValuePair<int, string>(Convert.ToInt32(entry.Key), entry.Value));
                    }
                }
                else if (typeof(IEnumerable).IsAssignableFrom(valueType))
                {
                    try
                    {
                        foreach (Dictionary<string, object> entry in (IEnumerable)value)
                        {
                            // entry["Key"]为LCID的数值, entry["Value"]为对应的文本值
                            items.Add(new KeyValuePair<int, string>(Convert.ToInt32(entry["Key"]), (string)entry["Value"]));
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any failure while reading the dictionaries, such as an element of
                        // another type or a missing key, is rethrown as InvalidCastException. The
                        // original exception is kept inside, and the raw value is stored under
                        // Data["Json"].
                        InvalidCastException exp = new InvalidCastException(ResManager.LoadKDString("传入的JSON对象不正确，转换失败", "014010000001821", SubSystemType.KEE), ex);
                        exp.Data["Json"] = value;
                        throw exp;
                    }
                }
                else
                {
                    // Any value that is neither a string nor enumerable is rejected.
                    throw new InvalidCastException();
                }

                string val = string.Empty;
                // Takes the first pair for the current culture. If there is none, val stays empty
                // and no other language is filled.
                foreach (var entry in items)
                {
                    if (entry.Key.Equals(curLangId))
                    {
                        val = entry.Value;
                        break;
                    }
                }
                // 当前语言有值时才补齐其他语言
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(val))
                {
                    List<KeyValuePair<int, string>> oldArray = new List<KeyValuePair<int, string>>(); // 要清空的项
                    List<KeyValuePair<int, string>> newArray = new List<KeyValuePair<int, string>>();

                    // Each other language in use is handled by its entry. A missing entry is added
                    // with the current text, an entry that is blank or equals oldValue is replaced
                    // by it, and a non-blank entry that differs from oldValue is kept. Example:
                    // with languages A (current), B and C and oldValue "", input {A:"Box", B:""}
                    // gives {A:"Box", B:"Box", C:"Box"}. Input {A:"Box", B:"Kiste"} keeps Kiste
                    // and adds C:"Box".
                    foreach (int item in useLangs)
                    {
                        if (!item.Equals(curLangId))
                        {
                            bool shouldSet = false;
                            foreach (var entry in items)
                            {
                                if (entry.Key.Equals(item))
                                {
                                    shouldSet = true;
                                    string compareVal = entry.Value;
                                    // 空字符串也算符合条件
                                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(compareVal) && !compareVal.Equals(oldValue))
                                    {
                                        break;
                                    }

                                    // 收集最大匹配的部分
                                    oldArray.Add(entry);
                                    newArray.Add(new KeyValuePair<int, string>(item, val));
                                    break;
                                }
                            }

                            // 虽然items和useLangs数量不一致, 但是数量不足的应该设置为当前语言的value
                            if (!shouldSet)
                            {
                                newArray.Add(new KeyValuePair<int, string>(item, val));
                            }
                        }
                    }

                    // 使用最大匹配的部分来移除非匹配(非空)和当前语言的值
                    foreach (var item in oldArray)
                    {
                        // Removal matches key and text together, and only the first equal pair is
                        // removed for each entry.
                        items.Remove(item);
                    }
                    // 添加最大匹配的部分
                    items.AddRange(newArray);
                }

                // 设置基本LocaleValue
                base.SetFieldValue(model, activeRow, items);
                // The pair list goes to the base setter even when nothing was filled, and true
                // tells SetFieldValue not to set the value again.
                return true;
            }

            return false;
        }
        #endregion
    }
}
