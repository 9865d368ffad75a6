// Stand-in for the XunTong open-API client (Kingdee.XT.Open): the cloud service it signs requests for is
// not reachable from here, so person look-ups find nobody. Called members only (005 Mobile/MobileXTProvider.cs).
using Kingdee.XT.Open.Result;

namespace Kingdee.XT.Open
{
    public class OpenAccessHelper
    {
        public OpenAccessHelper(string eid, string privateKeyPath, string serviceUrl)
        {
            Eid = eid;
            PrivateKeyPath = privateKeyPath;
            ServiceUrl = serviceUrl;
        }

        public string Eid { get; private set; }

        public string PrivateKeyPath { get; private set; }

        public string ServiceUrl { get; private set; }

        /// <summary>
        /// Looks people up by type and ids on the open-API service. No service stands behind this
        /// stand-in, so there is no answer (null); the caller then returns an empty list.
        /// </summary>
        public PersonResult GetPerson(int type, string[] ids)
        {
            return null;
        }
    }
}
