/*
 * Workflow engine for test runs that carries the chosen bill data, the approval-item mapping and a
 * list of approval results into each process context it creates. CreateProcessContext copies
 * BillData and PreApprovalItems at creation time, so they must be set beforehand. It passes the
 * same ApprovalResults list instance, so results recorded by WFTestProcessContext.TrySetValue show
 * up on the engine.
 */
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Workflow.Elements;
using Kingdee.BOS.Workflow.Engine;
using Kingdee.BOS.Workflow.Hosting;
using Kingdee.BOS.Workflow.Utils;
using System.Collections.Generic;

namespace Kingdee.BOS.Workflow.WFTest
{
    public class WFTestEngine : WorkflowEngine
    {
        /// <summary>
        /// 工作流测试引擎模块的构造方法
        /// </summary>
        /// <param name="p">流程结构对象</param>
        /// <param name="bosContext">上下文对象</param>
        /// <param name="repository">数据访问实现框架</param>
        public WFTestEngine(Elements.Process p, Context bosContext, IBOSFlowRepository repository) : base(p, bosContext, repository)
        {
            // 初始化审批结果列表
            this.ApprovalResults = new List<string>();
        }

        /// <summary>
        /// 转发测试平台运行时选择的单据数据
        /// </summary>
        public DynamicObject BillData { get; set; }

        /// <summary>
        /// 获取、设置审批结果与审批项映射
        /// </summary>
        public WFTestPreApprovalItemCollection PreApprovalItems { get; set; }

        /// <summary>
        /// 获取当前流程实例中的审批结果列表
        /// </summary>
        public List<string> ApprovalResults { get; private set; }

        /// <summary>
        /// 创建工作流中固有运行时对象 ProcessContext 使用工作流测试平台的运行时上下文对象WFTestProcessContext
        /// </summary>
        protected override ProcessContext CreateProcessContext()
        {
            // Python function definitions are fetched from the repository on each call.
            WFTestProcessContext oContext = new WFTestProcessContext(_processWrap, _bosContext) { BillData = this.BillData, PreApprovalItems = this.PreApprovalItems, ApprovalResults = this.ApprovalResults, PythonFuncDefines = _repository.GetPythonFuncDefines(this._bosContext) };
            return oContext;
        }
    }
}
