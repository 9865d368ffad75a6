using System;
using System.Collections.Generic;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.Core.MFG.ENG.BomExpand.PlugIn.Args
{
    /// <summary>
    /// Before the rows are expanded: plug-ins may read and add rows to expand.
    /// </summary>
    public class BeforeBomExpandEventArgs : EventArgs
    {
        public BeforeBomExpandEventArgs(List<DynamicObject> bomExpandRows)
        {
            this.BomExpandRows = bomExpandRows ?? new List<DynamicObject>();
        }

        /// <summary>
        /// 待展开的行
        /// </summary>
        public List<DynamicObject> BomExpandRows { get; private set; }
    }

    /// <summary>
    /// After the expansion has run.
    /// </summary>
    public class AfterBomExpandEventArgs : EventArgs
    {
    }

    /// <summary>
    /// Before a result row is created.
    /// </summary>
    public class BeforeCreateResultRowEventArgs : EventArgs
    {
    }

    /// <summary>
    /// After the result rows are created: each row with its BOM entry and result data entity.
    /// </summary>
    public class BomExpandDataEventArgs : EventArgs
    {
        public BomExpandDataEventArgs(List<BomExpandContext> bomExpandRows, bool isSourceToResult)
        {
            this.BomExpandRows = bomExpandRows ?? new List<BomExpandContext>();
            this.IsSourceToResult = isSourceToResult;
        }

        public List<BomExpandContext> BomExpandRows { get; private set; }

        /// <summary>
        /// The rows were built from the source data (not from the expansion of a BOM)
        /// </summary>
        public bool IsSourceToResult { get; private set; }
    }

    /// <summary>
    /// The supply sources found for a BOM child row; plug-ins may remove sources from the list.
    /// </summary>
    public class SupplySourceInfoEventArgs : EventArgs
    {
        public SupplySourceInfoEventArgs(DynamicObject bomEntryRow, List<DynamicObject> supplySourceDataEntities)
        {
            this.BomEntryRow = bomEntryRow;
            this.SupplySourceDataEntities = supplySourceDataEntities ?? new List<DynamicObject>();
        }

        /// <summary>
        /// BOM子项行
        /// </summary>
        public DynamicObject BomEntryRow { get; private set; }

        /// <summary>
        /// 供应来源行
        /// </summary>
        public List<DynamicObject> SupplySourceDataEntities { get; private set; }
    }

    /// <summary>
    /// When the child BOM of a row is looked up.
    /// </summary>
    public class ChildBomInfoEventArgs : EventArgs
    {
    }
}
