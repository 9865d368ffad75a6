/*
 * Wraps one forecast or demand row, held as a DynamicObject, in typed fields. Parse reads each
 * field from the row. The MasterId, WriteOffBaseQty and WriteOffResultBaseQty setters write their
 * value back into the row, so the row and the object agree on those fields. SurplusBaseQty derives
 * the amount still to cover from BaseQty and WriteOffBaseQty.
 */
using System;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.MFG.PLN.App.Core.WriteOff
{
    /// <summary>
    /// 覆盖单据对象
    /// </summary>
    public class WriteOffObject
    {
        /// <summary>
        /// Backing fields for the three write-through properties; the getters read these fields,
        /// not DataEntity.
        /// </summary>
        private long _masterId;
        private decimal _writeOffBaseQty;
        private decimal _writeOffResultBaseQty;

        /// <summary>
        /// 单据完整数据
        /// </summary>
        public DynamicObject DataEntity { get; set; }

        /// <summary>
        /// 单据表单标识
        /// </summary>
        public string FormId { get; set; }

        /// <summary>
        /// 单据类型
        /// A-预测  或  B-需求
        /// </summary>
        public string BillCategory { get; set; }

        /// <summary>
        /// 单据ID
        /// </summary>
        public long BillId { get; set; }

        /// <summary>
        /// 单据行ID
        /// </summary>
        public long EntryId { get; set; }

        /// <summary>
        /// 单据号
        /// </summary>
        public string BillNo { get; set; }

        /// <summary>
        /// 单据行序
        /// </summary>
        public int BillSeq { get; set; }

        /// <summary>
        /// 需求组织
        /// </summary>
        public long DemandOrgId { get; set; }

        /// <summary>
        /// 货源组织
        /// </summary>
        public long SupplyOrgId { get; set; }

        /// <summary>
        /// 客户
        /// </summary>
        public long CustId { get; set; }

        /// <summary>
        /// 客户主ID
        /// </summary>
        public long CustMasterId { get; set; }

        /// <summary>
        /// 物料ID
        /// </summary>
        public long MaterialId { get; set; }

        /// <summary>
        /// 物料主ID
        /// </summary>
        public long MasterId
        {
            get { return _masterId; }
            // Writes through to DataEntity, so DataEntity must be set first or this throws
            // NullReferenceException.
            set { _masterId = value; this.DataEntity["MaterialMasterId_Id"] = value; }
        }

        /// <summary>
        /// MTO号
        /// </summary>
        public string MtoNo { get; set; }

        /// <summary>
        /// 单位ID
        /// </summary>
        public long UnitId { get; set; }

        /// <summary>
        /// 基本单位ID
        /// </summary>
        public long BaseUnitId { get; set; }

        /// <summary>
        /// 需求日期
        /// </summary>
        public DateTime ReqDate { get; set; }

        /// <summary>
        /// 预测开始日期
        /// </summary>
        public DateTime StartDate { get; set; }

        /// <summary>
        /// 预测结束日期
        /// </summary>
        public DateTime EndDate { get; set; }

        /// <summary>
        /// 基本单位数量
        /// </summary>
        public decimal BaseQty { get; set; }

        /// <summary>
        /// 基本单位执行数量
        /// </summary>
        public decimal BaseExecQty { get; set; }

        /// <summary>
        /// 已覆盖的基本数量
        /// </summary>
        public decimal WriteOffBaseQty
        {
            // Also writes through to the row's BaseWriteOffQty and changes SurplusBaseQty; for
            // example, BaseQty 70 with 20 written off leaves 50.
            set { this._writeOffBaseQty = value; this.DataEntity["BaseWriteOffQty"] = value; }
            get { return _writeOffBaseQty; }
        }

        /// <summary>
        /// 已覆盖的数量
        /// </summary>
        public decimal WriteOffQty { get; set; }

        /// <summary>
        /// BOM ID
        /// </summary>
        public long BomId { get; set; }

        /// <summary>
        /// BOM 主记录ID
        /// </summary>
        public long BomMasterId { get; set; }

        /// <summary>
        /// 辅助属性ID
        /// </summary>
        public long AuxPropId { get; set; }

        /// <summary>
        /// 产品系列ID
        /// </summary>
        public long ProductLineMasterId { get; set; }

        /// <summary>
        /// 产品系列覆盖数量比
        /// </summary>
        public decimal ProductLineWriteOffScaleQty { get; set; }

        /// <summary>
        /// 不单包装数量
        /// </summary>
        public decimal Saleurnum { get; set; }

        /// <summary>
        /// 单包装数量
        /// </summary>
        public decimal Saleurnom { get; set; }

        /// <summary>
        /// 覆盖人
        /// </summary>
        public long WriteOffPerson { get; set; }

        /// <summary>
        /// 覆盖时间
        /// </summary>
        public DateTime WriteOffTime { get; set; }

        /// <summary>
        /// 剩余数量
        /// </summary>
        public decimal SurplusBaseQty { get { return BaseQty - WriteOffBaseQty; } }

        /// <summary>
        /// 是否仅按照未出库数量计算汇总
        /// </summary>
        public bool UnshippedOnly { get; set; }

        /// <summary>
        /// 是否F-o-P-下推SO
        /// </summary>
        public bool IsFoPushedSo { get; set; }

        /// <summary>
        /// 覆盖完成的数量
        /// </summary>
        public decimal WriteOffResultBaseQty
        {
            // Writes through to BaseWriteOffResultQty; Parse never sets this property, so that row
            // field is left alone until a caller assigns it.
            set { this._writeOffResultBaseQty = value; this.DataEntity["BaseWriteOffResultQty"] = value; }
            get { return _writeOffResultBaseQty; }
        }
        /// <summary>
        /// Builds an object from one row, keeping the row by reference. Convert maps a null field
        /// to 0, an empty string or DateTime.MinValue, and a value it cannot convert throws.
        /// </summary>
        public static WriteOffObject Parse(DynamicObject model)
        {
            WriteOffObject item = new WriteOffObject();

            // Assigned first because the WriteOffBaseQty and MasterId setters below write into
            // DataEntity.
            item.DataEntity = model;
            item.FormId = Convert.ToString(model["RelationFormId_Id"]);
            // Convert.ToString gives an empty string for a null field, so the Equals checks below
            // never see null, and anything but "A" takes the else branches.
            item.BillCategory = Convert.ToString(model["BillCategory"]);
            item.BillId = Convert.ToInt64(model["RelationInterId"]);
            item.EntryId = Convert.ToInt64(model["RelationEntryId"]);
            item.BillNo = Convert.ToString(model["RelationBillNo"]);
            item.BillSeq = Convert.ToInt32(model["RelationEntrySeq"]);
            item.DemandOrgId = Convert.ToInt64(model["DemandOrgId_Id"]);
            item.SupplyOrgId = Convert.ToInt64(model["SupplyOrgId_Id"]);
            item.CustId = Convert.ToInt64(model["CustID_Id"]);
            item.MaterialId = Convert.ToInt64(model["MaterialId_Id"]);
            item.MtoNo = Convert.ToString(model["MtoNo"]);
            item.UnitId = Convert.ToInt64(model["UnitId_Id"]);
            item.BaseUnitId = Convert.ToInt64(model["BaseUnitID_Id"]);
            // Category A rows carry a forecast period, while the others carry a single demand
            // date; the dates not read keep default(DateTime).
            if (item.BillCategory.Equals("A"))
            {
                item.StartDate = Convert.ToDateTime(model["ForecastStartDate"]);
                item.EndDate = Convert.ToDateTime(model["ForecastEndDate"]);
            }
            else
            {
                item.ReqDate = Convert.ToDateTime(model["DemandDate"]);
            }
            // For A the already executed quantity is removed up front, so BaseQty 100 and
            // BaseExecQty 30 give 70; other categories keep the full BaseQty.
            if(item.BillCategory.Equals("A"))
            {
                item.BaseQty = Convert.ToDecimal(model["BaseQty"]) - Convert.ToDecimal(model["BaseExecQty"]);
            }
            else
            {
                item.BaseQty = Convert.ToDecimal(model["BaseQty"]);
            }
            
            // Kept for both categories; for A it is already reflected in BaseQty.
            item.BaseExecQty = Convert.ToDecimal(model["BaseExecQty"]);
            // Also resets the row's BaseWriteOffQty to 0, so SurplusBaseQty starts equal to
            // BaseQty.
            item.WriteOffBaseQty = 0m;
            item.BomId = Convert.ToInt64(model["BomId_Id"]);
            item.AuxPropId = Convert.ToInt64(model["AuxPropId_Id"]);
            // The setter writes the converted value back into the same MaterialMasterId_Id field.
            item.MasterId = Convert.ToInt64(model["MaterialMasterId_Id"]);
            item.ProductLineMasterId = Convert.ToInt64(model["ProductLineMasterId"]);
            item.ProductLineWriteOffScaleQty = Convert.ToDecimal(model["WriteOffScale"]);
            item.UnshippedOnly = Convert.ToBoolean(model["UnshippedOnly"]);
            item.Saleurnom = Convert.ToDecimal(model["SaleURNum"]);
            item.Saleurnum =Convert.ToDecimal( model["SaleURNom"]);
            // WriteOffQty, CustMasterId, BomMasterId, WriteOffPerson, WriteOffTime and
            // IsFoPushedSo are not read here and keep their defaults.
            return item;
        }
    }
}
