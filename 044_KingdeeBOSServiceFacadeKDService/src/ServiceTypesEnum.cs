namespace Kingdee.BOS.ServiceFacade.KDServiceFx
{
    /// <summary>
    /// 服务种类（KDServiceAttribute.ServiceType）；no member is named by any caller.
    /// </summary>
    public enum ServiceTypes
    {
    }
}
