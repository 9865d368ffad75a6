namespace IxbeNo.MFG.PLN.App.Core
{
    // Values of a tree entry row's expand type (ROWEXPANDTYPE) that 078 names. Buttom: OrderDSState BuildTreeLogicUnit.
    // InitOneOdEntry, the twin of SimuMrp GetDataAction's row builder, writes 16 where that one writes Buttom.
    public enum InitRowExpandLocation
    {
        Buttom = 16,
    }

    // EXPANDTYPEEXPAND: an expanded parent row; 054 TreeByEntryShowEditPlugin writes 32 on its parent (org/group) rows
    // (value taken from there: no file names it).
    public enum ExpandedState
    {
        EXPANDTYPEEXPAND = 32,
    }
}
