using System.Collections.Generic;

namespace Kingdee.BOS.Core.Base.Organization.PlugIn
{
    /// <summary>
    /// 校验后委托
    /// </summary>
    public delegate void AfterValidationDelegate(List<ChangeOrgResult> changeOrgs, string plugIn);
}
