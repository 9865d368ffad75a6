/*
 * Describes an inventory-lookup form operation. It names which form fields hold each inventory
 * dimension (organization, keeper, owner, warehouse, location, material, lot, dates, BOM, tracking
 * and project numbers, and units) and which fields receive the stock, pending-inspection and
 * available quantities. The constructor can copy the common operation members from another
 * FormOperation, and it then always resets every field setting to hard-coded defaults. The twenty
 * dimension and unit settings can also move to and from FieldList. CollapseFieldMap writes them
 * into a fresh key/value list under fixed keys, and ExpendFieldMap reads them back, upper-casing
 * each value and blanking any setting whose key is absent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Metadata.BusinessService;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.Metadata.Operation
{
    [Serializable]
    public class GetInvStockOperationMeta : FormOperation
    {
        /// <summary>
        /// Delegates with null, so no base members are copied and only the defaults are applied.
        /// </summary>
        public GetInvStockOperationMeta() : this(null) { }

        /// <summary>
        /// Copies ten members from baseOperation when one is given. InitDefaultValue runs
        /// afterwards in both cases, so none of the field settings ever come from the base
        /// operation.
        /// </summary>
        public GetInvStockOperationMeta(FormOperation baseOperation) 
        {
            if (baseOperation != null)
            {
                this.OperationId = baseOperation.OperationId;
                this.OperationName = baseOperation.OperationName;
                this.Parmeter = baseOperation.Parmeter;
                this.Validations = baseOperation.Validations;
                this.IsConfirm = baseOperation.IsConfirm;
                this.Name = baseOperation.Name;
                this.Operation = baseOperation.Operation;
                this.OperEleIds = baseOperation.OperEleIds;
                this.ReLoadKeys = baseOperation.ReLoadKeys;
                this.LoadKeys = baseOperation.LoadKeys;
            }

            // This call is needed because the DefaultValue attributes below only describe defaults
            // and do not assign them. Without it, every string setting would start out null.
            this.InitDefaultValue();
        }

        /// <summary>
        /// 缺省值
        /// </summary>
        private void InitDefaultValue()
        {
            // These are the twenty settings that CollapseFieldMap records. Because the defaults
            // are already upper case, a collapse followed by an expand returns them unchanged. For
            // example, OwnerField "FOWNERID" is stored under the key FOwnerId and read back as
            // "FOWNERID".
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

            this.BaseUnitIdField = "FBASEUNITID";
            this.UnitIdField = "FUNITID";
            // The quantity fields, DeliQtyFrom, DeliQtyBillStatus, ReturnQtyField, PluginClassName
            // and ExtAuxQtyField are outside the field map. ExpendFieldMap leaves them as set
            // here, so mixed-case values such as "FInvQty" keep their case.
            this.StockQtyField = "FInvQty";
            this.AwaitQtyField = "FAwaitQty";
            this.AvailableQtyField = "FAvbQty";
            this.DeliQtyFrom = "SAL_DELIVERYNOTICE";
            this.DeliQtyBillStatus = "SAVE";
            // Stored as the string "1", while its DefaultValue attribute carries the integer 1.
            this.ReturnQtyField = "1";
            // PluginClassName and ExtAuxQtyField start as empty strings rather than null, and
            // neither carries a DefaultValue attribute.
            this.PluginClassName = "";
            this.ExtAuxQtyField = "";

            this.SecUnitIdField = "FSECUNITID";
            this.ExtAuxUnitIdField = "FEXTAUXUNITID";
        }

        /// <summary>
        /// 即时库存字段
        /// </summary>
		[DefaultValue("FInvQty")]
        [SimpleProperty]
        public virtual string StockQtyField
        { get; set; }

        /// <summary>
        /// 辅助单位即时库存字段
        /// </summary>
        [SimpleProperty]
        public virtual string ExtAuxQtyField
        { get; set; }


        /// <summary>
        /// 待检数量字段
        /// </summary>
        [SimpleProperty]
        [DefaultValue("FAwaitQty")]
        public virtual string AwaitQtyField
        { get; set; }

        /// <summary>
        /// 可用数量字段
        /// </summary>
        [DefaultValue("FAvbQty")]
        [SimpleProperty]
        public virtual string AvailableQtyField
        { get; set; }

        /// <summary>
        /// 待发货数量的来源
        /// </summary>
        [DefaultValue("SAL_DELIVERYNOTICE")]
        [SimpleProperty]
        public virtual string DeliQtyFrom
        { get; set; }

        /// <summary>
        /// 	发货通知数量的单据状态
        /// </summary>
        [DefaultValue("SAVE")]
        [SimpleProperty]
        public virtual string DeliQtyBillStatus
        { get; set; }

        /// <summary>
        /// 操作是否只针对当前行
        /// </summary>
        [SimpleProperty]
        public bool OnlyCurrentRow
        { get; set; }

        /// <summary>
        /// 退货数量的系数
		/// 1表示拆分的数量都填入退货数量；-1表示拆分的数量都填入退货数量的负数
        /// </summary>
        [DefaultValue(1)]
        [SimpleProperty]
        public string ReturnQtyField
        {
            get;
            set;
        }

        /// <summary>
        /// 自定义插件
        /// </summary>
        [SimpleProperty]
        public string PluginClassName
        {
            get;
            set;
        }

        /// <summary>
        /// 不空运
        /// </summary>
        [SimpleProperty]
        public bool FilterBlankMto
        {
            // This is not set in InitDefaultValue, so it starts as false, as does OnlyCurrentRow.
            get;
            set;
        }

        #region Dynamic

        /// <summary>
        /// 库存组织字段
        /// </summary>
        [SimpleProperty, DefaultValue("FSTOCKORGID")]
        public virtual string StockOrgField
        { get; set; }

        /// <summary>
        /// 保管者类型字段
        /// </summary>
        [SimpleProperty, DefaultValue("FKEEPERTYPEID")]
        public virtual string KeeperTypeField
        { get; set; }

        /// <summary>
        /// 保管者字段
        /// </summary>
        [DefaultValue("FKEEPERID"), SimpleProperty]
        public virtual string KeeperField
        { get; set; }

        /// <summary>
        /// 货主类型字段
        /// </summary>
        [DefaultValue("FOWNERTYPEID"), SimpleProperty]
        public virtual string OwnerTypeField
        { get; set; }
        
        /// <summary>
        /// 货主字段
        /// </summary>
        [SimpleProperty, DefaultValue("FOWNERID")]
        public virtual string OwnerField
        { get; set; }

        /// <summary>
        /// 仓库字段
        /// </summary>
        [DefaultValue("FSTOCKID"), SimpleProperty]
        public virtual string StockField
        { get; set; }

        /// <summary>
        /// 仓位字段
        /// </summary>
        [DefaultValue("FSTOCKLOCID"), SimpleProperty]
        public virtual string StockPlaceField
        { get; set; }
        
        /// <summary>
        /// 物料字段
        /// </summary>
        [DefaultValue("FMATERIALID"), SimpleProperty]
        public virtual string MaterialField
        { get; set; }

        /// <summary>
        /// 辅助属性字段
        /// </summary>
        [DefaultValue("FAUXPROPID"), SimpleProperty]
        public virtual string AuxPropertyField
        { get; set; }

        /// <summary>
        /// 库存状态字段
        /// </summary>
        [SimpleProperty, DefaultValue("FSTOCKSTATUSID")]
        public virtual string StockStatusField
        { get; set; }

        /// <summary>
        /// 批号字段
        /// </summary>
        [SimpleProperty, DefaultValue("FLOT")]
        public virtual string LotField
        { get; set; }

        /// <summary>
        /// 生产日期字段
        /// </summary>
        [SimpleProperty, DefaultValue("FPRODUCEDATE")]
        public virtual string ProductDateField
        { get; set; }

        /// <summary>
        /// 失效日期字段
        /// </summary>
        [SimpleProperty, DefaultValue("FEXPIRYDATE")]
        public virtual string ValidateToField
        { get; set; }

        /// <summary>
        /// BOM字段
        /// </summary>
        [SimpleProperty, DefaultValue("FBOMID")]
        public virtual string BomIdField
        { get; set; }

        /// <summary>
        /// 计划跟踪号字段
        /// </summary>
        [SimpleProperty, DefaultValue("FMTONO")]
        public virtual string MtoNoField
        { get; set; }

        /// <summary>
        /// 项目编号字段
        /// </summary>
        [SimpleProperty, DefaultValue("FPROJECTNO")]
        public virtual string ProjectNoField
        { get; set; }

        /// <summary>
        /// 库存单位字段
        /// </summary>
        [DefaultValue("FBASEUNITID"), SimpleProperty]
        public virtual string BaseUnitIdField
        { get; set; }

        /// <summary>
        /// 单据单位字段
        /// </summary>
        [DefaultValue("FUNITID"), SimpleProperty]
        public virtual string UnitIdField
        { get; set; }

        /// <summary>
        /// 辅单位字段
        /// </summary>
        [DefaultValue("FSECUNITID"), SimpleProperty]
        public virtual string SecUnitIdField
        { get; set; }
        /// <summary>
        /// 辅助单位字段
        /// </summary>
        [DefaultValue("FEXTAUXUNITID"), SimpleProperty]
        public virtual string ExtAuxUnitIdField
        { get; set; }

        /// <summary>
        /// Carries no SimpleProperty attribute, unlike the individual settings. It stays null after
        /// construction until CollapseFieldMap or a caller assigns it.
        /// </summary>
        public List<KeyValue> FieldList
        {
            get;
            set;
        }

        /// <summary>
        /// Requires FieldList to be non-null, because Enumerable.FirstOrDefault throws
        /// ArgumentNullException on a null source. Each of the twenty settings is overwritten
        /// whether or not its key is present, and a missing key sets it to an empty string rather
        /// than back to its default. For example, a list holding only FStockId=fstockid sets
        /// StockField to "FSTOCKID" and leaves the other nineteen settings empty.
        /// </summary>
        public void ExpendFieldMap()
        {
            this.StockOrgField = this.GetFieldKeyFromSetting("FStockOrgId", FieldList);
            this.KeeperTypeField = this.GetFieldKeyFromSetting("FKeeperTypeId", FieldList);
            this.KeeperField = this.GetFieldKeyFromSetting("FKeeperId", FieldList);
            this.OwnerTypeField = this.GetFieldKeyFromSetting("FOwnerTypeId", FieldList);
            this.OwnerField = this.GetFieldKeyFromSetting("FOwnerId", FieldList);
            this.StockField = this.GetFieldKeyFromSetting("FStockId", FieldList);
            this.StockPlaceField = this.GetFieldKeyFromSetting("FStockPlaceId", FieldList);
            this.MaterialField = this.GetFieldKeyFromSetting("FMaterialId", FieldList);
            this.AuxPropertyField = this.GetFieldKeyFromSetting("FAuxPropertyId", FieldList);
            this.StockStatusField = this.GetFieldKeyFromSetting("FStockStatusId", FieldList);
            this.LotField = this.GetFieldKeyFromSetting("FLot", FieldList);
            this.ProductDateField = this.GetFieldKeyFromSetting("FProductDate", FieldList);
            this.ValidateToField = this.GetFieldKeyFromSetting("FValidateTo", FieldList);
            this.BomIdField = this.GetFieldKeyFromSetting("FBOMId", FieldList);
            this.MtoNoField = this.GetFieldKeyFromSetting("FMtoNo", FieldList);
            this.ProjectNoField = this.GetFieldKeyFromSetting("FProjectNo", FieldList);

            this.BaseUnitIdField = this.GetFieldKeyFromSetting("FBaseUnitId", FieldList);
            this.UnitIdField = this.GetFieldKeyFromSetting("FUnitId", FieldList);
            this.SecUnitIdField = this.GetFieldKeyFromSetting("FSecUnitId", FieldList);
            this.ExtAuxUnitIdField = this.GetFieldKeyFromSetting("FExtAuxUnitId", FieldList);
        }

        public void CollapseFieldMap()
        {
            // Builds a new list each time, so any earlier list and entries added to it are dropped
            // rather than merged. The twenty entries follow a fixed order and use mixed-case keys
            // that ExpendFieldMap matches without regard to case.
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
            this.FieldList.Add(new KeyValue("FUnitId", this.UnitIdField));
            this.FieldList.Add(new KeyValue("FSecUnitId", this.SecUnitIdField));
            this.FieldList.Add(new KeyValue("FExtAuxUnitId", this.ExtAuxUnitIdField));
        }

        /// <summary>
        /// 从字典获取字段值
        /// </summary>
        /// <param name="key"></param>
        /// <param name="keyValues"></param>
        /// <returns></returns>
        private string GetFieldKeyFromSetting(string key, List<KeyValue> keyValues)
        {
            // Keys match case-insensitively, so FBOMId matches an entry keyed fbomid. The first
            // match wins, so with duplicate keys any later entries are ignored.
            KeyValue result = keyValues.FirstOrDefault(item => StringUtils.EqualsIgnoreCase(item.Key, key));
            if (result == null)
            {
                return string.Empty;
            }

            // Upper-cases with the invariant culture, so the result does not vary with the thread
            // culture. A matched entry must have a non-null Value for this call to succeed.
            return result.Value.ToUpperInvariant();
        }

        #endregion
    }
}
