/*
 * Request body shape with five string fields, each preset to an empty string by the constructor so
 * none starts as null.
 */
namespace Kingdee.BOS.Install.Core
{
    public class CommonHttpRequest
    {
        public CommonHttpRequest()
        {
            this.Identity = "";
            this.TimeStamp = "";
            this.Data = "";
            this.Tcode = "";
            this.SignData = "";

        }

        public string Identity { get; set; }
        public string TimeStamp { get; set; }
        public string Data { get; set; }
        public string Tcode { get; set; }
        public string SignData { get; set; }

    }
}
