/*
 * Runs configured form business services. Each FormBusinessService metadata entry names a class,
 * which is created once by reflection and cached by class name; for each run, GetNewInstance is
 * called on the cached object and the returned object is initialized and executed.
 * AbstractFormBusinessService is the base for those classes: Initialize binds it to a view and
 * sets the client-output flag, and its helpers resolve the current row from either the row object
 * or the row index. FormBusinessServiceArgs carries the trigger source, service, entity key and
 * row into each call. InvokeServices filters by action type, orders by Seq, consults
 * ServiceEndlessLoopTracker around each service and clears it at the end. DoActionMethod applies
 * the import rule and the precondition, then wraps unexpected exceptions in a KDException that
 * names the service.
 */
using Kingdee.BOS.BizTipsInfo;
using Kingdee.BOS.Cache;
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Import;
using Kingdee.BOS.Core.Log;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Metadata.Util;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Kingdee.BOS.Core.DynamicForm
{
    /// <summary>
    /// 动态表单服务抽象类
    /// </summary>
    /// <remarks>提供一些默认的方法实现</remarks>
    public abstract class AbstractFormBusinessService : IFormBusinessSercice
    {
        /// <summary>
        /// Set only by Initialize: false for import views or web-service contexts, true in every
        /// other case, including a null view.
        /// </summary>
        protected bool IsOutputActionToClient { get; set; }


        /// <summary>
        /// Callers use the returned object, not the cached one, for Initialize and DoAction, so
        /// View and ServiceArgs set on it are not shared through the cache.
        /// </summary>
        public abstract IFormBusinessSercice GetNewInstance();
        /// <summary>
        /// 表单视图
        /// </summary>
        public IDynamicFormView View { get; private set; }

        /// <summary>
        /// 服务参数对象
        /// </summary>
        public FormBusinessServiceArgs ServiceArgs { get; private set; }

        /// <summary>
        /// 初始化服务
        /// </summary>
        /// <param name="view">表单视图</param>
        public virtual void Initialize(IDynamicFormView view)
        {
            View = view;
            if (View != null)
            {
                // Import views and web-service contexts turn client output off; any other view
                // turns it on.
                if (View is Kingdee.BOS.Core.Import.IImportView
                    || View.Context.ServiceType == WebType.WebSercice)
                {
                    IsOutputActionToClient = false;
                }
                else
                {
                    IsOutputActionToClient = true;
                }
            }
            else
            {
                IsOutputActionToClient = true;
            }
        }

        public virtual void Initialize(IDynamicFormView view, FormBusinessServiceArgs e)
        {
            // The one-argument overload runs first so View and the output flag are set before
            // ServiceArgs is stored; GetServiceInstances uses this overload so ExceuteServices can
            // later reuse ServiceArgs.
            this.Initialize(view);
            ServiceArgs = e;
        }

        /// <summary>
        /// 执行服务
        /// </summary>
        /// <param name="e">参数</param>
        public virtual void DoAction(FormBusinessServiceArgs e)
        {
        }

        /// <summary>
        /// 条件表达式验证服务
        /// </summary>
        /// <param name="e">服务参数</param>
        public virtual bool ValidateExpression(FormBusinessServiceArgs e)
        {
            // No precondition means the service runs; a row is only required once there is an
            // expression to evaluate.
            if (StringUtils.IsEmpty(e.Service.PreCondition))
            {
                return true;
            }

            if (e.ActiveRow == null)
            {
                throw new KDException("BOS", ResManager.LoadKDString("表单服务计算数据行不允许为NULL。", "00215199000016181", SubSystemType.BOS));
            }

            // The expression is evaluated against the model and the active row of EntityKey with
            // the model's function library; in DoActionMethod the boolean result decides whether
            // DoAction runs.
            return ConditionParser.VerifyExpression(this.View.Model, e.ActiveRow, e.EntityKey, e.Service.PreCondition, View.Model.FunctionLib);
        }

        /// <summary>
        /// 服务默认的事件执行方式，适用只有ActionId设置为0的默认服务对象。
        /// </summary>
        public virtual RaiseEventType DefaultRaiseEventType
        {
            get
            {
                // Combining the three flags marks the default service for the Before, After and
                // Confirm stages at once.
                return RaiseEventType.Before | RaiseEventType.After | RaiseEventType.Confirm;
            }
        }
        /// <summary>
        /// 获取行索引
        /// </summary>
        /// <param name="e"></param>
        /// <returns>若当前不在明细分录上下文中，返回-1</returns>
        protected int GetRowIndex(FormBusinessServiceArgs e)
        {
            // A caller-supplied index of 0 or more wins. Otherwise the index is looked up in the
            // model from ActiveRow and written back to e.Row, so later calls on the same args skip
            // the lookup.
            if (e.Row > -1)
            {
                return e.Row;
            }
            //未传行号DataRow参数
            //从表单获取
            Entity entity = GetEntity(e);
            e.Row = this.View.Model.GetRowIndex(entity, e.ActiveRow);
            return e.Row;
        }
        /// <summary>
        /// 获取当前数据行
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        protected DynamicObject GetActiveRow(FormBusinessServiceArgs e)
        {
            // The passed row object wins; otherwise the row is loaded from the model at e.Row.
            // Unlike GetRowIndex, the loaded row is not stored back into the args.
            if (e.ActiveRow != null)
            {
                return e.ActiveRow;
            }
            //未传DataRow参数
            //从表单获取
            Entity entity = GetEntity(e);
            DynamicObject row = this.View.Model.GetEntityDataObject(entity, e.Row);
            return row;
        }
        protected BOSDynamicRow GetBOSDynamicRow(FormBusinessServiceArgs e)
        {
            BOSDynamicRow row = null;
            // With a passed row, the wrapper uses e.EntityKey as given. With a row loaded by
            // index, it uses the resolved entity's key, which differs from EntityKey for sub-head
            // entities.
            if (e.ActiveRow != null)
            {
                row = new BOSDynamicRow(e.ActiveRow, e.EntityKey, View.Model);
            }
            else
            {
                Entity entity = GetEntity(e);
                DynamicObject dataRow = this.View.Model.GetEntityDataObject(entity, e.Row);
                row = new BOSDynamicRow(dataRow, entity.Key, View.Model);
            }
            return row;
        }
        private Entity GetEntity(FormBusinessServiceArgs e)
        {
            Entity entity = this.View.Model.BusinessInfo.GetEntity(e.EntityKey);
            // A SubHeadEntity is redirected to the first entry of the business info, so row
            // lookups for a sub-head key use that entry's rows;
            // FormBusinessServiceUtil.GetActiveRow applies the same rule.
            if (entity is SubHeadEntity)
            {
                entity = this.View.BusinessInfo.Entrys[0];
            }
            return entity;
        }
    }

    /// <summary>
    /// 表单服务参数
    /// </summary>
    public class FormBusinessServiceArgs
    {
        private object source;
        private int row;
        private FormBusinessService service;
        private DynamicObject _activeRow;

        /// <summary>
        /// 已废弃，请改用带有activeRow参数的构造
        /// </summary>
        [Obsolete("此构造已取消，尽量使用传入activeRow的版本。")]
        public FormBusinessServiceArgs(object sourceObject,
            FormBusinessService service, string entityKey, int row)
        {
            this.source = sourceObject;
            this.row = row;
            this.service = service;
            this.EntityKey = entityKey;
            // Every constructor sets ConfirmOption to -1, the value that means no option was
            // chosen.
            ConfirmOption = -1;
        }

        public FormBusinessServiceArgs(object sourceObject,
            FormBusinessService service, string activeEntity, DynamicObject activeRow, int rowIndex)
        {
            this.source = sourceObject;
            this.service = service;
            this.EntityKey = activeEntity;
            this._activeRow = activeRow;
            this.row = rowIndex;
            ConfirmOption = -1;
        }

        /// <summary>
        /// 特殊场景下的构造（服务条件处理时没有具体的数据行）
        /// </summary>
        public FormBusinessServiceArgs(object sourceObject,
            FormBusinessService service, string activeEntity)
        {
            // Row and ActiveRow keep their defaults, 0 and null; ExceuteServices fills both before
            // each run of args built this way.
            this.source = sourceObject;
            this.service = service;
            this.EntityKey = activeEntity;
            ConfirmOption = -1;
        }

        /// <summary>
        /// 表格标识
        /// </summary>
        public string EntityKey { get; private set; }

        /// <summary>
        /// 服务对象
        /// </summary>
        public FormBusinessService Service
        {
            get
            {
                return service;
            }
        }

        /// <summary>
        /// 来源对象
        /// </summary>
        public object Source
        {
            get
            {
                return source;
            }
        }

        /// <summary>
        /// 行号；-1表示无需依赖具体行的操作
        /// </summary>
        public int Row
        {
            get { return row; }
            set { row = value; }
        }

        /// <summary>
        /// 当前数据行
        /// </summary>
        public DynamicObject ActiveRow
        {
            get { return _activeRow; }
            set { _activeRow = value; }
        }

        /// <summary>
        /// 服务参数
        /// </summary>
        public string[] Paramenters
        {
            // Delegates to the service on every access instead of keeping its own copy.
            get { return service.GetParameters(); }
        }

        /// <summary>
        /// 是否为用户确认消息框后的连接回调
        /// </summary>
        public bool AfterConfirmed { get; set; }

        /// <summary>
        /// 数据变化方向描述
        /// </summary>
        public string DataChangeOperation { get; set; }

        /// <summary>
        /// 用户选择的询问框选项，-1表示没选或没确认
        /// </summary>
        public int ConfirmOption { get; set; }
    }
    /// <summary>
    /// 表单服务执行工具类
    /// 为内外网接口服务提供必要的方法整合
    /// </summary>
    /// <remarks>
    /// 注：内外网不同工具类有重复的方法
    /// </remarks>
    public class FormBusinessServiceUtil
    {
        /// <summary>
        /// 执行一个表单服务
        /// </summary>
        /// <param name="e">参数</param>
        /// <remarks>
        /// 主要有服务接口disableAction的功能支持。
        /// </remarks>
        public static void InvokeService(IDynamicFormView view, FormBusinessServiceArgs e)
        {
            // All single-service invocations funnel through DoAction; an entry whose class cannot
            // be resolved does nothing there.
            DoAction(view, e);
        }
 
        /// <summary>
        /// 执行一个服务
        /// </summary>
        /// <param name="e">参数</param>
        private static void DoAction(IDynamicFormView view, FormBusinessServiceArgs e)
        {

            // A null ClassName is a no-op, and so is a null result from GetDefaultServiceInstance
            // for a blank name or an unresolvable type.
            if (e.Service.ClassName != null)
            {
                IFormBusinessSercice iBusiness = GetDefaultServiceInstance(e.Service);
                if (iBusiness != null)
                {
                    // 产生新的实例，避免共用情形
                    IFormBusinessSercice iBusinessNew = iBusiness.GetNewInstance();
                    // Only the view is bound here, not the args, so ServiceArgs stays unset on
                    // instances run through this path.
                    iBusinessNew.Initialize(view);
                    DoActionMethod(iBusinessNew, e);
                }
            }
        }

        /// <summary>
        /// 执行某个接口实例服务
        /// </summary>
        /// <param name="iBusiness"></param>
        /// <param name="e"></param>
        private static void DoActionMethod(IFormBusinessSercice iBusiness, FormBusinessServiceArgs e)
        {
            if (iBusiness == null || e == null)
            {
                return;
            }
            try
            {
                // ActionId 23 skips both the import rule and the precondition and calls DoAction
                // directly; the same id also lets exceptions escape unwrapped in the catch below.
                if (e.Service.ActionId == 23L)
                {
                    iBusiness.DoAction(e);
                }
                else
                {
                    // Services flagged ImportDisabled stop here for import views and web-service
                    // contexts; see AllowExecute.
                    if (!AllowExecute(iBusiness.View, e.Service))
                    {
                        return;
                    }
                    bool isValid = iBusiness.ValidateExpression(e);
                    if (isValid)
                    {
                        //执行接口方法
                        iBusiness.DoAction(e);
                    }
                }
            }
            catch (KDNotBuyLicenseException)
            {
                // License and database exceptions are rethrown as they are so their type reaches
                // the caller; every other exception is wrapped below.
                throw;
            }
            catch (KDExceptionLicense)
            {
                throw;
            }
            catch (KDExceptionDatabase)
            {
                throw;
            }
            catch (Exception ex)
            {
                // For ActionId 23 the original exception propagates with its stack intact.
                if (e.Service != null && e.Service.ActionId == 23L)
                {
                    throw;
                }
                string exMessage = ex.Message;
                if (ex.InnerException != null)
                {
                    exMessage = exMessage + " " + ex.InnerException.Message + "\n";
                }
                // The cap applies before the service description and trigger field are added: a
                // 1500-character message keeps its first 1000 characters, while the service and
                // field text still follow.
                if (exMessage.Length > 1000)
                {
                    exMessage = exMessage.Substring(0, 1000);
                }
                FieldAppearance field;
                string triggerFieldInfo = "";
                // When the trigger source is a field appearance, its key and field name are added
                // in the form Key[Name].
                if (e.Source is FieldAppearance)
                {
                    field = e.Source as FieldAppearance;
                    triggerFieldInfo = "\n" + string.Format(ResManager.LoadKDString("触发字段：{0}", "002024000005361", SubSystemType.BOS), field.Key + "[" + (string)field.Field.Name + "]");
                }
                string strMsg = string.Format(ResManager.LoadKDString("{0} 服务:[{1}]{2} ", "002024000005362", SubSystemType.BOS), exMessage, e.Service.Description, triggerFieldInfo);
                // The original exception is kept as the inner exception, so its stack remains
                // available.
                throw new KDException("BusinessServiceDoAction", strMsg, ex);
            }
        }

        /// <summary>
        /// 根据类型全名称获取定义的默认服务实例。
        /// </summary>
        public static IFormBusinessSercice GetDefaultServiceInstance(Metadata.FormElement.FormBusinessService service)
        {
            // Null services and blank or whitespace class names return null without touching the
            // cache.
            if (service == null || string.IsNullOrWhiteSpace(service.ClassName))
            {
                return null;
            }
            // GetOrAdd keeps one instance per class name for the life of the process. A null
            // result from the factory is stored as well, so an unresolvable name is not resolved
            // again. Under concurrent first calls the factory may run more than once, but only one
            // result is kept.
            IFormBusinessSercice returnValue = _formBusinessSerciceTypes.GetOrAdd(service.ClassName, svcClass =>
            {
                if (!string.IsNullOrEmpty(svcClass))
                {
                    Type objType = TypesContainer.GetOrRegister(svcClass);
                    if (objType == null)
                        return null;
                    // Requires a public parameterless constructor, and the cast throws if the type
                    // does not implement IFormBusinessSercice.
                    return (IFormBusinessSercice)(Activator.CreateInstance(objType));
                }
                return null;
            });
            return returnValue;
        }

        #region ===内网功能相关的代码===

        private static object lockObj = new object();
        /// <summary>
        /// 根据当前的调用操作，实例化相应的对象。
        /// </summary>
        private static ConcurrentDictionary<string, IFormBusinessSercice> _formBusinessSerciceTypes
                                = new ConcurrentDictionary<string, IFormBusinessSercice>();
        #endregion

        #region ===外网功能相关的代码===

        /// <summary>
        /// 执行一个表单服务
        /// </summary>
        /// <param name="sourceObject">事件的触发源对象</param>
        /// <param name="service">服务对象</param>
        /// <param name="activeEntity">当前操作的表格标识</param>
        /// <param name="activeRow">当前数据行</param>
        /// <param name="rowIndex">当前行</param>
        public static void InvokeService(IDynamicFormView view, object source, Metadata.FormElement.FormBusinessService service, string activeEntity, DynamicObject activeRow, int rowIndex)
        {
            // Either the row object or the index may be missing, because the base-class helpers
            // derive one from the other through the model.
            FormBusinessServiceArgs args = new FormBusinessServiceArgs(source, service, activeEntity, activeRow, rowIndex);
            FormBusinessServiceUtil.InvokeService(view, args);
        }

        /// <summary>
        /// 返回一个指定类型的表单服务
        /// </summary>
        /// <param name="view"></param>
        /// <param name="services"></param>
        /// <param name="actionType"></param>
        /// <param name="activeEntity"></param>
        /// <returns></returns>
        public static List<IFormBusinessSercice> GetServiceInstances(IDynamicFormView view, IEnumerable<FormBusinessService> services,
            int actionType, string activeEntity)
        {
            List<IFormBusinessSercice> result = new List<IFormBusinessSercice>();
            foreach (var svc in services)
            {
                // Only services whose Type equals actionType are kept, in input order.
                if (actionType != svc.Type)
                {
                    continue;
                }

                // Args without a row; ExceuteServices sets Row and ActiveRow before each run.
                FormBusinessServiceArgs arg = new FormBusinessServiceArgs(null, svc, activeEntity);
                IFormBusinessSercice formBusinessSercice = FormBusinessServiceUtil.GetDefaultServiceInstance(svc);
                if (formBusinessSercice != null)
                {
                    // 产生新的实例，避免共用情形
                    IFormBusinessSercice iBusinessNew = formBusinessSercice.GetNewInstance();
                    // Binding the args here lets ExceuteServices reuse each instance's ServiceArgs
                    // across many rows.
                    iBusinessNew.Initialize(view, arg);
                    result.Add(iBusinessNew);
                }
            }

            return result;
        }

        /// <summary>
        /// 批量执行某种类型
        /// </summary>
        /// <param name="sers">服务实例</param>
        /// <param name="activeRow">数据行</param>
        /// <param name="rowIndex">所在行索引</param>
        public static void ExceuteServices(List<IFormBusinessSercice> sers, DynamicObject activeRow, int rowIndex)
        {
            foreach (IFormBusinessSercice iBusiness in sers)
            {
                // Each call overwrites Row and ActiveRow on the instance's stored args, so one
                // prepared list can be run row by row; after a call, the args hold the last row
                // passed in.
                FormBusinessServiceArgs arg = iBusiness.ServiceArgs;
                arg.Row = rowIndex;
                arg.ActiveRow = activeRow;
                DoActionMethod(iBusiness, arg);
            }
        }

        /// <summary>
        /// 批量执行一组服务
        /// </summary>
        /// <param name="view"></param>
        /// <param name="source">服务触发对象</param>
        /// <param name="services">准备执行的服务集合</param>
        /// <param name="actionType">操作类型</param>
        /// <param name="activeEntity">操作的表格标识</param>
        /// <param name="activeRow">当前数据行</param>
        /// <param name="rowIndex">当前行</param>
        public static void InvokeServices(IDynamicFormView view, object source, IEnumerable<FormBusinessService> services, int actionType, string activeEntity, DynamicObject activeRow, int rowIndex)
        {
            // A missing view, model or service list makes the call a no-op.
            if (view == null || view.Model == null)
            {
                return;
            }
            if (services == null)
            {
                return;
            }

            try
            {
                //先检查服务
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(ServiceEndlessLoopTracker.StackOverExpMsg))
                {
                    // Nothing runs while the tracker's StackOverExpMsg is non-blank; the same test
                    // is repeated before and after each service.
                    return;
                }
                if (activeRow == null)
                {
                    // The row object is resolved once here and passed to every service in the
                    // batch.
                    activeRow = GetActiveRow(view.Model, activeEntity, rowIndex);
                }
                List<FormBusinessService> lstSvcs = (List<FormBusinessService>)services;
                List<FormBusinessService> sortedServices = new List<FormBusinessService>();
                if (lstSvcs != null && lstSvcs.Count > 0)
                {
                    // Forbidden services are dropped and the rest ordered by Seq ascending; for
                    // example, Seq values 3, 1, 2 run as 1, 2, 3. OrderBy is stable, so equal Seq
                    // values keep list order.
                    sortedServices = lstSvcs.Where(f => !f.IsForbidden)
                        .OrderBy(s=>s.Seq).ToList();
                }
                foreach (var svc in sortedServices)
                {
                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(ServiceEndlessLoopTracker.StackOverExpMsg))
                    {
                        return;
                    }
                    if (actionType != svc.Type)
                    {
                        continue;
                    }
                    // The tracker is consulted for this view, source and service before each call;
                    // the test after the call ends the batch as soon as a message appears.
                    ServiceEndlessLoopTracker.CheckEndlessLoop(view, source, svc);
                    FormBusinessServiceUtil.InvokeService(view, source, svc, activeEntity, activeRow, rowIndex);
                    if (!Kingdee.BOS.Util.ObjectUtils.IsNullOrEmptyOrWhiteSpace(ServiceEndlessLoopTracker.StackOverExpMsg))
                    {
                        return;
                    }
                }
            }
            finally
            {
                // Runs even when a service throws or the loop returns early, so the tracker entry
                // for this view and source does not outlive the batch.
                ServiceEndlessLoopTracker.Clear(view, source);
            }
        }
        /// <summary>
        /// 启用服务接口时 是否禁止在接口导入时执行
        /// </summary>
        /// <returns></returns>
        public static bool AllowExecute(IDynamicFormView view, FormBusinessService service)
        {
            if (service == null || view == null || view.Context == null)
            {
                // Missing inputs default to allowing the service.
                return true;
            }
            Context ctx = view.Context;
            //根据之前的参数和现在的对比 判断是否是导入的界面
            bool isImportView = Convert.ToBoolean(view.OpenParameter.GetCustomParameter("ImportView")) && view is IImportView;
            // Only ImportDisabled services can be refused, and only for web-service contexts or
            // import views.
            if (service.ImportDisabled)
            {
                //禁止导入执行判断 1.是WebSercice进来; 2.是导入界面
                if (ctx.ServiceType == WebType.WebSercice || isImportView)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 从表单上获取特定数据行
        /// </summary>
        /// <param name="model">表单数据模型</param>
        /// <param name="entityKey">实体标识</param>
        /// <param name="rowIndex">数据行</param>
        /// <returns></returns>
        public static DynamicObject GetActiveRow(IDynamicFormModel model, string entityKey, int rowIndex)
        {
            // Uses the same sub-head redirection as the base class's GetEntity, so both row
            // lookups agree.
            Entity entity = model.BusinessInfo.GetEntity(entityKey);
            if (entity is SubHeadEntity)
            {
                entity = model.BusinessInfo.Entrys[0];
            }
            DynamicObject row = model.GetEntityDataObject(entity, rowIndex);
            return row;
        }
        #endregion
    }
}
