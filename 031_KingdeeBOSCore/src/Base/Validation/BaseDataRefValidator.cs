using Kingdee.BOS.Core.Metadata.FormValidationElement;
using System;

namespace Kingdee.BOS.Core.Base.Validation
{
    /// <summary>
    /// 基础资料被引用检查（元数据中的校验规则；DomainModleDcxmlBinder 按类型注册）。Only the class name of the
    /// validator that does the work is declared here; it follows the platform's validator naming.
    /// </summary>
    [Serializable]
    public class BaseDataRefValidator : AbstractValidation
    {
        public override string ValidatorClass
        {
            get
            {
                return "Kingdee.BOS.App.Core.Validation.BaseDataRefValidator,Kingdee.BOS.App.Core";
            }
        }
    }
}
