/*
 * Describes how one rebate setting column maps onto a bill: its form, table, alias, column and ORM
 * or entity keys, all as strings.
 */
using System;

namespace IxbeNo.Core.SCM.RPM
{
    [Serializable]
    public class RebateBillSetEntryInfo
    {
        /// <summary>
        /// Every member is a string auto-property, null until set.
        /// </summary>
        public string formId { get; set; }
        public string billTableName { get; set; }
        public string billTableIdColumn { get; set; }
        public string billTableAlias { get; set; }
        public string columnKey { get; set; }
        public string billColumnName { get; set; }
        public string billColumnOrmKey { get; set; }
        public string billColumnEntityKey { get; set; }
        public string billEntityKey { get; set; }
        public string billColumnTable { get; set; }
        public string billColumnTableSuffiex { get; set; }
        public string billColumnTableAlias { get; set; }
        public string billColumnTableFid { get; set; }
    }
}
