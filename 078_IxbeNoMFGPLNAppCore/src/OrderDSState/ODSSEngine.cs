/*
 * Builds and runs the ordered chain of logic units for order demand-source tracing. The
 * constructor stores the context, option and progress item, creates the class register and calls
 * Initialize. Initialize puts these objects into a service container and then creates every
 * registered unit in Seq order, handing each the same provider. Run then calls each unit's Do in
 * that order while advancing the progress item.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Orm;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.Common;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.MFG.App.Framework;
namespace IxbeNo.MFG.PLN.App.Core.OrderDSState
{
    /// <summary>
    /// 订需源追溯-基础引擎类(主要为子类提供相同的接口服务：ExtendServiceProvider和Context)
    /// </summary>
    public class ODSSEngine
    {
        /// <summary> 扩展服务提供者 </summary>
        protected IExtendServiceProvider ExtendServiceProvider { get; private set; }

        /// <summary>请求上下文</summary>
        protected Context Context { get; private set; }

        /// <summary> :可用的逻辑单元列表 </summary>
        protected List<ILogicUnit> LogicUnits { get; private set; }

        /// <summary> :当前的逻辑单元列表 </summary>
        protected ClassRegister Register { get; private set; }

        /// <summary>订需源参数信息</summary>
        protected OrderDSStateOption ODSSOption { get; private set; }

        /// <summary>进度条控件</summary>
        protected TaskProgressItem TPItem { get; private set; }

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="odssOption"></param>
        /// <param name="tpItem"></param>
        public ODSSEngine(Context ctx, OrderDSStateOption odssOption, TaskProgressItem tpItem)
        {
            this.Context = ctx;
            this.ODSSOption = odssOption;
            this.TPItem = tpItem;
            // The register must exist before Initialize runs, because RegisterLogicUnits reads its
            // LogicUnits list.
            this.Register = new ClassRegister(ctx, this.ODSSOption);
            this.Initialize();
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public void Initialize()
        {
            ExtendServiceProvider = new BizServiceContainer();

            //往服务提供者里面放置：订需源参数信息、请求上下文、逻辑单元注册器等对象
            IServiceContainer serviceContainer = ExtendServiceProvider.GetService<IServiceContainer>();
            // The services are added before RegisterLogicUnits, so the provider each unit receives
            // in Initialize already holds the context, option, register and progress item.
            serviceContainer.AddService(typeof(Context), this.Context);
            serviceContainer.AddService(typeof(OrderDSStateOption), this.ODSSOption);
            if (this.Register == null)
            {
                this.Register = new ClassRegister(this.Context, this.ODSSOption);
            }
            serviceContainer.AddService(typeof(ClassRegister), this.Register);
            serviceContainer.AddService(typeof(TaskProgressItem), this.TPItem);//进度条

            //创建当前的逻辑实例
            RegisterLogicUnits();
        }

        private void RegisterLogicUnits()
        {
            this.LogicUnits = new List<ILogicUnit>();
            // Units are created in ascending Seq order, and Run later executes them in this same
            // list order.
            foreach (var unit in this.Register.LogicUnits.OrderBy(o => o.Seq))
            {
                try
                {
                    // The type is resolved from an assembly-qualified name built as the full class
                    // name, a comma and the assembly name. It is then created through its
                    // parameterless constructor.
                    var logicUnitType = TypesContainer.GetOrRegister(string.Format("{0},{1}", unit.ImplClassFullName, unit.AssemblyName));

                    var logicUnit = Activator.CreateInstance(logicUnitType) as ILogicUnit;
                    this.LogicUnits.Add(logicUnit);
                    logicUnit.Initialize(this.ExtendServiceProvider, unit.Description);
                }
                catch (Exception exc)
                {
                    throw exc;
                }
            }
        }

        /// <summary>
        /// 依次执行逻辑单元
        /// </summary>
        public void Run()
        {
            this.TPItem.ProgressValue = 1;
            // Integer division spreads 90 points across the units; with 4 units the step is 22, so
            // progress ends at 1 + 88 = 89. With no units, the division throws
            // DivideByZeroException.
            int step = 90 / LogicUnits.Count;
            foreach (var logic in LogicUnits)
            {
                // The message is set before Do, so the progress item names the unit that is
                // currently running.
                this.TPItem.Message = logic.GetDescription();
                logic.Do();
                this.TPItem.ProgressValue += step;
            }
        }
    }
}
