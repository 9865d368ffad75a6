/*
 * Stores, on each data row, a reference to an object of another form. Registration adds two
 * properties per row: a simple "_Id" property that holds the key and a complex property that holds
 * the loaded object. SetFieldValue loads the object through the model and keeps both properties in
 * step. GetLookUpListParameter builds the lookup list dialog, limited to an organization read from
 * OrgFieldKey when the strategy calls for it. The appearance class renders the field as a
 * "bosf7field" editor and, on binding, shows one chosen property of the referenced object.
 */
using System;
using System.Collections.Generic;

using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Log;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.Base.BasedataController;
using Kingdee.BOS.Core.Base.BasedataController.Args;
using Kingdee.BOS.Orm.Metadata;
using Kingdee.BOS.DataEntity.Metadata.Service;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    /// <summary>
    /// 引用基础资料属性控件，记录了一个引用单据的属性
    /// </summary>
    [Serializable]
    public class ReferencePropertyField : Field, ILookUpField
    {
        public ReferencePropertyField()
            : this(string.Empty)
        {

        }

        public ReferencePropertyField(string key)
            : base(key)
        {
            this.LookUpType = 400;
            // Both collections start empty rather than null, because GetRefPropertyKeys iterates
            // RefProperties and GetRefPropertyNameByKey calls into it without a null check.
            this.RefProperties = new BaseDataFieldRefPropertyCollection();
            this.ElementType = 250;
            this.RefPropertyKeys = new List<RefPropertyElement>();
        }

        /// <summary>
        /// Overridden to attach the serialization attributes; get and set forward to the base
        /// value.
        /// </summary>
        [SimpleProperty]
        [System.ComponentModel.DefaultValue(250)]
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
        /// 是否支持成组
        /// </summary>
        [SimpleProperty]
        public int SupportGroup { get; set; }

        /// <summary>
        /// 是否单条动态查询的方式，默认为0，表示多条查询
        /// </summary>
        [SimpleProperty]
        [System.ComponentModel.DefaultValue(0)]
        public int SingleForQuery { get; set; }

        /// <summary>
        /// 该属性是否有多语言标识
        /// </summary>
        [SimpleProperty]
        public int MulLanguage { get; set; }

        /// <summary>
        /// 该属性是否有多语言标识
        /// </summary>
        public bool isMulLanguage()
        {
            // Any nonzero value, including a negative one, counts as multilingual.
            return (this.MulLanguage == 0) ? false : true;
        }

        /// <summary>
        /// 对应的ID的实体属性，与DynamicProperty相关，但是为非对象存储，仅记录ID
        /// </summary>
        public DynamicProperty RefIDDynamicProperty { get; internal set; }

        #region Interface

        /// <summary>
        /// 默认功能控制，去除不支持的功能
        /// </summary>
        protected override int DefaultFunControl
        {
            get
            {
                // Starts from the full mask and removes seven features this field does not offer:
                // multi-select, field import, the two export templates, cross report, batch fill
                // and bulk edit. FilterFunControl removes the same seven from a caller's mask.
                int defaultFunControl = MAXFUNCONTROL;
                defaultFunControl -= FUNCONTROL_MULTI;
                defaultFunControl -= FUNCONTROL_IMPORT_FIELD;
                defaultFunControl -= FUNCONTROL_EXPORT_FIELD_TEMPLATE;
                defaultFunControl -= FUNCONTROL_DEFAULT_EXPORT_FIELD_TEMPLATE;
                defaultFunControl -= FUNCONTROL_CROSS_REPORT;
                defaultFunControl -= FUNCONTROL_BATCHFILL;
                defaultFunControl -= FUNCONTROL_BULK_EDIT;
                return defaultFunControl;
            }
        }

        /// <summary>
        /// 过滤不支持的操作
        /// </summary>
        /// <param name="funControl"></param>
        /// <returns></returns>
        protected override int FilterFunControl(int funControl)
        {
            // Each flag is subtracted only when all of its bits are present, so a mask that
            // already lacks a flag is left as it is. For example, a mask holding FUNCONTROL_MULTI
            // and FUNCONTROL_BATCHFILL loses exactly those two values and keeps every other bit.
            if ((funControl & FUNCONTROL_MULTI) == FUNCONTROL_MULTI)
            {
                funControl -= FUNCONTROL_MULTI;
            }
            if ((funControl & FUNCONTROL_IMPORT_FIELD) == FUNCONTROL_IMPORT_FIELD)
            {
                funControl -= FUNCONTROL_IMPORT_FIELD;
            }
            if ((funControl & FUNCONTROL_EXPORT_FIELD_TEMPLATE) == FUNCONTROL_EXPORT_FIELD_TEMPLATE)
            {
                funControl -= FUNCONTROL_EXPORT_FIELD_TEMPLATE;
            }
            if ((funControl & FUNCONTROL_DEFAULT_EXPORT_FIELD_TEMPLATE) == FUNCONTROL_DEFAULT_EXPORT_FIELD_TEMPLATE)
            {
                funControl -= FUNCONTROL_DEFAULT_EXPORT_FIELD_TEMPLATE;
            }
            if ((funControl & FUNCONTROL_CROSS_REPORT) == FUNCONTROL_CROSS_REPORT)
            {
                funControl -= FUNCONTROL_CROSS_REPORT;
            }
            if ((funControl & FUNCONTROL_BATCHFILL) == FUNCONTROL_BATCHFILL)
            {
                funControl -= FUNCONTROL_BATCHFILL;
            }
            if ((funControl & FUNCONTROL_BULK_EDIT) == FUNCONTROL_BULK_EDIT)
            {
                funControl -= FUNCONTROL_BULK_EDIT;
            }
            return funControl;
        }

        /// <summary>
        /// After the base removal, this finds a TakeBaseData update action that lists the removed
        /// field's key (compared without case). It then writes that action's parameters back
        /// without the key.
        /// </summary>
        public override void RemoveBindingAction(Field field)
        {
            base.RemoveBindingAction(field);
            // 根基础资料的动作控件，删除绑定属性
            List<FormBusinessService> bizActions = this.UpdateActions;
            if (bizActions == null)
            {
                return;
            }
            FormBusinessService action = null;
            foreach (var bizAction in bizActions)
            {
                if (bizAction.ActionId == FormBusinessService.ACTION_TakeBaseData)
                {
                    String[] parameters = bizAction.GetParameters();
                    for (int i = 0; (parameters != null && (i < parameters.Length)); i++)
                    {
                        if ((((parameters[i] != null)
                                    && parameters[i].Equals(field.Key, StringComparison.OrdinalIgnoreCase))))
                        {
                            action = bizAction;
                            break;
                        }
                    }
                }
            }
            if ((action != null))
            {
                // Rebuilds the list in the form "[a,b]". For parameters {"F1","FKey","F2"} with
                // key "FKey", parm grows to "[F1,F2," and becomes "[F1,F2]". If the key was the
                // only entry, parm stays "[" and the parameters are set to an empty string.
                String parm = "[";
                String[] parameters = action.GetParameters();
                for (int i = 0; (parameters != null && (i < parameters.Length)); i++)
                {
                    if ((((parameters[i] == null)
                                || !parameters[i].Equals(field.Key, StringComparison.OrdinalIgnoreCase))))
                    {
                        // Null entries are kept and concatenate as empty text, so {null,"F2"}
                        // gives "[,F2]".
                        parm = (parm + (parameters[i] + ","));
                    }
                }
                if ((parm.Length <= 1))
                {
                    parm = "";
                }
                else
                {
                    parm = (parm.Substring(0, (parm.Length - 1)) + "]");
                }
                action.SetParameters(parm);
            }
        }
        #endregion

        /// <summary>
        /// 取得该控件用于描述的对象的属性类型。
        /// </summary>
        /// <returns>对象属性,没有对象时返回字符串类型。</returns>
        public override Type GetPropertyType()
        {
            // Before registration there is no DynamicProperty, so string is reported. After
            // registration the complex property's type is returned.
            if ((this.DynamicProperty != null))
            {
                return this.DynamicProperty.PropertyType;
            }
            return typeof(System.String);
        }

        protected internal override void RegisterDynamicProperty(DynamicObjectType dt)
        {
            // With no LookUpObject nothing is registered. DynamicProperty then stays null,
            // SetFieldValue does nothing, and GetPropertyType reports string.
            if (this.LookUpObject == null)
            {
                return;
            }
            // The reference attribute goes onto the ID property and points it at the object
            // property of the same name, PropertyName.
            ReferenceAttribute attr = new ReferenceAttribute(this.PropertyName);
            attr.ReferenceObjectProperty = this.PropertyName;
            List<Attribute> attributes = this.GetPropertyAttribute();
            attributes.Add(attr);
            // The ID property is named PropertyName plus "_Id" and takes the type of the "Id"
            // property of RefFormDynamicObjectType, which must therefore be set before this runs.
            // For example, "FRef" gives "FRef_Id".
            this.RefIDDynamicProperty = dt.RegisterSimpleProperty(PropertyName + "_Id", RefFormDynamicObjectType.Properties["Id"].PropertyType, null, false, attributes.ToArray());
            // The object property carries DbIgnoreAttribute. Only the ID column is persisted; the
            // object is filled by loading.
            this.DynamicProperty = dt.RegisterComplexProperty(this.PropertyName, this.RefFormDynamicObjectType, false, new DbIgnoreAttribute());
        }

        /// <summary>
        /// 数据字典和基础资料
        /// </summary>
        [SimpleProperty]
        public int LookUpType { get; set; }

        /// <summary>
        /// 基础资料或数据字典编码
        /// </summary>
        [SimpleProperty]
        public string LookUpObjectID { get; set; }

        /// <summary>
        /// 源单参考界面，过滤条件字段名，默认等于ID
        /// </summary>
        [SimpleProperty]
        public string SrcFindFieldName { get; set; }

        /// <summary>
        /// 源单参考界面，返回值字段名（界面显示值），默认等于名称
        /// </summary>
        [SimpleProperty]
        public string SrcDisplayFieldName { get; set; }

        /// <summary>
        /// 是否支持手工编码
        /// </summary>
        public virtual bool SupportSetValueByNumber
        {
            // Always true here; subclasses may override it.
            get { return true; }
        }

        /// <summary>
        /// 指定业务所属根据表单的哪个字段过滤到自身基础资料可使用的业务(如指定根据采购组织字段过滤)
        /// </summary>
        [SimpleProperty]
        public string OrgFieldKey { get; set; }

        #region 属性关联扩展

        [CollectionProperty]
        public List<RefPropertyElement> RefPropertyKeys { get; set; }

        public BaseDataFieldRefProperty NameProperty { get; set; }

        public BaseDataFieldRefProperty NumberProperty { get; set; }
        /// <summary>
        /// 引用的树形基础资料属性列表
        /// </summary>
        [CollectionProperty]
        public BaseDataFieldRefPropertyCollection RefProperties { get; set; }
        #endregion

        public DynamicObjectType RefFormDynamicObjectType { get; set; }

        /// <summary>
        /// 基础资料的过滤条件，根据SQL过滤
        /// </summary>
        [SimpleProperty]
        public string Filter { get; set; }

        /// <summary>
        /// 基础资料的查找对象
        /// </summary>
        public LookUpObject LookUpObject { get; set; }

        /// <summary>
        /// 获取参考属性的所有标识
        /// </summary>
        /// <returns></returns>
        public List<string> GetRefPropertyKeys()
        {
            // Keys come in a fixed order: the number key, then the name key, then RefProperties in
            // collection order.
            List<String> refKeys = new List<string>();
            if (NumberProperty != null)
                refKeys.Add(NumberProperty.Key);
            if (NameProperty != null)
                refKeys.Add(NameProperty.Key);
            foreach (BaseDataFieldRefProperty property in RefProperties)
            {
                refKeys.Add(property.Key);
            }
            return refKeys;
        }
        public string GetRefPropertyNameByKey(string key)
        {
            // Checks the number and name properties first, comparing without case. Every other key
            // is resolved by RefProperties.
            if (this.NumberProperty != null
                && StringUtils.EqualsIgnoreCase(this.NumberProperty.Key, key))
                return this.NumberProperty.PropertyName;
            if (this.NameProperty != null
                && StringUtils.EqualsIgnoreCase(this.NameProperty.Key, key))
                return this.NameProperty.PropertyName;
            return this.RefProperties.GetPropertyName(key);
        }

        #region 自由表单 参考对象是DynamicObjectType
        /// <summary>
        /// 设置控件绑定的实体值
        /// </summary>
        /// <param name="activeRow"></param>
        internal override void SetFieldValue(IDynamicFormModel model, DynamicObject activeRow, object value)
        {
            // The method does nothing until RegisterDynamicProperty has created the two properties
            // it writes.
            if (DynamicProperty != null)
            {
                DynamicObjectType refFormDy = (DynamicObjectType)((IComplexProperty)this.DynamicProperty).ComplexPropertyType;
                // A null value, or one whose text is empty, clears the field. The object property
                // gets an empty object of the referenced type instead of null, and the ID becomes
                // null.
                if (value == null || string.IsNullOrEmpty(value.ToString()))
                {
                    this.DynamicProperty.SetValue(activeRow, new DynamicObject(refFormDy));
                    this.RefIDDynamicProperty.SetValue(activeRow, null);
                    return;
                }
                // The model loads the referenced row by the given value. When nothing is found,
                // the field is cleared in the same way as for an empty value.
                DynamicObject dynamicObject = model.LoadReferenceData(refFormDy, value);
                if (dynamicObject != null)
                {
                    this.DynamicProperty.SetValue(activeRow, dynamicObject);
                    // The loaded object is stored even if activeRow is null, but the ID is written
                    // only for a non-null row.
                    if (activeRow != null)
                    {
                        this.RefIDDynamicProperty.SetValue(activeRow, value);
                    }
                }
                else
                {
                    this.DynamicProperty.SetValue(activeRow, new DynamicObject(refFormDy));
                    this.RefIDDynamicProperty.SetValue(activeRow, null);
                }
            }
        }

        /// <summary>
        /// 获取基础资料的检索界面构造参数
        /// </summary>
        /// <returns></returns>
        public DynamicFormShowParameter GetFilterLookUpListParameter(string controlKey, IDynamicFormModel model, DynamicObject activeRow)
        {
            // Builds the same dialog as GetLookUpListParameter and passes only model and activeRow
            // through.
            return GetLookUpListParameter(model, activeRow);
        }

        /// <summary>
        /// 获取检索界面的构造参数
        /// </summary>
        /// <returns></returns>
        public DynamicFormShowParameter GetLookUpListParameter(IDynamicFormModel model, DynamicObject activeRow)
        {
            DynamicFormShowParameter param = null;
            // Throws with a localized message when no lookup object is configured, because the
            // dialog's FormId comes from it.
            String message = ResManager.LoadKDString("没有正确配置引用的基础资料，无法进行检索！请到BOS设计器中配置。", "002022030011770", SubSystemType.BOS);
            if (this.LookUpObject == null)
            {
                throw new Exception(message);
            }

            #region  根据参数不同，创建不同的构造参数

            // The dialog is always a list opened in lookup mode.
            param = new ListShowParameter();
            (param as ListShowParameter).IsLookUp = true;

            // 判断级连策略，上下级组织间的基础资料是否可以共用
            if (BaseDataField.CheckOrgSeprStrategyType(this.LookUpObject.StrategyType) && !String.IsNullOrEmpty(this.OrgFieldKey))
            {
                // The organization filter applies only when the lookup object's strategy passes
                // BaseDataField.CheckOrgSeprStrategyType and OrgFieldKey is set. The organization
                // value is read as a DynamicObject, and its first element is used as the ID. For
                // example, 100 gives UseOrgId 100, while a missing, null or zero ID gives -1. When
                // the check fails, UseOrgId is not assigned.
                var orgV = model.GetValue(this.OrgFieldKey);
                if (orgV != null)
                {
                    var orgVal = ((DynamicObject)orgV)[0];
                    if (orgVal != null && Convert.ToInt64(orgVal) != 0)
                    {
                        (param as ListShowParameter).UseOrgId = Convert.ToInt64(orgVal);
                    }
                    else
                    {
                        (param as ListShowParameter).UseOrgId = -1;
                    }
                }
                else
                {
                    (param as ListShowParameter).UseOrgId = -1;
                }
            }

            param.FormId = this.LookUpObject.FormId;

            // The lookup dialog always opens at 600 by 400.
            param.Height = 400;
            param.Width = 600;
            #endregion

            return param;
        }
        #endregion


        #region IRefField 接口实现
        /// <summary>
        /// 引用的单据的类型
        /// </summary>
        public DTOType RefDTOType { get; set; }


        /// <summary>
        /// Both hooks are empty, so lookup data and number entry proceed without any change from
        /// this field.
        /// </summary>
        public void BeforeGetLookUpData(BeforeGetLookUpDataArgs e)
        {

        }

        public void BeforeSetItemValueByNumber(BeforeCtrlSetItemValueByNumberArgs e)
        {

        }
        #endregion
    }

    /// <summary>
    /// Display side of ReferencePropertyField, sharing its element type value of 250.
    /// </summary>
    [Serializable]
    public class ReferencePropertyFieldAppearance : FieldAppearance
    {
        public ReferencePropertyFieldAppearance()
            : this(string.Empty)
        {

        }

        public ReferencePropertyFieldAppearance(string key)
            : base(key)
        {
            this.ElementType = 250;
        }

        [System.ComponentModel.DefaultValue(250)]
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
        /// Adds the "bosf7field" editor type in text mode, plus the hyperlink flag taken from
        /// LableHyperlink. GetEditorXType returns the same type name, so the two must change
        /// together.
        /// </summary>
        public override Kingdee.BOS.JSON.JSONObject CreateEditorControl()
        {
            Kingdee.BOS.JSON.JSONObject obj = base.CreateEditorControl();
            obj.Put("xtype", "bosf7field");
            obj.Put("istext", true);
            obj.Put("IsLableHyperlink", this.LableHyperlink);

            return obj;
        }

        public override String GetEditorXType()
        {
            return "bosf7field";
        }

        /// <summary>
        /// Hides the base Field with a typed view. The getter casts, so it throws if the base holds
        /// some other kind of field.
        /// </summary>
        public new ReferencePropertyField Field
        {
            get
            {
                return (ReferencePropertyField)base.Field;
            }
            set
            {
                base.Field = value;
            }
        }

        #region 根据基础资料显示属性
        public override JSONObject GetBindValue(ControlBindValueArgs arg)
        {
            var value = base.GetBindValue(arg);
            // Reads this row's value for the field. Anything that is not a DynamicObject, null
            // included, shows as an empty string.
            var proValue = this.Field.GetFieldValue(arg.RowData) as DynamicObject;
            if (proValue != null)
            {
                // The editor shows the referenced object's property named by SrcDisplayFieldName,
                // or by SrcFindFieldName when no display name is set;
                // with no name set, or no object, it shows an empty string.
                string displayFieldName = string.IsNullOrEmpty(this.Field.SrcDisplayFieldName) ? this.Field.SrcFindFieldName : this.Field.SrcDisplayFieldName;
                if (string.IsNullOrEmpty(displayFieldName))
                    value[FS_VALUE] = "";
                else
                    value[FS_VALUE] = proValue[displayFieldName];
            }
            else
                value[FS_VALUE] = "";
            // Returns the base binding data with only FS_VALUE replaced.
            return value;
        }
        #endregion 
    }

}
