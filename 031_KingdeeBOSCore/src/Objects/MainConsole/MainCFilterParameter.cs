/*
 * Holds the filter settings for main-console permission checks: a permission item id, a subsystem
 * id and an organization-filter flag.
 */
using Kingdee.BOS.Core.Metadata;
using Newtonsoft.Json;

namespace Kingdee.BOS.Core.Objects.MainConsole
{
    public class MainCFilterParameter
    {

         /// <summary>
         /// Starts strSubSystemId as empty text and isOrgFilter as false, while permissionItemId
         /// stays null.
         /// </summary>
         public MainCFilterParameter()
        {
            strSubSystemId = "";
            isOrgFilter = false;
        }
        public string permissionItemId { get; set; }
        public string strSubSystemId { get; set; }
        public bool isOrgFilter { get; set; }
    }
}
