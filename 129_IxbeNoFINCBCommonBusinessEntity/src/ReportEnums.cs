// Assembly IxbeNo.FIN.CB.Common.BusinessEntity: enums of the cost reports' filter conditions, as 051's reports use them.
// Values: where a caller's literal shows one it is kept (GROUPBY -1 = no grouping); otherwise numbered in writing order.
namespace IxbeNo.FIN.CB.Common.BusinessEntity
{
    /// <summary>Which inventory-costing data a report of that family shows.</summary>
    public enum HSRelatedRpt
    {
        NONE = 0,
        CompletionQtyRpt = 1,
        MaterialCostRpt = 2,
        Both = 3
    }

    /// <summary>
    /// The grouping of the profit reports (filter value GROUPBY). The sales profit report and the product dimension
    /// profit report name the same groupings in two spellings: Material/PRODUCTION, Customer/CUSTOMER,
    /// SalesMan/SALESMAN, SalesDepartment/SALEDEPT.
    /// </summary>
    public enum SaleProfitGroupBy
    {
        UNGROUP = -1,
        Material = 0,
        PRODUCTION = 0,
        Customer = 1,
        CUSTOMER = 1,
        SalesMan = 2,
        SALESMAN = 2,
        SalesDepartment = 3,
        SALEDEPT = 3,
        SalesOrderEntry = 4,
        CUSTOMERTYPE = 5,
        CUSTOMGROUP = 6
    }

    /// <summary>The layout of the sales profit report (filter value SHOWTYPE).</summary>
    public enum SaleProfitShowType
    {
        HorizontalShow = 0,
        VerticalShow = 1
    }
}
