namespace Kingdee.BOS.BusinessEntity.VelvaLia
{
    /// <summary>
    /// 范围类型
    /// </summary>
    public enum ScopeType
    {
        /// <summary>
        /// 权限计算在应用里
        /// </summary>
        App=0,
        /// <summary>
        /// 权限计算在团队中
        /// </summary>
        Team=1,
        /// <summary>
        /// 权限计算在应用分组之间
        /// </summary>
        ResGroupSecret=2
    }
    /// <summary>
    /// 权限类型
    /// </summary>
    public enum SecretType
    {
        /// <summary>
        /// 只读权限
        /// </summary>
        ReadOnly=0,
        /// <summary>
        /// 读写权限
        /// </summary>
        ReadAndWrite=1,
        /// <summary>
        /// Values 2 to 8 continue the numbering, leaving no gap before SSOInfo = 9.
        /// </summary>
        SingIn=2,
        TimeHelp=3,
        FileUpLoad=4,
        Meeting=5,
        LinkApp=6,
        IGaldeRo=7,
        /// <summary>
        /// 8, the last value before SSOInfo.
        /// </summary>
        Linkspace=8,
        /// <summary>
        /// SSO登陆信息
        /// </summary>
        SSOInfo = 9
    }
}
