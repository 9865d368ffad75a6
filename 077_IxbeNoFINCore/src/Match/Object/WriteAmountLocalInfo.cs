using System;

namespace IxbeNo.FIN.Core.Match.Object
{
    /// <summary>
    /// Names the header and entry tables, their ID columns, the form and the amount field, which
    /// together locate where a matched amount is written back.
    /// </summary>
    public class WriteAmountLocalInfo
    {
        /// <summary>
        /// 表体名称
        /// </summary>
        public string tableEntryName{ get; set; }

        /// <summary>
        /// 表头名称
        /// </summary>
        public string tableTitleName { get; set; }

        /// <summary>
        /// 表头ID
        /// </summary>
        public string tableFId { get; set; }

        /// <summary>
        /// 表体ID
        /// </summary>
        public string tableEntryFentryId { get; set; }

        /// <summary>
        /// 表单标识
        /// </summary>
        public string fformId { get; set; }

        /// <summary>
        /// 字段名
        /// </summary>
        public string famount { get; set; }
    }
}
