using Kingdee.BOS.Core.Enums;

namespace IxbeNo.MFG.PLN.App.MrpModel
{
    /// <summary>
    /// Keys of the bill metadata the MRP data policies read (entity keys, field keys, tables). Field and
    /// entity keys follow the "F" + name form the policies write elsewhere (GetField("FStatus")).
    /// </summary>
    public static class BusinessInfoConst
    {
        public const string FBillHead = "FBillHead";
        public const string FEntity = "FEntity";
        public const string FSaleOrderEntry = "FSaleOrderEntry";
        public const string MaterialId = "FMaterialId";
        public const string SaleOrgId = "FSaleOrgId";
        public const string StockOrgId = "FStockOrgId";
        public const string ForeOrgId = "FForeOrgId";
        public const string StartDate = "FStartDate";
        public const string EndDate = "FEndDate";
        public const string DeliveryDate = "FDeliveryDate";
        public const string T_PLN_MRPSTOCKOPTION = "T_PLN_MRPSTOCKOPTION";

        /// <summary>Organisation functions FODataPolicy asks HasOrgFunc about: producing and storing-out organisations.</summary>
        public const BOSEnums.Enu_OrgFuncs IsProduce = BOSEnums.Enu_OrgFuncs.FactoryOrg;
        public const BOSEnums.Enu_OrgFuncs IsStoreOut = BOSEnums.Enu_OrgFuncs.StockOrg;
    }

    /// <summary>Tables the MRP model writes by name.</summary>
    public static class TableNameConst
    {
        public const string T_PLN_MTRLSUBSUGRPT = "T_PLN_MTRLSUBSUGRPT";
    }

    /// <summary>Bill type ids of the plan orders made by MRP and by MPS (compared with FBILLTYPEID).</summary>
    public static class MFGBillTypeConst
    {
        public const string MRP_PLANBILLTYPE = "MRP_PLANBILLTYPE";
        public const string MPS_PLANBILLTYPE = "MPS_PLANBILLTYPE";
    }

    /// <summary>
    /// Write-off policies (WriteOffArg.WriteOffPolicy, an int; WriteOffOption says 1 by default). The tree
    /// gives no other number: the rest follow in the order AtoWriteOffPolicy lists them.
    /// </summary>
    public static class WriteOffPolicyEnum
    {
        public const int Sequence = 1;
        public const int SequenceDESC = 2;
        public const int SequenceThanSequenceDESC = 3;
        public const int SequenceDESCThanSequence = 4;
        public const int InToWeek = 5;
        public const int InToMonth = 6;
    }

    /// <summary>Names of the variables the reserve services keep on the option (078 reads the same strings).</summary>
    public static class ReserveUtil
    {
        public const string SelBillInfo = "SelBillInfo";
        public const string IsKeepManualReserve = "IsKeepManualReserve";
        public const string IsReleaseWeekLinkOnly = "IsReleaseWeekLinkOnly";
    }
}

namespace IxbeNo.MFG.PLN.App.MrpModel
{
    /// <summary>
    /// View over an organisation row (form ORG_Organizations) as MrpGlobalDataContext.HasOrgFunc reads it: the
    /// organisation's functions, a comma-separated list of BOSEnums.Enu_OrgFuncs numbers.
    /// </summary>
    public class OrganizationView : Kingdee.BOS.Orm.DataEntity.DynamicObjectView
    {
        public OrganizationView(Kingdee.BOS.Orm.DataEntity.DynamicObject dataEntity) : base(dataEntity)
        {
        }

        public string OrgFunctions
        {
            get { return System.Convert.ToString(this.DataEntity["OrgFunctions"]); }
        }

        public static explicit operator OrganizationView(Kingdee.BOS.Orm.DataEntity.DynamicObject obj)
        {
            return obj == null ? null : new OrganizationView(obj);
        }
    }
}
