/*
 * Builds the JSON for status tracker entries. The base writes key and name. Each subclass calls it
 * first, then adds its own members plus a type marker: 0 for a node with title and date, 1 for a
 * process item.
 */
using System;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.Core.Objects.ControlDataObject
{
    [Serializable]
    public class StatusTrackerItem
    {
        [SimpleProperty]
        public string Key { get; set; }

        [SimpleProperty]
        public string Name { get; set; }

        /// <summary>
        /// Virtual so that each subclass extends, rather than replaces, the base keys by calling
        /// base.ToJson first.
        /// </summary>
        public virtual JSONObject ToJson()
        {
            JSONObject json = new JSONObject();
            json.Put("key", this.Key);
            json.Put("name", this.Name);
            return json;
        }
    }

    [Serializable]
    public class StatusNodeItem : StatusTrackerItem
    {
        [SimpleProperty]
        public string Title { get; set; }

        [SimpleProperty]
        public DateTime Date { get; set; }

        public override JSONObject ToJson()
        {
            JSONObject json = base.ToJson();
            json.Put("title", this.Title);
            json.Put("date", this.Date);
            json.Put("type", 0);
            return json;
        }
    }

    [Serializable]
    public class StatusProcessItem : StatusTrackerItem
    {
        public override JSONObject ToJson()
        {
            JSONObject json = base.ToJson();
            json.Put("type", 1);
            return json;
        }
    }
}
