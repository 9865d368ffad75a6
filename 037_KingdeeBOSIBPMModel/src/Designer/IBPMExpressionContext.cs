using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.Expression.FuncDefine;
using Kingdee.BOS.IBPM.Model.Runtime;
using Kingdee.BOS.Scripting;
using Kingdee.BOS.Util;
using System.Collections.Generic;
using System.Dynamic;

namespace Kingdee.BOS.IBPM.Model.Designer
{
    /// <summary>
    /// 流程表达式上下文对象
    /// </summary>
    public partial class IBPMExpressionContext : BOSExpressionContext
    {
        #region parameters
        /// <summary>
        /// 上下文
        /// </summary>
        private Context _ctx;
        /// <summary>
        /// 数据模型
        /// </summary>
        private BusinessInfo _bizInfo;

        /// <summary>
        /// 数据对象
        /// </summary>
        private BOSDynamicRow _activeObject;
        /// <summary>
        /// 执行对象实例
        /// </summary>
        private ActInstContext _actInstCtx;
        /// <summary>
        /// 流程系统变量
        /// </summary>
        private IBPMVariables _ibpm;

        /// <summary>
        /// 函数管理器
        /// </summary>
        private FunctionManage _funcManage;

        private dynamic _dyObject;
        #endregion
        #region properties
        /// <summary>
        /// 上下文
        /// </summary>
        public Context Context
        {
            get { return _ctx; }
        }
        /// <summary>
        /// 业务对象模型
        /// </summary>
        public BusinessInfo BusinessInfo
        {
            get { return _bizInfo; }
        }
        /// <summary>
        /// 数据对象
        /// </summary>
        public BOSDynamicRow ActiveObject
        {
            get { return _activeObject; }
        }

        #endregion
        #region constructor
        /// <summary>
        /// 流程运行时表达式执行上下文
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="bizInfo"></param>
        /// <param name="activeObject"></param>
        /// <param name="actInstCtx"></param>
        public IBPMExpressionContext(Context ctx, BusinessInfo bizInfo, BOSDynamicRow activeObject, ActInstContext actInstCtx)
            : base(ctx)
        {
            _ctx = ctx;
            _bizInfo = bizInfo;
            _activeObject = activeObject;
            _actInstCtx = actInstCtx;
            // 函数（ActiveInfo/ActiveObject）与IBPM系统变量（ProcessInstance/ActivityInstance）读取的数据对象
            IDictionary<string, object> dyObject = new ExpandoObject();
            dyObject["ActiveInfo"] = bizInfo;
            dyObject["ActiveObject"] = activeObject;
            if (actInstCtx != null)
            {
                if (actInstCtx.ProcInstContext != null)
                {
                    dyObject["ProcessInstance"] = actInstCtx.ProcInstContext.ProcInst;
                }
                dyObject["ActivityInstance"] = actInstCtx.ActInst;
            }
            _dyObject = dyObject;
        }
        #endregion
        /// <summary>
        /// 流程设计器表达式执行上下文
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="bizInfo"></param>
        /// <param name="activeObject"></param>
        public IBPMExpressionContext(Context ctx, BusinessInfo bizInfo, BOSDynamicRow activeObject)
            :this(ctx,bizInfo,activeObject,(ActInstContext)null)
        {
        }

        /// <summary>
        /// 设置函数管理器实例
        /// </summary>
        /// <param name="funcManage"></param>
        public void SetFunctionManage(FunctionManage funcManage)
        {
            _funcManage = funcManage;
        }

        /// <summary>
        /// 表达式执行上下文：获取变量
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public override bool TryGetValue(string key, out object value)
        {
            // Names known to the base context win; every later lookup runs only when the base
            // lookup failed, so the search order is base names, functions, "IBPM", step variables,
            // then process variables.
            var baseResult = base.TryGetValue(key, out value);
            // Functions are looked up before system and workflow variables, so a variable named
            // like a function is never reached. _funcManage must be set through SetFunctionManage
            // before the first lookup that misses the base context.
            if (!baseResult && _funcManage.TryGetFuncDelegate(_ctx, key, _dyObject, out value))
            {
                return true;
            }

            // "IBPM" is matched without regard to case. The IBPMVariables object is built on first
            // use and then reused for every later lookup.
            if (!baseResult && StringUtils.EqualsIgnoreCase(key, "IBPM"))
            {
                if (_ibpm == null)
                {
                    _ibpm = new IBPMVariables(_ctx, _dyObject);
                }
                value = _ibpm;
                return true;
            }
            // Step variables are checked before process variables, so a step variable hides a
            // process variable of the same name. Both are skipped when _actInstCtx is null,
            // as the designer constructor passes null.
            if (!baseResult && _actInstCtx != null && _actInstCtx.ActInst != null && _actInstCtx.ActInst.VariableInstanceCollection != null && _actInstCtx.ActInst.VariableInstanceCollection.TryGetValue(key, out value))
            {
                return true;
            }
            if (!baseResult && _actInstCtx != null && _actInstCtx.ProcInstContext != null
                && _actInstCtx.ProcInstContext.ProcInst != null && _actInstCtx.ProcInstContext.ProcInst.VariableInstanceCollection != null && _actInstCtx.ProcInstContext.ProcInst.VariableInstanceCollection.TryGetValue(key, out value))
            {
                return true;
            }
            // Returning false leaves the value as set by the last failed lookup.
            return baseResult;
        }
    }
}
