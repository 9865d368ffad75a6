/*
 * Settings for checking supply relations: the form metadata and its material entry, two check
 * flags, the source material collection, visible owner organizations, a temp table name and a
 * compute ID for reuse.
 */
using System;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Metadata.EntityElement;
using System.ComponentModel;

namespace IxbeNo.Core.MFG.PLN.ParamOption
{
    [Serializable]
    public class SupplyManageCheckOption : ICloneable
    {
        /// <summary>
        /// 供应关系表单元数据
        /// </summary>
        public FormMetadata SupplyManageCheckMetaData { get; private set; }

        /// <summary>
        /// 供应关系物料分录
        /// </summary>
        public EntryEntity SupplyManageCheckEntity { get; private set; }

        /// <summary>
        /// 检查多个采购方案
        /// </summary>
        [DefaultValue(true)]
        public bool IsCheckMaterialAllot { get; set; }

        /// <summary>
        /// 检查是否有相不同的辅助属性
        /// </summary>
        [DefaultValue(true)]
        public bool IsCheckMaterialProperty { get; set; }

        /// <summary>
        /// 建议采购物料、供应关系物料全集
        /// </summary>
        public DynamicObjectCollection SupplyManageMaterialCheckSource { get; set; }

        /// <summary>
        /// 可见的货主组织Id
        /// </summary>
        public DynamicObjectCollection CreateOrgIdColl { get; set; }

        /// <summary>
        /// 建议采购物料和供应关系物料临时表名
        /// </summary>
        public String TempTableName { get; set; }

        /// <summary>
        /// 供应关系表单数据包ID，尽量复用，可以在一定的 程度上减少数据库压力
        /// </summary>
        public String ComputeId { get; set; }

        /// <summary>
        /// Looks up the FSupplyCheckEntity entry in the given metadata at once, so a null metadata
        /// fails here rather than later. DefaultValue(true) on the flags is not applied, so both
        /// flags start false.
        /// </summary>
        public SupplyManageCheckOption(FormMetadata supplyManageCheckMetaData)
        {
            this.SupplyManageCheckMetaData = supplyManageCheckMetaData;
            this.SupplyManageCheckEntity = supplyManageCheckMetaData.BusinessInfo.GetEntryEntity("FSupplyCheckEntity");
        }


        /// <summary>
        /// Builds a new option from the same metadata. Flags, collections, TempTableName and
        /// ComputeId are not carried over.
        /// </summary>
        public object Clone()
        {
            return new SupplyManageCheckOption(this.SupplyManageCheckMetaData);
        }
    }
}
