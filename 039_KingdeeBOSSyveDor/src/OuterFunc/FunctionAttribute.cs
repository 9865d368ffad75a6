/*
 * Declares three attributes that tag function classes: one carries a function name, one a group
 * name, and KDFunctionAttribDes, a DescriptionAttribute, carries a function key such as "Max".
 */
using System;
using System.Linq;
using System.ComponentModel;

namespace Kingdee.BOS.SyveDor.OuterFunc
{
    public class FuncInfoAttribute : Attribute
    {
        string mFuncName;
        /// <summary>
        /// FuncName has a setter, so a named argument in an attribute usage can override the
        /// constructor value.
        /// </summary>
        public string FuncName
        {
            get { return mFuncName; }
            set { mFuncName = value; }
        }

        public FuncInfoAttribute(string funcname)
        {
            mFuncName = funcname;
        }
    }

    public class KDFunctionAttribute : Attribute
    {
        string mGroup;
        /// <summary>
        /// Group likewise has a setter and can be overridden by a named argument.
        /// </summary>
        public string Group
        {
            get { return mGroup; }
            set { mGroup = value; }
        }

        public KDFunctionAttribute(string group)
        {
            mGroup = group;
        }
    }

    /// <summary>
    /// 自定义公式描述属性
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public class KDFunctionAttribDes : DescriptionAttribute
    {
        /// <summary>
        /// The key is stored and also used as the base description.
        /// </summary>
        private string _functionKey;
        public KDFunctionAttribDes(string funcKey) : base(funcKey)
        {
            _functionKey = funcKey;
        }
    }
}
