/*
 * Plain response shape: an error code and message, a request id and a status flag, and a nested
 * data object holding the model value and reference information.
 */
namespace Kingdee.BOS.AI
{
    public class CosmicGPTResp
    {
        public string errCode { get; set; }

        public string errMsg { get; set; }

        public string requestId { get; set; }

        public bool status { get; set; }

        public CosmicGPTRespData data { get; set; }
    }

    public class CosmicGPTRespData
    {
        public string llmValue { get; set; }

        public string referenceInfos { get; set; }
    }
}
