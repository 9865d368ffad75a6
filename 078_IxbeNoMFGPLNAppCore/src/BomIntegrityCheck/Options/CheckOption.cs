/*
 * Carries the shared state of one BOM integrity check. GetRODataPolicy reads IsSelectedBill, ROIds
 * and the keys of MtrlAuxIds; GetSSDataPolicy reads SSEIds and the same keys. CheckDataLogicUnit
 * turns ResultData into ResultInfo rows, and UpdateDataLogicUnit writes fault messages back from
 * ResultInfo into ResultData. The dictionaries and sets between them hold groupings that the other
 * check steps fill and read.
 */
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.MFG.Common.BusinessEntity.ENG;

namespace IxbeNo.MFG.PLN.App.Core.BomIntegrityCheck.Options
{
    /// <summary>
    /// 校验选项
    /// </summary>
    public class CheckOption
    {
        /// <summary>
        /// 单据类型
        /// true：选择了单据，否则表示全量
        /// </summary>
        public bool IsSelectedBill { get; set; }

        /// <summary>
        /// 使用组织
        /// </summary>
        public List<long> OrgIds { get; set; }

        /// <summary>
        /// 物料
        /// </summary>
        public List<long> MaterialIds { get; set; }

        /// <summary>
        /// 允许行业属性为空的物料
        /// </summary>
        public List<long> NoMtrlAuxIds { get; set; }

        /// <summary>
        /// 物料
        /// key:物料内码
        /// value: 物料的属性组ID集合，不存在记录则为0为0的存放
        /// </summary>
        public Dictionary<long, List<long>> MtrlAuxIds { get; set; }

        /// <summary>
        /// 单据上的属性分组
        /// </summary>
        public Dictionary<long, IGrouping<long, DynamicObject>> AuxPropValueGroups { get; set; }

        /// <summary>
        /// BOM内码分组
        /// </summary>
        public Dictionary<long, IGrouping<long, DynamicObject>> BomDataGroups { get; set; }

        /// <summary>
        /// 物料GROUP BOM的属性内码
        /// </summary>
        public Dictionary<long,HashSet<long>> MtrlBomAuxGroups { get; set; }

        /// <summary>
        /// 需求物料存在的物料属性
        /// </summary>
        public HashSet<string> ExistsMtrlAuxId { get; set; }

        /// <summary>
        /// 校验结果数据
        /// </summary>
        public List<BomCheckSimpleView> ResultData { get; set; }

        /// <summary>
        /// 差异结果信息
        /// </summary>
        public List<DynamicObject> ResultInfo { get; set; }

        public List<long> SOEIds { get; set; }

        /// <summary>
        /// 计划单的ID
        /// </summary>
        public List<long> FCEIds { get; set; }

        /// <summary>
        /// 需求单的ID
        /// </summary>
        public List<long> ROIds { get; set; }

        /// <summary>
        /// 计划订单BOM表的明细ID
        /// </summary>
        public List<long> PLBomEIds { get; set; }

        /// <summary>
        /// 计划订单子项明细的ID
        /// </summary>
        public List<long> PPBomEIds { get; set; }

        /// <summary>
        /// 安全库存明细的ID
        /// </summary>
        public List<long> SSEIds { get; set; }

        /// <summary>
        /// BOMID
        /// </summary>
        public List<long> BomIds { get; set; }

        /// <summary>
        /// Every list, set and dictionary starts empty except OrgIds and NoMtrlAuxIds, which stay
        /// null until set. IsSelectedBill starts false.
        /// </summary>
        public CheckOption()
        {
            this.MaterialIds = new List<long>();
            this.ResultData = new List<BomCheckSimpleView>();
            this.ResultInfo = new List<DynamicObject>();
            this.ExistsMtrlAuxId = new HashSet<string>();
            this.MtrlAuxIds = new Dictionary<long, List<long>>();
            this.AuxPropValueGroups = new Dictionary<long, IGrouping<long, DynamicObject>>();
            this.BomDataGroups = new Dictionary<long, IGrouping<long, DynamicObject>>();
            MtrlBomAuxGroups = new Dictionary<long, HashSet<long>>();

            this.SOEIds = new List<long>();
            this.FCEIds = new List<long>();
            // An empty ROIds makes GetRODataPolicy run its own material query, unless
            // IsSelectedBill is true.
            this.ROIds = new List<long>();
            this.PLBomEIds = new List<long>();
            this.PPBomEIds = new List<long>();
            // An empty SSEIds makes GetSSDataPolicy return no ids, so no safety-stock data is
            // read.
            this.SSEIds = new List<long>();
            this.BomIds = new List<long>();
        }
    }
}
