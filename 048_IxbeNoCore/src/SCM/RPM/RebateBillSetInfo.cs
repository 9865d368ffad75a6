/*
 * Describes a bill's rebate setting: its form, table, selected fields, priority and link table,
 * together with its column entries.
 */
using System;
using System.Collections.Generic;

namespace IxbeNo.Core.SCM.RPM
{
    [Serializable]
    public class RebateBillSetInfo
    {
        public string formId { get; set; }
        public string billTableName { get; set; }
        public string billTableIdColumn { get; set; }
        public string billTableAlias { get; set; }
        public string selectFields { get; set; }
        public string priority { get; set; }
        public string linkTable { get; set; }
        /// <summary>
        /// The list and the keyed dictionary are separate collections, both null until assigned;
        /// nothing here keeps their contents consistent.
        /// </summary>
        public List<RebateBillSetEntryInfo> entryInfos { get; set; }
        public Dictionary<string, RebateBillSetEntryInfo> entryDic { get; set; }
    }
}
