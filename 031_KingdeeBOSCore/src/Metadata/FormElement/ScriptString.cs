using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.Metadata.FormElement
{
    /// <summary>
    /// 脚本（JS脚本、Python等）
    /// </summary>
    [Serializable]
    public class ScriptString : IScriptString
    {
        private string _value;

        public ScriptString(string value)
        {
            _value = value;
        }

        /// <summary>
        /// This implicitly converts the string represented by 
        /// 'value' into a ScriptString, and returns that.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static implicit operator ScriptString(string value)
        {
            return new ScriptString(value);
        }

        /// <summary>
        /// This implicitly converts the state of the passed in ScriptString into a string, and returns that.
        /// </summary>
        /// <param name="scriptString"></param>
        /// <returns></returns>
        public static implicit operator string(ScriptString scriptString)
        {
            // A null ScriptString converts to a null string instead of throwing.
            if (scriptString != null)
            {
                return scriptString.ToString();
            }
            return null;
        }

        public override string ToString()
        {
            return _value;
        }

        /// <summary>
        /// Compares the text against obj.ToString(), so a plain string with the same text is equal.
        /// GetHashCode is not overridden, so do not rely on this type as a hash key.
        /// </summary>
        public override bool Equals(object obj)
        {
            // A null value equals only a null obj; a non-null obj never equals a null value.
            if (_value == null && obj == null)
                return true;

            if ((_value != null) && (obj != null)
                && _value.Equals(obj.ToString()))
            {
                return true;
            }

            return false;
        }

        //Python方法定义
        private Dictionary<string, string> pyDefMethods;

        /// <summary>
        /// 获取python代码中定义的方法
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, string> GetPyDefMethods()
        {
            // Built once and cached, so the result reflects the script as it was on the first
            // call.
            if (pyDefMethods == null)
            {
                pyDefMethods = new Dictionary<string, string>
                {
                };
                // Splitting on CR and LF with empty entries removed turns "a\r\nb" into two lines.
                // Only lines with "def " at column zero match, so indented methods inside a class
                // are never collected.
                foreach (var line in _value.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    if (line.StartsWith("def "))
                    {
                        // All spaces are stripped, so "def OnLoad(self, e):" is stored as
                        // "defOnLoad(self,e):". A repeated identical def line makes Add throw.
                        pyDefMethods.Add(line.Replace(" ", ""), "1");
                    }
                }
            }
            return pyDefMethods;
        }

        /// <summary>
        /// 是否包含某个python定义方法
        /// </summary>
        /// <param name="name">方法名称</param>
        /// <returns></returns>
        public bool HasPyDefMethod(string name)
        {
            // This matches the space-stripped keys built in GetPyDefMethods.
            var methodName = "def" + name;
            // A substring match, so asking for "Load" also matches "defLoadData(...)" and
            // "defLoad(...)".
            if (GetPyDefMethods().Any(o => o.Key.Contains(methodName)))
            {
                return true;
            }
            return false;
        }
    }
}
