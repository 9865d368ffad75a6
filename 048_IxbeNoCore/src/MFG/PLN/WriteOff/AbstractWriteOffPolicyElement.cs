/*
 * Base element for write-off policy configuration: a subclass names a policy type, and
 * CreatePolicyInstance builds that policy from the element.
 */
namespace IxbeNo.Core.MFG.PLN.WriteOff
{
    using System;
    
    using Kingdee.BOS;
    using Kingdee.BOS.Core.BusinessPolicyModel;
    using Kingdee.BOS.Core.Metadata;
    using Kingdee.BOS.Orm.DataEntity;
    using Kingdee.BOS.Util;
    using Kingdee.BOS.Resource;

    /// <summary>
    /// 核销的策略元素基类
    /// </summary>
    [Serializable, DataEntityType]
    public abstract class AbstractWriteOffPolicyElement : Element
    {
        /// <summary>
        /// 需要配置的策略类的类型
        /// </summary>
        public abstract string WriteOffPolicyTypeName
        {
            get;
        }

        #region 构造函数
        public AbstractWriteOffPolicyElement()
        {
        }

        public AbstractWriteOffPolicyElement(string key)
            : base(key)
        {
        }
        #endregion 构造函数

        /// <summary>
        /// 创建策略实例
        /// 此方法是一个工厂方法模式的实现
        /// </summary>
        /// <returns></returns>
        public virtual IBusinessPolicy CreatePolicyInstance()
        {
            Type policyType = TypesContainer.GetOrRegister(this.WriteOffPolicyTypeName);
            // The element is the only constructor argument, so the named class needs a public
            // constructor that accepts this element. Activator.CreateInstance throws if no
            // constructor matches.
            object policyInstance = Activator.CreateInstance(policyType, new object[] { this });
            // A type that can be built but does not implement IBusinessPolicy is rejected with a
            // localised ApplicationException instead of failing on a cast.
            if (!(policyInstance is IBusinessPolicy))
            {
                throw new ApplicationException(ResManager.LoadKDString("配置的策略类不正确，不是继承自AbstractWriteOffPolicy", "002405000002860", SubSystemType.MFG));
            }
            return (IBusinessPolicy)policyInstance;
        }
    }
}
