/*
 * Both ids are strings here, unlike the int sid in CloudSMSSignApproveInfo.
 */
namespace Kingdee.BOS.BusinessEntity.CloudPlatform.SMS
{
    public class CloudSMSSignAndModInfo //创建短信签名申请模板失败时 返回的短信签名Id 和 模板编号
    {
        public string sid { get; set; }

        public string mid { get; set; }
    }
}
