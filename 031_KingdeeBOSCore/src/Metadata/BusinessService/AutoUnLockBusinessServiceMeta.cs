/*
 * Holds the settings of the auto-unlock business service: LockFormKey, plus one string for each
 * stock dimension and each quantity/unit pair, each naming a field key on the form. The dimensions
 * are organization, keeper, owner, warehouse, location, material, lot, dates, BOM, MTO and
 * project. Both constructors fill these strings with the same text each property's DefaultValue
 * attribute shows. FieldList is a second view of the same 22 field settings, keyed by fixed
 * logical keys. CollapseFieldMap builds it from the properties on every deserialization callback,
 * and ExpendFieldMap writes it back into the properties through GetFieldKeyFromSetting, while
 * LockFormKey takes no part in either direction.
 */
using Kingdee.BOS;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Metadata.FormElement;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.Metadata.BusinessService
{
    /// <summary>
    /// 自动释放业务服务描述信息
    /// </summary>
    [Serializable]
    public class AutoUnLockBusinessServiceMeta : FormBusinessService, IDeserializationCallback
    {
        #region 构造方法

        /// <summary>
        /// Chains to the other constructor with a null base service, so InitDefaultValue runs on
        /// this path too.
        /// </summary>
        public AutoUnLockBusinessServiceMeta()
            : this(null)
        {

        }

        /// <summary>
        /// Hands baseService to FormBusinessService first; the field defaults are assigned only
        /// after the base constructor returns.
        /// </summary>
        public AutoUnLockBusinessServiceMeta(FormBusinessService baseService)
            : base(baseService)
        {
            // Without this call every field setting would start null, because the DefaultValue
            // attributes only describe a default and assign nothing.
            InitDefaultValue();
        }
        #endregion

        #region 内部方法
        /// <summary>
        /// Each value here repeats the text of the property's DefaultValue attribute; change both
        /// together so the described default and the real starting value stay the same.
        /// </summary>
        private void InitDefaultValue()
        {
            // The form key is the only setting with no entry in FieldList, so neither
            // ExpendFieldMap nor CollapseFieldMap ever reads or overwrites it.
            LockFormKey = "SAL_ORDER";
            //--主体字段初始化
            StockOrgField = "FStockOrgId";
            KeeperTypeField = "FKeeperTypeId";
            KeeperField = "FKeeperId";
            OwnerTypeField = "FOwnerTypeId";
            OwnerField = "FOwnerId";
            StockField = "FStockId";
            // Several defaults differ from the logical keys used in FieldList. FStocklocId is
            // stored under FStockPlaceId, and FAuxpropId, FProduceDate, FExpiryDate and FUniteId
            // sit under FAuxPropertyId, FProductDate, FValidateTo and FUnitId. ExpendFieldMap
            // looks up the logical keys, so editing a default here does not change the key it is
            // stored under.
            StockPlaceField = "FStocklocId";
            MaterialField = "FMaterialId";
            AuxPropertyField = "FAuxpropId";
            StockStatusField = "FStockStatusId";
            LotField = "FLot";
            ProductDateField = "FProduceDate";
            ValidateToField = "FExpiryDate";
            BomIdField = "FBomId";
            MtoNoField = "FMtoNo";
            ProjectNoField = "FProjectNo";
            //--数量字段初始化
            BaseQtyField = "FBaseQty";
            BaseUnitIdField = "FBaseUnitId";
            QtyField = "FQty";
            UnitIdField = "FUniteId";
            SecQtyField = "FSecQty";
            SecUnitIdField = "FSecUnitId";
        }
        #endregion

        #region 公开属性


        /// <summary>
        /// 表单Key
        /// </summary>
        [SimpleProperty()]
        [System.ComponentModel.DefaultValue("SAL_ORDER")]
        public virtual string LockFormKey
        {
            get;
            set;
        }

        #region 主体
        /// <summary>
        /// 库存组织
        /// </summary>
        [SimpleProperty()]
        [System.ComponentModel.DefaultValue("FStockOrgId")]
        public virtual string StockOrgField
        {
            get;
            set;
        }

        /// <summary>
        /// 保管方类型
        /// </summary>
        [SimpleProperty()]
        [System.ComponentModel.DefaultValue("FKeeperTypeId")]
        public virtual string KeeperTypeField
        {
            get;
            set;
        }

        /// <summary>
        /// 保管方
        /// </summary>
        [SimpleProperty()]
        [System.ComponentModel.DefaultValue("FKeeperId")]
        public virtual string KeeperField
        {
            get;
            set;
        }

        /// <summary>
        /// 货主类型
        /// </summary>
        [SimpleProperty()]
        [System.ComponentModel.DefaultValue("FOwnerTypeId")]
        public virtual string OwnerTypeField
        {
            get;
            set;
        }

        /// <summary>
        /// 货主
        /// </summary>
        [SimpleProperty()]
        [System.ComponentModel.DefaultValue("FOwnerId")]
        public virtual string OwnerField
        {
            get;
            set;
        }

        /// <summary>
        /// 仓库
        /// </summary>
        [SimpleProperty()]
        [System.ComponentModel.DefaultValue("FStockId")]
        public virtual string StockField
        {
            get;
            set;
        }

        /// <summary>
        /// 库位
        /// </summary>
        [SimpleProperty()]
        [System.ComponentModel.DefaultValue("FStocklocId")]
        public virtual string StockPlaceField
        {
            get;
            set;
        }

        /// <summary>
        /// 物料
        /// </summary>
        [SimpleProperty()]
        [System.ComponentModel.DefaultValue("FMaterialId")]
        public virtual string MaterialField
        {
            get;
            set;
        }

        /// <summary>
        /// 辅助属性
        /// </summary>
        [SimpleProperty()]
        [System.ComponentModel.DefaultValue("FAuxpropId")]
        public virtual string AuxPropertyField
        {
            get;
            set;
        }

        /// <summary>
        /// 库存状态
        /// </summary>
        [SimpleProperty()]
        [System.ComponentModel.DefaultValue("FStockStatusId")]
        public virtual string StockStatusField
        {
            get;
            set;
        }

        /// <summary>
        /// 批号
        /// </summary>
        [SimpleProperty()]
        [System.ComponentModel.DefaultValue("FLot")]
        public virtual string LotField
        {
            get;
            set;
        }

        /// <summary>
        /// 生产日期
        /// </summary>
        [SimpleProperty()]
        [System.ComponentModel.DefaultValue("FProduceDate")]
        public virtual string ProductDateField
        {
            get;
            set;
        }

        /// <summary>
        /// 有效期至
        /// </summary>
        [SimpleProperty()]
        [System.ComponentModel.DefaultValue("FExpiryDate")]
        public virtual string ValidateToField
        {
            get;
            set;
        }

        /// <summary>
        /// BOM版本
        /// </summary>
        [SimpleProperty()]
        [System.ComponentModel.DefaultValue("FBomId")]
        public virtual string BomIdField
        {
            get;
            set;
        }

        /// <summary>
        /// 独立事物批号
        /// </summary>
        [SimpleProperty()]
        [System.ComponentModel.DefaultValue("FMtoNo")]
        public virtual string MtoNoField
        {
            get;
            set;
        }

        /// <summary>
        /// 项目
        /// </summary>
        [SimpleProperty()]
        [System.ComponentModel.DefaultValue("FProjectNo")]
        public virtual string ProjectNoField
        {
            get;
            set;
        }

        #endregion

        #region 数量

        /// <summary>
        /// 基本数量
        /// </summary>
        [SimpleProperty()]
        [System.ComponentModel.DefaultValue("FBaseQty")]
        public virtual string BaseQtyField
        {
            get;
            set;
        }

        /// <summary>
        /// 基本单位
        /// </summary>
        [SimpleProperty()]
        [System.ComponentModel.DefaultValue("FBaseUnitId")]
        public virtual string BaseUnitIdField
        {
            get;
            set;
        }

        /// <summary>
        /// 数量
        /// </summary>
        [SimpleProperty()]
        [System.ComponentModel.DefaultValue("FQty")]
        public virtual string QtyField
        {
            get;
            set;
        }

        /// <summary>
        /// 计价单位
        /// </summary>
        [SimpleProperty()]
        [System.ComponentModel.DefaultValue("FUniteId")]
        public virtual string UnitIdField
        {
            get;
            set;
        }

        /// <summary>
        /// 辅助数量
        /// </summary>
        [SimpleProperty()]
        [System.ComponentModel.DefaultValue("FSecQty")]
        public virtual string SecQtyField
        {
            get;
            set;
        }

        /// <summary>
        /// 辅助单位
        /// </summary>
        [SimpleProperty()]
        [System.ComponentModel.DefaultValue("FSecUnitId")]
        public virtual string SecUnitIdField
        {
            get;
            set;
        }
        #endregion

        /// <summary>
        /// 主键与字段映射
        /// </summary>
        public List<KeyValue> FieldList { get; set; }
        #endregion

        #region Key/value处理

        /// <summary>
        /// IDeserializationCallback hook: once the object graph is restored, FieldList is rebuilt
        /// from the deserialized property values and replaces whatever list the object came back
        /// with.
        /// </summary>
        public void OnDeserialization(object sender)
        {
            CollapseFieldMap();
        }
        /// <summary>
        /// 根据字典数据 展开后续主键
        /// </summary>
        public void ExpendFieldMap()
        {
            #region 主体
            //--库存组织
            StockOrgField = GetFieldKeyFromSetting("FStockOrgId", FieldList);
            //--保管方类型
            KeeperTypeField = GetFieldKeyFromSetting("FKeeperTypeId", FieldList);
            //--保管方
            KeeperField = GetFieldKeyFromSetting("FKeeperId", FieldList);
            //--货主类型
            OwnerTypeField = GetFieldKeyFromSetting("FOwnerTypeId", FieldList);
            //--货主
            OwnerField = GetFieldKeyFromSetting("FOwnerId", FieldList);
            //--仓库
            StockField = GetFieldKeyFromSetting("FStockId", FieldList);
            //--库位
            StockPlaceField = GetFieldKeyFromSetting("FStockPlaceId", FieldList);
            //--物料
            MaterialField = GetFieldKeyFromSetting("FMaterialId", FieldList);
            //--辅助属性
            AuxPropertyField = GetFieldKeyFromSetting("FAuxPropertyId", FieldList);
            //--库存状态
            StockStatusField = GetFieldKeyFromSetting("FStockStatusId", FieldList);
            //--批号
            LotField = GetFieldKeyFromSetting("FLot", FieldList);
            //--生产日期
            ProductDateField = GetFieldKeyFromSetting("FProductDate", FieldList);
            //--有效期至
            ValidateToField = GetFieldKeyFromSetting("FValidateTo", FieldList);
            //--BOM版本
            BomIdField = GetFieldKeyFromSetting("FBOMId", FieldList);
            //--独立事物批号
            MtoNoField = GetFieldKeyFromSetting("FMtoNo", FieldList);
            //--项目号
            ProjectNoField = GetFieldKeyFromSetting("FProjectNo", FieldList);
            #endregion

            #region 数量
            //--基本单位
            BaseUnitIdField = GetFieldKeyFromSetting("FBaseUnitId", FieldList);
            //--基本数量
            BaseQtyField = GetFieldKeyFromSetting("FBaseQty", FieldList);
            //--计价单位
            UnitIdField = GetFieldKeyFromSetting("FUnitId", FieldList);
            //--数量
            QtyField = GetFieldKeyFromSetting("FQty", FieldList);
            //--辅助单位
            SecUnitIdField = GetFieldKeyFromSetting("FSecUnitId", FieldList);
            //--辅助数量
            SecQtyField = GetFieldKeyFromSetting("FSecQty", FieldList);
            #endregion
        }

        /// <summary>
        /// 根据存储字段处理 恢复对应主键
        /// </summary>
        private void CollapseFieldMap()
        {
            // A fresh list is built on each call, so entries added to or edited in the previous
            // FieldList are discarded. The 22 entries go in a fixed order, 16 stock dimensions and
            // then 6 quantity fields.
            FieldList = new List<KeyValue>();

            //--主体
            FieldList.Add(new KeyValue("FStockOrgId", StockOrgField));
            FieldList.Add(new KeyValue("FKeeperTypeId", KeeperTypeField));
            FieldList.Add(new KeyValue("FKeeperId", KeeperField));
            FieldList.Add(new KeyValue("FOwnerTypeId", OwnerTypeField));
            FieldList.Add(new KeyValue("FOwnerId", OwnerField));
            FieldList.Add(new KeyValue("FStockId", StockField));
            // The logical keys written here are the same ones ExpendFieldMap reads, so a collapse
            // followed by an expand gives each property back its own value. For example,
            // StockPlaceField holding FStocklocId goes in under FStockPlaceId and comes back out
            // unchanged.
            FieldList.Add(new KeyValue("FStockPlaceId", StockPlaceField));
            FieldList.Add(new KeyValue("FMaterialId", MaterialField));
            FieldList.Add(new KeyValue("FAuxPropertyId", AuxPropertyField));
            FieldList.Add(new KeyValue("FStockStatusId", StockStatusField));
            FieldList.Add(new KeyValue("FLot", LotField));
            FieldList.Add(new KeyValue("FProductDate", ProductDateField));
            FieldList.Add(new KeyValue("FValidateTo", ValidateToField));
            FieldList.Add(new KeyValue("FBOMId", BomIdField));
            FieldList.Add(new KeyValue("FMtoNo", MtoNoField));
            FieldList.Add(new KeyValue("FProjectNo", ProjectNoField));
            //--数量
            FieldList.Add(new KeyValue("FBaseUnitId", BaseUnitIdField));
            // In the quantity entries each unit comes before its quantity, the reverse of the
            // property order in the class; list order does not affect lookups, which go by key.
            FieldList.Add(new KeyValue("FBaseQty", BaseQtyField));
            FieldList.Add(new KeyValue("FUnitId", UnitIdField));
            FieldList.Add(new KeyValue("FQty", QtyField));
            FieldList.Add(new KeyValue("FSecUnitId", SecUnitIdField));
            FieldList.Add(new KeyValue("FSecQty", SecQtyField));
        }

        /// <summary>
        /// Resolves one logical key for ExpendFieldMap. keyValues must not be null, since
        /// FirstOrDefault is called on it directly, so FieldList has to be set, by deserialization
        /// or by the caller, before expanding.
        /// </summary>
        private string GetFieldKeyFromSetting(string key, List<KeyValue> keyValues)
        {
            // Keys compare case-insensitively, so FBOMId matches an entry stored as FBomId; if a
            // key appears twice, the first entry in list order wins.
            var keyValue = keyValues.FirstOrDefault(item => StringUtils.EqualsIgnoreCase(item.Key, key));
            if (keyValue == null)
            {
                // A missing key yields an empty string, not the constructor default, so expanding
                // a FieldList that lacks an entry blanks that property.
                return string.Empty;
            }
            // The value is returned exactly as stored, with no trimming or case change, and is
            // null if the entry's value is null.
            return keyValue.Value;
        }
        #endregion

    }
}
