/*
 * Carries a bill's verification state to the Verify hook, either through a ValidateContext or
 * through four obsolete error fields used with the legacy constructor.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Core.Metadata.FormElement;

namespace Kingdee.BOS.Core.Bill.PlugIn.Args
{
    /// <summary>
    /// 校验参数
    /// </summary>
    public class VerifyEventArgs : EventArgs
    {
        /// <summary>
        /// The four obsolete members below are kept for the legacy constructor; errors now belong
        /// in ValidateContext.
        /// </summary>
        [Obsolete("请使用ValidateContext属性管理错误")]
        public Dictionary<string, object> ErrorDictionary { get; set; }
        [Obsolete("请使用ValidateContext属性管理错误")]
        public string ErrorMessage { get; set; }
        [Obsolete("请使用ValidateContext属性管理错误")]
        public int ErrorRow { get; set; }
        [Obsolete("请使用ValidateContext属性管理错误")]
        public string ErrorField { get; set; }

        /// <summary>
        /// 校验上下文
        /// </summary>
        public Kingdee.BOS.Core.Validation.ValidateContext ValidateContext { get; private set; }

        [Obsolete("请使用校验构造。")]
        public VerifyEventArgs()
        {
            // Under this constructor ErrorRow starts at -1 while the other constructor leaves it
            // at 0, and ValidateContext stays null here.
            this.ErrorRow = -1;
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="validateContext"></param>
        public VerifyEventArgs(Kingdee.BOS.Core.Validation.ValidateContext validateContext)
        {
            this.ValidateContext = validateContext;
        }
    }
}
