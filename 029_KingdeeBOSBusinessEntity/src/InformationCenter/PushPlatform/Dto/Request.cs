/*
 * Bundles a category, the caller's Context, a host name, a path and JSON parameters for one push
 * platform request.
 */
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.BusinessEntity.InformationCenter.PushPlatform.Dto
{
    public class Request
    {
        public Category Category { get; set; }

        public Context Context { get; set; }

        public string Hostname { get; set; }

        public string Path { get; set; }

        public JSONObject Parameters { get; set; }
    }
}
