namespace Kingdee.BOS.BusinessEntity
{
    /// <summary>
    /// 用户注册配置
    /// </summary>
    public class UserRegConfig
    {
    }
}
