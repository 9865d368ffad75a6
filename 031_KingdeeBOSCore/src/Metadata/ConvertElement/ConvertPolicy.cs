/*
 * Generic base for conversion policies configured with a value of type T. Initialize takes a
 * timing point name and routes it to one protected virtual hook. The overriding subclass adds the
 * logical units it wants to the supplied collection, creating them with CreateLogicalUnit so each
 * unit receives this policy's configuration. All hooks are empty here, so a subclass overrides
 * only the timing points it handles.
 */
using System;
using System.Collections.Concurrent;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.BusinessPolicyModel;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.Metadata.FormElement;

namespace Kingdee.BOS.Core.Metadata.ConvertElement
{
    /// <summary>
    /// 单据转换业务策略基类，按时机点初始化逻辑单元。
    /// </summary>
    public abstract class ConvertPolicy<T> : IBusinessPolicy
    {
        /// <summary>
        /// Initialize compares these timing point names case-sensitively, and each name maps to
        /// exactly one hook.
        /// </summary>
        public const string TIMING_POINT_CREATING = "Creating";
        public const string TIMING_POINT_DRAWING = "Drawing";
        public const string TIMING_POINT_SAVING = "Saving";
        public const string TIMING_POINT_BEFOREDRAW = "BeforeDraw";
        public const string TIMING_POINT_GETBILLS = "GetBills";
        public const string TIMING_POINT_GETRULE = "GetRule";

        T _configuration;

        /// <summary>
        /// 构造ConvertPolicy对象。
        /// </summary>
        /// <param name="configuration">策略配置对象。</param>
        protected ConvertPolicy(T configuration)
        {
            // For a non-nullable value type T this comparison is always false, so only null
            // reference or null nullable configurations are rejected.
            if (configuration == null)
            {
                throw new ArgumentNullException("configuration");
            }
            _configuration = configuration;
        }

        /// <summary>
        /// 当前策略的配置。只读。
        /// </summary>
        public T Configuration { get { return _configuration; } }

        /// <summary>
        /// 创建指定逻辑单元的对象，该方法可用于当前业务策略过程中，将需要执行的逻辑单元创建出来。
        /// </summary>
        /// <typeparam name="U">逻辑单元类型</typeparam>
        /// <returns>逻辑单元对象</returns>
        protected U CreateLogicalUnit<U>() where U : ConvertLogicalUnit<T>, new()
        {
            U instance = new U();
            // Configuration has an internal setter on ConvertLogicalUnit, so units get it here.
            // The U : ConvertLogicalUnit<T> constraint keeps the unit's configuration type equal
            // to this policy's T.
            instance.Configuration = _configuration;
            return instance;
        }

        public virtual void Initialize(LogicalUnitCollection units, string timingPoint)
        {
            // Unmatched or null timing points fall to default and add nothing; for example,
            // "saving" in lower case matches no case. "Saving" goes to OnSaveing, and GetBills and
            // GetRule go to hooks of the same names.
            switch (timingPoint)
            {
                case TIMING_POINT_CREATING:
                    OnCreating(units);
                    break;
                case TIMING_POINT_DRAWING:
                    OnDrawing(units);
                    break;
                case TIMING_POINT_BEFOREDRAW:
                    OnBeforeDraw(units);
                    break;
                case TIMING_POINT_SAVING:
                    OnSaveing(units);
                    break;
                case TIMING_POINT_GETBILLS:
                    GetBills(units);
                    break;
                case TIMING_POINT_GETRULE:
                    GetRule(units);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Creating时机点的处理
        /// </summary>
        /// <param name="units">逻辑操作单元集合</param>
        protected virtual void OnCreating(LogicalUnitCollection units)
        {
        }

        /// <summary>
        /// Drawing时机点的处理
        /// </summary>
        /// <param name="units">逻辑操作单元集合</param>
        protected virtual void OnDrawing(LogicalUnitCollection units)
        {
        }

        /// <summary>
        /// BeforeDraw时机点的处理
        /// </summary>
        /// <param name="units">逻辑操作单元集合</param>
        protected virtual void OnBeforeDraw(LogicalUnitCollection units)
        {
        }

        /// <summary>
        /// Saving时机点的处理
        /// </summary>
        /// <param name="units">逻辑操作单元集合</param>
        protected virtual void OnSaveing(LogicalUnitCollection units)
        {
        }

        /// <summary>
        /// GetBills时机点的处理
        /// </summary>
        /// <param name="units">逻辑操作单元集合</param>
        protected virtual void GetBills(LogicalUnitCollection units)
        { 
        }

        /// <summary>
        /// GetRule时机点的处理
        /// </summary>
        /// <param name="units">逻辑操作单元集合</param>
        protected virtual void GetRule(LogicalUnitCollection units)
        { 
        }
    }
}
