/*
 * Holds the field-key settings that an update-lot-master business service uses to find the
 * organization, material, lot, date, quantity and unit values on a bill. The settings come in two
 * shapes: named string properties and a key/value list in FieldList. CollapseFieldMap writes the
 * properties into the list, and ExpendFieldMap reads the list back into the properties in upper
 * case. Because EndInit runs the collapse, the list mirrors the properties after an
 * ISupportInitialize cycle. The constructors seed the properties with defaults, while the filter
 * and stock-direction settings stay outside the map.
 */
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Kingdee.BOS.Core.Metadata.BusinessService
{
    /// <summary>
    /// 更新批号主档业务服务动态类
    /// </summary>
    [Serializable]
    public class UpdateLotMasterBusinessServiceMeta : FormBusinessService, System.ComponentModel.ISupportInitialize
    {
        /// <summary>
        /// 字段映射集合
        /// </summary>
        public List<KeyValue> FieldList { get; set; }

        /// <summary>
        /// 出入库业务单据，用于检查是否有直接下推到仓库的选项=true
        /// </summary>
        [SimpleProperty, DefaultValue("")]
        public string OrderFormId { get; set; }

        /// <summary>
        /// 直接下推到仓库的选项
        /// </summary>
        [SimpleProperty, DefaultValue("")]
        public string StockDirect { get; set; }

        /// <summary>
        /// 过滤条件描述（常用于跨单据带数据）
        /// </summary>
        [SimpleProperty]
        public LocaleValue DirectFilterDescription { get; set; }

        /// <summary>
        /// Follows the .NET ShouldSerialize naming pattern for DirectFilterDescription: it returns
        /// false when the description IsEmpty(), so an empty description is not written out.
        /// </summary>
        private bool ShouldSerializeDirectFilterDescription()
        {
            if (DirectFilterDescription.IsEmpty())
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 过滤条件
        /// </summary>
        [SimpleProperty]
        public virtual string DirectFilter { get; set; }

        /// <summary>
        /// 过滤条件描述（常用于跨单据带数据）
        /// </summary>
        [SimpleProperty]
        public LocaleValue FilterDescription { get; set; }

        /// <summary>
        /// Same rule as for DirectFilterDescription, applied to FilterDescription.
        /// </summary>
        private bool ShouldSerializeFilterDescription()
        {
            if (FilterDescription.IsEmpty())
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 过滤条件（常用于跨单据带数据）
        /// </summary>
        [SimpleProperty]
        public virtual string Filter { get; set; }

        /// <summary>
        /// 启动库存事务日志，是否记录非串号表
        /// </summary>
        [SimpleProperty]
        public bool RecordNSInTrace { get; set; }

        /// <summary>
        /// 使用库存组织
        /// </summary>
        [SimpleProperty, DefaultValue("FSTOCKORGID")]
        public virtual string UseOrgId { get; set; }

        /// <summary>
        /// 物料
        /// </summary>
        [SimpleProperty, DefaultValue("FMATERIALID")]
        public virtual string MaterialId { get; set; }

        /// <summary>
        /// 辅助属性
        /// </summary>
        [SimpleProperty, DefaultValue("FAUXPROPID")]
        public virtual string AuxPropertyId { get; set; }

        /// <summary>
        /// 批号
        /// </summary>
        [SimpleProperty, DefaultValue("FLOT")]
        public virtual string LotId { get; set; }

        /// <summary>
        /// 生产日期
        /// </summary>
        [SimpleProperty, DefaultValue("FPRODUCEDATE")]
        public virtual string ProduceDate { get; set; }

        /// <summary>
        /// 到期日
        /// </summary>
        [SimpleProperty, DefaultValue("FEXPIRYDATE")]
        public virtual string ExpiryDate { get; set; }

        /// <summary>
        /// 供应商
        /// </summary>
        [SimpleProperty, DefaultValue("")]
        public virtual string SupplyId { get; set; }

        /// <summary>
        /// 供应商批号
        /// </summary>
        [SimpleProperty, DefaultValue("")]
        public virtual string SupplyLot { get; set; }

        /// <summary>
        /// 生产部门
        /// </summary>
        [SimpleProperty, DefaultValue("")]
        public virtual string ProduceDeptId { get; set; }

        /// <summary>
        /// 客户
        /// </summary>
        [SimpleProperty, DefaultValue("")]
        public virtual string CustId { get; set; }

        /// <summary>
        /// 单据编号
        /// </summary>
        [SimpleProperty, DefaultValue("FBILLNO")]
        public virtual string BillNo { get; set; }

        /// <summary>
        /// 单据日期
        /// </summary>
        [SimpleProperty, DefaultValue("FDATE")]
        public virtual string BillDate { get; set; }

        /// <summary>
        /// 计量单位
        /// </summary>
        [SimpleProperty, DefaultValue("FUNITID")]
        public virtual string UnitId { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        [SimpleProperty, DefaultValue("FQTY")]
        public virtual string Qty { get; set; }

        /// <summary>
        /// 基本单位
        /// </summary>
        [SimpleProperty, DefaultValue("FBASEUNITID")]
        public virtual string BaseUnitId { get; set; }

        /// <summary>
        ///  基本数量
        /// </summary>
        [SimpleProperty, DefaultValue("FBASEQTY")]
        public virtual string BaseQty { get; set; }

        /// <summary>
        /// 辅助单位
        /// </summary>
        [SimpleProperty, DefaultValue("FSECUNITID")]
        public virtual string SecUnitId { get; set; }

        /// <summary>
        /// 辅助数量
        /// </summary>
        [SimpleProperty, DefaultValue("FSECQTY")]
        public virtual string SecQty { get; set; }

        /// <summary>
        /// 订单编号
        /// </summary>
        [SimpleProperty, DefaultValue("")]
        public virtual string OrderNo { get; set; }

        /// <summary>
        /// 订单序号
        /// </summary>
        [SimpleProperty, DefaultValue("")]
        public virtual string OrderSeq { get; set; }

        /// <summary>
        /// 入库日期
        /// </summary>
        [SimpleProperty, DefaultValue("FINSTOCKDATETMP")]
        public virtual string InStockDateTmp { get; set; }

        /// <summary>
        /// 文本8
        /// </summary>
        [SimpleProperty, DefaultValue("")]
        public virtual string PreText1 { get; set; }

        /// <summary>
        /// 文本9
        /// </summary>
        [SimpleProperty, DefaultValue("")]
        public virtual string PreText2 { get; set; }

        /// <summary>
        /// 文本10
        /// </summary>
        [SimpleProperty, DefaultValue("")]
        public virtual string PreText3 { get; set; }

        /// <summary>
        /// Overwrites all 24 mapped properties from FieldList, so FieldList must be assigned before
        /// the call; the constructors leave it unassigned, while CollapseFieldMap and EndInit
        /// assign it. Every value found is upper-cased: an entry ("fmaterialid", "fMaterialId")
        /// sets MaterialId to "FMATERIALID".
        /// </summary>
        public void ExpendFieldMap()
        {
            // A key missing from the list yields an empty string rather than keeping the default,
            // so with an empty FieldList every line below clears its property, UseOrgId losing
            // FSTOCKORGID included.
            UseOrgId = GetFieldKeyFromSetting("FUseOrgId", FieldList);
            MaterialId = GetFieldKeyFromSetting("FMaterialId", FieldList);
            AuxPropertyId = GetFieldKeyFromSetting("FAuxPropertyId", FieldList);
            LotId = GetFieldKeyFromSetting("FLotId", FieldList);
            ProduceDate = GetFieldKeyFromSetting("FProduceDate", FieldList);
            ExpiryDate = GetFieldKeyFromSetting("FExpiryDate", FieldList);
            SupplyId = GetFieldKeyFromSetting("FSupplyId", FieldList);
            SupplyLot = GetFieldKeyFromSetting("FSupplyLot", FieldList);
            ProduceDeptId = GetFieldKeyFromSetting("FProduceDeptId", FieldList);
            CustId = GetFieldKeyFromSetting("FCustId", FieldList);
            BillNo = GetFieldKeyFromSetting("FBillNo", FieldList);
            BillDate = GetFieldKeyFromSetting("FBillDate", FieldList);
            UnitId = GetFieldKeyFromSetting("FUnitId", FieldList);
            Qty = GetFieldKeyFromSetting("FQty", FieldList);
            BaseUnitId = GetFieldKeyFromSetting("FBaseUnitId", FieldList);
            BaseQty = GetFieldKeyFromSetting("FBaseQty", FieldList);
            SecUnitId = GetFieldKeyFromSetting("FSecUnitId", FieldList);
            SecQty = GetFieldKeyFromSetting("FSecQty", FieldList);
            OrderNo = GetFieldKeyFromSetting("FOrderNo", FieldList);
            OrderSeq = GetFieldKeyFromSetting("FOrderSeq", FieldList);
            InStockDateTmp = GetFieldKeyFromSetting("FInStockDateTmp", FieldList);
            PreText1 = GetFieldKeyFromSetting("FPreText1", FieldList);
            PreText2 = GetFieldKeyFromSetting("FPreText2", FieldList);
            PreText3 = GetFieldKeyFromSetting("FPreText3", FieldList);
        }

        /// <summary>
        /// Replaces FieldList with a new list instead of appending, so earlier entries are dropped.
        /// It writes one entry per mapped property, 24 in all, in a fixed order and with the
        /// current value even when that value is null or empty. OrderNo, OrderSeq and the PreText
        /// fields therefore go in as null unless they have been set since construction. A later
        /// ExpendFieldMap turns those nulls into empty strings and upper-cases the rest.
        /// </summary>
        public void CollapseFieldMap()
        {
            FieldList = new List<KeyValue>();
            // These keys must keep the spellings that ExpendFieldMap looks up; matching ignores
            // case, so a case change is harmless, but a spelling change breaks the round trip for
            // that property.
            FieldList.Add(new KeyValue("FUseOrgId", UseOrgId));
            FieldList.Add(new KeyValue("FMaterialId", MaterialId));
            FieldList.Add(new KeyValue("FAuxPropertyId", AuxPropertyId));
            FieldList.Add(new KeyValue("FLotId", LotId));
            FieldList.Add(new KeyValue("FProduceDate", ProduceDate));
            FieldList.Add(new KeyValue("FExpiryDate", ExpiryDate));
            FieldList.Add(new KeyValue("FSupplyId", SupplyId));
            FieldList.Add(new KeyValue("FSupplyLot", SupplyLot));
            FieldList.Add(new KeyValue("FProduceDeptId", ProduceDeptId));
            FieldList.Add(new KeyValue("FCustId", CustId));
            FieldList.Add(new KeyValue("FBillNo", BillNo));
            FieldList.Add(new KeyValue("FBillDate", BillDate));
            FieldList.Add(new KeyValue("FUnitId", UnitId));
            FieldList.Add(new KeyValue("FQty", Qty));
            FieldList.Add(new KeyValue("FBaseUnitId", BaseUnitId));
            FieldList.Add(new KeyValue("FBaseQty", BaseQty));
            FieldList.Add(new KeyValue("FSecUnitId", SecUnitId));
            FieldList.Add(new KeyValue("FSecQty", SecQty));
            FieldList.Add(new KeyValue("FOrderNo", OrderNo));
            FieldList.Add(new KeyValue("FOrderSeq", OrderSeq));
            FieldList.Add(new KeyValue("FInStockDateTmp", InStockDateTmp));
            FieldList.Add(new KeyValue("FPreText1", PreText1));
            FieldList.Add(new KeyValue("FPreText2", PreText2));
            FieldList.Add(new KeyValue("FPreText3", PreText3));
        }

        #region ctor
        /// <summary>
        /// Chains to the other constructor with no base service, so the defaults are still applied.
        /// </summary>
        public UpdateLotMasterBusinessServiceMeta() : this(null)
        { }

        /// <summary>
        /// Passes baseService to the FormBusinessService base, then applies the property defaults;
        /// FieldList is not assigned here.
        /// </summary>
        public UpdateLotMasterBusinessServiceMeta(FormBusinessService baseService)
            : base(baseService)
        {
            // DefaultValue attributes only describe a default and never assign it, so the values
            // are set in code here.
            InitDefaultValue();
        }
        #endregion

        #region private method
        /// <summary>
        /// Mirrors the DefaultValue attributes. OrderNo, OrderSeq and the PreText
        /// fields are not set here and stay null.
        /// </summary>
        private void InitDefaultValue()
        {
            this.UseOrgId = "FSTOCKORGID";
            this.MaterialId = "FMATERIALID";
            this.AuxPropertyId = "FAUXPROPID";
            this.LotId = "FLOT";
            this.ProduceDate = "FPRODUCEDATE";
            this.ExpiryDate = "FEXPIRYDATE";
            this.SupplyId = "";
            this.SupplyLot = "";
            this.ProduceDeptId = "";
            this.CustId = "";
            this.BillNo = "FBILLNO";
            this.BillDate = "FDATE";
            this.UnitId = "FUNITID";
            this.Qty = "FQTY";
            this.BaseUnitId = "FBASEUNITID";
            this.BaseQty = "FBASEQTY";
            this.SecUnitId = "FSECUNITID";
            this.SecQty = "FSECQTY";
            this.InStockDateTmp = "FINSTOCKDATETMP";
        }

        /// <summary>
        /// Turns one map key into a bill field key, giving string.Empty when no entry matches or
        /// when the matching entry's Value is null.
        /// </summary>
        private string GetFieldKeyFromSetting(string key, List<KeyValue> keyValues)
        {
            // Takes the first entry whose Key equals key without regard to case, so with duplicate
            // keys only the earliest one counts.
            var fKeyValue = keyValues.FirstOrDefault(item => item.Key.EqualsIgnoreCase(key));
            if (fKeyValue == null || fKeyValue.Value == null)
            {
                return string.Empty;
            }
            // Invariant-culture upper-casing keeps the result independent of the current culture,
            // so "fLot" always becomes "FLOT".
            return fKeyValue.Value.ToUpperInvariant();
        }
        #endregion


        #region ISupportInitialize 成员

        /// <summary>
        /// Nothing needs preparing before initialization starts; the work happens in EndInit.
        /// </summary>
        public void BeginInit()
        {
        }

        /// <summary>
        /// Runs when initialization ends and rebuilds FieldList from the properties, so a FieldList
        /// assigned during initialization is replaced by one built from the property values.
        /// </summary>
        public void EndInit()
        {
            this.CollapseFieldMap();
        }

        #endregion
    }
}
