/*
 * Abstract metadata element for a conversion policy that belongs to a conversion rule. Each
 * subclass names a runtime type through ConvertPolicyTypeName, and CreateConvertPolicy
 * instantiates that type with this element as its constructor argument and returns it as an
 * IBusinessPolicy. The owning rule is read through Rule and set through IObjectWithParent.Parent;
 * the rule, the parent and the type name are all kept out of JSON.
 */
using System;
using Kingdee.BOS.Core.BusinessPolicyModel;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;


namespace Kingdee.BOS.Core.Metadata.ConvertElement
{
    /// <summary>
    /// 转换策略元素
    /// </summary>
    [Serializable]
    [DataEntityType]
    public abstract class ConvertPolicyElement : Element, IObjectWithParent
    {
        private ConvertRuleElement _rule;

        #region constructor
        public ConvertPolicyElement()
        {
        }
        public ConvertPolicyElement(String key)
            : base(key)
        {
        }
        public ConvertPolicyElement(ConvertRuleElement rule)
        {
            this._rule = rule;
        }
        #endregion

        public virtual IBusinessPolicy CreateConvertPolicy()
        {
            var type = TypesContainer.GetOrRegister(ConvertPolicyTypeName);
            // The named type needs a public constructor taking this element as its only argument.
            var obj = Activator.CreateInstance(type, new object[] { this });
            // A created object that is not an IBusinessPolicy is rejected with a localized
            // ApplicationException.
            if (obj is IBusinessPolicy)
            {
                return (IBusinessPolicy)obj;
            }
            else
            {
                throw new ApplicationException(ResManager.LoadKDString("配置的策略类不正确，不是继承自ConvertPolicy", "002022030011641", SubSystemType.BOS)); // 配置的策略类不正确，不是继承自ConvertPolicy
            }
        }

        #region Properties
        /// <value>The name of the convert policy type.</value>
        [Newtonsoft.Json.JsonIgnore]
        public abstract string ConvertPolicyTypeName { get; }
        /// <value>The rule.</value>
        [Newtonsoft.Json.JsonIgnore]
        public ConvertRuleElement Rule
        {
            get { return this._rule; }
        }
        /// <value>The order no.</value>
        public virtual int OrderNo
        {
            // Default position 0; subclasses override it, and the tail-difference policy returns
            // 10.
            get { return 0; }
        }
        #endregion
        [Newtonsoft.Json.JsonIgnore]
        object IObjectWithParent.Parent
        {
            get { return _rule; }
            // The cast makes a parent of any other type throw InvalidCastException.
            set { _rule = (ConvertRuleElement)value; }
        }

    }
}
