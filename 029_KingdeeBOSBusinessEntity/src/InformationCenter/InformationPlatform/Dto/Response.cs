/*
 * API reply whose Data is a raw string, which callers must parse themselves.
 */
namespace Kingdee.BOS.BusinessEntity.InformationCenter.InformationPlatform.Dto
{
    public class Response
    {
        public int Code { get; set; }

        public string Message { get; set; }

        public string Data { get; set; }

        public Response() { }
    }
}
