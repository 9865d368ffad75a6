/*
 * Holds one demand-to-supply relation: quantities, the matching reserve link object, release rows
 * and the substitution entries hanging off it. OwnerContext has an internal setter and is filled
 * in when MrpRelationLinkDataList inserts or replaces the item. The substitution list is built
 * with this object as its owner, so each entry added to it points back here. ConsumeOrder can
 * change only through the reset, increase and decrease methods.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.Core.MFG.PLN.Reserved;

namespace IxbeNo.Core.MFG.PLN.MrpEntity
{
    /// <summary>
    /// 需求与供给的关系数据
    /// </summary>
    [Serializable]
    public class MrpRelationLinkData
    {
        #region 构造方法

        /// <summary>
        /// 构造需求与供给的关系数据
        /// </summary>
        public MrpRelationLinkData()
        {
            //替代供给集合
            this.MrpSubstitutionDataList = new MrpSubstitutionDataList(this);

            //初始化释放行集合
            ReleaseRowItems = new List<ReleaseRowInfo>();

            //提前替代预留关系为空
            this.BaseShortQty = decimal.Zero;
        }
        #endregion

        #region 属性定义
        /// <summary>
        /// 拥有当前供需关系的上下文
        /// </summary>
        public MrpDemandContext OwnerContext { get; internal set; }

        /// <summary>
        /// 定单优先顺序
        /// </summary>
        public long ConsumeOrder { get; private set; }

        /// <summary>
        /// 提前替代预留关系无需求归属供应量
        /// </summary>
        public decimal BaseShortQty { get; set; }

        /// <summary>
        /// 延期替代关系的总延期数量（基本单位）
        /// </summary>
        public decimal BaseStdQty { get; set; }

        /// <summary>
        /// 损耗(校正)数量（基本单位）
        /// </summary>
        public decimal BaseFixScrapQty { get; set; }

        /// <summary>
        /// 当前供需关系对应的预留对象
        /// </summary>
        public DynamicObject ReserveLinkDataEntity { get; set; }

        /// <summary>
        /// 释放行集合
        /// </summary>
        public List<ReleaseRowInfo> ReleaseRowItems { get; set; }

        /// <summary>
        /// 替代供给集合
        /// </summary>
        public MrpSubstitutionDataList MrpSubstitutionDataList { get; set; }

        #endregion

        #region 公共方法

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
            // The step may be negative, and no bounds are checked. For example, Reset, then
            // Increase(3), then Decrease() leaves 2.
            this.ConsumeOrder += iStep;
        }

        /// <summary>
        /// 减少优先顺序
        /// </summary>
        public void DecreaseConsumeOrder(int iStep = 1)
        {
            // Can go below zero, since no lower bound is checked.
            this.ConsumeOrder -= iStep;
        }

        #endregion
    }
}
