/*
 * Wraps a BOM entry row together with the accumulated parent demand quantity. For lot-based dosage
 * it also picks the child-quantity range row that covers that demand. Equality and hashing use
 * only BomEntryRow, so two instances over the same row match whatever their BaseParentNeedQty.
 */
using System;
using System.Linq;
using Kingdee.BOS.Orm.DataEntity;
using static IxbeNo.Core.MFG.EnumConst.Enums;

namespace IxbeNo.Core.MFG.PLN.MrpEntity
{
    /// <summary>
    /// BOM明细额外信息数据结构
    /// </summary>
    /// <remarks>用于避免以引用类型（即动态BOM及明细数据包对象）
    /// 保存辅助数据而导致的层层嵌套影响动态对象的克隆(Clone)的性能</remarks>
    [Serializable]
    public class MrpBomEntryExtInfo
    {
        #region 构造方法
        /// <summary>
        /// 构造BOM明细额外信息数据结构
        /// </summary>
        /// <param name="bomEntryRow">BOM明细对象</param>
        /// <param name="dBaseParentNeedQty">累积父项需求数量</param>
        /// <exception cref="System.ArgumentNullException">bomEntryRow参数为空</exception>
        public MrpBomEntryExtInfo(DynamicObject bomEntryRow, decimal dBaseParentNeedQty)
        {
            // The row is indexed right below and is used by GetHashCode, so it must not be null.
            if (bomEntryRow == null)
            {
                throw new ArgumentNullException("bomEntryRow");
            }
            BomEntryRow = bomEntryRow;
            BaseParentNeedQty = dBaseParentNeedQty;
            // 如果是按批量定量子项用量
            if (this.BomEntryRow["DOSAGETYPE"] as String == Enu_BOMDosageType.LotBased.ToString("D"))
            {
                // If the field is missing or is not a DynamicObjectCollection, targetRows is null
                // and BomEntryDetailRow stays null.
                DynamicObjectCollection targetRows = this.BomEntryRow["BOMCHILDLOTBASEDQTY"] as DynamicObjectCollection;
                // Ranges are start-inclusive and end-exclusive. With rows [0,100) and [100,500), a
                // demand of 100 picks the second row, while a demand of 500 matches neither and
                // leaves BomEntryDetailRow null. If ranges overlap, the first matching row wins.
                if (targetRows != null)
                {
                    //在查询累积单位用量范围中找到该父项的实际需求量与之对应的范围的行
                    this.BomEntryDetailRow = targetRows.FirstOrDefault
                        (
                            o =>
                                (dBaseParentNeedQty >= (decimal)o["BASESTARTQTY"]
                                    && dBaseParentNeedQty < (decimal)o["BASEENDQTY"])
                        );
                }
            }
        }
        #endregion

        #region 公共属性

        /// <summary>
        /// 获取累积父项需求量
        /// </summary>
        public decimal BaseParentNeedQty { get; private set;}

        /// <summary>
        /// 获取BOM明细对象
        /// </summary>
        public DynamicObject BomEntryRow { get; private set; }

        /// <summary>
        /// 获取BOM基于批量定量子项用量明细行
        /// </summary>
        public DynamicObject BomEntryDetailRow { get; private set; }

        /// <summary>
        /// 判断并确定当前实例是否与指定的对象相同
        /// </summary>
        /// <param name="obj">要与当前实例进行比较的对象</param>
        /// <returns>
        /// true，如果指定的对象与当前实例相等；否则为false
        /// </returns>
        public override bool Equals(Object obj)
        {
            // Compares the two BomEntryRow values with ==. Any other type falls back to reference
            // equality.
            if (obj is MrpBomEntryExtInfo)
            {
                return ((obj as MrpBomEntryExtInfo).BomEntryRow == this.BomEntryRow);
            }
            return base.Equals(obj);
        }

        /// <summary>
        /// 获取当前实例的哈希代码值
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // Kept consistent with Equals by hashing the same BomEntryRow.
            return this.BomEntryRow.GetHashCode();
        }
        #endregion
    }
}
