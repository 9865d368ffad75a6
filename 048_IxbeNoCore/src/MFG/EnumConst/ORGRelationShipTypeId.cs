namespace IxbeNo.Core.MFG.EnumConst
{
    /// <summary>供需关系类型</summary>
    public static class ORGRelationShipTypeId
    {
        /// <summary>供销关系:发货组织→销售组织</summary>
        public const string SUPPLY_SALES = "101";

        /// <summary>供需关系:需求组织→生产组织</summary>
        public const string PRD_SUPPLY = "102";

        /// <summary>委托代销关系:发货组织→转入组织</summary>
        public const string TRANSFEROUT_IN = "103";

        /// <summary>采需关系:需求组织→采购组织</summary>
        public const string DEMAND_PUR = "104";

        /// <summary>独立组织的货主方向:独立组织→货主</summary>
        public const string OWNER_PRD = "109";

        /// <summary>独立组织的货主方向:货主→独立组织</summary>
        public const string OWNER_STOCK = "112";
    }
}
