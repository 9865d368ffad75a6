/*
 * An observable list of relations that stamps its owning demand context onto each item as it is
 * inserted or replaced. RemoveItem is not overridden, so removed items keep their OwnerContext.
 */
using System;
using System.Collections.ObjectModel;

namespace IxbeNo.Core.MFG.PLN.MrpEntity
{
    /// <summary>
    /// M-MRP需求供给关系对象集合
    /// </summary>
    [Serializable]
    public class MrpRelationLinkDataList : ObservableCollection<MrpRelationLinkData>
    {
        /// <summary>
        /// 初始化类的新实例
        /// </summary>
        public MrpRelationLinkDataList(MrpDemandContext owner)
        {
            // MrpDemandContext passes itself here from its own constructor.
            this.OwnerContext = owner;
        }

        /// <summary>
        /// 拥有当前上下文的需求
        /// </summary>
        private MrpDemandContext OwnerContext { get; set; }

        #region 私有方法

        /// <summary>
        /// 插入时设置上下文供需求访问
        /// </summary>
        /// <param name="index">插入的位置</param>
        /// <param name="item">设置插入的对象</param>
        protected override void InsertItem(int index, MrpRelationLinkData item)
        {
            // Add and Insert both route through InsertItem, so the owner is set before the base
            // class raises its change notification.
            item.OwnerContext = this.OwnerContext;
            base.InsertItem(index, item);
        }

        /// <summary>
        /// 设置集合值时设置上下文供供需求访问
        /// </summary>
        /// <param name="index">插入的位置</param>
        /// <param name="item">设置插入的对象</param>
        protected override void SetItem(int index, MrpRelationLinkData item)
        {
            // Replacement through the indexer comes here instead of InsertItem.
            item.OwnerContext = this.OwnerContext;
            base.SetItem(index, item);
        }
        #endregion
    }
}
