/*
 * Base adapter that lets System.ComponentModel consumers see a designer element through
 * ICustomTypeDescriptor. On the first GetProperties call it walks the ElementType's
 * ElementPropertys and builds one descriptor per visible entry by reflection from its PropClass.
 * Each descriptor is passed to FilterProperty subscribers, dropped if hidden, and the rest are
 * sorted by Seq and cached. Descriptors read and write through the adapter's GetPropertyValue and
 * SetPropertyValue, which subclasses override. The event-argument classes and the Seq comparer
 * used along this path are defined alongside.
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.Collections;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core.Metadata.ElementMetadata;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.Metadata.FieldElement;

namespace Kingdee.BOS.Core.Designer
{
    /// <summary>
    /// The model and all handler fields are NonSerialized, so a deserialized adapter has a null
    /// Model and no subscribers.
    /// </summary>
    [DataEntityType]
    [Serializable]
    public abstract class AbstractElementAdapter : ICustomTypeDescriptor, IElementAdapter
    {
        #region Fields

        /// <summary>
        /// Supplies the property definitions, the class name and the component name, and its Id
        /// selects the property rules below.
        /// </summary>
        protected ElementType _elementType = null;

        [NonSerialized]
        private IDesignerModel _model = null;

        [NonSerialized]
        FilterPropertyHandle filterPropertyHandle = null;

        [NonSerialized]
        PropertyChangingHandle propertyChangingHandle;

        [NonSerialized]
        PropertyChangedHandle propertyChangedHandle = null;

        #endregion

        #region PropertyBags
        /// <summary>
        /// Cache built once by GetProperties; it stays null until the first call.
        /// </summary>
        protected PropertyDescriptorCollection Propertys
        {
            get;
            set;
        } = null;
        #endregion

        #region Properties
        public virtual IDesignerModel Model
        {
            get
            {
                return _model;
            }
        }

        public virtual Element Element
        {
            get;
            set;
        }

        public virtual Appearance Appearance
        {
            get;
            set;
        } = null;

        public ElementType ElementType
        {
            get
            {
                return _elementType;
            }
            set
            {
                _elementType = value;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// The base returns null for every name; DynamicPropertyDescriptor.GetValue routes here, so
        /// subclasses must override it for values to appear.
        /// </summary>
        public virtual object GetPropertyValue(String propertyName)
        {
            return null;
        }
        /// <summary>
        /// The base ignores writes; DynamicPropertyDescriptor.SetValue calls this with
        /// bFireChangeEvents set to true.
        /// </summary>
        public virtual void SetPropertyValue(string propertyName, object value, bool bFireChangeEvents)
        {

        }
        #endregion

        #region Events
        public virtual event FilterPropertyHandle FilterProperty
        {
            add
            {
                filterPropertyHandle = (FilterPropertyHandle)System.Delegate.Combine(filterPropertyHandle, value);
            }
            remove
            {
                filterPropertyHandle = (FilterPropertyHandle)System.Delegate.Remove(filterPropertyHandle, value);
            }
        }
        public virtual event PropertyChangingHandle PropertyChanging
        {
            add
            {
                propertyChangingHandle = (PropertyChangingHandle)System.Delegate.Combine(propertyChangingHandle, value);
            }
            remove
            {
                propertyChangingHandle = (PropertyChangingHandle)System.Delegate.Remove(propertyChangingHandle, value);
            }
        }
        public virtual event PropertyChangedHandle PropertyChanged
        {
            add
            {
                propertyChangedHandle = (PropertyChangedHandle)System.Delegate.Combine(propertyChangedHandle, value);
            }
            remove
            {
                propertyChangedHandle = (PropertyChangedHandle)System.Delegate.Remove(propertyChangedHandle, value);
            }
        }
        /// <summary>
        /// Protected raisers for subclasses; each does nothing when no one has subscribed.
        /// </summary>
        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (this.propertyChangedHandle != null)
            {
                this.propertyChangedHandle(this, e);
            }
        }

        protected virtual void OnPropertyChanging(PropertyChangingEventArgs e)
        {
            if (this.propertyChangingHandle != null)
            {
                this.propertyChangingHandle(this, e);
            }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Model can only be set here, because the property has no setter.
        /// </summary>
        public AbstractElementAdapter(ElementType elementType, IDesignerModel model)
        {
            this._elementType = elementType;
            this._model = model;
        }
        #endregion

        #region ICustomTypeDescriptor

        /// <summary>
        /// 获取系统报表表单的属性描述集合
        /// </summary>
        /// <returns></returns>
        private List<PropertyDescriptor> GetSysReporPropertyDescs(List<PropertyDescriptor> ps)
        {
            // Only reached when Element is a Form, so form is not null.
            Form form = this.Element as Form;
            foreach (ElementProperty elementProperty in _elementType.ElementPropertys)
            {
                if (elementProperty.Visible == 0)
                    continue;

                DynamicPropertyDescriptor dynamicPropertyDescriptor = CreateDynamicPropertyDesc(elementProperty);
                if (dynamicPropertyDescriptor != null)
                {
                    // Filter subscribers see each descriptor before the report rules, and can hide
                    // it by setting Visible to false.
                    if (filterPropertyHandle != null)
                    {
                        FilterPropertyEventArgs args = new FilterPropertyEventArgs(dynamicPropertyDescriptor);
                        filterPropertyHandle(this, args);
                    }

                    // When ModeTypeSubId is 903, SysReportServicePlugins is hidden. For 900 to 902
                    // inclusive, SQLDataSource is hidden. Other values hide neither.
                    if (form.ModeTypeSubId == 903)
                    {
                        if (dynamicPropertyDescriptor.ElementProperty.PropertyName == "SysReportServicePlugins")
                        {
                            dynamicPropertyDescriptor.Visible = false;
                        }
                    }
                    else if (form.ModeTypeSubId < 903 && form.ModeTypeSubId >= 900)
                    {
                        if (dynamicPropertyDescriptor.ElementProperty.PropertyName == "SQLDataSource")
                        {
                            dynamicPropertyDescriptor.Visible = false;
                        }
                    }
                    if (dynamicPropertyDescriptor.Visible == false)
                    {
                        continue;
                    }
                    else
                    {
                        ps.Add(dynamicPropertyDescriptor);
                    }
                }
            }
            return ps;
        }
        /// <summary>
        /// These TypeDescriptor calls pass noCustomTypeDesc as true so they use the default
        /// reflection metadata instead of calling back into this ICustomTypeDescriptor, which would
        /// recurse.
        /// </summary>
        public virtual AttributeCollection GetAttributes()
        {
            return TypeDescriptor.GetAttributes(this, true);
        }
        /// <summary>
        /// Both names come from ElementType, which must be set before these are called.
        /// </summary>
        public virtual string GetClassName()
        {
            return ElementType.ElementClass;
        }

        public virtual string GetComponentName()
        {
            return ElementType.Name;
        }
        public virtual TypeConverter GetConverter()
        {
            return TypeDescriptor.GetConverter(this, true);
        }

        public virtual EventDescriptor GetDefaultEvent()
        {
            return TypeDescriptor.GetDefaultEvent(this, true);
        }
        public virtual PropertyDescriptor GetDefaultProperty()
        {
            return TypeDescriptor.GetDefaultProperty(this, true);
        }

        public virtual object GetEditor(Type editorBaseType)
        {
            return TypeDescriptor.GetEditor(this, editorBaseType, true);
        }

        /// <summary>
        /// The attributes filter is ignored, and all events are returned.
        /// </summary>
        public virtual EventDescriptorCollection GetEvents(Attribute[] attributes)
        {
            return TypeDescriptor.GetEvents(this, true);
        }

        public virtual EventDescriptorCollection GetEvents()
        {
            return TypeDescriptor.GetEvents(this, true);
        }

        /// <summary>
        /// 获取元素属性集合
        /// </summary>
        /// <param name="attributes"></param>
        /// <returns></returns>
        public virtual PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            // Built once; later changes to ElementPropertys, filter subscribers or Element are not
            // reflected while Propertys stays non-null.
            if (this.Propertys == null)
            {
                this.Propertys = CreateDynamicPropertyDescs();
            }

            // Every cached entry is cast to DynamicPropertyDescriptor.
            foreach (DynamicPropertyDescriptor pd in this.Propertys)
            {
                ElementProperty _ep = pd.ElementProperty;

                //短日期<->长日期
                if (_ep.Id == "10090")
                {
                    // For element types 4, 26 and 28, property 10090 is relabelled as converting
                    // to a long date; for 5 and 82472, as converting to a short date. The text is
                    // written onto the ElementProperty's StaticProperty itself, so every holder of
                    // that object sees it, and it is rewritten on each call.
                    if (_elementType.Id == 4 ||
                        _elementType.Id == 26 ||
                        _elementType.Id == 28)
                    {
                        _ep.StaticProperty.Name = new LocaleValue(ResManager.LoadKDString("转长日期", "002024030033129", SubSystemType.DYNAMICFORM));
                        _ep.StaticProperty.Description = new LocaleValue(ResManager.LoadKDString("将短日期转换成长日期", "002024030033130", SubSystemType.DYNAMICFORM));
                    }
                    else if (_elementType.Id == 5 ||
                        _elementType.Id == 82472)
                    {
                        _ep.StaticProperty.Name = new LocaleValue(ResManager.LoadKDString("转短日期", "002024030033137", SubSystemType.DYNAMICFORM));
                        _ep.StaticProperty.Description = new LocaleValue(ResManager.LoadKDString("将长日期转换成短日期", "002024030033138", SubSystemType.DYNAMICFORM));
                    }
                }
            }

            return Propertys;

        }

        /// <summary>
        /// 获取元素属性集合
        /// </summary>
        /// <returns></returns>
        public PropertyDescriptorCollection GetProperties()
        {
            // A null filter means no attribute filtering.
            return GetProperties((Attribute[])null);
        }

        /// <summary>
        /// Always the adapter itself, because descriptors read and write through their own adapter.
        /// </summary>
        public object GetPropertyOwner(PropertyDescriptor pd)
        {
            return this;
        }

        /// <summary>
        /// 根据不同的业务类型返回不同的属性描述<br/>
        /// 系统报表专用，其它业务类型直接继承即可。
        /// </summary>
        protected virtual PropertyDescriptorCollection CreateDynamicPropertyDescs()
        {
            // When _elementType is null, the result is an empty collection.
            List<PropertyDescriptor> ps = new List<PropertyDescriptor>();

            if (_elementType != null)
            {
                // 系统报表专用
                if (_elementType.Id == 900 && this.Element is Form)
                {
                    // Only element type Id 900 with a Form element takes the report path; all
                    // others use the general rules.
                    ps = GetSysReporPropertyDescs(ps);
                }
                else
                {
                    GetDynamicPropertyDescs(ps);
                }
            }
            // The collection is read-only, and Sort returns a new collection in ascending Seq
            // order using PropertyComparer.
            PropertyDescriptorCollection pds = new PropertyDescriptorCollection(ps.ToArray(), true);
            return pds.Sort(new PropertyComparer());
        }

        /// <summary>
        /// 获取属性描述集合
        /// </summary>
        /// <returns></returns>
        private void GetDynamicPropertyDescs(List<PropertyDescriptor> ps)
        {
            foreach (ElementProperty elementProperty in _elementType.ElementPropertys)
            {
                if (elementProperty.Visible == 0)
                    continue;

                DynamicPropertyDescriptor dynamicPropertyDescriptor = CreateDynamicPropertyDesc(elementProperty);
                if (dynamicPropertyDescriptor != null)
                {
                    if (filterPropertyHandle != null)
                    {
                        FilterPropertyEventArgs args = new FilterPropertyEventArgs(dynamicPropertyDescriptor);
                        filterPropertyHandle(this, args);
                    }
                    // SummaryLinkField is shown only for a DecimalField whose Entity is null or
                    // has an ElementType other than 34 and 38; it is hidden for every other
                    // element.
                    if (dynamicPropertyDescriptor.ElementProperty.PropertyName == "SummaryLinkField")
                    {
                        if (this.Element is DecimalField)
                        {
                            DecimalField element = this.Element as DecimalField;
                            if (element.Entity != null && (element.Entity.ElementType == 34 || element.Entity.ElementType == 38))
                            {
                                dynamicPropertyDescriptor.Visible = false;
                            }
                        }
                        else
                        {
                            dynamicPropertyDescriptor.Visible = false;
                        }
                    }
                    if (dynamicPropertyDescriptor.Visible == false)
                    {
                        continue;
                    }
                    else
                    {
                        ps.Add(dynamicPropertyDescriptor);
                    }
                }
            }
        }

        /// <summary>
        /// Returns null when PropClass is empty, when the type cannot be resolved, or when it has
        /// no public constructor taking the adapter's runtime type, the ElementProperty's runtime
        /// type and Attribute[]. The attributes argument is always passed as null.
        /// </summary>
        protected DynamicPropertyDescriptor CreateDynamicPropertyDesc(ElementProperty propDesc)
        {
            if (StringUtils.IsEmpty(propDesc.PropClass))
                return null;

            Type[] argstype = new Type[3];
            argstype[0] = this.GetType();
            argstype[1] = propDesc.GetType();
            argstype[2] = typeof(Attribute[]);

            // A null result from the type lookup ends with null instead of an exception.
            Type t = TypesContainer.GetOrRegister(propDesc.PropClass);
            if (t == null)
                return null;

            System.Reflection.ConstructorInfo constructor = t.GetConstructor(argstype);
            if (constructor != null)
            {
                object[] args = new object[3];
                args[0] = this;
                args[1] = propDesc;
                args[2] = null;
                // The cast throws InvalidCastException if PropClass names a type that is not a
                // DynamicPropertyDescriptor.
                return (DynamicPropertyDescriptor)constructor.Invoke(args);
            }
            else
            {
                return null;
            }
        }
        #endregion
    }
    /// <summary>
    /// Describes one element property: the name is PropertyName, values go through the owning
    /// adapter, and the reported type is always string.
    /// </summary>
    public class DynamicPropertyDescriptor : PropertyDescriptor
    {
        #region Fields

        private IElementAdapter elementAdpter;

        private ElementProperty elementProperty;

        private bool _isLock = false;
        #endregion
        public DynamicPropertyDescriptor(IElementAdapter elementAdpter, ElementProperty elementProperty, Attribute[] attributes)
            : base(elementProperty.PropertyName, attributes)
        {
            this.elementAdpter = elementAdpter;
            this.elementProperty = elementProperty;
            this.Visible = true;
            // Reads through the ElementProperty getter, so it must come after elementProperty is
            // assigned; Lock equal to 1 makes the descriptor start locked.
            _isLock = (ElementProperty.Lock == 1);
        }
        #region Properties

        public override String DisplayName
        {
            get
            {
                return elementProperty.Name.ToString();
            }
        }
        public override String Description
        {
            get
            {
                return elementProperty.Description.ToString();
            }
        }

        public IElementAdapter ElementAdpter
        {
            get
            {
                return elementAdpter;
            }
        }

        public ElementProperty ElementProperty
        {
            get
            {
                return elementProperty;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Values cannot be reset, and ResetValue below does nothing.
        /// </summary>
        public override bool CanResetValue(object component)
        {
            return false;
        }

        public override Type ComponentType
        {
            get
            {
                return ElementAdpter.GetType();
            }
        }

        public override object GetValue(object component)
        {
            // The component argument is ignored; the value always comes from the adapter that
            // built this descriptor.
            return ElementAdpter.GetPropertyValue(elementProperty.PropertyName);
        }

        /// <summary>
        /// 当Lock为LOCKED_CONTROL_BIND时，继承的元素不可编辑
        /// </summary>
        public override bool IsReadOnly
        {
            get
            {
                // With Lock at LOCKED_CONTROL_BIND, read-only follows whether the Element, or the
                // Appearance when Element is null, is inherited, and IsLock is then ignored. If
                // neither exists, or Lock has another value, IsLock decides.
                if (ElementProperty.Lock == (int)PropertyLock.LOCKED_CONTROL_BIND && ElementAdpter != null)
                {
                    if (ElementAdpter.Element != null)
                    {
                        return ElementAdpter.Element.IsInheritElement;
                    }
                    else
                    {
                        if (elementAdpter.Appearance != null)
                            return ElementAdpter.Appearance.IsInheritElement;
                    }
                }
                return this.IsLock;
            }
        }

        public virtual bool IsLock
        {
            get
            {
                return this._isLock;
            }
            set
            {
                this._isLock = value;
            }
        }

        public override Type PropertyType
        {
            get
            {
                // Reports string whatever the underlying value type is.
                return typeof(string);
            }
        }

        public override void ResetValue(object component)
        {
        }

        public override void SetValue(object component, object value)
        {
            try
            {
                // IsBusy stays true only for this write and is reset in finally even if
                // SetPropertyValue throws; Model must not be null.
                ElementAdpter.Model.IsBusy = true;
                ElementAdpter.SetPropertyValue(ElementProperty.PropertyName, value, true);
            }
            finally
            {
                ElementAdpter.Model.IsBusy = false;
            }
        }

        /// <summary>
        /// Always false, so no value is marked as changed from its default.
        /// </summary>
        public override bool ShouldSerializeValue(object component)
        {
            return false;
        }

        protected override void FillAttributes(IList attributeList)
        {
            base.FillAttributes(attributeList);
        }
        #endregion

        /// <summary>
        /// Starts true; filter handlers and the adapter's rules set it to false to drop the
        /// descriptor from the collection.
        /// </summary>
        public bool Visible
        {
            get;
            set;
        }

        public override string ToString()
        {
            return ElementProperty.Name;
        }

        /// <summary>
        /// 属性列表中显示的字符串
        /// </summary>
        /// <returns></returns>
        public virtual string GetDisplayValue(object component)
        {
            // A null value is shown as an empty string.
            object value = GetValue(component);
            if (value != null)
            {
                return value.ToString();
            }
            else
            {
                return "";
            }
        }
    }
    /// <summary>
    /// Handlers receive the live descriptor and change it directly, for example its Visible flag.
    /// </summary>
    public class FilterPropertyEventArgs : System.EventArgs
    {
        #region Fields

        private DynamicPropertyDescriptor prop;

        #endregion

        #region Methods
        public DynamicPropertyDescriptor PropertyDescriptor
        {
            get { return prop; }
        }
        #endregion

        #region Constructors

        public FilterPropertyEventArgs(DynamicPropertyDescriptor prop)
        {
            this.prop = prop;
        }

        #endregion
    }

    public class PropertyChangingEventArgs : System.EventArgs
    {
        #region Fields

        private string propertyName;
        private object value;
        private object oldValue;
        #endregion

        #region Properties
        /// <summary>
        /// Starts false; the code that raises the event decides whether to honour it.
        /// </summary>
        public Boolean Cancel { get; set; }
        public string PropertyName
        {
            get
            {
                return propertyName;
            }
        }

        public object Value
        {
            get
            {
                return value;
            }
        }
        public Object OldValue
        {
            get
            {
                return oldValue;
            }
        }
        #endregion

        #region Constructors

        public PropertyChangingEventArgs(string propertyName, object value, object oldValue)
        {
            this.propertyName = propertyName;
            this.value = value;
            this.oldValue = oldValue;
        }
        #endregion
    }

    public class PropertyChangedEventArgs : System.EventArgs
    {
        #region Fields

        private object value;
        private object oldValue;
        #endregion

        #region Properties
        /// <summary>
        /// Carries the whole ElementProperty rather than just its name.
        /// </summary>
        public ElementProperty Property { get; private set; }
        public object Value
        {
            get
            {
                return value;
            }
        }
        public object OldValue
        {
            get
            {
                return oldValue;
            }
        }
        #endregion

        #region Constructors

        public PropertyChangedEventArgs(ElementProperty property, object value, object oldValue)
        {
            this.Property = property;
            this.value = value;
            this.oldValue = oldValue;
        }
        #endregion

    }

    public class PropertyComparer : IComparer
    {
        #region Methods

        /// <summary>
        /// Orders by ascending ElementProperty.Seq; any item that is not a
        /// DynamicPropertyDescriptor throws InvalidCastException.
        /// </summary>
        public int Compare(Object x, Object y)
        {
            DynamicPropertyDescriptor propx = (DynamicPropertyDescriptor)x;
            DynamicPropertyDescriptor propy = (DynamicPropertyDescriptor)y;
            return propx.ElementProperty.Seq.CompareTo(propy.ElementProperty.Seq);
        }
        #endregion
    }
}
