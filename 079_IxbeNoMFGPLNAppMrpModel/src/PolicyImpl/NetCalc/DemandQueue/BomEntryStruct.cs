/*
 * Holds two values copied from a BOM tree entry: whether the component is a key item and its MRP
 * priority. They are either passed in directly or read from a TreeEntity.
 */
using static IxbeNo.MFG.Common.BusinessEntity.ENG.BomView;
using IxbeNo.MFG.PLN.App.MrpModel.Util;
using System;

namespace IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.NetCalc.DemandQueue
{
    /// <summary>
    /// 重用bom的单身结构
    /// </summary>
    public struct BomEntryStruct
    {
        public bool IsKeyItem;
        public long MRPPriority;

        public BomEntryStruct (Boolean isKeyItem, long priority)
        {
            IsKeyItem = isKeyItem;
            MRPPriority = priority;
        }

        public BomEntryStruct(TreeEntity bomEntry)
        {
            IsKeyItem = bomEntry.IskeyItem;
            MRPPriority = bomEntry.MRPPriority;
        }
    }
}
