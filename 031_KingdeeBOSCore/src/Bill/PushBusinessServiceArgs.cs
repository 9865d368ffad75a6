/*
 * Bundles what a form business service plug-in needs to run over a set of extended data entities:
 * the context, the form's business info, the target entity, the service definition and a function
 * library. The constructor fixes these and parses the service's precondition once. Option, Model,
 * DynamicRowModel and DataEntity stay settable, so the caller can fill them in for each run or
 * each entity.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Scripting;
using Kingdee.BOS.Core.DependencyRules.RowModel;
using Kingdee.BOS.Core.Metadata.Expression.FuncDefine;

namespace Kingdee.BOS.Core.Bill
{
    /// <summary>
    /// 动态单据业务服务插件参数
    /// </summary>
    public class PushBusinessServiceArgs
    {
        /// <summary>
        /// service is read at once for its PreCondition, so it must not be null. The other
        /// arguments are stored as given, without checks.
        /// </summary>
        public PushBusinessServiceArgs(Context ctx, BusinessInfo info, ExtendedDataEntitySet dataEntitySet, Entity entity, FormBusinessService service, FunctionManage funcLib)
        {
            this.Context = ctx;
            BusinessInfo = info;
            FormBusinessService = service;
            DataEntitySet = dataEntitySet;
            Entity = entity;
            // 构建执行条件的脚本
            string expr = FormBusinessService.PreCondition;
            // A null, empty or whitespace-only precondition leaves PreConditionExpression null, so
            // code that evaluates it must check for null first.
            if (!string.IsNullOrWhiteSpace(expr))
            {
                PreConditionExpression = new BOSExpression(expr, ExpressionKind.Expression);
            }
            // FuncLib is set only here and has no public setter afterwards.
            this.FuncLib = funcLib;
        }

        public FunctionManage FuncLib { get; private set; }

        /// <summary>
        /// 上下文
        /// </summary>
        public Context Context { get; private set; }

        /// <summary>
        /// 选项
        /// </summary>
        public OperateOption Option { get; set; }

        /// <summary>
        /// 动态单据模型
        /// </summary>
        public IDynamicFormModel Model { get; set; }

        /// <summary>
        /// 行模型
        /// </summary>
        public DynamicRowModel DynamicRowModel { get; set; } // 行模型

        /// <summary>
        /// 单据信息
        /// </summary>
        public BusinessInfo BusinessInfo { get; private set; }

        /// <summary>
        /// 单据列表
        /// </summary>
        public ExtendedDataEntitySet DataEntitySet { get; private set; }

        /// <summary>
        /// 单据
        /// </summary>
        public ExtendedDataEntity DataEntity { get; set; }

        /// <summary>
        /// 实体
        /// </summary>
        public Entity Entity { get; private set; }

        /// <summary>
        /// 单据业务服务
        /// </summary>
        public FormBusinessService FormBusinessService { get; private set; }

        /// <summary>
        /// 执行条件脚本
        /// </summary>
        public BOSExpression PreConditionExpression { get; private set; } 
    }
}
