/*
 * Response shape for opening the service: a success flag, error text and a numeric error code.
 */
namespace Kingdee.BOS.BusinessEntity.XunTong
{
    public class ERPServiceOpenResponseInfo
    {
        public bool success { get; set; }  //true/false
        public string error { get; set; }
        public int errorCode { get; set; }

    }
}
