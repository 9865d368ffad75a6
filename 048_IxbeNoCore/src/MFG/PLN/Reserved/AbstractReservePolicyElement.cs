/*
 * Base for serializable policy configuration elements that can create the policy they configure. A
 * subclass names the policy type through ReservePolicyTypeName. CreateConvertPolicy resolves that
 * name to a type, constructs it with this element as the only constructor argument, and returns it
 * if it implements IBusinessPolicy; otherwise it throws ApplicationException.
 */
using System;
using Kingdee.BOS;
using Kingdee.BOS.Core.BusinessPolicyModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;

namespace IxbeNo.Core.MFG.PLN.Reserved
{
	/// <summary>下游订单预留关系维护 - 策略管理消息配置抽象类
	/// <para>具体策略的配置项根据自己特性进行继承</para>
	/// </summary>
	[Serializable]
	[DataEntityType]
	public abstract class AbstractReservePolicyElement : Element
	{
		public abstract string ReservePolicyTypeName { get; }
		#region 构造
		public AbstractReservePolicyElement() { }
		public AbstractReservePolicyElement(string key) : base(key) { }
		#endregion

		#region 公共方法
		public virtual IBusinessPolicy CreateConvertPolicy()
		{
			Type policy = TypesContainer.GetOrRegister(this.ReservePolicyTypeName);

			// Activator.CreateInstance(Type, object[]) looks only at public constructors. The
			// policy class therefore needs a public constructor accepting this element, or
			// Activator throws before the IBusinessPolicy check is reached.
			object instance = Activator.CreateInstance(policy, new object[] { this });
			if (!(instance is IBusinessPolicy))
			{
				throw new ApplicationException(ResManager.LoadKDString("配置的策略类不正确，不是继承自AbstractReservePolicy", "002405030021184", Kingdee.BOS.Resource.SubSystemType.MFG));
			}
			return (IBusinessPolicy)instance;
		}
		#endregion
	}
}
