using System;
using System.Collections.Generic;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Permission;
namespace IxbeNo.Core.SCM.IOS
{
    /// <summary>
    /// 结算请求参数
    /// </summary>
    [Serializable]
    public class IOSSettleParams
    {
        //应用参数
        /// <summary>
        /// 是否生成零价出库结算单
        /// </summary>
        public bool IsCreateZeroPrice { get; set; }
        /// &lt;summary&gt;
        /// 核算体系Id
        /// &lt;/summary&gt;
        public long AcctSysID { get; set; }
        /// &lt;summary&gt;
        /// 核算体系名称
        /// &lt;/summary&gt;
        public string AcctSysName { get; set; }
        /// &lt;summary&gt;
        /// 核算组织（财务组织）内码
        /// &lt;/summary&gt;
        public long AcctOrgId { get; set; }
        /// &lt;summary&gt;
        /// 业务组织内码
        /// &lt;/summary&gt;
        public List<long> BizOrgIdList { get; set; }
        /// &lt;summary&gt;
        /// 会计开始日期
        /// &lt;/summary&gt;
        public DateTime StartDate { get; set; }
        /// &lt;summary&gt;
        /// 会计结束日期
        /// &lt;/summary&gt;
        public DateTime EndDate { get; set; }

        /// &lt;summary&gt;
        /// 自动生成内部销售出库应收单
        /// &lt;/summary&gt;
        public bool IsCreateReceive_M { get; set; }

        /// &lt;summary&gt;
        /// 自动生成内部采购入库暂估应付单
        /// &lt;/summary&gt;
        public bool IsCreatePay_M { get; set; }

        /// &lt;summary&gt;
        /// 是否生成应收单（外销）
        /// &lt;/summary&gt;
        public bool IsCreateReceive_FA { get; set; }

        /// &lt;summary&gt;
        /// 是否生成应付单（外购）
        /// &lt;/summary&gt;
        public bool IsCreatePay_FA { get; set; }

        /// &lt;summary&gt;
        /// 是否生成应收单（商超出库）
        /// &lt;/summary&gt;
        public bool IsCreateReceive_EXP { get; set; }

        /// &lt;summary&gt;
        /// 是否生成应付单（商超入库）
        /// &lt;/summary&gt;
        public bool IsCreatePay_EXP { get; set; }

        /// &lt;summary&gt;
        /// 是否生成应收单（商超调拨）
        /// &lt;/summary&gt;
        public bool IsCreateReceive_EXPTrans { get; set; }

        /// &lt;summary&gt;
        /// 是否生成应付单（商超调拨）
        /// &lt;/summary&gt;
        public bool IsCreatePay_EXPTrans { get; set; }

        /// &lt;summary&gt;
        /// 取价交易类型
        /// &lt;/summary&gt;
        public string IOSTransType { get; set; }

        /// &lt;summary&gt;
        /// 取价业务对象标识
        /// &lt;/summary&gt;
        public string IOSBizFormId { get; set; }

        /// &lt;summary&gt;
        /// 是否全部结算
        /// &lt;/summary&gt;
        public bool IsSettleAll { get; set; }


        /// &lt;summary&gt;
        /// 是否自动结算
        /// &lt;/summary&gt;
        public bool IsAutoCreate { get; set; }

        /// &lt;summary&gt;
        /// 是否自动审核应收单
        /// &lt;/summary&gt;
        public bool IsAutoAuditRecive { get; set; }

        /// &lt;summary&gt;
        /// 是否自动审核
        /// &lt;/summary&gt;
        public bool IsAutoAuditPay { get; set; }

        /// &lt;summary&gt;
        /// 是否自动下推
        /// &lt;/summary&gt;
        public bool IsAutoPush { get; set; }

        /// &lt;summary&gt;
        /// 是否自动审核结算单
        /// &lt;/summary&gt;
        public bool IsAutoAuditArAp { get; set; }

        /// &lt;summary&gt;
        /// 是否自动发布采购价目表
        /// &lt;/summary&gt;
        public bool IsAutoPushAP { get; set; }

        /// &lt;summary&gt;
        /// 是否自动审核结算单
        /// &lt;/summary&gt;
        public bool IsAutoAuditAp { get; set; }
        
        /// <summary>
        /// 未接操作类型的入库不生成
        /// </summary>
        public bool NoTransferInNoSettle { get; set; }

        /// <summary>
        /// 取价参数
        /// </summary>
        public Dictionary<string, DynamicObject> PriceParams { get; set; }

        /// <summary>
        /// 内部结算组织业务流程配置内存数据
        /// </summary>
        public List<SettlementConfig> SourceConfigList { get; set; }
        /// <summary>
        /// Has no initializer in the constructor, so it stays null until a caller assigns it.
        /// SourceConfigList, by contrast, starts as an empty list.
        /// </summary>
        public List<SettlementConfig> AllSourceConfigList { get; set; }
        /// <summary>
        /// Starts as an empty list in the constructor, so callers can add accumulated organization
        /// ids without a null check.
        /// </summary>
        public List<long> SucceedAcctOrgIdList { get; set; }

        /// <summary>
        /// 调用子系统标识
        /// </summary>
        public string CallSubSysId { get; set; }

        /// <summary>
        /// 是否按业务类型汇总生成结算单
        /// </summary>
        public bool IsGroupByBizType { get; set; }


        /// <summary>
        /// 是否按检核单行号汇总
        /// </summary>
        public bool IsGroupByBizBillNo { get; set; }
        
        /// &lt;summary&gt;
        /// GUID
        /// &lt;/summary&gt;
        public string GParamId { get; set; }
        /// <summary> 
        /// 取价匹配规则（启用内部交易时）
        /// </summary>
        public string IOSPriceMatchPoint { get; set; }

        /// <summary>
        /// 是否只生成内部交易
        /// </summary>
        public bool IsOnlyCreateInnerBill { get; set; }
        
        /// <summary>
        /// Starts empty in the constructor. The Organization type comes from the permission
        /// namespace imported above.
        /// </summary>
        public List<Organization> UserOrgList { get; set; }

        /// <summary>
        /// 按数量创建结算单
        /// </summary>
        public bool IsCreateByNum { get; set; }
        /// <summary>
        /// 创建结算单数量
        /// </summary>
        public Int64 CreateNum { get; set; }
        
        /// <summary>
        /// 进度条比率
        /// </summary>
        public int PcsProgressRate { get; set; }

        /// <summary>
        /// 结算单据搜集数据
        /// </summary>
        public DynamicObjectCollection PgDataForSearch { get; set; }
        
        /// <summary>
        /// 需要在单据体显示中间结果数据，该选项为是
        /// </summary>
        public bool NeedShowMidData { get; set; }
        
        /// &lt;summary&gt;
        /// 执行方式
        /// &lt;/summary&gt;
        public string InvokeMode { get; set; }
        
        /// &lt;summary&gt;
        /// 是否启用核算组织对应1：1（普通操作表单）
        /// &lt;/summary&gt;
        public bool IsOneToOneOrg { get; set; }
        /// &lt;summary&gt;
        /// 供货方组织列表
        /// &lt;/summary&gt;
        public List<long> SupplyOrgIdList { get; set; }
        /// &lt;summary&gt;
        /// 供货方组织id列表，逗号分割
        /// &lt;/summary&gt;
        public string StrSupplyOrgId { get; set; }
        /// &lt;summary&gt;
        /// 收货方组织列表
        /// &lt;/summary&gt;
        public List<long> RecOrgIdList { get; set; }
        /// &lt;summary&gt;
        /// 收货方组织id列表，逗号分割
        /// &lt;/summary&gt;
        public string StrRecOrgId { get; set; }
        /// &lt;summary&gt;
        /// 供货方业务组织列表
        /// &lt;/summary&gt;
        public List<long> SupplyBizOrgIdList { get; set; }
        /// &lt;summary&gt;
        /// 收货方业务组织列表
        /// &lt;/summary&gt;
        public List<long> RecBizOrgIdList { get; set; }
        
        /// <summary>
        /// 单据过滤方案Id
        /// </summary>
        public long BillFilterSchemeId { get; set; }
        
        /// <summary>
        /// 其他单据体扩展数据
        /// key:当前核算组织对应单据体标识
        /// value:过滤条件
        /// </summary>
        public Dictionary<string, List<IOSBillFilterSet>> DctBillExtFilter { get; set; }

        /// <summary>
        /// Every list and dictionary is created empty here except AllSourceConfigList and
        /// PriceParams' values. Code that reads them before filling them sees zero items, not null.
        /// PgDataForSearch and the DynamicObjectCollection members of ScheduleSettleParams stay
        /// null.
        /// </summary>
        public IOSSettleParams()
        {
            // The eight receivable and payable creation switches all default to true, so a caller
            // must turn off explicitly any document kind it does not want generated.
            this.BizOrgIdList = new List<long>();
            this.PriceParams = new Dictionary<string, DynamicObject>();
            this.SourceConfigList = new List<SettlementConfig>();
            this.SucceedAcctOrgIdList = new List<long>();
            this.UserOrgList = new List<Organization>();
            this.IsCreateReceive_M = true;
            this.IsCreatePay_M = true;
            this.IsCreateReceive_FA = true;
            this.IsCreatePay_FA = true;
            this.IsCreateReceive_EXP = true;
            this.IsCreatePay_EXP = true;
            this.IsCreateReceive_EXPTrans = true;
            this.IsCreatePay_EXPTrans = true;
            IsGroupByBizType = false;
            this.IsOnlyCreateInnerBill = false;
            this.IsSettleAll = false;
            this.IsGroupByBizBillNo = false;
            // GParamId and BillId default to empty strings, not null, so string comparisons
            // against them need no null guard.
            this.GParamId = "";
            this.BillId = "";
            this.NeedShowMidData = true;
            // The execution mode defaults to the literal "COMMON", and IsOneToOneOrg defaults to
            // false; code comparing InvokeMode must match this exact text.
            this.InvokeMode = "COMMON";
            this.IsOneToOneOrg = false;
            this.SupplyOrgIdList = new List<long>();
            this.RecOrgIdList = new List<long>();
            // Both comma-separated organization id strings start as "0" rather than empty, so a
            // query built from them gets a syntactically valid id list even when no organization
            // was chosen.
            this.StrSupplyOrgId = "0";
            this.StrRecOrgId = "0";
            this.SupplyBizOrgIdList = new List<long>();
            this.RecBizOrgIdList = new List<long>();
            this.DctBillExtFilter = new Dictionary<string, List<IOSBillFilterSet>>();
        }
        /// <summary>
        /// A public field, not a property, declared after the constructor. The constructor still
        /// sets it to an empty string.
        /// </summary>
        public string BillId;
    }
    /// <summary>
    /// Adds scheduling inputs on top of the base settings and inherits the base constructor's
    /// defaults. Its own two collections start null.
    /// </summary>
    [Serializable]
    public class ScheduleSettleParams : IOSSettleParams
    {
        /// &lt;summary&gt;
        /// 核算组织列表
        /// &lt;/summary&gt;
        public DynamicObjectCollection docAcctOrg { get; set; }
        /// &lt;summary&gt;
        /// 业务组织列表
        /// &lt;/summary&gt;
        public DynamicObjectCollection docBizOrg { get; set; }
        /// &lt;summary&gt;
        /// 按会计期间计算
        /// &lt;/summary&gt;
        public bool SettleByMonth { get; set; }
        /// <summary>
        /// 下一请求待处理
        /// </summary>
        public bool AutoNextTime { get; set; }
    }
}
