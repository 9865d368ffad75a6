/*
 * Holds substitution supply for one substitute material between a demand organization and a supply
 * organization, with its short, scrap and write-off quantities, a reserve link object and a
 * consume-order counter. Its identity is the SubsMtrlDataInfo reference plus both organization
 * ids. That lets MrpSubstitutionDataList.Contains reject a second entry with the same three
 * values. OwnerContext has an internal setter and is filled in by that list when the item is
 * inserted or set.
 */
using System;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace IxbeNo.Core.MFG.PLN.MrpEntity
{
    /// <summary>
    /// 替代供给数据
    /// </summary>
    [Serializable]
    public class MrpSubstitutionData
    {
        #region 构造方法

        /// <summary>
        /// 构造替代供给数据
        /// </summary>
        /// <param name="subsExtDataInfo">替代料的扩展信息</param>
        /// <param name="dtReserveLink">预留关联对象类型</param>
        public MrpSubstitutionData(MrpBomEntryExtInfo subsExtDataInfo, DynamicObjectType dtReserveLink)
        {
            // The parameterless constructor leaves this and ReserveLinkDataEntity null.
            this.SubsMtrlDataInfo = subsExtDataInfo;
            // Each instance gets its own empty reserve link object of the given type.
            this.ReserveLinkDataEntity = new DynamicObject(dtReserveLink);
        }

        /// <summary>
        /// 构造方法
        /// </summary>
        public MrpSubstitutionData() { }
        #endregion

        #region 属性定义
        /// <summary>
        /// 拥有当前替代数据的供需关系
        /// </summary>
        public MrpRelationLinkData OwnerContext { get; internal set; }

        /// <summary>
        /// 需求组织
        /// </summary>
        public long DemandOrgId { get; set; }

        /// <summary>
        /// 供给组织
        /// </summary>
        public long SupplyOrgId { get; set; }

        /// <summary>
        /// 定单优先顺序
        /// </summary>
        public long ConsumeOrder { get; private set; }

        /// <summary>
        /// 短缺数量（基本单位）
        /// </summary>
        public decimal BaseShortQty { get; set; }

        /// <summary>
        /// 损耗(校正)数量（基本单位）
        /// </summary>
        public decimal BaseFixScrapQty { get; set; }

        /// <summary>
        /// 冲销数量（基本单位）
        /// </summary>
        public decimal BaseWriteOffQty { get; set; }

        /// <summary>
        /// 冲销主项标准数量（基本单位）
        /// </summary>
        public decimal BaseWriteOffMainStdQty { get; set; }

        /// <summary>
        /// 按替代项实际冲销数量（基本单位）
        /// </summary>
        public decimal BaseWriteOffBySubActQty { get; set; }

        /// <summary>
        /// 替代料的扩展信息
        /// </summary>
        public MrpBomEntryExtInfo SubsMtrlDataInfo { get; set; }

        /// <summary>
        /// 预留关联对象
        /// </summary>
        public DynamicObject ReserveLinkDataEntity { get; set; }
        #endregion

        #region 公共方法

        /// <summary>
        /// 判断并确定当前实例是否与指定的对象相同
        /// </summary>
        /// <param name="obj">要与当前实例进行比较的对象</param>
        /// <returns>true，如果指定的对象与当前实例相等；否则为false</returns>
        public override bool Equals(Object obj)
        {
            // SubsMtrlDataInfo is compared by reference through the object casts, so
            // MrpBomEntryExtInfo.Equals is not used. Two different extension objects over the same
            // BOM row count as different here.
            if (obj is MrpSubstitutionData)
            {
                MrpSubstitutionData other = obj as MrpSubstitutionData;
                return ((object)other.SubsMtrlDataInfo == (object)this.SubsMtrlDataInfo
                    && other.DemandOrgId == this.DemandOrgId
                    && other.SupplyOrgId == this.SupplyOrgId);
            }
            // Any other type falls back to reference equality.
            return base.Equals(obj);
        }

        /// <summary>
        /// 获取当前实例的哈希代码值
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // Requires SubsMtrlDataInfo to be set, which the parameterless constructor does not
            // do. The XOR can cancel: with demand org 5 and supply org 5, the org hashes give 5^5
            // = 0, leaving only the material hash. That affects hash spread only, not equality.
            return this.SubsMtrlDataInfo.GetHashCode() ^ this.DemandOrgId.GetHashCode() ^ this.SupplyOrgId.GetHashCode();
        }

        /// <summary>
        /// 重置优先顺序
        /// </summary>
        public void ResetConsumeOrder()
        {
            // Back to zero, the starting value of a new instance.
            this.ConsumeOrder = 0;
        }

        /// <summary>
        /// 增加优先顺序
        /// </summary>
        public void IncreaseConsumeOrder(int iStep = 1)
        {
            // Negative steps are allowed, and no bounds are checked.
            this.ConsumeOrder += iStep;
        }

        /// <summary>
        /// 减少优先顺序
        /// </summary>
        public void DecreaseConsumeOrder(int iStep = 1)
        {
            // Can go below zero.
            this.ConsumeOrder -= iStep;
        }
        #endregion
    }
}
