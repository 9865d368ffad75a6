/*
 * Wraps a platform ElementType that describes one formula function so the UI can show and edit its
 * parameters. One constructor takes a ready ElementType; the other builds one from a
 * FunctionElement, adding an element property and a property descriptor for each parameter in Seq
 * order and, for qualifying functions, a combo property for choosing the item data type. Otherwise
 * the descriptor collection is built lazily from the element properties on first read, and the
 * function instance is created lazily by reflection from ElementClass. GetFunctionFormula combines
 * the function's name with the descriptors' current values into a display string.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ElementMetadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.SyveDor.Interfaces;
using Kingdee.BOS.SyveDor.OuterFunc.PropertyDesc;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.SyveDor.OuterFunc
{
    /// <summary>
    /// 使UI层可使用ElementType类型
    /// </summary>
    [Serializable]
    public class FunctionElementAdpter
    {
        /// <summary>
        /// Created on the first FunctionInfo read and reused afterwards.
        /// </summary>
        private IFunctionInfo _functionInfo;

        /// <summary>
        /// Filled by the FunctionElement constructor; stays null after the ElementType constructor
        /// until PropertyDescCollection builds it.
        /// </summary>
        private GARTEDORPropertyDescCollection _propertyDescCollection;

        public ElementType ElementType { get; private set; }

        public readonly Dictionary<string, object> PropertyCustomParameters = new Dictionary<string, object>();

        /// <summary>
        /// Prefix for keys made by InitPropertyDescCollection: FProperty_1, FProperty_2 and so on.
        /// </summary>
        private string _propertyPrefix = "FProperty";

        /// <summary>
        /// No descriptors are built here; the first PropertyDescCollection read derives them from
        /// the ElementType's properties.
        /// </summary>
        public FunctionElementAdpter(ElementType elementType)
        {
            this.ElementType = elementType;
        }

        public FunctionElementAdpter(FunctionElement funcElement)
        {
            // Id 1 and GroupID 0 are fixed, so every adapter built from a FunctionElement starts
            // with group 0 for GetByGroup.
            ElementType elementType = new ElementType(new Dictionary<string, StaticElementProperty>());
            elementType.Id = 1;
            // This name becomes ElementTypeName, the key under which
            // FunctionElementAdpterCollection stores the adapter.
            elementType.Name = new LocaleValue(funcElement.Name);
            elementType.Description = new LocaleValue(funcElement.Descrption);
            elementType.Seq = 0;
            elementType.GroupID = 0;
            elementType.EntryId = 0;
            elementType.ImgKey = string.Empty;
            elementType.Type = 1;
            elementType.Visible = true;

            // Only functions without their own class fall back to the generic custom function
            // class; otherwise the FunctionClass value is copied into ElementClass.
            if (String.IsNullOrWhiteSpace(funcElement.FunctionClass))
            {
                elementType.ElementClass = "Kingdee.BOS.SyveDor.OuterFunc.CustomFunctionInfo,Kingdee.BOS.SyveDor";
            }
            else
            {
                elementType.ElementClass = funcElement.FunctionClass;
            }
            elementType.AppearanceClass = string.Empty;

            // Must run before AddSettingElementProperty: it creates _propertyDescCollection, which
            // that method adds to without creating it.
            AddParamElementProperty(funcElement, elementType);

            // Worked cases: a non-preset function of type 3 gets the setting property, a
            // non-preset of type 4 does not, a preset with Id 40 does, and a preset with Id 10
            // does not.
            if ((funcElement.FunctionType != 4 && funcElement.FunctionType != 5 && funcElement.IsSysPreset == false) || 
                (funcElement.IsSysPreset == true && funcElement.Id >= 36 && funcElement.Id <= 42)) // 一般函数和结果函数时才需要设置函数结果 第36至42个是平台的函数需要
            {
                AddSettingElementProperty(funcElement, elementType);
            }

            this.ElementType = elementType;
        }

        private void AddParamElementProperty(FunctionElement funcElement, ElementType elementType)
        {
            int i = 1;
            _propertyDescCollection = new GARTEDORPropertyDescCollection();

            // Parameters are added in ascending Seq, not in the order of the Params dictionary.
            var tmps = from g in funcElement.Params.Values
                       orderby g.Seq
                       select g;

            foreach (var tmp in tmps)
            {
                // TrimStart removes every leading '@', so "@Year" and "@@Year" both become "Year";
                // that key names both the element property and its descriptor.
                string currKey = tmp.ParamKey.TrimStart(new char[] { '@' });

                var tep = new StaticElementProperty(currKey, i, currKey, currKey, string.Empty, Kingdee.BOS.Core.Metadata.ElementMetadata.ElementProperty.ElementPropFlag.Applicability, (int)LinkTypeEnum.Normal, 0);
                tep.Name = new LocaleValue(tmp.Name);
                tep.Description = new LocaleValue(tmp.ParamDesc);
                tep.IsLocalizable = false;
                tep.CheckRule = string.Empty;
                tep.BindingFlags = 0; //绑定标志
                tep.AfterClass = string.Empty;
                tep.ExtProperty = 0; // 属性扩展
                GARTEDORPropertyDescBase propDesc = null;

                // An explicit PropertyClass takes priority over the type switch below;
                // Type.GetType must find it by name at run time, or propDesc stays null.
                if (!String.IsNullOrWhiteSpace(tmp.PropertyClass))
                {
                    tep.PropClass = tmp.PropertyClass;
                    Type t = Type.GetType(tep.PropClass);
                    if (t != null)
                    {
                        propDesc = Activator.CreateInstance(t) as GARTEDORPropertyDescBase;
                        // Assumes the resolved type derives from GARTEDORPropertyDescBase; any other
                        // type leaves propDesc null at this line.
                        propDesc.SelectType = tmp.SelectType;
                    }
                }
                else
                {
                    // Types 1 and 13 share the base-data descriptor, 2, 7 and 9 the combo, and any
                    // type not listed, such as 5 or 8, falls back to the string descriptor.
                    switch (tmp.Parameter.Type)
                    {
                        case 1: // 基础资料类型
                        case 13:
                            tep.PropClass = "Kingdee.BOS.SyveDor.OuterFunc.DynamicBaseDataPropertyDesc,Kingdee.BOS.SyveDor";
                            propDesc = CreateDynamicBaseDataPropertyDesc(tmp);
                            break;
                        case 2: // 枚举类型
                        case 7: // 布尔类型
                        case 9: // 单据类型
                            tep.PropClass = "Kingdee.BOS.SyveDor.OuterFunc.DynamicComboPropertyDesc,Kingdee.BOS.SyveDor";
                            propDesc = CreateDynamicComboPropertyDesc(tmp);
                            break;
                        case 3: // int类型
                            tep.PropClass = "Kingdee.BOS.SyveDor.OuterFunc.PropertyDesc.IntegerPropertyDesc,Kingdee.BOS.SyveDor";
                            propDesc = new IntegerPropertyDesc();
                            break;
                        case 4: // 日期或数字的混合类型
                            tep.PropClass = "Kingdee.BOS.SyveDor.OuterFunc.PropertyDesc.DateOrIntPropertyDesc,Kingdee.BOS.SyveDor";
                            propDesc = new DateOrIntPropertyDesc();
                            break;
                        case 6: // 分类类型：）
                            tep.PropClass = "Kingdee.BOS.SyveDor.OuterFunc.PropertyDesc.ItemClassPropertyDesc,Kingdee.BOS.SyveDor";
                            propDesc = CreateItemClassDataPropertyDesc(funcElement, tmp);
                            break;
                        case 10:
                            tep.PropClass = "Kingdee.BOS.SyveDor.OuterFunc.PropertyDesc.CheckBoxPropertyDesc,Kingdee.BOS.SyveDor"; ;
                            propDesc = new CheckBoxPropertyDesc();
                            break;
                        case 11:
                            tep.PropClass = "Kingdee.BOS.SyveDor.OuterFunc.PropertyDesc.TimeOnlyPropertyDesc,Kingdee.BOS.SyveDor"; ;
                            propDesc = new TimeOnlyPropertyDesc();
                            break;
                        default:
                            tep.PropClass = "Kingdee.BOS.SyveDor.OuterFunc.PropertyDesc.StringPropertyDesc,Kingdee.BOS.SyveDor";
                            propDesc = new StringPropertyDesc();
                            break;
                    }
                }

                // The return ends the whole method, so this parameter and every later one in Seq
                // order get no property or descriptor.
                if (propDesc == null)
                {
                    return;
                }

                // A parameter that disallows null is marked as required input.
                propDesc.IsMustInput = !tmp.AllowNull;
                propDesc.ElementAdpter = this; // 需关联
                Kingdee.BOS.Core.Metadata.ElementMetadata.ElementProperty prop = new Kingdee.BOS.Core.Metadata.ElementMetadata.ElementProperty(tep);
                elementType.AddProperty(currKey, prop);

                // Blank or whitespace defaults are not copied onto the property.
                if (!String.IsNullOrWhiteSpace(tmp.DefValue))
                {
                    prop.DefaultValue = tmp.DefValue;
                }

                // Receives the registered property and its key so the descriptor builds its
                // control for this parameter.
                propDesc.CreateDescriptorControl(currKey, prop);

                this._propertyDescCollection.Add(currKey, propDesc);
            }
        }

        /// <summary>
        /// Adds one combo property listing the function's SQL select items: each item shows
        /// ItemDataTypeName, stores ItemDataTypeNumber as value and id, and gets Seq 0, 1, 2 in
        /// enumeration order.
        /// </summary>
        private void AddSettingElementProperty(FunctionElement funcElement, ElementType elementType)
        {
            List<EnumItem> enumItems = new List<EnumItem>();
            int i = 0;

            foreach (var select in funcElement.SQLSelects.Values)
            {
                EnumItem item = new EnumItem();
                item.Caption = new LocaleValue(select.ItemDataTypeName);
                item.Value = select.ItemDataTypeNumber;
                item.EnumId = select.ItemDataTypeNumber;
                item.Seq = i++;
                enumItems.Add(item);
            }

            // 增加取数项呈现方式
            StringBuilder SelcetFieldId = new StringBuilder("FProperty_SelectField");

            string selectName = ResManager.LoadKDString("项目数据类型", "002410000001411", SubSystemType.GARTEDOR); // 取数项呈现方式
            // The sequence Params.Count + 1 places the property after the parameters; with three
            // parameters it is 4.
            StaticElementProperty tep = new StaticElementProperty(SelcetFieldId.ToString(), funcElement.Params.Count + 1, SelcetFieldId.ToString(), SelcetFieldId.ToString(), string.Empty, Kingdee.BOS.Core.Metadata.ElementMetadata.ElementProperty.ElementPropFlag.Applicability, (int)LinkTypeEnum.Normal, 0);
            tep.Name = new LocaleValue(selectName); 
            tep.IsLocalizable = false;
            tep.CheckRule = string.Empty;
            tep.BindingFlags = 0; //绑定标志
                        
            tep.PropClass = "Kingdee.BOS.SyveDor.OuterFunc.DynamicComboPropertyDesc,Kingdee.BOS.SyveDor";
            tep.AfterClass = string.Empty;
            tep.ExtProperty = 0; // 属性扩展

            Core.Metadata.ElementMetadata.ElementProperty prop = new Core.Metadata.ElementMetadata.ElementProperty(tep);
            elementType.AddProperty(SelcetFieldId.ToString(), prop); // 增加属性

            DynamicComboPropertyDesc propertyDesc = new DynamicComboPropertyDesc();
            propertyDesc.Items = enumItems; // 枚举声明
            propertyDesc.ElementAdpter = this; // 需关联
            propertyDesc.CreateDescriptorControl(SelcetFieldId.ToString(), (Core.Metadata.ElementMetadata.ElementProperty)tep);
            this._propertyDescCollection.Add(SelcetFieldId.ToString(), propertyDesc);
        }

        /// <summary>
        /// Copies the base-data object key, primary key field, table name and select type from the
        /// parameter entity.
        /// </summary>
        private GARTEDORPropertyDescBase CreateDynamicBaseDataPropertyDesc(FunctionParamProperty param)
        {
            DynamicBaseDataPropertyDesc prop = new DynamicBaseDataPropertyDesc()
            {
                BaseDataFormID = param.Parameter.ObjectKey,
                DBPrimaryKey = param.Parameter.PKFieldName,
                DBTableName = param.Parameter.TableName,
                SelectType = param.SelectType
            };

            return prop;
        }

        private GARTEDORPropertyDescBase CreateDynamicComboPropertyDesc(FunctionParamProperty param)
        {
            // A null list is replaced on the parameter entity itself, so the combo and the entity
            // then share the same list instance.
            if (param.Parameter.EnumItems == null)
            {
                param.Parameter.EnumItems = new List<EnumItem>();
            }

            DynamicComboPropertyDesc prop = new DynamicComboPropertyDesc()
            {
                Items = param.Parameter.EnumItems,
            };

            return prop;
        }

        /// <summary>
        /// Points the descriptor at the parameter that controls this one; when ControlParameterId
        /// is zero or less, or no parameter has that Id, ItemClassTypeFieldKey is left unset.
        /// </summary>
        private GARTEDORPropertyDescBase CreateItemClassDataPropertyDesc(FunctionElement func, FunctionParamProperty param)
        {
            ItemClassPropertyDesc prop = new ItemClassPropertyDesc()
            {                
            };

            FunctionParamProperty funcParam = param.GetControlParam(func);

            if (funcParam != null)
            {
                prop.ItemClassTypeFieldKey = funcParam.ParamKey;
            }

            return prop;
        }

        /// <summary>
        /// 分组
        /// </summary>
        public int GroupID
        {
            get
            {
                // Read by FunctionElementAdpterCollection.GetByGroup to filter adapters.
                return this.ElementType.GroupID;
            }
        }

        /// <summary>
        /// 元素类型名称
        /// </summary>
        public string ElementTypeName
        {
            get
            {
                // Used by FunctionElementAdpterCollection as its case-insensitive key.
                return this.ElementType.Name;
            }
        }


        /// <summary>
        /// 元素类型Id
        /// </summary>
        public int ElementTypeID
        {
            get
            {
                return this.ElementType.Id;
            }
        }

        /// <summary>
        /// 元素类型描述信息
        /// </summary>
        public string ElementDesc
        {
            get
            {
                return this.ElementType.Description.ToString();
            }
        }

        /// <summary>
        /// 需要注册的元素集合
        /// </summary>
        public List<ElementProperty> ElementPropertys
        {
            get
            {
                return this.ElementType.ElementPropertys;
            }
        }


        /// <summary>
        /// 元素类型实现类。如配置为自定义类型，则需输入元素类全名并可以设置初始化连接字符串参数
        /// </summary>
        public string ElementClass
        {
            get
            {
                return this.ElementType.ElementClass;
            }
        }

        /// <summary>
        /// 函数实例
        /// </summary>
        public IFunctionInfo FunctionInfo
        {
            get
            {
                // Type.GetType needs an assembly-qualified name such as the CustomFunctionInfo
                // fallback; if it returns null, Activator.CreateInstance throws
                // ArgumentNullException. A type that does not implement IFunctionInfo yields null.
                if (_functionInfo == null)
                {
                    _functionInfo = Activator.CreateInstance(Type.GetType(this.ElementClass)) as IFunctionInfo;
                }

                // The name is reassigned on every read, not only when the instance is first made.
                ICustomFunction customFunc = _functionInfo as ICustomFunction;
                if(customFunc != null)
                {
                    customFunc.FunctionName = this.ElementType.Name;
                }

                return _functionInfo;
            }
        }

        /// <summary>
        /// 参数声明集合，包括扩展属性和控件指定等
        /// </summary>
        public GARTEDORPropertyDescCollection PropertyDescCollection
        {
            get
            {
                // Built on first read only when nothing set it earlier, as the FunctionElement
                // constructor does.
                if (_propertyDescCollection == null)
                {
                    _propertyDescCollection = new GARTEDORPropertyDescCollection();
                    InitPropertyDescCollection();
                }
                return _propertyDescCollection;
            }
        }

        /// <summary>
        /// Gives each element property a key FProperty_1, FProperty_2 and so on in ElementPropertys
        /// order. A property with a blank PropClass gets a null entry, so with three properties
        /// where the second is blank, FProperty_2 maps to null and FProperty_3 still belongs to the
        /// third.
        /// </summary>
        private void InitPropertyDescCollection()
        {
            string propKey;
            int i = 1;

            GARTEDORPropertyDescBase propDesc;
            foreach (ElementProperty prop in this.ElementType.ElementPropertys)
            {
                propKey = string.Format("{0}_{1}", _propertyPrefix, i++);
                propDesc = null;

                if (!String.IsNullOrWhiteSpace(prop.PropClass))
                {
                    Type t = Type.GetType(prop.PropClass);
                    propDesc = Activator.CreateInstance(t) as GARTEDORPropertyDescBase;
                    propDesc.ElementAdpter = this; // 需关联
                    propDesc.CreateDescriptorControl(propKey, prop);
                }

                _propertyDescCollection.Add(propKey, propDesc);
            }
        }

        public void AddPropertyDesc(string propKey, GARTEDORPropertyDescBase propDesc)
        {
            // Goes through PropertyDescCollection so the lazy build runs before the new entry is
            // added.
            this.PropertyDescCollection.Add(propKey, propDesc);
        }


        /// <summary>
        /// Compares each property Id with fieldKey character by character, which is ordinal and
        /// case-sensitive, and returns the first matching zero-based index, or -1 when none
        /// matches.
        /// </summary>
        public int GetParamIndex(string fieldKey)
        {
            int result = -1;
            for (int i = 0; i < this.ElementPropertys.Count; i++)
            {
                if (this.ElementPropertys[i].Id.SequenceEqual<char>(fieldKey))
                {
                    result = i;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// 获取执行的函数公式，用于显示
        /// </summary>
        /// <returns></returns>
        public string GetFunctionFormula()
        {
            string[] displayParams = new string[this.PropertyDescCollection.Count];
            int i = 0;
            string value;

            // Descriptors are read in the collection's value order, each filling the next slot of
            // displayParams.
            foreach (GARTEDORPropertyDescBase propDesc in this.PropertyDescCollection.Values)
            {
                value = propDesc.ValueToString;
                // IndexOf > 0 needs "CustomFunctionInfo" after the first character of
                // ElementClass, which the default fallback class name satisfies; for such
                // functions an empty integer value prints as an empty argument.
                if (this.ElementClass.IndexOf("CustomFunctionInfo") > 0
                    && propDesc is IntegerPropertyDesc && ObjectUtils.IsNullOrEmptyOrWhiteSpace( propDesc.Value))
                {
                    value = "";
                }
                // Values of ValueType 16 are wrapped in double quotes, so abc prints as "abc" and
                // an empty value as "".
                if (propDesc.ValueType == 16)
                {
                    value = string.Format("\"{0}\"", value);
                }
                displayParams[i++] = value;
            }

            // Example: for a CustomFunctionInfo-based function whose Name is F, with values 1001,
            // an empty integer and abc of ValueType 16, the result is F(1001,,"abc"). Reading
            // FunctionInfo here may create the function instance.
            return string.Format("{0}({1})", this.FunctionInfo.Name, string.Join(",", displayParams));
        }
    }
}
