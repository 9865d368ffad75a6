using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using System;

namespace IxbeNo.Core.MFG.PRD.ParamOption
{
    /// <summary>
    /// 缺料分析选项
    /// </summary>
    public class PrepareAnalysisOption
    {        
        /// <summary>
        /// 备料计算团队
        /// </summary>
        public DynamicObject PrepareMtrlData { get; set; }
        /// <summary>
        /// 类名
        /// </summary>
        public string ClassName { get; set; }
        /// <summary>
        /// 方法名
        /// </summary>
        public string MethodName { get; set; }
        /// <summary>
        /// 进度条标题
        /// </summary>
        public string Title { get; set; }
        /// <summary>
        /// 扩展选项
        /// </summary>
        public OperateOption ExtendOption { get; set; }
        /// <summary>
        /// 回调
        /// </summary>
        public Action<IOperationResult> CallBack { get; set; }
        /// <summary>
        /// 接收结果
        /// </summary>
        public IOperationResult Result { get; set; }
    }
}
