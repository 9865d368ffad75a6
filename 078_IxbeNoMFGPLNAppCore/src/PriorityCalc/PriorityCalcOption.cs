/*
 * Holds the inputs for one priority run: lookup maps filled once per batch, and per-entry values
 * that the caller overwrites before each engine run. The constructor sets the priority property
 * name, stores the date and creates the org, quantity and time maps empty. The customer, material
 * and parameter maps and PriorityParamTimePt stay null until the caller assigns them.
 */
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.Collections.Generic;

namespace IxbeNo.MFG.PLN.App.Core.PriorityCalc
{
    /// <summary>
    /// 优先级计算选项
    /// </summary>
    public class PriorityCalcOption
    {
        /// <summary>
        /// 当前计算的订单的分录
        /// </summary>
        public DynamicObject OrderEntry { get; set; }
        /// <summary>
        /// Set to "Priority" by the constructor.
        /// </summary>
        public string PriorityFieldProp { get; set; }
        public Dictionary<long, bool> DctIsCalcOrgPress { get; set; }
        public Dictionary<long, decimal> DctOrgWeight { get; set; }
        public Dictionary<long, int> DctOrgFactor { get; set; }
        /// <summary>
        /// Filled from customer factors for sales orders and forecasts; production orders get an
        /// empty map.
        /// </summary>
        public Dictionary<long, int> DctCustPriority { get; set; }
        public Dictionary<long, bool> DctIsCalcQtyPress { get; set; }
        public Dictionary<long, decimal> DctQtyWeight { get; set; }
        public Dictionary<long, bool> DctIsCalcTimePress { get; set; }
        public Dictionary<long, decimal> DctTimeWeight { get; set; }
        /// <summary>
        /// Priority parameters read for the current date; PriorityParamTimePt is picked from these.
        /// </summary>
        public Dictionary<long, DynamicObject> DctProprityDatas { get; set; }
        //物料优先级系数
        public Dictionary<long, DynamicObject> DctMtrlFactorDatas { get; set; }
        /// <summary>
        /// Null when no parameter has PARAMTYPE "1" with ISGENERALPARAM true.
        /// </summary>
        public DynamicObject PriorityParamTimePt { get; set; }
        public DateTime CurrDate { get; set; }
        /// <summary>
        /// OrgId through Qty are overwritten for each entry before Run, so after a batch they hold
        /// the last entry's values.
        /// </summary>
        public long OrgId { get; set; }
        public long CustomerId { get; set; }
        public long MaterialId { get; set; }
        public DateTime DemandDate { get; set; }
        public decimal Qty { get; set; }

        /// <summary>
        /// Neither the constructor nor the services assign these six, so they start at zero.
        /// </summary>
        public int CustomerOrOrgFactor { get; set; }
        public decimal CustomerOrOrgWeight { get; set; }
        public int TimeFactor { get; set; }
        public decimal TimeWeight { get; set; }
        public int QtyFactor { get; set; }
        public decimal QtyWeight { get; set; }

        public PriorityCalcOption(DateTime currDate)
        {
            this.PriorityFieldProp = "Priority";
            this.DctIsCalcQtyPress = new Dictionary<long, bool>();
            this.DctQtyWeight = new Dictionary<long, decimal>();
            this.DctIsCalcOrgPress = new Dictionary<long, bool>();
            this.DctOrgWeight = new Dictionary<long, decimal>();
            this.DctOrgFactor = new Dictionary<long, int>();
            this.DctIsCalcTimePress = new Dictionary<long, bool>();
            this.DctTimeWeight = new Dictionary<long, decimal>();
            this.CurrDate = currDate;
        }
    }
}
