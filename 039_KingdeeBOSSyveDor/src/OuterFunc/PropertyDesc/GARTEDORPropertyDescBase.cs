/*
 * Holds the shared state for a function-argument property editor: the element property it
 * describes, its field key, the current value and the KD property descriptor shown to the user. An
 * instance becomes usable only after CreateDescriptorControl, which binds the element property and
 * field key through Init and then builds KDPropertyDescriptor. DisplayName, Desc, ValueType and
 * DefaultValue all read ElementProperty and throw before that point. Subclasses extend
 * CreateDescriptorControl to build their field and appearance, and Copy rebuilds an instance of
 * the same concrete type under another field key.
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Kingdee.BOS.SyveDor.OuterFunc.PropertyDesc
{
    public abstract class GARTEDORPropertyDescBase
    {
        protected GARTEDORPropertyDescBase()
        {
        }

        /// <summary>
        /// 显示器名称
        /// </summary>
        public string Name { get; set; }

        public virtual string DisplayName
        {
            get
            {

                return this.ElementProperty.Name.ToString();
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Set only by InitKDPropertyDescriptor. Callers can read it but cannot replace it.
        /// </summary>
        private KDPropertyDesc _kdPropertyDesc = null;
        /// <summary>
        /// KDPropertyDesc
        /// </summary>
        public KDPropertyDesc KDPropertyDescriptor
        {
            get { return _kdPropertyDesc; }
        }

        public virtual string Desc
        {
            get { return this.ElementProperty.Description.ToString(); }
        }


        public virtual int ValueType
        {
            get { return this.ElementProperty.ValueType; }
        }

        public virtual object DefaultValue
        {
            get
            {
                return this.ElementProperty.DefaultValue;
            }
        }

        /// <summary>
        /// Defaults to false. ComboxPropertyDesc adds its fixed ids on top of this value.
        /// </summary>
        private bool _isMustInput = false;
        public virtual bool IsMustInput
        {
            get { return _isMustInput; }
            set { _isMustInput = value; }
        }

        public FunctionElementAdpter ElementAdpter { get; set; }

        public Kingdee.BOS.Core.Metadata.ElementMetadata.ElementProperty ElementProperty { get; set; }

        public virtual Field PropertyField { get; protected set; }

        public virtual FieldAppearance PropertyAppearance { get; protected set; }




        public virtual void CreateDescriptorControl(string fieldKey, string displayName, string desc, int valueType, object defaultValue)
        {
            // defaultValue is converted with ToString, so a null default throws
            // NullReferenceException here.
            Core.Metadata.ElementMetadata.StaticElementProperty elementProperty = new Core.Metadata.ElementMetadata.StaticElementProperty(fieldKey, 0, fieldKey, fieldKey, defaultValue.ToString(), valueType, 3, 0);
            // The property class is always recorded as StringPropertyDesc in the
            // Kingdee.BOS.SyveDor assembly, whichever subclass is running.
            elementProperty.PropClass = "Kingdee.BOS.SyveDor.OuterFunc.PropertyDesc.StringPropertyDesc" + ",Kingdee.BOS.SyveDor";
            elementProperty.BindingFlags = 2;
            // The display name is set for locale 2052 only.
            elementProperty.Name = new LocaleValue(displayName, 2052);
            Core.Metadata.ElementMetadata.ElementProperty coreElementProperty = new Core.Metadata.ElementMetadata.ElementProperty(elementProperty);
            // Continues through the two-argument overload, which is virtual, so subclass overrides
            // of it still run.
            this.CreateDescriptorControl(fieldKey, coreElementProperty);
        }

        public virtual void CreateDescriptorControl(string fieldKey, Core.Metadata.ElementMetadata.ElementProperty property)
        {
            // Order matters: InitKDPropertyDescriptor copies Name, DisplayName and Desc, which
            // only resolve once Init has stored the key and element property.
            this.Init(fieldKey, property);
            this.InitKDPropertyDescriptor();
        }

        protected void Init(string fieldKey, Core.Metadata.ElementMetadata.ElementProperty property)
        {
            this.ElementProperty = property;
            this.Name = fieldKey;
            // Name and FieldKey start equal. Afterwards Name can be set publicly, but FieldKey
            // only by subclasses.
            this.FieldKey = fieldKey;
        }

        private void InitKDPropertyDescriptor()
        {
            // A new descriptor is created per call, so any Editor set on a previous one is
            // dropped.
            _kdPropertyDesc = new KDPropertyDesc();
            _kdPropertyDesc.Name = this.Name;
            _kdPropertyDesc.DisplayName = this.DisplayName;
            _kdPropertyDesc.Desc = this.Desc;
        }

        public string FieldKey { get; protected set; }

        public object Value { get; set; }

        public Dictionary<string, object> Tag { get; set; }

        public virtual string ValueToString
        {
            get
            {
                // Null gives empty text, a DynamicObject gives its Number property, a JSONArray
                // gives its first element as text, and anything else gives its ToString.
                if (this.Value == null)
                {
                    return "";
                }
                else if (this.Value is DynamicObject)
                {
                    return Convert.ToString((this.Value as DynamicObject)["Number"]);
                }
                else if (this.Value is JSONArray)
                {
                    return Convert.ToString((this.Value as JSONArray)[0]);
                }
                else
                {
                    return this.Value.ToString();
                }
            }
        }

        private int _selectType = 1;
        public virtual int SelectType
        {
            get
            {
                return _selectType;
            }
            set
            {
                _selectType = value;
            }
        }

        /// <summary>
        /// Both Validate overloads accept everything unless a subclass overrides them to return
        /// false with a message.
        /// </summary>
        public virtual Tuple<bool, string> Validate(FunctionElementAdpter adpter, object value)
        {
            return new Tuple<bool, string>(true, string.Empty);
        }

        public virtual Tuple<bool, string> Validate(FunctionElementAdpter adpter)
        {
            return new Tuple<bool, string>(true, string.Empty);
        }


        public GARTEDORPropertyDescBase Copy(string newFieldKey)
        {
            // Creates the runtime type through its public parameterless constructor, so a subclass
            // without one makes CreateInstance throw. The copy shares this ElementProperty
            // instance and gets a fresh descriptor; Value, Tag, IsMustInput and SelectType are not
            // carried over.
            var newGartedor = Activator.CreateInstance(this.GetType()) as GARTEDORPropertyDescBase;
            newGartedor.CreateDescriptorControl(newFieldKey, this.ElementProperty);
            return newGartedor;
        }
    }
}
