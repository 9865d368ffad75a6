/*
 * Base for conversion plug-ins that keeps the active conversion rule and runs a list of business
 * services over the converted target data. For each service it resolves an instance by class name
 * through reflection and finds the service's loop entity. It then tests every row of that entity,
 * first with the service's own expression check and then with an overridable gate, and runs the
 * action on rows that pass both. Services that cannot be resolved, or whose entity has no rows,
 * are skipped.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Core;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.Metadata.ConvertElement.PlugIn;
using Kingdee.BOS.Core.Metadata.ConvertElement.PlugIn.Args;
using Kingdee.BOS.Core.Metadata.ElementMetadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.Expression.FuncDefine;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using System;
using System.Collections.Generic;

namespace IxbeNo.MFG.App.ConvertPlugIn
{
    public abstract class AbstractMfgConvertPlugIn : AbstractConvertPlugIn
    {
        public ConvertRuleElement CurRule { get; private set; }

        public override void OnInitVariable(InitVariableEventArgs e)
        {
            base.OnInitVariable(e);
            // CurRule is null until the platform calls OnInitVariable, so subclasses can read it
            // only after initialization.
            this.CurRule = e.Rule;
        }

        /// <summary>
        /// 是否可执行二开业务服务
        /// </summary>
        protected virtual bool CanDoCustomBusinessService(Kingdee.BOS.Core.Bill.PushBusinessServiceArgs e)
        {
            // By default every row that passed the service's expression check is run; subclasses
            // override this to veto single rows.
            return true;
        }

        protected void DoCustomBusinessService(AfterConvertEventArgs e, List<FormBusinessService> services)
        {
            // A null or empty service list returns without any work.
            if (ListUtils.IsEmpty(services))
            {
                return;
            }
            FunctionManage functonLib = AppServiceContext.GetFunctionLib(this.Context);
            foreach (FormBusinessService formBusinessService in services)
            {
                // An empty type list is passed, so the ActionId lookup inside GetExecuteService
                // finds nothing, and only services that already carry a PushClassName resolve.
                Kingdee.BOS.Core.Bill.IPushFormBusinessService executeService = this.GetExecuteService(new List<FormBusinessServiceType>(), formBusinessService);
                if (executeService == null)
                {
                    // A service that cannot be resolved is skipped, and the services after it
                    // still run.
                    continue;
                }
                Entity compatibleLoopEntity = executeService.GetLoopEntity(e.TargetBusinessInfo, formBusinessService);
                ExtendedDataEntity[] dataEntities = e.Result.FindByEntityKey(compatibleLoopEntity.Key);
                // Skips only this service when the loop entity has no rows.
                if (dataEntities == null || dataEntities.Length == 0) { continue; }
                // One args object is shared by all rows of this service; only DataEntity is
                // replaced for each row.
                Kingdee.BOS.Core.Bill.PushBusinessServiceArgs doActionArgs = new Kingdee.BOS.Core.Bill.PushBusinessServiceArgs(base.Context, e.TargetBusinessInfo, e.Result, compatibleLoopEntity, formBusinessService, functonLib);
                for (int j = 0; j < dataEntities.Length; j++)
                {
                    doActionArgs.DataEntity = dataEntities[j];
                    // A row must pass the service's ValidateExpression and then
                    // CanDoCustomBusinessService before DoAction runs on it.
                    if (executeService.ValidateExpression(doActionArgs))
                    {
                        if (CanDoCustomBusinessService(doActionArgs))
                        {
                            executeService.DoAction(doActionArgs);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 获取业务服务类
        /// </summary>
        /// <param name="allServiceType"></param>
        /// <param name="service"></param>
        /// <returns></returns>
        private Kingdee.BOS.Core.Bill.IPushFormBusinessService GetExecuteService(List<FormBusinessServiceType> allServiceType, FormBusinessService service)
        {
            // When no class name is set, it is looked up by ActionId and written back onto the
            // service object, so later calls see it directly.
            if (string.IsNullOrEmpty(service.PushClassName))
            {
                FormBusinessServiceType serviceType = allServiceType.Find((FormBusinessServiceType p) => p.Id.Equals(service.ActionId));
                if (serviceType != null)
                {
                    service.PushClassName = serviceType.PushClassName;
                }
            }

            if (!string.IsNullOrWhiteSpace(service.PushClassName))
            {
                // Returns null when the type name cannot be resolved, and the caller then skips
                // this service.
                Type type = TypesContainer.GetOrRegister(service.PushClassName);
                if (type == null)
                {
                    return null;
                }
                // Activator needs a public parameterless constructor, and the cast throws if the
                // resolved type does not derive from AbstractPushBusinessService.
                Kingdee.BOS.Core.Bill.AbstractPushBusinessService executeService = (Kingdee.BOS.Core.Bill.AbstractPushBusinessService)Activator.CreateInstance(type);
                // SetContext is non-public and is invoked by reflection to hand over this
                // plug-in's context and operation result; if it is not found, the instance is
                // returned without them.
                System.Reflection.MethodInfo buildInfo = typeof(Kingdee.BOS.Core.Bill.AbstractPushBusinessService).GetMethod("SetContext", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                if (buildInfo != null) buildInfo.Invoke(executeService, new object[] { this.Context, this.OperationResult });
                return executeService;
            }
            return null;
        }
    }
}
