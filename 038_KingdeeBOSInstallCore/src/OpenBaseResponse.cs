/*
 * Plain response shape holding a code, a message text and an untyped data payload.
 */
namespace Kingdee.BOS.Install.Core
{
    public class OpenBaseResponse
    {
        public string Code { get; set; }
        public string Msg { get; set; }
        public object Data { get; set; }
    }
}
