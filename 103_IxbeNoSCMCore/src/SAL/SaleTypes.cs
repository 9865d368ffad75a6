// Assembly IxbeNo.SCM.Core (part 103): types 058 names, members as 058 calls them.
using System;
using Kingdee.BOS.Core.List;
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.SCM.Core.SAL
{
    /// <summary>Arguments of a simulated quotation (058 SimulatQuoteService.CreateSimulateQuotePrice).</summary>
    public class SimulateParameter
    {
        /// <summary>
        /// Organization, customer and currency ids are plain longs, so an unset one reads as 0, not
        /// null.
        /// </summary>
        public long QuoteOrgId { get; set; }
        public long CustId { get; set; }
        public long QuoteCurrencyId { get; set; }
        /// <summary>
        /// Quote currency and base currency are separate ids; nothing in this class converts
        /// between them.
        /// </summary>
        public long BaseCurrencyId { get; set; }
        public long AcctSystemId { get; set; }
        public long AcctOrgId { get; set; }
        public long AcctPolicyId { get; set; }
        /// <summary>Decimal places of prices and of amounts.</summary>
        public int PriceScalar { get; set; }
        public int AmountScalar { get; set; }
        /// <summary>
        /// Switches for the calculation; as plain booleans, any flag the caller leaves unset is
        /// false.
        /// </summary>
        public bool GetTaxPrice { get; set; }
        public bool ExpandWGMaterial { get; set; }
        public bool OnlyIssueMaterial { get; set; }
        /// <summary>The quoted products (one per quotation line).</summary>
        public List<SimulateProductInfo> ProductInfo { get; set; }
        /// <summary>Price sources of raw material, of subcontracting and of self-made parts, tried in Prior order.</summary>
        public List<PriceSet> RawPriceInfo { get; set; }
        /// <summary>
        /// Like RawPriceInfo, these lists are never initialized here and stay null unless the
        /// caller assigns them.
        /// </summary>
        public List<PriceSet> SubPriceInfo { get; set; }
        public List<PriceSet> SelfMadePriceInfo { get; set; }
        /// <summary>
        /// Extra fee lines of the quotation; null unless assigned.
        /// </summary>
        public List<CustomFeeSet> CustomFeeInfo { get; set; }
        /// <summary>Work tables of the calculation.</summary>
        public string TmpSimulateProductTableName { get; set; }
        /// <summary>
        /// Names of the work tables, passed as strings from caller to calculation.
        /// </summary>
        public string TmpSimulateResultTableName { get; set; }
        public string TmpCostPriceTableName { get; set; }
    }

    /// <summary>Arguments of a recalculation of a simulated quotation (058 SimulatQuoteService.ReCalculateSimulateData).</summary>
    public class ReCalcSimulateParameter
    {
        /// <summary>
        /// Carries the same header fields as SimulateParameter but has no customer, no expansion
        /// flags, no price source lists and no fees.
        /// </summary>
        public long QuoteOrgId { get; set; }
        public long QuoteCurrencyId { get; set; }
        public long BaseCurrencyId { get; set; }
        public long AcctSystemId { get; set; }
        public long AcctOrgId { get; set; }
        public long AcctPolicyId { get; set; }
        public int PriceScalar { get; set; }
        public int AmountScalar { get; set; }
        public bool GetTaxPrice { get; set; }
        /// <summary>The products with their edited part prices.</summary>
        public List<SimulateResultProduct> ProductInfo { get; set; }
        /// <summary>
        /// Same three work table names as in SimulateParameter.
        /// </summary>
        public string TmpSimulateProductTableName { get; set; }
        public string TmpSimulateResultTableName { get; set; }
        public string TmpCostPriceTableName { get; set; }
    }

    /// <summary>A quoted product (name chosen: the tree names only its members).</summary>
    public class SimulateProductInfo
    {
        public long ProductId { get; set; }
        public long BomId { get; set; }
        public long AuxPropId { get; set; }
        public long UnitId { get; set; }
        public long BaseUnitId { get; set; }
        public long SuppleOrgId { get; set; }
        /// <summary>
        /// Quantity, tax rate and cost rise rate are decimals taken as given; this class applies
        /// none of them.
        /// </summary>
        public decimal Qty { get; set; }
        public decimal TaxRate { get; set; }
        public decimal CostRiseRate { get; set; }
        /// <summary>
        /// MapId is a string, unlike the numeric ids above it.
        /// </summary>
        public string MapId { get; set; }
    }

    /// <summary>A price source: type "A"/"B", source code, and its order.</summary>
    public class PriceSet
    {
        /// <summary>
        /// Prior is an int ordering key, and PriceType and PriceSource are free strings not checked
        /// here.
        /// </summary>
        public int Prior { get; set; }
        public string PriceType { get; set; }
        public string PriceSource { get; set; }
    }

    /// <summary>An additional fee of the quotation (Sal_CustomFeeSet).</summary>
    public class CustomFeeSet
    {
        public string PriceType { get; set; }
        public long FeeItemId { get; set; }
        public decimal FeeAmount { get; set; }
        public decimal FeeQty { get; set; }
        /// <summary>
        /// Each fee carries its own amount, quantity and cost-up rate; none of them is derived
        /// here.
        /// </summary>
        public decimal CustCostUpRate { get; set; }
    }

    /// <summary>
    /// Result of a simulation: a success flag, a message and the bills that were saved; the list is
    /// null unless set.
    /// </summary>
    public class SimulateResult
    {
        public bool IsSuccess { get; set; }
        public string Message { get; set; }
        public List<SimulateResultBillInfo> ResultBillInfo { get; set; }
    }

    /// <summary>A quotation bill the simulation saved.</summary>
    public class SimulateResultBillInfo
    {
        /// <summary>
        /// Product, BOM and auxiliary property tie a saved bill to its quoted product; here the
        /// property is spelled AuxpropId, not AuxPropId.
        /// </summary>
        public long ProductId { get; set; }
        public long BomId { get; set; }
        public long AuxpropId { get; set; }
        public long BillId { get; set; }
        public string BillNo { get; set; }
    }

    /// <summary>
    /// Returns products in the same SimulateResultProduct shape that
    /// ReCalcSimulateParameter.ProductInfo takes, so a result can be handed to another
    /// recalculation.
    /// </summary>
    public class ReCalcSimulateResult
    {
        public bool IsSuccess { get; set; }
        public string Message { get; set; }
        public List<SimulateResultProduct> ProductInfo { get; set; }
    }

    /// <summary>A product of the simulation with its costs and part lines.</summary>
    public class SimulateResultProduct
    {
        /// <summary>
        /// EntryId and RowIndex place the product on its line.
        /// </summary>
        public long EntryId { get; set; }
        public int RowIndex { get; set; }
        public long ProductId { get; set; }
        public long BomId { get; set; }
        public long UnitId { get; set; }
        public decimal Qty { get; set; }
        public long PriceUnitId { get; set; }
        public decimal PriceUnitQty { get; set; }
        public long SupplyOrgId { get; set; }
        public string ErpClsId { get; set; }
        public string SubPriceSource { get; set; }
        /// <summary>
        /// The cost parts of a product, kept as separate decimals; PcsAmount is stored, not
        /// computed from the others.
        /// </summary>
        public decimal MaterialCost { get; set; }
        public decimal SubCost { get; set; }
        public decimal ManufactureExpense { get; set; }
        public decimal LaborExpense { get; set; }
        public decimal PcsAmount { get; set; }
        /// <summary>
        /// The product's part lines; null unless assigned.
        /// </summary>
        public List<SimulateResultSubItem> SubItemInfo { get; set; }
    }

    /// <summary>A part line of a simulated product.</summary>
    public class SimulateResultSubItem
    {
        public string RowId { get; set; }
        /// <summary>
        /// ParentRowId is a string like RowId, so part lines stay one flat list however they nest.
        /// </summary>
        public string ParentRowId { get; set; }
        public int RowIndex { get; set; }
        public long MaterialId { get; set; }
        public long MaterialMasterId { get; set; }
        public long AuxPropId { get; set; }
        public string ERPClsId { get; set; }
        public long UnitId { get; set; }
        public decimal Qty { get; set; }
        public long SupplyOrgId { get; set; }
        public string MaterialType { get; set; }
        public int ReplaceGroup { get; set; }
        public long PriceUnitId { get; set; }
        public decimal PriceUnitQty { get; set; }
        /// <summary>
        /// IsCalc is a string, not a bool.
        /// </summary>
        public string IsCalc { get; set; }
        /// <summary>
        /// Each price carries a string source beside it, for the price used and for a reference
        /// price, on both the raw and the subcontract side.
        /// </summary>
        public decimal RawPrice { get; set; }
        public string RawPriceSource { get; set; }
        public decimal RawRefPrice { get; set; }
        public string RawRefPriceSource { get; set; }
        public decimal SubPrice { get; set; }
        public string SubPriceSource { get; set; }
        public decimal SubRefPrice { get; set; }
        public string SubRefPriceSource { get; set; }
        public decimal RawAmount { get; set; }
        public decimal SubAmount { get; set; }
        public decimal ManufactureExpense { get; set; }
        public decimal LaborExpense { get; set; }
        public decimal PcsAmount { get; set; }
        public decimal StdLaborTime { get; set; }
        public decimal StdWage { get; set; }
        public decimal ChangeRate { get; set; }
        public decimal PcsPrice { get; set; }
    }

    /// <summary>
    /// Arguments for pushing data from a source bill to a target bill: both forms, a rule key, the
    /// selected list rows and the target data object.
    /// </summary>
    public class AutoPushDrawArgs
    {
        public string SourceBill { get; set; }
        public string TargetBill { get; set; }
        public string RuleKey { get; set; }
        public ListSelectedRow[] SelectRows { get; set; }
        public DynamicObject DyTargetDataObject { get; set; }
    }

    /// <summary>
    /// One price lookup result per price list and material, with Price and DownPrice as separate
    /// decimals.
    /// </summary>
    public class FastPriceResult
    {
        public long PriceListId { get; set; }
        public long MaterialId { get; set; }
        public decimal Price { get; set; }
        public decimal DownPrice { get; set; }
    }

    public class GetKuaidiBillResult
    {
        /// <summary>
        /// IsSucceed decides which part to read: KuaidiNo and SuccessDataEnity, or ErrorMessage.
        /// </summary>
        public bool IsSucceed { get; set; }
        public string KuaidiNo { get; set; }
        public string ErrorMessage { get; set; }
        public DynamicObject SuccessDataEnity { get; set; }
    }

    public class Kuaidi100Parameter
    {
        /// <summary>
        /// Key and secret of the service account, held as plain strings, with a list of per-carrier
        /// settings.
        /// </summary>
        public string Kuaidi100Key { get; set; }
        public string Kuaidi100Secret { get; set; }
        public List<KuaidiComSetting> KuaidiComSettings { get; set; }

        /// <summary>A carrier account of the express service.</summary>
        public class KuaidiComSetting
        {
            /// <summary>
            /// Each carrier has its own id, code, key, secret and KuaidiNet.
            /// </summary>
            public long KuaidiId { get; set; }
            public string KuaidiCode { get; set; }
            public string KuaidiKey { get; set; }
            public string KuaidiSecret { get; set; }
            public string KuaidiNet { get; set; }
        }
    }

    /// <summary>Filter of a sale price list query (058 PriceService.PriceListQuery.cs): empty lists do not filter.</summary>
    public class QuerySalePriceArgs
    {
        /// <summary>
        /// Every list starts empty rather than null, so a caller can add ids at once.
        /// </summary>
        public List<long> OrgIds { get; set; } = new List<long>();
        public List<long> MaterialIds { get; set; } = new List<long>();
        public List<long> CustomerIds { get; set; } = new List<long>();
        /// <summary>
        /// Customer types and price types are strings, while the other filters hold long ids.
        /// </summary>
        public List<string> CustomerTypeIds { get; set; } = new List<string>();
        public List<long> SalerIds { get; set; } = new List<long>();
        public List<long> SaleGroupIds { get; set; } = new List<long>();
        public List<long> DepartmentIds { get; set; } = new List<long>();
        public List<string> PriceTypes { get; set; } = new List<string>();
        public List<long> PriceFidLists { get; set; } = new List<long>();
    }

}
