/*
 * Plain request shape for a GPT call: a streaming flag, prompt number, input text, variable map,
 * repository ids and a top-K count.
 */
using System.Collections.Generic;

namespace Kingdee.BOS.AI
{
    public class CosmicGPTReq
    {
        public bool stream { get; set; }

        public string promptNumber { get; set; }

        public string input { get; set; }

        public Dictionary<string, string> varParams { get; set; }

        public List<long> repoIds { get; set; }

        public int useKnowledgeTopK { get; set; }
    }
}
