/*
 * Serializable pair of a source bill key and a book ID, both strings, null by default.
 */
using System;

namespace IxbeNo.FIN.Core
{
    /// <summary>
    /// 记录模板，业务单据与会计账簿三者关联的唯一性
    /// </summary>
    [Serializable]
    public class TemplateBillKey
    {
        public string SourceBillKey { get; set; }

        /// <summary>
        /// 核算会计账簿ID
        /// </summary>
        public string BookID { get; set; }
    }
}
