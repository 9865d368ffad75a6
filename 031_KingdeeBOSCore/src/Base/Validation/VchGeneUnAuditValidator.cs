using Kingdee.BOS.Core.Metadata.FormValidationElement;
using System;

namespace Kingdee.BOS.Core.Base.Validation
{
    /// <summary>
    /// 已生成凭证的单据反审核检查（元数据中的校验规则；DomainModleDcxmlBinder 按类型注册）。Only the class name of the
    /// validator that does the work is declared here; it follows the platform's validator naming.
    /// </summary>
    [Serializable]
    public class VchGeneUnAuditValidator : AbstractValidation
    {
        public override string ValidatorClass
        {
            get
            {
                return "Kingdee.BOS.App.Core.Validation.VchGeneUnAuditValidator,Kingdee.BOS.App.Core";
            }
        }
    }
}
