/*
 * Base class for write-off policies. A policy holds one configuration and passes it to every
 * logical unit it builds. Initialize is the entry point: it maps a timing-point string to one of
 * four virtual hooks, which do nothing unless a subclass overrides them.
 */
namespace IxbeNo.Core.MFG.PLN.WriteOff
{
    using System;
    using Kingdee.BOS.Core.BusinessPolicyModel;
    using Kingdee.BOS.Orm.DataEntity;
    using Kingdee.BOS.Util;
    using Kingdee.BOS.Log;
    using Kingdee.BOS.Core.Metadata;
    using Kingdee.BOS.Orm;
    using Kingdee.BOS;

    /// <summary>
    /// 核销策略基类
    /// </summary>  	
    public abstract class AbstractWriteOffPolicy<T> : IBusinessPolicy
    {
        /// <summary>
        /// Each constant is a timing point that Initialize matches, and its value equals the name
        /// of the hook it triggers.
        /// </summary>
        public const string TIMING_POINT_AUTOWRITEOFF = "OnAutoWriteOff";       

        public const string TIMING_POINT_GETWRITEOFFBILL = "OnGetBill";

        public const string TIMING_POINT_WRITEOFF = "OnWriteOff";

        public const string TIMING_POINT_QUERYRESULT = "OnQueryResult";
        
        private T _configuration;

        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="configuration">配置</param>
        protected AbstractWriteOffPolicy(T configuration)
        {
            // Fails at construction on a null configuration, so later code can read Configuration
            // without checking it.
            if (configuration == null)
                throw new ArgumentNullException("configuration");
            this._configuration = configuration;
        }

        /// <summary>
        /// 关联配置项的实体对象
        /// </summary>
        public T Configuration
        {
            get
            {
                return _configuration;
            }
        }

        /// <summary>
        /// 构造策略执行单元
        /// </summary>		
        protected U CreateLogicalUnit<U>() where U : WriteOffLogicalUnit<T>, new()
        {
            // The new() constraint lets the unit be built without arguments; the unit then gets
            // this policy's configuration value, which for a reference type is the same object,
            // not a copy.
            U unit = new U();
            unit.Configuration = this._configuration;
            return unit;
        }

        /// <summary>
        /// 初始化策略的具体运算逻辑
        /// </summary>
        /// <param name="units">本策略所要包含的逻辑单元的集合，可以通过此参数传递进逻辑单元并预初始化</param>
        /// <param name="timingPoint">本策略的当前时点类型</param>
        public virtual void Initialize(LogicalUnitCollection units, string timingPoint)
        {
            // Matching is ordinal and case-sensitive, so "onwriteoff" or any unknown timing point
            // runs no hook and Initialize returns without error.
            switch (timingPoint)
            {
                case TIMING_POINT_AUTOWRITEOFF:
                    // Each timing point runs exactly one hook, and the units collection is passed
                    // through as is, so the hook works on the caller's collection directly.
                    this.OnAutoWriteOff(units);
                    break;
                case TIMING_POINT_GETWRITEOFFBILL:
                    this.OnGetBill(units);
                    break;
                case TIMING_POINT_WRITEOFF:
                    this.OnWriteOff(units);
                    break;
                case TIMING_POINT_QUERYRESULT:
                    this.OnQueryResult(units);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 自动核销前策略
        /// </summary>
        /// <param name="units">核销策略执行单元</param>
        public virtual void OnAutoWriteOff(LogicalUnitCollection units)
        {
        }

        /// <summary>
        /// 提供要核销的供需和被核销供需
        /// </summary>
        /// <param name="units">核销策略执行单元</param>
        public virtual void OnGetBill(LogicalUnitCollection units)
        {
        }

        /// <summary>
        /// 执行核销
        /// </summary>
        /// <param name="units">核销策略执行单元</param>
        public virtual void OnWriteOff(LogicalUnitCollection units)
        {
        }

        /// <summary>
        /// 核销结果
        /// </summary>
        /// <param name="units">核销策略执行单元</param>
        public virtual void OnQueryResult(LogicalUnitCollection units)
        {
        }
    }
}
