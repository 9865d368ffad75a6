/*
 * Stores settings for a business service: bill-type and direction rules, filters with their
 * localized descriptions, a serial-number entity key, in/out conversion flags and filters, and a
 * status field key. Eleven field-key mappings exist in two forms: string properties such as BillNo
 * and Lot, and FieldList, a list of KeyValue pairs under fixed labels such as "FBillNo".
 * CollapseFieldMap builds FieldList from the properties. ExpendFieldMap writes the properties back
 * from FieldList, upper-casing each value and using an empty string for a missing label. Through
 * ISupportInitialize, EndInit runs the collapse, so after initialization FieldList reflects what
 * the properties held.
 */
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Kingdee.BOS.BusinessEntity.BusinessFlow;
namespace Kingdee.BOS.Core.Metadata.BusinessService
{
    [Serializable]
    public class UpdateWMSSerialBusinessServiceMeta : FormBusinessService, ISupportInitialize
    {
        /// <summary>
        /// This constructor chains with a null base service, so both construction paths run
        /// InitDefaultValue.
        /// </summary>
        public UpdateWMSSerialBusinessServiceMeta() : this(null)
        {

        }

        public UpdateWMSSerialBusinessServiceMeta(FormBusinessService baseService) : base(baseService)
        {
            // FieldList is not created here. It stays null until CollapseFieldMap runs or a list
            // is assigned, and ExpendFieldMap needs it non-null.
            this.InitDefaultValue();
        }

        /// <summary>
        /// 字段对应关系,保存为基类中的KeyValue
        /// </summary>
        public List<KeyValue> FieldList { get; set; }
        #region 单据类型规则Key
        /// <summary>
        /// 单据类型
        /// </summary>
        [SimpleProperty]
        [DefaultValue("")]
        public string OrderFormId { get; set; }
        #endregion

        #region 方向规则Key
        /// <summary>
        /// 方向规则
        /// </summary>
        [SimpleProperty]
        [DefaultValue("")]
        public string StockDirect { get; set; }
        #endregion

        #region WMS下达规则_顺向Key


        /// <summary>
        /// This method follows the .NET ShouldSerialize&lt;Property&gt; naming pattern. It returns
        /// false when ListUtils.IsEmpty reports DirectFilterDescription empty, so serializers that
        /// honor the pattern skip an empty description.
        /// </summary>
        private bool ShouldSerializeDirectFilterDescription()
        {
            if (ListUtils.IsEmpty(DirectFilterDescription))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 顺向单据过滤
        /// </summary>
        [SimpleProperty]
        public LocaleValue DirectFilterDescription { get; set; }

        /// <summary>
        /// 顺向单据过滤
        /// </summary>
        [SimpleProperty]
        public virtual string DirectFilter { get; set; }

        #endregion

        #region WMS下达规则_常规仓业务Key


        /// <summary>
        /// This is the same pattern for FilterDescription. The plain Filter string has no such
        /// method and no DefaultValue, so it starts null.
        /// </summary>
        private bool ShouldSerializeFilterDescription()
        {
            if (ListUtils.IsEmpty(FilterDescription))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 过滤简单描述
        /// </summary>
        [SimpleProperty]
        public LocaleValue FilterDescription { get; set; }

        /// <summary>
        /// 过滤条件
        /// </summary>
        [SimpleProperty]
        public virtual string Filter { get; set; }

        #endregion

        #region 序列号规则Key
        /// <summary>
        /// 序列号分录标识
        /// </summary>
        [SimpleProperty]
        public string SNEntityKey { get; set; }
        #endregion

        #region 转换限制规则Key
        /// <summary>
        /// 是否转换入库单
        /// </summary>
        [SimpleProperty]
        public bool TransToIn { get; set; }

        /// <summary>
        /// 转换入库单过滤条件
        /// </summary>
        [SimpleProperty]
        public string TransToInFilter { get; set; }

        /// <summary>
        /// This is the same ShouldSerialize pattern, applied to the description of the
        /// in-conversion filter.
        /// </summary>
        private bool ShouldSerializeTransToInFilterDescription()
        {
            if (ListUtils.IsEmpty(TransToInFilterDescription))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 转换入库单过滤条件简单描述
        /// </summary>
        [SimpleProperty]
        public LocaleValue TransToInFilterDescription { get; set; }

        /// <summary>
        /// 是否转换出库单
        /// </summary>
        [SimpleProperty]
        public bool TransToOut { get; set; }

        /// <summary>
        /// 转换出货库单过滤条件
        /// </summary>
        [SimpleProperty]
        public string TransToOutFilter { get; set; }

        /// <summary>
        /// This is the same ShouldSerialize pattern, applied to the description of the
        /// out-conversion filter.
        /// </summary>
        private bool ShouldSerializeTransToOutFilterDescription()
        {
            if (ListUtils.IsEmpty(TransToOutFilterDescription))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 转换出货库单过滤条件简单描述
        /// </summary>
        [SimpleProperty]
        public LocaleValue TransToOutFilterDescription { get; set; }
        #endregion

        #region  下达状态字段Key
        /// <summary>
        /// 下达状态字段
        /// </summary>
        [SimpleProperty]
        public string UpStockFlagKey { get; set; }
        #endregion

        #region 字段映射属性
        /// <summary>
        /// 单据编号字段FieldKey
        /// </summary>
        [SimpleProperty]
        [DefaultValue("FBILLNO")]
        public virtual string BillNo { get; set; }

        /// <summary>
        /// 单据日期字段FieldKey
        /// </summary>
        [SimpleProperty]
        [DefaultValue("FDATE")]
        public virtual string BillDate { get; set; }

        /// <summary>
        /// 仓库字段FieldKey
        /// </summary>
        [SimpleProperty]
        [DefaultValue("")]
        public virtual string WMSStockId { get; set; }

        /// <summary>
        /// 仓库/库区字段FieldKey
        /// </summary>
        [SimpleProperty]
        [DefaultValue("")]
        public virtual string StockAreaId { get; set; }

        /// <summary>
        /// 仓库/库位字段FieldKey
        /// </summary>
        [SimpleProperty]
        [DefaultValue("")]
        public virtual string GoodsShelfId { get; set; }

        /// <summary>
        /// 仓库/库位/货位字段FieldKey
        /// </summary>
        [SimpleProperty]
        [DefaultValue("")]
        public virtual string WMSStockLocId { get; set; }

        /// <summary>
        /// 仓库/容器号字段FieldKey
        /// </summary>
        [SimpleProperty]
        [DefaultValue("")]
        public virtual string ContainerId { get; set; }

        /// <summary>
        /// 仓库/SKU字段FieldKey
        /// </summary>
        [SimpleProperty]
        [DefaultValue("")]
        public virtual string SKUId { get; set; }

        /// <summary>
        /// 仓库/包装码字段FieldKey
        /// </summary>
        [SimpleProperty]
        [DefaultValue("")]
        public virtual string PackCodeId { get; set; }

        /// <summary>
        /// 辅助属性字段FieldKey
        /// </summary>
        [SimpleProperty]
        [DefaultValue("")]
        public virtual string AuxPropId { get; set; }

        /// <summary>
        /// 批号字段FieldKey
        /// </summary>
        [SimpleProperty]
        [DefaultValue("")]
        public virtual string Lot { get; set; }
        #endregion

        #region 扩展属性->折叠属性
        /// <summary>
        /// 折叠属性->扩展属性
        /// </summary>
        public void ExpendFieldMap()
        {
            // Each label is looked up case-insensitively in FieldList, and the property receives
            // the stored value upper-cased, or "" if the label is absent. Example: a list holding
            // ("FBillDate", "FDate") sets BillDate to "FDATE". A list lacking "FBillNo" sets
            // BillNo to "", not to its "FBILLNO" default.
            this.BillNo = GetFieldKeyFromSetting("FBillNo", this.FieldList);
            this.BillDate = GetFieldKeyFromSetting("FBillDate", this.FieldList);
            this.WMSStockId = GetFieldKeyFromSetting("FWMSStockId", FieldList);
            this.StockAreaId = GetFieldKeyFromSetting("FStockAreaId", this.FieldList);
            this.GoodsShelfId = GetFieldKeyFromSetting("FGoodsShelfId", this.FieldList);
            this.WMSStockLocId = GetFieldKeyFromSetting("FWMSStockLocId", this.FieldList);
            this.ContainerId = GetFieldKeyFromSetting("FContainerId", this.FieldList);
            this.SKUId = GetFieldKeyFromSetting("FSKUId", this.FieldList);
            this.PackCodeId = GetFieldKeyFromSetting("FPackCodeId", this.FieldList);
            this.AuxPropId = GetFieldKeyFromSetting("FAuxPropId", this.FieldList);
            this.Lot = GetFieldKeyFromSetting("FLot", this.FieldList);
        }

        /// <summary>
        /// 扩展属性->折叠属性
        /// </summary>
        public void CollapseFieldMap()
        {
            // This builds a fresh list rather than updating the old one, so any labels not written
            // below are dropped. Values are stored exactly as the properties hold them, without
            // upper-casing. The order of the labels does not matter to ExpendFieldMap, which looks
            // entries up by label.
            this.FieldList = new List<KeyValue>();
            this.FieldList.Add(new KeyValue("FBillNo", this.BillNo));
            this.FieldList.Add(new KeyValue("FBillDate", this.BillDate));
            this.FieldList.Add(new KeyValue("FWMSStockId", this.WMSStockId));
            this.FieldList.Add(new KeyValue("FStockAreaId", this.StockAreaId));
            this.FieldList.Add(new KeyValue("FGoodsShelfId", this.GoodsShelfId));
            this.FieldList.Add(new KeyValue("FWMSStockLocId", this.WMSStockLocId));
            this.FieldList.Add(new KeyValue("FContainerId", this.ContainerId));
            this.FieldList.Add(new KeyValue("FSKUId", this.SKUId));
            this.FieldList.Add(new KeyValue("FPackCodeId", this.PackCodeId));
            this.FieldList.Add(new KeyValue("FAuxPropId", this.AuxPropId));
            this.FieldList.Add(new KeyValue("FLot", this.Lot));
        }
        #endregion


        #region 初始化基础数据
        /// <summary>
        /// 初始化属性默认值
        /// </summary>
        private void InitDefaultValue()
        {
            // BillNo and BillDate start as upper-case keys and the other nine mapping properties
            // as "", matching their DefaultValue attributes. The rule properties are not set here,
            // so OrderFormId, StockDirect, the filters, SNEntityKey and UpStockFlagKey start null,
            // and TransToIn and TransToOut start false.
            this.BillNo = "FBILLNO";
            this.BillDate = "FDATE";
            this.WMSStockId = "";
            this.StockAreaId = "";
            this.GoodsShelfId = "";
            this.WMSStockLocId = "";
            this.ContainerId = "";
            this.SKUId = "";
            this.PackCodeId = "";
            this.AuxPropId = "";
            this.Lot = "";

        }
        #endregion

        #region 私有方法
        /// <summary>
        /// 从字段映射关系中，获取字段Key
        /// </summary>
        /// <param name="key"></param>
        /// <param name="keyValues"></param>
        /// <returns></returns>
        private string GetFieldKeyFromSetting(string key, List<KeyValue> keyValues)
        {
            // FirstOrDefault returns the first pair whose Key matches ignoring case, so with
            // duplicate labels only the earliest counts. keyValues must not be null, because
            // LINQ's FirstOrDefault throws ArgumentNullException on a null source.
            var keyValue = keyValues.FirstOrDefault(item => { return StringUtils.EqualsIgnoreCase(item.Key, key); });
            if (keyValue == null)
            {
                return string.Empty;
            }

            // Upper-casing uses the invariant culture, so the result does not depend on the
            // current culture. The matched Value must be non-null. Example: "fLot" becomes "FLOT".
            return keyValue.Value.ToUpperInvariant();
        }
        #endregion
        /// <summary>
        /// 结束初始化
        /// </summary>
        public void EndInit()
        {
            // When a caller brackets assignments with BeginInit and EndInit, FieldList is rebuilt
            // here from the mapping properties, so any FieldList assigned during that span is
            // replaced. BeginInit does nothing, so no state is captured at the start.
            this.CollapseFieldMap();
        }
        /// <summary>
        /// 开始初始化
        /// </summary>
        public void BeginInit()
        {
        }

    }
}
