/*
 * Inputs for sending a verification message: product instance code, template type and id, receiver
 * address and an integer country code.
 */
namespace Kingdee.BOS.BusinessEntity.ForgetPassword
{
    public class MsgVerficationInfo
    {
        public string prod_inst_code { get; set; }
        public int TemplateType { get; set; }
        public int TemplateId { get; set; }
        public string ReciverAddress { get; set; }
        
        public int countryCode { get; set; }
    }
}
