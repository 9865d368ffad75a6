namespace Kingdee.BOS.BusinessEntity.ThirdSystem
{
    /// <summary>
    /// 第三方系统的签名数据（验证签名用）
    /// </summary>
    public class ThirdPartySystemInfo
    {
    }
}
