using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Orm
{
    /// <summary>
    /// Named option values handed along with an operation (save, audit, load ...): each caller sets what
    /// the later steps read.
    /// </summary>
    [Serializable]
    public class OperateOption : IOperateOption
    {
        private readonly Dictionary<string, object> _variables = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        protected OperateOption()
        {
        }

        public static OperateOption Create()
        {
            return new OperateOption();
        }

        public void SetVariableValue<T>(string name, T value)
        {
            this.SetVariableValue(name, (object)value);
        }

        public void SetVariableValue(string name, object value)
        {
            lock (this._variables)
            {
                this._variables[name] = value;
            }
        }

        public bool ContainsVariable(string name)
        {
            lock (this._variables)
            {
                return name != null && this._variables.ContainsKey(name);
            }
        }

        public bool RemoveVariable(string name)
        {
            lock (this._variables)
            {
                return name != null && this._variables.Remove(name);
            }
        }

        public bool TryGetVariableValue<T>(string name, out T value)
        {
            object raw;
            lock (this._variables)
            {
                if (name == null || !this._variables.TryGetValue(name, out raw))
                {
                    value = default(T);
                    return false;
                }
            }
            if (raw is T)
            {
                value = (T)raw;
                return true;
            }
            if (raw == null)
            {
                value = default(T);
                return !typeof(T).IsValueType || Nullable.GetUnderlyingType(typeof(T)) != null;
            }
            try
            {
                Type target = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
                if (raw is IConvertible && typeof(IConvertible).IsAssignableFrom(target) && !target.IsEnum)
                {
                    value = (T)Convert.ChangeType(raw, target);
                    return true;
                }
                if (target.IsEnum)
                {
                    value = (T)(raw is string ? Enum.Parse(target, (string)raw, true) : Enum.ToObject(target, raw));
                    return true;
                }
            }
            catch (Exception)
            {
            }
            value = default(T);
            return false;
        }

        /// <summary>Same as TryGetVariableValue.</summary>
        public bool GetVariableValue<T>(string name, out T value)
        {
            return this.TryGetVariableValue(name, out value);
        }

        /// <summary>The value of the option; the default when it is not set (or of another type).</summary>
        public T GetVariableValue<T>(string name, T defaultValue)
        {
            T value;
            return this.TryGetVariableValue(name, out value) ? value : defaultValue;
        }

        public T GetVariableValue<T>(string name)
        {
            return this.GetVariableValue(name, default(T));
        }

        /// <summary>The names and values set (a copy).</summary>
        public Dictionary<string, object> GetVariables()
        {
            lock (this._variables)
            {
                return new Dictionary<string, object>(this._variables, StringComparer.OrdinalIgnoreCase);
            }
        }

        /// <summary>A new option holding the same values.</summary>
        public OperateOption Copy()
        {
            OperateOption copy = new OperateOption();
            lock (this._variables)
            {
                foreach (KeyValuePair<string, object> kv in this._variables)
                {
                    copy._variables[kv.Key] = kv.Value;
                }
            }
            return copy;
        }

        /// <summary>A new option holding the same values, as T.</summary>
        public T Copy<T>() where T : IOperateOption
        {
            return (T)(IOperateOption)this.Copy();
        }

        /// <summary>Takes over the values of another option (its values win); returns this option.</summary>
        public OperateOption Merge(OperateOption other)
        {
            if (other == null)
            {
                return this;
            }
            foreach (KeyValuePair<string, object> kv in other.GetVariables())
            {
                this.SetVariableValue(kv.Key, kv.Value);
            }
            return this;
        }

        private object _funcInParameter;

        private object _wfFuncInParameter;

        /// <summary>The function to call back when the operation is done (set with SetCallBackFunc; Copy does not take it over).</summary>
        public Delegate CallBackFunc { get; private set; }

        /// <summary>The input handed to CallBackFunc.</summary>
        public object GetFuncInParameter()
        {
            return this._funcInParameter;
        }

        public void SetCallBackFunc(object inParameter, Delegate callBackFunc)
        {
            this._funcInParameter = inParameter;
            this.CallBackFunc = callBackFunc;
        }

        /// <summary>The workflow's function to call back when the operation is done (set with SetWfCallBackFunc; Copy does not take it over).</summary>
        public Delegate WfCallBackFunc { get; private set; }

        /// <summary>The input handed to WfCallBackFunc.</summary>
        public object GetWfFuncInParameter()
        {
            return this._wfFuncInParameter;
        }

        public void SetWfCallBackFunc(object inParameter, Delegate wfCallBackFunc)
        {
            this._wfFuncInParameter = inParameter;
            this.WfCallBackFunc = wfCallBackFunc;
        }
    }

    /// <summary>Named option values handed along with an operation (see OperateOption).</summary>
    public interface IOperateOption
    {
    }
}
