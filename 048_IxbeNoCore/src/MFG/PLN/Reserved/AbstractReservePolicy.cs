/*
 * Routes a reserve-relationship processing request to the hook that matches a named timing point.
 * A concrete policy is built with a non-null configuration of type T and overrides only the
 * protected virtual hooks it needs. Every hook here has an empty body, so a timing point whose
 * hook is not overridden does nothing. A caller passes Initialize a LogicalUnitCollection and one
 * of the TIMING_POINT_ string values, and the switch there forwards that same collection to
 * exactly one hook. Subclasses create logical units through CreateLogicalUnit, so each unit
 * carries this policy's configuration.
 */
using System;
using Kingdee.BOS;
using Kingdee.BOS.Core.BusinessPolicyModel;
using Kingdee.BOS.Core.Const;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EnumConst;
using static IxbeNo.Core.MFG.EnumConst.Enums;
using IxbeNo.Core.MFG.Utils;

namespace IxbeNo.Core.MFG.PLN.Reserved
{
	/// <summary>下游订单预留关系维护 - 策略管理抽象类
	/// <para>具体策略根据自己特点匹配相应的时机点进行继承</para>
	/// </summary>
	/// <typeparam name="T">策略实例对应的元数据类型</typeparam>
	public class AbstractReservePolicy<T> : IBusinessPolicy
	{
		/// <summary>预留关系维护
		/// </summary>
		/// <param name="units">业务逻辑单元集合</param>
		protected virtual void OnReserveBillCreating(LogicalUnitCollection units)
		{ }

		/// <summary>预留视图建立时
		/// </summary>
		/// <param name="units">业务逻辑单元集合</param>
		protected virtual void OnReserveViewCreating(LogicalUnitCollection units)
		{ }

		/// <summary>预留视图描述
		/// </summary>
		/// <param name="units">业务逻辑单元集合</param>
		protected virtual void OnReserveViewEditing(LogicalUnitCollection units)
		{ }

		/// <summary>创建时
		/// </summary>
		/// <param name="units">业务逻辑单元集合</param>
		protected virtual void OnCreating(LogicalUnitCollection units)
		{ }

		/// <summary>编辑时
		/// </summary>
		/// <param name="units">业务逻辑单元集合</param>
		protected virtual void OnEditing(LogicalUnitCollection units)
		{ }

		/// <summary>转换时
		/// </summary>
		/// <param name="units">业务逻辑单元集合</param>
		protected virtual void OnConverting(LogicalUnitCollection units)
		{ }

		/// <summary>
		/// Runs for the TransStockConverting timing point. Like every hook here it is empty, so a
		/// subclass must override it for that point to have any effect.
		/// </summary>
		protected virtual void OnTransStockConverting(LogicalUnitCollection units)
		{ }
        /// <summary>
        /// Runs for the InvSupplyConverting timing point, and is empty unless a subclass overrides
        /// it.
        /// </summary>
        protected virtual void OnInvSupplyConverting(LogicalUnitCollection units)
        { }

		/// <summary>解决关联
		/// </summary>
		/// <param name="units">业务逻辑单元集合</param>
		protected virtual void OnUnConverting(LogicalUnitCollection units)
		{ }

		/// <summary>下达时
		/// </summary>
		/// <param name="units">业务逻辑单元集合</param>
		protected virtual void OnReleasing(LogicalUnitCollection units)
		{ }


		/// <summary>出库时
		/// </summary>
		/// <param name="units">业务逻辑单元集合</param>
		protected virtual void OnOutStock(LogicalUnitCollection units)
		{ }

		/// <summary>替代时
		/// </summary>
		/// <param name="units">业务逻辑单元集合</param>
		protected virtual void Exchange(LogicalUnitCollection units)
		{ }

        /// <summary>抓取预留关系后
        /// </summary>
        /// <param name="units">业务逻辑单元集合</param>
        protected virtual void OnGrabpReserveLink(LogicalUnitCollection units)
        { }

        /// <summary>释放预留需求单据
        /// </summary>
        /// <param name="units">业务逻辑单元集合</param>
        protected virtual void OnUnLockByOutStock(LogicalUnitCollection units)
        { }

        /// <summary>释放子需求
        /// </summary>
        /// <param name="units">业务逻辑单元集合</param>
        protected virtual void OnReleaseChildDemand(LogicalUnitCollection units)
        { }

        /// <summary>释放虚拟供应
        /// </summary>
        /// <param name="units">业务逻辑单元集合</param>
        protected virtual void OnReleaseWeakSupply(LogicalUnitCollection units)
        { }

		/// <summary>向前释放
        /// </summary>
        /// <param name="units">业务逻辑单元集合</param>
        protected virtual void OnReleaseForward(LogicalUnitCollection units)
        { }

		/// <summary>选单后向前释放
        /// </summary>
        /// <param name="units">业务逻辑单元集合</param>
        protected virtual void OnReleaseForwardBySelBill(LogicalUnitCollection units)
        { }

		/// <summary>向后释放
        /// </summary>
        /// <param name="units">业务逻辑单元集合</param>
        protected virtual void OnReleaseBackward(LogicalUnitCollection units)
        { }

		/// <summary>选单前准备
        /// </summary>
        /// <param name="units">业务逻辑单元集合</param>
        protected virtual void OnGetDSBySelBill(LogicalUnitCollection units)
        { }

		/// <summary>
		/// 动态转换时
		/// </summary>
		protected virtual void OnDemandConverting(LogicalUnitCollection units)
		{ }

		/// <summary>
		/// Assigned once by the constructor after the null check and never reassigned, so
		/// Configuration and CreateLogicalUnit always see the instance the policy was built with.
		/// </summary>
		private T _configuration;

        /// <summary>
        /// 预留维护关系计算时间点
        /// </summary>
        public const string TIMING_POINT_RESERVEBILLCREATING = "ReserveBillCreating";

        /// <summary>
        /// 预留视图建立时间点
        /// </summary>
        public const string TIMING_POINT_RESERVEVIEWCREATING = "ReserveViewCreating";

        /// <summary>
        /// 预留视图描述时间点
        /// </summary>
        public const string TIMING_POINT_RESERVEVIEWEDITING = "ReserveViewEditing";

		/// <summary>
		/// 创建时间点
		/// </summary>
		public const string TIMING_POINT_CREATING = "Creating";

		/// <summary>
		/// 编辑时间点
		/// </summary>
		public const string TIMING_POINT_EDITING = "Editing";

		/// <summary>
		/// 转换时间点
		/// </summary>
		public const string TIMING_POINT_CONVERTING = "Converting";
		/// <summary>
		/// 动态转换时间点
		/// </summary>
		public const string TIMING_POINT_DEMANDCONVERT = "DemandConvert";
		/// <summary>
		/// 转库存组织转换时间点
		/// </summary>
		public const string TIMING_POINT_TRANSSTOCKCONVERTING = "TransStockConverting";
        /// <summary>
        /// 转供应组织转换时间点
        /// </summary>
        public const string TIMING_POINT_INVSUPPLYCONVERTING = "InvSupplyConverting";

		/// <summary>
		/// 关闭时间点
		/// </summary>
		public const string TIMING_POINT_UNCONVERTING = "UnConverting";

		/// <summary>
		/// 下达时间点
		/// </summary>
		public const string TIMING_POINT_RELEASING = "Releasing";
		/// <summary>
		/// 出库时间点
		/// </summary>
		public const string TIMING_POINT_OUTSTOCK = "OutStock";

		/// <summary>
		/// 替代时间点
		/// </summary>
		public const string TIMING_POINT_EXCHANGE = "Exchange";

        /// <summary>
        /// 抓取预留关系后时间点
        /// </summary>
        public const string TIMING_POINT_GRABPRESERVELINK = "GrabReserveLink";

        /// <summary>
        /// 释放预留需求单据时间点
        /// </summary>
        public const string TIMING_POINT_UNLOCKBYOUTSTOCK = "UnlockByOutStock";

        /// <summary>
        /// 释放子需求时间点
        /// </summary>
        public const string TIMING_POINT_RELEASECHILDDEMAND = "ReleaseChildDemand";

        /// <summary>
        /// 释放虚拟供应时间点
        /// </summary>
        public const string TIMING_POINT_RELEASEWEAKSUPPLY = "ReleaseWeakSupply";

		/// <summary>
		/// 向前释放
		/// </summary>
		public const string TIMING_POINT_RELEASEFORWARD = "ReleaseForward";

		/// <summary>
		///选单后向前释放
		/// </summary>
		public const string TIMING_POINT_RELEASEFORWARDBYSELBILL = "ReleaseForwardBySelBill";

		/// <summary>
		/// 向后释放
		/// </summary>
		public const string TIMING_POINT_RELEASEBACKWARD = "ReleaseBackward";

		/// <summary>
		/// 选单前准备
		/// </summary>
		public const string TIMING_POINT_GETDSBYSELBILL = "GetDSBySelBill";

		/// <summary>
		/// Protected, so only a subclass can build a policy. The null check goes through
		/// object.Equals so it compiles for any T. For a value-type T the boxed argument is never
		/// null, and the check never throws.
		/// </summary>
		protected AbstractReservePolicy(T configuration)
		{
			if (Equals(configuration, null))
			{
				throw new ArgumentNullException("configuration");
			}

			this._configuration = configuration;
		}

		/// <summary>
		/// Read-only view of the constructor argument. There is no setter, so a policy's
		/// configuration cannot be swapped after construction.
		/// </summary>
		public T Configuration
		{
			get
			{
				return this._configuration;
			}
		}

		/// <summary>
		/// Creates a unit of type U and assigns this policy's configuration to it before returning
		/// it. The constraints require U to derive from ReserveLogicaUnit&lt;T&gt; with the same T
		/// and to have a public parameterless constructor, so a unit type with only parameterized
		/// constructors cannot be made here.
		/// </summary>
		protected U CreateLogicalUnit<U>()
			where U : ReserveLogicaUnit<T>, new()
		{
			U unit = new U();
			unit.Configuration = this._configuration;
			return unit;
		}

        /// <summary>
        /// 运行该策略
        /// </summary>
        /// <param name="units"></param>
        public virtual void Initialize(LogicalUnitCollection units, string timingPoint)
        {
			// Matches timingPoint against the constants with C#'s ordinal, case-sensitive string
			// comparison. A null, misspelled or differently cased value matches no case, so no
			// hook runs and nothing reports it. At most one hook runs per call, and it receives
			// the units collection unchanged, with no null check.
			switch (timingPoint)
                {
				case TIMING_POINT_CREATING:
                        {
						this.OnCreating(units);
						break;
                        }

				case TIMING_POINT_RESERVEBILLCREATING:
                        {
						this.OnReserveBillCreating(units);

						break;
                        }

				case TIMING_POINT_RESERVEVIEWCREATING:
                        {
						this.OnReserveViewCreating(units);

						break;
                        }

				case TIMING_POINT_RESERVEVIEWEDITING:
                        {
						this.OnReserveViewEditing(units);

						break;
                        }

				case TIMING_POINT_EDITING:
                        {
						this.OnEditing(units);
						break;
                        }

				// Converting, TransStockConverting and InvSupplyConverting are separate points
				// with separate hooks. A subclass that overrides one of them does not handle the
				// other two.
				case TIMING_POINT_CONVERTING:
                        {
						this.OnConverting(units);
						break;
                        }
				case TIMING_POINT_TRANSSTOCKCONVERTING:
				{
					this.OnTransStockConverting(units);
					break;
				}
			    case TIMING_POINT_INVSUPPLYCONVERTING:
			        {
			            this.OnInvSupplyConverting(units);
			            break;
			        }
				case TIMING_POINT_UNCONVERTING:
                        {
						this.OnUnConverting(units);
						break;
                        }
				case TIMING_POINT_RELEASING:
				{
					this.OnReleasing(units);
					break;
				}
				case TIMING_POINT_OUTSTOCK:
				{
					this.OnOutStock(units);
					break;
				}

				// This is the only case whose hook lacks the On prefix: the Exchange timing point
				// calls the Exchange method.
				case TIMING_POINT_EXCHANGE:
                        {
						this.Exchange(units);
						break;
                        }

                // The constant's value is "GrabReserveLink", with no p after Grab, unlike the
                // constant and hook names. A caller passing a literal must use that spelling to
                // reach OnGrabpReserveLink.
                case TIMING_POINT_GRABPRESERVELINK:
                        {
						this.OnGrabpReserveLink(units);
						break;
                        }

                case TIMING_POINT_UNLOCKBYOUTSTOCK:
                        {
						this.OnUnLockByOutStock(units);
						break;
                        }

                case TIMING_POINT_RELEASECHILDDEMAND:
                        {
						this.OnReleaseChildDemand(units);
						break;
                        }

                case TIMING_POINT_RELEASEWEAKSUPPLY:
                        {
						this.OnReleaseWeakSupply(units);
						break;
                        }
				case TIMING_POINT_RELEASEFORWARD:
                        {
						this.OnReleaseForward(units);
						break;
                        }
				case TIMING_POINT_RELEASEFORWARDBYSELBILL:
                        {
						this.OnReleaseForwardBySelBill(units);
						break;
                        }
				case TIMING_POINT_RELEASEBACKWARD:
				{
						this.OnReleaseBackward(units);
						break;
                        }
				case TIMING_POINT_GETDSBYSELBILL:
                {
						this.OnGetDSBySelBill(units);
						break;
                }
				// The constant's value is "DemandConvert" while the hook is OnDemandConverting.
				// Only the value matters for the match.
				case TIMING_POINT_DEMANDCONVERT:
				{
					this.OnDemandConverting(units);
					break;
				}
            }
            // Reached both after a hook runs and when no case matched. The method gives the caller
            // nothing that tells which of the two happened.
            return;
        }

	}
}
