using System.Collections.Generic;

namespace Kingdee.BOS.App.Data
{
    /// <summary>An id (e.g. a form id) with the entry ids gathered under it.</summary>
    public class IdListData
    {
        public IdListData()
        {
            this.EntryIds = new List<long>();
        }

        public IdListData(string id) : this()
        {
            this.Id = id;
        }

        public string Id { get; set; }

        public List<long> EntryIds { get; private set; }
    }
}
