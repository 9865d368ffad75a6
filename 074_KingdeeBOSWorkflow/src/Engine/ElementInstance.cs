/*
 * Base for runtime element instances. Each instance gets a variable collection built from the
 * compiled element and a free-form property dictionary. TryGetMember and TrySetMember look in the
 * variables first and fall back to the properties. A set succeeds only for a property key that
 * already exists, so subclasses add properties through GetOrAddProperty or SetOrAddProperty.
 * VariableInstancesXml lets the variables be written out as a string and restored.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Workflow.Elements.Wrappers;
using Kingdee.BOS.Workflow.Elements;

namespace Kingdee.BOS.Workflow.Engine
{
    [Serializable]
    public abstract class ElementInstance
    {
        /// <summary>
        /// 自定义属性
        /// </summary>
        private Dictionary<string, object> _properties;

        /// <summary>
        /// 变量实例
        /// </summary>
        private VariableInstanceCollection _variableInstances;

        /// <summary>
        /// 变量实例
        /// </summary>
        public VariableInstanceCollection VariableInstances
        {
            get { return _variableInstances; }
        }

        public ElementInstance()
        {
            _properties = new Dictionary<string, object>();   
        }

        #region 实例加载

        /// <summary>
        /// 从已编译的节点加载实例
        /// </summary>
        public virtual void Load(ElementWrap element)
        {
            // _variableInstances is assigned only here or by the VariableInstancesXml setter, and
            // the member lookups below read it. One of the two must run before TryGetMember or
            // TrySetMember is called.
            InitializeVariableInstances(element.Variables);
        }

        /// <summary>
        /// 通过key尝试获取value
        /// </summary>
        /// <remarks>
        /// 1）优先从变量获取
        /// 2）自定义属性获取
        /// </remarks>
        public virtual bool TryGetMember(string key, out object value)
        {
            // 获取变量是否有值(或默认值)     
            if (TryGetVariable(key, out value))
            {
                return true;
            }

            if (TryGetProperty(key, out value))
            {
                return true;
            }

            return false;
        }

        public virtual bool TrySetMember(string key, object value)
        {
            // A variable with the key takes priority. Only when the variable collection refuses
            // the key is an existing property updated.
            if (TrySetVariable(key, value))
            {
                return true;
            }

            if (TrySetProperty(key, value))
            {
                return true;
            }

            return false;
        }

        protected object GetOrAddProperty(string key, object defaultValue)
        {
            object result;
            // An existing value is returned and the default is ignored. For a missing key the
            // default is stored and returned, so the first caller fixes the value.
            if (!_properties.TryGetValue(key, out result))
            {
                _properties.Add(key, defaultValue);
                result = defaultValue;
            }
            return result;
        }

        protected T GetOrAddProperty<T>(string key, object defaultValue)
        {
            object result = GetOrAddProperty(key, defaultValue);
            // A plain cast, so InvalidCastException is thrown when the stored value is not a T.
            return (T)result;
        }

        protected void SetOrAddProperty(string key, object value)
        {
            _properties[key] = value; //已经存在的参与者集合会报异常
        }
        #endregion

        #region 辅助方法
        private void InitializeVariableInstances(IEnumerable<Variable> variables)
        {
            this._variableInstances = new VariableInstanceCollection(variables);
        }

        private bool TryGetVariable(string key, out object value)
        {
            return _variableInstances.TryGetValue(key, out value);
        }

        private bool TrySetVariable(string key, object value)
        {
            return _variableInstances.TrySetValue(key, value);
        }

        private bool TryGetProperty(string key, out object value)
        {
            return _properties.TryGetValue(key, out value);
        }

        private bool TrySetProperty(string key, object value)
        {
            // Only keys that already exist are updated, and false is returned otherwise. This is
            // why TrySetMember never creates a property.
            bool containsKey = _properties.ContainsKey(key);
            if (containsKey)
            {
                _properties[key] = value;
            }

            return containsKey;
        }
        #endregion

        #region 子类的属性

        /// <summary>
        /// 变量实例
        /// </summary>
        public string VariableInstancesXml
        {
            get
            {
                // A null or empty collection is written as null rather than as an empty string.
                if (_variableInstances != null
                    && _variableInstances.Count > 0)
                {
                    return VariableInstanceForSer.GetCollenctionStr(_variableInstances);
                }
                else
                {
                    return null;
                }
            }

            set
            {
                // A null or whitespace value is ignored, leaving the current variable collection
                // in place.
                if (!string.IsNullOrWhiteSpace(value))
                {
                    _variableInstances = VariableInstanceForSer.GetCollection(value);
                }
            }
        }

        #endregion
    }


}
