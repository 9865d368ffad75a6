/*
 * Four plain holder classes for report data: a query context carrying the platform Context, the
 * query parameters and the result rows; raw source rows with keyed lookups; derived lookup tables;
 * and the final summary and detail collections. Each constructor creates every collection the
 * class exposes, so code that fills them can add at once without null checks. The classes hold no
 * logic of their own, so whatever fills them must keep their lists and dictionaries consistent
 * with each other.
 */
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.Core.MFG.PLN.DynamicReport;
using IxbeNo.Core.MFG.QM.ParamOption;
using System;
using System.Collections.Generic;

namespace IxbeNo.MFG.PLN.App.Core.DynamicReport
{
    /// <summary>
    /// Carries the platform Context and the query parameters into a data policy and collects the
    /// rows it produces.
    /// </summary>
    public class DataPolicyContext
    {
        public DataPolicyContext()
        {
            // Result has a private setter, so outside code can fill this list but can never swap
            // it for another one or set it to null.
            this.Result = new List<DynamicObject>();
        }

        /// <summary>
        /// 上下文
        /// </summary>
        public Context Context { get; set; }

        /// <summary>
        /// 查询参数
        /// </summary>
        public DemandSupplyStateQueryParam QueryParameter { get; set; }

        /// <summary>
        /// 查询结果
        /// </summary>
        public List<DynamicObject> Result { get; private set; }
    }

    /// <summary>
    /// Groups source rows by kind: each list keeps rows in the order they were added, and the
    /// string-keyed dictionaries give direct lookup by key. Nothing in the class ties a list to its
    /// dictionary, so the code that loads them must keep the two in step.
    /// </summary>
    public class SourceDataContext
    {
        public SourceDataContext()
        {
            this.Inventory = new List<DynamicObject>();
            this.SafetyStock = new List<DynamicObject>();
            this.Demand = new List<DynamicObject>();
            this.KeyDemand = new Dictionary<string, DynamicObject>();
            this.Supply = new List<DynamicObject>();
            this.KeySupply = new Dictionary<string, DynamicObject>();
            this.Reserve = new List<DynamicObject>();
            // DemAllReserve, DemReserve and SupReserve map a key to several rows, while
            // DemSrcReserve maps a key to a single row.
            this.DemAllReserve = new Dictionary<string, List<DynamicObject>>();
            this.DemReserve = new Dictionary<string, List<DynamicObject>>();
            this.DemSrcReserve = new Dictionary<string, DynamicObject>();
            this.SupReserve = new Dictionary<string, List<DynamicObject>>();
            this.ReserveSupplyLink = new Dictionary<string, Tuple<string, string, string, string>>();
            this.MaterialUnitMap = new Dictionary<long, long>();
        }

        public List<DynamicObject> Inventory { get; set; }
        public List<DynamicObject> SafetyStock { get; set; }
        public List<DynamicObject> Demand { get; set; }
        public Dictionary<string, DynamicObject> KeyDemand { get; set; }
        public List<DynamicObject> Supply { get; set; }
        public Dictionary<string, DynamicObject> KeySupply { get; set; }
        public List<DynamicObject> Reserve { get; set; }
        public Dictionary<string, List<DynamicObject>> DemAllReserve { get; set; }
        public Dictionary<string, List<DynamicObject>> DemReserve { get; set; }
        public Dictionary<string, DynamicObject> DemSrcReserve { get; set; }
        public Dictionary<string, List<DynamicObject>> SupReserve { get; set; }
        /// <summary>
        /// This member is a public field, not a property; it maps a string key to a tuple of four
        /// strings.
        /// </summary>
        public Dictionary<string, Tuple<string, string, string, string>> ReserveSupplyLink = new Dictionary<string, Tuple<string, string, string, string>>();
        public Dictionary<long, long> MaterialUnitMap { get; set; }
    }

    /// <summary>
    /// Lookup tables derived from the source rows. InvDic, ssDic, DemDic and SupDic share one
    /// shape: an outer long key, then an inner string key, then the list of rows filed under both.
    /// </summary>
    public class ProcessedDataContext
    {
        public ProcessedDataContext()
        {
            this.BomInfo = new Dictionary<long, string>();
            this.BomAffectPlan = new Dictionary<long, bool>();
            this.AffectPlanAux = new Dictionary<long, List<long>>();
            this.AuxPropValue = new Dictionary<string, string>();
            // Each unit entry pairs precision with a rounding type, both held in a
            // PrecisionAndRoundType value.
            this.AllUnitInfo = new Dictionary<long, PrecisionAndRoundType>();
            this.AuxPropDic = new Dictionary<long, List<long>>();
            this.BomDic = new Dictionary<string, List<long>>();
            this.MtoNoDic = new Dictionary<string, List<string>>();
            this.DemDic = new Dictionary<long, Dictionary<string, List<DynamicObject>>>();
            this.ssDic = new Dictionary<long, Dictionary<string, List<DynamicObject>>>();
            this.InvDic = new Dictionary<long, Dictionary<string, List<DynamicObject>>>();
            this.SupDic = new Dictionary<long, Dictionary<string, List<DynamicObject>>>();
        }

        /// <summary>
        /// 物料-BOMId
        /// </summary>
        public Dictionary<long, string> BomInfo { get; set; }

        /// <summary>
        /// BOM影响计划
        /// </summary>
        public Dictionary<long, bool> BomAffectPlan { get; set; }

        /// <summary>
        /// 物料-辅助属性
        /// </summary>
        public Dictionary<long, List<long>> AffectPlanAux { get; set; }

        /// <summary>
        /// 辅助属性字符串
        /// </summary>
        public Dictionary<string, string> AuxPropValue { get; set; }

        /// <summary>
        /// 物料的单位信息
        /// </summary>
        public Dictionary<long, PrecisionAndRoundType> AllUnitInfo { get; set; }

        /// <summary>
        /// 辅助属性关系映射
        /// </summary>
        public Dictionary<long, List<long>> AuxPropDic { get; set; }

        /// <summary>
        /// Bom&物料映射
        /// </summary>
        public Dictionary<string, List<long>> BomDic { get; set; }

        /// <summary>
        /// 跟踪号关系映射
        /// </summary>
        public Dictionary<string, List<string>> MtoNoDic { get; set; }

        /// <summary>
        /// 库存数据物料Dic
        /// </summary>
        public Dictionary<long, Dictionary<string, List<DynamicObject>>> InvDic { get; set; }

        /// <summary>
        /// 安全库存物料Dic
        /// </summary>
        public Dictionary<long, Dictionary<string, List<DynamicObject>>> ssDic { get; set; }

        /// <summary>
        /// 需求事务物料Dic
        /// </summary>
        public Dictionary<long, Dictionary<string, List<DynamicObject>>> DemDic { get; set; }

        /// <summary>
        /// 供应事务物料Dic
        /// </summary>
        public Dictionary<long, Dictionary<string, List<DynamicObject>>> SupDic { get; set; }
    }

    /// <summary>
    /// Final output of the report. DetailCol files detail rows under a string key, and AllDetailCol
    /// holds detail rows as one flat list; nothing here keeps the two in agreement.
    /// </summary>
    public class ResultContext
    {
        public ResultContext()
        {
            this.SummaryCol = new List<DynamicObject>();
            this.DetailCol = new Dictionary<string, List<DynamicObject>>();
            this.AllDetailCol = new List<DynamicObject>();
        }

        public List<DynamicObject> SummaryCol { get; set; }

        public Dictionary<string, List<DynamicObject>> DetailCol { get; set; }

        public List<DynamicObject> AllDetailCol { get; set; }
    }
}
