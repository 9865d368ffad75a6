/*
 * Stores settings for a business service: which fields hold the update flag, document status,
 * cancel status and business date, whether quantity is added, and an optional filter with a
 * localized description. It also holds twenty-five field keys that locate stock organization,
 * keeper, owner, warehouse, location, material, lot, dates, units and quantities on a bill. The
 * constructor fixes ActionId at 120 and fills every string property with its default key. The
 * twenty-five mapping keys also exist as FieldList, a list of KeyValue pairs under fixed labels.
 * CollapseFieldMap builds that list, ExpendFieldMap reads it back with upper-casing, and EndInit
 * runs the collapse when initialization ends.
 */
using Kingdee.BOS.BusinessEntity.BusinessFlow;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Kingdee.BOS.Core.Metadata.BusinessService
{
    [Serializable]
    public class UpdateWMSStockBusinessServiceMeta : FormBusinessService, ISupportInitialize
    {
        /// <summary>
        /// This constructor chains with a null base service, so the parameterless path also sets
        /// ActionId and all defaults.
        /// </summary>
        public UpdateWMSStockBusinessServiceMeta() : this(null)
        {
        }

        public UpdateWMSStockBusinessServiceMeta(FormBusinessService baseService) : base(baseService)
        {
            // ActionId is set after the base constructor, so 120 wins over anything the base
            // assigned. InitDefaultValue does not touch ActionId.
            this.ActionId = (long)120;
            this.InitDefaultValue();
        }

        #region 基础数据

        /// <summary>
        /// ActionId is overridden only to carry the 120 default and SimpleProperty. The value is
        /// still stored by the base class.
        /// </summary>
        [DefaultValue(120)]
        [SimpleProperty]
        public override long ActionId
        {
            get { return base.ActionId; }
            set { base.ActionId = value; }
        }
        #endregion

        #region 业务更新标志字段KEY

        /// <summary>
        /// 业务更新标志字段KEY
        /// </summary>
        [SimpleProperty]
        [DefaultValue("FStockFlag")]
        public virtual string UpdateFlagField { get; set; }
        #endregion

        #region 单据状态字段KEY

        /// <summary>
        /// 单据状态字段KEY
        /// </summary>
        [SimpleProperty]
        [DefaultValue("FDocumentStatus")]
        public virtual string DocumentStatusField { get; set; }
        #endregion

        #region 作废状态字段KEY

        /// <summary>
        /// 作废状态字段KEY
        /// </summary>
        [SimpleProperty]
        [DefaultValue("FCancelStatus")]
        public virtual string CancelStatusField { get; set; }
        #endregion

        #region 单据业务日期字段KEY

        /// <summary>
        /// 单据业务日期字段KEY
        /// </summary>
        [SimpleProperty]
        [DefaultValue("FDate")]
        public virtual string BizDateField { get; set; }
        #endregion

        /// <summary>
        /// 增加库存标志
        /// </summary>
        [SimpleProperty]
        public virtual bool AddQty { get; set; }


        #region 单据过滤简单描述和过滤条件


        /// <summary>
        /// This method follows the ShouldSerialize&lt;Property&gt; pattern and returns false for an
        /// empty FilterDescription. Filter has no such method and no default, so it starts null, as
        /// does FilterDescription. AddQty starts false.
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

        #region 字段映射属性
        /// <summary>
        /// 库存组织
        /// </summary>
        [SimpleProperty]
        [DefaultValue("FSTOCKORGID")]
        public virtual string StockOrgField { get; set; }

        /// <summary>
        /// 保管类型
        /// </summary>
        [SimpleProperty]
        [DefaultValue("FKEEPERTYPEID")]
        public virtual string KeeperTypeField { get; set; }

        /// <summary>
        /// 保管者
        /// </summary>
        [SimpleProperty]
        [DefaultValue("FKEEPERID")]
        public virtual string KeeperField { get; set; }

        /// <summary>
        /// 货主类型
        /// </summary>
        [SimpleProperty]
        [DefaultValue("FOWNERTYPEID")]
        public virtual string OwnerTypeField { get; set; }

        /// <summary>
        /// 货主
        /// </summary>
        [SimpleProperty]
        [DefaultValue("FOWNERID")]
        public virtual string OwnerField { get; set; }

        /// <summary>
        /// 仓库
        /// </summary>
        [SimpleProperty]
        [DefaultValue("FSTOCKID")]
        public virtual string StockField { get; set; }

        /// <summary>
        /// 仓位
        /// </summary>
        [SimpleProperty]
        [DefaultValue("FSTOCKLOCID")]
        public virtual string StockPlaceField { get; set; }

        /// <summary>
        /// 物料
        /// </summary>
        [SimpleProperty]
        [DefaultValue("FMATERIALID")]
        public virtual string MaterialField { get; set; }

        /// <summary>
        /// 辅助属性
        /// </summary>
        [SimpleProperty]
        [DefaultValue("FAUXPROPID")]
        public virtual string AuxPropertyField { get; set; }

        /// <summary>
        /// 库存状态
        /// </summary>
        [SimpleProperty]
        [DefaultValue("FSTOCKSTATUSID")]
        public virtual string StockStatusField { get; set; }

        /// <summary>
        /// 批号
        /// </summary>
        [SimpleProperty]
        [DefaultValue("FLOT")]
        public virtual string LotField { get; set; }

        /// <summary>
        /// 生产日期
        /// </summary>
        [SimpleProperty]
        [DefaultValue("FPRODUCEDATE")]
        public virtual string ProductDateField { get; set; }

        /// <summary>
        /// 有效期至
        /// </summary>
        [SimpleProperty]
        [DefaultValue("FEXPIRYDATE")]
        public virtual string ValidateToField { get; set; }

        /// <summary>
        /// BOM版本
        /// </summary>
        [SimpleProperty]
        [DefaultValue("FBOMID")]
        public virtual string BomIdField { get; set; }

        /// <summary>
        /// 订单号
        /// </summary>
        [SimpleProperty]
        [DefaultValue("FMTONO")]
        public virtual string MtoNoField { get; set; }

        /// <summary>
        /// 项目号
        /// </summary>
        [SimpleProperty]
        [DefaultValue("FPROJECTNO")]
        public virtual string ProjectNoField { get; set; }

        /// <summary>
        /// 库区
        /// </summary>
        [SimpleProperty]
        [DefaultValue("FSTOCKAREAID")]
        public virtual string StockAreaIdField { get; set; }

        /// <summary>
        /// 库位
        /// </summary>
        [SimpleProperty]
        [DefaultValue("FGOODSSHELFID")]
        public virtual string GoodsShelfIdField { get; set; }

        /// <summary>
        /// 容器号
        /// </summary>
        [SimpleProperty]
        [DefaultValue("FCONTAINERID")]
        public virtual string ContainerIdField { get; set; }

        /// <summary>
        /// SKU
        /// </summary>
        [SimpleProperty]
        [DefaultValue("FSKUID")]
        public virtual string SkuIdField { get; set; }

        /// <summary>
        /// 包装码
        /// </summary>
        [SimpleProperty]
        [DefaultValue("FPACKCODEID")]
        public virtual string PackCodeIdField { get; set; }

        /// <summary>
        /// 基本数量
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
        /// 辅助单位数量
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

        #region  扩展

        /// <summary>
        /// 字段对应关系,保存为基类中的KeyValue
        /// </summary>
        public List<KeyValue> FieldList { get; set; }

        /// <summary>
        /// 折叠属性->扩展属性
        /// </summary>
        public void ExpendFieldMap()
        {
            // Only the twenty-five mapping properties are restored here. UpdateFlagField,
            // DocumentStatusField, CancelStatusField, BizDateField, AddQty and the filter never
            // pass through FieldList. Labels do not always match the defaults: StockPlaceField is
            // read from "FStockPlaceId" though its default is "FSTOCKLOCID", ValidateToField from
            // "FValidateTo" with default "FEXPIRYDATE", and ProductDateField from "FProductDate"
            // with default "FPRODUCEDATE". A label missing from FieldList empties the property
            // rather than restoring its default.
            this.StockOrgField = GetFieldKeyFromSetting("FStockOrgId", this.FieldList);
            this.KeeperTypeField = GetFieldKeyFromSetting("FKeeperTypeId", this.FieldList);
            this.KeeperField = GetFieldKeyFromSetting("FKeeperId", this.FieldList);
            this.OwnerTypeField = GetFieldKeyFromSetting("FOwnerTypeId", this.FieldList);
            this.OwnerField = GetFieldKeyFromSetting("FOwnerId", this.FieldList);
            this.StockField = GetFieldKeyFromSetting("FStockId", this.FieldList);
            this.StockPlaceField = GetFieldKeyFromSetting("FStockPlaceId", this.FieldList);
            this.MaterialField = GetFieldKeyFromSetting("FMaterialId", this.FieldList);
            this.AuxPropertyField = GetFieldKeyFromSetting("FAuxPropertyId", this.FieldList);
            this.StockStatusField = GetFieldKeyFromSetting("FStockStatusId", this.FieldList);
            this.LotField = GetFieldKeyFromSetting("FLot", this.FieldList);
            this.ProductDateField = GetFieldKeyFromSetting("FProductDate", this.FieldList);
            this.ValidateToField = GetFieldKeyFromSetting("FValidateTo", this.FieldList);
            // The label is "FBOMId". Because the lookup ignores case, a stored "FBomId" label also
            // matches.
            this.BomIdField = GetFieldKeyFromSetting("FBOMId", this.FieldList);
            this.MtoNoField = GetFieldKeyFromSetting("FMtoNo", this.FieldList);
            this.ProjectNoField = GetFieldKeyFromSetting("FProjectNo", this.FieldList);
            this.StockAreaIdField = GetFieldKeyFromSetting("FStockAreaId", this.FieldList);
            this.GoodsShelfIdField = GetFieldKeyFromSetting("FGoodsShelfId", this.FieldList);
            this.ContainerIdField = GetFieldKeyFromSetting("FContainerId", this.FieldList);
            this.SkuIdField = GetFieldKeyFromSetting("FSkuId", this.FieldList);
            this.PackCodeIdField = GetFieldKeyFromSetting("FPackCodeId", this.FieldList);
            this.BaseUnitIdField = GetFieldKeyFromSetting("FBaseUnitId", this.FieldList);
            this.BaseQtyField = GetFieldKeyFromSetting("FBaseQty", this.FieldList);
            this.SecUnitIdField = GetFieldKeyFromSetting("FSecUnitId", this.FieldList);
            this.SecQtyField = GetFieldKeyFromSetting("FSecQty", this.FieldList);
        }

        /// <summary>
        /// 扩展属性->折叠属性
        /// </summary>
        public void CollapseFieldMap()
        {
            // This creates a new list of twenty-five entries each time, discarding the previous
            // FieldList and any extra labels it held. Values go in unchanged, so a mixed-case key
            // set on a property stays mixed-case in the list and becomes upper-case only after
            // ExpendFieldMap. Example: a StockField of "FStockId" collapses to ("FStockId",
            // "FStockId") and expands back as "FSTOCKID".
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
            this.FieldList.Add(new KeyValue("FStockAreaId", this.StockAreaIdField));
            this.FieldList.Add(new KeyValue("FGoodsShelfId", this.GoodsShelfIdField));
            this.FieldList.Add(new KeyValue("FContainerId", this.ContainerIdField));
            this.FieldList.Add(new KeyValue("FSkuId", this.SkuIdField));
            this.FieldList.Add(new KeyValue("FPackCodeId", this.PackCodeIdField));
            this.FieldList.Add(new KeyValue("FBaseUnitId", this.BaseUnitIdField));
            this.FieldList.Add(new KeyValue("FBaseQty", this.BaseQtyField));
            this.FieldList.Add(new KeyValue("FSecUnitId", this.SecUnitIdField));
            this.FieldList.Add(new KeyValue("FSecQty", this.SecQtyField));
        }
        #endregion

        #region 初始化基础数据
        /// <summary>
        /// 初始化属性默认值
        /// </summary>
        private void InitDefaultValue()
        {
            // The first four keys keep mixed case because they never pass through FieldList. The
            // twenty-five mapping keys start upper-case, the same form ExpendFieldMap produces, so
            // a collapse followed by an expand leaves these defaults unchanged. Each value mirrors
            // its property's DefaultValue attribute, which on its own sets nothing.
            this.UpdateFlagField = "FStockFlag";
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
            this.StockAreaIdField = "FSTOCKAREAID";
            this.GoodsShelfIdField = "FGOODSSHELFID";
            this.ContainerIdField = "FCONTAINERID";
            this.SkuIdField = "FSKUID";
            this.PackCodeIdField = "FPACKCODEID";
            this.BaseQtyField = "FBASEQTY";
            this.BaseUnitIdField = "FBASEUNITID";
            this.SecQtyField = "FSECQTY";
            this.SecUnitIdField = "FSECUNITID";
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
            // The label is matched ignoring case, and with duplicate labels the first match wins.
            // keyValues must not be null, since FirstOrDefault throws ArgumentNullException, so
            // FieldList has to be assigned or collapsed before ExpendFieldMap.
            var keyValue = keyValues.FirstOrDefault(item => { return StringUtils.EqualsIgnoreCase(item.Key, key); });
            if (keyValue == null)
            {
                // An absent label yields "", so expanding an empty FieldList clears all
                // twenty-five mapping properties.
                return string.Empty;
            }

            // Invariant-culture upper-casing keeps the result independent of the current culture.
            // The matched Value must be non-null, which holds for pairs collapsed from non-null
            // properties.
            return keyValue.Value.ToUpperInvariant();
        }
        #endregion
        /// <summary>
        /// 结束初始化
        /// </summary>
        public void EndInit()
        {
            // This rebuilds FieldList from the mapping properties at the end of an
            // ISupportInitialize-bracketed load, so after initialization the list matches the
            // properties. Any FieldList supplied during that load is overwritten, and BeginInit
            // captures nothing beforehand.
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
