namespace Kingdee.BOS.Core.Bill
{
    /// <summary>
    /// 自定义参数名
    /// </summary>
    public static class CustomParameterName
    {
        /// <summary>
        /// 是否校验创建组织与用户组织
        /// </summary>
        public const string IsCheckCreateOrgAndUserOrg = "IsCheckCreateOrgAndUserOrg";
    }
}
