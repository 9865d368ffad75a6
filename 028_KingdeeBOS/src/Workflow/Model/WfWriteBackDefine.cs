/*
 * Bundles five key strings, for user, opinion, item, time and node name, which are passed together
 * when the object is built.
 */
namespace Kingdee.BOS.Workflow.Model
{
    public class WfWriteBackDefine
    {
        public string UserKey { get; set; }
        public string OptionKey { get; set; }
        public string ItemKey { get; set; }
        public string TimeKey { get; set; }
        public string NodeNameKey { get; set; }

        /// <summary>
        /// Stores each argument unchanged in the matching property and does no null or duplicate
        /// checks; the properties can still be set later.
        /// </summary>
        public WfWriteBackDefine(string userKey, string optionKey, string itemKey, string timeKey, string nodeNameKey)
        {
            this.UserKey = userKey;
            this.OptionKey = optionKey;
            this.ItemKey = itemKey;
            this.TimeKey = timeKey;
            this.NodeNameKey = nodeNameKey;
        }

    
    }
}
