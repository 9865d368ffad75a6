using System;
using Kingdee.BOS.Core.Metadata;

namespace Kingdee.BOS.Core
{
    /// <summary>
    /// 启动报表设计器参数及分辨率参数(为开发者提供)
    /// </summary>
    public class LoginGARTEDORDesignerParam
    {
        /// <summary>
        /// 设计器动作
        /// </summary>
        public ENUM_RPTACTION Action { get; set; }
       
        /// <summary>
        /// 报表参数
        /// 新建动作才需要设置此属性，其他动作非必须
        /// </summary>
        public RptParam RptParam { get; set; }
        
        /// <summary>
        /// KDS参数上下文
        /// </summary>
        public GARTEDORContext GARTEDORContext { get; set; }
        
        /// <summary>
        /// 构造函数
        /// </summary>
        public LoginGARTEDORDesignerParam()
        {
            // The default action is New, so RptParam, which New needs, is already created here.
            this.Action = ENUM_RPTACTION.New;
            this.RptParam = new RptParam();
            // The context is tagged with the subsystem name "GARTEDOR" by default; callers can replace
            // the whole context.
            this.GARTEDORContext = new GARTEDORContext() {SubSystemName = "GARTEDOR"};
        }
    }
}
