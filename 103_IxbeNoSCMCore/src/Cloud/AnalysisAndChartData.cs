// Assembly IxbeNo.SCM.Core (part 103): types 058 names, members as 058 calls them.
using System;
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.SCM.Core.Cloud
{
    /// <summary>
    /// One supplier with its value in a purchase chart series.
    /// </summary>
    public class Pur_ChartSupplierItem
    {
        public string SupplierName { get; set; }
        public double Value { get; set; }
    }

    /// <summary>A figure of the cloud home page's business analysis: its title, total and top three.</summary>
    public class BusinessAnalysisData
    {
        public string Title { get; set; }
        public decimal AllAmount { get; set; }
        /// <summary>
        /// Starts as an empty dictionary, so AddTop3Data works on a new instance without a null
        /// check.
        /// </summary>
        public Dictionary<string, decimal> AmountTop3 { get; set; } = new Dictionary<string, decimal>();

        /// <summary>
        /// Writes through the indexer, so adding the same name twice keeps the last amount instead
        /// of throwing; the number of entries is not capped here.
        /// </summary>
        public void AddTop3Data(string name, decimal amount)
        {
            this.AmountTop3[name] = amount;
        }
    }

    public class Pur_BusinessAnalysisData
    {
        public BusinessAnalysisData PurOrderAllAmountData { get; set; }
        public BusinessAnalysisData PurAllCostData { get; set; }
    }

    public class Pur_ChartOrderData
    {
        /// <summary>
        /// Stays null until assigned, unlike Sal_ChartOrderData.OrderData, which starts as an empty
        /// list.
        /// </summary>
        public List<double> OrderData { get; set; }
    }

    public class Pur_ChartSupplierData
    {
        public List<Pur_ChartSupplierItem> SupplierData { get; set; }
    }

    /// <summary>
    /// Four counts, one per kind of purchase document, filled by the caller; each is 0 until set.
    /// </summary>
    public class Pur_WaitingDoData
    {
        public int CountOrder { get; set; }
        public int CountReceive { get; set; }
        public int CountReturn { get; set; }
        public int CountPay { get; set; }
    }

    public class Sal_BusinessAnalysisData
    {
        /// <summary>
        /// Three figures of the sale analysis, each with its own title, total and top three; all
        /// null until assigned.
        /// </summary>
        public BusinessAnalysisData AllAmountData { get; set; }
        public BusinessAnalysisData BackAmountData { get; set; }
        public BusinessAnalysisData ProfitData { get; set; }
    }

    public class Sal_ChartOrderData
    {
        public List<double> OrderData { get; set; } = new List<double>();
    }

    public class Sal_ChartProfitData
    {
        /// <summary>
        /// Income and cost series for the profit chart; both null until set, with nothing here
        /// checking that their lengths match.
        /// </summary>
        public List<double> IncomeData { get; set; }
        public List<double> CostData { get; set; }
    }

    public class Sal_WaitingDoData
    {
        public int CountOrder { get; set; }
        public int CountReceive { get; set; }
        public int CountSend { get; set; }
        public int CountReturn { get; set; }
    }

    /// <summary>
    /// One to-do message: its subject, the form and bill it points to, who sent it and when.
    /// </summary>
    public class WaitingDoMessage
    {
        public string Subject { get; set; }
        public string FormId { get; set; }
        public string Bill { get; set; }
        public string BillId { get; set; }
        public string SenderName { get; set; }
        public DateTime SendDate { get; set; }
    }

}
