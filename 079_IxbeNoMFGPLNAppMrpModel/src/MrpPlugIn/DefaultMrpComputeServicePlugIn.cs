/*
 * Routes the MRP computation's plug-in events to handler methods looked up by name.
 * InitializeLogicUnit calls the base class and then fills six dictionaries, one per event kind,
 * keyed by the assembly-qualified name of a logic-unit or data-policy type. Each of the six event
 * overrides looks up e.Name in its own dictionary and calls the handler only when one is found and
 * it is not null. The handler's IOperationResult is discarded, so a handler can only have an
 * effect by changing its event args. Every handler registered here returns a new OperationResult
 * and does nothing else, so the real behaviour has to come from subclasses that override the
 * virtual handler methods.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Core.DynamicForm;
using IxbeNo.MFG.PLN.App.MrpModel.LogicUnitImpl.Mrp;
using IxbeNo.MFG.PLN.App.MrpModel.MrpPlugIn.PlugIn;
using IxbeNo.MFG.PLN.App.MrpModel.MrpPlugIn.PlugIn.Args;
using IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.DemandInd;
using IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.MaterialScope;

namespace IxbeNo.MFG.PLN.App.MrpModel.MrpPlugIn
{
    /// <summary>
    /// 默认的MRP抽象执行计划插件
    /// </summary>
    public class DefaultMrpComputeServicePlugIn : AbstractMrpComputeServicePlugIn
    {
        internal class PlugInConst
        {
        }

        #region 插件缓存定义

        /// <summary>
        /// 逻辑单元处理前插件缓存
        /// </summary>
        protected Dictionary<string, Func<BeforeExecuteLogicUnitEventArgs, IOperationResult>> dctBeforeLogicUnitFuncCache = new Dictionary<string, Func<BeforeExecuteLogicUnitEventArgs, IOperationResult>>();

        /// <summary>
        /// 逻辑单元处理后插件缓存
        /// </summary>
        protected Dictionary<string, Func<AfterExecuteLogicUnitEventArgs, IOperationResult>> dctAfterLogicUnitFuncCache = new Dictionary<string, Func<AfterExecuteLogicUnitEventArgs, IOperationResult>>();

        /// <summary>
        /// 计算来源策略加载数据前插件缓存
        /// </summary>
        protected Dictionary<string, Func<InitializeDataPolicyEventArgs, IOperationResult>> dctInitializeDataPolicyFuncCache = new Dictionary<string, Func<InitializeDataPolicyEventArgs, IOperationResult>>();

        /// <summary>
        /// 计算来源策略执行前插件缓存
        /// </summary>
        protected Dictionary<string, Func<BeforeExecuteDataPolicyEventArgs, IOperationResult>> dctBeforeDataPolicyFuncCache = new Dictionary<string, Func<BeforeExecuteDataPolicyEventArgs, IOperationResult>>();

        /// <summary>
        /// 计算来源策略执行后插件缓存
        /// </summary>
        protected Dictionary<string, Func<AfterExecuteDataPolicyEventArgs, IOperationResult>> dctAfterDataPolicyFuncCache = new Dictionary<string, Func<AfterExecuteDataPolicyEventArgs, IOperationResult>>();

        /// <summary>
        /// 内存数据预处理插件缓存
        /// </summary>
        protected Dictionary<string, Func<PrepareMemDataPolicyArgs, IOperationResult>> dctPrepareDataPolicyFuncCache = new Dictionary<string, Func<PrepareMemDataPolicyArgs, IOperationResult>>();

        #endregion

        #region 公开方法重写

        /// <summary>
        /// Registration runs here, so an event raised before this method has run finds no handlers.
        /// A handler is found only when the event's Name equals the assembly-qualified type name
        /// used as the key.
        /// </summary>
        public override void InitializeLogicUnit(InitializeLogicUnitEventArgs e)
        {
            // The base initialisation runs before this class fills its dictionaries.
            base.InitializeLogicUnit(e);

            // 初始化插件扩展服务
            RegisterAfterDataPolicyHandler();    // 注册算法策略执行后插件
            // Each Register call writes to a different dictionary, so their order has no effect.
            // They assign through the indexer, so running InitializeLogicUnit again replaces
            // existing entries instead of throwing on a duplicate key.
            RegisterAfterLogicUnitHandler();    // 注册逻辑单元执行后插件
            RegisterBeforeDataPolicyHandler();  // 注册算法策略执行前插件
            RegisterBeforeLogicUnitHandler();   // 注册逻辑单元执行前插件
            RegisterInitializeDataPolicyHandler();  // 注册算法策略初始化数据插件
            RegisterPrepareDataPolicyHandler(); // 注册预处理内存数据插件
        }

        /// <summary>
        /// 执行指定单元操作逻辑前发生
        /// </summary>
        /// <param name="e"></param>
        public sealed override void BeforeExecuteLogicUnit(BeforeExecuteLogicUnitEventArgs e)
        {
            // TryGetValue returns false for a name with no registered handler, so such events pass
            // through without error and without any action.
            if (this.dctBeforeLogicUnitFuncCache.TryGetValue(e.Name, out Func<BeforeExecuteLogicUnitEventArgs, IOperationResult> dataPolicyHandler))
            {
                // A key can hold a null delegate if a subclass stores one, so the value is checked
                // before it is called.
                if (dataPolicyHandler != null)
                {
                    // The returned IOperationResult is dropped, so the handler works only through
                    // side effects on e.
                    dataPolicyHandler(e);
                }
            }
        }

        /// <summary>
        /// 执行指定单元操作逻辑后发生
        /// </summary>
        /// <param name="e"></param>
        public sealed override void AfterExecuteLogicUnit(AfterExecuteLogicUnitEventArgs e)
        {
            // Dispatch here works the same way as BeforeExecuteLogicUnit. This class registers
            // nothing for after-unit events, so unless a subclass adds entries this call does
            // nothing.
            if (this.dctAfterLogicUnitFuncCache.TryGetValue(e.Name, out Func<AfterExecuteLogicUnitEventArgs, IOperationResult> dataPolicyHandler))
            {
                if (dataPolicyHandler != null)
                {
                    dataPolicyHandler(e);
                }
            }
        }

        /// <summary>
        /// 初始化计算数据前发生
        /// </summary>
        /// <param name="e"></param>
        public sealed override void InitializeDataPolicy(InitializeDataPolicyEventArgs e)
        {
            // The data-initialisation hook is keyed by logic-unit type names: the demand-data and
            // supply-data units are registered.
            if (this.dctInitializeDataPolicyFuncCache.TryGetValue(e.Name, out Func<InitializeDataPolicyEventArgs, IOperationResult> dataPolicyHandler))
            {
                if (dataPolicyHandler != null)
                {
                    dataPolicyHandler(e);
                }
            }
        }

        /// <summary>
        /// 计算数据前发生
        /// </summary>
        /// <param name="e"></param>
        public sealed override void BeforeExecuteDataPolicy(BeforeExecuteDataPolicyEventArgs e)
        {
            // This class registers no before-policy handlers, so unless a subclass adds entries
            // this call does nothing.
            if (this.dctBeforeDataPolicyFuncCache.TryGetValue(e.Name, out Func<BeforeExecuteDataPolicyEventArgs, IOperationResult> dataPolicyHandler))
            {
                if (dataPolicyHandler != null)
                {
                    dataPolicyHandler(e);
                }
            }
        }

        /// <summary>
        /// 计算数据后发生
        /// </summary>
        /// <param name="e"></param>
        public override void AfterExecuteDataPolicy(AfterExecuteDataPolicyEventArgs e)
        {
            // Unlike the sealed overrides above, this one is not sealed, so a subclass may replace
            // the dictionary dispatch completely.
            if (this.dctAfterDataPolicyFuncCache.TryGetValue(e.Name, out Func<AfterExecuteDataPolicyEventArgs, IOperationResult> dataPolicyHandler))
            {
                if (dataPolicyHandler != null)
                {
                    dataPolicyHandler(e);
                }
            }
        }

        /// <summary>
        /// 内存数据处理前发生
        /// </summary>
        /// <param name="e"></param>
        public override void OnPrepareMemDataPolicy(PrepareMemDataPolicyArgs e)
        {
            // Also not sealed. Its keys are data-policy type names rather than logic-unit type
            // names.
            if (this.dctPrepareDataPolicyFuncCache.TryGetValue(e.Name, out Func<PrepareMemDataPolicyArgs, IOperationResult> dataPolicyHandler))
            {
                if (dataPolicyHandler != null)
                {
                    dataPolicyHandler(e);
                }
            }
        }

        #endregion

        #region 插件动态加载相关方法与反射方法

        /// <summary>
        /// 注册逻辑单元执行前插件
        /// </summary>
        protected void RegisterBeforeLogicUnitHandler()
        {
            // The before-unit handler is keyed by the InitializeLogicUnit type, so it fires only
            // for events named after that logic unit.
            this.dctBeforeLogicUnitFuncCache[typeof(InitializeLogicUnit).AssemblyQualifiedName] = this.DoBefore_InitializeLogicUnit;
        }

        /// <summary>
        /// 注册逻辑单元执行后插件
        /// </summary>
        protected void RegisterAfterLogicUnitHandler()
        {
        }

        /// <summary>
        /// 算法策略配置初始化数据操作处理插件
        /// </summary>
        protected void RegisterInitializeDataPolicyHandler()
        {
            // Two logic units share the initialize-data dictionary. Each unit's full type name
            // selects its own handler.
            this.dctInitializeDataPolicyFuncCache[typeof(GetDemandDataLogicUnit).AssemblyQualifiedName] = this.InitializeDataPolicy_GetDemandDataLogicUnit;
            this.dctInitializeDataPolicyFuncCache[typeof(GetSupplyDataLogicUnit).AssemblyQualifiedName] = this.InitializeDataPolicy_GetSupplyDataLogicUnit;
        }

        /// <summary>
        /// 算法策略执行前操作处理插件
        /// </summary>
        protected void RegisterBeforeDataPolicyHandler()
        {
        }

        /// <summary>
        /// 算法策略执行后操作处理插件
        /// </summary>
        protected void RegisterAfterDataPolicyHandler()
        {
            // The after-policy event is keyed by the material-scope logic unit type, not by a
            // policy class.
            this.dctAfterDataPolicyFuncCache[typeof(GetMaterialScopeLogicUnit).AssemblyQualifiedName] = this.DoAfterDataPolicy_GetMaterialScopeLogicUnit;
        }

        /// <summary>
        /// 预处理内存数据处理插件
        /// </summary>
        protected void RegisterPrepareDataPolicyHandler()
        {
            // The prepare-memory-data handlers are keyed by policy classes: the sales-order demand
            // policy and the material data policy.
            this.dctPrepareDataPolicyFuncCache[typeof(SOIndDataPolicy).AssemblyQualifiedName] = this.DoPrepareDataPolicy_SOIndDataPolocy;
            this.dctPrepareDataPolicyFuncCache[typeof(GetIndMaterialDataPolicy).AssemblyQualifiedName] = this.DoPrepareDataPolicy_GetMaterialDataByComputeDataPolicy;
        }

        /// <summary>
        /// 虚函数，执行逻辑单元，初始化需求分录【预处理内存数据处理插件】
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        protected virtual IOperationResult DoPrepareDataPolicy_SOIndDataPolocy(PrepareMemDataPolicyArgs e)
        {
            // Returns a new OperationResult and leaves e unchanged. Overriding this method is how
            // a subclass acts on this event.
            var result = new OperationResult();

            return result;
        }

        /// <summary>
        /// 虚函数，执行逻辑单元，初始化需求分录【算法策略初始化数据插件】
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        protected virtual IOperationResult InitializeDataPolicy_GetDemandDataLogicUnit(InitializeDataPolicyEventArgs e)
        {
            // Returns a new OperationResult and leaves e unchanged. Overriding this method is how
            // a subclass acts on this event.
            var result = new OperationResult();

            return result;
        }

        /// <summary>
        /// 保留的代码段【请勿删除此注释】
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        protected virtual IOperationResult DoAfter_GetReserveLinkDataLogicUnit(AfterExecuteLogicUnitEventArgs e)
        {
            // Returns a new OperationResult and leaves e unchanged.
            var result = new OperationResult();

            return result;
        }

        /// <summary>
        /// 保留的代码段【请勿删除此注释】
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        protected virtual IOperationResult InitializeDataPolicy_GetReserveLinkDataLogicUnit(InitializeDataPolicyEventArgs e)
        {
            var result = new OperationResult();
            // Removes every entry from the event's DataPolicies collection before the result is
            // returned.
            e.DataPolicies.Clear();
            return result;
        }

        /// <summary>
        /// 虚函数，执行逻辑单元，组织范围【预处理内存数据处理插件】
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        protected virtual IOperationResult DoPrepareDataPolicy_GetMaterialDataByComputeDataPolicy(PrepareMemDataPolicyArgs e)
        {
            // Returns a new OperationResult and leaves e unchanged.
            var result = new OperationResult();

            return result;
        }

        /// <summary>
        /// 获取过滤条件，组织范围【预处理内存数据处理插件】
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        private string GetFilterString_GetMaterialDataByComputeDataPolicy(PrepareMemDataPolicyArgs e)
        {
            // Always returns an empty string.
            string result = string.Empty;

            return result;
        }

        /// <summary>
        /// 保留的代码段【请勿删除此注释】
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        protected virtual IOperationResult DoAfterDataPolicy_GetMaterialScopeLogicUnit(AfterExecuteDataPolicyEventArgs e)
        {
            // Returns a new OperationResult and leaves e unchanged.
            var result = new OperationResult();

            return result;
        }

        /// <summary>
        /// 保留的代码段【请勿删除此注释】
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        protected virtual IOperationResult InitializeDataPolicy_GetSupplyDataLogicUnit(InitializeDataPolicyEventArgs e)
        {
            // Returns a new OperationResult and leaves e unchanged.
            var result = new OperationResult();

            return result;
        }

        /// <summary>
		/// 保留的代码段【请勿删除此注释】
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        protected virtual IOperationResult DoBefore_InitializeLogicUnit(BeforeExecuteLogicUnitEventArgs e)
        {
            // Returns a new OperationResult and leaves e unchanged.
            var result = new OperationResult();

            return result;
        }
        #endregion
    }
}
