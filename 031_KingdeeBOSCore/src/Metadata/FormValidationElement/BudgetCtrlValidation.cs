/*
 * Validation metadata whose only behaviour is to name, as a "type name,assembly name" string, the
 * validator that performs the check.
 */
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Util;
using System;

namespace Kingdee.BOS.Core.Metadata.FormValidationElement
{
    /// <summary>
    /// 预算控制基础校验类
    /// </summary>
    [Serializable]
    public class BudgetCtrlValidation : AbstractValidation
    {
        /// <summary>
        /// 验校类(动态完成)
        /// </summary>
        public override string ValidatorClass
        {
            get
            {
                return "IxbeNo.FIN.BM.App.Core.BudgetCtrl.BudgetCtrlValidator,IxbeNo.FIN.BM.App.Core";
            }
        }

    }

}
