/*
 * Lets a handler cancel the sorting of supply data for one relation link row, using the inherited
 * Cancel flag. The row is fixed at construction.
 */
using System.ComponentModel;
using IxbeNo.Core.MFG.PLN.MrpEntity;
using IxbeNo.MFG.PLN.App.MrpModel.MrpPlugIn.PlugIn.Args;

namespace IxbeNo.MFG.PLN.App.MrpModel.MrpPlugIn.PlugIn.Args
{
    /// <summary>
    /// 供应数据排序前参数
    /// </summary>
    public class NCSupplyDataSortingEventArgs : CancelEventArgs
    {
        /// <summary>
        /// Delegates with cancel set to false, so sorting goes ahead by default.
        /// </summary>
        public NCSupplyDataSortingEventArgs(MrpRelationLinkData demandLinkRow)
            : this(demandLinkRow, false)
        {
        }

        public NCSupplyDataSortingEventArgs(MrpRelationLinkData demandLinkRow, bool cancel)
            : base(cancel)
        {
            // The link row is set after the base constructor has stored the initial cancel state.
            this.MrpRelationLinkData = demandLinkRow;
        }

        /// <summary>
        /// MRP需求相应对象
        /// </summary>
        public MrpRelationLinkData MrpRelationLinkData { get; private set; }
    }
}
