/*
 * Serializable parameters naming a list of entry ids, a priority-order string and a source form
 * id; no defaults are set, so every member starts null.
 */
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.Collections.Generic;

namespace IxbeNo.Core.MFG.SUB.ParamOption
{
    [Serializable]
    public class SubReserveOption
    {
        /// <summary>
        /// 委外订单分录Id
        /// </summary>
        public List<Int64> subEntryIds { get; set; }

        /// <summary>
        /// 待保存的计划跟踪号
        /// </summary>
        public string priorityorder { get; set; }

        /// <summary>
        /// 保留单据的ID
        /// </summary>
        public string SourceFormId { get; set; }
    }
}
