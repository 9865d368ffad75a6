/*
 * Holds what a back-end caller passes to start the form designer. The constructor fills every
 * property up front, with the Default action, an empty new-form parameter and an empty console
 * string, so none starts out null.
 */
using System;
using Kingdee.BOS.Core.Metadata;

namespace Kingdee.BOS.Core
{
    /// <summary>
    /// 启动设计器所需传入的后台参数(为开发者提供)
    /// </summary>
    public class LoginBOSDesignerParam
    {
        /// <summary>
        /// 设计器动作(透传动作无需设置)
        /// </summary>
        public ENUM_LOGINTACTION Action { get; set; }

        /// <summary>
        /// 业务对象参数实体
        /// [新建动作才需要设置此属性，其他动作非必须]
        /// </summary>
        public NewFormBillClickOnceParam BillParam { get; set; }

        /// <summary>
        /// 设计器控制台(平台内部使用，开发者请勿使用)
        /// </summary>
        public String Console { get; set; }

        /// <summary>
        /// 后台启动设计器初始化操作
        /// </summary>
        public LoginBOSDesignerParam()
        {
            this.Action = ENUM_LOGINTACTION.Default;
            this.BillParam = new NewFormBillClickOnceParam();
            this.Console = "";
        }
    }
}
