/*
 * Response for an org import: success flag, error text and code, with per-item results inside
 * data.
 */
namespace Kingdee.BOS.BusinessEntity.XunTong
{
    public class OrgImportResponseInfo
    {
        public OrgImprotResultInfo data { get; set; }
        public string error { get; set; }
        public int errorCode { get; set; }
        public bool success { get; set; }
    }
}
