/*
 * Copies the parent row id, replace group, MRP priority and key-item flag of a BOM tree entry into
 * a small value struct.
 */
using static IxbeNo.MFG.Common.BusinessEntity.ENG.BomView;

namespace IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.NetCalc.DelayDemandStrategy;
public struct BomEntryEqual
{
    public string ParentRowId;
    public long ReplaceGroup;
    public long MRPPriority;
    public bool IskeyItem;

    public BomEntryEqual(TreeEntity bomEntry)
    {
        ParentRowId = bomEntry.ParentRowId;
        ReplaceGroup = bomEntry.ReplaceGroup;
        MRPPriority = bomEntry.MRPPriority;
        IskeyItem = bomEntry.IskeyItem;
    }
    /// <summary>
    /// Same as the first constructor, except the key-item flag comes from the caller and not from
    /// the entry.
    /// </summary>
    public BomEntryEqual(TreeEntity bomEntry, bool isKeyItem)
    {
        ParentRowId = bomEntry.ParentRowId;
        ReplaceGroup = bomEntry.ReplaceGroup;
        MRPPriority = bomEntry.MRPPriority;
        IskeyItem = isKeyItem;
    }
}
