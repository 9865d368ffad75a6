/*
 * Resolves named values for expression evaluation. A lookup first asks an optional getter callback
 * and then falls back to a lazily created variable dictionary. An update first asks an optional
 * setter callback and otherwise only overwrites variables that already exist. Subclasses fill
 * variables and bind callbacks through chainable protected methods. Dispose drops both callbacks
 * but keeps the variables.
 */
using System;
using Kingdee.BOS.Core.DynamicForm;
using System.Collections.Generic;
using Kingdee.BOS.Util;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Log;

namespace Kingdee.BOS.NotePrinting.Framework.Calculate
{
    internal class NExpContext : IDisposable
    {
        private TryGetValueHandler GetFieldCallback;

        private TrySetValueHandler SetFieldCallback;

        private Dictionary<string, object> _variableMap;

        protected Dictionary<string, object> VariableMap
        {
            get
            {
                if (_variableMap == null)
                    _variableMap = new Dictionary<string, object>();

                return _variableMap;
            }
        }

        public bool TryGetValue(string key, out object value)
        {
            // If the callback returns true, the dictionary is not consulted even when it also
            // holds the key.
            if (GetFieldCallback != null && GetFieldCallback.Invoke(key, out value))
                return true;
            else if (VariableMap.TryGetValue(key, out value))
            {
                return true;
            }
            return false;
        }

        public bool TryUpdateValue(string key, object value)
        {
            if (SetFieldCallback != null && SetFieldCallback.Invoke(key, value))
                return true;
            else if (VariableMap.ContainsKey(key))
            {
                VariableMap[key] = value;
                return true;
            }
            return false;
        }

        protected NExpContext Set(string key, object value)
        {
            VariableMap[key] = value;

            // Returning this allows chaining, such as Set("a", 1).Set("b", 2).
            return this;
        }

        protected NExpContext BindGetField(TryGetValueHandler handler)
        {
            GetFieldCallback = handler;

            return this;
        }

        protected NExpContext BindSetField(TrySetValueHandler handler)
        {
            SetFieldCallback = handler;

            return this;
        }

        public void Dispose()
        {
            // After Dispose, lookups and updates use only the variable dictionary.
            GetFieldCallback = null;
            SetFieldCallback = null;
        }
    }
}
