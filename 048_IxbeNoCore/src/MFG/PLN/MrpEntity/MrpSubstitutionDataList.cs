/*
 * An observable list of substitution data owned by one MrpRelationLinkData, which it stamps onto
 * each item inserted or set. Inserts that equal an existing item under MrpSubstitutionData.Equals
 * are dropped. GetOrAdd returns the entry for a material and organization pair, creating and
 * adding one if none matches.
 */
using System;
using System.Collections.ObjectModel;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace IxbeNo.Core.MFG.PLN.MrpEntity
{
    /// <summary>
    /// 替代供给数据集合
    /// </summary>
    [Serializable]
    public class MrpSubstitutionDataList : ObservableCollection<MrpSubstitutionData>
    {
        /// <summary>
        /// 初始化类的新实例
        /// </summary>
        public MrpSubstitutionDataList(MrpRelationLinkData owner)
        {
            // MrpRelationLinkData passes itself here from its own constructor.
            this.OwnerContext = owner;
        }

        /// <summary>
        /// 拥有当前集合的供需关系
        /// </summary>
        private MrpRelationLinkData OwnerContext { get; set; }

        /// <summary>
        /// 插入时设置上下文，已存在的对象不重复插入
        /// </summary>
        /// <param name="index">插入的位置</param>
        /// <param name="item">设置插入的对象</param>
        protected override void InsertItem(int index, MrpSubstitutionData item)
        {
            // A duplicate is dropped silently, with no notification and no OwnerContext set, so a
            // caller's Add has no effect on the list.
            if (this.Contains(item))
            {
                return;
            }
            item.OwnerContext = this.OwnerContext;
            base.InsertItem(index, item);
        }

        /// <summary>
        /// 设置集合值时设置上下文
        /// </summary>
        /// <param name="index">插入的位置</param>
        /// <param name="item">设置插入的对象</param>
        protected override void SetItem(int index, MrpSubstitutionData item)
        {
            // No duplicate check on replacement, unlike InsertItem.
            item.OwnerContext = this.OwnerContext;
            base.SetItem(index, item);
        }

        /// <summary>
        /// 获取匹配的替代数据，不存在则新建并加入集合
        /// </summary>
        /// <param name="lDemandOrgId">需求组织</param>
        /// <param name="lSupplyOrgId">供给组织</param>
        /// <param name="subsExtDataInfo">替代料的扩展信息</param>
        /// <param name="dtReserveLink">预留关联对象类型</param>
        /// <returns>替代数据</returns>
        public MrpSubstitutionData GetOrAdd(long lDemandOrgId, long lSupplyOrgId, MrpBomEntryExtInfo subsExtDataInfo, DynamicObjectType dtReserveLink)
        {
            // A linear scan. Object.Equals delegates to MrpBomEntryExtInfo.Equals, so an extension
            // object wrapping the same BOM row matches even if it is a different instance.
            foreach (MrpSubstitutionData item in this)
            {
                if (Object.Equals(item.SubsMtrlDataInfo, subsExtDataInfo)
                    && item.DemandOrgId == lDemandOrgId
                    && item.SupplyOrgId == lSupplyOrgId)
                {
                    return item;
                }
            }

            // Carries a fresh empty reserve link of the given type.
            MrpSubstitutionData newItem = new MrpSubstitutionData(subsExtDataInfo, dtReserveLink)
            {
                DemandOrgId = lDemandOrgId,
                SupplyOrgId = lSupplyOrgId
            };
            // Add goes through InsertItem, which sets OwnerContext. The scan above matches every
            // item that Contains would match, so the new item is never dropped as a duplicate.
            this.Add(newItem);
            return newItem;
        }
    }
}
