/*
 * Serializable outcome of a repair run: an overall description and integer status plus one
 * ItemRepairResult per repaired item, the list starting empty from the constructor.
 */
using Kingdee.BOS.BusinessEntity.CloudHealthCenter;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.BusinessEntity.CloudHealthCenter.Detection
{
    [Serializable]

    public class  SystemRepairResult
    {

        public SystemRepairResult()
        {
            Items = new List<ItemRepairResult>();
        }

        /// <summary>
        /// 修正描述
        /// </summary>
        public string Desc { get; set; }

        /// <summary>
        /// 修正状态（成功，失败）
        /// </summary>
        public int Status { get; set; }

        public List<ItemRepairResult> Items { get; set; }
    }
}
