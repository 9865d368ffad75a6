/*
 * Sets up and runs a BOM check as a sequence of logic units. The constructor stores the context
 * and the caller's CheckOption, builds a registry, and places all three in a service container
 * that every unit and data policy reads from; it then creates the registered units in Seq order.
 * Run calls each unit's Do in that order, so results accumulate on the CheckOption the caller
 * passed in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Log;
using IxbeNo.MFG.App.Framework;
using IxbeNo.Core.MFG;
using IxbeNo.MFG.PLN.App.Core.BomIntegrityCheck.Options;
using System.ComponentModel.Design;

namespace IxbeNo.MFG.PLN.App.Core.BomIntegrityCheck
{
    /// <summary>
    /// Bom检查引擎
    /// </summary>
    public class CheckEngine
    {
        /// <summary>
        /// 扩展服务来源
        /// </summary>
        protected IExtendServiceProvider ExtendServiceProvider { get; private set; }

        /// <summary>
        /// 上下文
        /// </summary>
        protected Context Context { get; private set; }

        /// <summary>
        /// 逻辑集合
        /// </summary>
        protected List<ICheckLogicUnit> LogicUnits { get; private set; }

        /// <summary>
        /// 注册器
        /// </summary>
        protected CheckImplClassRegister Register { get; private set; }

        protected CheckOption CheckOption { get; private set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="checkOption"></param>
        public CheckEngine(Context ctx, CheckOption checkOption)
        {
            this.Context = ctx;
            this.Register = new CheckImplClassRegister();
            this.CheckOption = checkOption;
            this.Initialize();
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public void Initialize()
        {
            // 准备服务
            this.ExtendServiceProvider = new BizServiceContainer();
            // The services are added before any unit exists, because each unit resolves them from
            // this container inside its own Initialize.
            IServiceContainer container = this.ExtendServiceProvider.GetService<IServiceContainer>();
            
            container.AddService(typeof(Kingdee.BOS.Context), this.Context);
            container.AddService(typeof(CheckOption), this.CheckOption);
            // An existing registry is kept; a new one is made only when none is set.
            if (this.Register == null)
            {
                this.Register = new CheckImplClassRegister();
            }
            container.AddService(typeof(CheckImplClassRegister), this.Register);

            //  初始化逻辑单元
            this.RegisterLogicUnits();
        }

        private void RegisterLogicUnits()
        {
            this.LogicUnits = new List<ICheckLogicUnit>();
            foreach (var register in this.Register.LogicUnits.OrderBy(o => o.Seq))
            {
                try
                {
                    // The type is loaded from a "FullName,AssemblyName" string; unlike data policy
                    // loading, any failure here propagates and aborts engine construction.
                    var objType = TypesContainer.GetOrRegister($"{register.ImplClassFullName},{register.AssemblyName}");
                    ICheckLogicUnit obj = Activator.CreateInstance(objType) as ICheckLogicUnit;
                    this.LogicUnits.Add(obj);
                    obj.Initialize(this.ExtendServiceProvider);
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }

        public void Run()
        {
            // Units run in the Seq order fixed when they were registered.
            foreach (ICheckLogicUnit logic in this.LogicUnits)
            {
                logic.Do();
            }
        }
    }
}
