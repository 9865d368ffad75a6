/*
 * Serializable snapshot of finance and sales dashboard figures: a Capital block of balances and
 * weekly targets, several rankings held as lists of name-value tuples, and a SalesRatio block for
 * new versus returning customers. The classes only hold values, and whatever fills them computes
 * every figure. Nothing here creates the nested objects or lists, so any of them may be null.
 */
using Kingdee.BOS.Log;
using Kingdee.BOS.ServiceHelper;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace IxbeNo.FIN.Core.DataCollector
{
    /// <summary>
    /// DataContractSerializer and Json.NET both honor this attribute, so only members marked
    /// DataMember are written; a new property added without DataMember is left out.
    /// </summary>
    [DataContract]
    public class DigitalManageData
    {
        [DataMember]
        public Capital CapitalObj { get; set; }

        /// <summary>
        /// 省/自治区/直辖市, 数量
        /// </summary>
        [DataMember]
        public List<Tuple<string, decimal>> AreaOrder { get; set; }

        /// <summary>
        /// 市, 数量
        /// </summary>
        [DataMember]
        public List<Tuple<string, decimal>> CityOrder { get; set; }

        /// <summary>
        /// 产品类型, 数量
        /// </summary>
        [DataMember]
        public List<Tuple<string, decimal>> ProductTypeOrder { get; set; }


        /// <summary>
        /// 订单平均价格 名称 价格
        /// </summary>
        [DataMember]
        public List<Tuple<string, decimal>> OrderPrice { get; set; }
        /// <summary>
        /// 销售费用类型  名称 金额
        /// </summary>
        [DataMember]
        public List<Tuple<string, decimal>> SaleExpense { get; set; }

        /// <summary>
        /// 新老客户占比
        /// </summary>
        [DataMember]
        public SalesRatio NewRatio { get; set; }

        /// <summary>
        /// CompleteProgress is stored as given and is not derived here from WeekActual and
        /// WeekTarget, so the code that fills this block must keep the three consistent.
        /// </summary>
        [DataContract]
        public class Capital
        {
            /// <summary>
            /// 资金余额
            /// </summary>
            [DataMember]
            public decimal Balance { get; set; }
            /// <summary>
            /// 今日收入
            /// </summary>
            [DataMember]
            public decimal TodayEarning { get; set; }
            /// <summary>
            /// 今日支出
            /// </summary>
            [DataMember]
            public decimal TodayDisburse { get; set; }

            /// <summary>
            /// 周目标
            /// </summary>
            [DataMember]
            public decimal WeekTarget { get; set; }

            /// <summary>
            ///  周实际
            /// </summary>
            [DataMember]
            public decimal WeekActual { get; set; }

            /// <summary>
            ///  完成进度，不提供除数为0的判断
            /// </summary>
            [DataMember]
            public decimal CompleteProgress { get; set; }
        }

        /// <summary>
        /// Classic and Newstyle are independent values that nothing checks to add up, and the
        /// lengths of the Area and NewTopWave lists are not checked against each other.
        /// </summary>
        [DataContract]
        public class SalesRatio
        {
            /// <summary>
            /// 老客户占比
            /// </summary>
            [DataMember]
            public decimal Classic { get; set; }

            /// <summary>
            /// 新客户占比
            /// </summary>
            [DataMember]
            public decimal Newstyle { get; set; }


            /// <summary>
            /// 重点客户为金额, 它是个Kv数组，{new[]{客户名称, 客户金额}, ...{...}}
            /// </summary>
            [DataMember]
            public List<Tuple<string, decimal>> NewTop { get; set; }


            /// <summary>
            /// 近十天日期
            /// </summary>
            [DataMember]
            public List<string> Area { get; set; }

            /// <summary>
            /// 近十天新客户趋势
            /// </summary>
            [DataMember]
            public List<List<decimal>> NewTopWave { get; set; }
        }
    }
}
