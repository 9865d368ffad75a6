/*
 * Base for a check step that runs its configured data policies in order. Initialize takes the
 * context, the shared CheckOption and the registry from the service provider, finds this class's
 * own registry entry by full type name, and creates its data policies sorted by Seq, passing each
 * the same provider. Do then calls the policies one after another, all reading and writing the
 * same CheckOption.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Log;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG;
using IxbeNo.MFG.PLN.App.Core.BomIntegrityCheck.Options;

namespace IxbeNo.MFG.PLN.App.Core.BomIntegrityCheck
{
    /// <summary>
    /// 抽象逻辑对象
    /// </summary>
    public abstract class AbstractCheckLogicUnit : ICheckLogicUnit
    {
        /// <summary>
        /// 扩展服务
        /// </summary>
        protected IExtendServiceProvider ExtendServiceProvider { get; private set; }

        /// <summary>
        /// 上下文
        /// </summary>
        protected Context Context { get; private set; }

        /// <summary>
        /// 检查参数
        /// </summary>
        protected CheckOption CheckOption { get; private set; }

        /// <summary>
        /// 注册器
        /// </summary>
        protected CheckImplClassRegister Register { get; private set; }

        protected List<ICheckDataPolicy> DataPolicys { get; private set; }

        public void Initialize(IExtendServiceProvider extendServiceProvider)
        {
            this.ExtendServiceProvider = extendServiceProvider;
            this.Context = this.ExtendServiceProvider.GetService<Context>();
            this.CheckOption = this.ExtendServiceProvider.GetService<CheckOption>();
            this.Register = this.ExtendServiceProvider.GetService<CheckImplClassRegister>();
            this.RegisterDataPolicys(this.DataPolicys);
        }

        private void RegisterDataPolicys(List<ICheckDataPolicy> dataPolicys)
        {
            this.DataPolicys = new List<ICheckDataPolicy>();
            // The entry is found by the runtime type's full name, so a subclass must be registered
            // under exactly that name.
            CheckImplClassRegister.LogicUnit logicUnit = this.Register.LogicUnits.FirstOrDefault(f => string.Equals(f.ImplClassFullName, this.GetType().FullName));
            foreach (var dataPolicy in logicUnit.DataPolicys.OrderBy(o => o.Seq))
            {
                try
                {
                    // A policy that fails to load or initialize is logged and skipped so the rest
                    // still load; an instance whose Initialize throws has already been added and
                    // stays in the list.
                    var objType = TypesContainer.GetOrRegister($"{dataPolicy.ImplClassFullName},{dataPolicy.AssemblyName}");
                    ICheckDataPolicy obj = Activator.CreateInstance(objType) as ICheckDataPolicy;
                    this.DataPolicys.Add(obj);
                    obj.Initialize(this.ExtendServiceProvider);
                }
                catch (Exception ex)
                {
                    LoggerWithContext.Error(this.Context, "PLN-BomIntegrityCheck", ex.Message, ex);
                }
            }
        }

        /// <summary>
        /// 执行
        /// </summary>
        public virtual void Do()
        {
            if (ListUtils.IsEmpty(this.DataPolicys))
            {
                return;
            }
            // The first policy always runs; later ones run only while MtrlAuxIds is non-empty, so
            // a policy that leaves it empty ends the chain. With three policies and MtrlAuxIds
            // emptied by the first, only that one runs.
            int j = 0;
            do
            {
                ICheckDataPolicy dataPolicy = DataPolicys[j++];
                dataPolicy.Do();
            } while (!ListUtils.IsEmpty(this.CheckOption.MtrlAuxIds) && j < DataPolicys.Count);
        }
    }
}
