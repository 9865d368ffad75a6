/*
 * Holds the settings of a stock-update form business service. These are an action id defaulting to
 * 45 and an UpdatePoint code; names of the document's stock-flag, status, cancel and date fields;
 * switches for associated quantity and negative-stock checking; a filter with a localized
 * description; and twenty keys naming fields for organization, keeper, owner, stock and location,
 * material, lot, dates, BOM, tracking numbers, units and quantities. The twenty keys exist both as
 * properties and as KeyValue entries in FieldList. ExpendFieldMap copies list entries into the
 * properties with upper-cased values, and CollapseFieldMap rebuilds the list from them. The
 * constructor seeds every defaulted property, and EndInit collapses the properties into FieldList
 * when an ISupportInitialize load ends.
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
    /// 更新库存业务服务配置
    /// </summary>
    [Serializable]
    public  class UpdateStockBusinessServiceMeta : FormBusinessService,ISupportInitialize
    {
        #region 构造函数
        /// <summary>
        /// 创建业务服务配置示例
        /// </summary>
        public UpdateStockBusinessServiceMeta() : this(null) { }

        /// <summary>
        /// 基于已有业务服务创建配置示例
        /// </summary>
        /// <param name="baseService">业务服务</param>
        public UpdateStockBusinessServiceMeta(FormBusinessService baseService) : base(baseService)
        {
            // Set explicitly because DefaultValue(45) on ActionId only describes the default;
            // without this line ActionId would keep whatever the base constructor left.
            this.ActionId = 45;

            // Writes the same values the DefaultValue attributes declare, for example StockField =
            // "FSTOCKID" and UpdatePoint = "0".
            InitDefaultValue();
        }
        #endregion

        #region 序列化属性
        /// <summary>
        /// 业务操作标识
        /// </summary>
        [SimpleProperty]
        [DefaultValue(45)]
        public override long ActionId
        {
            // ActionId is overridden only so that SimpleProperty and DefaultValue(45) can be
            // attached to it; reads and writes go straight to the base property.
            get
            {
                return base.ActionId;
            }
            set
            {
                base.ActionId = value;
            }
        }

        /// <summary>
        /// 业务单据库存标记字段名
        /// </summary>
        [SimpleProperty]
        [DefaultValue("FStockFlag")]
        public virtual string UpdateFlagField { get; set; }

        /// <summary>
        /// 触发更新时机
        /// </summary>
        [SimpleProperty]
        [DefaultValue("0")]
        public virtual string UpdatePoint { get; set; }

        /// <summary>
        /// 单据状态字段名
        /// </summary>
        [SimpleProperty]
        [DefaultValue("FDocumentStatus")]
        public virtual string DocumentStatusField { get; set; }

        /// <summary>
        /// 作废状态字段
        /// </summary>
        [SimpleProperty]
        [DefaultValue("FCancelStatus")]
        public virtual string CancelStatusField { get; set; }

        /// <summary>
        /// 日期字段
        /// </summary>
        [SimpleProperty]
        [DefaultValue("FDate")]
        public virtual string BizDateField { get; set; }

        /// <summary>
        /// 是否添加关联数量
        /// </summary>
        [SimpleProperty]
        public virtual bool AddQty { get; set; }

        /// <summary>
        /// 是否检查负库存
        /// </summary>
        [SimpleProperty]
        public bool CheckMinusInv { get; set; }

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
            // Follows the ShouldSerialize<Property> convention, so serializers that honour it omit
            // FilterDescription whenever ListUtils.IsEmpty reports it empty.
            if (ListUtils.IsEmpty(FilterDescription))
                return false;
            else
                return true;
        }

        /// <summary>
        /// 过滤条件
        /// </summary>
        [SimpleProperty]
        public virtual string Filter { get; set; }

        /// <summary>
        /// 库存组织字段
        /// </summary>
        [SimpleProperty]
        [DefaultValue("FSTOCKORGID")]
        public virtual string StockOrgField { get; set; }

        /// <summary>
        /// 保管者类型字段
        /// </summary>
        [SimpleProperty]
        [DefaultValue("FKEEPERTYPEID")]
        public virtual string KeeperTypeField { get; set; }

        /// <summary>
        /// 保管者字段
        /// </summary>
        [SimpleProperty]
        [DefaultValue("FKEEPERID")]
        public virtual string KeeperField { get; set; }

        /// <summary>
        /// 货主类型字段
        /// </summary>
        [SimpleProperty]
        [DefaultValue("FOWNERTYPEID")]
        public virtual string OwnerTypeField { get; set; }

        /// <summary>
        /// 货主字段
        /// </summary>
        [SimpleProperty]
        [DefaultValue("FOWNERID")]
        public virtual string OwnerField { get; set; }

        /// <summary>
        /// 仓库字段
        /// </summary>
        [SimpleProperty]
        [DefaultValue("FSTOCKID")]
        public virtual string StockField { get; set; }

        /// <summary>
        /// 仓位字段
        /// </summary>
        [SimpleProperty]
        [DefaultValue("FSTOCKLOCID")]
        public virtual string StockPlaceField { get; set; }

        /// <summary>
        /// 物料字段
        /// </summary>
        [SimpleProperty]
        [DefaultValue("FMATERIALID")]
        public virtual string MaterialField { get; set; }

        /// <summary>
        /// 辅助属性字段
        /// </summary>
        [SimpleProperty]
        [DefaultValue("FAUXPROPID")]
        public virtual string AuxPropertyField { get; set; }

        /// <summary>
        /// 库存状态字段
        /// </summary>
        [SimpleProperty]
        [DefaultValue("FSTOCKSTATUSID")]
        public virtual string StockStatusField { get; set; }

        /// <summary>
        /// 批号字段
        /// </summary>
        [SimpleProperty]
        [DefaultValue("FLOT")]
        public virtual string LotField { get; set; }

        /// <summary>
        /// 生产日期字段
        /// </summary>
        [SimpleProperty]
        [DefaultValue("FPRODUCEDATE")]
        public virtual string ProductDateField { get; set; }

        /// <summary>
        /// 保质期字段
        /// </summary>
        [SimpleProperty]
        [DefaultValue("FEXPIRYDATE")]
        public virtual string ValidateToField { get; set; }

        /// <summary>
        /// BOM字段
        /// </summary>
        [SimpleProperty]
        [DefaultValue("FBOMID")]
        public virtual string BomIdField { get; set; }

        /// <summary>
        /// 计划跟踪号字段
        /// </summary>
        [SimpleProperty]
        [DefaultValue("FMTONO")]
        public virtual string MtoNoField { get; set; }

        /// <summary>
        /// 项目编码字段
        /// </summary>
        [SimpleProperty]
        [DefaultValue("FPROJECTNO")]
        public virtual string ProjectNoField { get; set; }

        /// <summary>
        /// 基本数量字段
        /// </summary>
        [SimpleProperty]
        [DefaultValue("FBASEQTY")]
        public virtual string BaseQtyField { get; set; }

        /// <summary>
        /// 基本单位
        /// </summary>
        [SimpleProperty]
        [DefaultValue("FBASEUNITID")]
        public virtual string BaseUnitIdField { get; set; }

        /// <summary>
        /// 辅助数量字段
        /// </summary>
        [SimpleProperty]
        [DefaultValue("FSECQTY")]
        public virtual string SecQtyField { get; set; }

        /// <summary>
        /// 辅助单位
        /// </summary>
        [SimpleProperty]
        [DefaultValue("FSECUNITID")]
        public virtual string SecUnitIdField { get; set; }
        #endregion

        #region 非序列化属性
        /// <summary>
        /// 单据键值对
        /// </summary>
        public List<KeyValue> FieldList { get; set; }
        #endregion

        #region 字段映射
        /// <summary>
        /// 字段映射从设置扩展到属性
        /// </summary>
        public void ExpendFieldMap()
        {
            // All twenty field-key properties are overwritten, so a key missing from FieldList
            // empties its property instead of restoring the default; for example, without an
            // "FLot" entry LotField becomes "" rather than "FLOT". UpdateFlagField, UpdatePoint,
            // DocumentStatusField, CancelStatusField and BizDateField are outside the map and keep
            // their values. FieldList must be non-null, since FirstOrDefault throws
            // ArgumentNullException on a null source.
            this.StockOrgField = GetFieldKeyFromSetting("FStockOrgId", this.FieldList);
            this.KeeperTypeField = GetFieldKeyFromSetting("FKeeperTypeId", this.FieldList);
            this.KeeperField = GetFieldKeyFromSetting("FKeeperId", this.FieldList);
            this.OwnerTypeField = GetFieldKeyFromSetting("FOwnerTypeId", this.FieldList);
            this.OwnerField = GetFieldKeyFromSetting("FOwnerId", this.FieldList);
            this.StockField = GetFieldKeyFromSetting("FStockId", this.FieldList);
            // List keys need not match the default values: the "FStockPlaceId" entry fills
            // StockPlaceField, whose default is "FSTOCKLOCID", and "FProductDate" fills
            // ProductDateField, whose default is "FPRODUCEDATE".
            this.StockPlaceField = GetFieldKeyFromSetting("FStockPlaceId", this.FieldList);
            this.MaterialField = GetFieldKeyFromSetting("FMaterialId", this.FieldList);
            this.AuxPropertyField = GetFieldKeyFromSetting("FAuxPropertyId", this.FieldList);
            this.StockStatusField = GetFieldKeyFromSetting("FStockStatusId", this.FieldList);
            this.LotField = GetFieldKeyFromSetting("FLot", this.FieldList);
            this.ProductDateField = GetFieldKeyFromSetting("FProductDate", this.FieldList);
            this.ValidateToField = GetFieldKeyFromSetting("FValidateTo", this.FieldList);
            this.BomIdField = GetFieldKeyFromSetting("FBOMId", this.FieldList);
            this.MtoNoField = GetFieldKeyFromSetting("FMtoNo", this.FieldList);
            this.ProjectNoField = GetFieldKeyFromSetting("FProjectNo", this.FieldList);
            this.BaseUnitIdField = GetFieldKeyFromSetting("FBaseUnitId", this.FieldList);
            this.BaseQtyField = GetFieldKeyFromSetting("FBaseQty", this.FieldList);
            this.SecUnitIdField = GetFieldKeyFromSetting("FSecUnitId", this.FieldList);
            this.SecQtyField = GetFieldKeyFromSetting("FSecQty", this.FieldList);
        }

        /// <summary>
        /// 字段映射从属性收拢到设置
        /// </summary>
        public void CollapseFieldMap()
        {
            // Builds a fresh list of exactly twenty entries, using the same key spellings
            // ExpendFieldMap looks up and storing values unchanged. A StockField of "fstockid"
            // therefore survives a collapse as "fstockid" and comes back from ExpendFieldMap as
            // "FSTOCKID".
            this.FieldList = new List<KeyValue>();
            this.FieldList.Add(new KeyValue("FStockOrgId", this.StockOrgField));
            this.FieldList.Add(new KeyValue("FKeeperTypeId", this.KeeperTypeField));
            this.FieldList.Add(new KeyValue("FKeeperId", this.KeeperField));
            this.FieldList.Add(new KeyValue("FOwnerTypeId", this.OwnerTypeField));
            this.FieldList.Add(new KeyValue("FOwnerId", this.OwnerField));

            this.FieldList.Add(new KeyValue("FStockId", this.StockField));
            this.FieldList.Add(new KeyValue("FStockPlaceId", this.StockPlaceField));
            this.FieldList.Add(new KeyValue("FMaterialId", this.MaterialField)); 
            this.FieldList.Add(new KeyValue("FAuxPropertyId", this.AuxPropertyField));
            this.FieldList.Add(new KeyValue("FStockStatusId", this.StockStatusField));

            this.FieldList.Add(new KeyValue("FLot", this.LotField));
            this.FieldList.Add(new KeyValue("FProductDate", this.ProductDateField));
            this.FieldList.Add(new KeyValue("FValidateTo", this.ValidateToField));
            this.FieldList.Add(new KeyValue("FBOMId", this.BomIdField));
            this.FieldList.Add(new KeyValue("FMtoNo", this.MtoNoField));

            this.FieldList.Add(new KeyValue("FProjectNo", this.ProjectNoField));
            this.FieldList.Add(new KeyValue("FBaseUnitId", this.BaseUnitIdField));
            this.FieldList.Add(new KeyValue("FBaseQty", this.BaseQtyField));
            this.FieldList.Add(new KeyValue("FSecUnitId", this.SecUnitIdField));
            this.FieldList.Add(new KeyValue("FSecQty", this.SecQtyField));
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Initial values match the DefaultValue attributes one for one. Keep the two in step when
        /// a default changes, because a serializer that skips properties equal to their
        /// DefaultValue would otherwise reload a different value. AddQty and CheckMinusInv stay
        /// false, and Filter, FilterDescription and FieldList are left unset.
        /// </summary>
        private void InitDefaultValue()
        {
            this.UpdateFlagField = "FStockFlag";
            this.UpdatePoint = "0";
            this.DocumentStatusField = "FDocumentStatus";
            this.CancelStatusField = "FCancelStatus";
            this.BizDateField = "FDate";

            this.StockOrgField = "FSTOCKORGID";
            this.KeeperTypeField = "FKEEPERTYPEID";
            this.KeeperField = "FKEEPERID";
            this.OwnerTypeField = "FOWNERTYPEID";
            this.OwnerField = "FOWNERID";

            this.StockField = "FSTOCKID";
            this.StockPlaceField = "FSTOCKLOCID";
            this.MaterialField = "FMATERIALID";
            this.AuxPropertyField = "FAUXPROPID";
            this.StockStatusField = "FSTOCKSTATUSID";

            this.LotField = "FLOT";
            this.ProductDateField = "FPRODUCEDATE";
            this.ValidateToField = "FEXPIRYDATE";
            this.BomIdField = "FBOMID";
            this.MtoNoField = "FMTONO";

            this.ProjectNoField = "FPROJECTNO";
            this.BaseQtyField = "FBASEQTY";
            this.BaseUnitIdField = "FBASEUNITID";
            this.SecQtyField = "FSECQTY";
            this.SecUnitIdField = "FSECUNITID";
        }

        /// <summary>
        /// Case-insensitive lookup of key. The first match's value is returned upper-cased with the
        /// invariant culture, a missing key yields string.Empty, and among duplicate keys the
        /// earliest entry wins.
        /// </summary>
        private string GetFieldKeyFromSetting(string key, List<KeyValue> keyValues)
        {
            var temp = keyValues.FirstOrDefault(item => item.Key.EqualsIgnoreCase(key));
            if (temp == null)
            {
                return string.Empty;
            }
            // A matched entry must have a non-null Value, because ToUpperInvariant is called on it
            // directly.
            return temp.Value.ToUpperInvariant();
        }
        #endregion

        #region ISupportInitialize接口
        /// <summary>
        /// No preparation is needed before a load; EndInit does the work.
        /// </summary>
        public void BeginInit()
        {
        }

        /// <summary>
        /// Called after the properties have been loaded, so FieldList, which carries no
        /// SimpleProperty attribute, is rebuilt from them. Later edits to a field-key property need
        /// another CollapseFieldMap call to stay reflected in the list.
        /// </summary>
        public void EndInit()
        {
            this.CollapseFieldMap();
        }
        #endregion
    }
}
