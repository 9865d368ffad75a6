/*
 * Sync API reply: a status code, a message and a typed SynchroInformationData body.
 */
namespace Kingdee.BOS.BusinessEntity.InformationCenter.InformationPlatform
{
    public class ApiReturn
    {
        public int Code { get; set; } // 状态码，
        public string Message { get; set; } // 消息内容
        public SynchroInformationData Data { get; set; } // 数据体
    }
}
