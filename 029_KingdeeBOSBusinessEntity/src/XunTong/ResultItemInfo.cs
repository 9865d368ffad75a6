/*
 * One result row: an item id, a numeric message code and the message text.
 */
namespace Kingdee.BOS.BusinessEntity.XunTong
{
    /// <summary>
    /// 消息返回实体对象
    /// </summary>
    public class ResultItemInfo
    {
        public string id { get; set; }
        public int msgCode { get; set; }
        public string msg { get; set; }
    }
}
