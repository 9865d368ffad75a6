// Assembly IxbeNo.SCM.Common.BusinessEntity (part 104): types 058 names, members as 058 calls them.
using System;
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace IxbeNo.SCM.Common.BusinessEntity.STK
{
    /// <summary>The stock query result table T_STK_INVSUMQUERY and the column names 058 reads by constant.</summary>
    public class STK_InvSumQuery
    {
        public const string TableName = "T_STK_INVSUMQUERY";
        public const string FID = "FID";
        public const string FTRANSID = "FTRANSID";
        public const string FMTONO = "FMTONO";
        public const string FPROJECTNO = "FPROJECTNO";
    }

    /// <summary>The stock balance table and its backup.</summary>
    public class STK_InvBal
    {
        public const string TableName = "T_STK_INVBAL";
    }

    public class STK_InvBalBak
    {
        public const string TableName = "T_STK_INVBALBAK";
    }

    /// <summary>The lot master table.</summary>
    public class LotMaster
    {
        public const string TableName = "T_BD_LOTMASTER";
    }

    /// <summary>A row of the stock table T_STK_INVENTORY (one stock dimension combination with its quantities).</summary>
    public class STK_Inventory
    {
        public const string TableName = "T_STK_INVENTORY";

        public string Id { get; set; }
        public long StockOrgId { get; set; }
        public long MaterialId { get; set; }
        public long AuxPropId { get; set; }
        public long StockId { get; set; }
        public long StockLocId { get; set; }
        public long StockStatusId { get; set; }
        public string KeeperTypeId { get; set; }
        public long KeeperId { get; set; }
        public string OwnerTypeId { get; set; }
        public long OwnerId { get; set; }
        public long Lot { get; set; }
        public string LotText { get; set; }
        public long BOMID { get; set; }
        public string MTONo { get; set; }
        public string ProjectNo { get; set; }
        public DateTime ProduceDate { get; set; }
        public DateTime ExpiryDate { get; set; }
        public long StockUnitId { get; set; }
        public decimal Qty { get; set; }
        public decimal BaseQty { get; set; }
        public decimal SecQty { get; set; }
        public decimal LockQty { get; set; }
    }

    public class STK_CycleCountPlanABC
    {
        public string GroupEntryId { get; set; }
        public string GroupNo { get; set; }
        public string GroupName { get; set; }
        public long TimesPYear { get; set; }
        public bool ControlTol { get; set; }
        public decimal GainTol { get; set; }
        public decimal LossTol { get; set; }
        public string GropuNote { get; set; }
        public long MaterialId { get; set; }
    }

    /// <summary>The head of a cycle count table (form STK_CycleCountTable) as a typed data entity.</summary>
    public class STK_CycleCountTable : DynamicObject
    {
        public STK_CycleCountTable(DynamicObjectType dt)
            : base(dt)
        {
        }
    }

}
