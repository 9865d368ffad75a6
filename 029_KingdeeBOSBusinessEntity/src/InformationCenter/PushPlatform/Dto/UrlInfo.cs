/*
 * Link descriptor made of three strings: code_param, value and client_id.
 */
namespace Kingdee.BOS.BusinessEntity.InformationCenter.PushPlatform.Dto
{
    public class UrlInfo
    {
        public string code_param { get; set; }

        public string value { get; set; }

        public string client_id { get; set; }
    }
}
