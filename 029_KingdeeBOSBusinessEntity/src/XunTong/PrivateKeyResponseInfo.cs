/*
 * Key response with success flag, error text and code, where data is a string; PrivateKeyInfo
 * pairs an eid with its key.
 */
namespace Kingdee.BOS.BusinessEntity.XunTong
{
    public class PrivateKeyResponseInfo
    {
        public bool success { get; set; }  //true/false
        public string error { get; set; }
        public int errorCode { get; set; }
        public string data { get; set; }
    }
    public class PrivateKeyInfo
    {
        public string eid { get; set; }
        public string key { get; set; }
    }
}
