/*
 * Holds the settings of a form business service: a target form id and stock direction, filter
 * texts with localized descriptions, transfer-in and transfer-out switches with their own filters,
 * and nineteen string keys that name document fields (bill number, dates, stock, lot, order and
 * spare texts). The nineteen keys exist twice: once as individual properties and once as KeyValue
 * entries in FieldList. ExpendFieldMap copies list entries into the properties, upper-casing each
 * value, and CollapseFieldMap rebuilds the list from the properties. The constructor seeds the
 * properties with defaults, and EndInit rebuilds FieldList from the properties when an
 * ISupportInitialize load ends.
 */
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Kingdee.BOS.Core.Metadata.BusinessService
{
    /// <summary>
    /// 更新序列号业务服务配置
    /// </summary>
    [Serializable]
    public class UpdateSerialBusinessServiceMeta : FormBusinessService, ISupportInitialize
    {
        /// <summary>
        /// 创建业务服务配置示例
        /// </summary>
        public UpdateSerialBusinessServiceMeta() : this(null) { }

        /// <summary>
        /// 基于已有业务服务创建配置示例
        /// </summary>
        /// <param name="baseService">业务服务</param>
        public UpdateSerialBusinessServiceMeta(FormBusinessService baseService) : base(baseService)
        {
            // DefaultValueAttribute only describes a default to serializers and designers and
            // assigns nothing, so InitDefaultValue writes the same values here, for example BillNo
            // = "FBILLNO" and BillDate = "FDATE".
            InitDefaultValue();
        }

        #region Public Map properties

        /// <summary>
        /// 单据字段映射 <see cref="KeyValue"/>
        /// </summary>
        public List<KeyValue> FieldList { get; set; }

        #endregion

        #region Filter properties

        /// <summary>
        /// 业务单据类型FORMID
        /// </summary>
        [SimpleProperty]
        [DefaultValue("")]
        public string OrderFormId { get; set; }

        /// <summary>
        /// 出入库方向
        /// </summary>
        [SimpleProperty]
        [DefaultValue("")]
        public string StockDirect { get; set; }

        /// <summary>
        /// 单据过滤条件的描述（国际化）
        /// </summary>
        [SimpleProperty]
        public LocaleValue DirectFilterDescription { get; set; }

        /// <summary>
        /// 确定是否序列化 DirectFilterDescription 属性。
        /// </summary>
        private bool ShouldSerializeDirectFilterDescription()
        {
            // Follows the System.ComponentModel ShouldSerialize<Property> convention, so
            // serializers that honour it leave DirectFilterDescription out whenever
            // ListUtils.IsEmpty reports it empty; the three description checks below work the same
            // way.
            if (ListUtils.IsEmpty(DirectFilterDescription))
                return false;
            else
                return true;
        }

        ///<summary>
        ///方向过滤条件
        ///</summary>
        [SimpleProperty]
        public virtual string DirectFilter { get; set; }

        /// <summary>
        /// 单据过滤条件的描述（国际化）
        /// </summary>
        [SimpleProperty]
        public LocaleValue FilterDescription { get; set; }

        /// <summary>
        /// 确定是否序列化 FilterDescription 属性。
        /// </summary>
        private bool ShouldSerializeFilterDescription()
        {
            if (ListUtils.IsEmpty(FilterDescription))
                return false;
            else
                return true;
        }

        /// <summary>
        /// Unlike the field-key strings, Filter has no DefaultValue and InitDefaultValue does not
        /// set it, so it keeps whatever the base constructor or a later load gives it.
        /// </summary>
        [SimpleProperty]
        public virtual string Filter { get; set; }
        #endregion
        #region 序列号表控制信息

        /// <summary>
        /// 单据序列号表实体标识
        /// </summary>
        [SimpleProperty]
        public string SNEntityKey { get; set; }

        /// <summary>
        /// 是否转入
        /// </summary>
        [SimpleProperty]
        public bool TransToIn { get; set; }

        /// <summary>
        /// 转入条件
        /// </summary>
        [SimpleProperty]
        public string TransToInFilter { get; set; }

        /// <summary>
        /// 单据过滤条件的描述（国际化）
        /// </summary>
        [SimpleProperty]
        public LocaleValue TransToInFilterDescription { get; set; }

        /// <summary>
        /// 确定是否序列化 TransToInFilterDescription 属性。
        /// </summary>
        private bool ShouldSerializeTransToInFilterDescription()
        {
            // Returns true only when TransToInFilterDescription has content, so an unset
            // transfer-in description is not written out.
            if (ListUtils.IsEmpty(TransToInFilterDescription))
                return false;
            else
                return true;
        }

        /// <summary>
        /// 是否需要转出
        /// </summary>
        [SimpleProperty]
        public bool TransToOut { get; set; }

        /// <summary>
        /// 转出条件
        /// </summary>
        [SimpleProperty]
        public string TransToOutFilter { get; set; }

        /// <summary>
        /// 单据过滤条件的描述（国际化）
        /// </summary>
        [SimpleProperty]
        public LocaleValue TransToOutFilterDescription { get; set; }

        /// <summary>
        /// 确定是否序列化 TransToOutFilterDescription 属性。
        /// </summary>
        private bool ShouldSerializeTransToOutFilterDescription()
        {
            if (ListUtils.IsEmpty(TransToOutFilterDescription))
                return false;
            else
                return true;
        }

        /// <summary>
        /// 库存更新标记字段键
        /// </summary>
        [SimpleProperty]
        public string UpStockFlagKey { get; set; }
        #endregion

        #region Serial fields expression property
        /// <summary>
        /// 生产日期字段
        /// </summary>
        [SimpleProperty]
        [DefaultValue("")]
        public virtual string ProduceDate { get; set; }

        /// <summary>
        /// 录入日期字段
        /// </summary>
        [SimpleProperty]
        [DefaultValue("")]
        public virtual string InputDate { get; set; }

        /// <summary>
        /// 供应商字段
        /// </summary>
        [SimpleProperty]
        [DefaultValue("")]
        public virtual string SupplyId { get; set; }

        /// <summary>
        /// 生产车间字段
        /// </summary>
        [SimpleProperty]
        [DefaultValue("")]
        public virtual string ProduceDeptId { get; set; }


        /// <summary>
        /// 客户字段
        /// </summary>
        [SimpleProperty]
        [DefaultValue("")]
        public virtual string CustId { get; set; }

        /// <summary>
        /// 单据编号字段
        /// </summary>
        [SimpleProperty]
        [DefaultValue("FBILLNO")]
        public virtual string BillNo { get; set; }

        /// <summary>
        /// 单据日期字段
        /// </summary>
        [SimpleProperty]
        [DefaultValue("FDATE")]
        public virtual string BillDate { get; set; }


        /// <summary>
        /// 仓库字段
        /// </summary>
        [SimpleProperty]
        [DefaultValue("")]
        public virtual string StockId { get; set; }

        /// <summary>
        /// 仓位字段
        /// </summary>
        [SimpleProperty]
        [DefaultValue("")]
        public virtual string StockLocId { get; set; }

        /// <summary>
        /// 辅助属性字段
        /// </summary>
        [SimpleProperty]
        [DefaultValue("")]
        public virtual string AuxPropId { get; set; }

        /// <summary>
        /// 批号字段
        /// </summary>
        [SimpleProperty]
        [DefaultValue("")]
        public virtual string Lot { get; set; }

        /// <summary>
        /// 订单号字段
        /// </summary>
        [SimpleProperty]
        [DefaultValue("")]
        public virtual string OrderNo { get; set; }

        /// <summary>
        /// 订单行号字段
        /// </summary>
        [SimpleProperty]
        [DefaultValue("")]
        public virtual string OrderSeq { get; set; }

        /// <summary>
        /// 销售日期字段
        /// </summary>
        [SimpleProperty]
        [DefaultValue("")]
        public virtual string SaleDate { get; set; }

        /// <summary>
        /// 开始日期字段
        /// </summary>
        [SimpleProperty]
        [DefaultValue("")]
        public virtual string StartDate { get; set; }

        /// <summary>
        /// 结束日期字段
        /// </summary>
        [SimpleProperty]
        [DefaultValue("")]
        public virtual string EndDate { get; set; }

        /// <summary>
        /// 预留文本1字段
        /// </summary>
        [SimpleProperty]
        [DefaultValue("")]
        public virtual string PreText1 { get; set; }

        /// <summary>
        /// 预留文本2字段
        /// </summary>
        [SimpleProperty]
        [DefaultValue("")]
        public virtual string PreText2 { get; set; }

        /// <summary>
        /// 预留文本3字段
        /// </summary>
        [SimpleProperty]
        [DefaultValue("")]
        public virtual string PreText3 { get; set; }

        #endregion

        /// <summary>
        /// 字段映射从设置扩展到属性
        /// </summary>
        public void ExpendFieldMap()
        {
            // FieldList must be non-null here, because Enumerable.FirstOrDefault throws
            // ArgumentNullException on a null source. All nineteen properties are overwritten, so
            // a key that is missing from the list clears its property rather than keeping the
            // default; for example, a list without "FBillNo" turns BillNo from "FBILLNO" into "".
            this.ProduceDate = GetFieldKeyFromSetting("FProduceDate", this.FieldList);
            this.InputDate = GetFieldKeyFromSetting("FInputDate", this.FieldList);
            this.SupplyId = GetFieldKeyFromSetting("FSupplyId", this.FieldList);
            this.ProduceDeptId = GetFieldKeyFromSetting("FProduceDeptId", this.FieldList);
            this.CustId = GetFieldKeyFromSetting("FCustId", this.FieldList);

            // Both key matching and the returned value ignore the case of the entry: an entry
            // ("fbillno", "fBillNo") sets BillNo to "FBILLNO".
            this.BillNo = GetFieldKeyFromSetting("FBillNo", this.FieldList);
            this.BillDate = GetFieldKeyFromSetting("FBillDate", this.FieldList);
            this.StockId = GetFieldKeyFromSetting("FStockId", this.FieldList);
            this.StockLocId = GetFieldKeyFromSetting("FStockLocId", this.FieldList);
            this.AuxPropId = GetFieldKeyFromSetting("FAuxPropId", this.FieldList);

            this.Lot = GetFieldKeyFromSetting("FLot", this.FieldList);
            this.OrderNo = GetFieldKeyFromSetting("FOrderNo", this.FieldList);
            this.OrderSeq = GetFieldKeyFromSetting("FOrderSeq", this.FieldList);
            this.SaleDate = GetFieldKeyFromSetting("FSaleDate", this.FieldList);
            this.StartDate = GetFieldKeyFromSetting("FStartDate", this.FieldList);

            this.EndDate = GetFieldKeyFromSetting("FEndDate", this.FieldList);
            this.PreText1 = GetFieldKeyFromSetting("FPreText1", this.FieldList);
            this.PreText2 = GetFieldKeyFromSetting("FPreText2", this.FieldList);
            this.PreText3 = GetFieldKeyFromSetting("FPreText3", this.FieldList);
        }

        /// <summary>
        /// 字段映射从属性收拢到设置
        /// </summary>
        public void CollapseFieldMap()
        {
            // A new list replaces the old one rather than being edited, so stale or extra entries
            // are dropped and the list ends with exactly these nineteen entries in this order.
            // Values go in as they are, and upper-casing happens only on the way back in
            // ExpendFieldMap.
            this.FieldList = new List<KeyValue>();
            this.FieldList.Add(new KeyValue("FProduceDate", this.ProduceDate));
            this.FieldList.Add(new KeyValue("FInputDate", this.InputDate));
            // The keys "FSUPPLYID" and "FProduceDeptID" differ in case from the ones
            // ExpendFieldMap looks up ("FSupplyId", "FProduceDeptId"). GetFieldKeyFromSetting
            // compares with EqualsIgnoreCase, so a collapse followed by an expand still pairs
            // them.
            this.FieldList.Add(new KeyValue("FSUPPLYID", this.SupplyId));
            this.FieldList.Add(new KeyValue("FProduceDeptID", this.ProduceDeptId));
            this.FieldList.Add(new KeyValue("FCustId", this.CustId));

            this.FieldList.Add(new KeyValue("FBillNo", this.BillNo));
            this.FieldList.Add(new KeyValue("FBillDate", this.BillDate));
            this.FieldList.Add(new KeyValue("FStockId", this.StockId));
            this.FieldList.Add(new KeyValue("FStockLocId", this.StockLocId));
            this.FieldList.Add(new KeyValue("FAuxPropId", this.AuxPropId));

            this.FieldList.Add(new KeyValue("FLot", this.Lot));
            this.FieldList.Add(new KeyValue("FOrderNo", this.OrderNo));
            this.FieldList.Add(new KeyValue("FOrderSeq", this.OrderSeq));
            this.FieldList.Add(new KeyValue("FSaleDate", this.SaleDate));
            this.FieldList.Add(new KeyValue("FStartDate", this.StartDate));

            this.FieldList.Add(new KeyValue("FEndDate", this.EndDate));
            this.FieldList.Add(new KeyValue("FPreText1", this.PreText1));
            this.FieldList.Add(new KeyValue("FPreText2", this.PreText2));
            this.FieldList.Add(new KeyValue("FPreText3", this.PreText3));
        }

        #region Private methods
        /// <summary>
        /// Mirrors the DefaultValue attributes one for one: every field key is empty except BillNo
        /// ("FBILLNO") and BillDate ("FDATE"). Filters, descriptions, transfer flags and FieldList
        /// are not touched.
        /// </summary>
        private void InitDefaultValue()
        {
            this.ProduceDate = "";
            this.InputDate = "";
            this.SupplyId = "";
            this.ProduceDeptId = "";
            this.CustId = "";

            this.BillNo = "FBILLNO";
            this.BillDate = "FDATE";
            this.StockId = "";
            this.StockLocId = "";
            this.AuxPropId = "";

            this.Lot = "";
            this.OrderNo = "";
            this.OrderSeq = "";
            this.SaleDate = "";
            this.StartDate = "";
            this.EndDate = "";
            this.PreText1 = "";

            this.PreText2 = "";
            this.PreText3 = "";
        }

        /// <summary>
        /// Returns the value of the first entry whose key equals key ignoring case, upper-cased
        /// with the invariant culture so the result does not depend on the current culture. With no
        /// match it returns string.Empty. With duplicates such as "FLot" and "FLOT", the earlier
        /// entry wins.
        /// </summary>
        private string GetFieldKeyFromSetting(string key, List<KeyValue> keyValues)
        {
            var temp = keyValues.FirstOrDefault(item => item.Key.EqualsIgnoreCase(key));
            if (temp == null)
            {
                return string.Empty;
            }
            // The matched entry's Value must be non-null, since ToUpperInvariant is called on it
            // directly.
            return temp.Value.ToUpperInvariant();
        }
        #endregion

        #region ISupportInitialize接口
        /// <summary>
        /// Nothing has to be prepared before a load starts; all the work happens in EndInit.
        /// </summary>
        public void BeginInit()
        {
        }

        /// <summary>
        /// Runs once the individual properties have been set, so FieldList, which carries no
        /// SimpleProperty attribute, is rebuilt from them. Code that changes a field-key property
        /// later must call CollapseFieldMap again to keep the list in step.
        /// </summary>
        public void EndInit()
        {
            this.CollapseFieldMap();
        }
        #endregion
    }
}
