/*
 * Holds one line of a period-end transfer: the period-end bill it came from, the return bill and
 * BOM entry it refers to, the material, lot, quantity, stock location and ownership, and the
 * production, expiry and transfer dates.
 */
using Kingdee.BOS.Orm.DataEntity;
using System;

namespace IxbeNo.Core.MFG.SUB.ParamOption
{
    public class SUBMonTransOption
    {
        /// <summary>
        /// DateTime is a value type, so unset dates here read as DateTime.MinValue, not null.
        /// </summary>
        public DateTime  produceDate { get; set; }
        public DateTime expiryDate { get; set; }
        /// <summary>
        /// 来源文件体标识
        /// </summary>
        public long subMonEndBillSeq { get; set; }
        /// <summary>
        /// 来源文件编号
        /// </summary>
        public string subMonEndBillNo { get; set; }
        /// <summary>
        /// 来源文件体内码
        /// </summary>
        public long subMonEndBillEntryId { get; set; }
        /// <summary>
        /// 来源文件内码
        /// </summary>
        public long subMonEndBillId { get; set; }
        /// <summary>
        /// 批号
        /// </summary>
        public long lotId { get; set; }        
        public long ppBomEntryId { get; set; }
        public long ppBomId { get; set; }
        public string retBillNo { get; set; }
        /// <summary>
        /// 源单行号
        /// </summary>
        public int retBillSeq { get; set; }
        /// <summary>
        /// 退料单内码
        /// </summary>
        public long retId { get; set; }
        /// <summary>
        /// 退料单体内码
        /// </summary>
        public long retEntryId { get; set; }
        /// <summary>
        /// lotText is an object next to the numeric lotId, so callers convert it before use.
        /// </summary>
        public object lotText { get; set; }
        public decimal baseQty { get; set; }
        public long stockId { get; set; }
        public long stockLocId { get; set; }
        public long materilId { get; set; }
        /// <summary>
        /// Code that binds by property name must use the exact names srcbizentryid, transInDaTe and
        /// transOutDaTe as written.
        /// </summary>
        public long srcbizentryid { get;set; }        
        public string transInBillNo { get; set; }
        public int transInBillSeq { get; set; }
        public string billName { get; set; }
        public long baseUnitId { get; set; }
        public long unitId { get; set; }
        public long bomId { get; set; }
        public long auxpropId { get; set; }
        public string mtono { get; set; }
        public long ownerId { get; set; }
        public string ownerTypeId { get; set; }
        public long keeperId { get; set; }
        public string keeperTypeId { get; set; }
        public DateTime transInDaTe { get; set; }
        public DateTime transOutDaTe { get; set; }
    };

}
