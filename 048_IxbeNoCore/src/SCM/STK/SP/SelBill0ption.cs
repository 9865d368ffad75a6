/*
 * Serializable carrier of select-bill options: two BOM expansion table names, the selected rows as
 * DynamicObjects, a form id and SimpleMoEntry items.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.Core.SCM.STK.SP
{
    /// <summary>
    /// 选单通用参数
    /// </summary>
    [Serializable]
    public class SelBill0ption
    {
        public string BomExpandHeadTableName { get; set; }
        public string BomExpandTableName { get; set; }
        public List<DynamicObject> ListSelRows { get; set; }
        public string FormId { get; set; }

        public List<SimpleMoEntry> SimpleMoEntry { get; set; }
    }
}
