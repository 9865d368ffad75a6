using System;
using System.Collections.Generic;

namespace IxbeNo.FIN.Core.ARAP.FilterCondition
{
    /// <summary>
    /// 账龄分析表外置过滤条件
    /// </summary>
    public class AgingAnalysisExternalFilter
    {
        /// <summary>
        /// 往来单位组织id
        /// </summary>
        public String affiliationID { get; set; }
        /// <summary>
        /// 往来单位类型：供应商、客户
        /// </summary>
        public String contactUnitType { get; set; }
        /// <summary>
        /// 往来单位FROM
        /// </summary>
        public String contactUnitFrom { get; set; }
        /// <summary>
        /// 往来单位到
        /// </summary>
        public String contactUnitFromEnd { get; set; }

        /// <summary>
        /// 是否往来单位--多选过滤
        /// </summary>
        public bool isContactUnitMult { get; set; }

        /// <summary>
        /// 往来单位--多选过滤
        /// </summary>
        public string contactUnitMult { get; set; }

        /// <summary>
        /// 币别区间
        /// </summary>
        public Dictionary<int, string> currencyPairs { get; set; }
        /// <summary>
        /// 查询日期
        /// </summary>
        public string queryDate { get; set; }

        /// <summary>
        /// 计算标准
        /// </summary>
        public string agingCalcStandard { get; set; }

        /// <summary>
        /// 结算组织
        /// </summary>
        public string settleOrgs { get; set; }
        /// <summary>
        /// 包含未审核单据
        /// </summary>
        public bool isIncludeUnaudited { get; set; }
        /// <summary>
        /// 按单据显示
        /// </summary>
        public bool isShowByBill { get; set; }
        /// <summary>
        /// 包含付款评估单
        /// </summary>
        public bool isIncludePayEvaluate { get; set; }
        /// <summary>
        /// 仅显示付款评估单
        /// </summary>
        public bool isOnlyShowPayEvaluate { get; set; }
        /// <summary>
        /// 不包含预付
        /// </summary>
        public bool isNotIncludePreReceive { get; set; }
        /// <summary>
        /// 仅显示预付
        /// </summary>
        public bool isOnlyShowPreReceive { get; set; }
        /// <summary>
        /// 截至日期
        /// </summary>
        public bool isToEndDate { get; set; }
        /// <summary>
        /// 联系人分类
        /// </summary>
        public bool isGroupCustomer { get; set; }
        /// <summary>
        /// 只显示本位币
        /// </summary>
        public bool isShowStandardCoin { get; set; }
        /// <summary>
        /// 汇总本位币
        /// </summary>
        public bool isShowStandardCoinSum { get; set; }
        /// <summary>
        /// 不含B2C单据
        /// </summary>
        public bool isNotIncludeB2C { get; set; }
        /// <summary>
        /// 包含转出结算子公司暂估
        /// </summary>
        public bool isOutSettle { get; set; }
        /// <summary>
        /// 包含转入结算子公司暂估
        /// </summary>
        public bool isInSettle { get; set; }
        /// <summary>
        /// 账簿
        /// </summary>
        public int accountSystemID { get; set; }
        /// <summary>
        /// 账簿
        /// </summary>
        public string accountSystemNumber { get; set; }
        /// <summary>
        /// 账龄分组设置
        /// </summary>
        public Dictionary<string, int> agingGroupSettingPairs { get; set; }
        /// <summary>
        /// 其他查询条件，供客户自定义使用
        /// </summary>
        public Dictionary<string, object> customParams { get; set; }
        /// <summary>
        /// 过滤sql
        /// </summary>
        public string filterString { get; set; }
        /// <summary>
        /// 排序sql
        /// </summary>
        public string sortString { get; set; }
    }
}
