/*
 * Expressions that give an activity argument its value. CanWriteback is the flag that the
 * Argument.Expression setter checks: an Out or InOut argument rejects any expression for which it
 * is false. ScriptExpression holds compiled script text and ConstExpression wraps a constant in a
 * MixObjectWrapper. Both report false for CanWriteback, so neither can be bound to an Out or InOut
 * argument. Their setters raise a property-change notification only when the new value differs
 * from the stored one.
 */
using Kingdee.BOS;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using Newtonsoft.Json;
using System;

namespace Kingdee.BOS.Core.BusinessFlow
{
    /// <summary>
    /// 表达式的基类，各种表达式用来为ActivityArgument指定值与类型
    /// </summary>
    [Serializable]
    public class AbstractExpression : BindableObject
    {
        /// <summary>
        /// The setter is private, so in the base class the value stays false unless code inside
        /// this class assigns it; subclasses override the getter instead.
        /// </summary>
        public virtual bool CanWriteback { get; private set; }
    }

    /// <summary>
    /// 脚本表达式，编译执行的JavaScript
    /// </summary>
    [Serializable]
    [DataEntityType]
    public class ScriptExpression : AbstractExpression
    {
        /// <summary>
        /// 编译后的脚本表达式
        /// </summary>
        private string _CompiledExpression;

        public ScriptExpression() { }

        public ScriptExpression(string compliedScript)
        {
            CompiledExpression = compliedScript;
        }

        /// <summary>
        /// 编译后的脚本
        /// </summary>
        [SimpleProperty]
        public string CompiledExpression
        {
            get { return _CompiledExpression; }
            set
            {
                // Assigning an equal string returns early, so no redundant CompiledExpression
                // change notification is raised.
                if (value == _CompiledExpression) return;
                _CompiledExpression = value;
                RaisePropertyChanged("CompiledExpression");
            }
        }

        public override bool CanWriteback
        {
            get { return false; }
        }
    }

    /// <summary>
    /// 常量表达式,静态常量
    /// </summary>
    [Serializable]
    [DataEntityType]
    public class ConstExpression : AbstractExpression
    {
        /// <summary>
        /// 常量值
        /// </summary>
        private MixObjectWrapper _ConstStorage;

        public ConstExpression()
        {
        }

        /// <summary>
        /// The constructor wraps the given value in a MixObjectWrapper.
        /// </summary>
        public ConstExpression(object constValue)
        {
            ConstStorage = new MixObjectWrapper(constValue);
        }

        /// <summary>
        /// 常量值
        /// </summary>
        [ComplexProperty]
        public MixObjectWrapper ConstStorage
        {
            get { return _ConstStorage; }
            set
            {
                // Returns early when the same instance is assigned again, so no ConstStorage
                // notification is raised.
                if (value == _ConstStorage) return;
                _ConstStorage = value;
                RaisePropertyChanged("ConstStorage");
            }
        }

        public override bool CanWriteback
        {
            get { return false; }
        }

        public override string ToString()
        {
            // After the parameterless constructor ConstStorage stays null until it is assigned,
            // and calling this method before then throws NullReferenceException.
            return this.ConstStorage.SimpleObject;
        }
    }
}
