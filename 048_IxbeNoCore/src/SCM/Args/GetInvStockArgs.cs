/*
 * Serializable request for stock availability: the bill's form ID and entity, the rows to query
 * and two behavior flags.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Core.Metadata.BusinessService;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.Core.SCM.Args
{
    [Serializable]
    public class GetInvStockArgs
    {
        private List<GetInvStockDetailArg> _stockDetailArg;
        /// <summary>
        /// 待查可用量的单据体行集合
        /// </summary>
        public List<GetInvStockDetailArg> StockDetailArg
        {
            get
            {
                // Lazily creates an empty list on first read, so the getter never returns null,
                // even after StockDetailArg is set to null.
                if (this._stockDetailArg == null)
                    this._stockDetailArg = new List<GetInvStockDetailArg>();
                return this._stockDetailArg;
            }
            set { this._stockDetailArg = value; }
        }
        /// <summary>
        /// 业务单据FormId
        /// </summary>
        public string BillFormId { get; set; }
        public DynamicObject BillEntity { get; set; }
        /// <summary>
        /// service is a public field, not a property, and starts null.
        /// </summary>
        public GetInvStockBusinessServiceMeta service;
        /// <summary>
        /// 非必要时保留
        /// </summary>
        public bool FilterBlankMto { get; set; }
        /// <summary>
        /// 临时变更，暂定参数
        /// </summary>
        public bool WeakReserveIsEffective { get; set; }
    }
}
