/*
 * Pairs one forecast row with one covering row. The constructor copies identifiers and units from
 * both WriteOffObject values and sets the linked quantity to the smaller of their surplus
 * quantities. ParseToDynamicObject writes those values into a new row of a given type. Values are
 * copied at construction, so later changes to either object do not reach the relation.
 */
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using System;

namespace IxbeNo.MFG.PLN.App.Core.WriteOff
{
    /// <summary>
    /// ForecastQty, WriteOffQty, WriteOffPerson and WriteOffTime are neither set by the constructor
    /// nor written out by ParseToDynamicObject.
    /// </summary>
    public class WriteOffRelation
    {
        /// <summary>
        /// 预测单据标识
        /// </summary>
        public string ForecastFormId { get; set; }

        /// <summary>
        /// 覆盖单据标识
        /// </summary>
        public string WriteOffFormId { get; set; }

        /// <summary>
        /// 预测单ID
        /// </summary>
        public long ForecastBillId { get; set; }

        /// <summary>
        /// 预测单体ID
        /// </summary>
        public long ForecastEntryId { get; set; }

        /// <summary>
        /// 覆盖单ID
        /// </summary>
        public long WriteOffBillId { get; set; }

        /// <summary>
        /// 覆盖单体ID
        /// </summary>
        public long WriteOffEntryId { get; set; }

        /// <summary>
        /// 预测单号
        /// </summary>
        public string ForecastBillNo { get; set; }

        /// <summary>
        /// 覆盖单号
        /// </summary>
        public string WriteOffBillNo { get; set; }

        /// <summary>
        /// 预测单体行号
        /// </summary>
        public int ForecastBillSeq { get; set; }

        /// <summary>
        /// 覆盖单体行号
        /// </summary>
        public int WriteOffBillSeq { get; set; }

        /// <summary>
        /// 基本单位ID
        /// </summary>
        public long BaseUnitId { get; set; }


        /// <summary>
        /// 基本单位数量
        /// </summary>
        public decimal BaseQty { get; set; }

        /// <summary>
        /// 预测单单位Id
        /// </summary>
        public long ForecastUnitId { get; set; }


        /// <summary>
        /// 预测单数量
        /// </summary>
        public decimal ForecastQty { get; set; }

        /// <summary>
        /// 覆盖单单位ID
        /// </summary>
        public long WriteOffUnitId { get; set; }


        /// <summary>
        /// 覆盖单数量
        /// </summary>
        public decimal WriteOffQty { get; set; }

        /// <summary>
        /// 物料Id
        /// </summary>
        public long MaterialId { get; set; }
        
        /// <summary>
        /// 覆盖人
        /// </summary>
        public long WriteOffPerson { get; set; }

        /// <summary>
        /// 覆盖时间
        /// </summary>
        public DateTime WriteOffTime { get; set; }

        /// <summary>
        /// forecastBill supplies the forecast side and the base unit, and writeOffBill supplies the
        /// covering side and MaterialId; a null argument throws NullReferenceException.
        /// </summary>
        public WriteOffRelation(WriteOffObject forecastBill, WriteOffObject writeOffBill)
        {
            this.ForecastFormId = forecastBill.FormId;
            this.ForecastBillId = forecastBill.BillId;
            this.ForecastEntryId = forecastBill.EntryId;
            this.ForecastBillNo = forecastBill.BillNo;
            this.ForecastBillSeq = forecastBill.BillSeq;
            this.ForecastUnitId = forecastBill.UnitId;
            this.WriteOffFormId = writeOffBill.FormId;
            this.WriteOffBillId = writeOffBill.BillId;
            this.WriteOffEntryId = writeOffBill.EntryId;
            this.WriteOffBillNo = writeOffBill.BillNo;
            this.WriteOffBillSeq = writeOffBill.BillSeq;
            this.WriteOffUnitId = writeOffBill.UnitId;
            this.MaterialId = writeOffBill.MaterialId;
            this.BaseUnitId = forecastBill.BaseUnitId;
            // Takes the smaller surplus: a forecast with 50 left against an order with 30 left
            // gives 30; on a tie writeOffBill's value is used, which is the same number.
            this.BaseQty = forecastBill.SurplusBaseQty >= writeOffBill.SurplusBaseQty ? writeOffBill.SurplusBaseQty : forecastBill.SurplusBaseQty;
        }

        /// <summary>
        /// The given type must define every property named below; reference ids go into the fields
        /// ending in _Id as plain long values.
        /// </summary>
        public DynamicObject ParseToDynamicObject(DynamicObjectType type)
        {
            DynamicObject ret = new DynamicObject(type);
            ret["ForecastFormId_Id"] = this.ForecastFormId;
            ret["ForecastBillId"] = this.ForecastBillId;
            ret["ForecastEntryId"] = this.ForecastEntryId;
            ret["ForecastBillNo"] = this.ForecastBillNo;
            ret["ForecastBillSeq"] = this.ForecastBillSeq;
            ret["ForecastUnitID_Id"] = this.ForecastUnitId;
            ret["WriteOffFormId_Id"] = this.WriteOffFormId;
            ret["WriteOffBillId"] = this.WriteOffBillId;
            ret["WriteOffEntryId"] = this.WriteOffEntryId;
            ret["WriteOffBillNo"] = this.WriteOffBillNo;
            ret["WriteOffBillSeq"] = this.WriteOffBillSeq;
            ret["WriteOffUnitID_Id"] = this.WriteOffUnitId;
            ret["MaterialId_Id"] = this.MaterialId;
            ret["BaseUnitID_Id"] = this.BaseUnitId;
            // Only values set by the constructor are written, and BaseQty is the only quantity
            // among them.
            ret["BaseQty"] = this.BaseQty;
            return ret;
        }

    }
}
