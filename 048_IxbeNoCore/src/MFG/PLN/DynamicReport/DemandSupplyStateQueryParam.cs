using System;
using System.Collections.Generic;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.Core.MFG.PLN.DynamicReport
{
    /// <summary>
    /// 供需状态表-查询参数
    /// </summary>
    public class DemandSupplyStateQueryParam
    {
        /// <summary>
        /// Every collection is created here, so query code can add to them or enumerate them
        /// without null checks. Scalar filters such as the dates, PlanerId and BuyerId keep their
        /// type defaults, which means DateTime.MinValue and 0 until they are set. WorkShopDays is a
        /// HashSet, so adding the same non-working date twice keeps a single entry.
        /// </summary>
        public DemandSupplyStateQueryParam()
        {
            //供需状态表-查询组织
            OrgIds = new List<long>();

            //供需状态表-查询材料编码
            MaterialNumbers = new List<string>();

            //供需状态表-查询材料内码
            MtrlMastIds = new Dictionary<long, long>();

            //供需状态表-查询物料类型
            MtrlTypes = new Dictionary<long, string>();

            //供需状态表-物料类别
            MaterialGroupIds = new List<long>();

            //供需状态表-物料分类
            ClsIds = new List<String>();

            //可用库存+配额
            StockId = new List<long>();

            //需求单据编码描述
            DemandBill = new Dictionary<String, List<String>>();

            //需求单据字段信息
            DemandBillInfos = new Dictionary<String, List<DynamicObject>>();

            //供给单据编码描述
            SupplyBill = new Dictionary<String, List<String>>();

            //供给单据字段信息
            SupplyBillInfos = new Dictionary<String, List<DynamicObject>>();

            //显示字段
            ShowFields = new Dictionary<String, bool>();

            //非工作日
            WorkShopDays = new HashSet<DateTime>();

            //动态列明细
            TimeZoneField = new List<PLNTimeZoneField>();

            //计划方式
            PlanStrategys = new List<String>();

            //保留MTO编码
            MtoNos = new List<String>();

            //生产任务单状态
            MoStatus = new List<string>();

            //工序计划单状态
            SubStatus = new List<string>();
        }

        /// <summary>
        /// 供需状态表-查询组织
        /// </summary>
        public List<long> OrgIds { get; set; }

        /// <summary>
        /// 供需状态表-查询需求日期范围_开始
        /// </summary>
        //供需状态表-查询需求日期范围
        public DateTime BeginDate { get; set; }

        /// <summary>
        /// 供需状态表-查询需求日期范围_结束
        /// </summary>
        public DateTime EndDate { get; set; }

        /// <summary>
        /// 供需状态表-查询材料编码
        /// </summary>
        public List<string> MaterialNumbers { get; set; }

        /// <summary>
        /// 供需状态表-查询材料内码
        /// </summary>
        public Dictionary<long, long> MtrlMastIds { get; set; }

        /// <summary>
        /// 供需状态表-查询物料类型
        /// </summary>
        public Dictionary<long, string> MtrlTypes { get; set; }

        /// <summary>
        /// 供需状态表-查询材料编码起
        /// </summary>
        public string BeginMaterialNumber { get; set; }

        /// <summary>
        /// 供需状态表-查询材料编码止
        /// </summary>
        public string EndMaterialNumber { get; set; }

        /// <summary>
        /// 供需状态表-物料类别
        /// </summary>
        public List<long> MaterialGroupIds { get; set; }

        /// <summary>
        /// 供需状态表-物料分类
        /// </summary>
        public List<String> ClsIds { get; set; }

        /// <summary>
        /// 供需状态表-按物料汇总
        /// </summary>
        public bool IsExpandMaterial { get; set; }

        /// <summary>
        /// 供需状态表-按关键件展开
        /// </summary>
        public bool IsExpandKeyItem { get; set; }

        /// <summary>
        /// 供需计划员
        /// </summary>
        public long PlanerId { get; set; }

        /// <summary>
        /// 供需状态表-采购员
        /// </summary>
        public long BuyerId { get; set; }

        /// <summary>
        /// 供需状态表-跟随预留
        /// </summary>
        public bool IsConsiderReserve { get; set; }

        /// <summary>
        /// 供需状态表-同步查询
        /// </summary>
        public bool SynQuery { get; set; }

        /// <summary>
        /// 供需状态表-汇总供应中包含报废物料
        /// </summary>
        public bool IncludeScrap { get; set; }

        /// <summary>
        /// 供需状态表-包含损耗量
        /// </summary>
        public bool NoIncludeSS { get; set; }

        /// <summary>
        /// 供需状态表-不包含替代料需求
        /// </summary>
        public bool DisBusUnitQty { get; set; }

        /// <summary>
        /// 供需状态表-仅显示负库存
        /// </summary>
        public String OnlyDisNegInv { get; set; }

        /// <summary>
        /// 加载过程消息
        /// </summary>
        public bool LoadExpMsg { get; set; }

        /// <summary>
        /// 供需状态表-显示无要料需求的材料
        /// </summary>
        public bool ShowNoDemandMtrl { get; set; }

        /// <summary>
        /// 供需状态表-进度表
        /// </summary>
        public String ProSchedule { get; set; }

        /// <summary>
        /// 可用库存+配额
        /// </summary>
        public List<long> StockId { get; set; }

        /// <summary>
        /// 需求单据编码描述
        /// </summary>
        public Dictionary<String, List<String>> DemandBill { get; set; }

        /// <summary>
        /// 需求单据字段信息
        /// </summary>
        public Dictionary<String, List<DynamicObject>> DemandBillInfos { get; set; }

        /// <summary>
        /// 供给单据编码描述
        /// </summary>
        public Dictionary<String, List<String>> SupplyBill { get; set; }

        /// <summary>
        /// 供给单据字段信息
        /// </summary>
        public Dictionary<String, List<DynamicObject>> SupplyBillInfos { get; set; }

        /// <summary>
        /// 显示字段
        /// </summary>
        public Dictionary<String, Boolean> ShowFields { get; set; }

        /// <summary>
        /// 非工作日
        /// </summary>
        public HashSet<DateTime> WorkShopDays { get; set; }

        /// <summary>
        /// 动态列明细
        /// </summary>
        public List<PLNTimeZoneField> TimeZoneField { get; set; }

        /// <summary>
        /// 计划方式
        /// </summary>
        public List<String> PlanStrategys { get; set; }

        /// <summary>
        /// 保留MTO编码
        /// </summary>
        public List<String> MtoNos { get; set; }

        /// <summary>
        /// 不包含MTO材料
        /// </summary>
        public bool DisEmptyMtoNo { get; set; }

        /// <summary>
        /// 仅显示MTO材料
        /// </summary>
        public bool IncludeReserve { get; set; }

        /// <summary>
        /// 当前日期
        /// </summary>
        public DateTime CurrDate { get; set; }

        /// <summary>
        /// 生产任务单状态
        /// </summary>
        public List<string> MoStatus { get; set; }

        /// <summary>
        /// 工序计划单状态
        /// </summary>
        public List<string> SubStatus { get; set; }
    }
}
