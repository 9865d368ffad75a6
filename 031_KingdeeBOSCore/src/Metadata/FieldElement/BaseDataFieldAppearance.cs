/*
 * Describes how a base-data lookup field is rendered and fed on the client. It builds the editor
 * and quick-filter control JSON, the bind state with lookup settings, and the value array sent
 * when a row is bound. GetBindValue reads the field value from the row, and BuildBindValueArray
 * picks display and submit texts from the name, number or referenced properties, masking them as
 * "***" when permission rules say so. BindBaseController then hands the same value to the field's
 * controller. List, print and bind paths read the referenced object stored under Key + "_Ref" and
 * turn LocaleValue into text. These paths rely on the Field property narrowing the base field to
 * BaseDataField.
 */
using System;
using System.Linq;
using System.Text;
using Kingdee.BOS.Core.Metadata.ElementMetadata;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Util;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Core.BasedataController;
using Kingdee.BOS.Core.BasedataController.Args;
using System.ComponentModel;

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    /// <summary>
    /// Kingdee.BOS.Core.Metadata.FieldElement.BaseDataFieldAppearance
    /// 基础资料字段外观
    /// </summary>
    /// <remarks>基础资料字段外观</remarks>
    [Serializable]
    public class BaseDataFieldAppearance : FieldAppearance
    {
        /// <summary>
        /// 默认构造函数
        /// </summary>
        public BaseDataFieldAppearance() : this("") {}

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="key">字段标识</param>
        public BaseDataFieldAppearance(string key) : base(key)
        {
            // These constructor values match the DefaultValue attributes on ElementType,
            // AllowAutoList, F8EnableUICache and PopupClientCache, because such attributes do not
            // assign values by themselves.
            ElementType = Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_BASEDATAFIELD;
            AllowAutoList = true;

            F8EnableUICache = true;
            PopupClientCache = false;
        }

        /// <summary>
        /// 基础资料字段外观元素
        /// </summary>
        [SimplePropertyAttribute]
        [DefaultValue(Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_BASEDATAFIELD)]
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
        /// 获取基础资料控件的xtype
        /// </summary>
        public override string GetEditorXType()
        {
            // Matches the xtype that CreateEditorControl writes into the control JSON.
            return "bosf7field";
        }

        ///<summary>
        /// 取得比较类型
        /// string：2    number：3    boolean：4    lookup:5    date:6    money:7    npK:8
        ///</summary>
        public override string GetCompareType()
        {
            return "4";
        }

        /// <summary>
        /// 是否创建界面绑定脚本
        /// </summary>
        public override bool IsNeedBindData(OperationStatus operationStatus)
        {
            if (Field != null && Field.LookUpObject != null)
            {
                // A field whose lookup form id is "BD_UNIT" always asks for binding data, whatever
                // the operation status; every other field follows the base rule.
                if (Field.LookUpObject.FormId.Equals("BD_UNIT"))
                {
                    return true;
                }
            }
            return base.IsNeedBindData(operationStatus);
        }

        /// <summary>
        /// 创建编辑控件定义JSON
        /// </summary>
        /// <returns>编辑控件定义JSON</returns>
        public override JSONObject CreateEditorControl()
        {
            // 基本属性
            JSONObject ctlRet = base.CreateEditorControl();
            // 专用属性
            ctlRet.Put("xtype", "bosf7field");

            ctlRet.Put("IsLableHyperlink", this.LableHyperlink);
            if (Field != null)
            {
                if (Field.SrcFindFieldName != null)
                {
                    // SrcFindFieldName is upper-cased before comparing, so "fname" and "FName"
                    // both match. Indexes 0 and 1 line up with the colIndex values
                    // BuildLookupConfig gives FNumber and FName.
                    if (Field.SrcFindFieldName.ToUpperInvariant() == "FNAME")
                    {
                        ctlRet.Put("DisplayColIndex", 0);
                        ctlRet.Put("LookupListReturnIndex", 1);
                    }
                }
            }

            // 为空时显示的文字提示
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.EmptyText))
            {
                // EmptyText is a LocaleValue and goes out as its ToString() text.
                ctlRet.Put(KeyConst.EMPTYTIP, this.EmptyText.ToString());
            }

            // CreateFilterEditorControl writes the same three flags, so editor and filter controls
            // carry identical auto-list and cache settings.
            ctlRet.Put("AllowAutoList", AllowAutoList);
            ctlRet.Put("F8EnableUICache", F8EnableUICache);
            ctlRet.Put("PopupClientCache", PopupClientCache);

            // lookup
            BuildLookupConfig(ctlRet);

            return ctlRet;
        }

        /// <summary>
        /// 构建基础资料表头字段的查找配置参数
        /// </summary>
        protected virtual void BuildLookupConfig(JSONObject ctlRet)
        {
            // look up
            JSONObject lookup = new JSONObject();
            // This is the default lookup popup, non-editable and 600 by 500, with FNumber as
            // column 0 and FName as column 1. GetBindStateCore falls back to it when the view
            // supplies no lookup config.
            ctlRet.Put("lookup", lookup);

            lookup.Put("editable", false);
            JSONArray lookupColumns = new JSONArray();
            lookup.Put("columns", lookupColumns);

            lookup.Put("width", 600);
            lookup.Put("height", 500);

            JSONObject column = new JSONObject();
            column.Put("dataIndex", "FNumber");
            column.Put("header", ResCacheManager.CODE);
            column.Put("colIndex", 0);
            column.Put("width", 150);

            lookupColumns.Add(column);

            column = new JSONObject();
            column.Put("dataIndex", "FName");
            column.Put("colIndex", 1);
            column.Put("header", ResCacheManager.NAME);
            column.Put("width", 300);

            lookupColumns.Add(column);
        }

        /// <summary>
        /// 快速过滤面板下的控件定义
        /// </summary>
        /// <returns></returns>
        public override JSONObject CreateFilterEditorControl()
        {
            //调用基类生产快速过滤面面板
            JSONObject ctlRet = base.CreateFilterEditorControl();
            //根据基础资料引用，加载参照的基础资料编码，名称，统一编码列
            ctlRet.Put("istext", true);

            ctlRet.Put("AllowAutoList", AllowAutoList);
            ctlRet.Put("F8EnableUICache", F8EnableUICache);
            ctlRet.Put("PopupClientCache", PopupClientCache);

            //lookUpObjectFormID, srcDisplayFieldName, numberPropertyName,contacterPropertyName字段
            BuildIDEFilterEditorControl(ctlRet);
            return ctlRet;
        }

        /// <summary>
        /// 构建IDE专用的过滤面板基础资料表头字段的查找配置参数
        /// </summary>
        /// <param name="ctlRet">返回JSON</param>
        private void BuildIDEFilterEditorControl(JSONObject ctlRet)
        {
            // Each entry falls back to an empty string when that piece of metadata is absent, but
            // Field itself must be set.
            ctlRet.Put("LookUpObjectFormID", Field.LookUpObject == null ? "" : Field.LookUpObject.FormId);
            ctlRet.Put("SrcDisplayFieldName", Field.SrcDisplayFieldName == null ? "" : Field.GetRefPropertyNameByKey(Field.SrcDisplayFieldName));
            ctlRet.Put("NumberPropertyName", Field.NumberProperty == null ? "" : Field.NumberProperty.PropertyName);
            ctlRet.Put("NamePropertyName", Field.NameProperty == null ? "" : Field.NameProperty.PropertyName);
        }

        public new BaseDataField Field
        {
            // Hides the base Field by casting to BaseDataField. A null base field stays null, and
            // any other field type throws InvalidCastException.
            get { return (BaseDataField)base.Field; }
            set { base.Field = value; }
        }

        /// <summary>
        /// 获取绑定值
        /// </summary>
        /// <param name="arg"></param>
        public override JSONObject GetBindValue(ControlBindValueArgs arg)
        {
            JSONObject bindObject = base.GetBindValue(arg);

            // A missing field is reported as a metadata error naming this Key, before any value is
            // read.
            if (Field == null)
            {
                throw new KDException("????", string.Format(ResManager.LoadKDString("字段{0}的业务元数据异常！", "002024030034644", SubSystemType.BOS, new object[0]), Key));
            }

            // The value array is placed under FS_VALUE first, then the controller receives the
            // same bindObject and value.
            object valueObject = Field.GetFieldValue(arg.RowData);
            JSONArray aSRet = this.BuildBindValueArray(arg, valueObject);

            bindObject.Put(FS_VALUE, aSRet);

            this.BindBaseController(arg, bindObject, valueObject);

            return bindObject;
        }

        /// <summary>
        /// 绑定元素联动控制
        /// </summary>
        protected virtual void BindBaseController(ControlBindValueArgs arg, JSONObject bindObject, object valueObject)
        {
            // valueObject is cast directly to DynamicObject, so a non-null value of another type
            // throws here, while null passes through.
            Field.Controller.BindValue(
                new BindValueArgs(arg, this, bindObject, (DynamicObject)valueObject));
            // UpdateView runs after BindValue with IsBindValue set, so the refresh is marked as
            // part of binding.
            Field.Controller.UpdateView(
                new UpdateViewArgs(arg.View, this, arg.RowIndex, null) { IsBindValue = true });
        }

        /// <summary>
        /// 逻辑同DynamicFormUtils.SetPropertyValueOfField
        /// 如果输出字符串为空，则JS端会设置一个空的记录</br>
        /// 输入：N个，
        /// 目标字段（后加_ref的字段）
        /// f7字段只有numberProperty、只有namePropety、两个都有并且可以相同：srcDisplayField
        /// 输出：正好2个，友好提示文字+可提交的值
        /// -----
        /// m_modifiedEntrys[e.EntityKey]支持多选的值值，需要处理下值
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        private JSONArray BuildBindValueArray(ControlBindValueArgs arg, object valueObject)
        {
            JSONArray aSRet = new JSONArray();
            //处理空值的情况
            if (valueObject == null)
            {
                // A null value gives two empty strings, and so does a field that has neither a
                // name nor a number property.
                aSRet.Add("");
                aSRet.Add("");
                return aSRet;
            }
            bool inNumberProperty = Field.NumberProperty != null;
            bool inNameProperty = Field.NameProperty != null;

            // Masking needs all of these together: the property exists,
            // KDConfiguration.Current.IsF7FieldPermission is on, and arg.NotAllowFieldKeys
            // contains that property's key. A masked slot holds "***" instead of the value.
            bool isNameMask = inNameProperty && KDConfiguration.Current.IsF7FieldPermission && !ListUtils.IsEmpty(arg.NotAllowFieldKeys) && arg.NotAllowFieldKeys.Contains(Field.NameProperty.Key);
            bool isNumberMask = inNumberProperty && KDConfiguration.Current.IsF7FieldPermission && !ListUtils.IsEmpty(arg.NotAllowFieldKeys) && arg.NotAllowFieldKeys.Contains(Field.NumberProperty.Key);

            if (!inNumberProperty && !inNameProperty)//无显示的字段
            {
                aSRet.Add("");
                aSRet.Add("");
            }
            else if (!inNumberProperty)//只包含名字
            {
                // With only one of the two properties, the same text fills both slots.
                if (isNameMask)
                {
                    aSRet.Add("***");
                    aSRet.Add("***");
                }
                else
                {
                    var nameValue = GetDisplayString(valueObject, Field.NameProperty.PropertyName);
                    aSRet.Add(nameValue);
                    aSRet.Add(nameValue);
                }
            }
            else if (!inNameProperty)//只包含编码
            {
                if (isNumberMask)
                {
                    aSRet.Add("***");
                    aSRet.Add("***");
                }
                else
                {
                    var numValue = GetDisplayString(valueObject, Field.NumberProperty.PropertyName);
                    aSRet.Add(numValue);
                    aSRet.Add(numValue);
                }
            }
            else//两个属性都有，只显示一个，另外一个显示在弹窗中
            {
                // A non-blank SrcFormDisplayFieldKey overrides SrcDisplayFieldName when choosing
                // the first slot, and keys are compared ignoring case.
                string displayFieldKey = !ObjectUtils.IsNullOrEmptyOrWhiteSpace(Field.SrcFormDisplayFieldKey) ? Field.SrcFormDisplayFieldKey :
                    Field.SrcDisplayFieldName;
                if (StringUtils.EqualsIgnoreCase(displayFieldKey, Field.NameProperty.Key))
                {
                    aSRet.Add(isNameMask ? "***" : GetDisplayString(valueObject, Field.NameProperty.PropertyName));
                }
                else if (StringUtils.EqualsIgnoreCase(displayFieldKey, Field.NumberProperty.Key))
                {
                    aSRet.Add(isNumberMask ? "***" : GetDisplayString(valueObject, Field.NumberProperty.PropertyName));
                }
                else
                {
                    // If the display key matches neither the name, the number nor any referenced
                    // property, no first slot is added and the array holds only the second item.
                    var refProperty = Field.RefProperties.FirstOrDefault(a => StringUtils.EqualsIgnoreCase(a.Key, displayFieldKey));
                    if (refProperty != null)
                    {
                        bool isRefPropertyFieldMask = KDConfiguration.Current.IsF7FieldPermission && !ListUtils.IsEmpty(arg.NotAllowFieldKeys) && arg.NotAllowFieldKeys.Contains(refProperty.Key);
                        aSRet.Add(isRefPropertyFieldMask ? "***" : GetDisplayString(valueObject, refProperty.PropertyName));
                    }
                }

                // The second slot is the number when SrcFindFieldName equals the number key, and
                // the name otherwise. For example, display key = name key and find key = number
                // key give [name, number].
                if (StringUtils.EqualsIgnoreCase(Field.SrcFindFieldName, Field.NumberProperty.Key))
                {
                    aSRet.Add(isNumberMask ? "***" : GetDisplayString(valueObject, Field.NumberProperty.PropertyName));
                }
                else
                {
                    aSRet.Add(isNameMask ? "***" : GetDisplayString(valueObject, Field.NameProperty.PropertyName));
                }
            }
            return aSRet;
        }

        /// <summary>
        /// 在服务端获取基础资料的默认显示字段属性值
        /// </summary>
        protected virtual object GetDisplayString(object basedataObject, string propertyName)
        {
            DynamicObject dyo = basedataObject as DynamicObject;
            // Anything that is not a DynamicObject, null included, yields null.
            if (dyo == null)
            {
                return null;
            }
            var value = dyo[propertyName];
            // A LocaleValue is replaced by its ToString() text before it is returned.
            if (value is LocaleValue)//多语言字段不能直接传
            {
                value = value.ToString();
            }
            return value;
        }

        /// <summary>
        /// 在服务端获取基础资料的默认显示字段属性值
        /// </summary>
        protected virtual Func<Object, Object> GetDisplayStringHandle(Orm.Metadata.DataEntity.IDataEntityType dataEntityType, string propertyName)
        {
            Func<Object, Object> GetDisplayString = null;
            IDataEntityProperty prop;
            // The property is resolved once here, so the returned delegate only calls GetValueFast
            // per object. An unknown property name gives a delegate that always returns null, and
            // a null object also gives null.
            if (dataEntityType.Properties.TryGetValue(propertyName, out prop))
            {
                if (GetDisplayString == null)
                {
                    GetDisplayString = (o) =>
                    {
                        if (o == null)
                        {
                            return null;
                        }
                        var value = prop.GetValueFast(o);
                        if (value is LocaleValue)//多语言字段不能直接传
                        {
                            value = value.ToString();
                        }
                        return value;
                    };
                }
                return GetDisplayString;
            }
            return (o) => null;
        }

        public override string FormatListCellValue(object value, IDynamicFormView view, IDataRow dr)
        {
            //基础资料转换过的列表类字段，列表是虚拟字段，edit字段好几个，所以这里用编辑器字段转换
            var baseField = view.Model.BillBusinessInfo.GetField(Field.ControlFieldKey) as BaseDataField;
            if (baseField != null)
            {
                return baseField.FormatRefListValue(value, Field.SrcDisplayFieldName);
            }

            return base.FormatListCellValue(value, view, dr);
        }

        public override Func<IDataRow, object, string> GetFormatListCellValueHandle(ListHeader lh, ListRow listRow, IDynamicFormView view)
        {
            //基础资料转换过的列表类字段，列表是虚拟字段，edit字段好几个，所以这里用编辑器字段转换
            var baseField = view.Model.BillBusinessInfo.GetField(Field.ControlFieldKey) as BaseDataField;
            if (baseField != null)
            {
                return baseField.GetFormatRefListValueHandle(Field.SrcDisplayFieldName);
            }

            return base.GetFormatListCellValueHandle(lh, listRow, view);
        }

        /// <summary>
        /// 获取当前控件的值,供打印取值使用 
        /// </summary>
        public override Object GetListCellValue(DynamicObject dr, String key)
        {
            //特殊类型，如多语言文本支持跨行取值
            if (Field.NameProperty == null)
                return null;
            //默认显示名称字段
            DynamicProperty prop = null;
            // The referenced object lives under Key + "_Ref" on the row. When that property is
            // missing, or the field has no name property, the result is null.
            if (dr.DynamicObjectType.Properties.TryGetValue(Key + "_Ref", out prop))
            {
                DynamicObject refenceObject = prop.GetValueFast(dr) as DynamicObject;
                Object value = null;
                string refenceKey = StringUtils.GetString(key, 2, ".");
                // With no sub-key taken from key, the name is returned when SrcDisplayFieldName
                // equals the name key, and the number otherwise. A non-empty sub-key is resolved
                // by Field.GetRefPropertyValue.
                if (StringUtils.IsEmpty(refenceKey))
                {
                    if (StringUtils.EqualsIgnoreCase(Field.SrcDisplayFieldName, Field.NameProperty.Key))
                    {
                        value = GetDisplayString(refenceObject, Field.NameProperty.PropertyName);
                    }
                    else
                    {
                        value = GetDisplayString(refenceObject, Field.NumberProperty.PropertyName);
                    }
                }
                else
                {
                    value = Field.GetRefPropertyValue(refenceObject, refenceKey);
                }
                return value;
            }

            return null;
        }

        /// <summary>
        /// 获取当前控件的值Handle,供打印取值使用 
        /// </summary>
        internal override Func<DynamicObject, Object> GetListCellValueHandle(DynamicObjectType dt, String key)
        {
            //特殊类型，如多语言文本支持跨行取值
            if (Field.NameProperty == null)
            {
                return (o) => null;
            }
            //默认显示名称字段
            DynamicProperty prop = null;
            // Handle form of GetListCellValue: the property and the reader are chosen once per
            // DynamicObjectType. The _Ref property is used as an IComplexProperty so that its
            // ComplexPropertyType can be read.
            if (dt.Properties.TryGetValue(Key + "_Ref", out prop))
            {
                var complexProp = prop as IComplexProperty;
                Func<Object, Object> GetDisplayString;
                string refenceKey = StringUtils.GetString(key, 2, ".");
                if (StringUtils.IsEmpty(refenceKey))
                {
                    if (StringUtils.EqualsIgnoreCase(Field.SrcDisplayFieldName, Field.NameProperty.Key))
                    {
                        GetDisplayString = GetDisplayStringHandle(complexProp.ComplexPropertyType, Field.NameProperty.PropertyName);
                    }
                    else
                    {
                        GetDisplayString = GetDisplayStringHandle(complexProp.ComplexPropertyType, Field.NumberProperty.PropertyName);
                    }
                }
                else
                {
                    GetDisplayString = Field.GetRefPropertyValueHandle(complexProp.ComplexPropertyType, refenceKey);
                }


                // For each row the delegate only reads the _Ref object and applies the reader
                // chosen above.
                return (o) =>
                {
                    DynamicObject refenceObject = prop.GetValueFast(o) as DynamicObject;
                    return GetDisplayString(refenceObject);
                };
            }
            return (o) => null;
        }

        /// <summary>
        /// 获取绑定状态，附加查找配置与云通讯录标识
        /// </summary>
        public override Kingdee.BOS.JSON.JSONObject GetBindStateCore(Kingdee.BOS.Core.DynamicForm.IDynamicFormView view)
        {
            Kingdee.BOS.JSON.JSONObject ret = base.GetBindStateCore(view);
            // A lookup config supplied by the view takes precedence; otherwise the default from
            // BuildLookupConfig is added.
            var lookUp = view.GetLookupConfig(this);
            if (lookUp != null)
            {
                ret.Put("lookup", lookUp);
            }
            else
            {
                this.BuildLookupConfig(ret);
            }
            bool cloudcontacts = false;
            if (this.Field != null && this.Field.LookUpObject != null && view.Context != null && view.Context.LightApp != null)
            {
                string[] arrContact = view.Context.LightApp.CloudContacts;
                if (arrContact != null && arrContact.Length > 0)
                {
                    // Each CloudContacts entry is cut at its first comma, so "A,B" contributes
                    // "A". The flag is true only when one such prefix equals the lookup form id
                    // exactly, case included.
                    string[] arrFormId = arrContact.Select(x => x.Split(',')[0]).ToArray();
                    cloudcontacts = Array.IndexOf(arrFormId, Field.LookUpObject.FormId) >= 0;
                }
            }
            // cloudcontacts is always written, and is false when there is no field, lookup object,
            // context or light app.
            ret.Put("cloudcontacts", cloudcontacts);
            return ret;
        }

        #region 属性

        /// <summary>
        /// 字段控件为空时的提示
        /// </summary>
        [SimplePropertyAttribute]
        public LocaleValue EmptyText
        {
            // Sent under KeyConst.EMPTYTIP only when it is not null, empty or whitespace.
            get;
            set;
        }

        ///<summary>
        /// 输入速查按钮
        ///</summary>
        [SimplePropertyAttribute]
        [DefaultValue(true)]
        public virtual bool AllowAutoList
        {
            // Sent to both the editor and the filter control as "AllowAutoList"; it is virtual so
            // subclasses can change it.
            get;
            set;
        }

        /// <summary>
        /// 是否使用基础资料F7的客户更端缓存，用于整体缓存控制
        /// true：是，false:否
        /// </summary>
        [DefaultValue(true)]
        [SimplePropertyAttribute]
        public virtual bool F8EnableUICache { get; set; }

        /// <summary>
        /// 基础资料F7列表UI是否使用缓存，缺省为不使用
        /// </summary>
        [SimplePropertyAttribute]
        [DefaultValue(false)]
        public virtual bool PopupClientCache { get; set; }
        #endregion
    }
}
