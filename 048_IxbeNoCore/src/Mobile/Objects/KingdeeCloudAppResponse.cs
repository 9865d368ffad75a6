/*
 * Response envelope: result code, message text and an AES-encrypted JSON payload.
 */
namespace IxbeNo.Core.Mobile.Objects
{
    public class KingdeeCloudAppResponse
    {
        //响应码，成功=0
        public int ErrCode { set; get; }

        //响应描述
        public string ErrMsg { set; get; }

        //返回业务参数json格式，AES加密, 默认UTF8编码的字符串
        public string Data { set; get; }
    }
}
