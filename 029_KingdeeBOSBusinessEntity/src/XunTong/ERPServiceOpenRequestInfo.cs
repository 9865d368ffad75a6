/*
 * Request body for opening the service, carrying only the eid and sn strings.
 */
namespace Kingdee.BOS.BusinessEntity.XunTong
{
    /// <summary>
    /// 服务开启
    /// </summary>
    public class ERPServiceOpenRequestInfo
    {
        public string eid { get; set; }
        public string sn { get; set; }
    }
}
