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

namespace IxbeNo.FIN.CB.BusinessEntity.Enums
{
    /// <summary>
    /// The initial-balance flag of the cost bills' FENDINITKEY (PutInOutPutRpt.cs:586 compares it with INIT as text): 0, the
    /// initialisation record. The namespace is the one PutInOutPutRpt imports; it stands in this CB business-entity assembly.
    /// </summary>
    public enum ENUM_INIT
    {
        INIT = 0
    }

    /// <summary>The end-of-initialisation value of FENDINITKEY: 1, as ProductPerRealCostDiffRpt writes FENDINITKEY='1' (PutInOutPutRpt.cs:775).</summary>
    public enum ENUM_END
    {
        END = 1
    }
}
